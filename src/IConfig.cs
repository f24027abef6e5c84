/*
 * Declares the shared enumerations that number the client's label styles, UI pages and layers, map
 * markers, marches, quests, rankings, reports, prompts and push notifications; they carry no
 * logic, only named integers. A member without an explicit value takes the previous value plus
 * one, so inserting a member anywhere but the end renumbers every member after it. Explicitly
 * valued members keep their numbers wherever they sit. Some enums give two names to one value, and
 * some begin at -1 or leave zero unnamed, so default(T), which is always 0, is not always a named
 * or empty member.
 */
using UnityEngine;

public enum LabelStyle
{
    /// <summary>
    /// None is -1 and Brown20N is pinned to 0, so each later style counts on from there: Brown20B
    /// is 1, Brown20Nown 2 and Brown22N 3. An unset LabelStyle field therefore holds Brown20N, not
    /// None.
    /// </summary>
    None = -1               ,
    Brown20N=0,
    Brown20B                ,
    Brown20Nown             ,
    Brown22N                ,
    Brown22B                ,
    Brown22BOutlineIcon     ,
    Brown24N                ,
    Brown24B                ,
    Brown26B                ,
    Red28B,
    Gray18N                 ,
    GrayWhite18N            ,
    White18B                ,
    White20BOutline        ,
    White20BOutlinejindutiaoanniu,
    White22BShadow          ,
    White22BOutline         ,
    White22BRedUnder        ,
    White24N                ,
    White24B                ,
    BackGroundWhite24B      ,              
    White26NOutline         ,
    White26BOutline         ,
    Yellow20N               ,  
    Yellow20NForgeInfo,
    Yellow20NEquipIcon,
    Yellow22N               ,
    Yellow22N2,
    Yellow22BOutline        ,    
    Yellow22BShadow         ,
    LightYellow24BOutline   ,
    Yellow24BOutlineBlock,
    Yellow26BOutline        ,
    Yellow26BShadow         ,
    Yellow26Nxuanzhong      ,
    Yellow26Nweixuanzhong,

    LightYellow20N          ,    
    Yellow24BOutline        ,          
    LightYellow26BOutline   ,         

    Green22BOutline         ,
    Green20N                ,
    Green24N                ,
    Green26B                ,
    
    Red20N                  ,
    Red22BOutline           ,
    Red24B                  ,
    Red24N2,
    Red24N                  ,

    Blue22N ,
    Black20B,
    Black22B,
    Black26B,
    Pink14BOutlineLevel,
    Pink14BName,
    Pink14Btime,

    ButtonOffWhite26BOutline ,
    ButtonOffNumberWhite26NOutline,
    Free24B,
    AltarBoostOff24B,

    KnightName20BOutline         ,
    KnightLevel18BOutline        ,
    KnightAssign18NOutline       ,
    KnightLevelMax18BOutline     ,
    KnightOut18NOutline          ,
    
    TroopFortNameWhite18N,
    TroopFortNumberWhite18B,
    ResearchPointWhite18BOutline,
    ResearchNameWhite18NOutline,
    Blue24N,
    ToolbarWhite24N,
    TipsWhite24BOutline,
    White20B,
    Green24B,
    White22B,
    ButtonOffRed26N,
    TopBlock2White24B,
    Yellow22B,
    Yellow22Nresourcelow,
    Red22B,
    Green20B,
    White17Btag,
    Yellow36B,
    BlueTipsNumber22BOutline,
    Gift24B,
    Gift22N,
    ChatGiftTime22N,
    ChatGiftText22N,
    Yellow20B,
    Red20B,
    Tips26WhiteB,
    Tips24WhiteN,
    TrailFieldRed,
    TrailFieldYellow,
    TrailFieldBlue,
    Blue24B,
    EventKingdomYellow18N,
    TitleName,
    Chat24BrownN,

    BackCity,
    DecorationPop,
    BuildingPop,
    ThroneKingName,
    ThroneAllianceName,
    ThroneProtected,
    ThroneCivilized,

    GemKindNameWhite18N,
    GemKindDayWhite18B,

    Pu22b,
    Pu40b,
    Coordinate,

    Red22N,

    // The styles of the VIP bonus rows: the highlighted top rows of a level, and the others.
    STYLE_TOP = Yellow22N,
    /// <summary>
    /// Both aliases repeat existing values, so a switch cannot list STYLE_DEFAULT and Brown22N as
    /// separate cases, and ToString on such a value may return either name; compare values, not
    /// names.
    /// </summary>
    STYLE_DEFAULT = Brown22N,
}

public enum LayerType 
{
    Outside = 0,    // 最见的Listview
    Middle = 1,     // 本地单子
    Inside = 2,     // Popup
}

public enum LogSeverity
{
    /// <summary>
    /// Numbered 0 to 6 from Log to LogException in declaration order, so ordering severities by
    /// value follows this list.
    /// </summary>
    Log,
    LogDebug,
    LogInfo,
    LogWarning,
    LogAssert,
    LogError,
    LogException,
}

public enum MAINTAIN_STATUS
{
    NORMAL = 0,
    TO_MAINTAIN = 1,
    MAINTAINING = 2,
    FORCE_UPDATE = 3,
    ADVICE_UPDATE = 4,
}

/// <summary>
/// 经理buff ui分页
/// </summary>
public enum MANOR_BONUS_PAGE_TYPE
{
    BUFF_PAGE,
    TAX_PAGE,
    LOYOLA_TITLE,
    TRAITOR_TITLE
}

public enum MANOR_ICON_ID
{
    OCCUPY = 0,
    BONUS = 1,
    RESEARCH = 2,
    LOYOLA = 3,
    TRAITOR = 4,
    TAX = 5,
    RANK = 6,
    KINGDOMD_TITLE = 7,
}

public enum MANOR_STATUS
{
    NONE = 0,
    PEACE = 1,
    NORMAL = 2,
    FIGHT = 3,
}

public enum MANOR_TITLE_PAGE
{
    BEGIN = 0,
    KINGDOM_POSITIVE = 1,
    KINGDOM_NEGATIVE = 2,
    SUPERKINGDOM_POSITIVE = 3,
    KINGDOM_TITLE = 4,
}

// 大地图箭头
public enum MAP_ARROW
{
    /// <summary>
    /// Only the first three arrows are pinned; BULE_PURPLE takes 3 and ENEMY_RED takes 4 from their
    /// place after DEEP_YELLOW.
    /// </summary>
    BLUE = 0,
    LIGHT_YELLOW = 1,
    DEEP_YELLOW = 2,
    BULE_PURPLE,
    ENEMY_RED
}

public enum MAP_DARK_BOSS_STATUS
{
    NORMAL,
    AVOID_WAR,
    DEAD
}

public enum MAP_IDOL_STATUS
{
    UNKNOWN = 0,
    BUFF_PERIOD = 1,
    QUIET_PERIOD = 2,
    CONQEST_PERIOD = 3,
    PEACE_TIME = 4
}

public enum MARCH_BUFF_TYPE
{
    IMPROVE_MARCH_NUM,
    IMPROVE_MARCH_SIZE,
    IMPROVE_MARCH_ITEM
}

// 部队类型
public enum MARCH_CATEGORY_SELECT_TYPE
{
    NONE = 0,

    FOOTMAN = 1,
    ARCHER = 2,
    CAVALRY = 3,
    SIEGE = 4,

    RESET = 5
}

public enum MARCH_CIRCLE_COLOR
{
    BLUE = 0,
    BULE_PURPLE = 1,
    YELLOW = 2,
    ENEMY_RED,
    KVK_ENEMY_RED, // KVK 跨服战主城的占领图标
}

public enum MARCH_PAGE
{
    /// <summary>
    /// NONE_PAGE is -1, so an unset MARCH_PAGE (default 0) reads as MARCH_LIST_PAGE; having no page
    /// needs an explicit assignment.
    /// </summary>
    NONE_PAGE = -1,
    MARCH_LIST_PAGE = 0,
    MARCH_DETAIL_PAGE = 1

}

public enum MARCH_SELECT_TYPE
{
    REQUIRE = 0,
    OPTION = 1,
    NOT_NEED = 2
}

// 部队的阶级
public enum MARCH_TIER_SELECT_TYPE
{
    NONE = 0,

    PRIORITY_HIGH_LEVEL = 1,
    PRIORITY_LOW_LEVEL = 2,
    PRIORITY_LOW_AND_HIGH_LEVEL = 3,

    RESET = 4
}

public enum MARCH_TYPE
{
    ATTACK = 0,
    SCOUT = 1,
    TRANSPORT = 2,
    REINFORCE = 3,
    OCCUPY = 4,
    DRAGON_ATTACK = 5,          // 龙袭击
    DRAGON_OCCUPY = 6,          // 龙采集资源
    RALLY_WAR = 7,
    RALLY_REINFORCE = 8,
    HERO_ASSIGN = 9,             // 龙的分配
    TRADE = 10,                 // 商人运输
    DRAGON_RELEASE = 11,
    DRAGON_ESCORT = 12,
    CAMP = 13,                  // 驻守
    ATTACK_THRONE = 14,           // 攻击王座
    RALLY_WAR_THRONE = 15,        // 集结攻击王座
    REINFORCE_THRONE = 16,        // 集结到王座
    RALLY_WAR_FORTRESS = 17,      // 集结攻击要塞
    REINFORCE_FORTRESS = 18,      // 集结到要塞
    
    /// <summary>
    /// NONE is 19, not 0, and REINFORCE_FAR follows it at 20; a default MARCH_TYPE value is ATTACK.
    /// </summary>
    NONE = 19,
    REINFORCE_FAR = 20,           // reinforcing a throne from afar
}

public enum MARKET_FILTER_TYPE
{
    NONE,
    BUFF,
    SERIES
}

public enum MARKET_TYPE
{
    ALLIANCE,
    KINGDOM
}

public enum MATEvent
{
    /// <summary>
    /// Every event is numbered by position: FINISH_FIRST_GUIDE_STAGE is 0, BUY_50_GEMS 13,
    /// BUY_10_GEMS 19, CASTLE_6 20, PurchaseCancelled 26 and DRAGON_18 31. The numbers do not
    /// follow the names (CASTLE_10 is 27, after CASTLE_20 at 23), so only appending keeps the
    /// existing numbers.
    /// </summary>
    FINISH_FIRST_GUIDE_STAGE,
    FINISH_ACADEMY_GUIDE_STAGE,
    FINISH_MILITARY_GUIDE_STAGE,
    FINISH_HERO_HALL_GUIDE_STAGE,
    FINISH_LEVEL_UP_KING_SKILL_GUIDE_STAGE,
    FINISH_CONSTRUCT_FORGE_STAGE,
    FINISH_OPEN_DRAGON_CITY,
    FINISH_CONSTRUCT_DRAGON_FORGE,
    FINISH_OCCUPY_RESOURCE,
    FINISH_ASSIGN_HERO_SKILL,
    FINISH_ALL_GUIDE_STAGE,
    OPEN_GAME,
    DAILY_FIRST_OPEN,

    BUY_50_GEMS,
    BUY_100_GEMS,
    BUY_240_GEMS,
    BUY_375_GEMS,
    BUY_665_GEMS,
    BUY_1600_GEMS,
    BUY_10_GEMS,

    CASTLE_6,
    CASTLE_9,
    CASTLE_14,
    CASTLE_20,
    GameGroupJoin,
    GameGroupCreate,
    PurchaseCancelled,

    // extra event
    CASTLE_10,

   
    USER_15,
    USER_20,

    DRAGON_5,
    DRAGON_18,
}

public enum MATTER_SLOT
{
    /// <summary>
    /// BASE starts the count at 3, so FOUTH_SLOT is 4, FIVTH_SLOT 5 and SIXTH_SLOT 6; no member is
    /// 0, so a default MATTER_SLOT holds an unnamed value.
    /// </summary>
    BASE = 3,
    FOUTH_SLOT,
    FIVTH_SLOT,
    SIXTH_SLOT
}

public enum MATTER_TYPE
{
    /// <summary>
    /// INVALID is -1 rather than 0, so an unset MATTER_TYPE reads as MATERIAL.
    /// </summary>
    INVALID = -1,
    MATERIAL = 0,
    SOUL = 1,
    FRAGMENT = 2,
    CRYSTAL = 3,
    SPECIAL_CRYSTAL = 4
}

public enum MEDICAMENT_DETAIL_PAGE
{
    MEDICAMENT = 0,
    MATERIAL = 1,
}

// the wellfare gift status for the alliance members
public enum MEMBER_GIFT_STATUS
{
    NORMAL,
    COLECTED
}

public enum MilestoneStageStatus
{
    LOCKED = 0,
    ONGOING = 1,
    FINISHED = 2,
    CLAIMED = 3,
}

// 军团任务详情ui分页
public enum MISSION_PAGE
{
    MISSION_DETAIL_PAGE = 0,
    ALLI_MEMBER_PAGE    = 1,
}

public enum MISSION_TAB_STATUS
{
    MISSION_DETAIL_TAB = 0,
    CONTRIBUTION_TAB = 1,
}

public enum MORE_FUNCTION_ID
{
    /// <summary>
    /// Only 0 and 15 are named; casting another int such as 5 still gives a MORE_FUNCTION_ID, one
    /// with no name, for which Enum.IsDefined returns false.
    /// </summary>
    HOW_TO_PLAY = 0,
    PRIVACY_POLICY = 15
}

// single message send status
public enum MSG_SEND_STATUS
{
    /// <summary>
    /// FAIL is 0, so a status that was never assigned reads as a failed send rather than one in
    /// progress.
    /// </summary>
    FAIL = 0,
    SENDING = 1,
    SUCCESS = 2
}

public enum MSG_TYPE
{
    INVALID = 0,
    CHAT = 1,
    SYSTEM = 2,
    REPORT = 3,
    POSITION = 4,
}

public enum MUSIC_ADD_TYPE
{
    LINER = 0,  // 线性
}

/// <summary>
/// Because this enum is internal, it cannot be the type of a public member of a public type; public
/// structs can only hold such a status as a plain int.
/// </summary>
internal enum MYSTERYGIGT_STATUS
{
    NORMAL = 0,
    ACC_SET = 1,
    ACC_CLAIM = 2,
}

public enum NEST_TYPE
{
    NORMAL,
    DARK_FORCE
}
public enum NEWHAND_ALLIANCE_STATUS
{
    HAS_QUIT = 0, // 退出旧军团
    JOIN_IN = 1,  // 加入新军团
    NOT_JOIN = 2,     // 没加军团
}

// 留言板类型
public enum NOTICE_BOARD_TYPE
{
    ALLIANCE = 0,
    NORMAL_MANOR = 1,
    SUPER_MANOR = 2
}

// push notify status
public enum NOTIFICATION_STATUS
{
    CLOSE,
    OPEN_TEXT,
    OPEN_SOUND_TEXT
}

public enum NOTIFICATION_TYPE
{
    /// <summary>
    /// SPECIAL = 7 is the only member; 0 and every other value are unnamed.
    /// </summary>
    SPECIAL = 7,
}
public enum OCCUPY_SELECT_TYPE
{
    NONE = 0, // 手动分配
    QUICK_SELECT = 1 // 对半
}

/// <summary>
/// 军团战争ui分页
/// </summary>
public enum PAGE_STATE
{
    /// <summary>
    /// The war pages and the PS_ pages share this enum and overlap: WAR_DETAIL_PAGE and
    /// PS_MATTER_PARTS are both 1. The value alone cannot say which set is meant, ToString may
    /// return either name, and a switch cannot list both.
    /// </summary>
    WAR_PAGE = 0,
    WAR_DETAIL_PAGE = 1,
    HISTORY_PAGE = 2,
    // Pages of the ForgeMatter window (its page_state): 1 parts, 3 crystals, 4 crystal suits.
    PS_MATTER_PARTS = 1,
    PS_CARD_BOOK = 3,
    PS_BLACKMARKET = 4,
}

public enum PEACE_SHIELD_BROKEN_TYPE
{
    NORMAL,
    MOVE_TO_DESERT,
    BATTLE,
    BECOME_KING
}

public enum PRE_DOWNLOAD_ORDER
{
    /// <summary>
    /// Content packs take 0 to 5 and the two download modes take 10 and 11; 6 to 9 are unnamed, so
    /// packs added there leave the modes where they are.
    /// </summary>
    DRAGON_SENCE = 0,
    DRAGON_TRIAL = 1,
    IAP_PROMOTE = 2,
    WORLD_MAP_ASSET = 3,
    FREE_MAP_BUILD = 4,
    DECORATION = 5,

    NORMAL_DOWNLOAD = 10,
    FORCE_DOWNLOAD = 11
}

public enum PROMPT_INFO_TYPE
{
    INVALID  = 0,
    BLUE     = 1,
    GREEN    = 2,
    /// <summary>
    /// Counts on from GREEN = 2: BB_SUGGEST_OK is 3, BB_SUGGEST_CANCEL 4, BR_SUGGEST_OK 5,
    /// BR_SUGGEST_CANCEL 6 and RED_GREEN 7. The aliases below are tied to these members, so
    /// BB_CHOOSE is 3 and BUY_BUTTON 7, and an insertion here moves them as well.
    /// </summary>
    BB_SUGGEST_OK,
    BB_SUGGEST_CANCEL,
    BR_SUGGEST_OK,
    BR_SUGGEST_CANCEL,
    RED_GREEN,
    /// <summary>
    /// The one-button prompt of an error (the blue layout).
    /// </summary>
    CONFIRM_CANCEL = BLUE,
    /// <summary>
    /// The cancel and buy prompt with a gem cost.
    /// </summary>
    BUY_BUTTON = RED_GREEN,
    /// <summary>
    /// Two blue buttons, the right one suggested: a choice that leads on (join an alliance).
    /// </summary>
    BB_CHOOSE = BB_SUGGEST_OK,
    /// <summary>
    /// The one-button prompt of a refused action.
    /// </summary>
    RED_WARNING = BLUE,
}

// push notification type
public enum PUSH_NOTI_TYPE
{
    /// <summary>
    /// Each named type other than PUSH_ALL is one bit (2, 4, 8, 16), so types combine with | and
    /// are tested with &amp;: PUSH_CITY | PUSH_MY_WAR is 10, and 10 &amp; PUSH_GIFT is 0. PUSH_ALL
    /// is 0 and holds no bit, so it is checked with == rather than &amp;. Without a [Flags]
    /// attribute, ToString of a combination such as 10 prints the number, not the names.
    /// </summary>
    PUSH_ALL = 0,
    PUSH_CITY = (1 << 1),
    PUSH_GIFT = (1 << 2),
    PUSH_MY_WAR = (1 << 3),
    PUSH_RALLY_WAR = (1 << 4)
}

public enum PopWindowOrder
{
    TopPop = 0,
    TaskEncourage = 1,
    LordLevelUp = 2,
    CastleLevelUpReward = 3,
    DragonUnlock = 4,
    DragonLevelUp = 5,
    BountyReward = 6,
    BountyGoalReward = 7,
    DragonChallengerReward = 8,
    ComposeEquipFinish = 9,
    Rate = 10,
    ThemeEventRewardTip = 11,
    EventRewardTip = 12,
    UpdateLordImage = 13,
    DragonRansomGet = 14,
}

public enum QUEST_CATEGORY
{
    ECONOMY = 0,
    RESEARCH = 1,
    ARMY = 2,
    WAR = 3,
    OTHER = 4
}

public enum QUEST_RECOMMEND_TYPE
{
    /// <summary>
    /// These values are not QUEST_CATEGORY plus one for every pair of like names. WAR 3 and OTHER 4
    /// line up with 4 and 5, but ARMY is 2 while ARM_RECOMMEND is 1, and ECONOMY is 0 while
    /// ECONOMY_RECOMMEND is 2.
    /// </summary>
    NONE                    = 0,

    ARM_RECOMMEND           = 1,
    ECONOMY_RECOMMEND       = 2,
    RESEARCH_RECOMMEND      = 3,
    WAR_RECOMMEND           = 4,
    OTHER_RECOMMEND         = 5
}

internal enum QUEST_RELATE_TYPE
{
    /// <summary>
    /// Every member is explicit, so declaration order does not matter; the values cover 0 to 15
    /// once each, with TRAIN_TROOP at 5 and TRAIN_CITYWALL at 15 listed ahead of 3 and 4. Like
    /// MYSTERYGIGT_STATUS, this enum is internal.
    /// </summary>
    UPGRADE_BUILDING    = 0,
    CONSTRUCT_BUILDING  = 1,
    UPGRADE_RESEARCH    = 2,    // 研究
    TRAIN_TROOP         = 5,
    TRAIN_CITYWALL      = 15,   // 建造城墙
    INCREASE_PRODUCTION = 3, 
    INCREASE_CITY_BASE  = 4,    // 城市价值
    AK_PLAYER           = 6,    // 击杀士兵
    ROB_RESOURCE        = 7,    // 掠夺物资
    LEVEL_UP            = 8,
    MISC                = 9,
    QUEST_NUM           = 10,
    BEGIN_TRAIN = 11,
    BEGIN_RESEARCH = 12,
    BEGIN_BUILDING = 13,
    POPULATION = 14,
}

public enum QUEST_STATUS
{
    UNAVAILABLE     = 0,
    ONGOING         = 1,
    FINISHED        = 2,
    CLAIMED         = 3
}

public enum RANK_CLASS 
{
    PLAYER_RANK = 0,
    ALLIANCE_RANK = 1
}

public enum RANK_ACCURATE_STATUS
{
    FUZZY = 0,
    ACCURATE = 1
}

public enum RANK_TYPE
{
    /* PLAYER_TYPE */
    PLAYER_CHAMPION     = 0,    
    PLAYER_FORCE_KILL   = 1,
    PLAYER_TROOPS_KILL  = 2,
    PLAYER_FORCE        = 3,
    PLAYER_TROOPS_KDR   = 4,
    PLAYER_BATTLE_WON   = 5,
    PLAYER_BWLR         = 6,

    /* ALLIANCE_TYPE */
    ALLIANCE_CHAMPION           = 100,
    /// <summary>
    /// The first seven alliance ranks are the player ranks plus 100 (PLAYER_TROOPS_KDR is 4,
    /// ALLIANCE_TROOPS_KDR 104), so value / 100 is 0 for a player rank and 1 for an alliance rank.
    /// ALLIANCE_THRONE_OCCUPY jumps to 114, leaving 110 to 113 unnamed.
    /// </summary>
    ALLIANCE_FORCE_KILL         = 101,
    ALLIANCE_TROOPS_KILL        = 102,
    ALLIANCE_FORCE              = 103,
    ALLIANCE_TROOPS_KDR         = 104,
    ALLIANCE_BATTLE_WON         = 105,
    ALLIANCE_BWLR               = 106,
    ALLIANCE_HELP               = 107,
    ALLIANCE_FUND               = 108,
    ALLIANCE_GIFT_POINT         = 109,
    ALLIANCE_THRONE_OCCUPY       = 114,
}

public enum REFINE_STATUS
{
    REFINING,
    REFINED
}

public enum RELOCATE_TYPE
{
    /// <summary>
    /// Starts at 1, so 0, the default value, is not a relocation type.
    /// </summary>
    NORMAL = 1,
    DESERT = 2,
    KVK_RETURN = 3,
    EVENT_END = 4
}

public enum RENAME_TYPE
{
    CRYSTAL_PLAN    = 0,
    TROOP_PLAN      = 1,
    // A crystal preset is a crystal plan.
    PRESET          = CRYSTAL_PLAN,

}

public enum REPORT_CATEGORY 
{
    ALL = 0,
    OUTGOING = 1,
    INCOMING = 2,
    RESOURCE = 3
}

public enum REPORT_DISPLAY_TYPE
{
    ATTACK                  = 0,
    BATTLE                  = 1,
    TRIBE                   = 2,
    SCOUT_CITY              = 3,
    SCOUT_WILD              = 4,
    SCOUT_BATTLE_TRIBE      = 5,
    REINFORCE               = 6,
    TRANSPORT               = 7, 
    OCCUPY                  = 8,
    DRAGON_FIGHT            = 9,    // 龙采集资源若不采集当即返航
    MONSTER_NEST_COLLECT    = 10, 
    RALLY_WAR               = 11,
    RALLY_REINFORCE         = 12,
    DRAGON_RELEASE          = 13,
    DRAGON_KILLED           = 14,
    SCOUT_THRONE             = 15,   // 王座侦查
    DRAGON_ASSIGN           = 16,
    VISIT                   = 17,
    COLLECT_TAX             = 18,
    TOLLAGE                 = 19,
    CAMP                    = 20,
    THRONE_ATTACK          = 21,
    THRONE_RALLY_WAR       = 22,
    THRONE_SCOUT            = 23,
    THRONE_REINFORCE        = 24,
    THRONE_DISPATCH        = 25,
    IDOL_ATTACK             = 26,
    IDOL_SCOUT              = 27,
    THRONE_STATE_REPORT     = 28,
    DRAGON_SUICIDE          = 29,   // 枯竭之疫龙自杀
    SELF_PEACE_TIME         = 30,   // 个人进入和平状态
    DARK_FORCE_ATTACK       = 31,
    DARK_FORCE_RALLY        = 32,
    /// <summary>
    /// Report types run 0 to 32 without gaps and INVILAD stands apart at 100, so new types can take
    /// 33 upward; the default value 0 is ATTACK, not INVILAD.
    /// </summary>
    INVILAD                 = 100
}

public enum REPORT_ENTRY
{
    PLAYER      = 0,
    ALLIANCE    = 1
}
