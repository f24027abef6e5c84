/// <summary>
/// A capital's owner paired with its tile location.
/// </summary>
public struct CapitalBasic
{
    public CapitalOwner m_owner;
    public TileLocation m_location;
}
