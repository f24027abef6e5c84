/// <summary>
/// "can_kill" of a captured dragon: 1 when it may be executed; GUARD when its guard period keeps
/// it from being executed (any other value also shows the cannot-execute tab).
/// </summary>
public enum JAIL_EXECUTE_STATUS
{
    JAIL_EXECUTE_STATUS_CAN = 1,
    JAIL_EXECUTE_STATUS_GUARD = 2,
}
