/// <summary>
/// The kinds of the multi-use window (ItemOpenMutli's "type"): each picks the page, the privilege
/// buff that caps the count and the request. NORMAL_SPEEDUP carries the action to speed up,
/// VIP_SPEED_UP the VIP quest.
/// </summary>
public enum InstanceType
{
    RESOURCE = 0,
    NORMAL_SPEEDUP = 1,
    RESOURCE_BUILD = 2,
    VIP_SPEED_UP = 3,
    VIP_ADD_POINT = 4,
    ADD_DRAGON_EXP = 5,
}
