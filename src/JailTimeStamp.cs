/// <summary>
/// The times the server keeps for a captured dragon, in game seconds, and the march action that
/// escorts it while it is on its way.
/// </summary>
public struct JailTimeStamp
{
    public long m_action_id;
    public int m_join_time;
    public int m_can_kill_time;
    public int m_auto_release_time;
}
