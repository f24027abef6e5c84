/// <summary>
/// Action types (ActionDetail.m_action_type) that are listed by kind: 63 is troops being revived
/// at the altar (ActionModel parses it as ActionParamAltarRevive).
/// </summary>
public enum CrossServerActionType
{
    ALTAR_REVIVING = 63,
}
