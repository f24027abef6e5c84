/*
 * Controls a window that lists buff items for one of three contexts, chosen by the integer status
 * given on open, and lets the player use an owned item or buy and use one. action_open and
 * action_refresh_item_list load item_list from the models for the current status and hand it to
 * the view with RenderView. Use and buy clicks read the item id from the name of the clicked row.
 * Each click then either sends its request at once or saves it in m_last_param and opens a confirm
 * dialog whose OK reaches action_confirm_use. A successful request closes the window, and for
 * items of function type 110 it also asks MarchSelect to refresh troop capacity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// 效果卡Ctl
/// </summary>
public class MarchEffectCtl : WindowBaseCtl
{

    /// <summary>
    /// Request built by the last use or buy click that needed confirmation; action_confirm_use
    /// sends this same object and then reads its error code.
    /// </summary>
    private MdNetParam m_last_param;
    /// <summary>
    /// Items shown for the current status; each open or refresh replaces the whole list.
    /// </summary>
    private List<Item> item_list = new List<Item>();

    /// <summary>
    /// 页面状态：
    /// 0--战斗中心Buff,1--治疗中心Buff,2--出征Buff.
    /// </summary>
    private int status = -1;

    /// <summary>
    /// 记录一个当前使用的物品ID
    /// </summary>
    private int m_last_item_id = -1;

    /// <summary>
    /// 使用效果卡后的回调接口
    /// </summary>
    private string m_close_callback = string.Empty;

	/// <summary>
	/// Initializes a new instance of the <see cref="MarchEffectCtl"/> class.
	/// </summary>
	public MarchEffectCtl()
	{
		
	}
	
	/// <summary>
	/// 页面打开
	/// </summary>
	/// <param name="hash_param">Открыть параметры.</param>
    public override IEnumerator action_open(Hashtable hash_param)
    {
       	// The base open runs to the end first, so the window base is ready before the list is
       	// built and rendered.
       	yield return StartCoroutine(base.action_open(hash_param));

        // The open parameters must carry an int under status; a missing key or another type makes
        // the cast throw.
        status = (int)hash_param["status"];

        // Reset on every open; the next use or buy click sets it again.
        m_last_item_id = -1;

        // Case 2 takes its list from MarchSelectModel, while cases 0 and 1 query ItemModel by
        // function type 44 and 110. A status outside 0 to 2 leaves item_list as it was, so the
        // view gets the previous list.
        switch (status)
        {
            //出征Buff
            case 2:
                item_list = MarchSelectModel.GetMarchBuffItemList();
                break;
            //战斗中心Buff
            case 0:
                item_list = ItemModel.GetItemsByFunction(44,false);
                break;
            //治疗中心Buff
            case 1:
                item_list = ItemModel.GetItemsByFunction(110,false);
                break;
        }

        if(hash_param.Contains("close_callback"))
        {
            m_close_callback = (string)hash_param["close_callback"];
        }

        // status and item_list are the keys the view's SetItemListValue reads; re_pos is not added
        // here, so the view falls back to its default of true.
        AddParam(hash_param, "status", status);
        AddParam(hash_param, "item_list", item_list);

		RenderView(hash_param);	
    }
	
	/// <summary>
	/// 页面关闭
	/// </summary>
	/// <param name="map">Map.</param>
    public override IEnumerator action_close(Hashtable hash_param)
    {
		RenderView(hash_param);
		yield break;
    }

    /// <summary>
    /// 返回按钮点击
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        // Closes through the plugin name held in m_cur_plugin, while the other close paths in this
        // class name MarchEffect directly.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
        yield break;
    }

    /// <summary>
    /// 刷新页面
    /// </summary>
    /// <param name="hash_param"></param>
    IEnumerator action_refresh_item_list(Hashtable hash_param)
    {
        // Defaults to false here, but the view defaults to true when the key is absent, so a
        // refresh always passes the value explicitly.
        bool re_pos = false;
        if (hash_param.ContainsKey("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }

        // Same three-way choice as action_open, using the status stored at open time.
        switch (status)
        {
            //出征Buff
        case 2:
            item_list = MarchSelectModel.GetMarchBuffItemList();
            break;
            //战斗中心Buff
        case 0:
            item_list = ItemModel.GetItemsByFunction(44, false);
            break;
            //治疗中心Buff
        case 1:
            item_list = ItemModel.GetItemsByFunction(110, false);
            break;
        }

        AddParam(hash_param, "status", status);
        AddParam(hash_param, "item_list", item_list);
        AddParam(hash_param, "re_pos", re_pos);

        RenderView(hash_param);             

        yield break;
    }

    /// <summary>
    /// 关闭窗口
    /// </summary>
    /// <returns>The close button.</returns>
    IEnumerator action_close_btn(Hashtable map)
    {
		MsgManager.Broadcast(MsgHelper.Action("MarchEffect", "action_close"),new Hashtable());
        yield break;
    }

    /// <summary>
    /// 单击购买按钮（使用加速道具）
    /// </summary>
    /// <param name="map"></param>
    IEnumerator action_buy_btn(Hashtable map)
    {
        // The click table must carry the clicked button. Its third ancestor is the row whose name
        // SetShopItem prefixed with the row index and item id, so list[1] is the item id.
        Transform button = (Transform)map["button"];
        List<string> list = Util.GetParamList(button.parent.parent.parent.name);
        ClearParam(map);
        int item_id = int.Parse(list[1]);
        m_last_item_id = item_id;
        //针对便宜的道具的使用
        if (ItemModel.GetItemNowPrice(item_id) < DataUtil.GetConsumeRemind())
        {
            // Items priced below the consume-remind threshold skip the reminder. For example, a
            // price of 50 against a threshold of 100 goes straight to action_buy_btn_callback with
            // the item id.
            Hashtable param_evt = new Hashtable();
            param_evt.Add("item_id", item_id);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_buy_btn_callback"), param_evt);
            yield break;
        }
        // At or above the threshold, ConsumeRemind gets the same callback and item id, with label
        // 16023 as its text.
        MdUtil.ConsumeRemind(MsgHelper.Action(m_cur_plugin, "action_buy_btn_callback"), DocmData.GetLabel(16023), new Hashtable() { { "item_id", item_id } });
    }

    /// <summary>
    /// 提示后继续使用
    /// </summary>
    /// <param name="map"></param>
    IEnumerator action_buy_btn_callback(Hashtable map)
    {
        // Falls back to item id 0 when the key is missing.
        int item_id = 0;
        if (map.Contains("item_id"))
        {
            item_id = (int)map["item_id"];
        }
        m_last_item_id = item_id;

        string notice_str = string.Empty;
        // The buy-and-use request is built with the price current at this moment, before any
        // confirm dialog opens.
        MdNetParam net_param = ItemModel.ItemBuyUse(item_id, ItemModel.GetItemNowPrice(item_id));
        // NeedConfirm fills notice_str with the dialog text when it returns true.
        if (ItemModel.NeedConfirm(item_id, ref notice_str))
        {
            // Saved for action_confirm_use; action_cancel does nothing, so the saved request stays
            // until the next click overwrites it.
            m_last_param = net_param;

            Hashtable err_param = new Hashtable();
            err_param.Add("status", 1);
            err_param.Add("content", notice_str);
            err_param.Add("ok_callback", MsgHelper.Action("MarchEffect", "action_confirm_use"));
            err_param.Add("cancel_callback", MsgHelper.Action("MarchEffect", "action_cancel"));
            yield return MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), err_param);
        }
        else
        {
            //直接发协议
            yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

            // On a non-zero error code the window stays open and nothing is refreshed.
            if (NetProtocol.GetErrCode(net_param) == 0)
            {
                // Function type 110 items are the ones listed under status 1; using one asks
                // MarchSelect to recompute troop capacity before this window closes.
                if (ItemModel.GetItemById(item_id).m_function_type == 110)
                {
                    MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_refresh_troop_capacity"), new Hashtable());
                }
                MsgManager.Broadcast(MsgHelper.Action("MarchEffect", "action_close"), new Hashtable());
            }
        }
    }

    /// <summary>
    /// 使用效果卡
    /// </summary>
    /// <param name="map"></param>
    IEnumerator action_use_btn(Hashtable map)
    {
        // Same row-name lookup as action_buy_btn, but the request uses an owned item instead of
        // buying one.
        Transform button = (Transform)map["button"];
        List<string> param = Util.GetParamList(button.parent.parent.parent.name);
        ClearParam(map);
        int item_id = int.Parse(param[1]);
        m_last_item_id = item_id;
        string notice_str = string.Empty;
        MdNetParam net_param = ItemModel.ItemUse(item_id);
        if (ItemModel.NeedConfirm(item_id, ref notice_str))
        {
            m_last_param = net_param;

            Hashtable err_param = new Hashtable();
            err_param.Add("status", 1);
            err_param.Add("content", notice_str);
            err_param.Add("ok_callback", MsgHelper.Action("MarchEffect", "action_confirm_use"));
            err_param.Add("cancel_callback", MsgHelper.Action("MarchEffect", "action_cancel"));
            yield return MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), err_param);
        }
        else
        {
            //直接发协议
            yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

            if (NetProtocol.GetErrCode(net_param) == 0)
            {
                if (ItemModel.GetItemById(item_id).m_function_type == 110)
                {
                    MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_refresh_troop_capacity"), new Hashtable());
                }
                MsgManager.Broadcast(MsgHelper.Action("MarchEffect", "action_close"), new Hashtable());
            }
        }
    }

    /// <summary>
    /// 高级提示，确认使用，之后接着使用
    /// </summary>
    /// <param name="param"></param>
    IEnumerator action_confirm_use(Hashtable param)
    {
        // Sends the request saved by the last use or buy click; the type check below uses
        // m_last_item_id, which that same click set.
        yield return StartCoroutine(NetProtocol.SyncRequest(m_last_param));

        if (NetProtocol.GetErrCode(m_last_param) == 0)
        {
            if (ItemModel.GetItemById(m_last_item_id).m_function_type == 110)
            {
                MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_refresh_troop_capacity"), new Hashtable());
            }
            MsgManager.Broadcast(MsgHelper.Action("MarchEffect", "action_close"), new Hashtable());
        }
    }

    /// <summary>
    /// cancel回调
    /// </summary>
    IEnumerator action_cancel(Hashtable param)
    {
        // Returning at once leaves m_last_param and m_last_item_id as they were.
        yield break;
    }
}
