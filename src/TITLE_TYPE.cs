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
	// Sort groups of ManorModel.SortTitle.
	ARCHITECTURE = 10,
	MILITARY = 11,
	// The same types as the buff list names them (PlayerInfoView tests the same numbers): a
	// manor or super-manor title, the iron throne's and the capital's.
	MANOR = KINGDOM,
	MANOR_CITY = SUPERKINGDOM,
	IRON_THRONE = OVERLORD,
	CAPITAL_BANNER = CAPITAL,
	
}
