using UnityEngine;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// The gem packages of the shop. They are the store's products as the billing library lists them
/// (IapUtil.m_product_list); while the store has listed none, the shop shows none.
/// </summary>
public class IapModel
{
    /// <summary>
    /// Where a purchase was started from, sent with the shop's "src_type".
    /// </summary>
    public enum IAP_BUY_SRC
    {
        TYPE_HELP = 0,
    }

    // Seconds in background after which the promotion window pops again, when op_conf sets none.
    private const int DEFAULT_BACKGROUND_POP_INTERVAL = 600;

    /// <summary>
    /// The gem packages, fewest gems first. Subscriptions (ids with a day count) are left out.
    /// </summary>
    public static List<IapBrief> GetIapBriefList()
    {
        List<IapBrief> list = new List<IapBrief>();
        if (IapUtil.m_product_list == null)
        {
            return list;
        }
        for (int i = 0; i < IapUtil.m_product_list.Count; i++)
        {
            GoogleSkuInfo sku = IapUtil.m_product_list[i];
            if (IapUtil.IsSubScriptProduct(sku.productId))
            {
                continue;
            }
            IapBrief brief = new IapBrief();
            brief.m_product_id = sku.productId;
            brief.m_gems = IapUtil.GetGemByProductId(sku.productId);
            brief.m_price = sku.price;
            list.Add(brief);
        }
        list.Sort(delegate (IapBrief a, IapBrief b)
        {
            return a.m_gems.CompareTo(b.m_gems);
        });
        return list;
    }

    /// <summary>
    /// Seconds the game must stay in background before the promotion window pops on return:
    /// op_conf "iap_background_pop_interval", ten minutes when it is not set.
    /// </summary>
    public static int GetBackgroundPopInterval()
    {
        int interval = GameData.GetOPConfigInt("iap_background_pop_interval");
        return interval > 0 ? interval : DEFAULT_BACKGROUND_POP_INTERVAL;
    }
}
