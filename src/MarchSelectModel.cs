/*
 * Supplies the static data and rules behind choosing and sending a march. It decides which owned
 * troops can go, how many fit under the buffed troop limit, how much they carry, how long the trip
 * takes, and which server command and keys the request carries. GetMarchTime builds a route with
 * GetRoadList, splits it into land and water lengths, divides each by the slowest matching troop
 * speed, and applies a floor per march type. QuickChooseMarchTroops and QuickChooseMaxLoaTroops
 * fill a march greedily from GetTroopBriefList under a troop or load cap. Four static slot lists
 * for the march animation are built on first read and emptied by Init, so the next read rebuilds
 * them.
 */
using System;
using System.Collections.Generic;

public class MarchSelectModel
{
	#region Item List

	/// <summary>
	/// Makes sure each of the four cached layout lists exists and empties it. Every getter rebuilds
	/// a list whose Count is zero, so calling this forces fresh layouts on the next read.
	/// </summary>
	public static void Init()
	{
		if (m_reinforce_march_queue_brief_list == null) {
			m_reinforce_march_queue_brief_list = new List<MarchQueuePosBrief>();
		}
		m_reinforce_march_queue_brief_list.Clear();

		if (m_no_dragon_march_queue_brief_list == null) {
			m_no_dragon_march_queue_brief_list = new List<MarchQueuePosBrief>();
		}
		m_no_dragon_march_queue_brief_list.Clear();

		if (m_with_dragon_march_queue_brief_list == null) {
			m_with_dragon_march_queue_brief_list = new List<MarchQueuePosBrief>();
		}
		m_with_dragon_march_queue_brief_list.Clear();

		if (m_transpirt_queue_brief_list == null) {
			m_transpirt_queue_brief_list = new List<MarchQueuePosBrief>();
		}
		m_transpirt_queue_brief_list.Clear();
	}

	public static List<TroopBrief> GetTroopBriefList()
	{
		List<TroopBrief> list = TrainModel.GetTroopBriefList();
		// Walks backwards so that RemoveAt never shifts an unvisited entry into the current index.
		// Entries with zero or negative m_own are dropped.
		for (int i = list.Count - 1; i >= 0; --i)
		{
			if (list[i].m_own <= 0)
				list.RemoveAt(i);
		}
		return list;
	}
		
	public static long GetTroopsLimit(bool has_hero = true, long reinforce_limit = -1, int march_type = 19)
	{
		// The base march size comes from ITEM_FUNCTION_TYPE_MAX_MARCH and is scaled by march-size
		// buffs counted per 10000. For example, a base of 1000 with a total factor of 2500 gives
		// 1000 * 12500 / 10000 = 1250.
		long limit = BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_MAX_MARCH, has_hero);
		long total_more_troop_factor = BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_MARCH_SIZE, has_hero);
		// Rally war and challenge also add the rally size buff to the same factor before scaling.
		if (march_type == ActionDetail.ACTION_TYPE_RALLY_WAR || march_type == ActionDetail.ACTION_TYPE_CHALLENGE) {
			total_more_troop_factor += BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_RALLY_MARCH_SIZE_ADD, has_hero);
		}
		limit = limit * (total_more_troop_factor + Const.BASE_FACTOR_10000) / Const.BASE_FACTOR_10000;
		// A reinforce_limit of zero or more caps the result; the default of -1 leaves it uncapped.
		if (reinforce_limit > -1) {
			limit = Util.Min(limit, reinforce_limit);
		}
		// During the guide a non-positive limit becomes 200, so the guided march can still take
		// troops.
		if (GuideModel.IsGuideing() && limit <= 0) {
			limit = 200;
		}
		return limit;
	}
	
	public static long GetLoadNum(List<TroopSize> troop_list, bool has_hero = true)
	{
		// Sums per-troop load times count over entries with a positive count, then adds the load
		// buff per 10000 using integer division. For example, 100 troops of load 10 give 1000, and
		// a buff of 500 adds 1000 * 500 / 10000 = 50, for 1050.
		long load_num = 0;
		foreach(TroopSize ts in troop_list)
		{
			if (ts.m_num > 0) {
				load_num += (long)TrainModel.GetTroopLoad(ts.m_id) * (long)ts.m_num;
			}
		}
		int add_load_per = BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_MARCH_LOAD_ADD, has_hero);
		load_num += load_num * add_load_per / Const.BASE_FACTOR_10000;
		return load_num;
	}
	
	// The duration returned is in seconds.
	public static int GetMarchTime(ref MarchSelectParam march_param, ref float ret_buff)
	{
		// ret_buff is written only for ACTION_TYPE_SEND_MATERIAL. Both speeds start at
		// float.MaxValue so the first counted troop sets the minimum. If the minimum is still
		// MaxValue later, no troop with a non-zero count was seen and the duration stays zero.
		float duration = 0f;
		float march_min_speed = float.MaxValue;
		float march_min_speed_with_train = float.MaxValue;
		// Scout speed is a single world factor used for land and water alike, with no troop or
		// buff terms.
		if (march_param.m_march_type == ActionDetail.ACTION_TYPE_SCOUT) {
			march_min_speed = GameData.GetBasicFactor(Const.BASIC_INDEX_WORLD_INVASION_SPEED);
			march_min_speed_with_train = march_min_speed;
		} else if (march_param.m_march_type == ActionDetail.ACTION_TYPE_DISPATCH) {
			// Dispatch takes its time straight from the map's tile arrival time and skips the
			// route and the floors.
			return (int)MapModel.GetTileArriveTime(march_param.m_target_coord);
		} else if (march_param.m_march_type == ActionDetail.ACTION_TYPE_SEND_MATERIAL) {
			// ret_buff collects the transport and usual speed buffs divided by 100, and it is
			// divided by 100 again when applied. A combined buff of 2000 gives ret_buff 20 and
			// multiplies the base transport speed by 1.2.
			ret_buff = 0;
			march_min_speed = GameData.GetBasicFactor(Const.BASIC_INDEX_WORLD_TRANSPORT_SPEED);
			ret_buff += BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_MARCH_SPEED_INCREASE_TRANSPORT, true) / 100f;
			ret_buff += BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_MARCH_SPEED_INCREASE_USUAL, true) / 100f;
			march_min_speed *= 1f + ret_buff / 100f;
			march_min_speed_with_train = march_min_speed;
		} else if (march_param.m_march_type == ActionDetail.ACTION_TYPE_GIVEN_DRAGON_RESOURCE) {
			march_min_speed = GameData.GetBasicFactor(Const.BASIC_INDEX_WORLD_OCCUPY_SPEED);
			int march_speed_per = BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_DRAGON_MARCH_SPEED, true);
			// The dragon speed buff is counted per 10000, so 1500 raises the occupy speed factor
			// by 15 percent.
			march_min_speed *= 1f + march_speed_per / (float)Const.BASE_FACTOR_10000;
			march_min_speed_with_train = march_min_speed;
		} else {
			// Buffs tied to the march type are summed as fractions of 10000 before the per-troop
			// loop. Type 18 takes the same buff as the named reinforce types.
			float total_step_up_factor = 0;
			bool is_fortress_reinforce = (march_param.m_march_type == 18);
			if (march_param.m_march_type == ActionDetail.ACTION_TYPE_REINFORCE ||
				is_fortress_reinforce ||
				march_param.m_march_type == ActionDetail.ACTION_TYPE_RALLY_REINFOCE ||
				march_param.m_march_type == ActionDetail.ACTION_TYPE_THRONE_REINFORCE) {
				total_step_up_factor += BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_MARCH_INCREASE_MARCH, march_param.m_has_dragon) / (float)Const.BASE_FACTOR_10000;
			}

			if (march_param.m_march_type == ActionDetail.ACTION_TYPE_RALLY_WAR ||
				march_param.m_march_type == ActionDetail.ACTION_TYPE_CHALLENGE) {
				total_step_up_factor += BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_RALLY_INCREASE_MARCH, march_param.m_has_dragon) / (float)Const.BASE_FACTOR_10000;
			}

			if (march_param.m_march_type == ActionDetail.ACTION_TYPE_OCCUPY) {
				total_step_up_factor += BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_GATHER_MARCH, march_param.m_has_dragon) / (float)Const.BASE_FACTOR_10000;
			}
			if (march_param.m_march_type == ActionDetail.ACTION_TYPE_ATTACK) {
				total_step_up_factor += BuffModel.GetTotalBuff(274, march_param.m_has_dragon) / (float)Const.BASE_FACTOR_10000;
			} else if (march_param.m_march_type == ActionDetail.ACTION_TYPE_RALLY_REINFOCE) {
				total_step_up_factor += BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_THRONE_RALLY_REINFORCE_MARCH, march_param.m_has_dragon) / (float)Const.BASE_FACTOR_10000;
			}

			// value_1 and increase_rate_for_marching_speed feed only the second speed,
			// march_min_speed_with_train, which is used for water segments. Occupy marches add
			// both of them; the other types add only value_1.
			float value_1 = BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_MARCH_SPEED_INCREASE_MARCH_FACTOR, true) / (float)Const.BASE_FACTOR_10000;
			float increase_rate_for_marching_speed = BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_MARCH_SPEED_INCREASE_MARCHING, true) / (float)Const.BASE_FACTOR_10000;
			foreach(TroopSize ts in march_param.m_troop_list) {
				if (ts.m_num == 0)
					continue;
				
				// Each troop speed is its base speed times one plus the march-wide factor plus its
				// own speed buff per 10000. For example, base 100 with a factor of 0.2 and an own
				// buff of 1000 gives 100 * 1.3 = 130.
				float speed = TrainModel.GetTroopSpeed(ts.m_id) * (1f + total_step_up_factor + TrainModel.GetTroopSpeedBuff(ts.m_id, march_param.m_has_dragon) / (float)Const.BASE_FACTOR_10000);
				// The real speed of the march queue is defined by the troop with the lowest speed.
				if (march_min_speed > speed)
					march_min_speed = speed;

				if (march_param.m_march_type == ActionDetail.ACTION_TYPE_OCCUPY) {
					speed = TrainModel.GetTroopSpeed(ts.m_id) * (1f + total_step_up_factor + value_1 + increase_rate_for_marching_speed + TrainModel.GetTroopSpeedBuff(ts.m_id, march_param.m_has_dragon) / (float)Const.BASE_FACTOR_10000);
				} else {
					speed = TrainModel.GetTroopSpeed(ts.m_id) * (1f + total_step_up_factor + value_1 + TrainModel.GetTroopSpeedBuff(ts.m_id, march_param.m_has_dragon) / (float)Const.BASE_FACTOR_10000);
				}

				if (march_min_speed_with_train > speed) {
					march_min_speed_with_train = speed;
				}
			}
		}

		// Source and target share the current map server id, so both ends get the same server
		// offset in GetRoadList.
		List<MarchRoad> road_list = GetRoadList(
			CityModel.GetCurrCoord(),
			march_param.m_target_coord,
			MapModel.GetMapSvrId(),
			MapModel.GetMapSvrId()
		);
		
		float road_land = 0;
		float road_water = 0;
		// Water lengths are scaled by 10000 over the sail-out speed factor before summing, so a
		// factor of 20000 halves each water segment's effective length.
		float water_speed_ratio = (float)Const.BASE_FACTOR_10000 / GameData.GetBasicFactor(Const.BASIC_INDEX_WORLD_SAILOUT_SPEED);
		bool enter_water = false;
		for (int i = 1; i < road_list.Count; i++) {
			MarchRoad m_p = road_list[i - 1];
			MarchRoad m_c = road_list[i];
			float tmp_distance = GetDistance(m_p.m_x, m_p.m_y, m_c.m_x, m_c.m_y);
			// A segment counts as water when its starting point is water. GetRoadList records only
			// the points where the terrain switches, so each segment covers one stretch of a
			// single terrain.
			if (m_p.m_type == Const.TILETYPE_HYPSOGRAPHY_WATER) {
				enter_water = true;
				tmp_distance *= water_speed_ratio;
				road_water += tmp_distance;
			} else {
				road_land += tmp_distance;
			}
		}
		
		// Land length is divided by the slowest land speed and water length by the slowest speed
		// that includes the extra buffs. The sum is then scaled by the world march time factor.
		if (march_min_speed > 0 && march_min_speed < float.MaxValue) {
			duration = (road_land / march_min_speed + road_water / march_min_speed_with_train) * GameData.GetBasicFactor(Const.BASIC_INDEX_WORLD_MARCH_TIME);
		}

		// Floors apply only to a positive duration. Any water crossing uses the sail-out floor,
		// occupy and troop-resource marches get at least 5, dragon resource gets at least 3, and
		// every other type gets the basic march floor. The result is rounded up to whole seconds.
		if (duration > 0) {
			if (enter_water) {
				duration = Math.Max(duration, GameData.GetBasicFactor(Const.BASIC_INDEX_SAIL_OUT_TIME_LIMIT));
			} else if (march_param.m_march_type == ActionDetail.ACTION_TYPE_OCCUPY ||
				march_param.m_march_type == ActionDetail.ACTION_TYPE_GIVEN_TROOP_RESOURCE) {
				duration = Math.Max(duration, 5);
			} else if (march_param.m_march_type == ActionDetail.ACTION_TYPE_GIVEN_DRAGON_RESOURCE) {
				duration = Math.Max(duration, 3);
			} else {
				duration = Math.Max(duration, GameData.GetBasicFactor(Const.BASIC_INDEX_MARCH_TIME_LIMIT));
			}
		}
		return (int)UnityEngine.Mathf.CeilToInt(duration);
	}
	
	public static List<MarchRoad> GetRoadList(Coord source_coord, Coord target_coord, int source_sid, int target_sid)
	{
		// Returns the route as the start point, each point where the straight line crosses between
		// water and non-water tiles, and the target. Identical coordinates on the same server give
		// an empty list, which GetMarchTime reads as zero distance.
		List<MarchRoad> road_list = new List<MarchRoad>();
		if (source_coord.m_x == target_coord.m_x && source_coord.m_y == target_coord.m_y && source_sid == target_sid)
			return road_list;
		float source_real_x = 0f;
		float source_real_y = 0f;
		// Each server id can carry an offset that moves its coordinates into one shared space.
		// Fractional offsets are truncated by the int cast.
		MapModel.CheckAndGetRealCoord(source_sid, ref source_real_x, ref source_real_y);
		source_coord = new Coord(source_coord.m_x + (int)source_real_x, source_coord.m_y + (int)source_real_y);
		float target_real_x = 0f;
		float target_real_y = 0f;
		MapModel.CheckAndGetRealCoord(target_sid, ref target_real_x, ref target_real_y);
		target_coord = new Coord(target_coord.m_x + (int)target_real_x, target_coord.m_y + (int)target_real_y);
		MarchRoad point = new MarchRoad();
		point.m_x = source_coord.m_x;
		point.m_y = source_coord.m_y;
		point.m_type = GetMarchTileTypeByPos(source_coord.m_x, source_coord.m_y);
		road_list.Add(point);
		int pre_type = point.m_type;
		// The walk steps one tile at a time along the longer axis, so each row or column the line
		// passes is sampled once. A vertical line always takes the y branch.
		if (source_coord.m_x == target_coord.m_x || UnityEngine.Mathf.Abs(source_coord.m_y - target_coord.m_y) > UnityEngine.Mathf.Abs(source_coord.m_x - target_coord.m_x)) {
			// Make sure divisor in the division below will never be zero.
			int vertical_ratio = (source_coord.m_y > target_coord.m_y) ? -1 : 1;
			for (int i = source_coord.m_y; i != target_coord.m_y + vertical_ratio; i += vertical_ratio) {
				// up divided by (source y minus target y) is the x of the straight line at row i.
				// For source (0,0) and target (2,4), row 2 gives up = -4, and -4 / -4 = 1.
				int up = (source_coord.m_x - target_coord.m_x) * i + source_coord.m_y * target_coord.m_x - source_coord.m_x * target_coord.m_y;
				float tmp_d = 1f * up / (source_coord.m_y - target_coord.m_y);
				// The tile type is read at the rounded-up x. A recorded transition keeps the
				// unrounded x, so segment lengths follow the straight line.
				int c_x = UnityEngine.Mathf.CeilToInt(tmp_d);
				int cur_type = GetMarchTileTypeByPos(c_x, i);
				// Only a switch between water and any other type is recorded; changes between two
				// non-water types are ignored.
				if ((cur_type == Const.TILETYPE_HYPSOGRAPHY_WATER && pre_type != Const.TILETYPE_HYPSOGRAPHY_WATER) ||
					(cur_type != Const.TILETYPE_HYPSOGRAPHY_WATER && pre_type == Const.TILETYPE_HYPSOGRAPHY_WATER)) {
					MarchRoad tmp_p = new MarchRoad();
					tmp_p.m_x = tmp_d;
					tmp_p.m_y = i;
					tmp_p.m_type = cur_type;
					road_list.Add(tmp_p);
					pre_type = cur_type;
				}
			}
		} else {
			// Make sure divisor in the division below will never be zero.
			int horizontal_ratio = (source_coord.m_x > target_coord.m_x) ? -1 : 1;
			// Mirrors the branch above with the axes swapped: the y of the line at column i is up
			// divided by (source x minus target x).
			for (int i = source_coord.m_x; i != target_coord.m_x + horizontal_ratio; i += horizontal_ratio) {
				int up = (source_coord.m_y - target_coord.m_y) * i + source_coord.m_x * target_coord.m_y - source_coord.m_y * target_coord.m_x;
				float tmp_d = 1f * up / (source_coord.m_x - target_coord.m_x);
				int c_y = UnityEngine.Mathf.CeilToInt(tmp_d);
				int cur_type = GetMarchTileTypeByPos(i, c_y);
				if ((cur_type == Const.TILETYPE_HYPSOGRAPHY_WATER && pre_type != Const.TILETYPE_HYPSOGRAPHY_WATER) ||
					(cur_type != Const.TILETYPE_HYPSOGRAPHY_WATER && pre_type == Const.TILETYPE_HYPSOGRAPHY_WATER)) {
					MarchRoad tmp_p = new MarchRoad();
					tmp_p.m_x = i;
					tmp_p.m_y = tmp_d;
					tmp_p.m_type = cur_type;
					road_list.Add(tmp_p);
					pre_type = cur_type;
				}
			}
		}
		// The list holds at least the start point here, so reading the last entry is valid. When
		// that entry is not at the target, the target coordinates and tile type are written into
		// end_point and it is appended.
		MarchRoad end_point = road_list[road_list.Count - 1];
		if (end_point.m_x != target_coord.m_x || end_point.m_y != target_coord.m_y) {
			end_point.m_x = target_coord.m_x;
			end_point.m_y = target_coord.m_y;
			end_point.m_type = GetMarchTileTypeByPos(target_coord.m_x, target_coord.m_y);
			road_list.Add(end_point);
		}
		return road_list;
	}
	
	private static int GetMarchTileTypeByPos(int x, int y)
	{
		int tile_type = 0;
		tile_type = MapModel.GetTileTypeByPos(x, y);
		return tile_type;
	}
	#endregion

	#region MarchAniView

	/// <summary>
	/// The reinforce and no-dragon layouts both use width 470 and three columns, while the
	/// with-dragon layout uses 170 and two columns. Each getter builds its list on first read and
	/// again after Init empties it.
	/// </summary>
	public static List<MarchQueuePosBrief> GetReinforceMarchQueueBriefList()
	{
		if (m_reinforce_march_queue_brief_list == null) {
			m_reinforce_march_queue_brief_list = new List<MarchQueuePosBrief>();
		}
		if (m_reinforce_march_queue_brief_list.Count <= 0) {
			m_reinforce_march_queue_brief_list = GetMarchQueueBriefList(470, 3);
		}
		return m_reinforce_march_queue_brief_list;
	}

	public static List<MarchQueuePosBrief> GetNoDragonMarchQueueBriefList()
	{
		if (m_no_dragon_march_queue_brief_list == null) {
			m_no_dragon_march_queue_brief_list = new List<MarchQueuePosBrief>();
		}
		if (m_no_dragon_march_queue_brief_list.Count <= 0) {
			m_no_dragon_march_queue_brief_list = GetMarchQueueBriefList(470, 3);
		}
		return m_no_dragon_march_queue_brief_list;
	}
	
	public static List<MarchQueuePosBrief> GetHaveDragonMarchQueueBriefList()
	{
		if (m_with_dragon_march_queue_brief_list == null) {
			m_with_dragon_march_queue_brief_list = new List<MarchQueuePosBrief>();
		}
		if (m_with_dragon_march_queue_brief_list.Count <= 0) {
			m_with_dragon_march_queue_brief_list = GetMarchQueueBriefList(170, 2);
		}
		return m_with_dragon_march_queue_brief_list;
	}
	
	private static List<MarchQueuePosBrief> GetMarchQueueBriefList(int width, int col_num = 3)
	{
		// Lays out one slot per troop type in a grid of col_num columns. x steps left by width /
		// col_num per column with a small per-row skew, y rises 25.5 per row, scale shrinks by
		// 0.15 per row, and alpha fades by 0.5 / row_num per row.
		List<MarchQueuePosBrief> queue_brief_list = new List<MarchQueuePosBrief>();
		int troop_type_num = TrainModel.GetTroopTypeNum();
		// row_num uses integer division, so types left over past the last full row do not count
		// toward the fade step.
		int row_num = troop_type_num / col_num;
		int interval = width / col_num;
		float delta = 0.5f / row_num;
		int highest_order = 1000;
		int big_order = -2000;
		for (int i = 0; i < troop_type_num; ++i)
		{
			int row_remainder = i / col_num;
			int col_remainder = i % col_num;
			// For width 470 and three columns, slot 4 sits in row 1, column 1: x = -156 + 10 =
			// -146, y = 25.5, scale 0.85, order 996.
			float pos_x = -1 * interval * col_remainder;
			if (col_num == 2) {
				if (col_remainder == 0) {
					pos_x += row_remainder * 10;
				}
				if (col_remainder == 1) {
					pos_x += row_remainder * 20;
				}
			} else {
				if (col_remainder == 0) {
					pos_x -= row_remainder * 15;
				}
				if (col_remainder == 1) {
					pos_x += row_remainder * 10;
				} else if (col_remainder == col_num - 1) {
					pos_x += row_remainder * 20;
				}
			}
			float pos_y = 0.85f * row_remainder * 30f;
			float alpha = 1f - delta * row_remainder;
			UnityEngine.Vector3 pos = new UnityEngine.Vector3(pos_x, pos_y, big_order);
			UnityEngine.Vector3 scale = new UnityEngine.Vector3(1f - 0.15f * row_remainder, 1f - 0.15f * row_remainder, 1f);
			// Slots from index 15 on, or from row 5 on, stay in the list but are fully
			// transparent.
			if (i >= 15) {
				alpha = 0f;
			}
			if (row_remainder >= 5) {
				alpha = 0f;
			}
			MarchQueuePosBrief v = new MarchQueuePosBrief();
			v.pos = pos;
			v.scale = scale;
			// Draw order falls by one per slot starting at 1000, so earlier slots draw above later
			// ones.
			v.order = -i + highest_order;
			v.alpha = alpha;
			queue_brief_list.Add(v);
		}
		return queue_brief_list;
	}

	public static MarchQueuePosBrief GetTransportQueueBriefByIndex(int index)
	{
		if (m_transpirt_queue_brief_list == null) {
			m_transpirt_queue_brief_list = new List<MarchQueuePosBrief>();
		}
		if (m_transpirt_queue_brief_list.Count <= 0) {
			InitTransportQueueBriefList();
		}
		// An index past the end falls back to the first slot.
		if (m_transpirt_queue_brief_list.Count > index) {
			return m_transpirt_queue_brief_list[index];
		}
		return m_transpirt_queue_brief_list[0];
	}
	
	private static void InitTransportQueueBriefList()
	{
		// Builds ten fixed slots. pos and order are reset on v before each Add, while scale and
		// alpha keep the values set here for all slots.
		MarchQueuePosBrief v = new MarchQueuePosBrief();
		v.pos = new UnityEngine.Vector3(0f, 0f, 0f);
		v.scale = UnityEngine.Vector3.one;
		// Each order is read from GetTransportQueueOrder before its Add, so the ten slots get
		// orders 1000 down to 991.
		v.order = GetTransportQueueOrder();
		v.alpha = 1f;

		v.pos = new UnityEngine.Vector3(185f, -190f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
		v.pos = new UnityEngine.Vector3(141f, -160f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
		v.pos = new UnityEngine.Vector3(235f, -180f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
		v.pos = new UnityEngine.Vector3(201f, -154f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
		v.pos = new UnityEngine.Vector3(186f, -128f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
		v.pos = new UnityEngine.Vector3(273f, -153f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
		v.pos = new UnityEngine.Vector3(240f, -122f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
		v.pos = new UnityEngine.Vector3(324f, -134f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
		v.pos = new UnityEngine.Vector3(288f, -113f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
		v.pos = new UnityEngine.Vector3(242f, -100f, 0f);
		v.order = GetTransportQueueOrder();
		m_transpirt_queue_brief_list.Add(v);
	}
	
	private static int GetTransportQueueOrder()
	{
		// Depends on the current list count, so it must be read before the entry it orders is
		// added.
		int initial_highest_order = 1000;
		return initial_highest_order - m_transpirt_queue_brief_list.Count;
	}
	#endregion

	#region MarchSelectTroopsEditView
	
	public static List<TroopSize> QuickChooseMarchTroops()
	{
		// Fills the march limit greedily from the highest tier down. Within a tier, each round
		// takes the same amount from every type that still has troops. Rounds repeat until the
		// tier is empty or the limit reaches zero.
		List<TroopBrief> own_troop_list = GetTroopBriefList();
		List<TroopBrief> result_troop_list = new List<TroopBrief>(own_troop_list);
		List<TroopSize> quick_troop_list = new List<TroopSize>();
		// Uses the hero flag, no reinforce cap, and march type 19, matching the defaults of
		// GetTroopsLimit.
		long remain_march_limit = GetTroopsLimit(true, -1, 19);
		bool is_quick_over = false;
		int type_num = TrainModel.GetTroopMaxTier();

		for (int i = type_num; i > 0; i--)
		{
			if (is_quick_over)
				break;

			bool is_again = true;
			while(is_again)
			{
				if (is_quick_over)
					break;

				is_again = false;

				// The minimum starts at the remaining limit, so a type owning more than the limit
				// is treated as owning exactly the limit.
				long this_round_troop_min_value = remain_march_limit;
				int this_round_valid_type_num = 0;
				int this_round_remain_troops = 0;

				for(int m = 0; m < own_troop_list.Count; m++)
				{
					if(i == own_troop_list[m].m_tier && own_troop_list[m].m_own != 0)
					{
						if(this_round_troop_min_value > own_troop_list[m].m_own)
						{
							this_round_troop_min_value = own_troop_list[m].m_own;
						}
						this_round_valid_type_num++;
					}
				}

				// When equal shares would exceed the limit, the limit is split evenly and the
				// remainder goes one troop per type in list order. With limit 11 and two types
				// owning 20 each, each gets 5 and the first gets one more.
				if(remain_march_limit - this_round_troop_min_value * this_round_valid_type_num < 0)
				{
					this_round_troop_min_value = (int) (remain_march_limit / this_round_valid_type_num);
					this_round_remain_troops = (int) (remain_march_limit % this_round_valid_type_num);
				}

				for(int k = 0; k < own_troop_list.Count; k++)
				{
					TroopBrief temp_troop_brief = new TroopBrief();
					temp_troop_brief = own_troop_list[k];

					if (i == temp_troop_brief.m_tier && temp_troop_brief.m_own != 0)
					{
						// Example with limit 100 and two types of one tier owning 30 and 80. Round
						// one takes 30 each, leaving 0 and 50 with a limit of 40. Round two sees
						// one type with minimum 40 and takes it, leaving 10 and a limit of 0,
						// which ends the search with 30 and 70 chosen.
						temp_troop_brief.m_own = (int)(temp_troop_brief.m_own - this_round_troop_min_value);

						remain_march_limit -= this_round_troop_min_value;

						if (this_round_remain_troops > 0)
						{
							if(own_troop_list[k].m_own > 0)
							{
								remain_march_limit -= 1;
								temp_troop_brief.m_own -= 1;
								this_round_remain_troops -= 1;
							}
						}

						own_troop_list[k] = temp_troop_brief;

						if (temp_troop_brief.m_own != 0)
						{
							// A type still holding troops while the limit hits zero ends all tiers
							// at once. A type that still has troops with limit left forces another
							// round in this tier.
							if (remain_march_limit == 0)
							{
								is_quick_over = true;
								break;
							}
							else
							{
								is_again = true;
							}
						}
						else
						{
							if (remain_march_limit == 0)
							{
								is_quick_over = true;
							}
						}
					}
				}
			}
		}

		// Each chosen count is the entry's m_own in result_troop_list minus its m_own in
		// own_troop_list after the rounds, matched by index. Every owned type is returned,
		// including those with a count of zero.
		for (int n = 0; n < own_troop_list.Count; n++)
		{
			TroopSize temp_quick_troop = new TroopSize();
			temp_quick_troop.m_id = result_troop_list[n].m_id;
			temp_quick_troop.m_name = result_troop_list[n].m_name;
			temp_quick_troop.m_num = result_troop_list[n].m_own - own_troop_list[n].m_own;

			TroopDetail troop_detail = TrainModel.GetTroopDetail(temp_quick_troop.m_id);
			// Force is the troop's per-unit force times the chosen count.
			temp_quick_troop.m_force = troop_detail.m_attribute.m_force * temp_quick_troop.m_num;
			temp_quick_troop.m_icon_name = result_troop_list[n].m_icon_name;
			temp_quick_troop.m_display_order = result_troop_list[n].m_display_order;
			quick_troop_list.Add(temp_quick_troop);
		}

		return quick_troop_list;
	}

	private static List<TroopBrief> GetSameTierTroopsList(List<TroopBrief> troops_list, int tier)
	{
		// Returns the entries whose m_tier equals tier, keeping their original order.
		List<TroopBrief> same_tier_list = new List<TroopBrief>();

		for(int i = 0; i < troops_list.Count; i++)
		{
			if(troops_list[i].m_tier == tier)
			{
				same_tier_list.Add(troops_list[i]);
			}
		}

		return same_tier_list;
	}

	//-----------------------transport-------------------------
	public static List<TroopSize> QuickChooseMaxLoaTroops(long max_troop_num, long max_load, bool over = true)
	{
		// Walks owned troops in list order and takes whole types until either max_troop_num troops
		// or max_load load is reached.
		List<TroopBrief> temp_list = GetTroopBriefList();
		List<TroopSize> troop_list = new List<TroopSize>();

		long total_load = 0;
		int total_speed_buff = BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_MARCH_LOAD_ADD, true);

		long num = 0;
		long total_troop_num = 0;
		for (int i = 0; i < temp_list.Count; i++)
		{
			bool is_max = false;
			if (total_load != max_load)
			{
				TroopSize temp_ts = new TroopSize();
				// Per-troop load includes the load buff per 10000.
				float real_add_load = (temp_list[i].m_load * (1f + total_speed_buff * 0.0001f)); //负重加成 
				if(real_add_load <= 0)//会出现 为负数情况, 或者Unity float换算成整形时可能会出现 为负数，
				{
					real_add_load = temp_list[i].m_load;
				}
				num = total_troop_num + temp_list[i].m_own;
				// num first holds the running troop count. It is then reused as the load this type
				// would bring the total to, capped at the troops still allowed under
				// max_troop_num.
				if(num > max_troop_num)
				{
					num = total_load + (int)(real_add_load * (max_troop_num - total_troop_num));
					is_max = true;
				}
				else
				{
					num = total_load + (int)(real_add_load * temp_list[i].m_own);
				}

				// On overflow, the count is the remaining load divided by per-troop load, plus one
				// when over is set. With max_load 1000, a per-troop load of 12 and 100 owned, 1000
				// / 12 = 83.3 gives 84 with over and 83 without. total_load is then pinned to
				// max_load, which ends the walk at the next type.
				if (num > max_load)
				{
					temp_ts.m_id = temp_list[i].m_id;
					temp_ts.m_num = (int)((max_load - total_load) / real_add_load + (over?1:0));
					total_load = max_load;
				}
				else
				{
					total_load = total_load + (int)(temp_list[i].m_own * real_add_load);
					temp_ts.m_id = temp_list[i].m_id;
					if(is_max)
					{
						temp_ts.m_num = (int)(max_troop_num - total_troop_num);
					}
					else
					{
						temp_ts.m_num = temp_list[i].m_own;
					}
				}
				troop_list.Add(temp_ts);

				total_troop_num += temp_ts.m_num;
				// Stops as soon as the troop count exactly meets the cap.
				if (total_troop_num == max_troop_num)
				{
					break;
				}
			}
			else
			{
				break;
			}
		}

		return troop_list;
	}


	//---------------------helper-------------------------------
	public static List<Item> GetMarchBuffItemList()
	{
		// Collects items for the march queue count, valid march queue count, functions 42 and 44,
		// and march size, in that order. AddRange keeps any item that appears under more than one
		// function.
		List<Item> item_list = ItemModel.GetItemsByFunction(Item.ITEM_FUNCTION_TYPE_MAX_MARCH_QUEUE, false, false, false);
		
		item_list.AddRange(ItemModel.GetItemsByFunction(Item.ITEM_FUNCTION_TYPE_MAX_VALID_MARCH_QUEUE, false, false, false));
		item_list.AddRange(ItemModel.GetItemsByFunction(42, false, false, false));
		item_list.AddRange(ItemModel.GetItemsByFunction(44, false, false, false));
		item_list.AddRange(ItemModel.GetItemsByFunction(Item.ITEM_FUNCTION_TYPE_MARCH_SIZE, false, false, false));
		return item_list;
	}
	
	public static bool HasReachMarchSizeLimit()
	{
		// True once the running march count reaches the maximum, so an equal count already blocks
		// another march.
		int max_size = ActionModel.GetMaxMarcheNum();
		int size = ActionModel.GetMarchListNum();
		return (size >= max_size);
	}
	
	public static bool HasReachTransportSizeLimit()
	{
		// Counts non-recallable marches whose action type is 8 or 35 and compares that count with
		// the transport slot buff. With a buff of 0 the limit always counts as reached.
		int transport_num_start = BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_VALID_TRANSPORT, true);
		List<ActionDetail> list = ActionModel.GetMarchList(ActionModel.ACTION_CAN_NOT_RECALL);
		int num = 0;
		for(int i = 0; i < list.Count; i++) {
			if(list[i].m_action_type != 8 && list[i].m_action_type != 35) {
				continue;
			}
			num++;
		}
		return (num >= transport_num_start);
	}
	
	public static bool HasReachScoutSizeLimit()
	{
		// Any non-recallable action of type 10 blocks a new one, so at most one can run at a time.
		List<ActionDetail> list = ActionModel.GetActionDetailList(10, ActionModel.ACTION_CAN_NOT_RECALL);
		return (list.Count > 0);
	}

	public static List<Resource> GetResourceList()
	{
		List<Resource> temp_list = new List<Resource>();
		
		// Sets the icon name on each entry from UserData.GetResoureList and returns them in a new
		// list.
		List<Resource> res_list = UserData.GetResoureList();
		for (int i = 0; i < res_list.Count; i++)
		{
			Resource temp_resource = res_list[i];
			temp_resource.m_icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, temp_resource.m_id);
			temp_list.Add(temp_resource);
		}
		
		return temp_list;
	}
	
	public static bool IsInPeaceTime()
	{
		// Peace holds only while an item action for the peace buff exists and its end time is
		// still ahead of the game clock.
		ActionDetail item_action = ActionModel.GetItemActionByBuffId(Item.ITEM_FUNCTION_TYPE_ENABLE_PEACE_STATE);
		if (item_action.m_action_id != ActionDetail.INVALID_ACTION_ID) {
			return (item_action.m_time_end > TimerManager.GameTime());
		}
		return false;
	}
	
	public static MdNetParam RequestMarch(MarchSelectParam march_param)
	{
		// Builds the server request for a march. Before a command is chosen, the march type can
		// switch to dispatch in four cases: a throne reinforce with a dragon by the king or super
		// king, a type 18 march with a dragon by someone who can manage the alliance, a dragon
		// march to a tile for which IsCapitalOccupier is true, or an alliance manager's reinforce
		// with a dragon to an alliance tile.
		MdNetParam param = new MdNetParam(Const.s_server_url, string.Empty, 0, false, false, false, false, false);
		
		bool is_superservermode = SuperManorModel.IsSuperServer();
		if (march_param.m_march_type == ActionDetail.ACTION_TYPE_THRONE_REINFORCE) {
			if (ManorModel.IsKing(UserData.GetUserId())|| SuperManorModel.IsInSuperKing()) {
				if (march_param.m_has_dragon) {
					march_param.m_march_type = ActionDetail.ACTION_TYPE_DISPATCH;
				}
			}
		}
		bool is_fortress_reinforce = march_param.m_march_type == 18;
		bool is_can_go_capital = AllianceModel.CanManageAlliance();
		bool is_depute_ready = march_param.m_has_dragon;
		if (is_fortress_reinforce && is_can_go_capital && is_depute_ready) {
			march_param.m_march_type = ActionDetail.ACTION_TYPE_DISPATCH;
		}
		
		MapTileBase mt = MapModel.GetTile(march_param.m_target_coord);
		// When the param carries zero or less, the wild type falls back to the map tile's type.
		// The server type falls back to the tile's server type and then to a lookup from the wild
		// type.
		int wild_type = march_param.m_target_wild_type;
		if (wild_type <= 0) {
			wild_type = (int)mt.m_tile_type;
		}
		int target_svr_type = (int)march_param.m_target_svr_type;
		if(target_svr_type <= 0)
		{
			target_svr_type = (int)mt.m_server_type;
		}
		if(target_svr_type <= 0)
		{
			target_svr_type = MapModel.GetSvrWildTypeFromWildNormalType(wild_type);
		}

		bool is_target_capital = CapitalModel.IsCapitalOccupier(mt.m_tile_id, mt.m_server_id);
		if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_CAPITAL && is_target_capital && is_depute_ready) {
			march_param.m_march_type = ActionDetail.ACTION_TYPE_DISPATCH;
		}
		
		if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_ALLIANCE && is_can_go_capital == true && is_depute_ready == true && march_param.m_march_type == ActionDetail.ACTION_TYPE_REINFORCE) {
			march_param.m_march_type = ActionDetail.ACTION_TYPE_DISPATCH;
		}
		
		// Keys are positional and differ per command, so each key's order and content must stay in
		// step with its command. Troop lists go through GetTroopCommandDesc and resources through
		// GetResourceCommandDesc, and key1 is always the target tile id.
		switch (march_param.m_march_type) {
		case ActionDetail.ACTION_TYPE_ATTACK:
			if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_THRONE) {
				param.m_command = is_superservermode ? "super_throne_attack" : "throne_attack";
			} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_IDOL && MapIdolModel.IsIdolFunctionOpen()) {
				param.m_command = "idol_attack";
			} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_FIELD 
				|| target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_GARRISON) {
				param.m_command = "battle_field_attack";
			} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_BOSS) {
				param.m_command = "wild_boss_attack";
			} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_FORTRESS) {
				param.m_command = "fortress_attack";
			} else {
				param.m_command = "march_attack";
			}
			param.AddParam("key0", march_param.m_cost_time);
			param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
			param.AddParam("key2", march_param.m_knight_id);
			param.AddParam("key3", GetTroopCommandDesc(march_param.m_troop_list));
			param.AddParam("key4", march_param.m_has_dragon == true ? 1 : 0);
			param.AddParam("key5", (int)mt.m_tile_type);
			break;
		case ActionDetail.ACTION_TYPE_SCOUT:
			param.m_command = "march_scout";
			// An instant scout sends 1 in key0 and puts a gem cost computed from the travel time
			// in key2, instead of sending the time itself.
			if (march_param.m_is_instant == true) {
				param.AddParam("key0", 1);//就表示快速侦查
				param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
				// time to gem
				param.AddParam("key2", DataUtil.TimeToGem((int)march_param.m_cost_time));
			} else {
				param.AddParam("key0", march_param.m_cost_time);
				param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
				param.AddParam("key2", 0);
				param.AddParam("key3", GetResourceCommandDesc(march_param.m_resource_list));
			}
			param.AddParam("key4", (int)mt.m_tile_type);
			break;
		case ActionDetail.ACTION_TYPE_OCCUPY:
			param.m_command = "march_occupy";
			param.AddParam("key0", march_param.m_cost_time);
			param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
			param.AddParam("key2", march_param.m_knight_id);
			param.AddParam("key3", GetTroopCommandDesc(march_param.m_troop_list));
			param.AddParam("key4", march_param.m_has_dragon == true ? 1 : 0);
			// Occupy sends the param's own wild type, not the tile fallback that the other
			// commands use.
			param.AddParam("key5", march_param.m_target_wild_type);
			break;
		case ActionDetail.ACTION_TYPE_SEND_MATERIAL:
			if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_THRONE) {
				param.m_command = "throne_donate_res";
			} else {
				param.m_command = "transport";
			}
			param.AddParam("key0", march_param.m_cost_time);
			param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
			param.AddParam("key2", GetResourceCommandDesc(march_param.m_resource_list));
			// Transport sends the resources in key2 and the tax amounts in key3, both in the colon
			// format.
			param.AddParam("key3", GetResourceCommandDesc(march_param.m_tax_list));
			break;
		case ActionDetail.ACTION_TYPE_THRONE_REINFORCE: {
				param.m_command = is_superservermode ? "super_throne_reinforce" : "throne_reinforce";
				param.AddParam("key0", march_param.m_cost_time);
				param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
				param.AddParam("key2", GetTroopCommandDesc(march_param.m_troop_list));
				param.AddParam("key3", wild_type);
				break;
			}
		case 18:
			param.m_command = "fortress_reinforce";
			param.AddParam("key0", march_param.m_cost_time);
			param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
			param.AddParam("key2", GetTroopCommandDesc(march_param.m_troop_list));
			param.AddParam("key3", wild_type);
			break;
		case ActionDetail.ACTION_TYPE_REINFORCE:
			if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_THRONE) {
				param.m_command = is_superservermode ? "super_throne_reinforce" : "throne_reinforce";
				param.AddParam("key0", march_param.m_cost_time);
				param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
				param.AddParam("key2", GetTroopCommandDesc(march_param.m_troop_list));
				param.AddParam("key3", wild_type);
			} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_FORTRESS) {
				param.m_command = "fortress_reinforce";
				param.AddParam("key0", march_param.m_cost_time);
				param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
				param.AddParam("key2", GetTroopCommandDesc(march_param.m_troop_list));
				param.AddParam("key3", wild_type);
			} else {
				param.m_command = "reinforce";
				param.AddParam("key0", march_param.m_cost_time);
				param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
				param.AddParam("key2", GetTroopCommandDesc(march_param.m_troop_list));
				param.AddParam("key3", wild_type);
			}
			break;
		case ActionDetail.ACTION_TYPE_GIVEN_DRAGON_RESOURCE:
			param.m_command = "march_dragon_attack";
			param.AddParam("key0", march_param.m_cost_time);
			param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
			param.AddParam("key2", march_param.m_is_max_attack == true ? 1 : 0);
			break;
		case ActionDetail.ACTION_TYPE_GIVEN_TROOP_RESOURCE:
			param.m_command = "march_dragon_occupy";
			param.AddParam("key0", march_param.m_cost_time);
			param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
			break;
		case ActionDetail.ACTION_TYPE_RALLY_WAR:
			if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_THRONE) {
				param.m_command = is_superservermode ? "super_throne_rally_war": "throne_rally_war";
				param.AddParam("key6", wild_type);
			} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_FORTRESS) {
				param.m_command = "fortress_rally_war";
				param.AddParam("key6", wild_type);
			} else {
				param.m_command = "rally_attack";
				param.AddParam("key6", wild_type);
			}
			param.AddParam("key0", march_param.m_cost_time);
			param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
			param.AddParam("key2", march_param.m_knight_id);
			param.AddParam("key3", GetTroopCommandDesc(march_param.m_troop_list));
			// Rally war also sends the prepare time and the dragon flag, with the wild type in
			// key6.
			param.AddParam("key4", march_param.m_prepare_time);
			if(march_param.m_has_dragon == true)
				param.AddParam("key5", 1);
			else
				param.AddParam("key5", 0);
			break;

		case ActionDetail.ACTION_TYPE_RALLY_REINFOCE:
			// Side 0 picks a throne, fortress or rally reinforce by target; any other side sends a
			// plain reinforce.
			if (march_param.m_side == 0) {
				if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_THRONE) {
					param.m_command = is_superservermode ? "super_throne_reinforce" : "throne_reinforce";
					param.AddParam("key0", march_param.m_cost_time);
					param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
					param.AddParam("key2", GetTroopCommandDesc(march_param.m_troop_list));
					param.AddParam("key3", wild_type);
				} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_FORTRESS) {
					param.m_command = "fortress_reinforce";
					param.AddParam("key0", march_param.m_cost_time);
					param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
					param.AddParam("key2", GetTroopCommandDesc(march_param.m_troop_list));
					param.AddParam("key3", wild_type);
				} else {
					param.m_command = "rally_reinforce";
					param.AddParam("key0", march_param.m_cost_time);
					param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
					param.AddParam("key2", march_param.m_knight_id);
					param.AddParam("key3", GetTroopCommandDesc(march_param.m_troop_list));
					param.AddParam("key4", march_param.m_rally_action_id);
					param.AddParam("key5", march_param.m_side);
				}
			} else {
				param.m_command = "reinforce";
				param.AddParam("key0", march_param.m_cost_time);
				param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
				param.AddParam("key2", GetTroopCommandDesc(march_param.m_troop_list));
				param.AddParam("key3", wild_type);
			}
			break;
		case ActionDetail.ACTION_TYPE_DISPATCH:
			if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_THRONE) {
				param.m_command = is_superservermode ? "super_throne_dispatch" : "throne_dispatch";
			} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_FORTRESS) {
				param.m_command = "fortress_dispatch";
			} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_CAPITAL) {
				param.m_command = "dispatch";
			} else if (target_svr_type == TileInfo.TILE_INFO_SERVER_TYPE_ALLIANCE) {
				param.m_command = "dispatch";
			}
			param.AddParam("key0", march_param.m_cost_time);
			param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
			param.AddParam("key2", march_param.m_knight_id);
			param.AddParam("key3", march_param.m_has_dragon == true ? 1 : 0);
			param.AddParam("key4", GetTroopCommandDesc(march_param.m_troop_list));
			param.AddParam("key5", wild_type);
			break;
		case ActionDetail.ACTION_TYPE_CAMP:
			param.m_command = "march_camp";
			param.AddParam("key0", march_param.m_cost_time);
			param.AddParam("key1", (long)CityModel.CoordToId(march_param.m_target_coord));
			param.AddParam("key2", march_param.m_knight_id);
			param.AddParam("key3", GetTroopCommandDesc(march_param.m_troop_list));
			break;
		}

		return param;
	}


	public static float GetDistance(Coord a, Coord b)
	{
		// Euclidean distance on tile coordinates; the squares are summed as integers before
		// conversion to float.
		float dis_square = (a.m_x - b.m_x) * (a.m_x - b.m_x) + (a.m_y - b.m_y) * (a.m_y - b.m_y);
		return UnityEngine.Mathf.Sqrt(dis_square);
	}
	
	public static float GetDistance(float x1, float y1, float x2, float y2)
	{
		float dis_square = (x1 - x2) * (x1 - x2) + (y1 - y2) * (y1 - y2);
		return UnityEngine.Mathf.Sqrt(dis_square);
	}
	
	public static string GetTroopCommandDesc(List<TroopSize> ts_list)
	{
		// Sorts the caller's list by id in place and writes one count per id from 0 upward,
		// filling missing ids with 0. Ids 1 with 5 troops and 3 with 2 troops give 0:5:0:2. An
		// empty list gives an empty string.
		string ts_desc = string.Empty;
		if (ts_list.Count > 0) {
			//convert to sc format
			ts_list.Sort(delegate(TroopSize x, TroopSize y) {
				return x.m_id.CompareTo(y.m_id);
			});
			int cur_id = 0;
			for (int i = 0, count = ts_list.Count; i < count; ++i) {
				while (cur_id < ts_list[i].m_id) {
					ts_desc += ":0";
					cur_id += 1;
				}
				
				ts_desc += ":" + ts_list[i].m_num;
				cur_id += 1;
			}
			// chop off ":"
			ts_desc = ts_desc.Substring(1);
		}
		return ts_desc;
	}
	
	private static string GetMarchRoadCommandDesc(List<MarchRoad> road_list)
	{
		// Serialises each point as a JSON array of x, y and tile type inside one outer array.
		JSONObject road_json = new JSONObject(JSONObject.Type.ARRAY);
		foreach (MarchRoad road in road_list) {
			JSONObject point_json = new JSONObject(JSONObject.Type.ARRAY);
			point_json.Add(new JSONObject((double)road.m_x));
			point_json.Add(new JSONObject((double)road.m_y));
			point_json.Add(new JSONObject(road.m_type));
			road_json.Add(point_json);
		}
		string road_desc = road_json.ToString();
		return road_desc;
	}
	
	private static string GetResourceCommandDesc(List<Resource> res_list)
	{
		// Uses the same format as the troop description, taking each resource's m_own as its
		// amount, and also sorts the caller's list.
		string res_desc = string.Empty;
		if (res_list.Count > 0) {
			//convert to sc format
			res_list.Sort(delegate(Resource x, Resource y) {
				return x.m_id.CompareTo(y.m_id);
			});
			int cur_id = 0;
			for (int i = 0, count = res_list.Count; i < count; ++i) {
				while (cur_id < res_list[i].m_id) {
					res_desc += ":0";
					cur_id += 1;
				}
				
				res_desc += ":" + res_list[i].m_own;
				cur_id += 1;
			}
			// chop off ":"
			res_desc = res_desc.Substring(1);
		}
		return res_desc;
	}
	
	// select buff to the max value before enter marchview
	public static bool HasUseMaxBuffItem(int item_func)
	{
		// True only when an item action is running for this function and the item behind it is the
		// function's strongest item.
		ActionDetail action = ActionModel.GetItemActionByItemFunc(item_func);
		if (action.m_action_id == ActionDetail.INVALID_ACTION_ID) {
			return false;
		}
		
		Item item = ItemModel.GetMaxBuffItemByItemFunc(item_func);
		if (((ActionParamItem)action.m_param).m_id == item.m_id) {
			return true;
		}
		
		return false;
	}
	#endregion

	#region RallyWarSelectListView.cs
	public static List<int> GetRallyTimelist()
	{
		List<int> time =new List<int>();
		GameBaseData.RallyWarTime rallytimelist =new GameBaseData.RallyWarTime();
		// Returns null rather than an empty list when the rally time table is missing, so callers
		// must check for null.
		bool get = GameData.TryGetRallyWarTime(ref rallytimelist);
		if(get == false) {
			UnityEngine.Debug.LogError("have no rally time data");
			return null;
		}
		for(int i =0; i<rallytimelist.a0.list.Count; i++)
		{
			time.Add(rallytimelist.a0.list[i]);
		}
		return time;
	}

	#endregion

	#region Throne Reinforce func added after throne reformative

	public static long GetThroneReinforceLimit(bool world_map_enter = false, int sid = -1)
	{
		// From the world map, the limit comes from the manor JSON and is 0 when the field is
		// absent. Otherwise it is the throne station's maximum for the player's alliance on server
		// sid.
		if(world_map_enter)// world_map_enter 为true时表示通过世界地图进入到agencyview,gather时显示
		{
			JSONObject info = UserData.GetManorJson();
			if(info.HasField("reinforce_troop_limit"))
			{
				long value = info["reinforce_troop_limit"].l;
				return value;
			}
		}
		else
		{
			return ManorModel.GetStationTroop(ManorModel.SUSTER_BASE_INDEX_STATION_THRONE, UserData.GetAllianceId(), sid, false).m_troop_max_num;
		}
		return 0;
	}
	
	public static long GetThroneReinforceNum(bool world_map_enter = false, int sid = -1)
	{
		// On the world map path this reads reinforce_troop_num when the manor JSON has
		// reinforce_troop_limit. Otherwise it returns the station's current total instead of its
		// maximum.
		if(world_map_enter)
		{
			JSONObject info = UserData.GetManorJson();
			if(info.HasField("reinforce_troop_limit"))
			{
				long value = info["reinforce_troop_num"].l;
				return value;
			}
		}
		else
		{
			return ManorModel.GetStationTroop(ManorModel.SUSTER_BASE_INDEX_STATION_THRONE, UserData.GetAllianceId(), sid, false).m_troop_total_num;
		}
		return 0;
	}

	#endregion

	#region MarchTransportSelectTroopView added for modulalize
	/// <summary>
	/// Gets the transport error.
	/// </summary>
	/// <returns>The transport error.</returns>
	/// <param name="target_coord">Target coord.</param>
	/// <param name="sid">Server id. Also denotes the selected kingdom.</param>
	public static int GetTransportErrorCode(Coord target_coord, int sid)
	{
		// Checks run in order and the first failure wins: no castle, then transport slots full,
		// then range or server.
		bool is_exist_castle = BuildingModel.GetMaxLevelByFunction((int)BUILDING_FUNCTION_TYPE.CASTLE) > 0;
		if (!is_exist_castle) {
			int target_coord_id = CityModel.CoordToId(target_coord);
			if (target_coord_id == CityModel.TASS_START_PLAYER_CITY_POS_ID) {
				return (int)ERR_CODE.CANT_NOT_TRANSPORT_TO_UNLEVELUP_CASTLE;
			} else {
				return (int)ERR_CODE.CANT_NOT_TRANSPORT_TO_NOBODY;
			}
		}

		if (HasReachTransportSizeLimit()) {
			return (int)ERR_CODE.MARCH_TSANSPORT_LIMIT;
		}
		
		int transport_dis_limit = GameData.GetBasicFactor(Const.BASIC_INDEX_WORLD_TRANSER_MAP_RANGE);
		// Range grows by the transfer distance buff per 10000 and is rounded, so a base of 100
		// with a buff of 2000 gives 120. Distance from the player's city is rounded up before the
		// comparison, and a target on any other server counts as out of range.
		transport_dis_limit = UnityEngine.Mathf.RoundToInt(transport_dis_limit * (1f + BuffModel.GetTotalBuff(Item.ITEM_FUNCTION_TYPE_TRANSFER_DISTANCE_ADD, true) / (float)Const.BASE_FACTOR_10000));
		int distance_to_coord = UnityEngine.Mathf.CeilToInt(GetDistance(CityModel.IdToCoord(UserData.GetCityId()), target_coord));
		if (transport_dis_limit < distance_to_coord || sid != UserData.GetServerId()) {
			return (int)ERR_CODE.MARCH_OUT_OF_RANGE;
		}
		return (int)ERR_CODE.OK;
	}
	#endregion
	#region MarchListView get march status string helper

	public static string GetMarchStatusLabel(int status)
	{
		DocmBaseData.MarchStatus data = new DocmBaseData.MarchStatus();
		// Falls back to the status number as text when no entry exists.
		if (DocmData.TryMarchStatusById(status, ref data)) {
			return data.name;
		}
		return status.ToString();
	}

	public static string GetMarchTypeLabel(int march_type)
	{
		DocmBaseData.MarchType data = new DocmBaseData.MarchType();
		// An unknown type returns a fixed prefix plus the number instead of failing.
		if (DocmData.TryMarchTypeById(march_type, ref data)) {
			return data.name;
		}
		
		return "not exist march type" + march_type.ToString();
	}
	#endregion

	public static bool CheckAvaCanAttack(MapTileBase mtb)
	{
		// Opens an error window and returns false for the first rule broken. SetAvaStatus runs
		// before the event flag is read. is_targetktr_self_kingdom is true when IsSelfKindom is
		// false for the target's server.
		ThemeEventModel.SetAvaStatus();
		bool is_ava_opening = ThemeEventModel.IsAvaEventOngoing();
		bool is_targetktr_self_kingdom = !MapModel.IsSelfKindom (mtb.m_server_id);
		if (is_ava_opening)
		{
			// While the event runs, throne targets are refused in both branches. Owned tiles of
			// alliances missing from the aid list are refused, and in this branch server type 2
			// tiles of such alliances are refused too.
			if (is_targetktr_self_kingdom == true)
			{
				if(mtb.m_server_type == TileInfo.TILE_INFO_SERVER_TYPE_THRONE)
				{
					MsgUtil.OpenErrorWindow(ERR_CODE.CANT_RALLYWAR_ATTACK_SCOUT_THRONE);
					return false;
				}
				if (! ThemeEventModel.GetAvaAidList().Contains(mtb.m_alliance_id))
				{
					if(mtb.m_owner_id>0)
					{
						MsgUtil.OpenErrorWindow(ERR_CODE.AVA_AND_NOT_AVA_ACTION_LIMIT);
						return false;
					}
					if(mtb.m_server_type == 2)
					{
						MsgUtil.OpenErrorWindow(ERR_CODE.AVA_CANT_DRAW_RESOURCE_STATION);
						return false;
					}
				}
			}
			else
			{
				if(mtb.m_server_type == TileInfo.TILE_INFO_SERVER_TYPE_THRONE)
				{
					MsgUtil.OpenErrorWindow(ERR_CODE.CANT_RALLYWAR_ATTACK_SCOUT_THRONE);
					return false;
				}
				if(! ThemeEventModel.GetAvaAidList().Contains(mtb.m_alliance_id) && mtb.m_owner_id > 0) //(> 0)用来判断非null tile
				{
					MsgUtil.OpenErrorWindow(ERR_CODE.AVA_AND_NOT_AVA_ACTION_LIMIT);
					return false;
				}
			}
		}
		else
		{
			int atktr_belongto_alliancid = mtb.m_alliance_id;
			// Outside the event, the target is refused whenever IsAvAPeaceTime is false for the
			// tile's alliance.
			bool is_atktr_peace = ! EventModel.IsAvAPeaceTime(atktr_belongto_alliancid);
			if(is_atktr_peace)
			{
				MsgUtil.OpenErrorWindow(ERR_CODE.AVA_AND_NOT_AVA_ACTION_LIMIT);
				return false;
			}
		}
		return true;
		
	}

	/// <summary>
	/// Slot layout caches shared by the getters above. Init empties them, and each getter rebuilds
	/// its list when it finds it empty.
	/// </summary>
	private static List<MarchQueuePosBrief> m_reinforce_march_queue_brief_list = new List<MarchQueuePosBrief>();
	private static List<MarchQueuePosBrief> m_no_dragon_march_queue_brief_list = new List<MarchQueuePosBrief>();
	private static List<MarchQueuePosBrief> m_with_dragon_march_queue_brief_list = new List<MarchQueuePosBrief>();
	private static List<MarchQueuePosBrief> m_transpirt_queue_brief_list = new List<MarchQueuePosBrief>();
}
