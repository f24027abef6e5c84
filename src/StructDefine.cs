/*
 * Holds plain data records as structs with public fields and no methods, covering label looks,
 * lotteries, mail, map areas and caches, marches, medicaments, players and quests. It also
 * declares the enums that number mail display kinds, icons, directions, jump targets and
 * operations. Each record is a value type: assigning it, passing it or reading it from a List<T>
 * gives a copy of its fields. Fields of class types such as List, Dictionary and Hashtable still
 * point at one shared object. A default record holds zeros, false and null.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Font size and style, color, the label effect with its distance and color, and the character
/// spacing of one label look; a default value has size 0 and Unity's all-zero Color, which is fully
/// transparent black.
/// </summary>
public struct LabelStyleInfo
{
    public int fontSize;
    public FontStyle fontStyle;
    public Color color;
    public UILabel.Effect effectStyle;
    public Vector2 effectDistance;
    public Color effectColor;
    public int spacingX;
    public int spacingY;
}

public struct LevelBonus
{
    public string m_title;
    /// <summary>
    /// Null in a default LevelBonus; two copies of one LevelBonus hold the same list, so a line
    /// added through either shows in both.
    /// </summary>
    public List<string> m_content_list;
};

public struct LevelType
{
    public int m_level;
    public int m_type;
}

public struct LotteryEventGoal
{
    public int m_id;
    public int m_score;
    public List<Reward> m_reward_list;
    public int m_claim_status;
}

public struct LotteryInfo
{    
    public int m_type;                     // 抽奖方式 0 免费 1 普通 2 民族 3 中立
    public List<Reward> m_show_list;              // 可能出现的奖励列表   
    public List<Reward> m_result_list;              // 本地化结果
    public int m_result;                        // 抽奖结果，如果有特殊的结果需要展示，给后端轮盘的索引    
    public bool m_need_show;            // 是否播抽奖动画

    /// <summary>
    /// Items are LotteryNormalBigItem structs, so list[i].m_collect_status = x does not compile;
    /// read the item, change the copy and store it back with list[i] = item.
    /// </summary>
    public List<LotteryNormalBigItem> m_big_list;           // 全服大奖
    
    // for super lucky chest
    public List<Reward> m_chest_show_list;
    public List<int> m_chest_big_list;
    public int m_chest_result;

    public REQUIRE_STATUS m_normal_is_enough;


    // 活动相关
    public long m_start_time;
    public long m_end_time;

    /// <summary>
    /// Each LotteryEventGoal is a struct too, so a changed m_claim_status only reaches this list
    /// when the edited copy is assigned back at its index.
    /// </summary>
    public List<LotteryEventGoal> m_goal_list;  // 目标奖励列表

    public int m_user_score;
    public int m_max_score;

    public int m_prize_count;
    public REQUIRE_STATUS m_activity_is_once_enough;
    public REQUIRE_STATUS m_activity_is_crazy_enough;
};


public struct LotteryNormalBigItem
{
    public Reward m_reward;
    public int m_collect_status;
    public int m_sid;
    public int m_uid;
    public string m_uname;
}
/// <summary>
/// Explicit values 0 to 17 in order. They do not match MAIL_ICON for like names (SYSTEM_NOTICE is 2
/// here and 0 there, SUPPORT_HELP 10 here and 3 there), so a value of one cannot be cast to the
/// other.
/// </summary>
public enum MAIL_DISPLAY_TYPE
{
    NORMAL = 0,
    ALLIANCE = 1,
    SYSTEM_NOTICE = 2,           // to all
    SYSTEM_ACTIVITY = 3,         // to conditional group
    SYSTEM_ENCOURAGE = 4,        // to sb
    SYSTEM_EVENT = 5,           // to sb
    SYSTEM_HOLIDAY = 6,          // to all 灰色
    SYSTEM_NEW_PLAYER_AL = 7,    // 获取新手军团邀请信件    绿色
    SYSTEM_ALLIANCE_ENCOURAGE = 8,     // 军团相关奖励信件(目前只有军团任务奖励)
    SYSTEM_ALLIANCE_INVITE = 9,
    SUPPORT_HELP = 10,            // 帮助回复邮件
    SYSTEM_LEAVE_ALLIANCE = 11,
    SYSTEM_ALLIANCE_THEME_EVENT = 12,   // 军团主题活动永固
    SYSTEM_KVK_THEME_EVENT = 13,   // KVK 活动邮件
    SYSTEM_SUPER_THRONE_EVENT = 14,  // 超王活动邮件
    SYSTEM_BLACKSTORE = 15,         // 黑市商城
    SYSTEM_IRON_THRONE_EVENT = 16,  // 铁王座活动
    SYSTEM_CAPITAL_EVENT = 17,
}

public enum MAIL_ICON
{
    SYSTEM_NOTICE = 0,
    SYSTEM_ACTIVITY = 1,
    SYSTEM_HOLIDAY = 2,
    SUPPORT_HELP = 3,
    EVENT_REWARD = 4,
    ALLIANCE = 5,
    ALLIANCE_INVITE = 6,
    ALLIACE_MANANGE = 7,
    BLACK_STORE = 8,
}


public enum MAIL_IO_TYPE
{
    MAIL_RECEIVE = 0,
    MAIL_SEND = 1,
    REPORT = 2
}

public enum MAIL_JUMP_TYPE
{
    NONE = 0,
    FACE_BOOK = 1,
    IAP = 2,
    EVENT = 3,
    ACCOUNT = 4,
    NORMAL_URL = 5,
    HOW_TO_PLAY = 6
}

public enum MAIL_OPERATE_TYPE
{
    MARK_READ = 0,
    DELETE = 1,
    STAR = 2,
    UNSTAR = 3,
    COLLECT_REWARD = 4,
    ACCEPT_INVITE = 5
}

public enum MAIL_OP_TYPE
{
    SINGLE = 0,
    MULTI = 1
}

public enum MAIL_SEND_TYPE
{
    PLAYER_TO_PLAYERS = 0,      // 玩家发送给指定玩家(可以是多个)
    PLAYER_TO_ALLIANCE = 1,     // 玩家发送给指定联盟
    SYSTEM_TO_PLAYERS = 2,
    SYSTEM_TO_ALLIANCE = 3, // 系统调查
    PLAYER_TO_SUPPORT = 4,      // 玩家发送给客服人员
    SUPPORT_TO_PLAYER = 5,      // 客服人员发送给玩家
}

/// <summary>
/// The strings and numbers of a copied MailChat are independent of the original, but m_reward_list
/// is the same list in both.
/// </summary>
public struct MailChat
{
    public long m_id;
    public string m_from;
    public string m_from_icon;
    public string m_content;
    public string m_translate_content;
    public int m_raw_language;
    public long m_time;
    public int m_gift_id;
    public string m_gift_icon;
    public bool m_sendself;
    public bool m_is_gift_collect;
    public bool m_is_pick_type;
    public string m_to;
    public List<Reward> m_reward_list;
    public Title m_sender_main_title;
    public Title m_receiver_main_title;
}

public struct MailParam
{
    public int m_op_type;
    public long m_mail_id;
}

public struct MaintainInfo
{
    public int m_status;
    public long m_begin_time;
    public long m_end_time;
    public long m_cost_time;   // 剩余时间
    public string m_app_url;
    public string m_maintain_info;
};

public struct ManorOwnerData
{
    public int m_id;
    public string m_name;
    public int m_vip_level;
    public int m_city_pos; // 坐标
    public int m_avatar;
    public int m_sid;
    public int m_kid;
    public int m_gender_type;
}

public struct ManorRank
{
    public int m_aid;
    public string m_al_nick_name;
    public string m_al_name;
    public long m_total_time;
    public long m_start_time;
    public long m_real_total_time;
    public int m_uid;
    public string m_uname;
    public int m_ksid;
}

public struct ManorTileNeedData
{
    public string m_manor_name;
    public Coord m_player_coord;
    public List<Title> m_title_list;
    public StationTroop m_station_troop;
    public AllianceBrief m_al_brief;
    public ManorOwnerData m_owner_data;
    public int m_status;
    public long m_status_end_time;
    public int m_type;
    public string m_notice;
    public long m_total_troop;
    public int m_reinforce_queue_num;
    public long m_building_id;
};

// 大地图可视范围
public struct MapArea
{
    public int m_min_x;
    public int m_min_y;
    public int m_max_x;
    public int m_max_y;
}

public struct MapCacheNode
{
    public long m_cache_time;
    /// <summary>
    /// Hashtable is non-generic, so keys and values are stored as object, value types are boxed and
    /// every read needs a cast. Indexing with an absent key returns null rather than throwing, and
    /// the table itself is null in a default MapCacheNode.
    /// </summary>
    public Hashtable m_tile_cache;
}

public struct MapIdolBiref
{
    public int m_id;
    public string m_name;
    public int m_status;
    public long m_end_time;
    public int m_owner_alliance_id;
    public string m_owner_alliance_nick_name;
    public string m_owner_alliance_name;
    public int m_owner_kid;
}

// Try To Use Struct in Carefully
public struct MapIdolRank
{
    public int m_alliance_id;
    public string m_alliance_nick_name;
    public string m_alliance_name;
    public int m_point;
    public int m_rank;
    public int m_ksid;
}

public struct MapNode
{
    public int m_id;
    public bool m_used;
}

public struct MarchQueuePosBrief
{
    /// <summary>
    /// A default entry has position (0, 0, 0), scale (0, 0), order 0 and alpha 0.
    /// </summary>
    public Vector3 pos;
    public Vector2 scale;
    public int order;
    public float alpha;
}

public struct MarchRoad
{
    public float m_x;
    public float m_y;
    public int m_type;
};

public struct MarchSelectLimit
{
    public int m_select_type;
    /// <summary>
    /// The limits are long, so counts beyond the int range fit; m_select_type is a plain int.
    /// </summary>
    public long m_lower_limit_num;
    public long m_upper_limit_num;
};

public struct MarketplaceBrief
{
    public int m_transport_limit;
    public float m_cur_tax_rate;
    public int m_request_capacity;
    public int m_transport_queue_num;
    public float m_troop_load_percent;
}


public struct Medicament
{
    /// <summary>
    /// Medicament keys by a long m_svr_id and keeps its price and its begin, end and duration times
    /// as long. MedicamentMaterial uses an int m_id and int durations and prices, so copying a long
    /// into one of those int fields needs an explicit cast, which can overflow.
    /// </summary>
    public long m_svr_id;
    public int m_type;
    public int m_level;
    public string m_name;
    public string m_desc;
    public int m_display_oder;
    public long m_sell_price;
    public int m_can_use;

    public string m_icon_name;
    public string m_quality_icon_name;
    public int m_refine_status;
    public bool m_is_using;
    public int m_pos;
    public long m_use_begin_time;
    public long m_use_end_time;
    public long m_duration_time;

    /// <summary>
    /// Null in a default Medicament; an edit to either list through one copy of a Medicament shows
    /// in every copy.
    /// </summary>
    public List<BuffReward> m_buff_list;
    public List<Requirement> m_requirement_list;
}

public struct MedicamentMaterial
{
    public int m_id;
    public int m_type;
    public int m_level;
    public int m_buff_priority;
    public int m_duration_time;
    public int m_display_oder;
    public int m_sell_price;
    public int m_can_use;
    public int m_num;
    public string m_name;
    public string m_desc;
    public string m_icon_name;
    public string m_quality_icon_name;

    public List<BuffReward> m_buff_list;
    public List<Requirement> m_requirement_list;
}

public struct MonsterCore
{
    public int m_id;
    public int m_level;
    public int m_category;
    public string m_name;
    public string m_desc;
    public string m_icon_name;
    public long m_begin_time;
    public int m_pos;
    public long m_end_time;
    public long m_get_time; // 获取时间
    public long m_stripe_time;
}

//More 主ui 分类
public struct MoreBrief
{
    public int m_id;
    public string m_desc;
    public string m_icon_name;
    public int m_display_order;
    public string m_plugin_name;
    public bool m_sld_close;
    public bool m_show;
    public bool m_show_subscriptes;
    public int m_subscripts_num;
};

public struct MultiDeviceBrief
{
    public int m_id;
    public int m_num;
    public string m_num_icon;
    public string desc;
}

public struct MysteryGift
{
    public bool m_is_valid;
    public long m_end_time;
    public Reward m_reward;
    /// <summary>
    /// m_status is a plain int; a public field of this public struct could not have an internal
    /// enum type such as MYSTERYGIGT_STATUS.
    /// </summary>
    public int m_status;
}

public struct ParamRallyCityInfo
{
    public string m_alnick;
    public bool m_has_dragon;
    public DragonBrief m_dragon;
    public List<TroopSize> m_troop_list;
    public long m_troop_force;
    public long m_troop_num;
    public int m_uid;
    public string m_name;
    public bool m_has_knight;
    public KnightBrief m_knight;
    public int m_kid;
}

public struct PlayerBrief
{
    public int m_user_id;
    public int m_alliance_id;
    public int m_alliance_position_id;
    public string m_user_name;
    public int m_city_pos;
    public long m_force;
    public long m_force_kill;
    public int m_level;
    public int m_svr_id;
    public int m_kingdom_id;
    public long m_last_online_time;
    public int m_player_icon_id; //玩家图标id,更换图标界面icon
    public string m_player_icon_name;    //玩家图标名称,更换图标界面icon
    public bool m_is_on_line;//玩家是否处于在线状态
    public int m_beg_alliance_id;
    public long m_cur_loyalty;
    public long m_total_loyalty;
    public long m_cost_loyalty;
    public int m_event_score;
    public long m_contribute_tech_point; //! 对研究所的贡献值（研究加速：秒）

    public long m_contribute_speedup_time;//!加速时间

    public int m_contribute_rank;
}

/// <summary>
/// The largest record here: copying a PlayerDetail copies each of its many value fields, while
/// m_stat_data and the other class-typed fields remain shared between the copies.
/// </summary>
public struct PlayerDetail
{
    public int m_svr_id;
    public int m_kindom_id;
    public int m_csid;
    public int m_user_id;
    public string m_user_name;
    public string m_alliance_name;
    public string m_alliance_nick_name;
    public int m_alliance_id;
    public int m_alliance_position_id;
    public long m_last_online_time;
    public bool m_is_on_line;
    public int m_status;
    public long m_exp;
    public long m_level_up_exp;
    public int m_level;
    public long m_force;
    public long m_force_got;
    public long m_force_kill;
    public int m_beg_alliance_id;
    public long m_today_loyalty;
    public long m_cur_loyalty;
    public long m_total_loyalty;
    public long m_cost_loyalty;
    public long m_daily_loyalty;
    public int m_vip_point;
    public int m_vip_level;
    public int m_real_vip_level;
    public int m_vip_stage;
    public long m_vip_end_time;
    public int m_player_icon_id; //玩家图标id,图标勋章区域icon
    public string m_player_icon_name;    //玩家图标名称,图标勋章区域icon
    public int m_city_pos;
    public int m_age;
    public int m_birthday;
    public int m_purple_coin_num;
    public bool m_can_invite;
    public bool m_hero_plan_id;
    public int m_remain_point;
    public int m_total_point;
    public long m_cur_level_exp;   //当前等级积累的经验
    public long m_next_level_exp;

    public int m_top_level;

    public string m_user_icon_name;    //玩家头像标识,用于资源获取
    public string m_hero_name;
    public int m_hero_lv;
    public int m_hero_status;
    public int m_hero_skin_id;
    public int m_hero_icon_id;
    public string m_hero_icon_name;

    public int m_reinforce_queue_limit;
    public int m_reinforce_queue_num;
    public int m_reinforce_limit;
    public int m_reinfoce_num;

    public bool m_is_super_king;

    /// <summary>
    /// Null in a default PlayerDetail, and each List&lt;long&gt; value is a separate reference too,
    /// so the dictionary and the list for a key must both exist before a number is added. Indexing
    /// with an absent key throws KeyNotFoundException, so TryGetValue suits keys that may be
    /// missing.
    /// </summary>
    public Dictionary<int, List<long>> m_stat_data;

    public JSONObject m_equip_json;

    public bool m_has_dragon;
    public string m_hero_icon_name_big;

    public string m_city_name;
    public int m_castle_level;

    public HeroCaptorBrief m_hero_captor_brief;

    public SuperKingdomScore m_sk_score;

    public bool m_is_overlord;

    public bool m_is_governor;

    public int m_iron_throne_pos_id;

    public IronThroneOverlordScore m_iron_throne_overlord_score;
};

public struct PlayerItem
{
    public int m_id;
    public int m_category;
    public string m_name;
    public bool m_can_use_direct;
    public int m_own;
    public string m_desc;
    public int m_display_order;
    public int m_function_type;
    public string m_icon_name;
    public int m_icon_id;
    public int m_icon_type;
};

public struct PlayerLanguageItem
{
    public int m_id;
    public int m_status;
    public string m_name;
    public string m_icon_name;
}

public struct PlayerMail
{
    public PlayerId m_player_id;    // 角色id
    public bool m_star;
    public string m_playname;
    public int m_cur_page;       //当前情况
    public int m_total_num;      // 总数

    public int m_unread_num;     // 未读数量

    /// <summary>
    /// Messages are MailChat structs, so list[i].m_is_gift_collect = true does not compile; to
    /// change one, read list[i], edit the copy and assign it back.
    /// </summary>
    public List<MailChat> m_mail_detail_list;

    public long m_receive_id;

    public bool m_block;
}

public struct PlayerStatement
{
    public int m_task_id;
    public int m_pre_character_id;
    public string m_statement_desc;
}

/// <summary>
/// m_status and m_relate_type are plain ints; since QUEST_RELATE_TYPE is internal, no public field
/// of this public struct could take that type.
/// </summary>
public struct QuestDetail
{
    public int m_id;
    public string m_short_desc;
    public string m_desc;
    public int m_status;
    public string m_icon_name;
    public string m_name;
    public int m_relate_id;
    public int m_objective_value;
    public List<Reward> m_reward_list;
    public int m_relate_type;
    public int m_character_id;
    public int m_reward_get_type;  // 领取类型 (byte)0：金币，1：议会勋章
}


/// <summary>
/// 联盟任务
/// </summary>
public struct Quest
{
    public int m_id;
    public string m_name;
    public int m_status;
    public int m_recommend_order;
    public string m_icon_name;
}

public struct NormalEquip
{
    /// <summary>
    /// The only field; a default NormalEquip has it false.
    /// </summary>
    public bool m_is_mat_meeted;
}
