/// <summary>
/// Title effect filter where ALL is -1, beside negative and positive.
/// </summary>
public enum TITLE_EFFECT_TYPE
{

	ALL = -1,
	NEGATIVE = 0,
	POSITIVE = 1,

}
