using System.Collections;
using UnityEngine;

/// <summary>
/// Controller of the window that opens training chests in a batch (the shop opens it for a
/// training chest while a batch-opening buff is active, with chest_id, use_limit, own_item_count
/// and call_back): one chest with the single button, or use_limit chests in one batch use with the
/// multi button. A successful answer closes the window and sends call_back.
/// </summary>
public class OpenItemMultiCtl : WindowBaseCtl
{
    private const BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.SHOP_CHEST_USE;
    private int m_chest_id;
    private int m_use_limit;
    private string m_call_back = string.Empty;

    public static void Init()
    {
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("OpenItemMulti", "action_reset_btn"), MsgHelper.Action("OpenItemMulti", "action_reset_btn"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("OpenItemMulti", "action_success_callback"), MsgHelper.Action("OpenItemMulti", "action_success_callback"), false);
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        m_chest_id = (int)hash_param["chest_id"];
        m_use_limit = (int)hash_param["use_limit"];
        m_call_back = hash_param["call_back"] == null ? string.Empty : (string)hash_param["call_back"];
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    public IEnumerator action_open_single_btn(Hashtable hash_param)
    {
        Request(ItemModel.ItemUse(m_chest_id, -1L, -1, 0L, 0, 0), hash_param);
        yield break;
    }

    public IEnumerator action_open_muti_btn(Hashtable hash_param)
    {
        Request(ItemModel.RequestUseItemMutli((int)InstanceType.RESOURCE, m_chest_id, m_use_limit, 1, 1), hash_param);
        yield break;
    }

    private IEnumerator action_reset_btn(Hashtable map)
    {
        AddParam(map, "type", map["type"]);
        RenderView(map);
        yield break;
    }

    private IEnumerator action_success_callback(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        if (!string.IsNullOrEmpty(m_call_back))
        {
            MsgManager.Broadcast(m_call_back, new Hashtable());
        }
        yield break;
    }

    /// <summary>
    /// The view greys the buttons and shows the pressed one loading until the answer resets them.
    /// </summary>
    private void Request(MdNetParam net_param, Hashtable hash_param)
    {
        AddParam(hash_param, "button", hash_param["button"]);
        RenderView(hash_param);
        net_param.m_wait_time = 0.9f;
        NetParamCtlModel.AsyncRequest(net_param, m_cur_plugin, m_cur_btn_type, (Transform)hash_param["button"],
            MsgHelper.Action("OpenItemMulti", "action_success_callback"), new Hashtable());
    }
}
