/// <summary>
/// Upgrade type of a research request (key0 of research_upgrade): 0 starts a timed research and
/// sends its time, any other sends its gem cost and finishes at once.
/// </summary>
public enum ACTION_IMMED
{
    COMMON = 0,
    IMMED = 1,
    BUY = 2,
}
