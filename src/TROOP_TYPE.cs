/// <summary>
/// Distinguishes regular troops, at zero, from forts, at one.
/// </summary>
public enum TROOP_TYPE
{
	
	TROOP = 0,
	FORT = 1,
	
}
