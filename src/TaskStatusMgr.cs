/// <summary>
/// Caches the overall task status and force-update flag from the svr_task table, refreshing them
/// only when the table's sequence number has moved past the last one read.
/// </summary>
public struct TaskStatusMgr
{
    public long m_seqno;
    public long m_utime;
    public int m_status;
    public bool m_force_update;

    /// <summary>
    /// Starts with no table read yet (sequence 0) and the given overall status.
    /// </summary>
    public TaskStatusMgr(int status)
    {
        m_seqno = 0;
        m_utime = 0;
        m_status = status;
        m_force_update = false;
    }

    public void Init()
    {
        m_seqno = 0;
        m_utime = 0;
        m_status = 0;
        m_force_update = false;
    }

    public void UpdateDataTaskStatus()
    {
        DataTable table = DataManager.GetTable("svr_task");
        if (table != null)
        {
            // A table with an equal or lower sequence is skipped, so repeated calls change nothing
            // until the table updates. m_utime records the game time of the last refresh.
            if (table.m_seq_num > m_seqno)
            {
                m_status = (int)table.m_data["overall_status"].l;
                m_force_update = (int)table.m_data["force_update"].l > 0 ? true : false;
                m_utime = TimerManager.GameTime();
                m_seqno = (long)table.m_seq_num;
            }
        }
    }
}
