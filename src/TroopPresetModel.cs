/*
 * Loads the player's saved troop ratio presets, compares them, checks them against the troops the
 * player owns, and builds the save, rename and reset requests. GetTroopPresetById fetches a
 * preset's JSON from UserData, and ParseTroopPreset lays it over TrainModel's full brief list.
 * Every preset therefore lists every troop, and troops the preset does not mention have a plan
 * rate of 0. Rates are in ten-thousandths of a troop maximum, such as GetMaxTroopNum. Preset ids
 * run from 1 up to the count granted by the VIP bonus.
 */
using System;
using System.Collections.Generic;

public partial class TroopPresetModel {

	/// <summary>
	/// 兵种是否满足配比
	/// </summary>
	/// <returns><c>true</c>, if preset has set was soldiersed, <c>false</c> otherwise.</returns>
	/// <param name="troop_preset">Troop preset.</param>
	public static bool TroopNumIsMeet(int troop_preset_id, long max_troop_num) {
		// The preset is reloaded from UserData on every call. A preset with no troops returns
		// true.
		TroopPreset troop_preset = GetTroopPresetById(troop_preset_id);
		
		for (int i = 0; i < troop_preset.m_troop_list.Count; i++) {
			long troop_num = troop_preset.m_troop_list [i].m_own;
			// Example: a rate of 2500 with a maximum of 40000 plans 10000 units, so owning 9000
			// fails the check.
			long plan_num = troop_preset.m_troop_list [i].m_plan_rate * max_troop_num / 10000L;
			if (troop_num < plan_num) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// 获取预设量
	/// </summary>
	/// <returns>The troop preset number.</returns>
	public static int GetTroopPresetNum() {
		
		// Returns the value of the first VIP bonus whose id is TROOP_PRESET_NUM, or 0 if the
		// player's VIP level has no such bonus.
		VipBrief vip_brief = VipModel.GetVipBrief(VipModel.GetSelfVIPLevel());
		for (int i = 0; i < vip_brief.m_vip_bonus.Count; i++) {
			if (vip_brief.m_vip_bonus[i].m_id == (int)BUFF_TYPE.TROOP_PRESET_NUM) {
				return (int)vip_brief.m_vip_bonus[i].m_val;
			} 
		}
		return 0;
	}

	/// <summary>
	/// 获取预设方案目录
	/// </summary>
	/// <returns>The troop preset by identifier.</returns>
	/// <param name="troop_preset_id">Troop preset identifier.</param>
	public static TroopPreset GetTroopPresetById(int troop_preset_id) {
		TroopPreset troop_preset = new TroopPreset ();
		JSONObject troop_preset_json = UserData.GetTroopPresetById(troop_preset_id);
		
		troop_preset = ParseTroopPreset (troop_preset_id, troop_preset_json);
		return troop_preset;
	} 

	/// <summary>
	/// 是否是同一个部队列表
	/// </summary>
	/// <returns><c>true</c>, if troop preset was thesamed, <c>false</c> otherwise.</returns>
	/// <param name="last_preset">Last preset.</param>
	/// <param name="cur_preset">Current preset.</param>
	public static bool IsTheSameTroopPreset(TroopPreset last_preset, TroopPreset cur_preset) {
		// Checks only one direction: every troop in last_preset must appear in cur_preset with the
		// same rate. Troops found only in cur_preset are not examined. If cur_preset has no
		// troops, the inner loop never runs and the result is true.
		for (int i = 0; i < last_preset.m_troop_list.Count; i++) {
			bool has_troop = false;
			for (int j = 0; j < cur_preset.m_troop_list.Count; j++) {
				if (last_preset.m_troop_list[i].m_id == cur_preset.m_troop_list[j].m_id) {
					has_troop = true;
					if (last_preset.m_troop_list[i].m_plan_rate != cur_preset.m_troop_list[j].m_plan_rate) {
						return false;
					}
				}
				if (j == cur_preset.m_troop_list.Count - 1 && ! has_troop) {
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// 获取预设列表
	/// </summary>
	/// <returns>The troop preset list.</returns>
	public static List<TroopPreset> GetTroopPresetList() {
		List<TroopPreset> preset_list = new List<TroopPreset>();

		int preset_num = GetTroopPresetNum ();
		// Ids start at 1, so a count of 0 gives an empty list.
		for (int i = 1; i <= preset_num; i++) {
			preset_list.Add(GetTroopPresetById(i));
		}

		return preset_list;
	}

	public static bool HasReachTroopPresetVipLevel() {
		bool result = VipModel.HasReachVipLevel (BUFF_TYPE.TROOP_PRESET_NUM);
		return result;
	}
	
	public static int GetUnlockTroopPresetCount() {
		// Reads the unlocked count from the buff total, not from the VIP bonus list used by
		// GetTroopPresetNum.
		int plan_cnt = BuffModel.GetTotalBuff((int)BUFF_TYPE.TROOP_PRESET_NUM);
		return plan_cnt;
	}
}

public partial class TroopPresetModel {
	private static TroopPreset ParseTroopPreset(int troop_preset_id, JSONObject troop_preset_json) {
		TroopPreset troop_preset = new TroopPreset ();
		troop_preset.m_id = troop_preset_id;
        // The document name is the default, and it is replaced only by a non-empty "name" in the
        // saved JSON.
        troop_preset.m_preset_name = DocmData.GetTroopPlanNameById(troop_preset_id);
		List<TroopBrief> troops = GetTroopBriefList ();
		if (JSONObject.IsValid (troop_preset_json)) {
			if (troop_preset_json.HasField("name") && JSONObject.IsValid(troop_preset_json["name"]) && !troop_preset_json["name"].str.Equals(string.Empty)) {
				troop_preset.m_preset_name = troop_preset_json ["name"].str;
			}
			if (troop_preset_json.HasField("preset_scheme")) {
				JSONObject preset_json = troop_preset_json["preset_scheme"];
				for (int i = 0; i < troops.Count; i++) {
					// Rates in "preset_scheme" are keyed by the troop id as a string, and troops
					// without a key keep their default rate.
					if (preset_json.HasField(troops[i].m_id.ToString())) {
						TroopBrief troop_temp = troops[i];
						troop_temp.m_plan_rate = preset_json[troops[i].m_id.ToString()].n1;
						troops[i] = troop_temp;
					}
				}
			}
		}

		troops.Sort((x,y) => {
			// Troops that both have a positive rate, or that have equal rates, are ordered by the
			// same tier, category and ethnicity key as GetAliveTroopBriefList. Otherwise the
			// higher rate comes first, so a troop at 3000 sorts ahead of one at 0.
			if ((x.m_plan_rate > 0 && y.m_plan_rate > 0) || x.m_plan_rate == y.m_plan_rate) {
				return (y.m_tier * 100 - y.m_category * 10 - y.m_ethnicity).CompareTo(x.m_tier * 100 - x.m_category * 10 - x.m_ethnicity);
			} else {
				return y.m_plan_rate.CompareTo(x.m_plan_rate);
			}
		});

		troop_preset.m_troop_list = troops;

		return troop_preset;
	}

	private static List<TroopBrief> GetTroopBriefList() {
		List<TroopBrief> all_troop_list = TrainModel.GetTroopBriefList ();

		return all_troop_list;
	}

	/// <summary>
	/// 检查配置是否为空
	/// </summary>
	/// <returns><c>true</c>, if preset has set was emptyed, <c>false</c> otherwise.</returns>
	/// <param name="troop_preset">Troop preset.</param>
	public static bool PresetHasSet(TroopPreset troop_preset) {
		for (int i = 0; i < troop_preset.m_troop_list.Count; i++) {
			// Returns true if any troop has a positive rate. A preset with all rates at 0, or with
			// no troops, counts as empty.
			if (troop_preset.m_troop_list[i].m_plan_rate > 0) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 获取部队最大数量
	/// </summary>
	/// <returns>The max troop number.</returns>
	public static long GetMaxTroopNum() {
        long max_troop_num = MarchSelectModel.GetTroopsLimit(true, -1, (int)TROOP_TYPE_CAN_MARCH.BOTH);
		return max_troop_num;
	}

	public static void ClearTroopPreset(TroopPreset troop_preset) {
		for (int i = 0; i < troop_preset.m_troop_list.Count; i++) {
			// Each rate is reset on a copy, and the copy is written back into the preset's list.
			TroopBrief troop_temp = troop_preset.m_troop_list[i];
			troop_temp.m_plan_rate = 0;
			troop_preset.m_troop_list[i] = troop_temp;
		}
	}
}

/// <summary>
/// 网络部分
/// </summary>
public partial class TroopPresetModel {
	public static MdNetParam RequestResetTroopPreset(int troop_preset_id) {
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, NetConst.NET_RESET_TROOP_PRESET, NetPath.NET_SEND_LATER, false);
		
		mdnp.AddParam(NetConst.NET_KEY_0, troop_preset_id);
		
		return mdnp;
	}

	public static MdNetParam RequestSaveTroopPreset (int troop_preset_id, List<TroopBrief> troop_list) {
		string troop_id_list = string.Empty;
		// Builds "id:rate" pairs joined by commas, with no trailing comma. For example, troops 1
		// and 2 at rates 5000 and 0 give "1:5000,2:0", and an empty list gives an empty string.
		for (int i = 0; i < troop_list.Count; i++) {
			if (i < troop_list.Count - 1) {
				troop_id_list = troop_id_list + troop_list[i].m_id + ":" + troop_list[i].m_plan_rate + ",";
			} else {
				troop_id_list = troop_id_list + troop_list[i].m_id + ":" + troop_list[i].m_plan_rate;
			}
		}
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, NetConst.NET_EDIT_TROOP_PRESET, NetPath.NET_SEND_LATER, false);
		
		mdnp.AddParam(NetConst.NET_KEY_0, troop_preset_id);
		mdnp.AddParam(NetConst.NET_KEY_1, troop_id_list);
		
		return mdnp;
	}

	public static MdNetParam RequestRenameTroopPreset (int troop_preset_id, string name) {
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, NetConst.NET_EDIT_TROOP_PRESET_NAME, NetPath.NET_SEND_LATER, false);
		
		mdnp.AddParam(NetConst.NET_KEY_0, troop_preset_id);
		mdnp.AddParam(NetConst.NET_KEY_1, name);

		return mdnp;
	}
}
