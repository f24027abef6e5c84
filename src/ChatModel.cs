using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Chat messages of the kingdom, alliance and friend channels. The chat server answers chat_get
/// and chat_msg_range with the table svr_chat_list: an object keyed by channel id whose values
/// are lists of message arrays in the layout ChatDetail.InsertMsgData reads. Each channel keeps a
/// ChatDetail, and the main screen shows the two newest messages of each category (0 kingdom,
/// 1 alliance, 2 friend or group) through a PeakChat.
/// </summary>
public class ChatModel
{
    public const int CATEGORY_KINGDOM = 0;
    public const int CATEGORY_ALLIANCE = 1;
    public const int CATEGORY_FRIEND = 2;

    private static Dictionary<string, ChatDetail> m_chat_detail_dict = new Dictionary<string, ChatDetail>();
    private static PeakChat[] m_peak_chat_array = new PeakChat[] { new PeakChat(), new PeakChat(), new PeakChat() };

    // 是否已经拉取过频道的最新聊天
    private static bool m_chat_status = false;
    // 上次拉取聊天的同步时间
    private static long m_last_sync_time = 0;
    private static long m_last_client_time = 0;

    public static void Initialize()
    {
        m_chat_detail_dict.Clear();
        for (int i = 0; i < m_peak_chat_array.Length; i++)
        {
            m_peak_chat_array[i].Reset();
        }
        m_chat_status = false;
        m_last_sync_time = 0;
        m_last_client_time = 0;

        MsgManager.RemoveListener(MsgHelper.Action("data", "action_svr_chat_list_update"), UpdateChatList);
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_chat_list_update"), UpdateChatList);
    }

    #region channel
    public static string GetKingdomChannelId()
    {
        return "kingdom_" + UserData.GetServerId();
    }

    public static string GetAllianceChannelId()
    {
        return "alliance_" + UserData.GetAllianceId();
    }

    /// <summary>
    /// The main screen category of a channel: 0 kingdom, 1 alliance, 2 for a friend or group.
    /// </summary>
    public static int GetCategoryByChannelId(string channel_id)
    {
        int type = ChatChannelModel.GetTypeByChannelId(channel_id);
        if (type == (int)CHAT_CHANNEL.KINGDOM)
        {
            return CATEGORY_KINGDOM;
        }
        if (type == (int)CHAT_CHANNEL.ALLIANCE)
        {
            return CATEGORY_ALLIANCE;
        }
        if (type == (int)CHAT_CHANNEL.FRIEND || type == (int)CHAT_CHANNEL.GROUP)
        {
            return CATEGORY_FRIEND;
        }
        return -1;
    }

    public static ChatDetail GetChatDetail(string channel_id)
    {
        ChatDetail detail = null;
        if (!m_chat_detail_dict.TryGetValue(channel_id, out detail))
        {
            detail = new ChatDetail(channel_id);
            m_chat_detail_dict[channel_id] = detail;
        }
        return detail;
    }
    #endregion

    #region status
    public static bool GetChatStatus()
    {
        return m_chat_status;
    }

    public static void SetChatStatus(bool status)
    {
        m_chat_status = status;
    }
    #endregion

    #region main screen
    public static List<Chat> GetMainChatList(int category)
    {
        if (category < 0 || category >= m_peak_chat_array.Length)
        {
            return new List<Chat>();
        }
        return m_peak_chat_array[category].GetPeakChat();
    }

    /// <summary>
    /// The client time of the newest message shown for the category; it changes whenever a newer
    /// message arrives.
    /// </summary>
    public static long GetMainChatUtime(int category)
    {
        if (category < 0 || category >= m_peak_chat_array.Length)
        {
            return 0;
        }
        return m_peak_chat_array[category].m_newest_time;
    }
    #endregion

    #region request
    /// <summary>
    /// Fetches the messages of every channel newer than the last sync. force asks for them even
    /// when the server thinks nothing changed (after a return from background).
    /// </summary>
    public static MdNetParam RequestChatGet(bool force = false)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_get", 8);
        param.AddParam("key0", m_last_sync_time);
        param.AddParam("key1", force ? 1 : 0);
        return param;
    }

    /// <summary>
    /// Fetches up to count messages of one channel between the sequence numbers begin_seq and
    /// end_seq; 0 for both asks for the newest ones.
    /// </summary>
    public static MdNetParam RequestGetMessageRange(string channel_id, long begin_seq, long end_seq, int count)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_msg_range", 8);
        param.AddParam("key0", channel_id);
        param.AddParam("key1", begin_seq);
        param.AddParam("key2", end_seq);
        param.AddParam("key3", count);
        return param;
    }

    /// <summary>
    /// Tells whether the channel still needs a page of history, and from which sequence number
    /// (the newest one held, 0 when nothing is held) the page should start.
    /// </summary>
    public static bool NeedRequestChatPage(string channel_id, out long last_id)
    {
        last_id = 0;
        ChatDetail detail = null;
        if (!m_chat_detail_dict.TryGetValue(channel_id, out detail))
        {
            return true;
        }
        foreach (KeyValuePair<long, Chat> kvp in detail.m_msg_dict)
        {
            if (kvp.Value.m_msg_seq > last_id)
            {
                last_id = kvp.Value.m_msg_seq;
            }
        }
        return !detail.m_has_req_data || last_id == 0;
    }
    #endregion

    #region send
    /// <summary>
    /// A new message of the player for the channel, with the player's own user info; the caller
    /// sets the type and content and hands it to SendMessage.
    /// </summary>
    public static Chat GetDefaultChatForSendMsg(string channel_id)
    {
        Chat chat = new Chat();
        chat.m_channel_id = channel_id;
        chat.m_msg_type = (int)Define.eChatMsgType.chat;
        chat.m_user_id = UserData.GetUserId();
        chat.m_is_self = true;
        chat.m_is_show = true;
        chat.m_origin_lang_id = UserData.GetLanguageId();

        // Client times are microseconds and must differ for every message, as they key the
        // channel's messages until the server copy arrives.
        long client_time = TimerManager.GameTime() * 1000000L;
        if (client_time <= m_last_client_time)
        {
            client_time = m_last_client_time + 1;
        }
        m_last_client_time = client_time;
        chat.m_client_time = client_time;
        chat.m_tick_time = client_time;

        ChatUser user = new ChatUser();
        user.m_user_id = chat.m_user_id;
        user.m_user_name = UserData.GetUserName();
        user.m_user_al_id = UserData.GetAllianceId();
        user.m_alliance_name = UserData.GetAllianceName();
        user.m_kingdom_id = UserData.GetServerId();
        chat.m_user_info = user;
        return chat;
    }

    /// <summary>
    /// Sends the message to the chat server and shows it in its channel at once.
    /// </summary>
    public static void SendMessage(Chat chat)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_send", 9);
        param.AddParam("key0", chat.m_channel_id);
        param.AddParam("key1", chat.m_msg_type);
        param.AddParam("key2", chat.m_content);
        param.AddParam("key3", chat.m_client_time);
        param.AddParam("key4", chat.m_origin_lang_id);
        NetProtocol.AsyncRequest(param);

        chat.SetContentByMsgType();
        GetChatDetail(chat.m_channel_id).SendNewMsg(chat);

        int category = GetCategoryByChannelId(chat.m_channel_id);
        if (category >= 0)
        {
            m_peak_chat_array[category].InsertMsg(chat);
        }
        MsgManager.Broadcast("data:action_chat_main_update", new Hashtable());
    }
    #endregion

    #region data
    private static void UpdateChatList(Hashtable map)
    {
        DataTable table = DataManager.GetTable("svr_chat_list");
        if (table == null || !JSONObject.IsValid(table.m_data))
        {
            return;
        }
        JSONObject chat_list_json = table.m_data;
        foreach (string channel_id in chat_list_json.keys)
        {
            ChatDetail detail = GetChatDetail(channel_id);
            JSONObject msg_list_json = chat_list_json[channel_id];
            for (int i = 0; i < msg_list_json.list_count; i++)
            {
                detail.InsertMsgData(msg_list_json[i]);
            }
            detail.m_has_req_data = true;
            if (detail.m_sync_time > m_last_sync_time)
            {
                m_last_sync_time = detail.m_sync_time;
            }

            int category = GetCategoryByChannelId(channel_id);
            if (category >= 0)
            {
                // The list is newest first; the peak keeps only what is newer than it holds.
                List<Chat> all_list = detail.GetAllChatList();
                for (int i = Mathf.Min(all_list.Count, 2) - 1; i >= 0; i--)
                {
                    m_peak_chat_array[category].InsertMsg(all_list[i]);
                }
            }
        }
        MsgManager.Broadcast("data:action_chat_main_update", new Hashtable());
    }
    #endregion
}
