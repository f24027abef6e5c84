/// <summary>
/// The prison detail page's dragon: the fields of JailBrief plus whether it may be executed
/// ("can_kill" of the prison data, compared with JAIL_EXECUTE_STATUS).
/// </summary>
public struct JailDetail
{
    public int m_execute_status;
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
