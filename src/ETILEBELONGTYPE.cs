/// <summary>
/// MapTileBase.m_belong_type by the tile popup's names: the TILE_BELONG_TYPE numbers.
/// </summary>
public enum ETILEBELONGTYPE
{
	TILEBELONGTYPE_SELF = (int)TILE_BELONG_TYPE.SELF,
	TILEBELONGTYPE_SELF_ALLIANCE = (int)TILE_BELONG_TYPE.ALLIANCE,
}
