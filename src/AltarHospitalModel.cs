/*
 * Computes the state for reviving dead troops at the altar: capacity use, dead troop lists and
 * details, the revive in progress, revive time and gem costs, and the request parameters. Dead
 * counts come from the player's died-troop JSON array, where index i lines up with entry i of
 * GameData's revive troop list. GetDiedDetail and GetBaseTrainTime use troop_id directly as that
 * index. Revive time is a base time scaled down by the sum of the troop's train-speed buffs. The
 * queue counts as full whenever any action fetched with arguments 15 and 0 exists.
 */
using System;
using System.Collections.Generic;
using static GameBaseData;

public class AltarHospitalModel
{

	/// <summary>
	/// Used space is the sum of all dead counts plus the number being revived. For example, a
	/// capacity of 1000 with 600 dead and 200 reviving leaves 200. If used space exceeds capacity,
	/// the space left goes negative.
	/// </summary>
	public static AltarHospitalSpace GetAltarHospitalSpace()
	{
		AltarHospitalSpace newSpace = new AltarHospitalSpace();
		newSpace.m_max = GameData.GetAltarTroopCapacity();
		List<TroopDiedBrief> diedList = GetDiedBriefList();
		newSpace.m_used = 0;
		for (int i = 0; i < diedList.Count; i++)
		{
			newSpace.m_used += diedList[i].m_own;
		}
		TroopReviveBrief reviving = GetRevivingBreif();
		if (reviving.m_id != -1)
		{
			newSpace.m_used += reviving.m_num;
		}
		newSpace.m_left = newSpace.m_max - newSpace.m_used;
		return newSpace;
	}

	//死亡军队

	/// <summary>
	/// 获取所有大与0的死亡士兵
	/// </summary>
	/// <returns></returns>
	public static List<TroopDiedBrief> GetDiedBriefList()
	{
		// Skips entries whose count is 0 or less, and entries whose index is beyond the revive
		// troop list.
		List<TroopDiedBrief> diedList = new List<TroopDiedBrief>();
		List<Troop> reviveTroops = GameData.GetReviveTroopList();
		JSONObject diedJSONObject = UserData.GetTroopDiedJson();
		if (JSONObject.IsValid(diedJSONObject))
		{
			for (int i = 0, cnt = diedJSONObject.list_count; i < cnt; ++i)
			{
				int diedNumber = (int)diedJSONObject[i].l;
				if (diedNumber > 0 && reviveTroops.Count > i)
				{
					TroopDiedBrief diedBrief = new TroopDiedBrief();
					Troop.Attribute attribute = reviveTroops[i].a;
					diedBrief.m_id = attribute.a0;
					diedBrief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, diedBrief.m_id);
					diedBrief.m_category = attribute.a5;
					diedBrief.m_category_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP_CATEGORY, diedBrief.m_category);
					diedBrief.m_tier = attribute.a6;
					diedBrief.m_own = diedNumber;
					diedBrief.m_ethnicity = attribute.a23;
					DocmBaseData.Troop dt = new DocmBaseData.Troop();
					if (DocmData.TryGetTroopById(diedBrief.m_id, ref dt))
					{
						diedBrief.m_name = dt.name;
						diedBrief.m_desc = dt.desc;
						if (!Const.IS_RELEASE)
						{
							diedBrief.m_name = diedBrief.m_id + "-" + diedBrief.m_name;
						}
					}
					diedList.Add(diedBrief);
				}
			}
		}
		// Sorts descending by the key tier*100 - category*10 - ethnicity. For example, tier 3,
		// category 1 and ethnicity 2 give 288, which comes before tier 2, category 0 at 200.
		// Within a tier, the lower category comes first.
		diedList.Sort(delegate(TroopDiedBrief x, TroopDiedBrief y)
		{
			return (y.m_tier * 100 - y.m_category * 10 - y.m_ethnicity).CompareTo(x.m_tier * 100 - x.m_category * 10 - x.m_ethnicity);
		});
		return diedList;
	}

	/// <summary>
	/// 获取单个死亡士兵
	/// </summary>
	/// <param name="troop_id"></param>
	/// <returns></returns>
	public static TroopDiedBrief GetDiedBrief(int troop_id)
	{
		// Returns a default brief when no positive entry has this troop id. Unlike the list
		// builder, it does not fill m_ethnicity or add the id prefix to the name.
		TroopDiedBrief diedBrief = new TroopDiedBrief();
		List<Troop> reviveTroops = GameData.GetReviveTroopList();
		JSONObject diedJSONObject = UserData.GetTroopDiedJson();
		if (JSONObject.IsValid(diedJSONObject))
		{
			for (int i = 0, cnt = diedJSONObject.list_count; i < cnt; ++i)
			{
				int diedNumber = (int)diedJSONObject[i].l;
				if (diedNumber > 0 && reviveTroops.Count > i)
				{
					TroopDiedBrief diedBriefTmp = new TroopDiedBrief();
					// As in the list builder, entries with no matching revive troop are
					// skipped.
					Troop.Attribute attribute = reviveTroops[i].a;
					if (attribute.a0 == troop_id)
					{
						diedBriefTmp.m_id = attribute.a0;
						diedBriefTmp.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, diedBriefTmp.m_id);
						diedBriefTmp.m_category = attribute.a5;
						diedBriefTmp.m_category_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP_CATEGORY, diedBriefTmp.m_category);
						diedBriefTmp.m_tier = attribute.a6;
						diedBriefTmp.m_own = diedNumber;
						DocmBaseData.Troop dt = new DocmBaseData.Troop();
						if (DocmData.TryGetTroopById(diedBriefTmp.m_id, ref dt))
						{
							diedBriefTmp.m_name = dt.name;
							diedBriefTmp.m_desc = dt.desc;
						}
						diedBrief = diedBriefTmp;
						break;
					}
				}
			}
		}
		return diedBrief;
	}

	/// <summary>
	/// 是否有死亡部队
	/// </summary>
	/// <returns></returns>
	public static bool HasDiedTroop()
	{
		// Returns true on the first positive count, without checking the revive troop list.
		bool hasDieBrief = false;
		JSONObject diedJSONObject = UserData.GetTroopDiedJson();
		if (JSONObject.IsValid(diedJSONObject))
		{
			for (int i = 0, cnt = diedJSONObject.list_count; i < cnt; ++i)
			{
				int diedNumber = (int)diedJSONObject[i].l;
				if (diedNumber > 0)
				{
					hasDieBrief = true;
					break;
				}
			}
		}
		return hasDieBrief;
	}

	public static bool HasRevivingTroop()
	{
		return GetRevivingBreif().m_id != -1 ? true : false;
	}

	/// <summary>
	/// 获取死亡士兵详情
	/// </summary>
	/// <param name="troop_id"></param>
	/// <returns></returns>
	public static TroopDetail GetDiedDetail(int troop_id)
	{
		// Returns a default detail when the JSON array is not longer than troop_id. The maximum
		// number of troops that can be revived starts at the dead count. It is then capped by each
		// food or money requirement at floor(own * (1 + reduce) / require). For example, own 1000,
		// reduce 0.2 and require 30 give 40, so 50 dead are capped at 40.
		TroopDetail detail = new TroopDetail();

		List<Troop> reviveTroops = GameData.GetReviveTroopList();

		JSONObject diedJSONObject = UserData.GetTroopDiedJson();
		if (diedJSONObject.list_count > troop_id)
		{
			detail = TrainModel.ParseTroopDetail(reviveTroops[troop_id]);
			detail.m_own = (int)diedJSONObject[troop_id].l;
			int maxNumber = detail.m_own;
			detail.m_max_population_num = maxNumber;
			int limitIndex = -1;
			// Iterates backward so that RemoveAt does not shift entries still to be visited. Every
			// removal lies at a lower index than any recorded limit, so limitIndex is decremented
			// to keep pointing at the same requirement.
			for (int i = detail.m_requirement.Count - 1; i >= 0; i--)
			{
				Requirement re = detail.m_requirement[i];
				switch (re.m_type)
				{
					case (int)TileConstant.RESOURCE_TYPE_FOOD:
					case (int)TileConstant.RESOURCE_TYPE_MONEY:
						if (re.m_require > 0 && re.m_require > re.m_own)
						{
							re.m_meeted = false;
							detail.m_requirement[i] = re;
							// One unaffordable resource forces the maximum to 0 and clears any
							// limit marker already recorded.
							maxNumber = 0;
							limitIndex = -1;
						}
						else if (re.m_require > 0)
						{
							int maxReqNum = UnityEngine.Mathf.FloorToInt(re.m_own * (1 + re.m_reduce_resource) / re.m_require);
							if (maxReqNum < maxNumber)
							{
								maxNumber = maxReqNum;
								limitIndex = i;
							}
						}
						else
						{
							detail.m_requirement.RemoveAt(i);
							limitIndex--;
						}
						break;
					default:
						detail.m_requirement.RemoveAt(i);
						limitIndex--;
						break;
				}
			}
			if (limitIndex >= 0)
			{
				Requirement limitReq = detail.m_requirement[limitIndex];
				limitReq.m_is_the_limit = true;
				detail.m_requirement[limitIndex] = limitReq;
			}
			detail.m_max_train_num = maxNumber;
			detail.m_max_train_time = GetRealTrainTime(troop_id, maxNumber, detail.m_attribute.m_function_type);
			// Sorting happens after the limit flag is written, because the flag travels with its
			// requirement.
			detail.m_requirement.Sort(TrainModel.TroopRequirementCompare);
		}

		return detail;
	}
	//复活士兵

	public static TroopReviveBrief GetRevivingBreif()
	{
		// An m_id of -1 means nothing is being revived. Only the first action is read. When the
		// troop has no text entry, its name falls back to the id string.
		TroopReviveBrief reviveBrief = new TroopReviveBrief();
		reviveBrief.m_id = -1;
		List<ActionDetail> details = ActionModel.GetActionDetailList(15, 0);
		if (details.Count > 0)
		{
			ActionParamTroop troopParam = (ActionParamTroop)(details[0].m_param);
			reviveBrief.m_id = troopParam.m_id;
			reviveBrief.m_num = troopParam.m_num;
			reviveBrief.m_action_id = details[0].m_action_id;
			reviveBrief.action_btn_type = ActionModel.GetActionButtonType(details[0]);
			reviveBrief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, reviveBrief.m_id);
			DocmBaseData.Troop dt = new DocmBaseData.Troop();
			if (!DocmData.TryGetTroopById(reviveBrief.m_id, ref dt))
			{
				dt.name = reviveBrief.m_id.ToString();
			}
			reviveBrief.m_name = dt.name;
			if (!Const.IS_RELEASE)
			{
				reviveBrief.m_name = reviveBrief.m_id + "-" + reviveBrief.m_name;
			}
		}
		return reviveBrief;
	}

	//gems needed

	public static int GetReviveGems(int troop_id, int num)
	{
		// When GetNeedResoruce is true, that is when num is within the affordable maximum, only
		// time is converted to gems. Otherwise the per-troop requirements are multiplied by num,
		// and their resource gems are added to the time gems.
		TroopDetail detail = GetDiedDetail(troop_id);
		bool resourceNeeded = GetNeedResoruce(troop_id, num);
		long needTime = GetRealTrainTime(troop_id, num);
		int gemNeeded = 0;
		if (resourceNeeded)
		{
			gemNeeded = DataUtil.TimeToGem(needTime);
		}
		else
		{
			List<Requirement> reqs = new List<Requirement>();
			foreach (Requirement re in detail.m_requirement)
			{
				Requirement req = new Requirement();
				req.m_type = re.m_type;
				req.m_require = re.m_require * num;
				reqs.Add(req);
			}
			gemNeeded = DataUtil.ResourceToGem(reqs) + DataUtil.TimeToGem(needTime);
		}
		return gemNeeded;
	}

	/// <summary>
	/// 复活士兵是否需要资源
	/// </summary>
	/// <param name="troop_id"></param>
	/// <param name="num"></param>
	/// <returns></returns>
	public static bool GetNeedResoruce(int troop_id, int num)
	{
		// Returns false only when num exceeds the affordable maximum. Exactly reaching the maximum
		// still returns true.
		TroopDetail detail = GetDiedDetail(troop_id);
		bool needMoreResource = true;
		if (num > detail.m_max_train_num)
		{
			needMoreResource = false;
		}
		return needMoreResource;
	}

	/// <summary>
	/// Clears the met and limit flags when require * num exceeds own, and never sets them back to
	/// true.
	/// </summary>
	public static Requirement UpdateRequirementMeet(Requirement req, long num)
	{
		if (req.m_require * num > req.m_own)
		{
			req.m_is_the_limit = false;
			req.m_meeted = false;
		}
		return req;
	}

	/// <summary>
	/// 开始复活士兵
	/// </summary>
	/// <param name="troop_id"></param>
	/// <param name="num"></param>
	/// <returns></returns>
	public static MdNetParam RequestTroopRevive(int troop_id, int num)
	{
		// A queued revive sends the computed time, the Queue method, a fixed 1 as key 4 and 0
		// gems.
		MdNetParam netParam = new MdNetParam(Const.s_server_url, CONST.CIP_ALTAR_REVIVE_TROOP, 0);
		long needTime = GetRealTrainTime(troop_id, num);
		netParam.AddParam(CONST.CIP_CK_KEY_0, troop_id);
		netParam.AddParam(CONST.CIP_CK_KEY_1, num);
		netParam.AddParam(CONST.CIP_CK_KEY_2, needTime);
		netParam.AddParam(CONST.CIP_CK_KEY_3, (int)AltarTrainTimeMethodEnum.Queue);
		netParam.AddParam(CONST.CIP_CK_KEY_4, 1);
		netParam.AddParam(CONST.CIP_CK_KEY_5, 0);
		netParam.AddParam(CONST.CIP_CK_KEY_6, (int)AltarTrainNumberMethodEnum.MarchKeepingTroop);
		return netParam;
	}

	public static MdNetParam RequestInstantTroopRevive(int troop_id, int num)
	{
		// An instant revive sends 0 as the time and as key 3. Key 4 is 1 when GetNeedResoruce is
		// true, and key 5 is the gem cost from GetReviveGems.
		MdNetParam netParam = new MdNetParam(Const.s_server_url, CONST.CIP_ALTAR_REVIVE_TROOP, 0);
		bool resourceNeeded = GetNeedResoruce(troop_id, num);
		int realGem = GetReviveGems(troop_id, num);
		netParam.AddParam(CONST.CIP_CK_KEY_0, troop_id);
		netParam.AddParam(CONST.CIP_CK_KEY_1, num);
		netParam.AddParam(CONST.CIP_CK_KEY_2, 0);
		netParam.AddParam(CONST.CIP_CK_KEY_3, 0);
		netParam.AddParam(CONST.CIP_CK_KEY_4, resourceNeeded == true ? 1 : 0);
		netParam.AddParam(CONST.CIP_CK_KEY_5, realGem);
		netParam.AddParam(CONST.CIP_CK_KEY_6, (int)AltarTrainNumberMethodEnum.MarchKeepingTroop);
		return netParam;
	}

	/// <summary>
	/// 放弃复活士兵
	/// </summary>
	/// <param name="troop_id"></param>
	/// <param name="num"></param>
	/// <returns></returns>
	public static MdNetParam RequestTroopAbandon(int troop_id, int num)
	{
		MdNetParam netParam = new MdNetParam(Const.s_server_url, CONST.CIP_ALTAR_DEAD_TROOP_ABANDON, 0);
		netParam.AddParam(CONST.CIP_CK_KEY_0, troop_id);
		netParam.AddParam(CONST.CIP_CK_KEY_1, num);
		return netParam;
	}

	/// <summary>
	/// 中断复活士兵
	/// </summary>
	/// <param name="action_id"></param>
	/// <returns></returns>
	public static MdNetParam RequestTroopReviveCancel(long action_id)
	{
		MdNetParam netParam = new MdNetParam(Const.s_server_url, CONST.CIP_ALTAR_REVIVE_TROOP_CANCEL, 0);
		netParam.AddParam(CONST.CIP_CK_KEY_0, action_id);
		return netParam;
	}

	/// <summary>
	/// Any revive in progress fills the queue, so only one revive runs at a time.
	/// </summary>
	public static bool IsReviveMaxQueue()
	{
		return HasRevivingTroop();
	}

	public static bool IsReviveAvailable()
	{
		return !IsReviveMaxQueue();
	}

	/// <summary>
	/// Returns 0 when troop_id is outside the list or r.r0 has no more than level rows. Otherwise
	/// the time always comes from row 0, multiplied by num. For example, an a0 of 30 and a num of
	/// 10 give 300.
	/// </summary>
	static long GetBaseTrainTime(int troop_id, int num, int level = 0)
	{
		List<Troop> reviveTroops = GameData.GetReviveTroopList();
		if (reviveTroops.Count > troop_id)
		{
			List<GameBaseData.Requirement> reqs = new List<GameBaseData.Requirement>();
			Troop tp = reviveTroops[troop_id];
			reqs = tp.r.r0;
			if (reqs.Count > level)
			{
				return reqs[0].a0 * num;
			}
		}
		return 0;
	}

	/// <summary>
	/// 获得实际治疗巨养正的时间
	/// </summary>
	/// <param name="troop_id"></param>
	/// <param name="num"></param>
	/// <param name="function_type"></param>
	/// <returns></returns>
	public static long GetRealTrainTime(int troop_id, int num, int function_type = -1)
	{
		// Looks the troop up by id and returns 0 when it is missing. Time uses the same 1/10000
		// formula as alliance research. For example, a base time of 300 with a summed buff of 5000
		// gives 200.
		Troop tp = new Troop();
		if (!GameData.TryGetReviveTroopById(troop_id, ref tp))
		{
			return 0;
		}
		//训练时间总buff
		int buff = 0;
		for (int i = 0; i < tp.ab.train_speed.Count; i++)
		{
			buff += BuffModel.GetTotalBuff(tp.ab.train_speed[i]);
		}
		return Util.CeilToLong(GetBaseTrainTime(troop_id, num) / (1 + (float)buff / 10000.0f));
	}
}
