/// <summary>
/// Title categories; 2 is unused.
/// </summary>
public enum TITLE_TYPE
{
	
	ALL = 0,
	KINGDOM = 1,
	SERVERPOOLICY = 3,
	SUPERKINGDOM = 4,
	EVENT = 5,
	INDEPENDENT = 6,
	SERVER_OVERLORD = 7,
	OVERLORD = 8,
	CAPITAL = 9,
	
}
