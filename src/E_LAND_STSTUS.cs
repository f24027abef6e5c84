/// <summary>
/// Pages ("status") of the MarchEffect window: 0 the battle center buffs (items of function 44),
/// which raise the march count.
/// </summary>
public enum E_LAND_STSTUS
{
	ELAND_STATUS_BUILD_OR_SPEED = 0,
}
