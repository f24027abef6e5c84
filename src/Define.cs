/// <summary>
/// Kinds that the chat and the name inputs share.
/// </summary>
public class Define
{
    /// <summary>
    /// Chat.m_msg_type as the chat server sends it (Const.CHAT_MSG_TYPE.REPORT_SHARE, 3, follows):
    /// none until a message is read, a system notice (no sender), or a player's message.
    /// </summary>
    public enum eChatMsgType
    {
        none = 0,
        system = 1,
        chat = 2,
    }

    /// <summary>
    /// The kind of a chat channel, as ChatChannelModel.GetTypeByChannelId gives it: the numbers of
    /// CHAT_CHANNEL (indiv is a friend's private channel).
    /// </summary>
    public enum eChatType
    {
        alliance = (int)CHAT_CHANNEL.ALLIANCE,
        indiv = (int)CHAT_CHANNEL.FRIEND,
        group = (int)CHAT_CHANNEL.GROUP,
    }

    /// <summary>
    /// Chat.m_send_status: a message that the server has (every message read from it).
    /// </summary>
    public enum eSendMsgStatus
    {
        success = 0,
    }

    /// <summary>
    /// The shortest text that a name input takes (Util.CheckInputName): a player's new name needs
    /// three letters, as the other names do.
    /// </summary>
    public enum INPUT_TYPE
    {
        PLAYER_NAME_IGNORE = 3,
    }
}
