/// <summary>
/// Four point and login counters, all stored as plain ints.
/// </summary>
public struct VipGain
{                
	public int m_today_point;
    public int m_tomorrow_point;
    public int m_login_days;
    public int m_total_point;
}
