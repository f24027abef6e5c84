/// <summary>
/// The HUD's part for buff changes; buffs are shown by the game's own buff windows, so the HUD
/// only holds it.
/// </summary>
public class BuffChangeModule
{
}
