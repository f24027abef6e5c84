/// <summary>
/// Report types (REPORT_TYPE numbers) that keep a second-level report list in ReportModel, as
/// DetailReportListRead takes them.
/// </summary>
public enum DetailReportType
{
    DRT_DRAGON_ATTACK = (int)REPORT_TYPE.DRAGON_FIGHT,
    DRT_VISIT_RESOURCE_LAND = (int)REPORT_TYPE.VISIT,
}
