/// <summary>
/// Six kinds, numbered implicitly from 0 in the order declared.
/// </summary>
public enum VIP_USE_ITEM_TYPE
{
    RESOURCE,
    SPEEDUP,
    ITEM,
    VIP_QUEST,
    ADD_VIP_POINT,
    ADD_DRAGON_EXP
}
