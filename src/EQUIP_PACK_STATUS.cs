/// <summary>
/// Page the ForgePack window opens on ("status"); NORMAL is the pack opened from the forge.
/// </summary>
public enum EQUIP_PACK_STATUS
{
    NORMAL = 0,
}
