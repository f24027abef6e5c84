/// <summary>
/// Button kinds that run from NONE at 0 to ALLIANCE_DONATE at 48. They cover shop use and buy
/// pairs, alliance store tabs, resource buttons, quest tabs, main-screen actions and more. In the
/// shop pairs the order is not uniform: MISC, CHEST, SPDUP and COMBAT put USE first, while RESOURCE
/// puts BUY first (9) and USE second (10). BUTTON_NOTICE takes its number from
/// menuItem.MENU_TYPE.ALLIANCE rather than continuing the 0 to 48 run.
/// </summary>
public enum BUTTON_TYPE
{
    NONE = 0,
    SHOP_MISC_USE = 1,
    SHOP_MISC_BUY = 2,
    SHOP_CHEST_USE = 3,
    SHOP_CHEST_BUY = 4,
    SHOP_SPDUP_USE = 5,
    SHOP_SPDUP_BUY = 6,
    SHOP_COMBAT_USE = 7,
    SHOP_COMBAT_BUY = 8,
    SHOP_RESOURCE_BUY = 9,
    SHOP_RESOURCE_USE = 10,
    COLLECT_MYSTERY_GIFT = 11,
    SPEED_UP = 12,
    VIP_ACTIVE = 13,
    VIP_ADD_POINT = 14,
    PLAYER_ADD_EXP = 15,
    OPEN_ITEM = 16,
    DRAGON_ADD_EXP = 17,
    KNIGHT_EXP = 18,
    ALLIANCE_GIFT = 19,
    ALLIANCE_STORE_COMBAT = 20,
    ALLIANCE_STORE_RESOURCE = 21,
    ALLIANCE_STORE_SPEEDUP = 22,
    ALLIANCE_STORE_MISC = 23,
    ALLIANCE_STORE_CHEST = 24,
    BUFF_DETAIL = 25,
    RESOURCE_FOOD = 26,
    RESOURCE_WOOD = 27,
    RESOURCE_STONE = 28,
    RESOURCE_IRON = 29,
    RESOURCE_GOLD = 30,
    HERO_ADD_ENERGY = 31,
    DRAGON_SHARD_BUY = 32,
    LEVEL_UP_ITEM = 33,
    QUEST_BEGIN = 34,
    QUEST_DAILY = 35,
    QUEST_ALLIANCE = 36,
    QUEST_VIP = 37,
    OPEN_ITEM_MULTI = 38,
    MAIN_HELP = 39,
    MAIN_FREE = 40,
    MAIN_CONFIRM = 41,
    MAIL_DETAIL_COLLECT = 42,
    ACHIEVEMENT_TAKE = 43,
    CLAIM_TRADE = 44,
    RECYCLE_TRADE = 45,
    USE_ONE_CLICK_UPGRADE_ITEM = 46,
    MILESTOME_GOAL_ICON = 47,
    ALLIANCE_DONATE = 48,
    /// <summary>
    /// The main menu's alliance button, as AllianceCtl sends it in "btn_type" when it closes; it
    /// shares 2 with the menu's ALLIANCE entry (menuItem.MENU_TYPE) that action_open selects.
    /// </summary>
    BUTTON_NOTICE = (int)menuItem.MENU_TYPE.ALLIANCE,
}
