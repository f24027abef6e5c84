/// <summary>
/// World map layer numbers from 1 to 5; 0 has no member.
/// </summary>
public enum WORLD_MAP_LAYER_INDEX
{
    TROOP_CIRCLE = 1,
    TROOP_ANI = 2,
    MAP_RENDER = 3,
    CITY_NAME = 4,
    TOP_ANI = 5,
}
