/// <summary>
/// One dragon held in the player's prison, or in the prison of a world map tile, as JailModel
/// reads it from the prison data. A default brief has m_uid 0, which JailModel uses for "none".
/// </summary>
public struct JailBrief
{
    public long m_uid;
    public string m_alliance_nickname;
    public string m_playr_name;
    public int m_kid;
    public int m_dragon_icon_id;
    public string m_dragon_icon_name;
    public string m_dragon_small_icon_name;
    public string m_dragon_name;
    public int m_dragon_level;
    public int m_dragon_status;
    public int m_dragon_skin_id;
    public long m_ransom;
    public JailTimeStamp m_jail_time_stamp;
    public JailActionTime m_jail_action_time;
}
