/// <summary>
/// Tile ids of fixed places on a kingdom's map: the throne in its centre.
/// </summary>
public enum EWORLDTILEID
{
	EWORLDTILEID_THRONG = Const.THRONE_POS,
}
