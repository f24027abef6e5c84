/// <summary>
/// City status flags, each a single bit from 0x01 to 0x10, so they can be combined with OR; NORMAL
/// is 0, with no bits set.
/// </summary>
internal enum CITY_STATUS
{
	NORMAL = 0x00,
	AVOID_WAR = 0x01,
	AVOID_SCOUT = 0x02,
	NEW_PROTECTION = 0x04,
	NEW_PROTECTION_CANCEL = 0x08,
    FIRST_ALLIANCE_REWARD = 0x10,
	END = 0x11,
};
