/// <summary>
/// Research ids (Requirement.m_id of a SCIENCE requirement) that unlock the one-click upgrade
/// items: the building one and the research one.
/// </summary>
public class SCIENCE_TYPE
{
    public const int UPGRADE_BUILDING_1_TYPE = 1;
    public const int UPGRADE_1_TYPE = 2;
}
