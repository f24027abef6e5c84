/// <summary>
/// The running period of a captured dragon's current status (JailModel.UpdateActionTime): when it
/// began, when it ends and how long it lasts, in game seconds.
/// </summary>
public struct JailActionTime
{
    public int m_start_time;
    public int m_end_time;
    public int m_cost_time;
}
