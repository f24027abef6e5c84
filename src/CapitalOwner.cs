/// <summary>
/// Owner of a capital, given by its m_id and an alliance id.
/// </summary>
public struct CapitalOwner
{
    public int m_id;
    public int m_alliance_id;
}
