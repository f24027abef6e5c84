/// <summary>
/// Reward types (Reward.m_type, the REWARD_TYPE numbers) under the names the reward windows use:
/// the equipment, its souls (TALENT), materials and special crystals, and the free speed-up time a
/// speed-up item adds.
/// </summary>
public enum RewardType
{
    EQUIP = REWARD_TYPE.EQUIP,
    TYPE_EQUIP = EQUIP,
    TALENT = REWARD_TYPE.EQUIP_SOUL,
    OUTING_MATERIAL = REWARD_TYPE.EQUIP_MATERIAL,
    OUTING_MATERIAL_OTHER = REWARD_TYPE.EQUIP_SPECIAL_CRYSTAL,
    FREE_SPEEDUP_TIME_ADD = REWARD_TYPE.SPEEDUP_TIME,
}
