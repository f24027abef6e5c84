/// <summary>
/// Requirement.m_type as the skill point window reads it: the requirement's kind, numbered as the
/// reward types of the data (REWARD_TYPE), since each requirement row of a skill is a reward array.
/// MILITARY is the points already spent in the lord's skills, which a skill's tier asks for; the
/// building and item kinds are the ones worded as "n more of a thing".
/// </summary>
public enum Enum_Requirement
{
    MILITARY = (int)REWARD_TYPE.LORD_SKILL_TOTAL,
    LORD_LEVEL = (int)REWARD_TYPE.LORD_LEVEL,
    BUILDING = (int)REWARD_TYPE.BUILDING,
    BUILDING_UP_TO_UPGRADE_LEVEL = (int)REWARD_TYPE.BUILDING_LEVEL,
    ITEM_COUNTUP = (int)REWARD_TYPE.ITEM,
}
