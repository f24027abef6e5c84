/// <summary>
/// Bound type of a buff (a3 of the buff table, list[3] of a level's buff): 1 is a percentage
/// stored in hundredths, 0 a plain amount, 2 an amount of seconds (ResearchView shows it as a
/// time).
/// </summary>
public enum BUFF_REWARD_TYPE
{
    NORMAL = 0,
    PERCENT = 1,
    TIME = 2,
    RES_OUTPUT = 3,
}
