/*
 * Reads captured-dragon entries from the cached jail JSON and the world-map prison JSON and turns
 * each entry into a JailBrief or JailDetail. Its timing fields come from UpdateActionTime, which
 * picks the phase by dragon status. The list readers parse every entry through ParseJailBrief,
 * keep those with a positive uid and sort them by phase start time. GetMaxLevelDragon and
 * GetNearestEndTime are built on GetJailBriefList. The ransom helpers compare each entry's
 * ransom_add_time with the shared last_check_prison_time field, and the two request builders only
 * package parameters for the server.
 */
using UnityEngine;
using System.Collections.Generic;

public class JailModel {
	public static List<JailBrief> GetJailBriefList() {
		var result = new List<JailBrief>();
		var jail_data = UserData.GetJailJson();
		var dragon_list = jail_data["dragon_list"];
		if (JSONObject.IsValid(dragon_list)) {
			for (int i = 0; i < dragon_list.list_count; ++i) {
				var brief = ParseJailBrief(dragon_list[i]);
				// ParseJailBrief returns an unfilled brief for an invalid entry, so this check
				// also drops entries that failed to parse, besides those whose uid is zero or
				// negative.
				if (brief.m_uid > 0) {
					result.Add(brief);
				}
			}
			// Sorting is ascending by the start time that UpdateActionTime chose. An entry whose
			// status matches none of its cases keeps the start time of a fresh JailActionTime.
			result.Sort((x, y)=>{
				return x.m_jail_action_time.m_start_time.CompareTo(y.m_jail_action_time.m_start_time);
			});
		}
		return result;
	}


	/// <summary>
	/// Returns the first entry whose uid matches. When nothing matches, or the list is invalid, the
	/// result is a fresh JailBrief with no fields read from JSON.
	/// </summary>
	public static JailBrief GetJailBrief(int target_uid){
		var jail_data = UserData.GetJailJson();
		var dragon_list = jail_data["dragon_list"];
		if (JSONObject.IsValid(dragon_list)) {
			for (int i = 0; i < dragon_list.list_count; ++i) {
				if (dragon_list[i]["uid"].l == target_uid) {
					return ParseJailBrief(dragon_list[i]);
				}
			}
		}
		return new JailBrief();
	}

	/// <summary>
	/// Both icon names are resolved with the same icon type. The time stamp is filled in before
	/// UpdateActionTime is called, because that method reads join, can-kill and auto-release times
	/// from it.
	/// </summary>
	public static JailBrief ParseJailBrief(JSONObject jail_data) {
		var brief = new JailBrief();
		if (JSONObject.IsValid(jail_data)) {
			brief.m_uid = jail_data["uid"].l;
			brief.m_alliance_nickname = jail_data["al_nick"].str;
			brief.m_playr_name = jail_data["uname"].str;
			brief.m_dragon_icon_id = (int)jail_data["dragon_avatar"].l;
			brief.m_dragon_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, brief.m_dragon_icon_id);
			brief.m_dragon_small_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, brief.m_dragon_icon_id);
			brief.m_dragon_name = jail_data["dragon_name"].str;
			brief.m_dragon_level = (int)jail_data["dragon_lv"].l;
			brief.m_dragon_status = (int)jail_data["dragon_status"].l;
			brief.m_dragon_skin_id = jail_data["dragon_image"].n1;
			brief.m_ransom = jail_data["ransom"].l;
            brief.m_jail_time_stamp = new JailTimeStamp();
            brief.m_jail_time_stamp.m_action_id = jail_data["action_id"].l;
            brief.m_jail_time_stamp.m_join_time = (int)jail_data["join_time"].l;
			brief.m_jail_time_stamp.m_can_kill_time = (int)jail_data["can_kill_time"].l;
			brief.m_jail_time_stamp.m_auto_release_time = (int)jail_data["auto_release_time"].l;
			// This must stay after the status and time stamp assignments above, or the phase would
			// be computed from unset values.
			brief.m_jail_action_time = UpdateActionTime(brief.m_jail_time_stamp, brief.m_dragon_status);
			brief.m_kid = jail_data["ksid"].n1;
		}

		return brief;
	}

	/// <summary>
	/// This counts raw entries, so it can report true even when GetJailBriefList returns an empty
	/// list because every entry has a uid of zero or less.
	/// </summary>
	public static bool HasCapturedDragon() {
		var jail_data = UserData.GetJailJson();
		var dragon_list = jail_data["dragon_list"];
		if (JSONObject.IsValid(dragon_list) && dragon_list.list_count > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same parse, filter and sort as GetJailBriefList, but the entries come from the "prison"
	/// array of the world-map prison info, and the top-level object is checked first.
	/// </summary>
	public static List<JailBrief> GetWorldMapPrisonBriefList() {
		var result = new List<JailBrief>();
		var jail_data = UserData.GetWorldMapPrisonInfoJson();
		if (JSONObject.IsValid(jail_data)) {
			var dragon_list = jail_data["prison"];
			if (JSONObject.IsValid(dragon_list)) {
				for (int i = 0; i < dragon_list.list_count; ++i) {
					var brief = ParseJailBrief(dragon_list[i]);
					if (brief.m_uid > 0) {
						result.Add(brief);
					}
				}
				result.Sort((x, y)=>{
					return x.m_jail_action_time.m_start_time.CompareTo(y.m_jail_action_time.m_start_time);
				});
			}
		}


		return result;
	}

	public static JailDetail GetJailDetail(long uid) {
		var detail = new JailDetail();
		var jail_data = UserData.GetJailJson();
		var dragon_list = jail_data["dragon_list"];
		if (JSONObject.IsValid(dragon_list)) {
			for (int i = 0; i < dragon_list.list_count; ++i) {
				var data = dragon_list[i];
				if (JSONObject.IsValid(data)) {
					// The loop does not break, so if several entries share a uid, the last one
					// wins. With no match the fresh JailDetail from above is returned.
					if (data["uid"].l == uid) {
						detail = ParseJailDetail(data);
					}
				}
			}
		}
		return detail;
	}

	/// <summary>
	/// Same mapping as ParseJailBrief, plus the "can_kill" flag stored as the execute status.
	/// </summary>
	private static JailDetail ParseJailDetail(JSONObject jail_data) {
		var detail = new JailDetail();
		if (JSONObject.IsValid(jail_data)) {
			detail.m_execute_status = (int)jail_data["can_kill"].l;
			detail.m_uid = jail_data["uid"].l;
			detail.m_alliance_nickname = jail_data["al_nick"].str;
			detail.m_playr_name = jail_data["uname"].str;
			detail.m_dragon_icon_id = (int)jail_data["dragon_avatar"].l;
			detail.m_dragon_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, detail.m_dragon_icon_id);
			detail.m_dragon_small_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, detail.m_dragon_icon_id);
			detail.m_dragon_name = jail_data["dragon_name"].str;
			detail.m_dragon_level = (int)jail_data["dragon_lv"].l;
			detail.m_dragon_status = (int)jail_data["dragon_status"].l;
			detail.m_dragon_skin_id = jail_data["dragon_image"].n1;
			detail.m_ransom = jail_data["ransom"].l;
			detail.m_jail_time_stamp = new JailTimeStamp();
			detail.m_jail_time_stamp.m_action_id = jail_data["action_id"].l;
			detail.m_jail_time_stamp.m_join_time = (int)jail_data["join_time"].l;
			detail.m_jail_time_stamp.m_can_kill_time = (int)jail_data["can_kill_time"].l;
			detail.m_jail_time_stamp.m_auto_release_time = (int)jail_data["auto_release_time"].l;
			detail.m_jail_action_time = UpdateActionTime(detail.m_jail_time_stamp, detail.m_dragon_status);
			detail.m_kid = jail_data["ksid"].n1;
		}

		return detail;
	}

	//get the max level dragon
	public static JailBrief GetMaxLevelDragon() {
		// Only a strictly higher level replaces the current pick, so the first of equal levels
		// wins. For example, levels 5, 8, 8 return the first level-8 dragon. An empty list returns
		// the fresh brief.
		var max_brief = new JailBrief();
		var result = GetJailBriefList();
		foreach (var brief in result) {
			if (max_brief.m_dragon_level < brief.m_dragon_level) {
				max_brief = brief;
			}
		}
		return max_brief;
	}

	public static JailActionTime UpdateActionTime(JailTimeStamp time_stamp, int dragon_status) {
		var new_action_time = new JailActionTime();
		// Status 3 takes its times from the march action. Status 4 runs from join to can-kill
		// time, status 5 from join to auto-release time. For example, join 1000 and can-kill 4600
		// give a cost of 3600. Any other status returns a fresh JailActionTime.
		switch (dragon_status) {
		case 3: //transport
				//read from march data
			var action_detail = ActionModel.GetActionDetail(time_stamp.m_action_id, 4);
			new_action_time.m_start_time = (int)action_detail.m_time_begin;
			new_action_time.m_end_time = (int)action_detail.m_time_end;
			new_action_time.m_cost_time = (int)action_detail.m_time_cost;
			break;
		case 4:
			new_action_time.m_start_time = time_stamp.m_join_time;
			new_action_time.m_end_time = time_stamp.m_can_kill_time;
			new_action_time.m_cost_time = time_stamp.m_can_kill_time - time_stamp.m_join_time;
			break;
		case 5:
			new_action_time.m_start_time = time_stamp.m_join_time;
			new_action_time.m_end_time = time_stamp.m_auto_release_time;
			new_action_time.m_cost_time = time_stamp.m_auto_release_time - time_stamp.m_join_time;
			break;
		}
		return new_action_time;
	}

/// <summary>
/// get the nearest end  time of all in prison's dragon
/// </summary>
/// <returns>The nearest end time.</returns>
	public static long GetNearestEndTime () {
		var captured_dragons = GetJailBriefList();
		var current_time = TimerManager.GameTime();
		// long.MaxValue stays as the result when no dragon has an end time still in the future, so
		// callers must treat it as "none".
		var nearest_end_time = long.MaxValue;
		foreach (var brief in captured_dragons) {
			var cur_end_time = brief.m_jail_action_time.m_end_time;
			// Ended phases are skipped. For example, at game time 500, end times 400 and 900 yield
			// 900.
			if (cur_end_time - current_time > 0 &&
				cur_end_time < nearest_end_time) {
				nearest_end_time = cur_end_time;
			}
		}
		return nearest_end_time;
	}

	public static long GetLastCheckJailTime(){
		var jail_data = UserData.GetJailJson();
		var time = (long)jail_data["last_check_prison_time"].l;
		return time;
	}

	/// <summary>
	/// Returns the ransom add time of the last entry with a matching uid, or 0 when none matches.
	/// </summary>
	public static long GetRansomAddTimeByUid(long uid) {
		long time = 0; 
		var jail_data = UserData.GetJailJson();
		var dragon_list = jail_data["dragon_list"];
		for (int i = 0; i < dragon_list.list_count; ++i) {
			var data = dragon_list[i];
			if (JSONObject.IsValid(data)) {
				if (data["uid"].l == uid) {
					time = data["ransom_add_time"].l;
				}
			}
		}
		return time;
	}

	public static bool HasNewRansom () {
		var has_new = false;
		var jail_data = UserData.GetJailJson();
		var dragon_list = jail_data["dragon_list"];
		// This is the same field GetLastCheckJailTime reads. A ransom counts as new only if it was
		// added strictly after this time.
		var last_check_time = jail_data["last_check_prison_time"].l;
		for (int i = 0; i < dragon_list.list_count; ++i) {
			var data = dragon_list[i];
			if (JSONObject.IsValid(data)) {
				var ransomAddTime = (long)data["ransom_add_time"].l;
				if (ransomAddTime > last_check_time) {
					has_new = true;
					break;
				}
			}
		}
		return has_new;
	}

	//function
	public static MdNetParam RequestJailInfo(MapTileBase map_tile_base){
		// Owner id, tile id and server id of the tile go in as key0, key1 and key2, in that order.
		var request_param = new MdNetParam (Const.s_server_url, "prison_info", 22, false, false, false, false, false);
		request_param.AddParam ("key0", map_tile_base.m_owner_id);
		request_param.AddParam ("key1", map_tile_base.m_tile_id);
		request_param.AddParam ("key2", map_tile_base.m_server_id);
		return request_param;
	}

	public static MdNetParam RequestUpdateJailCheckTime() {
		// The request carries no parameters.
		var requestParam = new MdNetParam(Const.s_server_url, "update_prison_check_time", 0, false, false, false, false, false);
		return requestParam;
	}

}
