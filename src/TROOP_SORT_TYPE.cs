/// <summary>
/// Troop sorting is either by tier, at zero, or by category, at one.
/// </summary>
public enum TROOP_SORT_TYPE
{
	
	TIER = 0,
	CATEGORY = 1,
	
}
