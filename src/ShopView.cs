/*
 * Drives a window that shows either shop stock or the player's own items, split into categories,
 * plus a chest detail page listing a chest's rewards. view_init resolves named UI nodes once and
 * fills the button groups, tab groups and four scrolling item lists; every later handler depends
 * on that setup. The open, refresh and switch handlers read a Hashtable with keys such as Tab,
 * Button, btn_type, chest_num and shop_item or my_item. They pick one list tab, store the matching
 * item list in a field and hand a row-fill callback to the list, which indexes that field by row.
 * Request handlers gray every button and place a loading indicator keyed by m_cur_btn_type in
 * m_load_list; view_reset_btn undoes this when the matching response type arrives, and
 * m_last_request_id decides which row keeps its indicator when rows are refilled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


public class ShopView : WindowBaseView
{
    /// <summary>
    /// Found on the window root in view_init and aimed at the root itself. It is played forward on
    /// open and in reverse on close or back; when it is null, those handlers hide the root directly
    /// instead.
    /// </summary>
    private UIPlayTween play_tween;

    /// <summary>
    /// Holds the five category buttons (misc, speed-up, combat, resource, chest); ClickOnObject is
    /// called on the one matching the shown category.
    /// </summary>
    private ButtonGroup m_type_btn_group = new ButtonGroup();
    /// <summary>
    /// Holds the shop / my-items pair; unlike the category group, it is initialised with two
    /// different colors.
    /// </summary>
    private ButtonGroup m_shop_my_btn_group = new ButtonGroup();
    /// <summary>
    /// Four list tabs; CreateShopList and CreateMyItemList set exactly one, chosen by shop-or-mine
    /// and by whether the category is CHEST.
    /// </summary>
    private TabGroup m_item_list_tab_group = new TabGroup();
    /// <summary>
    /// Switches between the item list page and the chest detail page; view_refresh checks which one
    /// is active.
    /// </summary>
    private TabGroup m_page_list_tab_group = new TabGroup();
    /// <summary>
    /// Chest detail action area: can open, cannot open, or can buy, set by view__d_chest_item.
    /// </summary>
    private TabGroup m_chest_btn_status_tab_group = new TabGroup();
    /// <summary>
    /// Header area showing either the number of collectable chests or a no-chest state; it is
    /// updated whenever chest_num is given, whatever the tab.
    /// </summary>
    private TabGroupGameobject m_my_item_collect_tab_group;
    /// <summary>
    /// Chest category banner; it shows a count only on the my-items side with chest_num above zero,
    /// and is forced to its empty state when switching to the shop.
    /// </summary>
    private TabGroupGameobject m_chest_collect_tab_group;

    /// <summary>
    /// The CHEST category uses the chest lists; every other category shares the normal list of the
    /// same side.
    /// </summary>
    public InstantianObjList m_normal_item_list = new InstantianObjList();
    public InstantianObjList m_chest_item_list = new InstantianObjList();

    public InstantianObjList m_my_normal_item_list = new InstantianObjList();
    public InstantianObjList m_my_chest_item_list = new InstantianObjList();

    /// <summary>
    /// Rows for the chest detail page: one title node type and one reward node type, in the order
    /// registered in view_init.
    /// </summary>
    public InstantianObjList m_reward_item_list = new InstantianObjList();


    /// <summary>
    /// One loading indicator per button type, added by SetBtnGrayRequest. Dictionary.Add throws on
    /// an existing key, so the CleanLoadAnim call for the same type just before that Add must stay
    /// in place.
    /// </summary>
    private Dictionary<BUTTON_TYPE, GameObject> m_load_list= new Dictionary<BUTTON_TYPE, GameObject>();


    /// <summary>
    /// Read by the shop row callbacks by row index; CreateShopList replaces it with the caller's
    /// list reference before changing the row count.
    /// </summary>
    private List<Item> m_shop_list = new List<Item>();
    /// <summary>
    /// Read by the my-item row callbacks by row index; CreateMyItemList replaces it before changing
    /// the row count.
    /// </summary>
    private List<PlayerItem> m_my_item_list = new List<PlayerItem>();

    /// <summary>
    /// Taken from btn_type on open, refresh and switches. It decides whether buttons are grayed for
    /// a pending request and keys the loading indicator.
    /// </summary>
    private BUTTON_TYPE m_cur_btn_type;
    /// <summary>
    /// Set by SetRewardDetail and indexed by SetRewardItemValue, so it must be assigned before the
    /// reward rows are filled.
    /// </summary>
    private List<Reward> m_reward_list;
    /// <summary>
    /// Starts at -1 and is set from last_select_id on each request. When a row is refilled, its
    /// loading indicator is cleared unless the row's item id equals this value; for example, after
    /// a request on item 5, only item 5's row keeps its indicator.
    /// </summary>
    private int m_last_request_id = -1;

    /// <summary>
    /// Must run before any other handler, since every later lookup by name goes through the
    /// container prepared here and every group is filled here.
    /// </summary>
    public override void view_init(Hashtable map)
    {
        //ui name
        string[] ui_name_list =
        {
            //tab page
            "items_list_page","items_chest_detail_page",
            //Table group
            "normal_item_list_tab","chest_item_list_tab",
            "my_normal_item_list_tab","my_chest_item_list_tab",
            //Scroll panel
            "normal_item_list_panel","chest_item_list_panel",
            "my_normal_item_list_panel","my_chest_item_list_panel",
            //Drag list node
            "items_normal_list_root","items_chest_list_root","items_my_normal_list_root","items_my_chest_list_root",
            //Drag list item
            "items_reward_list_item","items_reward_list_root",
		    //button type
		    "misc_group_btn","speedup_group_btn","combat_group_btn","resource_group_btn","chest_group_btn","shop_group_btn","my_item_group_btn",
            //Item, Normal items page
            "normal_item_status_tab_group","chest_item_status_tab_group","my_normal_item_status_tab_group","my_chest_item_status_tab_group",
            "chest_can_open_status","chest_can_not_open_status","chest_can_buy_status",
            "item_list_back_btn","items_chest_detail_back_btn",
            "my_item_collect_status_root","my_item_have_collect_status","my_item_no_collect_status","chest_collect_status_root","chest_have_collect_status","chest_no_collect_status",
            "my_item_collect_num_label","chest_collect_num_label"
        };

        // Registers these names with the container so the string indexer lookups below and in the
        // handlers resolve.
        m_ui_container.Prepare(ui_name_list);

        // The window tween is taken from the root and aimed at the root, so opening and closing
        // animate the whole window.
        play_tween = m_trans.GetComponent<UIPlayTween>();
        play_tween.tweenTarget = m_trans.gameObject;

        //初始化item list
        m_normal_item_list.Init(m_ui_container["normal_item_list_panel"].transform, m_ui_container["items_normal_list_root"].transform, (GameObject)null);
        // Each item list is bound to its scroll panel and its content root in the same way, with
        // no single row template.
        m_my_normal_item_list.Init(m_ui_container["my_normal_item_list_panel"].transform, m_ui_container["items_my_normal_list_root"].transform, (GameObject)null);

        m_chest_item_list.Init(m_ui_container["chest_item_list_panel"].transform, m_ui_container["items_chest_list_root"].transform, (GameObject)null);
        m_my_chest_item_list.Init(m_ui_container["my_chest_item_list_panel"].transform, m_ui_container["items_my_chest_list_root"].transform, (GameObject)null);

        //初始化reward item list
        List<InstantianObjList.Item> node_list = new List<InstantianObjList.Item>();
        // Node order matters: index 0 is the title row and index 1 the reward row, and
        // SetRewardDetail instantiates by these indices.
        node_list.Add(new InstantianObjList.Item { m_name = "rewards_list_title_item", m_line_num = 1 });
        node_list.Add(new InstantianObjList.Item { m_name = "items_reward_list_item", m_line_num = 1 });

        // The reward root is looked up under the reward panel rather than by its top-level name.
        m_reward_item_list.Init(m_ui_container["reward_item_list_panel"].transform, m_ui_container["reward_item_list_panel"]["items_reward_list_root"].transform, node_list);

        // Both colors are white, so this group does not tint the selected category differently by
        // color.
        m_type_btn_group.InitGroup(UiUtil.StaticColor.White, UiUtil.StaticColor.White);
        m_type_btn_group.AddButtonInGroup(m_ui_container["misc_group_btn"].transform);
        m_type_btn_group.AddButtonInGroup(m_ui_container["speedup_group_btn"].transform);
        m_type_btn_group.AddButtonInGroup(m_ui_container["combat_group_btn"].transform);
        m_type_btn_group.AddButtonInGroup(m_ui_container["resource_group_btn"].transform);
        m_type_btn_group.AddButtonInGroup(m_ui_container["chest_group_btn"].transform);

        m_shop_my_btn_group.InitGroup(UiUtil.StaticColor.White, UiUtil.StaticColor.Color_Grey);
        m_shop_my_btn_group.AddButtonInGroup(m_ui_container["shop_group_btn"].transform);
        m_shop_my_btn_group.AddButtonInGroup(m_ui_container["my_item_group_btn"].transform);

        // Every handler that builds a list goes through CreateShopList or CreateMyItemList, which
        // pick among these four.
        m_item_list_tab_group.AddTab(m_ui_container["normal_item_list_tab"].transform);
        m_item_list_tab_group.AddTab(m_ui_container["chest_item_list_tab"].transform);
        m_item_list_tab_group.AddTab(m_ui_container["my_normal_item_list_tab"].transform);
        m_item_list_tab_group.AddTab(m_ui_container["my_chest_item_list_tab"].transform);

        m_page_list_tab_group.AddTab(m_ui_container["items_list_page"].transform);
        m_page_list_tab_group.AddTab(m_ui_container["items_chest_detail_page"].transform);

        // Index order here is can open, cannot open, can buy; view__d_chest_item selects one by
        // transform, not by index.
        m_chest_btn_status_tab_group.AddTab(m_ui_container["chest_can_open_status"].transform);
        m_chest_btn_status_tab_group.AddTab(m_ui_container["chest_can_not_open_status"].transform);
        m_chest_btn_status_tab_group.AddTab(m_ui_container["chest_can_buy_status"].transform);

        // These groups come from components on the status roots rather than being built in code,
        // so those components must exist on the nodes.
        m_my_item_collect_tab_group = m_ui_container["my_item_collect_status_root"].transform.GetComponent<TabGroupGameobject>();
        m_chest_collect_tab_group = m_ui_container["chest_collect_status_root"].transform.GetComponent<TabGroupGameobject>();

    }

    /// <summary>
    /// Needs Tab, Button, btn_type and chest_num in the map, plus shop_item for the SHOP tab or
    /// my_item otherwise. Unboxing a missing key's null into an enum or int throws.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        // The root is activated before the tween runs so the forward animation is visible.
        m_ui_container[m_trans].active = true;
        play_tween.Play(true);

        // Resets to the list page so a chest detail page left open earlier is not shown on reopen.
        m_page_list_tab_group.SetTab(m_ui_container["items_list_page"].transform);

        ItemButton.TAB_TYPE cur_tab = (ItemButton.TAB_TYPE)map["Tab"];
        ITEM_CATEGORY cur_button = (ITEM_CATEGORY)map["Button"];
        m_cur_btn_type = (BUTTON_TYPE)map["btn_type"];
        int chest_num = (int)map["chest_num"];

        // 我的道具主页顶部可领取宝箱提示区域
        if (chest_num > 0) {
            // Example: chest_num 3 with the SHOP tab shows "3" in this header, while the chest
            // banner below stays in its empty state, because that banner also needs the MY_ITEM
            // tab.
            m_my_item_collect_tab_group.SetTab(m_ui_container["my_item_have_collect_status"].transform);
            m_ui_container["my_item_collect_num_label"].text = chest_num.ToString();
        } else {
            m_my_item_collect_tab_group.SetTab(m_ui_container["my_item_no_collect_status"].transform);
        }

        if (chest_num > 0 && cur_tab == ItemButton.TAB_TYPE.MY_ITEM) {
            m_chest_collect_tab_group.SetTab(m_ui_container["chest_have_collect_status"].transform);
            m_ui_container["chest_collect_num_label"].text = chest_num.ToString();
        } else {
            m_chest_collect_tab_group.SetTab(m_ui_container["chest_no_collect_status"].transform);
        }

        // An unknown category highlights misc, but cur_button itself is still passed on unchanged,
        // and list building treats any non-CHEST value as a normal list.
        switch (cur_button)
        {
            case ITEM_CATEGORY.MISC:
                m_type_btn_group.ClickOnObject(m_ui_container["misc_group_btn"].transform);
                break;
            case ITEM_CATEGORY.SPEED_UP:
                m_type_btn_group.ClickOnObject(m_ui_container["speedup_group_btn"].transform);
                break;
            case ITEM_CATEGORY.COMBAT:
                m_type_btn_group.ClickOnObject(m_ui_container["combat_group_btn"].transform);
                break;
            case ITEM_CATEGORY.RESOURCE:
                m_type_btn_group.ClickOnObject(m_ui_container["resource_group_btn"].transform);
                break;
            case ITEM_CATEGORY.CHEST:
                m_type_btn_group.ClickOnObject(m_ui_container["chest_group_btn"].transform);
                break;
            default:
                m_type_btn_group.ClickOnObject(m_ui_container["misc_group_btn"].transform);
                break;
        }


        // Any tab other than SHOP is handled as the my-items side here.
        if (cur_tab == ItemButton.TAB_TYPE.SHOP)
        {
            m_shop_my_btn_group.ClickOnObject(m_ui_container["shop_group_btn"].transform);
            List<Item> cur_item = new List<Item>();
            cur_item = (List<Item>)map["shop_item"];
            CreateShopList(cur_button, cur_item);
        }
        else
        {
            m_shop_my_btn_group.ClickOnObject(m_ui_container["my_item_group_btn"].transform);
            List<PlayerItem> cur_item = new List<PlayerItem>();
            cur_item = (List<PlayerItem>)map["my_item"];
            CreateMyItemList(cur_button, cur_item);
        }
        // Returns one value and then ends on the next step; the false value carries no other
        // meaning in this code.
        yield return false;
    }

    //Shop Show Rewards window view,Back
    public IEnumerator view_detail_back_to_list(Hashtable map)
    {
        // Only acts while the chest detail page is active; on the list page, this handler does
        // nothing. The broadcast carries an empty Hashtable.
        if (m_ui_container["items_chest_detail_page"].active)
        {
            MsgManager.Broadcast(MsgHelper.Action("Shop", "action_items_chest_detail_back_btn"), new Hashtable());
        }
            yield break;
    }

    /// <summary>
    /// When a tween exists, only its reverse play runs here and the root is not deactivated by this
    /// method.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        yield break;
    }

    //左选项卡切换至道具商店
    private IEnumerator view_shop_group_btn(Hashtable map)
    {
        // The chest banner only shows a count on the my-items side, so switching to the shop
        // forces its empty state.
        m_shop_my_btn_group.ClickOnObject(m_ui_container["shop_group_btn"].transform);
        m_chest_collect_tab_group.SetTab(m_ui_container["chest_no_collect_status"].transform);

        // A missing key reads as null from a Hashtable, so without Button only the highlight and
        // banner change and the current list stays.
        if (map["Button"] != null)
        {
            ITEM_CATEGORY cur_button = (ITEM_CATEGORY)map["Button"];
            List<Item> cur_item = new List<Item>();
            cur_item = (List<Item>)map["shop_item"];
            m_cur_btn_type = (BUTTON_TYPE)map["btn_type"];
            CreateShopList(cur_button, cur_item);
        }
        yield return false;
    }

    //左选项卡切换至我的道具
    private IEnumerator view_my_item_group_btn(Hashtable map)
    {
        // Unlike the shop switch, this reads chest_num unconditionally, so the key is required
        // even when Button is absent.
        m_shop_my_btn_group.ClickOnObject(m_ui_container["my_item_group_btn"].transform);

        int chest_num = (int)map["chest_num"];
        if (chest_num > 0)
        {
            m_chest_collect_tab_group.SetTab(m_ui_container["chest_have_collect_status"].transform);
            m_ui_container["chest_collect_num_label"].text = chest_num.ToString();
        }
        else
        {
            m_chest_collect_tab_group.SetTab(m_ui_container["chest_no_collect_status"].transform);
        }

        if (map["Button"] != null)
        {
            ITEM_CATEGORY cur_button = (ITEM_CATEGORY)map["Button"];
            List<PlayerItem> cur_item = new List<PlayerItem>();
            cur_item = (List<PlayerItem>)map["my_item"];
            m_cur_btn_type = (BUTTON_TYPE)map["btn_type"];
            CreateMyItemList(cur_button, cur_item);
        }
        yield return false;
    }

    //左选项卡切换至杂项
    private IEnumerator view_misc_group_btn(Hashtable map)
    {
        // The category is fixed by the handler rather than read from the map. The list is rebuilt
        // only when Tab is supplied, and btn_type is then required as well.
        m_type_btn_group.ClickOnObject(m_ui_container["misc_group_btn"].transform);

        if (map["Tab"] != null)
        {
            ItemButton.TAB_TYPE cur_tab = (ItemButton.TAB_TYPE)map["Tab"];
            m_cur_btn_type = (BUTTON_TYPE)map["btn_type"];
            if (cur_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> cur_item = new List<Item>();
                cur_item = (List<Item>)map["shop_item"];
                CreateShopList(ITEM_CATEGORY.MISC, cur_item);
            }
            else {
                List<PlayerItem> cur_item = new List<PlayerItem>();
                cur_item = (List<PlayerItem>)map["my_item"];
                CreateMyItemList(ITEM_CATEGORY.MISC, cur_item);
            }
        }

        yield return false;
    }

    //左选项卡切换至加速
    private IEnumerator view_speedup_group_btn(Hashtable map)
    {
        // Same flow as the misc handler, with the speed-up category.
        m_type_btn_group.ClickOnObject(m_ui_container["speedup_group_btn"].transform);

        if (map["Tab"] != null)
        {
            ItemButton.TAB_TYPE cur_tab = (ItemButton.TAB_TYPE)map["Tab"];
            m_cur_btn_type = (BUTTON_TYPE)map["btn_type"];
            if (cur_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> cur_item = new List<Item>();
                cur_item = (List<Item>)map["shop_item"];
                CreateShopList(ITEM_CATEGORY.SPEED_UP, cur_item);
            }
            else {
                List<PlayerItem> cur_item = new List<PlayerItem>();
                cur_item = (List<PlayerItem>)map["my_item"];
                CreateMyItemList(ITEM_CATEGORY.SPEED_UP, cur_item);
            }
        }

        yield return false;
    }

    //左选项卡切换至战斗
    private IEnumerator view_combat_group_btn(Hashtable map)
    {
        // Same flow as the misc handler, with the combat category.
        m_type_btn_group.ClickOnObject(m_ui_container["combat_group_btn"].transform);

        if (map["Tab"] != null)
        {
            ItemButton.TAB_TYPE cur_tab = (ItemButton.TAB_TYPE)map["Tab"];
            m_cur_btn_type = (BUTTON_TYPE)map["btn_type"];
            if (cur_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> cur_item = new List<Item>();
                cur_item = (List<Item>)map["shop_item"];
                CreateShopList(ITEM_CATEGORY.COMBAT, cur_item);
            }
            else {
                List<PlayerItem> cur_item = new List<PlayerItem>();
                cur_item = (List<PlayerItem>)map["my_item"];
                CreateMyItemList(ITEM_CATEGORY.COMBAT, cur_item);
            }
        }

        yield return false;
    }

    //左选项卡切换至资源
    private IEnumerator view_resource_group_btn(Hashtable map)
    {
        // Same flow as the misc handler, with the resource category.
        m_type_btn_group.ClickOnObject(m_ui_container["resource_group_btn"].transform);

        if (map["Tab"] != null)
        {
            ItemButton.TAB_TYPE cur_tab = (ItemButton.TAB_TYPE)map["Tab"];
            m_cur_btn_type = (BUTTON_TYPE)map["btn_type"];
            if (cur_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> cur_item = new List<Item>();
                cur_item = (List<Item>)map["shop_item"];
                CreateShopList(ITEM_CATEGORY.RESOURCE, cur_item);
            }
            else {
                List<PlayerItem> cur_item = new List<PlayerItem>();
                cur_item = (List<PlayerItem>)map["my_item"];
                CreateMyItemList(ITEM_CATEGORY.RESOURCE, cur_item);
            }
        }

        yield return false;
    }

    //左选项卡切换至宝箱
    private IEnumerator view_chest_group_btn(Hashtable map)
    {
        // Same flow as the misc handler; passing CHEST makes the builders show the chest list
        // tabs.
        m_type_btn_group.ClickOnObject(m_ui_container["chest_group_btn"].transform);

        if (map["Tab"] != null)
        {
            ItemButton.TAB_TYPE cur_tab = (ItemButton.TAB_TYPE)map["Tab"];
            m_cur_btn_type = (BUTTON_TYPE)map["btn_type"];

            if (cur_tab == ItemButton.TAB_TYPE.SHOP)
            {
                List<Item> cur_item = new List<Item>();
                cur_item = (List<Item>)map["shop_item"];
                CreateShopList(ITEM_CATEGORY.CHEST, cur_item);
            }
            else {
                List<PlayerItem> cur_item = new List<PlayerItem>();
                cur_item = (List<PlayerItem>)map["my_item"];
                CreateMyItemList(ITEM_CATEGORY.CHEST, cur_item);
            }
        }

        yield return false;
    }

    //点击返回按钮
    private IEnumerator view_item_list_back_btn(Hashtable map)
    {
        // Behaves like view_close: the reverse tween runs, or the root is hidden when there is no
        // tween.
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        yield return false;
    }

    private IEnumerator view_refresh(Hashtable map)
    {
        // While the chest detail page is shown, refreshes are ignored entirely, including the
        // chest count headers.
        if (!m_ui_container["items_list_page"].active) yield break;

        ItemButton.TAB_TYPE cur_tab = (ItemButton.TAB_TYPE)map["Tab"];
        ITEM_CATEGORY cur_button = (ITEM_CATEGORY)map["Button"];
        m_cur_btn_type = (BUTTON_TYPE)map["btn_type"];

        //是否repos
        bool need_re_pos = false;
        // need_re_pos is optional and defaults to false, so a my-items refresh keeps the scroll
        // position unless the caller asks otherwise.
        if (map.ContainsKey("need_re_pos"))
        {
            need_re_pos = (bool)map["need_re_pos"];
        }

        int chest_num = (int)map["chest_num"];
        if (chest_num > 0) {
            m_my_item_collect_tab_group.SetTab(m_ui_container["my_item_have_collect_status"].transform);
            m_ui_container["my_item_collect_num_label"].text = chest_num.ToString();
        } else {
            m_my_item_collect_tab_group.SetTab(m_ui_container["my_item_no_collect_status"].transform);
        }
        if (chest_num > 0 && cur_tab == ItemButton.TAB_TYPE.MY_ITEM) {
            m_chest_collect_tab_group.SetTab(m_ui_container["chest_have_collect_status"].transform);
            m_ui_container["chest_collect_num_label"].text = chest_num.ToString();
        } else {
            m_chest_collect_tab_group.SetTab(m_ui_container["chest_no_collect_status"].transform);
        }

        if (cur_tab == ItemButton.TAB_TYPE.SHOP)
        {
            List<Item> cur_item = new List<Item>();
            cur_item = (List<Item>)map["shop_item"];
            // Shop refreshes always pass false, keeping the current scroll position.
            CreateShopList(cur_button, cur_item, false);
        }
        else if (cur_tab == ItemButton.TAB_TYPE.MY_ITEM)
        {
            List<PlayerItem> cur_item = new List<PlayerItem>();
            cur_item = (List<PlayerItem>)map["my_item"];
            CreateMyItemList(cur_button, cur_item, need_re_pos);
        }
        else
        {
            // A tab value that is neither SHOP nor MY_ITEM is logged and leaves both lists
            // untouched, although the headers above were already updated.
            Debug.LogError("[shop]cur_tab error!");
        }
        yield return false;
    }

    /// <summary>
    /// re_pos defaults to true, so opening and switching reset the scroll position while refreshes
    /// can keep it. Every loading indicator is cleared first, whatever its button type.
    /// </summary>
    private void CreateShopList(ITEM_CATEGORY cur_button, List<Item> need_shop_item_list, bool re_pos = true)
    {
        NetParamCtlModel.CleanLoadAnim(m_load_list);

        //normal item tab or chest tab
        if (cur_button == ITEM_CATEGORY.CHEST)
        {
            m_item_list_tab_group.SetTab(m_ui_container["chest_item_list_tab"].transform);
        }
        else
        {
            m_item_list_tab_group.SetTab(m_ui_container["normal_item_list_tab"].transform);
        }

        // Must be assigned before the count is set below, because the count comes from this list
        // and the fill callback indexes it; a null list throws on Count.
        m_shop_list = need_shop_item_list;
        //chest list or normal item list
        if (cur_button == ITEM_CATEGORY.CHEST)
        {
            // The fill callback is installed before the row count is set, so rows laid out for
            // this category are filled by the chest method.
            m_chest_item_list.SetDynamic(this.SetChestShopItemValue);
            m_chest_item_list.SetLayerMaxIdx(m_shop_list.Count, re_pos, false);
        }
        else
        {
            m_normal_item_list.SetDynamic(this.SetNormalShopItemValue);
            m_normal_item_list.SetLayerMaxIdx(m_shop_list.Count, re_pos, false);
        }
    }


    /// <summary>
    /// Mirror of CreateShopList for the player's items, with the same ordering rules and the same
    /// re_pos default.
    /// </summary>
    private void CreateMyItemList(ITEM_CATEGORY cur_button, List<PlayerItem> need_user_item_list, bool re_pos = true)
    {
        NetParamCtlModel.CleanLoadAnim(m_load_list);

        if (cur_button == ITEM_CATEGORY.CHEST)
        {
            m_item_list_tab_group.SetTab(m_ui_container["my_chest_item_list_tab"].transform);
        }
        else
        {
            m_item_list_tab_group.SetTab(m_ui_container["my_normal_item_list_tab"].transform);
        }

        // Replaced before the count is read and before the callbacks can index it.
        m_my_item_list = need_user_item_list;

        if (cur_button == ITEM_CATEGORY.CHEST)
        {
            m_my_chest_item_list.SetDynamic(this.SetChestPlayerItemValue);
            m_my_chest_item_list.SetLayerMaxIdx(m_my_item_list.Count, re_pos, false);
        }
        else
        {
            m_my_normal_item_list.SetDynamic(this.SetNormalPlayerItemValue);
            m_my_normal_item_list.SetLayerMaxIdx(m_my_item_list.Count, re_pos, false);
        }
    }

    /// <summary>
    /// Called by the normal shop list for each row to be filled, with idx indexing m_shop_list. The
    /// row's name is built from the item id plus a suffix.
    /// </summary>
    private void SetNormalShopItemValue(Transform cur_transform, int idx)
    {
        Item cur_item = m_shop_list[idx];
        cur_transform.name = Util.AddParam(cur_item.m_id) + "normal_item";

        m_ui_container[cur_transform]["item_item_img"].icon = cur_item.m_icon_name;
        m_ui_container[cur_transform]["item_name"].text = cur_item.m_name;
        m_ui_container[cur_transform]["item_desc"].text = cur_item.m_desc;
        // Only for item id 217, the plain description set just above is replaced by the result of
        // GetEscLabel with the argument "4".
        if (cur_item.m_id == 217) {
            m_ui_container[cur_transform]["item_desc"].text = DocmData.GetEscLabel(cur_item.m_desc, 4.ToString());
        }
        m_ui_container[cur_transform]["item_num"].text = DocmData.GetEscLabel(26013, Util.LongValueToCommaString(cur_item.m_own));

        m_ui_container[cur_transform]["gem_info"]["gem_num_desc"].text = Util.LongValueToCommaString(cur_item.m_price);

        // The gray state is reapplied on every fill, so a refilled row matches whether a request
        // for the current button type is pending.
        RestoreGrayColor[] restore_list = cur_transform.GetComponentsInChildren<RestoreGrayColor>();
        SetGrayBtn(restore_list);

        // Clears the loading indicator from this row unless it belongs to the item of the latest
        // request.
        if (cur_item.m_id != m_last_request_id) 
        {
            UiUtil.CleanWeakLoad(cur_transform);
        }

    }

    /// <summary>
    /// When a request for m_cur_btn_type is pending, every given component is grayed; otherwise
    /// every one is reset, so one call always leaves the whole set in a single state.
    /// </summary>
    private void SetGrayBtn(RestoreGrayColor[] grays) 
    {
        if (NetParamCtlModel.IsWaitingForReq(m_cur_btn_type))
        {
            foreach (var item in grays)
            {
                item.SetGray();
            }
        }
        else
        {
            foreach (var item in grays)
            {
                item.Reset();
            }
        }
    }


    /// <summary>
    /// Chest shop rows take their icon and clickability from the chest record looked up by the item
    /// id, not from the shop item.
    /// </summary>
    private void SetChestShopItemValue(Transform cur_transform, int idx)
    {
        Item cur_item = m_shop_list[idx];
        cur_transform.name = Util.AddParam(cur_item.m_id) + "chest_item";

        m_ui_container[cur_transform]["item_name"].text = cur_item.m_name;
        m_ui_container[cur_transform]["item_desc"].text = cur_item.m_desc;
        if (cur_item.m_id == 217)
        {
            m_ui_container[cur_transform]["item_desc"].text = DocmData.GetEscLabel(cur_item.m_desc, 4.ToString());
        }
        m_ui_container[cur_transform]["item_num"].text = DocmData.GetEscLabel(26013, Util.LongValueToCommaString(cur_item.m_own));
        m_ui_container[cur_transform]["gem_info"]["gem_num_desc"].text = Util.LongValueToCommaString(cur_item.m_price);

        // The chest record is dereferenced without a check, so every chest shop item needs a chest
        // with the same id.
        Chest cur_chest = ItemModel.GetChestById(cur_item.m_id);

        // Built from the chest itself with reward type 0, and used as the icon for every function
        // type except 4.
        Reward temp_reward = new Reward();

        temp_reward.m_type = 0;
        temp_reward.m_id = cur_chest.m_id;
        temp_reward.m_num = cur_chest.m_own;
        temp_reward.m_icon_name = cur_chest.m_icon_name;

        if (cur_chest.m_function_type == 4)
        {
            // For function type 4 the icon shows the chest's first reward, so its reward list must
            // not be empty.
            m_ui_container[cur_transform]["item_item_img"].reward = cur_chest.m_reward_list[0];
        }
        else
        {
            m_ui_container[cur_transform]["item_item_img"].reward = temp_reward;
        }

        // The forward button and whole-row clicks are enabled only for function type 1. The icon
        // is never clickable and the buy button always is.
        if (cur_chest.m_function_type != 1)
        {
            m_ui_container[cur_transform]["item_forword_button"].active = false;
            UiUtil.SetClickable(m_ui_container[cur_transform].transform, false);
        }
        else
        {
            m_ui_container[cur_transform]["item_forword_button"].active = true;
            UiUtil.SetClickable(m_ui_container[cur_transform].transform, true);
        }

        UiUtil.SetClickable(m_ui_container[cur_transform]["item_item_img"].transform, false);
        UiUtil.SetClickable(m_ui_container[cur_transform]["buy_btn"].transform, true);

        RestoreGrayColor[] restore_list = cur_transform.GetComponentsInChildren<RestoreGrayColor>();
        SetGrayBtn(restore_list);

        if (cur_item.m_id != m_last_request_id)
        {
            UiUtil.CleanWeakLoad(cur_transform);
        }
    }

    /// <summary>
    /// Called by the normal my-items list for each row, with idx indexing m_my_item_list. The
    /// usable marker follows m_can_use_direct.
    /// </summary>
    private void SetNormalPlayerItemValue(Transform cur_transform, int idx)
    {
        PlayerItem cur_item = m_my_item_list[idx];
        cur_transform.name = Util.AddParam(cur_item.m_id) + "normal_item";

        m_ui_container[cur_transform]["item_item_img"].icon = cur_item.m_icon_name;
        m_ui_container[cur_transform]["item_name"].text = cur_item.m_name;
        m_ui_container[cur_transform]["item_desc"].text = cur_item.m_desc;
        if (cur_item.m_id == 217)
        {
            m_ui_container[cur_transform]["item_desc"].text = DocmData.GetEscLabel(cur_item.m_desc, 4.ToString());
        }
        m_ui_container[cur_transform]["item_num"].text = DocmData.GetEscLabel(26013, Util.LongValueToCommaString(cur_item.m_own));

        if (cur_item.m_can_use_direct)
        {
            m_ui_container[cur_transform]["can_use_status"].selfActive = true;
        }
        else
        {
            m_ui_container[cur_transform]["can_use_status"].selfActive = false;
        }

        RestoreGrayColor[] restore_list = cur_transform.GetComponentsInChildren<RestoreGrayColor>();
        SetGrayBtn(restore_list);

        if (cur_item.m_id != m_last_request_id)
        {
            UiUtil.CleanWeakLoad(cur_transform);
        }
    }

    /// <summary>
    /// Like the chest shop row, but the forward button and row clicks are also disabled when the
    /// chest's get type is 3.
    /// </summary>
    private void SetChestPlayerItemValue(Transform cur_transform, int idx)
    {
        PlayerItem cur_item = m_my_item_list[idx];
        cur_transform.name = Util.AddParam(cur_item.m_id) + "chest_item";

        if (cur_item.m_can_use_direct)
        {
            m_ui_container[cur_transform]["can_use_status"].selfActive = true;
        }
        else
        {
            m_ui_container[cur_transform]["can_use_status"].selfActive = false;
        }

        m_ui_container[cur_transform]["item_item_img"].icon = cur_item.m_icon_name;
        m_ui_container[cur_transform]["item_name"].text = cur_item.m_name;
        m_ui_container[cur_transform]["item_desc"].text = cur_item.m_desc;
        if (cur_item.m_id == 217)
        {
            m_ui_container[cur_transform]["item_desc"].text = DocmData.GetEscLabel(cur_item.m_desc, 4.ToString());
        }
        m_ui_container[cur_transform]["item_num"].text = DocmData.GetEscLabel(26013, Util.LongValueToCommaString(cur_item.m_own));

        Chest cur_chest = ItemModel.GetChestById(cur_item.m_id);

        Reward temp_reward = new Reward();

        temp_reward.m_type = 0;
        temp_reward.m_id = cur_chest.m_id;
        temp_reward.m_num = cur_chest.m_own;
        temp_reward.m_icon_name = cur_chest.m_icon_name;

        // Example: function type 1 with get type 3 hides the forward button, while function type 1
        // with any other get type shows it.
        if (cur_chest.m_function_type != 1 || cur_chest.m_get_type == 3)
        {
            m_ui_container[cur_transform]["item_forword_button"].active = false;
            UiUtil.SetClickable(m_ui_container[cur_transform].transform, false);
        }
        else
        {
            m_ui_container[cur_transform]["item_forword_button"].active = true;
            UiUtil.SetClickable(m_ui_container[cur_transform].transform, true);
        }

        if (cur_chest.m_function_type == 4)
        {
            m_ui_container[cur_transform]["item_item_img"].reward = cur_chest.m_reward_list[0];
            m_ui_container[cur_transform]["item_item_img"].clickable = false;
        }
        else
        {
            m_ui_container[cur_transform]["item_item_img"].reward = temp_reward;
            m_ui_container[cur_transform]["item_item_img"].clickable = false;
        }

        // The use button stays clickable whatever the chest's type; only its label changes below.
        UiUtil.SetClickable(m_ui_container[cur_transform]["use_btn"].transform, true);

        // Function type 10 gets label 66037 on the use button; every other type gets 26014.
        if (cur_chest.m_function_type == 10)
        {
            m_ui_container[cur_transform]["use_btn"]["use_button_desc"].text = DocmData.GetLabel(66037);
        }
        else {
            m_ui_container[cur_transform]["use_btn"]["use_button_desc"].text = DocmData.GetLabel(26014);
        }

        RestoreGrayColor[] restore_list = cur_transform.GetComponentsInChildren<RestoreGrayColor>();
        SetGrayBtn(restore_list);

        if (cur_item.m_id != m_last_request_id)
        {
            UiUtil.CleanWeakLoad(cur_transform);
        }
    }
    
    // VIEW START

    //点击礼包详情的返回按钮
    private IEnumerator view_items_chest_detail_back_btn(Hashtable map)
    {
        // Returns to the list page with the chest category highlighted. The list is rebuilt with
        // re_pos false so the scroll position is kept.
        m_page_list_tab_group.SetTab(m_ui_container["items_list_page"].transform);
        m_type_btn_group.ClickOnObject(m_ui_container["chest_group_btn"].transform);

        // Tab and chest_num are required here even though this handler may be reached through
        // view_detail_back_to_list's broadcast, which sends an empty map.
        ItemButton.TAB_TYPE cur_tab = (ItemButton.TAB_TYPE)map["Tab"];

        int chest_num = (int)map["chest_num"];
        if (chest_num > 0) {
            m_my_item_collect_tab_group.SetTab(m_ui_container["my_item_have_collect_status"].transform);
            m_ui_container["my_item_collect_num_label"].text = chest_num.ToString();
        } else {
            m_my_item_collect_tab_group.SetTab(m_ui_container["my_item_no_collect_status"].transform);
        }
        if (chest_num > 0 && cur_tab == ItemButton.TAB_TYPE.MY_ITEM) {
            m_chest_collect_tab_group.SetTab(m_ui_container["chest_have_collect_status"].transform);
            m_ui_container["chest_collect_num_label"].text = chest_num.ToString();
        } else {
            m_chest_collect_tab_group.SetTab(m_ui_container["chest_no_collect_status"].transform);
        }

        if (cur_tab == ItemButton.TAB_TYPE.SHOP)
        {
            m_shop_my_btn_group.ClickOnObject(m_ui_container["shop_group_btn"].transform);
            List<Item> cur_item = new List<Item>();
            cur_item = (List<Item>)map["shop_item"];
            CreateShopList(ITEM_CATEGORY.CHEST, cur_item, false);
        }
        else {
            m_shop_my_btn_group.ClickOnObject(m_ui_container["my_item_group_btn"].transform);

            List<PlayerItem> cur_item = new List<PlayerItem>();
            cur_item = (List<PlayerItem>)map["my_item"];
            CreateMyItemList(ITEM_CATEGORY.CHEST, cur_item, false);
        }
        yield return false;
    }

    //点击礼包详情的按钮 
    private IEnumerator view__d_chest_item(Hashtable map)
    {
        // Needs Chest and Tab in the map. The page is switched first, and then the chest's fields
        // fill it.
        m_page_list_tab_group.SetTab(m_ui_container["items_chest_detail_page"].transform);

        Chest cur_chest = (Chest)map["Chest"];
        ItemButton.TAB_TYPE cur_tab = (ItemButton.TAB_TYPE)map["Tab"];

        m_ui_container["chest_item_img"].icon = cur_chest.m_icon_name;
        m_ui_container["chest_desc"].text = cur_chest.m_desc;
        m_ui_container["chest_name"].text = cur_chest.m_name;
        m_ui_container["chest_num"].text = DocmData.GetEscLabel(26013, Util.LongValueToCommaString(cur_chest.m_own));

        // The shop side shows the chest's sale price in the buy area. The other side chooses
        // between open and cannot-open by the player's copy of the chest.
        if (cur_tab == ItemButton.TAB_TYPE.SHOP)
        {
            m_chest_btn_status_tab_group.SetTab(m_ui_container["chest_can_buy_status"].transform);
            m_ui_container["chest_can_buy_status"]["gem_info"]["gem_num_desc"].text = Util.LongValueToCommaString(cur_chest.m_sale_price);
            DataUtil.SetBtnInnerInfo(m_ui_container["chest_can_buy_status"]["gem_info"].transform);
        }
        else 
        {
            m_chest_btn_status_tab_group.SetTab(m_ui_container["chest_can_open_status"].transform);
            // The player item is dereferenced without a check, so the player must hold an item
            // with this chest's id.
            if (ItemModel.GetPlayerItemById(cur_chest.m_id).m_can_use_direct) {
                m_chest_btn_status_tab_group.SetTab(m_ui_container["chest_can_open_status"].transform);
            } else {
                m_chest_btn_status_tab_group.SetTab(m_ui_container["chest_can_not_open_status"].transform);
            }
        }

        // The reward rows are built before the gray pass below, so the newly created rows are
        // grayed or reset too.
        SetRewardDetail(cur_chest);

        // Covers the whole window. GetComponentsInChildren skips inactive objects by default, so
        // hidden pages keep their previous state.
        RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
        SetGrayBtn(grays);

        yield return false;
    }

    //刷新礼包数目
    private IEnumerator view_refresh_chest_item(Hashtable hash_param)
    {
        // Updates only the owned count and the gray state; the reward rows and action area stay as
        // they were.
        Chest new_chest = (Chest)hash_param["Chest"];

        m_ui_container["chest_num"].text = DocmData.GetEscLabel(26013, Util.LongValueToCommaString(new_chest.m_own));

        RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
        SetGrayBtn(grays);

        yield break;
    }

    //设置礼包详情
    private void SetRewardDetail(Chest detail)
    {
        //rewards
        m_reward_list = detail.m_reward_list;
        List<Transform> node_list = new List<Transform>();
        // One title row is created first at slot 0 (true starts the list again), then one row per
        // reward at slot 1 below it (false), after the node list order set up at init.
        m_reward_item_list.GopInstantiate(1, ref node_list, 0, true);
        m_reward_item_list.GopInstantiate(m_reward_list.Count, ref node_list, 1, false);

        // Each call clears node_list, so it holds the reward rows only and row i shows
        // m_reward_list[i].
        for (int i = 0; i < node_list.Count; i++)
        {
            SetRewardItemValue(node_list[i], i);
        }
    }

    private void SetRewardItemValue(Transform trans_root, int idx)
    {
        // idx follows the loop in SetRewardDetail, so reward row i shows m_reward_list[i].
        Reward cur_reward = m_reward_list[idx];

        m_ui_container[trans_root]["item_name"].text = cur_reward.m_name;
        // The reward amount is inserted into label 62.
        m_ui_container[trans_root]["item_total_num"].text = DocmData.GetEscLabel(62, cur_reward.m_num.ToString());
        m_ui_container[trans_root]["item_desc"].text = cur_reward.m_desc;

        // The reward's icon is drawn by RewardUtil onto the row's image node.
        RewardUtil.SetReward(m_ui_container[trans_root]["chest_item_img"].transform, cur_reward);
    }

    //@1.设置按钮是否可点
    private void SetBtnGrayRequest(Hashtable map)
    {
        // Needs button and last_select_id in the map; a missing last_select_id throws on the
        // unboxing cast.
        Transform cur_btn = (Transform)map["button"];
        m_last_request_id = (int)map["last_select_id"];
        //set button gray
        RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
        // Every active gray component in the window is grayed at once, not only those on the
        // pressed row.
        foreach (RestoreGrayColor item in grays)
        {
            item.SetGray();
        }

        //load weak load
        Bounds cur_bound = NGUIMath.CalculateRelativeWidgetBounds(cur_btn);
        m_ui_container[cur_btn].active = false;
        // The loading indicator takes the hidden button's place: same parent, same local position,
        // sized by the measured bounds.
        GameObject temp = UiUtil.LoadWeadLoad(m_ui_container[cur_btn].parent, cur_btn.localPosition, cur_bound);

        //clean old
        NetParamCtlModel.CleanLoadAnim(m_load_list, m_cur_btn_type);
        //save this request
        m_load_list.Add(m_cur_btn_type, temp);
    }

    //是否可点
    private IEnumerator view_reset_btn(Hashtable map) 
    {
        // Buttons are reset, and the pressed button shown again, only when the response type
        // matches the current button type. The indicator for the response's type is cleared in
        // every case.
        SeqType temp_val = (SeqType)map["type"];
        // Example: a request made under type A while the view has since switched to type B leaves
        // the buttons as they are when A's response arrives, but A's indicator is still removed.
        bool show_btn = temp_val.m_type == m_cur_btn_type;

        if (show_btn)
        {
            RestoreGrayColor[] restores = m_trans.GetComponentsInChildren<RestoreGrayColor>(false);
            foreach (RestoreGrayColor item in restores)
            {
                item.Reset();
            }
            if (temp_val.m_btn != null)
            {
                m_ui_container[temp_val.m_btn].active = true;
            }
        }

        NetParamCtlModel.CleanLoadAnim(m_load_list, temp_val.m_type);

        yield break;
    }

    /// <summary>
    /// Remove before Add because Hashtable.Add throws on an existing key, while Remove does nothing
    /// for a missing one. The caller's map object is changed in place.
    /// </summary>
    private void view_buy_btn_callback(Hashtable map)
    {
        map.Remove("is_scene_camera");
        map.Add("is_scene_camera", false);
        //设置请求状态
        SetBtnGrayRequest(map);
    }

    /// <summary>
    /// Same steps as the buy callback.
    /// </summary>
    private void view_chest_buy_btn_callback(Hashtable map)
    {
        map.Remove("is_scene_camera");
        map.Add("is_scene_camera", false);
        //设置请求状态
        SetBtnGrayRequest(map);
    }

    /// <summary>
    /// Same steps as the buy callback, for the use button.
    /// </summary>
    private void view_use_btn(Hashtable map)
    {
        map.Remove("is_scene_camera");
        map.Add("is_scene_camera", false);
        SetBtnGrayRequest(map);
    }

    /// <summary>
    /// Same steps as the buy callback.
    /// </summary>
    private void view_open_equipment_chest_callback(Hashtable map)
    {
        map.Remove("is_scene_camera");
        map.Add("is_scene_camera", false);
        SetBtnGrayRequest(map);
    }

    /// <summary>
    /// Same steps as the buy callback.
    /// </summary>
    private void view_confirm_use(Hashtable map) 
    {
        map.Remove("is_scene_camera");
        map.Add("is_scene_camera", false);
        //使用选中道具
        SetBtnGrayRequest(map);
    }

    /// <summary>
    /// Same steps as the buy callback.
    /// </summary>
    private void view_confirm_use_active_queue(Hashtable map)
    {
        map.Remove("is_scene_camera");
        map.Add("is_scene_camera", false);
        //使用选中道具
        SetBtnGrayRequest(map);
    }

    /// <summary>
    /// Same steps as the buy callback.
    /// </summary>
    private void view_confirm_use_kill_potion(Hashtable map)
    {
        map.Remove("is_scene_camera");
        map.Add("is_scene_camera", false);
        //使用选中道具
        SetBtnGrayRequest(map);
    }

    /// <summary>
    /// Unlike the other request handlers, it sets is_scene_camera to true, and it returns before
    /// graying anything when is_pick_chest is true.
    /// </summary>
    private void view_chest_open_btn(Hashtable map) 
    {
        bool is_pick_chest = map.ContainsKey("is_pick_chest") ? (bool)map["is_pick_chest"] : false;
        if (is_pick_chest)
        {
            return;
        }
        map.Remove("is_scene_camera");
        map.Add("is_scene_camera", true);
        SetBtnGrayRequest(map);
    }

    // VIEW END
}
