/// <summary>
/// Page the ForgeMatter window opens on ("status", its page_state): the soul page, the parts
/// page, the material page and the crystal page.
/// </summary>
public enum MATTER_PACK_STATUS
{
    SOUL = 0,
    FRAGMENTS = 1,
    MATERIAL = 2,
    CRYSTALS = 3,
}
