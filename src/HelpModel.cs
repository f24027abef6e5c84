/*
 * Builds LevelHelpInfo, the data behind help panels, from GameData tables and DocmData text.
 * GetHelpInfo picks a builder from the source type. Most builders call Init so that every list is
 * non-null, fill the titles, then either copy a help-table entry through
 * SetLevelHelpInfoFromHelpTable or derive one row per level from buff lists through
 * StatLevelBonusList and StatTopLevelBonusList. m_display_type records the layout that was chosen:
 * 0 for plain text, 1 for a single buff, 2 for a buff table, 4 for the gem mine tables, or the
 * value passed to the help-table call.
 */
using static GameBaseData;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A struct, so builders take it by ref and fill it in place; a copy would drop their changes.
/// </summary>
public struct LevelHelpInfo
{
	/// <summary>
	/// Layout selector set by the builders: 0, 1, 2 or 4 in this class, or whatever value is passed
	/// to SetLevelHelpInfoFromHelpTable.
	/// </summary>
	public int m_display_type;

	public string m_head_title;

	public string m_tile_title;

	public string m_content;

	public int m_cur_level;

	public int m_cur_quality;

	public string m_single_buff_name;

	/// <summary>
	/// Buff ids in the same order as the cells of each m_level_list row.
	/// </summary>
	public List<int> m_buff_level_id_list;

	/// <summary>
	/// One row per level, titled "1", "2" and so on, or one untitled text row.
	/// </summary>
	public List<LevelBonus> m_level_list;

	public List<string> m_extra_buff_desc_list;

	public LevelBonus m_top_buff_show_title;

	public List<LevelBonus> m_top_buff_show_level_list;

	public List<int> m_top_buff_id_list;

	public List<LevelBonus> m_top_level_list;

	public LevelBonus m_top_buff_factor_title;

	public List<LevelBonus> m_top_buff_factor_level_list;

	/// <summary>
	/// One inner list per gem mine, filled only by ParseGemMineHelpInfo.
	/// </summary>
	public List<List<LevelBonus>> m_special_buff_factor_level_list;

	/// <summary>
	/// Gives every list a new empty instance; m_top_buff_factor_title is not reset here.
	/// </summary>
	public void Init()
	{
		this.m_level_list = new List<LevelBonus>();
		this.m_extra_buff_desc_list = new List<string>();
		this.m_buff_level_id_list = new List<int>();
		this.m_top_buff_id_list = new List<int>();
		this.m_top_level_list = new List<LevelBonus>();
		this.m_top_buff_factor_level_list = new List<LevelBonus>();
		this.m_top_buff_show_title = default(LevelBonus);
		this.m_top_buff_show_level_list = new List<LevelBonus>();
		this.m_special_buff_factor_level_list = new List<List<LevelBonus>>();
	}
}

public class HelpModel
{
	public HelpModel()
	{
	}

	/// <summary>
	/// id is cast to int for every builder, and content is read only for source type 1008. Any
	/// unlisted type is treated as a help-table id for GetNormalHelpInfo.
	/// </summary>
	public static LevelHelpInfo GetHelpInfo(int src_type, long id = 0L, int lv = -1, string content = "")
	{
		switch (src_type)
		{
		case 1000:
			return HelpModel.GetBuildingHelpInfo((int)id, lv);
		case 1001:
			return HelpModel.GetResearchHelpInfo((int)id, lv);
		case 1002:
			return HelpModel.GetSkillHelpInfo((int)id, lv);
		case 1006:
			return HelpModel.GetMonsterSkillHelpInfo((int)id, lv);
		case 1005:
			return HelpModel.GetResourceWildHelpInfo((int)id, lv);
		case 56:
			return HelpModel.GetThroneResearchHelpInfo((int)id, lv);
		case 1007:
			return HelpModel.GetDragonSkillHelpInfo((int)id, lv);
		case 1008:
			return HelpModel.GetTextHelpInfo(content);
		case 62:
			return HelpModel.GetThemeEventHelpInfo((int)id);
		case 1009:
			return HelpModel.GetAllianceResearchHelpInfo((int)id, lv);
		case 1010:
			return HelpModel.GetAllianceBuildingHelpInfo((int)id, lv);
		default:
			return HelpModel.GetNormalHelpInfo(src_type);
		}
	}

	/// <summary>
	/// Collects the distinct buff ids of all levels, in the order they are first seen, and drops
	/// ids whose BuffFuncInfo has a6 == 0. Ids that have no BuffFuncInfo entry are kept. Two or
	/// more ids build a table, one id builds a single column, and none builds a single text row
	/// from m_content. A second call merges into the rows of the first. For example, if b0 gives
	/// rows "1":[a1,b1] and b3 adds buff C, row 1 becomes [a1,b1,c1].
	/// </summary>
	private static void StatLevelBonusList(ref LevelHelpInfo help, List<BuffDict> buff_level_json)
	{
		List<int> list = new List<int>();
		int i = 0;
		int count = buff_level_json.Count;
		while (i < count)
		{
			BuffDict buffDict = buff_level_json[i];
			foreach (KeyValuePair<int, Buff> current in buffDict.dict)
			{
				Buff buff = buffDict.dict[current.Key];
				// Buff.list is read as [0] id, [1] value and [3] type, here and below.
				int item = buff.list[0];
				if (!list.Contains(item))
				{
					list.Add(item);
				}
			}
			i++;
		}
		Dictionary<int, BuffFuncInfo> buffFuncInfoDict = GameData.GetBuffFuncInfoDict();
		// Walks backwards so that RemoveAt does not shift indices that have not been visited yet.
		for (int j = list.Count - 1; j >= 0; j--)
		{
			if (buffFuncInfoDict.ContainsKey(list[j]))
			{
				if (buffFuncInfoDict[list[j]].a6 == 0)
				{
					list.RemoveAt(j);
				}
			}
		}
		if (list.Count > 1)
		{
			help.m_single_buff_name = DocmData.GetLabel(52000);
			help.m_display_type = 2;
			help.m_buff_level_id_list.AddRange(list);
			int k = 0;
			int count2 = buff_level_json.Count;
			while (k < count2)
			{
				BuffDict buffDict2 = buff_level_json[k];
				LevelBonus levelBonus;
				// Takes out row k from an earlier call so the new cells are appended to it, then
				// puts it back at the same index.
				if (help.m_level_list.Count > k)
				{
					levelBonus = help.m_level_list[k];
					help.m_level_list.RemoveAt(k);
				}
				else
				{
					levelBonus = new LevelBonus();
					levelBonus.m_content_list = new List<string>();
				}
				// The title is recomputed from the level index, so a reused row keeps the same
				// title.
				levelBonus.m_title = (k + 1).ToString();
				int l = 0;
				int count3 = list.Count;
				while (l < count3)
				{
					// A listed buff missing at this level leaves an empty cell so the columns stay
					// aligned.
					if (!buffDict2.dict.ContainsKey(list[l]))
					{
						levelBonus.m_content_list.Add(string.Empty);
						l++;
						continue;
					}
					Buff buff2 = buffDict2.dict[list[l]];
					BuffReward buffReward = new BuffReward();
					buffReward.m_id = buff2.list[0];
					buffReward.m_type = buff2.list[3];
					buffReward.m_val = buff2.list[1];
					string buffNumDesc = DataUtil.GetBuffNumDesc(buffReward.m_id, buffReward.m_type, (int)buffReward.m_val);
					levelBonus.m_content_list.Add(buffNumDesc);
					l++;
				}
				if (levelBonus.m_content_list.Count > 0)
				{
					help.m_level_list.Insert(k, levelBonus);
				}
				k++;
			}
		}
		else if (list.Count > 0)
		{
			DocmBaseData.BuffInfo buffInfo = new DocmBaseData.BuffInfo();
			if (!DocmData.TryBuffInfoById(list[0], ref buffInfo))
			{
				buffInfo.name = list[0].ToString();
			}
			help.m_single_buff_name = buffInfo.name;
			help.m_display_type = 1;
			help.m_buff_level_id_list.AddRange(list);
			int m = 0;
			int count4 = buff_level_json.Count;
			while (m < count4)
			{
				BuffDict buffDict3 = buff_level_json[m];
				LevelBonus levelBonus2;
				if (help.m_level_list.Count > m)
				{
					levelBonus2 = help.m_level_list[m];
					help.m_level_list.RemoveAt(m);
				}
				else
				{
					levelBonus2 = new LevelBonus();
					levelBonus2.m_content_list = new List<string>();
				}
				levelBonus2.m_title = (m + 1).ToString();
				// A level without the buff adds no row. Clamping with Mathf.Min keeps the insert
				// index within range when earlier levels were skipped.
				if (buffDict3.dict.ContainsKey(list[0]))
				{
					Buff buff3 = buffDict3.dict[list[0]];
					int type = buff3.list[3];
					int buff_val = buff3.list[1];
					string buffNumDesc2 = DataUtil.GetBuffNumDesc(list[0], type, buff_val);
					levelBonus2.m_content_list.Add(buffNumDesc2);
					help.m_level_list.Insert(Mathf.Min(m, help.m_level_list.Count), levelBonus2);
				}
				m++;
			}
		}
		else
		{
			// With no displayable buffs, the description itself becomes the only row.
			LevelBonus item2 = new LevelBonus
			{
				m_title = string.Empty,
				m_content_list = new List<string>()
			};
			string content = help.m_content;
			item2.m_content_list.Add(content);
			help.m_level_list.Add(item2);
			help.m_display_type = 0;
		}
	}

	/// <summary>
	/// Uses the same id collection and a6 filter as StatLevelBonusList but writes to the m_top_
	/// lists. It leaves no empty cells, skips values of 0 or less, and skips rows that end up with
	/// no cells. A row title still comes from the level index: if level 1 has only zero values, the
	/// rows are "2" and "3".
	/// </summary>
	private static void StatTopLevelBonusList(ref LevelHelpInfo help, List<BuffDict> buff_level_json)
	{
		List<int> list = new List<int>();
		int i = 0;
		int count = buff_level_json.Count;
		while (i < count)
		{
			BuffDict buffDict = buff_level_json[i];
			foreach (KeyValuePair<int, Buff> current in buffDict.dict)
			{
				Buff buff = buffDict.dict[current.Key];
				int item = buff.list[0];
				if (!list.Contains(item))
				{
					list.Add(item);
				}
			}
			i++;
		}
		Dictionary<int, BuffFuncInfo> buffFuncInfoDict = GameData.GetBuffFuncInfoDict();
		for (int j = list.Count - 1; j >= 0; j--)
		{
			if (buffFuncInfoDict.ContainsKey(list[j]))
			{
				if (buffFuncInfoDict[list[j]].a6 == 0)
				{
					list.RemoveAt(j);
				}
			}
		}
		if (list.Count > 0)
		{
			help.m_top_buff_id_list.AddRange(list);
			int k = 0;
			int count2 = buff_level_json.Count;
			while (k < count2)
			{
				BuffDict buffDict2 = buff_level_json[k];
				LevelBonus levelBonus = new LevelBonus();
				levelBonus.m_title = (k + 1).ToString();
				levelBonus.m_content_list = new List<string>();
				int l = 0;
				int count3 = list.Count;
				while (l < count3)
				{
					if (!buffDict2.dict.ContainsKey(list[l]))
					{
						l++;
						continue;
					}
					Buff buff2 = buffDict2.dict[list[l]];
					BuffReward buffReward = new BuffReward();
					buffReward.m_id = buff2.list[0];
					buffReward.m_type = buff2.list[3];
					buffReward.m_val = buff2.list[1];
					if (buffReward.m_val > 0L)
					{
						string buffNumDesc = DataUtil.GetBuffNumDesc(buffReward.m_id, buffReward.m_type, (int)buffReward.m_val);
						levelBonus.m_content_list.Add(buffNumDesc);
					}
					l++;
				}
				if (levelBonus.m_content_list.Count > 0)
				{
					help.m_top_level_list.Add(levelBonus);
				}
				k++;
			}
		}
	}

	/// <summary>
	/// Adds a fixed two-column table whose cells are label lookups and whose row titles are the
	/// literal strings shown.
	/// </summary>
	private static void StatJailFactorTopLevelExBonusList(ref LevelHelpInfo help)
	{
		help.m_top_buff_factor_title = default(LevelBonus);
		help.m_top_buff_factor_title.m_title = DocmData.GetLabel(15059);
		help.m_top_buff_factor_title.m_content_list = new List<string>();
		help.m_top_buff_factor_title.m_content_list.Add(DocmData.GetLabel(16078));
		help.m_top_buff_factor_title.m_content_list.Add(DocmData.GetLabel(16079));
		LevelBonus item = new LevelBonus();
		item.m_title = "20";
		item.m_content_list = new List<string>();
		item.m_content_list.Add(DocmData.GetLabel(16080));
		item.m_content_list.Add(DocmData.GetLabel(16081));
		help.m_top_buff_factor_level_list.Add(item);
		item = new LevelBonus();
		item.m_title = "21-25";
		item.m_content_list = new List<string>();
		item.m_content_list.Add(DocmData.GetLabel(16089));
		item.m_content_list.Add(DocmData.GetLabel(16090));
		help.m_top_buff_factor_level_list.Add(item);
		item = new LevelBonus();
		item.m_title = "26";
		item.m_content_list = new List<string>();
		item.m_content_list.Add(DocmData.GetLabel(16092));
		item.m_content_list.Add(DocmData.GetLabel(16093));
		help.m_top_buff_factor_level_list.Add(item);
	}

	/// <summary>
	/// Adds one fixed row holding the description of buff 202, or the text "202" when that buff has
	/// no text data.
	/// </summary>
	private static void StatForgeShowTopLevelExBonusList(ref LevelHelpInfo help)
	{
		help.m_top_buff_show_title = default(LevelBonus);
		help.m_top_buff_show_title.m_title = DocmData.GetLabel(15059);
		help.m_top_buff_show_title.m_content_list = new List<string>();
		help.m_top_buff_show_title.m_content_list.Add(DocmData.GetLabel(16083));
		LevelBonus item = new LevelBonus();
		item.m_title = "20-26";
		item.m_content_list = new List<string>();
		DocmBaseData.BuffInfo buffInfo = new DocmBaseData.BuffInfo();
		if (!DocmData.TryBuffInfoById(202, ref buffInfo))
		{
			buffInfo.desc = "202";
		}
		item.m_content_list.Add(buffInfo.desc);
		help.m_top_buff_show_level_list.Add(item);
	}

	/// <summary>
	/// If the building is missing from either dictionary, only m_cur_level is set and every list is
	/// empty. Function type 7 and certain building ids take their rows from the help table; all
	/// other buildings derive rows from the buff lists. Top-level rows from b4 are added in every
	/// case.
	/// </summary>
	private static LevelHelpInfo GetBuildingHelpInfo(int building_id, int level)
	{
		LevelHelpInfo result = new LevelHelpInfo
		{
			m_cur_level = level
		};
		result.Init();
		Dictionary<int, Building> buildingDict = GameData.GetBuildingDict();
		Dictionary<int, DocmBaseData.Building> buildingDict2 = DocmData.GetBuildingDict();
		if (!buildingDict.ContainsKey(building_id) || !buildingDict2.ContainsKey(building_id))
		{
			return result;
		}
		result.m_head_title = buildingDict2[building_id].name;
		result.m_content = buildingDict2[building_id].help_info;
		result.m_tile_title = DocmData.GetEscLabel(52001, result.m_head_title);
		BuildingAttribute buildingAttribute = BuildingModel.GetBuildingAttribute(building_id);
		if (buildingAttribute.m_function_type == 7)
		{
			HelpModel.SetLevelHelpInfoFromHelpTable(ref result, 17, 2);
		}
		else if (buildingAttribute.m_id == 60)
		{
			HelpModel.SetLevelHelpInfoFromHelpTable(ref result, 48, 0);
		}
		else if (buildingAttribute.m_id == 45)
		{
			HelpModel.SetLevelHelpInfoFromHelpTable(ref result, 49, 0);
		}
		else if (buildingAttribute.m_id == 63)
		{
			HelpModel.SetLevelHelpInfoFromHelpTable(ref result, 57, 0);
		}
		else if (buildingAttribute.m_id == 64)
		{
			HelpModel.SetSpecialBuffBounsList(ref result, buildingAttribute.m_id);
		}
		else
		{
			HelpModel.StatLevelBonusList(ref result, buildingDict[building_id].b.b0);
			// Removes the text row that a buff-less b0 produces, so a b3 merge or an empty table
			// follows instead.
			if (result.m_display_type == 0)
			{
				result.m_level_list.Clear();
			}
			Building building = buildingDict[building_id];
			if (building.b.b3 != null)
			{
				HelpModel.StatLevelBonusList(ref result, buildingDict[building_id].b.b3);
			}
			List<string> extra_buff_desc_list = result.m_extra_buff_desc_list;
			Building building2 = buildingDict[building_id];
			// Extra lines below the table come from current buff totals, not from level data.
			HelpModel.SetBonusIdList(ref extra_buff_desc_list, building2.b.b5);
		}
		HelpModel.StatTopLevelBonusList(ref result, buildingDict[building_id].b.b4);
		// These two ids also get the fixed tables built above.
		if (buildingAttribute.m_id == 59)
		{
			HelpModel.StatJailFactorTopLevelExBonusList(ref result);
		}
		else if (buildingAttribute.m_id == 41)
		{
			HelpModel.StatForgeShowTopLevelExBonusList(ref result);
		}
		return result;
	}

	private static void SetSpecialBuffBounsList(ref LevelHelpInfo info, int building_id)
	{
		if (building_id == 64)
		{
			HelpModel.ParseGemMineHelpInfo(ref info);
		}
	}

	/// <summary>
	/// Each mine gets one row per brief. The row title is gemFactory.name_list[i], read in parallel
	/// with the brief list. The cells are t / 86400 using integer division (172800 gives "2"), g2,
	/// and r and r2 divided by 100 and shown with two decimals (1234 gives "12.34") through label
	/// 5.
	/// </summary>
	private static void ParseGemMineHelpInfo(ref LevelHelpInfo info)
	{
		info.m_display_type = 4;
		Dictionary<int, GemMine> gemMineDict = GameData.GetGemMineDict();
		List<List<LevelBonus>> list = new List<List<LevelBonus>>();
		Dictionary<int, DocmBaseData.GemFactory> gemFactoryDict = DocmData.GetGemFactoryDict();
		foreach (KeyValuePair<int, GemMine> current in gemMineDict)
		{
			GemMine value = current.Value;
			DocmBaseData.GemFactory gemFactory = gemFactoryDict[current.Key];
			List<LevelBonus> list2 = new List<LevelBonus>();
			for (int i = 0; i < value.list.Count; i++)
			{
				LevelBonus item = new LevelBonus();
				item.m_title = gemFactory.name_list[i];
				GemMineBrief gemMineBrief = value.list[i];
				item.m_content_list = new List<string>();
				item.m_content_list.Add((gemMineBrief.t / 86400).ToString());
				item.m_content_list.Add(gemMineBrief.g2.ToString());
				float num = (float)gemMineBrief.r / 100f;
				item.m_content_list.Add(DocmData.GetEscLabel(5, num.ToString("f2")));
				num = (float)gemMineBrief.r2 / 100f;
				item.m_content_list.Add(DocmData.GetEscLabel(5, num.ToString("f2")));
				list2.Add(item);
			}
			// Places mine key n at index n - 1 whatever order the dictionary yields. For example,
			// if key 2 is enumerated first it goes to index min(0,1) = 0, then key 1 goes to
			// min(1,0) = 0, which gives the order [1, 2].
			int index = Mathf.Min(list.Count, current.Key - 1);
			list.Insert(index, list2);
		}
		info.m_special_buff_factor_level_list = list;
	}

	/// <summary>
	/// For each bonus, adds up BuffModel.GetTotalBuff over the ids in a1 and describes the sum with
	/// the reward type of id a0. The output list is changed in place.
	/// </summary>
	private static void SetBonusIdList(ref List<string> help_desc_list, List<Building.HelpBonus> buff_id_list_json)
	{
		int i = 0;
		int count = buff_id_list_json.Count;
		while (i < count)
		{
			Building.HelpBonus helpBonus = buff_id_list_json[i];
			int id = helpBonus.a0;
			int buffRewardTypeById = BuffInfoModel.GetBuffRewardTypeById(id);
			int buff_val = 0;
			List<int> a = helpBonus.a1;
			int j = 0;
			int count2 = a.Count;
			while (j < count2)
			{
				// Example: if a1 is [7, 9] with totals 5 and 10, the description is built from 15.
				buff_val += BuffModel.GetTotalBuff(a[j], true);
				j++;
			}
			string buffRewardDesc = DataUtil.GetBuffRewardDesc(id, buffRewardTypeById, buff_val);
			help_desc_list.Add(buffRewardDesc);
			i++;
		}
	}

	private static LevelHelpInfo GetResearchHelpInfo(int id, int level)
	{
		LevelHelpInfo result = new LevelHelpInfo
		{
			m_cur_level = level
		};
		result.Init();
		Dictionary<int, Research> researchDict = GameData.GetResearchDict();
		List<DocmBaseData.Research> researchDict2 = DocmData.GetResearchDict();
		// Only checks that the text list is non-empty; id is then used directly to index both
		// researchDict and researchDict2.
		if (researchDict2.Count <= 0)
		{
			return result;
		}
		Research research = researchDict[id];
		result.m_head_title = researchDict2[id].name;
		result.m_content = researchDict2[id].desc;
		result.m_tile_title = DocmData.GetEscLabel(52001, result.m_head_title);
		// Research 62 uses help-table content in place of buff rows, then its own name replaces
		// the help entry's name.
		if (id == 62)
		{
			HelpModel.SetLevelHelpInfoFromHelpTable(ref result, 18, 2);
			result.m_single_buff_name = researchDict2[id].name;
		}
		else
		{
			HelpModel.StatLevelBonusList(ref result, research.b.b0);
		}
		return result;
	}

	private static LevelHelpInfo GetAllianceResearchHelpInfo(int id, int level)
	{
		LevelHelpInfo result = default(LevelHelpInfo);
		result.m_cur_level = level;
		result.Init();
		AllianceResearch allianceResearch = new AllianceResearch();
		DocmBaseData.AllianceResearch allianceResearch2 = new DocmBaseData.AllianceResearch();
		if (!GameData.TryGetAllianceResearchById(id, ref allianceResearch))
		{
			return result;
		}
		// If the text lookup fails, the titles stay null but the buff rows are still built.
		if (DocmData.TryGetAllianceResearchById(id, ref allianceResearch2))
		{
			result.m_head_title = allianceResearch2.name;
			result.m_content = allianceResearch2.desc;
		}
		result.m_tile_title = DocmData.GetEscLabel(52001, result.m_head_title);
		HelpModel.StatLevelBonusList(ref result, allianceResearch.b);
		return result;
	}

	private static LevelHelpInfo GetAllianceBuildingHelpInfo(int id, int level)
	{
		LevelHelpInfo result = default(LevelHelpInfo);
		result.m_cur_level = level;
		result.Init();
		AllianceBuilding allianceBuilding = new AllianceBuilding();
		DocmBaseData.AllianceBuilding allianceBuilding2 = new DocmBaseData.AllianceBuilding();
		if (!GameData.TryGetAllianceBuildingJsonById(id, ref allianceBuilding))
		{
			return result;
		}
		if (DocmData.TryAllianceBuildingById(id, ref allianceBuilding2))
		{
			result.m_head_title = allianceBuilding2.name;
			result.m_content = allianceBuilding2.desc;
		}
		result.m_tile_title = DocmData.GetEscLabel(52001, result.m_head_title);
		HelpModel.StatLevelBonusList(ref result, allianceBuilding.b);
		return result;
	}

	/// <summary>
	/// Returns an initialized but empty result; id and level are not used.
	/// </summary>
	private static LevelHelpInfo GetThroneResearchHelpInfo(int id, int level)
	{
		LevelHelpInfo result = default(LevelHelpInfo);
		result.Init();
		return result;
	}

	private static LevelHelpInfo GetSkillHelpInfo(int id, int level)
	{
		LevelHelpInfo result = new LevelHelpInfo
		{
			m_cur_level = level
		};
		result.Init();
		Dictionary<int, Skill> lordSkillDict = GameData.GetLordSkillDict();
		Dictionary<int, DocmBaseData.LordSkill> lordSkillDict2 = DocmData.GetLordSkillDict();
		// Only the text dictionary is checked here; lordSkillDict is then indexed directly.
		if (!lordSkillDict2.ContainsKey(id))
		{
			return result;
		}
		Skill skill = lordSkillDict[id];
		result.m_head_title = lordSkillDict2[id].name;
		result.m_content = lordSkillDict2[id].desc;
		result.m_tile_title = DocmData.GetEscLabel(52001, result.m_head_title);
		// Set before StatLevelBonusList, which overwrites it whenever at least one buff remains.
		result.m_single_buff_name = DocmData.GetLabel(52000);
		HelpModel.StatLevelBonusList(ref result, skill.b.b0);
		return result;
	}

	private static LevelHelpInfo GetMonsterSkillHelpInfo(int id, int level)
	{
		LevelHelpInfo result = new LevelHelpInfo
		{
			m_cur_level = level
		};
		result.Init();
		Dictionary<int, Skill> dragonSkillMonsterDict = GameData.GetDragonSkillMonsterDict();
		Dictionary<int, DocmBaseData.DragonMonsterSkill> dragonMonsterSkillDict = DocmData.GetDragonMonsterSkillDict();
		if (!dragonMonsterSkillDict.ContainsKey(id) || !dragonSkillMonsterDict.ContainsKey(id))
		{
			return result;
		}
		Skill skill = dragonSkillMonsterDict[id];
		result.m_head_title = dragonMonsterSkillDict[id].name;
		result.m_content = dragonMonsterSkillDict[id].desc;
		result.m_tile_title = DocmData.GetEscLabel(52001, result.m_head_title);
		result.m_single_buff_name = DocmData.GetLabel(52000);
		HelpModel.StatLevelBonusList(ref result, skill.b.b0);
		return result;
	}

	private static LevelHelpInfo GetDragonSkillHelpInfo(int id, int level)
	{
		LevelHelpInfo result = new LevelHelpInfo
		{
			m_cur_level = level
		};
		result.Init();
		Dictionary<int, Skill> dragonSkillDict = GameData.GetDragonSkillDict();
		Dictionary<int, DocmBaseData.DragonSkill> dragonSkillDict2 = DocmData.GetDragonSkillDict();
		if (!dragonSkillDict2.ContainsKey(id) || !dragonSkillDict.ContainsKey(id))
		{
			return result;
		}
		Skill skill = dragonSkillDict[id];
		result.m_head_title = dragonSkillDict2[id].name;
		result.m_content = dragonSkillDict2[id].desc;
		result.m_tile_title = DocmData.GetEscLabel(52001, result.m_head_title);
		result.m_single_buff_name = DocmData.GetLabel(52000);
		HelpModel.StatLevelBonusList(ref result, skill.b.b0);
		return result;
	}

	/// <summary>
	/// Every help entry is stored under key 0 of the help dictionary and found there by help_id. On
	/// a miss the ref argument is left unchanged.
	/// </summary>
	public static bool GetHelpInfoJson(int help_id, ref DocmBaseData.Help.HelpContent hlep)
	{
		Dictionary<int, DocmBaseData.Help> helpDict = DocmData.GetHelpDict();
		if (helpDict.ContainsKey(0) && helpDict[0].help_content.ContainsKey(help_id))
		{
			hlep = helpDict[0].help_content[help_id];
			return true;
		}
		return false;
	}

	private static LevelHelpInfo GetNormalHelpInfo(int help_id)
	{
		// Init is not called, so only m_level_list is non-null in this result.
		LevelHelpInfo result = new LevelHelpInfo
		{
			m_level_list = new List<LevelBonus>(),
			m_display_type = 0
		};
		DocmBaseData.Help.HelpContent helpContent = new DocmBaseData.Help.HelpContent();
		if (HelpModel.GetHelpInfoJson(help_id, ref helpContent))
		{
			result.m_head_title = helpContent.name;
			int i = 0;
			int count = helpContent.content.Count;
			while (i < count)
			{
				LevelBonus item = new LevelBonus
				{
					m_title = helpContent.content[i].title,
					m_content_list = new List<string>()
				};
				string content = helpContent.content[i].content;
				item.m_content_list.Add(content);
				// Entries whose title and content are both empty are dropped.
				if (!string.IsNullOrEmpty(item.m_title) || !string.IsNullOrEmpty(content))
				{
					result.m_level_list.Add(item);
				}
				i++;
			}
		}
		else
		{
			LevelBonus item2 = new LevelBonus
			{
				m_content_list = new List<string>()
			};
			// A missing id still produces one visible row made of the id followed by a fixed
			// message.
			item2.m_content_list.Add(string.Empty + help_id + "doc_help_id not exit");
			result.m_level_list.Add(item2);
		}
		return result;
	}

	/// <summary>
	/// Replaces m_level_list with a new list and sets the display type even when the help id is
	/// missing; in that case the list stays empty.
	/// </summary>
	private static void SetLevelHelpInfoFromHelpTable(ref LevelHelpInfo help, int help_id, int display_type)
	{
		help.m_level_list = new List<LevelBonus>();
		help.m_display_type = display_type;
		DocmBaseData.Help.HelpContent helpContent = new DocmBaseData.Help.HelpContent();
		if (HelpModel.GetHelpInfoJson(help_id, ref helpContent))
		{
			help.m_single_buff_name = helpContent.name;
			for (int i = 0; i < helpContent.content.Count; i++)
			{
				LevelBonus levelBonus = new LevelBonus();
				levelBonus.m_title = helpContent.content[i].title;
				levelBonus.m_content_list = new List<string>();
				string content = helpContent.content[i].content;
				levelBonus.m_content_list.Add(content);
				if (!string.IsNullOrEmpty(levelBonus.m_title) || !string.IsNullOrEmpty(content))
				{
					help.m_level_list.Add(levelBonus);
				}
			}
		}
	}

	/// <summary>
	/// One row: the tile name as its title and the level-specific tile description as its content.
	/// </summary>
	private static LevelHelpInfo GetResourceWildHelpInfo(int source_id, int level)
	{
		LevelHelpInfo result = new LevelHelpInfo();
		result.Init();
		result.m_display_type = 0;
		result.m_head_title = DocmData.GetLabel(33020);
		LevelBonus item = default(LevelBonus);
		item.m_title = MapModel.TileName(source_id);
		item.m_content_list = new List<string>();
		string content = MapModel.TileDesc(source_id, level);
		item.m_content_list.Add(content);
		result.m_level_list.Add(item);
		return result;
	}

	/// <summary>
	/// Wraps the given text as one untitled row under an empty head title.
	/// </summary>
	private static LevelHelpInfo GetTextHelpInfo(string content)
	{
		LevelHelpInfo result = new LevelHelpInfo
		{
			m_display_type = 0,
			m_head_title = string.Empty
		};
		result.Init();
		LevelBonus item = new LevelBonus
		{
			m_title = string.Empty,
			m_content_list = new List<string>()
		};
		item.m_content_list.Add(content);
		result.m_level_list.Add(item);
		return result;
	}

	/// <summary>
	/// Ids 0 to 5 pick which event detail and head title to use. Any other id keeps the newly
	/// constructed detail and leaves the head title null. The event's theme info always becomes the
	/// one content row.
	/// </summary>
	private static LevelHelpInfo GetThemeEventHelpInfo(int id = 0)
	{
		LevelHelpInfo result = new LevelHelpInfo();
		result.Init();
		ThemeEventDetail eventdetail = new ThemeEventDetail();
		if (id == 0)
		{
			eventdetail = ThemeEventModel.GetEventDetail();
			result.m_head_title = DocmData.GetLabel(65059);
		}
		else if (id == 1)
		{
			eventdetail = ThemeEventModel.GetAllianceEventDetail();
			result.m_head_title = DocmData.GetLabel(65098);
		}
		else if (id == 2)
		{
			eventdetail = ThemeEventModel.GetKvkEventDetail();
			result.m_head_title = DocmData.GetLabel(65139);
		}
		else if (id == 3)
		{
			eventdetail = ThemeEventModel.GetSKvkEventDetail();
			result.m_head_title = DocmData.GetLabel(65207);
		}
		else if (id == 4)
		{
			eventdetail = ThemeEventModel.GetAvaEventDetail();
			result.m_head_title = DocmData.GetLabel(65267);
		}
		else if (id == 5)
		{
			eventdetail = ThemeEventModel.GetIronThoneEventDetail();
			result.m_head_title = DocmData.GetLabel(65302);
		}
		result.m_display_type = 0;
		LevelBonus item = default(LevelBonus);
		item.m_title = string.Empty;
		item.m_content_list = new List<string>();
		string item2 = eventdetail.m_basic.m_theme_info;
		item.m_content_list.Add(item2);
		result.m_level_list.Add(item);
		return result;
	}
}
