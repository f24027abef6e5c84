/// <summary>
/// The multi-use window kinds (InstanceType) that the shop opens for its items: the dragon
/// take-off items on the resource page (capped by RESOURCE_ITEM_OPEN_MORE, with the resource kind
/// to show), the dragon experience potions and the VIP point potions.
/// </summary>
public class ITEM_OPEN_MUTLI_TYPE
{
    public const int ITEM_OPEN_TYPE_DRAGON_TAKEOFF = (int)InstanceType.RESOURCE;
    public const int ITEM_OPEN_TYPE_DRAGON_EXP = (int)InstanceType.ADD_DRAGON_EXP;
    public const int ITEM_OPEN_TYPE_VIP = (int)InstanceType.VIP_ADD_POINT;
}
