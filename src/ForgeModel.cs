/// <summary>
/// The forge's values that other windows use. The ForgeUnlockEquipGride dialog unlocks an
/// equipment slot with "status" 0; with UNLOCK_EQUIP_GRIDP_TYPE it only confirms another
/// window's purchase (the march recall with the recall item or gems), and its buy button reports
/// the same number back as "recall_type".
/// </summary>
public class ForgeModel
{
    public const int UNLOCK_EQUIP_GRIDP_TYPE = 1;
}
