/// <summary>
/// Reward types (Reward.m_type, numbered like REWARD_TYPE) whose reward slot shows no level: the
/// five that the monster and nest windows hide level_info for (24, 35, 25, 33 and 32, in that
/// order).
/// </summary>
public enum AwardItemType
{
    CARE_OUT_DRAGON_LEVEL_EXP = (int)REWARD_TYPE.EQUIP_CRYSTAL,
    CARE_OUT_SKILL_BOOK = (int)REWARD_TYPE.EQUIP_SPECIAL_CRYSTAL,
    ADD_KNIGHT_EXP = (int)REWARD_TYPE.EQUIP_MATERIAL,
    DARK_KNIGHT = (int)REWARD_TYPE.EQUIP_PARTS,
    DARK_FEATHER = (int)REWARD_TYPE.EQUIP_SOUL,
}
