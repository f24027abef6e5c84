/// <summary>
/// A gem package of the shop: the store's product, the gems it gives and the price as the store
/// shows it (IapModel.GetIapBriefList).
/// </summary>
public struct IapBrief
{
    public string m_product_id;
    public int m_gems;
    public string m_price;
}
