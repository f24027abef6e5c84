/// <summary>
/// Plot ids (pos_id) the city edit sends the city map: ID_MOVING_POS is no plot of the map, a new
/// decoration picked from the edit's list to be placed near the camera.
/// </summary>
public enum DECORATION_POS
{
    ID_MOVING_POS = -1,
}
