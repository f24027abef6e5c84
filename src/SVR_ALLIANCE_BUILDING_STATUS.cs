/// <summary>
/// Alliance building states. NONE is -1, so a zero default reads as NOT_ACTIVE.
/// </summary>
public enum SVR_ALLIANCE_BUILDING_STATUS
{

	NONE = -1,
	NOT_ACTIVE = 0,
	CAN_DONATE = 1,
	CAN_BUILD = 2,
	BUILDING = 3,

}
