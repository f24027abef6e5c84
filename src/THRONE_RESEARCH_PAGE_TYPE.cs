/// <summary>
/// Pages of the throne research view, numbered from zero to four.
/// </summary>
public enum THRONE_RESEARCH_PAGE_TYPE
{

	THRONE_SENSITIZE_PAGE = 0,
	INACTIVE_RESEARCH_DETAIL_PAGE = 1,
	ACTIVE_RESEARCH_DETAIL_PAGE = 2,
	THRONE_ACTIVE_BUFF_PAGE = 3,
	RESEARCH_DETAIL = 4,

}
