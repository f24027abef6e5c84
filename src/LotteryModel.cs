using System.Collections.Generic;

/// <summary>
/// The prize draw (the Lottery window). Draws cost lucky stones (item 252): the normal draw of the
/// whole-server lottery, and the single and ten-fold draws of a lottery event; the stone counts and
/// the gems that open every chest at once are game_basic factors. The server answers the
/// "lottery" login module and every draw with the table svr_lottery, an object with type, the
/// wheel (show_list), the wheel index of the last draw (result) and whether to play it
/// (need_show), the server's big prizes (big_list: reward, collect_status 0 nobody, 1 someone,
/// 2 oneself, sid, uid, uname), the super lucky chest (chest_show_list, chest_big_list,
/// chest_result), and for an event its start_time, end_time, goals (goal_list: id, score, reward,
/// claim_status), user_score, max_score and prize_count. What the last draw gave is the table
/// svr_lottery_result.
/// </summary>
public class LotteryModel
{
    /// <summary>
    /// The lucky stone that draws cost.
    /// </summary>
    public const int LUCKY_STONE_ID = 252;

    private const string TABLE_LOTTERY = "svr_lottery";

    #region request
    /// <summary>
    /// A draw: type 1 the whole-server lottery, 2 the event; num draws at once; the stones it
    /// costs.
    /// </summary>
    public static MdNetParam RequestLotterySpin(int type, int num, int stone_id, int require_num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "lottery_spin", 0);
        param.AddParam(NetUtil.KEY0, type);
        param.AddParam(NetUtil.KEY1, num);
        param.AddParam(NetUtil.KEY2, stone_id);
        param.AddParam(NetUtil.KEY3, require_num);
        return param;
    }

    /// <summary>
    /// Opens the super lucky chest: type 1 one chest, 3 all chests for gem_cost gems.
    /// </summary>
    public static MdNetParam RequestLotteryOpenChest(int type, int gem_cost, int stone_id, int require_num)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "lottery_open_chest", 0);
        param.AddParam(NetUtil.KEY0, type);
        param.AddParam(NetUtil.KEY1, gem_cost);
        param.AddParam(NetUtil.KEY2, stone_id);
        param.AddParam(NetUtil.KEY3, require_num);
        return param;
    }

    /// <summary>
    /// Claims the reward of the event goal at goal_idx.
    /// </summary>
    public static MdNetParam RequestLotteryEventClaim(int goal_idx)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "lottery_event_claim", 0);
        param.AddParam(NetUtil.KEY0, goal_idx);
        return param;
    }
    #endregion

    #region cost
    /// <summary>
    /// Stones of one draw of the whole-server lottery.
    /// </summary>
    public static int GetNormalRequireCount()
    {
        return GameData.GetBasicFactor((int)GAME_BASIC_FACTOR.LOTTERY_STONE_COST);
    }

    /// <summary>
    /// Stones of a single event draw.
    /// </summary>
    public static int GetOnceRequireCount()
    {
        return GameData.GetBasicFactor((int)GAME_BASIC_FACTOR.LOTTERY_COST_GEMS);
    }

    /// <summary>
    /// Stones of a ten-fold event draw.
    /// </summary>
    public static int GetCrazyRequireCount()
    {
        return GameData.GetBasicFactor((int)GAME_BASIC_FACTOR.LOTTERY_COST_GEMS_TEN);
    }

    /// <summary>
    /// Gems that open every chest of the super lucky chest at once.
    /// </summary>
    public static int GetOpenallChestCost()
    {
        return GameData.GetBasicFactor((int)GAME_BASIC_FACTOR.LOTTERY_OPENALL_GEM_COST);
    }
    #endregion

    #region info
    /// <summary>
    /// The lottery as the server last sent it; whether the player's stones pay for each draw is
    /// worked out from the stones owned now.
    /// </summary>
    public static LotteryInfo GetLotteryInfo()
    {
        LotteryInfo info = new LotteryInfo();
        info.m_show_list = new List<Reward>();
        info.m_big_list = new List<LotteryNormalBigItem>();
        info.m_chest_show_list = new List<Reward>();
        info.m_chest_big_list = new List<int>();
        info.m_goal_list = new List<LotteryEventGoal>();
        info.m_result_list = DataUtil.ParseRewardList(UserData.GetChestResult());

        JSONObject json = GetLotteryJson();
        if (JSONObject.IsValid(json))
        {
            info.m_type = GetInt(json, "type");
            info.m_show_list = DataUtil.ParseRewardList(json["show_list"]);
            info.m_result = GetInt(json, "result");
            info.m_need_show = GetInt(json, "need_show") != 0;

            if (json.HasField("big_list"))
            {
                JSONObject big_json = json["big_list"];
                for (int i = 0; i < big_json.list_count; i++)
                {
                    info.m_big_list.Add(ParseBigItem(big_json[i]));
                }
            }

            info.m_chest_show_list = DataUtil.ParseRewardList(json["chest_show_list"]);
            if (json.HasField("chest_big_list"))
            {
                JSONObject chest_big_json = json["chest_big_list"];
                for (int i = 0; i < chest_big_json.list_count; i++)
                {
                    info.m_chest_big_list.Add(chest_big_json[i].n1);
                }
            }
            info.m_chest_result = GetInt(json, "chest_result");

            info.m_start_time = GetLong(json, "start_time");
            info.m_end_time = GetLong(json, "end_time");
            if (json.HasField("goal_list"))
            {
                JSONObject goal_json = json["goal_list"];
                for (int i = 0; i < goal_json.list_count; i++)
                {
                    info.m_goal_list.Add(ParseEventGoal(goal_json[i]));
                }
            }
            info.m_user_score = GetInt(json, "user_score");
            info.m_max_score = GetInt(json, "max_score");
            info.m_prize_count = GetInt(json, "prize_count");
        }

        long stone_own = ItemModel.GetItemOwn(LUCKY_STONE_ID);
        info.m_normal_is_enough = stone_own >= GetNormalRequireCount() ? REQUIRE_STATUS.ENOUGH : REQUIRE_STATUS.NOT_ENOUGH;
        info.m_activity_is_once_enough = stone_own >= GetOnceRequireCount() ? REQUIRE_STATUS.ENOUGH : REQUIRE_STATUS.NOT_ENOUGH;
        info.m_activity_is_crazy_enough = stone_own >= GetCrazyRequireCount() ? REQUIRE_STATUS.ENOUGH : REQUIRE_STATUS.NOT_ENOUGH;
        return info;
    }

    /// <summary>
    /// The big prizes of the whole-server lottery.
    /// </summary>
    public static List<LotteryNormalBigItem> GetBigItemList()
    {
        return GetLotteryInfo().m_big_list;
    }

    /// <summary>
    /// The player's lucky points in the lottery event now.
    /// </summary>
    public static int GetLuckyPoint()
    {
        JSONObject json = GetLotteryJson();
        if (!JSONObject.IsValid(json))
        {
            return 0;
        }
        return GetInt(json, "user_score");
    }

    private static JSONObject GetLotteryJson()
    {
        DataTable table = DataManager.GetTable(TABLE_LOTTERY);
        if (table == null)
        {
            return null;
        }
        return table.m_data;
    }

    private static LotteryNormalBigItem ParseBigItem(JSONObject json)
    {
        LotteryNormalBigItem item = new LotteryNormalBigItem();
        item.m_uname = string.Empty;
        if (!JSONObject.IsValid(json))
        {
            return item;
        }
        item.m_reward = DataUtil.ParseReward(json["reward"]);
        item.m_collect_status = GetInt(json, "collect_status");
        item.m_sid = GetInt(json, "sid");
        item.m_uid = GetInt(json, "uid");
        if (json.HasField("uname"))
        {
            item.m_uname = json["uname"].str;
        }
        return item;
    }

    private static LotteryEventGoal ParseEventGoal(JSONObject json)
    {
        LotteryEventGoal goal = new LotteryEventGoal();
        goal.m_reward_list = new List<Reward>();
        if (!JSONObject.IsValid(json))
        {
            return goal;
        }
        goal.m_id = GetInt(json, "id");
        goal.m_score = GetInt(json, "score");
        goal.m_reward_list = DataUtil.ParseRewardList(json["reward"]);
        goal.m_claim_status = GetInt(json, "claim_status");
        return goal;
    }

    private static int GetInt(JSONObject json, string key)
    {
        return json.HasField(key) ? json[key].n1 : 0;
    }

    private static long GetLong(JSONObject json, string key)
    {
        return json.HasField(key) ? json[key].l : 0;
    }
    #endregion
}
