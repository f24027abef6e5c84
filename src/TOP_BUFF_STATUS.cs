/// <summary>
/// Top buff states, from not researched through effective, plus NOT_PRECUSTOMIZED at 4.
/// </summary>
public enum TOP_BUFF_STATUS
{

	NOT_RESEARCH = 0,
	NOT_CUSTOMIZED = 1,
	NOT_EFFECTIVED = 2,
	EFFECTIVED = 3,
	NOT_PRECUSTOMIZED = 4,

}
