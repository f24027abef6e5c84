public enum AGE_TYPE
{
    AGE_0 = 0,
    AGE_1 = 1,
    AGE_2 = 2,
    AGE_3 = 3,
    AGE_4 = 4,
    AGE_5 = 5,
}

/// <summary>
/// Numbering skips 2; the values must match what the server sends.
/// </summary>
public enum ALLIANCE_ASSISTANCE_CATEGORY
{
    ALL = 0,
    REQUEST = 1,
    SHARE = 3,
}

public enum ALLIANCE_BUILDING_DETAIL_PAGE
{
    FORTRESS = 0,
    BUFF = 1,
    RESOURCE = 2,
}

public enum ALLIANCE_BUILDING_ID
{
    FORTRESS = 1,
}

public enum ALLIANCE_BUILDING_MAIN_PAGE
{
    WAR_BUILDING = 0,
    RESOURCE_BUILDING = 1,
}

public enum ALLIANCE_BUILDING_STATUS
{
    CANOT_ACTIVE = 0,
    CAN_ACTIVE = 1,
    CAN_DONATE = 2,
    CANOT_BUILD = 3,
    CAN_BUILD = 4,
    BUILDING = 5,
    MAX_LEVEL = 6,
}

public enum ALLIANCE_BUILDING_TYPE
{
    ALL = -1,
    FORTRESS = 0,
    BUFF = 1,
    RESOURCE = 2,
}

public enum ALLIANCE_BUILDING_UPGRADE_TYPE
{
    BUILD = 0,
    UPGRADE = 1,
}

public enum ALLIANCE_CHANGE_NAME
{
    NAME = 0,
    NICKNAME = 1,
}

public enum ALLIANCE_GIFT_SOURCE
{
    IAP = 0,
    MONSTER = 1,
    MISSION = 2,
}

public enum ALLIANCE_GIFT_STATUS
{
    NORMAL = 0,
    OPENED = 1,
    CLEARED = 2,
    EXPIRED = 3,
}

public enum ALLIANCE_ICON
{
    ALLIANCE_COMMENT = 0,
    ALLIANCE_HELP = 1,
    ALLIANCE_FUND = 2,
    ALLIANCE_GIFT = 3,
    ALLIANCE_REPORT = 4,
    ALLIANCE_STORE = 5,
    ALLIANCE_WAR = 6,
    ALLIANCE_GIFT_SMALL = 7,
    ALLIANCE_MEMBER = 8,
    ALLIANCE_LOYALTY = 9,
    ALLIANCE_FORCE = 10,
    ALLIANCE_BUBBLE = 11,
    ALLIANCE_ASSISTANCE = 12,
    ALLIANCE_INVITE_HERO = 13,
    ALLIANCE_INVITE_CITY = 14,
    ALLIANCE_MISSION = 15,
    ALLIANCE_BUILDING = 16,
    ALLIANCE_RESEARCH = 17,
    ALLIANCE_DONATE = 18,
}

public enum ALLIANCE_JOIN_FLITER_TYPE
{
    VERIFY = 0,
    NO_VERIFY = 1,
    ALL = 2,
}

public enum ALLIANCE_MEMBER_FLITER_TYPE
{
    POSITION = 0,
    LOYALTY = 1,
    FORCE = 2,
    CONTRIBUTE_TECH_POINT = 3,
    CONTRIBUTE_SPEEDUP_TIME = 4,
}

public enum ALLIANCE_POSITION
{
    NONE = 0,
    MEMBER = 1,
    OFFICER = 2,
    VICE_MINISTER = 3,
    MINISTER = 4,
    VICE_CHANCELOR = 5,
    CHANCELLOR = 6,
}

public enum ALLIANCE_RELATION
{
    NOMAL = 0,
    HOSTILITY = 1,
    APPLY_FRIENDLY = 2,
    FRIENDLY = 3,
}

public enum ALLIANCE_THEME_EVENT_DETAIL_PAGE
{
    EVENT_STATUS = 0,
    GOALS_STATUS = 1,
    RANK_STATUS = 2,
    CONTRIBUTION_STATUS = 3,
    KVK_EVENT_STATUS = 4,
    KVK_KINGDOM_STATUS = 5,
    KVK_CONTRIBUTION_STATUS = 6,
}

public enum ALTAR_HISTORY_STATUS
{
    EXECUTE_STATUS = 0,
    BE_EXECUTE_STATUS = 1,
}

public enum ALTAR_PAGE_STATUS
{
    ALTAR_PAGE = 0,
    EXECUTE_HISTORY_PAGE = 1,
}

public enum AL_CONTRIBUTE_TAB
{
    TECH_POINT = 0,
    SPEEDUP_TIME = 1,
}

public enum AL_RESEARCH_STATUS
{
    IDLE = 0,
    DONATING = 1,
    PREPARING = 2,
    RESEARCHING = 3,
}

public enum AL_THRONE_STATUS
{
    NONE = 0,
    FIGHTING = 1,
    OCCUPY = 2,
}

public enum ANIM_PREFAB_TYPE
{
    BIRD = 0,
    CLOUD = 1,
}

public enum AREA_TYPE
{
    OUTSIDE_CITY = 0,
    INSIDE_CITY = 1,
    BOTH = 2,
    SPECIAL = 3,
    DRAGON = 4,
}

public enum AVA_EVENT_RELATION
{
    SELF = 0,
    FRIENDLY = 1,
    HOSTILITY = 2,
    NORMAL = 3,
}

public enum AVA_PAGE
{
    INVALID = -1,
    EVENT = 0,
    COMPETITOR = 1,
    REWARD = 2,
    CONTRIBUTION = 3,
}

/// <summary>
/// ActionQueueModule sizes its animation slots from this member, so adding a member requires
/// updating ANIM_MAX.
/// </summary>
public enum AnimSwitchType
{
    MAIN_TASK_NEW = 1,
}

public enum AssetDownloadStatus
{
    TO_DOWNLOAD = 0,
    DOWNLOADING = 1,
    DOWNLOAD_SUC = 2,
    DOWNLOAD_FAILED = 3,
}
// Repeat of AssetType in Load.cs (the same members, beside their user, which stays in).
#if REPEATED_DEFINITION

public enum AssetType
{
    ASSETBUNDLE = 0,
    TEXTURE = 1,
    TEXT = 2,
    BYTES = 3,
    LUA = 4,
    NONE = 5,
}
#endif

/// <summary>
/// num is a count of the entries before it, not a selectable type.
/// </summary>
internal enum BACKSTAGE_SELECT_TYPE
{
    dev = 0,
    test = 1,
    num = 2,
}

public enum BASE_GUIDE_ACTION_TYPE
{
    CLICK_OBJ = 0,
    CLICK_OBJ_BY_ID = 1,
    CLICK_OBJ_BY_GUIDE_TYPE = 2,
    MOVE_CAMERA = 3,
    MOVE_CAMERA_BY_GUIDE_TYPE = 4,
    SHOW_CAPTION = 5,
    MOVE_SCROLL_CAMERA = 6,
    MOVE_SCROLL_PANEL = 7,
    SWITCH_TO_WORLD_MAP = 8,
}

/// <summary>
/// Values are non-contiguous ids that must match guide configuration, so a member should never be
/// renumbered.
/// </summary>
public enum BASE_GUIDE_TYPE
{
    CONSTRUCT_BUILDING = 100,
    UPGRADE_BUILDING = 101,
    UNLOCK_PLACE = 102,
    RESEARCH = 103,
    DAILY_QUEST_FINISH = 104,
    ALLIANCE_QUEST_FINISH = 105,
    VIP_QUEST_FINISH = 106,
    TRAIN_TROOPS = 107,
    TREAT_TROOPS = 108,
    TRAIN_CITYWALL = 109,
    TREAT_CITYWALL = 110,
    VISIT_WORLD_MAP = 111,
    JOIN_ALLIANCE = 112,
    CHECK_MAIL = 113,
    SEND_MAIL = 114,
    CHECK_REPORT = 115,
    USE_ITEMS = 116,
    BUY_GEMS = 117,
    CHANGE_PLAYER_NAME = 118,
    CHANGE_CITY_NAME = 119,
    CHANGE_PLAYER_ICON = 120,
    CHECK_ALLIANCE_HELP = 121,
    ALLIANCE_TRANSPORT = 122,
    ALLIANCE_REINFORCE = 123,
    ALLIANCE_CONSTRUCT = 124,
    ALLIANCE_COMMENT = 125,
    GET_ALLIANCE_CONTRIBUTION = 126,
    SEND_ALLIANCE_MAIL = 127,
    COLLECT_ALLIANCE_GIFT = 128,
    CHECK_WORLD_MAP_TILE = 129,
    GET_RESOURCE = 130,
    ROB_RESOURCE = 131,
    CHANGE_HERO_ICON = 132,
    CHANGE_HERO_NAME = 133,
    UPGRADE_HERO = 134,
    ASSIGN_HERO_SKILLS = 135,
    HERO_WEAR_EQUIPMENT = 136,
    ENHANCE_EQUIPMENT = 137,
    MERGE_EQUIPMENT = 138,
    ABSORB_EQUIPMENT = 139,
    UPGRADE_KNIGHT = 140,
    ASSIGN_KNIGHT = 141,
    ASSIGN_KNIGHT_POSITION = 142,
    KILL_TROOPS_SUM = 144,
    USE_RESOURCE_ITEMS = 146,
    GET_EQUIPMENT = 147,
    COMBINE_MATERIAL = 148,
    UPGRADE_VIP = 149,
    UPGRADING_BUILDING = 150,
    EDIT_CITY = 151,
    QUICK_MOVE_RESEARCH = 152,
    CHAT = 153,
    THRONE_RESEARCH = 154,
    USE_CONSTRUCTION_TIME_REDUCTION_ITEM = 225,
    USE_RESEARCH_TIME_REDUCTION_ITEM = 226,
    FIRST_OPEN_ALLIANCE = 300,
}

internal enum BASIC_ABILITY
{
    ATTACK = 0,
    DEFENSE = 1,
    HEALTH = 2,
    SPEED = 3,
    UPKEEP = 4,
    LOAD = 5,
}

public enum BASIC_RANGE_TYPE
{
    RANGE_EQUIP_LEVEL = 0,
    RANGE_EQUIP_QUALITY = 1,
    RANGE_EQUIP_AGE = 2,
    RANGE_HERO_ICON_ID = 3,
    RANGE_ALLIANCE_FLAG_ID = 4,
    RANGE_PLAYER_ICON_ID = 5,
    RANGE_MATERIAL_LEVEL = 6,
    RANGE_CRYSTAL_LEVEL = 7,
    RANGE_ADS_TYPE = 8,
    RANGE_DRAGON_ICON_ID = 9,
}

public enum BETTING_THEME_STATUS
{
    INVALID = -1,
    BEFORE_BET = 0,
    BET_ONGOING = 1,
    EVENT_ONGOING = 2,
    EVENT_END = 3,
}

public enum BIG_REWARD_STATUS
{
    NOT_EXTRACTED = 0,
    EXTRACTED = 1,
}

public enum BLOCK_HEART_TYPE
{
    NORMAL = 0,
    HEART_BLOCK = 1,
    APPEND_BLOCK = 2,
}

/// <summary>
/// SELF is set apart at 101 from the list categories.
/// </summary>
public enum BOOKMARK_TYPE
{
    ALL = 0,
    FAVORITE = 1,
    FRIEND = 2,
    ENEMY = 3,
    SELF = 101,
}

internal enum BOUNTY_PAGE
{
    MAIN_BOUNTY_PAGE = 0,
    BOUNTY_DETAIL_PAGE = 1,
}

/// <summary>
/// COUNT is the number of categories and must stay last.
/// </summary>
public enum BROADCAST_CATEGORY
{
    MEDIUM = 0,
    SENIOR = 1,
    JUNIOR = 2,
    SENIOR2 = 3,
    COUNT = 4,
}

public enum BROADCAST_SENIOR_TYPE
{
    IN_SERVER = 0,
    CROSS_SERVER = 1,
}

public enum BROADCAST_TYPE
{
    THRONE_PEACE_TIME_END = 1,
    OCCUPY_THRONE_ENTIRE = 2,
    BECOME_KING = 3,
    DUB_TITLE = 4,
    DUB_KINGDOM_TITLE = 10,
    BOOSS_KILLED = 12,
    KINGDOM_BOSS_REFRESH = 17,
    KINGDOM_BOSS_KILLED = 18,
    BLACKMARKET_REFRESH = 19,
    IRON_THRONE_PEACE_TIME_END = 20,
    IRON_THRONE_KINGDOM_TITLE = 21,
    OCCUPY_IRON_THRONE_ENTIRE = 22,
    OCCUPY_IRON_THRONE = 23,
    CAPITAL_PEACE_TIME_END = 24,
    CAPITAL_BECOME_GOVERNOR = 25,
}

public enum BUFF_BOUNDS_TYPE
{
    BASIC = 0,
    BOUNDS = 1,
    TIME = 2,
    SELECTED = 3,
}

public enum BUFF_BRIEF_TYPE
{
    NORMAL = 0,
    MANOR = 1,
    TITLE = 2,
    IDOL = 3,
    KINGDOM = 4,
    SERVER_TITLE = 5,
    FORTRESS = 6,
    IRON_THONE = 7,
}

public enum BUFF_CATEGORY
{
    MILITATY = 0,
    ECONOMY = 1,
    OTHER = 2,
    HERO = 3,
    CITY_WALL = 4,
    ALL = 10,
}

/// <summary>
/// How a buff changes between two pieces of equipment: EQUAL (drawn neutral) is NORMAL, a buff
/// only the new piece has is ADD, one only the worn piece has is DEL. TOTAL_STATUS_NUM counts the
/// kinds of change.
/// </summary>
public enum BUFF_COMPARE_STATUS
{
    NORMAL = 0,
    UP = 1,
    DOWN = 2,
    END = 3,
    EQUAL = NORMAL,
    ADD = 3,
    DEL = 4,
    TOTAL_STATUS_NUM = 5,
}

public enum BUFF_EQUIP_ATTRIBUTE
{
    ALL = 0,
    BUILD = 1,
    PRODUCT = 2,
    OCUPPY_RESOURCE = 3,
    MONSTER = 4,
    TROOPS = 5,
    FORTS = 6,
}

/// <summary>
/// CreateParamBuff casts raw ints to this type, so the numbers here must stay as they are.
/// </summary>
public enum BUFF_FILTER_TYPE
{
    ALL = 0,
    GROUND = 10,
    MOUNTED = 11,
    RANGE = 12,
}

public enum BUFF_PROFILE_TYPE
{
    ECONOMY = 0,
    UNIT = 1,
    GROUND = 2,
    RANGED = 3,
    MOUNTED = 4,
    SIEGE = 5,
    FORT = 6,
    TROOP = 7,
    HERO = 8,
}
