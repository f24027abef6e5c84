/// <summary>
/// The map the client shows: the world map (0) or the server map (1).
/// </summary>
public enum CLIENT_MAP_TYPE
{
    WORLD_MAP,
    SERVER_MAP
}
