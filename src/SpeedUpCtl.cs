/*
 * Drives a window that shortens the remaining time of one game action. It can use an owned item,
 * buy an item with gems and use it, pay gems to finish at once, take a free speed-up, or ask the
 * alliance for help. Init registers message routes, so that purchase success and the replies to
 * async requests come back to this controller's refresh, success and reset handlers. action_open
 * stores the action id, type, close callback and rally fields from its parameter table, works out
 * the remaining time and renders. Each button handler looks up the action, builds a network
 * request and sends it through NetParamCtlModel.AsyncRequest, naming the handler that gets the
 * reply. Static counters shared by every instance track repeated use of the same item, and the
 * buy-and-use path reads them to decide when to ask the player to confirm.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpeedUpCtl : WindowBaseCtl
{
    /// <summary>
    /// Remaining time of the action. It is computed only in action_open when m_speedup_type is 0,
    /// and action_refresh_window reuses it without computing it again.
    /// </summary>
    private long m_left_time;
    /// <summary>
    /// Rally war side taken from the open parameters. It is passed to ItemModel.ItemUse for action
    /// types 25 and 66 when the player owns the action, and close resets it to 0.
    /// </summary>
    private int m_side;
    /// <summary>
    /// Starts at -1 and is never reset on close, so an open or refresh without an "action_id" key
    /// keeps the id used last time.
    /// </summary>
    private long m_action_id = -1;
    /// <summary>
    /// Message name broadcast with m_callback_param when the window closes. Close then clears it,
    /// so the callback fires at most once per open.
    /// </summary>
    private string m_action_callback = string.Empty;
    private Hashtable m_callback_param = new Hashtable();
    /// <summary>
    /// Stays -1 until an open or refresh supplies "action_type", and close sets it back to -1.
    /// </summary>
    private int m_action_type = -1;
    private long m_rally_war_action = 0;
    /// <summary>
    /// Static, so the count is shared by every instance and outlives closing the window. It counts
    /// consecutive uses of m_last_use_item_id through the use-item path.
    /// </summary>
    private static int m_use_item_times = 0;
    /// <summary>
    /// Game time at which the current run of up to three uses of the same item started. The
    /// buy-and-use path compares it against a 10-unit window.
    /// </summary>
    private static long m_start_use_item_time = 0;
    // 上次点击
    private Transform m_last_click_trans;
    // 当前按钮类型
    private BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.SPEED_UP;
    private bool m_window_active = false;
    /// <summary>
    /// Selects how action_open builds its data: 0 loads the base info and speed-up list from
    /// SpeedUpModel. Every open resets it to 0 before reading "speedup_type".
    /// </summary>
    private int m_speedup_type = 0;
    TimeQuestDetail m_vip_quest;
    /// <summary>
    /// Static id of the item used last, where 0 means no item. ResetStatus clears it.
    /// </summary>
    private static int m_last_use_item_id = 0;
    /// <summary>
    /// When true, action_refresh_window reverses the item list before rendering. The reverse button
    /// toggles it, and every open resets it to false.
    /// </summary>
    private bool m_is_desc_order = false; 

    /// <summary>
    /// Must run before these messages can reach the controller. A purchase success triggers
    /// action_refresh. The three ASY_REQ_PREFIX names are routed to action_refresh_window,
    /// action_request_success_callback and action_reset_btn, the names the button handlers give
    /// AsyncRequest as reply targets.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("system", "action_iap_purchase_success"), MsgHelper.Action("SpeedUp", "action_refresh"));
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("SpeedUp", "action_refresh_window"), MsgHelper.Action("SpeedUp", "action_refresh_window"));
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("SpeedUp", "action_request_success_callback"), MsgHelper.Action("SpeedUp", "action_request_success_callback"));

        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("SpeedUp", "action_reset_btn"), MsgHelper.Action("SpeedUp", "action_reset_btn"));
    }

    /// <summary>
    /// Adds nothing to the base initialisation and only waits for it to finish.
    /// </summary>
    public override IEnumerator action_init(Hashtable hash_param)
    {	
        yield return StartCoroutine(base.action_init(hash_param));
    }

    /// <summary>
    /// The base open is awaited first. The window state is then reset to the speed-up button,
    /// active and ascending order before the parameters are read.
    /// </summary>
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        m_cur_btn_type = BUTTON_TYPE.SPEED_UP;
        m_window_active = true;
        m_is_desc_order = false;

        if (!this.gameObject.activeSelf)
            this.gameObject.SetActive(true);

        // Defaults to true when absent. It is read before ClearParam runs and added back with
        // AddParam afterwards, so the view always receives a value.
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }

        ClearParam(hash_param);
        if (hash_param.ContainsKey("action_callback"))
        {
            m_action_callback = (string)hash_param["action_callback"];
        }
        // A fresh table is used when none is given, so a callback from an earlier opening never
        // receives stale parameters at close.
        if (hash_param.ContainsKey("callback_param"))
        {
            m_callback_param = (Hashtable)hash_param["callback_param"];
        }
        else
        {
            m_callback_param = new Hashtable();
        }
        // Each of these fields is overwritten only when its key is present, so missing keys keep
        // the values from the previous open. Close resets the side, type and rally action, but not
        // the id.
        if (hash_param.ContainsKey("action_id"))
        {
            m_action_id = (long)hash_param["action_id"];
        }
        if (hash_param.ContainsKey("action_type"))
        {
            m_action_type = (int)hash_param["action_type"];
        }
        if (hash_param.ContainsKey("rally_war_side"))
        {
            m_side = (int)hash_param["rally_war_side"];
        }
        if (hash_param.ContainsKey("rally_war_action"))
        {
            m_rally_war_action = (long)hash_param["rally_war_action"];
        }
        m_speedup_type = 0;
        if (hash_param.ContainsKey("speedup_type"))
        {
            m_speedup_type = (int)hash_param["speedup_type"];
        }

        // Both start as new instances, so the view gets non-null objects even when m_speedup_type
        // is not 0 and the model is not asked.
        SpeedUpBase base_info = new SpeedUpBase();
        SpeedUp speed_up = new SpeedUp();


        if (m_speedup_type == 0)
        {
            base_info = SpeedUpModel.GetSpeedUpBase(m_action_id, m_action_type);
            // Remaining time is the end time minus current game time. For example, an end time of
            // 1000 at game time 940 gives 60, and that value is passed to GetSpeedUp and kept for
            // later refreshes.
            m_left_time = base_info.m_end_time - TimerManager.GameTime();
            speed_up = SpeedUpModel.GetSpeedUp(m_action_id, m_action_type, m_left_time);
        }
        else if (m_speedup_type == 1)
        {
        }

        // These keys are what RenderView receives; action_refresh_window sends the same set.
        AddParam(hash_param, "action_type", m_action_type);
        AddParam(hash_param, "action_id", m_action_id);
        AddParam(hash_param, "action_callback", m_action_callback);
        AddParam(hash_param, "re_pos", re_pos);
        AddParam(hash_param, "speed_up", speed_up);
        AddParam(hash_param, "is_desc_order", m_is_desc_order);
        RenderView(hash_param);
    }

    /// <summary>
    /// Flips the sort order and redraws through action_refresh_window, which reverses the list
    /// returned by SpeedUpModel when the flag is set.
    /// </summary>
    private IEnumerator action_reverse_order_btn(Hashtable hash_param)
    {
        m_is_desc_order = !m_is_desc_order;
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_refresh_window"));
        yield break;
    }

    /// <summary>
    /// Sent after an IAP purchase succeeds. It passes re_pos false so the refreshed window keeps
    /// its position.
    /// </summary>
    private IEnumerator action_refresh(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("re_pos", false);
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_refresh_window"), param);
        yield break;
    }

    /// <summary>
    /// Re-reads the item list for the stored action using the m_left_time saved at open, with false
    /// as GetSpeedUp's last argument. It is the reply target of the use, buy, help and
    /// reverse-order paths.
    /// </summary>
    public IEnumerator action_refresh_window(Hashtable hash_param)
    {
        bool re_pos = true;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }

        ClearParam(hash_param);
        if (hash_param.ContainsKey("action_callback"))
        {
            m_action_callback = (string)hash_param["action_callback"];
        }
        if (hash_param.ContainsKey("action_id"))
        {
            m_action_id = (long)hash_param["action_id"];
        }
        if (hash_param.ContainsKey("action_type"))
        {
            m_action_type = (int)hash_param["action_type"];
        }

        SpeedUp speed_up = new SpeedUp();
        speed_up = SpeedUpModel.GetSpeedUp(m_action_id, m_action_type, m_left_time, false);

        // The list is reversed in place through the ref argument, after the model has built it in
        // its default order.
        if (m_is_desc_order)
        {
            SpeedUpModel.ReverseSpeedUpItemList(ref speed_up);
        }

        AddParam(hash_param, "action_type", m_action_type);
        AddParam(hash_param, "action_id", m_action_id);
        AddParam(hash_param, "action_callback", m_action_callback);
        AddParam(hash_param, "re_pos", re_pos);
        AddParam(hash_param, "speed_up", speed_up);
        AddParam(hash_param, "is_desc_order", m_is_desc_order);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Renders first with m_window_active false, then broadcasts the stored callback if one was
    /// set. Only after that are the callback, its parameters, side, type and rally action cleared;
    /// m_action_id is kept.
    /// </summary>
    public override IEnumerator action_close(Hashtable hash_param)
    {
        m_window_active = false;
        RenderView(hash_param);

        if (!string.IsNullOrEmpty(m_action_callback))
        {
            MsgManager.Broadcast(m_action_callback, m_callback_param);
        }
        m_action_callback = string.Empty;
        m_callback_param = new Hashtable();
        m_side = 0;
        m_action_type = -1;
        m_rally_war_action = 0;

        yield break;
    }

    /// <summary>
    /// The back button closes the window through the message route instead of calling action_close
    /// directly.
    /// </summary>
    private IEnumerator action_speedup_page_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_close"));
        yield break;
    }

    /// <summary>
    /// Uses one owned item on the current action, or hands off to the multi-use window when several
    /// uses would still be needed.
    /// </summary>
    private IEnumerator action_use_item_btn(Hashtable hash_param)
    {
        SpeedUpBase base_info = SpeedUpModel.GetSpeedUpBase(m_action_id, m_action_type);
        // Closes instead of using an item when one time unit or less remains. For example, an end
        // time of 500 at game time 499 leaves 1, so the window closes.
        if (base_info.m_end_time - TimerManager.GameTime() <= 1)
        {
            MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_close"));
            yield break;
        }
       
        Transform button_bg = (Transform)hash_param["button"];
        m_last_click_trans = button_bg;

        // The item id is the first parameter encoded in the name of the button's great-grandparent
        // object. int.Parse throws if that part is not numeric.
        List<string> params_list = Util.GetParamList(button_bg.parent.parent.parent.name);
        int item_id = int.Parse(params_list[0]);
        long free_speed_up = DataUtil.GetSpeedupTime(ItemModel.GetItemById(item_id), 4);
        // Time that would remain after this item. For example, an end time of 1000 at game time
        // 400 with an item worth 300 leaves 300. If the action type allows a free speed-up and
        // m_free_time is 200, the next branch lowers it to 100.
        long real_left_time = base_info.m_end_time - TimerManager.GameTime() - free_speed_up;

        if (ActionModel.ActionCanFreeSpeedUp(base_info.m_action_type) == true)
        {
            real_left_time = base_info.m_end_time - TimerManager.GameTime() - free_speed_up - base_info.m_free_time;
        }

        int number = BuffModel.GetTotalBuff(296);
        // Opens ItemOpenMutli instead of using a single item only when time would still remain,
        // buff 296 totals more than zero, at least five of the item are owned and the action is
        // not a march. That window reports back to action_refresh with re_pos false.
        if (real_left_time > 0 && number > 0 && ItemModel.GetItemOwn(item_id) >= 5 && ActionModel.IsMarchType(base_info.m_action_type) == false)
        {
            Hashtable event_param = new Hashtable();
            event_param.Add("re_pos", false);

            Hashtable param = new Hashtable();
            param.Add("item_id", item_id);
            param.Add("type", 1);
            param.Add("action_id", base_info.m_action_id);
            param.Add("action_type", base_info.m_action_type);
            param.Add("action_callback", MsgHelper.Action(m_cur_plugin, "action_refresh"));
            param.Add("callback_param", event_param);

            MsgManager.Broadcast(MsgHelper.Action("ItemOpenMutli", "action_open"), param);
            yield break;
        }
        else
        {
            // Tracks runs of the same item. A different item restarts the count at 1. Repeating
            // the same item increments it, and whenever the count becomes 4, 7, 10 and so on, the
            // run start time moves to now.
            if (item_id != m_last_use_item_id)
            {
                m_last_use_item_id = item_id;
                m_use_item_times = 1;
                m_start_use_item_time = TimerManager.GameTime();
            }
            else
            {
                m_use_item_times ++;

                if (m_use_item_times % 3 == 1)
                {
                    m_start_use_item_time = TimerManager.GameTime();
                }
            }

            // Looks the action up in each model in turn. Every later lookup runs only while the id
            // is still INVALID_ACTION_ID, so the first model that knows the action wins.
            ActionDetail action_detail = ActionModel.GetActionDetail(m_action_id, 4);

            if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action_detail = RallyWarModel.GetRallyReinforceAction(m_action_id); 
            }
            if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action_detail = FortressModel.GetFortressReinforceAction(m_action_id); 
            }
            if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action_detail = ManorModel.GetCapitalOrIronThroneReinforceAction(m_action_id); 
            }

            if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action_detail = AllianceBuildingModel.GetAllianceBuildingReinforceAction(m_action_id);
                if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
                {
                    action_detail = AllianceBuildingModel.GetAllianceBuildingAssignAction(m_action_id);
                }
            }

            if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action_detail = ManorModel.GetThroneReinforceAction(m_action_id, ENCAMP_TYPE.THRONE); 
            }

            // Each group of action types is matched against both the found action's type and the
            // stored m_action_type. The owner of the action uses the item directly, while anyone
            // else sends the group's reinforce speed-up request. Types outside every group use
            // ItemModel.ItemUse.
            MdNetParam net_param;
            //联盟战争系统%万王之王                            
            if (action_detail.m_action_type == 25 || m_action_type == 25 || action_detail.m_action_type == 66)
            {
                if (action_detail.m_source_user_id == UserData.GetUserId())
                {
                    net_param = ItemModel.ItemUse(item_id, m_action_id, action_detail.m_second_class, m_rally_war_action, m_side);
                }
                else
                {
                    net_param = ActionModel.RequestReinforceSpeedUp(m_action_id, m_rally_war_action, item_id);
                }
            }
            //王座
            else if (action_detail.m_action_type == 41
                    || m_action_type == 41
                    || action_detail.m_action_type == 42
                    || m_action_type == 42)
            {
                if (action_detail.m_source_user_id == UserData.GetUserId())
                {
                    net_param = ItemModel.ItemUse(item_id, m_action_id, action_detail.m_second_class);
                }
                else
                {
                    net_param = ActionModel.RequestThroneReinforceSpeedUp(m_action_id, item_id);
                }
            }
            //金座 超级王座
            else if (action_detail.m_action_type == 53
                    || m_action_type == 53
                    || action_detail.m_action_type == 54
                    || m_action_type == 54)
            {
                if (action_detail.m_source_user_id == UserData.GetUserId())
                {
                    net_param = ItemModel.ItemUse(item_id, m_action_id, action_detail.m_second_class);
                }
                else
                {
                    net_param = ActionModel.RequestSuperThroneReinforceSpeedUp(m_action_id, item_id);
                }
            }
            //堡垒
            else if (action_detail.m_action_type == 70
                    || m_action_type == 70
                    || action_detail.m_action_type == 71
                    || m_action_type == 71)
            {
                if (action_detail.m_source_user_id == UserData.GetUserId())
                {
                    net_param = ItemModel.ItemUse(item_id, m_action_id, action_detail.m_second_class);
                }
                else
                {
                    net_param = ActionModel.RequestFortressReinforceSpeedUp(m_action_id, item_id);
                }
            }
                       
            //铁王座
            else if (action_detail.m_action_type == 81
                    || m_action_type == 81
                    || action_detail.m_action_type == 82
                    || m_action_type == 82)
            {
                if (action_detail.m_source_user_id == UserData.GetUserId())
                {
                    net_param = ItemModel.ItemUse(item_id, m_action_id, action_detail.m_second_class);
                }
                else
                {
                    net_param = ActionModel.RequestIronThroneReinforceSpeedUp(m_action_id, item_id);
                }
            }
            //首都
            else if (action_detail.m_action_type == 76
                    || m_action_type == 76
                    || action_detail.m_action_type == 77
                    || m_action_type == 77)
            {
                if (action_detail.m_source_user_id == UserData.GetUserId())
                {
                    net_param = ItemModel.ItemUse(item_id, m_action_id, action_detail.m_second_class);
                }
                else
                {
                    net_param = ActionModel.RequestCapitalReinforceSpeedUp(m_action_id, item_id);
                }
            }      
            //联盟战争系统-建筑
            else if (action_detail.m_action_type == 87
                    || m_action_type == 87
                    || action_detail.m_action_type == 88
                    || m_action_type == 88)
            {
                if (action_detail.m_source_user_id == UserData.GetUserId())
                {
                    net_param = ItemModel.ItemUse(item_id, m_action_id, action_detail.m_second_class);
                }
                else
                {
                    net_param = ActionModel.RequestIronThroneReinforceSpeedUp(m_action_id, item_id);
                }
            }
            else
            {
                net_param = ItemModel.ItemUse(item_id, m_action_id, action_detail.m_second_class);
            }
            // Renders request step 0 for the clicked button before the request is sent.
            AddParam(hash_param, "request_step", 0);
            AddParam(hash_param, "button", m_last_click_trans);
            RenderView(hash_param);

            Hashtable netCallBackExtraData = new Hashtable();
            netCallBackExtraData.Add("btn_type", m_cur_btn_type);
            netCallBackExtraData.Add("re_pos", false);

            // The reply goes to action_refresh_window with re_pos false, so the list redraws in
            // place with the new remaining time.
            net_param.m_wait_time = 0.9f;
            NetParamCtlModel.AsyncRequest(net_param, "SpeedUp", m_cur_btn_type, m_last_click_trans, MsgHelper.Action("SpeedUp", "action_refresh_window"), netCallBackExtraData);
        }
    }

    /// <summary>
    /// Decides whether buying and using an item needs a gem confirmation, then routes to
    /// action_buy_and_use_item_btn_callback, either directly or through MdUtil.ConsumeRemind.
    /// </summary>
    private IEnumerator action_buy_and_use_item_btn(Hashtable hash_param)
    {
        SpeedUpBase base_info = SpeedUpModel.GetSpeedUpBase(m_action_id, m_action_type);
        // Same cutoff as the use path: one time unit or less left closes the window.
        if (base_info.m_end_time - TimerManager.GameTime() <= 1)
        {
            MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_close"));
            yield break;
        }

        Transform button_bg = (Transform)hash_param["button"];
        m_last_click_trans = button_bg;

        List<string> params_list = Util.GetParamList(button_bg.parent.parent.parent.name);
        int item_id = int.Parse(params_list[0]);
 
        // Asks for confirmation when the same item has been used more than twice within 10 units
        // of the run start. For example, a third use at start plus 5 asks. The count grows only in
        // the use-item path, and both branches call ResetStatus, so a purchase starts a new run.
        if (item_id == m_last_use_item_id && m_use_item_times > 2 && TimerManager.GameTime() - m_start_use_item_time <= 10)
        {
            ResetStatus();
            string action = MsgHelper.Action(m_cur_plugin, "action_buy_and_use_item_btn_callback");
            string content = DocmData.GetLabel(16023);
            Hashtable param = new Hashtable();
            param.Add("item_id", item_id);
            MdUtil.ConsumeRemind(action, content, param);
            yield break;
        }
        else
        {
            ResetStatus();
            int consume_gem = ItemModel.GetItemById(item_id).m_price;
            // Items priced below the consume-remind threshold are bought without asking. Pricier
            // ones show label 16023 and wait for the player.
            if (consume_gem < DataUtil.GetConsumeRemind())
            {
                Hashtable param = new Hashtable();
                param.Add("item_id", item_id);
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_buy_and_use_item_btn_callback"), param);
            }
            else
            {
                string action = MsgHelper.Action(m_cur_plugin, "action_buy_and_use_item_btn_callback");
                string content = DocmData.GetLabel(16023);
                Hashtable param = new Hashtable();
                param.Add("item_id", item_id);
                MdUtil.ConsumeRemind(action, content, param);
            }
        }    
    }

    /// <summary>
    /// Performs the purchase-and-use request. item_id falls back to 0 when the key is missing, and
    /// the gem price is read from the item again, not taken from the caller.
    /// </summary>
    private IEnumerator action_buy_and_use_item_btn_callback(Hashtable hash_param)
    {
        int item_id = 0;
        if (hash_param.Contains("item_id"))
        {
            item_id = (int)hash_param["item_id"];
        }

        int consume_gem = ItemModel.GetItemById(item_id).m_price;

        // Same lookup chain as the use path, stopping at the first model that returns a valid
        // action id.
        ActionDetail action_detail = ActionModel.GetActionDetail(m_action_id, 4);

        if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            action_detail = RallyWarModel.GetRallyReinforceAction(m_action_id);
        }
        if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            action_detail = FortressModel.GetFortressReinforceAction(m_action_id); 
        }
        if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            action_detail = ManorModel.GetCapitalOrIronThroneReinforceAction(m_action_id); 
        }

        if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            action_detail = AllianceBuildingModel.GetAllianceBuildingReinforceAction(m_action_id);
            if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
            {
                action_detail = AllianceBuildingModel.GetAllianceBuildingAssignAction(m_action_id);
            }
        }

        if (action_detail.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            action_detail = ManorModel.GetThroneReinforceAction(m_action_id, ENCAMP_TYPE.THRONE); 
        }

        // Same routing by action type as the use path, but every request also carries consume_gem
        // so the item is bought before it is used.
        MdNetParam net_param;
        //联盟战争系统%万王之王                            
        if (action_detail.m_action_type == 25 || m_action_type == 25 || action_detail.m_action_type == 66)
        {
            if (action_detail.m_source_user_id == UserData.GetUserId())
            {
                net_param = ItemModel.ItemBuyUse(item_id, consume_gem, m_action_id, action_detail.m_second_class);
            }
            else
            {
                if (m_side == 1)
                {
                    net_param = ActionModel.RequestReinforceSpeedUp(m_action_id, m_rally_war_action, item_id, consume_gem);
                }
                else
                {
                    net_param = ActionModel.RequestReinforceSpeedUp(m_action_id, m_rally_war_action, item_id, consume_gem);
                }
            }
        }
        //王座
        else if (action_detail.m_action_type == 41
                    || m_action_type == 41
                    || action_detail.m_action_type == 42
                    || m_action_type == 42)
        {
            if (action_detail.m_source_user_id == UserData.GetUserId())
            {
                net_param = ItemModel.ItemBuyUse(item_id, consume_gem, m_action_id, action_detail.m_second_class);
            }
            else
            {
                net_param = ActionModel.RequestThroneReinforceSpeedUp(m_action_id, item_id, consume_gem);
            }
        }
        //金座 超级王座
        else if (action_detail.m_action_type == 53
                    || m_action_type == 53
                    || action_detail.m_action_type == 54
                    || m_action_type == 54)
        {
            if (action_detail.m_source_user_id == UserData.GetUserId())
            {
                net_param = ItemModel.ItemBuyUse(item_id, consume_gem, m_action_id, action_detail.m_second_class);
            }
            else
            {
                net_param = ActionModel.RequestSuperThroneReinforceSpeedUp(m_action_id, item_id, consume_gem);
            }
        }
        //堡垒
        else if (action_detail.m_action_type == 70
                    || m_action_type == 70
                    || action_detail.m_action_type == 71
                    || m_action_type == 71)
        {
            if (action_detail.m_source_user_id == UserData.GetUserId())
            {
                net_param = ItemModel.ItemBuyUse(item_id, consume_gem, m_action_id, action_detail.m_second_class);
            }
            else
            {
                net_param = ActionModel.RequestFortressReinforceSpeedUp(m_action_id, item_id, consume_gem);
            }
        }
      
        //铁王座
        else if (action_detail.m_action_type == 81
                    || m_action_type == 81
                    || action_detail.m_action_type == 82
                    || m_action_type == 82)
        {
            if (action_detail.m_source_user_id == UserData.GetUserId())
            {
                net_param = ItemModel.ItemBuyUse(item_id, consume_gem, m_action_id, action_detail.m_second_class);
            }
            else
            {
                net_param = ActionModel.RequestIronThroneReinforceSpeedUp(m_action_id, item_id, consume_gem);
            }
        }
        //首都
        else if (action_detail.m_action_type == 76
                    || m_action_type == 76
                    || action_detail.m_action_type == 77
                    || m_action_type == 77)
        {
            if (action_detail.m_source_user_id == UserData.GetUserId())
            {
                net_param = ItemModel.ItemBuyUse(item_id, consume_gem, m_action_id, action_detail.m_second_class);
            }
            else
            {
                net_param = ActionModel.RequestCapitalReinforceSpeedUp(m_action_id, item_id, consume_gem);
            }
        }
    
        //联盟战争系统-建筑
        else if (action_detail.m_action_type == 87
                 || m_action_type == 87
                 || action_detail.m_action_type == 88
                 || m_action_type == 88)
        {
            if (action_detail.m_source_user_id == UserData.GetUserId())
            {
                net_param = ItemModel.ItemBuyUse(item_id, consume_gem, m_action_id, action_detail.m_second_class);

            }
            else
            {
                net_param = ActionModel.RequestIronThroneReinforceSpeedUp(m_action_id, item_id, consume_gem);
            }
        }
        else
        {
            net_param = ItemModel.ItemBuyUse(item_id, consume_gem, m_action_id, action_detail.m_second_class);
        }
        // Renders request step 0, then sends the request with a reply to action_refresh_window and
        // re_pos false.
        AddParam(hash_param, "request_step", 0);
        AddParam(hash_param, "button", m_last_click_trans);
        RenderView(hash_param);

        Hashtable netCallBackExtraData = new Hashtable();
        netCallBackExtraData.Add("btn_type", m_cur_btn_type);
        netCallBackExtraData.Add("re_pos", false);

        net_param.m_wait_time = 0.9f;
        NetParamCtlModel.AsyncRequest(net_param, "SpeedUp", m_cur_btn_type, m_last_click_trans, MsgHelper.Action("SpeedUp", "action_refresh_window"), netCallBackExtraData);
        yield break;
    }

    /// <summary>
    /// Finishes the action at once for gems and closes the window once the reply reports success.
    /// </summary>
    private IEnumerator action_instant_btn(Hashtable hash_param)
    {
        m_last_click_trans = (Transform)hash_param["button"];
       
        ActionDetail action_detail = ActionModel.GetActionDetail(m_action_id, 4);

        int consume_gem = SpeedUpModel.GetSpeedUpBase(m_action_id, -1).m_cost_gem;

        MdNetParam net_param;
        // The gem amount sent is the cost in the base info that GetSpeedUp returns for this action
        // with type -1, time 0 and true as arguments.
        var speedup = SpeedUpModel.GetSpeedUp(m_action_id, -1, 0, true);
        net_param = ActionModel.RequestGemSpeedUp(m_action_id, speedup.m_speedup_base.m_cost_gem);
        AddParam(hash_param, "button", m_last_click_trans);
        RenderView(hash_param);
        Hashtable netCallBackExtraData = new Hashtable();
        // Status 0 and the action detail travel with the request, so
        // action_request_success_callback receives them with the reply.
        netCallBackExtraData.Add("call_back_status", 0);
        netCallBackExtraData.Add("action_detail", action_detail);

        net_param.m_wait_time = 0.9f;
        NetParamCtlModel.AsyncRequest(net_param, "SpeedUp", m_cur_btn_type, m_last_click_trans, MsgHelper.Action("SpeedUp", "action_request_success_callback"), netCallBackExtraData);
        yield break;
    }

    private void PlayCollectEffect(ActionDetail action_detail)
    {
        CollectEffectParam effectParam = new CollectEffectParam();
    }

    /**
     * action_request_success_callback
     */
    private IEnumerator action_request_success_callback(Hashtable map)
    {
        // The reply table must contain call_back_status, because the unboxing cast throws if the
        // key is missing. A status of 0 plays the effect for the action and then closes the
        // window.
        int status = (int)map["call_back_status"];
        if (status != 0)
        {
           
        }
        else
        {
            PlayCollectEffect((ActionDetail)map["action_detail"]);
            MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_close"));
        }

        yield break;
    }

    /// <summary>
    /// Claims the free speed-up for the action. It sends the same extra data and uses the same
    /// reply route as the instant button.
    /// </summary>
    private IEnumerator action_free_btn(Hashtable hash_param)
    {
        m_last_click_trans = (Transform)hash_param["button"];
       
        ActionDetail action_detail = ActionModel.GetActionDetail(m_action_id, 4);

        MdNetParam net_param = ActionModel.RequestFreeSpeedUp(m_action_id);
        AddParam(hash_param, "button", m_last_click_trans);
        RenderView(hash_param);
        Hashtable netCallBackExtraData = new Hashtable();
        netCallBackExtraData.Add("call_back_status", 0);
        netCallBackExtraData.Add("action_detail", action_detail);

        net_param.m_wait_time = 0.9f;
        NetParamCtlModel.AsyncRequest(net_param, "SpeedUp", m_cur_btn_type, m_last_click_trans, MsgHelper.Action("SpeedUp", "action_request_success_callback"), netCallBackExtraData);
        yield break;
    }

    /// <summary>
    /// Opens the Error window with the given text. The status defaults to 0.
    /// </summary>
    private void SetErrorWindow(string content, int status = 0)
    {
        Hashtable map = new Hashtable();
        map.Add("status", status);
        map.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
    }

    /// <summary>
    /// Asks the alliance to help the action that GetActionDetail returns for the stored id. The
    /// reply refreshes the list in place.
    /// </summary>
    private IEnumerator action_help_btn(Hashtable map)
    {
        m_last_click_trans = (Transform)map["button"];
        ActionDetail detail = ActionModel.GetActionDetail(m_action_id, 4);
        MdNetParam net_param = AllianceModel.RequestHelpSelf(detail.m_action_id);
        AddParam(map, "button", m_last_click_trans);
        RenderView(map);

        net_param.m_wait_time = 0.9f;
        Hashtable netCallBackExtraData = new Hashtable();
        netCallBackExtraData.Add("btn_type", m_cur_btn_type);
        netCallBackExtraData.Add("re_pos", false);

        net_param.m_wait_time = 0.9f;
        NetParamCtlModel.AsyncRequest(net_param, "SpeedUp", m_cur_btn_type, m_last_click_trans, MsgHelper.Action("SpeedUp", "action_refresh_window"), netCallBackExtraData);
        yield break;
    }

    /// <summary>
    /// Clears the static counters, which affects every instance because the fields are shared.
    /// Afterwards the next use of any item starts a new run at count 1.
    /// </summary>
    public void ResetStatus()
    {
        m_last_use_item_id = 0;
        m_use_item_times = 0;
        m_start_use_item_time = 0;
    }

    /// <summary>
    /// Reply target of the ASY_REQ_PREFIX reset route. It expects a SeqType under "type" and passes
    /// it back to the view to reset the button.
    /// </summary>
    private IEnumerator action_reset_btn(Hashtable map)
    {
        SeqType type = (SeqType)map["type"];
        AddParam(map, "type", type);
        RenderView(map);
        yield break;
    }
}
