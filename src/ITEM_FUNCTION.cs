/// <summary>
/// Function types of the items (game_item a2, Item.m_function_type) that the shop and the item
/// model treat apart; OPEN_ONE_FORGE_GRIDE and OPEN_BUILDING_TRAINING_CHEST are compared with a
/// chest's kind (Chest.m_function_type), so they lie above the CHEST_TYPE numbers. An item that
/// grants a buff has the buff as its function type (PEACE_TIME, and the dragon's kill potion 264,
/// BuffCtl's and HeroCtl's). The resource items are 10009 plus the resource id; the VIP point items
/// are VIPCtl's 10024; the training items are the table's 10030, 10031 and 10055.
/// </summary>
public class ITEM_FUNCTION
{
    public const int PEACE_TIME = ItemFunction.BUFF_PEACE;

    public const int LORD_AVATAR = 11;
    public const int LORD_IMAGE = 12;
    public const int CRYSTAL_CHEST = 13;
    /// <summary>
    /// What a one-click upgrade item upgrades (InstantUpgradeItem.m_item_function).
    /// </summary>
    public const int ONE_CLICK_UPGRADE_BUILDING = 14;
    public const int RANDOM_CAST_LEVEL = 15;
    public const int ONE_CLICK_UPGRADE_RESEARCH = 16;
    /// <summary>
    /// The five dragon take-off speed-ups are consecutive: 1_TYPE plus n - 1 is the n-th, and
    /// the offset from 1_TYPE is the resource kind the multi-use window shows.
    /// </summary>
    public const int SPEEDUP_DRAGON_TAKEOFF_1_TYPE = 17;
    public const int SPEEDUP_DRAGON_TAKEOFF_5_TYPE = SPEEDUP_DRAGON_TAKEOFF_1_TYPE + 4;
    public const int REWARD_2_ITEM = 22;
    /// <summary>
    /// The one-click upgrade items (the building one and the research one).
    /// </summary>
    public const int ONE_CLICK_UPGRADE_BUILDING_1_TYPE = 23;
    public const int ONE_CLICK_UPGRADE_1_TYPE = 24;
    public const int USE_KILL_DRAGON_POTION_TYPE = 264;
    public const int USE_ALLIANCE_FREE_GIFT = 26;
    public const int CHANGE_FASHION = 27;
    public const int USE_VIP_POINT_POTION_TYPE = 10024;
    public const int USE_CASTLE_SKIN_ITEM_TYPE = 29;
    public const int USE_DRAGON_SKIN_ITEM_TYPE = 30;
    public const int OPEN_ONE_FORGE_GRIDE = 31;
    public const int OPEN_BUILDING_TRAINING_CHEST = 32;
    public const int ACTIVE_BUILDING_QUEUE_TYPE = 33;
    public const int ACTIVE_RESEARCH_QUEUE_TYPE = 34;

    public const int TRAINING_BUFFER_TYPE = 10030;
    public const int TRAINING_BUFFER_TYPE_DI = 10031;
    public const int TRAINING_BUFFER_TYPE_FREE_FOR_ALL = 10055;
}
