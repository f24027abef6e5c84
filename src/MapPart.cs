/// <summary>
/// Offsets added to an Enum_MapObjType: the small variant of an empty tile is the black market's
/// ground (SVR_WILD_TYPE.BLACK_MARKET), which the tile popup shows as empty land.
/// </summary>
public enum MapPart
{
	Small = (int)SVR_WILD_TYPE.BLACK_MARKET - (int)SVR_WILD_TYPE.NORMAL,
}
