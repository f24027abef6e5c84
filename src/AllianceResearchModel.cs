/*
 * Builds alliance research view data by merging the static research tables, the localized text
 * tables and the player's alliance research JSON, and it packages network requests for research
 * actions. GetResearchBrief is the core step: it reads the player state through
 * SetResearchExtraAttrbute, derives the next level and its costs, and then lets the live action
 * list override the progress status. The list, filter and count methods call GetResearchBrief once
 * per research. GetResearchDetail starts from a brief and adds requirements and buff values. The
 * request builders only fill parameters and change no local state.
 */
using UnityEngine;
using System.Collections.Generic;
using static GameBaseData;

public class AllianceResearchModel
{
	public static int m_cur_research_idx = -1;
	public static int m_cur_research_id = -1;

	/// <summary>
	/// Returns one brief per category, in the order GameData lists them. Researchable categories
	/// use their index as display order. The others get values just below int.MaxValue, so sorting
	/// by display order puts them last while keeping their relative order.
	/// </summary>
	public static List<AllianceResearchCategoryBrief> GetResearchCategoryBriefList()
	{
		List<AllianceResearchCategoryBrief> cb_list = new List<AllianceResearchCategoryBrief>();

		List<int> category_list = GameData.GetAllianceResearchTreeList();
		for (int k = 0; k < category_list.Count; k++)
		{

			int t_category = category_list[k];
			AllianceResearchCategoryBrief cb = new AllianceResearchCategoryBrief();
			cb.m_category = t_category;
			cb.m_can_research = CanResearchCategory(t_category, ref cb.m_not_meet_desc);
			if (cb.m_can_research)
			{
				cb.m_display_order = k;
			}
			else
			{
				// For example, with 3 categories, an unavailable category at k = 1 gets
				// int.MaxValue - 2, and one at k = 2 gets int.MaxValue - 1.
				cb.m_display_order = int.MaxValue - (category_list.Count - k);
			}
			
			DocmBaseData.AllianceResearchTree r = new DocmBaseData.AllianceResearchTree();
			// If the category has no text entry, the name falls back to an empty string.
			if (!DocmData.TryGetAllianceResearchTreeById(cb.m_category, ref r))
			{
				r.name = string.Empty;
			}
			cb.m_desc = r.name;
			cb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_RESEARCH_CATEGORY, cb.m_category);
			cb_list.Add(cb);
		}
		return cb_list;
	}

	/// <summary>
	/// Rebuilds the whole category list on every call and returns the first match. If no category
	/// matches, it returns a default-constructed brief.
	/// </summary>
	public static AllianceResearchCategoryBrief GetResearchCategoryBriefByCategory(int category)
	{
		AllianceResearchCategoryBrief cb = new AllianceResearchCategoryBrief();
		List<AllianceResearchCategoryBrief> t_list = GetResearchCategoryBriefList();
		for (int i = 0; i < t_list.Count; i++)
		{
			if (t_list[i].m_category == category)
			{
				cb = t_list[i];
				break;
			}
		}
		return cb;
	}

	/// <summary>
	/// Always returns true with an empty message, so every category currently gets its plain index
	/// as display order.
	/// </summary>
	public static bool CanResearchCategory(int category, ref string msg)
	{
		msg = string.Empty;
		return true;
	}

	/// <summary>
	/// Keeps the table entries whose a.a2 equals the category and whose a.a3 is 1. It then sorts
	/// them ascending by m_display_order, which GetResearchBrief copies from a.a1.
	/// </summary>
	public static List<AllianceResearchBrief> GetResearchBriefListByCategory(int category)
	{
		List<AllianceResearchBrief> rb_list = new List<AllianceResearchBrief>();
		Dictionary<int, AllianceResearch> t_dict = GameData.GetAllianceResearchDict();
		foreach (KeyValuePair<int, AllianceResearch> kvp in t_dict)
		{
			AllianceResearch ar = kvp.Value;
			if (category == ar.a.a2 && ar.a.a3 == 1)
			{
				rb_list.Add(GetResearchBrief(ar.a.a0));
			}
		}
		rb_list.Sort(delegate(AllianceResearchBrief x, AllianceResearchBrief y)
		{
			return x.m_display_order.CompareTo(y.m_display_order);
		});
		return rb_list;
	}

	/// <summary>
	/// Returns a brief with m_id of -1 when the id is missing from the GameData table, and callers
	/// can test for this. Player state must be loaded before the level math, because every
	/// per-level cost below is indexed by m_next_level - 1.
	/// </summary>
	public static AllianceResearchBrief GetResearchBrief(int id)
	{
		AllianceResearchBrief rb = new AllianceResearchBrief();
		rb.m_id = -1;
		AllianceResearch research = new AllianceResearch();
		if (!GameData.TryGetAllianceResearchById(id, ref research))
		{
			return rb;
		}
		rb.m_id = id;
		DocmBaseData.AllianceResearch doc_r = new DocmBaseData.AllianceResearch();
		if (DocmData.TryGetAllianceResearchById(id, ref doc_r))
		{
			rb.m_name = doc_r.name;
			rb.m_short_desc = doc_r.short_desc;
		}
		if (!Const.IS_RELEASE)
		{
			rb.m_name = rb.m_id + "-" + rb.m_name;
		}
		// Fills m_level and m_progress_status from the player JSON. If that JSON has no entry for
		// this id, they keep their default values.
		AllianceResearchModel.SetResearchExtraAttrbute(ref rb);
		// The top level is the number of per-level rows in r.r0, and the next level is capped at
		// it. For example, with 5 rows, level 2 gives next level 3 and row index 2, while level 5
		// gives next level 5 and row index 4. Both the time and cost lookups require r.r0 to have
		// at least one row.
		rb.m_top_level = research.r.r0.Count;
		if (rb.m_level == rb.m_top_level)
		{
			rb.m_next_level = rb.m_top_level;
		}
		else
		{
			rb.m_next_level = rb.m_level + 1;
		}
		rb.m_display_order = research.a.a1;
		rb.m_category = research.a.a2;
		rb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_RESEARCH, id);
		rb.m_basic_upgrade_time = research.r.r0[rb.m_next_level - 1].a0;
		rb.m_upgrade_time = CalcBonusTime(rb.m_basic_upgrade_time);
		/////////////////判断前置条件是否满足///////////
		if (rb.m_level > 0)
		{
			rb.m_is_unlock = true;
		}
		else
		{
			// At level 0, a requirement check result of 3 locks the research only while the
			// progress status is 0. Any other progress status counts as unlocked.
			CheckRequirement cr = DataUtil.ParseRequireList(research.r, rb.m_level, 0, 0, 0, true);
			if (rb.m_progress_status == 0)
			{
				rb.m_is_unlock = cr.m_check_result != 3 ? true : false;
			}
			else
			{
				rb.m_is_unlock = true;
			}
		}
		rb.m_action_id = ActionDetail.INVALID_ACTION_ID;
		rb.m_action_type = -1;
		bool change_state = false;
		// Scans the running actions fetched with arguments 91 and 2. A matching research id takes
		// that action's id and type and is forced to Researching. m_end_time and m_cost_time are
		// written for every action scanned, so when nothing matches they hold the last action's
		// values.
		var flist = ActionModel.GetActionDetailList(91, 2);
		if (flist.Count > 0)
		{
			for (int j = 0; j < flist.Count; ++j)
			{
				ActionDetail detail = flist[j];
				//长连接的时间由action返回来判断，不由本地判断
				rb.m_end_time = detail.m_time_end;
                rb.m_cost_time = detail.m_time_cost;
				ActionParamResearch apr = (ActionParamResearch)detail.m_param;
				if (apr.m_id == rb.m_id)
				{
					rb.m_action_id = detail.m_action_id;
					rb.m_action_type = detail.m_action_type;
					rb.m_progress_status = (int)AllianceResearchProgress.Researching;
					change_state = true;
					break;
				}
			}
        }
		// A Researching status stored in the JSON is reset to 0 when no running action matches it,
		// so the live action list wins over stored state.
		if (!change_state && rb.m_progress_status == (int)AllianceResearchProgress.Researching)
		{
			rb.m_progress_status = 0;
		}

        // The tech point cost is the amount of the first reward of type 66 in the next level's
        // reward list. It stays 0 if no such reward exists.
        List<Reward> reward_list = DataUtil.ParseRewardList(research.r.r0[rb.m_next_level - 1].a1);
		rb.m_need_tech_point = 0;
		for (int j = 0; j < reward_list.Count; ++j)
        {
            Reward reward = reward_list[j];
            if (reward.m_type == 66)
            {
				rb.m_need_tech_point = reward.m_num;
                break;
            }
        }

		// The donation precept is kept only when its list has more than 4 entries and its first
		// three entries parse to a reward of type 3. Otherwise the brief holds an empty
		// DonatePrecept.
		rb.m_donate_id = research.r2[rb.m_next_level - 1];
		rb.m_donate_precept = new DonatePrecept();

		DonatePrecept dp = new DonatePrecept();
		if (GameData.TryGetDonatePreceptById(rb.m_donate_id, ref dp) && dp.list.Count > 4)
		{
			Reward r = DataUtil.ParseReward(dp.list[0],dp.list[1],dp.list[2]);
			if (r.m_type == 3)
			{
				rb.m_donate_precept = dp;
			}
		}

		return rb;
	}

	//联盟科技上下文属性
	public static void SetResearchExtraAttrbute(ref AllianceResearchBrief rb)
	{
		int t_status = 0;//No Conduct
		// The player JSON is keyed by the research id as a string. Entries 0 to 3 of each value
		// fill progress status, current tech points, status change time and level. Values with 4
		// or fewer elements are ignored, and the brief keeps what it had.
		string t_research_id = rb.m_id.ToString();
		JSONObject t_JSON = UserData.GetAllianceResearch();
		if (JSONObject.IsValid(t_JSON)
			&& t_JSON.HasField(t_research_id)
			&& t_JSON[t_research_id].list_count > 3)
		{
			rb.m_progress_status = t_JSON[t_research_id][0].n1;
			rb.m_curr_tech_point = t_JSON[t_research_id][1].l;
			rb.m_status_change_time = t_JSON[t_research_id][2].l;
			rb.m_level = t_JSON[t_research_id][3].n1;
		}
	}

	/// <summary>
	/// Builds a brief for every key in the player JSON. A key that fails to parse becomes 0 and is
	/// looked up as id 0.
	/// </summary>
	public static List<AllianceResearchBrief> GetResearchBriefList()
	{
		List<AllianceResearchBrief> rb_list = new List<AllianceResearchBrief>();
		JSONObject allianceResearch = UserData.GetAllianceResearch();
		for (int i = 0; i < allianceResearch.keys_count; i++)
		{
			int key;
			int.TryParse(allianceResearch.keys_at(i), out key);
			rb_list.Add(GetResearchBrief(key));
		}
		return rb_list;
	}

	/// <summary>
	/// Returns an empty list when the player JSON is invalid. Filtering happens after the full
	/// brief is built, so the action-list override of the status applies.
	/// </summary>
	public static List<AllianceResearchBrief> GetResearchBriefListByStatus(int status)
	{
		List<AllianceResearchBrief> rb_list = new List<AllianceResearchBrief>();
		JSONObject allianceResearch = UserData.GetAllianceResearch();
		if (!JSONObject.IsValid(allianceResearch))
		{
			return rb_list;
		}
		for (int i = 0; i < allianceResearch.keys_count; i++)
		{
			int key;
			int.TryParse(allianceResearch.keys_at(i), out key);
			AllianceResearchBrief rb = GetResearchBrief(key);
			if (rb.m_progress_status == status)
			{
				rb_list.Add(rb);
			}
		}
		return rb_list;
	}

	/// <summary>
	/// Keeps the briefs that match both the category and the status, then sorts them so the
	/// earliest m_status_change_time comes first.
	/// </summary>
	public static List<AllianceResearchBrief> GetResearchBriefListByCategoryAndStatus(int category, int status)
	{
		List<AllianceResearchBrief> rb_list = new List<AllianceResearchBrief>();
		JSONObject allianceResearch = UserData.GetAllianceResearch();
		for (int i = 0; i < allianceResearch.keys_count; i++)
		{
			int key;
			int.TryParse(allianceResearch.keys_at(i), out key);
			AllianceResearchBrief rb = GetResearchBrief(key);
			if (rb.m_progress_status == status && rb.m_category == category)
			{
				rb_list.Add(rb);
			}
		}
		rb_list.Sort(delegate(AllianceResearchBrief x, AllianceResearchBrief y)
		{
			return x.m_status_change_time.CompareTo(y.m_status_change_time);
		});
		return rb_list;
	}

	public static int GetCanDonateResearchNum()
	{
		return AllianceResearchModel.GetResearchBriefListByStatus((int)AllianceResearchProgress.Donateing).Count;
	}

	public static int GetCanSpeedupResearchNum()
	{
		return AllianceResearchModel.GetResearchBriefListByStatus((int)AllianceResearchProgress.Researching).Count;
	}

	/// <summary>
	/// Returns 0 whenever every slot is busy, no matter how many researches are ready to start.
	/// </summary>
	public static int GetCanStartResearchNum()
	{
		int num = 0;
		if (HasIdleResearchingSlot())
		{
			num = AllianceResearchModel.GetResearchBriefListByStatus((int)AllianceResearchProgress.CanResearch).Count;
		}
		return num;
	}

	public static int GetCanStartResearchNum(int category)
	{
		int num = 0;
		if (HasIdleResearchingSlot())
		{
			num = AllianceResearchModel.GetResearchBriefListByCategoryAndStatus(category, (int)AllianceResearchProgress.CanResearch).Count;
		}
		return num;
	}

	/// <summary>
	/// A slot is idle when fewer actions are running than there are slots. For example, with 2
	/// slots and 1 running action, this returns true.
	/// </summary>
	public static bool HasIdleResearchingSlot()
	{
		bool b_has_slot = false;
		List<ActionDetail> da_list = ActionModel.GetActionDetailList(91, 2);
		if (da_list.Count < AllianceResearchModel.GetResearchSlotNum())
		{
			b_has_slot = true;
		}
		return b_has_slot;
	}

	public static int GetResearchSlotNum()
	{
		// A total buff of zero or less still yields one slot.
		int num = BuffModel.GetTotalBuff((int)BUFF_TYPE.AL_RESEARCH_QUEUE_NUM); ///联盟科技科研分配
		if (num <= 0)
		{
			num = 1;
		}
		return num;
	}

	/// <summary>
	/// Returns a default detail when the id is missing from the table. Most fields are copied from
	/// GetResearchBrief. Requirements are parsed here from r.r1, while the brief parses them from
	/// r.
	/// </summary>
	public static AllianceResearchDetail GetResearchDetail(int id)
	{
		AllianceResearchDetail rd = new AllianceResearchDetail();
		AllianceResearch ar = new AllianceResearch();
		if (!GameData.TryGetAllianceResearchById(id, ref ar))
		{
			return rd;
		}

		AllianceResearchBrief rb = AllianceResearchModel.GetResearchBrief(id);
		rd.m_id = rb.m_id;
		rd.m_category = rb.m_category;
		rd.m_name = rb.m_name;
		DocmBaseData.AllianceResearch doc_r = new DocmBaseData.AllianceResearch();
		if (DocmData.TryGetAllianceResearchById(id, ref doc_r))
		{
			rd.m_short_desc = doc_r.short_desc;
			rd.m_desc = doc_r.desc;
		}
		rd.m_level = rb.m_level;
		rd.m_top_level = rb.m_top_level;
		rd.m_next_level = rb.m_next_level;
		rd.m_basic_upgrade_time = rb.m_basic_upgrade_time;
		rd.m_upgrade_time = rb.m_upgrade_time;
		rd.m_icon_name = rb.m_icon_name;
		rd.m_action_id = ActionDetail.INVALID_ACTION_ID;
		rd.m_action_type = -1;
		CheckRequirement cr = DataUtil.ParseRequireList(ar.r.r1, rd.m_level, 0, 0, 0, true);
		rd.m_requirement = cr.m_require_list;
		rd.m_is_unlock = rb.m_is_unlock;
		rd.m_progress_status = rb.m_progress_status;
		rd.m_curr_tech_point = rb.m_curr_tech_point;
		rd.m_need_tech_point = rb.m_need_tech_point;
		rd.m_status_change_time = rb.m_status_change_time;

		bool change_state = false;
		// Repeats the brief's action scan but sets only the action id, type and end time. The end
		// time again ends up as the last scanned action's value when nothing matches.
		var flist = ActionModel.GetActionDetailList(91, 2);
		if (flist.Count > 0)
		{
			for (int j = 0; j < flist.Count; ++j)
			{
				ActionDetail detail = flist[j];
				//长连接的时间由action返回来判断，不由本地判断
				rd.m_end_time = detail.m_time_end;
				ActionParamResearch apr = (ActionParamResearch)detail.m_param;
				if (apr.m_id == rd.m_id)
				{
					rd.m_action_id = detail.m_action_id;
					rd.m_action_type = detail.m_action_type;
					change_state = true;
					break;
				}
			}
		}
		// m_meet_requirement is set only when no action matches, and it is true only for the check
		// result DataUtil.ACTION_REQUIRE_RESOURCE.
		if (!change_state)
		{
			if (cr.m_check_result == DataUtil.ACTION_REQUIRE_RESOURCE)
			{
				rd.m_meet_requirement = true;
			}
			else
			{
				rd.m_meet_requirement = false;
			}
		}
	
		int nVal = 0, nBuffType = 0;
		List<BuffDict> t_buff_list = ar.b;
		BuffDict t_cur_bd = new BuffDict();
		
		rd.m_cur_level_buff_value = 0f;
		rd.m_next_level_buff_value = 0f;
		// Buff rows are zero-based by level. The current row is b[level - 1], and level 0 has no
		// current row, so its value stays 0.
		if (rd.m_level > 0)
		{
			t_cur_bd = t_buff_list[rd.m_level - 1];			
		}		
		// When a4 is 1, the current and next values of buff type a5 are shown. Entry list[3]
		// selects the scaling: types 0 and 2 use list[1] as is, and any other type divides it by
		// 100. For example, a list[1] of 250 becomes 2.5.
		rd.m_need_show_level_buff = ar.a.a4 == 1 ? true : false;		
		if(rd.m_need_show_level_buff)
		{
			nBuffType = ar.a.a5;
			if (rd.m_level > 0)
			{
				nVal = t_cur_bd.dict[nBuffType].list[3];
				if(nVal == 0 || nVal == 2)
				{
					rd.m_cur_level_buff_value = ((float)t_cur_bd.dict[nBuffType].list[1]) ;
				}
				else
				{
					rd.m_cur_level_buff_value = ((float)t_cur_bd.dict[nBuffType].list[1]) / 100f ;
				}
				rd.m_cur_level_bonus_type = nVal;
			}
			// The next level's row is b[level]. It is read only below the top level, which keeps
			// the index inside the list.
			if (rd.m_top_level != rd.m_level)
			{
				BuffDict t_next_bd = t_buff_list[rd.m_level];
				nVal = t_next_bd.dict[nBuffType].list[3];
				if (nVal == 0 || nVal == 2)
				{
					rd.m_next_level_buff_value = ((float)t_next_bd.dict[nBuffType].list[1]);
				}
				else
				{
					rd.m_next_level_buff_value = ((float)t_next_bd.dict[nBuffType].list[1])/100f;
				}
				rd.m_next_level_bonus_type = nVal;
			}
		}
		// Lists how much each buff grows from the current level to the next. For example, 500 at
		// the next level minus 300 now gives 200. Gains of zero or less are dropped, and at the
		// top level the list stays empty.
		rd.m_buff_list = new List<BuffReward>();
		if (rd.m_top_level != rd.m_level)
		{
			foreach (var kvp in t_buff_list[rd.m_level].dict)
			{
				Buff buff = kvp.Value;
				BuffReward rb_reward = new BuffReward();
				rb_reward.m_id = buff.list[0];
				rb_reward.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, rb_reward.m_id);
				rb_reward.m_type = buff.list[3];
				float tmp = buff.list[1];
				if(rd.m_level > 0)
				{
					// Requires the current level's row to contain every key that the next level's
					// row has.
					Buff cur_buff = t_cur_bd.dict[kvp.Key];
					if(cur_buff.list.Count > 0)
					{
						tmp -= cur_buff.list[1];
					}
				}				
				rb_reward.m_val = (int)tmp;
				if (rb_reward.m_val > 0)
				{
					rd.m_buff_list.Add(rb_reward);
				}
			}
		}

		return rd;
	}

	/// <summary>
	/// The buff is in units of 1/10000, and the time is divided by 1 plus that fraction and rounded
	/// up. For example, 1000 with a buff of 5000 gives 1000 / 1.5 = 666.67, which rounds up to 667.
	/// </summary>
	private static long CalcBonusTime(long time)
	{
		//科技//救护中心化缩短时间
		int buff = BuffModel.GetTotalBuff((int)BUFF_TYPE.AL_RESEARCH_UPGRADE_SPEED);
		return Util.CeilToLong(time / (1 + (float)buff / 10000.0f));
	}

	/// <summary>
	/// Sends the research id and its target next level as keys 0 and 1. The other builders below
	/// follow the same key order.
	/// </summary>
	public static MdNetParam RequestAlResearchActive(int research_id, int next_level)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, CONST.CIP_AL_RESEARCH_ACTIVE, 0);
		param.AddParam(CONST.CIP_CK_KEY_0, research_id);
		param.AddParam(CONST.CIP_CK_KEY_1, next_level);
		
		return param;
	}

	/// <summary>
	/// Also sends the gem cost as key 2.
	/// </summary>
	public static MdNetParam RequestAlResearchDonate(int research_id, int next_level, int gem_cost)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, CONST.CIP_AL_RESEARCH_DONATE, 0);
		param.AddParam(CONST.CIP_CK_KEY_0, research_id);
		param.AddParam(CONST.CIP_CK_KEY_1, next_level);
		param.AddParam(CONST.CIP_CK_KEY_2, gem_cost);
		
		return param;
	}

	public static MdNetParam RequestAlResearchDeactive(int research_id, int next_level)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, CONST.CIP_AL_RESEARCH_DONATE_CANCEL, 0);
		param.AddParam(CONST.CIP_CK_KEY_0, research_id);
		param.AddParam(CONST.CIP_CK_KEY_1, next_level);
		
		return param;
	}

	/// <summary>
	/// Also sends the upgrade time as key 2.
	/// </summary>
	public static MdNetParam RequestAlResearchStart(int research_id, int next_level, long upgrade_time)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, CONST.CIP_AL_RESEARCH_START, 0);
		param.AddParam(CONST.CIP_CK_KEY_0, research_id);
		param.AddParam(CONST.CIP_CK_KEY_1, next_level);
		param.AddParam(CONST.CIP_CK_KEY_2, upgrade_time);

		return param;
	}

	/// <summary>
	/// Identifies the running action by its id and type, followed by the research id and next
	/// level.
	/// </summary>
	public static MdNetParam RequestAlResearchActionCancel(long action_id, int action_type, int research_id, int next_level)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, CONST.CIP_AL_RESEARCH_ACTION_CANCEL, 0);
		param.AddParam(CONST.CIP_CK_KEY_0, action_id);
		param.AddParam(CONST.CIP_CK_KEY_1, action_type);
		param.AddParam(CONST.CIP_CK_KEY_2, research_id);
		param.AddParam(CONST.CIP_CK_KEY_3, next_level);

		return param;
	}
}
