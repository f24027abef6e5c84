/// <summary>
/// Collection state: NOT_COLLECT is 0, COLLECTED_MINE is 1 and COLLECTED_OTHERS is 2.
/// </summary>
public enum COLLECT_STATUS
{
    NOT_COLLECT = 0,
    COLLECTED_MINE = 1,
    COLLECTED_OTHERS = 2
}
