/// <summary>
/// Troop categories from zero: infantry, remote, cavalry, siege and fort.
/// </summary>
public enum TROOP_CATEGORY
{
	
	INFANTRY = 0,
	REMOTE = 1,
	CAVALRY = 2,
	SIEGE = 3,
	FORT = 4,
	
}
