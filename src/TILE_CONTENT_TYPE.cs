/// <summary>
/// Tile content is either resources, at zero, or items, at one.
/// </summary>
public enum TILE_CONTENT_TYPE
{

	RESOURCE = 0,
	ITEMS = 1,

}
