using System.Collections.Generic;
using Xunit;
using static JobSteps;

/// <summary>
/// The in-app purchase window from the program's start: the promotions and the store's packages
/// (the billing stand-in lists the products that the promotions price), and a purchase, which the
/// store leaves unpaid.
/// </summary>
public class IapJobsTests
{
    [Fact]
    public void GemsButtonListsThePackagesAndABuyEndsUnpaid()
    {
        using (Harness game = Start())
        {
            Open(game, "Main_uiwindow/gems_info_root", "Iap");
            game.WaitUntil(() => game.Shows("Iap_uiwindow/iap_list_root/100gems9_d_iap_item"));
            // op_iap_promote's promotion, and the package of its product: the gems that the id
            // gives, at the promotion's price.
            Dictionary<string, string> labels = game.Labels("Iap");
            string promote = "promote_list_root/1_d_1_d_normal_item/";
            Assert.Equal("Double Gems", labels[promote + "name_lb"]);
            Assert.Equal("2,200", labels[promote + "gems_lb"]);
            Assert.Equal("US$9.99", labels[promote + "promote_buy_btn/price_lb"]);
            string row = "iap_list_root/100gems9_d_iap_item/";
            Assert.Equal("1,100", labels[row + "gems_lb"]);
            Assert.Equal("US$9.99", labels[row + "iap_buy_btn/price_lb"]);

            // The store's purchase fails unpaid: the code logs it to the server, shows no error
            // box and sends no gem_recharge.
            game.Tap("Iap_uiwindow/" + row + "iap_buy_btn");
            game.WaitUntil(() => game.ServerLines.Contains("operate_log key0=[IAP_TRACK]PURCHASE_APPLE_ERROR:100gems9"));
            game.Wait(1f);
            Assert.DoesNotContain(game.ServerLines, line => line.StartsWith("gem_recharge"));
            Assert.False(game.IsOpen("Error"));
            Assert.True(game.IsOpen("Iap"));
            Assert.Empty(game.Exceptions);
        }
    }
}
