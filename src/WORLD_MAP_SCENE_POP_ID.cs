/// <summary>
/// Popup ids; only BLACK_MARKET exists, at 21, so 0 has no name.
/// </summary>
public enum WORLD_MAP_SCENE_POP_ID
{
    BLACK_MARKET = 21,
}
