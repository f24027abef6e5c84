/// <summary>
/// The market's numbers. eGoodsCategoryType is the goods_category of a listing (0 is the default,
/// all categories); eGoodsOwnType picks the public listings (svr_market_info) or the player's own
/// (svr_self_market_info).
/// </summary>
public class TradeDefine
{
    public enum eGoodsCategoryType
    {
        DG_GoodsCategory_Equip = 1,
        DG_GoodsCategory_Crystal = 2,
        DG_GoodsCategory_Pet = 3,
        DG_GoodsCategory_Miyus = 4,
    }

    public enum eGoodsOwnType
    {
        DG_UserGoodsType_Public = 0,
        DG_UserGoodsType_Own = 1,
    }
}
