/// <summary>
/// The reward types under which the market lists each kind of matter (MatterData.TYPE), the same
/// codes the listings come back with.
/// </summary>
public enum DataType
{
    REWARD_EQUIP = REWARD_TYPE.EQUIP_MATERIAL,
    REWARD_CRYSTAL = REWARD_TYPE.EQUIP_SOUL,
    REWARD_ARTICLE = REWARD_TYPE.EQUIP_PARTS,
    REWARD_MIYU = REWARD_TYPE.EQUIP_CRYSTAL,
}
