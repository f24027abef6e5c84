/// <summary>
/// Throne research is either inactive, at zero, or active, at one.
/// </summary>
public enum THRONE_RESEARCH_TYPE
{

	INACTIVE = 0,
	ACTIVE = 1,

}
