/// <summary>
/// What a speed-up applies to: an action (0) or a VIP quest (1).
/// </summary>
public enum CAN_SPEEDUP_TYPE
{
    ACTION,
    VIP_QUEST,
}
