/// <summary>
/// MapTileBase.m_city_heart_type by the tile popup's names (BLOCK_HEART_TYPE): 1 the main tile of a
/// city's footprint, 2 one of its other parts, whose m_city_tile_id names the main tile.
/// </summary>
public enum EMapCityHeartType
{
	CITY_HEART_TYPE_1 = (int)BLOCK_HEART_TYPE.HEART_BLOCK,
	CITY_HEART_TYPE_2 = (int)BLOCK_HEART_TYPE.APPEND_BLOCK,
}
