/*
 * Static helpers for the equipment screens. They read the player's equipment, scrolls, crystal
 * plans and suit data from UserData JSON, and static tables from EquipData, DocmData and GameData.
 * They combine these with buff and research levels to build view objects such as SvrEquipment,
 * GameEquipment, ScrollsEquipBrief, SuitForgeDetail and EquipSuit, together with forge costs and
 * chances. Every crystal-plan check starts from GetCrystalPlanById, which merges a saved plan with
 * the crystals already inlaid on the equipment. The Request* methods only pack numbered keys into
 * an MdNetParam for a server call. Static fields hold the seen-scroll list and the filter lists;
 * Init resets them and subscribes to scroll updates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EquipmentModel
{
    private static Dictionary<int, string> m_compose_dic;
    private static Dictionary<int, string> m_mystery_compose_dic;
    /// <summary>
    /// Read and written only through the need_reset_equip_pack_filter property; starts as true.
    /// </summary>
    private static bool m_need_reset_equip_pack_filter = true;
    /// <summary>
    /// Cached scroll filter items. null means GetScrollFilterList rebuilds the cache on its next
    /// call, and ResetScrollFilterList sets it back to null.
    /// </summary>
    private static List<FilterItem> m_scroll_filter_list = null;
    /// <summary>
    /// Ids of scrolls the player has already seen. GetSrollsBagBrief marks any owned scroll missing
    /// from this list as new (status 1). ClearScrollStatus refills the list with every owned id,
    /// and CheckSrollStatus drops ids that are no longer owned.
    /// </summary>
    private static List<int> m_own_scroll_list = new List<int>();
    /// <summary>
    /// Shared attribute filter. ResetFilterList rebuilds it, SetFilterList replaces its contents in
    /// place, and GetFilterList hands out a separate list holding the same items.
    /// </summary>
    public static List<FilterItem> m_filter_item_list = new List<FilterItem>();

    public EquipmentModel()
    {
    }

    /// <summary>
    /// Item count depends on free grids, which is the limit minus the used grids: fewer than 3 free
    /// gives 2, 3 to 6 free gives 1, and 7 or more gives 0. For example, limit 50 and cost 46 leave
    /// 4 free, so the result is 1. With no grid JSON the limit is int.MaxValue, so the result is 0.
    /// </summary>
    public static int GetVipForgeUnlockItemNeedNum()
    {
        int total_grid_num_can_equip = EquipmentModel.GetPlayerGridLimit() - EquipmentModel.GetPlayerCostGrid();
        if (total_grid_num_can_equip < 3)
        {
            return 2;
        }
        if (total_grid_num_can_equip < 7)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// True when the plan already has a crystal in slot_pos. Otherwise it looks for any crystal of
    /// crystal_type that is owned or inlaid on this equipment and still has copies left after
    /// subtracting the slots the plan already uses for that id. Example: 2 owned of one id, and the
    /// plan uses that id in two slots, leaves 0, so that id does not count.
    /// </summary>
    public static bool HasCrystalToSetCrystalPlan(int crystal_plan_id, SvrEquipment svr_equipment, int crystal_type, int slot_pos)
    {
        CrystalPlan crystal_plan = EquipmentModel.GetCrystalPlanById(crystal_plan_id, svr_equipment);
        if (crystal_plan.m_crystal_list[slot_pos].m_id > 0)
        {
            return true;
        }
        // The inlaid crystals are appended to the list returned by MatterModel, so crystals
        // already on the equipment also count as candidates.
        List<Matter> owned_crystals = MatterModel.GetCrystalListByType(crystal_type);
        if (svr_equipment.m_crystal_list != null)
        {
            owned_crystals.AddRange(svr_equipment.m_crystal_list);
        }
        // Each entry is checked on its own, so one entry with a positive remainder is enough to
        // return true.
        for (int owned_crystal_i = 0; owned_crystal_i < owned_crystals.Count; owned_crystal_i++)
        {
            int owned_num = owned_crystals[owned_crystal_i].m_num;
            int crystal_id = owned_crystals[owned_crystal_i].m_id;
            for (int already_set_crystal_i = 0; already_set_crystal_i < crystal_plan.m_crystal_list.Count; already_set_crystal_i++)
            {
                if (crystal_plan.m_crystal_list[already_set_crystal_i].m_id == crystal_id)
                {
                    owned_num--;
                }
            }
            if (owned_num > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses the saved plan JSON when it is valid; otherwise it builds four empty slots. For each
    /// crystal inlaid on the equipment, every plan slot with the same id gets its m_num raised by
    /// one, so a crystal already on the equipment counts as available. Example: plan slots [A, A,
    /// 0, 0] and one A inlaid give both A entries one more in m_num.
    /// </summary>
    public static CrystalPlan GetCrystalPlanById(int crystal_plan_id, SvrEquipment svr_equipment)
    {
        CrystalPlan crystal_plan = new CrystalPlan();
        JSONObject plan_json = UserData.GetCrystalPlanJsonById(crystal_plan_id);
        List<Matter> equiped_crystals = svr_equipment.m_crystal_list;
        if (JSONObject.IsValid(plan_json))
        {
            crystal_plan = EquipmentModel.ParseCrystalPlan(crystal_plan_id, plan_json);
            List<Matter> need_crystals = crystal_plan.m_crystal_list;
            if (equiped_crystals != null)
            {
                for (int equiped_crystal_i = 0; equiped_crystal_i < equiped_crystals.Count; equiped_crystal_i++)
                {
                    int equiped_crystal_id = equiped_crystals[equiped_crystal_i].m_id;
                    // Empty equipment slots have id 0 and must not match empty plan slots, which
                    // also hold id 0.
                    if (equiped_crystal_id > 0)
                    {
                        for (int need_crystal_i = 0; need_crystal_i < need_crystals.Count; need_crystal_i++)
                        {
                            int need_crystal_id = need_crystals[need_crystal_i].m_id;
                            if (equiped_crystal_id == need_crystal_id)
                            {
                                Matter crystal = need_crystals[need_crystal_i];
                                // The entry is read out, changed and stored back by index so that
                                // the list holds the raised count.
                                crystal.m_num++;
                                need_crystals[need_crystal_i] = crystal;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            crystal_plan = EquipmentModel.GetDefaultCrystalPlan(crystal_plan_id);
        }
        return crystal_plan;
    }

    /// <summary>
    /// Gem cost of pulling off every inlaid crystal that the chosen plan does not keep.
    /// GetNeedRemoveCrystalList picks the crystals, and the list overload prices each one by its
    /// level.
    /// </summary>
    public static int GetRemoveCrystalGemCost(int crystal_plan_id, SvrEquipment svr_equipment)
    {
        int remove_gem_cost = 0;
        CrystalPlan crystal_plan = EquipmentModel.GetCrystalPlanById(crystal_plan_id, svr_equipment);
        List<Matter> need_remove_list = EquipmentModel.GetNeedRemoveCrystalList(crystal_plan, svr_equipment);
        remove_gem_cost = EquipmentModel.GetRemoveCrystalGemCost(need_remove_list);
        return remove_gem_cost;
    }

    /// <summary>
    /// True if any slot holds a crystal with an id above 0. Expects m_crystal_list to be non-null;
    /// GetSvrEquipment always creates it.
    /// </summary>
    public static bool EquipmentHasInlayCrystal(SvrEquipment svr_equipment)
    {
        List<Matter> equiped_crystals = svr_equipment.m_crystal_list;
        for (int equiped_crystal_i = 0; equiped_crystal_i < equiped_crystals.Count; equiped_crystal_i++)
        {
            if (equiped_crystals[equiped_crystal_i].m_id > 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Counts the plan slots that use crystal_id and takes the available number from the m_num of
    /// the last matching slot. Met when slots ≤ available. Example: two slots of one id, each with
    /// m_num 1, gives 2 &gt; 1, so not met. An id that is not in the plan gives 0 ≤ 0, which is
    /// met.
    /// </summary>
    public static bool GetCrystalMeetStatusByCrystalId(int crystal_id, CrystalPlan crystal_plan)
    {
        int crystal_exist_num = 0;
        int crystal_has_num = 0;
        for (int i = 0; i < crystal_plan.m_crystal_list.Count; i++)
        {
            if (crystal_plan.m_crystal_list[i].m_id == crystal_id)
            {
                crystal_exist_num++;
                crystal_has_num = crystal_plan.m_crystal_list[i].m_num;
            }
        }
        return (crystal_exist_num <= crystal_has_num);
    }

    /// <summary>
    /// Removes only the first entry with this id; the break stops the loop after one removal, so
    /// the changing indexes never get iterated.
    /// </summary>
    public static void RemoveCrystalFromList(List<Matter> crystal_list, int crystal_id)
    {
        for (int i = 0; i < crystal_list.Count; i++)
        {
            if (((crystal_list[ i ]).m_id == crystal_id))
            {
                crystal_list.Remove(crystal_list[ i ]);
                break;
            }
        }
    }

    public static List<Matter> GetCrystalList(int crystal_plan_id, SvrEquipment svr_equip, int slot_pos)
    {
        return new List<Matter>();
    }

    /// <summary>
    /// The condition reduces to "special slot locked OR the plan's last crystal has no multi-buff".
    /// In either case, two plan crystals of the same type (id/10) make the plan invalid. Example:
    /// ids 301 and 305 share type 30.
    /// </summary>
    public static bool CrystalPlanIsInValid(int crystal_plan_id, SvrEquipment svr_equipment)
    {
        bool crystal_plan_is_invalid = false;
        CrystalPlan crystal_plan = EquipmentModel.GetCrystalPlanById(crystal_plan_id, svr_equipment);
        if (!EquipmentModel.SpecialCrystalSlotUnlock(svr_equipment) || (!EquipmentModel.CrystalPlanMeetMulitBuff(crystal_plan) && EquipmentModel.SpecialCrystalSlotUnlock(svr_equipment)))
        {
            if (EquipmentModel.HasSameTypeCrystal(crystal_plan.m_crystal_list))
            {
                crystal_plan_is_invalid = true;
            }
        }
        return crystal_plan_is_invalid;
    }

    /// <summary>
    /// Decides whether crystal_id can be inlaid. err_id is preset even when the method returns
    /// false, so callers should read it only on true. With a multi-buff crystal in slot 3, it
    /// rejects a third crystal of the same type, or a same-type crystal when the lowest level
    /// involved is still above slot 3's level. Without a multi-buff crystal, any same-type crystal
    /// is rejected.
    /// </summary>
    public static bool EquipmentInlayIsInValid(SvrEquipment svr_equip, int crystal_id, out ERR_CODE err_id)
    {
        bool is_invalid = false;
        err_id = ERR_CODE.HAS_SAME_TYPE_CRYSTAL;
        if (EquipmentModel.EquipmentHasMulitBuffCrystal(svr_equip))
        {
            if (EquipmentModel.HasTowMoreSameTypeCrystal(svr_equip.m_crystal_list, crystal_id))
            {
                err_id = ERR_CODE.HAS_SAME_TYPE_CRYSTAL;
                return true;
            }
            // min_level starts at the new crystal's level digit and is lowered to the lowest level
            // among inlaid crystals of its type. Example: new level 5, inlaid same-type level 3,
            // slot 3 level 4 gives 3 > 4 false, so inlay is allowed.
            int min_level = 0;
            if (EquipmentModel.HasSameTypeCrystal(svr_equip.m_crystal_list, crystal_id, out min_level))
            {
                // Index 3 is the special slot; the equipment list needs at least four entries
                // here.
                if (min_level > svr_equip.m_crystal_list[3].m_level)
                {
                    err_id = ERR_CODE.SAME_CRYSTAL_LEVEL_TOO_HIGH;
                    return true;
                }
            }
        }
        else
        {
            int min_level = 0;
            if (EquipmentModel.HasSameTypeCrystal(svr_equip.m_crystal_list, crystal_id, out min_level))
            {
                err_id = ERR_CODE.HAS_SAME_TYPE_CRYSTAL;
                return true;
            }
        }
        return is_invalid;
    }

    /// <summary>
    /// Adds up the price of the removal item that MatterModel picks for each crystal's level; an
    /// empty list costs 0.
    /// </summary>
    public static int GetRemoveCrystalGemCost(List<Matter> need_remove_list)
    {
        int remove_gem_cost = 0;
        for (int remove_crystal_i = 0; remove_crystal_i < need_remove_list.Count; remove_crystal_i++)
        {
            remove_gem_cost += MatterModel.GetRemoveCrystalMinItem((need_remove_list[remove_crystal_i]).m_level).m_price;
        }
        return remove_gem_cost;
    }

    /// <summary>
    /// True when the plan puts a crystal in the fourth slot (index 3) while the special-slot
    /// research for this equipment is not unlocked.
    /// </summary>
    public static bool IsSpecialComform(int crystal_plan_id, SvrEquipment svr_equipment)
    {
        bool special_comfirm = false;
        if (EquipmentModel.GetCrystalPlanById(crystal_plan_id, svr_equipment).m_crystal_list[3].m_id > 0)
        {
            if (!EquipmentModel.SpecialCrystalSlotUnlock(svr_equipment))
            {
                special_comfirm = true;
            }
        }
        return special_comfirm;
    }

    /// <summary>
    /// First counts how many slots of the plan use each crystal id. Each inlaid crystal then uses
    /// up one unit of its id's count. Inlaid crystals with no count left go into the removal list.
    /// Example: plan [A, A, B, 0] and inlaid [A, A, A, 0] give a count of A = 2; the first two A
    /// use it up, so the third A is returned.
    /// </summary>
    public static List<Matter> GetNeedRemoveCrystalList(CrystalPlan crystal_plan, SvrEquipment svr_equipment)
    {
        List<Matter> need_remove_list = new List<Matter>();
        Hashtable need_crystal_type_num_dic = new Hashtable();
        for (int crystal_i = 0; crystal_i < crystal_plan.m_crystal_list.Count; crystal_i++)
        {
            if (crystal_plan.m_crystal_list[crystal_i].m_id > 0)
            {
                int crystal_id = crystal_plan.m_crystal_list[crystal_i].m_id;
                int crystal_num = 0;
                if (need_crystal_type_num_dic.ContainsKey(crystal_id))
                {
                    crystal_num = (int)need_crystal_type_num_dic[crystal_id];
                    need_crystal_type_num_dic.Remove(crystal_id);
                }
                // Hashtable has no in-place increment here, so the entry is removed and added
                // again with the new count.
                need_crystal_type_num_dic.Add(crystal_id, crystal_num + 1);
            }
        }
        for (int equiped_crystal_i = 0; equiped_crystal_i < svr_equipment.m_crystal_list.Count; equiped_crystal_i++)
        {
            int crystal_id = svr_equipment.m_crystal_list[equiped_crystal_i].m_id;
            if (crystal_id > 0)
            {
                if (!need_crystal_type_num_dic.ContainsKey(crystal_id))
                {
                    need_remove_list.Add(svr_equipment.m_crystal_list[equiped_crystal_i]);
                }
                else
                {
                    int need_remove_num = ((int)need_crystal_type_num_dic[crystal_id] - 1);
                    need_crystal_type_num_dic.Remove(crystal_id);
                    // Once the count reaches 0 the key is dropped, so later copies of that crystal
                    // fall into the ContainsKey-false branch and are removed.
                    if (need_remove_num > 0)
                    {
                        need_crystal_type_num_dic.Add(crystal_id, need_remove_num);
                    }
                }
            }
        }
        return need_remove_list;
    }

    /// <summary>
    /// The crystal type is id/10, because ids are built as type*10 + level (see LevelTypelToId).
    /// Returns true as soon as a second non-empty crystal of a type already seen turns up.
    /// </summary>
    public static bool HasSameTypeCrystal(List<Matter> crystal_list)
    {
        Hashtable type_id_dic = new Hashtable();
        for (int crystal_i = 0; crystal_i < crystal_list.Count; crystal_i++)
        {
            if (crystal_list[crystal_i].m_id > 0)
            {
                if (type_id_dic.ContainsKey(crystal_list[crystal_i].m_id/10))
                {
                    return true;
                }
                type_id_dic.Add(crystal_list[crystal_i].m_id/10, 0);
            }
        }
        return false;
    }

    /// <summary>
    /// Only records types equal to crystal_id's type. It returns true when a second crystal of that
    /// type is found, meaning the list already holds at least two of the new crystal's type.
    /// Example: new 305 and list [301, 402, 303]: 301 is recorded and 303 triggers true.
    /// </summary>
    public static bool HasTowMoreSameTypeCrystal(List<Matter> crystal_list, int crystal_id)
    {
        Hashtable type_id_dic = new Hashtable();
        for (int crystal_i = 0; crystal_i < crystal_list.Count; crystal_i++)
        {
            if (crystal_list[ crystal_i ].m_id > 0)
            {
                if (type_id_dic.ContainsKey(crystal_list[crystal_i].m_id/10))
                {
                    if (crystal_id/10 == crystal_list[crystal_i].m_id/10)
                    {
                        return true;
                    }
                }
                if (crystal_id/10 == crystal_list[crystal_i].m_id/10)
                {
                    type_id_dic.Add(crystal_list[crystal_i].m_id/10, 0);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Unlike the one-argument overload, this one has no id &gt; 0 check, so empty slots match only
    /// when crystal_id itself is below 10. min_level carries the lowest level found, starting from
    /// crystal_id's own level digit.
    /// </summary>
    public static bool HasSameTypeCrystal(List<Matter> crystal_list, int crystal_id, out int min_level)
    {
        bool has_same_type_of_crystal = false;
        min_level = (crystal_id%10);
        for (int crystal_i = 0; crystal_i < crystal_list.Count; crystal_i++)
        {
            if (crystal_list[ crystal_i ].m_id/10 == crystal_id/10)
            {
                if (min_level > crystal_list[crystal_i].m_level)
                {
                    min_level = crystal_list[crystal_i].m_level;
                }
                has_same_type_of_crystal = true;
            }
        }
        return has_same_type_of_crystal;
    }

    /// <summary>
    /// A plan with no crystals at all counts as met. Otherwise the special fourth slot is checked
    /// only after its research is unlocked, so the first 3 or all 4 slots are tested.
    /// </summary>
    public static bool CrystalIsMeet(int crystal_plan_id, SvrEquipment svr_equipment)
    {
        CrystalPlan crystal_plan = EquipmentModel.GetCrystalPlanById(crystal_plan_id, svr_equipment);
        if (!CrystalPlanHasSet(crystal_plan))
        {
            return true;
        }
        if (EquipmentModel.SpecialCrystalSlotUnlock(svr_equipment))
        {
            return EquipmentModel.CrystalIsMeet(crystal_plan.m_crystal_list, 4);
        }
        else
        {
            return EquipmentModel.CrystalIsMeet(crystal_plan.m_crystal_list, 3);
        }
    }

    /// <summary>
    /// crystal_list must hold at least count entries, or the index goes out of range. The first
    /// pass counts the slots each id takes, and the second requires every slot's m_num to cover
    /// that count. Example: [A, A] with m_num 1 each needs 2 &gt; 1, so the result is false.
    /// </summary>
    public static bool CrystalIsMeet(List<Matter> crystal_list, int count)
    {
        Hashtable crystal_id_dic = new Hashtable();
        for (int crystal_i = 0; crystal_i < count; crystal_i++)
        {
            int crystal_id = crystal_list[crystal_i].m_id;
            if (crystal_id > 0)
            {
                int need_num = 0;
                if (crystal_id_dic.ContainsKey(crystal_id))
                {
                    need_num = (int)crystal_id_dic[crystal_id];
                    crystal_id_dic.Remove(crystal_id);
                }
                crystal_id_dic.Add(crystal_id, need_num + 1);
            }
        }
        for (int crystal_i = 0; crystal_i < count; crystal_i++)
        {
            int crystal_id = crystal_list[crystal_i].m_id;
            if (crystal_id > 0)
            {
                if ((int)crystal_id_dic[crystal_id] > crystal_list[crystal_i].m_num)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Reads the last entry of the plan list, not a fixed index; parsed plans hold at most 4
    /// entries, so this is the special slot when the list is full.
    /// </summary>
    public static bool CrystalPlanMeetMulitBuff(CrystalPlan crystal_plan)
    {
        if (!CrystalPlanHasSet(crystal_plan))
        {
            return false;
        }
        Matter special_crystal = crystal_plan.m_crystal_list[crystal_plan.m_crystal_list.Count - 1];
        if (special_crystal.m_id > 0)
        {
            return MatterModel.MatterHasMulitBuff(special_crystal);
        }
        return false;
    }

    /// <summary>
    /// Reads index 3 of the inlaid list directly, so the equipment must have four crystal entries.
    /// </summary>
    public static bool EquipmentHasMulitBuffCrystal(SvrEquipment svr_equip)
    {
        Matter special_crystal = svr_equip.m_crystal_list[3];
        if (special_crystal.m_id > 0)
        {
            return MatterModel.MatterHasMulitBuff(special_crystal);
        }
        return false;
    }

    /// <summary>
    /// True if any slot has an id above 0; an empty or all-zero list gives false.
    /// </summary>
    public static bool CrystalPlanHasSet(CrystalPlan crystal_plan)
    {
        for (int crystal_i = 0; crystal_i < crystal_plan.m_crystal_list.Count; crystal_i++)
        {
            if (crystal_plan.m_crystal_list[crystal_i].m_id > 0)
            {
                return true;
            }
        }
        return false;
    }

    public static bool CrystalPlanHasSet(int crystal_plan_id, SvrEquipment svr_equip)
    {
        CrystalPlan crystal_plan = EquipmentModel.GetCrystalPlanById(crystal_plan_id, svr_equip);
        return EquipmentModel.CrystalPlanHasSet(crystal_plan);
    }

    /// <summary>
    /// The number of plans comes from the MULTIPLE_PLANS buff total, and plan ids run from 1 to
    /// that total. Each plan goes through GetCrystalPlanById, so it reflects this equipment's
    /// inlaid crystals.
    /// </summary>
    public static List<CrystalPlan> GetCrystalPlanList(SvrEquipment m_svr_equip)
    {
        List<CrystalPlan> plan_list = new List<CrystalPlan>();
        int slot_num = BuffModel.GetTotalBuff(((int)BUFF_TYPE.MULTIPLE_PLANS), true);
        JSONObject plans_json = UserData.GetCrystalPlanJson();
        for (int plan_id = 0; plan_id < slot_num; plan_id++)
        {
            CrystalPlan crystal_plan = EquipmentModel.GetCrystalPlanById(plan_id + 1, m_svr_equip);
            plan_list.Add(crystal_plan);
        }
        plan_list.Sort((System.Comparison<CrystalPlan>)((CrystalPlan x, CrystalPlan y) => { return x.m_id.CompareTo(y.m_id); }));
        return plan_list;
    }

    /// <summary>
    /// The name falls back to DocmData's default when the JSON name is null or empty. At most 4
    /// crystal ids are read, and each becomes a MatterModel crystal. Without a "crystal" field,
    /// m_crystal_list keeps the value a fresh CrystalPlan has.
    /// </summary>
    public static CrystalPlan ParseCrystalPlan(int crystal_plan_id, JSONObject crystal_plan_json)
    {
        CrystalPlan crystal_plan = new CrystalPlan();
        crystal_plan.m_id = crystal_plan_id;
        if (JSONObject.IsValid(crystal_plan_json))
        {
            crystal_plan.m_plan_name = (crystal_plan_json["name"]).str;
            if (crystal_plan.m_plan_name == null || crystal_plan.m_plan_name.Equals(string.Empty))
            {
                crystal_plan.m_plan_name = DocmData.GetCrystalPlanNameById(crystal_plan_id);
            }
            if (crystal_plan_json.HasField("crystal"))
            {
                crystal_plan.m_crystal_list = new List<Matter>();
                int crystal_max = UnityEngine.Mathf.Min(crystal_plan_json["crystal"].list_count, 4);
                for (int crystal_i = 0; crystal_i < crystal_max; crystal_i++)
                {
                    Matter crystal = new Matter();
                    int crystal_id = crystal_plan_json["crystal"][crystal_i].n1;
                    crystal = MatterModel.GetMatterById(((int)MATTER_TYPE.CRYSTAL), crystal_id);
                    crystal_plan.m_crystal_list.Add(crystal);
                }
            }
        }
        return crystal_plan;
    }

    /// <summary>
    /// Four slots, each filled with the crystal matter for id 0, which the other methods treat as
    /// an empty slot because they test id &gt; 0.
    /// </summary>
    public static CrystalPlan GetDefaultCrystalPlan(int crystal_plan_id)
    {
        CrystalPlan crystal_plan = new CrystalPlan();
        crystal_plan.m_id = crystal_plan_id;
        crystal_plan.m_plan_name = DocmData.GetCrystalPlanNameById(crystal_plan_id);
        crystal_plan.m_crystal_list = new List<Matter>();
        for (int crystal_i = 0; crystal_i < 4; crystal_i++)
        {
            crystal_plan.m_crystal_list.Add(MatterModel.GetMatterById(((int)MATTER_TYPE.CRYSTAL), 0));
        }
        return crystal_plan;
    }

    /// <summary>
    /// Sums m_min_num per buff id over every crystal's buff list. If the crystals form an unlocked
    /// suit, it then adds each suit buff's m_val, or creates a new entry from it. Example: two
    /// crystals with buff X at 50 make 100, and a suit buff X of 20 makes 120. The result is sorted
    /// by buff id.
    /// </summary>
    public static List<EquipBuffBrief> GetTotalBuffByCrystalList(List<Matter> m_crystal_list)
    {
        List<EquipBuffBrief> total_equip_buff = new List<EquipBuffBrief>();
        Dictionary<int, EquipBuffBrief> buff_dic = new Dictionary<int, EquipBuffBrief>();
        for (int crystal_i = 0; crystal_i < m_crystal_list.Count; crystal_i++)
        {
            if (m_crystal_list[ crystal_i ].m_ebb_list != null)
            {
                int ebb_i = 0;
                while (ebb_i < m_crystal_list[ crystal_i ].m_ebb_list.Count)
                {
                    int ebb_id = m_crystal_list[crystal_i].m_ebb_list[ebb_i].m_id;
                    int min_num = m_crystal_list[crystal_i].m_ebb_list[ebb_i].m_min_num;
                    var crystal_ebb = m_crystal_list[crystal_i].m_ebb_list[ebb_i];
                    if (buff_dic.ContainsKey(ebb_id))
                    {
                        // The existing total is folded into the newest entry, and the dictionary
                        // slot is replaced with that entry.
                        crystal_ebb.m_min_num = (int)min_num + buff_dic[ebb_id].m_min_num;
                        buff_dic.Remove(ebb_id);
                    }
                    buff_dic.Add(ebb_id, crystal_ebb);
                    ebb_i++;
                }
            }
        }
        CrystalSuit suit = CrystalSuitModel.GetCrystalSuitByCrystals(m_crystal_list);
        if (suit != null && !suit.locked)
        {
            foreach (var b in suit.m_buff_list)
            {
                int ebb_id = b.m_id;
                EquipBuffBrief crystal_ebb;
                if (buff_dic.ContainsKey(ebb_id))
                {
                    crystal_ebb = buff_dic[ebb_id];
                    crystal_ebb.m_min_num += (int)b.m_val;
                    buff_dic.Remove(ebb_id);
                }
                else
                {
                    crystal_ebb = new EquipBuffBrief();
                    crystal_ebb.m_id = b.m_id;
                    crystal_ebb.m_name = b.m_name;
                    crystal_ebb.m_type = b.m_type;
                    crystal_ebb.m_min_num = (int)b.m_val;
                }
                buff_dic.Add(ebb_id, crystal_ebb);
            }
        }
        foreach (System.Collections.Generic.KeyValuePair<int, EquipBuffBrief> kvp in buff_dic)
        {
            total_equip_buff.Add(kvp.Value);
        }
        total_equip_buff.Sort((System.Comparison<EquipBuffBrief>)((EquipBuffBrief x, EquipBuffBrief y) => { return x.m_id.CompareTo(y.m_id); }));
        return total_equip_buff;
    }

    public static List<Matter> GetCrystalList(CrystalPlan crystal_plan, SvrEquipment equipment)
    {
        List<Matter> crystal_list = new List<Matter>();
        return crystal_list;
    }

    /// <summary>
    /// True when ActionModel lists at least one equipment-forge action.
    /// </summary>
    public static bool HasSmeltingEquip()
    {
        List<ActionDetail> action_list = ActionModel.GetEquipForgeActionDetailList();
        return action_list.Count > 0;
    }

    /// <summary>
    /// Returns the theme's a8 field, which GetSuitForgeDetailByThemeId also stores as m_suit_id; -1
    /// when the theme is not in the table.
    /// </summary>
    public static int GetSuitIdByThemeId(int theme_id)
    {
        EquipData.ScrollTheme theme;
        theme = new EquipData.ScrollTheme();
        if (EquipData.TryScrollThemeById(theme_id, ref theme))
        {
            return theme.a8;
        }
        return -1;
    }

    /// <summary>
    /// Collects the ids of themes whose a7 flag is 1. Callers pass these on as theme ids.
    /// </summary>
    private static List<int> GetCanForgeSuitList()
    {
        List<int> res = new List<int>();
        Dictionary<int, EquipData.ScrollTheme> scroll_theme_dict = EquipData.GetScrollThemeDict();
        foreach (var theme_kv in scroll_theme_dict)
        {
            int theme_id = theme_kv.Key;
            if (theme_kv.Value.a7 == 1)
            {
                res.Add(theme_id);
            }
        }
        return res;
    }

    public static bool HasScroolThemeCanVIPForge()
    {
        return GetCanForgeSuitList().Count > 0;
    }

    /// <summary>
    /// Adds up the gold of every condition, then applies the gold discount buff once to the total.
    /// </summary>
    public static long GetSuitForgeGoldBySuitForgedetail(SuitForgeDetail suit_froge_detail)
    {
        int cost_gold = 0;
        for (int i = 0; i < suit_froge_detail.m_condition_list.Count; i++)
        {
            cost_gold += suit_froge_detail.m_condition_list[i].m_cost_gold;
        }
        return EquipmentModel.CalcBounsedGold(cost_gold);
    }

    /// <summary>
    /// Forge time is summed over EQUIP_NUM conditions, so m_condition_list needs at least that many
    /// entries. Each condition uses the suit's fragment list as materials. CalEquipBoundsCost then
    /// applies the speed-up buff to the time and fills the gold check and gem price.
    /// </summary>
    public static EquipCost GetSuitEquipCostBySuitForgeDetail(SuitForgeDetail suit_froge_detail)
    {
        EquipCost res = new EquipCost();
        for (int i = 0; i < (int)DragonData.EQUIPMENT_POS.EQUIP_NUM; i++)
        {
            res.m_cost_time += EquipmentModel.GetEquipTimeCost(suit_froge_detail.m_fragment_list, suit_froge_detail.m_condition_list[i].m_scroll_brief.m_equip_id);
        }
        res.m_cost_gold = (int)EquipmentModel.GetSuitForgeGoldBySuitForgedetail(suit_froge_detail);
        return EquipmentModel.CalEquipBoundsCost(res);
    }

    /// <summary>
    /// Builds the whole suit-forge view for a theme. It reads the suit and display order from the
    /// theme, the texts from the equipment set, and the 7 conditions. Fragments are the max-level
    /// parts of the first condition's soul series. Fixed research ids 242 and 253 must both be
    /// learned. The needed dragon level is the highest among the conditions, and the soul and
    /// scroll flags are met only when every condition meets them.
    /// </summary>
    public static SuitForgeDetail GetSuitForgeDetailByThemeId(int theme_id)
    {
        SuitForgeDetail suit_forge_detail = new SuitForgeDetail();
        suit_forge_detail.m_theme_id = theme_id;
        EquipData.ScrollTheme theme;
        theme = new EquipData.ScrollTheme();
        if (EquipData.TryScrollThemeById(suit_forge_detail.m_theme_id, ref theme))
        {
            suit_forge_detail.m_suit_id = theme.a8;
            suit_forge_detail.m_display_order = theme.a2;
        }
        DocmBaseData.EquipSet Equipment_set;
        Equipment_set = new DocmBaseData.EquipSet();
        if (DocmData.TryGetEquipmentSetById(suit_forge_detail.m_suit_id, ref Equipment_set))
        {
            suit_forge_detail.m_suit_name = Equipment_set.name;
            suit_forge_detail.m_suit_desc = Equipment_set.desc;
            suit_forge_detail.m_intro = Equipment_set.intro;
        }
        suit_forge_detail.m_condition_list = EquipmentModel.GetEquipForgeConditionListByThemeId(suit_forge_detail.m_theme_id);
        int soul_type = 0;
        // Takes the soul type from the first condition only; GetEquipForgeConditionListByThemeId
        // always returns 7 entries, so index 0 exists.
        var equip_foege_condition = suit_forge_detail.m_condition_list[0];
        soul_type = equip_foege_condition.m_soul_brief.m_type;
        EquipData.Matter max_level_soul;
        max_level_soul = new EquipData.Matter();
        // Starts as true; if the soul lookup fails, no fragments are checked and m_fragment_list
        // is left unset.
        suit_forge_detail.m_is_fragment_meet = true;
        if (EquipData.TryMaxLevelSoulById(soul_type, ref max_level_soul))
        {
            int soul_series = max_level_soul.b[5];
            List<int> max_level_parts_list = EquipData.GetMaxLevelPartsListBySeriesId(soul_series);
            List<Matter> new_part_list = new List<Matter>();
            for (int i = 0; i < max_level_parts_list.Count; i++)
            {
                Matter part_brief = MatterModel.GetMatterById(EquipmentModel.RewardTypeToMatterType(57), max_level_parts_list[i]);
                // Each part needs at least 7 copies. This matches the amount 7 that
                // GetRequirementListBySuitForgeDetail puts into each fragment requirement.
                if (part_brief.m_num < 7)
                {
                    suit_forge_detail.m_is_fragment_meet = false;
                }
                new_part_list.Add(part_brief);
            }
            new_part_list.Sort((System.Comparison<Matter>)((Matter x, Matter y) => { return x.m_display_order.CompareTo(y.m_display_order); }));
            suit_forge_detail.m_fragment_list = new_part_list;
        }
        suit_forge_detail.m_is_dragon_level_meet = true;
        suit_forge_detail.m_dragon_level = 0;
        suit_forge_detail.m_is_scroll_meet = true;
        suit_forge_detail.m_is_soul_meet = true;
        suit_forge_detail.m_is_research_meet = true;
        suit_forge_detail.m_research_id_list = new List<int>() {242, 253};
        for (int i = 0; i < suit_forge_detail.m_research_id_list.Count; i++)
        {
            if (ResearchModel.GetLevel(suit_forge_detail.m_research_id_list[i]) <= 0)
            {
                suit_forge_detail.m_is_research_meet = false;
            }
        }
        for (int i = 0; i < suit_forge_detail.m_condition_list.Count; i++)
        {
            var con = suit_forge_detail.m_condition_list[i];
            if (suit_forge_detail.m_dragon_level < con.m_need_dragon_level)
            {
                suit_forge_detail.m_dragon_level = con.m_need_dragon_level;
            }
            if (!con.m_is_soul_meet)
            {
                suit_forge_detail.m_is_soul_meet = false;
            }
            if (!con.m_is_scroll_meet)
            {
                suit_forge_detail.m_is_scroll_meet = false;
            }
        }
        // Set after the loop because m_dragon_level is only final once every condition has been
        // scanned.
        suit_forge_detail.m_is_dragon_level_meet = suit_forge_detail.m_dragon_level <= DragonModel.GetSelfDragonLevel() ? true : false;
        return suit_forge_detail;
    }

    /// <summary>
    /// Builds one detail per theme with a7 == 1 and orders them by the theme's display order.
    /// </summary>
    public static List<SuitForgeDetail> GetCanForgeSuitDetailList()
    {
        List<SuitForgeDetail> res = new List<SuitForgeDetail>();
        List<int> org_res = GetCanForgeSuitList();
        for (int i = 0; i < org_res.Count; i++)
        {
            SuitForgeDetail detail = EquipmentModel.GetSuitForgeDetailByThemeId(org_res[i]);
            res.Add(detail);
        }
        res.Sort((System.Comparison<SuitForgeDetail>)((SuitForgeDetail x, SuitForgeDetail y) => { return x.m_display_order.CompareTo(y.m_display_order); }));
        return res;
    }

    /// <summary>
    /// Reads field b[3] of the soul table row; 0 when the id is not found, so unknown souls sort
    /// first.
    /// </summary>
    public static int GetSoulDisOrderById(int id)
    {
        int sort = 0;
        EquipData.Matter mat;
        mat = new EquipData.Matter();
        if (EquipData.TrySoulById(id, ref mat))
        {
            sort = mat.b[3];
        }
        return sort;
    }

    public static int GetPartDisOrderById(int id)
    {
        int sort = 0;
        EquipData.Matter mat;
        mat = new EquipData.Matter();
        if (EquipData.TryPartsById(id, ref mat))
        {
            sort = mat.b[3];
        }
        return sort;
    }

    /// <summary>
    /// Builds raw [type, id, amount] triples and lets DataUtil.ParseRequire turn them into
    /// Requirement objects. The triples are gold (3, 0, discounted cost), dragon level (45, 0,
    /// level), each research (8, id, 1), the first five souls (32, id, 1, and 3 for the fifth) and
    /// each fragment (33, id, 7). Unmet requirements sort before met ones.
    /// </summary>
    public static List< Requirement> GetRequirementListBySuitForgeDetail(SuitForgeDetail suit_foege_detail, EquipCost suit_equip_cost)
    {
        GameBaseData.BuffList requirement_list;
        requirement_list = new GameBaseData.BuffList();
        requirement_list.list = new List<GameBaseData.Buff>();
        GameBaseData.Buff gold_buff;
        gold_buff = new GameBaseData.Buff();
        gold_buff.list = new List<int>();
        gold_buff.list.Add(3);
        gold_buff.list.Add(0);
        gold_buff.list.Add((int)suit_equip_cost.m_cost_gold);
        requirement_list.list.Add(gold_buff);
        GameBaseData.Buff dragon_level_buff;
        dragon_level_buff = new GameBaseData.Buff();
        dragon_level_buff.list = new List<int>();
        dragon_level_buff.list.Add(45);
        dragon_level_buff.list.Add(0);
        dragon_level_buff.list.Add(suit_foege_detail.m_dragon_level);
        requirement_list.list.Add(dragon_level_buff);
        for (int i = 0; i < suit_foege_detail.m_research_id_list.Count; i++)
        {
            GameBaseData.Buff research_buff;
            research_buff = new GameBaseData.Buff();
            research_buff.list = new List<int>();
            research_buff.list.Add(8);
            research_buff.list.Add(suit_foege_detail.m_research_id_list[i]);
            research_buff.list.Add(1);
            requirement_list.list.Add(research_buff);
        }
        // Reads conditions 0 to 4, which the 7-entry condition list always has.
        for (int i = 0; i < 5; i++)
        {
            Matter soul_brief = suit_foege_detail.m_condition_list[i].m_soul_brief;
            GameBaseData.Buff soul_buff;
            soul_buff = new GameBaseData.Buff();
            soul_buff.list = new List<int>();
            soul_buff.list.Add(32);
            soul_buff.list.Add(soul_brief.m_id);
            if (i < 5 - 1)
            {
                soul_buff.list.Add(1);
            }
            else
            {
                soul_buff.list.Add(3);
            }
            requirement_list.list.Add(soul_buff);
        }
        for (int i = 0; i < suit_foege_detail.m_fragment_list.Count; i++)
        {
            var frag_brief = suit_foege_detail.m_fragment_list[i];
            GameBaseData.Buff frag_buff;
            frag_buff = new GameBaseData.Buff();
            frag_buff.list = new List<int>();
            frag_buff.list.Add(33);
            frag_buff.list.Add(frag_brief.m_id);
            frag_buff.list.Add(7);
            requirement_list.list.Add(frag_buff);
        }
        List< Requirement> res_list = new List< Requirement>();
        res_list = ParseRequireList(requirement_list);
        // Within the same met state, two souls or two parts are ordered by their table display
        // order and two researches by id. Any other pair is ordered by the rank from
        // GetSuitForgeRequireOrder.
        res_list.Sort((System.Comparison< Requirement>)((Requirement x, Requirement y) =>
        {
            if (x.m_meeted)
            {
                if (y.m_meeted)
                {
                    if (x.m_type == 32 && y.m_type == 32)
                    {
                        return EquipmentModel.GetSoulDisOrderById(x.m_id) - EquipmentModel.GetSoulDisOrderById(y.m_id);
                    }
                    if (x.m_type == 33 && y.m_type == 33)
                    {
                        return EquipmentModel.GetPartDisOrderById(x.m_id) - EquipmentModel.GetPartDisOrderById(y.m_id);
                    }
                    if (x.m_type == 8 && y.m_type == 8)
                    {
                        return x.m_id - y.m_id;
                    }
                    int x_order = EquipmentModel.GetSuitForgeRequireOrder(x.m_type);
                    int y_order = EquipmentModel.GetSuitForgeRequireOrder(y.m_type);
                    return x_order - y_order;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                if (y.m_meeted)
                {
                    return -1;
                }
                else
                {
                    if (x.m_type == 32 && y.m_type == 32)
                    {
                        return EquipmentModel.GetSoulDisOrderById(x.m_id) - EquipmentModel.GetSoulDisOrderById(y.m_id);
                    }
                    if (x.m_type == 33 && y.m_type == 33)
                    {
                        return EquipmentModel.GetPartDisOrderById(x.m_id) - EquipmentModel.GetPartDisOrderById(y.m_id);
                    }
                    if (x.m_type == 8 && y.m_type == 8)
                    {
                        return x.m_id - y.m_id;
                    }
                    int x_order = EquipmentModel.GetSuitForgeRequireOrder(x.m_type);
                    int y_order = EquipmentModel.GetSuitForgeRequireOrder(y.m_type);
                    return x_order - y_order;
                }
            }
        }));
        return res_list;
    }

    /// <summary>
    /// Rank for mixed-type pairs in the requirement sort; any type not listed gets 5 and goes last.
    /// </summary>
    private static int GetSuitForgeRequireOrder(int reward_type)
    {
        switch (reward_type)
        {
            case ((int)REWARD_TYPE.HERO_LEVEL):
            {
                return 0;
            }

            case ((int)REWARD_TYPE.RESEARCH):
            {
                return 1;
            }

            case ((int)REWARD_TYPE.GOLD):
            {
                return 2;
            }
            
            case ((int)REWARD_TYPE.SOUL):
            {
                return 3;
            }

            case ((int)REWARD_TYPE.FRAGMENT):
            {
                return 4;
            }
            default:
            {
                return 5;
            }
        }
    }

    /// <summary>
    /// Always returns 7 conditions. When a theme has fewer scrolls, the last scroll is repeated to
    /// fill the list, so scroll_list must not be empty. Fields taken from the equipment's
    /// requirement list: entry 0 index 2 is the dragon level, entry 1 index 2 the cold resource,
    /// and entry 2 holds the requirement type (index 0) and soul type (index 1).
    /// </summary>
    public static List<EquipForgeCondition> GetEquipForgeConditionListByThemeId(int theme_id)
    {
        List<EquipForgeCondition> res = new List<EquipForgeCondition>();
        List<EquipData.Scroll> scroll_list = EquipData.GetScrollListByThemeId(theme_id);
        for (int i = 0; i < 7; i++)
        {
            EquipData.Scroll scroll;
            scroll = new EquipData.Scroll();
            if (i < scroll_list.Count)
            {
                scroll = scroll_list[i];
            }
            else
            {
                scroll = scroll_list[scroll_list.Count - 1];
            }
            EquipForgeCondition condition;
            condition = new EquipForgeCondition();
            condition.m_equip_id = scroll.a1;
            condition.m_scroll_brief = EquipmentModel.GetSrollsBriefById(scroll.a1);
            condition.m_is_scroll_meet = condition.m_scroll_brief.m_own_num > 0 ? true : false;
            // From the last real scroll onward, the condition needs as many copies as the slots it
            // fills so far. Example with 5 scrolls: i = 4 needs 1, i = 5 needs 2 and i = 6 needs
            // 3.
            if (i >= (scroll_list.Count - 1))
            {
                condition.m_is_scroll_meet = condition.m_scroll_brief.m_own_num >= (i + 2 - scroll_list.Count) ? true : false;
            }
            EquipData.Equipment equip_detail;
            equip_detail = new EquipData.Equipment();
            if (EquipData.TryEquipmentById(scroll.a1, ref equip_detail))
            {
                GameBaseData.BuffList req_list = equip_detail.c;
                condition.m_need_dragon_level = req_list.list[0].list[2];
                condition.m_is_dragon_level_meet = condition.m_need_dragon_level <= DragonModel.GetSelfDragonLevel() ? true : false;
                int soul_type = req_list.list[2].list[1];
                int requirement_type = req_list.list[2].list[0];
                EquipData.Matter soul_data;
                soul_data = new EquipData.Matter();
                if (EquipData.TryMaxLevelSoulById(soul_type, ref soul_data))
                {
                    // The soul id is built as soul_type*10 + the max level from the soul table row
                    // (b[1]).
                    Matter soul_brief = MatterModel.GetMatterById(EquipmentModel.RewardTypeToMatterType(requirement_type), EquipmentModel.LevelTypelToId(soul_type, soul_data.b[1]));
                    condition.m_soul_brief = soul_brief;
                    condition.m_is_soul_meet = soul_brief.m_num >= 1;
                    // The last real scroll and its repeats need at least 3 souls; earlier ones
                    // need 1.
                    if (i >= (scroll_list.Count - 1))
                    {
                        condition.m_is_soul_meet = soul_brief.m_num >= 3;
                    }
                }
                condition.m_base_time = equip_detail.b.a7;
                condition.m_cost_gold = equip_detail.b.a6;
                condition.m_forge_cold_resource = req_list.list[1].list[2];
            }
            res.Add(condition);
        }
        return res;
    }

    /// <summary>
    /// Resets the static caches, marks every currently owned scroll as seen, and subscribes
    /// CheckSrollStatus to "svr_scrolls" data messages so scrolls that are spent or removed drop
    /// out of the seen list.
    /// </summary>
    public static void Init()
    {
        m_compose_dic = new Dictionary<int, string>();
        m_mystery_compose_dic = new Dictionary<int, string>();
        m_own_scroll_list = new List<int>();
        ClearScrollStatus();
        MsgManager.AddListener(MsgHelper.Action("data", "svr_scrolls"), new Callback<Hashtable>(CheckSrollStatus));
    }

    /// <summary>
    /// Only removes ids; newly gained scrolls stay out of the seen list until ClearScrollStatus or
    /// GetSrollsBagBrief(true) adds them.
    /// </summary>
    private static void CheckSrollStatus(Hashtable hash)
    {
        JSONObject scroll_list_json = UserData.GetEquipScrollsJson();
        if (JSONObject.IsValid(scroll_list_json))
        {
            // Iterates over a copy because removing from the list that a foreach is walking would
            // throw.
            foreach (int scroll_id in new List<int>(m_own_scroll_list))
            {
                if (!scroll_list_json.HasField(scroll_id.ToString()))
                {
                    m_own_scroll_list.Remove(scroll_id);
                }
            }
        }
    }

    private static List< Requirement> ParseRequireList(GameBaseData.BuffList require_json)
    {
        List< Requirement> re_list = new List< Requirement>();
        for (int req_i = 0; req_i < require_json.list.Count; req_i++)
        {
            Requirement re = DataUtil.ParseRequire(Util.ListIntToListLong(require_json.list[req_i].list));
            re_list.Add(re);
        }
        return re_list;
    }

    /// <summary>
    /// Produces one buff list per BuffDict. buff_attr_dic is replaced with a new list that gathers
    /// every distinct equip attribute across all the lists.
    /// </summary>
    private static List<List<EquipBuffBrief>> ParseBuffList(List<GameBaseData.BuffDict> buff_list_dic, ref List<int> buff_attr_dic)
    {
        List<List<EquipBuffBrief>> buff_list_list = new List<List<EquipBuffBrief>>();
        buff_attr_dic = new List<int>();
        for (int buff_i = 0; buff_i < buff_list_dic.Count; buff_i++)
        {
            List<EquipBuffBrief> buff_list = new List<EquipBuffBrief>();
            foreach (var buff_kv in buff_list_dic[ buff_i ].dict)
            {
                EquipBuffBrief ebb = ParseSvrEquipBuffBrief(buff_kv.Value);
                buff_list.Add(ebb);
                if (!buff_attr_dic.Contains(ebb.m_buff_equip_attr))
                {
                    buff_attr_dic.Add(ebb.m_buff_equip_attr);
                }
            }
            buff_list_list.Add(buff_list);
        }
        return buff_list_list;
    }

    /// <summary>
    /// The addition ids' buff totals are summed first. Percentage-type values are then scaled by
    /// (10000 + sum) / 10000; for example, 500 with an addition of 2000 becomes 600. Each raw entry
    /// holds the buff id at [0], the value at [1] and the value type at [3]. The display order is
    /// the real value from DataUtil.
    /// </summary>
    private static List<BuffReward> ParseSuitBuffList(List<GameBaseData.Buff> base_buff_list_json, List<int> addition_buff_list_json)
    {
        List<BuffReward> buff_list = new List<BuffReward>();

        int add_buff_val = 0;
        foreach (int buff_id in addition_buff_list_json)
        {
            add_buff_val += BuffModel.GetTotalBuff(buff_id, true);
        }

        foreach (GameBaseData.Buff each_buff in base_buff_list_json)
        {
            BuffReward buff_reward = new BuffReward();
            buff_reward.m_id = each_buff.list[0];
            buff_reward.m_val = each_buff.list[1];
            buff_reward.m_type = each_buff.list[3];
            if (buff_reward.m_type == ((int)EquipData.BUFF_VALUE_TYPE.PERCENTAGE))
            {
                buff_reward.m_val = buff_reward.m_val * (10000 + add_buff_val) / 10000;
            }
            DocmBaseData.BuffInfo info;
            info = new DocmBaseData.BuffInfo();
            if (DocmData.TryBuffInfoById(buff_reward.m_id, ref info))
            {
                buff_reward.m_name = info.name;
            }
            else
            {
                buff_reward.m_name = "buff docm not exist:" + buff_reward.m_id;
            }
            buff_reward.m_display_order = (int)DataUtil.GetBuffRewardRealVal(buff_reward.m_type, buff_reward.m_val);
            buff_list.Add(buff_reward);
        }
        return buff_list;
    }

    /// <summary>
    /// For mystery recipes the first requirement (i == 0) is a soul and the others are fragments.
    /// Otherwise category 0 gives material and any other category gives soul.
    /// </summary>
    private static int GetRequirementType(int cateory, bool is_mystery, int i)
    {
        int requirement_type = -1;
        if (is_mystery)
        {
            requirement_type = i == 0 ? ((int)REWARD_TYPE.SOUL) : ((int)REWARD_TYPE.FRAGMENT);
        }
        else
        {
            if (cateory == 0)
            {
                requirement_type = ((int)REWARD_TYPE.MATERIAL);
            }
            else
            {
                requirement_type = ((int)REWARD_TYPE.SOUL);
            }
        }
        return requirement_type;
    }

    /// <summary>
    /// The *_PROCESS reward types map to the same matter type as their base type. Anything else
    /// returns -1, which callers such as ParseEquipCost test for.
    /// </summary>
    private static int RewardTypeToMatterType(int reward_type)
    {
        int matter_type = -1;
        switch (reward_type)
        {
            case ((int)REWARD_TYPE.MATERIAL):
            case((int)REWARD_TYPE.MATERIAL_PROCESS):
            {
                matter_type = ((int)MATTER_TYPE.MATERIAL);
                break;
            }
            case ((int)REWARD_TYPE.SOUL):
            case ((int)REWARD_TYPE.SOUL_PROCESS):
            {
                matter_type = ((int)MATTER_TYPE.SOUL);
                break;
            }
            case ((int)REWARD_TYPE.FRAGMENT):
            case ((int)REWARD_TYPE.FRAGMENT_PROCESS):
            {
                matter_type = ((int)MATTER_TYPE.FRAGMENT);
                break;
            }
        }
        return matter_type;
    }

    /// <summary>
    /// The first 3 fragment requirements need no research. More than 3 need research 121 + count,
    /// capped at 127 with an error logged. Example: 4 give 125, 6 give 127, and 7 are capped to
    /// 127. This mirrors GetCurResearchSlotNum. m_id stays -1 when no extra slot research is
    /// needed.
    /// </summary>
    private static Requirement GetSlotRequirement(List< Requirement> re_list)
    {
        Requirement res;
        res = new Requirement();
        res.m_id = -1;
        int parts_num = 0;
        foreach (Requirement require in re_list)
        {
            if ((require.m_type == ((int)REWARD_TYPE.FRAGMENT)))
            {
                parts_num++;
            }
        }
        if (parts_num > 3)
        {
            int research_id = 121 + parts_num;
            if (research_id > 127)
            {
                research_id = 127;
                UnityEngine.Debug.LogError("need more than sixth parts slot");
            }
            ResearchBrief rb = ResearchModel.GetResearchBrief(research_id);
            res.m_id = research_id;
            res.m_type = ((int)REWARD_TYPE.RESEARCH);
            res.m_name = rb.m_name;
            res.m_icon_name = rb.m_icon_name;
            res.m_desc = rb.m_short_desc;
            res.m_meeted = rb.m_level > 0 ? true : false;
        }
        return res;
    }

    /// <summary>
    /// Owned gold is resource id 0. The requirement is the discounted amount, and its display name
    /// is that amount formatted with commas.
    /// </summary>
    private static Requirement GetGoldRequirement(int need)
    {
        Requirement re_gold;
        re_gold = new Requirement();
        re_gold.m_id = 0;
        long own = ResourceModel.GetTotalResourceById(0);
        re_gold.m_type = ((int)REWARD_TYPE.GOLD);
        re_gold.m_icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, 0);
        re_gold.m_require = EquipmentModel.CalcBounsedGold(need);
        re_gold.m_meeted = own >= re_gold.m_require;
        re_gold.m_own = own;
        re_gold.m_name = Util.LongValueToCommaString(re_gold.m_require);
        return re_gold;
    }

    /// <summary>
    /// Met when the player's dragon level is at least level; the name is the formatted level-limit
    /// label.
    /// </summary>
    private static Requirement GetHeroLevelRequirement(int level)
    {
        Requirement re_level;
        re_level = new Requirement();
        re_level.m_id = 0;
        int own = DragonModel.GetSelfDragonLevel();
        re_level.m_type = ((int)REWARD_TYPE.HERO_LEVEL);
        re_level.m_icon_name = DataUtil.GetIconName(ICON_TYPE.REWARD, 18);
        re_level.m_meeted = own >= level;
        re_level.m_require = level;
        re_level.m_own = own;
        re_level.m_name = DocmData.GetEscLabel(((int)LABEL.LABEL_CHAMPION_LEVEL_LIM), level.ToString());
        return re_level;
    }

    /// <summary>
    /// The research id comes from GetResearchIdBySoulLevel. When the research brief reports id -1,
    /// the requirement keeps m_id -1 and no other fields are filled.
    /// </summary>
    private static Requirement GetSoulResearchRequirement(int level)
    {
        Requirement re;
        re = new Requirement();
        re.m_id = -1;
        int research_id = EquipmentModel.GetResearchIdBySoulLevel(level);
        ResearchBrief rb = ResearchModel.GetResearchBrief(research_id);
        if (rb.m_id != -1)
        {
            re.m_id = research_id;
            re.m_type = ((int)REWARD_TYPE.RESEARCH);
            re.m_name = rb.m_name;
            re.m_icon_name = rb.m_icon_name;
            re.m_desc = rb.m_short_desc;
            re.m_meeted = rb.m_level > 0 ? true : false;
        }
        return re;
    }

    /// <summary>
    /// Returns the icon index (b.a2) used by GetIconName for equipment; logs an error and returns 0
    /// for unknown ids.
    /// </summary>
    public static int GetEquipUI(int id)
    {
        EquipData.Equipment equip;
        equip = new EquipData.Equipment();
        if (EquipData.TryEquipmentById(id, ref equip))
        {
            return equip.b.a2;
        }
        UnityEngine.Debug.LogError("equip_json is not exist, id=" + id);
        return 0;
    }

    /// <summary>
    /// Outside release builds the equipment id is put before the name. The quality icon is chosen
    /// from level, which defaults to 1.
    /// </summary>
    public static EquipmentBasic ParseGameEquipBasic(int id, int level = 1)
    {
        EquipmentBasic basic;
        basic = new EquipmentBasic();
        DocmBaseData.Equipment equip_docm;
        equip_docm = new DocmBaseData.Equipment();
        if (DocmData.TryEquipmentById(id, ref equip_docm))
        {
            if (!Const.IS_RELEASE) basic.m_name = id + "-" + equip_docm.name;
            else basic.m_name = equip_docm.name;
            basic.m_desc = equip_docm.desc;
        }
        else
        {
            basic.m_name = "equip name : " + id + " not exist";
            basic.m_desc = "equip desc : " + id + " not exist";
        }
        basic.m_icon_name = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT, EquipmentModel.GetEquipUI(id));
        basic.m_quality_icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, level);
        return basic;
    }

    public static List<EquipBuffBrief> ParseGameEquipBuffBriefList(Dictionary<int, GameBaseData.Buff> data)
    {
        List<EquipBuffBrief> brief_list = new List<EquipBuffBrief>();
        foreach (var buff_kv in data)
        {
            brief_list.Add(ParseGameEquipBuffBrief(buff_kv.Value));
        }
        return brief_list;
    }

    /// <summary>
    /// Walks the object's keys in their stored order and parses each value as a five-number buff.
    /// </summary>
    public static List<EquipBuffBrief> ParseGameEquipBuffBriefList(JSONObject data)
    {
        List<EquipBuffBrief> brief_list = new List<EquipBuffBrief>();
        BetterList<string> keys = data.keys;
        for (int key_i = 0; key_i < data.keys_count; key_i++)
        {
            string key = keys[key_i];
            brief_list.Add(ParseGameEquipBuffBrief(data[key]));
        }
        return brief_list;
    }

    /// <summary>
    /// Static-table buff layout: [0] id, [1] min, [2] max, [3] time, [4] type. The name and equip
    /// attributes come from BuffInfoModel.
    /// </summary>
    private static EquipBuffBrief ParseGameEquipBuffBrief(GameBaseData.Buff data)
    {
        EquipBuffBrief ebb;
        ebb = new EquipBuffBrief();
        ebb.m_id = data.list[ 0 ];
        ebb.m_min_num = data.list[ 1 ];
        ebb.m_max_num = data.list[ 2 ];
        ebb.m_time = data.list[ 3 ];
        ebb.m_type = data.list[ 4 ];
        ebb.m_name = BuffInfoModel.GetBuffName(ebb.m_id);
        ebb.m_buff_equip_attr = BuffInfoModel.GetBuffEquipAttributeById(ebb.m_id);
        ebb.m_buff_equip_attr_order = BuffInfoModel.GetBuffEquipAttributeOrderById(ebb.m_id);
        ebb.m_display_category = BuffInfoModel.GetBuffRewardDisplayCategoryById(ebb.m_id);
        return ebb;
    }

    private static EquipBuffBrief ParseGameEquipBuffBrief(JSONObject data)
    {
        EquipBuffBrief ebb;
        ebb = new EquipBuffBrief();
        ebb.m_id = (int)data[0].l;
        ebb.m_min_num = (int)data[1].l;
        ebb.m_max_num = (int)data[2].l;
        ebb.m_time = (int)data[3].l;
        ebb.m_type = (int)data[4].l;
        ebb.m_name = BuffInfoModel.GetBuffName(ebb.m_id);
        ebb.m_buff_equip_attr = BuffInfoModel.GetBuffEquipAttributeById(ebb.m_id);
        ebb.m_buff_equip_attr_order = BuffInfoModel.GetBuffEquipAttributeOrderById(ebb.m_id);
        ebb.m_display_category = BuffInfoModel.GetBuffRewardDisplayCategoryById(ebb.m_id);
        return ebb;
    }

    /// <summary>
    /// Loop length comes from list_count while keys supplies the names, so the JSON object's keys
    /// and values must line up.
    /// </summary>
    private static List<EquipBuffBrief> ParseSvrEquipBuffBriefList(JSONObject data)
    {
        List<EquipBuffBrief> brief_list = new List<EquipBuffBrief>();
        BetterList<string> keys = data.keys;
        for (int key_i = 0; key_i < data.list_count; key_i++)
        {
            string key = keys[key_i];
            brief_list.Add(ParseSvrEquipBuffBrief(data[key]));
        }
        return brief_list;
    }

    /// <summary>
    /// Server buff layout has no range: [0] id, [1] value, [2] time, [3] type, so max is set equal
    /// to min.
    /// </summary>
    private static EquipBuffBrief ParseSvrEquipBuffBrief(JSONObject data)
    {
        EquipBuffBrief ebb;
        ebb = new EquipBuffBrief();
        ebb.m_id = data[ 0 ].n1;
        ebb.m_min_num = data[ 1 ].n1;
        ebb.m_max_num = ebb.m_min_num;
        ebb.m_time = data[ 2 ].l;
        ebb.m_type = data[ 3 ].n1;
        ebb.m_name = BuffInfoModel.GetBuffName(ebb.m_id);
        ebb.m_buff_equip_attr = BuffInfoModel.GetBuffEquipAttributeById(ebb.m_id);
        ebb.m_buff_equip_attr_order = BuffInfoModel.GetBuffEquipAttributeOrderById(ebb.m_id);
        ebb.m_display_category = BuffInfoModel.GetBuffRewardDisplayCategoryById(ebb.m_id);
        return ebb;
    }

    private static EquipBuffBrief ParseSvrEquipBuffBrief(GameBaseData.Buff data)
    {
        EquipBuffBrief ebb;
        ebb = new EquipBuffBrief();
        ebb.m_id = data.list[0];
        ebb.m_min_num = data.list[1];
        ebb.m_max_num = ebb.m_min_num;
        ebb.m_time = data.list[2];
        ebb.m_type = data.list[3];
        ebb.m_name = BuffInfoModel.GetBuffName(ebb.m_id);
        ebb.m_buff_equip_attr = BuffInfoModel.GetBuffEquipAttributeById(ebb.m_id);
        ebb.m_buff_equip_attr_order = BuffInfoModel.GetBuffEquipAttributeOrderById(ebb.m_id);
        ebb.m_display_category = BuffInfoModel.GetBuffRewardDisplayCategoryById(ebb.m_id);
        return ebb;
    }


    /// <summary>
    /// Reads the "type" array into m_equip_type_list, then parses buff entries starting at index 1,
    /// so element 0 of data is never parsed as a buff.
    /// </summary>
    private static SuitInfo ParseSuitInfo(JSONObject data)
    {
        SuitInfo info = new SuitInfo();
        info.m_equip_type_list = new List<int>();
        info.m_ebb_list = new List<EquipBuffBrief>();
        JSONObject type = data[ "type" ];
        for (int type_i = 0; type_i < type.list_count; type_i++)
        {
            info.m_equip_type_list.Add((int)type[ type_i ].l);
        }
        for (int ebb_i = 1; ebb_i < data.list_count; ebb_i++)
        {
            info.m_ebb_list.Add(ParseGameEquipBuffBrief(data[ ebb_i ]));
        }
        return info;
    }

    public static bool need_reset_equip_pack_filter { get { return m_need_reset_equip_pack_filter; } set { m_need_reset_equip_pack_filter = value; } }

    public static List<FilterItem> GetScrollFilterList()
    {
        if (m_scroll_filter_list == null)
        {
            m_scroll_filter_list = BuffInfoModel.GetAllFilterItemList();
        }
        return m_scroll_filter_list;
    }

    /// <summary>
    /// Copies into the cached list in place so holders of the list from GetScrollFilterList see the
    /// change. GetScrollFilterList must have filled the cache since the last ResetScrollFilterList.
    /// </summary>
    public static void SetScrollFilterList(List<FilterItem> filter_list)
    {
        m_scroll_filter_list.Clear();
        m_scroll_filter_list.AddRange(filter_list);
    }

    public static void ResetScrollFilterList()
    {
        m_scroll_filter_list = null;
    }

    /// <summary>
    /// quality_name starts as "quality_" plus the number and is passed by ref to the DocmData
    /// lookup, which may replace it.
    /// </summary>
    public static string GetEquipmentQualityName(int quality)
    {
        string quality_name = "quality_" + quality;
        DocmData.TryEquipmentQualityById(quality, ref quality_name);
        return quality_name;
    }

    /// <summary>
    /// For each requirement that maps to a matter type, it looks up the top-class material of that
    /// requirement's id and skips ids the lookup reports as -1. The summed cost then comes from
    /// GetEquipCost.
    /// </summary>
    private static EquipCost ParseEquipCost(List< Requirement> require_list)
    {
        List<Matter> matter_list = new List<Matter>();
        for (int i = 0; i < require_list.Count; i++)
        {
            Requirement re = require_list[i];
            int matter_type = EquipmentModel.RewardTypeToMatterType(re.m_type);
            if (matter_type != -1)
            {
                Matter mat = MatterModel.GetMatterById(matter_type, EquipmentModel.LevelTypelToId((int)re.m_id, ((int)EquipData.EQUIP_COST_MATERIAL_LEVEL.TOP_CLASS_MATERIAL_LEVEL)));
                if (mat.m_id != -1)
                {
                    matter_list.Add(mat);
                }
            }
        }
        return EquipmentModel.GetEquipCost(matter_list);
    }

    /// <summary>
    /// Picks a default material for each matter requirement, searching from the top level down to
    /// the first level. type_num_dic tracks claimed copies so two requirements cannot both take the
    /// last unit. Example: with 1 copy owned, the first requirement claims it and the second moves
    /// to a lower level. Mystery recipes accept top-level matter only.
    /// </summary>
    private static List<Matter> CalDefaultMatterList(List< Requirement> re_list, bool is_mystery = false)
    {
        Dictionary<int, int> type_num_dic = new Dictionary<int, int>();
        List<Matter> matter_list = new List<Matter>();
        for (int i = 0; i < re_list.Count; i++)
        {
            Requirement re = re_list[i];
            if (EquipmentModel.IsMatterType(re.m_type))
            {
                Matter matter;
                int matter_type;
                int matter_id;
                bool add_one = false;
                for (int mat_level_i = ((int)EquipData.EQUIP_COST_MATERIAL_LEVEL.TOP_CLASS_MATERIAL_LEVEL); mat_level_i >= ((int)EquipData.EQUIP_COST_MATERIAL_LEVEL.FIRST_CLASS_MATERIAL_LEVEL); mat_level_i--)
                {
                    matter_type = EquipmentModel.RewardTypeToMatterType(re.m_type);
                    int num = MatterModel.GetMatterNumById(matter_type, EquipmentModel.LevelTypelToId((int)re.m_id, mat_level_i));
                    if ((num > 0))
                    {
                        // The dictionary key is the level-specific id combined with the matter
                        // type by the same *10 + n rule, so each (id, level, matter type) has its
                        // own counter.
                        matter_id = EquipmentModel.LevelTypelToId(EquipmentModel.LevelTypelToId((int)re.m_id, mat_level_i), matter_type);
                        int remain_num = EquipmentModel.UpdateTypeNumDic(ref type_num_dic, matter_id, num);
                        if (remain_num > 0)
                        {
                            matter = MatterModel.GetMatterById(matter_type, EquipmentModel.LevelTypelToId((int)re.m_id, mat_level_i));
                            if (is_mystery)
                            {
                                if (matter.m_id != -1 && matter.m_level == ((int)MATTER_LEVEL.TOP_LEVEL))
                                {
                                    matter_list.Add(matter);
                                    add_one = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (matter.m_id != -1)
                                {
                                    add_one = true;
                                    matter_list.Add(matter);
                                    break;
                                }
                            }
                        }
                    }
                }
                // When no level could be claimed, a placeholder with id -1 and level 1 is added,
                // so the list keeps one entry per matter requirement in order.
                if (!add_one)
                {
                    matter = new Matter() { m_id = -1, m_level = 1 };
                    matter_list.Add(matter);
                }
            }
        }
        return matter_list;
    }

    public static bool IsMatterType(int type)
    {
        return type == 25 || type == 24 || type == 33 || type == 32 || type == 56 || type == 57 || type == 35 || type == 50;
    }

    /// <summary>
    /// Same type codes as IsMatterType plus 23.
    /// </summary>
    public static bool IsQualityReward(int type)
    {
        return type == 23 || type == 25 || type == 24 || type == 33 || type == 32 || type == 56 || type == 57 || type == 35 || type == 50;
    }

    /// <summary>
    /// The first call for an index returns the owned num and stores num - 1 as the remainder. Later
    /// calls return the stored remainder and lower it, stopping at 0. Example: owning 2 gives
    /// returns of 2, 1 and 0.
    /// </summary>
    private static int UpdateTypeNumDic(ref Dictionary<int, int> dic, int index, int num)
    {
        if (dic.ContainsKey(index))
        {
            num = dic[index];
            dic.Remove(index);
        }
        dic.Add(index, num > 0 ? num - 1 : 0);
        return num;
    }

    public static int GetMaxChanceIndex(List<float> f_list)
    {
        // Returns the highest index with a chance above 0. With none above 0 it returns the last
        // index, so callers that read the buff list at index - 1 stay in range.
        int index = f_list.Count - 1;
        for (int i = index; i > 0; i--)
        {
            if (f_list[i] > 0)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Returns the server key of the first owned equipment with this table id and level, parsed as
    /// long; 0 when none matches or the list is invalid.
    /// </summary>
    public static long GetSvrEquipId(int id, int level)
    {
        JSONObject equip_json = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(equip_json))
        {
            for (int equip_i = 0; equip_i < equip_json.list_count; equip_i++)
            {
                if (equip_json[ equip_i ].HasField("id") && equip_json[ equip_i ].HasField("lv"))
                {
                    if (equip_json[ equip_i ][ "id" ].l == id && equip_json[ equip_i ][ "lv" ].l == level)
                    {
                        return long.Parse(equip_json.keys[ equip_i ]);
                    }
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Maps the table row into a GameEquipment, with m_id -1 when the id is unknown. OLD_EQUIP
    /// items use the normal requirement check and table buffs. Other items run the soul check
    /// first, because it fills m_soul_type, which the soul buff lookup then needs.
    /// </summary>
    public static GameEquipment GetGameEquipment(int id)
    {
        GameEquipment ge;
        ge = new GameEquipment();
        ge.m_id = -1;
        EquipData.Equipment equip;
        equip = new EquipData.Equipment();
        if (EquipData.TryEquipmentById(id, ref equip))
        {
            ge.m_id = id;
            ge.m_baisc = EquipmentModel.ParseGameEquipBasic(id, 1);
            ge.m_pos = equip.b.a0;
            ge.m_require_level = equip.b.a1;
            ge.m_display_order = equip.b.a3;
            ge.m_scroll_type = new List<int>();
            for (int i = 0; i < equip.b.a4.Count; i++)
            {
                ge.m_scroll_type.Add(equip.b.a4[i]);
            }
            ge.m_theme_id = equip.b.a5;
            ge.m_cost_gold = equip.b.a6;
            ge.m_base_time = equip.b.a7;
            ge.m_scroll_id = equip.b.a8;
            ge.m_category = equip.b.a9;
            ge.m_suit_id = equip.b.a11;
            ge.m_require_list = EquipmentModel.ParseRequireList(equip.c);
            int gold_discount_buff = BuffModel.GetTotalBuff(((int)BUFF_TYPE.EQUIP_GOLD_DISCOUNT), true);
            if (ge.m_category == ((int)EquipData.EQUIP_CATEGORY.OLD_EQUIP))
            {
                ge.m_is_meeted = IsNormalEquipRequireMeeted(ref ge.m_require_list, ref ge);
                ge.m_buff_list = ParseBuffList(equip.buff, ref ge.m_buff_attr_dic);
            }
            else
            {
                ge.m_effect_time = equip.b.a10;
                ge.m_is_meeted = IsSoulEquipRequireMeeted(ref ge.m_require_list, ref ge);
                ge.m_buff_list = GetSoulBuffListListByType(ge.m_soul_type, ref ge.m_buff_attr_dic);
            }
            // Gold is divided by 1 + discount/10000 and truncated; for example, 1000 with a 2500
            // discount becomes 800.
            ge.m_cost_gold = (int)(ge.m_cost_gold/(1 + (float)gold_discount_buff/10000));
            ge.m_forge_level = GetForgeLv(ge.m_require_list);
            ge.m_resolve_require_list = new List< Requirement>();
            // Each r1 reward whose first entry has at least 3 numbers becomes a resolve
            // requirement. Others become placeholders with m_id -1, so positions follow r1.
            if (equip.r.r0 != null || equip.r.r1 != null)
            {
                var reward_list = equip.r.r1;
                if (reward_list != null )
                {
                    for (int i = 0; i < reward_list.Count; i++)
                    {
                        GameBaseData.RewardList reward = reward_list[i];
                        Requirement re;
                        re = new Requirement();
                        re.m_id = -1;
                        if (reward.list != null && reward.list.Count > 0)
                        {
                            if (reward.list[0].list.Count >= 3)
                            {
                                re = DataUtil.ParseRequire(reward.list[0].list);
                            }
                        }
                        ge.m_resolve_require_list.Add(re);
                    }
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogError("game equip not exist , id : " + id);
        }
        return ge;
    }

    /// <summary>
    /// Copies the met flags of the dragon-level and SOUL_PROCESS requirements, taking the soul type
    /// from the latter. It then appends a fragment requirement that needs 1 and is owned as the
    /// total of all fragments. All three flags must hold; a flag with no matching requirement keeps
    /// ge's existing value.
    /// </summary>
    private static bool IsSoulEquipRequireMeeted(ref List< Requirement> require_list, ref GameEquipment ge)
    {
        for (int i = 0; i < require_list.Count; i++)
        {
            Requirement re = require_list[i];
            switch (re.m_type)
            {
                case ((int)REWARD_TYPE.HERO_LEVEL):
                {
                    ge.m_is_dragon_lv_meeted = re.m_meeted;
                    break;
                }
                case ((int)REWARD_TYPE.SOUL_PROCESS):
                {
                    ge.m_soul_type = (int)re.m_id;
                    ge.m_is_soul_meeted = re.m_meeted;
                    break;
                }
            }
        }
        int num = GetFragmentNum();
        // This entry is appended to the caller's list through the ref parameter, so the list grows
        // by one on each call.
        Requirement re_frag = new Requirement() { m_type = (int)REWARD_TYPE.FRAGMENT, m_id = 0, m_own = num, m_icon_name = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_PARTS, 0), m_name = MatterModel.GetMatterName(((int)MATTER_TYPE.FRAGMENT), 0), m_require = 1, m_meeted = num > 0 ? true : false };
        require_list.Add(re_frag);
        ge.m_is_fragment_meeted = num > 0 ? true : false;
        return ge.m_is_fragment_meeted && ge.m_is_soul_meeted && ge.m_is_dragon_lv_meeted;
    }

    /// <summary>
    /// Each requirement is taken out, updated and inserted back at the same index, so list order is
    /// unchanged. Material requirements claim owned copies through UpdateTypeNumDic, so two
    /// requirements of one material need two copies. Dragon level uses the met flag already set by
    /// ParseRequire. Other types do not affect the result.
    /// </summary>
    private static bool IsNormalEquipRequireMeeted(ref List< Requirement> require_list, ref GameEquipment ge)
    {
        bool is_meeted = true;
        ge.m_is_mat_meeted = true;
        Dictionary<int, int> type_num_dic = new Dictionary<int, int>();
        for (int i = 0; i < require_list.Count; i++)
        {
            Requirement re = require_list[i];
            require_list.RemoveAt(i);
            switch (re.m_type)
            {
                case ((int)REWARD_TYPE.MATERIAL_PROCESS):
                {
                    int matter_type = EquipmentModel.RewardTypeToMatterType(re.m_type);
                    int matter_id = EquipmentModel.LevelTypelToId((int)re.m_id, matter_type);
                    int num = 0;
                    re.m_own = 0;
                    re.m_name = MatterModel.GetMatterName(matter_type, re.m_id);
                    if (!Const.IS_RELEASE)
                    {
                        re.m_name = EquipmentModel.LevelTypelToId((int)re.m_id, ((int)EquipData.EQUIP_COST_MATERIAL_LEVEL.TOP_CLASS_MATERIAL_LEVEL)) + " " + re.m_name;
                    }
                    // Owned count for the material type across its levels; the non-release name
                    // prefix shows the top-class id.
                    num = MatterModel.GetMatterNumByType(matter_type, re.m_id);
                    re.m_own = num;
                    if (num > 0)
                    {
                        num = EquipmentModel.UpdateTypeNumDic( ref type_num_dic, matter_id, num );
                        re.m_meeted = num > 0 ? true : false;
                        if (!re.m_meeted)
                        {
                            is_meeted = false;
                        }
                    }
                    else
                    {
                        re.m_meeted = false;
                        is_meeted = false;
                    }
                    ge.m_is_mat_meeted &= re.m_meeted;
                    break;
                }
                case ((int)REWARD_TYPE.HERO_LEVEL):
                {
                    ge.m_is_dragon_lv_meeted = re.m_meeted;
                    is_meeted = is_meeted && re.m_meeted;
                    break;
                }
            }
            require_list.Insert(i, re);
        }
        return is_meeted;
    }

    /// <summary>
    /// Level from the first dragon-level requirement; 0 when there is none.
    /// </summary>
    private static int GetForgeLv(List< Requirement> require_list)
    {
        int lv = 0;
        foreach (Requirement re in require_list)
        {
            if (re.m_type == ((int)REWARD_TYPE.HERO_LEVEL))
            {
                lv = (int)re.m_require;
                break;
            }
        }
        return lv;
    }

    /// <summary>
    /// Builds the player's equipment from its JSON entry, with m_svr_equip_id -1 when the entry is
    /// invalid. It reads crystals by id, three server buff lists and the table-side GameEquipment.
    /// Equipment that is worn can be broken down only while the dragon is FREE or at HOME.
    /// </summary>
    public static SvrEquipment GetSvrEquipment(long svr_equip_id)
    {
        SvrEquipment svr_equip;
        svr_equip = new SvrEquipment();
        svr_equip.m_svr_equip_id = -1;
        JSONObject data = UserData.GetEquipJson(svr_equip_id);
        if (JSONObject.IsValid(data))
        {
            svr_equip.m_svr_equip_id = svr_equip_id;
            svr_equip.m_id = (int)data[ "id" ].l;
            svr_equip.m_level = (int)data[ "lv" ].l;
            svr_equip.m_end_time = data[ "end_time" ].l;
            svr_equip.m_get_time = data[ "get_time" ].l;
            svr_equip.m_baisc = ParseGameEquipBasic(svr_equip.m_id, svr_equip.m_level);
            svr_equip.m_status = (int)data[ "status" ].l;
            svr_equip.m_pos = (int)data[ "pos" ].l;
            svr_equip.m_crystal_list = new List<Matter>();
            svr_equip.m_up_effect_time = data[ "effect_time" ].l;
            for (int crystal_i = 0; crystal_i < data[ "crystal" ].list_count; crystal_i++)
            {
                int crystal_id = (int)data[ "crystal" ][ crystal_i ].l;
                svr_equip.m_crystal_list.Add(MatterModel.GetMatterById(((int)MATTER_TYPE.CRYSTAL), crystal_id));
            }
            svr_equip.m_buff_list = ParseSvrEquipBuffBriefList(data[ "buff" ]);
            svr_equip.m_base_buff_list = ParseSvrEquipBuffBriefList(data[ "base_buff" ]);
            svr_equip.m_mystery_buff_list = ParseSvrEquipBuffBriefList(data[ "mistery_buff" ]);
            svr_equip.m_ge = GetGameEquipment(svr_equip.m_id);
            if (!Const.IS_RELEASE)
            {
                svr_equip.m_baisc.m_name = svr_equip.m_id + "-" + svr_equip.m_baisc.m_name;
            }
            bool can_reslove = true;
            if (svr_equip.m_status == (int)EquipData.EQUIP_STATUS.UP)
            {
                int dragon_status = DragonModel.GetSelfDragonStatus();
                can_reslove = dragon_status == (int)DragonData.STATUS.FREE || dragon_status == (int)DragonData.STATUS.HOME ? true : false;
            }
            svr_equip.m_can_reslove = can_reslove;
        }
        return svr_equip;
    }

    /// <summary>
    /// m_plan_pos is the key in the plan's "equip" object whose value is this equipment's server
    /// id. For plan 0 it is the current pos when the equipment is worn, and -1 in all other cases.
    /// </summary>
    public static SvrEquipment GetSvrPlanEquipment(long svr_equip_id, int plan_id)
    {
        SvrEquipment svr_equip = GetSvrEquipment(svr_equip_id);
        svr_equip.m_plan_pos = -1;
        if ( plan_id != 0 )
        {
            JSONObject b = UserData.GetDragonPlanJson(plan_id);
            if (JSONObject.IsValid(b))
            {
                JSONObject c = b["equip"];
                for (int i = 0, i2 = c.list_count; i < i2; i ++ )
                {
                    if (c[i].l == svr_equip.m_svr_equip_id)
                    {
                        svr_equip.m_plan_pos = int.Parse(c.keys[i]);
                    }
                }
            }
        }
        else if (svr_equip.m_status == (int)EquipData.EQUIP_STATUS.UP)
        {
            svr_equip.m_plan_pos = svr_equip.m_pos;
        }
        return svr_equip;
    }

    /// <summary>
    /// Table fields used: a1 icon, a2 display order, a3 scroll ids, a4 series, a5 buff attribute
    /// and a6 time stamp. m_id stays -1 when the theme is unknown.
    /// </summary>
    public static SubSeriesBrief GetScrollThemeById(int id)
    {
        SubSeriesBrief info;
        info = new SubSeriesBrief();
        info.m_id = -1;
        EquipData.ScrollTheme theme;
        theme = new EquipData.ScrollTheme();
        if (EquipData.TryScrollThemeById(id, ref theme))
        {
            info.m_id = id;
            DocmBaseData.EquipmentSubSeries d;
            d = new DocmBaseData.EquipmentSubSeries();
            if (DocmData.TryEquipmentSubSeriesById(id, ref d))
            {
            info.m_name = d.name;
            info.m_desc = d.desc;
            }
            else
            {
                info.m_name = "Series name : " + id + " not exist";
                info.m_desc = "Series desc : " + id + " not exist";

            }
            info.m_icon_name = DataUtil.GetIconName((int)ICON_TYPE.SCROLL_THEME, theme.a1);
            info.m_display_order = theme.a2;
            info.m_scrolls_list = new List<int>();
            List<int> scrolls_list = theme.a3;
            for (int i = 0; i < scrolls_list.Count; i++)
            {
                info.m_scrolls_list.Add(scrolls_list[i]);
            }
            info.m_series_id = theme.a4;
            info.m_buff_func_attr = 0;
            info.m_buff_func_attr = theme.a5;
            info.time_stamp = theme.a6;
        }
        return info;
    }

    /// <summary>
    /// Unknown ids, reported as m_id -1, are skipped, and the rest are ordered by display order.
    /// </summary>
    public static List<SubSeriesBrief> GetScrollThemeList(List<int> sub_series_list)
    {
        List<SubSeriesBrief> scrolls_theme_list = new List<SubSeriesBrief>();
        {
            foreach (int id in sub_series_list)
            {
                SubSeriesBrief theme_brief = GetScrollThemeById(id);
                if (theme_brief.m_id == -1)
                    continue;
                scrolls_theme_list.Add(theme_brief);
            }
            scrolls_theme_list.Sort((System.Comparison<SubSeriesBrief>)((SubSeriesBrief x, SubSeriesBrief y) => { return x.m_display_order.CompareTo(y.m_display_order); }));
            return scrolls_theme_list;
        }
    }

    /// <summary>
    /// Builds every scroll type from the table, drops entries with m_id -1 and sorts by display
    /// order.
    /// </summary>
    public static List<SeriesBrief> GetScrollsTypeList()
    {
        List<SeriesBrief> scrolls_type_list = new List<SeriesBrief>();
        Dictionary<int, EquipData.ScrollType> scroll_types = EquipData.GetScrollTypeDict();
        foreach (var type_kv in scroll_types)
        {
            SeriesBrief scrolls_type = ParseScrollsType(type_kv.Value, type_kv.Key);
            if (scrolls_type.m_id == -1)
                continue;
            scrolls_type_list.Add(scrolls_type);
        }
        scrolls_type_list.Sort((System.Comparison<SeriesBrief>)((SeriesBrief x, SeriesBrief y) => { return x.m_display_order.CompareTo(y.m_display_order); }));
        return scrolls_type_list;
    }

    public static SeriesBrief GetScrollsTypeById(int id)
    {
        SeriesBrief series = new SeriesBrief();
        series.m_id = -1;
        EquipData.ScrollType data = new EquipData.ScrollType();
        if (EquipData.TryScrollTypeById(id, ref data))
        {
            series = ParseScrollsType(data, id);
        }
        return series;
    }

    /// <summary>
    /// Texts fall back to "not exist" placeholders. The theme (a4) and scroll (a5) lists are copied
    /// only when present, and otherwise stay empty.
    /// </summary>
    private static SeriesBrief ParseScrollsType(EquipData.ScrollType series_data, int id)
    {
        SeriesBrief series = new SeriesBrief();
        series.m_id = id;
        DocmBaseData.ScrollType data;
        data = new DocmBaseData.ScrollType();
        if (DocmData.TryGetScrollTypeById(id, ref data))
        {
            series.m_name = data.name;
            series.m_desc = data.desc;
        }
        else
        {
            series.m_name = "Series name : " + id + " not exist";
            series.m_desc = "Series desc : " + id + " not exist";

        }
        series.m_ui_status = series_data.a1;
        series.m_icon_name = DataUtil.GetIconName((int)ICON_TYPE.SERIES_ICON, series_data.a2);
        series.m_display_order = series_data.a3;
        series.m_theme_list = new List<int>();
        if (series_data.a4 != null)
        {
            for (int i = 0; i < series_data.a4.Count; i++)
            {
                series.m_theme_list.Add(series_data.a4[i]);
            }
        }
        series.m_scrolls_list = new List<int>();
        if (series_data.a5 != null)
        {
            for (int i = 0; i < series_data.a5.Count; i++)
            {
                series.m_scrolls_list.Add(series_data.a5[i]);
            }
        }
        series.m_buff_func_attr = 0;
        series.m_buff_func_attr = series_data.a6;
        series.time_stamp = series_data.a7;
        return series;
    }

    private static int CanForge(EquipmentBrief1 x)
    {
        int can_forge = 0;
        if (x.m_ge.m_is_meeted)
        {
            can_forge = 1;
        }
        return can_forge;
    }

    /// <summary>
    /// First dragon-level requirement; logs an error and returns 0 when there is none.
    /// </summary>
    private static int GetRequireLevel(List< Requirement> re_list)
    {
        int level = 0;
        foreach (Requirement re in re_list)
        {
            if (re.m_type == ((int)REWARD_TYPE.HERO_LEVEL))
            {
                level = (int)re.m_require;
                break;
            }
        }
        if (level == 0)
        {
            UnityEngine.Debug.LogError("No hero lv requirement");
        }
        return level;
    }

    /// <summary>
    /// The key is a dash-joined string of sorted material levels. Index 0 is always a 0
    /// placeholder, and each table percent is divided by 100 and appended after it. Example: p =
    /// [50, 30, 20] gives [0, 0.5, 0.3, 0.2]. An unknown key leaves only [0].
    /// </summary>
    public static List<float> GetEquipForgeNewChance(string mat_list)
    {
        List<float> mat_level_list = new List<float>();
        mat_level_list.Add(0);
        EquipData.CraftNew res;
        res = new EquipData.CraftNew();
        if(EquipData.TryCraftNewById(mat_list, ref res))
        {
            for (int i = 0; i < res.p.Count; i++)
            {
                float level_chance = res.p[i] / 100f;
                mat_level_list.Add(level_chance);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("the craft json is invaild");
        }
        return mat_level_list;
    }

    /// <summary>
    /// Material levels are sorted ascending and joined with "-". Example: levels 3, 1, 2 give the
    /// key "1-2-3"; an empty list gives the empty key.
    /// </summary>
    public static List<float> GetEquipForgeChance(List<Matter> mat_list)
    {
        List<int> mat_level_list = new List<int>();
        for (int i = 0; i < mat_list.Count; i++)
        {
            Matter mat = mat_list[i];
            mat_level_list.Add(mat.m_level);
        }
        mat_level_list.Sort((System.Comparison<int>)((int x, int y) => { return x.CompareTo(y); }));
        string mix_list = string.Empty;
        for (int i = 0; i < mat_level_list.Count; i++)
        {
            if (i == 0)
            {
                mix_list += mat_level_list[i];
            }
            else
            {
                mix_list = mix_list + "-" + mat_level_list[i];
            }
        }
        return GetEquipForgeNewChance(mix_list);
    }

    /// <summary>
    /// Merges every matter's buffs by id, adding min and max together through UpdateBuffDic.
    /// </summary>
    public static List<EquipBuffBrief> GetEquipBuffList(List<Matter> matter_list)
    {
        Dictionary<int, EquipBuffBrief> ebb_dic = new Dictionary<int, EquipBuffBrief>();
        foreach (Matter mat in matter_list)
        {
            foreach (EquipBuffBrief ebb in mat.m_ebb_list)
            {
                UpdateBuffDic(ref ebb_dic, ebb);
            }
        }
        List<EquipBuffBrief> equip_buff_list = new List<EquipBuffBrief>();
        foreach (KeyValuePair<int, EquipBuffBrief> ebb_kv in ebb_dic)
        {
            equip_buff_list.Add(ebb_kv.Value);
        }
        return equip_buff_list;
    }

    public static List<EquipBuffBrief> MergeTwoBuffList(List<EquipBuffBrief> buff_list1, List<EquipBuffBrief> buff_list2)
    {
        Dictionary<int, EquipBuffBrief> ebb_dic = new Dictionary<int, EquipBuffBrief>();
        foreach (EquipBuffBrief ebb in buff_list1)
        {
            UpdateBuffDic(ref ebb_dic, ebb);
        }
        foreach (EquipBuffBrief ebb in buff_list2)
        {
            UpdateBuffDic(ref ebb_dic, ebb);
        }
        List<EquipBuffBrief> res = new List<EquipBuffBrief>();
        foreach (KeyValuePair<int, EquipBuffBrief> ebb_kv in ebb_dic)
        {
            res.Add(ebb_kv.Value);
        }
        return res;
    }

    /// <summary>
    /// The first buff of an id is stored as given; later ones are added into the stored entry by
    /// MergeTwoBuff.
    /// </summary>
    private static void UpdateBuffDic(ref Dictionary<int, EquipBuffBrief> ebb_dic, EquipBuffBrief buff)
    {
        EquipBuffBrief ebb;
        ebb = new EquipBuffBrief();
        if (ebb_dic.ContainsKey(buff.m_id))
        {
            ebb = MergeTwoBuff(ebb_dic[buff.m_id], buff);
            ebb_dic.Remove(buff.m_id);
        }
        else
        {
            ebb = buff;
        }
        ebb_dic.Add(buff.m_id, ebb);
    }

    /// <summary>
    /// Table position (b.a0) of the equipment, or -1 when the id is unknown.
    /// </summary>
    public static int GetEquipPos(int epuip_id)
    {
        int equip_pos = -1;
        EquipData.Equipment equip;
        equip = new EquipData.Equipment();
        bool flag;
        flag = EquipData.TryEquipmentById(epuip_id, ref equip);
        if (flag)
        {
            equip_pos = equip.b.a0;
        }
        return equip_pos;
    }

    public static int GetEquipCateory(int epuip_id)
    {
        int equip_cateory = -1;
        EquipData.Equipment equip;
        equip = new EquipData.Equipment();
        bool flag;
        flag = EquipData.TryEquipmentById(epuip_id, ref equip);
        if (flag)
        {
            // Reads the same category field as GetGameEquipment.
            equip_cateory = equip.b.a9;
        }
        return equip_cateory;
    }

    /// <summary>
    /// Sums cost time and gold of non-crystal matters, logging an error for crystals. The speed-up
    /// buff is then applied to the time; gold passes through unchanged.
    /// </summary>
    public static EquipCost GetEquipCost(List<Matter> mat_list)
    {
        int time_sum = 0;
        int gold_sum = 0;
        foreach (Matter mat in mat_list)
        {
            if (mat.m_matter_type == (int)MATTER_TYPE.CRYSTAL)
            {
                UnityEngine.Debug.LogError("matter type error,can not be CRYSTAL!");
            }
            else
            {
                time_sum += mat.m_cost_time;
                gold_sum += mat.m_cost_gold;
            }
        }
        return EquipmentModel.CalEquipBoundsCost(time_sum, gold_sum);
    }

    /// <summary>
    /// Time is the base time multiplied by the time rates of the lowest material levels. The number
    /// of factors is min(max count for the required level, materials - 1), raised to at least 1.
    /// Example: levels [3, 1, 2] with a large max count give min(…, 2) = 2, so rate(1) × rate(2).
    /// An empty list gives -1, which leaves the rate at 1. The result never falls below
    /// GetForgeMinTime.
    /// </summary>
    public static EquipCost GetEquipCost(List<Matter> mat_list, int id)
    {
        int time_sum = 0;
        int gold_sum = 0;
        List<int> mat_level_list = new List<int>();
        for (int i = 0; i < mat_list.Count; i++)
        {
            Matter mat = mat_list[i];
            mat_level_list.Add(mat.m_level);
        }
        mat_level_list.Sort((System.Comparison<int>)((int x, int y) => { return x.CompareTo(y); }));
        int time_rate = 1;
        GameEquipment ge = EquipmentModel.GetGameEquipment(id);
        int max_mat_num = EquipmentModel.GetMaxMaterialCountByLv(ge.m_require_level);
        max_mat_num = UnityEngine.Mathf.Min(max_mat_num, (mat_level_list.Count - 1));
        if (max_mat_num == 0) max_mat_num = 1;
        for (int i = 0; i < max_mat_num; i++)
        {
            time_rate *= EquipmentModel.GetMaterialTimeRate(mat_level_list[ i ]);
        }
        time_sum = (int)(ge.m_base_time * time_rate);
        if (time_sum < EquipmentModel.GetForgeMinTime())
        {
            time_sum = EquipmentModel.GetForgeMinTime();
        }
        // ge.m_cost_gold already carries the gold discount from GetGameEquipment, and
        // CalEquipBoundsCost does not discount gold again.
        gold_sum = ge.m_cost_gold;
        return EquipmentModel.CalEquipBoundsCost(time_sum, gold_sum);
    }

    /// <summary>
    /// Same time calculation as GetEquipCost(mat_list, id), but returns the raw time before the
    /// speed-up buff.
    /// </summary>
    public static int GetEquipTimeCost(List<Matter> mat_list, int id)
    {
        int time_sum = 0;
        List<int> mat_level_list = new List<int>();
        for (int i = 0; i < mat_list.Count; i++)
        {
            Matter mat = mat_list[i];
            mat_level_list.Add(mat.m_level);
        }
        mat_level_list.Sort((System.Comparison<int>)((int x, int y) => { return x.CompareTo(y); }));
        int time_rate = 1;
        GameEquipment ge = EquipmentModel.GetGameEquipment(id);
        int max_mat_num = EquipmentModel.GetMaxMaterialCountByLv(ge.m_require_level);
        max_mat_num = UnityEngine.Mathf.Min(max_mat_num, (mat_level_list.Count - 1));
        if (max_mat_num == 0) max_mat_num = 1;
        for (int i = 0; i < max_mat_num; i++)
        {
            time_rate *= EquipmentModel.GetMaterialTimeRate(mat_level_list[ i ]);
        }
        time_sum = (int)(ge.m_base_time * time_rate);
        if (time_sum < EquipmentModel.GetForgeMinTime())
        {
            time_sum = EquipmentModel.GetForgeMinTime();
        }
        return time_sum;
    }

    /// <summary>
    /// Base of 3 slots plus one for each learned research among 125, 126 and 127, so the range is 3
    /// to 6.
    /// </summary>
    public static int GetCurResearchSlotNum()
    {
        int num = 3;
        for (int research_id = 125; research_id <= 127; research_id++)
        {
            if (ResearchModel.GetLevel(research_id) > 0)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Inverse of the slot count: index 4 gives 125, 5 gives 126, 6 gives 127, and indexes of 3 or
    /// less give -1.
    /// </summary>
    public static int GetSlotResearchIdByIndex(int index)
    {
        int research_id = -1;
        if (index > 3)
        {
            research_id = 125 + index - 3 - 1;
        }
        return research_id;
    }

    /// <summary>
    /// True when the research for this equipment's position and category has a level above 0;
    /// positions with no mapping pass research id -1.
    /// </summary>
    public static bool SpecialCrystalSlotUnlock(SvrEquipment svr_equip)
    {
        return (ResearchModel.GetLevel(EquipmentModel.GetSpecialSlotResearchIdByPos(svr_equip.m_ge.m_pos, svr_equip.m_ge.m_category)) > 0);
    }

    /// <summary>
    /// Category 0 uses one set of research ids and every other category uses another. Weapon,
    /// countable and exclusive positions share one id in each set.
    /// </summary>
    public static int GetSpecialSlotResearchIdByPos(int pos, int category)
    {
        int res;
        if (category == 0)
        {
            switch (pos)
            {
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_HELMET):
                {
                    res = 259;
                    break;
                }
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_CLOTHES):
                {
                    res = 260;
                    break;
                }
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_SHIELD):
                {
                    res = 262;
                    break;
                }
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_SPUR):
                {
                    res = 261;
                    break;
                }
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_WEAPON):
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_COUNTABLE):
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_EXCRUSIVE):
                {
                    res = 263;
                    break;
                }
                default:
                {
                    res = -1;
                    break;
                }
            }
        }
        else
        {
            switch (pos)
            {
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_HELMET):
                {
                    res = 254;
                    break;
                }
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_CLOTHES):
                {
                    res = 255;
                    break;
                }
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_SHIELD):
                {
                    res = 257;
                    break;
                }
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_SPUR):
                {
                    res = 256;
                    break;
                }
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_WEAPON):
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_COUNTABLE):
                case ((int)DragonData.EQUIPMENT_POS.EQUIP_EXCRUSIVE):
                {
                    res = 258;
                    break;
                }
                default:
                {
                    res = -1;
                    break;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Level 1 maps to 237; levels are clamped so the result stays between 237 and 242 (for
    /// example, level 9 gives 242).
    /// </summary>
    public static int GetSoulEquipForgeLvResearchId(int lv)
    {
        int research_id = 237 + UnityEngine.Mathf.Clamp( lv - 1, 0, 5);
        return research_id;
    }

    /// <summary>
    /// Positions 4, 6 and 7 are folded into 4 before comparing with the table position, and type 0
    /// keeps everything. A key that fails to parse becomes id 0. The result is sorted newest first
    /// by SortEquipPack.
    /// </summary>
    public static List<SvrEquipment> GetEquipPackageList(int type = 0)
    {
        List<SvrEquipment> equip_list = new List<SvrEquipment>();
        JSONObject json = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(json))
        {
            type = EquipmentModel.SvrPosToGamePos(type);
            BetterList<string> keys = json.keys;
            for (int i = 0; i < json.keys_count; i++)
            {
                string key = keys[i];
                if (type == 0 || EquipmentModel.GetEquipPos((int)((json[ key ])[ "id" ]).l) == type)
                {
                    long ekey;
                    long.TryParse(key, out ekey);
                    SvrEquipment svr_equip = EquipmentModel.GetSvrEquipment(ekey);
                    equip_list.Add(svr_equip);
                }
            }
        }
        equip_list.Sort((System.Comparison<SvrEquipment>)EquipmentModel.SortEquipPack);
        return equip_list;
    }

    /// <summary>
    /// Same selection as GetEquipPackageList, but each entry carries its plan position and the list
    /// keeps JSON order.
    /// </summary>
    public static List<SvrEquipment> GetPlanEquipPackageList(int type = 0, int plan_id = 0)
    {
        List<SvrEquipment> equip_list = new List<SvrEquipment>();
        JSONObject json = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(json))
        {
            type = EquipmentModel.SvrPosToGamePos(type);
            for (int i = 0; i < json.keys.Count; i++)
            {
                string key = json.keys[i];
                if (type == 0 || EquipmentModel.GetEquipPos((int)((json[ key ])[ "id" ]).l) == type)
                {
                    long ekey;
                    long.TryParse(key, out ekey);
                    SvrEquipment svr_equip = EquipmentModel.GetSvrPlanEquipment(ekey, plan_id);
                    equip_list.Add(svr_equip);
                }
            }
        }
        return equip_list;
    }

    /// <summary>
    /// Newer get_time first; on a tie the larger server id comes first.
    /// </summary>
    private static int SortEquipPack(SvrEquipment x, SvrEquipment y)
    {
        return y.m_get_time == x.m_get_time ? y.m_svr_equip_id.CompareTo(x.m_svr_equip_id) : y.m_get_time.CompareTo(x.m_get_time);
    }

    /// <summary>
    /// True if any equipment of the type has status 0.
    /// </summary>
    public static bool HasMoreEquipByType(int type = 0)
    {
        List<SvrEquipment> all_equip = EquipmentModel.GetEquipPackageList(type);
        foreach (SvrEquipment e in all_equip)
        {
            if (e.m_status == 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True if any equipment of the type has no position in the given plan.
    /// </summary>
    public static bool HasMorePlanEquipByType(int type = 0, int plan_id = 0)
    {
        List<SvrEquipment> all_equip = EquipmentModel.GetPlanEquipPackageList(type, plan_id);
        foreach (SvrEquipment e in all_equip)
        {
            if (e.m_plan_pos == -1)
            {
                return true;
            }
        }
        return false;
    }

    public static int GetUserEquipCount()
    {
        JSONObject equip_list = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(equip_list))
        {
            return equip_list.keys_count;
        }
        return 0;
    }

    /// <summary>
    /// With no grid JSON the limit is int.MaxValue, which makes the free-grid count huge in
    /// GetVipForgeUnlockItemNeedNum.
    /// </summary>
    public static int GetPlayerGridLimit()
    {
        int grid_limit = int.MaxValue;
        JSONObject grid_json = UserData.GetEquipGrideJson();
        if (JSONObject.IsValid(grid_json))
        {
            grid_limit = (int)grid_json[ "limit" ].l;
        }
        return grid_limit;
    }

    public static int GetPlayerCostGrid()
    {
        int cost_grid = 0;
        JSONObject grid_json = UserData.GetEquipGrideJson();
        if (JSONObject.IsValid(grid_json))
        {
            cost_grid = (int)grid_json[ "cost" ].l;
        }
        return cost_grid;
    }

    /// <summary>
    /// Builds a suit view. For each equipment-count tier it picks one buff entry, it derives the
    /// top buff's status, and it fills one position entry for each of positions 1 to 7. Positions
    /// 4, 6 and 7 all use the suit's position-4 equipment, so the suit table must list equipment
    /// for positions 1 to 5 or the dictionary lookup throws.
    /// </summary>
    public static EquipSuit GetSuitDetail(int id, List<EquipSmallBrief> own_equip_list)
    {
        EquipSuit suit = new EquipSuit(id);
        List<EquipSuitBuff> suit_buff_list = new List<EquipSuitBuff>();
        EquipData.Suit equip_suit;
        equip_suit = new EquipData.Suit();
        if (EquipData.TrySuitById(id, ref equip_suit))
        {
            var min_equip_lv = GetActivateEquipLevel();
            suit.m_id = id;
            suit.m_name = DocmData.GetEquipmentSetNameById(suit.m_id);
            suit.m_desc = DocmData.GetEquipmentSetDescById(suit.m_id);
            suit.m_icon_name = DataUtil.GetIconName(ICON_TYPE.SUIT_ICON_TYPE, suit.m_id);

            List<int> top_suit_list = new List<int>();
            Dictionary<int, EquipData.SuitBuff> suit_buff_dic = equip_suit.f;
            foreach (var suit_buff in suit_buff_dic)
            {
                // Keys of a1 are minimum equipment levels, each with its own buff list;
                // suit_buff.Key is the equipment count for the tier.
                Dictionary<int, GameBaseData.BuffList> equip_num_buff_list = suit_buff.Value.a1;
                if (equip_num_buff_list != null)
                {
                    int matched_level = 0;
                    int matched_num = 6;
                    var matched_suit_buff = new EquipSuitBuff();
                    var top_level_suit_buff = new EquipSuitBuff();
                    foreach (var kv in equip_num_buff_list)
                    {
                        EquipSuitBuff sb = new EquipSuitBuff();
                        sb.m_equip_num = suit_buff.Key;
                        sb.m_min_equip_level = kv.Key;
                        sb.m_equip_id_list = suit_buff.Value.c;
                        if (top_suit_list.Count == 0)
                        {
                            // The first tier whose id list covers all EQUIP_NUM positions supplies
                            // the equipment list used for the top buff status.
                            if (suit_buff.Value.c.Count == (int)DragonData.EQUIPMENT_POS.EQUIP_NUM)
                            {
                                top_suit_list = new List<int>(suit_buff.Value.c);
                            }
                        }
                        sb.m_buff_list = ParseSuitBuffList(kv.Value.list, suit_buff.Value.b);
                        // Owned copies count only at or above both the tier's level and the global
                        // activation level.
                        sb.m_equip_meeted_num = GetSuitActivateMeetedNum(sb.m_equip_num, sb.m_equip_id_list, own_equip_list, Mathf.Max(sb.m_min_equip_level, min_equip_lv));

                        // matched_num starts at 6 and follows the lowest level key, and
                        // matched_level keeps that level's meeted count for the fallback entry.
                        if (matched_num > sb.m_min_equip_level)
                        {
                            matched_num = sb.m_min_equip_level;
                            matched_level = sb.m_equip_meeted_num;
                        }

                        sb.m_on_hero_num = GetOnHeroEquipNumByMinLevel(min_equip_lv);
                        if (sb.m_equip_num < sb.m_on_hero_num)
                        {
                            sb.m_on_hero_num = sb.m_equip_num;
                        }
                        // Active when every id in the tier is matched and the tier's level is not
                        // below the global activation level.
                        sb.m_is_activate = sb.m_equip_meeted_num >= sb.m_equip_id_list.Count && !(sb.m_min_equip_level < GetActivateEquipLevel());
                        if (sb.m_is_activate && sb.m_min_equip_level > top_level_suit_buff.m_min_equip_level)
                        {
                            top_level_suit_buff = sb;
                        }
                        if (sb.m_min_equip_level > matched_suit_buff.m_min_equip_level)
                        {
                            matched_suit_buff = sb;
                        }
                    }
                    // The tier shows its highest active level if any. Otherwise it shows the
                    // highest level entry with the meeted count of the lowest level, so progress
                    // is measured against the easiest level.
                    if (top_level_suit_buff.m_min_equip_level > 0)
                    {
                        suit_buff_list.Add(top_level_suit_buff);
                    }
                    else
                    {
                        matched_suit_buff.m_equip_meeted_num = matched_level;
                        suit_buff_list.Add(matched_suit_buff);
                    }
                }
            }
            suit_buff_list.Sort((System.Comparison<EquipSuitBuff>)SortBuffList);
            suit.m_suit_buff_list = suit_buff_list;

            JSONObject svr_suit_extra = UserData.GetSvrSuitExtraInfoById(suit.m_id);
            if (JSONObject.IsValid(svr_suit_extra) && JSONObject.IsValid(svr_suit_extra["buff"]))
            {
                List<GameBaseData.Buff> buff_list = new List<GameBaseData.Buff>();
                for (int i = 0; i < svr_suit_extra[ "buff" ].list_count; i++)
                {
                    GameBaseData.Buff buff = new GameBaseData.Buff();
                    buff.list = new List<int>();
                    for (int bi = 0; bi < svr_suit_extra[ "buff" ][ i ].list_count; bi++)
                    {
                        buff.list.Add(svr_suit_extra[ "buff" ][ i ][ bi ].n1);
                    }
                    buff_list.Add(buff);
                }
                suit.m_top_buff.m_buff_list = ParseSuitBuffList(buff_list, new List<int>());
            }
            var min_suit_buff_lv = min_equip_lv;
            suit.m_top_buff.m_status = GetTopBuffStatus(suit.m_id, top_suit_list, own_equip_list, min_suit_buff_lv);
            List<SuitEquipPosInfo> pos_info_list = new List<SuitEquipPosInfo>();
            Dictionary<int, int> equip_pos_dic = new Dictionary<int, int>();
            for (int i = 0; i < equip_suit.a.Count; i++)
            {
                var id2 = equip_suit.a[i];
                var pos = GetEquipPos(id2);
                if (equip_pos_dic.ContainsKey(pos))
                {
                    equip_pos_dic.Remove(pos);
                }
                equip_pos_dic.Add(pos, id2);
            }
            List<int> pos2 = new List<int>();
            List<long> except_id_list = new List<long>();
            pos2.Add(4);
            pos2.Add(6);
            pos2.Add(7);
            List<SuitEquipPosInfo> new_pos_info_list = new List<SuitEquipPosInfo>();
            // Slots 4, 6 and 7 without a worn copy take the highest-level owned copy that is not
            // sitting in the current or a later slot of those three, and not already used for an
            // earlier one. Example: one copy chosen for 4 is put in except_id_list and is skipped
            // for 6.
            for (int i = 1; i <= 7; i++)
            {
                SuitEquipPosInfo pos_info = new SuitEquipPosInfo();
                int pos_id = 0;
                if (i == 4 || i == 6 || i == 7)
                {
                    pos_id = equip_pos_dic[4];
                }
                else
                {
                    pos_id = equip_pos_dic[i];
                }
                pos_info.m_id = pos_id;
                pos_info.m_pos = i;
                pos_info.m_icon_name = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT, EquipmentModel.GetEquipUI(pos_id));
                int num = GetNumBetweenLevel(pos_id, min_equip_lv, (int)EquipData.EQUIP_MAX_LEVEL);
                int quality = 0;
                pos_info.m_is_hero = IsEquipOnPos(pos_info.m_pos, pos_id, min_equip_lv, out quality);
                pos_info.m_quality = quality;
                pos_info.m_quality_icon_name = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, quality);
                if (num <= 0)
                {
                    pos_info.m_is_gray = true;
                    pos_info.m_quality = ((int)EquipData.EQUIP_QUALITY.UNFINISHED);
                    pos_info.m_quality_icon_name = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, ((int)EquipData.EQUIP_QUALITY.UNFINISHED));
                    pos_info_list.Add(pos_info);
                }
                else
                {
                    pos_info.m_is_gray = false;
                    if (i == 4 || i == 6 || i == 7)
                    {
                        if (!pos_info.m_is_hero)
                        {
                            // except_pos is copied before i is removed, so the current slot is
                            // still excluded.
                            List<int> except_pos = new List<int>(pos2);
                            pos2.Remove(i);
                            long new_except_id = 0;
                            int new_quality = GetMaxLevelExceptPosByEquipId(pos_id, except_pos, except_id_list, out new_except_id);
                            pos_info.m_quality = new_quality;
                            pos_info.m_quality_icon_name = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, new_quality);
                            except_id_list.Add(new_except_id);
                            if (new_quality < min_equip_lv)
                            {
                                pos_info.m_is_gray = true;
                                pos_info.m_quality_icon_name = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, ((int)EquipData.EQUIP_QUALITY.UNFINISHED));
                            }
                        }
                        pos_info.m_num = GetSvrEquipNumById(pos_id, pos_info.m_quality);
                        new_pos_info_list.Add(pos_info);
                    }
                    else
                    {
                        if (!pos_info.m_is_hero)
                        {
                            int max_level = GetMaxLevelByEquipId(pos_id);
                            pos_info.m_quality = max_level;
                            pos_info.m_quality_icon_name = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, max_level);
                        }
                        pos_info.m_num = GetSvrEquipNumById(pos_id, pos_info.m_quality);
                        pos_info_list.Add(pos_info);
                    }
                }
            }
            // Worn entries come first, then higher quality. The three are then inserted at indexes
            // 3, 5 and 6 so the list reads in position order 1 to 7.
            new_pos_info_list.Sort((System.Comparison<SuitEquipPosInfo>)((SuitEquipPosInfo x, SuitEquipPosInfo y) =>
            {
                if (x.m_is_hero == y.m_is_hero)
                {
                    return y.m_quality.CompareTo(x.m_quality);
                }
                return y.m_is_hero ? 1 : -1;
            }));
            if (new_pos_info_list.Count > 0)
            {
                pos_info_list.Insert(3, new_pos_info_list[0]);
                pos_info_list.Insert(5, new_pos_info_list[1]);
                pos_info_list.Insert(6, new_pos_info_list[2]);
            }
            suit.m_equip_list = pos_info_list;
        }
        return suit;
    }

    /// <summary>
    /// Lowest level among worn equipment, or 0 when nothing is worn.
    /// </summary>
    public static int GetOnHeroEquipMinLevel()
    {
        int min_lv = int.MaxValue;
        List<EquipSmallBrief> own_equip_list = EquipmentModel.GetOnHeroEquipList();
        foreach (EquipSmallBrief esb in own_equip_list)
        {
            if (esb.m_level < min_lv)
            {
                min_lv = esb.m_level;
            }
        }
        if (min_lv == int.MaxValue)
        {
            min_lv = 0;
        }
        return min_lv;
    }

    public static int GetOnHeroEquipNumByMinLevel(int min_level)
    {
        int num = 0;
        List<EquipSmallBrief> own_equip_list = EquipmentModel.GetOnHeroEquipList();
        foreach (EquipSmallBrief esb in own_equip_list)
        {
            if (esb.m_level >= min_level)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// Each owned copy at or above the level limit removes one matching id from a working copy of
    /// the suit list, so a duplicated suit id needs two owned copies. Example: ids [X, X, Y] and
    /// owned X lv5, X lv2, Y lv5 with limit 4 give 2.
    /// </summary>
    private static int GetSuitActivateMeetedNum(int num, List<int> suit_equip_list, List<EquipSmallBrief> own_equip_list, int min_equip_lv = ((int)EquipData.EQUIP_AVALIBALE_LEVEL.TOP_LEVEL))
    {
        int level_limit = min_equip_lv;
        List<int> new_suit_equip_list = new List<int>(suit_equip_list);
        int meeted_num = 0;
        foreach (EquipSmallBrief esb in own_equip_list)
        {
            if (esb.m_level >= level_limit)
            {
                long id = esb.m_id;
                for (int i = 0; i < new_suit_equip_list.Count; i++)
                {
                    if (new_suit_equip_list[ i ] == id)
                    {
                        new_suit_equip_list.RemoveAt(i);
                        meeted_num++;
                        break;
                    }
                }
            }
        }
        return meeted_num;
    }

    /// <summary>
    /// Checks in order: without the customization research the status is NOT_RESEARCH; a missing
    /// extra entry or status 0 gives NOT_PRECUSTOMIZED; status 1 gives NOT_CUSTOMIZED; otherwise
    /// EFFECTIVED only when every listed equipment is owned at min_level.
    /// </summary>
    private static TOP_BUFF_STATUS GetTopBuffStatus(int suit_id, List<int> suit_equip_list, List<EquipSmallBrief> own_equip_list, int min_level)
    {
        if (ResearchModel.GetLevel(((int)EquipData.RESEARCH_ID.SUIT_CUSTOMIZATION)) <= 0)
        {
            return TOP_BUFF_STATUS.NOT_RESEARCH;
        }
        JSONObject json = UserData.GetSvrSuitExtraInfoById(suit_id);
        if (JSONObject.IsValid(json))
        {
            if (json[ "status" ].n1 == 0)
            {
                return TOP_BUFF_STATUS.NOT_PRECUSTOMIZED;
            }
            if (json[ "status" ].n1 == 1)
            {
                return TOP_BUFF_STATUS.NOT_CUSTOMIZED;
            }
            bool is_meeted = GetSuitActivateMeetedNum((int)DragonData.EQUIPMENT_POS.EQUIP_NUM, suit_equip_list, own_equip_list, min_level) >= suit_equip_list.Count;
            if (is_meeted)
            {
                return TOP_BUFF_STATUS.EFFECTIVED;
            }
            else
            {
                return TOP_BUFF_STATUS.NOT_EFFECTIVED;
            }

        }
        else
        {
            return TOP_BUFF_STATUS.NOT_PRECUSTOMIZED;
        }
    }

    public static int GetActivateEquipLevel()
    {
        int min_lv = GameData.GetBasicFactor(GameDataConst.BASIC_TYPE_SUIT_ACTIVE_LVL);
        return min_lv;
    }

    /// <summary>
    /// Lowest level key across all tiers of the suit, starting from TOP_LEVEL when the suit has
    /// none.
    /// </summary>
    public static int GetActivateEquipLevel(int suit_id)
    {
        int min_lv = ((int)EquipData.EQUIP_AVALIBALE_LEVEL.TOP_LEVEL);
        EquipData.Suit suit_data = new EquipData.Suit();
        if (EquipData.TrySuitById(suit_id, ref suit_data))
        {
            Dictionary<int, EquipData.SuitBuff> suit_buff_dic = suit_data.f;
            foreach (var suit_buff in suit_buff_dic)
            {
                Dictionary<int, GameBaseData.BuffList> equip_num_buff_list = suit_buff.Value.a1;
                if (equip_num_buff_list != null)
                {
                    foreach (var kv in equip_num_buff_list)
                    {
                        if (min_lv > kv.Key)
                        {
                            min_lv = kv.Key;
                        }
                    }
                }
            }
        }

        return min_lv;
    }

    public static bool HasTopBuffPlan(int suit_id)
    {
        JSONObject json = UserData.GetSvrSuitExtraInfoById(suit_id);
        if (JSONObject.IsValid(json) && json[ "status" ].n1 == ((int)EquipData.SUIT_EXTRA_STATUS.UPGRADE))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Counts owned copies with exactly this id and level.
    /// </summary>
    private static int GetSvrEquipNumById(long equip_id, int level)
    {
        int num = 0;
        JSONObject equip_json = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(equip_json))
        {
            JSONObject.JsonBetterList<string> equip_id_list = equip_json.keys;
            for (int i = 0; i < equip_id_list.Count; i++)
            {
                JSONObject equip_list = equip_json[ equip_id_list[ i ] ];
                if (equip_list[ "id" ].l == equip_id && equip_list[ "lv" ].l == level)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Counts owned copies with this id whose level lies in [min_level, max_level], both ends
    /// included.
    /// </summary>
    public static int GetNumBetweenLevel(long equip_id, int min_level, int max_level)
    {
        int num = 0;
        JSONObject equip_json = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(equip_json))
        {
            JSONObject.JsonBetterList<string> equip_id_list = equip_json.keys;
            for (int i = 0; i < equip_id_list.Count; i++)
            {
                JSONObject equip_list = equip_json[ equip_id_list[ i ] ];
                if (equip_list[ "id" ].l == equip_id && equip_list[ "lv" ].l >= min_level && equip_list[ "lv" ].l <= max_level)
                {
                    num++;
                }
            }
        }
        return num;
    }

    /// <summary>
    /// Levels of matching copies, highest first.
    /// </summary>
    public static List<int> GetEquipLevelListBetweenLevelById(long equip_id, int min_level, int max_level)
    {
        List<int> level_list = new List<int>();
        JSONObject equip_json = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(equip_json))
        {
            JSONObject.JsonBetterList<string> equip_id_list = equip_json.keys;
            for (int i = 0; i < equip_id_list.Count; i++)
            {
                JSONObject equip_list = equip_json[ equip_id_list[ i ] ];
                if (equip_list[ "id" ].l == equip_id && equip_list[ "lv" ].l >= min_level && equip_list[ "lv" ].l <= max_level)
                {
                    level_list.Add(equip_list[ "lv" ].n1);
                }
            }
        }
        level_list.Sort((System.Comparison<int>)((int x, int y) => { return y.CompareTo(x); }));
        return level_list;
    }

    public static int GetMaxLevelByEquipId(long equip_id)
    {
        int max_level = 0;
        JSONObject equip_json = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(equip_json))
        {
            JSONObject.JsonBetterList<string> equip_id_list = equip_json.keys;
            for (int i = 0; i < equip_id_list.Count; i++)
            {
                JSONObject equip_list = equip_json[ equip_id_list[ i ] ];
                if (equip_list[ "id" ].l == equip_id && equip_list[ "lv" ].l > max_level)
                {
                    max_level = (int)equip_list[ "lv" ].l;
                }
            }
        }
        return max_level;
    }

    /// <summary>
    /// Starts at BOTTOM_LEVEL, so only copies above it count. It skips copies whose server id is in
    /// svr_equip_id_list or whose pos is in pos_list. svr_id returns the chosen copy, or 0 when
    /// nothing qualifies.
    /// </summary>
    public static int GetMaxLevelExceptPosByEquipId(long equip_id, List<int> pos_list, List<long> svr_equip_id_list, out long svr_id)
    {
        int max_level = (int)EquipData.EQUIP_AVALIBALE_LEVEL.BOTTOM_LEVEL;
        svr_id = 0;
        JSONObject equip_json = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(equip_json))
        {
            JSONObject.JsonBetterList<string> equip_id_list = equip_json.keys;
            for (int i = 0; i < equip_id_list.Count; i++)
            {
                long new_equip_id = long.Parse(equip_id_list[ i ]);
                if (!svr_equip_id_list.Contains(new_equip_id))
                {
                    JSONObject equip_list = equip_json[ equip_id_list[ i ] ];
                    if (equip_list[ "id" ].l == equip_id && equip_list[ "lv" ].l > max_level && !pos_list.Contains(equip_list[ "pos" ].n1))
                    {
                        max_level = (int)equip_list[ "lv" ].l;
                        svr_id = new_equip_id;
                    }
                }
            }
        }
        return max_level;
    }

    /// <summary>
    /// Scans all owned equipment for one at pos with this id and a level of at least level.
    /// cur_level is that copy's level, or 0 when none is found.
    /// </summary>
    public static bool IsEquipOnPos(int pos, long id, int level, out int cur_level)
    {
        JSONObject on_equip_list = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(on_equip_list))
        {
            JSONObject.JsonBetterList<string> on_equip_id_list = on_equip_list.keys;
            for (int i = 0; i < on_equip_id_list.Count; i++)
            {
                var on_equip_on_hero = on_equip_list[ on_equip_id_list[ i ] ];
                if (on_equip_on_hero[ "pos" ].n1 == pos && on_equip_on_hero[ "id" ].l == id && on_equip_on_hero[ "lv" ].n1 >= level)
                {
                    cur_level = on_equip_on_hero[ "lv" ].n1;
                    return true;
                }
            }
        }
        cur_level = 0;
        return false;
    }

    public static EquipSuit GetSuitDetailOfDressedEquips(int suit_id)
    {
        return EquipmentModel.GetSuitDetail(suit_id, EquipmentModel.GetOnHeroEquipList());
    }

    /// <summary>
    /// Reads the worn equipment from player.dragon.equip, which is keyed by position, keeping only
    /// id and level.
    /// </summary>
    public static List<EquipSmallBrief> GetOnHeroEquipList()
    {
        JSONObject json = UserData.GetPlayerJson();
        List<EquipSmallBrief> list = new List<EquipSmallBrief>();
        if (JSONObject.IsValid(json) && JSONObject.IsValid(json["dragon"]) && JSONObject.IsValid(json["dragon"]["equip"]))
        {
            JSONObject equip_json = json["dragon"]["equip"];
            foreach (string pos in equip_json.keys)
            {
                JSONObject item = equip_json[ pos ];
                EquipSmallBrief esb = new EquipSmallBrief();
                esb.m_id = item[ "id" ].l;
                esb.m_level = (int)item[ "lv" ].l;
                list.Add(esb);
            }
        }
        return list;
    }

    public static List<BuffReward> GetEquipsTotalSuitBuff(List<EquipSmallBrief> equip_list)
    {
        List<BuffReward> total_suit_buff_list = new List<BuffReward>();
        Dictionary<int, List<EquipSmallBrief>> suit_dic = new Dictionary<int, List<EquipSmallBrief>>();
        //classified by suit_id
        for (int i = 0; i < equip_list.Count; i++)
        {
            int suit_id = EquipmentModel.GetGameEquipSuitIdByEquipId((int)equip_list[ i ].m_id);
            // Suit id 0 means the equipment belongs to no suit and adds no suit buff.
            if (suit_id != 0)
            {
                if (!suit_dic.ContainsKey(suit_id))
                {
                    suit_dic[ suit_id ] = new List<EquipSmallBrief>();
                }
                suit_dic[ suit_id ].Add(equip_list[ i ]);
            }
        }
        //count activated num, and save each activated equip suit
        List<EquipSuit> equip_suit_list = new List<EquipSuit>();
        foreach (var suit_kv in suit_dic)
        {
            // Each suit is evaluated only against its own equipment, so tiers of different suits
            // do not share copies.
            EquipSuit suit_detail = EquipmentModel.GetSuitDetail(suit_kv.Key, suit_kv.Value);
            equip_suit_list.Add(suit_detail);
        }
        Dictionary<int, int> total_buff_dic = new Dictionary<int, int>();
        //count total suit buff by buff id
        for (int suit_i = 0; suit_i < equip_suit_list.Count; suit_i++)
        {
            EquipSuit suit = equip_suit_list[ suit_i ];
            for (int buff_i = 0; buff_i < suit.m_suit_buff_list.Count; buff_i++)
            {
                EquipSuitBuff suit_buff = suit.m_suit_buff_list[ buff_i ];
                if (suit_buff.m_is_activate)
                {
                    for (int rb_i = 0; rb_i < suit_buff.m_buff_list.Count; rb_i++)
                    {
                        BuffReward rb = suit_buff.m_buff_list[ rb_i ];
                        if (total_buff_dic.ContainsKey(rb.m_id))
                        {
                            total_buff_dic[ rb.m_id ] = total_buff_dic[ rb.m_id ] + (int)rb.m_val;
                        }
                        else
                        {
                            total_buff_dic[ rb.m_id ] = (int)rb.m_val;
                        }
                    }
                }
            }
            // The custom top buff adds only when its status is EFFECTIVED; values are summed per
            // buff id as int.
            if (suit.m_top_buff.m_status == TOP_BUFF_STATUS.EFFECTIVED)
            {
                for (int rb_i = 0; rb_i < suit.m_top_buff.m_buff_list.Count; rb_i++)
                {
                    BuffReward rb = suit.m_top_buff.m_buff_list[ rb_i ];
                    if (total_buff_dic.ContainsKey(rb.m_id))
                    {
                        total_buff_dic[ rb.m_id ] = total_buff_dic[ rb.m_id ] + (int)rb.m_val;
                    }
                    else
                    {
                        total_buff_dic[ rb.m_id ] = (int)rb.m_val;
                    }
                }
            }
        }
        foreach (var count_kv in total_buff_dic)
        {
            BuffReward rb = BuffInfoModel.GetBuffRewardInfo(count_kv.Key, count_kv.Value);
            total_suit_buff_list.Add(rb);
        }
        return total_suit_buff_list;
    }

    /// <summary>
    /// Each programme entry holds a list of raw buff arrays, and each is parsed with no addition
    /// buffs.
    /// </summary>
    public static List< List<BuffReward> > GetTopBuffPlanList(int suit_id)
    {
        List< List<BuffReward> > top_buff_list_list = new List< List<BuffReward> >();
        JSONObject json = UserData.GetSvrSuitExtraInfoById(suit_id);
        if (JSONObject.IsValid(json) && JSONObject.IsValid(json["programme"]))
        {
            JSONObject programme_json = json["programme"];
            for (int i = 0; i < programme_json.list_count; i++)
            {
                JSONObject buff_list_json = programme_json[ i ];
                List<GameBaseData.Buff> buff_list = new List<GameBaseData.Buff>();
                for (int bi = 0; bi < buff_list_json.list_count; bi++)
                {
                    GameBaseData.Buff buff = new GameBaseData.Buff();
                    buff.list = new List<int>();
                    for (int j = 0; j < buff_list_json[ bi ].list_count; j++)
                    {
                        buff.list.Add(buff_list_json[ bi ][ j ].n1);
                    }
                    buff_list.Add(buff);
                }
                top_buff_list_list.Add(EquipmentModel.ParseSuitBuffList(buff_list, new List<int>()));
            }
        }

        return top_buff_list_list;
    }

    /// <summary>
    /// Lower minimum level first, then fewer equipment.
    /// </summary>
    private static int SortBuffList(EquipSuitBuff x, EquipSuitBuff y)
    {
        return (x.m_min_equip_level == y.m_min_equip_level) ? x.m_equip_num.CompareTo(y.m_equip_num) : x.m_min_equip_level.CompareTo(y.m_min_equip_level);
    }

    /// <summary>
    /// Price is the item price × base^periods, rounded up. Periods are (limit - initial grids) /
    /// group size, with the remainder dropped. Example: price 100, base 1.5 and 2 periods give 225.
    /// </summary>
    public static int GetUnlockGridCostGem()
    {
        int item_id = ((int)ItemData.ITEM_ID.ADD_EQUIP_GRID);
        Item item_brief = ItemModel.GetItemById(item_id);
        int grid_limit = EquipmentModel.GetPlayerGridLimit();
        double grid_multi_base = (float)GameData.GetBasicFactor(((int)GameDataConst.BASIC_TYPE.ADD_GRIDE_PRICE)) / 10000;
        int int_grid = EquipmentModel.GetInitGrideNum();
        int multi_period = (grid_limit - int_grid) / ((int)EquipData.EQUIP_GRID_GOURP_NUM);
        int cost_gem = (int)Mathf.CeilToInt(item_brief.m_price * Mathf.Pow((float)grid_multi_base, multi_period));
        return cost_gem;
    }

    /// <summary>
    /// For more than one item with base ≠ 1, it uses the geometric sum cost × (1 - base^n) / (1 -
    /// base), rounded up. Example: cost 100, base 2, n 3 gives 700 (100 + 200 + 400). Otherwise the
    /// cost is n × cost.
    /// </summary>
    public static int GetUnlockGridCostGemByItemNum(int item_num)
    {
        int cost_gem = EquipmentModel.GetUnlockGridCostGem();
        double grid_multi_base = EquipmentModel.GetUnlockGridCostGemBase();

        int cost_gem_sumerial = item_num * cost_gem;
        if (grid_multi_base != 1 && item_num > 1)
        {
            cost_gem_sumerial = (int)Mathf.CeilToInt((float)((1 - Mathf.Pow((float)grid_multi_base, item_num)) / (1 - grid_multi_base) * cost_gem));
        }
        return cost_gem_sumerial;
    }

    public static double GetUnlockGridCostGemBase()
    {
        double grid_multi_base = (float)GameData.GetBasicFactor(((int)GameDataConst.BASIC_TYPE.ADD_GRIDE_PRICE)) / 10000;
        return grid_multi_base;
    }

    private static int GetInitGrideNum()
    {
        int grid_num = 0;
        GameBaseData.InitData init_data;
        init_data = new GameBaseData.InitData();
        if (GameData.TryGetInitData(ref init_data))
        {
            grid_num = init_data.r.a5;
        }
        return grid_num;
    }

    /// <summary>
    /// A position with no open config counts as unlocked. Every condition must hold, and the loop
    /// stops at the first that fails. Building and building-function conditions compare a max
    /// building level, type 9 compares the player level, and any other type locks the position with
    /// an error.
    /// </summary>
    public static bool IsEquipPosUnlock(int pos = 0)
    {
        bool unlock = true;
        GameBaseData.EquipOpen eo;
        eo = new GameBaseData.EquipOpen();
        if (GameData.TryGetEquipOpenById(pos, ref eo))
        {
            for (int i = 0; i < eo.list.Count; i++)
            {
                List<GameBaseData.Reward> org_list = eo.list;
                int opentype = (int)org_list[ i ].list[ 0 ];
                if (opentype == ((int)REWARD_TYPE.BUILDING))
                {
                    unlock = BuildingModel.GetMaxLevel((int)org_list[ i ].list[ 1 ]) >= (int)org_list[ i ].list[ 2 ];
                }
                else if (opentype == ((int)REWARD_TYPE.BUILDING_FUNCTION))
                {
                    unlock = BuildingModel.GetMaxLevelByFunction((int)org_list[ i ].list[ 1 ]) >= (int)org_list[ i ].list[ 2 ];
                }
                else if (opentype == 9)
                {
                    unlock = PlayerModel.GetSelfPlayerDetail().m_level >= (int)org_list[ i ].list[ 2 ];
                }
                else
                {
                    unlock = false;
                    UnityEngine.Debug.LogError("type error : " + opentype);
                }
                if (!unlock)
                {
                    break;
                }
            }
        }
        return unlock;
    }

    /// <summary>
    /// Returns one list for each BUFF_COMPARE_STATUS. Both equipments merge regular and mystery
    /// buffs, and the buffs of an unlocked crystal suit are added. A buff on both shows min =
    /// dressed max and max = selected max. A buff only on the selection is ADD with min 0; one only
    /// on the dressed equipment is DEL with max 0.
    /// </summary>
    public static Dictionary<int, List<EquipBuffBrief>> CompareTwoEquipBuffChange(SvrEquipment select_se, int dress_pos, int plan_id = 0)
    {
        Dictionary<int, List<EquipBuffBrief>> compare_result = new Dictionary<int, List<EquipBuffBrief>>();
        for (int i = 0; i < (int)BUFF_COMPARE_STATUS.TOTAL_STATUS_NUM; i++)
        {
            List<EquipBuffBrief> buff_list = new List<EquipBuffBrief>();
            compare_result.Add(i, buff_list);
        }
        List<EquipBuffBrief> dress_buff_list = new List<EquipBuffBrief>();
        SvrEquipment dress_equip = EquipmentModel.GetDressPlanEquip(dress_pos, plan_id);

        // The dressed slot is empty when the plan or the current position holds no equipment,
        // signalled by m_id -1.
        if (dress_equip.m_id == -1)//ignore null buff
        {
            dress_buff_list = new List<EquipBuffBrief>();
        }
        else
        {
            dress_buff_list = MergeTwoBuffList(dress_equip.m_buff_list, dress_equip.m_mystery_buff_list);
            CrystalSuit dress_crystal_suit = CrystalSuitModel.GetCrystalSuitByCrystals(dress_equip.m_crystal_list);
            if (dress_crystal_suit != null && !dress_crystal_suit.locked)
            {
                UnityEngine.Debug.LogError("[CrystalSuit] Found c suit on dressed equip");
                var cs_buff_list = dress_crystal_suit.m_buff_list;
                List<EquipBuffBrief> new_dress_buff_list = new List<EquipBuffBrief>();
                foreach (var cs_buff in cs_buff_list)
                {
                    UnityEngine.Debug.LogError("[CrystalSuit] Buff id: " + cs_buff.m_id + ", val: " + cs_buff.m_val);
                    EquipBuffBrief new_buff = new EquipBuffBrief();
                    new_buff.m_id = cs_buff.m_id;
                    new_buff.m_min_num = (int)cs_buff.m_val;
                    new_buff.m_max_num = (int)cs_buff.m_val;
                    new_buff.m_display_category = cs_buff.m_category;
                    new_dress_buff_list.Add(new_buff);
                }
                var new_list = MergeTwoBuffList(dress_buff_list, new_dress_buff_list);
                dress_buff_list = new_list;
                foreach (var b in dress_buff_list)
                {
                    UnityEngine.Debug.LogError("[Equiped buff] Buff id: " + b.m_id + ", val: " + b.m_min_num);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("[CompareTwoEquipBuffChange] No c suit on dressed equip");
            }
        }
        Dictionary<int, EquipBuffBrief> dress_buff_dic = new Dictionary<int, EquipBuffBrief>();
        foreach (EquipBuffBrief ebb in dress_buff_list)
        {
            int category = BuffInfoModel.GetBuffRewardCategoryById(ebb.m_id);
            // Add cannot hit a duplicate key because MergeTwoBuffList already left one entry per
            // buff id.
            dress_buff_dic.Add(ebb.m_id, ebb);
        }
        List<EquipBuffBrief> select_buff_list = MergeTwoBuffList(select_se.m_buff_list, select_se.m_mystery_buff_list);
        CrystalSuit select_crystal_suit = CrystalSuitModel.GetCrystalSuitByCrystals(select_se.m_crystal_list);
        if (select_crystal_suit != null && !select_crystal_suit.locked)
        {
            UnityEngine.Debug.LogError("[CrystalSuit] Found c suit on selected equip");
            var cs_buff_list = select_crystal_suit.m_buff_list;
            List<EquipBuffBrief> new_select_buff_list = new List<EquipBuffBrief>();
            foreach (var cs_buff in cs_buff_list)
            {
                UnityEngine.Debug.LogError("[CrystalSuit] Buff id: " + cs_buff.m_id + ", val: " + cs_buff.m_val);
                EquipBuffBrief new_buff = new EquipBuffBrief();
                new_buff.m_id = cs_buff.m_id;
                new_buff.m_min_num = (int)cs_buff.m_val;
                new_buff.m_max_num = (int)cs_buff.m_val;
                new_buff.m_display_category = cs_buff.m_category;
                new_select_buff_list.Add(new_buff);
            }
            var new_list = MergeTwoBuffList(select_buff_list, new_select_buff_list);
            select_buff_list = new_list;
            foreach (var b in select_buff_list)
            {
                UnityEngine.Debug.LogError("[Selected buff] Buff id: " + b.m_id + ", val: " + b.m_min_num);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("[CompareTwoEquipBuffChange] No c suit on selected equip");
        }


        foreach (EquipBuffBrief ebb in select_buff_list)
        {
            int category = BuffInfoModel.GetBuffRewardCategoryById(ebb.m_id);
            if (dress_buff_dic.ContainsKey(ebb.m_id))
            {
                EquipBuffBrief new_ebb = dress_buff_dic[ebb.m_id];
                int status = ComPareTwoBuffMinMax(new_ebb, ebb);
                new_ebb.m_cmp_status = status;
                new_ebb.m_min_num = new_ebb.m_max_num;
                new_ebb.m_max_num = ebb.m_max_num;
                compare_result[ status ].Add(new_ebb);
                dress_buff_dic.Remove(ebb.m_id);
            }
            else
            {
                EquipBuffBrief new_ebb = ebb;
                new_ebb.m_min_num = 0;
                new_ebb.m_cmp_status = ((int)BUFF_COMPARE_STATUS.ADD);
                compare_result[((int)BUFF_COMPARE_STATUS.ADD)].Add(new_ebb);
            }
        }
        foreach (var dress_buff_kv in dress_buff_dic)
        {
            EquipBuffBrief new_ebb = dress_buff_kv.Value;
            new_ebb.m_min_num = new_ebb.m_max_num;
            new_ebb.m_max_num = 0;
            new_ebb.m_cmp_status = ((int)BUFF_COMPARE_STATUS.DEL);
            compare_result[((int)BUFF_COMPARE_STATUS.DEL)].Add(new_ebb);
        }
        UnityEngine.Debug.LogError("[Final compaired buffs]");
        foreach (var kv in compare_result)
        {
            var bl = kv.Value;
            foreach (var b in bl)
            {
                UnityEngine.Debug.LogError("[Selected buff] Buff id: " + b.m_id + ", val: " + b.m_min_num);
            }
        }
        return compare_result;
    }

    /// <summary>
    /// Compares only m_max_num: higher is UP, lower is DOWN and equal is EQUAL.
    /// </summary>
    private static int ComPareTwoBuffMinMax(EquipBuffBrief dress, EquipBuffBrief select)
    {
        int res;
        if (select.m_max_num > dress.m_max_num)
        {
            res = ((int)BUFF_COMPARE_STATUS.UP);
        }
        else if (select.m_max_num < dress.m_max_num)
        {
            res = ((int)BUFF_COMPARE_STATUS.DOWN);
        }
        else
        {
            res = ((int)BUFF_COMPARE_STATUS.EQUAL);
        }
        return res;
    }

    /// <summary>
    /// Like CompareTwoEquipBuffChange but without crystal suits. Matched buffs carry the size of
    /// the change through ComPareTwoBuff, and unmatched buffs are added unchanged to ADD or DEL.
    /// </summary>
    public static Dictionary<int, List<EquipBuffBrief>> CompareEquipBuffChange(SvrEquipment select_se, int dress_pos)
    {
        Dictionary<int, List<EquipBuffBrief>> compare_result = new Dictionary<int, List<EquipBuffBrief>>();
        for (int i = 0; i < ((int)BUFF_COMPARE_STATUS.TOTAL_STATUS_NUM); i++)
        {
            List<EquipBuffBrief> buff_list = new List<EquipBuffBrief>();
            compare_result.Add(i, buff_list);
        }
        List<EquipBuffBrief> dress_buff_list = new List<EquipBuffBrief>();
        SvrEquipment dress_equip = EquipmentModel.GetDressSvrEquip(dress_pos);
        if (dress_equip.m_id == -1)//ignore null buff
        {
            dress_buff_list = new List<EquipBuffBrief>();
        }
        else
        {
            dress_buff_list = MergeTwoBuffList(dress_equip.m_buff_list, dress_equip.m_mystery_buff_list);
        }
        Dictionary<int, EquipBuffBrief> dress_buff_dic = new Dictionary<int, EquipBuffBrief>();
        foreach (EquipBuffBrief ebb in dress_buff_list)
        {
            int category = BuffInfoModel.GetBuffRewardCategoryById(ebb.m_id);
            dress_buff_dic.Add(ebb.m_id, ebb);
        }
        List<EquipBuffBrief> select_buff_list = MergeTwoBuffList(select_se.m_buff_list, select_se.m_mystery_buff_list);
        foreach (EquipBuffBrief ebb in select_buff_list)
        {
            int category = BuffInfoModel.GetBuffRewardCategoryById(ebb.m_id);
            if (dress_buff_dic.ContainsKey(ebb.m_id))
            {
                EquipBuffBrief new_ebb = dress_buff_dic[ebb.m_id];
                var status = ComPareTwoBuff(ref new_ebb, ebb);
                compare_result[status].Add(new_ebb);
                dress_buff_dic.Remove(ebb.m_id);
            }
            else
            {
                compare_result[((int)BUFF_COMPARE_STATUS.ADD)].Add(ebb);
            }
        }
        foreach (var dress_buff_kv in dress_buff_dic)
        {
            compare_result[((int)BUFF_COMPARE_STATUS.DEL)].Add(dress_buff_kv.Value);
        }
        return compare_result;
    }

    /// <summary>
    /// Unknown categories log an error and count as not relevant.
    /// </summary>
    private static bool IsRelevantBuffType(int buff_type, int buff_cateory)
    {
        bool is_relevant_buff_type = false;
        if (buff_cateory == ((int)EquipData.BUFF_EQUIP_ATTRIBUTE.ECONOMY))
        {
            is_relevant_buff_type = EquipmentModel.IsBelongEconomyBuff(buff_type);
        }
        else if (buff_cateory == ((int)EquipData.BUFF_EQUIP_ATTRIBUTE.MILITERY))
        {
            is_relevant_buff_type = EquipmentModel.IsBelongMilitaryBuff(buff_type);
        }
        else
        {
            UnityEngine.Debug.LogError("buff type error !");
        }
        return is_relevant_buff_type;
    }

    private static bool IsBelongMilitaryBuff(int buff_type)
    {
        return buff_type == ((int)BUFF_TYPE.ATTACK) || buff_type == ((int)BUFF_TYPE.VITALITY) || buff_type == ((int)BUFF_TYPE.REWARD_CONQUEST) || buff_type == ((int)BUFF_TYPE.REWARD_CORPSE);
    }

    private static bool IsBelongEconomyBuff(int buff_type)
    {
        return buff_type == ((int)EquipData.BUFF_EQUIP_ATTRIBUTE.ECONOMY);
    }

    /// <summary>
    /// Stores the change size in both nums: dressed 100 and selected 150 give UP with 50. On EQUAL
    /// both nums become the dressed max.
    /// </summary>
    private static int ComPareTwoBuff(ref EquipBuffBrief dress, EquipBuffBrief select)
    {
        int ebb_cmp_status;
        if (select.m_max_num > dress.m_max_num)
        {
            ebb_cmp_status = ((int)BUFF_COMPARE_STATUS.UP);
            dress.m_max_num = select.m_max_num - dress.m_max_num;
        }
        else if (select.m_max_num < dress.m_max_num)
        {
            ebb_cmp_status = ((int)BUFF_COMPARE_STATUS.DOWN);
            dress.m_max_num = dress.m_max_num - select.m_max_num;
        }
        else
        {
            ebb_cmp_status = ((int)BUFF_COMPARE_STATUS.EQUAL);
        }
        dress.m_min_num = dress.m_max_num;
        return ebb_cmp_status;
    }

    /// <summary>
    /// The first owned equipment whose pos equals pos, loaded with plan 0. Ids are set to -1 when
    /// nothing is there.
    /// </summary>
    private static SvrEquipment GetDressSvrEquip(int pos)
    {
        SvrEquipment equip;
        equip = new SvrEquipment();
        equip.m_svr_equip_id = -1;
        equip.m_id = -1;
        JSONObject data = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(data))
        {
            BetterList< string  > list = data.keys;
            for (int i = 0; i < data.keys_count; i++)
            {
                var slot = list[ i ];
                if ((int)data[ slot ][ "pos" ].l == pos)
                {
                    equip = EquipmentModel.GetSvrPlanEquipment(long.Parse(slot), 0);
                    break;
                }
            }
        }
        return equip;
    }

    /// <summary>
    /// Plan 0 reads the current position. Other plans look up the server id stored under the
    /// position key in the plan's "equip" object.
    /// </summary>
    public static SvrEquipment GetDressPlanEquip(int pos, int plan_id)
    {
        SvrEquipment equip = new SvrEquipment();
        if (plan_id == 0)
        {
            equip = EquipmentModel.GetDressSvrEquip(pos);
        }
        else
        {
            equip.m_svr_equip_id = -1;
            equip.m_id = -1;
            JSONObject plan_json = UserData.GetDragonPlanJson(plan_id);
            if (JSONObject.IsValid(plan_json) && plan_json["equip"].HasField(pos.ToString()))
            {
                equip = GetSvrPlanEquipment(plan_json[ "equip" ][ pos.ToString() ].l, plan_id);
            }
        }
        return equip;
    }

    /// <summary>
    /// Positions 4, 6 and 7 share one equipment type in the table, so all three become 4; every
    /// other value passes through.
    /// </summary>
    private static int SvrPosToGamePos(int type)
    {
        switch (type)
        {
            case 4:
            case 6:
            case 7:
                {
                    type = 4;
                    break;
                }
        }
        return type;
    }

    /// <summary>
    /// Adds ebb2's min and max into ebb1 and returns ebb1.
    /// </summary>
    private static EquipBuffBrief MergeTwoBuff(EquipBuffBrief ebb1, EquipBuffBrief ebb2)
    {
        ebb1.m_max_num += ebb2.m_max_num; 
        ebb1.m_min_num += ebb2.m_min_num;
        return ebb1;
    }
    /// <summary>
    /// Ids pack the level into the last decimal digit, so level must be 0 to 9 to round-trip
    /// through IdToLevelType. Example: type 30 and level 5 give 305.
    /// </summary>
    public static int LevelTypelToId(int type, int level)
    {
        return type * 10 + level;
    }

    public static int LevelTypelToId(LevelType lt)
    {
        return EquipmentModel.LevelTypelToId(lt.m_type, lt.m_level);
    }

    public static LevelType IdToLevelType(int id)
    {
        return new LevelType() { m_type = id / 10, m_level = id % 10 };
    }

    private static EquipCost CalEquipBoundsCost(EquipCost ec)
    {
        return EquipmentModel.CalEquipBoundsCost(ec.m_cost_time, ec.m_cost_gold);
    }

    /// <summary>
    /// Applies the speed-up buff to time, keeps gold as given, checks gold against the first
    /// resource's owned amount, and prices the gem total last because CalNeedGem reads both
    /// results.
    /// </summary>
    private static EquipCost CalEquipBoundsCost(long time, long gold)
    {
        EquipCost ec;
        ec = new EquipCost();
        ec.m_cost_time = EquipmentModel.CalcBounsedTime(time);
        ec.m_cost_gold = gold;
        ec.m_is_gold_meeted = UserData.GetResoureList()[ 0 ].m_own >= ec.m_cost_gold;
        ec.m_cost_gem = EquipmentModel.CalNeedGem(ec);
        return ec;
    }

    /// <summary>
    /// Divides by 1 + buff/10000 and rounds up; 3600 with a buff of 2000 becomes 3000.
    /// </summary>
    private static long CalcBounsedTime(long time)
    {
        int dis_buff = BuffModel.GetTotalBuff(((int)BUFF_TYPE.EQUIP_FORGE_SPEEDUP), true);
        return Util.CeilToLong(time / (1 + ((float)dis_buff / 10000)));
    }

    /// <summary>
    /// Divides by 1 + discount/10000 and rounds up; 1000 with a discount of 2500 becomes 800.
    /// </summary>
    private static long CalcBounsedGold(int gold)
    {
        int gold_discount_buff = BuffModel.GetTotalBuff(((int)BUFF_TYPE.EQUIP_GOLD_DISCOUNT), true);
        return Util.CeilToLong(gold / (1 + ((float)gold_discount_buff / 10000)));
    }

    /// <summary>
    /// Time beyond the free instant allowance is converted to gems, with at least 1 second charged.
    /// If gold is short, the whole m_cost_gold is converted as well.
    /// </summary>
    private static int CalNeedGem(EquipCost ec)
    {
        long mod_time = ec.m_cost_time - DataUtil.GetFreeInstantTime();
        if (mod_time <= 0)
        {
            mod_time = 1;
        }
        int gem = DataUtil.TimeToGem(mod_time);
        if (!ec.m_is_gold_meeted)
        {
            gem += DataUtil.SingleResourceToGem(ec.m_cost_gold);
        }
        return gem;
    }

    /// <summary>
    /// Only levels from BEGINNER to TOP are checked; others log an error and return false.
    /// </summary>
    public static bool IsMasterSoulResearch(int soul_level)
    {
        bool is_meet = false;
        if (soul_level >= ((int)EquipData.SOUL_LEVEL.BEGINNER_SOUL_LEVEL) && soul_level <= ((int)EquipData.SOUL_LEVEL.TOP_SOUL_LEVEL))
        {
            int research_id = EquipmentModel.GetResearchIdBySoulLevel(soul_level);
            is_meet = ResearchModel.GetLevel(research_id) > 0;
        }
        else
        {
            UnityEngine.Debug.LogError("soul level invaild : " + soul_level);
        }
        return is_meet;
    }

    /// <summary>
    /// Soul level 1 maps to research 130, and each level above adds one.
    /// </summary>
    public static int GetResearchIdBySoulLevel(int soul_level)
    {
        return 130 + soul_level - 1;
    }

    public static int GetGameEquipSuitIdByEquipId(int equip_id)
    {
        int suit_id = 0;
        EquipData.Equipment equip_detail;
        equip_detail = new EquipData.Equipment();
        if (EquipData.TryEquipmentById(equip_id, ref equip_detail))
        {
            suit_id = equip_detail.b.a11;
        }
        return suit_id;
    }

    public static List<BuffReward> GetPlanBuffList(int plan_id, List<DragonEquip> equip_list)
    {
        List<BuffReward> rb_list = CombatModeModel.GetPlanBuffList(plan_id, equip_list);
        return MergeRawBuffAndSuitBuff(rb_list, equip_list);
    }

    /// <summary>
    /// Entries with equipment id 0 are empty slots and are skipped. Raw buffs and suit buffs are
    /// summed per buff id, rebuilt through BuffInfoModel and sorted by display order.
    /// </summary>
    public static List<BuffReward> MergeRawBuffAndSuitBuff(List<BuffReward> buff_list, List<DragonEquip> equip_list)
    {
        List<EquipSmallBrief> suit_activated_equip_list = new List<EquipSmallBrief>();
        for (int i = 0; i < equip_list.Count; i++)
        {
            DragonEquip equip = equip_list[ i ];
            if ((int)equip.m_svr_equip.m_id != 0)
            {
                    EquipSmallBrief esb = new EquipSmallBrief();
                    esb.m_id = equip.m_svr_equip.m_id;
                    esb.m_level = equip.m_svr_equip.m_level;
                    suit_activated_equip_list.Add(esb);
            }
        }
        List<BuffReward> total_suit_buff_list = EquipmentModel.GetEquipsTotalSuitBuff(suit_activated_equip_list);
        Dictionary<int, int> total_buff_dic = new Dictionary<int, int>();
        for (int i = 0; i < buff_list.Count; i++)
        {
            BuffReward rb = buff_list[ i ];
            if (total_buff_dic.ContainsKey(rb.m_id))
            {
                total_buff_dic[ rb.m_id ] = total_buff_dic[ rb.m_id ] + (int)rb.m_val;
            }
            else
            {
                total_buff_dic[ rb.m_id ] = (int)rb.m_val;
            }
        }
        for (int i = 0; i < total_suit_buff_list.Count; i++)
        {
            BuffReward rb = total_suit_buff_list[ i ];
            if (total_buff_dic.ContainsKey(rb.m_id))
            {
                total_buff_dic[ rb.m_id ] = total_buff_dic[ rb.m_id ] + (int)rb.m_val;
            }
            else
            {
                total_buff_dic[ rb.m_id ] = (int)rb.m_val;
            }
        }
        List<BuffReward> rb_list = new List<BuffReward>();
        foreach (var rb_kv in total_buff_dic)
        {
            rb_list.Add(BuffInfoModel.GetBuffRewardInfo(rb_kv.Key, rb_kv.Value));
        }
        rb_list.Sort((System.Comparison<BuffReward>)((BuffReward x, BuffReward y) => { return x.m_display_order.CompareTo(y.m_display_order); }));
        return rb_list;
    }

    /// <summary>
    /// Same suit-buff totalling as MergeRawBuffAndSuitBuff, without any raw buffs.
    /// </summary>
    public static List<BuffReward> GetSvrEquipsTotalSuitBuff(List<DragonEquip> equip_list)
    {
        List<EquipSmallBrief> suit_activated_equip_list = new List<EquipSmallBrief>();
        for (int i = 0; i < equip_list.Count; i++)
        {
            DragonEquip equip = equip_list[ i ];
            if (equip.m_svr_equip.m_id != 0)
            {
                EquipSmallBrief esb = new EquipSmallBrief();
                esb.m_id = equip.m_svr_equip.m_id;
                esb.m_level = equip.m_svr_equip.m_level;
                suit_activated_equip_list.Add(esb);
            }
        }
        List<BuffReward> total_suit_buff_list = EquipmentModel.GetEquipsTotalSuitBuff(suit_activated_equip_list);
        Dictionary<int, int> total_buff_dic = new Dictionary<int, int>();
        for (int i = 0; i < total_suit_buff_list.Count; i++)
        {
            BuffReward rb = total_suit_buff_list[ i ];
            if (total_buff_dic.ContainsKey(rb.m_id))
            {
                total_buff_dic[ rb.m_id ] = total_buff_dic[ rb.m_id ] + (int)rb.m_val;
            }
            else
            {
                total_buff_dic[ rb.m_id ] = (int)rb.m_val;
            }
        }
        List<BuffReward> rb_list = new List<BuffReward>();
        foreach (var rb_kv in total_buff_dic)
        {
            rb_list.Add(BuffInfoModel.GetBuffRewardInfo(rb_kv.Key, rb_kv.Value));
        }
        rb_list.Sort((System.Comparison<BuffReward>)((BuffReward x, BuffReward y) => { return x.m_display_order.CompareTo(y.m_display_order); }));
        return rb_list;
    }

    /// <summary>
    /// key2 is the matter ids joined with ':'. Instant forging sends time 0 and the gem cost;
    /// normal forging sends the time and 0 gems. Gold goes in key5 either way.
    /// </summary>
    public static MdNetParam RequestComposeEquip(GameEquipment ge, List<Matter> mat_list, EquipCost ec, bool is_instant = false)
    {
        MdNetParam para = new MdNetParam(Const.s_server_url, "compose_equip");
        para.AddParam("key0", ge.m_id);
        para.AddParam("key1", ge.m_scroll_id);
        para.AddParam("key2", EquipmentModel.GetMatterList(mat_list));
        if (is_instant)
        {
            para.AddParam("key3", 0);
            para.AddParam("key4", ec.m_cost_gem);
            para.AddParam("key5", ec.m_cost_gold);
        }
        else
        {
            para.AddParam("key3", ec.m_cost_time);
            para.AddParam("key4", 0);
            para.AddParam("key5", ec.m_cost_gold);
        }
        return para;
    }

    public static MdNetParam RequestGetTopBuffPlan(int suit_id)
    {
        MdNetParam para = new MdNetParam(Const.s_server_url, "gen_suit_extra_programme");
        para.AddParam("key0", suit_id);
        return para;
    }

    public static MdNetParam RequestCustomizeTopBuff(int suit_id, int plan_id)
    {
        MdNetParam para = new MdNetParam(Const.s_server_url, "active_suit_extra");
        para.AddParam("key0", suit_id);
        para.AddParam("key1", plan_id);
        return para;
    }

    public static MdNetParam RequestResetTopBuff(int suit_id, int plan_id)
    {
        MdNetParam para = new MdNetParam(Const.s_server_url, "change_suit_extra");
        para.AddParam("key0", suit_id);
        para.AddParam("key1", plan_id);
        return para;
    }

    /// <summary>
    /// Sends the suit with the gem amount, item id and item count used to pay for the refresh.
    /// </summary>
    public static MdNetParam RequestRefreshTopBuffPlan(int suit_id, int gems, int item_id, int item_num)
    {
        MdNetParam para = new MdNetParam(Const.s_server_url, "change_suit_extra_programme");
        para.AddParam("key0", suit_id);
        para.AddParam("key1", gems);
        para.AddParam("key2", item_id);
        para.AddParam("key3", item_num);
        return para;
    }

    public static MdNetParam RequestReGetTopBuffPlan(int suit_id, int gems, int item_id, int item_num)
    {
        MdNetParam para = new MdNetParam(Const.s_server_url, "re_gen_suit_extra");
        para.AddParam("key0", suit_id);
        para.AddParam("key1", gems);
        para.AddParam("key2", item_id);
        para.AddParam("key3", item_num);
        return para;
    }

    public static MdNetParam RequestDiscardScrolls(int scroll_id)
    {
        MdNetParam para = new MdNetParam(Const.s_server_url, "scroll_dismiss");
        para.AddParam("key0", scroll_id);
        return para;
    }

    /// <summary>
    /// Joins matter ids with ':', for example "301:402"; an empty list gives an empty string.
    /// </summary>
    private static string GetMatterList(List<Matter> mat_list)
    {
        string matter_list = string.Empty;
        for (int mat_list_i = 0; mat_list_i < mat_list.Count; mat_list_i++)
        {
            if (mat_list_i == 0)
            {
                matter_list = ((mat_list[ mat_list_i ]).m_id).ToString();
            }
            else
            {
                matter_list += ":" + ((mat_list[ mat_list_i ]).m_id).ToString();
            }
        }
        return matter_list;
    }

    /// <summary>
    /// Uses the level digit of the crystal id: levels 1 to 3 share one removal item, levels 4, 5
    /// and 6 each have their own, and any other level gives -1.
    /// </summary>
    public static int GetRemoveCrystalItemId(int crystal_id)
    {
        int remove_item_id;
        switch (EquipmentModel.IdToLevelType(crystal_id).m_level)
        {
            case 1:
            case 2:
            case 3:
                remove_item_id = (int)ItemData.ITEM_ID.CRYSTAL_TO_GREEN;
                break;
            case 4:
                remove_item_id = (int)ItemData.ITEM_ID.CRYSTAL_TO_BLUE;
                break;
            case 5:
                remove_item_id = (int)ItemData.ITEM_ID.CRYSTAL_TO_PURPLE;
                break;
            case 6:
                remove_item_id = (int)ItemData.ITEM_ID.CRYSTAL_TO_RED;
                break;
            default:
                remove_item_id = -1;
                break;
        }

        return remove_item_id;
    }

    /// <summary>
    /// Picks the server action from the matter type; key1 is 1 when every possible unit should be
    /// composed.
    /// </summary>
    public static MdNetParam RequestComposeMatter(int mat_type, int mat_id, bool is_compose_all = false)
    {
        MdNetParam tc;
        switch (mat_type)
        {
            case ((int)MATTER_TYPE.MATERIAL):
            {
                tc = new MdNetParam(Const.s_server_url, "compose_material");
                break;
            }
            case ((int)MATTER_TYPE.SOUL):
            {
                tc = new MdNetParam(Const.s_server_url, "soul_compose");
                break;
            }
            case ((int)MATTER_TYPE.FRAGMENT):
            {
                tc = new MdNetParam(Const.s_server_url, "fragment_compose");
                break;
            }
            case ((int)MATTER_TYPE.CRYSTAL):
            {
                tc = new MdNetParam(Const.s_server_url, "compose_crystal");
                break;
            }
            default:
            {
                tc = null;
                UnityEngine.Debug.LogError("matter type error!");
                break;
            }
        }
        tc.AddParam("key0", mat_id);
        tc.AddParam("key1", is_compose_all ? 1 : 0);
        return tc;
    }

    public static MdNetParam ComposeMaterialToLv(int type, int lv, int num)
    {
        MdNetParam tc;
        tc = new MdNetParam(Const.s_server_url, "compose_material_to_lv");
        tc.AddParam("key0", type);
        tc.AddParam("key1", lv);
        tc.AddParam("key2", num);
        return tc;
    }

    /// <summary>
    /// Gem payment sends the price from GetUnlockGridCostGemByItemNum with item id 0. Item payment
    /// sends 0 gems and the item id. key1 is the grid count, items × group size.
    /// </summary>
    public static MdNetParam RequestAddRquipGrid(int item_num = 1, bool use_item = false)
    {
        MdNetParam tc;
        tc = new MdNetParam(Const.s_server_url, "add_equip_grid");
        int item_id = ((int)ItemData.ITEM_ID.ADD_EQUIP_GRID);
        Item item_brief = ItemModel.GetItemById(item_id);
        int cost_gem = EquipmentModel.GetUnlockGridCostGemByItemNum(item_num);
        if (use_item)
        {
            tc.AddParam("key0", 0);
            tc.AddParam("key2", item_id);
        }
        else
        {
            tc.AddParam("key0", cost_gem);
            tc.AddParam("key2", 0);
        }
        tc.AddParam("key3", item_num);
        tc.AddParam("key1", item_num * ((int)EquipData.EQUIP_GRID_GOURP_NUM));
        return tc;
    }

    public static MdNetParam RequestPutOnEquip(long svr_equip_id, int pos)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "put_on_equip");
        tc.AddParam("key0", svr_equip_id);
        tc.AddParam("key1", pos);
        return tc;
    }

    public static MdNetParam RequestPutOffEquip(long svr_equip_id, int pos)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "put_off_equip");
        tc.AddParam("key0", svr_equip_id);
        tc.AddParam("key1", pos);
        return tc;
    }

    public static MdNetParam RequestInsertCyrstal(long svr_equip_id, int crystal_id, int pos)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "crystal_insert");
        tc.AddParam("key0", svr_equip_id);
        tc.AddParam("key1", crystal_id);
        tc.AddParam("key2", pos);
        int is_special = 0;
        tc.AddParam("key3", is_special);
        return tc;
    }

    /// <summary>
    /// key4 is 1 when pos + 1 reaches MATTER_LEVEL.FOURTH_LEVEL, and 0 below that.
    /// </summary>
    public static MdNetParam RequestRemoveCyrstal(long svr_equip_id, int pos, int price, int item_id)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "crystal_remove");
        tc.AddParam("key0", svr_equip_id);
        tc.AddParam("key1", pos);
        tc.AddParam("key2", price);
        tc.AddParam("key3", item_id);
        int is_special = 0;
        if (pos + 1 >= ((int)MATTER_LEVEL.FOURTH_LEVEL))
        {
            is_special = 1;
        }
        tc.AddParam("key4", is_special);
        return tc;
    }

    public static MdNetParam RequestBuyScroll(ScrollsBrief sb)
    {
        MdNetParam tc;
        tc = new MdNetParam(Const.s_server_url, "buy_scroll_new");
        tc.AddParam("key0", sb.m_id);
        tc.AddParam("key1", sb.m_cost_gem);
        return tc;
    }

    /// <summary>
    /// Normal equipment uses "equip_destroy" and sends the cost type only when need_item is set;
    /// other equipment uses "destroy_soul_equip". Both send the server id.
    /// </summary>
    public static MdNetParam RequestDestoryEquip(long svr_equip_id, bool is_normal_equip = true, bool need_item = false, int cost_type = ((int)EquipData.DESTORY_EQUIP_COST_TYPE.GEM))
    {
        MdNetParam tc;
        if (is_normal_equip)
        {
            tc = new MdNetParam(Const.s_server_url, "equip_destroy");
            if (need_item)
            {
                tc.AddParam("key1", cost_type);
            }
        }
        else
        {
            tc = new MdNetParam(Const.s_server_url, "destroy_soul_equip");
        }
        tc.AddParam("key0", svr_equip_id);
        return tc;
    }

    /// <summary>
    /// Smallest positive end_time among owned equipment; long.MaxValue when none has one.
    /// </summary>
    public static long GetNearestUpdateTime()
    {
        long time = long.MaxValue;
        JSONObject equip_list = UserData.GetEquipJsonList();
        if (JSONObject.IsValid(equip_list))
        {
            BetterList<string> id_list = equip_list.keys;
            for (int i = 0; i < equip_list.keys_count; i++)
            {
                var str_id = id_list[ i ];
                long update_time = equip_list[ str_id ][ "end_time" ].l;
                if (update_time > 0 && update_time < time)
                {
                    time = update_time;
                }
            }
        }
        return time;
    }

    public static bool CheckSvrEquipValid(long svr_equip_id)
    {
        JSONObject equip_json = UserData.GetEquipJson(svr_equip_id);
        if (JSONObject.IsValid(equip_json))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// One reward per scroll of the sub-series that exists and is shown in the store, each for
    /// level 1 and count 1 of its equipment.
    /// </summary>
    public static List<Reward> GetEquipRewardBySubSeries(int sub_series_id)
    {
        List<Reward> brief_list = new List<Reward>();
        SubSeriesBrief st_brief = EquipmentModel.GetScrollThemeById(sub_series_id);
        if (st_brief.m_id == -1)
        {
            UnityEngine.Debug.LogError("sub_series_id is invalid");
            return brief_list;
        }
        for (int i = 0; i < st_brief.m_scrolls_list.Count; i++)
        {
            int scroll_id = st_brief.m_scrolls_list[ i ];
            ScrollsBrief rs_brief = EquipmentModel.GetSrollsBriefById(scroll_id);
            if (rs_brief.m_id == -1 || !rs_brief.m_show_store)
            {
                continue;
            }
            GameEquipment ge = EquipmentModel.GetGameEquipment(rs_brief.m_equip_id);
            Reward reward;
            reward = new Reward();
            reward.m_id = ge.m_id;
            reward.m_type = ((int)REWARD_TYPE.EQUIP);
            reward.m_level = 1;
            reward.m_num = 1;
            reward.m_name = ge.m_baisc.m_name;
            reward.m_icon_name = ge.m_baisc.m_icon_name;
            reward.m_desc = ge.m_baisc.m_name;
            reward.m_big_icon_name = ge.m_baisc.m_icon_name;
            reward.m_quality_icon = ge.m_baisc.m_quality_icon;
            brief_list.Add(reward);
        }
        return brief_list;
    }

    /// <summary>
    /// Runs the bag scan with is_add false, so counting does not change the seen-scroll list.
    /// </summary>
    public static int GetForgeSrollsNum()
    {
        return EquipmentModel.GetSrollsBagBrief().m_forge_srolls_list.Count;
    }

    /// <summary>
    /// Sums the "num" field of every owned scroll entry; 0 when the list is invalid.
    /// </summary>
    public static int GetOwnSrollsNum()
    {
        JSONObject scroll_list_json = UserData.GetEquipScrollsJson();
        if (JSONObject.IsValid(scroll_list_json))
        {
            int num = 0;
            for (int i = 0; i < scroll_list_json.list_count; i++)
            {
                num += (scroll_list_json[ i ][ "num" ]).n1;
            }
            return num;
        }
        return 0;
    }

    /// <summary>
    /// Hidden scrolls are skipped. A scroll not in m_own_scroll_list gets status 1, and with is_add
    /// it is recorded so the next call shows it as seen. Scrolls are split by whether their
    /// equipment's requirements are met, and each list shows new ones first, then higher display
    /// order.
    /// </summary>
    public static SrollsBagBrief GetSrollsBagBrief(bool is_add = false)
    {
        SrollsBagBrief bag_brief;
        bag_brief = new SrollsBagBrief();
        bag_brief.m_forge_srolls_list = new List<ScrollsBrief>();
        bag_brief.m_unforge_srolls_list = new List<ScrollsBrief>();
        JSONObject scroll_list_json = UserData.GetEquipScrollsJson();
        if (JSONObject.IsValid(scroll_list_json))
        {
            BetterList< string > keys = scroll_list_json.keys;
            foreach (string id_str in keys)
            {
                int scroll_id = int.Parse(id_str);
                ScrollsBrief rs_brief = EquipmentModel.GetSrollsBriefById(scroll_id);
                if (!rs_brief.m_show_store)
                {
                    continue;
                }
                if (m_own_scroll_list.Contains(rs_brief.m_id))
                {
                    rs_brief.m_status = 0;
                }
                else
                {
                    rs_brief.m_status = 1;
                    if (is_add)
                    {
                        m_own_scroll_list.Add(rs_brief.m_id);
                    }
                }
                var can_forge = EquipmentModel.CanForgeEquipById(rs_brief.m_equip_id);
                if (can_forge)
                {
                    bag_brief.m_forge_srolls_list.Add(rs_brief);
                }
                else
                {
                    bag_brief.m_unforge_srolls_list.Add(rs_brief);
                }
            }
        }
        bag_brief.m_forge_srolls_list.Sort((System.Comparison<ScrollsBrief>)EquipmentModel.SortScrollsBrief);
        bag_brief.m_unforge_srolls_list.Sort((System.Comparison<ScrollsBrief>)EquipmentModel.SortScrollsBrief);
        return bag_brief;
    }

    private static int SortScrollsBrief(ScrollsBrief x, ScrollsBrief y)
    {
        int comp_res = y.m_status.CompareTo(x.m_status);
        if (comp_res == 0)
        {
            comp_res = y.m_display_order.CompareTo(x.m_display_order);
        }
        return comp_res;
    }

    /// <summary>
    /// Replaces the seen list with every currently owned scroll id, so no scroll shows as new
    /// afterwards.
    /// </summary>
    public static void ClearScrollStatus()
    {
        JSONObject equip_scrolls_json = UserData.GetEquipScrollsJson();
        m_own_scroll_list = new List<int>();
        if (JSONObject.IsValid(equip_scrolls_json))
        {
            BetterList< string > keys = equip_scrolls_json.keys;
            foreach (string id_str in keys)
            {
                int scroll_id = int.Parse(id_str);
                m_own_scroll_list.Add(scroll_id);
            }
        }
    }


    /// <summary>
    /// Owned count and get time are filled only when the player has an entry for the scroll.
    /// Outside release builds the name carries the id and the display order. Unknown ids return
    /// m_id -1.
    /// </summary>
    public static ScrollsBrief GetSrollsBriefById(int id)
    {
        ScrollsBrief sb;
        sb = new ScrollsBrief();
        EquipData.Scroll docm_sb;
        docm_sb = new EquipData.Scroll();
        if (EquipData.TryScrollById(id, ref docm_sb))
        {
            sb.m_id = id;
            sb.m_equip_id = (int)docm_sb.a1;
            sb.m_cost_gold = (int)docm_sb.a2;
            sb.m_display_order = (int)docm_sb.a3;
            sb.m_scroll_type = new List<int>();
            for (int i = 0; i < docm_sb.a4.Count; i++)
            {
                sb.m_scroll_type.Add(docm_sb.a4[ i ]);
            }
            sb.m_scroll_theme = (int)docm_sb.a5;
            sb.m_show_store = docm_sb.a6 == 1 ? true : false;
            sb.m_cost_gem = (int)docm_sb.a7;
            JSONObject json_sb = UserData.GetEquipScroll(sb.m_id);
            if ((json_sb) != null)
            {
                sb.m_own_num = (int)((json_sb[ "num" ]).l);
                sb.m_get_time = ((json_sb[ "get_time" ]).l);
            }
            EquipmentBasic tmp_basic = EquipmentModel.ParseGameEquipBasic(sb.m_equip_id, 1);
            sb.m_name = tmp_basic.m_name;
            sb.m_desc = tmp_basic.m_desc;
            sb.m_icon_name = tmp_basic.m_icon_name;
            sb.m_status = 0;
            if (!Const.IS_RELEASE)
            {
                sb.m_name = string.Empty + sb.m_id + "-" + sb.m_name + "-" + sb.m_display_order;
            }
        }
        else
        {
            sb.m_id = -1;
            UnityEngine.Debug.LogError("the scroll id is invalid, id=" + id);
        }

        return sb;
    }

    private static List< Requirement> ParseRequireList(int equip_id)
    {
        List< Requirement> req_list = new List< Requirement>();
        EquipData.Equipment equip;
        equip = new EquipData.Equipment();
        bool flag;
        flag = EquipData.TryEquipmentById(equip_id, ref equip);
        if (flag)
        {
            for (int i = 0; i < equip.c.list.Count; i++)
            {
                req_list.Add(DataUtil.ParseRequire(Util.ListIntToListLong(equip.c.list[ i ].list)));
            }
        }
        else
        {
            UnityEngine.Debug.LogError("equip_id is invalid, equip_id=" + equip_id);
        }
        return req_list;
    }

    /// <summary>
    /// Parses the requirements into a fresh GameEquipment. Category 0 runs the normal check, and
    /// any other category runs the soul check with m_category set to 1.
    /// </summary>
    public static bool CanForgeEquipById(int equip_id)
    {
        bool res = false;
        EquipData.Equipment equip;
        equip = new EquipData.Equipment();
        bool flag;
        flag = EquipData.TryEquipmentById(equip_id, ref equip);
        if (flag)
        {
            List< Requirement> re_list = EquipmentModel.ParseRequireList(equip.c);
            GameEquipment ge;
            ge = new GameEquipment();
            if (equip.b.a9 == 0)
            {
                res = EquipmentModel.IsNormalEquipRequireMeeted(ref re_list, ref ge);
            }
            else
            {
                ge.m_category = 1;
                res = EquipmentModel.IsSoulEquipRequireMeeted(ref re_list, ref ge);
            }
        }
        else
        {
            UnityEngine.Debug.LogError("equip_id is invalid, equip_id=" + equip_id);
        }
        return res;
    }

    /// <summary>
    /// Returns m_sb.m_id -1 when the scroll is missing, hidden without force_get, or its equipment
    /// is missing. m_can_forge needs met requirements and at least one scroll owned.
    /// </summary>
    public static ScrollsEquipBrief GetScrollsEquipBriefById(int id, bool force_get = false)
    {
        ScrollsEquipBrief seb;
        seb = new ScrollsEquipBrief();
        seb.m_sb = EquipmentModel.GetSrollsBriefById(id);
        if (seb.m_sb.m_id == -1 || !seb.m_sb.m_show_store && !force_get)
        {
            seb.m_sb.m_id = -1;
            return seb;
        }
        seb.m_ge = EquipmentModel.GetGameEquipment(seb.m_sb.m_equip_id);
        if (seb.m_ge.m_id == -1)
        {
            seb.m_sb.m_id = -1;
            return seb;
        }
        // For soul equipment each level's buffs are shown with their max raised by the summed max
        // of the same buff across the series' max-level parts.
        if (seb.m_ge.m_category == ((int)EquipData.EQUIP_CATEGORY.SOUL_EQUIP))
        {
            int soul_mat_id = 0;
            for (int i = 0; i < seb.m_ge.m_require_list.Count; i++)
            {
                Requirement re = seb.m_ge.m_require_list[ i ];
                if (re.m_type == ((int)REWARD_TYPE.SOUL_PROCESS))
                {
                    soul_mat_id = (int)re.m_id;
                    break;
                }
            }
            Matter soul_mat = MatterModel.GetMatterById(((int)MATTER_TYPE.SOUL), EquipmentModel.LevelTypelToId(soul_mat_id, ((int)MATTER_LEVEL.FIRST_LEVEL)));
            List<Matter> fragmant_list = MatterModel.GetMaxLevelPartsListBySeries(soul_mat.m_series_id);
            List<EquipBuffBrief> parts_buff_list = new List<EquipBuffBrief>();
            for (int i = 0; i < fragmant_list.Count; i++)
            {
                parts_buff_list.AddRange(fragmant_list[ i ].m_ebb_list);
            }
            parts_buff_list = CombineSameTypeBuffList(parts_buff_list);
            Dictionary<int, EquipBuffBrief> parts_ebb_dic = new Dictionary<int, EquipBuffBrief>();
            foreach (var ebb in parts_buff_list)
            {
                // Add cannot collide because CombineSameTypeBuffList left one entry per buff id.
                parts_ebb_dic.Add(ebb.m_id, ebb);
            }
            List<List<EquipBuffBrief>> total_buff_list = new List<List<EquipBuffBrief>>();
            for (int i = 0; i < seb.m_ge.m_buff_list.Count; i++)
            {
                List<EquipBuffBrief> buff_list = seb.m_ge.m_buff_list[ i ];
                List<EquipBuffBrief> new_buff_list = new List<EquipBuffBrief>();
                for (int j = 0; j < buff_list.Count; j++)
                {
                    EquipBuffBrief ebb = buff_list[ j ];
                    if (parts_ebb_dic.ContainsKey(ebb.m_id))
                    {
                        ebb.m_max_num += parts_ebb_dic[ ebb.m_id ].m_max_num;
                    }
                    new_buff_list.Add(ebb);
                }
                total_buff_list.Add(new_buff_list);
            }
            seb.m_display_buff_list = total_buff_list;
        }
        else
        {
            seb.m_display_buff_list = seb.m_ge.m_buff_list;
        }

        seb.m_can_forge = seb.m_ge.m_is_meeted && seb.m_sb.m_own_num > 0;
        seb.m_mat_list = EquipmentModel.CalDefaultMatterList(seb.m_ge.m_require_list);
        // Old equipment gets the material cost and real chances when its requirements are met, and
        // a zero chance list otherwise. The max chance index then comes from GetMaxChanceIndex.
        if (seb.m_ge.m_category == ((int)EquipData.EQUIP_CATEGORY.OLD_EQUIP))
        {
            seb.m_forge_chance_list = new List<float>();
            seb.m_equip_cost = EquipmentModel.GetEquipCost(seb.m_mat_list, seb.m_ge.m_id);
            seb.m_max_chance_index = ((int)EquipData.CRAFT_NEW_ER_PARAMETER.P0);

            if (seb.m_ge.m_is_meeted)
            {
                seb.m_forge_chance_list = EquipmentModel.GetEquipForgeChance(seb.m_mat_list);
            }
            else
            {
                for (int i = ((int)EquipData.CRAFT_NEW_ER_PARAMETER.P0); i <= ((int)EquipData.EQUIP_MAX_LEVEL); i++)
                {
                    seb.m_forge_chance_list.Add(((int)EquipData.CRAFT_NEW_ER_PARAMETER.P0));
                }
            }
            seb.m_max_chance_index = EquipmentModel.GetMaxChanceIndex(seb.m_forge_chance_list);
        }
        else
        {
            seb.m_forge_chance_list = new List<float>();
            float default_chance = ((int)EquipData.CRAFT_NEW_ER_PARAMETER.P0);
            for (int i = ((int)EquipData.CRAFT_NEW_ER_PARAMETER.P0); i <= ((int)EquipData.EQUIP_MAX_LEVEL); i++)
            {
                seb.m_forge_chance_list.Add(default_chance);
            }
            // Soul equipment shows zero chances. Its max index is the highest owned soul level of
            // its soul type, or EQUIP_MAX_LEVEL when that is 0.
            seb.m_max_chance_index = MatterModel.GetMatterMaxLevelByType(((int)MATTER_TYPE.SOUL), seb.m_ge.m_soul_type);
            seb.m_max_chance_index = seb.m_max_chance_index == 0 ? ((int)EquipData.EQUIP_MAX_LEVEL) : seb.m_max_chance_index;
        }
        return seb;
    }

    public static List<ScrollsEquipBrief> GetScrollsEquipBriefList(List<int> id_list)
    {
        List<ScrollsEquipBrief> res = new List<ScrollsEquipBrief>();
        for (int i = 0; i < id_list.Count; i++)
        {
            ScrollsEquipBrief seb = EquipmentModel.GetScrollsEquipBriefById(id_list[ i ]);
            if (seb.m_sb.m_id == -1 || !seb.m_sb.m_show_store)
            {
                continue;
            }
            res.Add(seb);
        }
        res.Sort((System.Comparison<ScrollsEquipBrief>)EquipmentModel.SortScrollsEquipList);
        return res;
    }

    /// <summary>
    /// force_get keeps owned scrolls even when they are hidden in the store. Category -1 keeps all
    /// categories, and the suit filter keeps all, only suit-less, or only suit equipment. Newest
    /// get_time comes first.
    /// </summary>
    public static List<ScrollsEquipBrief> GetOwnScrollsEquipBriefList(int equip_category = -1, int suit_filter_type = ((int)EquipData.SUIT_FILTER_TYPE.ALL))
    {
        List<ScrollsEquipBrief> res = new List<ScrollsEquipBrief>();
        JSONObject scroll_list_json = UserData.GetEquipScrollsJson();
        if (JSONObject.IsValid(scroll_list_json))
        {
            BetterList<string> keys = scroll_list_json.keys;
            foreach (string id_str in keys)
            {
                int scroll_id = int.Parse(id_str);
                ScrollsEquipBrief seb = EquipmentModel.GetScrollsEquipBriefById(scroll_id, true);
                if (seb.m_sb.m_id == -1)
                {
                    continue;
                }
                if (equip_category == -1 || seb.m_ge.m_category == equip_category)
                {
                    if (suit_filter_type == ((int)EquipData.SUIT_FILTER_TYPE.ALL))
                    {
                        res.Add(seb);
                    }
                    else if (suit_filter_type == ((int)EquipData.SUIT_FILTER_TYPE.HAVE_NOT) && seb.m_ge.m_suit_id == 0)
                    {
                        res.Add(seb);
                    }
                    else if (suit_filter_type == ((int)EquipData.SUIT_FILTER_TYPE.HAVE) && seb.m_ge.m_suit_id != 0)
                    {
                        res.Add(seb);
                    }
                }
            }
        }
        res.Sort((System.Comparison<ScrollsEquipBrief>)EquipmentModel.SortOwnScrollsEquipList);
        return res;
    }

    /// <summary>
    /// Forgeable scrolls first, then higher display order.
    /// </summary>
    public static int SortForgeScrollsEquipList(ScrollsEquipBrief x, ScrollsEquipBrief y)
    {
        int comp_flag = 0;
        if (x.m_can_forge != y.m_can_forge)
        {
            comp_flag = y.m_can_forge.CompareTo(x.m_can_forge);
        }
        else
        {
            comp_flag = y.m_sb.m_display_order.CompareTo(x.m_sb.m_display_order);
        }
        return comp_flag;
    }

    private static int SortOwnScrollsEquipList(ScrollsEquipBrief x, ScrollsEquipBrief y)
    {
        return y.m_sb.m_get_time.CompareTo(x.m_sb.m_get_time);
    }

    /// <summary>
    /// Scrolls the player can afford with current gems come first, then those whose requirements
    /// are met, then higher display order. The gem count is read on every comparison.
    /// </summary>
    private static int SortScrollsEquipList(ScrollsEquipBrief x, ScrollsEquipBrief y)
    {
        long gem = UserData.GetGems();
        int pref_x;
        if (gem >= x.m_sb.m_cost_gem)
        {
            pref_x = 1;
        }
        else
        {
            pref_x = 0;
        }
        int pref_y;
        if (gem >= y.m_sb.m_cost_gem)
        {
            pref_y = 1;
        }
        else
        {
            pref_y = 0;
        }
        int comp_flag = 0;
        if (pref_x != pref_y)
        {
            comp_flag = pref_y.CompareTo(pref_x);
        }
        else
        {
            int x_equip_meeted = x.m_ge.m_is_meeted ? 1 : 0;
            int y_equip_meeted = y.m_ge.m_is_meeted ? 1 : 0;
            if (x_equip_meeted != y_equip_meeted)
            {
                comp_flag = y_equip_meeted.CompareTo(x_equip_meeted);
            }
            else
            {
                comp_flag = y.m_sb.m_display_order.CompareTo(x.m_sb.m_display_order);
            }
        }
        return comp_flag;
    }

    /// <summary>
    /// Rebuilds each brief from its scroll id, dropping scrolls that are missing or hidden, and
    /// sorts unless is_sort is false.
    /// </summary>
    public static List<ScrollsEquipBrief> GetScrollsEquipBriefList(List<ScrollsEquipBrief> scrolls_equip_list, bool is_sort = true)
    {
        List<ScrollsEquipBrief> res = new List<ScrollsEquipBrief>();
        for (int i = 0; i < scrolls_equip_list.Count; i++)
        {
            
            ScrollsEquipBrief orginal_seb = scrolls_equip_list[i];
            ScrollsEquipBrief seb = EquipmentModel.GetScrollsEquipBriefById(orginal_seb.m_sb.m_id);
            if (seb.m_sb.m_id == -1 || !seb.m_sb.m_show_store)
            {
                continue;
            }
            res.Add(seb);
        }
        if (is_sort)
        {
            res.Sort((System.Comparison<ScrollsEquipBrief>)EquipmentModel.SortScrollsEquipList);
        }
        return res;
    }

    /// <summary>
    /// One content for each FILTER_CONTENT_TYPE from POS to HERO_OR_PACK, each with all items
    /// selected.
    /// </summary>
    public static List<FilterContent> GetFilterContentList()
    {
        List<FilterContent> fc_list = new List<FilterContent>();
        for (int i = ((int)EquipData.FILTER_CONTENT_TYPE.POS); i <= ((int)EquipData.FILTER_CONTENT_TYPE.HERO_OR_PACK); i++)
        {
            FilterContent fc;
            fc = new FilterContent();
            fc.m_type = i;
            fc.m_all_selected = true;
            fc.m_name = EquipmentModel.GetFilterContentName(fc.m_type);
            fc.m_filter_list = EquipmentModel.GetFilterItemsByType(fc.m_type, fc.m_all_selected);
            fc_list.Add(fc);
        }

        return fc_list;
    }

    private static string GetFilterContentName(int type)
    {
        string name = string.Empty;
        switch (type)
        {
            case ((int)EquipData.FILTER_CONTENT_TYPE.POS):
            {
                name = DocmData.GetLabel(((int)LABEL.LABEL_EQUIPS_POS));
                break;
            }
            case ((int)EquipData.FILTER_CONTENT_TYPE.ATTRIBUTE):
            {
                name = DocmData.GetLabel(((int)LABEL.LABEL_EQUIPS_ATRRIBUTE));
                break;
            }
            case ((int)EquipData.FILTER_CONTENT_TYPE.HERO_OR_PACK):
            {
                name = DocmData.GetLabel(((int)LABEL.LABEL_EQUIPS_STATUS));
                break;
            }
        }
        return name;
    }

    /// <summary>
    /// POS yields ids 0 to 5 and ATTRIBUTE yields its enum range; an id equal to EquipData.ALL
    /// takes label 49313. HERO_OR_PACK yields two items, worn and in pack.
    /// </summary>
    private static List<FilterItem> GetFilterItemsByType(int type, bool select = true)
    {
        List<FilterItem> fi_list = new List<FilterItem>();
        switch (type)
        {
            case ((int)EquipData.FILTER_CONTENT_TYPE.POS):
            {
                for (int i = 0; i <= 5; i++)
                {
                    FilterItem fi;
                    fi = new FilterItem();
                    fi.m_id = i;
                    fi.m_selected = select;
                    if (fi.m_id == ((int)EquipData.ALL))
                    {
                        fi.m_name = DocmData.GetLabel(49313);
                    }
                    else
                    {
                        DocmBaseData.EquipmentParts m;
                        m = new DocmBaseData.EquipmentParts();
                        if (DocmData.TryEquipmentPartsById(fi.m_id, ref m))
                        {
                            fi.m_name = m.name;
                        }
                        else
                        {
                            fi.m_name = "parts name : " + fi.m_id + " not exist";
                        }
                    }
                    fi_list.Add(fi);
                }
                break;
            }
            case ((int)EquipData.FILTER_CONTENT_TYPE.ATTRIBUTE):
            {
                for (int i = ((int)EquipData.ATTRIBUTE.ALL); i <= ((int)EquipData.ATTRIBUTE.ECONOMY); i++)
                {
                    FilterItem fi;
                    fi = new FilterItem();
                    fi.m_id = i;
                    fi.m_selected = select;
                    if (fi.m_id == ((int)EquipData.ALL))
                    {
                        fi.m_name = DocmData.GetLabel(49313);
                    }
                    else
                    {
                        DocmBaseData.BuffEquipFunc ef;
                        ef = new DocmBaseData.BuffEquipFunc();
                        if (DocmData.TryBuffEquipFuncById(fi.m_id, ref ef))
                        {
                            fi.m_name = ef.name;
                        }
                        else
                        {
                            fi.m_name = "buff_equip_func name : " + fi.m_id + " not exist";
                        }
                    }
                    fi_list.Add(fi);
                }
                break;
            }
            case ((int)EquipData.FILTER_CONTENT_TYPE.HERO_OR_PACK):
            {
                FilterItem fi;
                fi = new FilterItem();
                fi.m_id = ((int)EquipData.EQUIP_SHOW_TYPE.IS_HERO);
                fi.m_selected = select;
                fi.m_name = DocmData.GetLabel(49312);
                fi_list.Add(fi);
                fi = new FilterItem();
                fi.m_id = ((int)EquipData.EQUIP_SHOW_TYPE.IN_PACK);
                fi.m_selected = select;
                fi.m_name = DocmData.GetLabel(((int)LABEL.LABEL_EQUIPS_STATUS_PACKAGE));
                fi_list.Add(fi);
                break;
            }
        }
        return fi_list;
    }

    /// <summary>
    /// All table scrolls that exist and are shown in the store, in SortScrollsEquipList order.
    /// </summary>
    public static List<ScrollsEquipBrief> GetScrollsList()
    {
        List<ScrollsEquipBrief> res = new List<ScrollsEquipBrief>();
        Dictionary<int, EquipData.Scroll> scroll_dict = EquipData.GetScrollDict();
        if (scroll_dict != null)
        {
            foreach (var s in scroll_dict)
            {
                ScrollsEquipBrief seb = GetScrollsEquipBriefById(s.Key);
                if (seb.m_sb.m_id == -1 || !seb.m_sb.m_show_store)
                {
                    continue;
                }
                res.Add(seb);
            }
        }
        res.Sort((System.Comparison<ScrollsEquipBrief>)EquipmentModel.SortScrollsEquipList);
        return res;
    }

    /// <summary>
    /// Keeps a scroll when its equipment has any of the listed attribute ids.
    /// </summary>
    public static List<ScrollsEquipBrief> FilterScrollsEquipBriefList(List<int> atrr_list)
    {
        List<ScrollsEquipBrief> seb_list = GetScrollsList();
        List<ScrollsEquipBrief> res = new List<ScrollsEquipBrief>();
        for (int i = 0; i < seb_list.Count; i++)
        {
            ScrollsEquipBrief seb = seb_list[i];
            for (int j = 0; j < atrr_list.Count; j++)
            {
                if (seb.m_ge.m_buff_attr_dic.Contains(atrr_list[j]))
                {
                    res.Add(seb);
                    break;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// A null or empty filter returns the input list object itself. Otherwise only selected items
    /// count, and when none are selected the result is empty.
    /// </summary>
    public static List<SvrEquipment> FilterSvrEquipBriefList(List<SvrEquipment> equip_list, List<FilterItem> atrr_list)
    {
        if (atrr_list == null || atrr_list.Count == 0)
        {
            return equip_list;
        }
        List<FilterItem> default_attr = new List<FilterItem>();
        for (int j = 0; j < atrr_list.Count; j++)
        {
            if (atrr_list[j].m_selected)
            {
                default_attr.Add(atrr_list[j]);
            }
        }

        List<SvrEquipment> res = new List<SvrEquipment>();
        
        for (int i = 0; i < equip_list.Count; i++)
        {
            SvrEquipment seb = equip_list[i];
            for (int j = 0; j < default_attr.Count; j++)
            {
                if (seb.m_ge.m_buff_attr_dic.Contains(default_attr[j].m_id))
                {
                    res.Add(seb);
                    break;
                }
            }
        }
        return res;
    }

    public static List<ScrollsEquipBrief> FilterScrollsEquipBriefList(List<ScrollsEquipBrief> equip_list, List<FilterItem> atrr_list)
    {
        if (atrr_list == null || atrr_list.Count == 0)
        {
            return equip_list;
        }
        List<FilterItem> default_attr = new List<FilterItem>();
        for (int j = 0; j < atrr_list.Count; j++)
        {
            if (atrr_list[j].m_selected)
            {
                default_attr.Add(atrr_list[j]);
            }
        }
        List<ScrollsEquipBrief> res = new List<ScrollsEquipBrief>();

        for (int i = 0; i < equip_list.Count; i++)
        {
            ScrollsEquipBrief seb = equip_list[i];
            for (int j = 0; j < default_attr.Count; j++)
            {
                if (seb.m_ge.m_buff_attr_dic.Contains(default_attr[j].m_id))
                {
                    res.Add(seb);
                    break;
                }
            }
        }
        return res;
    }

    /// <summary>
    /// Keeps the briefs that IsFilter accepts and sorts them with SortScrollsEquipList.
    /// </summary>
    public static List<ScrollsEquipBrief> FilterScrollsEquipBriefList(List<FilterContent> fc_list, List<ScrollsEquipBrief> seb_list, int buff_func_attr = 0)
    {
        List<ScrollsEquipBrief> res = new List<ScrollsEquipBrief>();
        for (int i = 0; i < seb_list.Count; i++)
        {
            ScrollsEquipBrief seb = seb_list[i];
            bool is_filtered = EquipmentModel.IsFilter(fc_list, seb, buff_func_attr);
            if (is_filtered)
            {
                res.Add(seb);
            }
        }
        res.Sort((System.Comparison<ScrollsEquipBrief>)EquipmentModel.SortScrollsEquipList);
        return res;
    }

    /// <summary>
    /// Contents with everything selected are skipped. Each other content must match at least one
    /// selected item, so matches are ANDed across contents and ORed within one. The attribute item
    /// equal to buff_func_attr is ignored. The worn item matches briefs whose m_can_forge is true
    /// and the pack item those where it is false.
    /// </summary>
    private static bool IsFilter(List<FilterContent> fc_list, ScrollsEquipBrief seb, int buff_func_attr = 0)
    {
        for (int i = 0; i < fc_list.Count; i++)
        {
            FilterContent fc = fc_list[i];
            if (fc.m_all_selected)
            {
                continue;
            }
            bool is_meeted = false;
            switch (fc.m_type)
            {
                case ((int)EquipData.FILTER_CONTENT_TYPE.POS):
                {
                    for (int j = 0; j < fc.m_filter_list.Count; j++)
                    {
                        FilterItem fi = fc.m_filter_list[j];
                        if (fi.m_selected && fi.m_id == seb.m_ge.m_pos)
                        {
                            is_meeted = true;
                            break;
                        }
                    }
                    break;
                }
                case ((int)EquipData.FILTER_CONTENT_TYPE.ATTRIBUTE):
                {
                    for (int j = 0; j < fc.m_filter_list.Count; j++)
                    {
                        FilterItem fi = fc.m_filter_list[j];
                        if (buff_func_attr != 0 && fi.m_id == buff_func_attr)
                        {
                            continue;
                        }
                        if (fi.m_selected && seb.m_ge.m_buff_attr_dic.Contains(fi.m_id))
                        {
                            is_meeted = true;
                            break;
                        }
                    }
                    break;
                }
                case ((int)EquipData.FILTER_CONTENT_TYPE.HERO_OR_PACK):
                {
                    for (int j = 0; j < fc.m_filter_list.Count; j++)
                    {
                        FilterItem fi = fc.m_filter_list[j];
                        bool is_meeted_constition = fi.m_id == ((int)EquipData.EQUIP_SHOW_TYPE.IS_HERO) ? true : false;
                        if (fi.m_selected && is_meeted_constition == seb.m_can_forge)
                        {
                            is_meeted = true;
                            break;
                        }
                    }
                    break;
                }
            }
            if (!is_meeted)
            {
                return false;
            }
        }
        return true;
    }

    private static bool FilerBuffEquipAttr(int buff_equip_attr, List<List<EquipBuffBrief>> buff_list)
    {
        for (int i = 0; i < buff_list.Count; i++)
        {
            for (int j = 0; j < buff_list[ i ].Count; j++)
            {
                EquipBuffBrief ebb = buff_list[ i ][ j ];
                if (buff_equip_attr == ebb.m_buff_equip_attr)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a separate list so callers can change membership without touching the shared filter.
    /// </summary>
    public static List<FilterItem> GetFilterList()
    {
        List<FilterItem> fi_list = new List<FilterItem>();
        fi_list.AddRange(m_filter_item_list);
        return fi_list;
    }

    public static void SetFilterList(List<FilterItem> fi_list)
    {
        m_filter_item_list.Clear();
        m_filter_item_list.AddRange(fi_list);
    }

    /// <summary>
    /// Rebuilds ids from POS_ATTACK to ECONOMY with only id 2 selected, and returns the shared list
    /// itself rather than a separate one.
    /// </summary>
    public static List<FilterItem> ResetFilterList()
    {
        m_filter_item_list.Clear();
        for (int i = ((int)EquipData.ATTRIBUTE.POS_ATTACK); i <= ((int)EquipData.ATTRIBUTE.ECONOMY); i++)
        {
            FilterItem fi;
            fi = new FilterItem();
            fi.m_id = i;
            fi.m_selected = false;
            if (i == 2) fi.m_selected = true;
            if (fi.m_id == ((int)EquipData.ALL))
            {
                fi.m_name = DocmData.GetLabel(49313);
            }
            else
            {
                DocmBaseData.BuffEquipFunc ef;
                ef = new DocmBaseData.BuffEquipFunc();
                if (DocmData.TryBuffEquipFuncById(fi.m_id, ref ef))
                {
                    fi.m_name = ef.name;
                }
                else
                {
                    fi.m_name = "buff_equip_func name : " + fi.m_id + " not exist";
                }
            }
            m_filter_item_list.Add(fi);
        }
        return m_filter_item_list;
    }

    /// <summary>
    /// The outer objects and item lists are new; the items are added from the source lists as they
    /// are.
    /// </summary>
    public static List<FilterContent> GetNewFilterContent(List<FilterContent> fc_list)
    {
        List<FilterContent> new_list = new List<FilterContent>();
        foreach (FilterContent fc in fc_list)
        {
            FilterContent new_fc = new FilterContent();
            new_fc.m_type = fc.m_type;
            new_fc.m_all_selected = fc.m_all_selected;
            new_fc.m_name = fc.m_name;
            new_fc.m_filter_list = new List<FilterItem>();
            new_fc.m_filter_list.AddRange(fc.m_filter_list);
            new_list.Add(new_fc);
        }
        return new_list;
    }

    /// <summary>
    /// Index 0 gets 0, and forge_chance_list needs at least two entries. With no positive chance,
    /// every bar is total/(entries - 1). Otherwise each bar is 60% of an equal share plus 40% of
    /// total × chance × 0.01. Example: total 500, six entries and chance 50 give round(500 × 0.6 /
    /// 5) = 60, plus 100, so 160.
    /// </summary>
    public static List<int > GetQualityBgSize(List<float> forge_chance_list, int total_len = 500)
    {
        List<int> size_list = new List<int>();
        bool is_meeted_chance = false;
        foreach (float chance in forge_chance_list)
        {
            is_meeted_chance = chance > 0;
            if (is_meeted_chance)
            {
                break;
            }
        }

        int piece_num = forge_chance_list.Count - 1;
        int piece_len = total_len / piece_num;
        if (is_meeted_chance)
        {
            piece_len = Mathf.RoundToInt( total_len * 0.6f / piece_num);
        }
        size_list.Add(0);
        for (int i = 1; i < forge_chance_list.Count; i++)
        {
            if (!is_meeted_chance)
            {
                size_list.Add(piece_len);
            }
            else
            {
                size_list.Add(Mathf.RoundToInt(piece_len + total_len * 0.4f * forge_chance_list[ i ] * 0.01f));
            }
        }
        return size_list;
    }

    /// <summary>
    /// Position 0 returns the input list unchanged and unsorted; other positions are filtered and
    /// sorted unless need_sort is false.
    /// </summary>
    public static List<ScrollsEquipBrief> FilterScrollsEquipBriefList(int equip_pos, List<ScrollsEquipBrief> seb_list, bool need_sort = true)
    {
        List<ScrollsEquipBrief> res = new List<ScrollsEquipBrief>();
        if (equip_pos == 0)
        {
            return seb_list;
        }
        for (int i = 0; i < seb_list.Count; i++)
        {
            ScrollsEquipBrief seb = seb_list[i];
            if (equip_pos == 0 || seb.m_ge.m_pos == equip_pos)
            {
                res.Add(seb);
            }
        }
        if (need_sort)
        {
            res.Sort((System.Comparison<ScrollsEquipBrief>)EquipmentModel.SortScrollsEquipList);
        }
        return res;
    }

    public static int GetForgeMinTime()
    {
        GameBaseData.Dragon py;
        py = new GameBaseData.Dragon();
        int time = 0;
        if (GameData.TryGetDragon(ref py))
        {
            time = py.a18;
        }
        return time;
    }

    /// <summary>
    /// Levels above the table length use the last rate. lv must be at least 1 because the table is
    /// read at lv - 1. Without dragon config the rate is 0, which makes the time product 0 so the
    /// minimum time applies.
    /// </summary>
    public static int GetMaterialTimeRate(int lv)
    {
        GameBaseData.Dragon py;
        py = new GameBaseData.Dragon();
        int rate = 0;
        if (GameData.TryGetDragon(ref py))
        {
            if (lv > py.a20.Count)
            {
                lv = py.a20.Count;
            }
            rate = py.a20[ lv - 1 ];
        }
        return rate;
    }

    /// <summary>
    /// Returns column 1 of the first row whose threshold (column 0) is at least lv. With no
    /// matching row, or no config, it returns 1000.
    /// </summary>
    public static int GetMaxMaterialCountByLv(int lv)
    {
        GameBaseData.Dragon py;
        py = new GameBaseData.Dragon();
        int time = 1000;
        if (GameData.TryGetDragon(ref py))
        {
            for (int i = 0; i < py.a19.Count; i++)
            {
                if (lv <= py.a19[ i ].list[ 0 ])
                {
                    return py.a19[ i ].list[ 1 ];
                }
            }
        }
        return time;
    }

    private static int GetFragmentNum()
    {
        List<Matter> parts = MatterModel.GetMatterList(2);
        int num = 0;
        foreach (Matter mat in parts)
        {
            num += mat.m_num;
        }
        return num;
    }

    /// <summary>
    /// One buff list per soul matter of this type, plus the distinct equip attributes across them
    /// in buff_attr_dic.
    /// </summary>
    private static List<List<EquipBuffBrief>> GetSoulBuffListListByType(int type, ref List<int> buff_attr_dic)
    {
        buff_attr_dic = new List<int>();
        List<List<EquipBuffBrief>> buff_list_list = new List<List<EquipBuffBrief>>();
        List<Matter> soul_list = MatterModel.GetMatterListByType(1, type, false);
        foreach(Matter soul in soul_list)
        {
            buff_list_list.Add(soul.m_ebb_list);
            foreach (var ebb in soul.m_ebb_list)
            {
                if (!buff_attr_dic.Contains(ebb.m_buff_equip_attr))
                {
                    buff_attr_dic.Add(ebb.m_buff_equip_attr);
                }
            }
        }
        return buff_list_list;
    }


    /// <summary>
    /// The forge-level buff total is a bit mask, and level lv is allowed when bit lv - 1 is set.
    /// Example: a total of 5 (binary 101) allows levels 1 and 3.
    /// </summary>
    public static bool CanSoulEquipForgeByLv(int lv)
    {
        int equip_forge_lv = BuffModel.GetTotalBuff(((int)BUFF_TYPE.EQUIP_FORGE_LVL), true);
        return ((1 << (lv - 1)) & equip_forge_lv) > 0;
    }

    /// <summary>
    /// Same layout as RequestComposeEquip with the soul id inserted as key2, which moves the
    /// materials, time, gems and gold to keys 3 to 6.
    /// </summary>
    public static MdNetParam RequestComposeSoulEquip(GameEquipment ge, List<Matter> mat_list, EquipCost ec, int soul_id, bool is_instant = false)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "compose_soul_equip");
        tc.AddParam("key0", ge.m_id);
        tc.AddParam("key1", ge.m_scroll_id);
        tc.AddParam("key2", soul_id);

        tc.AddParam("key3", EquipmentModel.GetMatterList(mat_list));
        if (is_instant)
        {
            tc.AddParam("key4", 0);
            tc.AddParam("key5", ec.m_cost_gem);
            tc.AddParam("key6", ec.m_cost_gold);
        }
        else
        {
            tc.AddParam("key4", ec.m_cost_time);
            tc.AddParam("key5", 0);
            tc.AddParam("key6", ec.m_cost_gold);
        }
        return tc;
    }

    /// <summary>
    /// Instant forging sends gems and time 0; normal forging sends 0 gems and the time. Gold is
    /// sent either way.
    /// </summary>
    public static MdNetParam RequestSuitForge(int theme_id, int gem, long gold, long time, bool is_instant)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "forge_soul_suit_equip");
        tc.AddParam("key0", theme_id);
        if (is_instant)
        {
            tc.AddParam("key1", gem);
            tc.AddParam("key2", gold);
            tc.AddParam("key3", 0);
        }
        else
        {
            tc.AddParam("key1", 0);
            tc.AddParam("key2", gold);
            tc.AddParam("key3", time);
        }
        return tc;
    }

    public static MdNetParam RequestCrystalPresetImplement(int crystal_preset_id, long equip_id, int gem)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "crystal_preset_implement");
        tc.AddParam("key0", crystal_preset_id);
        tc.AddParam("key1", equip_id);
        tc.AddParam("key2", gem);
        return tc;
    }

    public static MdNetParam RequestCrystalPresetRename(int crystal_preset_id, string name)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "crystal_preset_rename");
        tc.AddParam("key0", crystal_preset_id);
        tc.AddParam("key1", name);
        return tc;
    }

    public static MdNetParam RequestCrystalPresetInsert(int crystal_preset_id, int crystal_id, int pos, long equip_id)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "crystal_preset_insert");
        tc.AddParam("key0", crystal_preset_id);
        tc.AddParam("key1", crystal_id);
        tc.AddParam("key2", pos);
        tc.AddParam("key3", equip_id);
        return tc;
    }

    public static MdNetParam RequestCrystalPresetRemove(int crystal_preset_id, int pos)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "crystal_preset_remove");
        tc.AddParam("key0", crystal_preset_id);
        tc.AddParam("key1", pos);
        return tc;
    }

    public static MdNetParam RequestCrystalPresetReset(int crystal_preset_id)
    {
        MdNetParam tc = new MdNetParam(Const.s_server_url, "crystal_preset_reset");
        tc.AddParam("key0", crystal_preset_id);
        return tc;
    }

    public static int GetFragmentSlotNum()
    {
        return BuffModel.GetTotalBuff(((int)BUFF_TYPE.SOUL_EXCLUSIVE_SLOT_NUM), true);
    }

    /// <summary>
    /// Sums min and max per buff id, keeping the other fields of the first entry; output order
    /// follows the dictionary's enumeration.
    /// </summary>
    public static List<EquipBuffBrief> CombineSameTypeBuffList(List<EquipBuffBrief> raw_list)
    {
        Dictionary<int, EquipBuffBrief> dic = new Dictionary<int, EquipBuffBrief>();
        for (int buff_i = 0; buff_i < raw_list.Count; buff_i++)
        {
            EquipBuffBrief ebb = raw_list[ buff_i ];
            if (dic.ContainsKey(ebb.m_id))
            {
                EquipBuffBrief total_ebb = dic[ ebb.m_id ];
                total_ebb.m_min_num += ebb.m_min_num;
                total_ebb.m_max_num += ebb.m_max_num;
                dic[ ebb.m_id ] = total_ebb;
            }
            else
            {
                dic[ ebb.m_id ] = ebb;
            }
        }
        List<EquipBuffBrief> ebb_list = new List<EquipBuffBrief>();
        foreach (var kv in dic)
        {
            ebb_list.Add(kv.Value);
        }
        return ebb_list;
    }

    /// <summary>
    /// Recomputes each SOUL_PROCESS requirement for the chosen soul level: owned is the count of
    /// type*10 + level. It is met when owned exceeds EquipData.NOT. Entries are written back by
    /// index and the list is assigned back to seb.
    /// </summary>
    public static void ProcessSoulRequirementByLv(ref ScrollsEquipBrief seb, int soul_level)
    {
        
        List< Requirement> re_list = seb.m_ge.m_require_list;
        for (int re_i = 0; re_i < re_list.Count; re_i++)
        {
            Requirement re= re_list[ re_i ];
            if (re.m_type == ((int)REWARD_TYPE.SOUL_PROCESS))
            {
                int matter_id = EquipmentModel.LevelTypelToId(( int )re.m_id, soul_level);
                re.m_own = MatterModel.GetMatterNumById(((int)MATTER_TYPE.SOUL), matter_id);
                re.m_name = MatterModel.GetMatterName(((int)MATTER_TYPE.SOUL), ( int )re.m_id);
                re.m_icon_name = MatterModel.GetMatterIcon(((int)MATTER_TYPE.SOUL), ( int )re.m_id, 0);

                re.m_meeted = re.m_own > ((int)EquipData.NOT);
            }
            re_list[ re_i ] = re;
        }
        seb.m_ge.m_require_list = re_list;
    }

    private static string GetNewScrollOperateFilePath()
    {
        string file_path = Util.GetPersistentDataPath() + "/new_scroll.json";
        return file_path;
    }

    /// <summary>
    /// Loads the record file, or starts a new object when the file is missing or not an object. It
    /// makes sure both sections exist, sets id to time_stamp in the chosen section, and writes the
    /// whole file back.
    /// </summary>
    public static void SaveNewScrollOperateRecord(bool is_scroll_theme, int id, long time_stamp)
    {
        string file_path = GetNewScrollOperateFilePath();
        JSONObject scroll_record_json = null;
        if (System.IO.File.Exists(file_path))
        {
            string content = CFileUtil.LoadFile(file_path);
            scroll_record_json = new JSONObject(content);
        }
        if (!JSONObject.IsObject(scroll_record_json))
        {
            scroll_record_json = new JSONObject(JSONObject.Type.OBJECT);
        }
        if (!scroll_record_json.HasField("not_scroll_theme"))
        {
            scroll_record_json.AddField("not_scroll_theme", new JSONObject(JSONObject.Type.OBJECT));
        }
        if (!scroll_record_json.HasField("scroll_theme"))
        {
            scroll_record_json.AddField("scroll_theme", new JSONObject(JSONObject.Type.OBJECT));
        }
        string tag = is_scroll_theme ? "scroll_theme" : "not_scroll_theme";
        if (scroll_record_json[ tag ].HasField(id.ToString()))
        {
            scroll_record_json[ tag ].SetField(id.ToString(), new JSONObject(time_stamp));
        }
        else
        {
            scroll_record_json[ tag ].AddField(id.ToString(), new JSONObject(time_stamp));
        }
        CFileUtil.SaveFile(file_path, scroll_record_json.ToString());
    }

    /// <summary>
    /// Returns 0 when the file or the entry is missing.
    /// </summary>
    public static long GetNewScrollRecord(bool is_scroll_theme, int id)
    {
        long time_stamp = 0;
        string file_path = GetNewScrollOperateFilePath();
        if (System.IO.File.Exists(file_path))
        {
            JSONObject scroll_record_json = null;
            string content = CFileUtil.LoadFile(file_path);
            scroll_record_json = new JSONObject(content);
            string tag = is_scroll_theme ? "scroll_theme" : "not_scroll_theme";
            if (scroll_record_json[ tag ].HasField(id.ToString()))
            {
                time_stamp = scroll_record_json[ tag ][ id.ToString() ].l;
            }
        }
        return time_stamp;
    }

    /// <summary>
    /// Theme-type scroll types are new when any of their themes is new; other types use IsNewType.
    /// </summary>
    public static bool IsScrollTypeHasNewTheme(int type)
    {
        bool is_meet = false;
        Dictionary<int, EquipData.ScrollType> all_type_dic = EquipData.GetScrollTypeDict();
        if (all_type_dic.ContainsKey(type))
        {
            EquipData.ScrollType s_type = all_type_dic[ type ];
            if (s_type.a1 == ((int)EquipData.UI_STATUS.THEME_TYPE))
            {
                for (int j = 0; j < s_type.a4.Count; j++)
                {
                    if (EquipmentModel.IsNewTheme(s_type.a4[ j ]))
                    {
                        is_meet = true;
                        break;
                    }
                }
            }
            else
            {
                is_meet = EquipmentModel.IsNewType(type);
            }

        }
        return is_meet;
    }

    public static bool HasNewScrollTheme()
    {
        bool is_meet = false;
        Dictionary<int, EquipData.ScrollType> all_type_dic = EquipData.GetScrollTypeDict();
        foreach (var type_kv in all_type_dic)
        {
            if (EquipmentModel.IsScrollTypeHasNewTheme(type_kv.Key))
            {
                is_meet = true;
                break;
            }
        }
        return is_meet;
    }

    /// <summary>
    /// New when the theme's table time stamp a6 differs from the saved one and is still later than
    /// the game time. Saving a6 with SaveNewScrollOperateRecord clears the marker.
    /// </summary>
    public static bool IsNewTheme(int theme_id)
    {
        bool is_new_theme = false;
        EquipData.ScrollTheme t;
        t = new EquipData.ScrollTheme();
        if (EquipData.TryScrollThemeById(theme_id, ref t) && t.a6 != EquipmentModel.GetNewScrollRecord(true, theme_id) && t.a6 > TimerManager.GameTime())
        {
            is_new_theme = true;
        }
        return is_new_theme;
    }

    /// <summary>
    /// Only DIRECT_TYPE types qualify, using a7 the same way IsNewTheme uses a6.
    /// </summary>
    public static bool IsNewType(int type_id)
    {
        bool is_new_theme = false;
        EquipData.ScrollType t;
        t = new EquipData.ScrollType();
        if (EquipData.TryScrollTypeById(type_id, ref t) && t.a1 == ((int)EquipData.UI_STATUS.DIRECT_TYPE) &&
            t.a7 != EquipmentModel.GetNewScrollRecord(false, type_id) && t.a7 > TimerManager.GameTime())
        {
            is_new_theme = true;
        }
        return is_new_theme;
    }
}
