/// <summary>
/// What the ForgeForgingDetails window shows ("status"): 1 the forging at the blacksmith.
/// </summary>
public enum FORGE_RIGHT_STATUS
{
    MAIN_FORGING = 1,
}
