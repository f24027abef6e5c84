using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player's chat channels as the chat server lists them in the table svr_channel_list: a list
/// of channel objects (channel_id, channel_type, name, favor, icon, member_num, show, create_time,
/// del_time, read_seq, newest_msg_uid, newest_msg_uname, newest_msg_type, newest_msg_content,
/// newest_msg_time, newest_msg_seq). Channel types are CHAT_CHANNEL values.
/// </summary>
public class ChatChannelModel
{
    private static Dictionary<string, Channel> m_channel_dict = new Dictionary<string, Channel>();
    // Time the player last left or changed alliance; the old alliance channel counts as read.
    private static long m_alliance_change_time = 0;

    public static void Init()
    {
        m_channel_dict.Clear();
        m_alliance_change_time = 0;

        MsgManager.RemoveListener(MsgHelper.Action("data", "action_svr_channel_list_update"), UpdateChannelList);
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_channel_list_update"), UpdateChannelList);
    }

    #region channel id
    /// <summary>
    /// The channel's type: from the channel list when the channel is known, else from the prefix
    /// of its id (kingdom_, alliance_, indiv_, group_, system_).
    /// </summary>
    public static int GetTypeByChannelId(string channel_id)
    {
        Channel channel = null;
        if (!string.IsNullOrEmpty(channel_id) && m_channel_dict.TryGetValue(channel_id, out channel))
        {
            return channel.m_channel_type;
        }
        if (string.IsNullOrEmpty(channel_id))
        {
            return (int)CHAT_CHANNEL.INVALID;
        }
        string[] names = channel_id.Split('_');
        switch (names[0])
        {
            case "kingdom":
                return (int)CHAT_CHANNEL.KINGDOM;
            case "alliance":
                return (int)CHAT_CHANNEL.ALLIANCE;
            case "indiv":
                return (int)CHAT_CHANNEL.FRIEND;
            case "group":
                return (int)CHAT_CHANNEL.GROUP;
            case "system":
                return (int)CHAT_CHANNEL.SP_SYSTEM;
        }
        return (int)CHAT_CHANNEL.INVALID;
    }

    /// <summary>
    /// The friend's user id of a friend channel or the group id of a group channel, -1 when the
    /// channel belongs to neither.
    /// </summary>
    public static long GetIdByChannelId(string channel_id)
    {
        foreach (KeyValuePair<long, Friend> kvp in ContactsModel.GetFriendDic())
        {
            if (kvp.Value.m_chanel_id == channel_id)
            {
                return kvp.Key;
            }
        }
        foreach (KeyValuePair<long, ChatGroup> kvp in ContactsModel.GetChatGroupDic())
        {
            if (kvp.Value.m_channel_id == channel_id)
            {
                return kvp.Key;
            }
        }
        // A channel id such as indiv_123 or group_456 carries the id after its prefix.
        if (!string.IsNullOrEmpty(channel_id))
        {
            int split_index = channel_id.LastIndexOf('_');
            long id = 0;
            if (split_index >= 0 && long.TryParse(channel_id.Substring(split_index + 1), out id))
            {
                return id;
            }
        }
        return -1;
    }
    #endregion

    #region list
    /// <summary>
    /// The channels that are shown, favourites first, then the newest message first.
    /// </summary>
    public static List<Channel> GetSortedChannelList()
    {
        List<Channel> list = new List<Channel>();
        foreach (KeyValuePair<string, Channel> kvp in m_channel_dict)
        {
            if (kvp.Value.m_is_channel_show)
            {
                list.Add(kvp.Value);
            }
        }
        list.Sort(delegate (Channel a, Channel b)
        {
            if (a.m_is_favor != b.m_is_favor)
            {
                return a.m_is_favor ? -1 : 1;
            }
            return b.m_newest_msg_tick_time.CompareTo(a.m_newest_msg_tick_time);
        });
        return list;
    }
    #endregion

    #region unread
    /// <summary>
    /// Unread messages of the kingdom channel (category 0) or of the alliance channel (category
    /// 1). With need_join the alliance channel counts only while the player is in an alliance.
    /// </summary>
    public static int GetKingdomAndAllianceUnreadNum(int category, bool need_join = false)
    {
        string channel_id;
        if (category == 0)
        {
            channel_id = ChatModel.GetKingdomChannelId();
        }
        else
        {
            if (need_join && !AllianceModel.HasJoin())
            {
                return 0;
            }
            channel_id = ChatModel.GetAllianceChannelId();
        }

        Channel channel = null;
        if (!m_channel_dict.TryGetValue(channel_id, out channel))
        {
            return 0;
        }
        // Messages from before the last alliance change are not counted.
        if (category == 1 && channel.m_newest_msg_tick_time / 1000000L < m_alliance_change_time)
        {
            return 0;
        }
        return channel.UpdateUnreadNum();
    }

    /// <summary>
    /// Unread messages of all friend and group channels together.
    /// </summary>
    public static int GetFriendChannelUnreadNum()
    {
        int num = 0;
        foreach (KeyValuePair<string, Channel> kvp in m_channel_dict)
        {
            Channel channel = kvp.Value;
            if (channel.m_channel_type == (int)CHAT_CHANNEL.FRIEND || channel.m_channel_type == (int)CHAT_CHANNEL.GROUP)
            {
                num += channel.UpdateUnreadNum();
            }
        }
        return num;
    }

    /// <summary>
    /// Called while the player is in no alliance: the time is kept so that messages of an old
    /// alliance channel are not counted as unread.
    /// </summary>
    public static void SetAllianceChangeTime()
    {
        m_alliance_change_time = TimerManager.GameTime();
    }

    /// <summary>
    /// After joining an alliance: the alliance channel is listed (shown, nothing read yet) until
    /// the server's channel list brings its real state, and the channel list is fetched again.
    /// </summary>
    public static void UpdateInfoWhenJoin(string channel_id)
    {
        Channel channel = null;
        if (!m_channel_dict.TryGetValue(channel_id, out channel))
        {
            channel = new Channel();
            channel.m_channel_id = channel_id;
            channel.m_channel_type = (int)CHAT_CHANNEL.ALLIANCE;
            channel.m_channel_name = UserData.GetAllianceName();
            channel.m_create_time = TimerManager.GameTime();
            channel.m_is_new_channel = true;
            m_channel_dict[channel_id] = channel;
        }
        channel.m_is_channel_show = true;
        m_alliance_change_time = TimerManager.GameTime();

        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_channel_list_get", 8);
        NetProtocol.AsyncRequest(param);
    }
    #endregion

    #region data
    private static void UpdateChannelList(Hashtable map)
    {
        DataTable table = DataManager.GetTable("svr_channel_list");
        if (table == null || !JSONObject.IsValid(table.m_data))
        {
            return;
        }
        JSONObject list_json = table.m_data;
        for (int i = 0; i < list_json.list_count; i++)
        {
            Channel channel = ParseChannel(list_json[i]);
            if (string.IsNullOrEmpty(channel.m_channel_id))
            {
                continue;
            }
            m_channel_dict[channel.m_channel_id] = channel;
        }
    }

    private static Channel ParseChannel(JSONObject json)
    {
        Channel channel = new Channel();
        if (!JSONObject.IsValid(json))
        {
            return channel;
        }
        if (json.HasField("channel_id")) channel.m_channel_id = json["channel_id"].str;
        if (json.HasField("channel_type")) channel.m_channel_type = json["channel_type"].n1;
        if (json.HasField("name")) channel.m_channel_name = json["name"].str;
        if (json.HasField("favor")) channel.m_is_favor = json["favor"].n1 == 1;
        if (json.HasField("icon")) channel.m_icon_name = json["icon"].str;
        if (json.HasField("member_num")) channel.m_member_num = json["member_num"].n1;
        channel.m_is_channel_show = !json.HasField("show") || json["show"].n1 == 1;
        if (json.HasField("create_time")) channel.m_create_time = json["create_time"].l;
        if (json.HasField("del_time")) channel.m_del_time = json["del_time"].l;
        if (json.HasField("read_seq")) channel.m_read_seq = json["read_seq"].l;
        if (json.HasField("newest_msg_uid")) channel.m_newest_msg_uid = json["newest_msg_uid"].n1;
        if (json.HasField("newest_msg_uname")) channel.m_newest_msg_uname = json["newest_msg_uname"].str;
        if (json.HasField("newest_msg_type")) channel.m_newest_msg_type = json["newest_msg_type"].n1;
        if (json.HasField("newest_msg_content")) channel.m_newest_msg_content = json["newest_msg_content"].str;
        if (json.HasField("newest_msg_time")) channel.m_newest_msg_tick_time = json["newest_msg_time"].l;
        if (json.HasField("newest_msg_seq")) channel.m_newest_msg_seq = json["newest_msg_seq"].l;
        channel.UpdateUnreadNum();
        return channel;
    }
    #endregion
}
