/// <summary>
/// MapTileBase.m_city_heart_type: 1 the main tile of a city's footprint, 2 one of its other parts,
/// whose m_city_tile_id names the main tile (as ServerModel sets it).
/// </summary>
public enum EMapCityHeartType
{
	CITY_HEART_TYPE_1 = 1,
	CITY_HEART_TYPE_2 = 2,
}
