/*
 * Plain value-type records for account, achievement, quest, advert, alliance and altar data, with
 * only fields and no methods. Since they are structs, assignment copies every field, but List,
 * string and object fields are references that copies share. A default instance has all of its
 * lists, strings and object fields null, not empty.
 */
using System.Collections.Generic;

public struct AccountInfo
{
    public string m_player_name;
    public int m_player_level;
    public string m_player_mail;
}

/// <summary>
/// m_start_value and m_cur_value are long, so counters beyond the int range fit; m_stage and
/// m_take_stage are stored side by side, and nothing here ties one to the other.
/// </summary>
public struct AchievementDetail
{
    public int m_id;
    public int m_stage;
    public int m_take_stage;
    public long m_start_value;
    public long m_cur_value;
}

/// <summary>
/// The only field is the list, and a default instance holds null here, not an empty list.
/// </summary>
public struct ActiveBuffData
{
    public List<BuffInfo> m_buff_info_list;
}

/// <summary>
/// m_status is a bare int; this struct ties no enum to it.
/// </summary>
public struct ActiveQuestGoalItem
{
    public int m_id;
    public int m_status;
    public int m_goal;
    public List<Reward> m_reward_list;
}

/// <summary>
/// The scores and the two lists are separate fields; no total is computed from the lists here.
/// </summary>
public struct ActiveQuestInfo
{
    public int m_user_score;
    public int m_total_score;
    public List<ActiveQuestNormalItem> m_normal_list;
    public List<ActiveQuestGoalItem> m_goal_list;
}

/// <summary>
/// Progress here is kept in int fields, unlike the long values in AchievementDetail.
/// </summary>
public struct ActiveQuestNormalItem
{
    public int m_id;
    public int m_idx;
    public int m_status;
    public int m_score;
    public string m_title;
    public int m_cur_value;
    public int m_target_value;
    public List<Reward> m_reward_list;
}

public struct AdvDetail
{
    /// <summary>
    /// Kinds of advert (m_type): an alliance's recruitment (m_obj_param its AllianceBrief), the
    /// call to leave one's land and the call to scan and collect; 0 is a plain advert.
    /// </summary>
    public static class ADV_TYPE
    {
        public const int ADV_ALLIANCE = 1;
        public const int ADV_OUT_LAND = 2;
        public const int ADV_SCAN_COLLECT_IRGENDWO = 3;
    }

    public int m_id;
    public int m_type;
    public int m_status;
    public int m_show_rate;
    public string m_title;
    public string m_content;
    public string m_btn_doc;
    public string m_bg_icon;
    public string m_btn_action;
    /// <summary>
    /// The start and end times are long, while m_show_rate is an int.
    /// </summary>
    public long m_start_time;
    public long m_end_time;
    /// <summary>
    /// An object field, so readers cast it according to m_type. A struct payload such as
    /// AllianceBrief is boxed here, and unboxing gives a copy, so edits to that copy do not change
    /// the stored value.
    /// </summary>
    public object m_obj_param;
}

public struct AlMemberInfo
{
    public long m_id;
    public long m_score;
    public string m_name;
    public string m_al_short_name;
    public int m_pos;
    public bool m_exist;
}

/// <summary>
/// HudModule.canShowRecommentAlliance walks a long-keyed map of these and passes m_id to
/// AllianceHelp.hasApplyed. m_id is an int here, while AllianceInfo keeps its alliance id as the
/// long m_al_id.
/// </summary>
public struct AllianceBrief
{
    public int m_id;
    public string m_name;
    public int m_owner_id;
    public string m_owner_name;
    public int m_member_num;
    public bool m_need_verify;
    public int m_rank;
    public long m_force;
    public long m_force_kill;
    public int m_gift_level;
    public string m_desc;
    public int m_language_id;
    public int m_relation;
    public int m_flag_id;
    public string m_flag_small_icon_name;
    public string m_flag_big_icon_name;
    public string m_nick_name;
    public int m_member_limit;
    public bool m_for_newhand;
    public int m_al_star;
    public int m_kid;
}

/// <summary>
/// Almost every number here is long. Because it is a struct, it is copied whole into
/// AllianceBuildingDetail.m_attribute.
/// </summary>
public struct AllianceBuildingAttribute
{
    public long m_id;
    public long m_display_order;
    public bool m_can_deconstruct;
    public long m_building_type;
    public bool m_in_used;
    public long m_scale;
    public bool m_can_upgrade;
    public long m_max_durability;
    public long m_durability_recovery_time;
    public long m_durability_recovery_value;
    public long m_disappear_time;
    public long m_camp_troop_num_limit;
    public long m_max_level;
    public long m_resource_id;
}

public struct AllianceBuildingDetail
{
    public long m_building_id;
    public string m_name;
    public string m_desc;
    public string m_icon_name;
    public long m_pos;
    public long m_level;
    public long m_next_level;
    public long m_donate_id;
    public long m_build_uid;
    public string m_build_uname;
    public long m_build_aid;
    public string m_build_al_name;
    public string m_build_al_nick_name;
    public long m_build_sid;
    public long m_occupy_uid;
    public string m_occupy_uname;
    public long m_occupy_aid;
    public string m_occupy_al_name;
    public string m_occupy_al_nick_name;
    public long m_client_building_status;
    public long m_svr_building_status;
    public long m_durability;
    public long m_need_donate_point;
    public long m_build_time;
    public long m_original_build_time;
    public long m_expire_time;
    public long m_init_state;
    public long m_init_point;
    public long m_upgrade_point;
    public long m_reinforce_queue;
    public long m_reinforce_num;
    public bool m_has_in_server;
    public int m_occupier_city_pos;
    public long m_occupy_sid;
    public long m_magic_crystal_num;
    public GameBaseData.DonatePrecept m_donate_precept;
    /// <summary>
    /// Embedded by value, so changing m_attribute on a copy of the detail leaves the original
    /// untouched, while the lists and m_tile below remain shared between copies.
    /// </summary>
    public AllianceBuildingAttribute m_attribute;
    public List<Requirement> m_active_requirement_list;
    /// <summary>
    /// The _meet flags are stored fields next to their requirement lists, not computed from them,
    /// so each flag changes only when something assigns it.
    /// </summary>
    public bool m_active_requirement_meet;
    public List<Requirement> m_build_requirement_list;
    public bool m_build_requirement_meet;
    public List<BuffReward> m_buff_reward_list;
    public MapTileBase m_tile;
}

public struct AllianceBuildingScriptItem
{
    public long m_building_id;
    public long m_status;
    public bool m_has_show;
}

public struct AllianceDetail
{
    public int m_id;
    public int m_sid;
    public string m_name;
    public int m_owner_id;
    public string m_owner_name;
    public int m_member_num;
    public long m_force;
    public string m_desc;
    public string m_notice;
    public int m_language_id;
    public bool m_need_verify;
    public int m_apply_num;
    public int m_can_help_num;
    public int m_msg_wall_num;
    public int m_assistance_num;
    public int m_gift_num;
    public int m_member_gift_num;
    public bool m_is_top_gift_level;
    public int m_gift_level;
    public long m_gift_cur_level_point;
    public long m_gift_level_up_point;
    public long m_cur_loyalty;
    public int m_flag_id;
    public string m_flag_small_icon_name;
    public string m_flag_big_icon_name;
    public string m_nick_name;
    public int m_member_limit;
    public int m_throne_pos;
    public int m_throne_status;
    public int m_throne_sid;
    public bool m_for_newhand;
    public int m_al_star;
    public int m_hive_pos;
    public int m_hive_svr;
    public bool m_can_set_hive;
    public bool m_super_throne_status;
    /// <summary>
    /// The three lists of occupied fortresses, iron thrones and capitals are independent; a default
    /// instance has all three null.
    /// </summary>
    public List<FortressBasic> m_occupy_fortress_list;
    public List<IronThroneBasic> m_occupy_iron_throne_list;
    public List<CapitalBasic> m_occupy_capital_list;
}

public struct AllianceGift
{
    public long m_gift_id;
    public int m_pkg_id;
    public string m_type_desc;
    public string m_desc;
    public string m_icon_name;
    public long m_end_time;
    /// <summary>
    /// m_is_expire and m_opened are separate flags, kept apart from the int m_al_status.
    /// </summary>
    public bool m_is_expire;
    public bool m_opened;
    public int m_point;
    public int m_display_order;
    public int m_al_status;
    public List<Reward> m_reward_list;
    public int m_source;
}

public struct AllianceInfo
{
    /// <summary>
    /// The server id is an int, while the chancellor and alliance ids are long.
    /// </summary>
    public int m_svr_id;
    public long m_chancellor_id;
    public long m_al_id;
    public bool m_valid;
    public long m_force_kill;
    public string m_desc;
    public int m_language_id;
    public int m_policy;
    public int m_gift_point;
    public string m_icon_name;
    public string m_short_name;
    public string m_name;
    public string m_chancellor;
    public int m_member_limit;
    public int m_member_num;
    public string m_language;
    public long m_force;
    public int m_al_star;
    public int m_force_rank;
    public int m_troop_kill_rank;
    public int m_flag;
    public int m_relation;
    public bool m_for_newhand;
}

public struct AllianceInviteBrief
{
    public int m_uid;
    public int m_sid;
    public string m_player_icon_name;
    public string m_player_name;
    public int m_force;
    public int m_city_level;
    public int m_hero_level;
    public bool m_invited;
}

public struct AllianceLoyaltyHistory
{
    public string m_user_name;
    public int m_earned;
    public int m_used;
}

public struct AllianceMemberGift
{
    public long m_id;
    public int m_gift_id;
    public string m_gift_icon_name;
    public int m_gift_num;
    public long m_send_uid;
    public string m_send_name;
    public long m_send_time;
    public long m_collect_time;
    public string m_send_user_icon_name;
    public int m_send_alid;
    public string m_send_al_nick_name;
    public int m_send_kid;
    public string m_gift_name;
    public string m_gift_desc;
    public string m_message;
    public int m_status;
    public List<Reward> m_reward_list;
}

/// <summary>
/// This Brief and AllianceResearchDetail share the progress fields m_progress_status,
/// m_curr_tech_point, m_need_tech_point and m_status_change_time. Only the Brief has cost time,
/// display order and donate data; only the Detail has buff values, requirements and the full
/// description.
/// </summary>
public struct AllianceResearchBrief
{
    public int m_id;
    public int m_category;
    public int m_level;
    public int m_next_level;
    public int m_top_level;
    public string m_name;
    public string m_short_desc;
    public bool m_is_unlock;
    public string m_icon_name;
    public int m_display_order;
    public long m_end_time;
    public long m_cost_time;
    public long m_action_id;
    public int m_action_type;
    public long m_basic_upgrade_time;
    public long m_upgrade_time;
    public int m_progress_status;
    public long m_curr_tech_point;
    public long m_need_tech_point;
    public long m_status_change_time;
    public int m_donate_id;
    public GameBaseData.DonatePrecept m_donate_precept;
}

public struct AllianceResearchCategoryBrief
{
    public int m_category;
    public string m_desc;
    public bool m_can_research;
    public string m_icon_name;
    public int m_display_order;
    public string m_not_meet_desc;
}

public struct AllianceResearchDetail
{
    public int m_id;
    public int m_category;
    public int m_level;
    public int m_next_level;
    public int m_top_level;
    public string m_name;
    public string m_short_desc;
    public bool m_is_unlock;
    public string m_icon_name;
    public long m_end_time;
    public long m_action_id;
    public int m_action_type;
    public bool m_need_show_level_buff;
    public float m_cur_level_buff_value;
    public float m_next_level_buff_value;
    public int m_cur_level_bonus_type;
    public int m_next_level_bonus_type;
    public string m_desc;
    public long m_basic_upgrade_time;
    public long m_upgrade_time;
    public List<Requirement> m_requirement;
    public bool m_meet_requirement;
    public List<BuffReward> m_buff_list;
    public int m_progress_status;
    public long m_curr_tech_point;
    public long m_need_tech_point;
    public long m_status_change_time;
}

public struct AllianceResourceHelp
{
    public long m_id;
    public int m_user_id;
    public int m_type;
    public string m_name;
    public int m_city_pos;
    /// <summary>
    /// The lack and need lists hold plain ints, and either may be null in a default instance.
    /// </summary>
    public List<int> m_lack_resource_list;
    public List<int> m_need_resource_list;
    public long m_time;
    public int m_distance;
    public int m_sid;
}

public struct AllianceResult
{
    public int m_aid;
    public string m_al_name;
    public string m_al_short_name;
    public int m_rank;
    /// <summary>
    /// m_is_accurate is an int, not a bool.
    /// </summary>
    public int m_is_accurate;
    public long m_score;
    public int m_sid;
    public int m_level_change;
}

public struct AllianceShopPurchaseHistory
{
    public string m_user_name;
    public string m_item_name;
    public int m_num;
    public long m_time;
}

public struct AllianceStoreItem
{
    public int m_id;
    public string m_name;
    public string m_desc;
    public string m_icon_name;
    public int m_total_supply;
    public int m_price;
    public bool m_is_limit;
    public long m_end_time;
    public int m_display_order;
    public int m_star_num;
    public bool m_self_star;
}

public struct AllianceThemeEventScoreRule
{
    public string m_doc;
    public int m_cur_complete_num;
    public int m_target_num;
    public long m_reward_points;
    /// <summary>
    /// m_is_chosen and m_is_claimed are ints, not bools.
    /// </summary>
    public int m_is_chosen;
    public int m_is_claimed;
    public int m_id;
    public List<Reward> m_reward_list;
}

public struct AllianceWallMsg
{
    public long m_msg_id;
    public int m_user_id;
    public string m_name;
    public string m_content;
    public long m_time;
    public int m_position;
    public string m_player_icon_name;
    /// <summary>
    /// The translation is kept beside the original m_content; m_raw_language is a plain int.
    /// </summary>
    public string m_translate_content;
    public int m_raw_language;
    public bool m_is_top;
}

public struct AltarBuffBrief
{
    public int m_id;
    public string m_name;
    public string m_icon_name;
    public float m_bonus;
    public int m_bound_type;
}

/// <summary>
/// The times here are int, unlike the long times elsewhere in this file, and the list field is
/// named buff_brief_list without the m_ prefix.
/// </summary>
public struct AltarDetail
{
    public int m_start_time;
    public int m_end_time;
    public int m_cost_time;
    public List<AltarBuffBrief> buff_brief_list;
    public int m_dragon_level;
    public string m_dragon_name;
    public float m_dragon_level_coefficient;
}

public struct AltarExecuteHistory
{
    public long m_uid;
    public string m_alliance_nickname;
    public string m_player_name;
    public string m_dragon_icon_name;
    public string m_dragon_small_icon_name;
    public string m_dragon_name;
    public int m_dragon_level;
    public int m_execute_time;
    public int m_kid;
}

/// <summary>
/// m_max, m_used and m_left are three independent fields; nothing in the struct keeps m_left equal
/// to m_max minus m_used.
/// </summary>
public struct AltarHospitalSpace
{
    public int m_max;
    public int m_used;
    public int m_left;
}
