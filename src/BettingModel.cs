/*
 * Builds betting-theme data from the svr_betting_list and svr_user_betting tables, and builds the
 * request that places a bet. GetBettingThemeList parses every theme, merges in the player's
 * existing bet from GetHasBetTable by theme id, and derives a status from game time. It then hides
 * invalid and not-yet-open themes and sorts the rest by m_order. The count, lookup and
 * refresh-time helpers each call it again, so every result reflects the current table contents and
 * game time. The two static fields are overwritten on each rebuild and handed to callers.
 */
using static GameBaseData;
using System.Collections.Generic;
public class BettingModel
{
    /// <summary>
    /// Both fields are replaced by new objects on each rebuild, and callers receive these same
    /// instances, so a caller that changes a returned collection changes the cached one until the
    /// next call.
    /// </summary>
    private static List<BettingThemeInfo> m_theme_list = new List<BettingThemeInfo>();
    private static Dictionary<string, HasBetThemeInfo> m_has_bet_table = new Dictionary<string, HasBetThemeInfo>();

    public BettingModel()
    { }

    public static List<BettingThemeInfo> GetBettingThemeList()
    {
        DataTable dt = DataManager.GetTable("svr_betting_list");
        // A missing table returns a new empty list and leaves m_theme_list untouched.
        if (dt == null)
        {
            return new List<BettingThemeInfo>();
        }
        
        Dictionary<string, HasBetThemeInfo> has_bet_table = GetHasBetTable();
        
        m_theme_list = new List<BettingThemeInfo>();
        if(JSONObject.IsValid(dt.m_data))
        {
            JSONObject data_json = dt.m_data;
            if (JSONObject.IsValid(data_json))
            {
                for (int i = 0; i < data_json.list_count; i++)
                {
                    JSONObject theme_data_json = data_json[i];
                    if (JSONObject.IsValid(theme_data_json))
                    {
                        BettingThemeInfo theme_info = ParseBettingThemeInfo(theme_data_json, has_bet_table);
                        // Themes that parse as BetInvalid or BetTomorrow never appear in this
                        // list; GetUnopenedThemeList recovers the BetTomorrow ones.
                        if (theme_info.m_status != (int)BettingThemeInfo.BettingStatus.BetInvalid
                            && theme_info.m_status != (int)BettingThemeInfo.BettingStatus.BetTomorrow)
                        {
                            m_theme_list.Add(theme_info);
                        }
                    }
                }
            }
        }
        // Ascending m_order puts lower status values first and, within one status, earlier begin
        // times first.
        m_theme_list.Sort((BettingThemeInfo x, BettingThemeInfo y) => { return x.m_order.CompareTo(y.m_order); });
        return m_theme_list;
    }

    /// <summary>
    /// Rebuilds the whole list for each lookup; an id that is missing or filtered out yields a
    /// default BettingThemeInfo.
    /// </summary>
    public static BettingThemeInfo GetBettingThemeInfo(long theme_id)
    {
        List<BettingThemeInfo> theme_list = GetBettingThemeList();
        for (int i = 0; i < theme_list.Count; i++)
        {
            if (theme_list[i].m_id == theme_id)
            {
                return theme_list[i];
            }
        }

        return new BettingThemeInfo();
    }

    /// <summary>
    /// Keys are theme ids as strings, which is how ParseBettingThemeInfo looks them up; each value
    /// holds the chosen option, its odds and the gems bet.
    /// </summary>
    public static Dictionary<string, HasBetThemeInfo> GetHasBetTable()
    {        
        DataTable dt = DataManager.GetTable("svr_user_betting");
        if (dt == null)
        {
            return new Dictionary<string, HasBetThemeInfo>();
        }
 
        m_has_bet_table = new Dictionary<string, HasBetThemeInfo>();
        JSONObject str_theme_info_json = new JSONObject();
        if (JSONObject.IsValid(dt.m_data))
        {
            str_theme_info_json = dt.m_data;
            BetterList<string> keys = str_theme_info_json.keys;
            for (int i = 0, imax = str_theme_info_json.keys_count; i < imax; ++i)
            {
                JSONObject theme_info_json = str_theme_info_json[keys[i]];
                if (JSONObject.IsValid(theme_info_json))
                {
                    HasBetThemeInfo theme_info = new HasBetThemeInfo();
                    theme_info.m_lottery_id = theme_info_json["option"].n1;
                    theme_info.m_odds = (float)theme_info_json["odds"].n;
                    theme_info.m_bet_gem_num = theme_info_json["gem"].l;
                    m_has_bet_table.Add(keys[i], theme_info);
                }
            }
        }

        return m_has_bet_table;

    }

    /// <summary>
    /// A null or invalid lottery JSON gives an empty list. Each option's text comes from the
    /// content object under the language key, and odd and ui supply the odds and the icon name.
    /// </summary>
    private static List<BettingLotteryInfo> ParseLotteryList(JSONObject lottery_list_json)
    {
        List<BettingLotteryInfo> lottery_list = new List<BettingLotteryInfo>();
        if (lottery_list_json == null)
        {
            return lottery_list;
        }

        if (JSONObject.IsValid(lottery_list_json))
        {
            for (int i = 0; i < lottery_list_json.list_count; i++)
            {
                JSONObject lottery_info_json = lottery_list_json[i];
                if (JSONObject.IsValid(lottery_info_json))
                {
                    BettingLotteryInfo lottery_info = new BettingLotteryInfo();
                    // 现在新更新的服务器是按 从1开始的 所以语言项应该是 语言id+1
                    // 原有的服务器已经不跑活动了先忽略不写兼容
                    string language_id = (UserData.GetLanguageId() + 1).ToString();
                    lottery_info.m_content = lottery_info_json["content"][language_id].str;
                    lottery_info.m_odds = (float)lottery_info_json["odd"].n;
                    lottery_info.m_icon_name = lottery_info_json["ui"].n1.ToString();
                    lottery_list.Add(lottery_info);
                }
            }
        }

        return lottery_list;
    }

    /// <summary>
    /// Status comes from game time and the bet window. Before begin_time the theme is BetTomorrow,
    /// and from begin_time up to but not including end_time it is BetNow. After that, a win value
    /// equal to the BetInvalid number means BetWaitingResult and any other value means BetClose.
    /// m_order is status times 10^10 plus begin time: status 1 with begin 5000 gives 10000005000,
    /// so status outranks any begin time below 10^10.
    /// </summary>
    private static BettingThemeInfo ParseBettingThemeInfo(JSONObject theme_data_json, Dictionary<string, HasBetThemeInfo> has_bet_table)
    {
        BettingThemeInfo theme_info = new BettingThemeInfo();
        theme_info.m_id = theme_data_json["id"].l;
        theme_info.m_has_bet = false;
        // These defaults mark the theme as not bet on; the bet option and amount stay -1 unless
        // the bet table has an entry for this id.
        theme_info.m_status = (int)BettingThemeInfo.BettingStatus.BetInvalid;
        theme_info.m_bet_lottery_id = -1;
        theme_info.m_bet_num = -1;
        if (has_bet_table.ContainsKey(theme_info.m_id.ToString()))
        {
            HasBetThemeInfo has_bet_theme_info = has_bet_table[theme_info.m_id.ToString()];
            theme_info.m_has_bet = true;
            theme_info.m_bet_lottery_id = has_bet_theme_info.m_lottery_id;
            theme_info.m_bet_num = has_bet_theme_info.m_bet_gem_num;
        }

        theme_info.m_winner = theme_data_json["win"].n1;
        theme_info.m_bet_begin_time = theme_data_json["begin_time"].l;
        theme_info.m_bet_end_time = theme_data_json["end_time"].l;

        if (TimerManager.GameTime() < theme_info.m_bet_begin_time)
        {
            theme_info.m_status = (int)BettingThemeInfo.BettingStatus.BetTomorrow;
        }
        else if (TimerManager.GameTime() >= theme_info.m_bet_begin_time && TimerManager.GameTime() < theme_info.m_bet_end_time)
        {
            theme_info.m_status = (int)BettingThemeInfo.BettingStatus.BetNow;
        }
        else if (theme_info.m_winner == (int)BettingThemeInfo.BettingStatus.BetInvalid)
        {
            theme_info.m_status = (int)BettingThemeInfo.BettingStatus.BetWaitingResult;
        }
        else
        {
            theme_info.m_status = (int)BettingThemeInfo.BettingStatus.BetClose;
        }

        //按下注状态和时间的排序值
        theme_info.m_order = (long) theme_info.m_status * 10000000000L + theme_info.m_bet_begin_time;
        theme_info.m_icon_name = theme_data_json["event_ui"].n1.ToString();
        // 现在新更新的服务器是按 从1开始的 所以语言项应该是 语言id+1
        // 原有的服务器已经不跑活动了先忽略不写兼容
        string language_id = (UserData.GetLanguageId() + 1).ToString();
        theme_info.m_title = theme_data_json["title"][language_id].str;
        theme_info.m_content = theme_data_json["info"][language_id].str;

        // throw_limit is a two-element array holding the minimum and maximum bet.
        theme_info.m_bet_min = theme_data_json["throw_limit"][0].l;
        theme_info.m_bet_max = theme_data_json["throw_limit"][1].l;
        theme_info.m_lottery_list = ParseLotteryList(theme_data_json["lottery_list"]);

        return theme_info;
    }

    /// <summary>
    /// Counts themes that are open for betting now and that the player has not bet on yet.
    /// </summary>
    public static int GetCanBetThemeNum()
    {
        int num = 0;
        List<BettingThemeInfo> theme_list = GetBettingThemeList();
        for (int i = 0; i < theme_list.Count; i++)
        {
            if (theme_list[i].m_status == (int)BettingThemeInfo.BettingStatus.BetNow)
            {
                if (!theme_list[i].m_has_bet)
                {
                    num++;
                }
            }
        }

        return num;
    }

    public static long GetNeareastRefreshTime()
    {
        // Copied into a new list so that AddRange does not append unopened themes to the cached
        // m_theme_list.
        List<BettingThemeInfo> theme_list = new List<BettingThemeInfo>(GetBettingThemeList());
        theme_list.AddRange(GetUnopenedThemeList());
        long now_time = long.MaxValue;
        for (int i = 0; i < theme_list.Count; i++)
        {
            // Only BetTomorrow themes (their begin time) and BetNow themes (their end time)
            // contribute; others stay at long.MaxValue. A tomorrow theme starting at 500 and an
            // open one ending at 300 give 300, and with neither kind present long.MaxValue is
            // returned.
            long time = long.MaxValue;
            if (theme_list[i].m_status == (int)BettingThemeInfo.BettingStatus.BetTomorrow)
            {
                time = theme_list[i].m_bet_begin_time;
            }
            else if (theme_list[i].m_status == (int)BettingThemeInfo.BettingStatus.BetNow)
            {
                time = theme_list[i].m_bet_end_time;
            }

            if (now_time > time)
            {
                now_time = time;
            }
        }

        return now_time;
    }

    private static List<BettingThemeInfo> GetUnopenedThemeList()
    {
        List<BettingThemeInfo> unopened_list = new List<BettingThemeInfo>();
        DataTable dt = DataManager.GetTable("svr_betting_list");
        if (dt == null || !JSONObject.IsValid(dt.m_data))
        {
            return unopened_list;
        }

        for (int i = 0; i < dt.m_data.list_count; i++)
        {
            JSONObject theme_data_json = dt.m_data[i];
            if (JSONObject.IsValid(theme_data_json))
            {
                // An empty bet table is passed because only the status matters here.
                BettingThemeInfo theme_info = ParseBettingThemeInfo(theme_data_json, new Dictionary<string, HasBetThemeInfo>());
                if (theme_info.m_status == (int)BettingThemeInfo.BettingStatus.BetTomorrow)
                {
                    unopened_list.Add(theme_info);
                }
            }
        }

        return unopened_list;
    }

    /// <summary>
    /// Only builds the participate_in_betting parameters: key0 is the theme id, key1 the chosen
    /// option and key2 the gem amount. Sending is left to the caller.
    /// </summary>
    public static MdNetParam RequestBetting(long theme_id, int lottery_id, long gem_num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "participate_in_betting", 0);

        param.AddParam("key0", theme_id);
        param.AddParam("key1", lottery_id);
        param.AddParam("key2", gem_num);

        return param;
    }

}
