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
