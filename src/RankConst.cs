/// <summary>
/// Rank classes and the first alliance rank type: rank types below
/// RANK_TYPE_MIN_ALLIANCE (RANK_TYPE.ALLIANCE_CHAMPION, 100) are player ranks (class 0), the
/// rest alliance ranks (class 1).
/// </summary>
public class RankConst
{
    public const int RANK_CLASS_PLAYER = 0;
    public const int RANK_CLASS_ALLIANCE = 1;
    public const int RANK_TYPE_MIN_ALLIANCE = (int)RANK_TYPE.ALLIANCE_CHAMPION;
}
