/// <summary>
/// Ownership relations of a tile, from SELF at 0 to HOSTILE_KINGDOM at 6.
/// </summary>
public enum TILE_BELONG_TYPE
{

	SELF = 0,
	ALLIANCE = 1,
	OTHER = 2,
	HOSTILE = 3,
	FRIENDLY = 4,
	NORMAL = 5,
	HOSTILE_KINGDOM = 6,

}
