using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controller of the chat recipient picker (ChatSelectView), opened with a ChatSelectParams as
/// "select_param" (ContactsModel.ShareCoord): hands the rows' ids from their names to the view,
/// which sends the choice to the params' callback.
/// </summary>
public class ChatSelectCtl : WindowBaseCtl
{
    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));
        // A new opening starts at the top of the list.
        if (!map.ContainsKey("re_pos"))
        {
            AddParam(map, "re_pos", true);
        }
        RenderView(map);
    }

    public override IEnumerator action_close(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    public IEnumerator action_close_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }

    /// <summary>
    /// A friend or channel row: its id as the row's name holds it; the page redrawn where it is.
    /// </summary>
    public IEnumerator action__d_member_list_item(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(button.name);
        AddParam(map, "id", param_list[0]);
        AddParam(map, "re_pos", false);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// The kingdom, alliance or group row: its channel type as the row's name holds it.
    /// </summary>
    public IEnumerator action__d_single_list_item(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(button.name);
        AddParam(map, "type", param_list[0]);
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// A group row of the secondary page: its group id.
    /// </summary>
    public IEnumerator action__d_secondary_list_item(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        List<string> param_list = Util.GetParamList(button.name);
        long id = 0;
        long.TryParse(param_list[0], out id);
        AddParam(map, "id", id);
        RenderView(map);
        yield break;
    }

    public IEnumerator action_confirm_btn(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    public IEnumerator action_enter_secondary_page(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    public IEnumerator action_secondary_back_btn(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// The player joins an alliance from the prompt shown when sharing to the alliance without one.
    /// </summary>
    public IEnumerator action_join_alliance_callback(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), new Hashtable());
        yield break;
    }
}
