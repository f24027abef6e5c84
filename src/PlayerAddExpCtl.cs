/*
 * Controls the player experience window. It builds the list of experience items, sends use or
 * buy-and-use requests, and reopens itself when the server updates the player. action_open,
 * action_reverse_order_btn and action_reset_btn put their results into the parameter table under
 * keys that PlayerAddExpView reads, then call RenderView. m_window_active and m_is_desc_order
 * carry over between opens: the sort order survives reopens while the window is active and goes
 * back to ascending after a close. Use requests run asynchronously, and their results come back
 * through action_request_success_callback and action_reset_btn.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAddExpCtl : WindowBaseCtl
{
    private BUTTON_TYPE m_cur_btn_type;

    private bool m_is_desc_order;

    private bool m_window_active;

    private PlayerDetail m_player_detail;

    private IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("PlayerAddExp", "action_request_success_callback"), MsgHelper.Action("PlayerAddExp", "action_request_success_callback"));
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_player_update"), MsgHelper.Action("PlayerAddExp", "action_player_exp_update"));
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("PlayerAddExp", "action_reset_btn"), MsgHelper.Action("PlayerAddExp", "action_reset_btn"));
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        // Only the first open after a close resets the order. An open triggered while the window
        // is active, such as from action_player_exp_update, keeps the chosen order.
        if (!m_window_active)
        {
            m_is_desc_order = false;
        }
        m_cur_btn_type = BUTTON_TYPE.PLAYER_ADD_EXP;
        m_player_detail = PlayerModel.GetSelfPlayerDetail();
        m_window_active = true;
        // At or above the top level the window closes instead of rendering. This includes a reopen
        // after a player update that finds the top level reached.
        if (m_player_detail.m_level >= m_player_detail.m_top_level)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }
        // re_pos is optional, and when it is absent the view recenters the list by default.
        if (hash_param.ContainsKey("re_pos"))
        {
            bool flag = (bool)hash_param["re_pos"];
            AddParam(hash_param, "re_pos", flag);
        }
        List<Item> exp_item_list = DragonModel.GetPlayerExpItemList(m_is_desc_order);
        AddParam(hash_param, "item_list", exp_item_list);
        AddParam(hash_param, "player_detail", m_player_detail);
        AddParam(hash_param, "is_desc_order", m_is_desc_order);
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        m_window_active = false;
        RenderView(hash_param);
    }

    private IEnumerator action_reverse_order_btn(Hashtable hash_param)
    {
        m_is_desc_order = !m_is_desc_order;
        List<Item> item_list = DragonModel.GetPlayerExpItemList(m_is_desc_order);
        AddParam(hash_param, "item_list", item_list);
        AddParam(hash_param, "is_desc_order", m_is_desc_order);
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_player_exp_update(Hashtable hash_param)
    {
        if (m_window_active && WindowManager.GetActive("PlayerAddExp"))
        {
            Hashtable hash_param2 = new Hashtable
            {
                {
                    "re_pos",
                    false
                }
            };
            // Passing re_pos as false reloads the data without forcing the list back to center.
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), hash_param2);
        }
        yield break;
    }

    private IEnumerator action_use_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        // The item id is the first entry of Util.GetParamList on the name of the button's
        // great-grandparent. An empty entry list stops here and sends nothing.
        List<string> name_list = Util.GetParamList(button.parent.parent.parent.name);
        if (name_list.Count <= 0)
        {
            yield break;
        }
        int item_id = int.Parse(name_list[0]);
        MdNetParam mdnp = ItemModel.ItemUse(item_id);
        // RenderView runs before the request is sent, and the view's view_use_btn grays the
        // buttons and places the loading animation.
        AddParam(hash_param, "button", (Transform)hash_param["button"]);
        RenderView(hash_param);
        mdnp.m_wait_time = 0.9f;
        // call_back_status 0 and item_id are the keys that action_request_success_callback reads.
        Hashtable hashtable = new Hashtable();
        hashtable.Add("call_back_status", 0);
        hashtable.Add("item_id", item_id);
        NetParamCtlModel.AsyncRequest(mdnp, "PlayerAddExp", m_cur_btn_type, button, MsgHelper.Action("PlayerAddExp", "action_request_success_callback"), hashtable);
    }

    private IEnumerator action_buy_use_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        List<string> name_list = Util.GetParamList(button.parent.parent.parent.name);
        if (name_list.Count > 0)
        {
            int item_id2 = int.Parse(name_list[0]);
            // The comparison is inclusive. With a price of 500 and a remind threshold of 500,
            // MdUtil.ConsumeRemind asks for confirmation; at 499 the message goes straight to
            // action_buy_use_btn_callback. Both paths carry item_id and button.
            if (ItemModel.GetItemNowPrice(item_id2) >= DataUtil.GetConsumeRemind())
            {
                string call_back = MsgHelper.Action(m_cur_plugin, "action_buy_use_btn_callback");
                string content = DocmData.GetLabel(16023);
                Hashtable map = new Hashtable
                {
                    { "item_id", item_id2 },
                    { "button", (Transform)hash_param["button"] }
                };
                MdUtil.ConsumeRemind(call_back, content, map);
                yield return false;
            }
            else
            {
                Hashtable hashtable = new Hashtable();
                hashtable.Add("item_id", item_id2);
                hashtable.Add("button", (Transform)hash_param["button"]);
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_buy_use_btn_callback"), hashtable);
            }
        }
    }

    private IEnumerator action_buy_use_btn_callback(Hashtable hash_param)
    {
        // item_id falls back to 0 when absent. The price is read again here, so the request uses
        // the current price, not the one seen when the button was pressed.
        int item_id = 0;
        if (hash_param.Contains("item_id"))
        {
            item_id = (int)hash_param["item_id"];
        }
        MdNetParam mdnp = ItemModel.ItemBuyUse(item_id, ItemModel.GetItemNowPrice(item_id));
        AddParam(hash_param, "request_step", 0);
        AddParam(hash_param, "button", (Transform)hash_param["button"]);
        RenderView(hash_param);
        mdnp.m_wait_time = 0.9f;
        Hashtable hashtable = new Hashtable();
        hashtable.Add("call_back_status", 0);
        hashtable.Add("item_id", item_id);
        NetParamCtlModel.AsyncRequest(mdnp, "PlayerAddExp", m_cur_btn_type, (Transform)hash_param["button"], MsgHelper.Action("PlayerAddExp", "action_request_success_callback"), hashtable);
        yield break;
    }

    private IEnumerator action_buy_exp_back_btn(Hashtable hash_param)
    {
        // Clearing m_window_active first means the next open resets the sort order, as after a
        // normal close.
        m_window_active = false;
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    private IEnumerator action_request_success_callback(Hashtable map)
    {
        // The first value read is call_back_status, and only 0 leads to
        // DragonModel.CheckDragonFighting for the item in item_id.
        int item_id = (int)map["call_back_status"];
        if (item_id == 0)
        {
            int item_id2 = (int)map["item_id"];
            DragonModel.CheckDragonFighting(item_id2);
        }
        yield break;
    }

    private IEnumerator action_reset_btn(Hashtable map)
    {
        SeqType type = (SeqType)map["type"];
        AddParam(map, "type", type);
        RenderView(map);
        yield break;
    }
}
