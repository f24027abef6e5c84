/// <summary>
/// Matter types as MatterModel.GetMatterById takes them (MATTER_TYPE: 0 material, 1 soul,
/// 2 parts, 3 crystal, 4 special crystal), under the names the hero, dragon and reward code use.
/// </summary>
public class MatterType
{
    public const int MATTER_TYPE_MATERIAL = (int)MATTER_TYPE.MATERIAL;
    public const int MATTER_TYPE_TALENT = (int)MATTER_TYPE.SOUL;
    public const int MATTER_TYPE_EQUIP = (int)MATTER_TYPE.FRAGMENT;
    public const int MATTER_TYPE_EPIC_MATERIAL = (int)MATTER_TYPE.SPECIAL_CRYSTAL;
    /// <summary>
    /// The crystals set into a hero's equipment.
    /// </summary>
    public const int EquipMatter = (int)MATTER_TYPE.CRYSTAL;
    /// <summary>
    /// The crystals set into a dragon's equipment.
    /// </summary>
    public const int MatterDragonEquipCrystal = (int)MATTER_TYPE.CRYSTAL;
}
