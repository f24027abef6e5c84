/*
 * Runs a window of resource items with one tab per resource kind. Each tab handler fills
 * m_save_item_list, and every handler passes its view state to RenderView through keys in
 * hash_param. Buy and use buttons read the item id, and for buys the price, from the name of the
 * button's great-grandparent, then send an async request whose reply is routed to the plugin's
 * action_refresh. m_last_select_resoruce_id links the handlers: it picks the button type, indexes
 * the per-resource order flags, and decides whether a tab reloads its list or only refreshes it.
 * Static counters track repeated use of one item, so that buying that item soon afterwards asks
 * for confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ResourceCtl : WindowBaseCtl
{
    /// <summary>
    /// Items on the current tab. Switching resource replaces this list, while staying on the same
    /// tab updates its entries in place so their order is kept.
    /// </summary>
    private List<Item> m_save_item_list = new List<Item>();
    /// <summary>
    /// Also used as an index into the five-entry m_is_desc_order_list, so any resource_id passed to
    /// action_open must be below 5.
    /// </summary>
    private int m_last_select_resoruce_id = (int)RESOURCE_ID.FOOD;
    private bool m_repos = true;
    private string m_resource_callback = string.Empty;

    /// <summary>
    /// Stays true after open or close until a tab handler runs, so the first tab shown always loads
    /// a full list even when it matches the last selection.
    /// </summary>
    private bool m_is_first = true;

    /// <summary>
    /// Passed to the view on every action_refresh. When it is supplied in action_open, this field
    /// points to the caller's dictionary itself rather than to a copy.
    /// </summary>
    private Dictionary<int, long> m_require_dic = new Dictionary<int, long>();

    /// <summary>
    /// These three are static, so they are shared by all instances and survive closing the window.
    /// action_use_btn updates them, action_buy_btn reads them, and ResetStatus clears them.
    /// </summary>
    private static int m_last_use_item_id = 0;
    private static int m_use_item_times = 0;
    private static long m_start_use_item_time = 0;

    /// <summary>
    /// The last buy or use button that was clicked. It is given to RenderView and to the async
    /// request so the reply can be tied to that button.
    /// </summary>
    private Transform m_last_click_trans = null;

    private BUTTON_TYPE m_cur_type;

    /// <summary>
    /// Created only in action_open. The tab and reverse-order handlers index it, so they throw if
    /// they run before the first open.
    /// </summary>
    private bool[] m_is_desc_order_list = null;

	public ResourceCtl() {}

	/// <summary>
	/// Registers three listeners, each pairing an incoming message with a Resource action: a
	/// purchase success and the async-reply forms of action_reset_btn and action_refresh.
	/// </summary>
	public static void Init()
	{
        MsgManager.AddListener(MsgHelper.Action("system", "action_iap_purchase_success"),MsgHelper.Action("Resource", "action_refresh"), false);

        //资源Tab页中后台数据返回更新
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Resource", "action_reset_btn"),
            MsgHelper.Action("Resource", "action_reset_btn"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Resource", "action_refresh"),
            MsgHelper.Action("Resource", "action_refresh"), false);
	}

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        
        ResourceListBrief recource_list_brief = ResourceModel.GetResourceListBrief();

        // resource_id is optional: when missing, the current selection is kept; the cast throws if
        // it is not an int.
        if (hash_param.ContainsKey("resource_id"))
        {
            m_last_select_resoruce_id = (int)hash_param["resource_id"];
        }
        
		// The old dictionary is emptied first, so an open without require_dic shows no
		// requirements left over from an earlier open.
		m_require_dic.Clear();
		if (hash_param.ContainsKey("require_dic"))
		{
			m_require_dic = (Dictionary<int, long>)hash_param["require_dic"];
		}

        if (hash_param.ContainsKey("resource_callback"))
        {
            m_resource_callback = (string)hash_param["resource_callback"];
        }

        // A new array on each open resets the sort direction of every resource to false.
        m_is_desc_order_list = new bool[5];
        m_save_item_list.Clear();

        // The button type must come from the selection before it is added for the first render.
        SetBtnType();
        
        AddParam(hash_param, "btn_type", m_cur_type);

        RenderView(hash_param);
    }

    /// <summary>
    /// Maps the selected resource to its tab button. An id that matches no case leaves m_cur_type
    /// as it was.
    /// </summary>
    private void SetBtnType()
    {
        switch (m_last_select_resoruce_id)
        {
            case (int)RESOURCE_ID.GOLD:
                m_cur_type = BUTTON_TYPE.RESOURCE_GOLD;
                break;
            case (int)RESOURCE_ID.FOOD:
                m_cur_type = BUTTON_TYPE.RESOURCE_FOOD;
                break;
            case (int)RESOURCE_ID.WOOD:
                m_cur_type = BUTTON_TYPE.RESOURCE_WOOD;
                break;
            case (int)RESOURCE_ID.STRONE:
                m_cur_type = BUTTON_TYPE.RESOURCE_STONE;
                break;
            case (int)RESOURCE_ID.ORE:
                m_cur_type = BUTTON_TYPE.RESOURCE_IRON;
                break;
        }
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        m_save_item_list.Clear();
        // Setting the flag again makes the next tab handler reload its list instead of merging
        // into the cleared one.
        m_is_first = true;
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        // The callback fires once, with an empty table, and is then cleared so a later back press
        // does not fire it again.
        if(!string.IsNullOrEmpty(m_resource_callback))
        {
            MsgManager.Broadcast(m_resource_callback, new Hashtable());
            m_resource_callback = string.Empty;
        }
        // Resets the selection to food before broadcasting close, so the next open without
        // resource_id starts on food.
        m_last_select_resoruce_id = (int)RESOURCE_ID.FOOD;
        SetBtnType();
        MsgManager.Broadcast(MsgHelper.Action("Resource", "action_close"), null);
        yield break;
    }

    public IEnumerator action_reverse_order_btn(Hashtable hash_param)
    {
        // The flag and the list are flipped together so the view's arrow matches the order shown,
        // for example [A,B,C] with false becomes [C,B,A] with true.
        m_is_desc_order_list[m_last_select_resoruce_id] = !m_is_desc_order_list[m_last_select_resoruce_id];
        Util.ReverseOrder<Item>(ref m_save_item_list);
        
        AddParam(hash_param, "item_list", m_save_item_list);
        AddParam(hash_param, "is_desc_order", m_is_desc_order_list[m_last_select_resoruce_id]);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_buy_btn(Hashtable hash_param)
    {
        Transform button_trans = (Transform)hash_param["button"];
        m_last_click_trans = button_trans;

        // The ancestor's name holds the item id at index 0 and the price at index 1 of
        // Util.GetParamList. int.Parse throws if either is not a number.
        int item_id = int.Parse(Util.GetParamList(button_trans.parent.transform.parent.transform.parent.name)[0]);
        int price = int.Parse(Util.GetParamList(button_trans.parent.transform.parent.transform.parent.name)[1]);
        // Asks for confirmation whatever the price when the same item has been used at least three
        // times and the current use window started at most 10 game-time units ago. Example: three
        // uses of item 7 at time t, then a buy of 7 at t+8, gives the prompt.
        if(item_id == m_last_use_item_id && m_use_item_times > 2 && TimerManager.GameTime() - m_start_use_item_time <= 10)
        {
            ResetStatus();
            Hashtable first_param = new Hashtable();
            first_param.Add("item_id", item_id);
            first_param.Add("price", price);
            MdUtil.ConsumeRemind(MsgHelper.Action("Resource", "action_buy_btn_callback"), DocmData.GetLabel(16023), first_param);
            yield break;
        }
        
        // Every buy clears the use counters on both paths, so counting starts over after any
        // purchase.
        ResetStatus();
        // Prices below the threshold from DataUtil.GetConsumeRemind go straight to the callback.
        // Other prices go through the same confirmation prompt, which is given the same callback
        // action and parameters.
        if (price < DataUtil.GetConsumeRemind())
        {

            Hashtable second_param = new Hashtable();
            second_param.Add("item_id", item_id);
            second_param.Add("price", price);
            MsgManager.Broadcast(MsgHelper.Action("Resource", "action_buy_btn_callback"), second_param);
        }
        else
        {
            Hashtable third_param = new Hashtable();
            third_param.Add("item_id", item_id);
            third_param.Add("price", price);
            MdUtil.ConsumeRemind(MsgHelper.Action("Resource", "action_buy_btn_callback"), DocmData.GetLabel(16023), third_param);
        }
    }

    public IEnumerator action_buy_btn_callback(Hashtable hash_param)
    {
        int item_id = 0;
        int price = 0;
        // A missing key leaves the value at 0.
        if(hash_param.Contains("item_id"))
        {
            item_id = (int)hash_param["item_id"];
        }
        if(hash_param.Contains("price"))
        {
            price = (int)hash_param["price"];
        }
        MdNetParam prama = ItemModel.ItemBuyUse(item_id, price);
        // The view is rendered with the clicked button before the request is sent.
        AddParam(hash_param, "button", m_last_click_trans);
        RenderView(hash_param);

        prama.m_wait_time = 0.9f;

        Hashtable hash_callback = new Hashtable();
        hash_callback.Add("btn_type", m_cur_type);
        // The reply is routed to action_refresh of the current plugin, and btn_type is put in the
        // callback table so that refresh also updates the tab button.
        NetParamCtlModel.AsyncRequest(prama, m_cur_plugin, m_cur_type, m_last_click_trans, MsgHelper.Action(m_cur_plugin, "action_refresh"), hash_callback);
        yield break;
    }

    public IEnumerator action_use_btn(Hashtable hash_param)
    {
        Transform button_trans = (Transform)hash_param["button"];
        m_last_click_trans = button_trans;
        List<string> st_list = Util.GetParamList(button_trans.transform.parent.transform.parent.transform.parent.name);
        int item_id = int.Parse(st_list[0]);
        // When the buff is active and at least five are owned, the ItemOpenMutli window handles
        // the use instead. Its callback is the async form of action_refresh, and re_pos is false
        // so the list keeps its scroll position. The use counters are not touched on this path.
        if (BuffModel.GetTotalBuff((int)BUFF_TYPE.RESOURCE_ITEM_OPEN_MORE, true) > 0 && ItemModel.GetItemOwn(item_id) >= 5)
        {
            Hashtable second_param = new Hashtable();
            second_param.Add("re_pos", false);

            Hashtable first_param = new Hashtable();
            first_param.Add("item_id", item_id);
            first_param.Add("type", 0);
            first_param.Add("resource_type",m_last_select_resoruce_id);
            first_param.Add("action_callback", Const.ASY_REQ_PREFIX + MsgHelper.Action("Resource", "action_refresh"));
            first_param.Add("callback_param", second_param);
            MsgManager.Broadcast(MsgHelper.Action("ItemOpenMutli", "action_open"), first_param);
        }
        else
        {
            // A different item starts a new count at 1. The same item increments the count, and
            // counts 1, 4, 7 and so on restart the window's start time. Example: uses 1 to 3 share
            // start time t, and the fourth use sets a new start, so the buy check in
            // action_buy_btn times from there.
            if (item_id != m_last_use_item_id)
            {
                m_last_use_item_id = item_id;
                m_use_item_times = 1;
                m_start_use_item_time = TimerManager.GameTime();
            }
            else
            {
                ++m_use_item_times;
                if (m_use_item_times % 3 == 1)
                {
                    m_start_use_item_time = TimerManager.GameTime();
                }
            }

            MdNetParam param1 = ItemModel.ItemUse(item_id);

            // The view receives request_step 0 together with the clicked button before the request
            // is sent.
            AddParam(hash_param, "request_step", 0);
            AddParam(hash_param, "button", m_last_click_trans);
            RenderView(hash_param);

            param1.m_wait_time = 0.9f;

            Hashtable hash_callback = new Hashtable();
            hash_callback.Add("btn_type", m_cur_type);
            NetParamCtlModel.AsyncRequest(param1, m_cur_plugin,
                                          m_cur_type, m_last_click_trans,
                                          MsgHelper.Action(m_cur_plugin, "action_refresh"), hash_callback);
        }
        yield break;
    }

    IEnumerator action_reset_btn(Hashtable map)
    {
        // The unboxing cast throws if type is missing or is not a SeqType.
        SeqType type = (SeqType)map["type"];
        AddParam(map, "type", type);

        RenderView(map);
        yield break;
    }

    IEnumerator action_refresh(Hashtable hash_param)
    {
        // Defaults when the keys are absent: no repositioning, and BUTTON_TYPE.NONE, which leaves
        // the button unchanged.
        bool re_pos = false;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }

        BUTTON_TYPE btn_type1 = BUTTON_TYPE.NONE;
        if(hash_param.ContainsKey("btn_type"))
        {
            btn_type1 = (BUTTON_TYPE)hash_param["btn_type"];
        }

        ResourceListBrief recource_list_brief = ResourceModel.GetResourceListBrief();

        // The parameters of an earlier render are cleared before the keys below are set for the view.
        ClearParam(hash_param);
        // The unlocked resource ids and the brief are read again on each refresh, so the view
        // shows the current amounts after a buy or use.
        AddParam(hash_param, "recource_id_list", ResourceModel.GetUnlockResouceIdList());
        AddParam(hash_param, "require_dic", m_require_dic);
        AddParam(hash_param, "resource_id", m_last_select_resoruce_id);
        AddParam(hash_param, "recource_list_brief", recource_list_brief);
        AddParam(hash_param, "re_pos", re_pos);        

        //如果btn_type是None, 是不需要更新按钮
        if(btn_type1 != BUTTON_TYPE.NONE)
        {
            AddParam(hash_param, "btn_type", btn_type1);
        }
        

        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_food_tab(Hashtable hash_param)
    {
        // A full reload happens when switching from another resource or on the first tab after
        // open or close. Otherwise the list is fetched with an extra flag and merged, so entries
        // keep their positions.
        if(m_last_select_resoruce_id != (int)RESOURCE_ID.FOOD || m_is_first)
        {
            m_save_item_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.FOOD, true);
            m_is_first = false;
            // A freshly loaded list is reversed when this resource's flag is set, so the chosen
            // direction survives switching tabs.
            if(m_is_desc_order_list[(int)RESOURCE_ID.FOOD])
            {
                Util.ReverseOrder<Item>(ref m_save_item_list);
            }
        }
        else
        {
            List<Item> new_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.FOOD, true, true);
            UpdateResourceList(ref m_save_item_list, new_list);
        }
        
        m_last_select_resoruce_id = (int)RESOURCE_ID.FOOD;
        ClearParam(hash_param);

        // Repositioning defaults to true and is overridden by a re_pos value from the caller.
        m_repos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            m_repos = (bool)hash_param["re_pos"];
        }

        AddParam(hash_param, "item_list", m_save_item_list);
        AddParam(hash_param, "re_pos", m_repos);

        // The button type follows the selection that was just set.
        SetBtnType();
        AddParam(hash_param, "btn_type", m_cur_type);

        AddParam(hash_param, "is_desc_order", m_is_desc_order_list[m_last_select_resoruce_id]);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_stone_tab(Hashtable hash_param)
    {
        // Same flow as action_food_tab, for stone items.
        if (m_last_select_resoruce_id != (int)RESOURCE_ID.STRONE || m_is_first)
        {
            m_save_item_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.STONE, true);
            m_is_first = false;
            if(m_is_desc_order_list[(int)RESOURCE_ID.STRONE])
            {
                Util.ReverseOrder<Item>(ref m_save_item_list);
            }
        }
        else
        {
            List<Item> new_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.STONE, true, true);
            UpdateResourceList(ref m_save_item_list, new_list);
        }
        
        m_last_select_resoruce_id = (int)RESOURCE_ID.STRONE;
        ClearParam(hash_param);

        m_repos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            m_repos = (bool)hash_param["re_pos"];
        }

        AddParam(hash_param, "item_list", m_save_item_list);
        AddParam(hash_param, "re_pos", m_repos);

        SetBtnType();
        AddParam(hash_param, "btn_type", m_cur_type);

        AddParam(hash_param, "is_desc_order", m_is_desc_order_list[m_last_select_resoruce_id]);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_iron_tab(Hashtable hash_param)
    {
        // Same flow as action_food_tab, for iron items under RESOURCE_ID.ORE.
        if (m_last_select_resoruce_id != (int)RESOURCE_ID.ORE || m_is_first)
        {
            m_save_item_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.IRON, true);
            m_is_first = false;
            if(m_is_desc_order_list[(int)RESOURCE_ID.ORE])
            {
                Util.ReverseOrder<Item>(ref m_save_item_list);
            }
        }
        else
        {
            List<Item> new_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.IRON, true, true);
            UpdateResourceList(ref m_save_item_list, new_list);
        }
        m_last_select_resoruce_id = (int)RESOURCE_ID.ORE;
        ClearParam(hash_param);

        m_repos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            m_repos = (bool)hash_param["re_pos"];
        }

        AddParam(hash_param, "item_list", m_save_item_list);
        AddParam(hash_param, "re_pos", m_repos);

        SetBtnType();
        AddParam(hash_param, "btn_type", m_cur_type);

        AddParam(hash_param, "is_desc_order", m_is_desc_order_list[m_last_select_resoruce_id]);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_wood_tab(Hashtable hash_param)
    {
        // Same flow as action_food_tab, for wood items.
        if (m_last_select_resoruce_id != (int)RESOURCE_ID.WOOD || m_is_first)
        {
            m_save_item_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.WOOD, true);
            m_is_first = false;
            if (m_is_desc_order_list[(int)RESOURCE_ID.WOOD])
            {
                Util.ReverseOrder<Item>(ref m_save_item_list);
            }
        }
        else
        {
            List<Item> new_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.WOOD, true, true);
            UpdateResourceList(ref m_save_item_list, new_list);
        }
        m_last_select_resoruce_id = (int)RESOURCE_ID.WOOD;
        ClearParam(hash_param);

        m_repos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            m_repos = (bool)hash_param["re_pos"];
        }

        AddParam(hash_param, "item_list", m_save_item_list);
        AddParam(hash_param, "re_pos", m_repos);

        SetBtnType();
        AddParam(hash_param, "btn_type", m_cur_type);

        AddParam(hash_param, "is_desc_order", m_is_desc_order_list[m_last_select_resoruce_id]);
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_gold_tab(Hashtable hash_param)
    {
        // Same flow as action_food_tab, for gold items.
        if (m_last_select_resoruce_id != (int)RESOURCE_ID.GOLD || m_is_first)
        {
            m_save_item_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.GOLD, true);
            m_is_first = false;
            if(m_is_desc_order_list[(int)RESOURCE_ID.GOLD])
            {
                Util.ReverseOrder<Item>(ref m_save_item_list);
            }
        }
        else
        {
            List<Item> new_list = ItemModel.GetItemsByFunction((int)ITEM_FUNC_TYPE.GOLD, true, true);
            UpdateResourceList(ref m_save_item_list, new_list);
        }
        
        m_last_select_resoruce_id = (int)RESOURCE_ID.GOLD;
        ClearParam(hash_param);

        m_repos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            m_repos = (bool)hash_param["re_pos"];
        }

        AddParam(hash_param, "item_list", m_save_item_list);
        AddParam(hash_param, "re_pos", m_repos);

        SetBtnType();
        AddParam(hash_param, "btn_type", m_cur_type);

        AddParam(hash_param, "is_desc_order", m_is_desc_order_list[m_last_select_resoruce_id]);
        RenderView(hash_param);
        yield break;
    }
    
    /// <summary>
    /// Clears the repeated-use tracking that action_buy_btn checks.
    /// </summary>
    public void ResetStatus()
    {
        m_last_use_item_id = 0;
        m_use_item_times = 0;
        m_start_use_item_time = 0;
    }

    /// <summary>
    /// Replaces each saved entry with the first new entry that has the same m_id. Saved entries
    /// with no match stay, and entries found only in new_list are not added. Example: saved [A1,B1]
    /// and new [B2,C2] give [A1,B2].
    /// </summary>
    private void UpdateResourceList(ref List<Item> save_list, List<Item> new_list)
    {
        for (int i = 0; i < save_list.Count; ++i)
        {
            for (int j = 0; j < new_list.Count; ++j)
            {
                if(save_list[i].m_id == new_list[j].m_id)
                {
                    save_list[i] = new_list[j];
                    break;
                }
            }
        }
    }
}
