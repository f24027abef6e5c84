/// <summary>
/// Fixed title ids. Ids 1 to 19 form one consecutive run, followed by separate ids at 100, 101,
/// 601, 801, 901 and 902.
/// </summary>
public enum TITLE_ID
{

	KING = 1,
	PRIMEMINISTER = 2,
	JUDGE = 3,
	TAXCOLLECTOR = 4,
	CRAFTSMAN = 5,
	GUARD = 6,
	SCHOLAR = 7,
	BISHOP = 8,
	PATROL = 9,
	ASSASSIN = 10,
	FOOL = 11,
	CLOWN = 12,
	SLUGGARD = 13,
	PATIENT = 14,
	COWARD = 15,
	PEASANT = 16,
	THIEF = 17,
	SERVANT = 18,
	BEGGAR = 19,
	DOMINATOR = 100,
	SUPERKING = 101,
	REDNAME = 601,
	OVERLORD = 801,
	GOVERNOR = 901,
	COLONIZER = 902,

}
