/// <summary>
/// Theme phases from forecast through going to end; INVALID is -1.
/// </summary>
public enum THEME_STATUS
{

	INVALID = -1,
	FORCAST = 0,
	GOING = 1,
	END = 2,

}
