/// <summary>
/// Named integer codes for reports, requests, research, resources, rewards, scenes, servers, slots,
/// speed-ups and similar game states, with every member pinned to an explicit number. Many sets
/// skip numbers or add far-off sentinels, so code must match members by value, never by their
/// position in the list or by how many there are. Casting an int that no member names still gives a
/// value of the enum without any error; Enum.IsDefined returns false for it and ToString() returns
/// the digits. Several enums have no member at 0, so default(T), which any unset field of that type
/// holds, names nothing, while in others 0 is a real state. REWARD_TYPE ends with aliases that
/// reuse earlier members' numbers.
/// </summary>
public enum REPORT_ICON
{
    /// <summary>
    /// No member is 0, so an unset REPORT_ICON field holds 0, which is neither a real icon nor
    /// INVALID; only an explicit INVALID reads as 7.
    /// </summary>
    ATTACK_WIN = 1,
    ATTACK_LOSE = 2,
    SCOUT = 3,
    BE_SCOUT = 4,
    REINFORCE = 5,
    OCCUPY_TRANSPORT = 6,
    DRAGON_RELEASE = 8,
    DRAGON_KILLED = 9,
    ALLIANCE_WAR = 17,
    VISIT = 18,
    COLLECT_TAX = 24,
    GET_THRONE_OR_PROVINCE = 25,
    DRAGON_CAPTIVED = 26,
    MANOR_DONATE = 28,
    DRAGON_FIGHT = 29,
    DRAGON_RECALL = 31,
    ATTACK_IDOL_WIN = 34,
    ATTACK_IDOL_LOSE = 35,
    THRONE_PROTECT_END = 36,
    LOSE_THRONE = 37,
    THRONE_PROTECT_START = 38,
    AWARD_TRAITOR = 39,
    AWARD_LOYOLA = 40,
    ATTACK_THRONE_WIN = 44,
    DRAGON_SUICIDE = 45,
    SELF_PEACE_TIME = 46,
    ATTACK_DARK_FORCE_WIN = 47,
    ATTACK_DARK_FORCE_LOSE = 48,
    /// <summary>
    /// INVALID is listed last, but its value 7 fills the gap between OCCUPY_TRANSPORT (6) and
    /// DRAGON_RELEASE (8), so Enum.GetValues, which sorts by value, returns it seventh.
    /// </summary>
    INVALID = 7,
}

public enum REPORT_MAIL_TAB
{
    MAIL = 0,
    REPORT = 1,
}

public enum REPORT_RESULT
{
    /// <summary>
    /// WIN is 0, so a REPORT_RESULT left at its default reads as a win rather than a failure code;
    /// 30, 39 and 40 are unassigned, and (REPORT_RESULT)30 prints as "30".
    /// </summary>
    WIN = 0,
    LOSE = 1,
    TARGET_CHANGE = 2,
    TARGET_PEACETIME = 3,
    SAME_ALLIANCE = 4,
    DIFF_ALLIANCE = 5,
    TARGET_COLLECTED_OUT = 6,
    TARGET_HAS_OCCUPIED = 7,
    TARGET_REINFORCE_FULL = 8,
    TARGET_IS_FRIEND = 9,
    SELF_PEACETIME = 10,
    BE_DISMISSED = 11,
    RECALL = 12,
    TROOP_LIMIT = 13,
    DRAGON_ESCAPE = 14,
    DRAGON_RESCUE = 15,
    DRAGON_RELEASE = 16,
    RALLY_WAR_END = 17,
    NOT_IN_ALLIANCE = 18,
    DRAGON_HERO = 19,
    NO_EMBASSY = 20,
    REPORT_RESULT_GIVE_UP_PROVINCE = 21,
    NEST_NUM_OF_PEOPLE_MAX = 22,
    NEST_HAS_OCCUPY_BY_OTHER = 23,
    HAVE_NOT_JOIN_IN_ALLIANCE = 24,
    CAMP_INVAILD = 25,
    THRONE_PEACETIME = 26,
    THRONE_SAME_ALLIANCE = 27,
    IDOL_PEACETIME = 28,
    IDOL_CANT_ATTACK_AT_THRONE_PEACETIME = 29,
    SCOUT_BE_PREVENT = 31,
    EN_REPORT_RESULT_BEYOND_MAX_DISTANCE = 32,
    EN_REPORT_RESULT_DRAGON_SUICIDE = 33,
    PEACE_TIME_USE = 34,
    PEACE_TIME_EXPIRE = 35,
    PEACE_TIME_BREAK = 36,
    FORTRESS_OCCUPY_REACH_LIMIT = 37,
    AVA_NOT_IN_SAME_GROUP = 38,
    HAS_OCCUPY_CAPITAIL_ALREADY = 41,
    GET_REWARD_FAILED = 42,
    TOMB_RALLY_MEMBER_NOT_ENOUGH = 43,
}

public enum REPORT_TITLE_TYPE
{
    REASSIGN = 0,
    BATTLE = 1,
    RELIC = 2,
    INVALID = 3,
}

/// <summary>
/// The member names are lowercase, so ToString() yields "ground", "ranged", "mounted" or "siege",
/// and Enum.Parse, which is case-sensitive by default, rejects "GROUND".
/// </summary>
public enum REPORT_TROOP_CATEGORY
{
    ground = 0,
    ranged = 1,
    mounted = 2,
    siege = 3,
}

public enum REPORT_TYPE
{
    /// <summary>
    /// INVALID is -1, not 0, so default(REPORT_TYPE) is ATTACK; code that needs "no type" must
    /// assign INVALID explicitly. Value 53 is skipped between CAPITAL_DISPATCH (52) and
    /// AL_BUILDING_SCOUT (54).
    /// </summary>
    ATTACK = 0,
    SCOUT = 1,
    TRANSPORT = 2,
    REINFORCE = 3,
    OCCUPY = 4,
    RALLY_WAR = 5,
    RALLY_REINFORCE = 6,
    DRAGON_RELEASE = 7,
    DRAGON_KILLED = 8,
    DRAGON_FIGHT = 9,
    DRAGON_COLLECT = 10,
    DRAGON_ASSIGN = 11,
    VISIT = 12,
    COLLECT_TAX = 13,
    TOLLAGE = 14,
    CAMP = 15,
    THRONE_SCOUT = 16,
    THRONE_ATTACK = 17,
    THRONE_RALLY_WAR = 18,
    THRONE_REINFORCE = 19,
    THRONE_DISPATCH = 20,
    IDOL_SCOUT = 21,
    IDOL_ATTACK = 22,
    THRONE_LOSS = 23,
    THRONE_CONTENTION = 24,
    THRONE_PEACE_TIME = 25,
    THRONE_DEFEND = 26,
    DRAGON_SUICIDE = 27,
    SELF_PEACE_TIME = 28,
    DARK_KNIGHT_SCOUT = 29,
    DARK_KNIGHT_ATTACK = 30,
    DARK_BOSS_SCOUT = 31,
    DARK_BOSS_ATTACK = 32,
    DARK_KNIGHT_RALLY = 33,
    DARK_BOSS_RALLY = 34,
    FORTRESS_SCOUT = 35,
    FORTRESS_ATTACK = 36,
    FORTRESS_RALLY_WAR = 37,
    FORTRESS_REINFORCE = 38,
    FORTRESS_DISPATCH = 39,
    TOMB_SCOUT = 40,
    TOMB_ATTACK = 41,
    TOMB_RALLY = 42,
    IRON_THORNE_SCOUT = 43,
    IRON_THORNE_ATTACK = 44,
    IRON_THORNE_RALLY_WAR = 45,
    IRON_THORNE_REINFORCE = 46,
    IRON_THORNE_DISPATCH = 47,
    CAPITAL_SCOUT = 48,
    CAPITAL_ATTACK = 49,
    CAPITAL_RALLY_WAR = 50,
    CAPITAL_REINFORCE = 51,
    CAPITAL_DISPATCH = 52,
    AL_BUILDING_SCOUT = 54,
    AL_BUILDING_ATTACK = 55,
    AL_BUILDING_RALLYWAR = 56,
    AL_BUILDING_REINFORCE = 57,
    AL_BUILDING_DISPATCH = 58,
    INVALID = -1,
}

public enum REQUEST_TYPE
{
    /// <summary>
    /// Values run without a gap from 0 to TITLE (35), then jump to SOCKET (100), CHECK_TIMER (1000)
    /// and NONE (1001), so a range test such as value &lt;= TITLE leaves those three out.
    /// </summary>
    BASE = 0,
    INIT = 1,
    CONFIG = 2,
    MAIL = 3,
    MAP = 4,
    LAKE = 5,
    UPDATE = 6,
    IAP_PROMOTE = 7,
    CHAT_GET = 8,
    CHAT_SEND = 9,
    EVENT = 10,
    TOKEN_UPDATE = 11,
    LOG = 12,
    BOOKMARK = 13,
    ALLIANCE = 14,
    UPDATE_ASSET_META = 15,
    GET_DATA = 16,
    RALLY_WAR_INFO = 17,
    RALLY_WAR_HISTORY = 18,
    MANOR_INFO = 19,
    SVR_LIST = 20,
    REPORT = 21,
    WORLD_MAP_JAIL = 22,
    PLAYER_INFO = 23,
    ACCOUNT = 24,
    MAP_TASK = 25,
    RANK = 26,
    CB_LOG = 27,
    ALLIANCE_RECOMMEND = 28,
    ADVERTISE = 29,
    TRADE = 30,
    BROADCAST_GET = 31,
    DRAGON_TRIAL_ATTACK = 32,
    BIG_LUCKY_BAG_OPEN = 33,
    THEME_EVENT = 34,
    TITLE = 35,
    SOCKET = 100,
    CHECK_TIMER = 1000,
    NONE = 1001,
}

public enum REQUIREMENT_STATUS
{
    /// <summary>
    /// OK is 0 and every shortfall is non-zero, so a default value reads as satisfied and a test of
    /// != OK catches every kind of lack.
    /// </summary>
    OK = 0,
    LACK_RESOURCE = 1,
    LACK_ITEM = 2,
    LACK_PRECONDITION = 3,
    LACK_SKILL_LEVEL = 4,
}

public enum REQUIRE_STATUS
{
    /// <summary>
    /// Here 0 is NOT_ENOUGH, the opposite default to REQUIREMENT_STATUS, where 0 is OK.
    /// </summary>
    NOT_ENOUGH = 0,
    ENOUGH = 1,
}

public enum RESEARCH_CATEGORY
{
    /// <summary>
    /// There is no 0 and values 2 to 5 are skipped, so default(RESEARCH_CATEGORY) names no
    /// category.
    /// </summary>
    ECONOMY = 1,
    FORT = 6,
    DRAGON = 7,
    DRAGON_EUIP = 8,
    COMBAT = 9,
    STRATEGIC_COMBAT = 10,
}

public enum RESEARCH_ID
{
    /// <summary>
    /// These are fixed ids, not positions: EQUIP_SOUL_FORGE_LV1 (237) is declared after members up
    /// to 263, yet Enum.GetValues returns it before SIX_LEVEL_SOUL_FORGE (242) because it sorts by
    /// value.
    /// </summary>
    SCOUT = 62,
    FOUTH_PARTS_SLOT = 125,
    FIVTH_PARTS_SLOT = 126,
    SIXTH_PARTS_SLOT = 127,
    FIRST_SOUL_MASTER = 130,
    SECOND_SOUL_MASTER = 131,
    THIRD_SOUL_MASTER = 132,
    FOUTH_SOUL_MASTER = 133,
    FIVTH_SOUL_MASTER = 134,
    SIXTH_SOUL_MASTER = 135,
    SOUL_HEAD_SPECIAL_SLOT = 142,
    SOUL_CHEST_SPECIAL_SLOT = 143,
    SOUL_WEAPON_SPECIAL_SLOT = 144,
    SOUL_LEG_SPECIAL_SLOT = 145,
    SOUL_WIDGET_SPECIAL_SLOT = 146,
    SIX_LEVEL_SOUL_FORGE = 242,
    SIX_LEVEL_PART_SLOT = 253,
    SOUL_EQUIP_HEAD_SPECIAL_SLOT = 254,
    SOUL_EQUIP_CHEST_SPECIAL_SLOT = 255,
    SOUL_EQUIP_LEG_SPECIAL_SLOT = 256,
    SOUL_EQUIP_WEAPON_SPECIAL_SLOT = 257,
    SOUL_EQUIP_WIDGET_SPECIAL_SLOT = 258,
    EQUIP_HEAD_SPECIAL_SLOT = 259,
    EQUIP_CHEST_SPECIAL_SLOT = 260,
    EQUIP_LEG_SPECIAL_SLOT = 261,
    EQUIP_WEAPON_SPECIAL_SLOT = 262,
    EQUIP_WIDGET_SPECIAL_SLOT = 263,
    EQUIP_SOUL_FORGE_LV1 = 237,
    SUIT_TOP_BUFF = 288,
}

public enum RESEARCH_NODE_STATUS
{
    NORMAL = 0,
    HIDE = 1,
    LOCK = 2,
    INVALIED = 3,
}

public enum RESEARCH_PAGE_TYPE
{
    RESEARCH_LIST_PAGE = 0,
    RESEARCH_TREE_PAGE = 1,
    RESEARCH_DETAIL_PAGE = 2,
}

public enum RESOURCE_ID
{
    /// <summary>
    /// Only 0 to 4 line up numerically with RESOURCE_MIN_ICON_ID; from 5 on they differ, so a plain
    /// cast turns RESOURCE_ID.GEM (5) into RESOURCE_MIN_ICON_ID.FAVOR and never reaches that enum's
    /// GEM (6). Converting GEM needs an explicit mapping.
    /// </summary>
    GOLD = 0,
    FOOD = 1,
    WOOD = 2,
    STRONE = 3,
    ORE = 4,
    GEM = 5,
}

public enum RESOURCE_MIN_ICON_ID
{
    GOLD = 0,
    FOOD = 1,
    WOOD = 2,
    STONE = 3,
    IRON = 4,
    FAVOR = 5,
    GEM = 6,
}

public enum REVIVE_TAB
{
    /// <summary>
    /// REVIVE_TAB and REVIVE_TROOP_SELECT_PAGE both start at 1 and have no 0 member, so a default
    /// value of either names no tab or page.
    /// </summary>
    WAITING = 1,
    REVIVING = 2,
}

public enum REVIVE_TROOP_SELECT_PAGE
{
    ABANDON_PAGE = 1,
    REVIVE_PAGE = 2,
}

internal enum REWARD_BIG_ID
{
    /// <summary>
    /// Declared internal, so it can be used only inside this assembly; a public type cannot expose
    /// it through a public field or signature without an inconsistent-accessibility compile error.
    /// </summary>
    GEM = 1,
}

public enum REWARD_GET_STATUS
{
    NOT_FINISH = 0,
    FINISHED = 1,
    CLAIMED = 2,
}

internal enum REWARD_GET_TYPE
{
    /// <summary>
    /// Also internal, with the same limit; ALL is 0, so an unset value means ALL.
    /// </summary>
    ALL = 0,
    PART = 1,
    ONLY_ONE = 2,
    PICK_ONE = 3,
}

public enum REWARD_GET_WAY
{
    DRAW = 0,
    ATTACK = 1,
}

public enum REWARD_SHOW_TYPE
{
    /// <summary>
    /// Values 2 and 12 are unassigned.
    /// </summary>
    ONE_CRYSTAL = 0,
    ONE_MATERIAL = 1,
    ONE_EQUIP = 3,
    ONE_SOUL = 4,
    ONE_PARTS = 5,
    CRYSTAL = 6,
    MATERIAL = 7,
    SOUL = 8,
    PARTS = 9,
    ONE_SP_CRYSTAL = 10,
    SP_CRYSTAL = 11,
    COMMON = 13,
    EILIE_MONSTER_KILLED = 14,
    OPEN_CHEST = 15,
    LORD_IMAGE = 16,
    CASTLE_IMAGE = 17,
    DRAGON_IMAGE = 18,
    SUIT_EQUIP = 19,
    GEM_PALACE_REWARD = 20,
    RELEASE_DRAGON_RANSOM = 21,
    RESCUE_DRAGON_RANSOM = 22,
    TOMB_REWARD = 23,
    STRIPE_CORE = 24,
    REFINE_MEDICAMENT = 25,
    ATTENTION_WINDOW = 26,
    MILESTONE_EVENT_ULTIMATE_REWARD = 27,
}

public enum REWARD_STATUS
{
    /// <summary>
    /// Shares CLAIMED = 2 with REWARD_GET_STATUS, but the two are distinct types that compare only
    /// through a cast, and 1 is FINISHED there but CAN_CLAIM here.
    /// </summary>
    CANNOT_CLAIM = 0,
    CAN_CLAIM = 1,
    CLAIMED = 2,
}

public enum REWARD_TYPE
{
    /// <summary>
    /// There are gaps at 37, 61 and 70 to 72, and OTHER (100) and END (101) sit far above the last
    /// real type (73), so END is not a count of members.
    /// </summary>
    ITEM = 0,
    GEM = 1,
    HONOR = 2,
    RESOURCE = 3,
    TROOP = 4,
    LORD_EXP = 5,
    POPULATION = 6,
    BUILDING_LEVEL = 7,
    RESEARCH_LEVEL = 8,
    LORD_LEVEL = 9,
    AL_GIFT = 10,
    VIP_POINT = 11,
    RATE = 12,
    HAPPYNESS = 13,
    VIP_LV = 14,
    VIP_TIME = 15,
    FORT = 16,
    KNIGHT_EXP = 17,
    KNIGHT_LV = 18,
    SPEEDUP_TIME = 19,
    SPEEDUP_PERCENT = 20,
    DRAGON_SKILL_LEVEL = 21,
    KNIGHT_HIGH_LEVEL = 22,
    EQUIP = 23,
    EQUIP_CRYSTAL = 24,
    EQUIP_MATERIAL = 25,
    FUND = 26,
    LOYALTY = 27,
    SKILL_POINT = 28,
    INTEGRATION = 29,
    BUILDING = 30,
    BUILDING_LV_FUNC = 31,
    EQUIP_SOUL = 32,
    EQUIP_PARTS = 33,
    HERO_ENERGY = 34,
    EQUIP_SPECIAL_CRYSTAL = 35,
    MONSTER_SKILL_LEVEL = 36,
    GAME_AGES = 38,
    PLAYER_REG_TIMES = 39,
    THRONE_RESEARCH_LEVEL = 40,
    LORD_SKILL_POINT = 41,
    LORD_SKILL_LEVEL = 42,
    THRONE_RESOURCE = 43,
    DRAGON_EXP = 44,
    DRAGON_LEVEL = 45,
    DRAGON_SKILL_TOTAL = 46,
    LORD_SKILL_TOTAL = 47,
    DRAGON_MONSTER_SKILL_TOTAL = 48,
    THRONE_RESEARCH_SPEEDUP = 49,
    EQUIP_MATERIAL_TYPE = 50,
    SCROLL = 51,
    DRAGON_SHARD = 52,
    GOBLIN = 53,
    LORD_IMAGE = 54,
    DECORATION = 55,
    EQUIP_SOUL_TYPE = 56,
    EQUIP_PARTS_TYPE = 57,
    TITLE_TYPE = 58,
    CASTLE_SKIN = 59,
    DRAGON_SKIN = 60,
    MEDICAMENT = 62,
    MEDICAMENT_MATERIAL = 63,
    MONSTER_CORE = 64,
    AL_BUILDING_TECH_POINT = 65,
    AL_RESEARCH_TECH_POINT = 66,
    ALLIANCE_MEMBER_NUM = 67,
    AL_RESEARCH_LEVEL = 68,
    AL_BUILDING_LEVEL = 69,
    ALLIANCE_GIFT_LEVEL = 73,
    OTHER = 100,
    END = 101,
    // The names the equipment requirements use for the same numbers: a _PROCESS requirement
    // names a kind (soul type, material type, part type) rather than one leveled id.
    HERO_LEVEL = KNIGHT_LV,
    /// <summary>
    /// Because each alias shares a value with an earlier member, a switch cannot hold both case
    /// HERO_LEVEL and case KNIGHT_LV (duplicate case label), and ToString() on such a value may
    /// return either name, so comparing member names as strings is unreliable.
    /// </summary>
    RESEARCH = RESEARCH_LEVEL,
    /// <summary>
    /// GOLD is simply RESOURCE (3), so any value equal to RESOURCE also equals GOLD, whatever the
    /// resource is.
    /// </summary>
    GOLD = RESOURCE,
    MATERIAL = EQUIP_MATERIAL,
    SOUL = EQUIP_SOUL,
    FRAGMENT = EQUIP_PARTS,
    MATERIAL_PROCESS = EQUIP_MATERIAL_TYPE,
    SOUL_PROCESS = EQUIP_SOUL_TYPE,
    FRAGMENT_PROCESS = EQUIP_PARTS_TYPE,
    BUILDING_FUNCTION = BUILDING_LV_FUNC,
}

public enum REWARD_WINDOW_GET_TYPE
{
    OPEN_CHEST = 1,
    COMPOSE = 2,
    DESTROY_EQUIP = 3,
    COMMON = 9,
}

public enum SCENE_TYPE
{
    MAIN = 0,
    WORLD_MAP = 1,
    SERVER_MAP = 2,
}

public enum SCOUT_DRAGON_SHOW_TYPE
{
    HIDE = 0,
    OPTION = 1,
    NUMBER = 2,
}

public enum SCOUT_TROOP_SHOW_TYPE
{
    HIDE = 0,
    ROUGH = 1,
    MAGNITUDE = 2,
    NUMBER = 3,
}

public enum SERIES_ID
{
    MONSTER = 0,
    BASE = 1,
    SOUL = 2,
    SET = 3,
}

public enum SERVER_MAP_TYPE
{
    /// <summary>
    /// The values fall in two bands, 0 to 1 and then 101 to 104. NONE is 104, not 0, so an unset
    /// value reads as NORMAL.
    /// </summary>
    NORMAL = 0,
    LAKE = 1,
    SERVER = 101,
    THRONE = 102,
    ARENA = 103,
    NONE = 104,
}

public enum SERVER_STATUS
{
    LOW = 0,
    MEDIUM = 1,
    HIGH = 2,
    FULL = 3,
    /// <summary>
    /// END is 4, one past FULL.
    /// </summary>
    END = 4,
}

public enum SKILL_STATUS
{
    NORMAL = 0,
    LOCK = 1,
    FULL = 2,
}

public enum SKILL_TYPE
{
    NORMAL = 0,
    MONSTER = 1,
    DRAGON = 2,
}

public enum SKVK_DETAIL_PAGE
{
    EVENT_STATUS = 0,
    GOALS_STATUS = 1,
    RANK_STATUS = 2,
}

public enum SLOT_STATUS
{
    OCCUPY = 0,
    PRIVATE = 1,
    PUBLIC = 2,
    LOCK = 3,
    LIMIT = 4,
}

public enum SOCKET_MSG_TYPE
{
    /// <summary>
    /// SOCKET_MSG_TYPE and SOCKET_SERVICE both start at 1, so 0 names no member of either.
    /// </summary>
    CONNECT = 1,
    RECEIVE = 2,
}

public enum SOCKET_SERVICE
{
    CLIENT = 1,
    HU = 2,
    AU = 3,
    SERVICE = 4,
}

public enum SOUL_EQUIP_FORGE_TYPE
{
    FREE = 0,
    MISTERY = 1,
}

public enum SPACE_STATUS
{
    /// <summary>
    /// LOCK is 0, so an unset space status reads as locked.
    /// </summary>
    LOCK = 0,
    EMPTY = 1,
    BUILDING = 2,
    BUILDED = 3,
    DECONSTRUCTING = 4,
    PREPARE_BUILDING = 5,
    REMOVING_OBSTACLE = 6,
}

public enum SPECAIL_GUIDE_ID
{
    FIRST_OPEN_ALLIANCE = 7,
}

public enum SPEEDUP_ITEM_CATEGORY
{
    /// <summary>
    /// FREE_SPEEDUP (-1) lies below NOT_SPEEDUP (0) and COMMON jumps to 99, so a test of value &gt;
    /// NOT_SPEEDUP picks BUILD, RESEARCH, TRAIN and COMMON but not FREE_SPEEDUP.
    /// </summary>
    FREE_SPEEDUP = -1,
    NOT_SPEEDUP = 0,
    BUILD = 1,
    RESEARCH = 2,
    TRAIN = 3,
    COMMON = 99,
}

public enum SPEEDUP_TYPE
{
    FREE_SPEED_UP = 0,
    INSTANT_SPEED_UP = 1,
    NO_INSTATNT_SPEED_UP = 2,
}

public enum SPIN_TYPE
{
    NORMAL = 0,
    ONCE = 1,
    CRAZY = 2,
}

public enum STATUS
{
    /// <summary>
    /// ATTACKER is 0, so an unset STATUS reads as the attacker side.
    /// </summary>
    ATTACKER = 0,
    DEFENDER = 1,
}
