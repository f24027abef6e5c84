/// <summary>
/// MdNetParam.refresh_type, sent as "rtype". 0, the field's default, is a request the player made;
/// requests the refresh timers send mark themselves as such.
/// </summary>
public enum MD_REFRESH_TYPE
{
    MD_REFRESH_TYPE_TIMER = 1,
}
