/// <summary>
/// Page of the ForgeMatterDetails window ("page_state"): the material page and the crystal, soul
/// and parts page in the order the view adds them to its tab group, then a crystal suit.
/// </summary>
public enum ForgeMatterDetailsPageState
{
    Material = 0,
    CrystalSoulParts = 1,
    CrystalSuit = 2,
}
