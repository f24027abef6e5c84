/// <summary>
/// Ids of ICON_TYPE.ICON_SMALL_TEXTURE that the skill tree shows: the background of a tree item
/// and the mark of an item at full level, the same textures the research tree's items use.
/// </summary>
public enum Enum_UI_Texture
{
    SKILL_FULL_LEVEL = 51,
    SKILL_BG = 52,
}
