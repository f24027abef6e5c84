/// <summary>
/// This is a value struct, so assignment copies it and an edit to a local copy leaves the stored
/// instance unchanged.
/// </summary>
public struct BaseDetail 
{
    public int m_id;
    public BaseBasic m_base;

    /// <summary>
    /// 被庇护状态 1不可被攻击
    /// </summary>
    public int m_protect_status;
}
