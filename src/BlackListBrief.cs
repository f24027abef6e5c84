/// <summary>
/// One blacklisted player: uid, name, icon, and the long time they were added.
/// </summary>
public struct BlackListBrief
{
    public int m_uid;
    public string m_player_name;
    public string m_player_icon_name;
    public long m_add_time;
}
