/// <summary>
/// Pages of the RallyWar window ("page_state"): 0 lists the rally wars, on the attack or the
/// defence tab by "status".
/// </summary>
public class RallyWar
{
    public const int YUANJUN_PAGE = 0;
}
