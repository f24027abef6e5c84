/// <summary>
/// Numbers of the item, chest and relocation tables that the shop and the item model compare
/// against: the flags and type masks of game_item, the rely types of its display rules (the
/// REWARD_TYPE numbers), the chest kinds of game_chest, the fixed ids of the relocation items and
/// the move types that move_city_prepare_new and move_city_new take.
/// </summary>
public class ConstDefine
{
    /// <summary>
    /// A true flag of the tables (game_item a3, a4, a12).
    /// </summary>
    public const int BOOL_TRUE = 1;

    #region item categories and type masks
    /// <summary>
    /// Category of the special event chests; the shop tabs are ITEM_CATEGORY 0 to 4.
    /// </summary>
    public const int ITEM_CATEGORY_SPECIAL_EVENT_CHEST = 5;
    /// <summary>
    /// Number of item categories: a category must lie in [0, ITEM_TYPE_SUM).
    /// </summary>
    public const int ITEM_TYPE_SUM = 6;

    /// <summary>
    /// Bits of the type mask game_item a8.
    /// </summary>
    public const int ITEM_TYPE_IN_SHOP = 1;
    public const int ITEM_TYPE_ALLIANCEGIFT = 2;
    public const int ITEM_TYPE_IN_ALLIANCE_SHOP = 4;
    #endregion

    #region display rely types
    public const int REWARD_TYPE_BUILDING = (int)REWARD_TYPE.BUILDING_LEVEL;
    public const int REWARD_TYPE_RESEARCH = (int)REWARD_TYPE.RESEARCH_LEVEL;
    public const int REWARD_TYPE_PLAYER_LEVEL = (int)REWARD_TYPE.LORD_LEVEL;
    public const int DISPLAY_TYPE_BUILDING_LV_FUNC = (int)REWARD_TYPE.BUILDING_LV_FUNC;
    /// <summary>
    /// The reward of an item that names what the item does rather than what it gives.
    /// </summary>
    public const int REWARD_TYPE_OTHER = (int)REWARD_TYPE.OTHER;

    /// <summary>
    /// The building function whose highest level gates the special event chests (game_item a15).
    /// </summary>
    public const int FUNCTION_TYPE_MIN_LV_BUILDING = (int)BUILDING_FUNCTION_TYPE.CASTLE;
    /// <summary>
    /// The building ids of a display rely that get their own notice.
    /// </summary>
    public const int BUILD_ID_CASTLE = (int)BUILDING_ID.CASTLE_IRON;
    public const int BUILD_ID_SILO = (int)BUILDING_ID.WAREHOUSE_IRON;
    #endregion

    #region chests
    /// <summary>
    /// Chest kind (game_chest a2) of the equipment chests.
    /// </summary>
    public const int CHEST_TYPE_EQUIP = (int)CHEST_TYPE.EQUIPMENT;
    /// <summary>
    /// Get type (game_chest a0) of the chests whose reward the player picks.
    /// </summary>
    public const int ITEM_CHEST_GET_TYPE = (int)CHEST_REWARD_TYPE.SELECT;
    /// <summary>
    /// The kind of chest (Chest.m_function_type, game_chest a2) that holds equipment; it opens
    /// straight away.
    /// </summary>
    public const int ITEM_FUNCTION_EQUIPMENT_CHEST = (int)CHEST_TYPE.EQUIPMENT;
    /// <summary>
    /// get_type of a svr_reward_window_new entry that shows as a window.
    /// </summary>
    public const int REWARD_STYLE_WINDOW = 1;
    #endregion

    #region multi use
    /// <summary>
    /// The ItemOpenMutli types whose multi use speeds up a running action, sent with its action
    /// id and type: the building and research queues, and the VIP quest.
    /// </summary>
    public const int ITEM_USE_MUTIUSE_VIP_TYPE_BUILDING = (int)InstanceType.NORMAL_SPEEDUP;
    public const int ITEM_USE_MUTIUSE_VIP_TYPE_RESEARCH = (int)InstanceType.VIP_SPEED_UP;
    #endregion

    #region relocation
    /// <summary>
    /// Item ids of the relocation items. The server change item moves to another kingdom, the
    /// mix teleport to a chosen tile of one's own kingdom; the event items move in or out of
    /// the event kingdoms (item 296, the incursion move, is written where it is used).
    /// </summary>
    public const int ITEM_DEFINE_MIX_TELEPORT = 1;
    public const int ITEM_DEFINE_RANDOM_TELPORT = 2;
    public const int ITEM_DEFINE_SVR_CHANGE = 333;
    public const int ITEM_DEFINE_REALM_COMMANDER = 1552;
    public const int ITEM_DEFINE_IRONTHRONT = 1553;
    public const int ITEM_DEFINE_INCURSIONSLIVER_FANGS = 1630;
    public const int ITEM_DEFINE_KINGDOM_RALLY = 1636;
    public const int ITEM_DEFINE_WALKER = 1662;

    /// <summary>
    /// Move types of a relocation request (key3); 0 is the random move of the dimension door.
    /// </summary>
    public const int REQUEST_MOVE_TYPE_SVR = 1;
    public const int REQUEST_MOVE_TYPE_BOTH = 2;
    public const int REQUEST_MOVE_TYPE_RANDOM = 3;
    public const int REQUEST_MOVE_TYPE_REALM_COMMANDER = 4;
    public const int REQUEST_MOVE_TYPE_INCURSION_COMMANDER = 5;
    public const int REQUEST_MOVE_TYPE_INCURSION = 6;
    public const int REQUEST_MOVE_TYPE_SWORD = 7;
    public const int REQUEST_MOVE_TYPE_IRONTHRONT = 8;
    public const int REQUEST_MOVE_TYPE_WALKER = 9;
    public const int REQUEST_MOVE_TYPE_KINGDOM_COMMANDER = 10;
    #endregion
}
