/// <summary>
/// Server kinds numbered from zero, so an unset value reads as NORMAL.
/// </summary>
public enum SVR_TYPE
{

	NORMAL = 0,
	SUPER_THRONE = 1,
	EVENT = 2,
	DECORATION = 3,

}
