/// <summary>
/// Ground kinds of the world map's lake data (the upper four bits of a tile's byte, which
/// MapCreater reads); the sprite of a tile is "0-kind-id". Land is 0, so a map whose lake data has
/// not come (the bytes cleared) is plain land.
/// </summary>
public enum MapLayerType
{
	Land = 0,
	Water = 1,
	Tree = 2,
	DarkLand = 3,
	GrassIsland = 4,
	Water_Beach = 5,
	Water_Tree = 6,
	Beach = 7,
}
