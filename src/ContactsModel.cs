/*
 * Keeps the client's cache of friends and chat groups, and builds the requests and window messages
 * that go with it. Initialize clears both static dictionaries and subscribes handlers to server
 * data events. Each handler reads a named DataTable from DataManager, parses its positional JSON
 * rows through ParseFriend, ParseChatGroup or ParseMember, updates the dictionaries and broadcasts
 * friend_dic_update or chatgroup_dic_update. The Request methods only build MdNetParam objects for
 * the caller to send. Query methods read the dictionaries or tables on demand, group and order
 * contacts with LetterCompareFunc, and open prompts or chat windows through MsgManager broadcasts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 联系人 好友+群
/// </summary>

public class ContactsModel
{
    #region normal
    /// <summary>
    /// Clears the cached friends and groups before subscribing, so the dictionaries stay empty
    /// until the next full-list or incremental event arrives. The coordinate-share listener is the
    /// receiver of the callback action that ShareCoord hands to the selection window.
    /// </summary>
    public static void Initialize()
    {
        m_friend_dic.Clear();
        m_chatgroup_dic.Clear();

        // 友情列表
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_friend_list_update"), UpdateFriendDic);
        // 群列表
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_group_list_update"), UpdateChatGroupDic);
        // 群请求失败
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_group_member_status_update"), HandleFailInviteOperation);
        // 创建群
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_group_status_update"), HandleCreateGroupOperation);
        // 增量更新
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_contacts_status_update"), UpdateContactsInc);

        // 分享坐标回调
        MsgManager.AddListener(MsgHelper.Action("user", "coord_share_call_back"), ShareCoordCallBack);
    }
    #endregion

    #region 发送请求
    // 好友列表
    public static MdNetParam RequestFriendList()
    {
        // Only builds the parameter object; sending it and handling the reply are left to the
        // caller. Like the other list requests here, it adds no keys.
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_friend_list_get", 8);
        return param;
    }
    // 群聊列表
    public static MdNetParam RequestChatGroupList()
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_group_list_get", 8);
        return param;
    }

    // 添加好友
    public static MdNetParam RequestAddFriend(int uid, string content)
    {
        // Arguments go in order as key0 and key1, the same positional scheme that every request in
        // this region uses.
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_friend_invite", 9);
        param.AddParam("key0", uid);
        param.AddParam("key1", content);
        return param;
    }

    // 收藏
    public static MdNetParam RequestSetChannelFavorStatus(string channel_id, bool favor)
    {
        // The favor flag travels as a number: true becomes 1 and false becomes 0. This matches
        // ParseFriend and ParseChatGroup, which treat only 1 as favored.
        int status = (favor ? 1 : 0);
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_channel_sp_node", 9);
        param.AddParam("key0", channel_id);
        param.AddParam("key1", status);
        return param;
    }

    // 接受好友请求
    public static MdNetParam RequestAcceptFriendRequest(long uid)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_friend_allow", 9);
        param.AddParam("key0", uid);
        return param;
    }

    // refuse 拒绝
    public static MdNetParam RequestRejectFriendRequest(long uid)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_friend_reject", 9);
        param.AddParam("key0", uid);
        return param;
    }

    // 删除好友
    public static MdNetParam RequestDeletetFriend(long uid)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_friend_delete", 9);
        param.AddParam("key0", uid);
        return param;
    }

    // 更改备注
    public static MdNetParam RequestChangeFriendMark(long uid, string mark)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_friend_change_alias", 9);
        param.AddParam("key0", uid);
        param.AddParam("key1", mark);
        return param;
    }

    // 成员列表
    public static MdNetParam RequestGroupMemberList(long group_id)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_group_member_get", 9);
        param.AddParam("key0", group_id);
        return param;
    }

    // 更改群名
    public static MdNetParam RequestChangeGroupName(long group_id, string group_name)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_group_change_name", 9);
        param.AddParam("key0", group_id);
        param.AddParam("key1", group_name);
        return param;
    }

    // 离开群聊
    public static MdNetParam RequestLeaveGroup(long group_id)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_group_leave", 9);
        param.AddParam("key0", group_id);
        return param;
    }

    // 解散群聊
    public static MdNetParam RequestDissolveGroup(long group_id)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_group_dissolution", 9);
        param.AddParam("key0", group_id);
        return param;
    }

    // 邀请好友
    public static MdNetParam RequestInviteFriendIntoGroup(long group_id, string ids)
    {
        // Member ids travel as one pre-joined string in key1; this method neither splits nor
        // checks it.
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_group_invite", 9);
        param.AddParam("key0", group_id);
        param.AddParam("key1", ids);
        return param;
    }

    // 剔除成员
    public static MdNetParam RequestKickGroupMember(long group_id, string ids)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_group_kick", 9);
        param.AddParam("key0", group_id);
        param.AddParam("key1", ids);
        return param;
    }

    // 创建群聊
    public static MdNetParam RequestCreateGroup(string ids, string group_name)
    {
        // Here the id string comes first and the name second, unlike the other group requests,
        // which put the group id in key0.
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_group_create", 9);
        param.AddParam("key0", ids);
        param.AddParam("key1", group_name);
        return param;
    }

    // 好友请求列表
    public static MdNetParam RequestInviteList()
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_friend_invite_get", 8);
        return param;
    }

    // 清空聊天记录 需要告知服务器，通知所有端
    public static MdNetParam RequestClearChannelData(string channel_id)
    {
        MdNetParam param = new MdNetParam(Const.s_chat_url, "chat_channel_delete", 8);
        param.AddParam("key0", channel_id);
        return param;
    }
    #endregion

    #region public interface
    public static Dictionary<long, Friend> GetFriendDic()
    {
        // Returns the live cache, not a copy, so a caller that changes it changes the model. The
        // update handlers clear and refill this same instance in place.
        return m_friend_dic;
    }

    public static Dictionary<long, ChatGroup> GetChatGroupDic()
    {
        return m_chatgroup_dic;
    }

    // 是否我的好友
    public static bool IsFriend(long uid)
    {
        // Checks the local cache only, so before the first friend list update every uid reports
        // false.
        return GetFriendDic().ContainsKey(uid);
    }

    // 是否我在的群聊
    public static bool HasGroup(long group_id)
    {
        return GetChatGroupDic().ContainsKey(group_id);
    }

    // 请求列表
    public static List<FriendRequest> GetFriendRequests()
    {
        // Rebuilt from the svr_invite_list table on every call, and a missing or invalid table
        // yields an empty list. Each row is a positional array, and only indexes 0, 1 and 3 to 6
        // are read.
        List<FriendRequest> list = new List<FriendRequest>();
        DataTable dt = GetFriendRequestTable();
        if (dt != null && JSONObject.IsValid(dt.m_data))
        {
            JSONObject json = dt.m_data;
            for (int i = 0; i < json.list_count; i++)
            {
                JSONObject json_info = json[i];
                FriendRequest request = new FriendRequest()
                {
                    m_uid = (long)json_info[0].l,
                    m_name = json_info[1].str,
                    m_avatar = json_info[3].n1,
                    m_validation = json_info[4].str,
                    m_alnick = json_info[5].str,
                    m_ksid = json_info[6].n1
                };
                list.Add(request);
            }
        }
        return list;
    }

    public static FriendRequest GetFriendRequestById(long uid)
    {
        // Starts from a blank FriendRequest, so an unknown uid returns default field values
        // instead of null; the first match wins. Each call re-parses the whole request table
        // through GetFriendRequests.
        FriendRequest request = new FriendRequest();
        List<FriendRequest> list = GetFriendRequests();
        foreach (FriendRequest item in list)
        {
            if (item.m_uid == uid)
            {
                request = item;
                break;
            }
        }
        return request;
    }

    public static int GetFriendRequestCount()
    {
        int count = 0;
        
        DataTable dt = GetFriendRequestTable();
        if (dt != null && JSONObject.IsValid(dt.m_data))
        { 
            JSONObject json = dt.m_data;
            // Counts the raw rows without parsing them, which matches GetFriendRequests().Count
            // without building the list.
            count = json.list_count;
        }
        return count;
    }

    public static int GetFriendRequestShowNum()
    {
        int count = GetFriendRequestCount();
        // Caps the value for display: 150 pending requests give 99, and 42 give 42.
        count = (count > 99 ? 99 : count);
        return count;
    }

    // 字母分组
    public static Dictionary<string, List<Friend>> GetFriendDicSortedByLetter()
    {
        // Builds groups keyed by '*' for favorites, by an uppercase ASCII letter, or by '#' for
        // any other first character. A favored friend is added twice: once under '*' and once
        // under its letter or '#'.
        Dictionary<string, List<Friend>> dic = new Dictionary<string, List<Friend>>();
        // 联系人列表数据准备
        {
            Dictionary<long, Friend> friend_dic = GetFriendDic();
            foreach (KeyValuePair<long, Friend> pair in friend_dic)
            {
                Friend friend = pair.Value;
                // 收藏
                if (friend.m_is_favor == true)
                {
                    if (!dic.ContainsKey("*"))
                    {
                        dic.Add("*", new List<Friend>());
                    }
                    dic["*"].Add(friend);
                }

                // Uses the first character of the display name (the remark if set, otherwise the
                // name), so m_show_name must be non-empty or this indexing throws.
                char fn = friend.m_show_name[0];
                // 英文
                if ((fn >= 'A' && fn <= 'Z') || (fn >= 'a' && fn <= 'z'))
                {
                    // Only ASCII letters get their own group. For example, 'bob' goes to 'B',
                    // while '9lives' or a name starting with a Chinese character goes to '#'.
                    char letter = Char.ToUpper(fn);
                    if (!dic.ContainsKey(letter.ToString()))
                    {
                        dic.Add(letter.ToString(), new List<Friend>());
                    }
                    dic[letter.ToString()].Add(friend);
                }
                else        // #号组
                {
                    if (!dic.ContainsKey("#"))
                    {
                        dic.Add("#", new List<Friend>());
                    }
                    dic["#"].Add(friend);
                }
            }
        }
        // 组内排序 [*, a, '1']
        {
            // Each group's list is sorted in place by LetterCompareFunc; copying into temp carries
            // the same list objects forward.
            Dictionary<string, List<Friend>> temp = new Dictionary<string, List<Friend>>();
            foreach (KeyValuePair<string, List<Friend>> pair in dic)
            {
                List<Friend> l = pair.Value;
                l.Sort((x, y)=>
                {
                    return LetterCompareFunc(x.m_show_name, y.m_show_name);
                });

                temp.Add(pair.Key, pair.Value);
            }
            dic = temp;
        }
        // 分组排序
        {
            // The pairs are copied out, and the dictionary is cleared and refilled in sorted key
            // order, so a caller walking it sees '*' first, then the letters, then '#'. Example:
            // keys '#', 'B', '*', 'A' come back as '*', 'A', 'B', '#'.
            List<KeyValuePair<string, List<Friend>>> list = new List<KeyValuePair<string, List<Friend>>>(dic);
            dic.Clear();
            list.Sort((x, y)=>
            {
                return LetterCompareFunc(x.Key, y.Key);
            });

            foreach (KeyValuePair<string, List<Friend>> kvp in list)
            {
                dic.Add(kvp.Key, kvp.Value);
            }
        }
        return dic;
    }

    // 字母分组
    public static Dictionary<string, List<ChatGroup>> GetChatGroupDicSortedByLetter()
    {
        // Same grouping as GetFriendDicSortedByLetter, but keyed on the group's m_name, which has
        // no remark variant; favored groups also appear twice.
        Dictionary<string, List<ChatGroup>> dic = new Dictionary<string, List<ChatGroup>>();
        // 联系人列表数据准备
        {
            Dictionary<long, ChatGroup> friend_dic = GetChatGroupDic();
            foreach (KeyValuePair<long, ChatGroup> pair in friend_dic)
            {
                ChatGroup friend = pair.Value;
                // 收藏
                if (friend.m_is_favor == true)
                {
                    if (!dic.ContainsKey("*"))
                    {
                        dic.Add("*", new List<ChatGroup>());
                    }
                    dic["*"].Add(friend);
                }

                // An empty group name would make this indexing throw.
                char fn = friend.m_name[0];
                // 英文
                if ((fn >= 'A' && fn <= 'Z') || (fn >= 'a' && fn <= 'z'))
                {
                    char letter = Char.ToUpper(fn);
                    if (!dic.ContainsKey(letter.ToString()))
                    {
                        dic.Add(letter.ToString(), new List<ChatGroup>());
                    }
                    dic[letter.ToString()].Add(friend);
                }
                else        // #号组
                {
                    if (!dic.ContainsKey("#"))
                    {
                        dic.Add("#", new List<ChatGroup>());
                    }
                    dic["#"].Add(friend);
                }
            }
        }
        // 组内排序 [*, a, '1']
        {
            Dictionary<string, List<ChatGroup>> temp = new Dictionary<string, List<ChatGroup>>();
            foreach (KeyValuePair<string, List<ChatGroup>> pair in dic)
            {
                List<ChatGroup> l = pair.Value;
                l.Sort((x, y)=>
                {
                    return LetterCompareFunc(x.m_name, y.m_name);
                });

                temp.Add(pair.Key, pair.Value);
            }
            dic = temp;
        }
        // 分组排序
        {
            // Same reordering as for friends: the '*' group first, then the letter groups, then
            // '#'.
            List<KeyValuePair<string, List<ChatGroup>>> list = new List<KeyValuePair<string, List<ChatGroup>>>(dic);
            dic.Clear();
            list.Sort((x, y)=>
            {
                return LetterCompareFunc(x.Key, y.Key);
            });

            foreach (KeyValuePair<string, List<ChatGroup>> kvp in list)
            {
                dic.Add(kvp.Key, kvp.Value);
            }
        }
        return dic;
    }

    // 好友信息
    public static FriendInfo GetFriendProfile(PlayerDetail pd)
    {
        // Copies the profile fields from PlayerDetail, then adds what only local state knows: the
        // block flag and, for friends, the remark, favor flag and private channel id.
        FriendInfo info = new FriendInfo();
        info.m_id = pd.m_user_id;
        info.m_name = pd.m_user_name;
        info.m_sid = pd.m_svr_id;
        info.m_ksid = pd.m_kindom_id;
        info.m_aid = pd.m_alliance_id;
        info.m_alname = pd.m_alliance_name;
        info.m_force = pd.m_force;
        info.m_player_lv = pd.m_level;
        info.m_avatar_name = pd.m_player_icon_name;
        info.m_avatar_id = pd.m_player_icon_id;
        // The id is turned into an int through its string form before being passed to
        // IsInBlackList; an id outside the int range makes int.Parse throw OverflowException.
        info.m_is_block = BlackListModel.IsInBlackList(int.Parse(info.m_id+""));
        info.m_city_name = pd.m_city_name;
        info.m_city_pos = pd.m_city_pos;
        info.m_castle_lv = pd.m_castle_level;
        info.m_is_friend = IsFriend(info.m_id);
        if (info.m_is_friend)
        {
            // IsFriend was true, so this returns the cached entry rather than a blank Friend.
            Friend f = GetFriendByUID(info.m_id);
            info.m_mark = f.m_mark;
            info.m_is_favor = f.m_is_favor;
            info.m_channel_id = f.m_chanel_id;
        }
        return info;
    }

    // 群成员列表
    public static List<Friend> GetGroupMemberList(long group_id)
    {
        // An unknown group id yields a blank ChatGroup rather than null, and its owner id is then
        // compared against each member.
        ChatGroup group = GetGroupByGID(group_id);
        List<Friend> group_member_list = new List<Friend>();
        DataTable dt = GetGroupMemberListTable();
        // Member lists are stored under the group id as a string key inside svr_group_member_list;
        // if that entry is missing or invalid, the result is empty.
        if (dt != null && JSONObject.IsValid(dt.m_data) && JSONObject.IsValid(dt.m_data[group_id.ToString()]))
        {
            JSONObject json = dt.m_data[group_id.ToString()];
            Friend owner = new Friend();
            for (int i = 0; i < json.list_count; i++)
            {
                // The owner is held back from the list so it can be placed first after the others
                // are sorted.
                Friend member = ParseMember(json[i]);
                if (member.m_id == group.m_owner_id)
                {
                    owner = member;
                }
                else
                {
                    group_member_list.Add(member);
                }
            }
            // 首字母排序, 群主
            group_member_list.Sort((x, y)=>
            {
                return LetterCompareFunc(x.m_show_name, y.m_show_name);
            });
            // The owner goes to index 0 after sorting. If no row matched the owner id, a blank
            // Friend is still inserted there, so even an empty member array gives a one-element
            // list.
            group_member_list.Insert(0, owner);
        }
        return group_member_list;
    }

    // 根据uid获取好友
    public static Friend GetFriendByUID(long uid)
    {
        // Returns a blank Friend rather than null for an unknown uid, so callers use IsFriend to
        // tell the two cases apart.
        Friend friend = new Friend();
        if (m_friend_dic.ContainsKey(uid))
        {
            friend = m_friend_dic[uid];
        }
        return friend;
    }

    // 根据gid获取群聊
    public static ChatGroup GetGroupByGID(long gid)
    {
        // Same lookup for groups: an unknown gid gives a blank ChatGroup, and HasGroup
        // distinguishes the two cases.
        ChatGroup group = new ChatGroup();
        if (m_chatgroup_dic.ContainsKey(gid))
        {
            group = m_chatgroup_dic[gid];
        }

        return group;
    }

    // 好友显示
    public static string GetFriendShowName(string name, string mark)
    {
        // The remark wins when set: name 'alpha' with mark 'beta' shows 'beta', and an empty or
        // null mark shows 'alpha'.
        return (string.IsNullOrEmpty(mark) ? name : mark);
    }

    // 分享坐标
    // 好友直接发，有对话记录的犯规好
    public static void ShareCoord(string coord_msg)
    {
        // Candidate targets come from the sorted channel list with every channel of type 5
        // removed; the rest keep their order.
        List<Channel> primary_list = ChatChannelModel.GetSortedChannelList();
        List<Channel> new_primary_list = new List<Channel>();
        foreach (Channel ch in primary_list)
        {
            if (ch.m_channel_type == 5)
                continue;
            new_primary_list.Add(ch);
        }
        // The callback action is the one Initialize bound to ShareCoordCallBack, and the
        // coordinate text rides along as the callback parameter. Only one target can be chosen.
        ChatSelectParams info = new ChatSelectParams()
        {
            m_type = CHAT_SELECT_TYPE.SHARE,
            m_primary_content = new_primary_list,
            m_call_back = MsgHelper.Action("user", "coord_share_call_back"),
            m_call_back_param = coord_msg,
            m_need_group_member = false,
            m_primary_title = DocmData.GetLabel(31183),
            m_primary_btn_desc = DocmData.GetLabel(31191),
            m_can_multi_select = false
        };
        
        Hashtable param = new Hashtable();
        param.Add("select_param", info);
        MsgManager.Broadcast(MsgHelper.Action("ChatSelect", "action_open"), param);
    }

    // 好友数量
    public static bool IsFriendFull()
    {
        // The limit comes from basic factor 166, and reaching it counts as full: with a limit of
        // 200, a list of 200 friends already reports full.
        int max_count = GameData.GetBasicFactor(166);
        return GetFriendCount() >= max_count;
    }

    public static bool IsChatGroupFull()
    {
        // Same rule for groups, with the limit read from basic factor 169.
        int max_count = GameData.GetBasicFactor(169);
        return GetGroupCount() >= max_count;
    }

    public static int GetFriendCount()
    {
        return m_friend_dic.Count;
    }

    public static int GetGroupCount()
    {
        return m_chatgroup_dic.Count;
    }

    public static int GetFavorFriendCount()
    {
        int count = 0;
        // Counts favored entries in the cache only, so the result reflects the last list or
        // incremental update.
        foreach (KeyValuePair<long, Friend> pair in m_friend_dic)
        {
            if (pair.Value.m_is_favor)
            {
                count++;
            }
        }
        return count;
    }

    public static int GetFavorGroupCount()
    {
        int count = 0;
        foreach (KeyValuePair<long, ChatGroup> pair in m_chatgroup_dic)
        {
            if (pair.Value.m_is_favor)
            {
                count++;
            }
        }
        return count;
    }

    // 好友满员
    public static bool CheckFriendFull()
    {
        // Returns true after showing a centered prompt when the list is full, so a caller stops
        // its add on true; false means nothing was shown.
        if (IsFriendFull())
        {
            Hashtable param = new Hashtable();
            param.Add("prompt_type", (int)PROMPT_TYPE.CENTER);
            param.Add("title", DocmData.GetLabel(31205));
            param.Add("content", DocmData.GetErrorDesc(20603));
            MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), param);
            return true;
        }
        return false;
    }

    // 群满员
    public static bool CheckChatGroupFull()
    {
        if (IsChatGroupFull())
        {
            Hashtable param = new Hashtable();
            param.Add("prompt_type", (int)PROMPT_TYPE.CENTER);
            param.Add("title", DocmData.GetLabel(31205));
            param.Add("content", DocmData.GetErrorDesc(20608));
            MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), param);
            return true;
        }
        return false;
    }

    // 好友数为0 触发一个提示
    public static bool CheckHaveNoFriend(string call_back)
    {
        // call_back is forwarded as the prompt's ok_callback, so the caller decides what the
        // button does. This returns true whenever the cache is empty, which includes the time
        // before the first friend list update.
        int count = GetFriendCount();
        if (count == 0)
        {
            Hashtable param = new Hashtable();
            param.Add("prompt_type", (int)PROMPT_TYPE.CENTER);
            param.Add("title", DocmData.GetLabel(31211));
            param.Add("content", DocmData.GetLabel(31234));
            param.Add("center_btn_lb", DocmData.GetLabel(31214));
            param.Add("ok_callback", call_back);
            MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), param);
            return true;
        }
        return false;
    }
    #endregion

    #region private method
    /// <summary>
    /// These accessors return whatever DataManager holds under each table name, possibly null;
    /// every caller checks for null and for valid JSON before reading.
    /// </summary>
    private static DataTable GetFriendListTable()
    {
        DataTable dt = DataManager.GetTable("svr_friend_list");
        return dt;
    }

    private static DataTable GetChatGroupListTable()
    {
        DataTable dt = DataManager.GetTable("svr_group_list");
        return dt;
    }

    private static DataTable GetGroupMemberListTable()
    {
        DataTable dt = DataManager.GetTable("svr_group_member_list");
        return dt;
    }

    private static DataTable GetFriendRequestTable()
    {
        DataTable dt = DataManager.GetTable("svr_invite_list");
        return dt;
    }

    private static DataTable GetGroupMemberStatusTable()
    {
        DataTable dt = DataManager.GetTable("svr_group_member_status");
        return dt;
    }

    private static DataTable GetGroupStatusTable()
    {
        DataTable dt = DataManager.GetTable("svr_group_status");
        return dt;
    }

    private static DataTable GetContactsStatusTable()
    {
        DataTable dt = DataManager.GetTable("svr_contacts_status");
        return dt;
    }

    // 友情列表
    private static void UpdateFriendDic(Hashtable map)
    {
        // Full refresh: the cache is cleared first, so an absent or invalid table leaves it empty
        // while the update message is still broadcast. Duplicate ids in the table would make
        // Dictionary.Add throw ArgumentException partway through the rebuild.
        DataTable dt = GetFriendListTable();
        m_friend_dic.Clear();
        if (dt != null && JSONObject.IsValid(dt.m_data))
        {
            JSONObject dt_json = dt.m_data;
            for (int i = 0; i < dt_json.list_count; i++)
            {
                JSONObject friend_json = dt_json[i];
                Friend friend = ParseFriend(friend_json);
                m_friend_dic.Add(friend.m_id, friend);
            }
        }

        Hashtable param = new Hashtable();
        // false marks a full-list refresh; UpdateContactsInc sends true for single-entry changes,
        // so listeners can tell the two apart.
        param.Add("is_contacts_status_change", false);

        MsgManager.Broadcast(MsgHelper.Action("user", "friend_dic_update"), param);
    }

    // 群列表
    private static void UpdateChatGroupDic(Hashtable map)
    {
        // Same full-refresh rules as UpdateFriendDic, applied to the group cache and the
        // svr_group_list table.
        DataTable dt = GetChatGroupListTable();
        m_chatgroup_dic.Clear();
        if (dt != null && JSONObject.IsValid(dt.m_data))
        {
            JSONObject dt_json = dt.m_data;
            for (int i = 0; i < dt_json.list_count; i++)
            {
                JSONObject group_json = dt_json[i];
                ChatGroup group = ParseChatGroup(group_json);
                m_chatgroup_dic.Add(group.m_id, group);
            }
        }

        Hashtable param = new Hashtable();
        param.Add("is_contacts_status_change", false);

        MsgManager.Broadcast(MsgHelper.Action("user", "chatgroup_dic_update"), param);
    }

    // 增量更新 ContactsModel里维护
    private static void UpdateContactsInc(Hashtable map)
    {
        // Applies one contact change from svr_contacts_status. channel_type selects friend or
        // group, status_type selects add/update or delete, and info holds one row in the same
        // positional layout as the full lists.
        DataTable dt = GetContactsStatusTable();
        if (dt != null && JSONObject.IsValid(dt.m_data))
        {
            JSONObject json = dt.m_data;

            int channel_type = json["channel_type"].n1;
            int status_type = json["status_type"].n1;
            JSONObject info_json = json["info"];

            // 3->好友, 4->群聊
            if (channel_type == (int)CHAT_CHANNEL.FRIEND)
            {
                Friend friend = ParseFriend(info_json);

                // 1, 3插入、更新; 2删除
                if (status_type == (int)CONTACTS_STATUS_INC_TYPE.ADD || status_type == (int)CONTACTS_STATUS_INC_TYPE.UPDATE)
                {
                    // is_favor and mark
                    if (m_friend_dic.ContainsKey(friend.m_id))
                    {
                        // The incoming row is used except for the remark and favor flag, which are
                        // copied from the cached entry; the show name is then recomputed from that
                        // kept remark. Remove followed by Add replaces the entry without a
                        // duplicate-key exception.
                        Friend temp = m_friend_dic[friend.m_id];

                        friend.m_mark = temp.m_mark;
                        friend.m_is_favor = temp.m_is_favor;
                        friend.m_show_name = GetFriendShowName(friend.m_name, friend.m_mark);
                        m_friend_dic.Remove(friend.m_id);
                    }
                    m_friend_dic.Add(friend.m_id, friend);
                }
                else
                    if (status_type == (int)CONTACTS_STATUS_INC_TYPE.DEL)
                {
                    // Deleting an id that is not cached changes nothing, but the update message is
                    // still broadcast below.
                    if (m_friend_dic.ContainsKey(friend.m_id))
                    {
                        m_friend_dic.Remove(friend.m_id);
                    }
                }
            }
            else
                if (channel_type == ((int)CHAT_CHANNEL.GROUP))
                {
                    ChatGroup group = ParseChatGroup(info_json);
                    if (status_type == (int)CONTACTS_STATUS_INC_TYPE.ADD || status_type == (int)CONTACTS_STATUS_INC_TYPE.UPDATE)
                    {
                        if (m_chatgroup_dic.ContainsKey(group.m_id))
                        {
                            // Groups keep only the cached favor flag; name, owner and member count
                            // come from the incoming row.
                            ChatGroup temp = m_chatgroup_dic[group.m_id];
                            group.m_is_favor = temp.m_is_favor;
                            m_chatgroup_dic.Remove(group.m_id);

                        }
                        m_chatgroup_dic.Add(group.m_id, group);
                    }
                    else
                        if (status_type == (int)CONTACTS_STATUS_INC_TYPE.DEL)
                        {
                            if (m_chatgroup_dic.ContainsKey(group.m_id))
                            {
                                m_chatgroup_dic.Remove(group.m_id);
                            }
                        }
                }

            //通知界面
            if (channel_type == (int)CHAT_CHANNEL.FRIEND)
            {
                // Broadcasts only for friend or group changes; any other channel_type leaves both
                // caches untouched and sends no message.
                Hashtable param = new Hashtable();
                param.Add("is_contacts_status_change", true);

                MsgManager.Broadcast(MsgHelper.Action("user",
                    "friend_dic_update"), param);
            }
            else
                if (channel_type == (int)CHAT_CHANNEL.GROUP)
                {
                    Hashtable param = new Hashtable();
                    param.Add("is_contacts_status_change", true);

                    MsgManager.Broadcast(MsgHelper.Action("user",
                        "chatgroup_dic_update"), param);
                }
        }
    }

    #region 解析
    private static Friend ParseFriend(JSONObject friend_json)
    {
        // Friend rows are positional: 0 id, 1 name, 2 alliance id, 3 alliance name, 4 m_alnick, 5
        // m_ksid, 6 avatar, 7 remark, 8 favor flag, 9 channel id. Only a favor value of exactly 1
        // counts as favored.
        Friend friend = new Friend()
        {
            m_id = friend_json[0].l,
            m_name = friend_json[1].str,
            m_aid = friend_json[2].n1,
            m_alname = friend_json[3].str,
            m_alnick = friend_json[4].str,
            m_ksid = friend_json[5].n1,
            m_avatar = friend_json[6].n1,
            m_mark = friend_json[7].str,
            m_is_favor = (friend_json[8].n1 == 1),
            m_chanel_id = friend_json[9].str
        };
        friend.m_show_name = GetFriendShowName(friend.m_name, friend.m_mark);
        return friend;
    }

    private static ChatGroup ParseChatGroup(JSONObject group_json)
    {
        // Group rows: 0 id, 1 name, 2 owner id, 3 owner name, 4 favor flag (1 means favored), 5
        // member count, 6 channel id.
        ChatGroup group = new ChatGroup()
        {
            m_id = group_json[0].l,
            m_name = group_json[1].str,
            m_owner_id = group_json[2].l,
            m_owner_name = group_json[3].str,
            m_is_favor = (group_json[4].n1 == 1),
            m_member_num = group_json[5].n1,
            m_channel_id = group_json[6].str
        };
        return group;
    }
    #endregion

    // 群操作失败
    private static void HandleFailInviteOperation(Hashtable hash_table)
    {
        // Opens the failure window only when the member-status table yields entries; otherwise the
        // event passes without any UI.
        List<Friend> group_member_status_list = GetGroupMemberStatusList();
        if (group_member_status_list.Count > 0)
        {
            Hashtable param = new Hashtable();
            param.Add("member_list", group_member_status_list);
            param.Add("title_desc", DocmData.GetLabel(31196));
            param.Add("info_desc", DocmData.GetLabel(31197));
            param.Add("button_num", 1);
            MsgManager.Broadcast(MsgHelper.Action("FriendsOperateConfirm", "action_open"), param);
        }
    }

    // 建群后弹出窗口
    private static void HandleCreateGroupOperation(Hashtable hash_table)
    {
        // Group_Create_After picks the window opened after creation; any value other than
        // 'ChatGroupProfile' opens the single chat view.
        DataTable dt = GetGroupStatusTable();
        if (dt != null && JSONObject.IsValid(dt.m_data))
        {//{"rst":0,"group_id":100097,"new_channel_id":"6O3g6ZP6p4lm0oHFl7_XepUisCw","status":1}
            JSONObject json = dt.m_data;
            string new_channel_id = json["new_channel_id"].str;

            // An empty or missing new_channel_id means nothing is opened and no listener is added.
            if (!string.IsNullOrEmpty(new_channel_id))
            {
                if (Group_Create_After == "ChatGroupProfile")
                {
                    // The profile window takes a group id, so it is looked up from the new channel
                    // id; the chat window in the other branch takes the channel id directly.
                    long gid = ChatChannelModel.GetIdByChannelId(new_channel_id);
                    Hashtable param = new Hashtable();
                    param.Add("gid", gid);

                    // The invite-failure check is subscribed before the window opens, so the
                    // window can raise can_open_invite_fail_win once it is up. The handler
                    // unsubscribes itself after one run.
                    MsgManager.AddListener(MsgHelper.Action("user", "can_open_invite_fail_win"),
                        CheckNeedHandleFialInviteOperation);

                    MsgManager.Broadcast(MsgHelper.Action("ChatGroupProfile", "action_open"), param);
                }
                else
                {
                    Hashtable param = new Hashtable();
                    param.Add("channel_id", new_channel_id);

                    MsgManager.AddListener(MsgHelper.Action("user", "can_open_invite_fail_win"),
                        CheckNeedHandleFialInviteOperation);

                    MsgManager.Broadcast(MsgHelper.Action("ChatSingle", "action_open"), param);
                    
                }
            }
        }
    }

    // 处理邀请失败操作
    private static void CheckNeedHandleFialInviteOperation()
    {
        // Reads member_status from the same svr_group_status table that HandleCreateGroupOperation
        // used, sorted by display name. If the field is absent, the list stays empty and no window
        // opens.
        List<Friend> group_member_status_list = new List<Friend>();
        DataTable dt = GetGroupStatusTable();
        if (dt != null && JSONObject.IsValid(dt.m_data))
        {
            JSONObject json = dt.m_data;
            if (json.HasField("member_status"))
            {
                JSONObject member_status_json = json["member_status"];
                for (int i = 0; i < member_status_json.list_count; i++)
                {
                    Friend friend = ParseMember(member_status_json[i]);
                    group_member_status_list.Add(friend);
                }
                group_member_status_list.Sort((x, y)=>
                {
                    return LetterCompareFunc(x.m_show_name, y.m_show_name);
                });
            }
        }

        if (group_member_status_list.Count > 0)
        {
            Hashtable param = new Hashtable();
            param.Add("member_list", group_member_status_list);
            param.Add("title_desc", DocmData.GetLabel(31196));
            param.Add("info_desc", DocmData.GetLabel(31197));
            param.Add("button_num", 1);
            MsgManager.Broadcast(MsgHelper.Action("FriendsOperateConfirm", "action_open"), param);
        }

        // Unsubscribes itself, making it a one-shot listener that HandleCreateGroupOperation adds
        // again on each group creation.
        if (MsgManager.OnHasListener(MsgHelper.Action("user", "can_open_invite_fail_win")))
        {
            MsgManager.RemoveListener(MsgHelper.Action("user", "can_open_invite_fail_win"),
                        CheckNeedHandleFialInviteOperation);
        }
    }

    private static List<Friend> GetGroupMemberStatusList()
    {
        // Member-status rows are parsed like group members and then sorted by display name; a
        // missing table gives an empty list.
        List<Friend> ret_list = new List<Friend>();
        DataTable dt = GetGroupMemberStatusTable();
        if (dt != null && JSONObject.IsValid(dt.m_data))
        {
            JSONObject json = dt.m_data;
            for (int i = 0; i < json.list_count; i++)
            {
                Friend friend = ParseMember(json[i]);
                ret_list.Add(friend);
            }
            ret_list.Sort((x, y)=>
            {
                return LetterCompareFunc(x.m_show_name, y.m_show_name);
            });
        }
        return ret_list;
    }

    /// <summary>
    /// Orders strings by the class of their first character: '*' first, then letters, then digits,
    /// then everything else; within one class it falls back to string.CompareTo. Char.IsLetter also
    /// accepts Chinese characters, unlike the ASCII-only grouping. Examples: '*x' before 'abc',
    /// 'abc' before '12', '12' before '#'. Empty strings make the indexing throw.
    /// </summary>
    public static int LetterCompareFunc(string x, string y)
    {
        char l = x[0];
        char r = y[0];
        if (l == '*' && r != '*')
        {
            return -1;
        }

        if (r == '*' && l != '*')
        {
            return 1;
        }

        if (Char.IsLetter(l) && !Char.IsLetter(r))
        {
            return -1;
        }

        if (Char.IsLetter(r) && !Char.IsLetter(l))
        {
            return 1;
        }

        if (Char.IsDigit(l) && !Char.IsDigit(r))
        {
            return -1;
        }

        if (Char.IsDigit(r) && !Char.IsDigit(l))
        {
            return 1;
        }

        return x.CompareTo(y);
    }



    private static Friend ParseMember(JSONObject json)
    {
        Friend friend;
        // Known friends reuse the cached Friend, so their remark, favor flag and channel id show
        // in member lists. Others get a minimal Friend built from the row, with the raw name as
        // show name; index 2 is not read and m_aid keeps its default.
        if (IsFriend(json[0].l))
        {
            friend = GetFriendByUID(json[0].l);
        }
        else
        {
            friend = new Friend()
            {
                m_id = json[0].l,
                m_name = json[1].str,
                m_alname = json[3].str,
                m_alnick = json[4].str,
                m_ksid = json[5].n1,
                m_avatar = json[6].n1
            };
            friend.m_show_name = friend.m_name;
        }
        return friend;
    }
    #endregion

    #region share coord
    // 分享坐标回调
    private static void ShareCoordCallBack(Hashtable map)
    {
        // map carries the chosen channel_id and raw_param, which is the coordinate text that
        // ShareCoord passed as the callback parameter.
        string channel_id = (string)map["channel_id"];
        string msg = (string)map["raw_param"];
        // Alliance and kingdom channels open the main chat on the matching category, while friend
        // and group channels open the single chat for that channel. Other types open nothing.
        switch (ChatChannelModel.GetTypeByChannelId(channel_id))
        {
            case (int)CHAT_CHANNEL.ALLIANCE:
                Hashtable map2 = new Hashtable();
                map2.Add("msg", msg);
                map2.Add("status", (int)CHAT_CATEGORY.ALLIANCE);
                MsgManager.Broadcast(MsgHelper.Action("Chat", "action_open"), map2);
                break;
            case (int)CHAT_CHANNEL.KINGDOM:
                Hashtable map0 = new Hashtable();
                map0.Add("msg", msg);
                map0.Add("status", (int)CHAT_CATEGORY.WORLD);
                MsgManager.Broadcast(MsgHelper.Action("Chat", "action_open"), map0);
                break;
            case (int)CHAT_CHANNEL.FRIEND:
            case (int)CHAT_CHANNEL.GROUP:
                Hashtable map3 = new Hashtable();
Debug.LogError("!msg:"+msg);
                map3.Add("msg", msg);
                map3.Add("channel_id", channel_id);
                MsgManager.Broadcast(MsgHelper.Action("ChatSingle", "action_open"), map3);
                break;
        }
        // The selection window is closed in every case, including unmatched channel types.
        MsgManager.Broadcast(MsgHelper.Action("ChatSelect", "action_close"));
    }
    #endregion

    /// <summary>
    /// Keyed by user id. Within this class, it is cleared by Initialize, rebuilt by UpdateFriendDic
    /// and edited entry by entry by UpdateContactsInc.
    /// </summary>
    private static Dictionary<long, Friend> m_friend_dic = new Dictionary<long, Friend>();

    /// <summary>
    /// Keyed by group id, and maintained by Initialize, UpdateChatGroupDic and UpdateContactsInc in
    /// the same way as the friend cache.
    /// </summary>
    private static Dictionary<long, ChatGroup> m_chatgroup_dic = new Dictionary<long, ChatGroup>();

    /// <summary>
    /// Read by HandleCreateGroupOperation; only 'ChatGroupProfile' changes its behavior, and any
    /// other value opens the single chat after a group is created.
    /// </summary>
    public static string Group_Create_After = "ChatSingle";

}
