/// <summary>
/// ActionDetail.m_action_status of a march. ActionModel moves a march whose time is up to 1
/// (fighting), 5 (back) or 6 (stationing) before the server confirms it.
/// </summary>
public enum ACTION_STATUS
{
    INPROGRESS = 0,
    FIGHTING = 1,
    KNIGHT_ARRIVED_TARGET_POS = 2,
    WAITTING = 3,
    STAY = 4,
    BACK = 5,
    STATIONING = 6,
    LOAD_RESOURCE = 7,
}
