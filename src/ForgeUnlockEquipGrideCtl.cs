/*
 * Drives a window that unlocks an equipment grid slot, either by using items or by paying gems.
 * action_open resets its fields from hash_param, works out how many items are needed and renders
 * the view. The use and buy buttons read those fields. With status 0 they first send the unlock
 * request; on success, or when status is not 0, they broadcast the stored callback with the action
 * id and a recall_type (0 for use, 1 for buy), then close the window.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debugger = UnityEngine.Debug;

#endregion

/// <summary>
/// Equipment grid unlock control.
/// </summary>
public class ForgeUnlockEquipGrideCtl : WindowBaseCtl
{
    /// <summary>
    /// 0 means the unlock request is still to be sent; any other value skips straight to the
    /// callback.
    /// </summary>
    private int m_status;
    bool is_suit_forge = false;
    /// <summary>
    /// Empty means no callback is broadcast after a button press.
    /// </summary>
    private string m_call_back = string.Empty;
    private long m_action_id = ActionDetail.INVALID_ACTION_ID;
    /// <summary>
    /// 1 unless the window opened for suit forge; used by both the item request and the gem
    /// request.
    /// </summary>
    int need_item_num = 1;
    /// <summary>
    /// Initializes a new instance of the <see cref="ForgeUnlockEquipGrideCtl"/> class.
    /// </summary>
    public ForgeUnlockEquipGrideCtl()
    {
    }

    /// <summary>
    /// The action_init.
    /// </summary>
    /// <param name="hash_param">
    /// The hash_param.
    /// </param>
    /// <returns>
    /// The System.Collections.IEnumerator.
    /// </returns>
    private IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }

    /// <summary>
    /// The action_open.
    /// </summary>
    /// <param name="hash_param">
    /// The hash_param.
    /// </param>
    /// <returns>
    /// The System.Collections.IEnumerator.
    /// </returns>
    public override IEnumerator action_open(Hashtable hash_param)
    {
        // The base open runs to completion before the parameters are read.
        yield return StartCoroutine(base.action_open(hash_param));

        // item_id defaults to 217 when hash_param has none.
        int item_id = 217;
        is_suit_forge = false;
        if (hash_param.ContainsKey("is_suit_forge"))
        {
            is_suit_forge = (bool)hash_param["is_suit_forge"];
        }

        if(hash_param.ContainsKey("item_id")){
            item_id = (int)hash_param["item_id"];
        }
        m_status = 0;
        if (hash_param.ContainsKey("status"))
        {
            m_status = (int)hash_param["status"];
        }

        // Reset on each open so a callback or action id from an earlier open is not reused.
        m_call_back = string.Empty;
        m_action_id = ActionDetail.INVALID_ACTION_ID;
        if (hash_param.ContainsKey("call_back"))
        {
            m_call_back = (string)hash_param["call_back"];
        }
        if (hash_param.Contains("action_id"))
        {
            m_action_id = (long)hash_param["action_id"];
        }

        Item item = ItemModel.GetItemById(item_id);
        // Recomputed on every open, but passed to the view only for suit forge.
        need_item_num = 1;
        if (is_suit_forge)
        {
            need_item_num = EquipmentModel.GetVipForgeUnlockItemNeedNum();
            AddParam(hash_param, "need_item_num", need_item_num);
        }

        AddParam(hash_param, "item", item);
        AddParam(hash_param, "status", m_status);


        RenderView(hash_param);
    }

    /// <summary>
    /// 界面关闭
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public override IEnumerator action_close(Hashtable hash_param)
    {
        // Renders once more after the base close finishes, with the same hash_param.
        yield return StartCoroutine(base.action_close(hash_param));

        RenderView(hash_param);
    }

    #region UI events
    /// <summary>
    /// 关闭
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        // Closing goes through this plugin's own action_close message, not a direct call.
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());

        this.RenderView(hash_param);

        yield break;

    }
    /// <summary>
    /// 解锁使用
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public IEnumerator action_use_btn(Hashtable hash_param)
    {
        if (m_status == 0)//解锁
        {
            // The item request passes true as its second argument; the gem path passes false.
            MdNetParam net_param = EquipmentModel.RequestAddRquipGrid(need_item_num, true);

            yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

            int err = NetProtocol.GetErrCode(net_param);
            // On failure the coroutine stops with no callback and no close, so the window stays
            // open.
            if (err != (int)ERR_CODE.SUCCESS)
            {
                yield break;
            }
        }

        if (m_call_back != string.Empty)
        {
            Hashtable broad_map = new Hashtable();
            broad_map.Add("action_id", m_action_id);
            broad_map.Add("recall_type", 0);
            MsgManager.Broadcast(m_call_back, broad_map);
        }
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }
  


    /// <summary>
    /// 购买使用
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public IEnumerator action_buy_btn(Hashtable hash_param)
    {
        if (m_status == 0)//解锁
        {
            // The reminder shows when the cost reaches the threshold (>=). With a threshold of
            // 100, a cost of 100 reminds and a cost of 99 goes straight to the callback action.
            int need_gem = EquipmentModel.GetUnlockGridCostGem();

            if (need_gem >= DataUtil.GetConsumeRemind())
            {
                // Above the threshold the callback action goes to MdUtil.ConsumeRemind with label
                // 16023, instead of being broadcast at once.
                string call_back = MsgHelper.Action(this.m_cur_plugin, "action_use_gem_unlock_gride_callback");
                string message = DocmData.GetLabel(16023);
                MdUtil.ConsumeRemind(call_back, message, new Hashtable());

                yield break;
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_use_gem_unlock_gride_callback"), new Hashtable());
                yield break;
            }
        }

        if (m_call_back != string.Empty)
        {
            Hashtable broad_map = new Hashtable();
            broad_map.Add("action_id", m_action_id);
            broad_map.Add("recall_type", 1);
            MsgManager.Broadcast(m_call_back, broad_map);
        }
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    private IEnumerator  action_use_gem_unlock_gride_callback(Hashtable map)
    {
        // Uses need_item_num as set by the most recent action_open.
        MdNetParam net_param = EquipmentModel.RequestAddRquipGrid(need_item_num, false);

        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

        int err = NetProtocol.GetErrCode(net_param);
        if (err != (int)ERR_CODE.SUCCESS)
        {
            // A failed request ends here without broadcasting or closing.
            yield break;
        }

        // This callback gets the action_id and the buy path recall_type, like the other paths.
        if (m_call_back != string.Empty)
        {
               Hashtable broad_map = new Hashtable();
               broad_map.Add("action_id", m_action_id);
               broad_map.Add("recall_type", 1);
               MsgManager.Broadcast(m_call_back, broad_map);
        }
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }
    #endregion
}
