/// <summary>
/// "notice_board_type" of the AllianceNoticeBoard window: 0 the player's alliance notice (which
/// the alliance's managers edit), 1 the manor story (its king edits), 2 the super manor story (the
/// super king edits).
/// </summary>
public enum ENNOTICEBOARD_TYPE
{
    JAPANESE = 0,
    MANOR_STORY = 1,
    SUPER_MANOR_STORY = 2,
}
