/// <summary>
/// Feature switches (the keys of the server's function switch table and of "game_func_open");
/// BUILDING_CAN_UPGRADE_BUBBLE is also a local switch, the main scene's bubbles in the settings.
/// Nothing pins the number, so it takes the first one.
/// </summary>
public enum TYPE_FUNC_OPEN
{
    BUILDING_CAN_UPGRADE_BUBBLE = 0,
}
