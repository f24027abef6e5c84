/// <summary>
/// Theme event phases from preview through end; INVAILD is -1.
/// </summary>
public enum ThemeEventStatus
{
	
	INVAILD = -1,
	PREVIEW = 0,
	GOING = 1,
	END = 2,
	
}
