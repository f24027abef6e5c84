using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The march's rules as the march windows reach them: troop limit and load, quick choice, march
// time, transport and scout limits, rally slots and bookmarks. The tables stand where the program
// reads them (DataManager: game_* for GameData, svr_* for UserData).
public class MarchTests : IDisposable
{
	public MarchTests()
	{
		Engine.Reset();
		DataManager.Init();
		GameData.Init();
		DocmData.Init();
		ActionModel.Clear();
		PlayerModel.Clear();
		BuildingModel.Init();
		MarchSelectModel.Init();
		UserData.SwitchServer(1);
		MapModel.ClearCache();
		// Any label table, so that labels come from it and not from the login's account file.
		Table("doc_label", "{\"1\":{\"info\":\"-\"}}");
	}

	public void Dispose()
	{
		MsgManager.RemoveAllListener();
		DataManager.UnInit();
		GameData.Init();
		DocmData.Init();
		ActionModel.Clear();
		PlayerModel.Clear();
		BuildingModel.Init();
		UserData.SwitchServer(-1);
		MapModel.ClearCache();
		Engine.Reset();
	}

	// An array of n zeros with some places set (game_basic, svr_buff, the city's troop counts).
	static string Slots(int n, params (int at, long val)[] set)
	{
		long[] a = new long[n];
		foreach (var s in set) a[s.at] = s.val;
		return "[" + string.Join(",", a) + "]";
	}

	static string Fields(string prefix, int[] ids, params (int at, string val)[] set)
	{
		return string.Join(",", ids.Select(i => "\"" + prefix + i + "\":" + (set.Where(s => s.at == i).Select(s => s.val).FirstOrDefault() ?? "0")));
	}

	// One game_troop row: a0 id, a3 speed, a4 load, a6 tier, a16 display order.
	static string Troop(int id, int speed, int load, int tier)
	{
		int[] ids = Enumerable.Range(0, 12).Concat(Enumerable.Range(16, 10)).ToArray();
		string a = Fields("a", ids, (0, "" + id), (3, "" + speed), (4, "" + load), (6, "" + tier), (16, "" + id), (10, "[]"), (11, "[]"));
		return "{\"a\":{" + a + "},\"r\":{},\"ab\":{\"attack\":[],\"defense\":[],\"life\":[],\"speed\":[],\"upkeep\":[],\"load\":[]}}";
	}

	static void Table(string name, string json) { DataManager.SetTable(name, new JSONObject(json)); }

	static void Troops(params string[] rows) { Table("game_troop", "[" + string.Join(",", rows) + "]"); }

	// svr_city_list: the city at city_id with troops owned by troop id (and buildings).
	static void City(int city_id, string troops, string buildings = "{}")
	{
		Table("svr_city_list", "[{\"base\":[0," + city_id + "],\"troop\":" + troops + ",\"building\":" + buildings + "}]");
	}

	static void Buffs(params (int at, long val)[] set) { Table("svr_buff", Slots(400, set)); }

	static List<TroopSize> March(params (int id, int num)[] troops)
	{
		return troops.Select(t => new TroopSize { m_id = t.id, m_num = t.num }).ToList();
	}

	// One action of an svr_*action_list table: "basic" (0 id, 1 user, 3 alliance, 9 end, 10 type,
	// 19-22 servers), names, the march's param, and whatever else the caller adds.
	static string Action(long id, int type, long uid = 7, int aid = 3, string param = "", string extra = "")
	{
		string basic = Slots(23, (0, id), (1, uid), (3, aid), (9, 4000000000), (10, type));
		return "\"" + id + "\":{\"basic\":" + basic + ",\"name_info\":{\"source\":[\"\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},"
			+ "\"param\":{\"troop\":[]" + param + "}" + extra + "}";
	}

	static void Actions(string table, params string[] actions) { Table(table, "{" + string.Join(",", actions) + "}"); }

	[Fact]
	public void TroopLimitAndLoadFollowTheirBuffs()
	{
		Troops(Troop(0, 10, 10, 1), Troop(1, 10, 25, 1));
		Buffs((Item.ITEM_FUNCTION_TYPE_MAX_MARCH, 1000), (Item.ITEM_FUNCTION_TYPE_MARCH_SIZE, 2500),
			(Item.ITEM_FUNCTION_TYPE_RALLY_MARCH_SIZE_ADD, 5000), (Item.ITEM_FUNCTION_TYPE_MARCH_LOAD_ADD, 3000));
		Table("svr_buff_without_dragon", Slots(400, (Item.ITEM_FUNCTION_TYPE_MAX_MARCH, 800)));

		// The size buff is in parts of 10000 on the base; a rally (and a throne rally) adds its own.
		Assert.Equal(1250, MarchSelectModel.GetTroopsLimit());
		Assert.Equal(1750, MarchSelectModel.GetTroopsLimit(true, -1, ActionDetail.ACTION_TYPE_RALLY_WAR));
		Assert.Equal(1750, MarchSelectModel.GetTroopsLimit(true, -1, ActionDetail.ACTION_TYPE_CHALLENGE));
		// A reinforcement is capped by the room the target has left; without the dragon the
		// dragon-less buffs count.
		Assert.Equal(300, MarchSelectModel.GetTroopsLimit(true, 300, ActionDetail.ACTION_TYPE_REINFORCE));
		Assert.Equal(800, MarchSelectModel.GetTroopsLimit(false));

		// Load: each troop's load times its number, then the load buff; empty rows add nothing.
		Assert.Equal((100 * 10 + 20 * 25) * 13 / 10, MarchSelectModel.GetLoadNum(March((0, 100), (1, 20), (1, -5))));
	}

	[Fact]
	public void QuickChoiceFillsTheLimitFromTheHighestTier()
	{
		Troops(Troop(0, 10, 10, 2), Troop(1, 10, 10, 2), Troop(2, 10, 10, 2), Troop(3, 10, 10, 1), Troop(4, 10, 10, 1));
		City(1000100, "[50,20,40,100,0]");

		// The limit is split evenly over the tier's types until it is used up: 20 each, then 20
		// each of the two left.
		Buffs((Item.ITEM_FUNCTION_TYPE_MAX_MARCH, 100));
		Assert.Equal(new[] { 40, 20, 40, 0 }, MarchSelectModel.QuickChooseMarchTroops().Select(t => t.m_num));
		// What the highest tier cannot fill goes to the next tier; types owned by none are left out.
		Buffs((Item.ITEM_FUNCTION_TYPE_MAX_MARCH, 130));
		Assert.Equal(new[] { 50, 20, 40, 20 }, MarchSelectModel.QuickChooseMarchTroops().Select(t => t.m_num));
		// An uneven split gives the leftover troop to the first type.
		City(1000100, "[50,50,50,0,0]");
		Buffs((Item.ITEM_FUNCTION_TYPE_MAX_MARCH, 100));
		Assert.Equal(new[] { 34, 33, 33 }, MarchSelectModel.QuickChooseMarchTroops().Select(t => t.m_num));
	}

	[Fact]
	public void TransportChoiceStopsAtTheLoadOrTheTroopLimit()
	{
		Troops(Troop(0, 10, 10, 1), Troop(1, 10, 20, 1));
		City(1000100, "[50,100]");
		Buffs();

		// 50 of the first carry 500; 200 more need 10 of the second, one more with over.
		Assert.Equal(new[] { (0, 50), (1, 11) }, MarchSelectModel.QuickChooseMaxLoaTroops(1000, 700).Select(t => (t.m_id, t.m_num)));
		Assert.Equal(new[] { (0, 50), (1, 10) }, MarchSelectModel.QuickChooseMaxLoaTroops(1000, 700, false).Select(t => (t.m_id, t.m_num)));
		// The troop limit cuts the second type short.
		Assert.Equal(new[] { (0, 50), (1, 10) }, MarchSelectModel.QuickChooseMaxLoaTroops(60, 100000).Select(t => (t.m_id, t.m_num)));
		// The load buff raises what each troop carries: 700 is 35 of the first at double load, and
		// one more with over.
		Buffs((Item.ITEM_FUNCTION_TYPE_MARCH_LOAD_ADD, 10000));
		Assert.Equal(new[] { (0, 36) }, MarchSelectModel.QuickChooseMaxLoaTroops(1000, 700).Select(t => (t.m_id, t.m_num)));
	}

	[Fact]
	public void MarchTimeTakesTheSlowestTroopTheDistanceAndTheFloor()
	{
		Troops(Troop(0, 10, 10, 1), Troop(1, 4, 10, 1));
		City(1000100, "[100,100]");
		Buffs();
		Table("game_basic", Slots(200, (Const.BASIC_INDEX_WORLD_MARCH_TIME, 60), (Const.BASIC_INDEX_WORLD_INVASION_SPEED, 20),
			(Const.BASIC_INDEX_WORLD_SAILOUT_SPEED, 10000), (Const.BASIC_INDEX_MARCH_TIME_LIMIT, 8)));

		int Time(int type, Coord target, params (int id, int num)[] troops)
		{
			MarchSelectParam p = new MarchSelectParam(true);
			p.m_march_type = type;
			p.m_target_coord = target;
			p.m_troop_list = March(troops);
			float buff = 0;
			return MarchSelectModel.GetMarchTime(ref p, ref buff);
		}

		// 5 tiles at speed 10, 60 s a tile-speed unit: 30 s; a type sent with none does not slow it.
		Assert.Equal(30, Time(ActionDetail.ACTION_TYPE_ATTACK, new Coord(103, 104), (0, 5), (1, 0)));
		Assert.Equal(75, Time(ActionDetail.ACTION_TYPE_ATTACK, new Coord(103, 104), (0, 5), (1, 3)));
		// A part of a second counts whole: sqrt(2) / 10 * 60 = 8.49.
		Assert.Equal(9, Time(ActionDetail.ACTION_TYPE_ATTACK, new Coord(101, 101), (0, 5)));
		// A scout goes at the world's scout speed whatever it takes.
		Assert.Equal(15, Time(ActionDetail.ACTION_TYPE_SCOUT, new Coord(103, 104), (1, 3)));
		// A short march takes at least the floor; a march to where it stands takes nothing.
		Assert.Equal(8, Time(ActionDetail.ACTION_TYPE_ATTACK, new Coord(100, 101), (0, 50)));
		Assert.Equal(0, Time(ActionDetail.ACTION_TYPE_ATTACK, new Coord(100, 100), (0, 5)));
		// The attack speed buff adds to each troop's speed: 4 * 1.25 = 5 (a march without the
		// dragon reads the dragon-less buffs).
		Table("svr_buff_without_dragon", Slots(400, (274, 2500)));
		Assert.Equal(60, Time(ActionDetail.ACTION_TYPE_ATTACK, new Coord(103, 104), (1, 3)));
	}

	[Fact]
	public void TransportAndScoutAreRefusedWithTheirErrorCodes()
	{
		City(1000100, "[]");
		Buffs((Item.ITEM_FUNCTION_TYPE_VALID_TRANSPORT, 1), (Item.ITEM_FUNCTION_TYPE_TRANSFER_DISTANCE_ADD, 5000));
		Table("game_basic", Slots(200, (Const.BASIC_INDEX_WORLD_TRANSER_MAP_RANGE, 10)));
		Coord near = new Coord(110, 111);

		// Without a castle: to the start position, and to anywhere else.
		Assert.Equal((int)ERR_CODE.CANT_NOT_TRANSPORT_TO_UNLEVELUP_CASTLE, MarchSelectModel.GetTransportErrorCode(new Coord(0, 0), 1));
		Assert.Equal((int)ERR_CODE.CANT_NOT_TRANSPORT_TO_NOBODY, MarchSelectModel.GetTransportErrorCode(near, 1));

		string attr = Fields("a", Enumerable.Range(0, 18).ToArray(), (5, "" + (int)BUILDING_FUNCTION_TYPE.CASTLE), (13, "[]"), (16, "[]"), (17, "[]"));
		Table("game_building", "{\"1\":{\"a\":{" + attr + "},\"b\":{\"b0\":[],\"b1\":[],\"b2\":[],\"b4\":[],\"b5\":[]},\"r\":{\"r0\":[]}}}");
		City(1000100, "[]", "{\"1\":[1,3]}");
		// The range (10, +50% by the buff) counts a part of a tile beyond it; another kingdom is out
		// of range too.
		Assert.Equal((int)ERR_CODE.OK, MarchSelectModel.GetTransportErrorCode(near, 1));
		Assert.Equal((int)ERR_CODE.MARCH_OUT_OF_RANGE, MarchSelectModel.GetTransportErrorCode(new Coord(110, 112), 1));
		Assert.Equal((int)ERR_CODE.MARCH_OUT_OF_RANGE, MarchSelectModel.GetTransportErrorCode(near, 2));
		Assert.False(MarchSelectModel.HasReachScoutSizeLimit());

		// One transport on the way fills the one transport slot; one scout on the way is the limit.
		Actions("svr_action_list", Action(5, 8), Action(6, 10));
		Assert.Equal((int)ERR_CODE.MARCH_TSANSPORT_LIMIT, MarchSelectModel.GetTransportErrorCode(near, 1));
		Assert.True(MarchSelectModel.HasReachScoutSizeLimit());
	}

	[Fact]
	public void RallySlotsAndRoomFollowTheReinforcements()
	{
		Troops(Troop(0, 10, 10, 1));
		Table("game_basic", Slots(200, (BasicFactor.TYPE_RALLY_WAR_SLOT_MAX, 4)));
		Table("svr_player", "{\"uid\":7,\"aid\":3}");
		string Rally(int reinforced) => ",\"rally_attacker\":{\"reinforce_troop_num\":" + reinforced + ",\"reinforce_troop_force\":0,"
			+ "\"total_troop_num\":0,\"total_troop_force\":0,\"reinforce_troop_limit\":1000,\"total_troop\":[],"
			+ "\"slot\":[[7,0,\"me\"],[0,0,\"\"],[9,55,\"x\"]]}";
		Actions("svr_al_action_list",
			Action(12, ActionDetail.TYPE_CAPITAL, 8, 3, ",\"troop_num\":200", Rally(800)),
			Action(40, ActionDetail.TYPE_RALLYWAR_MAIN, 8, 3, ",\"troop_num\":200", Rally(700)),
			Action(99, ActionDetail.TYPE_RALLYWAR_MAIN, 8, 4, ",\"troop_num\":200", Rally(0)));

		// Only the own alliance's rallies, newest first.
		List<ActionDetail> attack = RallyWarModel.GetRallyWarAttack();
		Assert.Equal(new long[] { 40, 12 }, attack.Select(a => a.m_action_id));
		Assert.False(RallyWarModel.HasSponsoredRallywar());

		// Slots: a waiting player (the own one first), an empty one, a joined march, and the ones the
		// rally has not opened locked.
		ParamRallyWar rally = ((ActionParamMarch)attack[0].m_param).m_attacker;
		Assert.Equal(new[] { RallyWarSlot.SLOT_WAITING, RallyWarSlot.SLOT_SHORT, RallyWarSlot.SLOT_OCCUPIED, RallyWarSlot.SLOT_LOCKED },
			rally.m_slot_list.Select(x => x.m_status));
		Assert.Equal(RallyWarSlot.DISPLAY_ORDER_SELF, rally.m_slot_list[0].m_display_order);
		Assert.Equal(300, RallyWarModel.GetRallyReinforceLimit(RallyWarDetail.TYPE_ATTACKER_RALLY_WAR, 40));
		// Once the leader's troops and the reinforcements reach the limit, every slot not taken is full.
		Assert.All(((ActionParamMarch)attack[1].m_param).m_attacker.m_slot_list.Where(x => x.m_action_id == 0),
			x => Assert.Equal(RallyWarSlot.SLOT_FULL, x.m_status));

		// A reinforcement finds the rally it joined, and its side.
		Assert.Equal(40, RallyWarModel.GetRallyMainActionForReinforce(55).m_action_id);
		Assert.Equal(ActionDetail.INVALID_ACTION_ID, RallyWarModel.GetRallyMainActionForReinforce(56).m_action_id);
		Assert.Equal(RallyWarDetail.TYPE_ATTACKER_RALLY_WAR, RallyWarModel.IsAttackOrDefendReinforce(new ActionDetail { m_action_id = 55 }));
		Assert.Equal(-1, RallyWarModel.IsAttackOrDefendReinforce(new ActionDetail { m_action_id = 56 }));
		// A rally is found by its own id; the reinforcement's id finds none, so the caller looks
		// for the rally it joined instead of taking another.
		Assert.Equal(40, RallyWarModel.GetRallyMainAction(40, RallyWarDetail.TYPE_ATTACKER_RALLY_WAR).m_action_id);
		Assert.Equal(ActionDetail.INVALID_ACTION_ID, RallyWarModel.GetRallyMainAction(55, RallyWarDetail.TYPE_ATTACKER_RALLY_WAR).m_action_id);

		// The player leads a rally of the own alliance.
		Actions("svr_al_action_list", Action(41, ActionDetail.TYPE_RALLYWAR_MAIN, 7, 3, ",\"troop_num\":200", Rally(0)));
		Assert.True(RallyWarModel.HasSponsoredRallywar());
	}

	[Fact]
	public void BookmarksListByTypeNewestFirstWithTheOwnCityOnTop()
	{
		City(1000100, "[]");
		Table("svr_bookmark_list", "[[1,2000300,1,\"a\",10],[1,3000400,2,\"b\",30],[2,2000300,1,\"c\",20]]");
		int own_sid = PlayerModel.GetSelfPlayerDetail().m_svr_id;

		List<BookmarkBrief> all = BookmarkModel.GetBookmarkList((int)BOOKMARK_TYPE.ALL);
		Assert.Equal(new[] { "", "b", "c", "a" }, all.Select(b => b.m_name ?? ""));
		Assert.Equal((int)BOOKMARK_TYPE.SELF, all[0].m_type);
		Assert.Equal(1000100, all[0].m_pos);
		Assert.False(all[0].m_editable);
		Assert.Equal(new Coord(300, 400), all[1].m_coord);
		Assert.Equal(new[] { "c", "a" }, BookmarkModel.GetBookmarkList((int)BOOKMARK_TYPE.FAVORITE).Select(b => b.m_name));

		// A place is marked by its server and position; the own city always is.
		BookmarkBrief bb;
		Assert.True(BookmarkModel.HasMarked(2, 2000300, out bb));
		Assert.Equal("c", bb.m_name);
		Assert.False(BookmarkModel.HasMarked(2, 3000400, out bb));
		Assert.True(BookmarkModel.HasMarked(own_sid, 1000100, out bb));
		Assert.Equal((int)BOOKMARK_TYPE.SELF, bb.m_type);
	}
}
