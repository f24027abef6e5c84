/*
 * One black market shop round: its round number, begin, end and market end times, and the items
 * for sale.
 */
using System.Collections.Generic;

public struct BlackMarketShopDetail
{
    public int m_round;
    public long m_begin_time;
    public long m_end_time;
    public long m_market_end_time;
    public List<BlackMarketShopItem> m_item_list;
}
