/// <summary>
/// One shop item: type, id, index and count, its price, total and remaining stock, and its name,
/// description and icon.
/// </summary>
public struct BlackMarketShopItem
{
    public int m_type;
    public int m_id;
    public int m_idx;
    public int m_num;
    public long m_price;
    public int m_total_num;
    public int m_remain_num;

    public string m_item_name;
    public string m_item_desc;
    public string m_icon_name;
}
