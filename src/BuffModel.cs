/*
 * Reads the player's buff totals from UserData's buff JSON, indexed by buff id, and turns them
 * into the values callers need. GetTotalBuff and GetTotalBuffLong do the raw lookup, and the
 * time-reduction helper and both troop helpers build on GetTotalBuff. The troop helper sums the
 * configured buff ids for each stat, plus matching march buffs of an optional knight. The wall
 * helper sums only the ids configured for a fort. A stat with no configured ids keeps TroopBuff's
 * default value.
 */
using System.Collections.Generic;
using UnityEngine;

public static class BuffModel
{
	/// <summary>
	/// Buff that gives the number of march queues (RallyFieldModel reads the same buff 44).
	/// </summary>
	public const int BUFF_EFFECT_ID_COLLECT_MARCH_NUM = (int)BUFF_TYPE.QUEUE_NUM;

	/// <summary>
	/// Buffs by what they change. REINFORCE_DISTANCE_ADD widens, in parts per 10000, how far a
	/// player may march to join a rally (the rally field shows the same buff 188).
	/// </summary>
	public enum BuffType
	{
		REINFORCE_DISTANCE_ADD = (int)BUFF_TYPE.MARCH_DISTANCE,
	}

	/// <summary>
	/// Returns 0 when the chosen JSON is null, invalid or has no entry at buff_id. Otherwise the
	/// stored long is cast to int, so use GetTotalBuffLong where a total may not fit in an int.
	/// Passing has_hero as false reads UserData.GetBuffEffectWithoutDragonJson instead.
	/// </summary>
	public static int GetTotalBuff (int buff_id, bool has_hero = true)
	{
		int result = 0;
		// Both branches below replace this empty object, so it only gives the variable a starting
		// value.
		JSONObject jSONObject = new JSONObject ();
		if (has_hero) {
			jSONObject = UserData.GetBuffEffectNumJson ();
		} else {
			jSONObject = UserData.GetBuffEffectWithoutDragonJson ();
		}
		if (jSONObject != null && JSONObject.IsValid (jSONObject) && jSONObject.list_count > buff_id) {
			result = (int)jSONObject [buff_id].l;
		}
		return result;
	}

	/// <summary>
	/// Does the same lookup as GetTotalBuff but keeps the full long value. It returns 0 for an
	/// invalid JSON or an id past the list end.
	/// </summary>
	public static long GetTotalBuffLong (int buff_id, bool has_hero = true)
	{
		long result = 0L;
		JSONObject jSONObject = new JSONObject ();
		if (has_hero) {
			jSONObject = UserData.GetBuffEffectNumJson ();
		} else {
			jSONObject = UserData.GetBuffEffectWithoutDragonJson ();
		}
		if (JSONObject.IsValid (jSONObject) && jSONObject.list_count > buff_id) {
			result = jSONObject [buff_id].l;
		}
		return result;
	}
	//时间缩减比
	public static float GetTimeReducePercentBuff (int buff_id)
	{
		// Buffs are in parts per 10000, so a buff of 3000 gives 1 - 0.3 = 0.7.
		float percent = 1f - (float)BuffModel.GetTotalBuff (buff_id, true) / 10000f;
		// The lower bound comes from basic factor 179, also in parts per 10000. If it were 2000, a
		// buff of 9000 would give 0.1 and be raised to 0.2.
		float min_percent = (float)GameData.GetBasicFactor (179) / 10000f;
		percent = ((percent < min_percent) ? min_percent : percent);
		return percent;
	}

	public static TroopBuff GetTotalTroopBuffById (int troop_id, int knight_id = -1)
	{
		GameBaseData.Troop troop = new GameBaseData.Troop ();

		GameBaseData.TroopBuffOrigin troopBuffOrigin = new GameBaseData.TroopBuffOrigin ();

		if (GameData.TryGetTroopById (troop_id, ref troop)) {
			troopBuffOrigin = troop.ab;
		}
		TroopBuff troopBuff = new TroopBuff ();
		// Knight march buffs are matched by buff id. Each matched entry is removed from this list,
		// so it is added at most once across all six stats.
		List<KnightBuffBrief> list = new List<KnightBuffBrief> ();
		if (knight_id >= 0) {
			list = KnightModel.GetKnightDetail (knight_id).m_march_buff_brief;
		}
		if (troopBuffOrigin.attack.Count > 0) {
			int attack_sum = 0;
			for (int i = 0; i < troopBuffOrigin.attack.Count; i++) {
				attack_sum += BuffModel.GetTotalBuff (troopBuffOrigin.attack [i], true);
				for (int j = 0; j < list.Count; j++) {
					if (troopBuffOrigin.attack [i] == list [j].m_id) {
						// The knight's m_num is scaled by 100 before adding, and the sum is
						// divided by 100 below. Global 500 plus m_num 2.5 gives 500 + 250 = 750,
						// stored as 7.5, and flooring drops any fraction left after scaling.
						attack_sum = Mathf.FloorToInt (attack_sum + list [j].m_num * 100f);
						// Removing and then breaking keeps the index valid and uses up only the
						// first entry with this id. A later stat that lists the same id gets no
						// knight bonus.
						list.RemoveAt (j);
						break;
					}
				}
			}
			// This is only set when the troop lists attack ids; otherwise the field keeps its
			// default.
			troopBuff.m_troop_attack_buff = (float)attack_sum / 100f;
		}
		if (troopBuffOrigin.defense.Count > 0) {
			int defense_sum = 0;
			for (int k = 0; k < troopBuffOrigin.defense.Count; k++) {
				defense_sum += BuffModel.GetTotalBuff (troopBuffOrigin.defense [k], true);
				for (int l = 0; l < list.Count; l++) {
					if (troopBuffOrigin.defense [k] == list [l].m_id) {
						defense_sum = Mathf.FloorToInt (defense_sum + list [l].m_num * 100f);
						list.RemoveAt (l);
						break;
					}
				}
			}
			troopBuff.m_troop_defense_buff = (float)defense_sum / 100f;
		}
		if (troopBuffOrigin.life.Count > 0) {
			int life_sum = 0;
			for (int m = 0; m < troopBuffOrigin.life.Count; m++) {
				life_sum += BuffModel.GetTotalBuff (troopBuffOrigin.life [m], true);
				for (int n = 0; n < list.Count; n++) {
					if (troopBuffOrigin.life [m] == list [n].m_id) {
						life_sum = Mathf.FloorToInt (life_sum + list [n].m_num * 100f);
						list.RemoveAt (n);
						break;
					}
				}
			}
			troopBuff.m_troop_life_buff = (float)life_sum / 100f;
		}
		// Speed, upkeep and load repeat the same steps on the list already trimmed by the earlier
		// stats.
		if (troopBuffOrigin.speed.Count > 0) {
			int speed_sum = 0;
			for (int i = 0; i < troopBuffOrigin.speed.Count; i++) {
				speed_sum += BuffModel.GetTotalBuff (troopBuffOrigin.speed [i], true);
				for (int j = 0; j < list.Count; j++) {
					if (troopBuffOrigin.speed [i] == list [j].m_id) {
						speed_sum = Mathf.FloorToInt (speed_sum + list [j].m_num * 100f);
						list.RemoveAt (j);
						break;
					}
				}
			}
			troopBuff.m_troop_speed_buff = (float)speed_sum / 100f;
		}
		if (troopBuffOrigin.upkeep.Count > 0) {
			int upkeep_sum = 0;
			for (int i = 0; i < troopBuffOrigin.upkeep.Count; i++) {
				upkeep_sum += BuffModel.GetTotalBuff (troopBuffOrigin.upkeep [i], true);
				for (int j = 0; j < list.Count; j++) {
					if (troopBuffOrigin.upkeep [i] == list [j].m_id) {
						upkeep_sum = Mathf.FloorToInt (upkeep_sum + list [j].m_num * 100f);
						list.RemoveAt (j);
						break;
					}
				}
			}
			troopBuff.m_troop_upkeep_buff = (float)upkeep_sum / 100f;
		}
		if (troopBuffOrigin.load.Count > 0) {
			int load_sum = 0;
			for (int i = 0; i < troopBuffOrigin.load.Count; i++) {
				load_sum += BuffModel.GetTotalBuff (troopBuffOrigin.load [i], true);
				for (int j = 0; j < list.Count; j++) {
					if (troopBuffOrigin.load [i] == list [j].m_id) {
						load_sum = Mathf.FloorToInt (load_sum + list [j].m_num * 100f);
						list.RemoveAt (j);
						break;
					}
				}
			}
			troopBuff.m_troop_load_buff = (float)load_sum / 100f;
		}
		return troopBuff;
	}
	//获取城墙特有的troop_troop_buff_id
	public static TroopBuff GetTotalWallBuffById (int troop_id)
	{
		List<GameBaseData.Fort> fortList = GameData.GetFortList ();
		TroopBuff troopBuff = new TroopBuff ();
		if (fortList.Count > troop_id) {
			GameBaseData.TroopBuffOrigin ab = fortList [troop_id].ab;
			if (ab.attack.Count > 0) {
				int attack_sum = 0;
				for (int i = 0; i < ab.attack.Count; i++) {
					attack_sum += BuffModel.GetTotalBuff (ab.attack [i], true);
				}
				// Scaling matches the troop helper, so a summed buff of 1500 is stored as 15.
				troopBuff.m_troop_attack_buff = (float)attack_sum / 100f;
			}
			if (ab.defense.Count > 0) {
				int defense_sum = 0;
				for (int j = 0; j < ab.defense.Count; j++) {
					defense_sum += BuffModel.GetTotalBuff (ab.defense [j], true);
				}
				troopBuff.m_troop_defense_buff = (float)defense_sum / 100f;
			}
			if (ab.life.Count > 0) {
				int life_sum = 0;
				for (int k = 0; k < ab.life.Count; k++) {
					life_sum += BuffModel.GetTotalBuff (ab.life [k], true);
				}
				troopBuff.m_troop_life_buff = (float)life_sum / 100f;
			}
			if (ab.speed.Count > 0) {
				int speed_sum = 0;
				for (int l = 0; l < ab.speed.Count; l++) {
					speed_sum += BuffModel.GetTotalBuff (ab.speed [l], true);
				}
				troopBuff.m_troop_speed_buff = (float)speed_sum / 100f;
			}
			if (ab.upkeep.Count > 0) {
				int upkeep_sum = 0;
				for (int m = 0; m < ab.upkeep.Count; m++) {
					upkeep_sum += BuffModel.GetTotalBuff (ab.upkeep [m], true);
				}
				troopBuff.m_troop_upkeep_buff = (float)upkeep_sum / 100f;
			}
			if (ab.load.Count > 0) {
				int load_sum = 0;
				for (int n = 0; n < ab.load.Count; n++) {
					load_sum += BuffModel.GetTotalBuff (ab.load [n], true);
				}
				troopBuff.m_troop_load_buff = (float)load_sum / 100f;
			}
		}
		return troopBuff;
	}
}
