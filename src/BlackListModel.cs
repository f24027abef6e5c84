/*
 * Keeps a set of blacklisted user ids, built from the user's blacklist JSON, for fast membership
 * checks, and builds display briefs plus add and remove requests. Init or UpdateBlackHashSet must
 * run again after that JSON changes, since IsInBlackList reads only the set.
 */
using System.Collections.Generic;

public class BlackListModel
{
    public BlackListModel()
    {

    }

    public static void Init()
    {
        UpdateBlackHashSet();
    }

    /// <summary>
    /// Checks the cached set only, without rereading the JSON.
    /// </summary>
    public static bool IsInBlackList(int uid)
    {
        return s_black_list_set.Contains(uid);
    }

    public static void UpdateBlackHashSet()
    {
        // The set is cleared first, so an invalid blacklist JSON leaves it empty.
        s_black_list_set.Clear();

        JSONObject black_list_json = UserData.GetBlackListJson();
        JSONObject black_info_json = null;

        int uid = 0;

        if (JSONObject.IsValid(black_list_json))
        {
            for (int i = 0; i < black_list_json.list_count; i++)
            {
                black_info_json = black_list_json[i];

                if (JSONObject.IsValid(black_info_json))
                {
                    // Element 0 of each entry is the uid; ids that are zero or negative are
                    // skipped.
                    uid = (int)black_info_json[0].l;

                    if (uid > 0)
                    {
                        s_black_list_set.Add(uid);
                    }
                }
            }
        }
    }

    public static List<BlackListBrief> GetBlackListBriefList()
    {
        List<BlackListBrief> black_list = new List<BlackListBrief>();

        JSONObject black_list_json = UserData.GetBlackListJson();
        if (JSONObject.IsValid(black_list_json))
        {
            for (int i = 0; i < black_list_json.list_count; i++)
            {
                BlackListBrief player_info = ParseBlackListBrief(black_list_json[i]);

                // Drops entries whose uid is not positive.
                if (player_info.m_uid > 0)
                {
                    black_list.Add(player_info);
                }
            }
        }

        return black_list;
    }

    static BlackListBrief ParseBlackListBrief(JSONObject json)
    {
        BlackListBrief black_info = new BlackListBrief();

        if (JSONObject.IsValid(json))
        {
            // An entry is an array of uid, time added, player name and player icon id.
            black_info.m_uid = (int)json[0].l;
            black_info.m_add_time = json[1].l;
            black_info.m_player_name = json[2].str;
            black_info.m_player_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, (int)json[3].l);
        }

        return black_info;
    }

    public static MdNetParam RequestInsertBlackList(long uid, string player_name, int player_icon_id)
    {
        MdNetParam param = new MdNetParam(
            Const.s_server_url,
            "blackuser_add",
            0
        );

        param.AddParam("key0", uid);
        // A null name is sent as an empty string.
        param.AddParam("key1", string.IsNullOrEmpty(player_name) ? string.Empty : player_name);
        param.AddParam("key2", player_icon_id);

        return param;
    }

    public static MdNetParam RequestRemoveBlackList(long uid)
    {
        MdNetParam param = new MdNetParam(
            Const.s_server_url,
            "blackuser_del",
            0
        );
        param.AddParam("key0", uid);

        return param;
    }

    /// <summary>
    /// Static and shared by all callers; only UpdateBlackHashSet rewrites its contents.
    /// </summary>
    static HashSet<int> s_black_list_set = new HashSet<int>();
}
