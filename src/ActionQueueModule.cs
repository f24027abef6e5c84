/*
 * Builds request parameter tables and runs a queue of HUD actions. ActionParamFactory turns the
 * ActionParam* structs and plain values into new Hashtables with string keys, nesting tables or
 * ArrayLists where a value has parts. ActionQueueModule keeps ActionQueueItem entries in order. On
 * each OnUpdate when it is not marked acting, it drops finished entries from the head and
 * dispatches the first unfinished one as a tip, a window or an animation. It then asks Hud_Window
 * to show its current tip slot and start its current animation slot. OnUpdate neither removes the
 * dispatched entry nor sets the acting flag, so the same entry is dispatched again on later
 * updates until setActionStay(true) is called or its finish check returns true.
 */
using System.Collections;
using System.Collections.Generic;

public enum ActionQueueType
{
    /// <summary>
    /// TIPS has the value 0, so a default ActionQueueItem counts as a tip.
    /// </summary>
    TIPS,
    POP_WINDOW,
    PLAY_ANIM,
}
///////////////////////////////////////////////////////////////////ActionParam///////////////////////////////////////////////////////////////////
public struct ActionParam
{
    public string m_action_name;
    /// <summary>
    /// The table is a reference, so copies of this struct share the same Hashtable and see each
    /// other's changes to it.
    /// </summary>
    public Hashtable m_action_param;
}

public struct ActionParamMarch
{
    /// <summary>
    /// Which of ActionModel's action lists hold a rally war's main actions: those of the player's
    /// alliance attack, those of other alliances against it are defended.
    /// </summary>
    public const int TYPE_MARCH_ATTACK = ActionType.ACTION_RELATION_TYPE_SELF_ALLIANCE;
    public const int TYPE_MARCH_DEFEND = ActionType.ACTION_RELATION_TYPE_OTHER_ALLIANCE;

    /// <summary>
    /// CreateParamWildZone sends this as "wild_type", but CreateParamWildFortress sends it as
    /// "fortress_id", so for fortress marches it holds a fortress id.
    /// </summary>
    public int m_target_wild_type;      
    public int m_target_wild_level;
    public long m_total_force;
    public long m_total_num;
    /// <summary>
    /// CreateParamMarchAttack sends this as "shortcut".
    /// </summary>
    public int m_socut_level;
    /// <summary>
    /// When false, CreateParamMarchAttack leaves out the "knight" key and
    /// CreateParamMarchAttackBasic leaves out the knight's "skin_id"; the flag itself is sent as
    /// "has_knigt" either way.
    /// </summary>
    public bool m_has_knight;
    public KnightBrief m_knight;
    /// <summary>
    /// The dragon follows the same rule: false leaves out "dragon", and true makes m_dragon_skin_id
    /// the "skin_id" that is sent.
    /// </summary>
    public bool m_has_dragon;
    public DragonBrief m_dragon;
    public int m_load_time;
    public int m_load_rate;
    public long m_new_load_rate;    
    public List<TroopSize> m_troop_list;
    public List<BuffBasic> m_buff_list;
    public List<Resource> m_resource_list;
    public int m_gem;
    public List<MarchRoad> m_road_list;
    public int m_side;
    /// <summary>
    /// CreateParamMarchAttackBasic reads camp_id and side_code from both m_attacker and m_defender
    /// to fill "camp1"/"camp2" and "side1"/"side2".
    /// </summary>
    public ParamRallyWar m_attacker;
    public ParamRallyWar m_defender;
    public int m_trade_idx;
    public bool m_has_attack_result;
    public bool m_has_dragon_level_up;
    public int m_additional_attack_type;
    public bool m_has_monster_dead;
    /// <summary>
    /// CreateParamMarchAttack sends this under "retreat_rdtime".
    /// </summary>
    public long m_target_blood_cost;
    /// <summary>
    /// CreateParamWildDragon sends this as "dr_score".
    /// </summary>
    public int m_dragon_get_exp;
    public int m_dragon_skin_id;
    /// <summary>
    /// This may be null; CreateParamDragonAttackReward then yields an empty list, so "get_items" is
    /// still sent.
    /// </summary>
    public List<DragonAttackReward> m_dragon_attack_reward_list;
    public bool m_has_captured_dragon;
    public bool m_source_has_win;
    public int m_captured_dragon_skin_id;
    public int m_march_line_theme;
    public int m_target_sec_type;
}

public struct ActionParamTroop
{
    public int m_id;
    public int m_num;
}

public struct ActionParamBuild
{
    public int m_id;
    public int m_place_id;
    public int m_target_level;
}

public struct ActionParamItem
{
    public int m_id;
    public int m_effect_num;
    public long m_effect_time;
    public int m_buff_id;
}

public struct ActionParamRefineMedicament
{
    public int m_gold_cost;
    public long m_medicament_id;
    public List<int> m_material_list;
}

public struct ActionParamAltarRevive
{
    public long m_day_id;
    public long m_expire_time;
    public int m_num;
    public List<TroopBrief> m_dead_troop_list;
}

public struct ActionParamResearch
{
    public int m_id;
    public int m_target_level;
}

public struct ActionParamEquip
{
    public long m_svr_id;
    public int m_game_id;
    public string m_material_list;
    public int m_soul_id;
    public string m_parts_list;
    public List<Matter> m_mat_list;
    public bool m_is_mystery;
    public int m_suit_id;
}

public struct ActionParamAllianceBuilding
{
    public int m_building_id;
    public int m_target_level;
    public int m_pos;
    public long m_uid;
    public string m_uname;
}

public struct ActionParamThroneBuff
{
    public int m_id;
}

public struct ActionParamThroneBuffActive
{
    public int m_id;        
}

public partial class ActionParamFactory
{
    /// <summary>
    /// Sends the building id, position and the builder's uid and name; a null m_uname is stored as
    /// a null value, since Hashtable accepts null values.
    /// </summary>
    public static Hashtable CreateParamStartAllianceBuilding(ActionParamAllianceBuilding param)
    {
        Hashtable arg = new Hashtable();
        arg.Add("building_id", param.m_building_id);
        arg.Add("pos", param.m_pos);
        arg.Add("uid", param.m_uid);
        arg.Add("uname", param.m_uname);
        return arg;
    }

    /// <summary>
    /// Starting a build also sends the place, under "place"; CreateParamBuildingUpgrade below sends
    /// only the id.
    /// </summary>
    public static Hashtable CreateParamBuild(ActionParamBuild param)
    {
        Hashtable arg = new Hashtable();
        arg.Add("id", param.m_id);
        arg.Add("place", param.m_place_id);
        return arg;
    }

    public static Hashtable CreateParamBuildingUpgrade(ActionParamBuild param)
    {
        Hashtable arg = new Hashtable();
        arg.Add("id", param.m_id);
        return arg;
    }

    public static Hashtable CreateParamWildZone(ActionParamMarch param)
    {
        Hashtable arg = new Hashtable();
        arg.Add("wild_type", param.m_target_wild_type);
        arg.Add("wild_level", param.m_target_wild_level);
        return arg;
    }

    /// <summary>
    /// Bundles a dragon attack's outcome: skin, score, level-up flag, and the rewards as an
    /// ArrayList of {id, num} tables.
    /// </summary>
    public static Hashtable CreateParamWildDragon(ActionParamMarch param)
    {
        Hashtable arg = new Hashtable();
        arg.Add("dr_skin_id", param.m_dragon_skin_id);
        arg.Add("dr_score", param.m_dragon_get_exp);
        arg.Add("level_up", param.m_has_dragon_level_up);
        arg.Add("get_items", CreateParamDragonAttackReward(param.m_dragon_attack_reward_list));
        return arg;
    }

    /// <summary>
    /// Returns one table per reward, in the input's order; null input gives an empty list rather
    /// than null. For example, two rewards give a two-entry ArrayList.
    /// </summary>
    private static ArrayList CreateParamDragonAttackReward(List<DragonAttackReward> dragon_attack_reward_list)
    {
        ArrayList reward_list = new ArrayList();
        if (dragon_attack_reward_list == null)
            return reward_list;        

        for (int idx = 0; idx < dragon_attack_reward_list.Count; ++idx)
        {
            reward_list.Add(CreateParamDragonAttackRewardBasic(dragon_attack_reward_list[idx]));
        }
        return reward_list;
    }

    /// <summary>
    /// Reads id and num from the nested m_reward.
    /// </summary>
    public static Hashtable CreateParamDragonAttackRewardBasic(DragonAttackReward dragon_attack_reward)
    {        
        Hashtable arg2 = new Hashtable();
        arg2.Add("id", dragon_attack_reward.m_reward.m_id);
        arg2.Add("num", dragon_attack_reward.m_reward.m_num);

        return arg2;
    }

    public static Hashtable CreateParamWildFortress(ActionParamMarch param)
    {
        Hashtable arg = new Hashtable();
        arg.Add("fortress_id", param.m_target_wild_type);
        return arg;
    }

    /// <summary>
    /// Builds the full march request, with troops, resources, buffs, path and load as nested
    /// values, plus "biz_params" from CreateParamMarchAttackBasic. The knight and dragon entries
    /// appear only when their flags are set, so readers must test for those keys. The VIP level is
    /// read from VipData at call time, not from param.
    /// </summary>
    public static Hashtable CreateParamMarchAttack(ActionParamMarch param)
    {
        Hashtable arg = new Hashtable();
        if (param.m_has_knight)
        {
            arg.Add("knight", CreateParamKnight(param.m_knight));
        }
        arg.Add("troops", CreateParamTroopList(param.m_troop_list));
        arg.Add("side", param.m_side);
        arg.Add("target_user_serverid", Datas.getArString("League.league_name"));
		arg.Add("target_server_id", Datas.getArString("League.league_name"));
        arg.Add("resource", CreateParamResourceList(param.m_resource_list));
        arg.Add("gem", param.m_gem);
        arg.Add("total_force", param.m_total_force);
        arg.Add("total_num", param.m_total_num);
        // CreateParamLoad receives the whole struct rather than single fields.
        arg.Add("load", CreateParamLoad(param));
        arg.Add("shortcut", param.m_socut_level);
        arg.Add("buffs", CreateParamBuffInfoList(param.m_buff_list));
        arg.Add("viplevel", VipData.Instance.m_cur_level);
        arg.Add("la_path", CreateParamMarchRoadList(param.m_road_list));
        arg.Add("retreat_rdtime", param.m_target_blood_cost);
        if (param.m_has_dragon)
        {
            arg.Add("dragon", CreateParamDragon(param.m_dragon));
        }
        arg.Add("biz_params", CreateParamMarchAttackBasic(param));

        return arg;
    }

    /// <summary>
    /// The knight and the dragon can both set "skin_id". If both flags are true, the dragon skin
    /// replaces the knight skin. With only the knight flag set, the key also needs a non-null
    /// knight.
    /// </summary>
    public static Hashtable CreateParamMarchAttackBasic(ActionParamMarch param)
    {
        Hashtable arg = new Hashtable();
        arg.Add("has_knigt", param.m_has_knight);
        if (param.m_has_knight == true && param.m_knight != null)
        {
            arg.Add("skin_id", param.m_knight.m_skin_id);
        }
        arg.Add("has_dragon", param.m_has_dragon);
        if (param.m_has_dragon == true)
        {
            // Uses the indexer instead of Add because the knight branch may already have added
            // "skin_id". Hashtable.Add would throw ArgumentException on that duplicate key, while
            // the indexer overwrites it.
            arg["skin_id"] = param.m_dragon_skin_id;
        }
        arg.Add("camp1", param.m_attacker.camp_id);
        arg.Add("camp2", param.m_defender.camp_id);
        arg.Add("side1", param.m_attacker.side_code);
        arg.Add("side2", param.m_defender.side_code);

        // The index is read once so that "selected_index" and the army fetched for "no_patrol"
        // refer to the same selection.
        int select_index = CommonSoldierData.Instance.getArmyWaySelIndex();
        arg.Add("selected_index", select_index);
        arg.Add("no_patrol", CommonSoldierData.Instance.getNoRepArmy(select_index));

        return arg;
    }

    public static Hashtable CreateParamMerchantTrade(int trade_index)
    {
        Hashtable arg = new Hashtable();
        arg.Add("mt_index", trade_index);
        return arg;
    }

    public static Hashtable CreateParamFetchmerchantTime(int trade_index, int gem_cost)
    {
        Hashtable arg = new Hashtable();
        arg.Add("mt_index", trade_index);
        arg.Add("gem", gem_cost);
        return arg;
    }

    /// <summary>
    /// The float cost is cast to int, which truncates toward zero: 12.9 is sent as 12 and -0.5 as
    /// 0. The table has the same keys as the int overload below.
    /// </summary>
    public static Hashtable CreateParamAddMerchantQueue(int trade_index, float gem_cost)
    {
        Hashtable arg = new Hashtable();
        arg.Add("mt_index", trade_index);
        arg.Add("gem", (int)gem_cost);
        return arg;
    }

    public static Hashtable CreateParamAddMerchantQueue(int trade_index, int gem_cost)
    {
        Hashtable arg = new Hashtable();
        arg.Add("mt_index", trade_index);
        arg.Add("gem", gem_cost);
        return arg;
    }

    /// <summary>
    /// Same keys and the same truncating cast as the float overload of CreateParamAddMerchantQueue.
    /// </summary>
    public static Hashtable CreateParamOpenMerchantQueue(int trade_index, float gem_cost)
    {
        Hashtable arg = new Hashtable();
        arg.Add("mt_index", trade_index);
        arg.Add("gem", (int)gem_cost);
        return arg;
    }

    public static Hashtable CreateParamOpenMerchantQueue(int trade_index, int gem_cost)
    {
        Hashtable arg = new Hashtable();
        arg.Add("mt_index", trade_index);
        arg.Add("gem", gem_cost);
        return arg;
    }

    /// <summary>
    /// load_rate and new_load_rate default to 0, and all three load keys are always present, so a
    /// caller who omits them sends zeros rather than leaving the keys out.
    /// </summary>
    public static Hashtable CreateParamMarchBack(
      int troop_id, int knight_id, int road_id, int load_time, int load_rate = 0, long new_load_rate = 0)
    {
        Hashtable arg = new Hashtable();
        arg.Add("troop_id", troop_id);
        arg.Add("knight_id", knight_id);
        arg.Add("road_id", road_id);

        arg.Add("load_time", load_time);
        arg.Add("load_rate", load_rate);
        arg.Add("new_load_rate", new_load_rate);

        return arg;
    }

    public static Hashtable CreateParamMarchShortcut(int troop_id, int result, int select_index = 0, long more_time = 0)
    {
        Hashtable arg = new Hashtable();
        arg.Add("troop_id", troop_id);
        arg.Add("result", result);
        arg.Add("select_index", select_index);
        arg.Add("more_time", more_time);

        return arg;
    }

    /// <summary>
    /// "type" is always 1.
    /// </summary>
    public static Hashtable CreateParamMonthlyCardReward()
    {
        Hashtable arg = new Hashtable();
        arg.Add("type", 1);
        return arg;
    }

    public static Hashtable CreateParamHeroRecast(int selected_quality)
    {
        Hashtable arg = new Hashtable();
        arg.Add("selected_quality", selected_quality);
        return arg;
    }

    /// <summary>
    /// Builds the same two keys as CreateParamResorceDetail below.
    /// </summary>
    public static Hashtable CreateParamPointDetail(long serverId, int point_id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("serverId", serverId);
        arg.Add("pointId", point_id);
        return arg;
    }

    public static Hashtable CreateParamResorceDetail(long serverId, int point_id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("serverId", serverId);
        arg.Add("pointId", point_id);
        return arg;
    }

    /// <summary>
    /// The keys here are capitalized, unlike most tables in this factory.
    /// </summary>
    public static Hashtable CreateParamBackstage(int category, int element_id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("Category", category);
        arg.Add("CategorySubId", element_id);
        return arg;
    }

    public static Hashtable CreateParamQueryKnight(int knight_id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("knight_id", knight_id);
        return arg;
    }

    public static Hashtable CreateParamKnightInfo(bool is_instance)
    {
        Hashtable arg = new Hashtable();
        arg.Add("is_instance", is_instance);
        return arg;
    }

    /// <summary>
    /// Wraps the single id in a one-element list and defers to the list overload, so both overloads
    /// send the same shape.
    /// </summary>
    public static Hashtable CreateParamMatterSummon(int id, int is_decompose, int is_equip)
    {
        return CreateParamMatterSummon(new List<int>() { id }, is_decompose, is_equip);
    }

    public static Hashtable CreateParamMatterSummon(List<int> id_list, int is_decompose, int is_equip)
    {
        Hashtable arg = new Hashtable();
        arg.Add("material_id_list", CreateParamIdList(id_list));
        arg.Add("is_decompose", is_decompose);
        arg.Add("is_equip", is_equip);
        return arg;
    }

    public static Hashtable CreateParamWriteEquipment(long id, int is_equip)
    {
        Hashtable arg = new Hashtable();
        arg.Add("equip_id", id);
        arg.Add("is_equip", is_equip);
        return arg;
    }

    public static Hashtable CreateParamMatterAccelerate(int material_id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("material_id", material_id);
        return arg;
    }

    /// <summary>
    /// min_power is the only float here; the other numbers are ints.
    /// </summary>
    public static Hashtable CreateParamTrial(int pigment, int improve, bool replace, int power, bool min_replace, float min_power)
    {
        Hashtable arg = new Hashtable();
        arg.Add("pigment", pigment);
        arg.Add("improve", improve);
        arg.Add("replace", replace);
        arg.Add("power", power);
        arg.Add("min_replace", min_replace);
        arg.Add("min_power", min_power);
        return arg;
    }

    public static Hashtable CreateParamMaterialDecompose(int material_id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("material_id", material_id);
        return arg;
    }

    /// <summary>
    /// cost is speedup_time times the per-minute rate divided by 60, so speedup_time counts
    /// seconds. For example, 90 seconds at a rate of 4 gives 360 / 60 = 6.
    /// </summary>
    public static Hashtable CreateParamMarchSpeedupByGold(long troop_id, int knight_id, int speedup_time)
    {
        Hashtable arg = new Hashtable();
        arg.Add("cost", speedup_time * GameConstantData.Instance.server_gold_speedup_cost_per_minute / 60);
        arg.Add("speedup", speedup_time);
        arg.Add("troop_id", troop_id);
        arg.Add("knight_id", knight_id);

        return arg;
    }

    /// <summary>
    /// Unlike the gold variant, this sends no cost and no knight id.
    /// </summary>
    public static Hashtable CreateParamMarchSpeedupForFree(long troop_id, int speedup_time)
    {
        Hashtable arg = new Hashtable();
        arg.Add("speedup", speedup_time);
        arg.Add("troop_id", troop_id);
        return arg;
    }

    public static Hashtable CreateParamCouponBuy(int id, int count)
    {
        Hashtable arg = new Hashtable();
        arg.Add("id", id);
        arg.Add("count", count);
        return arg;
    }

    /// <summary>
    /// The ArrayList is stored by reference, so changes the caller makes to it after this call also
    /// appear in the table.
    /// </summary>
    public static Hashtable CreateParamTroopAccelerate(int first_section_speedup_sec, ArrayList train_process_list, int gold_speedup)
    {
        Hashtable arg = new Hashtable();
        arg.Add("first_section_speedup_sec", first_section_speedup_sec);
        arg.Add("process_list", train_process_list);
        arg.Add("gold_speedup", gold_speedup);
        return arg;
    }

    /// <summary>
    /// "type" is 0 here, while CreateParamMonthlyCardReward uses 1.
    /// </summary>
    public static Hashtable CreateParamCollectBubble()
    {
        Hashtable arg = new Hashtable();
        arg.Add("type", 0);
        return arg;
    }

    /// <summary>
    /// This builder and the parameterless ones after it return a new empty table on every call, so
    /// keys added to one table never show up in another.
    /// </summary>
    public static Hashtable CreateParamHotTime()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamAllianceHelp()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamItemHelp()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamItemMessage()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamItemBattle()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamItemConsole()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamItemDragonNest()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamItemLuckyWheel()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamItemAlliance()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamItemHero()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }
    public static Hashtable CreateParamItemTask()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    /// <summary>
    /// The int is cast without a range check, so a value that is not a declared member, such as 5,
    /// is still stored; it is boxed as BUFF_FILTER_TYPE, not as int.
    /// </summary>
    public static Hashtable CreateParamBuff(int filterType)
    {
        Hashtable arg = new Hashtable();

        arg.Add("filter_type", (BUFF_FILTER_TYPE)filterType);

        return arg;
    }

    /// <summary>
    /// A null item gives an empty table; otherwise the same id goes under both "item_id" and "_id".
    /// </summary>
    public static Hashtable CreateParamUseResourceItem(Item item)
    {
        Hashtable arg = new Hashtable();

        if (item != null)
        {
            arg.Add("item_id", item.m_id);
            arg.Add("_id", item.m_id);
        }

        return arg;
    }

    public static Hashtable CreateParamHospitalList(bool need_reset_select)
    {
        Hashtable arg = new Hashtable();

        arg.Add("need_reset_select", need_reset_select);

        return arg;
    }

    /// <summary>
    /// For an id of 0 or below the key is left out, so readers must check for it; the key is
    /// spelled "defalut_select_id" as shown.
    /// </summary>
    public static Hashtable CreateParamItemTimeSpeedUp(long id)
    {
        Hashtable arg = new Hashtable();
        if(id > 0)
        {
            arg["defalut_select_id"] = id;
        }

        return arg;
    }

    /// <summary>
    /// Sends the queue id with the reduction; the two builders below send only the reduction.
    /// </summary>
    public static Hashtable CreateParamTimeReduction(long queue_id, long time)
    {
        Hashtable arg = new Hashtable();
        arg.Add("queueId", queue_id);
        arg.Add("reduction", time);

        return arg;
    }
    public static Hashtable CreateParamBuildingUpgradeTimeReduce(long time)
    {
        Hashtable arg = new Hashtable();
        arg.Add("reduction", time);

        return arg;
    }
    public static Hashtable CreateParamResearchTimeReduce(long time)
    {
        Hashtable arg = new Hashtable();
        arg.Add("reduction", time);

        return arg;
    }

    public static Hashtable CreateParamAllianceResearchGift()
    {
        Hashtable arg = new Hashtable();

        return arg;
    }

    public static Hashtable CreateParamScroll()
    {
        Hashtable arg = new Hashtable();

        return arg;
    }

    public static Hashtable CreateParamAllianceResearchDuration()
    {
        Hashtable arg = new Hashtable();

        return arg;
    }

    #region throne
    public static Hashtable CreateParamThroneBuff(int id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("id", id);
        return arg;
    }

    public static Hashtable CreateParamThroneBuffAction(int id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("id", id);
        return arg;
    }
    #endregion

    /// <summary>
    /// "times" is always 50, and the materials go through CreateParamIdListSubRange instead of
    /// CreateParamIdList.
    /// </summary>
    public static Hashtable CreateParamRefineMedicament(int gold_cost, int medicamentid, List<int> material_list)
    {
        Hashtable arg = new Hashtable();
        arg.Add("coin", gold_cost);
        arg.Add("dmedid", medicamentid);
        arg.Add("mat", CreateParamIdListSubRange(material_list));
        arg.Add("times", 50);
        return arg;
    }

    public static Hashtable CreateParamMysteryDrawing(long equipId, int pigmentId)
    {
        Hashtable arg = new Hashtable();
        arg.Add("id", equipId);
        arg.Add("pigmentId", pigmentId);
        return arg;
    }

    public static Hashtable CreateParamTradeItemDetail(int id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("id", id);
        return arg;
    }

    /// <summary>
    /// Always asks for 7 days.
    /// </summary>
    public static Hashtable CreateParamQueryActive()
    {
        Hashtable arg = new Hashtable();
        arg.Add("days", 7);
        return arg;
    }

    public static Hashtable CreateParamAltar()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    /// <summary>
    /// "type" is -1 here.
    /// </summary>
    public static Hashtable CreateParamSummary()
    {
        Hashtable arg = new Hashtable();
        arg.Add("type", -1);
        return arg;
    }

    public static Hashtable CreateParamShield()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    public static Hashtable CreateParamBetting()
    {
        Hashtable arg = new Hashtable();
        return arg;
    }

    /// <summary>
    /// The army is looked up from the selection index at call time, and the dragon soul id is sent
    /// as "sec_type".
    /// </summary>
    public static Hashtable CreateParamFight(int troop_select_index, int knight_id, int dragon_soul_id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("army", CommonSoldierData.Instance.getNoRepArmy(troop_select_index));
        arg.Add("knight", knight_id);
        arg.Add("sec_type", dragon_soul_id);
        return arg;
    }

    public static Hashtable CreateParamTroopRecall(long troop_id)
    {
        Hashtable arg = new Hashtable();
        arg.Add("troop_id", troop_id);
        return arg;
    }
}

///////////////////////////////////////////////////////////////////ActionQueueItem///////////////////////////////////////////////////////////////////
public struct ActionQueueItem
{
    /// <summary>
    /// Selects which branch of OnUpdate runs.
    /// </summary>
    public ActionQueueType m_type;
    public float m_stay_time;
    /// <summary>
    /// HudModule.addActionData and addActionDataHead send items with this flag set to
    /// OrderedHudModule, so those items never reach this queue. HudModule.addActionDatas queues
    /// every item here regardless of the flag.
    /// </summary>
    public bool m_need_parallel;
    /// <summary>
    /// For TIPS, this is the slot passed to Hud_Window.showContent; getTopIndexType also returns
    /// it.
    /// </summary>
    public int m_tip_content_type;
    /// <summary>
    /// For POP_WINDOW: two names get dedicated screen changes, and any other name goes to
    /// NetControler.pushPopWnd.
    /// </summary>
    public string m_popwindow_name;
    /// <summary>
    /// For PLAY_ANIM, this is passed to Hud_Window.playAnimName.
    /// </summary>
    public AnimSwitchType m_anim_switch_type;
    public Hashtable m_param;
    /// <summary>
    /// getActionData checks this. While it returns false, the item stays at the head. When it
    /// returns true, or when it is null, the item is removed, so an item queued without a check is
    /// removed before it can be dispatched.
    /// </summary>
    public IsFinished m_is_finish_func;
}

///////////////////////////////////////////////////////////////////ActionQueueModule///////////////////////////////////////////////////////////////////
public class ActionQueueModule
{
    /// <summary>
    /// AnimSwitchType.MAIN_TASK_NEW is 1, so this is 2, and animation slots 0 and 1 are accepted.
    /// </summary>
    private const int ANIM_MAX = (int)AnimSwitchType.MAIN_TASK_NEW + 1;

    /// <summary>
    /// Index 0 is the current head: addActionDataHead inserts there and addActionData appends.
    /// </summary>
    private List<ActionQueueItem> m_queue_list = new List<ActionQueueItem>();
    /// <summary>
    /// This changes only through setActionStay. While it is true, OnUpdate dispatches nothing from
    /// the list, and getActionData returns its fallback without removing anything.
    /// </summary>
    private bool m_is_acting = false;
    /// <summary>
    /// The Hud_Window tip slot that OnUpdate shows from; addContentToQuqueOne moves it when a
    /// slot's empty flag is set.
    /// </summary>
    private int m_tip_index = 0;
    /// <summary>
    /// The animation slot that OnUpdate starts from; addAnimToQuqueOne moves it.
    /// </summary>
    private int m_anim_index = 0;
    public enum TipDurationType
    {
        NORMAL,
        LONGTIME,
    }
    /// <summary>
    /// Returns false while acting even if the list is empty, because the running action still
    /// counts.
    /// </summary>
    public bool isEmpty()
    {
        return m_queue_list.Count == 0 && !m_is_acting;
    }

    public class TipContentType
    {
        public const int COMMON_TIP = 0;               // 普通弹界面
        public const int TREAT_TROOPS_TIP = 1;         // 治疗士兵
        public const int SWORD_USE_TIP = 2;            // 加攻城机
        public const int TIP_NORAML_AND_HIT_RATE = 3;  // 普通弹框&命中率
        public const int MAX_VALUE = 4;
    }

    /// <summary>
    /// Puts the item first but does not interrupt a running action; the new head is taken on the
    /// first update after acting ends.
    /// </summary>
    public void addActionDataHead(ActionQueueItem item)
    {
        m_queue_list.Insert(0, item);
    }

    public void addActionData(ActionQueueItem item)
    {
        m_queue_list.Add(item);
    }

    /// <summary>
    /// HudModule.timeOut calls this on each HUD timer tick.
    /// </summary>
    public void OnUpdate()
    {
        if (!m_is_acting)
        {
            // This call also removes finished items from the head as a side effect.
            ActionQueueItem action_data = getActionData();
            // Rejects m_type values outside the three enum members, such as a value cast from 3.
            if (action_data.m_type != ActionQueueType.TIPS && action_data.m_type != ActionQueueType.POP_WINDOW && action_data.m_type != ActionQueueType.PLAY_ANIM)
                return;

            // An empty queue produces the fallback item, a TIPS entry with content type 0, which
            // also takes this branch.
            if (action_data.m_type == ActionQueueType.TIPS)
            {
                Hud_Window.Instance.showContent(action_data.m_tip_content_type);
            }
            else if (action_data.m_type == ActionQueueType.POP_WINDOW)
            {
                Debuger.Log("PopWindow " + action_data.m_popwindow_name);
                if(action_data.m_popwindow_name == ProtoIndexDefines.PROT_HOME)
                {
                    ScreenController.getInstance().showScreen(GameDefines.SCREEN_CITY);
                }
                else if(action_data.m_popwindow_name == ProtoIndexDefines.PROT_ALLIANCE_INFO)
                {
                    // The order is: switch to the world select screen, broadcast the
                    // alliance-scene message, pop the world map layer, then open the alliance main
                    // window on top.
                    ScreenController sc = ScreenController.getInstance();
                    sc.showScreen(GameDefines.SCREEN_SELECT_WORLD);
                    message msg = new message(Hud_Window.MESSAGE_SHOW_ALLIANCE_SCENE);
                    MessageCenter.Instance().sendMessage(msg);
                    sc.popUILayer(GameDefines.WIN_SELECT_WORLD_MAP);
                    sc.showWin(GameDefines.WIN_ALLIANCE_MAIN);
                }
                else
                {
                    // Any other name is handed to NetControler as a pending window.
                    NetControler.getInstance().pushPopWnd(action_data.m_popwindow_name);
                }
                
            }
            else if (action_data.m_type == ActionQueueType.PLAY_ANIM)
            {
                Hud_Window.Instance.playAnimName(action_data.m_anim_switch_type);
            }
        }

        // The tip and animation calls run on every tick, acting or not, and call Hud_Window once
        // each for the current slot. This bound keeps m_tip_index inside tip slots 0 to 3.
        if (m_tip_index < (int)TipContentType.MAX_VALUE)
        {
            if (Hud_Window.Instance.queueOneContentTip[m_tip_index].Count > 0)
            {
                Hud_Window.Instance.showOneQuequeContents(m_tip_index);
            }
        }
        // Same for animations, bounded by ANIM_MAX.
        if (m_anim_index < ANIM_MAX)
        {
            if (Hud_Window.Instance.queueOneContentAnim[m_anim_index].Count > 0)
            {
                Hud_Window.Instance.startOneQuequeAnims(m_anim_index);
            }
        }
    }

    /// <summary>
    /// Goes through getActionData, so it can remove finished head items. While acting it compares
    /// against the TIPS fallback, so isTheType(TIPS) is then true.
    /// </summary>
    public bool isTheType(ActionQueueType type)
    {
        ActionQueueItem action_data = getActionData();
        return type == action_data.m_type;
    }

    /// <summary>
    /// Takes the same route, so it returns 0 when the list is empty or while acting.
    /// </summary>
    public int getTopIndexType()
    {
        return getActionData().m_tip_content_type;
    }

    public void setActionStay(bool ret)
    {
        m_is_acting = ret;
    }

    /// <summary>
    /// Reads index 0 directly with no finish check, so an empty list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public string getPopwindowName()
    {
        return m_queue_list[0].m_popwindow_name;
    }

    /// <summary>
    /// Same precondition: the list must not be empty.
    /// </summary>
    public AnimSwitchType getTopActionQueueType()
    {
        return m_queue_list[0].m_anim_switch_type;
    }

    /// <summary>
    /// Returns the first unfinished item while not acting, removing finished items in front of it.
    /// Otherwise it returns a default TIPS item, so callers always get a value and never null.
    /// </summary>
    private ActionQueueItem getActionData()
    {
        if (!m_is_acting)
        {
            if (m_queue_list.Count == 0)
            {
                ActionQueueItem action_data = new ActionQueueItem();
                action_data.m_type = ActionQueueType.TIPS;
                return action_data;
            }

            // Example: with [A finished, B with a null check, C unfinished], the loop removes A
            // and B and returns C. If every item is finished, the list ends empty and the fallback
            // below is returned.
            while(m_queue_list.Count > 0)
            {
                ActionQueueItem action_data = m_queue_list[0];

                if (action_data.m_is_finish_func == null || action_data.m_is_finish_func())
                {
                    m_queue_list.RemoveAt(0);
                }
                else
                {
                    return action_data;
                }
            }
        }

        // This fallback is used while acting, or when every item has been removed.
        ActionQueueItem null_data = new ActionQueueItem();
        null_data.m_type = ActionQueueType.TIPS;
        return null_data;
    }

    /// <summary>
    /// Only LONGTIME is handled; NORMAL and any other value return without queuing. The slot comes
    /// from ContentTipLongTimeModule.indexTip, and -1 there skips the add.
    /// </summary>
    public void addContentToQuqueOneWithTips(string content, TipDurationType type)
    {
        int tipIndex = -1;
        switch (type)
        {
            case TipDurationType.LONGTIME:
                tipIndex = ContentTipLongTimeModule.Instance.indexTip;
                break;
            default:
                return;
        }
        if (tipIndex != -1)
        {
            addContentToQuqueOne(tipIndex, content);
        }
    }
    
    /// <summary>
    /// The index must be below TipContentType.MAX_VALUE (4); larger values are logged and dropped.
    /// The content is always appended, but m_tip_index moves to this slot only when Hud_Window
    /// flags the slot empty, so a busy slot keeps being shown.
    /// </summary>
    public void addContentToQuqueOne(int index, string content)
    {
        if (index < (int)TipContentType.MAX_VALUE)
        {
            Hud_Window.Instance.queueOneContentTip[index].Add(content);
            if (Hud_Window.Instance.isQueueOneEmpty[index] == true)
            {
                m_tip_index = index;
            }
        }
        else
        {
            Debuger.LogError("addContentToQuqueOne Parmas is error:" + index);
        }
    }

    /// <summary>
    /// Indexes from ANIM_MAX up are ignored, and the slot's own number is what gets queued.
    /// </summary>
    public void addAnimToQuqueOne(int index)
    {
        if (index >= ANIM_MAX)
        {
            return;
        }
        if (index < ANIM_MAX)
        {
            Hud_Window.Instance.queueOneContentAnim[index].Add(index);
            // Animations share one empty flag at index TipContentType.MAX_VALUE (4), just past the
            // four tip flags.
            if (Hud_Window.Instance.isQueueOneEmpty[(int)TipContentType.MAX_VALUE] == true)
            {
                m_anim_index = index;
            }
        }
    }

    /// <summary>
    /// Marks only the current tip slot empty, so the next addContentToQuqueOne can switch to
    /// another slot; animation slots are untouched.
    /// </summary>
    public void setQuequeOneEmpty()
    {
        Hud_Window.Instance.isQueueOneEmpty[m_tip_index] = true;
    }
}
