/*
 * Runs a chest-opening window whose steps are all message handlers reached through MsgManager
 * broadcasts. action_open reads a "status" value and, from it, renders a choice view, opens one
 * chest at once with a blocking request, or jumps to the one-item or head-image page. The open
 * buttons send asynchronous requests whose payload carries a "call_back_status"; the success
 * callback sends 1 to the multi-item page and 2 to the one-item page, and the failure callback
 * closes the window. The handlers share m_chest_id, m_call_back, the two reward briefs and
 * m_last_time_open_num, so the later pages and buttons depend on earlier handlers having set them.
 * Closing notifies the parent window through m_call_back.
 */
using System.Collections;
using UnityEngine;

public class OpenItemCtl : WindowBaseCtl
{
    private int m_chest_id;
    private RewardShowBrief m_reward_brief;//reward show breif
    private RewardShowBrief m_lord_reward_brief;//reward show breif
    /// <summary>
    /// Set to the batch count right before a batch open request, then shown as "open_num" on the
    /// multi-item page once the success callback routes there; e.g. 7 chests owned with a key
    /// reward of 5 gives 5.
    /// </summary>
    private int m_last_time_open_num;		//only for client filter

    private string m_call_back = string.Empty;
    /// <summary>
    /// Passed as the button type with every asynchronous open request in this class.
    /// </summary>
    private const BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.SHOP_CHEST_USE;
    /// <summary>
    /// Set to true at the start of action_open and to false at the start of action_close.
    /// </summary>
    private bool window_open;

    public OpenItemCtl()
    {
    }
    /// <summary>
    /// Registers the reset, success and fail handlers under the asynchronous-request prefix, so
    /// replies to the requests sent below reach this class; only the success listener is added with
    /// true as its last argument.
    /// </summary>
    public static void Init()
    {
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("OpenItem", "action_reset_btn"), MsgHelper.Action("OpenItem", "action_reset_btn"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("OpenItem", "action_success_callback"), MsgHelper.Action("OpenItem", "action_success_callback"), true);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("OpenItem", "action_fail_callback"), MsgHelper.Action("OpenItem", "action_fail_callback"), false);
    }
    private IEnumerator action_init(Hashtable hash_param) { yield return StartCoroutine(base.action_init(hash_param)); }

    public override IEnumerator action_open(Hashtable hash_param) 
    {
        // The flag is set before the base open runs, so it is already true while base.action_open
        // is still in progress.
        window_open = true;
        yield return StartCoroutine(base.action_open(hash_param));

        if (hash_param.ContainsKey("chest_id"))
        {
            m_chest_id = (int)hash_param["chest_id"];
        }
        // A Hashtable indexer returns null for a missing key, so a caller that sends no
        // "call_back" leaves the parent notification empty.
        m_call_back = hash_param["call_back"] == null ? string.Empty : (string)hash_param["call_back"];

        // 接受外部参数
        int status = 1;
        // When the caller sends no status it stays 1, the automatic path that decides by chests
        // and keys owned.
        if (hash_param.ContainsKey("status"))
        {
            status = (int)hash_param["status"];
        }

        // 通过免费次数还有道具数量调配status参数
        if (status == 1)
        {
            Chest chest = ItemModel.GetChestById(m_chest_id);
            Item item = new Item();
            Reward reward = new Reward();
            // Stops at the first key item the player owns; if none is owned, item and reward keep
            // the last entry in the list, and if the list is empty they stay the freshly built
            // objects.
            for (int i = 0; i < chest.m_open_item_list.Count; i++)
            {
                item = ItemModel.GetItemById(chest.m_open_item_list[i]);
                reward = ItemModel.GetOtherReward(item);
                if (item.m_own > 0)//just open type item has reward num
                {
                    break;
                }
            }

            // With 10 or more chests and an owned key the view is rendered so the player can
            // choose; e.g. 12 chests with a key renders, 3 chests uses one chest directly, and 0
            // chests buys one at its current price and uses it.
            if ((chest.m_own >= 10) && (item.m_own > 0))
            {
                AddParam(hash_param, "chest_id", m_chest_id);
                RenderView(hash_param);
            }
            else
            {
                MdNetParam net_param;
                if (chest.m_own > 0)
                {
                    net_param = ItemModel.ItemUse(m_chest_id, -1L, -1, 0L, 0, 0);
                    // The request is awaited in both branches so the error code below is read only
                    // after the reply has arrived.
                    yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
                }
                else 
                {
                    net_param = ItemModel.ItemBuyUse(m_chest_id, ItemModel.GetItemNowPrice(m_chest_id), -1L, -1, 0L, 0, 0);
                    yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
                }

                // Code 0 plays the open sound and shows the one-item page; any other code
                // broadcasts a close.
                int res_code = NetProtocol.GetErrCode(net_param, true);
                //net request result
                if (res_code == 0)
                {
                    MusicManager.Play(Enum_Music.Open_Chest.ToString(), true, 1.0f, false);
                    MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_open_oneitem_page"), new Hashtable());
                }
                else 
                {
                    MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_close"), new Hashtable());
                }
            }
        }
        else if (status == 2)
        {
            AddParam(hash_param, "chest_id", m_chest_id);
            RenderView(hash_param);
        }
        else if (status == 3)
        {
            // chest_id goes into hash_param, but the page is broadcast with an empty table, so the
            // one-item page falls back on the m_chest_id already stored above.
            AddParam(hash_param, "chest_id", m_chest_id);
            MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_open_oneitem_page"), new Hashtable());
        }
        else if (status == 4)
        {
            Hashtable chest_param = new Hashtable();
            chest_param.Add("chest_id", m_chest_id);
            // The caller's brief is kept for the head-image page and for action_change_image_btn,
            // which reads its first reward; a missing key leaves it null.
            m_lord_reward_brief = (RewardShowBrief)hash_param["reward_brief"];
            MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_open_head_image_page"), chest_param);
        }        

        yield break;
    }

    // chest Open request callback by NetProtocol
    private void action_success_callback(Hashtable hash_param) 
    {
        // The value comes from the payload built by the request methods: 1 from the batch and
        // buy-and-use requests, 2 from the single open.
        int call_back_status = (int)hash_param["call_back_status"];
        MusicManager.Play(Enum_Music.Open_Chest.ToString(), true, 1.0f, false);
        string msg_action = string.Empty;
        switch (call_back_status) 
        {
            case 1:	//3分支1
                msg_action = "action_open_moreitem_page";
                break;
            case 2:	//3分支2
                msg_action = "action_open_oneitem_page";
                break;
        }
        // Any status other than 1 or 2 leaves msg_action empty, so the broadcast goes out under
        // only the "OpenItem" action prefix.
        MsgManager.Broadcast(MsgHelper.Action("OpenItem", msg_action), hash_param);
    }

    // chest Open request fail callback by NetProtocol
    private void action_fail_callback(Hashtable hash_param) 
    {
        MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_close"), new Hashtable());
    }

    /// <summary>
    /// Runs the base close first, then broadcasts the parent's callback with a null payload, then
    /// renders with the incoming parameters.
    /// </summary>
    public override IEnumerator action_close(Hashtable hash_param) 
    {
        window_open = false;
        yield return StartCoroutine(base.action_close(hash_param));

        // 通知父界面
        MsgManager.Broadcast(m_call_back, null);

        // 给父界面发消息结束
        RenderView(hash_param);
        yield break;
    }
    public IEnumerator action_close_btn(Hashtable hash_param) 
    {
        MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_close"), new Hashtable());
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// The brief is rebuilt for the stored chest, and the parameters are cleared so the view gets
    /// only reward_brief; rendering waits for the end of the frame.
    /// </summary>
    public IEnumerator action_open_oneitem_page(Hashtable hash_param) 
    {
        if (hash_param.ContainsKey("chest_id"))
        {
            m_chest_id = (int)hash_param["chest_id"];
        }
        if (hash_param.ContainsKey("call_back"))
        {
            m_call_back = (string)hash_param["call_back"];
        }
        m_reward_brief = RewardShowModel.GetOpenChestRewardBrief(m_chest_id);

        ClearParam(hash_param);
        AddParam(hash_param, "reward_brief", m_reward_brief);

        yield return new WaitForEndOfFrame();
        RenderView(hash_param);
        yield break;
    }
    /// <summary>
    /// Relies on m_chest_id and m_last_time_open_num already set by the batch handler that sent the
    /// request.
    /// </summary>
    public IEnumerator action_open_moreitem_page(Hashtable hash_param) 
    {
        m_reward_brief = RewardShowModel.GetOpenChestRewardBrief(m_chest_id);

        ClearParam(hash_param);
        AddParam(hash_param, "open_num", m_last_time_open_num);
        AddParam(hash_param, "reward_brief", m_reward_brief);

        yield return new WaitForEndOfFrame();
        RenderView(hash_param);
        yield break;
    }
    /// <summary>
    /// Shows the brief saved by action_open under status 4 instead of building a new one.
    /// </summary>
    public IEnumerator action_open_head_image_page(Hashtable hash_param) 
    {
        if (hash_param.ContainsKey("chest_id"))	//has reward
        {
            m_chest_id = (int)hash_param["chest_id"];
        }
        if (hash_param.ContainsKey("call_back")) 
        {
            m_call_back = (string)hash_param["call_back"];
        }

        ClearParam(hash_param);
        AddParam(hash_param, "reward_brief", m_lord_reward_brief);

        yield return new WaitForEndOfFrame();
        RenderView(hash_param);
        yield break;
    }
    /// <summary>
    /// Same steps as the one-item page: optional chest and callback overrides, a rebuilt brief,
    /// cleared parameters, then an end-of-frame render.
    /// </summary>
    public IEnumerator action_open_decoration_page(Hashtable hash_param) 
    {
        if (hash_param.ContainsKey("chest_id"))	//has reward
        {
            m_chest_id = (int)hash_param["chest_id"];
        }
        if (hash_param.ContainsKey("call_back")) 
        {
            m_call_back = (string)hash_param["call_back"];
        }
        m_reward_brief = RewardShowModel.GetOpenChestRewardBrief(m_chest_id);

        ClearParam(hash_param);
        AddParam(hash_param, "reward_brief", m_reward_brief);

        yield return new WaitForEndOfFrame();
        RenderView(hash_param);
        yield break;
    }
    //批量开宝箱
    public IEnumerator action_open_all_btn(Hashtable hash_param) 
    {
        // Picks the key the same way action_open does: the first owned key, or else the last one
        // in the list.
        Chest tmp_chest = ItemModel.GetChestById(m_chest_id);
        Item tmp_item = new Item();
        Reward tmp_reward = new Reward();
        for (int i = 0; i < tmp_chest.m_open_item_list.Count; i++)
        {
            tmp_item = ItemModel.GetItemById(tmp_chest.m_open_item_list[i]);
            tmp_reward = ItemModel.GetOtherReward(tmp_item);
            if (tmp_item.m_own > 0)
            {
                break;
            }
        }
        // The count is the smaller of chests owned and the key's reward number; e.g. 3 chests with
        // a reward of 5 gives 3, and 9 with 5 gives 5.
        int open_num = 0;
        if (tmp_chest.m_own > tmp_reward.m_num)
        {
            open_num = (int)tmp_reward.m_num;
        }
        else
        {
            open_num = tmp_chest.m_own;
        }
        m_last_time_open_num = open_num;		//just for client num show

        AddParam(hash_param, "button", hash_param["button"]);
        // Renders with the button before sending, so the view can update that button while the
        // request is pending.
        RenderView(hash_param);	//关闭按钮  需要就开启

        // Sent with 0 as its first argument and a price of 0, whereas the buy-and-use path sends 1
        // and the key's price.
        MdNetParam net_param = ItemModel.RequestChestOpenAll(0, m_chest_id, tmp_item.m_id, open_num, 0);
        net_param.m_wait_time = 0.9f;
        Hashtable _hash = new Hashtable();
        _hash.Add("call_back_status", 1);
        _hash.Add("chest_id", m_chest_id);
        // The call does not wait for the reply; the result arrives through the success or fail
        // handler registered in Init, with call_back_status 1 in _hash so success leads to the
        // multi-item page.
        NetParamCtlModel.AsyncRequest(net_param, m_cur_plugin, m_cur_btn_type, (Transform)hash_param["button"],
            MsgHelper.Action("OpenItem", "action_success_callback"),
            _hash, MsgHelper.Action("OpenItem", "action_fail_callback"));
            
        yield break;
    }
    //戳开宝箱按钮
    public IEnumerator action_open_btn(Hashtable hash_param) 
    {
        // Opens a single chest with the stored chest id; _hash below carries status 2, so success
        // leads to the one-item page.
        MdNetParam net_param = ItemModel.ItemUse(m_chest_id, -1L, -1, 0L, 0, 0);

        AddParam(hash_param, "request_step", 0);
        AddParam(hash_param, "button", hash_param["button"]);
        RenderView(hash_param);	//关闭按钮  需要就开启

        net_param.m_wait_time = 0.9f;
        Hashtable _hash = new Hashtable();
        _hash.Add("call_back_status", 2);
        _hash.Add("chest_id", m_chest_id);
        NetParamCtlModel.AsyncRequest(net_param, m_cur_plugin, m_cur_btn_type, (Transform)hash_param["button"],
            MsgHelper.Action("OpenItem", "action_success_callback"),
            _hash, MsgHelper.Action("OpenItem", "action_fail_callback"));
        yield break;
    }

    // 查看可能获得的物品
    public IEnumerator action_open_moreitem_desc(Hashtable hash_param) 
    {
        ClearParam(hash_param);
        // Needs m_reward_brief from an earlier page handler; if its chest has no items to open,
        // nothing is rendered.
        if (m_reward_brief.m_chest.m_open_item_list.Count == 0)
        {
            yield break;
        }

        AddParam(hash_param, "reward_brief", m_reward_brief);
        RenderView(hash_param);
        yield break;
    }

    // 直接开的按钮
    public IEnumerator action_buy_and_use_btn(Hashtable hash_param) 
    {
        Chest tmp_chest = ItemModel.GetChestById(m_chest_id);
        // The guard reads the saved brief, while the key used below comes from the chest looked up
        // fresh.
        if (m_reward_brief.m_chest.m_open_item_list.Count == 0)
        {
            yield break;
        }

        // Only the first key in the chest's list is used.
        int item_id = tmp_chest.m_open_item_list[0];	//for current,1 chest - 1key
        Item tmp_item = ItemModel.GetItemById(item_id);

        // A key priced above the consume-remind threshold first opens a confirmation dialog that
        // calls back here; otherwise the callback is broadcast directly, and in both cases the
        // payload holds the item.
        if (tmp_item.m_price > DataUtil.GetConsumeRemind())
        {
            Hashtable demand = new Hashtable();
            demand.Add("item", tmp_item);

            string callBack = MsgHelper.Action("OpenItem", "action_buy_and_use_btn_callback");
            string tip = DocmData.GetLabel(16023);
            MdUtil.ConsumeRemind(callBack, tip, demand);
        }
        else
        {
            Hashtable demand = new Hashtable();
            demand.Add("item", tmp_item);

            MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_buy_and_use_btn_callback"), demand);
        }
        yield break;
    }
    public IEnumerator action_buy_and_use_btn_callback(Hashtable hash_param) 
    {
        Item tmp_item = (Item)hash_param["item"];
        Chest tmp_chest = ItemModel.GetChestById(m_chest_id);
        Reward tmp_reward = ItemModel.GetOtherReward(tmp_item);
        int open_num = 0;
        // Same smaller-of rule as the batch handler, here taking its reward number from the
        // passed-in item.
        if (tmp_chest.m_own > tmp_reward.m_num)
        {
            open_num = (int)tmp_reward.m_num;
        }
        else
        {
            open_num = tmp_chest.m_own;
        }
        m_last_time_open_num = open_num;

        // 1 and the item's price here mark this as a buy-then-open request, unlike the owned-key
        // batch that sends 0 and no price.
        MdNetParam net_param = ItemModel.RequestChestOpenAll(1, m_chest_id, tmp_item.m_id, open_num, tmp_item.m_price);

        AddParam(hash_param, "request_step", 0);	//0 - request,  1 - anim
        AddParam(hash_param, "button", hash_param["button"]);
        RenderView(hash_param);	//关闭按钮  需要就开启

        net_param.m_wait_time = 0.9f;
        Hashtable _hash = new Hashtable();
        _hash.Add("call_back_status", 1);
        _hash.Add("chest_id", m_chest_id);
        NetParamCtlModel.AsyncRequest(net_param, m_cur_plugin, m_cur_btn_type, (Transform)hash_param["button"],
            MsgHelper.Action("OpenItem", "action_success_callback"),
            _hash, MsgHelper.Action("OpenItem", "action_fail_callback"));
        yield break;
    }

    private IEnumerator action_reset_btn(Hashtable map)
    {
        // The type is read and written back under the same key before rendering, so the view gets
        // it as a SeqType.
        SeqType type = (SeqType)map["type"];
        AddParam(map, "type", type);
        RenderView(map);
        yield break;
    }

    // 头像改变按钮
    public IEnumerator action_change_image_btn(Hashtable hash_param) 
    {
        Hashtable avatar_param = new Hashtable();
        // Requires at least one reward in the brief saved under status 4; its id becomes the
        // avatar to preselect.
        avatar_param.Add("select_id", (int)(m_lord_reward_brief.m_reward_list[0].m_id));
        avatar_param.Add("is_open_from_info", false);	//是否来自info窗口 - Not open from player-info panel

        MsgManager.Broadcast(MsgHelper.Action("PlayerAvatarChange", "action_open"), avatar_param);
        // The avatar window is opened before this one closes, and the close receives avatar_param,
        // which action_close passes on to the base close and RenderView.
        MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_close"), avatar_param);
        yield break;
    }
    // 稍后更改button
    public IEnumerator action_change_later_btn(Hashtable hash_param) 
    {
        // Closing through the broadcast runs action_close, which also notifies the parent.
        MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_close"), new Hashtable());
        yield break;
    }

    // decoration OK button
    public IEnumerator action_decoration_ok_btn(Hashtable hash_param)
    {
        // Like the other close buttons, this goes through the broadcast close path rather than
        // calling action_close directly.
        MsgManager.Broadcast(MsgHelper.Action("OpenItem", "action_close"), new Hashtable());
        yield break;
    }

}
