/// <summary>
/// Tabs of a theme event detail page: event, goals, rank and alliance.
/// </summary>
public enum THEME_EVENT_DETAIL_PAGE
{

	EVENT_STATUS = 0,
	GOALS_STATUS = 1,
	RANK_STATUS = 2,
	ALLIANCE_STATUS = 3,

}
