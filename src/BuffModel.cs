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
	/// Sums the player's buff value for buff_id. has_hero picks which buff list is read. Returns 0
	/// when the list is null, invalid or too short.
	/// </summary>
	public static int GetTotalBuff (int buff_id, bool has_hero = true)
	{
		int result = 0;
		JSONObject jSONObject = new JSONObject ();
		if (has_hero) {
			jSONObject = UserData.GetBuffEffectNumJson ();
		} else {
			jSONObject = UserData.GetBuffEffectWithoutDragonJson ();
		}
		if (jSONObject != null && JSONObject.IsValid (jSONObject) && jSONObject.list_count > buff_id) {
			// The stored long is cast to int, so values above the int range are not kept.
			result = (int)jSONObject [buff_id].l;
		}
		return result;
	}

	/// <summary>
	/// Same lookup as GetTotalBuff, but keeps the full long value.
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
		// Buff values are in ten-thousandths, so a buff of 2500 gives a multiplier of 0.75.
		float num = 1f - (float)BuffModel.GetTotalBuff (buff_id, true) / 10000f;
		float num2 = (float)GameData.GetBasicFactor (179) / 10000f;
		// The multiplier never drops below basic factor 179 / 10000. With a floor of 0.2, a buff
		// of 9000 gives 0.2 instead of 0.1.
		num = ((num < num2) ? num2 : num);
		return num;
	}

	/// <summary>
	/// Troop buffs are summed in hundredths and then divided by 100. Categories with no buff ids
	/// keep their default values.
	/// </summary>
	public static TroopBuff GetTotalTroopBuffById (int troop_id, int knight_id = -1)
	{
		GameBaseData.Troop troop = new GameBaseData.Troop ();

		GameBaseData.TroopBuffOrigin troopBuffOrigin = new GameBaseData.TroopBuffOrigin ();

		if (GameData.TryGetTroopById (troop_id, ref troop)) {
			troopBuffOrigin = troop.ab;
		}
		TroopBuff troopBuff = new TroopBuff ();
		List<KnightBuffBrief> list = new List<KnightBuffBrief> ();
		// The commander's march buffs are only added when knight_id is 0 or more.
		if (knight_id >= 0) {
			list = KnightModel.GetKnightDetail (knight_id).m_march_buff_brief;
		}
		if (troopBuffOrigin.attack.Count > 0) {
			int num = 0;
			for (int i = 0; i < troopBuffOrigin.attack.Count; i++) {
				num += BuffModel.GetTotalBuff (troopBuffOrigin.attack [i], true);
				for (int j = 0; j < list.Count; j++) {
					if (troopBuffOrigin.attack [i] == list [j].m_id) {
						// m_num is scaled by 100 to match the buff totals, then floored. For
						// example, 1500 plus 2.5 gives 1750, which becomes 17.5.
						num = Mathf.FloorToInt (num + list [j].m_num * 100f);
						// Removing the entry means each march buff counts at most once, in the
						// first category that uses its id. The break keeps the loop index valid.
						list.RemoveAt (j);
						break;
					}
				}
			}
			troopBuff.m_troop_attack_buff = (float)num / 100f;
		}
		if (troopBuffOrigin.defense.Count > 0) {
			int num2 = 0;
			for (int k = 0; k < troopBuffOrigin.defense.Count; k++) {
				num2 += BuffModel.GetTotalBuff (troopBuffOrigin.defense [k], true);
				for (int l = 0; l < list.Count; l++) {
					if (troopBuffOrigin.defense [k] == list [l].m_id) {
						num2 = Mathf.FloorToInt (num2 + list [l].m_num * 100f);
						list.RemoveAt (l);
						break;
					}
				}
			}
			troopBuff.m_troop_defense_buff = (float)num2 / 100f;
		}
		if (troopBuffOrigin.life.Count > 0) {
			int num3 = 0;
			for (int m = 0; m < troopBuffOrigin.life.Count; m++) {
				num3 += BuffModel.GetTotalBuff (troopBuffOrigin.life [m], true);
				for (int n = 0; n < list.Count; n++) {
					if (troopBuffOrigin.life [m] == list [n].m_id) {
						num3 = Mathf.FloorToInt (num3 + list [n].m_num * 100f);
						list.RemoveAt (n);
						break;
					}
				}
			}
			troopBuff.m_troop_life_buff = (float)num3 / 100f;
		}
		if (troopBuffOrigin.speed.Count > 0) {
			int num4 = 0;
			for (int num5 = 0; num5 < troopBuffOrigin.speed.Count; num5++) {
				num4 += BuffModel.GetTotalBuff (troopBuffOrigin.speed [num5], true);
				for (int num6 = 0; num6 < list.Count; num6++) {
					if (troopBuffOrigin.speed [num5] == list [num6].m_id) {
						num4 = Mathf.FloorToInt (num4 + list [num6].m_num * 100f);
						list.RemoveAt (num6);
						break;
					}
				}
			}
			troopBuff.m_troop_speed_buff = (float)num4 / 100f;
		}
		if (troopBuffOrigin.upkeep.Count > 0) {
			int num7 = 0;
			for (int num8 = 0; num8 < troopBuffOrigin.upkeep.Count; num8++) {
				num7 += BuffModel.GetTotalBuff (troopBuffOrigin.upkeep [num8], true);
				for (int num9 = 0; num9 < list.Count; num9++) {
					if (troopBuffOrigin.upkeep [num8] == list [num9].m_id) {
						num7 = Mathf.FloorToInt (num7 + list [num9].m_num * 100f);
						list.RemoveAt (num9);
						break;
					}
				}
			}
			troopBuff.m_troop_upkeep_buff = (float)num7 / 100f;
		}
		if (troopBuffOrigin.load.Count > 0) {
			int num10 = 0;
			for (int num11 = 0; num11 < troopBuffOrigin.load.Count; num11++) {
				num10 += BuffModel.GetTotalBuff (troopBuffOrigin.load [num11], true);
				for (int num12 = 0; num12 < list.Count; num12++) {
					if (troopBuffOrigin.load [num11] == list [num12].m_id) {
						num10 = Mathf.FloorToInt (num10 + list [num12].m_num * 100f);
						list.RemoveAt (num12);
						break;
					}
				}
			}
			troopBuff.m_troop_load_buff = (float)num10 / 100f;
		}
		return troopBuff;
	}
	//获取城墙特有的troop_troop_buff_id
	public static TroopBuff GetTotalWallBuffById (int troop_id)
	{
		List<GameBaseData.Fort> fortList = GameData.GetFortList ();
		TroopBuff troopBuff = new TroopBuff ();
		// troop_id is used as an index into the fort list. Out of range, an empty TroopBuff is
		// returned. No commander buffs apply here.
		if (fortList.Count > troop_id) {
			GameBaseData.TroopBuffOrigin ab = fortList [troop_id].ab;
			if (ab.attack.Count > 0) {
				int num = 0;
				for (int i = 0; i < ab.attack.Count; i++) {
					num += BuffModel.GetTotalBuff (ab.attack [i], true);
				}
				troopBuff.m_troop_attack_buff = (float)num / 100f;
			}
			if (ab.defense.Count > 0) {
				int num2 = 0;
				for (int j = 0; j < ab.defense.Count; j++) {
					num2 += BuffModel.GetTotalBuff (ab.defense [j], true);
				}
				troopBuff.m_troop_defense_buff = (float)num2 / 100f;
			}
			if (ab.life.Count > 0) {
				int num3 = 0;
				for (int k = 0; k < ab.life.Count; k++) {
					num3 += BuffModel.GetTotalBuff (ab.life [k], true);
				}
				troopBuff.m_troop_life_buff = (float)num3 / 100f;
			}
			if (ab.speed.Count > 0) {
				int num4 = 0;
				for (int l = 0; l < ab.speed.Count; l++) {
					num4 += BuffModel.GetTotalBuff (ab.speed [l], true);
				}
				troopBuff.m_troop_speed_buff = (float)num4 / 100f;
			}
			if (ab.upkeep.Count > 0) {
				int num5 = 0;
				for (int m = 0; m < ab.upkeep.Count; m++) {
					num5 += BuffModel.GetTotalBuff (ab.upkeep [m], true);
				}
				troopBuff.m_troop_upkeep_buff = (float)num5 / 100f;
			}
			if (ab.load.Count > 0) {
				int num6 = 0;
				for (int n = 0; n < ab.load.Count; n++) {
					num6 += BuffModel.GetTotalBuff (ab.load [n], true);
				}
				troopBuff.m_troop_load_buff = (float)num6 / 100f;
			}
		}
		return troopBuff;
	}
}
