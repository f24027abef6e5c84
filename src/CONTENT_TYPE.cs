/// <summary>
/// Content scope; INVALID is -1, so ALLIANCE is 0 and PERSONAL is 1.
/// </summary>
public enum CONTENT_TYPE
{
    INVALID = -1,
    ALLIANCE,
    PERSONAL
};
