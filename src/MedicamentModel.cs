/*
 * Static helpers that turn the player's medicament, material and monster-core data from UserData
 * into model objects, combine them with static game tables and buff totals, and build request
 * parameters for the server. Reads go through ParseMedicament, ParseMedicamentMaterial and
 * ParseMonsterCore, which read positional JSON fields and then fill display order, prices, names
 * and icons from EquipData, DocmData and GameData. List getters filter and sort these parsed
 * objects, and cost helpers scale times by buff totals and turn what remains into gems. The
 * Request methods only pack values into an MdNetParam under positional keys. The only shared state
 * is a cached filter list and a flag that decides whether GetAllMedicamentFilterItemList rebuilds
 * it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MedicamentModel
{
	/// <summary>
	/// Starts true so the first GetAllMedicamentFilterItemList call builds the list; while it stays
	/// true, every call rebuilds it and drops selections written by SetMedicamentFilterItemList.
	/// </summary>
	private static bool m_need_reset_filter = true;
	private static  List<FilterItem> medicament_filter_list = new List<FilterItem>();

	/// <summary>
	/// Reads the grid's "limit" field; a missing or invalid grid object, or no such field, gives 0.
	/// </summary>
	public static int GetMedicamentPackLimit()
	{
		int result = 0;
		
		JSONObject medicament_grid_json = UserData.GetMedicamentGrid();
		if (JSONObject.IsValid(medicament_grid_json) && medicament_grid_json.HasField("limit"))
		{
			result = medicament_grid_json["limit"].n1;
		}
		
		return result;
	}
	
	public static int GetMedicamentPackCost()
	{
		int result = 0;
		
		JSONObject medicament_grid_json = UserData.GetMedicamentGrid();
		if (JSONObject.IsValid(medicament_grid_json) && medicament_grid_json.HasField("cost"))
		{
			result = medicament_grid_json["cost"].n1;
		}
		
		return result;
	}
	
	public static Item GetMedicamentPackSlotUnlockItem()
	{
		Item result = null;

		int item_id = 1667;
		result = ItemModel.GetItemById(item_id);

		return result;
	}
	
	/// <summary>
	/// Both values fall back to 0, so with no grid data this is false (0 &gt; 0 fails).
	/// </summary>
	public static bool HasEmptySlotInPackage()
	{
		return (GetMedicamentPackLimit() > GetMedicamentPackCost());
	}
	
	/// <summary>
	/// Returns the shared list itself, not a copy, so changes by the caller show up in later calls
	/// until the next rebuild.
	/// </summary>
	public static List<FilterItem> GetAllMedicamentFilterItemList()
	{
		if (MedicamentFilterNeedReset())
		{
			medicament_filter_list = BuffInfoModel.GetAllFilterItemList();
		}
		
		return medicament_filter_list;
	}
	
	/// <summary>
	/// Result index 0 holds the buffs of all medicaments summed by buff id, and each later entry is
	/// one medicament's own buff list, with empty lists skipped. Example: A has {id 5: 10} and B
	/// has {id 5: 20, id 7: 3}, giving [{5: 30, 7: 3}, A's list, B's list].
	/// </summary>
	public static List<List<BuffReward>> GetTotalBoostByMedicamentList(List<Medicament> medicament_list)
	{
		List<List<BuffReward>> result_list = new List<List<BuffReward>>();
		List<BuffReward> total_boost = new List<BuffReward>();
		Dictionary<int, BuffReward> buff_dic = new Dictionary<int, BuffReward>();

		for (int i = 0; i < medicament_list.Count; i++)
		{	
			Medicament medicament = medicament_list[i];
			for (int k = 0; k < medicament.m_buff_list.Count; k++)
			{	
				BuffReward buff = medicament.m_buff_list[k];
				// Buffs with the same id are summed in place: the stored value is removed, its
				// value increased, then re-added. BuffReward is a struct, so the stored value is a
				// copy, and each medicament's own list appended below keeps its values.
				if (buff_dic.ContainsKey(buff.m_id))
				{
					BuffReward old_buff = buff_dic[buff.m_id];
					buff_dic.Remove(buff.m_id);
					old_buff.m_val += buff.m_val;
					buff_dic.Add(old_buff.m_id, old_buff);
				}
				else
				{
					buff_dic.Add(buff.m_id, buff);
				}
			}
		}

		// Totals come out in dictionary enumeration order, not in the order the buffs first
		// appeared.
		foreach (var kvp in buff_dic) 
		{
			total_boost.Add(kvp.Value);
		}
		result_list.Add(total_boost);

		for (int i = 0; i < medicament_list.Count; i++)
		{
			if (medicament_list[i].m_buff_list.Count > 0)
			{
				result_list.Add(medicament_list[i].m_buff_list);
			}
		}

		return result_list;
	}
	
	/// <summary>
	/// Copies only m_selected, matching entries by index, so filter_list must have at least as many
	/// items as the cached list and in the same order. Each element is written back so the change
	/// holds even when FilterItem is a value type.
	/// </summary>
	public static void SetMedicamentFilterItemList(List<FilterItem> filter_list)
	{
		for (int i = 0; i < medicament_filter_list.Count; i++)
		{
			FilterItem filter_item = medicament_filter_list[i];
			filter_item.m_selected = filter_list[i].m_selected;
			medicament_filter_list[i] = filter_item;
		}
	}

	/// <summary>
	/// Each id is looked up in the package and its sell price added; a repeated id is counted once
	/// per appearance.
	/// </summary>
	public static long GetTotalPriceByMedicamentTypeList(List<long> select_list)
	{
		long price = 0;

		foreach (long select_medicament_id in select_list)
		{
			Medicament medicament = MedicamentModel.GetMedicamentInPackageById(select_medicament_id);
			price += medicament.m_sell_price;
		}

		return price;
	}
	
	/// <summary>
	/// Passing false keeps the cached filter list, with its selections, across calls; passing true
	/// makes the next read rebuild it.
	/// </summary>
	public static void SetMedicamentFilter(bool need_reset = false)
	{
		m_need_reset_filter = need_reset;
	}
	
	public static bool MedicamentFilterNeedReset()
	{
		return m_need_reset_filter;
	}

	#region 药剂包裹
	public static Medicament GetMedicamentInPackageById(long id)
	{
		Medicament medicament = new Medicament();
		JSONObject medicament_json = UserData.GetPackageMedicamentById(id);
		medicament = MedicamentModel.ParseMedicament(medicament_json, id);
		return medicament;
	}

	/// <summary>
	/// UserData returns -1 when no using entry matches, and then the default Medicament is returned
	/// unparsed. Otherwise m_is_using is true only while game time lies strictly between the begin
	/// and end times.
	/// </summary>
	public static Medicament GetMedicamentInUsingById(long id)
	{
		Medicament medicament = new Medicament();
		JSONObject medicament_json = new JSONObject();
		int pos = UserData.GetUsingMedicamentById(id, ref medicament_json);
		if (pos != -1)
		{
			medicament = MedicamentModel.ParseMedicament(medicament_json["info"], id);
			medicament.m_pos = pos;
			medicament.m_use_begin_time = medicament_json["btime"].l;
			medicament.m_use_end_time = medicament_json["etime"].l;
			long svr_time = TimerManager.GameTime();
			medicament.m_is_using = 	(svr_time > medicament.m_use_begin_time) && (svr_time < medicament.m_use_end_time);
		}
		return medicament;
	}

	/// <summary>
	/// Keys of the package object are the server ids, parsed as long, and only entries whose refine
	/// status is 1 are kept. The sort orders by display order, then type, then level, all
	/// ascending, and the overloads below use the same order.
	/// </summary>
	public static List<Medicament> GetMedicamentListInPackage()
	{
		List<Medicament> result = new List<Medicament>();
		JSONObject medicament_json = UserData.GetPackageMedicament();
		foreach (string key in medicament_json.keys)
		{
			JSONObject loop_medicament_json = medicament_json[key];
			Medicament loop_medicament = MedicamentModel.ParseMedicament(loop_medicament_json, long.Parse(key));
			if (loop_medicament.m_refine_status==1)
			{
				result.Add(loop_medicament);
			}
		}
		
		result.Sort(delegate(Medicament x, Medicament y) 
		            {
						return (x.m_display_oder == y.m_display_oder)? ((x.m_type == y.m_type)? x.m_level.CompareTo(y.m_level) : x.m_type.CompareTo(y.m_type)) : x.m_display_oder.CompareTo(y.m_display_oder);	
		            });
		
		return result;
	}

	/// <summary>
	/// Keeps a medicament when at least one of its buffs maps to a selected equip attribute. If
	/// nothing is selected, the result is empty.
	/// </summary>
	public static List<Medicament> GetMedicamentListInPackage(List<FilterItem> filter_list)
	{
		List<Medicament> medicament_list = GetMedicamentListInPackage();
		List<Medicament> result_list = new List<Medicament>();
		Dictionary<int, int> filter_dic = new Dictionary<int, int>();
		
		foreach (FilterItem filter in filter_list)
		{
			if (filter.m_selected)		
			{
				// Remove-then-add keeps a repeated filter id from throwing on Dictionary.Add.
				if (filter_dic.ContainsKey(filter.m_id))
				{
					filter_dic.Remove(filter.m_id);
				}
				filter_dic.Add(filter.m_id, 1);
			}
		}

		foreach (Medicament medicament in medicament_list)
		{
			List<BuffReward> buff_list = medicament.m_buff_list;
			foreach (BuffReward buff in buff_list)
			{
				int buff_type = BuffInfoModel.GetBuffEquipAttributeById(buff.m_id);
				if (filter_dic.ContainsKey(buff_type))
				{
					result_list.Add(medicament);
					// Stops after the first match so a medicament with several matching buffs is
					// added only once.
					break;
				}
			}
		}
		
		result_list.Sort(delegate(Medicament x, Medicament y) 
		                 {
			return (x.m_display_oder == y.m_display_oder)? ((x.m_type == y.m_type)? x.m_level.CompareTo(y.m_level) : x.m_type.CompareTo(y.m_type)) : x.m_display_oder.CompareTo(y.m_display_oder);	
		});
		
		return result_list;
	}

	/// <summary>
	/// Starts from the filtered list, then drops every medicament with any buff whose equip
	/// attribute also appears on a medicament in except_medicament_list; is_legal is true when such
	/// a shared attribute is found.
	/// </summary>
	public static List<Medicament> GetMedicamentListInPackage(List<FilterItem> filter_list, List<Medicament> except_medicament_list)
	{
		List<Medicament> filtered_medicament_list = GetMedicamentListInPackage(filter_list);
		Dictionary<int, int> filter_dic = GetBuffFuncTypeDic(except_medicament_list);
		List<Medicament> result_list = new List<Medicament>();
		
		foreach (Medicament  medicament in filtered_medicament_list)
		{
			bool is_legal = false;
			foreach (BuffReward buff in medicament.m_buff_list)
			{
				int buff_type = BuffInfoModel.GetBuffEquipAttributeById(buff.m_id);
				if (filter_dic.ContainsKey(buff_type))
				{
					is_legal = true;
				}
			}
			if (!is_legal)
				result_list.Add(medicament);
		}
		
		result_list.Sort(delegate(Medicament x, Medicament y) 
		                 {
			return (x.m_display_oder == y.m_display_oder)? ((x.m_type == y.m_type)? x.m_level.CompareTo(y.m_level) : x.m_type.CompareTo(y.m_type)) : x.m_display_oder.CompareTo(y.m_display_oder);	
		});
		
		return result_list;
	}

	/// <summary>
	/// Builds a set of the equip attribute types of all buffs in the list; key and value are the
	/// same number.
	/// </summary>
	private static Dictionary<int, int> GetBuffFuncTypeDic(List<Medicament> medicament_list)
	{
		Dictionary<int, int> result = new Dictionary<int, int>();
		foreach (Medicament medicament in medicament_list)
		{
			foreach (BuffReward buff in medicament.m_buff_list)
			{
				int buff_type = BuffInfoModel.GetBuffEquipAttributeById(buff.m_id);
				if (result.ContainsKey(buff_type))
				{
					result.Remove(buff_type);
				}
				result.Add(buff_type, buff_type);
			}
		}
		return result;
	}

	/// <summary>
	/// Produces the buff changes from the active medicament to the selected one. Each selected buff
	/// keeps its value and is marked INCREASE when the active one lacks it, otherwise compared by
	/// value. Each active-only buff is added with value 0 and marked DECREASE. Example: active {1:
	/// 10, 2: 5} and selected {1: 15, 3: 4} give 1:15 INCREASE, 3:4 INCREASE, then 2:0 DECREASE.
	/// </summary>
	public static List<BuffReward> GetBuffRewardListBettwenMedicaments(Medicament active_medicamnet, Medicament select_medicament)
	{
		List<BuffReward> result_list = new List<BuffReward>();
		Dictionary<int, BuffReward> select_dic = new Dictionary<int, BuffReward>();
		Dictionary<int, BuffReward> active_dic = new Dictionary<int, BuffReward>();

		if (select_medicament.m_buff_list != null)
		{
			foreach (BuffReward buff in select_medicament.m_buff_list)
			{
				// Dictionary.Add throws if one medicament lists the same buff id twice.
				select_dic.Add(buff.m_id, buff);
			}
		}
		if (active_medicamnet.m_buff_list != null)
		{
			foreach (BuffReward buff in active_medicamnet.m_buff_list)
			{
				active_dic.Add(buff.m_id, buff);
			}
		}

		foreach (var kvp in select_dic)
		{
			BuffReward select_buff = kvp.Value;
			
			BuffReward result;
			
			result = new BuffReward();
			result.m_id = select_buff.m_id;
			result.m_val = select_buff.m_val;
			result.m_type = select_buff.m_type;
			result.m_name = select_buff.m_name;
			result.m_diff = DIFF_POST.INCREASE;

			if (active_dic.ContainsKey(kvp.Key))
			{
				BuffReward active_buff = active_dic[kvp.Key];
				if (select_buff.m_val > active_buff.m_val)
				{
					result.m_diff = DIFF_POST.INCREASE;
				}
				else if (select_buff.m_val < active_buff.m_val)
				{
					result.m_diff = DIFF_POST.DECREASE;
				}
				else if (select_buff.m_val == active_buff.m_val)
				{
					result.m_diff = DIFF_POST.EQUAL;
				}
			}
			result_list.Add(result);
		}

		foreach (var kvp in active_dic)
		{
			BuffReward active_buff = kvp.Value;
			if (!select_dic.ContainsKey(kvp.Key))
			{
				BuffReward result;
				result = new BuffReward();
				result.m_id = active_buff.m_id;
				result.m_val = 0;
				result.m_type = active_buff.m_type;
				result.m_name = active_buff.m_name;
				result.m_diff = DIFF_POST.DECREASE;
				result_list.Add(result);
			}
		}

		return result_list;
	}

	#endregion


	#region 使用中的药剂
	/// <summary>
	/// Keys of the using object are slot positions parsed as int, and the server id comes from the
	/// entry's "id" field. Entries without "info" are skipped, and m_is_using is left unset here.
	/// </summary>
	public static List<Medicament> GetMedicamentListInUsing()
	{
		List<Medicament> result = new List<Medicament>();
		JSONObject using_medicament_json = UserData.GetUsingMedicament();
		foreach(string key in using_medicament_json.keys)
		{
			JSONObject medicament_json = using_medicament_json[key];
			long svr_id = medicament_json["id"].l;
			if (medicament_json.HasField("info"))
			{
				Medicament medicament = MedicamentModel.ParseMedicament(medicament_json["info"], svr_id);
				medicament.m_pos = int.Parse(key);
				medicament.m_use_begin_time = medicament_json["btime"].l;
				medicament.m_use_end_time = medicament_json["etime"].l;

				result.Add(medicament);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Returns true as soon as any active medicament has a buff with the same equip attribute as
	/// any buff of the selected one.
	/// </summary>
	public static bool HasSameBuffMedicamentActive(Medicament select_medicament)
	{
		bool has_same = false;
		List<Medicament>  active_medicament_list = GetMedicamentListInUsing();
		Dictionary<int, int> select_dic = new Dictionary<int, int>();
		foreach (BuffReward select_buff in select_medicament.m_buff_list)
		{
			int select_type = BuffInfoModel.GetBuffEquipAttributeById(select_buff.m_id);
			if (select_dic.ContainsKey(select_type))
			{
				select_dic.Remove(select_type);
			}
			select_dic.Add(select_type, 1);
		}
		foreach (Medicament active_medicament in active_medicament_list)
		{
			List<BuffReward> buff_list = active_medicament.m_buff_list;
			foreach (BuffReward buff in buff_list)
			{
				int buff_type = BuffInfoModel.GetBuffEquipAttributeById(buff.m_id);
				if (select_dic.ContainsKey(buff_type))
				{
					return true;
				}
			}
		}
		return has_same;	
	}

	/// <summary>
	/// Keyed by slot position; Dictionary.Add throws if two entries parse to the same position.
	/// </summary>
	public static Dictionary<int, Medicament> GetMedicamentDicInUsing()
	{
		Dictionary<int, Medicament> result = new Dictionary<int, Medicament>();
		List<Medicament>  medicament_list = GetMedicamentListInUsing();
		foreach (Medicament medicament in medicament_list)
		{
			result.Add(medicament.m_pos, medicament);
		}
		
		return result;
	}
	#endregion

	#region 药剂合成
	
	// 进行中的合成药剂列表
	public static List<ActionDetail> GetRefiningMedicamentActionList()
	{
		List<ActionDetail> refining_action_list = ActionModel.GetActionDetailList((int)ACTION_TYPE.COMPOSE_MEDICAMENT);		
		return refining_action_list;
	}

	// 进行中的合成药剂个数
	public static int RefiningMedicamentActionNum()
	{
		List<ActionDetail> refining_action_list = MedicamentModel.GetRefiningMedicamentActionList();			
		return refining_action_list.Count;
	}

	// 是否正在合成药剂
	public static bool HasRefiningMedicamentAction()
	{
		return (MedicamentModel.RefiningMedicamentActionNum() > 0);
	}

	/// <summary>
	/// Flattens the dictionary's values and defers to the list overload, so only the materials'
	/// levels matter, not the keys.
	/// </summary>
	public static RefineCost GetRefineCostByMaterialList(Dictionary<int, MedicamentMaterial> material_dic)
	{
		List<MedicamentMaterial> material_list = new List<MedicamentMaterial>();
		foreach (var kvp in material_dic) 
		{
			material_list.Add(kvp.Value);
		}

		return (GetRefineCostByMaterialList(material_list));
	}
	
	/// <summary>
	/// The material levels are summed and the alchemy cost row for that total is looked up; entry 0
	/// is the time and entry 1 the gold, and either stays 0 when absent. Time is divided by 1 plus
	/// the refine-speed buff over 10000: 3600 with a buff of 2500 becomes floor(3600 / 1.25) =
	/// 2880.
	/// </summary>
	public static RefineCost GetRefineCostByMaterialList(List<MedicamentMaterial> material_list)
	{
		RefineCost result = new RefineCost();
		int total_level = 0;
		for (int i = 0; i < material_list.Count; i++)
		{
			MedicamentMaterial material = material_list[i];
			total_level += material.m_level;
		}

		EquipData.AlchemyCost cost = new EquipData.AlchemyCost();
		if (EquipData.TryGetAlchemyCostByLevel(total_level, ref cost))
		{
			if (cost.list.Count >= 1)
			{
				result.m_time_cost = cost.list[0];
			}
			if (cost.list.Count >= 2)
			{
				result.m_gold_cost = cost.list[1];
			}
		}
		result.m_time_cost = Util.FloorToLong(result.m_time_cost/(1+BuffModel.GetTotalBuff((int)BUFF_TYPE.REFINE_MEDICAMENT_SPEED)/10000f));
		
		// Gems are computed after the speed reduction so they match the reduced time.
		result.m_gem_cost = RefineMedicamentGem(result);
		return result;
	}

	/// <summary>
	/// Time left after the free instant allowance is floored at 1 before conversion, so the time
	/// part always goes through TimeToGem with a positive value. Gold is converted into gems as
	/// well when ResourceNeedById returns false for the gold cost.
	/// </summary>
	private static long RefineMedicamentGem(RefineCost refine_cost)
	{
		long time_need = refine_cost.m_time_cost - DataUtil.GetFreeInstantTime();
		if (time_need <= 0)
		{
			time_need = 1;
		}
		long need_gem = DataUtil.TimeToGem(time_need);
		if (!ResourceModel.ResourceNeedById(RESOURCE_TYPE.GOLD,refine_cost.m_gold_cost))
		{
			need_gem += DataUtil.SingleResourceToGem(refine_cost.m_gold_cost);
		}
		return need_gem;
	}

	//药剂合成药剂栏位上限
	public static int GetRefineMaterialUnlockedSlotNum()
	{
		return BuffModel.GetTotalBuff((int)BUFF_TYPE.REFINE_MATERIAL_NUM_LIMIT);
	}

	//使用药剂个数上限
	public static int GetActiveMedicamentQueueNum()
	{
		return BuffModel.GetTotalBuff((int)BUFF_TYPE.ACTIVE_MEDICAMENT_NUM_LIMIT);
	}

	//合成药剂队列数上限
	public static int GetRefineMedicamentQueueNum()
	{
		return BuffModel.GetTotalBuff((int)BUFF_TYPE.REFINE_MEDICAMENT_NUM_LIMIT);
	}
	
	/// <summary>
	/// True while the queue limit from buffs exceeds the number of compose actions in progress,
	/// e.g. limit 2 with 1 running gives true.
	/// </summary>
	public static bool HasRefineMedicamentQueueCanUse()
	{
		int queue_num = MedicamentModel.GetRefineMedicamentQueueNum();
		int quening_num = MedicamentModel.RefiningMedicamentActionNum();

		return (queue_num > quening_num);
	}

	//超魔结晶原料栏位上限
	public static int GetStripeCoreSlotNum()
	{
		return BuffModel.GetTotalBuff((int)BUFF_TYPE.PEELING_CORE_NUM_LIMIT);
	}

	/// <summary>
	/// Reads a positional array: 0 refine status, 1 type, 2 level, 3 duration, 4 buff data. The
	/// rest comes from static tables keyed by type, and fields stay at their defaults when a lookup
	/// fails.
	/// </summary>
	public static Medicament ParseMedicament(JSONObject medicament_json, long svr_id)
	{
		Medicament medicament = new Medicament();
		medicament.m_svr_id = svr_id;

		medicament.m_refine_status = medicament_json[0].n1;
		int type = (int)medicament_json[1].l;
		medicament.m_type = type;
		medicament.m_level = medicament_json[2].n1;
		medicament.m_duration_time = medicament_json[3].l;
		medicament.m_buff_list = BuffInfoModel.GetBuffReward(medicament_json[4]);

		EquipData.AlchemyMedicament game_medicament = new EquipData.AlchemyMedicament();
		if (EquipData.TryGetAlchemyMedicamentById(type, ref game_medicament))
		{			
			medicament.m_display_oder = game_medicament.a[1];
			medicament.m_can_use = game_medicament.a[2];

			// The price index is level minus 1, clamped into the price list: level 0 uses index 0,
			// and level 5 with three prices uses index 2. With no prices, m_sell_price is not set.
			int price_idx = medicament.m_level - 1;
			if (game_medicament.p.Count > 0)
			{
				if (price_idx < 0)
				{
					price_idx = 0;
				}
				if (price_idx > game_medicament.p.Count - 1)
				{
					price_idx = game_medicament.p.Count - 1;
				}
				medicament.m_sell_price = game_medicament.p[price_idx];
			}
		}

		DocmBaseData.Medicament doc_medicament = new DocmBaseData.Medicament();
		if (DocmData.TryGetMedicamentById(type, ref doc_medicament))
		{
			if (Const.IS_RELEASE)
			{
				medicament.m_name = doc_medicament.name;
			}
			else 
			{
				// Outside release builds the type id is prefixed to the name, e.g. "(12)" plus the
				// name for type 12.
				medicament.m_name = "(" + type + ")" + doc_medicament.name;
			}

			medicament.m_desc = doc_medicament.desc;
		}

		// The icon name joins the type icon and the level, so each level has its own icon.
		medicament.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MEDICAMENT_ICON, medicament.m_type) + "-" + medicament.m_level;
		medicament.m_quality_icon_name = DataUtil.GetIconName(ICON_TYPE.QUALITY, medicament.m_level);

		return medicament;
	}

	/// <summary>
	/// Starts from items with the given function and keeps an item only when the level lies in its
	/// first display-rely range, inclusive of both ends. Items with no rely entries are always
	/// kept.
	/// </summary>
	public static List<Item> GetRemoveMedicamentItem(int level)
	{
		List<Item> result = ItemModel.GetItemsByFunction(10093, true);

		// Walks backwards so RemoveAt does not shift items that have not been checked yet.
		for (int i = result.Count-1; i >=0; i --)
		{
			Item i_item = result[i];
			if (i_item.m_display_rely_list.Count > 0)
			{
				if (!((i_item.m_display_rely_list[0].m_max_num >= level)&&(i_item.m_display_rely_list[0].m_min_num <= level)))
				{
					result.RemoveAt(i);
				}
			}
		}

		return result;
	}

	/// <summary>
	/// Keys are added in the order 0, 1, 3, 2; key2 carries the gem cost only for an instant refine
	/// and 0 otherwise.
	/// </summary>
	public static MdNetParam RequestRefineMedcament(string material_id_list, RefineCost refine_cost, bool is_instant = false)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, ACTION_API_NAME.COMPOSE_MEDICAMENT);
		
		param.AddParam("key0", material_id_list);
		param.AddParam("key1", refine_cost.m_time_cost);
		param.AddParam("key3", refine_cost.m_gold_cost);
		if (is_instant)
		{
			param.AddParam("key2", refine_cost.m_gem_cost);
		}
		else
		{
			param.AddParam("key2", 0);
		}
		
		return param;
	}

	/// <summary>
	/// Packs the id list, the total price and the price type as keys 0 to 2.
	/// </summary>
	public static MdNetParam RequestSellMedcament(string id_list, long total_price, int price_type)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, ACTION_API_NAME.SOLD_MEDIAMENT_TO_SYSTEM);
		param.AddParam("key0", id_list);
		param.AddParam("key1", total_price);
		param.AddParam("key2", price_type);
		return param;
	}
	
	/// <summary>
	/// Packs the item type, id and count lists, total price and price type as keys 0 to 4.
	/// </summary>
	public static MdNetParam RequestSellItem(int item_type, string id_list, string num_list, long total_price, int price_type)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, ACTION_API_NAME.SOLD_TO_SYSTEM);

		param.AddParam("key0", item_type);
		param.AddParam("key1", id_list);			
		param.AddParam("key2", num_list);
		param.AddParam("key3", total_price);
		param.AddParam("key4", price_type);

		return param;
	}
	

	/// <summary>
	/// Packs the medicament id and the target slot position as keys 0 and 1.
	/// </summary>
	public static MdNetParam RequestUseMedcament(long id, int pos)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, ACTION_API_NAME.USE_MEDICAMENT);
		param.AddParam("key0", id);
		param.AddParam("key1", pos);
		return param;
	}

	/// <summary>
	/// Packs the gem cost, the added grid count, and the item id and count as keys 0 to 3.
	/// </summary>
	public static MdNetParam RequestUnlockMedcamentPackSlot(long gem_cost, int add_gride_num, int item_id, int item_num)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, ACTION_API_NAME.ADD_MEDICAMENT_GRID);
		
		param.AddParam("key0", gem_cost);
		param.AddParam("key1", add_gride_num);	
		param.AddParam("key2", item_id);
		param.AddParam("key3", item_num);
		
		return param;
	}


	/// <summary>
	/// Packs the medicament id, the item id and the gem cost as keys 0 to 2.
	/// </summary>
	public static MdNetParam RequestRemoveMedicament(long id, int item_id, int cost_gem)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, ACTION_API_NAME.REMOVE_MEDICAMENT);

		param.AddParam("key0", id);
		param.AddParam("key1", item_id);
		param.AddParam("key2", cost_gem);

		return param;
	}
	#endregion
   
	#region 药剂素材
 	
	/// <summary>
	/// Scans the whole material table for the id; if none matches, a freshly constructed material
	/// is returned unparsed.
	/// </summary>
	public static MedicamentMaterial GetMedicamentMaterialById(int id)
	{
		MedicamentMaterial medicament_material = new MedicamentMaterial();

		Dictionary<int, EquipData.AlchemyMaterial> game_medicament_material_dict = EquipData.GetAlchemyMaterialDict();
		
		foreach (var kvp in game_medicament_material_dict)
		{
			if (kvp.Key == id)
			{
				medicament_material =  ParseMedicamentMaterial(kvp.Value, kvp.Key);
			}
		}

		return medicament_material;
	}

	/// <summary>
	/// Only materials the player holds (count above 0) are kept, sorted by display order, then id,
	/// then level.
	/// </summary>
	public static List<MedicamentMaterial> GetAllMedicamentMaterialInPackage()
	{	
		List<MedicamentMaterial> all_material_list = GetAllMedicamentMaterial();
		List<MedicamentMaterial> material_list = new List<MedicamentMaterial>();

		foreach (MedicamentMaterial material in all_material_list)
		{
			if (material.m_num > 0)
			{
				material_list.Add(material);
			}
		}

		material_list.Sort(delegate(MedicamentMaterial x, MedicamentMaterial y) 
		                 {
			return (x.m_display_oder == y.m_display_oder)? ((x.m_id == y.m_id)? x.m_level.CompareTo(y.m_level) : x.m_id.CompareTo(y.m_id)) : x.m_display_oder.CompareTo(y.m_display_oder);	
		});
		
		return material_list;
	}

	/// <summary>
	/// Parses every entry of the static material table, including those with a count of 0.
	/// </summary>
	public static List<MedicamentMaterial> GetAllMedicamentMaterial()
	{
		List<MedicamentMaterial> material_list = new List<MedicamentMaterial>();
		Dictionary<int, EquipData.AlchemyMaterial> game_medicament_material_dict = EquipData.GetAlchemyMaterialDict();

		foreach (var kvp in game_medicament_material_dict)
		{	
			material_list.Add(ParseMedicamentMaterial(kvp.Value, kvp.Key));
		}
		return material_list;
	}

	public static int GetMedicamentMaterialPackLimit()
	{
		return 100;
	}

	/// <summary>
	/// Counts pair with materials by index, and a material with no matching count uses 1. Example:
	/// materials [a, b] with counts [3] give 3 × price(a) + 1 × price(b).
	/// </summary>
	public static long GetTotalPriceByMedicamentMaterialTypeList(List<int> material_list, List<int> num_list)
	{
		long price = 0;
		for (int i = 0; i < material_list.Count; i++)
		{
			int material_id = material_list[i];
			int select_num = 1;
			if (num_list.Count > i)
			{
				select_num = num_list[i];
			}
			MedicamentMaterial material = MedicamentModel.GetMedicamentMaterialById(material_id);
			price += (material.m_sell_price * select_num);
		}
		
		return price;
	}

	/// <summary>
	/// Type is the id divided by 10 with integer division, e.g. id 1234 gives type 123. The doc
	/// text and the icon use the type, while the debug name prefix uses the full id. Table fields
	/// are read by position, from a[1] to a[6].
	/// </summary>
	private static MedicamentMaterial ParseMedicamentMaterial(EquipData.AlchemyMaterial game_material, int id)
	{
		MedicamentMaterial medicament_material = new MedicamentMaterial();
		medicament_material.m_id = id;
		medicament_material.m_type = id/ 10;

		medicament_material.m_level = game_material.a[1];
		medicament_material.m_buff_priority = game_material.a[2];
		medicament_material.m_duration_time = game_material.a[3];
		medicament_material.m_display_oder = game_material.a[4];
		medicament_material.m_sell_price = game_material.a[5];
		medicament_material.m_can_use = game_material.a[6];
		medicament_material.m_num = UserData.GetMedicamentMaterialNumById(id);

		DocmBaseData.MedicamentMaterial doc_material = new DocmBaseData.MedicamentMaterial();
		if (DocmData.TryGetMedicamentMaterialById(medicament_material.m_type, ref doc_material))
		{
			if (Const.IS_RELEASE)
			{
				medicament_material.m_name = doc_material.name;
			}
			else
			{
				medicament_material.m_name = "(" + medicament_material.m_id + ")" + doc_material.name;
			}
			medicament_material.m_desc = doc_material.desc;
		}

		medicament_material.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MEDICAMENT_MATERIAL_ICON, medicament_material.m_type);
		medicament_material.m_quality_icon_name = DataUtil.GetIconName(ICON_TYPE.QUALITY, medicament_material.m_level);

		return medicament_material;
	}
	#endregion

	#region 超魔结晶
	/// <summary>
	/// Reads the chest list as an array, skipping invalid entries; an invalid list gives an empty
	/// result.
	/// </summary>
	public static List<MonsterCore> GetAllMonsterCore()
	{
		List<MonsterCore> monster_core_list = new List<MonsterCore>();
		JSONObject medicament_chest_json = UserData.GetMedicamentChestList();
		if (JSONObject.IsValid(medicament_chest_json))
		{
			for (int i = 0; i < medicament_chest_json.list_count; i++)
			{
				JSONObject core_json = medicament_chest_json[i];
				if (JSONObject.IsValid(core_json))
				{
					monster_core_list.Add(ParseMonsterCore(core_json));
				}
			}
		}

		return monster_core_list;
	}

	/// <summary>
	/// Keyed by slot position; a later core with the same position replaces an earlier one.
	/// </summary>
	public static Dictionary<int, MonsterCore> GetAllMonsterCoreDic()
	{
		Dictionary<int, MonsterCore> result = new Dictionary<int, MonsterCore>();
		List<MonsterCore> all_core = GetAllMonsterCore();
		foreach (MonsterCore core in all_core)
		{
			if (result.ContainsKey(core.m_pos))
			{
				result.Remove(core.m_pos);
			}
			result.Add(core.m_pos, core);
		}

		return result;
	}


	/// <summary>
	/// Reads positions 0 to 3 as id and times, and position 5 as the slot only when at least six
	/// fields exist, otherwise m_pos keeps its default. Strip time is the first reward's a0,
	/// divided by 1 plus the peeling-speed buff over 10000 as in GetRefineCostByMaterialList.
	/// </summary>
	private static MonsterCore ParseMonsterCore(JSONObject core_json)
	{
		MonsterCore cord = new MonsterCore();

		cord.m_id = core_json[0].n1;
		cord.m_get_time = core_json[1].n1;
		cord.m_end_time = core_json[2].n1;
		cord.m_begin_time = core_json[3].n1;

		if (core_json.keys_count >= 6)
		{
			cord.m_pos = core_json[5].n1;
		}
		GameBaseData.MonsterCore game_core = new GameBaseData.MonsterCore();
		if (GameData.TryGetMonsterCoreById(cord.m_id, ref game_core))
		{
			cord.m_level = game_core.a[0];
			cord.m_category = game_core.a[2];
			if (game_core.r.r0.Count > 0)
			{
				cord.m_stripe_time = game_core.r.r0[0].a0;
				cord.m_stripe_time = Util.FloorToLong(cord.m_stripe_time/(1+BuffModel.GetTotalBuff((int)BUFF_TYPE.PEELING_CORE_SPEED)/10000f));
			}
		}

		DocmBaseData.MedicamentChest doc_core = new DocmBaseData.MedicamentChest();
		if (DocmData.TryGetMedicamentChestById(cord.m_id, ref doc_core))
		{
			if (Const.IS_RELEASE)
			{
				cord.m_name = doc_core.name;
			}
			else
			{
				cord.m_name = "(" + cord.m_id + ")" + doc_core.name;
			}
			cord.m_name = doc_core.name;
			cord.m_desc = doc_core.desc;
		}
		cord.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MONSTER_CORE_ICON, cord.m_id);
	
		return cord;
	}

	public static bool HasCanCollectMonterCore()
	{
		bool has_core = (GetCanCollectMonterCoreNum() > 0);
		return has_core;
	}

	public static int GetCanCollectMonterCoreNum()
	{
		int result = GetCanCollectMonterCoreList().Count;
		return result;
	}

	/// <summary>
	/// Keeps cores whose end time is set (not 0) and already reached by game time; cores with end
	/// time 0 are never counted.
	/// </summary>
	public static List<MonsterCore> GetCanCollectMonterCoreList()
	{
		List<MonsterCore> monstet_core_list = GetAllMonsterCore();
		List<MonsterCore> result = new List<MonsterCore>();

		for (int i = 0; i < monstet_core_list.Count; i ++)
		{
			if (monstet_core_list[i].m_end_time != 0)
			{
				if (monstet_core_list[i].m_end_time <= TimerManager.GameTime())
				{
					result.Add(monstet_core_list[i]);
				}
			}
		}
		
		return result;

	}

	/// <summary>
	/// True while the number of held cores is below the slot limit from buffs.
	/// </summary>
	public static bool HasEmptyMonterCoreSlot()
	{
		bool result = false;
		int core_num = MedicamentModel.GetAllMonsterCore().Count;
		int max_core_slot_num = MedicamentModel.GetStripeCoreSlotNum();
		result = (core_num < max_core_slot_num);
		return result;
	}
	
	// 如果有超魔结晶在剥离还返回false
	public static bool HasCanUseMonterCoreQueue()
	{
		return (!HasStrippingCore());
	}
	
	/// <summary>
	/// True when any core's end time is still in the future.
	/// </summary>
	public static bool HasStrippingCore()
	{
		List<MonsterCore> all_core = MedicamentModel.GetAllMonsterCore();
		for (int i = 0; i < all_core.Count; i ++)
		{
			if(all_core[i].m_end_time > TimerManager.GameTime())
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// This and the two requests below send the same five core fields as keys 0 to 4 and differ
	/// only in the API name.
	/// </summary>
	public static MdNetParam RequestCancelMonsterCore(MonsterCore core)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, ACTION_API_NAME.DISCARD_MONSTER_CORE);
		
		param.AddParam("key0", core.m_id);
		param.AddParam("key1", core.m_get_time);
		param.AddParam("key2", core.m_end_time);
		param.AddParam("key3", core.m_begin_time);
		param.AddParam("key4", core.m_pos);
		
		return param;
	}

	public static MdNetParam RequestPeelMonsterCore(MonsterCore core)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, ACTION_API_NAME.UNLOCK_MONSTER_CORE);
		
		param.AddParam("key0", core.m_id);
		param.AddParam("key1", core.m_get_time);
		param.AddParam("key2", core.m_end_time);
		param.AddParam("key3", core.m_begin_time);
		param.AddParam("key4", core.m_pos);
		
		return param;
	}

	public static MdNetParam RequestCollectMonsterCore(MonsterCore core)
	{
		MdNetParam param = new MdNetParam(Const.s_server_url, ACTION_API_NAME.OPEN_MONSTER_CORE);
		
		param.AddParam("key0", core.m_id);
		param.AddParam("key1", core.m_get_time);
		param.AddParam("key2", core.m_end_time);
		param.AddParam("key3", core.m_begin_time);
		param.AddParam("key4", core.m_pos);
		
		return param;
	}
	#endregion
}
