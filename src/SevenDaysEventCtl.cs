using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the seven days event window, opened by the main city's seven_days_event_btn. The
/// view reads the event from SevenDaysEventModel (svr_event_days) itself and redraws on each of its
/// updates; the stage and task pool tabs are picked by their index ("2_d_event_layer_1_tab"), and a
/// task's claim button sends the claim of the task its row names ("stage_pool_tid_d_event_quest_list_item").
/// </summary>
public class SevenDaysEventCtl : WindowBaseCtl
{
    public static void Init()
    {
        // The claim's replies come back through NetParamCtlModel under the request prefix.
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("SevenDaysEvent", "action_reset_btn"),
            MsgHelper.Action("SevenDaysEvent", "action_reset_btn"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("SevenDaysEvent", "action_request_success_callback"),
            MsgHelper.Action("SevenDaysEvent", "action_request_success_callback"), false);
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("SevenDaysEvent", "action_request_failed_callback"),
            MsgHelper.Action("SevenDaysEvent", "action_request_failed_callback"), false);
    }

    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_event_days_update"),
            MsgHelper.Action(m_cur_plugin, "action_handle_event_update"), false);
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
    }

    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// Server pushes can come while the window is closed; the next open reads the data anyway.
    /// </summary>
    IEnumerator action_handle_event_update(Hashtable hash_param)
    {
        if (!WindowManager.GetActive(m_cur_plugin))
            yield break;
        RenderView(hash_param);
    }

    /// <summary>
    /// The view asks for fresh data when a countdown runs out; the answer's update redraws it.
    /// </summary>
    IEnumerator action_refresh_data(Hashtable hash_param)
    {
        NetProtocol.AsyncRequest(EventModel.RequestAllEventInfo());
        yield break;
    }

    IEnumerator action__d_event_layer_1_tab(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        AddParam(hash_param, "index", int.Parse(Util.GetParamList(button.name)[0]));
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action__d_event_layer_2_tab(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        AddParam(hash_param, "index", int.Parse(Util.GetParamList(button.name)[0]));
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// The task id is the third param of the row that holds the button.
    /// </summary>
    IEnumerator action_quest_reward_btn(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        Transform row = button;
        while (row != null && !row.name.EndsWith("event_quest_list_item"))
            row = row.parent;
        if (row == null)
            yield break;
        List<string> param_list = Util.GetParamList(row.name);
        MdNetParam mdnp = SevenDaysEventModel.GetClaimRewardRequest(long.Parse(param_list[2]));

        // The view greys the page and puts a loading sign where the button was.
        AddParam(hash_param, "button", button);
        RenderView(hash_param);

        Hashtable req_info_hash = new Hashtable();
        req_info_hash.Add("button", button);
        NetParamCtlModel.AsyncRequest(mdnp, m_cur_plugin, BUTTON_TYPE.NONE, button,
            MsgHelper.Action(m_cur_plugin, "action_request_success_callback"), new Hashtable(),
            MsgHelper.Action(m_cur_plugin, "action_request_failed_callback"), req_info_hash);
    }

    IEnumerator action_reset_btn(Hashtable hash_param)
    {
        AddParam(hash_param, "type", (SeqType)hash_param["type"]);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_request_success_callback(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_request_failed_callback(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
}
