/// <summary>
/// AllianceResearchBrief.m_progress_status: the first field of a technique in the player's
/// alliance research table. The steps are those of an alliance building on the server
/// (SVR_ALLIANCE_BUILDING_STATUS): 0 nothing under way, 1 members donate, 2 the donations are in
/// and the research can start, 3 it runs.
/// </summary>
public enum AllianceResearchProgress
{
    Donateing = (int)SVR_ALLIANCE_BUILDING_STATUS.CAN_DONATE,
    CanResearch = (int)SVR_ALLIANCE_BUILDING_STATUS.CAN_BUILD,
    Researching = (int)SVR_ALLIANCE_BUILDING_STATUS.BUILDING,
}
