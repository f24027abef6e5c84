/// <summary>
/// Attack results beyond win (0) and loss (1) that still count as won: OCCUPY is the 21 that
/// ReportModel gives the win icon together with 0.
/// </summary>
public enum BATTLE_RESULT_TYPE
{
    OCCUPY = (int)REPORT_RESULT.REPORT_RESULT_GIVE_UP_PROVINCE,
}
