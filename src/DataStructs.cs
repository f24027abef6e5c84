using UnityEngine;

public enum DRAGON_ADDITIONAL_ATTACK_TYPE
{
    /// <summary>
    /// PREPARE sits below zero so that it stays apart from every real attack kind, which count up
    /// from NORMAL.
    /// </summary>
    PREPARE = -1,
    NORMAL = 0,
    CRIT = 1,
    HEAVY = 2,
    RAID = 3,
    DOUBLE = 4,
}

public enum DURABILITY_STATUS
{
    /// <summary>
    /// The sign gives the direction of the change: below zero for loss, zero for no change, above
    /// zero for gain.
    /// </summary>
    REDUCE = -1,
    NORMAL = 0,
    ADD = 1,
}

public enum EQUIP_CATEORY
{
    NORMAL = 0,
    SOUL = 1,
}

public enum EQUIP_STATUS
{
    NORMAL = 0,    
    NO_EQUIP = 1,
    LOCK = 2,
}

public enum EQUIP_POS
{
    ALL = 0,
    HEAD = 1,
    CHEST = 2,
    LEG = 3,
    WIDGET1 = 4,
    TAIL = 5,
    WIDGET2 = 6,
    WIDGET3 = 7,
    /// <summary>
    /// END is one past the last slot, so loops over the real slots run from HEAD up to but not
    /// including END; ALL is zero and marks every slot rather than a place on the dragon.
    /// </summary>
    END = 8,
}

public enum EQUIP_SUIT_FILTER_CATEORY
{
    NOT_SUIT = 0,
    SUIT = 1,
    BOTH = 2,
}

public enum EQUIP_SUIT_TYPE
{
    NONE = 0,
    FIVE_SUIT = 1,
    SEVEN_SUTI = 2,
}

/// <summary>
/// The values are powers of two, so a status can hold several flags at once; test one with a
/// bitwise AND, since NORMAL as zero cannot be tested that way.
/// </summary>
public enum EQUIPMENT_STATUS
{    
    NORMAL = 0,    
    UPGRADING = 1,
    ON_HERO = 2,        
    LOCK = 4,
    EMPTY = 8,
    SHOW_UPGRADE = 16,
	CAN_UPGRADE = 32,
}


/// <summary>
/// This enum holds a count, not a set of states: an equipment piece takes at most this many
/// crystals, and code reads the limit by casting the member to int.
/// </summary>
public enum EQUIP_CRYSTAL
{
    MAX_CRYSTAL_NUM=5,
}

public enum EQUIP_FORGE_TYPE
{
    NORMAL_FREE = 0,
    SOUL_MYSTERY = 1,
    SOUL_FREE = 2,
}

public enum DRAGON_STATUS
{
    NORMAL = 0,
    MARCHING = 1,
    DEAD = 2,
    BEING_ESCORT = 3,       // 运送中
    WAIT_KILL = 4,          // 等待讨伐
	WAIT_RELEASE = 5,       // 等待释放
}

public enum DRAGON_SKILL_TYPE
{
    NORMAL = 0, // 普通技能
    MONSTER = 1, // 古龙技能
}

// 战斗回放用的，不定死类型(服务器传过来的数据)：
public enum DRAGON_FIGHT_STATUS
{
    NORMAL = 0,
    HIT = 1,
    HIT_BACK = 2,
    HIT_FINISH = 3,
    DEAD = 4,
    ELITE_APPEAR = 5,  // 精英怪出现
    BREAK_PROTECT = 6, // 突破无敌状态
	BATTLE_FIGHTING = 7,	// 战斗中
}

/// <summary>
/// Only the skin with this id has a name here; other skin ids are read as plain integers from
/// DragonSkin.m_id.
/// </summary>
public enum DRAGON_SKIN
{
    CHINESE_DRAGON = 7,
}


public enum DRAGON_EQUIP_TYPE
{
    SELF = 0,
    AL_MEMBER = 1,
    AL_REQUEST = 2,
    OTHER = 3,
}

/// <summary>
/// m_status holds a DRAGON_STATUS value stored as an int, so it must be cast before comparing;
/// m_target_pos_id and m_target_sid matter only while the dragon is marching or being escorted.
/// </summary>
public struct DragonDetail
{
    public string m_name;
    public int m_level;
    public int m_top_level;
    /// <summary>
    /// The exp fields are long so that large totals at high levels do not overflow.
    /// </summary>
    public long m_exp;
    public long m_cur_level_exp;
    public long m_next_level_exp;
    public int m_icon_id;
    public int m_skin_id;
    public string m_icon_name;
    public string m_icon_big;
    public int m_user_id;
    public int m_status;
    public int m_target_pos_id;
    public int m_target_sid;
    public int m_plan_id;
    public JSONObject m_equip_json;
    public HeroCaptorBrief m_hero_captor_brief;
}

public struct DragonBrief
{
    public string m_name;
    public int m_level;
    public int m_icon_id;
    public string m_icon_name;
    public string m_icon_big;
    public int m_skin_id;
}

public struct  DragonPlanDetail
{
    public int m_cur_plan_id;
    public string m_cur_plan_name;
    public System.Collections.Generic.List<DragonPlanBrief> m_plan_brief_list;
}

public struct DragonSkin
{
    public int m_id;
    public int m_idx;
    public string m_name;
    public bool m_is_using;
    public bool m_is_own;
    public int m_version;
    public long m_begin_time;
    public long m_last_time;
    public long m_end_time;
    public string m_dragon_icon_name;
    public string m_dragon_small_icon_name;
    public int m_iap_id;
    public System.Collections.Generic.List<BuffReward> m_buff_list;
}

public struct EquipFruitBrief
{
    public int m_type;
    public int m_hole_num;
}

public struct EquipFruitInfo
{
    public long m_id;
    public int m_num;
    public int m_self_num;
    public int m_equipment_id;    
    public string m_icon_avatar;
    public EquipBuffBrief m_buff;
}

public enum PUSH_BUFF_TYPE
{
    NO_MYSTERY_ATTR_WHITE = 0,
    NO_MYSTERY_ATTR_GREEN = 1,
    HAS_MYSTERY_ATTR_WHITE = 2,
    HAS_MYSTERY_ATTR_GREEN = 3,
}

public struct DragonAttackReward
{
    public Reward m_reward;
    public bool m_is_special;
}

public struct DragonAttackRewardItem
{
    public int m_reward_rate;           // 稀有度
    public bool m_is_drop_effect;       // 是否掉落表现
    public Reward m_reward;             // 奖励对象
}

/// <summary>
/// The combo percent fields are whole numbers, so 150 means the attack deals one and a half times
/// normal damage.
/// </summary>
public struct DragonAttackInfo
{
    public int m_normal_attack_num;
    public int m_crit_attack_num;
    public int m_combo_level;
    public int m_combo_attack_percent;
    public bool m_is_crit;
    public int m_max_combo_num;
    public int m_cur_combo_num;
    public int m_cur_combo_attack_percent;
    public int m_next_combo_attack_percent;
    public int m_cur_al_combo_attack_percent;
}

public enum DragonAttackStatus
{
    NORMAL = 0,
    VIOLENT = 1,
}

public enum DragonTrialStatus
{
    CLOSE = 0,
    PREVIEW = 1,
    OPEN = 2,
}

public enum DragonActionStatus
{
    FLYING = 0,
    STANDING = 1,
    RUNNING = 2,
    TURNNING = 3,
    TOUCHING = 4,
}

public struct CollectEffectParam
{
    public Vector3 screen_pos_start;
    public System.Collections.Generic.List<Vector3> screen_pos_start_list;
    public Vector3 scale_start;
    public Vector3 screen_pos_end;    
    public System.Collections.Generic.List<Reward> reward_list;
    public System.Collections.Generic.List<BuffReward> buff_list;    
    public bool play_immediately;
    public bool m_is_lucky_bag;
    public bool m_end_pos_need_move;
}

public struct CollectEffectBrief
{        
    public int collect_efffect_type;
    public Vector3 screen_pos_start;
    public Vector3 scale_start;
    public Reward reward;
    public string icon_name;
    public string m_prefab_name;
    public Vector3 screen_pos_end;
    public int m_collect_count;
    public Vector3 init_wrold_pos_end;
    public bool play_immediately;
    public Vector3 m_dragon_trial_pos;
    public bool m_end_pos_need_move;
}

/// <summary>
/// These values must match the numbers the server sends, so new entries need explicit values and
/// existing ones must never be renumbered.
/// </summary>
public enum EMoveCityType
{
	EN_MOVE_CITY_TYPE__UNKNOWN = 0,   //未知
	EN_MOVE_CITY_TYPE__KINGDOM_MOVE = 1,		// 王国迁城
	EN_MOVE_CITY_TYPE__KINGDOM_RANDOM_MOVE = 2,		// 王国随机迁城
	EN_MOVE_CITY_TYPE__KVK_MOVE = 3,		// 跨服战迁城
	EN_MOVE_CITY_TYPE__NEW_PLAYER_MOVE = 4,		// 新手迁城
	EN_MOVE_CITY_TYPE__RETURN_MOVE = 5,		// 回归迁城
	EN_MOVE_CITY_TYPE__IMMIGRAND_MOVE = 6,		// 移民
    EN_MOVE_CITY_TYPE__SKVK_MOVE = 7,  // 新的跨服战 SuperKvk，嗯也就是kvk2.0了
	EN_MOVE_CITY_TYPE__EVENT_SVR_MOVE = 8, // 城市战报服聚能互动的迁城，这种迁城业务不需要人工设置条件，只需要在一个服务器中操作一次即可。
	EN_MOVE_CITY_TYPE_AVA_MOVE = 9, //国战天坑之殇 迁城
	//游戏中不要判断大于2的，小于2的有游戏中使用，大于2的有专门的服务器处理，没经过客户端互动
	EN_MOVE_CITY_TYPE__IRON_THRONE_MOVE = 10,   //铁王座挖出来的宝石复活 
};

public struct DragonTrialMonster
{
    public int m_total_attack_times;
    public int m_cur_attack_times;
    public int m_monster_id;
    public int m_monster_type;
    public bool m_has_lucky_bag;
    public Reward m_cur_reward;
    public System.Collections.Generic.List<Reward> m_reward_list;
    public System.Collections.Generic.List<Reward> m_total_reward_list;
}

public struct DragonTrialBaseInfo
{
    public bool m_can_free_attack;
    public int m_can_free_attack_times;
    public string m_lucky_bag_icon_name;
    public long m_next_free_time;
    public long m_attack_cost;
    public int m_cur_status;
    public bool m_has_rage_mode;
    public long m_dragonshard_own;
    public bool m_is_dragon_trial_open;
    public int m_dragon_trial_status;
    public long m_dragon_trial_end_time;
    public long m_dragon_trial_open_time;
    public bool m_player_has_dragon;
}

/// <summary>
/// The members have no explicit values, so each one's number is its position; inserting a member in
/// the middle renumbers the ones after it and changes which saved setting each one maps to, so new
/// members go at the end.
/// </summary>
public enum ConfigType
{
    REMOTE_NOTIFICATION,
    SOUND,
    MUSIC,
    LANGUAGE,
    TRANSLATE,
    URL_TYPE,
    VERSION,
    ACCOUNT,
    IS_ACCOUNT_REPLACE,
    MAIN_SCENE_BUBBLE,
    USE_QUICK_LOGIN,
    QUICK_LOGIN_KEY,
    MAIN_SCENE_TASK,
    MAIN_SCENE_RALLY_WAR,
    MAIN_SCENE_ATTACK,
    ATTACK_ANIMATION,
    MAIN_SCENE_BROADCAST,
    FORGE_SCROLL_NUM,
    RALLY_WAR_ANIMATION,    
    MAX_MAP,
    BIG_LUCKY_BAG,
    DRAGON_TRIAL_ATTACK,
    DRAGON_VIOLENT_TRIAL_ATTACK,
    WORLD_CHAT_VIEW_TIME,
    ALLIANCE_CHAT_VIEW_TIME,
    /// <summary>
    /// Holds the id of the last account that logged in, so that login can be resumed for that
    /// account.
    /// </summary>
    LAST_UID,	// last uid the user logged in
	MetaMD5,
    BLOG_LAST_READ_TIME_LIST, // 战报的时间戳
    KVK_EVNT_ANIM_OPEN, // kvk匹配成功动画服务器开关
    FirstStartGame,
    CASTLE_LEVEL,
    MetaVersion,    //Meta文件版本号
    SOCKET_HOST,    // the game server's host the client connects to (settings.json)
    SOCKET_PORT,    // the game server's port
}

public struct DragonEquipPos
{
    public int m_pos;
    public int m_status;
    public long m_svr_equip_id;
}

public struct DragonEquip
{
    public DragonEquipPos m_equip_pos;
    public DragonSvrEquipment m_svr_equip;
}

public struct DragonSvrEquipment
{
    public long m_svr_equip_id;
    public int m_id;
    public long m_end_time;
    public System.Collections.Generic.List<Matter> m_crystal_list;
    public System.Collections.Generic.List<EquipBuffBrief> m_buff_list;
    public System.Collections.Generic.List<EquipBuffBrief> m_mystery_buff_list;
    public GameEquipment m_ge;
    public int m_level;
}

public enum DATA_TYPE
{
    WAR_DATA = 0,
    STRENGTH = 1,
    HERO_ATTRIBUTE = 2,
    RESOURCE = 3,
    OTHER = 4,
    RANK = 5,
}

/// <summary>
/// Every code is negative so that it cannot be mistaken for a count of parsed records, which is
/// zero or more.
/// </summary>
public enum DATA_ERROR
{
    PARAM_NULL = -1,
    PARSE_NULL = -2,
    HEADER_NULL = -3,
    NO_RET_CODE = -4,
    NO_RET_TIME = -5,
    NO_DATD = -6,
}

/// <summary>
/// m_left is kept apart from m_max and m_used; when all three are filled, m_max equals m_used plus
/// m_left, as with 100 = 60 + 40.
/// </summary>
public struct CityWallSpace
{
    public int m_max;
    public int m_used;
    public int m_left;
}

public struct CityWallTrain
{
    public int m_id;
    public string m_name;
    public int m_num;
    public long m_action_id;
    public string m_icon_name;
    public int action_btn_type;
}

public struct CityWallDetail
{
    public int m_id;
    public string m_name;
    public string m_desc;
    public int m_own;
    public long m_time_cost;
    public int m_max_train_num;
    public int m_max_population_num;
    public long m_max_train_time;
    public System.Collections.Generic.List<Requirement> m_requirement;
    public CityWallAttribute m_attribute;
    public int m_requirement_status;
    public string m_icon_name;
}

public struct CityWallBrief
{
    public int m_id;
    public string m_name;
    public string m_desc;
    public int m_own;
    public bool m_can_train;
    public int m_category;
    public int m_display_order;
    public string m_icon_name;
    public string m_category_icon_name;
    public int m_tier;
    public int m_ethnicity;
}

public struct CityWallAttribute
{
    public int m_category;
    public int m_star_health;
    public int m_star_attack;
    public int m_star_denfense;
    public int m_star_speed;
    public int m_load;
    public int m_tier;
    public bool m_can_train;
    public int m_force;
    public int m_upkeep;
    public string m_weak_vs;
    public string m_strong_vs;
    public string m_category_desc;
    public int m_display_order;
}
// Repeat of Requirement in Requirement.cs (the copy the callers read, which stays in).
#if REPEATED_DEFINITION

public struct Requirement
{
    public int m_type;
    public long m_id;
    public long m_num;
    public bool m_display;
}
#endif

public struct Chest
{
    public int m_id;
    public int m_type;
    public string m_name;
    public string m_desc;
    public int m_get_type;
    public int m_price;
    public int m_sale_price;
    public bool m_is_sale;
    public int m_own;
    public bool m_can_buy;
    public string m_icon_name;
    public System.Collections.Generic.List<Reward> m_reward_list;
    public int m_function_type;
    public System.Collections.Generic.List<int> m_open_item_list;
    public int m_display_order;
    public System.Collections.Generic.List<int> m_advance_open_id;
}

public struct ChatGroup
{
    public long m_id;
    public string m_name;
    public long m_owner_id;
    public string m_owner_name;
    public bool m_is_favor;    
    public int m_member_num;
    public string m_channel_id;
}
// Repeat of CHAT_SELECT_TYPE in CHAT_SELECT_TYPE.cs (the members the callers name, which stays in).
#if REPEATED_DEFINITION

public enum CHAT_SELECT_TYPE
{
    NONE,
    SELECT_COMPLEX,
	SELECT_COMPLEX_NO_TITLE,
    SELECT_COMPLEX_SINGLE,
    SELECT_SINGLE,
    SELECT_MULTI,
    SELECT_MULTI_STRING_PARAM  
}
#endif

/// <summary>
/// m_call_back names the handler as a string, and m_call_back_param is passed back to it when a
/// selection is made; m_limit_min and m_limit_max bound how many entries may be chosen.
/// </summary>
public struct ChatSelectParams
{    
    public CHAT_SELECT_TYPE m_type;
    public int m_limit_max;
    public int m_limit_min;    
    public object m_primary_content;
    public object m_secondary_content;    
    public string m_call_back;    
    public object m_call_back_param;
    public bool m_need_group_member;
    public string m_primary_title;
    public string m_secondary_title;    
    public string m_primary_btn_desc;    
    public bool m_can_multi_select;
    public string m_limit_desc;
}

/// <summary>
/// m_remain_num is the purchase limit minus what has already been bought, read only when
/// m_has_limit is set; a limit of 5 with 2 bought leaves 3.
/// </summary>
public struct DiscountItem
{
    public int m_idx;
    public int m_type;
    public int m_id;
    public int m_num;
    public long m_origin_price;
    public long m_sale_price;
    public long m_limit_buy_num;
    public long m_already_bought_num;
    public long m_remain_num;
    public bool m_has_limit;
    public long m_self_own;
    public string m_name;
    public string m_desc;
    public string m_icon_name;
}

public struct DiscountEventDetail
{    
    public long m_begin_time;
    public long m_end_time;
    public System.Collections.Generic.List<DiscountItem> m_item_list;
}

public struct DiscountEventPeriod
{
    public long m_begin_time;
    public long m_end_time;
}

/// <summary>
/// As with city wall space, m_total is meant to equal m_used plus m_left.
/// </summary>
public struct ConsulateSpace
{
    public long m_used;
    public long m_left;
    public long m_total;
}

public enum EDIT_BUILDING_TYPE
{
    BUILD = 0,
    SMALL_DECORATION = 1,
    MEDIUM_DECORATION = 2,
    LARGE_DECORATION = 3,
    HUGE_DECORATION = 4,
}

public enum EDIT_STATUS
{
    FREE_EDIT = 0,
    SINGLE_EDIT = 1,
}

public struct DecorationSeriesBrief
{
    public int m_id;
    public System.Collections.Generic.List<int> m_decoration_list;
    public int m_displayorder;
    public long m_new_end_time;
    public string m_icon_name;
    public string m_desc;
    public string m_name;
    public string m_short_desc;
}

public struct CrystalPlan
{
    public int m_id;
    public string m_plan_name;
    public bool m_is_crystal_meet;
    public System.Collections.Generic.List<Matter> m_crystal_list;
}

public struct CastleSkin
{
    public int m_id;
    public int m_idx;
    public string m_name;
    public bool m_is_using;
    public bool m_is_own;
    public int m_version;
    public long m_begin_time;
    public long m_last_time;
    public long m_end_time;
    public string m_castle_icon_name;
    public string m_city_icon_name;
    public int m_iap_id;
    public System.Collections.Generic.List<BuffReward> m_buff_list;
}

/// <summary>
/// The promotion types count up from zero, and NONE sits at 100 so that new types can be added
/// without reaching it.
/// </summary>
public enum ENUM_IAP_PROMOTE_TYPE
{
    IAP_PROMOTE_FIRST,
    IAP_PROMOTE_SINGLE,
    IAP_PROMOTE_MULTI,
    IAP_PROMOTE_ACCUM,
    IAP_PROMOTE_CHANCE,
    IAP_PROMOTE_LIMITE,
    NONE = 100,
}

public enum DIG_GEM_MINE_STATUS
{
    FREE = 0,
    DIGGING = 1,
    FINISH = 2,
}

/// <summary>
/// INVAILD is -1 so that every real site type, counting up from zero, stays apart from it.
/// </summary>
public enum ENCAMP_TYPE
{
    INVAILD = -1,
    SUPER_THRONE = 0,
    THRONE = 1,
    FORTRESS = 2,
    IRON_THRONE = 3,
    CAPITAL = 4,
    BUFF_BUILDING = 5,
}

public struct DisplayRely
{
    public int m_type;
    public int m_id;
    public long m_min_num;
    public long m_max_num;
}

internal enum ENUM_GAMECENTER_OPERATOR
{
    OPEN_LEADER_BOARD,
    OPEN_ACHIEVEMENT,
    LOG_IN,
    FINISH_ACHIEVEMENT,
    REPORT_SCORE,

    UNKOWN,
}

/// <summary>
/// UNCHANGE keeps the current guide state rather than setting it to NO or YES.
/// </summary>
public enum ENUM_GUIDE_STATUS
{
    NO,
    YES,
    UNCHANGE,
}
