/// <summary>
/// Three alignments for a scroll block: upper, center and lower.
/// </summary>
public enum ScrollBlockAllignment
{

	UPPER = 0,
	CENTER = 1,
	LOWER = 2,

}
