/*
 * Builds the entries of the More menu from GameData's MoreInterface table and the More docs.
 * Unread counts are attached as badges for the blog, betting and contact plugins. The per-user
 * blog read time is kept in config: GetBlogLastReadTime reads it, UpdateBlogLastReadTime writes
 * the current game time, and GetBlogUnReadNum and GetLastBlogTime compare it with the blog
 * timestamps from UserData. RequestClearAIHelp only builds the request for clearing the AI-help
 * unread count; it does not send it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MoreModel
{
    public static List<MoreBrief> GetMoreBriefList()
    {
        List<MoreBrief> list = new List<MoreBrief>();

        Dictionary<int, GameBaseData.MoreInterface> more_interface_dict = GameData.GetMoreInterfaceDict();

        foreach (KeyValuePair<int, GameBaseData.MoreInterface> pair in more_interface_dict)
        {
            GameBaseData.MoreInterface more_interface = pair.Value;

            MoreBrief brief;
            brief = new MoreBrief();
            brief.m_id = pair.Key;

            DocmBaseData.More more_detail;
            more_detail = new DocmBaseData.More();
            // When no doc entry exists for the id, the description falls back to "doc id:" plus
            // the id, so the entry still shows some text.
            if (!DocmData.TryMoreById(brief.m_id, ref more_detail))
            {
                more_detail.name = "doc id:" + brief.m_id;
            }
            brief.m_desc = more_detail.name;
            brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MORE, pair.Key);
            // The interface fields d, u, p and c feed the display order, visibility, plugin name
            // and close flag. For the two flags, only a value of exactly 1 counts as true.
            brief.m_display_order = more_interface.d;
            brief.m_show = (more_interface.u == 1);
            brief.m_plugin_name = more_interface.p;
            brief.m_sld_close = (more_interface.c == 1);

            // Only these three plugin names get a badge count; every other entry gets 0 and no
            // badge. A badge is shown whenever the count is non-zero.
            if (brief.m_plugin_name == "WebPageBlog")
            {
                brief.m_subscripts_num = GetBlogUnReadNum();
                brief.m_show_subscriptes = (brief.m_subscripts_num == 0 ? false : true);
            }
            else if (brief.m_plugin_name == "BettingThemeList")
            {
                brief.m_subscripts_num = BettingModel.GetCanBetThemeNum();
                brief.m_show_subscriptes = (brief.m_subscripts_num == 0 ? false : true);
            }
            else if (brief.m_plugin_name == "HeroSettingContact")
            {
                brief.m_subscripts_num = GetAIHelpNum();
                brief.m_show_subscriptes = (brief.m_subscripts_num == 0 ? false : true);
            }
            else
            {
                brief.m_subscripts_num = 0;
                brief.m_show_subscriptes = false;
            }

            // Hidden entries are built but dropped here, so they never appear in the result.
            if (brief.m_show)
            {
                list.Add(brief);
            }
        }

        // Sorts ascending by display order. List.Sort is not stable, so entries with equal order
        // may come out in either order.
        list.Sort((MoreBrief x, MoreBrief y) =>
                {
                    return x.m_display_order.CompareTo(y.m_display_order);
                });

        // When Const.IsRleaseOrEditor() is true, three fixed entries (Debug, AMeau, IapInfo) are
        // appended after sorting. Each takes list.Count as both its id and its display order at
        // the moment it is added. With 5 visible entries they get 5, 6 and 7, so they follow the
        // sorted entries. Their ids come from the count, not the table, so they can equal a table
        // id.
        if (Const.IsRleaseOrEditor())
        {
            MoreBrief brief;
            brief = new MoreBrief();
            brief.m_id = list.Count;
            brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MORE, 0);
            brief.m_display_order = list.Count;
            brief.m_show = true;
            brief.m_sld_close = false;
            brief.m_plugin_name = "Debug";
            brief.m_desc = brief.m_plugin_name;
            brief.m_show_subscriptes = false;
            brief.m_subscripts_num = 0;
            list.Add(brief);

            brief = new MoreBrief();
            brief.m_id = list.Count;
            brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MORE, 0);
            brief.m_display_order = list.Count;
            brief.m_show = true;
            brief.m_sld_close = false;
            brief.m_plugin_name = "AMeau";
            brief.m_desc = brief.m_plugin_name;
            brief.m_show_subscriptes = false;
            brief.m_subscripts_num = 0;
            list.Add(brief);

            brief = new MoreBrief();
            brief.m_id = list.Count;
            brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MORE, 0);
            brief.m_display_order = list.Count;
            brief.m_show = true;
            brief.m_sld_close = false;
            brief.m_plugin_name = "IapInfo";
            brief.m_desc = brief.m_plugin_name;
            brief.m_show_subscriptes = false;
            brief.m_subscripts_num = 0;
            list.Add(brief);
        }
        return list;
    }

    /// <summary>
    /// Same visibility rule as the list: true only for an id present in the table whose u equals 1.
    /// Unknown ids give false.
    /// </summary>
    public static bool IsNeedShow(int id)
    {
        Dictionary<int, GameBaseData.MoreInterface> more_interface_dict = GameData.GetMoreInterfaceDict();

        if (more_interface_dict.ContainsKey(id))
        {
            return more_interface_dict[id].u == 1;
        }
        return false;
    }

    #region blog  subscript controller
    /// <summary>
    /// Returns this user's stored read time, keyed by the user id as a string. With no valid config
    /// or no entry it returns 0, which makes every positive blog timestamp count as unread.
    /// </summary>
    public static long GetBlogLastReadTime()
    {
        JSONObject time_json = GetBlogLastReadTimeList();
        if (JSONObject.IsValid(time_json))
        {
            string object_key = UserData.GetUserId().ToString();
            if (time_json.HasField(object_key))
            {
                return time_json[object_key].l;
            }
        }
        return 0;
    }

    private static JSONObject GetBlogLastReadTimeList()
    {
        JSONObject time_json = ConfigUtil.GetField(ConfigType.BLOG_LAST_READ_TIME_LIST);

        return time_json;
    }

    /// <summary>
    /// An invalid config is first replaced by a new empty object. Only this user's key is then set,
    /// so read times stored under other user ids in the same object are kept.
    /// </summary>
    public static void UpdateBlogLastReadTime()
    {
        JSONObject time_json = GetBlogLastReadTimeList();
        if (!JSONObject.IsValid(time_json))
        {
            time_json = new JSONObject(JSONObject.Type.OBJECT);
        }
        string object_key = UserData.GetUserId().ToString();
        long last_read_time = TimerManager.GameTime();
        time_json.SetField(object_key, new JSONObject(last_read_time));
        ConfigUtil.ModifyField(ConfigType.BLOG_LAST_READ_TIME_LIST, time_json);
    }

    /// <summary>
    /// Counts timestamps strictly later than the last read time. With last read 100 and timestamps
    /// 90, 100 and 150, the result is 1.
    /// </summary>
    public static int GetBlogUnReadNum()
    {
        long last_read_time = GetBlogLastReadTime();
        JSONObject blog_json = UserData.GetBlogTimeJson();
        if (JSONObject.IsValid(blog_json) && blog_json.HasField("timestamp"))
        {
            int unread_num = 0;
            for (int i = 0; i < blog_json["timestamp"].list_count; i++)
            {
                if (blog_json["timestamp"][i].l > last_read_time)
                    unread_num++;
            }
            return unread_num;
        }

        return 0;
    }
    #endregion


    #region AI helper
    /// <summary>
    /// 获取未读云巢回复数量
    /// </summary>
    /// <returns></returns>
    public static int GetAIHelpNum()
    {
        int num = 0;
        JSONObject aiHelp_json = UserData.GetAIHelpJson();
        // Stays 0 when the JSON is invalid or lacks unread_num.
        if (JSONObject.IsValid(aiHelp_json) && aiHelp_json.HasField("unread_num"))
        {
            num = aiHelp_json["unread_num"].n1;
        }
        return num;
    }
    #endregion

    /// <summary>
    /// Returns the larger of the last read time and every blog timestamp; for the example above
    /// that is 150. It reads the config but does not write it.
    /// </summary>
    public static long GetLastBlogTime()
    {
        long last_read_time = GetBlogLastReadTime();
        JSONObject blog_json = UserData.GetBlogTimeJson();
        if (JSONObject.IsValid(blog_json) && blog_json.HasField("timestamp"))
        {
            for (int i = 0; i < blog_json["timestamp"].list_count; i++)
            {
                if (blog_json["timestamp"][i].l > last_read_time)
                    last_read_time = blog_json["timestamp"][i].l;
            }
        }

        return last_read_time;
    }

    /// <summary>
    /// Builds the ai_help_unread_clear request with no extra parameters; the caller must send it.
    /// </summary>
    public static MdNetParam RequestClearAIHelp()
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "ai_help_unread_clear", 0, false, false, false, false, false);
        return param;
    }
}
