/// <summary>
/// Levels of materials, souls, parts and crystals (the last digit of their id). Crystal slots
/// from the fourth on are the special ones.
/// </summary>
public enum MATTER_LEVEL
{
    FIRST_LEVEL = 1,
    FOURTH_LEVEL = 4,
    TOP_LEVEL = 6,
}
