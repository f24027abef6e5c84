/*
 * Runs the hospital building window. On open it collects, from the models, whether a troop is
 * healing and its brief, the hospital capacity, the wounded troop list and this building's help
 * info. It puts them into the parameter table under the keys HospitalView reads, then renders.
 * Button handlers do one of three things: re-render with a selected troop id, open another window
 * by broadcast, or send a network request and, if it succeeds, broadcast the hospital's own open
 * action so everything reloads. Cancelling a heal takes two steps: the cancel button opens a
 * confirm window, and only that window's confirm reaches action_train_cancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HospitalCtl : BuildingBaseCtl {
    private TroopBrief m_last_select_troop;
    private int m_cur_idx = -1;

    public override IEnumerator action_open(Hashtable hash_param) {
        // The base opening finishes before any data is gathered, so the data below is added on top
        // of whatever the base set up.
        yield return StartCoroutine(base.action_open(hash_param));

        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        //---data
        ClearParam(hash_param);
        bool is_healing = HospitalModel.HasHealingTroop();
        AddParam(hash_param, "is_healing", is_healing);
        TroopHealBrief troop_healing = HospitalModel.GetHealingBreif();
        AddParam(hash_param, "troop_healing", troop_healing);

        HospitalSpace hospital_space = HospitalModel.GetHospitalSpace();
        AddParam(hash_param, "hospital_space", hospital_space);

        List<TroopWoundedBrief> brief_list = HospitalModel.GetWoundedBriefList();
        // The key is spelled "wouneded_brief" and must stay identical to the key
        // HospitalView.SetWounededInfo casts from the table.
        AddParam(hash_param, "wouneded_brief", brief_list);

        // Help info is looked up for this building's id and current level.
        LevelHelpInfo help_info = HelpModel.GetHelpInfo(1000,
            m_building_detail.m_id, m_building_detail.m_level);
        AddParam(hash_param, "help_info", help_info);

        // re_position defaults to true when the caller gave none, and is always written back so
        // the view's lookups find a value.
        bool re_position = true;
        if (hash_param.ContainsKey("re_position")) {
            re_position = (bool)hash_param["re_position"];
        }
        AddParam(hash_param, "re_position", re_position);

        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param) {
        yield return StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
    }

    private IEnumerator action_back_btn(Hashtable map) {
        // Closing goes through a broadcast to the current plugin, so the normal action_close path,
        // with its base call and render, handles it.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    private IEnumerator action__d_troop_list_item(Hashtable hash_param) {
        Transform trans = (Transform)hash_param["button"];
        // HospitalView.SetHealItemValue prefixes each list item's name with its troop id through
        // Util.AddParam, so the first parsed parameter is that id; int.Parse throws if it is not
        // numeric.
        List<string> param_list = Util.GetParamList(trans.name);

        ClearParam(hash_param);
        // The table is cleared down to the troop id alone; HospitalView.view__d_troop_list_item
        // forwards that id to HospitalHeal's action_open.
        AddParam(hash_param, "troop_id", int.Parse(param_list[0]));
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action__d_healing_list_item(Hashtable hash_param) {
        MsgManager.Broadcast(MsgHelper.Action("Hospital", "action__d_heal_list_item"), hash_param);
        yield break;
    }

    private IEnumerator action_item_speed_up_btn(Hashtable hash_param) {
        Hashtable map = new Hashtable();
        // The speed-up window gets the current healing action's id and a callback that reopens
        // this hospital window when it is done.
        long action_id = HospitalModel.GetHealingBreif().m_action_id;
        map.Add("action_id", action_id);
        map.Add("action_callback", MsgHelper.Action("Hospital", "action_open"));
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), map);

        yield break;
    }

    private IEnumerator action_item_cancel_btn(Hashtable hash_param) {
        Hashtable map = new Hashtable();
        // A status 1 error window is used as a confirmation; only its confirm message runs
        // action_train_cancel, which sends the request.
        map.Add("status", 1);
        map.Add("content", DocmData.GetErrorDesc(10129));
        map.Add("confirm", MsgHelper.Action(m_cur_plugin, "action_train_cancel"));
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
        yield break;
    }

    private void SetErrorWindow(string content, int status = 0) {
        Hashtable map = new Hashtable();
        map.Add("status", status);
        map.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
    }

    public IEnumerator action_train_cancel(Hashtable map) {
        TroopHealBrief troop_heal_brief = HospitalModel.GetHealingBreif();
        MdNetParam mdnp = HospitalModel.RequestTroopHealCancel(troop_heal_brief.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        // On a non-zero error code the window is left as it is; only success reloads the hospital.
        if (err_code != 0) {
            yield break;
        }

        MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_open"), new Hashtable());
    }

    private IEnumerator action_item_help_btn(Hashtable hash_param) {
        TroopHealBrief heal_brief = HospitalModel.GetHealingBreif();
        MdNetParam mdnp = AllianceModel.RequestHelpSelf(heal_brief.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0) {
            yield break;
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), null);
    }

    /// <summary>
    /// Refreshes capacity, the wounded list and the healing state without rerunning the base
    /// opening or reloading help info. HospitalHealCtl broadcasts this after a heal that still
    /// needs time.
    /// </summary>
    private IEnumerator action_heal_btn_callback(Hashtable hash_param) {
        //---data
        ClearParam(hash_param);
        HospitalSpace hospital_space = HospitalModel.GetHospitalSpace();
        AddParam(hash_param, "hospital_space", hospital_space);

        List<TroopWoundedBrief> brief_list = HospitalModel.GetWoundedBriefList();
        AddParam(hash_param, "wouneded_brief", brief_list);

        bool is_healing = HospitalModel.HasHealingTroop();
        AddParam(hash_param, "is_healing", is_healing);

        TroopHealBrief troop_healing = HospitalModel.GetHealingBreif();
        AddParam(hash_param, "troop_healing", troop_healing);

        RenderView(hash_param);
        yield break;
    }
}
