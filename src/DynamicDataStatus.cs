/// <summary>
/// "status" of the Alliance window: the page it opens on. The announcement sits on the main page
/// (0; 1 is the help page, 2 the gift page).
/// </summary>
public enum DynamicDataStatus
{
    STATUS_ANNOUNCEMENT = 0,
}
