/*
 * Builds achievement lists, details, names and descriptions, and the request to claim a reward. A
 * player's own progress comes from UserData as a table keyed by achievement id, where each entry
 * is an array of current value, reached stage, start value and claimed stage. Another player's
 * progress comes from the first record of the svr_player_info_list table, where each entry is just
 * the stage. The achievement config from GameData decides which ids are looked at, and its goal
 * type leads to the Bounty text used for names and descriptions.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//
// 成就相关的逻辑
//
public struct AchievementBrief
{
    /// <summary>
    /// Achievement id, which is a key of GameData's achievement dictionary, and the stage the
    /// player has reached.
    /// </summary>
    public int m_id;
    public int m_stage;


    public AchievementBrief(int id, int stage)
    {
        m_id = id;
        m_stage = stage;
    }
}


//
// 成就数据处理的类
//
public class AchievementModel
{
    /// <summary>
    /// True once the opening requirement of the achievement function is met.
    /// </summary>
    public static bool IsOpen()
    {
        return FuncOpenModel.IsRequireMeeted((int)FuncOpenModel.PREDEF_FUNC_ID.ACHIEVE);
    }


    /// <summary>
    /// Walks the config dictionary rather than the user table, so only configured ids are listed,
    /// and only those with a stage above zero. The list is then sorted by display order.
    /// </summary>
    public static List<AchievementBrief> GetAchievementShowList()
    {
        List<AchievementBrief> ach_list = new List<AchievementBrief>();
        JSONObject userach = UserData.GetAchievement();
        if (userach != null && userach.IsTable())
        {
            Dictionary<int, GameBaseData.Achievement> net_ach_list = GameData.GetAchievementDict();
            foreach (KeyValuePair<int, GameBaseData.Achievement> pair in net_ach_list)
            {
                int ach_id = pair.Key;
                JSONObject ach_item = userach[ach_id.ToString()];
                if (ach_item != null)
                {
                    int stage = ach_item[1].AsInt();
                    if (stage > 0)
                    {
                        AchievementBrief ab = new AchievementBrief(ach_id, stage);
                        ach_list.Add(ab);
                    }
                }
            }
        }

        SortAchievement(ach_list);
        return ach_list;
    }

    // 获取玩家成就数据
    public static List<AchievementBrief> GetAchievementShowList(int id)
    {
        // The own player's data sits in UserData, so that path is used instead of the server
        // table.
        if(id == UserData.GetUserId())
        {
            return GetAchievementShowList();
        }

        List<AchievementBrief> ach_list = new List<AchievementBrief>();
        DataTable tbl = DataManager.GetTable("svr_player_info_list");
        if (tbl == null || tbl.m_data == null || !tbl.m_data.IsArray())
        {
            return ach_list;
        }

        JSONObject userinfo = tbl.m_data[0];
        if (userinfo == null)
        {
            return ach_list;
        }

        JSONObject userach = userinfo["achievement"];
        if (userach != null && userach.IsTable())
        {
            Dictionary<int, GameBaseData.Achievement> net_ach_list = GameData.GetAchievementDict();
            foreach (KeyValuePair<int, GameBaseData.Achievement> pair in net_ach_list)
            {
                int ach_id = pair.Key;
                JSONObject ach_item = userach[ach_id.ToString()];
                if (ach_item != null)
                {
                    // Here each entry is a bare stage number, not the array that the own player's
                    // data uses.
                    int stage = ach_item.AsInt();
                    if (stage > 0)
                    {
                        AchievementBrief ab = new AchievementBrief(ach_id, stage);
                        ach_list.Add(ab);
                    }
                }
            }
        }
        else
        {
            Debug.LogErrorFormat("The player({0}) achievement is null!", id);
        }
        
        return ach_list;
    }

    public static void SortAchievement(List<AchievementBrief> ach_list)
    {
        // Orders by the config's display_order, ascending: orders 5 and 2 give 3, so the second
        // one comes first. Every id must be in the config, as the show list ensures, or the lookup
        // throws.
        ach_list.Sort(delegate(AchievementBrief a, AchievementBrief b)
        {
            Dictionary<int, GameBaseData.Achievement> net_ach_list = GameData.GetAchievementDict();
            int diff = net_ach_list[a.m_id].display_order - net_ach_list[b.m_id].display_order;
            return diff;
        });
    }

    /// <summary>
    /// Fills the detail from the entry's array. An id with no entry keeps zero for every value
    /// except its id.
    /// </summary>
    public static AchievementDetail GetAchievementDetail(int id)
    {
        AchievementDetail ad = new AchievementDetail();
        ad.m_id = id;

        JSONObject userach = UserData.GetAchievement();
        if (userach != null && userach.IsTable())
        {
            JSONObject achitem = userach[id.ToString()];
            if (achitem != null)
            {
                ad.m_cur_value = achitem[0].AsLong();
                ad.m_stage = achitem[1].AsInt();
                ad.m_start_value = achitem[2].AsLong();
                ad.m_take_stage = achitem[3].AsInt();
            }
        }
        return ad;
    }

    /// <summary>
    /// True as soon as any achievement's reached stage is above its claimed stage. For example,
    /// stage 3 with 1 claimed means the rewards for stages 2 and 3 are still waiting.
    /// </summary>
    public static bool IsHaveRewardTake()
    {
        JSONObject obj_ach = UserData.GetAchievement();
        if (JSONObject.IsValid(obj_ach))
        {
            Dictionary<int, GameBaseData.Achievement> dict = GameData.GetAchievementDict();
            foreach (KeyValuePair<int, GameBaseData.Achievement> pair in dict)
            {
                int ach_id = pair.Key;
                JSONObject ach = obj_ach[ach_id.ToString()];
                if (ach != null)
                {
                    int ach_stage = ach[1].AsInt();
                    int ach_taked = ach[3].AsInt();
                    if (ach_stage > ach_taked)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The config's goal type, not the id, is the key into the Bounty text. If either lookup fails,
    /// it logs and returns an empty string.
    /// </summary>
    public static string GetAchievementName(int id)
    {
        GameBaseData.Achievement net_ach = new GameBaseData.Achievement();
        if (!GameData.TryGetAchievementById(id, ref net_ach))
        {
            UnityEngine.Debug.LogErrorFormat("Get game achievement(id:{0}) Fail!", id);
            return string.Empty;
        }

        DocmBaseData.Bounty doc_ach = new DocmBaseData.Bounty();
        if (!DocmData.TryBountyById(net_ach.goal_type, ref doc_ach))
        {
            UnityEngine.Debug.LogErrorFormat("Get doc achievement(id:{0}) Fail!", net_ach.goal_type);
            return string.Empty;
        }
        return doc_ach.name;
    }

    public static string GetAchievementDesc(int id, int stage)
    {
        GameBaseData.Achievement net_ach = new GameBaseData.Achievement();
        if (!GameData.TryGetAchievementById(id, ref net_ach))
        {
            UnityEngine.Debug.LogErrorFormat("Get game achievement(id:{0}) Fail!", id);
            return string.Empty;
        }

        DocmBaseData.Bounty doc_ach = new DocmBaseData.Bounty();
        if (!DocmData.TryBountyById(net_ach.goal_type, ref doc_ach))
        {
            UnityEngine.Debug.LogErrorFormat("Get doc achievement(id:{0}) Fail!", net_ach.goal_type);
            return string.Empty;
        }
        // The stage indexes goal_list, clamped into its range: with five goals, stage 7 reads
        // goal_list[4] and a negative stage reads goal_list[0].
        int step = Mathf.Clamp(stage, 0, net_ach.goal_list.Count - 1);
        long goal_value = net_ach.goal_list[step];
        
        return BountyModel.GetGoalBriefDesc(net_ach.goal_type, net_ach.goal_id, goal_value, net_ach.goal_value);
    }

    /// <summary>
    /// Asks for the stage after the last claimed one: with 2 stages claimed, key1 is 3. It only
    /// builds the request and returns it to the caller.
    /// </summary>
    public static MdNetParam RequestTakeReward(int id)
    {
        AchievementDetail detail = GetAchievementDetail(id);
        MdNetParam param = new MdNetParam(Const.s_server_url, "claim_achievement_reward", (int)Const.SendProtoType.PbVerAfterUseragent, false);
        param.AddParam("key0", id);
        param.AddParam("key1", detail.m_take_stage + 1);
        return param;
    }
}
