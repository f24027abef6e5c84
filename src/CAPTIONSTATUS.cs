/// <summary>
/// Caption states: CLOSE (0), arrow style (1) and OK style (2).
/// </summary>
public enum CAPTIONSTATUS
{
    CLOSE,
    SHOWARROWSTYLE,
    SHOWOKSTYLE
}
