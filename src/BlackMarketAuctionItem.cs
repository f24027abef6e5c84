/// <summary>
/// One auction lot: what it is and how many, its starting price and step, the current bid with the
/// bidder's uid, name and alliance details, its display text and icon, and whether this player has
/// bid.
/// </summary>
public struct BlackMarketAuctionItem
{
    public int m_type;
    public int m_id;
    public int m_idx;
    public int m_num;

	public long m_start_price;
	public int m_delta;

	public int m_token_num;
	public long m_bid_price;
	public int m_ksid;
	public int m_uid;
	public string m_uname;
	public int m_aid;
	public string m_al_name;
	public string m_al_nick;

	public string m_item_name;
	public string m_item_desc;
	public string m_icon_name;

    public bool m_has_bid;
}
