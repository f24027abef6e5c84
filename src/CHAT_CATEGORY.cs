/// <summary>
/// Chat categories; INVALID is -1, so WORLD, ALLIANCE and FRIEND take 0, 1 and 2.
/// </summary>
public enum CHAT_CATEGORY
{
    INVALID = -1,
    WORLD,
    ALLIANCE,
    FRIEND
};
