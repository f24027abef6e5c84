/// <summary>
/// The forge's kinds of matter as the market lists them: CategoryType is the goods category of a
/// listing (TradeDefine.eGoodsCategoryType), one per tab of the goods selection, in the order of
/// MatterModel.GetMatterList (materials, souls, fragments, crystals).
/// </summary>
public class ForgeData
{
    public enum CategoryType
    {
        MATTER = (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Equip,
        SOUL = (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Crystal,
        FRAGMENT = (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Pet,
        CRYSTAL = (int)TradeDefine.eGoodsCategoryType.DG_GoodsCategory_Miyus,
    }
}
