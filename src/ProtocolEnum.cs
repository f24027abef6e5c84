/// <summary>
/// Ids that the scout window shows by kind. RESOURCE_TYPE holds the icon ids of the hero icons
/// (ICON_TYPE.HERO): RT_INVESTIGATION_ICON is the scout's.
/// </summary>
public class ProtocolEnum
{
    public enum RESOURCE_TYPE
    {
        RT_INVESTIGATION_ICON = 0,
    }
}
