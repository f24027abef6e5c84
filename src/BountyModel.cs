/*
 * Builds display data for the bounty feature from UserData's bounty JSON. This covers star stage
 * thresholds and their rewards, per-goal progress decoded from the "base" map, and the lists of
 * newly finished stages and goals. Each getter that reads the JSON logs an error and returns an
 * empty or default result when the JSON is invalid. ParseGoalBrief decodes one goal and relies on
 * GetGoalBriefName and GetGoalBriefDesc, which look up the target type in the bounty document
 * table and fill its text from other document tables. FakeLoad parses a bounty JSON from a file
 * rather than from UserData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Init creates only the reward and goal lists, so m_star_list and m_status_list stay null until
/// GetBountyDetail fills them. Because this is a struct, copies still share the same list
/// instances.
/// </summary>
public struct BountyDetail
{
	public int m_id;
	public long m_end_time;
	public List<long> m_star_list;
	public List<int> m_status_list;
	public List<List<Reward>> m_reward_list;
	public List<GoalBrief> m_goals_list;
	public long m_cur_star;
	public long m_total_star;
	public int m_cur_stage;
	public bool m_finish;

	public void Init()
	{
		m_reward_list = new List<List<Reward>>();
		m_goals_list = new List<GoalBrief>();
	}
}

public class BountyModel
{
	/// <summary>
	/// Assigned as every goal's m_total_star in ParseGoalBrief. It is a mutable static, so changing
	/// it affects all goals parsed afterwards.
	/// </summary>
	public static int GOAL_MAX_STAR_NUM = 3;

	/// <summary>
	/// Builds a JSONObject from the text of svr_bounty.json under the protocol path, independent of
	/// UserData.
	/// </summary>
	public static JSONObject FakeLoad()
	{
		string path = Util.GetProtocolPath() + "svr_bounty.json";
		string str = CFileUtil.LoadFile(path);
		return new JSONObject(str);
	}

	/// <summary>
	/// On invalid JSON the returned detail keeps Init's empty reward and goal lists, but its star
	/// and status lists are null.
	/// </summary>
	public static BountyDetail GetBountyDetail()
	{
		BountyDetail detail = new BountyDetail();
		detail.Init();

		JSONObject jsonObject = UserData.GetBountyJson();

		if (!JSONObject.IsValid(jsonObject))
		{
			Debug.LogError("bounty_json in invalid");
			return detail;
		}

		detail.m_end_time = jsonObject["next_refresh_time"].l;

		JSONObject goal_json = jsonObject["goal"];
		// get_star is the player's star count, which is compared with each stage threshold below.
		detail.m_cur_star = goal_json["get_star"].l;

		JSONObject star_json = goal_json["s_stage"];
		detail.m_star_list = new List<long>();
		detail.m_status_list = new List<int>();
		
		// m_cur_stage ends one past the last threshold reached, and each reached stage gets status
		// 1. Thresholds [10, 20, 30] with 25 stars give status [1, 1, 0] and stage 2. Each
		// threshold is tested on its own, so an unordered list can mark a later stage reached
		// after an unreached one.
		detail.m_cur_stage = 0;
		for (int i = 0; i < star_json.list_count; i++)
		{
			long cur = star_json[i].l;
			detail.m_star_list.Add(cur);
			if (detail.m_cur_star >= cur)
			{
				detail.m_status_list.Add(1);
				detail.m_cur_stage = i + 1;
			}
			else
			{
				detail.m_status_list.Add(0);
			}
		}

		// Reaching every threshold would leave the stage equal to the count, so it is clamped to
		// the last index. For example, 30 stars against [10, 20, 30] gives stage 2, not 3.
		if (detail.m_star_list.Count > 0 && detail.m_cur_stage >= detail.m_star_list.Count)
		{
			detail.m_cur_stage = detail.m_star_list.Count - 1;
		}

		detail.m_total_star = 0;
		// The last threshold becomes the total. With no thresholds the total is 0, and m_finish
		// becomes true for any non-negative star count.
		if (detail.m_star_list.Count > 0)
		{
			detail.m_total_star = detail.m_star_list[detail.m_star_list.Count - 1];
		}

		JSONObject reward_json = goal_json["reward"];
		detail.m_reward_list = new List<List<Reward>>();
		if (JSONObject.IsValid(reward_json))
		{
			for (int i = 0; i < reward_json.list_count; i++)
			{
				JSONObject reward_list = reward_json[i];
				List<Reward> rewards = new List<Reward>();
				for (int j = 0; j < reward_list.list_count; j++)
				{
					Reward reward = DataUtil.ParseReward(reward_list[j]);
					// Gold goes to the front. Each later gold is inserted before the earlier ones,
					// so several golds end up in reverse JSON order while the other rewards keep
					// theirs.
					if (reward.m_type == (int)REWARD_TYPE.GOLD)
					{
						rewards.Insert(0, reward);
					}
					else
					{
						rewards.Add(reward);
					}
				}
				detail.m_reward_list.Add(rewards);
			}
		}

		JSONObject base_json = jsonObject["base"];
		// GetBountyGoalsList fetches the bounty JSON again by itself.
		detail.m_goals_list = GetBountyGoalsList();

		detail.m_finish = detail.m_cur_star >= detail.m_total_star ? true : false;

		return detail;
	}

	

	/// <summary>
	/// Decodes one entry of the "base" map, using the layout in the comment at the end of the
	/// class, and derives its stage index, progress target, name and description. Index 0 must hold
	/// at least five numbers, and indices 5 and 8 must be arrays, because they are read without
	/// checks.
	/// </summary>
	public static GoalBrief ParseGoalBrief(JSONObject goal_json, int id)
	{
		GoalBrief gb = new GoalBrief();
		// current goal id
		gb.m_id = id;

		gb.m_cur_progress					= (int)goal_json[0][0].l;
		gb.m_total_value					    = (int)goal_json[0][1].l;
		gb.m_cur_finish_stage				= (int)goal_json[0][2].l;
		gb.m_start_value						= (int)goal_json[0][3].l;
		// 当前已获得星星数
		gb.m_cur_star						= (int)goal_json[0][4].l;
		gb.m_total_star = GOAL_MAX_STAR_NUM;
		// 目标类型
		gb.m_target_type					= (int)goal_json[1].l;
		// ID
		gb.m_target_id						= (int)goal_json[2].l;
		// 目标数量
		gb.m_target_value					= (int)goal_json[3].l;
		// 任务类型
		gb.m_goal_type						= (int)goal_json[4].l;
		// 各阶段要求完成的数量, index 0-2 represent the num requied by goal stage 1-3
		gb.m_stage_num_list = new List<int>();
		for (int i = 0; i < goal_json[5].list_count; i++)
		{
			gb.m_stage_num_list.Add((int)goal_json[5][i].l);
		}

		// Index 6 is optional. When it is invalid, the goal keeps an empty reward list. Gold
		// rewards are ordered as in GetBountyDetail.
		JSONObject reward_json = goal_json[6];
		gb.m_reward_list = new List<List<Reward>>();
		if(JSONObject.IsValid(reward_json))
		{
			for (int i = 0; i < reward_json.list_count; i++)
			{
				JSONObject reward_list = reward_json[i];
				List<Reward> rewards = new List<Reward>();
				for (int j = 0; j < reward_list.list_count; j++)
				{
					Reward reward = DataUtil.ParseReward(reward_list[j]);
					if(reward.m_type ==(int)REWARD_TYPE.GOLD)
					{
						rewards.Insert(0, reward);
					}
					else
					{
						rewards.Add(reward);
					}
				}
				gb.m_reward_list.Add(rewards);
			}
		}

		// Finished means the completed-stage count has reached the number of stage targets. With
		// targets [100, 200, 300], a count of 3 is finished and 2 is not.
		gb.m_finish = gb.m_cur_finish_stage >= gb.m_stage_num_list.Count ? true : false;

		gb.m_cur_stage_idx = 0;
		gb.m_cur_total_progress = 0;
		// An unfinished goal's stage index equals its completed count, and its bar total is that
		// stage's target: a count of 1 gives index 1 and total 200. A finished goal points at its
		// last completed stage (3 gives index 2) and keeps a total of 0. A negative count also
		// takes the else branch, which gives an index below zero.
		if (!gb.m_finish && gb.m_cur_finish_stage >= 0)
		{
			gb.m_cur_stage_idx = gb.m_cur_finish_stage;
			if (gb.m_stage_num_list.Count > gb.m_cur_stage_idx)
			{
				gb.m_cur_total_progress = gb.m_stage_num_list[gb.m_cur_stage_idx];
			}
		}
		else
		{
			gb.m_cur_stage_idx = gb.m_cur_finish_stage - 1;
		}
		

		// The description reads m_stage_num_list at m_cur_stage_idx, so it must run after the
		// index is set and needs that index to be within the stage list.
		gb.m_name = GetGoalBriefName(gb);
		gb.m_desc = GetGoalBriefDesc(gb, false);
		gb.m_display_order = (int)goal_json[7].l;

		// Index 8 gives the stars for each stage. GetPopGoalBriefList reads it at the
		// finished-stage index.
		JSONObject star_json = goal_json[8];
		gb.m_star_list = new List<int>();
		for (int i = 0; i < star_json.list_count; i++)
		{
			gb.m_star_list.Add((int)star_json[i].l);
		}

		return gb;
	}

	/// <summary>
	/// Turns each key of "base" into a goal, parsing the key as its int id; a non-numeric key makes
	/// int.Parse throw. Goals are sorted ascending by the display order at index 7. List.Sort is
	/// not stable, so goals with equal order can come out in any relative order.
	/// </summary>
	public static List<GoalBrief> GetBountyGoalsList()
	{
		List<GoalBrief> gb_list = new List<GoalBrief>();

		JSONObject jsonObject = UserData.GetBountyJson();

		if (!JSONObject.IsValid(jsonObject))
		{
			Debug.LogError("bounty_json in invalid");
			return gb_list;
		}

		JSONObject goal_map_json = jsonObject["base"];
		if (JSONObject.IsValid(goal_map_json))
		{
			BetterList<string> keys = goal_map_json.keys;
			foreach(string key in keys)
			{
				JSONObject goal_json = goal_map_json[key];
				int id = int.Parse(key);
				GoalBrief gb = ParseGoalBrief(goal_json, id);
				gb_list.Add(gb);
			}
		}

		gb_list.Sort((GoalBrief x, GoalBrief y) => x.m_display_order.CompareTo(y.m_display_order));

		return gb_list;
	}

	/// <summary>
	/// Takes the target count from the current stage, or from m_finish_stage_idx when building
	/// reward text. That index must therefore be set first, as GetPopGoalBriefList does. The goal's
	/// target value is passed on as the level.
	/// </summary>
	private static string GetGoalBriefDesc(GoalBrief gb, bool get_reward_desc = false)
	{
		int target_num = gb.m_stage_num_list[gb.m_cur_stage_idx];
		if(get_reward_desc)
		{
			target_num = gb.m_stage_num_list[gb.m_finish_stage_idx];
		}

		int target_level = gb.m_target_value;
		int target_type = gb.m_target_type;
		int target_id = gb.m_target_id;
		return GetGoalBriefDesc(target_type, target_id, target_num, target_level);
	}

	/// <summary>
	/// Starts from the bounty document's template for the type, or a not-exist message if the type
	/// is missing. Most types then pass GetEscLabel an argument string joined with '&amp;', in a
	/// per-type order such as name&amp;count for building ownership or count&amp;name for research.
	/// Types whose case only breaks keep the bare template. If the document table is null, desc
	/// stays empty. Outside release builds the type number is prefixed, e.g. "10002: " followed by
	/// the text.
	/// </summary>
	public static string GetGoalBriefDesc(int target_type, int target_id, long target_num, int target_level)
	{
		string desc = string.Empty;
		Dictionary<int, DocmBaseData.Bounty> bounty_doc = DocmData.GetBountyDict();
		if(null != bounty_doc)
		{
			if (bounty_doc.ContainsKey(target_type))
			{
				desc = bounty_doc[target_type].desc;
			}
			else
			{
				desc = "bounty doc: " + target_type + " not exist.";
			}

			string target_name = string.Empty;

			BuildingAttribute building_attr;
			DocmBaseData.Troop troop_doc = new DocmBaseData.Troop();
			DocmBaseData.Building building_doc = new DocmBaseData.Building();
			DocmBaseData.Fort fort_doc;
			DocmBaseData.Resource resource_doc;
			switch ((BountyType)target_type)
			{
				case BountyType.BT_BUILDING_OWN: //10001,拥有建筑
					building_attr = BuildingModel.GetBuildingAttrByType(target_id);
					// A building with no document entry uses its numeric id as its name.
					if (!DocmData.TryBuildingById(building_attr.m_id, ref building_doc)) 
					{ 
						building_doc.name = building_attr.m_id.ToString(); 
					}
					target_name = building_doc.name;
					desc = DocmData.GetEscLabel(desc, target_name + "&" +Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_BUILDING_LEVELUP: //10002,建筑升级
					building_attr = BuildingModel.GetBuildingAttrByType(target_id);
					if (!DocmData.TryBuildingById(building_attr.m_id, ref building_doc)) 
					{ 
						building_doc.name = building_attr.m_id.ToString(); 
					}
					target_name = building_doc.name;
					desc = DocmData.GetEscLabel(desc, target_name + "&" + Util.LongValueToString(target_num,1) + "&" + target_level);
					break;
				case BountyType.BT_BUILDING_DECOR:  //10003,建筑装饰
					break;
				case BountyType.BT_RESEARCH:		//10004,研究科技
					DocmBaseData.Research research = new DocmBaseData.Research();
					if (!DocmData.TryGetResearchById(target_id, ref research)) 
					{ 
						research.name = string.Empty; 
					}
					target_name = research.name;
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1) + "&" + target_name);
					break;
				case BountyType.BT_HERO_GET:		//10005,招募英雄
				case BountyType.BT_KNIGHT_PROMOTE:	//10006,英雄升星
				case BountyType.BT_KNIGHT_ACTIVATE:	//10007,英雄激活技能
					break;
				case BountyType.BT_TROOP_GET: 		//10008,兵种招募
					if (!DocmData.TryGetTroopById(target_id, ref troop_doc))
					{
						troop_doc.name = target_id.ToString();
					}
					target_name = troop_doc.name;
					desc = DocmData.GetEscLabel(desc, target_name + "&" + Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_TROOP_DEAD: 		//10009兵种死亡
					building_attr = BuildingModel.GetBuildingAttrByType((int)BUILDING_TYPE.WINTER_SOLDIER_GROUNDS);
					if (!DocmData.TryGetTroopById(target_id, ref troop_doc)) 
					{ 
						troop_doc.name = target_id.ToString();
					}
					target_name = troop_doc.name;
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_FORT_UPGRADE: 	//10010城防升级
					fort_doc = new DocmBaseData.Fort();
					if (!DocmData.TryFortById(target_id, ref fort_doc))
					{
						fort_doc.name = target_id.ToString();
					}
					target_name = fort_doc.name;
					desc = DocmData.GetEscLabel(desc, target_name + "&" + Util.LongValueToString(target_num, 1));
					CityWallBrief cwb = CityWallModel.GetCityWallBrief(target_id);
					break;
				case BountyType.BT_FORT_DEAD: 		//10011城防士兵死亡
					fort_doc = new DocmBaseData.Fort();
					if (!DocmData.TryFortById(target_id, ref fort_doc))
					{
						fort_doc.name = target_id.ToString();
					}
					target_name = fort_doc.name;
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1));
					cwb = CityWallModel.GetCityWallBrief(target_id);
					break;
				case BountyType.BT_FORT_PROTECT: 	//10012城防成功率
					break;
				case BountyType.BT_SELL_RESOURCE:  	//10013出售资源
					break;
				case BountyType.BT_BUY_RESOURCE: 	//10014购买资源
				case BountyType.BT_BUY_MARKET: 		//10015使用市场购买资源
				case BountyType.BT_SELL_MARKET: 	//10016
					break;
				case BountyType.BT_BUY_ITEM:  		//10017购买道具
					DocmBaseData.Item bt_a_item = new DocmBaseData.Item();
					if (DocmData.TryItemById(target_id, ref bt_a_item)) 
					{ 
						target_name = bt_a_item.name; 
					}
					else
					{
						target_name = string.Empty; 
					}
					desc = DocmData.GetEscLabel(desc, target_name);
					break;
				case BountyType.BT_ALLIANCE_HELP_UPGRADE: //10018 帮助联盟升级
					break;
				case BountyType.BT_ALLIANCE_HELP_RESEARCH:	//10019 帮助联盟研究
					List<Item> bt_a_items = ItemModel.GetItemsByFunction((int)ItemFunction.ALLIANCE_HELP, false, false, false);
					break;
				case BountyType.BT_ALLIANCE_HELP_TREATMENT:	//10020 帮助联盟治疗
					bt_a_items = ItemModel.GetItemsByFunction((int)ItemFunction.ALLIANCE_HELP_HEALING, false, false, false);
					break;
				case BountyType.BT_ALLIANCE_HELP_TRAINNING:	//10021 帮助联盟训练
					bt_a_items = ItemModel.GetItemsByFunction((int)ItemFunction.ALLIANCE_HELP_TRAINING, false, false, false);
					break;
				case BountyType.BT_ALLIANCE_JOIN:	//10022  加入联盟
					break;
				case BountyType.BT_ALLIANCE_CREATE:	//10023  创建联盟
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_KILL_SCORE:	//10024  获得联盟击杀积分
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_HONOUR_SCORE:	//  获得联盟荣誉积分  
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_EVENT_SCORE:  //   获得联盟活动积分
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_CONTRIBUTION_SCORE:  //10027
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_CREATE_TREE:	//10028  植树
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_CREATE_WORK:	//10029  建造
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_BUILD_FORT:	//10030  建造城防
					target_name = MapModel.TileName(target_id);
					desc = DocmData.GetEscLabel(desc, target_name);
					break;
				case BountyType.BT_CREATE_BUILDING:	//10031  建造建筑
					resource_doc = new DocmBaseData.Resource();
					if (!DocmData.TryGetResourceById(target_id, ref resource_doc)) 
					{
						resource_doc.name = target_id.ToString();
					}
					target_name = resource_doc.name;
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_GET_RESOURCE:	//10032  获得资源
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_USE_RESOURCE:  //10033  使用资源
					target_name = MapModel.TileName(target_id);
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1) + "&" + target_name + "&" + target_level.ToString());
					break;
				case BountyType.BT_ATTACK_SHANTOU:	  //10034攻击村落
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_OCCUPY_TILE:	 //10035占领领地
					bt_a_items = ItemModel.GetItemsByFunction((int)ItemFunction.ALLIANCE_TRAINING_REDUCE, false, false, false);
					break;
				case BountyType.BT_OCCUPY_BUILDING:	//10036攻击不屈堡垒
					bt_a_items = ItemModel.GetItemsByFunction((int)ItemFunction.ALLIANCE_REINFORCEMENT_DURA_REDUCE, false, false, false);
					break;
				case BountyType.BT_USE_DIAMOND:		//10037钻石消耗
					desc = DocmData.GetEscLabel(desc, target_num.ToString());
					break;
				case BountyType.BT_USE_MORALE:		//10038秒冷却时间
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_USE_ALLIANCE_MOBILIZATION_POINT: //10039
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_MEMBER_MAX_COUNT: //10040
					building_attr = BuildingModel.GetBuildingAttrByType((int)BUILDING_TYPE.EMBASSY);
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_PROTECTOR_MAX_COUNT: //10041
					building_attr = BuildingModel.GetBuildingAttrByType((int)BUILDING_TYPE.WINTER_SOLDIER_GROUNDS);
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_RESEARCH_MAX_COUNT: //10042
					building_attr = BuildingModel.GetBuildingAttrByType((int)BUILDING_TYPE.ACADEMY);
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_SCIENCE_MUN: //10043
					desc = DocmData.GetEscLabel(desc, target_level.ToString());
					break;
				case BountyType.BT_ALLIANCE_MOBILIZATION_POINT_LIMIT: //10044
					break;
				case BountyType.BT_ALLIANCE_OCCUPY_BILL_BOARD: //10045
					break;
				case BountyType.BT_ALLIANCE_OCCUPY_TILE: //10046

					building_attr = BuildingModel.GetBuildingAttrByType((int)BUILDING_TYPE.TOWER_OF_STALWART);
					resource_doc = new DocmBaseData.Resource();
					if (!DocmData.TryGetResourceById(target_id, ref resource_doc))
					{
						resource_doc.name = target_id.ToString();
					}
					target_name = resource_doc.name;
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1));
					break;
				case BountyType.BT_ALLIANCE_FIGHT_COUNT: //10047
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					building_attr = BuildingModel.GetBuildingAttrByType((int)BUILDING_TYPE.HOSPITAL);
					break;
				case BountyType.BT_ALLIANCE_OCCUPY_BUILDING: //10048
					break;
				case BountyType.BT_ALLIANCE_DEAD_TROOP: //10049
					desc = DocmData.GetEscLabel(desc, target_level.ToString());
					break;
				case BountyType.BT_ALLIANCE_OCCUPY_NAME_1: //10050
					break;
				case BountyType.BT_ALLIANCE_SCORE_MON: //10051
					target_name = KnightModel.GetKnightPosName(target_id);
					desc = DocmData.GetEscLabel(desc, target_name);
					break;
				case BountyType.BT_USE_TROOP: //10052
				case BountyType.BT_CAPTURE_RESPRCE: //10053
					building_attr = BuildingModel.GetBuildingAttrByType((int)BUILDING_TYPE.EXPLOITATION_CAMP);
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_SILVER_RESOURCE: //10054
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_SCORE: //10055
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_STOP_ACTIVITY_MAX_COUNT: //10056
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_ORE_LIMIT: //10057
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_HELP_CAMP_STORAGE: //10058
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_CAPTURE_SPEED: //10059
					resource_doc = new DocmBaseData.Resource();
					if (!DocmData.TryGetResourceById(target_id, ref resource_doc))
					{
						resource_doc.name = target_id.ToString();
					}
					target_name = resource_doc.name;
					desc = DocmData.GetEscLabel(desc, target_name + "&" + Util.LongValueToString(target_num, 1));
					break;
				case BountyType.BT_ALLIANCE_PLAYER_STORAGE: //10060
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_PLAYER_CAMP_NUM_LIMIT: //10061
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_TOTAL_STORAGE: //10062
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_TROOP_PROTECT: //10063
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_COLLECT_PER_TIME: //10064
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_ALLIANCE_SHARE_AMOUNT: //10065
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_VIP_EXP: //10066
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_USE_ITEM: //10067
					List<Item> shop_item_list = ItemModel.GetShopItemList((int)ItemType.ITEM);
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_POS: //10068
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_BOOKMARK: //10069
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num,1));
					break;
				case BountyType.BT_EQUIPMENT_GET: //10070
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1));
					break;
				case BountyType.BT_FACTORY_LEVEL_UP: //10071
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1));
					building_attr = BuildingModel.GetBuildingAttrByType((int)BUILDING_TYPE.CASTLE);
					break;
				case BountyType.BT_CONSUME_TYPE_1_RESOURCE:	//10072
					break;
				case BountyType.BT_CONSUME_TYPE_2_RESOURCE:	//10073
					resource_doc = new DocmBaseData.Resource();
					if (!DocmData.TryGetResourceById(target_id, ref resource_doc))
					{
						resource_doc.name = target_id.ToString();
					}
					target_name = resource_doc.name;
					desc = DocmData.GetEscLabel(desc, target_name);
					break;
				case BountyType.BT_SHARE_ITEM: //10074
					break;
				case BountyType.BT_CONSUME_TYPE_2_VALUE: //10075
					building_attr = BuildingModel.GetBuildingAttrByType((int)BUILDING_TYPE.CASTLE);
					DocmBaseData.Age age_doc = new DocmBaseData.Age();
					// Here the count is used as an age id. If no age is found, the template is
					// returned unfilled.
					if (DocmData.TryAgeById((int)target_num, ref age_doc))
					{
						desc = DocmData.GetEscLabel(desc, age_doc.name);
					}
					break;
				case BountyType.BT_FACTORY_EQUIP: //10076
					break;
				case BountyType.BT_OPEN_SHARE: //10077
					break;
				case BountyType.BT_VIEW_OTHER_BOOKMARK: //10078
					break;
				case BountyType.BT_WORLD_COORD: //10080
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1) + "&" + target_level.ToString());
					break;
				case BountyType.BT_MONSTER_MARCH: //10082
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1) + "&" + target_level.ToString());
					break;
				case BountyType.BT_ARENA_BATTLE: //10083
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1) + "&" + target_level.ToString());
					break;
				case BountyType.BT_EQUIPMENT_QUALITY: //10089
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1) + "&" + EquipmentModel.GetEquipmentQualityName(target_level));
					break;
				case BountyType.BT_BATTLE_RESOURCE: //10095
					break;
				case BountyType.BT_CREATE_STATION: //10096
					break;
				case BountyType.BT_CITY_DEVELOP: //10097
					// The count is formatted with an extra 10000L argument here, the same as in
					// the timing cases and the default.
					desc = DocmData.GetEscLabel(desc, BuildingModel.GetBuildingName(target_id) + "&" + Util.LongValueToString(target_num, 1, 10000L));
					break;
				case BountyType.BT_USE_TIME: //10101
				case BountyType.BT_BLOOD_CD: //10114
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1, 10000L) + "&" + Util.LongValueToString(target_level, 1));
					break;
				// Any type without its own case is formatted with the count as its single
				// argument.
				default:
					desc = DocmData.GetEscLabel(desc, Util.LongValueToString(target_num, 1, 10000L));
					break;
			}
			
		}
		if (!Const.IS_RELEASE)
		{
			desc = target_type.ToString() + ": " + desc;
		}
		
		return desc;
	}

	/// <summary>
	/// Returns the type's name from the bounty document, or a not-exist message if the type is
	/// missing; a null table gives an empty name. Non-release builds prefix the goal id, e.g. "5: "
	/// followed by the name.
	/// </summary>
	private static string GetGoalBriefName(GoalBrief gb)
	{
		string target_name = string.Empty;
		string target_type_desc = string.Empty;
		Dictionary<int, DocmBaseData.Bounty> bounty_doc = DocmData.GetBountyDict();
		if (null != bounty_doc)
		{
			if (bounty_doc.ContainsKey(gb.m_target_type))
			{
				target_name = bounty_doc[gb.m_target_type].name;
			}
			else
			{
				target_name = "bounty doc: " + gb.m_target_type + " not exist.";
			}
		}
		if (!Const.IS_RELEASE)
		{
			target_name = gb.m_id.ToString() + ": " + target_name;
		}
		
		return target_name;
	}


	// form json
	public static List<BountyBrief> GetPopBountyBriefList()
	{
		List<BountyBrief> br_list = new List<BountyBrief>();

		JSONObject jsonObject = UserData.GetBountyJson();

		if (!JSONObject.IsValid(jsonObject))
		{
			Debug.LogError("bounty_json in invalid");
			return br_list;
		}

		// "finish_bounty":[ 1 ], //阶段奖励完成列表
		JSONObject finish_bounty_json = jsonObject["finish_bounty"];

		JSONObject goal_json = jsonObject["goal"];
		long cur_star = goal_json["get_star"].l;

		JSONObject star_json = goal_json["s_stage"];
		List<long> star_list = new List<long>();
		for (int i = 0; i < star_json.list_count; i++)
		{
			long cur = star_json[i].l;
			star_list.Add(cur);
		}
		long total_star = 0;
		if (star_list.Count > 0)
		{
			total_star = star_list[star_list.Count - 1];
		}

		JSONObject reward_json = goal_json["reward"];
		
		// Stage numbers are 1-based, so stage 1 reads reward_json[0]. Each stage must lie between
		// 1 and the number of reward groups.
		for (int i = 0; i < finish_bounty_json.list_count; i++)
		{
			BountyBrief br = new BountyBrief();
			br.m_cur_star = cur_star;
			br.m_total_star = total_star;
			br.m_cur_stage = (int)finish_bounty_json[i].l;
			// Every brief gets the same star_list instance, so changing it through one brief
			// changes it for all of them.
			br.m_star_list = star_list;

			JSONObject reward_list = reward_json[br.m_cur_stage - 1];
			List<Reward> rewards = new List<Reward>();
			for (int j = 0; j < reward_list.list_count; j++)
			{
				Reward reward = DataUtil.ParseReward(reward_list[j]);
				if (reward.m_type == (int)REWARD_TYPE.GOLD)
				{
					rewards.Insert(0, reward);
				}
				else
				{
					rewards.Add(reward);
				}
			}

			br.m_reward_list = rewards;

			br_list.Add(br);
		}

		return br_list;
	}

	// form json
	public static List<GoalBrief> GetPopGoalBriefList()
	{
		List<GoalBrief> gb_list = new List<GoalBrief>();

		JSONObject jsonObject = UserData.GetBountyJson();

		if (!JSONObject.IsValid(jsonObject))
		{
			Debug.LogError("bounty_json in invalid");
			return gb_list;
		}

		//"finish_node":[ //任务完成阶段列表
		//  	[ 1, 3 ]  //0：[id] 任务具体id  1：[阶段]目标完成的阶段
		//],
		JSONObject finish_node_json = jsonObject["finish_node"];
		
		JSONObject goal_map_json = jsonObject["base"];

		for (int i = 0; i < finish_node_json.list_count; i++ )
		{
			int goal_id			= (int)finish_node_json[i][0].l;
			int finish_stage	= (int)finish_node_json[i][1].l;

			JSONObject goal_json = goal_map_json[goal_id.ToString()];
			GoalBrief gb = ParseGoalBrief(goal_json, goal_id);
			// The stage is 1-based, so stage 3 gives index 2. GetGoalBriefDesc reads this index
			// when get_reward_desc is true.
			gb.m_finish_stage_idx = finish_stage - 1;

			// The finished stage, less one, is used as an index into the star list, which must be
			// long enough.
			gb.m_finish_stage_star = gb.m_star_list[gb.m_finish_stage_idx];

			gb.m_finish_stage_desc = GetGoalBriefDesc(gb, true); ;
			gb_list.Add(gb);
		}

		return gb_list;
	}


	// if has complete tasks
	public static bool HasCompleteTask()
	{
		bool has_complete = false;

		JSONObject jsonObject = UserData.GetBountyJson();

		if (!JSONObject.IsValid(jsonObject))
		{
			Debug.LogError("bounty_json in invalid");
			return has_complete;
		}

		bool has_bounty = false;
		if (jsonObject.HasField("has_bounty"))
		{
			has_bounty = (int)jsonObject["has_bounty"].l == 1 ? true : false;
		}

		if (!has_bounty)
		{
			return false;
		}

		//"finish_node":[ //任务完成阶段列表[ 1, 3 ] //0：[id] 任务具体id  1：[阶段]目标完成的阶段]
		JSONObject finish_node_json = jsonObject["finish_node"];

		//阶段奖励完成列表
		JSONObject finish_bounty_json = jsonObject["finish_bounty"];

		if ((JSONObject.IsValid(finish_node_json) && finish_node_json.list_count > 0) ||
			(JSONObject.IsValid(finish_bounty_json) && finish_bounty_json.list_count > 0 ))
		{
			has_complete = true;
		}

		return has_complete;
	}

	// get bounty refresh time
	public static long GetNextRefreshTime()
	{
		long next_refresh_time = long.MaxValue;

		JSONObject jsonObject = UserData.GetBountyJson();

		if (!JSONObject.IsValid(jsonObject))
		{
			Debug.LogError("bounty_json in invalid");
			return next_refresh_time;
		}

		bool has_bounty = false;
		if (jsonObject.HasField("has_bounty"))
		{
			has_bounty = (int)jsonObject["has_bounty"].l == 1 ? true : false;
		}

		if (has_bounty)
		{
			next_refresh_time = jsonObject["next_refresh_time"].l;
			if (next_refresh_time <= 0)
			{
				next_refresh_time = long.MaxValue;
			}
		}

		return next_refresh_time;
	}

	/// <summary>
	/// has_bounty equal to 1 means true. A missing field or any other value gives false.
	/// </summary>
	public static bool HasBounty()
	{
		bool has_bounty = false;

		JSONObject jsonObject = UserData.GetBountyJson();

		if (!JSONObject.IsValid(jsonObject))
		{
			Debug.LogError("bounty_json in invalid");
			return has_bounty;
		}

		if (jsonObject.HasField("has_bounty"))
		{
			has_bounty = (int)jsonObject["has_bounty"].l == 1 ? true : false;
		}

		return has_bounty;
	}

	//"base":{
	//  "1":[ //目标ID
	//    [ 0, 0,0 , 0, 0], //0：当前完成数量  1：总完成数量  2：完成到了第几阶段  3：进度条开始数量  4：当前获得星星数
	//    1,  //目标类型
	//    8,  //目标对象ID
	//    200,  //目标对象值
	//    1,  //目标对象类型 1收集资源， 2升级建筑等
	//    [ 100, 200, 300 ], //阶段目标值
	//    [ [ 0, 200, 21000002, 1],[ 1, 77, 22222222, 1]...]
	//    //0：道具类型 1:数值物品 2：材料  1：值 2：道具ID 3：数量
	//  ],
	//  "2":[...]
	//},
}
