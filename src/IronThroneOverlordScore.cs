/// <summary>
/// The overlord's score of an iron throne term.
/// </summary>
public struct IronThroneOverlordScore
{
    public long m_start_time;
    public long m_end_time;
    public long m_score;
}
