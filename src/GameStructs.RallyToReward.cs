/*
 * Plain data structs with no methods that carry rally, rank, report, research, resource and reward
 * values, so any rule about their contents is kept by whoever fills or reads them. As structs,
 * assigning or passing one copies every field, but the List and object fields are references, so
 * copies share the same list or boxed value and a change through one copy shows in the other. A
 * default instance has 0 in every number, false in every bool and null in every string, list and
 * object, so readers must handle null lists. Report data nests: ReportParamAggression holds
 * ReportWarTroopsResult, ReportKnight, ReportDragon and ReportWarHelper values, and ReportDetail
 * carries extra data in an untyped object field.
 */
using System.Collections.Generic;

public struct RallyFieldBrief
{
    public int m_march_count;
    public int m_troops_num;
    public int m_max_march_size;
    public int m_rally_war_num;
    public float m_troops_defend;
}

public struct RallyHistory
{
    public string m_icon_name;
    public string m_source_al_nick_name;
    public string m_source_user_name;
    public int m_source_aid;
    public int m_source_wild_type;
    public string m_target_al_nick_name;
    public string m_target_user_name;
    public int m_target_aid;
    public int m_target_wild_type;
    public int m_target_wild_level;
    public long m_reprot_id;
    public long m_time;
    public int m_result;
    public int m_source_kid;
    public int m_target_kid;
}

public struct RallyWarSlot
{
    // m_status: 0 occupied, 1 reserved for one member, 2 open, 3 locked, 4 limited (RallyWarView).
    public const int SLOT_OCCUPIED = 0;
    public const int SLOT_WAITING = 1;
    public const int SLOT_SHORT = 2;
    public const int SLOT_LOCKED = 3;
    public const int SLOT_FULL = 4;
    // m_display_order: RallyWarView sorts the slots by it, smallest first.
    public const int DISPLAY_ORDER_NORMAL = 0;
    public const int DISPLAY_ORDER_SELF = 1;
    public const int DISPLAY_ORDER_OTHER = 2;
    /// <summary>
    /// For example, slots with orders self (1), locked (4), other (2) and waiting (3) sort to self,
    /// other, waiting, locked.
    /// </summary>
    public const int DISPLAY_ORDER_WAITING = 3;
    public const int DISPLAY_ORDER_LOCKED = 4;
    public const int DISPLAY_ORDER_FULL = 5;

    public long m_uid;
    public long m_action_id;
    public string m_uname;
    public int m_status;
    public int m_display_order;
}

public struct Rank
{
    public int m_rank;
    public int m_user_id;
    public int m_user_level;
    public string m_user_name;
    public string m_user_alliance;
    public string m_user_al_nick_name;
    public int m_user_aid;
    public long m_might;
    public int m_type;
}

public struct RankBrief
{
    /// <summary>
    /// Stored by value, so a RankBrief keeps its own copy of the champion and later edits to the
    /// Rank it was copied from do not reach it.
    /// </summary>
    public Rank m_Champion;
    public string m_rank_type_name;
    public long m_last_refresh_time;
}

public struct RankDetail
{
    public long m_last_refresh_time;
    public string m_rank_type_name;
    public string m_desc;
    /// <summary>
    /// m_user_rank is a separate copy that nothing keeps equal to the matching entry in
    /// m_rank_list, and m_rank_list stays null until it is assigned.
    /// </summary>
    public Rank m_user_rank;
    public int m_total_page_num;
    public List<Rank> m_rank_list;
}

public struct RankPlayerInfo
{
    public string m_user_name;
    public int m_force;
    public int m_level;
    public string m_alliance_name;
    public string m_alliance_nick_name;
    public int m_position;
    public int m_uid;
    public int m_aid;
}

public struct RefineCost
{
    public long m_time_cost;
    public long m_gold_cost;
    public long m_gem_cost;
}

public struct RegularGiftData
{
    /// <summary>
    /// In a default RegularGiftData, m_have_regular_gift is false and m_reward is all zeros with
    /// null strings.
    /// </summary>
    public Reward m_reward;
    public bool m_have_regular_gift;
    public long m_vanish_time;
    public string m_icon_name;
}

public struct ReportAttackCategoryBuff
{
    public TROOP_BUFF_CATEGORY m_category;
    public List<int> m_buff_val_list;
}

/// <summary>
/// Buffs are grouped on two levels: each REPORT_TROOP_CATEGORY entry holds a list of
/// TROOP_BUFF_CATEGORY entries, and each of those has its own list of int values; either list may
/// be null.
/// </summary>
public struct ReportAttackTroopCategoryBuff
{
    public REPORT_TROOP_CATEGORY m_category;
    public List<ReportAttackCategoryBuff> m_buff_category_list;
}

public struct ReportBrief
{
    public long m_id;
    public int m_type;
    public int m_unread_num;
    public string m_title;
    public long m_time;
    public string m_icon_name;
    public string m_resource_icon;
    public int m_total_num;
    public string m_content;
    public string m_content_icon_name;
    public int m_result;
    public string m_result_icon;
    public bool m_init;
    public int m_wild_sec_type;
}

public struct ReportBuff
{
    public int m_id;
    public float m_bouns;
    public int m_type;
    public string m_name;
    public string m_icon_name;
    public int m_display_order;
}

public struct ReportDetail
{
    /// <summary>
    /// INVAILD_ID is a const, not the default of m_id: a fresh ReportDetail has m_id 0, so a check
    /// against INVAILD_ID treats it as valid unless m_id was set to -1.
    /// </summary>
    public const long INVAILD_ID = -1L;
    public long m_id;
    public long m_time;
    public int m_type;
    public string m_illust_icon_name;
    public string m_title;
    public string m_content;
    public string m_desc;
    public bool m_has_read;
    public int m_category;
    public string m_content_icon_name;
    public int m_source_user_id;
    public int m_source_city_id;
    public Coord m_source_coord;
    public int m_source_alliance_id;
    public int m_source_wild_type;
    public int m_source_wild_level;
    public string m_source_user_name;
    public string m_source_city_name;
    public string m_source_alliance_name;
    public string m_source_server_name;
    public int m_source_sever_id;
    public int m_source_kindom_id;
    public int m_target_user_id;
    public int m_target_city_id;
    public Coord m_target_coord;
    public int m_target_alliance_id;
    public int m_target_wild_type;
    public int m_target_wild_level;
    public int m_target_wild_tile_type;
    public string m_target_user_name;
    public string m_target_city_name;
    public string m_target_alliance_name;
    public string m_target_server_name;
    public int m_target_server_id;
    public int m_target_kindom_id;
    public float m_distance;
    public bool m_is_self_active;
    public int m_result;
    /// <summary>
    /// Any struct stored here is boxed. Reading it back needs an unboxing cast to the exact stored
    /// type, such as (ReportParamVisit)detail.m_param, which throws InvalidCastException for any
    /// other type and NullReferenceException when the field is null, and edits to the unboxed
    /// result change only the local copy.
    /// </summary>
    public object m_param;
    public string m_type_icon_name;
    public string m_self_result_icon_name;
    public string m_al_result_icon_name;
    public int m_unread_num;
    public int m_total_num;
    public bool m_init;
    public REPORT_DISPLAY_TYPE m_display_type;
    public int m_wild_sec_type;
}

public struct ReportDragon
{
    public int m_id;
    public int m_level;
    public string m_name;
    public string m_icon_name;
    public bool m_has_dragon;
    public int m_add_exp;
    public bool m_max_level;
    public long m_cur_exp;
    public bool m_lv_up;
    public int m_exp_mutli;
}

public struct ReportKnight
{
    public int m_id;
    public int m_level;
    public string m_name;
    public string m_icon_name;
    public int m_add_exp;
    public bool m_has_knight;
    public bool m_max_level;
    public int m_knight_pos;
}

public struct ReportMonster
{
    public int m_wild_id;
    public int m_level;
    public int m_defense;
    public string m_icon_name;
    public int m_total_hp;
    public int m_current_hp;
    public int m_loss_hp;
    /// <summary>
    /// Stored beside the int hit-point fields rather than computed from them, so it can disagree
    /// with m_loss_hp and m_total_hp unless both are set together.
    /// </summary>
    public float m_loss_hp_percent;
    public bool m_is_elite_monster;
}

public struct ReportParamAggression
{
    /// <summary>
    /// The struct holds both a source/target pair and an attacker/defender pair of troop results as
    /// independent fields; filling one pair leaves the other at its default, with null lists and
    /// zero counts.
    /// </summary>
    public ReportWarTroopsResult m_source_troop_result;
    public ReportWarTroopsResult m_target_troop_result;
    public ReportWarTroopsResult m_attacker_troop_result;
    public ReportWarTroopsResult m_defender_troop_result;
    public List<Resource> m_resource_list;
    public List<Reward> m_reward_list;
    public List<Reward> m_extra_reward_list;
    public int m_gems_num;
    public List<ReportWarHelper> m_helper_list;
    public List<ReportWarHelper> m_attacker_helper_list;
    public ReportKnight m_source_knight;
    public ReportKnight m_target_knight;
    public ReportDragon m_source_dragon;
    public ReportDragon m_target_dragon;
    public List<BuffReward> m_source_dragon_buff;
    public List<BuffReward> m_source_research_buff;
    public List<BuffReward> m_target_dragon_buff;
    public List<BuffReward> m_target_research_buff;
    public bool m_source_dragon_status;
    public bool m_target_dragon_status;
    /// <summary>
    /// These totals are long, while ReportWarTroopsResult keeps its counts as int, so copying a
    /// total above 2,147,483,647 into one of those fields needs a checked conversion or it wraps.
    /// </summary>
    public long m_source_troop_num;
    public long m_source_fort_num;
    public long m_target_troop_num;
    public long m_target_fort_num;
    public int m_source_icon_series;
    public int m_target_icon_series;
    public List<ReportAttackTroopCategoryBuff> m_source_total_buff;
    public List<ReportAttackTroopCategoryBuff> m_target_total_buff;
    public string m_source_player_icon_name;
    public string m_target_player_icon_name;
    /// <summary>
    /// The uid lists here hold int, while ReportParamPlayerDragon and ReportParamTax store uids as
    /// long.
    /// </summary>
    public List<int> m_attacker_reinforce_uid_list;
    public List<int> m_defender_reinforce_uid_list;
}

public struct ReportParamCamp
{
    /// <summary>
    /// This flag and m_dragon.m_has_dragon are separate fields and can disagree; the same holds for
    /// m_has_knight and m_knight.m_has_knight.
    /// </summary>
    public bool m_has_dragon;
    public bool m_has_knight;
    public ReportDragon m_dragon;
    public ReportKnight m_knight;
    public List<TroopSize> m_troop;
}

public struct ReportParamCaptorDragon
{
    public string m_alnick;
    public string m_name;
    public int m_dragon_lv;
    public string m_dragon_name;
    public int m_ksid;
    public long m_dragon_ransom;
}

public struct ReportParamPeaceTime
{
    public int m_item_id;
    public long m_expire_time;
    public int m_reason_type;
}

public struct ReportParamPlayerDragon
{
    public long m_uid;
    public string m_alnick;
    public string m_name;
    public int m_ksid;
}

public struct ReportParamTax
{
    /// <summary>
    /// Unlike the List&lt;Resource&gt; fields elsewhere, this list holds bare long amounts with no
    /// id per entry.
    /// </summary>
    public List<long> m_resource_list;
    public long m_king_uid;
    public int m_king_avatar;
    public int m_king_vip_level;
    public int m_king_pos;
    public string m_king_alnick;
    public string m_king_name;
    public List<TaxRank> m_tax_rank_list;
    public int m_sid;
    public int m_ksid;
    public int m_throne_sid;
}

public struct ReportParamThroneState
{
    /// <summary>
    /// An int, unlike the long time fields in the other structs, so a value above 2,147,483,647
    /// does not fit.
    /// </summary>
    public int m_time;
}

public struct ReportParamVisit
{
    public bool m_visit_result;
    public int m_source_reward_num;
    public int m_source_avatar;
    public int m_target_reward_num;
    public int m_target_avatar;
}

public struct ReportWarHelper
{
    public int m_user_id;
    public string m_name;
    public Coord m_coord;
    public ReportWarTroopsResult m_troop;
    public ReportKnight m_knight;
    public long m_kill_troop_num;
    public long m_kill_fort_num;
    public List<Resource> m_resource;
}

/// <summary>
/// Each troop list has a matching int count (m_raw with m_raw_num, and so on). The counts are
/// stored, not derived from the lists, so code that edits a list must also update its count.
/// </summary>
public struct ReportWarTroopsResult
{
    public List<TroopSize> m_raw;
    public int m_raw_num;
    public List<TroopSize> m_survive;
    public int m_survive_num;
    public List<TroopSize> m_died;
    public int m_died_num;
    public List<TroopSize> m_wounded;
    public int m_wounded_num;
    public long m_force_diff;
    public List<Resource> m_resource;
}

public struct ResearchBasic
{
    public int m_id;
    public int m_category;
    public int m_level;
    public bool m_need_show_level_buff;
    public string m_name;
    public string m_icon_name;
}

public struct ResearchBrief
{
    public int m_id;
    public int m_category;
    public int m_level;
    public int m_top_level;
    public string m_name;
    public string m_short_desc;
    public bool m_is_unlock;
    public string m_icon_name;
    public int m_display_order;
    public bool m_is_researching;
    public long m_end_time;
    public long m_action_id;
    public int m_node_status;
}

public struct ResearchCategoryBrief
{
    public int m_category;
    public string m_desc;
    public bool m_can_research;
    public string m_icon_name;
    public int m_display_order;
    public string m_not_meet_desc;
}

public struct ResearchDetail
{
    public int m_id;
    public int m_category;
    public int m_level;
    public int m_next_level;
    public int m_top_level;
    public bool m_need_show_level_buff;
    /// <summary>
    /// The current and next levels each carry their own buff value and bonus type, so the bonus
    /// kind can change between levels as well as the number.
    /// </summary>
    public float m_cur_level_buff_value;
    public float m_next_level_buff_value;
    public int m_cur_level_bonus_type;
    public int m_next_level_bonus_type;
    public string m_name;
    public string m_short_desc;
    public string m_desc;
    public string m_icon_name;
    public long m_end_time;
    public long m_basic_upgrade_time;
    public long m_upgrade_time;
    public int m_gem_cost;
    public List<Requirement> m_requirement;
    public int m_research_status;
    public bool m_is_unlock;
    public long m_action_id;
    public List<Reward> m_reward_list;
    public List<BuffReward> m_buff_list;
}

public struct Resource
{
    public int m_id;
    public string m_name;
    public long m_own;
    public string m_icon_name;
    public bool m_is_unlock;
}

/// <summary>
/// The bonus parts (research, item, hero, lord, knight, vip, other) are stored beside m_total_bonus
/// and m_final_production, and nothing here recomputes the totals, so a change to one part must be
/// matched in the totals by whoever fills the struct.
/// </summary>
public struct ResourceBonusDetail
{
    /// <summary>
    /// An embedded copy of a Resource; updating the Resource it was copied from does not change
    /// this one.
    /// </summary>
    public Resource m_resource_base;
    public int m_base_production;
    public int m_final_production;
    public float m_research_bonus;
    public float m_item_bonus;
    public long m_item_bonus_end_time;
    public float m_total_bonus;
    public long m_total_bonus_amount;
    public float m_hero_bonus;
    public float m_lord_bonus;
    public int m_limit_type;
    public float m_knight_bonus;
    public float m_vip_bonus;
    public float m_other_bonus;
}

public struct ResourceBuildingBrief
{
    public int m_id;
    public bool m_is_upkeep;
    public long m_upkeep;
    public int m_self_production;
    public long m_total_production;
    public float m_total_bonus;
    public long m_total_capacity;
}

public struct ResourceItemBrief
{
    public int m_id;
    public string m_name;
    public string m_icon_name;
    public long m_production;
    public long m_own;
    public long m_upkeep;
    public long m_capacity;
    public bool m_is_upkeep;
    public long m_bonus_begin_time;
    public long m_bonus_end_time;
    /// <summary>
    /// Stored alongside m_bonus_begin_time and m_bonus_end_time rather than derived from them, so
    /// it can fall out of step with those times.
    /// </summary>
    public bool m_in_bonus;
    public bool m_is_unlock;
}

public struct ResourceListBrief
{
    public List<ResourceItemBrief> m_resource_list;
}

public struct ResourceProductionBreif
{
    public int m_base_id;
    public string m_icon_name;
    public string m_base_name;
    public int m_production;
}

public struct ResourceQueueBrief
{
    public int m_id;
    public int m_count;
    public long m_resource_num;
}

public struct ResourceReport
{
    public long m_id;
    public long m_time;
    public string m_source_wild_name;
    public int m_source_wild_level;
    public Coord m_target_coord;
    public List<Resource> m_resource_list;
    public int m_gems_num;
    public int m_result;
    public string m_result_desc;
    public int m_target_server_id;
    public int m_target_wild_type;
    public bool m_has_reward;
    /// <summary>
    /// Both reward lists are null in a default ResourceReport, as is m_resource_list.
    /// </summary>
    public List<Reward> m_reward_list;
    public List<Reward> m_extra_reward_list;
    public ReportKnight m_knight_detail;
}

public struct ResourceTypeDetail
{
    public ResourceItemBrief m_brief;
    public List<Item> m_item_list;
}

public struct ReviveQueue
{
    public long m_day_id;
    public string m_create_date;
    public long m_expire_time;
    public List<TroopBrief> m_troop_list;
    public int m_waiting_num;
    public long m_wait_order;
    public long m_action_id;
    public int m_reviving_num;
}

public struct Reward
{
    /// <summary>
    /// m_type is a plain int, so it compares with REWARD_TYPE only through a cast such as
    /// (int)REWARD_TYPE.ITEM; m_id and m_num are long.
    /// </summary>
    public int m_type;
    public long m_id;
    public long m_num;
    public int m_rate;
    public string m_name;
    public string m_desc;
    public int m_price;
    public string m_icon_name;
    public string m_big_icon_name;
    public int m_dispaly_order;
    public int m_level;
    public string m_quality_icon;
    public int m_purple_price;
    public bool m_is_advance;
}
