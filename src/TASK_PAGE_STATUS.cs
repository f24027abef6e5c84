/// <summary>
/// Task page states: closed, showing the list, or showing one detail.
/// </summary>
public enum TASK_PAGE_STATUS
{
	
	CLOSE = 0,
	LIST = 1,
	DETAIL = 2,
	
}
