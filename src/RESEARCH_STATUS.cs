/// <summary>
/// ResearchDetail.m_research_status as ResearchModel.GetResearchDetail sets it: 0 when the
/// research can start, 1 while this research runs, 3 and 4 when every research slot is taken by
/// other research (4 also short of resources), 5 short of resources, 6 short of a required
/// building or research, 7 at the top level or not researchable.
/// </summary>
public enum RESEARCH_STATUS
{
    CAN_RESEARCH = 0,
    RESEARCH_UPGRADING = 1,
    NOT_UNLOCKED = 2,
    RESEARCHING = 3,
    LACK_RESOURCE_AND_RESEARCHING = 4,
    LACK_RESOURCE = 5,
    LACK_RELY = 6,
    LOCK = 7,
}
