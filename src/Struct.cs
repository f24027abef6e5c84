using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

/// <summary>
/// Description of one equipment entry. Being a struct, each assignment copies its value fields, but
/// the List fields still point to the same list objects, so a change through one copy shows in the
/// others.
/// </summary>
public struct GameEquipment
{
    public int m_id;
    /// <summary>
    /// The field name is spelled this way; any lookup by field name has to use the same spelling.
    /// </summary>
    public EquipmentBasic m_baisc;
    public int m_category;
    public int m_pos;
    public int m_level;
    public int m_type;
    public int m_suit_id;
    public int m_require_level;
    public int m_series_id;
    public int m_cost_gold;
    public long m_base_time;
    public int m_display_order;
    public bool m_is_meeted;
    public bool m_is_mat_meeted;
    public bool m_is_soul_meeted;
    public bool m_is_fragment_meeted;
    public bool m_is_dragon_lv_meeted;
    public List<Requirement> m_require_list;
    
    public int m_forge_level;
    public long m_effect_time;
    public object m_param;
    /// <summary>
    /// Nested list: each inner list holds one group of buffs.
    /// </summary>
    public List<List<EquipBuffBrief>> m_buff_list;
    public int m_soul_type;
    public List<int> m_scroll_type;
    public int m_theme_id;
    public int m_scroll_id;
    public List<int> m_buff_attr_dic;
    public List<Requirement> m_resolve_require_list;
}

/// <summary>
/// 装备信息
/// </summary>
public struct HeroSvrEquipment
{
    public long m_svr_equip_id;
    public int m_id;
    public long m_end_time;
    
    public List<Matter> m_crystal_list;
    public List<EquipBuffBrief> m_buff_list;
    public List<EquipBuffBrief> m_mystery_buff_list;
    /// <summary>
    /// A struct field, so changing it on a copy of this struct does not change the original.
    /// </summary>
    public GameEquipment m_ge;
}

public struct FreeMapInfo
{
    public int m_id;
    public int m_size;
    public string m_icon;
}

public struct FreeMapCollect
{
    public int m_resource_id;           //!< ID
    public int m_resource_num;          //!< 资源数量
    public long m_end_time;             //!< 结算时间
}

public enum HELP_INFO_SRC_TYPE : int
{
    /// <summary>
    /// The first group is hex-valued from 0x3E8 (1000) to 0x3F2 (1010), one per value.
    /// </summary>
    BUILDING = 0x3E8,
    RESEARCH = 0x3E9,
    SKILL = 0x3EA,
    CRYSTAL = 0x3EB,
    EQUIPMENT = 0x3EC,
    RESOURCE_WILD = 0x3ED,
    MONSTER_SKILL = 0x3EE,
    DRAGON_SKILL = 0x3EF,
    TEXT = 0x3F0,
    AL_RESEARCH = 0x3F1,
    ALLIANCE_BUILDING = 0x3F2,
    /// <summary>
    /// These values restart at 0, separate from the 0x3E8-based group above, so the two groups of
    /// values never collide.
    /// </summary>
    ALLIANCE = 0,
    ALLIANCE_STORE = 1,
    ALLIANCE_CATALOG = 2,
    ALLIANCE_GIFTS = 3,
    ALLIANCE_HELP = 4,
    DAILY_QUEST = 5,
    ALLIANCE_QUEST = 6,
    VIP = 7,
    RANK = 8,
    ALLIANCE_RANK = 9,
    HOW_TO_PLAY = 10,
    HERO_SKILLS = 11,
    MATERIAL_LOTTERY = 12,
    FORGE_NORMAL = 13,
    FORGE_SOUL = 14,
    FORGE_COMPOSE = 15,
    FORGE_BAG = 16,
    BUILDING_WATCHTOWER = 17,
    RESEARCH_32 = 18,
    WILD_RESOURCE_STATION = 19,
    WILD_EMPTY_SPACE = 20,
    ACTIVE_QUEST = 21,
    LOTTERY = 22,
    ACTIVITY_LOTTERY = 23,
    TASK = 24,
    THRONE_TILE = 25,
    THRONE_DETAIL = 26,
    CAPITAL = 27,
    CAPITAL_DETAIL = 28,
    MONSTER = 29,
    MONSTER_NEST = 30,
    PLAYER_INFO = 31,
    LORD = 32,
    FORGE_SCROLL_TYPE = 33,
    FORGE_SCROLL_THEME = 34,
    FORGE_FORGING = 35,
    BOOST_HELP = 36,
    /// <summary>
    /// Value 37 is skipped here, and further gaps follow (39-41, 60, 71); a value added to fill a
    /// gap takes that number, so it must not clash with any other member.
    /// </summary>
    FORGE_DESIGN = 38,
    REPORT_BONUS = 42,
    RALLY_WAR = 43,
    HERO_DESC = 44,
    ALLIANCE_INVITE = 45,
    ALLIANCE_ASSISTANCE = 46,
    BOUNTY_INFO = 47,
    MYSTERY_SHOP = 48,
    GREENSEER_SATTUS = 49,
    BIG_LUCKY_BAG = 50,
    LORD_SKILL = 51,
    WILD_INFO_NORMAL = 52,
    WILD_INFO_LAKE = 53,
    WILD_INFO_SWAMP = 54,
    WILD_INFO_MOUNTAIN = 55,
    THRONE_RESEARCH = 56,
    DRAGON_TRIAL = 57,
    WILD_IDOL = 58,
    WILD_THRONE = 59,
    DISPATCH_RULES = 61,
    THEME_EVENT = 62,
    NEXT_VIP_STAGE = 63,
    GEM_MINE = 64,
    COMBAT_MODE = 65,
    IAP_SUPPORT = 66,
    BETTING_DETAIL = 67,
    CASTLE_SKIN = 68,
    DRAGON_SKIN = 69,
    DRAGON_RANSOM = 70,
    BIRTHDAY = 72,
    WILD_SUPER_THRONE = 73,
    SUPER_MANOR_MAIN = 74,
    DARK_FORCE_NEST = 75,
    DARK_BOSS_KILLED = 76,
    /// <summary>
    /// The underlying numbers are what get stored and compared, so renaming a member is harmless
    /// but renumbering one changes which entry it means.
    /// </summary>
    TITLE_INFO=77,
    BLACK_MARKET=78,
    TRADE_FAIR = 79,
    MAPTILE_BLACK_MARKET = 80,
    ALTAR_REVIVE = 81,
    VIP_FORGE = 82,
    CHAT = 83,
    TROOP_PRESET = 84,
    RECHARGE_EVENT = 85,
    AUCTIONS = 86,
    ALLIANCE_FORTRESS = 87,
    FORTRESS = 88,
    IRON_THRONE = 89,
    DISCOUNT_EVENT = 90,
    CRYSTAL_SUIT = 91,
    IRON_THRONE_DETAIL = 92,
    REFINE_MEDICAMENT = 93,
    ACTIVE_MEDICAMENT = 94,
    STRIPE_CORE = 95,
    ALLIANCE_RESEARCH=96,
    ALLIANCE_BUILDING_HELP=97,
    ALLIANCE_TECH_HELP=98,
    BUFF_BUILDING_HELP=99,
    RESOURCE_BUILDING_HELP=100,
}

/// <summary>
/// How a help page lays out its content: text only, a single level, several levels, equipment
/// levels, or buffs over several levels.
/// </summary>
public enum HELP_INTO_DISPLAY_TYPE : int
{
    TXT_ONLY = 0,
    LEVEL_SINGLE = 1,
    LEVEL_MUTI = 2,
    LEVEL_EQUIPMENT = 3,
    MUTI_LEVEL_BUFF = 4,
}

public struct HelpItem
{
    public string m_title;
    public string m_content;
}

public struct BuildQueue
{
    public int m_build_queue_id;
    public int m_owner_id;
    public int m_Id;
    public int m_initQueues;
    public int m_addQueues;
    public int m_maxQueues;
    public long m_baseUnlockTime;
    public long m_addUnlockTime;
    public long m_maxUnlockTime;
};

public struct HotelBrief
{
    public float m_march_speed_rate;
    public float m_reinforce_speed_rate;
}

/// <summary>
/// Which side of the trade listing to show: everyone's goods or the player's own.
/// </summary>
public enum GOODS_OWN_TYPE : int
{
    PUBLIC = 0,
    MINE = 1
}

/// <summary>
/// One trade listing; the buyer fields describe who bought it and the owner fields describe who
/// listed it.
/// </summary>
public struct Goods
{
    public long m_trade_id;
    public int m_reward_type;
    public int m_reward_id;
    public int m_num;
    public int m_status;
    public int m_currency_type;
    /// <summary>
    /// Price per unit; m_total_price is kept as a separate field, so the code that fills it decides
    /// whether it equals price times count.
    /// </summary>
    public long m_unit_price;
    public long m_expired_time;
    public int m_market_type;
    public int m_market_sid;
    public int m_goods_category;
    public int m_buyer_uid;
    public string m_buyer_name;
    public int m_buyer_ksid;
    public string m_buyer_al_nick;
    public int m_owner_uid;
    public string m_owner_name;
    public int m_owner_ksid;
    public string m_owner_al_nick;
    public Matter m_matter;
    public long m_total_price;
}

/// <summary>
/// Keys for server tuning values. Each number is an index into the tuning table, so it must match
/// the server's table and cannot be renumbered; the gaps in the numbering are keys not listed here.
/// </summary>
public enum GAME_BASIC_FACTOR
{
    ALLIANCE_HELP_BONUS_FUND      = 0,            //联盟帮助获得联盟资金的比例
    ALLIANCE_LOYALTY_EVERY_INTERVAL = 3,          //联盟对成员加贡献的间隔时间(fatcor:有效忠度加成的联盟成员数/间隔时间(分钟))
    FIRST_JOIN_ALLIACNCE_GEM      = 5,            //成员第一次加入联盟，获得的金砖数
    /// <summary>
    /// The comment describes a per-minute limit on alliance mails, not a member count; read the
    /// value accordingly.
    /// </summary>
    ALLIANCE_MEMBER_MAX_NUM       = 7,            //1分钟内，联盟邮件发送的成员数不能超过此数目
    FUEL_BASE_PRODUCTION          = 10,           //每小时燃料基础产量
    OIL_BASE_PRODUCTION           = 11,           //每小时石油基础产量      
    IRON_BASE_PRODUCTION          = 12,           //每小时钢铁基础产量
    CASH_BASE_PRODUCTION          = 13,           //每小时现金基础产量
    URANIUM_BASE_PRODUCTION       = 14,           //每小时铀基础产量
    TITANNIUM_BASE_PRODUCTION     = 15,           //每小时钛基础产量
    EXP_PER_BUILDING_TIME         = 16,           //建筑升级的经验 每秒获得经验
    EXP_PER_TRAIN_TIME            = 17,           //军队训练的经验 每秒获得经验    
    RESOURCE_PER_GEM              = 18,           //金砖换算资源的比例
    MAX_RESEARCH_LEVEL            = 21,           //科技最大等级
    WAR_DEFENSE_FACTOR            = 22,           //战争防御系数 
    DEFAULT_TROOP_NUM             = 24,           //新加入联盟的城市默认驻防的援兵数量
    ALLIANCE_CREATE_CASTLE_LEVEL  = 25,           //创建联盟需要城堡等级
    PEACE_TIME_LAST               = 26,           //新号保护罩时间
    BROKE_PROTECTED_LEVEL         = 29,           //打破新手保护罩的等级
    SHOW_GUIDE_BTN                = 31,           //显示引导按钮
    SHOW_QUEST_GUIDE              = 32,           //显示引导任务
    MAX_INSTANT_GEM               = 33,           //一次性兑换金砖的最大数量
    FREE_INSTANT_TIME             = 37,           //免费加速时间
    EQUIPMENT_UNLOCK_LEVEL_WIDGET2= 39,           //装备栏解锁等级：饰品
    LOTTERY_OPENALL_GEM_COST      = 42,           //抽奖打开所有的钻石花费
    LOTTERY_STONE_COST            = 43,           //抽奖聚灵需要的钻石花费
    CHANG_ALLI_FLAG_GEMS          = 46,           //修改联盟旗帜花费的金砖
    DAILY_TASK_LIMIT              = 47,           //每日奖励次数
    RESOURCES_COLLECT_INTERVAL    = 48,           //采集资源时间间隔
    RESOURCES_COLLECT_PROP        = 49,           //资源采集比率
    GEM_COLLECT_INTERVAL          = 50,           //采集金砖时间间隔
    GEM_COLLECT_NUM               = 51,           //采集金砖数量
    CHANGE_ALLIANCE_NAME_PRICE    = 52,           //联盟改名花费
    CHANGE_ALLIANCE_NICKNAME_PRICE= 53,           //联盟简称改名花费
    PROTECT_REMOVE_AGE            = 54,           //新手保护罩解除流言时间
    /// <summary>
    /// A value of 0 turns the swing off entirely.
    /// </summary>
    HERO_MUTI_ATTACK_INTEVAL      = 55,           //主将挥舞动作的间隔,小于动画间隔 单位秒 如果为0则不使用挥舞
    HERO_DEFAULT_ATTACK           = 56, 	        //主将默认攻击力
    HERO_DEFAULT_MUTI_ATTACK      = 57,           //主将默认挥舞次数
    /// <summary>
    /// Stored as a fraction, so 0.01 means a 1% chance of a critical hit.
    /// </summary>
    HERO_DEFAULT_CRIT_RATIO       = 58,           //主将默认暴击比（小数表示 如0.01表示百分一的暴击概率）
    DRAGON_DEFAULT_ENERGY         = 59,           //龙默认能量
    HERO_DEFAULT_RECOVER_SPEED    = 60,           //主将能量恢复速度（每分钟）
    HERO_CRIT_ATTACK_BUFF         = 61,           //主将暴击攻击加成
    HERO_DEFAULT_SPEED            = 62,
    RALLY_WAR_CITY_LV             = 63,           //可以发起集结战的最低城堡等级
    RALLY_WAR_SLOT_LIMIT          = 64,           //可参加集结战上限
    RALLY_WAR_TROOP_LIMIT         = 65,           //集结战参与兵力上限
    MAX_THRONE_TROOP              = 66,           //王国宝库粮草上限
    MAX_PROVINCE_TROOP            = 67,           //行省宝库粮草上限
    HERO_CAPTURE_AUTO_RELEASE_TIME= 68,           //主将被俘虏多久后将自动释放
    HERO_CAPTURE_CHANCE           = 69,           //被俘虏的概率
    MANOR_FIGHTING_CONTINUE_TIME  = 70,           //领主抢夺保护时间
    MANOR_PEACE_TIME              = 71,           //领主抢夺和平时间
    ALLIANCE_CHANCELLOR_NUM_LIMIT = 72,           //盟主数量
    ALLIANCE_VICE_CHANCELLOR_NUM_LIMIT = 73,      //副盟主数量
    ALLIANCE_MINISTER_NUM_LIMIT   = 74,           //内阁数量
    ALLIANCE_VICE_MINISTER_NUM_LIMIT    = 75,     //外阁数量
    ALLIANCE_MEMBER_NUM_LIMIT     = 76,
    LOTTERY_COST_GEMS             = 77,
    LOTTERY_COST_GEMS_TEN         = 78,
    HERO_ATTACK_EXP_WIN           = 79,
    HERO_ATTACK_EXP_FALSE         = 80,
    MAX_MARCH_SIZE                = 81,           //单兵种行军规模
    CONSUME_GEM_REMIND            = 82,           //消耗钻石进行提示的等级
    TASK_HIDE_CASTLE_LAVEL        = 83,           //隐藏事件列表中的事件限制	
    RANK_SHOW_MAX_NUM			  = 84,           //勇气榜最大显示数量  
    RANK_DRAG_SHOW_NUM            = 85,           //勇气榜下拉加载增量
    RANK_REQUEST_NUM              = 86,           //排行榜请求表数据个数
    CB_LOG                        = 87,           //输出CB的显示调试信息
    ALLIANCE_INVITE_NEED_LEVEL		= 92,      		//联盟邀请需要的城堡等级
	NEWHAND_ALLIANCE_MEMBER_MAX_NUM = 93,      //新手加入联盟联盟人数限制
	ALLIANCE_REQUEST_INTERVAL_TIME		= 94,      //联盟申请等待时间
    ALLIANCE_SEND_AD_GEMS         = 96,           //联盟发送宣传邮件花费
	BROADCAST_MEDIUM_PLAYTIME 	  = 97,      		//中级跑马灯单次播放时长（秒）	
	BROADCAST_MEDIUM_STAYTIME	  = 98,      		//中级跑马灯单次停留时长（秒）
	BROADCAST_MEDIUM_CLICK_STAYTIME	= 99,  		//中级跑马灯点击停留时长（秒）
	BROADCAST_SENIOR_STAYTIME	  = 100,      		//高级跑马灯单次停留时长（秒）
	BROADCAST_REFRESH_INTERVAL	  = 101,      		//跑马灯查询公告间隔（秒）
	UNLOCK_EQUIP_PACK_GRIDE		  = 102,      		//战包装备需要开启的格数解锁的金币
	ALLIANCE_REQUEST_VAILD_TIME		= 104,     //失效邀请信，默认有效期
	ALLIANCE_TOP_MAX    = 106,    //名人堂
	KNIGHT_MAX_LEVEL		= 107,      //骑士最大等级
    ALLIANCE_COMBOL_BUFF  = 112,        //联盟连续登陆buff
    MEDIUM_BROADCAST_CASTLE_LEVEL = 113,       //中级公告发送的主城等级限制
    TRANSPORT_DEFAULT_SPEED = 115,    //马车默认运输速度
    TASK_NOTI_TIP_WAIT_TIME = 116,    //任务提示；通知间隔

    DRAGON_UNLOCK_CASTLE_LEVEL = 123,   //龙解锁条件，主堡等级
    SWAMP_MARCH_SPEED_EFFECT = 124,    //沼泽行军速度改变量
    SWAMP_MARCH_MIN_TIME = 125,        //沼泽行军最少时间
    CHAT_MAX_UNREAD_NUM = 126,         //聊天室未读信息最大抓取数量
    DRAGON_WEAK_BLOOD_PERCENT = 127,      //龙虚弱值
	MARCH_BASE_SPEED=128,               //基础行军速度
	SCOUT_BASE_SPEED=129,               //侦察基础行军速度
	MARCH_MIN_TIME=130,                 //最低行军时间
    DRAGON_TRIAL_ATTACK_NORMAL = 132,    //普通派遣的攻击力
	DRAGON_TRIAL_ATTACK_VIOLENT=133,    //狂暴派遣的攻击力
	
	IAP_BG_POP_INTERVAL=135,              //送礼Icon弹出间隔
    GAME_BASIC_IAP_PROMOTE_REWARD=138,    //礼包推广奖励对应的物品
    GEM_GATHERING_RATE = 144,     //金砖聚集效率
    DESERT_FIRE_SMALL=145,        //沙漠彩蛋持续时间
    DESERT_FIRE = 146,            //沙漠彩蛋（大）的持续时间
    NORMAL_FIRE_SMALL = 147,      //普通彩蛋（小）的持续时间
    NORMAL_FIRE = 148,             //普通彩蛋（大）的持续时间
    HERO_PLAN_MAX_NUM = 149,      //技能预设上限
    SUIT_ACTIVATE_EQUIP_LV = 152,  //激活一套装备的初始等级
	//带货商人
	TRADE_FAIR_MIN_UNIT_PRICE=156,  //带货商人最低单价系数
	TRADE_FAIR_MAX_UNIT_PRICE=157,  //带货商人最高单价系数
	TRADE_FAIR_MIN_PACK_NUM=158,    //带货商人最小批量
	TRADE_FAIR_MAX_PACK_NUM=159,    //带货商人最大批量
	TRADE_FAIR_SUGGEST_PRICE_RATIO=160,  //带货商人推荐定价比例

    REVIVE_TIME=162,            //复活沙的作用时间

    FRIEND_NUM_LIMIT=166,         //好友人数上限
    FAVOR_FRIEND_NUM_LIMIT=167,   //喜爱个数上限
    CHAT_GROUP_MEMBER_NUM_LIMIT=168,         //聊天群人数上限
    CHAT_GROUP_NUM_LIMIT=169,     //聊天群个数上限
    FAVOR_GROUP_NUM_LIMIT=170,    //喜爱聊天群个数上限

    GIFT_NUM_LIMIT=172,           //赠送数上限
    GIFT_MEMBER_NUM_LIMIT=173,    //可赠送玩家数上限
	DRAGON_RANSOM_TAX_RATE=176,   //龙赎回税率
	DRAGON_MIN_RANSOM=177,        //龙赎回最小值
	DRAGON_MAX_RANSOM=178,        //龙赎回最大值
    MIN_TIME_REDUCE_PERCENT_BUFF=179,
    IRON_THRONE_FIGHTING_CONTINUE_TIME=185,      //铁王座战斗持续时间
    IRON_THRONE_PEACE_TIME=186,                  //铁王座和平时间
    CAPITAL_FIGHTING_CONTINUE_TIME=187,          //都城战斗持续时间
    CAPITAL_PEACE_TIME=188,                      //都城和平时间
	MAX_SELF_DONATE_POINT=191,       //盟员贡献值的最大值
	DONATE_POINT_RECOVER_TIME=192,  //盟员贡献值恢复速度
	ALLIANCE_CONTRIBUTE_HISTORY_NUM=193,  //联盟历史捐赠消息条数
	OCCUPY_ENTER_BUBBLE_TIME = 194,       //进入占领气泡提示时间

    ONE_THOUSAND_LOYALTY_NEED_TIME = 195,  // 获得1000忠诚需要的时间
    CAN_BUY_DONATE_POINT_TIME = 196,  //可购买活跃度的时间
    DONATE_POINT_GEM_COST = 198,  //恢复100点活跃度消耗钻石
    FORTRESS_DUARABILITY_RECOVERY_TIME = 199, //每个据点修复的时间
    ALLIANCE_FORTRESS_MAX_FIGHT_TIME = 200, //据点战的持续时间
    ALLIANCE_FORTRESS_PEACE_TIME = 201, //据点战的和平时间
    ALLIANCE_BUILDING_CAMP_SLOT_NUM = 202, //联盟营地增加行军上限
    BUFF_BUILDING_DUARABILITY_RECOVERY_TIME = 203, //增益建筑修理消耗时间
    FORTRESS_DUARABILITY_REDUCE_TIME = 204, //据点耐久度减少时间
}

/// <summary>
/// Value -1 marks an invalid category and 0 means all categories, so real categories start at 1.
/// </summary>
public enum GOODS_CATEGORY : int
{
    INVALID = -1,               // 无效
    ALL = 0,                    // 所有
    MATERIAL = 1,               // 材料
    SOUL = 2,                   // 碎片精魄
    FRAGMENT = 3,               // 碎片灵魂
    CRYSTAL = 4,                // 结晶
}

/// <summary>
/// Values are not in numeric order: 22 appears before 7, and 6 is not used. Always check for
/// duplicates before adding a value.
/// </summary>
public enum ICON_BG_ID : int
{
    MANOR_BG = 1,
    HERO_MAIN_BG = 2,
    FORGE_NORMAL_DETAIL_TITLE = 3,
    FORGE_SOUL_DETAIL_TITLE = 4,
    FORGE_COMPOSE_TITLE = 5,
    JAIL_BG = 22,
    FORGE_MAIN_BG = 7,
    EVENT_BACKLIGHT = 8,
    TASK_BACKLIGHT = 9,
    BROADCAST_LIGHT = 10,
    THRONE_GUIDE_BG = 11,
    PROVINCE_GUIDE_BG = 12,
    BOUNTY_MAIN_BG = 13,
    TROOPS_QUEUE_BG = 14,
    MYSTERY_SHOP_ID = 15,
    DRAGON_UNLOCK = 16,
    FORGE_ITEM_BG = 17,
    DRAGON_LOCKED = 18,
    KNIGHT_ICON_BG = 19,
    FORGE_DETAIL_BG = 20,
    SCROLL_DETAIL_BG = 21,
    JAIL_DECORATE = 23,
    MANOR_TITLE_KING = 24,
    MANOR_TITLE_PRO = 25,

    UNLOCK_PACK = 26,
    KUASHIDAI = 27,
    LABA = 28,
    DRAGON_TRIAL = 29,
    DRAGON_TRIAL_VIOLENT = 30,
    BG_WINDOW_BACKGROUND = 31,
    BG_BIG_FRAME = 32,
    BG_RIBBON_SLICED = 33,
    BG_SMALL_FRAME = 34,
    BG_RIBBON_SIMPLE = 35,
    TOP_REWARD = 36,
    BG_NEWHAND_WINDOW_BACKGROUND = 37,
    BG_RIBBON_AXIS = 38,
    TOP_REWARD_BG=39,
    WINDOW_GUIDE=40,
    GEM_FACTORY_FRAME = 41,
    IAP_CARD_RIBBON=42,
    IAP_CARD_WINDOW_BG=43,
    SUPER_MANOR_BG = 44,
    VIP_FORGE_BG=45,
    BUILD_FORTRESS=46,
    FORTRESS_MAIN_BG=47,
    AVA_ANCIENT_JEWEL_BG=48,
    FORTRESS_BUFF_BG=49,
    DISCOUNT_EVENT_BG=50,
    RECHARGE_EVENT_POP_BG=51,
    RECHARGE_EVENT_BOX_BG=52,
    RECHARGE_EVENT_IAP_BG=53,
    CAPITAL_BG = 54,
    IRON_THRONE_BG = 55, 
    IRON_THRONE_BOOST_BG = 56,
    IRON_THRONE_TITLE_BG = 57,
    REFINE_SUCCECE_BG = 58,
    CAPITAL_RANK_BG=59,
    FORTRESS_UPGRADE_BG = 60,
}

/// <summary>
/// -1 marks an invalid entry.
/// </summary>
public enum GIFT_TYPES
{
    INVALID = -1,
    GIFT = 0,
    POINTS = 1
}
// Repeat of SelfResult in SelfResult.cs (the copy the event code reads, which stays in).
#if REPEATED_DEFINITION

public struct SelfResult
{
    public int m_uid;
    public String m_name;
    public int m_power;
    public int m_kill;
    public int m_be_killed;
    public int m_donate_people;
    public int m_rank;
}
#endif
// Repeat of EventReward in EventModel.cs (the copy the event code reads, which stays in).
#if REPEATED_DEFINITION

public struct EventReward
{
    public int m_rank;
    public int m_rankUpper;
    public int m_rankLower;
    public int m_itemId;
    public string m_vipOpen;
    public List<Reward> m_itemList;
}
#endif

public struct HistoryDetail
{
    public int m_event_type;
    public int m_content_type;
    public long m_start_time;
    public long m_end_time;
    public String m_start_str;
    public String m_end_str;
    public List<SelfResult> m_result;
    public List<EventReward> m_even_reward;
}

public struct HistoryThemeEventPlayerInfo
{
    public string m_al_short_name;
    public string m_name;
    public long m_uid;
    public long m_sid;
    public int rank;
    public bool m_is_accurate;
    public long m_aid;
    public string m_al_name;
}

/// <summary>
/// Hero state, where 4 and 5 are the two outcomes waiting after capture.
/// </summary>
public enum HERO_STATUS : int
{
    NORMAL = 0,
    MARCHING = 1,
    DEAD = 2,
    BEING_ESCORT = 3,
    WAIT_KILL = 4,
    WAIT_RELEASE = 5,
}

public struct HeroBrief
{
    public int m_id;
    public string m_name;
    public int m_level;
    public int m_icon_id;
    public string m_icon_name;
    public string m_icon_big;
}

public struct HeroCaptorBrief
{
    public long m_uid;
    public string m_alliance_nickname;
    public string m_playr_name;
    public bool m_can_kill;
    public long m_join_time;
    public long m_can_kill_time;
    public long m_auto_release_time;
    public int m_pos_id;
    public int m_sid;
    public int m_ksid;
    public long m_ransom;
    public string m_captor_avatar;
}


public struct HeroSkillBrief
{
    /// <summary>
    /// m_status of a skill, numbered as the skill windows read it (SKILL_STATUS, DragonSkillView:
    /// 0 can be learned, 1 locked by its requirements, 2 at its top point).
    /// </summary>
    public enum Status
    {
        AVAILABLE = 0,
        LOCKED = 1,
        LEARNED = 2,
    }

    public int m_id;
    public int m_cur_point;
    public int m_top_point;
    public string m_name;
    public string m_desc;
    public int m_status;
    public string m_icon_name;
    public float m_cur_point_buff_value;
    public float m_next_point_buff_value;
    public int m_next_point;
    public int m_remain_point;
    public int m_buff_id;
    public string m_buff_name;
    public int m_display_type;
    public int m_show_id;
}

public struct HasBetThemeInfo
{
    public int m_lottery_id;
    public long m_bet_gem_num;
    public double m_odds;
}

public struct FortressBasic
{
    public int m_owner_aid;                 //!< 联盟ID
    public string m_owner_al_nick;          //!< 联盟简称
    public string m_owner_al_name;          //!< 联盟名
    public int m_owner_sid;                 //!< 持有者sid
    public int m_owner_pos;                 //!< 持有者位置
    public int m_occupant_aid;              //!< 占领者联盟ID
    public string m_occupant_al_nick;       //!< 占领者联盟简称
    public string m_occupant_al_name;      //!< 占领者联盟名
    public int m_occupant_uid;              //!< 占领者玩家UID
    public long m_reinforce_slot_num;       //!< 已驻扎数
    public long m_reinforce_troop_num;      //!< 已驻扎数目
}

public struct FortressDetail
{
    public int m_owner_aid;                 //!< 联盟ID
    public string m_owner_al_nick;          //!< 联盟简称
    public string m_owner_al_name;          //!< 联盟名
    public int m_owner_sid;                 //!< 持有者sid
    public int m_owner_pos;                 //!< 持有者位置
    public int m_owner_al_gift_lv;          //!< 持有者联盟礼物等级
    /// <summary>
    /// 0 means no alliance holds this fortress.
    /// </summary>
    public int m_occupant_aid;              //!< 占领者联盟ID(0表示未被占领)
    public string m_occupant_al_nick;      //!< 占领者联盟简称
    public string m_occupant_al_name;       //!< 占领者联盟名
    public string m_occupant_uname;         //!< 占领者玩家名
    public int m_occupant_uid;              //!< 占领者联盟玩家UID
    public int m_occupant_kid;              //!< 占领者联盟玩家ksid
    public int m_occupant_sid;              //!< 占领者联盟玩家sid
    public int m_occupant_pos;              //!< 占领者联盟玩家pos
    public string m_occupant_al_icon_name;
    public long m_occupy_endtime;          //!< 占领过期时间
    public long m_ancient_jewel_num;       //!< 远古遗玉数量
    public long m_ancient_jewel_produce_rate;   //!< 远古遗玉产量
    public long m_ancient_jewel_update_time;    //!< 远古遗玉最后更新时间
    public StationTroop m_station_troop;        //!< 驻扎信息
    public long m_reinforce_slot_num;          //!< 已驻扎数
    public long m_reinforce_troop_num;         //!< 已驻扎数目
}

public struct FortressPeaceTime
{
    public long m_begin_time;	            //!< 开始时间
    public long m_end_time;		            //!< 结束时间
}
// Repeat of GemMineDetail in GemMineModel.cs (the same fields, which stays in).
#if REPEATED_DEFINITION

public struct GemMineDetail
{
    public int m_id;
    public string m_name;
    public string m_icon_name;
    public int m_day;
    public int m_rate;
    public int m_speedup_rate;
    public int m_max_workers;
    public int m_min_workers;
    public int m_digging_wokers;
    public int m_status;
    public int m_total_time;
    public long m_start_time;
    public long m_end_time;
    public int m_level;
}
#endif

public struct HeroSkillDetail
{
    public HeroSkillBrief m_brief;
    public CheckRequirement m_requirement;
    public List<BuffReward> m_buff_list;
}

public struct Friend
{
    public long m_id;						//玩家Id
    public string m_name;					//名字
    public int m_aid;						//联盟Id
    public string m_alname;					//
    public string m_alnick;					//昵称
    public int m_ksid;						//国家
    public int m_avatar;					//
    public string m_mark;					//备注
    public bool m_is_favor;					//是否喜爱
    public string m_chanel_id;
    public string m_show_name;

};

public struct FriendInfo
{
    public long m_id;						//玩家ID
    public string m_name;					//玩家名
    public string m_mark;					//备注
    public int m_castle_lv;					//城堡等级
    public int m_city_pos;					//城堡坐标
    public string m_city_name;				//城堡名
    public int m_sid;						//sid
    public int m_ksid;						//国家id
    public int m_aid;						//联盟Id
    public string m_alname;					//联盟名
    public long m_force;					//战力
    public string m_avatar_name;			//玩家头像
    public int m_avatar_id;					//玩家头像
    public int m_player_lv;					//玩家等级
    public bool m_is_favor;					//是否喜爱
    public bool m_is_block;					//是否屏蔽
    public bool m_is_friend;				//是否好友
    public string m_channel_id;				//渠道
};

public struct FriendRequest
{
    public long m_uid;						//玩家Id
    public string m_name;					//名字
    public int m_avatar;					//头像
    public string m_validation;				//好友验证信息
    public int m_ksid;						//
    public string m_alnick;					//联盟简称
};
public enum HERO_EQUIP_TYPE
{
    SELF = 0,            //玩家自己
    AL_MEMBER = 1,       //盟员
    AL_REQUEST = 2,      //请求
    OTHER = 3            //其他
}

public enum GUIDE_TYPE : int
{
    NO_GUID = 0,        //无引导
    REGIST_USER = 1,    //注册
    RESEARCH = 2,       //科技
    TRAINING = 3,       //训练士兵
    KNIGHT = 4,         //添加骑士
    OCCUPY_RESOURCE = 5,    //占领资源
    ASSIGN_HERO_SKILL = 6, //天赋加点
    // Quest guide types of the QuestGuide window (BaseGuideUtil): 150 points at a building site
    // already under construction, 152 at a research in the research list.
    CONSTRUCTION_DELETE = 150,
    LAST_OPERATE_RESEARCH = 152,
}

public enum GUIDE_UI_TYPE: int
{
    /// <summary>
    /// Display tiers for tutorial screens, in the order shown.
    /// </summary>
    NORMAL = 0,
    MIDDLE = 1,
    ADVANCED = 2,
}

public struct GuideStep
{
    public string m_click_object;    // 提示按钮对应名称
    public int m_black_layer;        // 设置黑色半透明遮罩是否开启  
    public int m_caption_status;     // 显示对应模块文字 
    public int m_show_arrow;         // 是否显示箭头，端游箭头，建筑伤头，迁城伤头等等 
    public bool m_show_caption_button;        // 是否显示下一步按钮
    public string m_icon_name;        // 显示对应的UI模块
	public int    m_label_id;         // 对应语言包内容(切换场景需要)
	public string m_target;           // 目标
	public bool   m_force_check;      // 是否强制检查
	public string m_camera;     // 镜头移动效果
	/// <summary>
	/// Holds a GUIDE_ACTION_TYPE number, 0 to 5, stored as a plain int.
	/// </summary>
	public int    m_action;    	// 0: 表示指引 1. 表示指定按钮点击效果 2. 表示主城镜头移动点击效果 3. 表示野外镜头移动点击效果 4. 表示点击跳转界面时候执行 5. 表示镜头移动效果
	public string m_param;			// 参数
     /// <summary>
     /// Empty means the step has no second click target.
     /// </summary>
     public string m_sub_click_object; //次点击对象，如果为空，就没有次点击按钮
	public string m_msg_recev_obj;   // 指引消息接受对象组件名
    public int m_show_fake_click; //是否镜头移动刷新的时候显示假的点击效果
    public int m_show_mask_layer; //是否显示镜头移动效果的挖空遮罩
	public bool m_encourage_flag;    //是否开启鼓励动画
	public string m_encourage_ani;   //展示动画的名字
	/// <summary>
	/// Should be shorter than the animation's own length.
	/// </summary>
	public float m_encourage_ani_time; //展示动画的时间，一般小于AnimationName的时间
	public string m_end_encourage_ani;     // 结束时动画
    public int m_finish_task; //完成任务 无效果
	public int m_show_task_reward; // 显示奖励信息
	public JSONObject hide_trans;	// 动画约定
	public JSONObject display_trans; // 动画约定
    public int m_finish_quest_id; // 引导任务
    public int m_arrow_direction; //箭头指向方向(撒花产生的与箭头方向)
    public int m_target_border; //目标边框是否显示
    public int m_caption_pos_y; // 对话框位置
    public string m_target_go_param;    //目标GameObject搜索参数(建筑和士兵不同，大概念搜索一个父节点后进行搜索)
    public bool m_get_action_time;      //是否需要取到相应actionType的时间
    public long m_wait_next_time;        //mSoldierClick类型，需等待时间
}

public enum GUIDE_SCROLL_CAMERA_DIRECTION  //设定镜头的左右方向
{
	VERTICAL = 0,   //竖直方向
	HORIZONTAL = 1, //水平方向
};

/// <summary>
/// This names a base type, while GUIDESCENETYPE below names a scene; both give 2 for "show on
/// both".
/// </summary>
public enum GUIDEBASE
{
	MAINBASE = 0,       // 在主城时显示
	BRANCHBASE = 1,      // 支城 -1在野外
	BOTH = 2,   // 两个地图都显示
};

public enum GUIDESCENETYPE
{
	MAINSCENE = 0,      // 在主城时显示
	WORLDMAP = 1,       // 在野外时显示
	BOTH = 2,   // 两个地图都显示
};

public enum GUIDE_ACTION_TYPE
{
	NORMAL_GUIDE = 0,
	CLICK_OFJ = 1,
	MOVE_MAIN_SCENE_CAMERA = 2,
	MOVE_WORLD_SCENE_CAMERA = 3,
    MOVE_SCROLL_CAMERA = 4,
    /// <summary>
    /// This action is not checked against any player input.
    /// </summary>
    SHOW_ANIMATION = 5, //无校验的特殊效果，一般触发-强制引导-6进度
};

public struct GoalStarBrief
{
    public int m_id;
    public int m_num;
}

public struct GoalBrief
{
    public int m_id;					    //目标Id
    public string m_name;		            //目标名
    public string m_desc;				    //目标描述
    public string m_icon_name;				//目标图标
    public int m_cur_star;					//当前星数
    public int m_total_star;				//总星数
    public int m_cur_value;				    //当前完成度
    public int m_start_value;               //开始完成度
    public int m_total_value;				//总需完成度
    public int m_cur_progress;				//当前进度
    public int m_cur_total_progress;		//总目标进度
    public int m_cur_stage_idx;			    //当前阶段索引
    public int m_cur_finish_stage;			//已完成阶段数
    public bool m_finish;				    //是否完成
    public int m_target_type;				//完成目标类型
    public int m_target_id;				    //目标Id
    public int m_target_value;				//目标值
    public List<int> m_star_list;			//目标星数列表
    public List<int> m_stage_num_list;		//目标完成度列表
    public int m_goal_type;                //Rank玩法1，成就2的区别
    public List<List<Reward>> m_reward_list;//reward_id
    public int m_display_order;             //显示
    public int m_finish_stage_idx;          //当前完成的进度索引
    public int m_finish_stage_star;         //当前完成了的星星
    public string m_finish_stage_desc;
}

/// <summary>
/// 0 means the player claims the reward on click; 1 opens another screen instead.
/// </summary>
public enum GOAL_TYPE : int
{
    OWN=0,      // 点击领取奖励
    OPRATE=1    // 点击前往界面
}
// Repeat of Matter in MatterModel.cs (the fuller copy, which stays in).
#if REPEATED_DEFINITION

/// <summary>
/// The int argument is ignored; this constructor only exists because a struct constructor needs a
/// parameter, and it zeroes every field, the same as default(Matter).
/// </summary>
public struct Matter
{
    public Matter(int val)
    {
        type = 0;
        id = 0;
        num = 0;
    }
    /// <summary>
    /// Matter carries its count as a long, so an amount above int.MaxValue (2147483647) fits
    /// without overflow.
    /// </summary>
    public int type;
    public int id;
    public long num;
}
#endif
// Repeat of Reward in GameStructs.RallyToReward.cs (the fuller copy, which stays in).
#if REPEATED_DEFINITION

/// <summary>
/// Same shape as Matter (type, id, count) but with prefixed field names; moving data between them
/// means copying the three fields one by one.
/// </summary>
public struct Reward
{
    /// <summary>
    /// As with Matter, the argument is unused and every field is set to zero.
    /// </summary>
    public Reward(int val)
    {
        m_type = 0;
        m_id = 0;
        m_num = 0;
    }
    public int m_type;
    public int m_id;
    public long m_num;
}
#endif

public enum GENDER_TYPE : int
{
    MAN=1,
    WOMAN=2,
}

public struct HouseBrief
{
    public int m_self_bouns;
    public int m_total_bouns;
    public int m_total_capacity;
    public float m_self_train_speed;
    public float m_total_train_speed;
    public float m_cur_troop_attack;
}

public struct HospitalSpace
{
    public int m_max;
    public int m_used;
    public int m_left;
}

public struct FilterItem
{
    public int m_id;
    public string m_name;
    public bool m_selected;
    public int m_order;
}

public struct FilterContent
{
    public int m_type;
    public string m_name;
    public bool m_all_selected;
    public List<FilterItem> m_filter_list;
}

#region [Iap]
/// <summary>
/// Card values 1 and 2 agree with IAP_CARD_TYPE's WEEK and MONTH, so the two enums can be converted
/// by number.
/// </summary>
public enum IAP_TYPE : int
{
    NORMAL = 0,
    WEEK_CARD = 1,
    MONTH_CARD = 2,
    SUBSCRIBE = 3
}

public enum IAP_CARD_TYPE : int
{
    WEEK = 1,
    MONTH = 2,
}

public enum IAP_PROMOTE_TYPE : int
{
    NONE = 0,                       // 普通
    THEME_PROMOTE = 1,              // 孵化
    NORMAL_PROMOTE = 2,             // 推广
    /// <summary>
    /// END marks the end of the list and is not a promotion kind; new kinds go before it.
    /// </summary>
    END = 3
}
#endregion

/// <summary>
/// Internal, so it can only be used within this assembly.
/// </summary>
internal enum FUNC_OPEN_TYPE : int
{
    FUNC_OPEN_TRADE = 0,
    FUNC_OPEN_BOUNTY = 1,
    FUNC_OPEN_MYSTERY_SHOP = 2,
    FUNC_OPEN_MYSTERY_SHOP_BUY_SOLDIERS = 3,
    FUNC_OPEN_MAIN_SCENE_BUBBLE = 4,

    FUNC_OPEN_MAIN_SCENE_MAP_CLICK = 5,
    FUNC_OPEN_TOP_LEVEL_BONUS = 6,
    FUNC_OPEN_ACHIEVEMENT = 7
}
