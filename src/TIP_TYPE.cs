/// <summary>
/// Tip kinds numbered from 1, so a zero value names no kind.
/// </summary>
public enum TIP_TYPE
{

	NORMAL = 1,
	WAR = 2,
	ATTACKING = 3,
	REWARD = 4,
	MATTER = 5,

}
