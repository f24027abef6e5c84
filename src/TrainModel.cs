/*
 * Builds the troop views used by the training screens from the game's troop table, which is
 * re-read on every call; the class itself holds no state. Rows from GameData.GetTroopList go
 * through ParseTroopBrief, ParseAliveTroopBrief or ParseTroopDetail and are then filtered or
 * sorted. GetTroopDetail trims each troop's requirements by their status and works out how many
 * units can be trained now. The gem cost, the training times and the train requests are all built
 * on that result. Some lookups treat troop_id as a list position (GetTroopDetail,
 * GetTroopFunctionType, GetBaseTrainTime), while GetTroopBrief, GetTroopBriefSimpleById and
 * GetRealTrainTime match it by id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static GameBaseData;

public partial class TrainModel {

	/// <summary>
	/// Makes one brief per troop row and sorts them ascending by m_display_order. Owned counts come
	/// from UserData.GetTroopNum, unlike GetAliveTroopBriefList.
	/// </summary>
	public static List<TroopBrief> GetTroopBriefList() {
		List<TroopBrief> troop_briefs = new List<TroopBrief>();

		List<Troop> all_troop_data = GameData.GetTroopList();
		for (int i = 0; i < all_troop_data.Count; i++) {
			troop_briefs.Add(ParseTroopBrief(all_troop_data[i]));
		}

		troop_briefs.Sort((x, y) => {
			return x.m_display_order.CompareTo(y.m_display_order);
		});

		return troop_briefs;
	}

	/// <summary>
	/// Returns true as soon as any row has a22 equal to function_type and a23 equal to ethnicity;
	/// ParseTroopBrief copies these two fields into m_function_type and m_ethnicity. Ethnicity
	/// defaults to 0 and is matched exactly, so there is no -1 wildcard here.
	/// </summary>
	public static bool HasGameTroopOfFunctionType(int function_type, int ethnicity = 0) {
		List<Troop> all_troop_data = GameData.GetTroopList();
		for (int i = 0; i < all_troop_data.Count; i++) {
			Troop.Attribute attribute = all_troop_data[i].a;
			if (function_type == attribute.a22 && ethnicity == attribute.a23) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 战部界面使用：拥有的部队类型
	/// 如果要检索所有的（如战报界面），使用GetTroopBriefList
	/// </summary>
	/// <returns>The troop brief list.</returns>
	/// <param name="function_type">Function type.</param>
	/// <param name="ethnicity">Ethnicity.</param>
	public static List<TroopBrief> GetTroopBriefListByFunctionType(int function_type, int ethnicity = -1) {
		List<TroopBrief> troop_list = new List<TroopBrief>();
		List<TroopBrief> all_troop_briefs = GetTroopBriefList();
		for (int i = 0; i < all_troop_briefs.Count; i++) {
			TroopBrief t = all_troop_briefs[i];
			
			// An ethnicity of -1 matches any ethnicity. In both branches a troop is kept only when
			// m_is_mercenary is 0, and the result keeps GetTroopBriefList's display order.
			if (ethnicity == -1) {
				if (t.m_function_type == function_type
					&& t.m_is_mercenary == 0) {
					troop_list.Add(t);
				}
			} else {
				if (t.m_ethnicity == ethnicity
					&& t.m_function_type == function_type
					&& t.m_is_mercenary == 0) {
					troop_list.Add(t);
				}	
			}
		}
		return troop_list;
	}

    /// <summary>
    /// 战部界面使用：拥有的部队类型
    /// </summary>
    /// <returns>The troop brief list.</returns>
    /// <param name="troops_tier">Function type.</param>
    public static List<TroopBrief> GetTroopBriefListByTroopsTier(int troops_tier)
    {
        List<TroopBrief> troop_list = new List<TroopBrief>();
        List<TroopBrief> all_troop_briefs = GetTroopBriefList();
        for (int i = 0; i < all_troop_briefs.Count; i++)
        {
            TroopBrief t = all_troop_briefs[i];

            // Matches the tier exactly against the full display-ordered list, and mercenaries are
            // not filtered out.
            if (t.m_tier == troops_tier)
            {
                troop_list.Add(t);
            }
        }
        return troop_list;
    }

    /// <summary>
    /// 需要带出战部的部队类型及数量，需要包含援兵
    /// </summary>
    /// <returns>The alive troop brief list.</returns>
    public static List<TroopBrief> GetAliveTroopBriefList() {
		List<TroopBrief> troop_briefs = new List<TroopBrief>();
		
		List<Troop> all_troop_data = GameData.GetTroopList();
		for (int i = 0; i < all_troop_data.Count; i++) {
			troop_briefs.Add(ParseAliveTroopBrief(all_troop_data[i]));
		}
		
		// Sorts descending by tier*100 - category*10 - ethnicity, so higher tiers come first, then
		// lower category, then lower ethnicity. Example: tier 3, category 1, ethnicity 0 gives 290
		// and sorts before tier 2, category 0, ethnicity 0 at 200.
		troop_briefs.Sort((x, y) => {
			long x_order = x.m_tier * 100 - x.m_category * 10 - x.m_ethnicity;
			long y_order = y.m_tier * 100 - y.m_category * 10 - y.m_ethnicity;
			return y_order.CompareTo(x_order);
		});
		
		return troop_briefs;
	}

	/// <summary>
	/// Matches rows by a0, not by list position. When nothing matches, a default-constructed
	/// TroopBrief is returned instead of null.
	/// </summary>
	public static TroopBrief GetTroopBrief(int id) {
		List<Troop> troops = GameData.GetTroopList();
		for (int i = 0; i < troops.Count; i++) {
			if (troops[i].a.a0 == id) {
				return ParseTroopBrief(troops[i]);
			}
		}
		return new TroopBrief();
	}

	/// <summary>
	/// 计算部队在列表中的顺序
	/// </summary>
	/// <returns>The index in troop brief list by I.</returns>
	/// <param name="troop_id">Troop identifier.</param>
	public static int GetIndexInTroopBriefListByID(int troop_id) {
		// The index is a position within the list for the troop's own function type, covering any
		// ethnicity but no mercenaries. A result of -1 means the troop is not in that list.
		TroopDetail td = GetTroopDetail(troop_id);
		List<TroopBrief> troops = GetTroopBriefListByFunctionType(td.m_attribute.m_function_type);
		for (int i = 0; i < troops.Count; i++) {
			if (troops[i].m_id == troop_id) {
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// troop_id is used directly as a list index here. If it is out of range, a default TroopDetail
	/// is returned, and its requirement list is not created. Otherwise the parsed requirements are
	/// trimmed according to their status and then sorted with TroopRequirementCompare.
	/// </summary>
	public static TroopDetail GetTroopDetail(int troop_id) {
		TroopDetail td = new TroopDetail ();
		List<Troop> all_troop_data = GameData.GetTroopList ();
		if (all_troop_data.Count > troop_id) {
			td = ParseTroopDetail (all_troop_data [troop_id]);
			Requirement requirement_temp;

			// 预解析时，去除拥有量限制，训练资源
			if (td.m_requirement_status == (int)REQUIREMENT_STATUS.LACK_PRECONDITION) {
				// Every loop that trims requirements runs backwards, so that RemoveAt does not
				// shift entries that have not been visited yet.
				for (int i = td.m_requirement.Count - 1; i >= 0; i--) {
					switch (td.m_requirement[i].m_type) {
					case (int)REQUIREMENT_TYPE.OWN:
					case (int)REQUIREMENT_TYPE.TRAIN_RESOURCE:
					case 6:
						td.m_requirement.RemoveAt (i);
						break;
					default:
						break;
					}
				}
			} else if (td.m_requirement_status == (int)REQUIREMENT_STATUS.OK) {
				// The trainable count starts at the population cap and is lowered by each resource
				// that cannot pay for that many units.
				int max_population_num = GetTrainPopulation (td.m_attribute.m_function_type);
				td.m_max_population_num = max_population_num;
				int limit_index = -1;
				for (int i = td.m_requirement.Count - 1; i >= 0; i--) {
					requirement_temp = td.m_requirement [i]; 
					switch (requirement_temp.m_type) {
					case (int)REQUIREMENT_TYPE.TRAIN_RESOURCE:
					case (int)REQUIREMENT_TYPE.OWN:
						if (requirement_temp.m_require > 0) {
							// The per-unit cost is divided by 1 plus the reduction, and the units
							// affordable are floor(own / cost). Example: require 50, reduction 0
							// and own 420 give a cost of 50 and 8 units. With a population cap of
							// 10 the count drops to 8, and this entry becomes the limit.
							float resource_need = requirement_temp.m_require / (1 + requirement_temp.m_reduce_resource);
							int current_max_train_num = (int)Mathf.FloorToInt (requirement_temp.m_own / resource_need);
							if (current_max_train_num < max_population_num) {
								max_population_num = current_max_train_num;
								limit_index = i;
							}
						} else {
							//配置为零资源
							td.m_requirement.RemoveAt (i);
							// Removing an entry below a recorded limit moves that limit entry down
							// one slot, so the index is decremented to keep pointing at it. While
							// no limit is set, the index only becomes more negative, and the check
							// after the loop ignores it.
							limit_index = limit_index - 1;
						}
						break;
					default:
						td.m_requirement.RemoveAt (i);
						limit_index = limit_index - 1;
						break;
					}
				}
				// At most one requirement is flagged, the tightest one. If no resource is tighter
				// than the population cap, nothing is flagged.
				if (limit_index >= 0) {
					requirement_temp = td.m_requirement [limit_index];
					requirement_temp.m_is_the_limit = true;
					td.m_requirement [limit_index] = requirement_temp;
				}
				td.m_max_train_num = max_population_num;
				// The stored time is the buffed time for training the whole computed maximum at
				// once.
				td.m_max_train_time = GetRealTrainTime (troop_id, max_population_num, td.m_attribute.m_function_type);
            } else {
				//VIP等级限制，读取人口上限
				td.m_max_population_num = GetTrainPopulation(td.m_attribute.m_function_type);
				// Nothing is capped in this branch. Zero-cost resources and all non-resource
				// entries are dropped, and resources the player holds less of than required are
				// flagged as unmet.
				for (int i = td.m_requirement.Count - 1; i >= 0; i--) {
					requirement_temp = td.m_requirement [i]; 
					switch (td.m_requirement [i].m_type) {
					case (int)REQUIREMENT_TYPE.OWN:
					case (int)REQUIREMENT_TYPE.TRAIN_RESOURCE:
						if (requirement_temp.m_require == 0) {
							td.m_requirement.RemoveAt (i);
						} else if (requirement_temp.m_require > requirement_temp.m_own) {
							requirement_temp.m_meeted = false;
							td.m_requirement [i] = requirement_temp;
						}
						break;
					default:
						td.m_requirement.RemoveAt (i);
						break;
					}
				}
            }
			// The sort runs after flagging, so the limit and unmet marks stay with their entries
			// wherever they end up.
			td.m_requirement.Sort(TroopRequirementCompare);
		}
		return td;
	}

	/// <summary>
	/// Copies only a5 and a6, which ParseTroopBrief uses as category and tier, from the row whose
	/// a0 matches. The scan covers every row, and a miss leaves both at their defaults.
	/// </summary>
	public static TroopBrief GetTroopBriefSimpleById(int troop_id) {
		List<Troop> all_troop_data = GameData.GetTroopList ();
		TroopBrief troop = new TroopBrief();
		for (int i = 0; i < all_troop_data.Count; i++) {
			Troop troop_data = all_troop_data [i];
			if (troop_data.a.a0 == troop_id) {
				troop.m_category = all_troop_data[i].a.a5;
				troop.m_tier = all_troop_data[i].a.a6;
			} 
		}
		return troop;
	}

	/// <summary>
	/// 人口，城防魔法陷阱等在资源之前，兵营建筑，在各资源之后
	/// </summary>
	/// <returns>The requirement compare.</returns>
	/// <param name="x">The x coordinate.</param>
	/// <param name="y">The y coordinate.</param>
	public static int TroopRequirementCompare(Requirement x, Requirement y) {
		// The ascending comparison of GetRequirementPriority puts type 6 first, then training
		// resources, then everything else.
		int x_priority = GetRequirementPriority(x);
		int y_priority = GetRequirementPriority(y);

		return x_priority.CompareTo(y_priority);
	}

	private static int GetRequirementPriority(Requirement x) {
		// The value works out to m_id minus a band offset: 10000 for type 6, 100 for
		// TRAIN_RESOURCE, and 0 otherwise. Example: type 6 with id 3 gives -9997, a training
		// resource with id 2 gives -98, and another type with id 1 gives 1.
		int requirement_priority = - x.m_id;
		if (x.m_type == 6) {
			requirement_priority += 10000;
		} else if (x.m_type == (int)REQUIREMENT_TYPE.TRAIN_RESOURCE) {
			requirement_priority += 100;
		}
		return - requirement_priority;
	}
}

//以下为兵营

public partial class TrainModel {
	public static TroopTrain GetTrainingByFunctionType(int function_type) {
		// An m_id of -1 means no matching training; HasTrainingTroop(int) tests for exactly that
		// value.
		TroopTrain train = new TroopTrain ();
		train.m_id = -1;
		
		List<ActionDetail> action_detail_list = ActionModel.GetActionDetailList ((int)MOVEMENT_TYPE.CAMP, 0); //获取兵营所有动作

        // The loop does not stop at a match, so if several camp actions share the function type,
        // the values of the last one remain.
        for (int i = 0; i < action_detail_list.Count; i++) {
            ActionDetail action_detail = action_detail_list[i];
            // Each camp action's m_param is cast to ActionParamTroop, and a different param type
            // would throw here.
            ActionParamTroop troop_param = (ActionParamTroop)action_detail.m_param;
		
			int action_function_type = TrainModel.GetTroopFunctionType(troop_param.m_id);
			if (action_function_type == function_type) {
				train.m_id = troop_param.m_id;
				train.m_num = troop_param.m_num;
				//解析action部分
				train.m_action_id = action_detail_list[i].m_action_id;
                train.action_btn_type = ActionModel.GetActionButtonType (action_detail);
				train.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, train.m_id);
				
				DocmBaseData.Troop doc_troop = new DocmBaseData.Troop();
				// If the document data has no entry for the troop, the id itself is used as the
				// display name.
				if( !DocmData.TryGetTroopById(train.m_id, ref doc_troop) ){
					doc_troop.name = train.m_id.ToString();
				}
				train.m_name = doc_troop.name;
				// Outside release builds the name is prefixed with the id, for example "12-Name".
				if (!Const.IS_RELEASE) {
					train.m_name = train.m_id + "-" + train.m_name;
				}
			}
		}
		return train;
	}

	/// <summary>
	/// 获取当前正在训练的部队及其相关参数
	/// </summary>
	/// <returns>The current training.</returns>
	public static TroopTrain GetCurTrainingTroop() {
		TroopTrain train = new TroopTrain();
		train.m_id = -1;
		
		List<ActionDetail> action_detail_list = ActionModel.GetActionDetailList ((int)MOVEMENT_TYPE.CAMP, 0); //获取兵营所有动作
		
		// Only the first camp action is read, whatever its function type.
		if(action_detail_list.Count > 0){
			ActionDetail action_detail = action_detail_list[0];
			ActionParamTroop troop_param = (ActionParamTroop)action_detail.m_param;

			train.m_id = troop_param.m_id;
			train.m_num = troop_param.m_num;
			//解析action部分
			train.m_action_id = action_detail.m_action_id;
            train.action_btn_type = ActionModel.GetActionButtonType (action_detail);
			train.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, train.m_id);
			
			DocmBaseData.Troop doc_troop = new DocmBaseData.Troop();
			if( !DocmData.TryGetTroopById(train.m_id, ref doc_troop) ){
				doc_troop.name = train.m_id.ToString();
			}
			train.m_name = doc_troop.name;
			if (!Const.IS_RELEASE) {
				train.m_name = train.m_id + "-" + train.m_name;
			}
		}

		return train;
	}

	public static int GetTroopFunctionType(int troop_id) {
		List<Troop> all_troop_data = GameData.GetTroopList ();
		int function_type = - 1;
		// Returns -1 when troop_id is past the end of the list, and otherwise a22 of the row at
		// that position.
		if (all_troop_data.Count > troop_id) {
			Troop troop = all_troop_data [troop_id];
			function_type = troop.a.a22;
		}
		return function_type;
	}
	
	public static bool HasTrainingTroop(int function_type) {
		return GetTrainingByFunctionType (function_type).m_id != -1;
	}

	public static bool HasTrainingTroop() {
		return ActionModel.GetActionDetailList ((int)MOVEMENT_TYPE.CAMP, 0).Count > 0 ;
	}

	public static bool IsTrainAvailable(int troop_id) {
		return ! IsTrainMaxQueue(troop_id);
	}

	/// <summary>
	/// The queue counts as full whenever any training is running for the troop's function type, so
	/// IsTrainAvailable returns false in that case.
	/// </summary>
	public static bool IsTrainMaxQueue(int troop_id) {
		TroopDetail td = GetTroopDetail (troop_id);
		
		return HasTrainingTroop(td.m_attribute.m_function_type);
	}

    /// <summary>
    /// 获取部队类型数量
    /// </summary>
    /// <returns>The troop type number.</returns>
    public static int GetTroopTypeNum()
    {

		return GameData.GetTroopList ().Count;
	}
	
	/// <summary>
	/// 获取部队tier数量
	/// </summary>
	/// <returns>The troop type number.</returns>
	public static int GetTroopTierNum() {
        List<Troop> all_troop_data = GameData.GetTroopList ();
		// Counts the distinct a6 values, the field that ParseTroopBrief uses as the tier.
		HashSet<int> t = new HashSet<int>();
		for (int i = 0; i < all_troop_data.Count; i++) {
			Troop troop = all_troop_data[i];
			int tier = troop.a.a6;
			if (!t.Contains(tier)) {
				t.Add (tier);
			}
		}
		return t.Count;
	}

	public static int GetTroopMaxTier() {
		List<Troop> all_troop_data = GameData.GetTroopList ();
		// Starting from 0 means an empty table, or one with only non-positive tiers, returns 0.
		int max_tier = 0;
		for (int i = 0; i < all_troop_data.Count; i++) {
			Troop troop = all_troop_data[i];
			int tier = troop.a.a6;
			if (tier > max_tier) {
				max_tier = tier;
			}
		}
		return  max_tier;
	}

	public static int GetTrainGems(int troop_id, int num) {
		TroopDetail troop = TrainModel.GetTroopDetail (troop_id);
        bool need_resource = GetNeedResoruce(troop_id, num);
        long train_time = GetRealTrainTime(troop_id, num);
        int gem = 0;		
        // When num fits within m_max_train_num, resources are paid, and the gems cover only the
        // buffed training time. Otherwise the gems also buy every remaining requirement, scaled by
        // num.
        if (need_resource) {
            gem = DataUtil.TimeToGem(train_time);
        }
        else {
            List<Requirement> res_temp = new List<Requirement>();
            foreach (Requirement res in troop.m_requirement) {
                // Each copy keeps only the type and the total amount for num units, which is what
                // ResourceToGem prices.
                Requirement r = new Requirement();
                r.m_type = res.m_type;
                r.m_require = res.m_require * num;
                res_temp.Add(r);
            }
            gem = DataUtil.ResourceToGem(res_temp) + DataUtil.TimeToGem(train_time);
        }
        
		return gem;
	}

    public static bool GetNeedResoruce (int troop_id, int num)
    {
		TroopDetail troop = TrainModel.GetTroopDetail (troop_id);

		bool need_resource = true;
        // Returns false only when num is larger than the cap GetTroopDetail computed. Only the OK
        // status branch sets that cap.
        if (num > troop.m_max_train_num) {
            need_resource = false;
        }

        return need_resource;	
	}

	public static Requirement UpdateRequirementMeet(Requirement req, int num) {
		// Marks the requirement as unmet, and as not the limit, when num units at the reduced cost
		// exceed the amount owned. Only the returned copy carries the change, so the caller must
		// store it.
		if (req.m_require * num / (req.m_reduce_resource + 1) > req.m_own) {
			req.m_is_the_limit = false;
			req.m_meeted = false;
		}
		return req;
	}

	public static MdNetParam RequestInstantTrainTroop (int troop_id, int num, bool accurate_train=false) {
        // Instant training sends 0 as the time, the resource flag, and the gem price from
        // GetTrainGems. Key 3 in both request variants is TrainTimeToExp of the unbuffed time.
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, NetConst.NET_TRAIN_TROOP, NetPath.NET_SEND_LATER, false);

        long base_train_time = GetBaseTrainTime(troop_id, num);
        int d_gem = DataUtil.TrainTimeToExp(base_train_time);
        int gem = GetTrainGems(troop_id, num);
        bool need_resource = GetNeedResoruce(troop_id, num);
        mdnp.AddParam(NetConst.NET_KEY_0, troop_id);
        mdnp.AddParam(NetConst.NET_KEY_1, num);
        mdnp.AddParam(NetConst.NET_KEY_2, 0);
        mdnp.AddParam(NetConst.NET_KEY_3, d_gem);
        mdnp.AddParam(NetConst.NET_KEY_4, need_resource ? 1 : 0);
        mdnp.AddParam(NetConst.NET_KEY_5, gem);
        mdnp.AddParam(NetConst.NET_KEY_6, accurate_train ? 1 : 0);

        return mdnp;
	}
	
	public static MdNetParam RequestTrainTroop(int troop_id, int num, bool accurate_train = false) {
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, NetConst.NET_TRAIN_TROOP, NetPath.NET_SEND_LATER, false);
		
		// The ordinary request sends the buffed time, a resource flag fixed at 1 and a gem price
		// of 0.
		long base_train_time = GetBaseTrainTime(troop_id, num);
		long train_time = GetRealTrainTime(troop_id, num);
		
		int d_gem = DataUtil.TrainTimeToExp(base_train_time);
		mdnp.AddParam(NetConst.NET_KEY_0, troop_id);
		mdnp.AddParam(NetConst.NET_KEY_1, num);
		mdnp.AddParam(NetConst.NET_KEY_2, train_time);
		mdnp.AddParam(NetConst.NET_KEY_3, d_gem);
		mdnp.AddParam(NetConst.NET_KEY_4, 1);
		mdnp.AddParam(NetConst.NET_KEY_5, 0);
		mdnp.AddParam(NetConst.NET_KEY_6, accurate_train ? 1 : 0);
		
		return mdnp;
	}

	public static MdNetParam RequestDismissTroop(int troop_id, int num) {
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, NetConst.NET_DISMISS_TROOP, NetPath.NET_SEND_LATER, false);
		
		mdnp.AddParam(NetConst.NET_KEY_0, troop_id);
		mdnp.AddParam(NetConst.NET_KEY_1, num);
		
		return mdnp;
	}
	
	public static MdNetParam RequestTroopTrainCancel(long action_id) {
        MdNetParam mdnp = new MdNetParam(Const.s_server_url, NetConst.NET_CANCEL_TROOP, NetPath.NET_SEND_LATER, false);
		
		mdnp.AddParam(NetConst.NET_KEY_0, action_id);
		
		return mdnp;
	}
}

//以下为工具

public partial class TrainModel {
	/// <summary>
	/// The occupy and attack orders are set only in this parser, not in ParseAliveTroopBrief.
	/// </summary>
	private static TroopBrief ParseTroopBrief(Troop data) {
		TroopBrief tb = new TroopBrief ();

		Troop.Attribute a = data.a;
		tb.m_id = a.a0;
		tb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, tb.m_id);
		tb.m_load = a.a4;
		tb.m_category = a.a5;
		tb.m_category_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP_CATEGORY, tb.m_category);
		tb.m_tier = a.a6;
		tb.m_display_order = a.a16;
		tb.m_own = UserData.GetTroopNum(tb.m_id);
		tb.m_can_train = DataUtil.IsRequireMeeted (data.r, 0);

        DocmBaseData.Troop troop = new DocmBaseData.Troop();
		if( !DocmData.TryGetTroopById(tb.m_id, ref troop) ){
			troop.name = tb.m_id.ToString();
		}
		tb.m_name = troop.name;
        tb.m_desc = troop.desc;
		
		tb.m_function_type = a.a22;
		tb.m_ethnicity = a.a23;
		tb.m_occupy_order = a.a24;
		tb.m_attack_order = a.a25;
		return tb;
	}
	
	private static TroopBrief ParseAliveTroopBrief(Troop data) {
		TroopBrief tb = new TroopBrief ();
		
		Troop.Attribute a = data.a;
		tb.m_id = a.a0;
		tb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, tb.m_id);
		tb.m_load = a.a4;
		tb.m_category = a.a5;
		tb.m_category_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP_CATEGORY, tb.m_category);
		tb.m_tier = a.a6;
		tb.m_display_order = a.a16;
		// Apart from the missing occupy and attack orders, this parser differs from
		// ParseTroopBrief only in taking the owned count from GetAliveTroopNum.
		tb.m_own = UserData.GetAliveTroopNum(tb.m_id);

		tb.m_can_train = DataUtil.IsRequireMeeted (data.r, 0);
		
		DocmBaseData.Troop troop = new DocmBaseData.Troop();
		if( !DocmData.TryGetTroopById(tb.m_id, ref troop) ){
			troop.name = tb.m_id.ToString();
		}
		tb.m_name = troop.name;
        tb.m_desc = troop.desc;
		
		tb.m_function_type = a.a22;
		tb.m_ethnicity = a.a23;

		return tb;
	}

	public static TroopDetail ParseTroopDetail(Troop data) {
		TroopDetail td = new TroopDetail ();
		td.m_attribute = new TroopAttribute ();
		td.m_requirement = new List<Requirement> ();
		Troop.Attribute troop_attribute = data.a;
		td.m_id = troop_attribute.a0;
		td.m_icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, td.m_id);
		td.m_attribute.m_load = troop_attribute.a4;
		td.m_attribute.m_category = troop_attribute.a5;
		td.m_attribute.m_tier=troop_attribute.a6;
        
        // Only an a7 value of exactly 1 counts as trainable.
        td.m_attribute.m_can_train = troop_attribute.a7 == 1;
		td.m_attribute.m_upkeep = troop_attribute.a8;
		td.m_attribute.m_force = troop_attribute.a9;
		List<int> weak_list = troop_attribute.a10;

        // Label 25 stays as the text when the list is empty. Otherwise the first type name
        // replaces it, and each later name is appended through label 28. A type with no document
        // entry shows its id instead.
        td.m_attribute.m_weak_vs = DocmData.GetLabel(25);

        //解析弱点
		DocmBaseData.TroopType troop_type = new DocmBaseData.TroopType();
        if (weak_list.Count > 0) {
			if( !DocmData.TryGetTroopTypeById(weak_list[0], ref troop_type) ){
				troop_type.name = weak_list[0].ToString();
			}
            td.m_attribute.m_weak_vs = troop_type.name;
            for (int i = 1, len = weak_list.Count; i < len; i++) {
                if (!DocmData.TryGetTroopTypeById(weak_list[i], ref troop_type)) {
                    troop_type.name = weak_list[i].ToString();
                }
                td.m_attribute.m_weak_vs += DocmData.GetEscLabel(28, troop_type.name);
            }
        }

        //解析优势
        List<int> strong_vs_list = troop_attribute.a11;

        td.m_attribute.m_strong_vs = DocmData.GetLabel(25);

        if (strong_vs_list.Count > 0)
        {
            if (!DocmData.TryGetTroopTypeById(strong_vs_list[0], ref troop_type))
            {
                troop_type.name = strong_vs_list[0].ToString();
            }
            td.m_attribute.m_strong_vs = troop_type.name;
            for (int i = 1, len = strong_vs_list.Count; i < len; i++)
            {
                if (!DocmData.TryGetTroopTypeById(strong_vs_list[i], ref troop_type))
                {
                    troop_type.name = strong_vs_list[i].ToString();
                }
                td.m_attribute.m_strong_vs += DocmData.GetEscLabel(28, troop_type.name);
            }
        }

        if (!DocmData.TryGetTroopTypeById(td.m_attribute.m_category, ref troop_type)) {
			troop_type.name = td.m_attribute.m_category.ToString();
		}
		td.m_attribute.m_category_desc = troop_type.name;

		td.m_attribute.m_display_order = troop_attribute.a16;

		td.m_attribute.m_star_attack = troop_attribute.a18;
		td.m_attribute.m_star_denfense = troop_attribute.a19;
		td.m_attribute.m_star_health = troop_attribute.a20;
		td.m_attribute.m_star_speed = troop_attribute.a21;

		td.m_attribute.m_function_type = troop_attribute.a22;

		td.m_attribute.m_is_strategy = false;
		
		//解析需求
		float train_speed_buff = 0;
		List<int> train_buff_list = data.ab.train_rss;
		if(train_buff_list!=null){
			for(int i=0;i<train_buff_list.Count;i++){
				train_speed_buff += BuffModel.GetTotalBuff(train_buff_list[i]);
			}	
		}

		CheckRequirement cr = DataUtil.ParseRequireList (data.r, 0, train_speed_buff / 10000f);
		td.m_requirement = cr.m_require_list;
		td.m_requirement_status = (int)cr.m_check_result;
		td.m_time_cost = cr.m_time;

		td.m_own = UserData.GetTroopNum (td.m_id);

		DocmBaseData.Troop troop = new DocmBaseData.Troop();
		if( !DocmData.TryGetTroopById(td.m_id, ref troop) ){
			troop.name = td.m_id.ToString();
		}
		td.m_name = troop.name;
        td.m_desc = troop.desc;

		return td;
	}

	public static long GetBaseTrainTime(int troop_id, int num) {
		List<Troop> all_troop_data = GameData.GetTroopList();
		if (all_troop_data.Count > troop_id) {
			List <GameBaseData.Requirement> require_list;
			Troop troop = all_troop_data [troop_id];
			require_list = troop.r.r0;
			if (require_list.Count > 0) {
				// Uses a0 of the first r0 entry as the per-unit base time. The cast to long
				// happens before the multiplication by num, so large batches are computed in 64
				// bits. A missing row or an empty list logs an error and yields 0.
				return (long)require_list [0].a0 * num;
			} else {
				Debug.LogError ("train troop time is null");
				return 0;
			}
		} else {
			Debug.LogError ("train troop time is null");
			return 0;
		}
	}

    public static long GetRealTrainTime(int troop_id, int num, int function_type = -1)
    {
        Troop troop = new Troop();
        // Looks the troop up by id rather than by position, and returns 0 for an unknown troop.
        if (!GameData.TryGetTroopById(troop_id, ref troop))
        {
            return 0;
        }
        int buff = 0;
        for (int i = 0; i < troop.ab.train_speed.Count; i++)
        {
            buff += BuffModel.GetTotalBuff(troop.ab.train_speed[i]);
        }

        float delta = BuffModel.GetTimeReducePercentBuff((int)BUFF_TYPE.TRAIN_TIME_REDUCE_PERCENT);//全部兵种的训练时间

        // The base time is divided by 1 plus the speed buffs in ten-thousandths, multiplied by
        // delta, and rounded up. Example: a base of 1000, buffs of 2500 and a delta of 0.9 give
        // 1000 / 1.25 * 0.9 = 720.
        return Util.CeilToLong((float)(GetBaseTrainTime(troop_id, num)) / (1 + buff / 10000.0f) * delta);
    }

    public static int GetTrainPopulation (int function_type) {
        // This default applies only to function types outside the four camps. The global
        // POPULATION_CAPICATY buff (all troop kinds) is added either way.
        BUFF_TYPE buff_type = BUFF_TYPE.INFANTRY_TRAIN_SPEED;
        switch ((BUILDING_FUNCTION_TYPE)function_type) {
            case BUILDING_FUNCTION_TYPE.CAMP_ARC:
                buff_type = BUFF_TYPE.REMOTE_POPULATION;
                break;
            case BUILDING_FUNCTION_TYPE.CAMP_CAV:
                buff_type = BUFF_TYPE.SOWAR_POPULATION;
                break;
            case BUILDING_FUNCTION_TYPE.CAMP_INF:
                buff_type = BUFF_TYPE.INFANTRY_POPULATION;
                break;
            case BUILDING_FUNCTION_TYPE.CAMP_SIE:
                buff_type = BUFF_TYPE.SIEGE_POPULATION;
                break;
        }

        // The cap is made only of buff totals; this method adds no base population.
        int max_num = BuffModel.GetTotalBuff((int)buff_type);

        //添加全部兵种增减加成
        max_num += BuffModel.GetTotalBuff((int)BUFF_TYPE.POPULATION_CAPICATY);

        return max_num;
    }

    public static int GetTroopCategory(int troop_id) {
		List<Troop> all_troop_data = GameData.GetTroopList();
		// If the index is out of range, an error is logged and category 0 is returned.
		if (all_troop_data.Count > troop_id) {
			Troop troop = all_troop_data[troop_id];
			return troop.a.a5;
		} else {
			Debug.LogError("get troop type wrong");
			return 0;
		}
	}
	
	/// <summary>
	/// Returns 0 when troop_id is out of range. GetTroopSpeed and GetTroopForce work the same way.
	/// </summary>
	public static int GetTroopLoad(int troop_id) {
		List<Troop> all_troop_data = GameData.GetTroopList ();
		if (all_troop_data.Count > troop_id) {
			Troop troop = all_troop_data[troop_id];
			return troop.a.a4;
		} else {
			return 0;
		}
	}
	
	public static int GetTroopSpeed(int troop_id) {
		List<Troop> all_troop_data = GameData.GetTroopList ();
		if (all_troop_data.Count > troop_id) {
			Troop troop = all_troop_data [troop_id];
			return troop.a.a3;
		} else {
			return 0;
		}
	}

    private static int GetTroopForce(int troop_id) {
		List<Troop> all_troop_data = GameData.GetTroopList ();
		if (all_troop_data.Count > troop_id) {
			Troop troop = all_troop_data [troop_id];
			return troop.a.a9;
		} else {
			return 0;
		}
	}

    public static int GetTroopSpeedBuff(int troop_id, bool has_hero = true)
    {
        int speed_buff = 0;
        List<Troop> all_troop_data = GameData.GetTroopList();
        if (all_troop_data.Count > troop_id)
        {
            List<int> speed_buff_list;
            Troop troop = all_troop_data[troop_id];
            // Adds up every buff listed in ab.speed and passes has_hero through to each lookup. An
            // out-of-range id gives 0.
            speed_buff_list = troop.ab.speed;
            for (int i = 0; i < speed_buff_list.Count; i++)
            {
                speed_buff += BuffModel.GetTotalBuff(speed_buff_list[i], has_hero);
            }
        }
        return speed_buff;
    }

    public static int GetTroopListForce(List<TroopBrief> troop_list) {
		int force = 0;
		for (int i = 0; i < troop_list.Count; i++) {
			// Only m_dead_num is multiplied by the per-unit force; the owned count is not used.
			force += troop_list[i].m_dead_num * GetTroopForce(troop_list[i].m_id);
		}
		return force;
	}
}
