/*
 * Controls a city-relocation window opened for one item id. action_open stores the confirm, cancel
 * and callback actions, builds the view's parameters (server, default and current coordinates,
 * item id) and renders the view. Submitting reads kingdom, x and y from inputs five parents above
 * the pressed button, validates them and shows a consume confirmation whose confirm action is
 * action_buy_submit_btn_callback. That callback sends a prepare request, waits the prepare time,
 * then sends either a server-change or a normal move request depending on the item id, and finally
 * broadcasts the stored callback action. A mask opened before the requests is closed on every
 * return path that follows it.
 */
using UnityEngine;
using System.Collections;

public class ItemlocationshiftCtl : WindowBaseCtl
{
    /// <summary>
    /// Filled by action_open. callback_map is sent with callback_action after a successful move,
    /// and cancel_action is sent when the cancel button is pressed.
    /// </summary>
    Hashtable callback_map = null;

    string confirm_action = string.Empty;
    string cancel_action = string.Empty;
    string callback_action = string.Empty;
    int m_item_id = 0;

    public ItemlocationshiftCtl()
    {
    }

    public override IEnumerator action_init(Hashtable map)
    {
        yield return StartCoroutine(base.action_init(map));
    }

    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // A missing key casts to a null string. The cancel and callback actions are checked with
        // IsNullOrEmpty before use.
        confirm_action = (string)map["confirm"];
        cancel_action = (string)map["cancel"];
        callback_action = (string)map["callback"];
        callback_map = (Hashtable)map["callback_map"];
		
        ClearParam(map);

        if (map.ContainsKey("default_coord"))
        {
            AddParam(map, "default_coord", map["default_coord"]);
        }
        else
        {
            // Without a caller coordinate the default is (1,1). The item id defaults to 1, and the
            // server defaults to the player's own.
            AddParam(map, "default_coord", new Coord(1,1));
        }

        m_item_id = 1;
        if (map.ContainsKey("item_id"))
        {
            m_item_id = (int)map["item_id"];
        }

        int cur_svr_id = UserData.GetServerId();
        if (map.ContainsKey("svr_id"))
        {
            cur_svr_id = (int)map["svr_id"];
        }
        AddParam(map, "cur_svr", cur_svr_id);
        AddParam(map, "cur_coord", CityModel.GetCurrCoord());
        AddParam(map, "item_id", m_item_id);
        RenderView(map);
    }

    public override IEnumerator action_close(Hashtable map)
    {
        ClearParam(map);
        RenderView(map);
        yield return null;
    }

    public IEnumerator action_close_btn(Hashtable map)
    {
        ClearParam(map);
        // Closes through the current plugin's action, not by name.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        RenderView(map);
        yield return null;
    }

    public IEnumerator action_cancel_btn(Hashtable map)
    {
        ClearParam(map);
        if (!string.IsNullOrEmpty(cancel_action))
        {
            MsgManager.Broadcast(cancel_action, new Hashtable());
        }
        // The caller's cancel action runs with an empty table before the window is closed.
        yield return MsgManager.Broadcast(MsgHelper.Action("Itemlocationshift", "action_close"), null);
    }

    public IEnumerator action_use_submit_btn(Hashtable map)
    {
        // The use button takes the same path as the buy button.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_buy_submit_btn"), map);
        yield break;
    }

    public IEnumerator action_buy_submit_btn(Hashtable map)
    {
        ClearParam(map);

        int kindom = 0;
        int x = 0;
        int y = 0;

        // The coordinate inputs sit five levels above the button, so changing that hierarchy
        // breaks this lookup. A field that does not parse stays 0 and goes on to the validity
        // checks.
        UITransform tran = new UITransform(((Transform)map["button"]).parent.parent.parent.parent.parent);
        int.TryParse(tran["k_input"]["input_desc"].text, out kindom);
        int.TryParse(tran["x_input"]["input_desc"].text, out x);
        int.TryParse(tran["y_input"]["input_desc"].text, out y);

        if(!MdUtil.CheckSvrIdVaild(kindom) || !MdUtil.CheckCoordVaild(x, y, false))
        {
            SetErrorWindow(DocmData.GetErrorDesc((int)ErrorCode.INVALID_INPUT));
            yield break;
        }
        // For items 333 and 296, the target may not be the player's own server, and
        // IsMeetSvrChangeCondition must also pass.
        if (ServerModel.IsSelfServer(kindom))
        {
            if (m_item_id == 333 || m_item_id == 296)
            {
                SetErrorWindow(DocmData.GetErrorDesc((int)ErrorCode.CANNOT_USE_METND_ON_OURSELF), 0);
                yield break;
            }
        }
        if (m_item_id == 333 || m_item_id == 296)
        {
            if(!IsMeetSvrChangeCondition())
            {
                yield break;
            }
        }

        if (MapCreater.CheckIsWaterSwamp(x, y) && UserData.IsNewHandProtecting())//新手保护不能迁城到荒漠沼泽
        {
            SetErrorWindow(DocmData.GetErrorDesc((int)ErrorCode.NEW_HAND_PROTECT_CANT_MOVE_CITY_TO_SWAMP));
            yield break;
        }

        string action = MsgHelper.Action(m_cur_plugin, "action_buy_submit_btn_callback");
        string confirm_lable = DocmData.GetLabel((int)FontIndex.RESISTS_BOW_CONFIRM_LABLE);
        string desc = string.Empty;
        // The confirmation text differs when the target tile is swamp.
        if (MapCreater.CheckIsWaterSwamp(x, y))
        {
            desc =  DocmData.GetErrorDesc((int)ErrorCode.CAN_USE_METEND_BUT_MOVE_TO_SWAMP_CITY);
        }
        else
        {
            desc = DocmData.GetErrorDesc((int)ErrorCode.CAN_USE_METEND);
        }
        Hashtable show_param = new Hashtable();

        Transform widget = (Transform)map["button"];

        show_param.Add("button", widget);

        // show_param carries only the button, so the confirm callback reads the inputs again from
        // the same ancestor.
        MdUtil.ConsumeRemind(action, desc, show_param, confirm_lable, string.Empty, DocmData.GetLabel(33222));
    }

    public IEnumerator action_buy_submit_btn_callback(Hashtable map)
    {
        int kindom = 0;
        int x = 0;
        int y = 0;

        // The inputs are parsed again here, because only the button was passed through the
        // confirmation.
        UITransform tran = new UITransform(((Transform)map["button"]).parent.parent.parent.parent.parent);
        int.TryParse(tran["k_input"]["input_desc"].text, out kindom);
        int.TryParse(tran["x_input"]["input_desc"].text, out x);
        int.TryParse(tran["y_input"]["input_desc"].text, out y);

        long tid = CityModel.CoordToId(new Coord(x, y));
        Coord old_coord = UserData.GetBaseBasic().m_coord;
        Coord new_coord = new Coord(x, y);

        MapModel.Fresh(old_coord.m_x, old_coord.m_y);
        MapModel.Fresh(new_coord.m_x, new_coord.m_y);

        MdNetParam net_map = null;
        int err_code = 0;

        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), null);

        net_map = ItemModel.GetMovePrepareParam(m_item_id, kindom);
        // The mask was opened above, so the request does not show its own.
        net_map.m_show_mask = false;
        yield return StartCoroutine(NetProtocol.SyncRequest(net_map));

        err_code = NetProtocol.GetErrCode(net_map, true);
        // If the prepare request fails, both the mask and the window are closed.
        if (err_code != (int)ErrorCode.ERR_SUCCEED)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
            yield break;
        }

        int wait_time = UserData.GetMoveCityPrepareTime();
        // WaitForSeconds waits this many seconds before the move request.
        if (wait_time > 0)
        {
            yield return new WaitForSeconds(wait_time);
        }

        // These ids use the server-change request, which carries the target kingdom. All other ids
        // move by tile id built from x and y.
        if (m_item_id == 333 || m_item_id == 296 || 
            m_item_id == 1553 || m_item_id == 1552 || m_item_id == 1630 || m_item_id == 1636 || m_item_id == 1662)
        {
            net_map = ItemModel.GetMoveSvrChangeParam(kindom, old_coord, new_coord, m_item_id);
            yield return StartCoroutine(NetProtocol.SyncRequest(net_map));
            err_code = NetProtocol.GetErrCode(net_map, true);
            // If the move fails, only the mask is closed, and the window stays open.
            if (err_code != (int)ErrorCode.ERR_SUCCEED)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);
                yield break;
            }
        }
        else
        { 
            net_map = ItemModel.GetMoveParam(tid, old_coord, new_coord);
            net_map.m_show_mask = false;
            yield return StartCoroutine(NetProtocol.SyncRequest(net_map));
            err_code = NetProtocol.GetErrCode(net_map, true);
            if (err_code != (int)ErrorCode.ERR_SUCCEED)
            {
                MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);
                yield break;
            }
        }

        // For these four ids, a target kingdom different from the kingdom id in the player's
        // detail at this point opens a countdown for the item.
        if (m_item_id == 1553 || m_item_id == 1630 || m_item_id == 1636 || m_item_id == 1662)
        {
            if (kindom != PlayerModel.GetSelfPlayerDetail().m_kindom_id)
            {
                Hashtable param = new Hashtable();

                param.Add("item_id", m_item_id);

                MsgManager.Broadcast(MsgHelper.Action("CountDown", "action_open"), param);
            }
        }

        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);

        MsgManager.Broadcast("system:action_update_city_distance", null);

        MsgManager.Broadcast(MsgHelper.Action("Itemlocationshift", "action_close"), null);

        // The caller's map is sent if one was given; otherwise an empty table is sent.
        if (!string.IsNullOrEmpty(callback_action))
        {
            if (callback_map != null)
            {
                MsgManager.Broadcast(callback_action, callback_map);
            }
            else
            {
                MsgManager.Broadcast(callback_action, new Hashtable());
            }
        }
        yield break;
    }

    private void SetErrorWindow(string content, int status = 0)
    {
        Hashtable show_param = new Hashtable();
        // status defaults to 0 when the caller omits it.
        show_param.Add("status", status);
        show_param.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), show_param);
    }

    private bool IsMeetSvrChangeCondition()
    {
        // Fails, with an error, only when the player owns neither item 333 nor item 296.
        if (ItemModel.GetItemOwn(333) <= 0 && ItemModel.GetItemOwn(296) <= 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc((int)ErrorCode.NEED_SVR_JUMP_ITEM));
            return false;
        }
        return true;
    }
}
