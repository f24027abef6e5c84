/// <summary>
/// An iron throne held on the super throne server: where it stands and who holds it, in the same
/// shape as CapitalBasic.
/// </summary>
public struct IronThroneBasic
{
    public IronThroneOwner m_owner;
    public TileLocation m_location;
}
