using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The forge's rules as its windows reach them: a scroll's equipment, its requirements and the
// materials picked for it, the forge chance and cost, combining materials, inlaying crystals,
// suit buffs and the scroll filter. The equip_* tables stand where EquipData reads them, the
// game_* ones where GameData does, the player's svr_* ones where UserData does.
public class ForgeTests : IDisposable
{
	const int MATERIAL = 0;

	public ForgeTests()
	{
		Engine.Reset();
		DataManager.Init();
		GameData.Init();
		EquipData.Init();
		DocmData.Init();
		EquipmentModel.Init();
		Table("doc_label", "{\"1\":{\"info\":\"-\"}}");
	}

	public void Dispose()
	{
		MsgManager.RemoveAllListener();
		DataManager.UnInit();
		GameData.Init();
		EquipData.Init();
		DocmData.Init();
		Engine.Reset();
	}

	static void Table(string name, string json) { DataManager.SetTable(name, new JSONObject(json)); }

	static string Slots(int n, params (int at, long val)[] set)
	{
		long[] a = new long[n];
		foreach (var s in set) a[s.at] = s.val;
		return "[" + string.Join(",", a) + "]";
	}

	// One equip_equipment row: b is [pos, level, icon, order, scroll types, theme, gold, time,
	// scroll, category, effect time, suit]; c the requirements [type, id, amount].
	static string Equip(int id, int pos, int suit = 0, int gold = 1000, int time = 600, string reqs = "[]")
	{
		return "\"" + id + "\":{\"b\":[" + pos + ",2,0,0,[],0," + gold + "," + time + ",0,0,0," + suit + "],\"c\":" + reqs + ",\"buff\":[]}";
	}

	// One equip_material row, id = type * 10 + level: b is [type, level, 0, order, upgrade id].
	static string Material(int type, int level)
	{
		return "\"" + (type * 10 + level) + "\":{\"b\":[" + type + "," + level + ",0,0," + (level < 6 ? type * 10 + level + 1 : -1) + "],\"c\":[0,0]}";
	}

	static string Materials(params int[] types)
	{
		return "{" + string.Join(",", types.SelectMany(t => Enumerable.Range(1, 6).Select(l => Material(t, l)))) + "}";
	}

	// The forge's settings in game_dragon: a18 the shortest forge, a19 [up to equipment level,
	// materials that count], a20 the time rate of each material level.
	static void ForgeSettings()
	{
		string scalars = string.Join(",", new[] { 1, 3, 5, 7 }.Concat(Enumerable.Range(10, 8)).Select(i => "\"a" + i + "\":0"));
		Table("game_dragon", "{\"a0\":{\"a0\":0,\"a1\":0,\"a2\":0}," + scalars + ",\"a2\":[],\"a4\":[],\"a8\":[],\"a9\":{\"r0\":[]},"
			+ "\"a18\":100,\"a19\":[[5,2],[10,3]],\"a20\":[2,3,4,5,6,7]}");
	}

	static void Gold(long own)
	{
		Table("doc_resource", "[{\"id\":\"0\",\"name\":\"gold\"}]");
		Table("svr_city_list", "[{\"base\":[0,1000100,0,0],\"resource\":[" + own + "],\"production\":[[0,0,1000000000,0]]}]");
	}

	static void Dragon(int level) { Table("svr_player", "{\"uid\":7,\"has_dragon\":1,\"dragon\":{\"lv\":" + level + "}}"); }

	// Scroll 201 makes equipment 101: two materials of type 3, one of type 4 and a dragon of level 5.
	static void ScrollOfTwoMaterials()
	{
		Table("equip_equipment", "{" + Equip(101, 1, reqs: "[[50,3,1],[50,3,1],[50,4,1],[18,0,5]]") + "}");
		Table("equip_scroll", "{\"201\":{\"a1\":101,\"a2\":0,\"a3\":0,\"a4\":[],\"a5\":0,\"a6\":1,\"a7\":0}}");
		Table("svr_scrolls_new", "{\"201\":{\"num\":1,\"get_time\":0}}");
		Table("equip_material", Materials(3, 4));
		Table("equip_craft_new", "{\"1-1-3\":{\"p\":[40,35,25,0,0,0],\"t\":0}}");
		ForgeSettings();
		Gold(0);
	}

	[Fact]
	public void ScrollForgeNeedsEveryRequirementAndTakesTheBestMaterialsOnce()
	{
		ScrollOfTwoMaterials();
		Dragon(5);
		// Two of type 3 (levels 1 and 3), none of type 4: not forgeable, and no chance at all.
		Table("svr_material", "{\"31\":1,\"33\":1}");
		ScrollsEquipBrief seb = EquipmentModel.GetScrollsEquipBriefById(201);
		Assert.False(seb.m_ge.m_is_meeted);
		Assert.False(seb.m_can_forge);
		Assert.All(seb.m_forge_chance_list, c => Assert.Equal(0f, c));

		// With one of type 4 it is: each requirement takes the best level left (3, then 1), and the
		// chances are those of the sorted levels "1-1-3", quality 1 to 6 after an unused 0.
		Table("svr_material", "{\"31\":1,\"33\":1,\"41\":1}");
		seb = EquipmentModel.GetScrollsEquipBriefById(201);
		Assert.True(seb.m_ge.m_is_meeted);
		Assert.True(seb.m_can_forge);
		Assert.Equal(new[] { 33, 31, 41 }, seb.m_mat_list.Select(m => m.m_id));
		Assert.Equal(new[] { 0f, 0.4f, 0.35f, 0.25f, 0f, 0f, 0f }, seb.m_forge_chance_list);
		Assert.Equal(3, seb.m_max_chance_index);

		// One copy cannot serve two requirements; a dragon below the level cannot forge.
		Table("svr_material", "{\"33\":1,\"41\":1}");
		Assert.False(EquipmentModel.GetScrollsEquipBriefById(201).m_ge.m_is_meeted);
		Table("svr_material", "{\"31\":1,\"33\":1,\"41\":1}");
		Dragon(4);
		Assert.False(EquipmentModel.GetScrollsEquipBriefById(201).m_can_forge);
	}

	[Fact]
	public void ForgeCostCountsTheLowestMaterialsTheBuffsAndTheMissingGold()
	{
		Table("equip_equipment", "{" + Equip(101, 1) + "," + Equip(102, 1, time: 10) + "}");
		ForgeSettings();
		Table("game_basic", Slots(200, (DataUtil.BASIC_INDEX_SECONDS_PER_GEM, 60), (DataUtil.BASIC_INDEX_RESOURCE_PER_GEM, 100),
			(DataUtil.BASIC_INDEX_FREE_INSTANT_TIME, 300)));
		Table("svr_buff", Slots(400, ((int)BUFF_TYPE.EQUIP_FORGE_SPEEDUP, 5000), ((int)BUFF_TYPE.EQUIP_GOLD_DISCOUNT, 2500)));
		Gold(500);
		List<Matter> Levels(params int[] levels) => levels.Select(l => new Matter { m_matter_type = MATERIAL, m_level = l }).ToList();

		// Equipment of level 2 counts 2 materials, never more than all but one, the lowest first:
		// 600 s * 2 * 2 at +50% speed is 1600 s. The gold (1000 at -25%) is short: 22 gems for the
		// time beyond the free 300 s, 8 for the gold.
		EquipCost cost = EquipmentModel.GetEquipCost(Levels(3, 1, 1), 101);
		Assert.Equal(1600, cost.m_cost_time);
		Assert.Equal(800, cost.m_cost_gold);
		Assert.False(cost.m_is_gold_meeted);
		Assert.Equal(30, cost.m_cost_gem);
		// The time the forge window shows before the speed-up.
		Assert.Equal(2400, EquipmentModel.GetEquipTimeCost(Levels(3, 1, 1), 101));
		Assert.Equal(800, EquipmentModel.GetEquipCost(Levels(2, 1), 101).m_cost_time);
		// A single material still counts: level 4 rates 5.
		Assert.Equal(2000, EquipmentModel.GetEquipCost(Levels(4), 101).m_cost_time);
		// The shortest forge holds before the speed-up; within the free time one gem is paid.
		Gold(1000);
		cost = EquipmentModel.GetEquipCost(Levels(1, 1), 102);
		Assert.Equal(67, cost.m_cost_time);
		Assert.True(cost.m_is_gold_meeted);
		Assert.Equal(1, cost.m_cost_gem);
	}

	[Fact]
	public void MaterialsCombineFourIntoOneOfTheNextLevel()
	{
		Table("equip_material", Materials(3));
		Table("svr_material", "{\"31\":9,\"32\":3,\"36\":5}");

		// 9 of level 1 make 2 of level 2; with the 3 there, 5 make 1 of level 3. What would leave
		// the top level is not offered.
		Assert.Equal(new Dictionary<int, int> { { 2, 2 }, { 3, 1 } }, MatterModel.GetCanCombineMatterListByType(MATERIAL, 3));
		// Four of a level that has a next one can be combined.
		Assert.True(MatterModel.GetMatterById(MATERIAL, 31).m_can_combine);
		Assert.False(MatterModel.GetMatterById(MATERIAL, 32).m_can_combine);
		Assert.False(MatterModel.GetMatterById(MATERIAL, 36).m_can_combine);
		Assert.Equal(-1, MatterModel.GetMatterById(MATERIAL, 37).m_id);
		// The pack lists what is owned, lowest level first; the highest owned level is the type's.
		Assert.Equal(new[] { 31, 32, 36 }, MatterModel.GetMatterListByType(MATERIAL, 3).Select(m => m.m_id));
		Assert.Equal(6, MatterModel.GetMatterMaxLevelByType(MATERIAL, 3));
		Assert.Equal(36, MatterModel.GetMaxLevelMatterByType(MATERIAL, 3).m_id);
		Assert.Equal(0, MatterModel.GetMatterMaxLevelByType(MATERIAL, 4));
	}

	[Fact]
	public void CrystalInlayRefusesASecondOfAKindWithItsErrorCode()
	{
		// Slots 0-2 and the special slot 3; crystal id = kind * 10 + level.
		Matter Crystal(int id, bool multi = false) => new Matter { m_id = id, m_level = id % 10,
			m_ebb_list = multi ? new List<EquipBuffBrief> { new EquipBuffBrief { m_id = 265 } } : new List<EquipBuffBrief>() };
		SvrEquipment Equipped(params Matter[] slots) => new SvrEquipment { m_crystal_list = slots.ToList() };
		ERR_CODE err;

		SvrEquipment plain = Equipped(Crystal(53), Crystal(0), Crystal(0), Crystal(0));
		Assert.True(EquipmentModel.EquipmentInlayIsInValid(plain, 52, out err));
		Assert.Equal(ERR_CODE.HAS_SAME_TYPE_CRYSTAL, err);
		Assert.False(EquipmentModel.EquipmentInlayIsInValid(plain, 61, out err));

		// A special crystal that counts for every kind lets a second of a kind in, while the kind's
		// lowest level is not above the special crystal's; never a third.
		SvrEquipment special = Equipped(Crystal(53), Crystal(0), Crystal(0), Crystal(94, true));
		Assert.False(EquipmentModel.EquipmentInlayIsInValid(special, 54, out err));
		Assert.True(EquipmentModel.EquipmentInlayIsInValid(Equipped(Crystal(55), Crystal(0), Crystal(0), Crystal(94, true)), 56, out err));
		Assert.Equal(ERR_CODE.SAME_CRYSTAL_LEVEL_TOO_HIGH, err);
		Assert.True(EquipmentModel.EquipmentInlayIsInValid(Equipped(Crystal(53), Crystal(52), Crystal(0), Crystal(94, true)), 51, out err));
		Assert.Equal(ERR_CODE.HAS_SAME_TYPE_CRYSTAL, err);

		// A plan asks for crystals the player has (owned counts in m_num); what it does not use
		// comes off the equipment first, one copy per slot.
		List<Matter> plan = new List<Matter> { new Matter { m_id = 51, m_num = 1 }, new Matter { m_id = 51, m_num = 1 }, new Matter { m_id = 62, m_num = 1 } };
		Assert.False(EquipmentModel.CrystalIsMeet(plan, 3));
		plan[0] = new Matter { m_id = 51, m_num = 2 };
		plan[1] = plan[0];
		Assert.True(EquipmentModel.CrystalIsMeet(plan, 3));
		CrystalPlan crystal_plan = new CrystalPlan { m_crystal_list = new List<Matter> { Crystal(51), Crystal(0), Crystal(0), Crystal(0) } };
		Assert.Equal(new[] { 51, 73 }, EquipmentModel.GetNeedRemoveCrystalList(crystal_plan, Equipped(Crystal(51), Crystal(51), Crystal(73), Crystal(0))).Select(m => m.m_id));
	}

	[Fact]
	public void SuitBuffsCountEachPieceOnceAtTheActiveLevel()
	{
		// Suit 7 of pieces 11-15 (positions 1-5): 2 pieces (11, 12) give buff 1001 from level 3;
		// 4 pieces (11-14) give buff 1002, 200 from level 3 and 500 from level 5.
		Table("equip_equipment", "{" + string.Join(",", Enumerable.Range(1, 5).Select(p => Equip(10 + p, p, 7))) + "}");
		Table("equip_equipment_suit", "{\"7\":{\"a\":[11,12,13,14,15],\"c\":2,\"f\":{"
			+ "\"2\":{\"a\":[],\"b\":[],\"c\":[11,12],\"a1\":{\"3\":[[1001,100,0,0]]}},"
			+ "\"4\":{\"a\":[],\"b\":[],\"c\":[11,12,13,14],\"a1\":{\"3\":[[1002,200,0,0]],\"5\":[[1002,500,0,0]]}}}}}");
		Table("game_basic", Slots(200, (GameDataConst.BASIC_TYPE_SUIT_ACTIVE_LVL, 3)));
		Dictionary<int, long> Buffs(params (long id, int level)[] worn) => EquipmentModel.GetEquipsTotalSuitBuff(
			worn.Select(w => new EquipSmallBrief { m_id = w.id, m_level = w.level }).ToList()).ToDictionary(b => b.m_id, b => b.m_val);

		Assert.Equal(new Dictionary<int, long> { { 1001, 100 } }, Buffs((11, 3), (12, 4)));
		// A piece below the active level does not count, nor a second copy of one piece.
		Assert.Empty(Buffs((11, 2), (12, 4)));
		Assert.Empty(Buffs((11, 5), (11, 5)));
		// Of the levels a suit buff has, the highest all pieces reach counts.
		Assert.Equal(new Dictionary<int, long> { { 1001, 100 }, { 1002, 200 } }, Buffs((11, 4), (12, 4), (13, 4), (14, 5)));
		Assert.Equal(new Dictionary<int, long> { { 1001, 100 }, { 1002, 500 } }, Buffs((11, 5), (12, 5), (13, 5), (14, 5), (15, 1)));
	}

	[Fact]
	public void ScrollFilterKeepsWhatEveryGroupSelects()
	{
		ScrollOfTwoMaterials();
		Dragon(5);
		// A second scroll (202) for equipment 102 at position 2 of suit 7, with nothing required.
		Table("equip_equipment", "{" + Equip(101, 1, reqs: "[[50,3,1],[50,3,1],[50,4,1],[18,0,5]]") + "," + Equip(102, 2, 7) + "}");
		Table("equip_scroll", "{\"201\":{\"a1\":101,\"a2\":0,\"a3\":0,\"a4\":[],\"a5\":0,\"a6\":1,\"a7\":0},"
			+ "\"202\":{\"a1\":102,\"a2\":0,\"a3\":0,\"a4\":[],\"a5\":0,\"a6\":1,\"a7\":0}}");
		Table("svr_scrolls_new", "{\"201\":{\"num\":1,\"get_time\":5},\"202\":{\"num\":1,\"get_time\":9}}");
		List<ScrollsEquipBrief> all = EquipmentModel.GetScrollsList();
		Assert.Equal(new[] { 202, 201 }, all.Select(s => s.m_sb.m_id));

		FilterContent Group(EquipData.FILTER_CONTENT_TYPE type, params (int id, bool on)[] items) => new FilterContent {
			m_type = (int)type, m_all_selected = items.All(i => i.on),
			m_filter_list = items.Select(i => new FilterItem { m_id = i.id, m_selected = i.on }).ToList() };
		IEnumerable<int> Kept(params FilterContent[] groups) => EquipmentModel.FilterScrollsEquipBriefList(groups.ToList(), all).Select(s => s.m_sb.m_id);
		FilterContent pos1 = Group(EquipData.FILTER_CONTENT_TYPE.POS, (1, true), (2, false));
		FilterContent forgeable = Group(EquipData.FILTER_CONTENT_TYPE.HERO_OR_PACK, ((int)EquipData.EQUIP_SHOW_TYPE.IS_HERO, true), ((int)EquipData.EQUIP_SHOW_TYPE.IN_PACK, false));

		Assert.Equal(new[] { 201 }, Kept(pos1));
		Assert.Equal(new[] { 202 }, Kept(forgeable));
		// Every group must match; a group with all selected keeps everything.
		Assert.Empty(Kept(pos1, forgeable));
		Assert.Equal(new[] { 202, 201 }, Kept(Group(EquipData.FILTER_CONTENT_TYPE.POS, (1, true), (2, true))));

		// The owned scrolls, newest first, by whether their equipment is of a suit.
		Assert.Equal(new[] { 202, 201 }, EquipmentModel.GetOwnScrollsEquipBriefList().Select(s => s.m_sb.m_id));
		Assert.Equal(new[] { 202 }, EquipmentModel.GetOwnScrollsEquipBriefList(-1, (int)EquipData.SUIT_FILTER_TYPE.HAVE).Select(s => s.m_sb.m_id));
		Assert.Equal(new[] { 201 }, EquipmentModel.GetOwnScrollsEquipBriefList(-1, (int)EquipData.SUIT_FILTER_TYPE.HAVE_NOT).Select(s => s.m_sb.m_id));
	}
}
