/*
 * Builds view data for the research screens by joining static config from GameData, text from
 * DocmData, and the player's state from UserData and ActionModel. GetResearchCategoryBriefList
 * produces the category list. GetResearchBriefList produces a sorted node list for one category,
 * calling GetResearchBrief for each visible node. GetResearchDetail reuses GetResearchBrief and
 * adds times, gem costs, a status code and buff gains, and RequestResearchUpgrade turns a detail
 * into a network request. The two cached level sums start at -1, meaning not yet computed:
 * HasCanResearch fills them lazily, and ResetUserResearchLevelSum clears only the player-side one.
 */
using UnityEngine;
using System.Collections.Generic;
using static DocmBaseData;
using static GameBaseData;

public class ResearchModel
{
    /// <summary>
    /// Init replaces this with a fresh empty dictionary.
    /// </summary>
    public static Dictionary<int, int> m_last_oprate_tech_dic = new Dictionary<int, int>();
    /// <summary>
    /// Cached result of GameData.GetResearchLevelSum; -1 means not loaded yet, and nothing in this
    /// class sets it back to -1.
    /// </summary>
    public static long m_total_game_research_level_sum = -1;
    /// <summary>
    /// Cached result of ComputeUserResearchLevelSum; -1 marks it stale so the next HasCanResearch
    /// call recomputes it.
    /// </summary>
    public static long m_total_svr_research_level_sum = -1;
    public ResearchModel()
    {
    }
    public static void Init()
    {
        m_last_oprate_tech_dic = new Dictionary<int, int>();
    }
    /// <summary>
    /// Reads the l field of the entry whose key is the id as a string; an invalid list or a missing
    /// key gives level 0.
    /// </summary>
    public static int GetLevel(int id)
    {
        JSONObject research_list_data = UserData.GetResearchListJson();
        if (JSONObject.IsValid(research_list_data) &&
        research_list_data.HasField(id.ToString()))
        {
            return (int)(research_list_data[id.ToString()].l);
        }
        return 0;
    }
    //统计用户研究的全部等级之和（用于检测是否有 可研究项出现）
    public static long ComputeUserResearchLevelSum()
    {
        long sum = 0;
        //找到玩家所有已研究科技
        JSONObject research_list_data = UserData.GetResearchListJson();
        // Adds the l field of every keyed entry, e.g. entries at levels 3, 1 and 5 sum to 9; an
        // empty list gives 0.
        int count = research_list_data.keys_count;
        for (int i = 0; i < count; i++)
        {
            //@see api.ds.xml
            JSONObject research_data = research_list_data[research_list_data.keys[i]];
            sum += research_data.l;
        }

        return sum;
    }
    //清除用户研究的全部等级之和
    public static void ResetUserResearchLevelSum()
    {
        // Only the player-side sum is cleared; the config sum stays cached for the rest of the
        // session.
        m_total_svr_research_level_sum = -1;
    }
    public static int GetResearchCategory(int id)
    {
        // The category is field a2 of the config record; an unknown id gives 0.
        GameBaseData.Research research_base = new GameBaseData.Research();
        if (GameData.TryGetResearchById(id, ref research_base))
        {
            return research_base.a.a2;
        }
        return 0;
    }
    public static List<ResearchCategoryBrief> GetResearchCategoryBriefList()
    {
        List<int> list = GameData.GetResearchTreeList();
        List<ResearchCategoryBrief> brief_list = new List<ResearchCategoryBrief>();
        for (int k = 0; k < list.Count; k++)
        {
            int category = list[k];
            ResearchCategoryBrief brief = new ResearchCategoryBrief();
            brief.m_category = category;
            // Open categories use their tree position k as sort key. Blocked ones get int.MaxValue
            // - (Count - k), which sorts after every open one but keeps blocked ones in tree
            // order. For example, with 9 categories a blocked k=7 gets int.MaxValue-2 and a
            // blocked k=8 gets int.MaxValue-1.
            brief.m_can_research = CanResearchCategory(category, ref brief.m_not_meet_desc);
            if (brief.m_can_research)
            {
                brief.m_display_order = k;
            }
            else
            {
                brief.m_display_order = int.MaxValue - (list.Count - k);
            }
            ResearchTree d = new ResearchTree();
            // A missing tree record gives an empty name rather than leaving whatever the default
            // struct held.
            if (!DocmData.TryGetResearchTreeById(brief.m_category, ref d))
            {
                d.name = string.Empty;
            }
            brief.m_desc = d.name;
            brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.RESEARCH_CATEGORY, brief.m_category);
            brief_list.Add(brief);
        }
        //排序
        brief_list.Sort(delegate(ResearchCategoryBrief x, ResearchCategoryBrief y)
        {
            return x.m_display_order.CompareTo(y.m_display_order);
        });
        return brief_list;
    }
    public static bool CanResearchCategory(int category, ref string msg)
    {
        msg = string.Empty;
        // Only categories 7 and 8 are gated, on the player's dragon being unlocked; failure sets
        // msg to label 64036, and every other category passes with an empty msg.
        if (category == 7 || category == 8)
        {
            if (!DragonModel.IsSelfDragonUnlock())
            {
                msg = DocmData.GetLabel(64036);
                return false;
            }
        }
        return true;
    }
    public static ResearchBrief GetResearchBrief(int id)
    {
        ResearchBrief brief = new ResearchBrief();
        // Defaults kept when the id has no config record: id -1 and node status 3.
        brief.m_id = -1;
        brief.m_node_status = 3;
        GameBaseData.Research research_base = new GameBaseData.Research();
        if (!GameData.TryGetResearchById(id, ref research_base))
        {
            return brief;
        }
        //静态对应
        brief.m_id = id;
        DocmBaseData.Research research_doc = new DocmBaseData.Research();
        if (DocmData.TryGetResearchById(id, ref research_doc))
        {
            brief.m_name = research_doc.name;
            brief.m_short_desc = research_doc.short_desc;
        }
        // Outside release builds the id is prefixed to the name, e.g. id 1001 and name X become
        // 1001-X.
        if (!Const.IS_RELEASE)
        {
            brief.m_name = brief.m_id + "-" + brief.m_name;
        }
        //服务器上的用户动态数据
        brief.m_level = GetLevel(id);

        // The top level is the count of per-level requirement entries in r.r0, so levels run from
        // 0 up to that count.
        brief.m_top_level = research_base.r.r0.Count;
        brief.m_display_order = research_base.a.a1;
        brief.m_category = research_base.a.a2;

        brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.RESEARCH, id);
        brief.m_node_status = research_base.a.a7;
        //开启计算
        if (brief.m_level > 0)
        {
            brief.m_is_unlock = true;
        }
        else
        {
            CheckRequirement check = DataUtil.ParseRequireList(research_base.r, brief.m_level, BuffModel.GetTotalBuff(341, true) / 10000.0f, 0, 0, true);
            brief.m_is_unlock = (check.m_check_result != 3);
        }
        brief.m_is_researching = false;
        // Type 3 actions carry ActionParamResearch params. The loop flags the node as researching
        // when an action's id matches. m_end_time is written for each action visited, so it ends
        // as the matching action's end time, or the last action's when none matches.
        List<ActionDetail> d = ActionModel.GetActionDetailList(3, 0);
        if (d.Count > 0)
        {
            for (int i = 0; i < d.Count; i++)
            {
                ActionDetail action = d[i];
                brief.m_end_time = action.m_time_end;
                if (((ActionParamResearch)action.m_param).m_id == brief.m_id)
                {
                    brief.m_is_researching = true;
                    brief.m_action_id = action.m_action_id;
                    break;
                }
            }
        }
        return brief;
    }
    public static List<ResearchBrief> GetResearchBriefList(int category)
    {
        List<ResearchBrief> brief_list = new List<ResearchBrief>();
        Dictionary<int, GameBaseData.Research> research_dict = GameData.GetResearchDict();
        foreach(var research_action in research_dict)
        {
            GameBaseData.Research research = research_action.Value;
            // Each visible record is expanded by GetResearchBrief from its a0 id, and the sort key
            // is the config field a1 that GetResearchBrief copies into m_display_order.
            if (category == research.a.a2 && research.a.a3 == 1)//a3==1才在显示列表
            {
                brief_list.Add(GetResearchBrief(research.a.a0));
            }
        }

        //排序
        brief_list.Sort(delegate(ResearchBrief x, ResearchBrief y)
        {
            return x.m_display_order.CompareTo(y.m_display_order);
        });
        return brief_list;
    }

    //本地数据与服务器对比是否可研究新的用户data,本地量 game config
    public static bool HasCanResearch()
    {
        // Both sums are computed on first use and then reused. The result is true while the player
        // sum is below the config sum, e.g. 40 against 120 is true and 120 against 120 is false.
        if (m_total_game_research_level_sum < 0)
        {
            m_total_game_research_level_sum = GameData.GetResearchLevelSum();
        }
        if (m_total_svr_research_level_sum < 0)
        {
            m_total_svr_research_level_sum = ComputeUserResearchLevelSum();
        }
        if (m_total_svr_research_level_sum < m_total_game_research_level_sum)
        {
            return true;
        }
        return false;
    }

	//返回: 0..size-1
	public static int GetIndexInResearchBriefListByID(int research_id)
    {
        // Rebuilds the whole sorted list for the research's category and scans it, so an id
        // filtered out by a3 also returns -1.
        int category = GetResearchCategory(research_id);
        List<ResearchBrief> list = ResearchModel.GetResearchBriefList(category);
		int k = 0;
        for (k = 0; k < list.Count; k++)
        {
            if (list[k].m_id == research_id)
            {
                return k;
            }
        }
        return -1;
    }

    public static ResearchDetail GetResearchDetail(int id)
    {
        ResearchDetail detail = new ResearchDetail();
        GameBaseData.Research research_base = new GameBaseData.Research();
        // An unknown id returns a default-constructed detail with no further fields set.
        if (!GameData.TryGetResearchById(id, ref research_base))
        {
            return detail;
        }
        ResearchBrief brief = GetResearchBrief(id);

        //simple
        detail.m_id = brief.m_id;
        detail.m_category = brief.m_category;
        detail.m_name = brief.m_name;

        DocmBaseData.Research research_doc = new DocmBaseData.Research();
        if (DocmData.TryGetResearchById(id, ref research_doc))
        {
            detail.m_short_desc = research_doc.short_desc;
            detail.m_desc = research_doc.desc;
        }

        detail.m_level = brief.m_level;
        detail.m_top_level = research_base.r.r0.Count;
        // The next level is capped at the top level: at level 2 of 5 it is 3, and at 5 of 5 it
        // stays 5, so the r0 index next_level-1 stays within the list.
        detail.m_next_level = (detail.m_level == detail.m_top_level) ? detail.m_top_level : (detail.m_level + 1);
        detail.m_basic_upgrade_time = research_base.r.r0[detail.m_next_level - 1].a0;

        // The flat buff 198 is subtracted first and the result is clamped at 0; CalcBonusTime then
        // applies the percentage buffs. For example, base 600 minus 100 gives 500 before scaling.
        long time_cost = detail.m_basic_upgrade_time - BuffModel.GetTotalBuff(198, true);
        time_cost = time_cost > 0 ? time_cost : 0;
        detail.m_upgrade_time = CalcBonusTime(time_cost);

        if (GuideModel.IsGuideing() && GuideModel.GetCurStageIndex() == 2) //新手引导期间研究时间固定为2
        {
            detail.m_basic_upgrade_time = 2;
            detail.m_upgrade_time = 2;
        }

        detail.m_icon_name = brief.m_icon_name;
        // Starts invalid and is replaced only when a running action matches this id.
        detail.m_action_id = ActionDetail.INVALID_ACTION_ID;
        
        //requirment
        CheckRequirement check = DataUtil.ParseRequireList(research_base.r, detail.m_level, BuffModel.GetTotalBuff(341, true) / 10000.0f, 0, 0, true);
        detail.m_requirement = check.m_require_list;
        detail.m_is_unlock = brief.m_is_unlock;

        //research_status

        List<ActionDetail> d = ActionModel.GetActionDetailList(3, 0);
        bool is_researching = false;
        if (d.Count > 0)
        {
            for (int i = 0; i < d.Count; i++)
            {
                ActionDetail action = d[i];
                detail.m_end_time = action.m_time_end;
                if (((ActionParamResearch)action.m_param).m_id == detail.m_id)
                {
                    detail.m_research_status = 1;
                    detail.m_action_id = action.m_action_id;
                    is_researching = true;
                    break;
                }
            }
        }
        if (is_researching == false)
        {
            // When not researching, result 3 maps to status 7 and result 2 to status 6. Result 1
            // maps to 4 or 5, and result 0 to 3 or 0, taking the second value of each pair when a
            // research slot is free.
            switch (check.m_check_result)
            {
                //出错，达到顶级
                case 3:
                    detail.m_research_status = 7;
                    break;
                //要开启条件
                case 2:
                    detail.m_research_status = 6;
                    break;
                //资源不足
                case 1:
                    // The gem cost covers the upgrade time left after the free instant time, at
                    // least 1, plus gems for the required resources. For example, 300 with 240
                    // free leaves 60, and with 400 free leaves 1.
                    long rest_time = detail.m_upgrade_time - DataUtil.GetFreeInstantTime();
                    rest_time = rest_time <= 0 ? 1 : rest_time;
                    detail.m_gem_cost = DataUtil.TimeToGem(rest_time) + DataUtil.ResourceToGem(detail.m_requirement);
                    // When all slots are busy, m_end_time becomes the earliest end time among the
                    // running research actions.
                    if (d.Count >= GetResearchSlotNum())
                    {
                        ActionDetail first;
                        first = d[0];
                        for (int i = 0; i < d.Count; i++)
                        {
                            var action = d[i];
                            if (action.m_time_end < first.m_time_end)
                                first = action;
                        }
                        detail.m_end_time = first.m_time_end;
                        detail.m_research_status = 4;
                    }
                    else
                    {
                        detail.m_research_status = 5;
                    }
                    break;
                //能用
                case 0:
                    rest_time = detail.m_upgrade_time - DataUtil.GetFreeInstantTime();
                    rest_time = rest_time <= 0 ? 1 : rest_time;
                    // Same as case 1 except the gem cost is for time only.
                    detail.m_gem_cost = DataUtil.TimeToGem(rest_time);
                    if (d.Count >= GetResearchSlotNum())
                    {
                        ActionDetail first;
                        first = d[0];
                        for (int i = 0; i < d.Count; i++)
                        {
                            var action = d[i];
                            if (action.m_time_end < first.m_time_end)
                                first = action;
                        }
                        detail.m_end_time = first.m_time_end;
                        detail.m_research_status = 3;
                    }
                    else
                    {
                        detail.m_research_status = 0;
                    }
                    break;
                default:
                    break;
            }
        }
        //buff, cur-level
        List<BuffDict> e = research_base.b.b0;
        BuffDict cur_buffDict = new BuffDict();
        bool exsit = false;
        detail.m_cur_level_buff_value = 0f;
        detail.m_next_level_buff_value = 0f;
        if (detail.m_level > 0)
        {
            exsit = true;
            cur_buffDict = e[detail.m_level - 1];
        }
        detail.m_need_show_level_buff = research_base.a.a4 == 1 ;//只有1表示需要
        int dict_key = 0;
        if (detail.m_need_show_level_buff)
        {
            // a5 picks which buff key is shown as the headline value for the current and next
            // level.
            dict_key = research_base.a.a5;
            if (detail.m_level > 0)
            {
                //是加法还是乘法
                int extype = cur_buffDict.dict[dict_key].list[3];
                if (extype == 0 || extype == 2){
                   detail.m_cur_level_buff_value = (float)(cur_buffDict.dict[dict_key].list[1]);
                }
                else{
                    detail.m_cur_level_buff_value = (float)(cur_buffDict.dict[dict_key].list[1]/100f);
                }
                detail.m_cur_level_bonus_type = extype;
            }
            if (detail.m_top_level != detail.m_level)
            {
                BuffDict next_buffDict = e[detail.m_level];
                //是加法还是乘法
                int extype = next_buffDict.dict[dict_key].list[3];
                if (extype == 0 || extype == 2)
                {
                    detail.m_next_level_buff_value = (float)(next_buffDict.dict[dict_key].list[1]);
                }
                else
                {
                    detail.m_next_level_buff_value = (float)(next_buffDict.dict[dict_key].list[1] / 100f);
                }
                detail.m_next_level_bonus_type = extype;
            }
        }
        //buff, next-level
        detail.m_buff_list = new List<BuffReward>();
        // Each buff of the next level is shown as its gain over the current level, e.g. 300 minus
        // 200 gives 100. At level 0 the full value is shown, and gains that are not positive after
        // truncation to int are dropped.
        if (detail.m_top_level != detail.m_level)//非顶级
        {
            BuffDict next_buffDict = e[detail.m_level];
            foreach (var pair in next_buffDict.dict)
            {
                int key = pair.Key;
                GameBaseData.Buff buff = next_buffDict.dict[key];
                BuffReward b = new BuffReward();
                b.m_id = buff.list[0];
                b.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, b.m_id);
                b.m_type = buff.list[3];
                float val = buff.list[1];
                if (exsit)
                {
                    GameBaseData.Buff temp = cur_buffDict.dict[key];
                    if (temp.list.Count > 0)
                    {
                        val = val - temp.list[1];
                    }
                }
                b.m_val = (int)val;
                if (b.m_val > 0)
                    detail.m_buff_list.Add(b);
            }
        }

        //reward
        detail.m_reward_list = DataUtil.ParseRewardList(research_base.b, detail.m_level, detail.m_top_level);
        return detail;
    }
    public static int GetResearchSlotNum()
    {
        // One base slot plus the research count n1 from the extra-queue data, e.g. n1 of 1 gives 2
        // slots; missing or non-object data gives 1.
        int num = 0;
        //@see api.ds.svr_lbuild.xml
        JSONObject e = UserData.GetExQueue();
        if (e != null && e.type == JSONObject.Type.OBJECT)
        {
            num = e["research"].n1;
        }
        return num + 1;
    }
    //研究科技的奖励
    public static List<Reward> GetResearchReward(int id, int level)
    {
        Dictionary<int, GameBaseData.Research> research_dict = GameData.GetResearchDict();
        // Rewards come from b.b1 indexed directly by level. The dictionary indexer throws
        // KeyNotFoundException for an unknown id.
        GameBaseData.Research research = research_dict[id];
        List<Reward> r_list = DataUtil.ParseRewardList(research.b.b1[level]);
        return r_list;
    }
    //研究增益buff 数值
    //@param level 0 代表没有该科技
    public static List<BuffReward> GetResearchBuffReward(int id, int level)
    {
        List<BuffReward> r_list = new List<BuffReward>();
        Dictionary<int, GameBaseData.Research> research_dict = GameData.GetResearchDict();
        GameBaseData.Research research = research_dict[id];


        List<BuffDict> e = research.b.b0;
        BuffDict cur_buffDict = new BuffDict();
        int dict_key = 0;
        int top_level = research.r.r0.Count;
        bool need_show_level_buff = research.a.a4 == 1;
        // The current level's values are subtracted only when a4 is 1 and level is above 0;
        // otherwise full next-level values are returned. At the top level the list stays empty.
        if (need_show_level_buff && level > 0)
        {
            cur_buffDict = e[level - 1];
        }

        if (top_level != level)//非顶级
        {
            BuffDict next_buffDict = e[level];
            foreach (var pair in next_buffDict.dict)
            {
                dict_key = pair.Key;
                GameBaseData.Buff buff = next_buffDict.dict[dict_key];
                BuffReward b = new BuffReward();
                b.m_id = buff.list[0];
                b.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, b.m_id);
                b.m_type = buff.list[3];
                float val = buff.list[1];
                if (cur_buffDict.dict.Count > 0)
                {
                    GameBaseData.Buff temp = cur_buffDict.dict[dict_key];
                    val = val - temp.list[1];
                }
                b.m_val = (int)val;
                if (b.m_val > 0)
                    r_list.Add(b);
            }
        }
        return r_list;
    }

    //是否研究有研究在做
    public static bool HasResearching()
    {
        List<ActionDetail> d = ActionModel.GetActionDetailList(3, 0);
        return d.Count > 0;
    }
    //研究可以做并且可用
    public static bool CanResearching()
    {
        List<ActionDetail> d = ActionModel.GetActionDetailList(3, 0);
        // True while running research actions are fewer than the slots, e.g. 1 running with 2
        // slots.
        return d.Count < GetResearchSlotNum();
    }
    //研究建造
    public static MdNetParam RequestResearchUpgrade(int id, int upgrade_type/*0 free,1 instant*/)
    {
        ResearchDetail detail = GetResearchDetail(id);
        Dictionary<int, GameBaseData.Research> research_dict = GameData.GetResearchDict();
        GameBaseData.Research research = research_dict[id];
        long upgrade_need_time = 0;//升级所需时间，用于计算影响经验
        // Experience is based on the unbuffed config time of the next level, not on the buffed
        // m_upgrade_time.
        upgrade_need_time = research.r.r0[detail.m_next_level - 1].a0;
        int exp = DataUtil.BuildingTimeToExp(upgrade_need_time);
        MdNetParam p = new MdNetParam(Const.s_server_url, "research_upgrade", 0, false, false, false, false, false);
        p.AddParam("key0", upgrade_type);
        p.AddParam("key1", id);
        p.AddParam("key2", detail.m_next_level);
        // key3 carries the upgrade time for type 0 and the gem cost for any other type.
        p.AddParam("key3", upgrade_type == 0 ? detail.m_upgrade_time : detail.m_gem_cost);
        p.AddParam("key4", exp);
        p.AddParam("key5",0);
        return p;
    }

    private static long CalcBonusTime(long time)
    {
        // Divides by 1 plus buff 9 over 10000, multiplies by the factor for buff 343, then rounds
        // up. For example, 500 with buff 9 at 2500 and factor 0.9 gives 500/1.25 = 400, times 0.9
        // = 360.
        int temp = BuffModel.GetTotalBuff(9, true);
        float val = BuffModel.GetTimeReducePercentBuff(343);
        return Util.CeilToLong(time / (1.0f + temp / 10000.0f) * val);
    }


    /// <summary>
    /// An unknown category falls back to index 0, not -1.
    /// </summary>
    public static int GetIndexByResearchCategory(int category) {
		List<int> list = GameData.GetResearchTreeList();
		for (int k = 0; k < list.Count; k++) {
			if (category == list[k]) {
				return k;
			}
		}
		return 0;
    }


    /// <summary>
    /// Returns the first research whose level-1 buff set b0[0] contains the buff id, or -1. When
    /// several match, the dictionary's enumeration order decides.
    /// </summary>
    public static int GeteResearchIdByBuffId(int buff_id)
    {
        Dictionary<int, GameBaseData.Research> research_dict = GameData.GetResearchDict();
        foreach (var pair in research_dict)
        {
            int research_id = pair.Key;
            GameBaseData.Research research = pair.Value;
            List<BuffDict> e = research.b.b0;
            if (e != null && e.Count > 0)
            {
                if (e[0].dict.ContainsKey(buff_id))
                {
                    return research_id;
                }
            }
        }
        return -1;
    }
}
