using System.Collections.Generic;

/// <summary>
/// The promotions of one float box of the shop (IapPromoteModel.GetIapPromoteDetail): the box is
/// available while one of its promotions is, until m_end_time, when the first of them ends.
/// </summary>
public struct IapPromoteDetail
{
    public List<IapPromoteBrief> m_ipb_list;
    public bool m_is_available;
    public long m_end_time;
}
