/// <summary>
/// Chat pop-up kinds: the player's own alliance (0) or any other (1).
/// </summary>
internal enum CHAT_POP_TYPE {
    SELF_ALLIANCE_TYPE,
    OTHER_TYPE
}
