/// <summary>
/// Results of a dragon fight report. BR_NO_DAMAGE (REPORT_RESULT.TARGET_CHANGE, the 2 that
/// ReportModel gives the "no fight" brief) means the target was gone and no fight took place.
/// </summary>
public enum BattleResult
{
    BR_NO_DAMAGE = (int)REPORT_RESULT.TARGET_CHANGE,
}
