/// <summary>
/// Ids of the ICON_TYPE.ICON_SMALL_TEXTURE sprites the report window loads. The knight frame (41)
/// and the small troop frame (64) are the numbers the other windows load for the same frames; the
/// win and loss badges, which no other window loads, follow the highest id in use (85).
/// </summary>
public enum TEX_SMALL_ICON
{
    KNIGHT_ICON_BG = 41,
    TROOP_ITEM_BG_SMALL = 64,
    ATTACK_WIN_ICON = 86,
    ATTACK_LOSE_ICON = 87,
}
