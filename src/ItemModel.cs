/*
 * Turns rows from the static item, chest and text tables (GameData, DocmData) and the player's bag
 * JSON (UserData) into Item, PlayerItem and Chest values, and filters them by category, type bit
 * mask, function, ownership and display or use requirements. It also builds MdNetParam requests
 * for buying, using, opening chests and moving the city. ParseItem is the hub: most lookups pass
 * table rows through it, and it reads text, icon, owned count, rely lists and bonus state. Because
 * of that, every call re-reads the tables, the bag and the player's current state, and nothing is
 * cached. Request builders only fill positional parameters and may attach a success callback; they
 * return the request without sending it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameBaseData;
using static DocmBaseData;
using UnityEngine;

public class ItemModel
{
    /// <summary>
    /// Item id of the hammer that demolishes a building (BuildingModel.RequestRemove).
    /// </summary>
    public const int ITEM_HAMMER = 0;

    //////////////////////////////////////////////////////////////////////
    // static interface
    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the shop item list
    /// </summary>
    /// <returns>The shop item list.</returns>
    /// <param name="type">Type.</param>
    public static List<Item> GetShopItemList(int type = 0)
    {
        List<Item> item_list = new List<Item>();
        Dictionary<int, GameBaseData.Item> item_dict = GameData.GetItemDict();

        // type is range-checked against ITEM_TYPE_SUM and then compared with column a1, so an
        // out-of-range value returns the empty list before the item table is scanned.
        if (type < 0 || type >= ConstDefine.ITEM_TYPE_SUM)
        {
            return item_list;
        }

        foreach (var item in item_dict)
        {
            GameBaseData.Item temp_item = item.Value;

            // An item qualifies only when its a1 equals type, its a3 flag is BOOL_TRUE and its a8
            // mask contains every bit of ITEM_TYPE_IN_SHOP. NeedShowInShop then checks its display
            // relies against the player's current buildings, research and level.
            if (temp_item.a1 == type)
            {
                if (temp_item.a3 == ConstDefine.BOOL_TRUE &&
                    IsType(temp_item.a8, ConstDefine.ITEM_TYPE_IN_SHOP))
                {
                    Item item_ = ParseItem(item.Key, temp_item);

                    if (NeedShowInShop(item_))
                    {
                        item_list.Add(item_);
                    }

                }
            }
        }

        // Ascending display order, ties broken by id, so the result does not depend on dictionary
        // enumeration order. Example: (order 2, id 9), (order 1, id 5), (order 2, id 3) come out
        // as ids 5, 3, 9.
        item_list.Sort((Item x, Item y) =>
        {
            if (x.m_display_order != y.m_display_order)
            {
                return x.m_display_order.CompareTo(y.m_display_order);
            }
            return x.m_id.CompareTo(y.m_id);
        });

        return item_list;
    }

    /// <summary>
    /// Gets the item list by type.
    /// </summary>
    /// <returns>The item list by type.</returns>
    /// <param name="item_type">Item type, see @ITEM_TYPE</param>
    public static List<Item> GetItemListByType(int item_type)
    {
        List<Item> item_list = new List<Item>();
        Dictionary<int, GameBaseData.Item> item_dict = GameData.GetItemDict();

        foreach (var item in item_dict)
        {
            GameBaseData.Item temp_item = item.Value;

            // Same mask test as IsType: an item matches when a8 has every bit of item_type set.
            // With item_type 0 the test is (a8 & 0) == 0, so every item in the table matches.
            // Unlike GetShopItemList, there is no a3 show-flag check here, only the NeedShowInShop
            // rely check.
            if ((temp_item.a8 & item_type) == item_type)
            {
                Item item_ = ParseItem(item.Key, temp_item);
                
                if (NeedShowInShop(item_))
                {
                    item_list.Add(item_);
                }
            }
        }
        // A requested mask that includes either alliance bit sorts by the alliance store order
        // (a11) instead of the general display order (a7). Both orderings fall back to id on ties.
        if (IsType(item_type, ConstDefine.ITEM_TYPE_ALLIANCEGIFT) || IsType(item_type, ConstDefine.ITEM_TYPE_IN_ALLIANCE_SHOP))
        {
            item_list.Sort((Item x, Item y) =>
            {
                if (x.m_alliancestore_order != y.m_alliancestore_order)
                {
                    return x.m_alliancestore_order.CompareTo(y.m_alliancestore_order);
                }
                return x.m_id.CompareTo(y.m_id);
            });
        }
        else
        {
            item_list.Sort((Item x, Item y) =>
            {
                if (x.m_display_order != y.m_display_order)
                {
                    return x.m_display_order.CompareTo(y.m_display_order);
                }
                return x.m_id.CompareTo(y.m_id);
            });
        }

        return item_list;
    }


    /// <summary>
    /// Determines whether this item type has the  item_type.
    /// </summary>
    /// <returns><c>true</c> if this instance is type the specified itemType; otherwise, <c>false</c>.</returns>
    /// <param name="cur_type">Item's Type which check for.</param>
    /// <param name="dest_type">Type mask to check.</param>
    public static bool IsType(int cur_type, int dest_type)
    {
        // True only when every bit of dest_type is set in cur_type; extra bits in cur_type are
        // ignored. Example: cur 0b0110 with dest 0b0100 gives true, and with dest 0b0101 gives
        // false. A dest_type of 0 always yields true.
        return (cur_type & dest_type) == dest_type;
    }

    /// <summary>
    /// Returns false as soon as one display rely fails, and true for an empty list. Each rely is a
    /// range that must enclose the player's values: its min must not exceed the lower value found,
    /// and its max must not be below the higher one.
    /// </summary>
    private static bool NeedShowInShop(Item item)
    {
        List<DisplayRely> rely_list = item.m_display_rely_list;
        foreach (var rely in rely_list)
        {
            // Seeded so that a rely type not handled by the switch can never fail, because
            // m_min_num > Int32.MaxValue and m_max_num < Int32.MinValue are both false for any
            // int.
            int max_num = Int32.MinValue;
            int min_num = Int32.MaxValue;
            switch (rely.m_type)
            {
                case ConstDefine.REWARD_TYPE_BUILDING:
                    // For buildings, both values matter. Example: a rely with min 3 and max 10
                    // passes when GetMinLevel returns 4 and GetMaxLevel returns 7 (3 > 4 and 10 <
                    // 7 are both false). It fails if GetMinLevel returns 2, since 3 > 2.
                    max_num = BuildingModel.GetMaxLevel(rely.m_id);
                    min_num = BuildingModel.GetMinLevel(rely.m_id);
                    break;
                case ConstDefine.REWARD_TYPE_RESEARCH:
                    // Research and player level are single values, so min and max collapse to one
                    // number and the check becomes rely min <= value <= rely max.
                    max_num = ResearchModel.GetLevel(rely.m_id);
                    min_num = max_num;
                    break;
                case ConstDefine.REWARD_TYPE_PLAYER_LEVEL:
                    max_num = PlayerModel.GetSelfPlayerDetail().m_level;
                    min_num = max_num;
                    break;
                case ConstDefine.DISPLAY_TYPE_BUILDING_LV_FUNC:
                    max_num = BuildingModel.GetMaxLevelByFunction(rely.m_id);
                    min_num = BuildingModel.GetMinLevelByFunction(rely.m_id);
                    break;
                default:
                    break;
            }

            if (rely.m_min_num > min_num || rely.m_max_num < max_num)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Gets the user's item list.
    /// </summary>
    /// <returns>The my item list.</returns>
    /// <param name="type">Type.</param>
    public static List<PlayerItem> GetMyItemList(int type = 0)
    {
        List<PlayerItem> my_item_list = new List<PlayerItem>();
        JSONObject bag_json = UserData.GetBagJson();
        JSONObject player_item_list = null;
        Dictionary<int, GameBaseData.Item> item_dict = GameData.GetItemDict();
        int user_level = UserData.GetUserLevel();
        int min_lv_build_level = BuildingModel.GetMaxLevelByFunction(ConstDefine.FUNCTION_TYPE_MIN_LV_BUILDING);

        // An invalid bag, a missing item_list or an empty item table returns an empty list before
        // type is even range-checked.
        if (JSONObject.IsValid(bag_json))
        {
            player_item_list = bag_json["item_list"];
        }

        if (JSONObject.IsValid(player_item_list) &&
            item_dict.Count > 0)
        {
            if (type < 0 || type >= ConstDefine.ITEM_TYPE_SUM)
            {
                return my_item_list;
            }

            // Bag keys are item ids stored as strings. Int32.Parse throws FormatException on a key
            // that is not a number, which aborts the whole list. Keys missing from the item table
            // are skipped.
            BetterList<string> keys = player_item_list.keys;
            for (int i = 0; i < player_item_list.keys_count; i++)
            {
                int id = Int32.Parse(keys[i]);
                if (item_dict.ContainsKey(id) == false)
                {
                    continue;
                }
                GameBaseData.Item item = item_dict[id];
                if (item.a1 == type)
                {
                    PlayerItem my_item = ParsePlayerItem(item, player_item_list, id);
                    my_item_list.Add(my_item);
                }
            }

            // Same display-order-then-id ordering as the shop lists; GetIndexInMyItemListById
            // reports positions in this ordering.
            my_item_list.Sort((PlayerItem x, PlayerItem y) =>
            {
                if (x.m_display_order != y.m_display_order)
                {
                    return x.m_display_order.CompareTo(y.m_display_order);
                }
                return x.m_id.CompareTo(y.m_id);
            });
        }

        return my_item_list;
    }

    /// <summary>
    /// Parses the player item.
    /// </summary>
    /// <returns>The player item.</returns>
    /// <param name="shop_item">Shop item.</param>
    /// <param name="bag_item_data">Bag item data json.</param>
    /// <param name="id">Shop Item Id.</param>
    private static PlayerItem ParsePlayerItem(GameBaseData.Item shop_item, JSONObject bag_item_data, int id)
    {
        // Builds the bag view of one item: owned count from the bag JSON (0 when the entry is
        // missing), plus category, function, display order, text and icon from the tables.
        PlayerItem item = new PlayerItem();
        item.m_id = id;
        JSONObject obj = bag_item_data[id.ToString()];

        if (JSONObject.IsValid(obj))
        {
            // The count is stored in the JSON as a long and narrowed to int here.
            item.m_own = (int)obj.l;
        }
        else
        {
            item.m_own = 0;
        }

        item.m_category = shop_item.a1;
        item.m_function_type = shop_item.a2;
        // m_can_use_direct starts from the a4 flag, and the checks below can only turn it off,
        // never on.
        item.m_can_use_direct = (shop_item.a4 == ConstDefine.BOOL_TRUE) ? true : false;
        if (item.m_category == ConstDefine.ITEM_CATEGORY_SPECIAL_EVENT_CHEST)
        {
            // Special event chests are blocked while the user level is below a6, or while
            // GetMaxLevelByFunction for the MIN_LV_BUILDING function is below a15. Example: a6 =
            // 10 with user level 8 gives false even when a4 allows direct use.
            if (UserData.GetUserLevel() < shop_item.a6)
            {
                item.m_can_use_direct = false;
            }

            int min_lv_build_level = BuildingModel.GetMaxLevelByFunction(ConstDefine.FUNCTION_TYPE_MIN_LV_BUILDING);
            if (min_lv_build_level < shop_item.a15)
            {
                item.m_can_use_direct = false;
            }
        }
        else if(item.m_function_type == (int)ITEM_FUNCTION.LORD_AVATAR)
        {
            // Items with the LORD_AVATAR or LORD_IMAGE function lose direct use once their
            // respective max-level check reports true.
            if (DragonModel.HasReachedMaxLevel())
            {
                item.m_can_use_direct = false;
            }
        }
        else if (item.m_function_type == (int)ITEM_FUNCTION.LORD_IMAGE)
        {
            if (UserData.GetLordHasReachMaxLevel())
            {
                item.m_can_use_direct = false;
            }
        }

        item.m_display_order = shop_item.a7;

        DocmBaseData.Item td = GetItemDesc(item.m_id);
        item.m_name = td.name;
        item.m_desc = td.desc;

        // Outside release builds the name gets an id prefix, so item 42 with text Gem shows as
        // 42-Gem; ParseItem does the same.
        if (!Const.IS_RELEASE)
        {
            item.m_name = item.m_id + "-" + item.m_name;
        }

        item.m_icon_name = GetItemIconName(item.m_id);
        return item;
    }

    /// <summary>
    /// Gets the chest by id.
    /// </summary>
    /// <returns>The chest by identifier.</returns>
    /// <param name="id">Identifier.</param>
    public static Chest GetChestById(int id)
    {
        // For an id missing from the chest table, this returns a Chest whose only filled field is
        // an empty reward list. The chest id doubles as an item id: name, prices, type, display
        // order and ownership come from the item table through GetItemById, while description and
        // icon come from the text table.
        Chest chest = new Chest();
        chest.m_reward_list = new List<Reward>();
        Dictionary<int, GameBaseData.Chest> temp_dic = GameData.GetChestDict();
        if (temp_dic.ContainsKey(id) == true)
        { 
            GameBaseData.Chest temp_c = temp_dic[id];
            chest.m_get_type = temp_c.a0;
            chest.m_function_type = temp_c.a2;
            chest.m_open_item_list = ParseItemIdList(temp_c.a3);
            Item temp_item = GetItemById(id);
            chest.m_name = temp_item.m_name;
            DocmBaseData.Item td = GetItemDesc(temp_item.m_id);
            chest.m_desc = string.Empty;
            chest.m_desc = td.chest_desc;

            chest.m_icon_name = GetItemIconName(temp_item.m_id);
            chest.m_id = temp_item.m_id;
            chest.m_is_sale = temp_item.m_is_sale;
            chest.m_price = temp_item.m_price;
            chest.m_sale_price = temp_item.m_sale_price;
            chest.m_type = temp_item.m_type;
            chest.m_own = GetItemOwn(id);
            chest.m_can_buy = false;
            chest.m_display_order = temp_item.m_display_order;
            // Buyable only when the item's show flag survived its display relies in ParseItem and
            // its required player level is at most the user level. Example: required 15 with user
            // level 12 leaves m_can_buy false.
            if (temp_item.m_is_show == true && temp_item.m_player_level <= UserData.GetUserLevel())
            {
                chest.m_can_buy = true;
            }
            // The same reward rows a1 feed both the parsed reward list and the advance-open ids
            // collected below.
            chest.m_reward_list = DataUtil.ParseRewardList(temp_c.a1);
            chest.m_advance_open_id = new List<int>();
            // Each reward row whose fifth element equals 1 contributes its second element as an
            // advance-open id, which IsOpenChestAdvance tests. Every row must have at least five
            // elements, or the index lookup throws.
            for (int i = 0, count = temp_c.a1.Count; i < count; ++i)
            {
                if (temp_c.a1[i].list[4] == 1)
                {
                    chest.m_advance_open_id.Add((int)temp_c.a1[i].list[1]);
                }
            }

        }

        return chest;
    }

    /// <summary>
    /// Determines whether this instance is equipment chest the specified id.
    /// </summary>
    /// <returns><c>true</c> if this instance is equipment chest the specified id; otherwise, <c>false</c>.</returns>
    /// <param name="id">Identifier.</param>
    public static bool IsEquipmentChest(long id)
    {
        Dictionary<int, GameBaseData.Chest> temp_dic = GameData.GetChestDict();
        // The long id is narrowed to int for the lookup. Ids missing from the chest table are
        // reported as not equipment chests.
        if (temp_dic.ContainsKey((int)id) == true)
        {
            return temp_dic[(int)id].a2 == ConstDefine.CHEST_TYPE_EQUIP;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Gets the chest list by chest type.
    /// </summary>
    /// <returns>The chest list by type.</returns>
    /// <param name="type">chest type.</param>
    public static List<Chest> GetChestListByType(int type)
    {
        List<Chest> chest_list = new List<Chest>();
        Dictionary<int, GameBaseData.Chest> temp_dic = GameData.GetChestDict();
        // Collects chests whose a2 type equals type and that are buyable or owned. The list keeps
        // dictionary enumeration order and is not sorted.
        foreach (var item in temp_dic)
        {
            GameBaseData.Chest temp_c = item.Value;
            int temp_type = temp_c.a2;
            if (type == temp_type)
            {
                Chest chest = GetChestById(item.Key);
                if (chest.m_can_buy == true || chest.m_own > 0)
                {
                    chest_list.Add(chest);
                }
            }
        }

        return chest_list;
    }
    /// <summary>
    /// Same scan as GetChestListByType, but keeps only chests with a positive owned count; also
    /// unsorted.
    /// </summary>
    public static List<Chest> GetOwnChestListByType(int type)
    {
        List<Chest> chest_list = new List<Chest>();
        Dictionary<int, GameBaseData.Chest> temp_dic = GameData.GetChestDict();
        foreach (var item in temp_dic)
        {
            GameBaseData.Chest temp_c = item.Value;
            int temp_type = temp_c.a2;
            if (type == temp_type)
            {
                Chest chest = GetChestById(item.Key);
                if (chest.m_own > 0)
                {
                    chest_list.Add(chest);
                }
            }
        }

        return chest_list;
    }
    /// <summary>
    /// Keeps chests of any listed type that are buyable or owned. Each match goes through
    /// GetChestById, so every chest re-reads the chest, item and text tables and the bag.
    /// </summary>
    public static List<Chest> GetChestListByTypeList (List<int> type_list)
    {
        List<Chest> chest_list = new List<Chest>();
        Dictionary<int, GameBaseData.Chest> temp_dic = GameData.GetChestDict();
        foreach (var item in temp_dic)
        {
            GameBaseData.Chest temp_c = item.Value;
            int temp_type = temp_c.a2;
            if ( type_list.Contains(temp_type))
            {
                Chest chest = GetChestById(item.Key);
                if (chest.m_can_buy == true || chest.m_own > 0)
                {
                    chest_list.Add(chest);
                }
            }
        }

        // Sorted by display order only, with no id tie-break. List.Sort is not stable, so chests
        // with equal display order may come out in any relative order.
        chest_list.Sort((Chest x, Chest y) =>
        {
            return x.m_display_order.CompareTo(y.m_display_order);
        });
        return chest_list;
    }

    /// <summary>
    /// Owned chests of any listed type, left in dictionary enumeration order.
    /// </summary>
    public static List<Chest> GetOwnChestListByTypeList(List<int> type_list)
    {
        List<Chest> chest_list = new List<Chest>();
        Dictionary<int, GameBaseData.Chest> temp_dic = GameData.GetChestDict();
        foreach (var item in temp_dic)
        {
            GameBaseData.Chest temp_c = item.Value;
            int temp_type = temp_c.a2;
            if (type_list.Contains(temp_type))
            {
                Chest chest = GetChestById(item.Key);

                if (chest.m_own > 0)
                {
                    chest_list.Add(chest);
                }
            }
        }

        return chest_list;
    }

    /// <summary>
    /// Gets the item by identifier.
    /// </summary>
    /// <returns>The item by identifier.</returns>
    /// <param name="id">Identifier.</param>
    public static Item GetItemById(int id)
    {
        Item item = new Item();
        Dictionary<int, GameBaseData.Item> temp_dic = GameData.GetItemDict();
        // An id missing from the item table returns the freshly constructed Item rather than null.
        if (temp_dic.ContainsKey(id) == true)
        {
            item = ParseItem(id, temp_dic[id]);
        }

        return item;
    }

    /// <summary>
    /// Get item price now
    /// </summary>
    /// <param name="item_id"></param>
    public static int GetItemNowPrice(int item_id)
    {
        Item item = GetItemById(item_id);
        // Returns the sale price when m_is_sale, which ParseItem sets when a5 is below a0.
        // Example: price 100 with sale 80 gives 80, while sale 100 or 120 gives 100. A sale price
        // of 0 below a positive price counts as a sale and yields 0.
        return item.m_is_sale ? item.m_sale_price : item.m_price;
    }

    /// <summary>
    /// Scans every item's a14 reward rows for the first row whose second element equals title_id
    /// and returns that row's third element. With several matches, dictionary enumeration order
    /// decides which wins; no match gives 0.
    /// </summary>
    public static long GetEventTitleDuringTimeByTitleId(int title_id)
    {
        Item item = new Item();
        Dictionary<int, GameBaseData.Item> dict = GameData.GetItemDict();
        foreach(var kv in dict)
        {
            int key = kv.Key;
            List<GameBaseData.Reward> rewards = kv.Value.a14;
            for (int i = 0; i < rewards.Count; i++)
            {
                if (rewards[i].list[1] == title_id)
                {
                    GameBaseData.Reward rr = rewards[i];
                    return rr.list[2];//持续时间
                }
            }
        }

        return 0;
    }

    public static int GetChestNum()
    {
        int num = 0;

        return num;
    }

    /// <summary>
    /// Every item lookup here ends in this conversion. Besides copying table columns, it queries
    /// the text table, the bag for m_own, buildings, research and level for the display and use
    /// relies, and ActionModel for bonus state, so each result reflects the moment of the call.
    /// </summary>
    private static Item ParseItem(int key, GameBaseData.Item data)
    {
        Item item = new Item();
        item.m_id = key;
        item.m_icon_name = GetItemIconName(item.m_id);
        item.m_price = data.a0;
        item.m_category = data.a1;
        item.m_is_show = (data.a3 == ConstDefine.BOOL_TRUE) ? true : false;
        item.m_can_use = (data.a4 == ConstDefine.BOOL_TRUE) ? true : false;
        item.m_sale_price = data.a5;
        // m_is_sale is derived, not stored: it is true only when a5 is strictly below a0, so equal
        // prices mean no sale.
        item.m_is_sale = (item.m_sale_price < item.m_price) ? true : false;

        item.m_player_level = data.a6;
        item.m_display_order = data.a7;
        item.m_type = data.a8;
        item.m_is_show_alliance = IsType(item.m_type, ConstDefine.ITEM_TYPE_IN_ALLIANCE_SHOP);
        item.m_founds_price = data.a9;
        item.m_loyalty_price = data.a10;
        item.m_alliancestore_order = data.a11;
        item.m_function_type = data.a2;
        // a13 is read by position and only when long enough. [x, 30, 3600] gives value 30 and last
        // time 3600; [x, 30] sets only the value; a one-element list leaves both at their
        // defaults.
        if (data.a13.list.Count > 1)
            item.m_function_value = data.a13.list[1];
        if (data.a13.list.Count > 2)
            item.m_function_last_time = data.a13.list[2];
        item.m_reward_list = DataUtil.ParseRewardList(data.a14);
        item.m_use_automatic = (data.a12 == ConstDefine.BOOL_TRUE) ? true : false;

        DocmBaseData.Item td = GetItemDesc(item.m_id);
        if (String.IsNullOrEmpty(item.m_name) || String.IsNullOrEmpty(item.m_desc))
        {
            item.m_name = td.name;
            item.m_desc = td.desc;
        }
        else
        {
            Debug.LogError("no item desc");
            item.m_name = item.m_id + "no name";
            item.m_desc = item.m_id + "no desc";
        }

        if (!Const.IS_RELEASE)
        {
            item.m_name = item.m_id + "-" + item.m_name;
        }

        item.m_gift_icon = data.a22;
        item.m_speedup_category = data.a24;

        item.m_own = GetItemOwn(item.m_id);

        // The final show flag is true only if a3 is BOOL_TRUE and every display rely in a18 holds
        // for the player now; it is recomputed on every parse.
        item.m_display_rely_list = ParseDisplayRelyList(data.a18);
        item.m_is_show = HasReachDisplayRely(item.m_display_rely_list) && item.m_is_show;

        // Use relies come from the a17 reward rows. m_use_limit is true when any of them asks for
        // more than the player has (see IsUseLimit).
        item.m_rely_list = ParseRelyList(data.a17);
        item.m_use_limit = IsUseLimit(item.m_rely_list);
        item.m_is_bonus = false;
        var act_detail = ActionModel.GetItemActionByItemId(item.m_id);
        // Bonus marks items that have an item action whose end time is still after the current
        // game time. An invalid action id or an ended action leaves it false.
        if (act_detail.m_action_id != ActionDetail.INVALID_ACTION_ID &&
            act_detail.m_time_end > TimerManager.GameTime())
        {
            item.m_is_bonus = true;
        }

        return item;
    }

    /// <summary>
    /// Returns true at the first rely whose required minimum exceeds the player's value for it.
    /// Only m_min_num is compared, and an empty list gives false.
    /// </summary>
    private static bool IsUseLimit(List<DisplayRely> rely_list)
    {
        bool use_limit = false;

        int age = PlayerModel.Age();

        foreach (var rely in rely_list)
        {
            int my_lv;
            switch (rely.m_type)
            {
                case ConstDefine.REWARD_TYPE_BUILDING:
                    // For building relies, the id of the building attribute at level 0 for the
                    // player's age is fetched. A rely naming a smaller building id is skipped:
                    // continue sits inside the switch, so it moves the foreach to the next rely.
                    int low_build_id = BuildingModel.GetBuildingAttributeByAge(0, age).m_id;

                    if (low_build_id > rely.m_id)
                    {
                        continue;
                    }

                    my_lv = BuildingModel.GetMaxLevel(rely.m_id);

                    break;
                case ConstDefine.DISPLAY_TYPE_BUILDING_LV_FUNC:
                    my_lv = BuildingModel.GetMaxLevelByFunction(rely.m_id);

                    break;
                default:
                    // Unknown rely types are logged and treated as level 0, so any minimum of 1 or
                    // more marks the item as limited.
                    Debug.LogError("Item rely type not exit : " + rely.m_type);
                    my_lv = 0;
                    break;
            }

            // Example: a building rely with minimum 5, when GetMaxLevel returns 3, sets the limit;
            // a return of 5 or more does not.
            if (rely.m_min_num > my_lv)
            {
                use_limit = true;
                break;
            }

        }

        return use_limit;
    }

    private static List<DisplayRely> ParseDisplayRelyList(List<GameBaseData.Item.Rely> data)
    {
        // Rows whose parsed type is not positive are dropped.
        List<DisplayRely> display_rely_list = new List<DisplayRely>();
        for (int i = 0; i < data.Count; i++)
        {
            DisplayRely dr = ParseDisplayRely(data[i].list);

            if (dr.m_type > 0)
            {
                display_rely_list.Add(dr);
            }

        }

        return display_rely_list;
    }

    private static DisplayRely ParseDisplayRely(List<int> data)
    {
        DisplayRely dr = new DisplayRely();
        // A row needs at least four ints, in the order type, id, min, max. A shorter row is not
        // copied into the DisplayRely at all.
        if (data.Count > 3)
        {
            dr.m_type = data[0];
            dr.m_id = data[1];
            dr.m_min_num = data[2];
            dr.m_max_num = data[3];
        }

        return dr;
    }

    private static List<DisplayRely> ParseRelyList(List<GameBaseData.Reward> data)
    {
        // Same filtering as ParseDisplayRelyList: only relies with a positive type are kept.
        List<DisplayRely> rely_list = new List<DisplayRely>();
        for (int i = 0; i < data.Count; i++)
        {
            DisplayRely rely = ParseRely(data[i]);

            if (rely.m_type > 0)
            {
                rely_list.Add(rely);
            }

        }

        return rely_list;
    }


    /// <summary>
    /// True when each checked rely's value lies within its inclusive min..max; an empty list gives
    /// true. Example: min 3, max 10 passes at 10 and fails at 11. For buildings only GetMaxLevel is
    /// compared here, whereas NeedShowInShop also compares GetMinLevel.
    /// </summary>
    private static bool HasReachDisplayRely(List<DisplayRely> rely_list)
    {
        for (int i = 0; i < rely_list.Count; i++)
        {
            int my_lv = -1;
            switch (rely_list[i].m_type)
            {
                case ConstDefine.REWARD_TYPE_BUILDING:
                    my_lv = BuildingModel.GetMaxLevel(rely_list[i].m_id);
                    if (my_lv < rely_list[i].m_min_num || my_lv > rely_list[i].m_max_num)
                    {
                        return false;
                    }
                    break;
                case ConstDefine.REWARD_TYPE_RESEARCH:
                    my_lv = ResearchModel.GetLevel(rely_list[i].m_id);
                    if (my_lv < rely_list[i].m_min_num || my_lv > rely_list[i].m_max_num)
                    {
                        return false;
                    }
                    break;
                case ConstDefine.REWARD_TYPE_PLAYER_LEVEL:
                    my_lv = PlayerModel.GetSelfPlayerDetail().m_level;
                    if (my_lv < rely_list[i].m_min_num || my_lv > rely_list[i].m_max_num)
                    {
                        return false;
                    }
                    break;
                case ConstDefine.DISPLAY_TYPE_BUILDING_LV_FUNC:
                    // Building-level-by-function relies and unknown types are not evaluated here,
                    // so they never make this method return false.
                    my_lv = -1;
                    break;
                default:
                    break;
            }
        }

        return true;
    }

    private static DisplayRely ParseRely(GameBaseData.Reward data)
    {
        DisplayRely rely = new DisplayRely();
        // Reward rows are read as type, id and required number, with type and id cast to int. Min
        // and max are both set to that number, so [type, id, 5] gives 5..5. Rows with fewer than
        // three elements are not copied.
        if (data.list.Count > 2)
        {
            rely.m_type = (int)data.list[0];
            rely.m_id = (int)data.list[1];
            rely.m_min_num = data.list[2];
            rely.m_max_num = rely.m_min_num;
        }

        return rely;
    }

    /// <summary>
    /// Gets the items by function.
    /// </summary>
    /// <returns>The items by function.</returns>
    /// <param name="function_id">Function identifier.</param>
    /// <param name="show_own">If set to <c>true</c> show own if the item didn't have display rely.</param>
    public static List<Item> GetItemsByFunction(int function_id, bool show_own = false, bool force_get = false, bool is_descend_order = false)
    {
        // Selects items whose a2 function equals function_id. An item is included when its a3 flag
        // is set and its display relies hold, or whenever force_get is true: && binds tighter than
        // ||, so force_get bypasses both checks. Items that fail are still admitted by show_own if
        // owned.
        List<Item> item_list = new List<Item>();
        Dictionary<int, GameBaseData.Item> temp_dic = GameData.GetItemDict();
        foreach (var item in temp_dic)
        {
            int item_id = -1;
            if (item.Value.a2 == function_id)
            {
                List<DisplayRely> display_rely_list = ParseDisplayRelyList(item.Value.a18);
                bool has_reach_display_rely = HasReachDisplayRely(display_rely_list);
                if (item.Value.a3 == ConstDefine.BOOL_TRUE && has_reach_display_rely || force_get)
                {
                    item_list.Add(ParseItem(item.Key, item.Value));
                }
                else if (show_own)
                {
                    // The key is already an int, so parsing its string form always succeeds with
                    // the same id; the effective test is an owned count above zero.
                    if (Int32.TryParse(item.Key.ToString(), out item_id) && GetItemOwn(item_id) > 0)
                    {
                        item_list.Add(ParseItem(item.Key, item.Value));
                    }
                }
            }
        }

        // is_descend_order reverses both the display-order and the id comparison, so the
        // descending list is the ascending list read backwards.
        item_list.Sort((Item x, Item y) =>
        {
            if (is_descend_order)
            {
                if (x.m_display_order != y.m_display_order)
                {
                    return y.m_display_order.CompareTo(x.m_display_order);
                }
                return y.m_id.CompareTo(x.m_id);
            }
            else
            {
                if (x.m_display_order != y.m_display_order)
                {
                    return x.m_display_order.CompareTo(y.m_display_order);
                }
                return x.m_id.CompareTo(y.m_id);
            }
            
        });

        return item_list;
    }

    /// <summary>
    /// Overload with no show-flag, rely or ownership filtering: every item whose function is in
    /// function_list is parsed and returned in display-order-then-id order.
    /// </summary>
    public static List<Item> GetItemsByFunction(List<int> function_list)
    {
        List<Item> item_list = new List<Item>();
        Dictionary<int, GameBaseData.Item> dicItems = GameData.GetItemDict();
        foreach (var obj in dicItems)
        {
            int itemFunction = obj.Value.a2;
            if (function_list.Contains(itemFunction))
            {
                item_list.Add(ParseItem(obj.Key, obj.Value));
            }
        }
        item_list.Sort((Item x, Item y) =>
        {
            if (x.m_display_order != y.m_display_order)
            {
                return x.m_display_order.CompareTo(y.m_display_order);
            }
            return x.m_id.CompareTo(y.m_id);
        });
        return item_list;
    }


    //////////////////////////////////////////////////////////////////////
    // server request
    //////////////////////////////////////////////////////////////////////
    /// <summary>
    /// requestes the item buy.
    /// </summary>
    /// <returns>The item buy.</returns>
    /// <param name="item_id">Item identifier.</param>
    public static MdNetParam ItemBuy(int item_id)
    {
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "item_buy");
        // The price sent is computed on the client from the current tables by GetItemNowPrice,
        // that is, the sale price when one applies.
        md_param.AddParam(NetUtil.KEY0, item_id);
        md_param.AddParam(NetUtil.KEY1, GetItemNowPrice(item_id));

        return md_param;
    }

    /// <summary>
    /// requestes the item use.
    /// </summary>
    /// <returns>The item use.</returns>
    /// <param name="item_id">Item identifier.</param>
    /// <param name="target_id">Target identifier, -1 means no target.</param>
    public static MdNetParam ItemUse(int item_id, long target_id = -1, int second_class = -1, long rally_war_id = 0, int side = 0, int flag = 0)
    {
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "item_use");
        // Positional parameters KEY0 to KEY4 carry item, target, second class, rally war and side;
        // flag is added as KEY5 only when non-zero.
        md_param.AddParam(NetUtil.KEY0, item_id);
        md_param.AddParam(NetUtil.KEY1, target_id);
        md_param.AddParam(NetUtil.KEY2, second_class);
        md_param.AddParam(NetUtil.KEY3, rally_war_id);
        md_param.AddParam(NetUtil.KEY4, side);

        Item target_item = GetItemById(item_id);
        // Peace-time items replace the whole request with the one from RequestUsePeaceTimeItem,
        // discarding the parameters added above. Only the callback and flag below are applied to
        // the replacement.
        if (target_item.m_function_type == (int)ITEM_FUNCTION.PEACE_TIME) 
        {
            md_param = ItemModel.RequestUsePeaceTimeItem(item_id);
        }

        // For peace-time items and item ids 0 and 1, the success callback refreshes the map tile
        // of the city id captured here, before the request runs, and the tile for target_id
        // narrowed to int, then broadcasts a map reload.
        if (target_item.m_function_type == (int)ITEM_FUNCTION.PEACE_TIME ||
            item_id == 1 || item_id == 0)
        {
            int old_id = UserData.GetCityId();
            md_param.m_suc_callback = (arg1) =>
            {
                MapModel.Fresh(old_id);
                MapModel.Fresh((int)target_id);
                MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
            };
        }
        else if(target_item.m_function_type == (int)(ITEM_FUNCTION.CRYSTAL_CHEST))
        {
            // Crystal chest use only broadcasts a crystal package change on success.
            md_param.m_suc_callback = (arg) =>
            {
                MsgManager.Broadcast("system:action_crystal_package_change", new Hashtable());
            };
        }
        if(flag != 0)
        {
            md_param.AddParam(NetUtil.KEY5, flag);
        }

        return md_param;
    }

    public static MdNetParam VipChestOpen(int chest_id,int num)
    {
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "vip_open_chest");
        md_param.AddParam(NetUtil.KEY0, chest_id);
        md_param.AddParam(NetUtil.KEY1, num);
        return md_param;
    }

    public static MdNetParam GetLordImage(int item_id)
    {
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "get_lord_image");
        md_param.AddParam(NetUtil.KEY0, item_id);
        return md_param;
    }

    /// <summary>
    /// requestes the item buy and use.
    /// </summary>
    /// <returns>The item buy and use.</returns>
    /// <param name="item_id">Item identifier.</param>
    /// <param name="target_id">Target identifier.</param>
    public static MdNetParam ItemBuyUse(int item_id, int price, long target_id = -1, int second_class = -1, long rally_war_id = 0, int side = 0, int flag = 0)
    {
        // Same flow as ItemUse, but with a different key order: target in KEY1, price in KEY2, and
        // flag in KEY6. For peace-time items, price is passed to RequestUsePeaceTimeItem as its
        // gem value.
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "item_buy_and_use");
        md_param.AddParam(NetUtil.KEY0, item_id);
        md_param.AddParam(NetUtil.KEY1, target_id);
        md_param.AddParam(NetUtil.KEY2, price);
        md_param.AddParam(NetUtil.KEY3, second_class);
        md_param.AddParam(NetUtil.KEY4, rally_war_id);
        md_param.AddParam(NetUtil.KEY5, side);

        Item target_item = GetItemById(item_id);
        if (target_item.m_function_type == (int)ITEM_FUNCTION.PEACE_TIME) 
        {
            md_param = ItemModel.RequestUsePeaceTimeItem(item_id, price);
        }

        if (target_item.m_function_type == (int)ITEM_FUNCTION.PEACE_TIME ||
            item_id == 1 || item_id == 0)
        {

            int old_id = UserData.GetCityId();
            md_param.m_suc_callback = (arg1) =>
            {
                MapModel.Fresh(old_id);
                MapModel.Fresh((int)target_id);
                MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
            };
        }
        else if(GetItemById(item_id).m_function_type == (int)ITEM_FUNCTION.CRYSTAL_CHEST)
        {
            md_param.m_suc_callback = (arg) =>
            {
                MsgManager.Broadcast("system:action_crystal_package_change", new Hashtable());
            };
        }
        if(flag != 0)
        {
            md_param.AddParam(NetUtil.KEY6, flag);
        }
        return md_param;
    }

    public static MdNetParam ActiveSecondBuild(int gem_cost, long time_add)
    {
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "active_second_build_action");
        md_param.AddParam(NetUtil.KEY0, gem_cost);
        md_param.AddParam(NetUtil.KEY1, time_add);
        return md_param;
    }
    

    public static MdNetParam RequestUseInstantUpgradeItem(InstantUpgradeItem item)
    {
        string request_str = string.Empty;
        // Only the building one-click function selects the building request; every other function,
        // including unrecognised ones, sends the research request.
        if (item.m_item_function == ITEM_FUNCTION.ONE_CLICK_UPGRADE_BUILDING)
        {
            request_str = "building_key_upgrade";
        }
        else
        {
            request_str = "research_key_upgrade";
        }
        MdNetParam md_param = new MdNetParam(Const.s_server_url, request_str);
        md_param.AddParam(NetUtil.KEY0, item.m_id);

        return md_param;
    }

    public static MdNetParam RequestChestOpenAll(int type, int chest_id, int use_item_id, int chest_num, int gem_num = 0)
    {
        // Five positional values: request type, chest id, the item used to open, chest count and
        // gems, with gems defaulting to 0.
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "chest_open_all");
        md_param.AddParam(NetUtil.KEY0, type);
        md_param.AddParam(NetUtil.KEY1, chest_id);
        md_param.AddParam(NetUtil.KEY2, use_item_id);
        md_param.AddParam(NetUtil.KEY3, chest_num);
        md_param.AddParam(NetUtil.KEY4, gem_num);
        return md_param;
    }

    /// <summary>
    /// 使用转变状态的道具
    /// </summary>
    /// <returns>The use change item.</returns>
    /// <param name="item_id">Item identifier.</param>
    public static MdNetParam RequestUsePeaceTimeItem(int item_id, int gem = 0)
    {
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "start_peace_time");
        md_param.AddParam(NetUtil.KEY0, item_id);
        md_param.AddParam(NetUtil.KEY1, gem);
        return md_param;
    }

    public static MdNetParam RequestUseItemMutli(int cur_type, int item_id, int num, long action_id, int action_type)
    {
        MdNetParam md_param = null;
        // The two VIP speed-up types also send the action id and action type; every other type
        // sends only item id and count to the common use request.
        if (cur_type == ConstDefine.ITEM_USE_MUTIUSE_VIP_TYPE_RESEARCH || cur_type == ConstDefine.ITEM_USE_MUTIUSE_VIP_TYPE_BUILDING)
        {
            md_param = new MdNetParam(Const.s_server_url, "vip_speed_up_action_by_num");
            md_param.AddParam(NetUtil.KEY0, item_id);
            md_param.AddParam(NetUtil.KEY1, num);
            md_param.AddParam(NetUtil.KEY2, action_id);
            md_param.AddParam(NetUtil.KEY3, action_type);
        }
        else
        {
            md_param = new MdNetParam(Const.s_server_url, "vip_common_item_use");
            md_param.AddParam(NetUtil.KEY0, item_id);
            md_param.AddParam(NetUtil.KEY1, num);
        }


        return md_param;
    }

    /// <summary>
    /// Gets the item def.
    /// </summary>
    /// <returns>The item def.</returns>
    /// <param name="id">Identifier.</param>
    public static int GetItemOwn(int id)
    {
        // Returns the bag count for id, or 0 when the bag is invalid, has no item_list, or has no
        // field for this id. The long count is narrowed to int.
        JSONObject bag_json = UserData.GetBagJson();
        JSONObject player_item_list = null;

        if (JSONObject.IsValid(bag_json))
        {
            player_item_list = bag_json["item_list"];
            if (JSONObject.IsValid(player_item_list) && player_item_list.HasField(id.ToString()))
            {
                return (int)player_item_list[id.ToString()].l;
            }
        }
        return 0;
    }

    public static List<Item> GetAllItemList()
    {
        // Parses every table row with no filtering, so items whose show flag ends up false are
        // included, then sorts by display order and id.
        List<Item> item_list = new List<Item>();
        Dictionary<int, GameBaseData.Item> temp_dic = GameData.GetItemDict();

        foreach (var item in temp_dic)
        {
            item_list.Add(ParseItem(item.Key, item.Value));
        }

        item_list.Sort((Item x, Item y) =>
        {
            if (x.m_display_order != y.m_display_order)
            {
                return x.m_display_order.CompareTo(y.m_display_order);
            }
            return x.m_id.CompareTo(y.m_id);
        });

        return item_list;
    }

    /// <summary>
    /// Determines whether this instance is item in shop.
    /// </summary>
    /// <returns><c>true</c> if this instance is item in shop the specified id; otherwise, <c>false</c>.</returns>
    /// <param name="id">Identifier.</param>
    public static bool IsItemInShop(int id)
    {
        // True when the parsed show flag is set and every display rely holds for the player now.
        Item item = GetItemById(id);
        return item.m_is_show && HasReachDisplayRely(item.m_display_rely_list);
    }

    public static DocmBaseData.Item GetItemDesc(int item_id)
    {
        Dictionary<int, DocmBaseData.Item> dict = DocmData.GetItemDict();
        // Falls back to the text entry with id 0 when item_id has none. If that entry is also
        // missing, the dictionary indexer throws KeyNotFoundException.
        if (dict.ContainsKey(item_id))
        {
            return dict[item_id];
        }

        return dict[0];
    }

    public static Chest GetUseChestReward(int chest_id)
    {
        Chest chest = GetChestById(chest_id);
        // Chests with get type 0 or SELECT keep the rewards from the table. Any other get type
        // takes its reward list from the chest result currently held in UserData.
        if (chest.m_get_type != 0 && chest.m_get_type != (int)CHEST_REWARD_TYPE.SELECT)
        {
            chest.m_reward_list = DataUtil.ParseRewardList(UserData.GetChestResult());
        }

        return chest;
    }

    public static int GetAddResourcePercentageFunctionId(int resource_id)
    {
        int item_funtion_id = 0;
        return item_funtion_id;
    }

    public static string GetItemIconName(int item_id)
    {
        string icon_name = string.Empty;

        // Ids 86 through 119 inclusive all use the icon of id 86. For example, 100 maps to the
        // icon of 86, while 85 and 120 use their own.
        if (item_id >= 86 && item_id <= 119)
        {
            icon_name = DataUtil.GetIconName(ICON_TYPE.ITEM, 86);
        }
        else
        {
            icon_name = DataUtil.GetIconName(ICON_TYPE.ITEM, item_id);
        }

        return icon_name;
    }
    public static PlayerItem GetPlayerItemById(int id)
    {
        // Returns a default PlayerItem when the bag or its item_list is invalid. Otherwise the id
        // must be in the item table, because the dictionary indexer throws KeyNotFoundException
        // for an unknown id.
        Dictionary<int, GameBaseData.Item> item_dic = GameData.GetItemDict();
        JSONObject bag_json = UserData.GetBagJson();
        JSONObject player_item_list = null;
        PlayerItem item = new PlayerItem();

        if (JSONObject.IsValid(bag_json))
        {
            player_item_list = bag_json["item_list"];
        }

        if (JSONObject.IsValid(player_item_list))
        {
            string id_key = id.ToString();
            GameBaseData.Item temp_item_;
            temp_item_ = item_dic[id];

            item = ParsePlayerItem(temp_item_, player_item_list, id);
        }

        return item;
    }

    public static bool IsItemUseLimit(int id, ref string notice_str)
    {
        // Builds a notice only for the first use rely, and only when the item is limited. The
        // return value is m_use_limit whether or not a notice was produced; notice_str is left
        // unchanged when a branch only logs.
        Item item = GetItemById(id);
        bool use_limit = item.m_use_limit;

        if (use_limit && item.m_rely_list.Count > 0)
        {
            DisplayRely rely = item.m_rely_list[0];
            if (rely.m_type == ConstDefine.REWARD_TYPE_BUILDING)
            {
                // Castle and silo relies produce a message formatted with the function name from
                // FunctionTypeToString; other building ids are only logged.
                if (rely.m_id == ConstDefine.BUILD_ID_CASTLE || rely.m_id == ConstDefine.BUILD_ID_SILO)
                {
                    string func_name = FunctionTypeToString(item.m_function_type);
                    ErrInfo error = new ErrInfo();
                    // A missing error text is replaced by a placeholder, and non-release builds
                    // append the item id to the resulting text; the same pattern repeats in the
                    // branches below.
                    if (!DocmData.TryErrInfoById(10159, ref error))
                    {
                        error.info = "no err_info desc data!";
                    }
                    if (!Const.IS_RELEASE)
                    {
                        error.info = error.info + " " + id.ToString();
                    }
                    notice_str = DocmData.GetEscLabel(error.info, func_name);
                }
                else
                {
                    Debug.LogError("Rely BUILDING_LEVEL type id error : " + rely.m_id);
                }
            }
            else if (rely.m_type == ConstDefine.DISPLAY_TYPE_BUILDING_LV_FUNC)
            {
                // Building-level-by-function relies choose their message by rely id: 8 takes one
                // text, 15 to 18 take another, and any other id is only logged.
                if (rely.m_id == 8)
                {
                    ErrInfo error = new ErrInfo();
                    if (!DocmData.TryErrInfoById(10161, ref error))
                    {
                        error.info = "no err_info desc data!";
                    }
                    if (!Const.IS_RELEASE)
                    {
                        error.info = error.info + " " + id.ToString();
                    }
                    notice_str = error.info;
                }
                else if (rely.m_id == 15 || rely.m_id == 16 || rely.m_id == 17 || rely.m_id == 18)
                {
                    ErrInfo error = new ErrInfo();
                    if (!DocmData.TryErrInfoById(10160, ref error))
                    {
                        error.info = "no err_info desc data!";
                    }
                    if (!Const.IS_RELEASE)
                    {
                        error.info = error.info + " " + id.ToString();
                    }
                    notice_str = error.info;
                }
                else
                {
                    Debug.LogError("Rely BUILDING_LV_FUNC type id error : " + rely.m_id);
                }
            }
            else
            {
                Debug.LogError("Rely type error : " + (REWARD_TYPE)rely.m_type);
            }
        }

        return use_limit;
    }

    private static string FunctionTypeToString(int fun_type)
    {
        string function_name = string.Empty;
        // Maps a function type to a resource name by subtracting a fixed offset. A negative result
        // yields an empty string, and a missing resource entry is logged and also yields an empty
        // string.
        int id = fun_type - 10009;

        if (id >= 0)
        {
            DocmBaseData.Resource res = new DocmBaseData.Resource();
            if (!DocmData.TryGetResourceById(id, ref res))
            {
                Debug.LogError("no resource desc data");
                res.name = string.Empty;
            }

            function_name = res.name;
        }
        return function_name;
    }

    /// <summary>
    /// Determines whether this instance need confirm the specified id.
    /// </summary>
    /// <returns><c>true</c> if this instance need confirm the specified id; otherwise, <c>false</c>.</returns>
    /// <param name="id">Identifier.</param>
    public static bool NeedConfirm(int id, ref string notice_str)
    {
        // The active item action for the item's function is checked first; when one exists, the
        // answer is always true with that case's text. With no such action, only a peace-time item
        // while JailModel reports a captured dragon needs confirmation. Everything else returns
        // false and leaves notice_str unchanged.
        Item item = GetItemById(id);
        var ac_detail = ActionModel.GetItemActionByItemFunc(item.m_function_type);
        ErrInfo error = new ErrInfo();
        if (ac_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            if (item.m_function_type == (int)ITEM_FUNCTION.PEACE_TIME &&
                JailModel.HasCapturedDragon())
            {
                if (!DocmData.TryErrInfoById(10210, ref error))
                {
                    error.info = "no err_info desc data!";
                }
                if (!Const.IS_RELEASE)
                {
                    error.info = error.info + " " + id.ToString();
                }
                notice_str = error.info;
                return true;
            }
            return false;
        }
        if (!DocmData.TryErrInfoById(20116, ref error))
        {
            error.info = "no err_info desc data!";
        }
        if (!Const.IS_RELEASE)
        {
            error.info = error.info + " " + id.ToString();
        }
        notice_str = error.info;
        return true;
    }
    ///////////////////////////////////////////////////////////////
    /// <summary>
    /// Gets the type of the move.
    /// </summary>
    /// <returns>The move type.</returns>
    /// <param name="item_id">Item identifier.</param>
    public static int GetMoveType(int item_id)
    {
        int move_type = 0;
        // Ids not listed return 0. The iron throne item maps to the sword move type while
        // ThemeEventModel reports the iron throne event, and to the iron throne type otherwise.
        switch (item_id)
        {
            case ConstDefine.ITEM_DEFINE_SVR_CHANGE:
                move_type = ConstDefine.REQUEST_MOVE_TYPE_SVR;
                break;
            case ConstDefine.ITEM_DEFINE_MIX_TELEPORT:
                move_type = ConstDefine.REQUEST_MOVE_TYPE_BOTH;
                break;
            case ConstDefine.ITEM_DEFINE_RANDOM_TELPORT:
                move_type = ConstDefine.REQUEST_MOVE_TYPE_RANDOM;
                break;
            case ConstDefine.ITEM_DEFINE_REALM_COMMANDER:
                move_type = ConstDefine.REQUEST_MOVE_TYPE_REALM_COMMANDER;
                break;
            case ConstDefine.ITEM_DEFINE_INCURSIONSLIVER_FANGS:
                move_type = ConstDefine.REQUEST_MOVE_TYPE_INCURSION_COMMANDER;
                break;
            case 296:
                move_type = ConstDefine.REQUEST_MOVE_TYPE_INCURSION;
                break;
            case ConstDefine.ITEM_DEFINE_IRONTHRONT:
                if (ThemeEventModel.HasIronThroneEvent())
                {
                    move_type = ConstDefine.REQUEST_MOVE_TYPE_SWORD;
                }
                else
                {
                    move_type = ConstDefine.REQUEST_MOVE_TYPE_IRONTHRONT;
                }

                break;
            case ConstDefine.ITEM_DEFINE_WALKER:
                move_type = ConstDefine.REQUEST_MOVE_TYPE_WALKER;
                break;
            case ConstDefine.ITEM_DEFINE_KINGDOM_RALLY:
                move_type = ConstDefine.REQUEST_MOVE_TYPE_KINGDOM_COMMANDER;
                break;
            default:
                move_type = 0;
                break;
        }

        return move_type;
    }

    public static int GetItemIdByType(int type)
    {
        int item_id = 0;
        // Reverse of GetMoveType for the listed types. Any other type, including the sword type
        // that GetMoveType can return, gives the server-change item id.
        switch (type)
        {
            case ConstDefine.REQUEST_MOVE_TYPE_SVR:
                item_id = ConstDefine.ITEM_DEFINE_SVR_CHANGE;
                break;
            case ConstDefine.REQUEST_MOVE_TYPE_BOTH:
                item_id = ConstDefine.ITEM_DEFINE_MIX_TELEPORT;
                break;
            case ConstDefine.REQUEST_MOVE_TYPE_RANDOM:
                item_id = ConstDefine.ITEM_DEFINE_RANDOM_TELPORT;
                break;
            case ConstDefine.REQUEST_MOVE_TYPE_REALM_COMMANDER:
                item_id = ConstDefine.ITEM_DEFINE_REALM_COMMANDER;
                break;
            case ConstDefine.REQUEST_MOVE_TYPE_INCURSION_COMMANDER:
                item_id = ConstDefine.ITEM_DEFINE_INCURSIONSLIVER_FANGS;
                break;
            case ConstDefine.REQUEST_MOVE_TYPE_INCURSION:
                item_id = 296;
                break;
            case ConstDefine.REQUEST_MOVE_TYPE_IRONTHRONT:
                item_id = ConstDefine.ITEM_DEFINE_IRONTHRONT;
                break;
            case ConstDefine.REQUEST_MOVE_TYPE_WALKER:
                item_id = ConstDefine.ITEM_DEFINE_WALKER;
                break;
            case ConstDefine.REQUEST_MOVE_TYPE_KINGDOM_COMMANDER:
                item_id = ConstDefine.ITEM_DEFINE_KINGDOM_RALLY;
                break;
            default:
                item_id = ConstDefine.ITEM_DEFINE_SVR_CHANGE;
                break;
        }

        return item_id;
    }

    /// <summary>
    /// Gets the move prepare parameter.
    /// </summary>
    /// <returns>The move prepare parameter.</returns>
    /// <param name="item_id">Item identifier.</param>
    public static MdNetParam GetMovePrepareParam(int item_id, int sid)
    {
        // Price is 0 when the player owns the item and otherwise m_sale_price as stored, not the
        // result of GetItemNowPrice. The move type is derived from the item id, and the current
        // city id goes in KEY2.
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "move_city_prepare_new");
        Item item = GetItemById(item_id);
        md_param.AddParam(NetUtil.KEY0, item.m_id);
        if (item.m_own > 0)
        {
            md_param.AddParam(NetUtil.KEY1, 0);
        }
        else
        {
            md_param.AddParam(NetUtil.KEY1, item.m_sale_price);
        }
        md_param.AddParam(NetUtil.KEY2, UserData.GetCityId());
        md_param.AddParam(NetUtil.KEY3, GetMoveType(item_id));
        md_param.AddParam(NetUtil.KEY4, sid);

        return md_param;
    }

    /// <summary>
    /// Gets the move parameter.
    /// </summary>
    /// <returns>The move parameter.</returns>
    /// <param name="old_coord">Old coord.</param>
    /// <param name="new_coord">New coord.</param>
    public static MdNetParam GetMoveParam(long tid, Coord old_coord, Coord new_coord)
    {
        // Always uses the mixed teleport item and the BOTH move type, whichever item the player
        // chose; tid goes in KEY5. On success both coordinates are refreshed before the map reload
        // is broadcast.
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "move_city_new");
        Item item = GetItemById(ConstDefine.ITEM_DEFINE_MIX_TELEPORT);
        if (item.m_own > 0)
        {
            md_param.AddParam(NetUtil.KEY1, 0);
        }
        else
        {
            md_param.AddParam(NetUtil.KEY1, item.m_sale_price);
        }
        md_param.AddParam(NetUtil.KEY0, item.m_id);

        md_param.AddParam(NetUtil.KEY2, UserData.GetCityId());
        md_param.AddParam(NetUtil.KEY3, ConstDefine.REQUEST_MOVE_TYPE_BOTH);
        md_param.AddParam(NetUtil.KEY5, tid);

        md_param.m_suc_callback = (arg1) =>
        {
            MapModel.Fresh(old_coord);
            MapModel.Fresh(new_coord);
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
        };

        return md_param;
    }

    public static MdNetParam GetMoveParamRandom(string id)
    {
        // Item and price are both sent as 0, the move type is whatever GetMoveType returns for id
        // 0, and id is sent as a string in KEY6. On success only a map reload is broadcast; no
        // tiles are refreshed.
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "move_city_new");
        md_param.AddParam(NetUtil.KEY6, id);

        md_param.AddParam(NetUtil.KEY2, UserData.GetCityId());
        md_param.AddParam(NetUtil.KEY0, 0);
        md_param.AddParam(NetUtil.KEY1, 0);
        md_param.AddParam(NetUtil.KEY3, GetMoveType(0));
        md_param.m_suc_callback = (arg1) =>
        {
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
        };

        return md_param;
    }

    public static MdNetParam GetMoveSvrChangeParam(int svr_id, Coord old_coord, Coord new_coord, int item_id)
    {
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "move_city_new");
        md_param.AddParam(NetUtil.KEY4, svr_id);
        md_param.AddParam(NetUtil.KEY3, GetMoveType(item_id));
        // The server-change item is sent with price 0 without checking ownership. Any other item
        // costs 0 when owned and m_sale_price otherwise.
        if (item_id == ConstDefine.ITEM_DEFINE_SVR_CHANGE)
        {
            md_param.AddParam(NetUtil.KEY0, item_id);
            md_param.AddParam(NetUtil.KEY1, 0);
        }
        else
        {
            Item item = GetItemById(item_id);
            md_param.AddParam(NetUtil.KEY0, item.m_id);
            if (item.m_own > 0)
            {
                md_param.AddParam(NetUtil.KEY1, 0);
            }
            else
            {
                md_param.AddParam(NetUtil.KEY1, item.m_sale_price);
            }
        }
        // KEY5 carries the destination as a single id computed by CityModel.CoordToId from
        // new_coord.
        md_param.AddParam(NetUtil.KEY5, CityModel.CoordToId(new_coord));

        md_param.AddParam(NetUtil.KEY2, UserData.GetCityId());
        // On success the callback refreshes both coordinates, then broadcasts a forced
        // server-change refresh, a map reload, a city-moved notice, and chat and event updates, in
        // that order.
        md_param.m_suc_callback = (arg1) =>
        {
            MapModel.Fresh(old_coord);
            MapModel.Fresh(new_coord);
            Hashtable ht = new Hashtable();
            ht.Add("force_refresh", true);
            MsgManager.Broadcast("system:action_svr_change_refresh", ht);
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
            MsgManager.Broadcast(MsgHelper.Action("data", "city_moved"), new Hashtable());
            MsgManager.Broadcast(MsgHelper.Action("data", "action_chat_update"), null);
            MsgManager.Broadcast(MsgHelper.Action("data", "action_event_update"), null);
        };

        return md_param;
    }

    public static List<province> GetProvinceList()
    {
        List<DocmBaseData.Province> c_list = DocmData.GetProvinceList();
        List<province> f_list = new List<province>();

        // A null province list from DocmData yields an empty list; otherwise id and name are
        // copied one to one in the same order.
        if (c_list != null)
        {
            for (int i = 0; i < c_list.Count; i++)
            {
                province f_province = new province();
                f_province.id = c_list[i].id;
                f_province.name = c_list[i].name;
                f_list.Add(f_province);
            }

        }

        return f_list;
    }

    public static int GetIndexInMyItemListById(int id)
    {
        // Rebuilds the owned list for the item's category and returns the id's position in its
        // display-order-then-id ordering. Returns -1 when the id is not among that category's bag
        // entries.
        PlayerItem item = GetPlayerItemById(id);
        List<PlayerItem> item_list = GetMyItemList(item.m_category);

        for (int i = 0, count = item_list.Count; i < count; ++i)
        {
            if (id == item_list[i].m_id)
            {
                return i;
            }
        }

        return -1;
    }

    public static Item GetMaxBuffItemByItemFunc(int item_func)
    {
        List<Item> item_list = new List<Item>();
        // Picks the largest m_function_value among the items GetItemsByFunction returns with
        // default filtering. Only a strictly larger value replaces the pick, so ties keep the
        // earlier item in display order; values 10, 25, 25 return the first 25. If no value
        // exceeds 0, a default Item is returned.
        item_list = GetItemsByFunction(item_func, false, false, false);
        int max = 0;
        Item max_buff_item = new Item();

        for (int i = 0; i < item_list.Count; ++i)
        {
            if (max < item_list[i].m_function_value)
            {
                max = (int)item_list[i].m_function_value;
                max_buff_item = item_list[i];
            }
        }

        return max_buff_item;
    }

    public static bool HasChestOpenAllItem(List<int> item_id)
    {
        // True as soon as one listed id has a positive owned count; an empty list gives false.
        for (int i = 0; i < item_id.Count; ++i)
        {
            Item item = GetItemById(item_id[i]);
            if (item.m_own > 0)
            {
                return true;
            }
        }

        return false;
    }

    public static List<int> ParseItemIdList(List<int> data)
    {
        // Returns a new list with the same ids in the same order, so changing it does not alter
        // the list passed in.
        List<int> id_list = new List<int>();
        for (int i = 0; i < data.Count; ++i)
        {
            id_list.Add(data[i]);
        }

        return id_list;
    }

    public static Reward GetOtherReward(Item item)
    {

        // Returns the first reward of type REWARD_TYPE_OTHER, or default(Reward) when the item has
        // none.
        for (int i = 0, count = item.m_reward_list.Count; i < count; ++i)
        {
            Reward reward = item.m_reward_list[i];
            if (reward.m_type == ConstDefine.REWARD_TYPE_OTHER)
            {
                return reward;
            }
        }
        return default(Reward);
    }

    public static bool IsOpenChestAdvance(int chest_id, int reward_id)
    {
        // reward_id is matched against the ids GetChestById collected from reward rows whose fifth
        // element is 1.
        Chest chest = GetChestById(chest_id);

        if (chest.m_advance_open_id.Contains(reward_id))
        {
            return true;
        }

        return false;
    }

    public static bool HasCastleLevelUpChest()
    {
        bool have = false;
        // True when any bag entry in the special event chest category has the RANDOM_CAST_LEVEL
        // function.
        List<PlayerItem> item_list = GetMyItemList(ConstDefine.ITEM_CATEGORY_SPECIAL_EVENT_CHEST);
        foreach (var item in item_list)
        {
            if (item.m_function_type == (int)ITEM_FUNCTION.RANDOM_CAST_LEVEL)
            {
                have = true;
                break;
            }
        }
        return have;
    }

    public static MdNetParam ChestPick(int item_id, int pick_idx)
    {
        MdNetParam md_param = new MdNetParam(Const.s_server_url, "chest_select_item");
        md_param.AddParam(NetUtil.KEY0, item_id);
        md_param.AddParam(NetUtil.KEY1, pick_idx);

        return md_param;
    }

    //////////////////////////////////////////////////////////////
    // interface util
    public static InstantUpgradeItem GetInstantUpgradeItemById(int id)
    {
        // Any failure returns early with m_id set to -1 and the other fields only as far as they
        // were filled, so callers test m_id before using the result.
        InstantUpgradeItem result = new InstantUpgradeItem();
        GameBaseData.InstantUpgradeItem data = new GameBaseData.InstantUpgradeItem();

        if (!GameData.TryGetInstantUpgradeItemById(id, ref data))
        {
            result.m_id = -1;
            Debug.LogError("[InstantUpgradeItem] Parse error");
            return result;
        }

        result.m_id = id;
        // a[0] selects the function, 0 for building and 1 for research, and any other value is a
        // parse error; a[1] is then taken as the target level.
        if (data.a[0] == 0)
        {
            result.m_item_function = ITEM_FUNCTION.ONE_CLICK_UPGRADE_BUILDING;
        }
        else if (data.a[0] == 1)
        {
            result.m_item_function = ITEM_FUNCTION.ONE_CLICK_UPGRADE_RESEARCH;
        }
        else
        {
            Debug.LogError("[Parse Instant upgrade item] item function error");
            result.m_id = -1;
            return result;
        }

        result.m_target_level = data.a[1];

        // Every target row must have at least two ints, and its second value becomes a target id;
        // one short row rejects the whole item, and a null or empty target list is also an error.
        // Example: rows [x, 101] and [x, 102] give target ids 101 and 102.
        if (data.b != null && data.b.Count > 0)
        {
            result.m_target_id_list = new List<int>();
            foreach (var target in data.b)
            {
                if (target.a == null || target.a.Count < 2)
                {
                    Debug.LogError("[Parse Instant upgrade item] item target id error");
                    result.m_id = -1;
                    return result;
                }

                int target_id = target.a[1];
                result.m_target_id_list.Add(target_id);
            }

        }
        else
        {
            Debug.LogError("[Parse Instant upgrade item] item target is empty");
            result.m_id = -1;
            return result;
        }

        result.m_require_list = new List<Requirement>();
        // The requirement rows in r are parsed by DataUtil.ParseRequireList, and only the
        // requirement list of that result is kept.
        CheckRequirement require_list = DataUtil.ParseRequireList(data.r, 0, 0.0f, 0, 0.0f);
        result.m_require_list = require_list.m_require_list;

        return result;
    }

}
