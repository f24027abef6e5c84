/// <summary>
/// The advertising button that the main scene shows for this server, read from op_svr_conf by
/// OpData.GetIdfaAd; m_valid is false when the server has no ad entry.
/// </summary>
public class IdfaAd
{
    public bool m_valid;
    public string m_icon_name;
    public int m_stay_time;
    public string m_target_url;
    public long m_start_time;
    public long m_end_time;
}
