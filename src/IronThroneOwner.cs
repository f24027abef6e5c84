/// <summary>
/// Who holds an iron throne: the player's user id and alliance id, as CapitalOwner holds a capital.
/// </summary>
public struct IronThroneOwner
{
    public int m_id;
    public int m_alliance_id;
}
