/*
 * Prepares alliance member lists for choosing gift recipients and builds the server requests for
 * sending, fetching, opening, inspecting and deleting gifts. Member lists are dictionaries keyed
 * by alliance position. GetGiftSelectMemberPosDicNull creates the empty buckets, and the two
 * member methods fill them while leaving out the current user; one of them also sorts each bucket
 * by name through CompareFunc. The request builders only package their arguments into MdNetParam
 * objects, and the remaining helpers build a gift icon name and test whether a mail or chat
 * carries a gift.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameBaseData;
using static DocmBaseData;

public class GiftModel
{

    private static Comparison<PlayerBrief> hnd;

    public static Dictionary<int, List<PlayerBrief>> GetGiftSelectMemberPosDic(bool for_newhand_alliance)
    {
        // Creating the buckets first keeps the preset roles present even when no member holds
        // them; positions outside the preset set get a bucket created on demand.
        Dictionary<int, List<PlayerBrief>> result_member_dic = GetGiftSelectMemberPosDicNull(for_newhand_alliance);

        List<PlayerBrief> alliance_members = AllianceModel.GetAllianceMemberList(0, string.Empty);


        foreach (PlayerBrief brief in alliance_members)
        {
            if (!result_member_dic.ContainsKey(brief.m_alliance_position_id))
            {
                List<PlayerBrief> null_info_list = new List<PlayerBrief>();
                result_member_dic.Add(brief.m_alliance_position_id, null_info_list);
            }
            // A bucket is created for the current user's position too, but the user is never added
            // to it.
            if (UserData.GetUserId() != brief.m_user_id)
                result_member_dic[brief.m_alliance_position_id].Add(brief);
        }
        return result_member_dic;
    }

    public static Dictionary<int, List<PlayerBrief>> GetGiftSelectMemberPosDicNull(bool for_newhand_alliance)
    {
        Dictionary<int, List<PlayerBrief>> result_member_dic = new Dictionary<int, List<PlayerBrief>>();
        // Walks role values from NEWHAND_LEADER down to 1 and skips VICE_LEADER; for a newhand
        // alliance, only LEADER and NEWHAND_LEADER get buckets.
        for (int i = (int)ALLIANCE_ROLE.NEWHAND_LEADER; i > 0; i--)
        {
            if (i == (int)ALLIANCE_ROLE.VICE_LEADER)
                continue;

            if (for_newhand_alliance && i != (int)ALLIANCE_ROLE.LEADER && i !=(int)ALLIANCE_ROLE.NEWHAND_LEADER)
                continue;

            List<PlayerBrief> null_info_list = new List<PlayerBrief>();
            result_member_dic.Add(i, null_info_list);
        }
        return result_member_dic;
    }

    public static MdNetParam RequestGiftSendAdd(int gift_id, string content, List<int> user_id_list)
    {
        MdNetParam md_net_param = new MdNetParam(Const.s_server_url, "give_gift", (int)REMIND_TYPE.GIFT_SEND, false, false, false, false, false);
        string uid_list_str = string.Empty;
        // Joins ids with colons by adding one before each id and then dropping the first
        // character, so [5, 7] gives ":5:7" and then "5:7". An empty list leaves an empty string,
        // and the Count check keeps Substring from running on it.
        foreach (int uid in user_id_list)
            uid_list_str += ":" + uid;
        if (user_id_list.Count > 0)
            uid_list_str = uid_list_str.Substring(1);
        md_net_param.AddParam("key0", gift_id);
        md_net_param.AddParam("key1", content);
        md_net_param.AddParam("key2", uid_list_str);
        return md_net_param;
    }

    public static string GetGiftWinAdoUI(int gift_id, int pos)
    {
        // The icon key is the item's gift icon number, a dash and the position, e.g. icon 3 at
        // position 2 gives "3-2".
        return DataUtil.GetIconName(ICON_TYPE.GIFT, ItemModel.GetItemById(gift_id).m_gift_icon.ToString ()+ "-" + pos.ToString());
    }

    public static bool IsGift(MailChat chat)
    {
        // Any gift id of -1 or below means no gift.
        return chat.m_gift_id > -1;
    }

    public static bool IsGift(MailDetail detail)
    {
        return detail.m_gift_id > -1;
    }

    /// <summary>
    /// Same bucketing as GetGiftSelectMemberPosDic but drawn from GetAllianceMemberExceptOtherSvr;
    /// the user id is read once, and each bucket is sorted by name afterwards.
    /// </summary>
    public static Dictionary<int, List<PlayerBrief>> GetGiftSelectMemberExceptOtherSvr(bool for_newhand_alliance)
    {
        Dictionary<int, List<PlayerBrief>> result_member_dic = GetGiftSelectMemberPosDicNull(for_newhand_alliance);

        List<PlayerBrief> alliance_members = AllianceModel.GetAllianceMemberExceptOtherSvr();
        int uid = UserData.GetUserId();
        foreach (PlayerBrief brief in alliance_members)
        {
            if (!result_member_dic.ContainsKey(brief.m_alliance_position_id))
            {
                List<PlayerBrief> null_info_list = new List<PlayerBrief>();
                result_member_dic.Add(brief.m_alliance_position_id, null_info_list);
            }
            if (uid != brief.m_user_id)
                result_member_dic[brief.m_alliance_position_id].Add(brief);
        }
        //按名称排序
        foreach (KeyValuePair<int, List<PlayerBrief>> pair in result_member_dic)
        {
            pair.Value.Sort(
                (PlayerBrief x, PlayerBrief y) =>
                {
                    return CompareFunc(x.m_user_name, y.m_user_name);
                }
            );
        }

        return result_member_dic;
    }

    /// <summary>
    /// Compares names letter by letter with ContactsModel.LetterCompareFunc up to the shorter
    /// length. When one name is a prefix of the other, as with "Al" and "Alan", the result is 0,
    /// and because List.Sort is unstable such ties can come out in either order.
    /// </summary>
    private static int CompareFunc(string x_name, string y_name)
    {
        int min_len = Mathf.Min(x_name.Length, y_name.Length);
        for (int i = 0; i < min_len; i++)
        {
            int r = ContactsModel.LetterCompareFunc((x_name[i]).ToString(), (y_name[i]).ToString());
            if (r != 0)
                return r;
        }
        return 0;
    }

    /// <summary>
    /// uid_list and num_list are sent exactly as given; this method neither formats nor checks
    /// them.
    /// </summary>
    public static MdNetParam RequestUserGiftSend(long gift_id, string uid_list, string num_list, string msg)
    {
        MdNetParam md_net_param = new MdNetParam(Const.s_server_url, "user_gift_send", (int)REMIND_TYPE.USER_GIFT_SEND, false, false, false, false, false);
        md_net_param.AddParam("key0", gift_id);
        md_net_param.AddParam("key1", uid_list);
        md_net_param.AddParam("key2", num_list);
        md_net_param.AddParam("key3", msg);
        return md_net_param;
    }
    public static MdNetParam RequestUserGiftGet()
    {
        // Every user-gift request here, including this fetch, is tagged with the USER_GIFT_SEND
        // remind type.
        MdNetParam md_net_param = new MdNetParam(Const.s_server_url, "user_gift_get", (int)REMIND_TYPE.USER_GIFT_SEND, false, false, false, false, false);
        return md_net_param;
    }
    public static MdNetParam RequestUserGiftOpen(long id, long gift_id, int gift_num)
    {
        MdNetParam md_net_param = new MdNetParam(Const.s_server_url, "user_gift_open", (int)REMIND_TYPE.USER_GIFT_SEND, false, false, false, false, false);
        md_net_param.AddParam("key0", id);
        md_net_param.AddParam("key1", gift_id);
        md_net_param.AddParam("key2", gift_num);
        return md_net_param;
    }
    public static MdNetParam RequestUserGiftDetailGet(long id)
    {
        MdNetParam md_net_param = new MdNetParam(Const.s_server_url, "user_gift_detail_get", (int)REMIND_TYPE.USER_GIFT_SEND, false, false, false, false, false);
        md_net_param.AddParam("key0", id);
        return md_net_param;
    }
    /// <summary>
    /// delete_type and id_list are passed through unchanged as key0 and key1.
    /// </summary>
    public static MdNetParam RequestUserGiftClear(int delete_type, string id_list)
    {
        MdNetParam md_net_param = new MdNetParam(Const.s_server_url, "user_gift_delete", (int)REMIND_TYPE.USER_GIFT_SEND, false, false, false, false, false);
        md_net_param.AddParam("key0", delete_type);
        md_net_param.AddParam("key1", id_list);
        return md_net_param;
    }

}
