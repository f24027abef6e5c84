/// <summary>
/// Screens and windows that ScreenController switches to, by the names they are registered under
/// (GamePlugin): the city, the server map where a world is chosen, the tile window on a map, the
/// alliance window and the world map.
/// </summary>
public class GameDefines
{
    public const string SCREEN_CITY = "FreeMap";
    public const string SCREEN_SELECT_WORLD = "ServerMap";
    public const string WIN_SELECT_WORLD_MAP = "WorldmapTile";
    public const string WIN_ALLIANCE_MAIN = "Alliance";
    public const string WIN_WORLD = "WorldMap";
}
