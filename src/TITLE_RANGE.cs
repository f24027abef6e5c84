/// <summary>
/// Title scope: the current server only, or all servers.
/// </summary>
public enum TITLE_RANGE
{

	CURR_SERVER = 0,
	ALL = 1,

}
