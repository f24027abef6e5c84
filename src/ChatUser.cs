/// <summary>
/// The sender of a chat message. The chat server sends it as one comma separated string (see
/// ChatDetail.SetChatUserInfo for the order of the fields); a message the player sends carries the
/// player's own (ChatModel.GetDefaultChatForSendMsg). User id 0 is the system.
/// </summary>
public class ChatUser
{
    public int m_user_id;
    public string m_user_name;
    public int m_user_al_id;
    public string m_alliance_name;
    public string m_al_nick_name;
    public int m_kingdom_id;
    public string m_title_string;
    public int m_vip_level;
    public int m_player_icon_id;
    public bool m_is_vip_active;

    public ChatUser()
    {
        m_user_name = string.Empty;
        m_alliance_name = string.Empty;
        m_al_nick_name = string.Empty;
        m_title_string = string.Empty;
    }
}
