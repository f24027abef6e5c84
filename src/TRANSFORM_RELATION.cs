/// <summary>
/// How one transform relates to another: none, ancestor or descendant.
/// </summary>
public enum TRANSFORM_RELATION
{

	NONE = 0,
	ANCESTOR = 1,
	DESCENDANT = 2,

}
