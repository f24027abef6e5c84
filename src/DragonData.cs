/// <summary>
/// Numbers of the dragon that the equipment code names: the equipment positions (EQUIP_POS) and
/// the dragon's "status" (DRAGON_STATUS).
/// </summary>
public class DragonData
{
    /// <summary>
    /// The seven equipment positions on the dragon. The three widget positions (4, 6 and 7) take
    /// the same kind of equipment; EQUIP_NUM is the number of positions.
    /// </summary>
    public enum EQUIPMENT_POS
    {
        EQUIP_HELMET = EQUIP_POS.HEAD,
        EQUIP_CLOTHES = EQUIP_POS.CHEST,
        EQUIP_SPUR = EQUIP_POS.LEG,
        EQUIP_WEAPON = EQUIP_POS.WIDGET1,
        EQUIP_SHIELD = EQUIP_POS.TAIL,
        EQUIP_COUNTABLE = EQUIP_POS.WIDGET2,
        EQUIP_EXCRUSIVE = EQUIP_POS.WIDGET3,
        EQUIP_NUM = 7,
    }

    /// <summary>
    /// The dragon states in which worn equipment may still be worked on (ForgePackView allows
    /// status 0 and 1; 2 is dead, 3 to 5 captured).
    /// </summary>
    public enum STATUS
    {
        FREE = DRAGON_STATUS.NORMAL,
        HOME = DRAGON_STATUS.MARCHING,
    }
}
