/// <summary>
/// Requirement.m_type as the wall training window reads it: the requirement's kind, numbered as
/// the reward types of the data (REWARD_TYPE). Resources and items (OTHER) are spent per unit
/// trained; CITY_WALL is the wall's own capacity, which TrainModel and CityWallModel also put
/// ahead of the resources; the building and research kinds are the ones the guide button leads
/// to (CitywallTrainCtl.action_guide_btn: 7, 31 and 8).
/// </summary>
public enum Enum_Citywall_Requirement_type
{
    OTHER = (int)REWARD_TYPE.ITEM,
    RESOURCE = (int)REWARD_TYPE.RESOURCE,
    CITY_WALL = (int)REWARD_TYPE.POPULATION,
    BUILDING_LEVEL = (int)REWARD_TYPE.BUILDING_LEVEL,
    TECH_STATE = (int)REWARD_TYPE.RESEARCH_LEVEL,
    BUILDING_STATE = (int)REWARD_TYPE.BUILDING_LV_FUNC,
    RELY = (int)REWARD_TYPE.LORD_LEVEL,
}
