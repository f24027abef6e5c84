/// <summary>
/// Troop tiers numbered 1 to 4, so zero matches no tier.
/// </summary>
public enum TROOP_TIER
{
	
	FIRST_TIER = 1,
	SECOND_TIER = 2,
	THIRD_TIER = 3,
	FOUTH_TIER = 4,
	
}
