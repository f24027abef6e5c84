/// <summary>
/// Requirement.m_type as the hospital heal window reads it: the requirement's kind, numbered as
/// the reward types of the data (REWARD_TYPE). Resources and items are spent per troop healed;
/// the others are conditions, sorted by their display order.
/// </summary>
public enum CLASS_REQUIREMENT
{
    ITEM = (int)REWARD_TYPE.ITEM,
    RESOURCE = (int)REWARD_TYPE.RESOURCE,
    TITLE = (int)REWARD_TYPE.POPULATION,
    WONDER_NUMBER = (int)REWARD_TYPE.BUILDING_LEVEL,
    RANKING_POS = (int)REWARD_TYPE.RESEARCH_LEVEL,
    HONOUR_TITLE_LEVEL = (int)REWARD_TYPE.BUILDING_LV_FUNC,
    FACTION = (int)REWARD_TYPE.LORD_LEVEL,
}
