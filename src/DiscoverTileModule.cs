using System.Collections;

/// <summary>
/// Tiles of the world map that a push reports as discovered ("discover_tile", a list of tile
/// ids): each is read again from the server.
/// </summary>
public class DiscoverTileModule
{
    private const string KEY_TILE = "discover_tile";

    public void addTile(Hashtable data)
    {
        if (data == null || !(data[KEY_TILE] is ArrayList))
        {
            return;
        }
        foreach (object tile in (ArrayList)data[KEY_TILE])
        {
            int tile_id;
            if (tile != null && int.TryParse(tile.ToString(), out tile_id))
            {
                MapModel.Fresh(tile_id);
            }
        }
    }
}
