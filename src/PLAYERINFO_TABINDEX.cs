/// <summary>
/// The tabs of the player info window ("status" of its open params), in the order of its header
/// buttons.
/// </summary>
public enum PLAYERINFO_TABINDEX
{
    STATS = 0,
    BUFF_DETAIL = 1,
    DRAGON = 2,
    ACHIEVEMENT = 3,
    TITLE = 4,
}
