using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Plain data holder for one item's configuration and the amount the player owns of it. The fields
/// are filled from outside this class.
/// </summary>
public class Item
{
    /// <summary>
    /// Chest ids that stand for no real chest: RAW_REWARD_PACK shows a server reward list as the
    /// content of a chest.
    /// </summary>
    public enum ItemType
    {
        RAW_REWARD_PACK = 0,
    }

    /// <summary>
    /// What an item is spent for; RESOLVE breaks equipment down.
    /// </summary>
    public enum ITEMFROM
    {
        RESOLVE = 0,
    }

    // Function types of the items that grant a march buff; as with every buff item the function
    // type is the buff id (BUFF_TYPE), so the march windows also read the player's buff totals by
    // them (BuffModel.GetTotalBuff). The troops a march may take are MAX_MARCH scaled by
    // MARCH_SIZE in parts per 10000, as the rally field and the buff list show them.
    public const int ITEM_FUNCTION_TYPE_MAX_MARCH = (int)BUFF_TYPE.TROOP_SIZE;
    public const int ITEM_FUNCTION_TYPE_MARCH_SIZE = (int)BUFF_TYPE.MARCH_QUEUE_SIZE;
    public const int ITEM_FUNCTION_TYPE_RALLY_MARCH_SIZE_ADD = (int)BUFF_TYPE.RALLY_WAR_TROOP_SIZE;
    public const int ITEM_FUNCTION_TYPE_MAX_MARCH_QUEUE = (int)BUFF_TYPE.EACH_TROOP_SIZE;
    public const int ITEM_FUNCTION_TYPE_MAX_VALID_MARCH_QUEUE = (int)BUFF_TYPE.ASSIGN_QUEUE_NUM;
    public const int ITEM_FUNCTION_TYPE_MARCH_LOAD_ADD = (int)BUFF_TYPE.TROOP_LOAD;
    public const int ITEM_FUNCTION_TYPE_VALID_TRANSPORT = (int)BUFF_TYPE.TRANSPORT_QUEUE_NUM;
    public const int ITEM_FUNCTION_TYPE_TRANSFER_DISTANCE_ADD = (int)BUFF_TYPE.MARCH_DISTANCE;
    public const int ITEM_FUNCTION_TYPE_ENABLE_PEACE_STATE = (int)BUFF_TYPE.PEACE_TIME;
    // March speed, in parts per 10000: transports, marches in general, the dragon's, the
    // reinforcements', the rallies', the gathering marches' and the rally reinforcements'; the
    // last two speed up crossing the desert (water) tiles, all marches and gathering ones.
    public const int ITEM_FUNCTION_TYPE_MARCH_SPEED_INCREASE_TRANSPORT = (int)BUFF_TYPE.TRANSPORT_SPEED;
    public const int ITEM_FUNCTION_TYPE_MARCH_SPEED_INCREASE_USUAL = (int)BUFF_TYPE.MARCH_SPEED;
    public const int ITEM_FUNCTION_TYPE_DRAGON_MARCH_SPEED = (int)BUFF_TYPE.HERO_MARCH_TIME;
    public const int ITEM_FUNCTION_TYPE_MARCH_INCREASE_MARCH = (int)BUFF_TYPE.REINFORCE_SPEED_UP_PERCENT;
    public const int ITEM_FUNCTION_TYPE_RALLY_INCREASE_MARCH = (int)BUFF_TYPE.RALLY_WAR_SPEED;
    public const int ITEM_FUNCTION_TYPE_GATHER_MARCH = (int)BUFF_TYPE.GATHERING_MARCH_SPEED;
    public const int ITEM_FUNCTION_TYPE_THRONE_RALLY_REINFORCE_MARCH = (int)BUFF_TYPE.RALLY_REINFORCE_SPEED_UP;
    public const int ITEM_FUNCTION_TYPE_MARCH_SPEED_INCREASE_MARCH_FACTOR = (int)BUFF_TYPE.DESERT_MARCH_SPEED_UP;
    public const int ITEM_FUNCTION_TYPE_MARCH_SPEED_INCREASE_MARCHING = (int)BUFF_TYPE.DESERT_OCCUPY_SPEED;

    public int m_id;
    public string m_name;
    public string m_desc;
    public int m_price;
    public int m_category;
    public int m_function_type;
    public bool m_is_show;
    public bool m_can_use;
    
    public int m_sale_price;
    public bool m_is_sale;
    public int m_player_level;

    public int m_display_order;
    public bool m_is_chance;


    public int m_founds_price;

    public int m_loyalty_price;

    public int m_type;

	public int m_alliancestore_order;

    /// <summary>
    /// How many of this item the player currently holds.
    /// </summary>
    public int m_own;

    public string m_icon_name;

    public int m_function_value;
    public int m_function_last_time;
    public bool m_use_automatic;

    public bool m_is_show_alliance;
    /// <summary>
    /// Rewards granted by this item. The list is not created by the constructor, so it may be null.
    /// </summary>
    public List<Reward> m_reward_list;

    public List<DisplayRely> m_display_rely_list;
    public List<DisplayRely> m_rely_list;

    public bool m_use_limit;

    public bool m_is_bonus;

    public int m_gift_icon;

    public int m_speedup_category;

    public Item()
    {

    }
}
