/// <summary>
/// Buff ids (BuffModel.GetTotalBuff): 188 widens the march range, in ten-thousandths.
/// </summary>
public enum EBUFFTYPE
{
	EBUFFTYPE_TROOP_MARCH = 188,
}
