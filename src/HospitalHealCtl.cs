/*
 * Drives the heal window for a single wounded troop type. action_open stores the troop id in
 * m_last_troop_id, and every later handler uses it to look up the wounded brief, detail and
 * requirements. A normal heal checks the quantity, the heal queue and availability, then sends the
 * request, closes the window and refreshes the hospital. An instant heal may first pass through a
 * consume reminder before action_instant_heal_btn_callback sends it. A resource shortage or a full
 * queue opens another window, and that window's callback reopens this one for the same troop.
 * m_heal_num and m_cost_gems carry values between these steps.
 */
using System.Collections;
using UnityEngine;

public class HospitalHealCtl : WindowBaseCtl {
    /// <summary>
    /// Last quantity read from num_lb. action_heal_btn overwrites it only when num_lb is present,
    /// and action__d_resource_item also updates it.
    /// </summary>
    private int m_heal_num = 0;
    /// <summary>
    /// Set by SetMaxQueueErrorWindow and sent by action_train_pop_callback, so the pop window must
    /// be opened before its callback can use the right cost.
    /// </summary>
    private int m_cost_gems = 0;
    /// <summary>
    /// Stays -1 until the window is first opened with a troop_id; later opens without one keep the
    /// previous id.
    /// </summary>
    private int m_last_troop_id = -1;

    public override IEnumerator action_open(Hashtable hash_param) {
        yield return StartCoroutine(base.action_open(hash_param));

        if (!gameObject.activeSelf) {
            gameObject.SetActive(true);
        }

        // Data is loaded and rendered only when a troop id arrives; otherwise the window is just
        // activated.
        if (hash_param.ContainsKey("troop_id")) {
            m_last_troop_id = (int)hash_param["troop_id"];
            TroopWoundedBrief brief = HospitalModel.GetWoundedBrief(m_last_troop_id);
            AddParam(hash_param, "brief", brief);
            TroopDetail detail = HospitalModel.GetWoundedDetail(m_last_troop_id);
            AddParam(hash_param, "detail", detail);
            RenderView(hash_param);
        }
    }

    public override IEnumerator action_close(Hashtable hash_param) {
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_close_btn(Hashtable map) {
        RenderView(map);
        yield break;
    }

    IEnumerator action_item_icon_btn(Hashtable map) {
        // The icon button reaches the stats view through a broadcast to action_stats_btn on the
        // same plugin.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_stats_btn"),
            new Hashtable());
        yield break;
    }

    IEnumerator action_stats_btn(Hashtable map) {
        ClearParam(map);
        // The render table is cleared down to the remembered troop id.
        AddParam(map, "troop_id", m_last_troop_id);
        RenderView(map);
        yield break;
    }

    IEnumerator action_heal_btn(Hashtable map) {
        if (map.ContainsKey("num_lb")) {
            // The long result is turned back into text and parsed as an int, so a count above
            // int.MaxValue throws an OverflowException.
            m_heal_num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
        }

        TroopDetail detail = HospitalModel.GetWoundedDetail(m_last_troop_id);
        // Quantity is checked before the queue. For example, with m_max_train_num 500, an entry of
        // 600 goes to action_lack_btn carrying 600, so the resource window can show what is short;
        // an entry of 0 shows an error instead.
        if (m_heal_num > detail.m_max_train_num) {
            Hashtable map0 = new Hashtable();
            map0.Add("heal_num", m_heal_num);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_lack_btn"), map0);
            yield break;
        } else if (m_heal_num == 0) {
            SetErrorWindow(DocmData.GetErrorDesc(10009));
            yield break;
        }

        // A full queue opens the speed-up pop rather than a plain error, so the player can finish
        // the current heal and retry.
        if (HospitalModel.IsHealMaxQueue()) {
            SetMaxQueueErrorWindow(DocmData.GetLabel(24035));
            yield break;
        }
        if (!HospitalModel.IsHealAvailable()) {
            SetErrorWindow(DocmData.GetErrorDesc(10043));
            yield break;
        }

        MdNetParam mdnp = HospitalModel.RequestTroopHeal(m_last_troop_id, m_heal_num);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        // A failed request stops here and leaves the window open.
        if (err_code != 0) {
            yield break;
        }
        // After success this window closes. If GetRealTrainTime gives zero the heal is already
        // done, so the hospital fully reopens; otherwise the lighter action_heal_btn_callback
        // refreshes the lists and the healing tab. Both receive status 2.
        MsgManager.Broadcast(MsgHelper.Action("HospitalHeal", "action_close"), null);
        Hashtable hash_table = new Hashtable();
        hash_table.Add("status", 2);
        long need_time = HospitalModel.GetRealTrainTime(m_last_troop_id, m_heal_num);
        if (need_time == 0) {
            MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_open"), hash_table);
        } else {
            MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_heal_btn_callback"), hash_table);
        }
    }

    IEnumerator action_instant_heal_btn(Hashtable map) {
        // Unlike action_heal_btn, this handler needs num_lb to be present.
        int num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
        if (num == 0) {
            SetErrorWindow(DocmData.GetErrorDesc(10009));
            yield break;
        }
        TroopDetail detail = HospitalModel.GetWoundedDetail(m_last_troop_id);
        // Over the maximum, an error is shown and action_resource_callback reopens this window for
        // the same troop.
        if (num > detail.m_max_train_num) {
            SetErrorWindow(DocmData.GetErrorDesc(10219));
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"),
                new Hashtable());
            yield break;
        }

        // This request is only built so its "key5" value can be compared with the consume-remind
        // threshold; it is not sent here. Below the threshold the callback runs at once. Otherwise
        // MdUtil.ConsumeRemind is given the same callback and troop_num to run after confirmation.
        MdNetParam mdnp = HospitalModel.RequestInstantTroopHeal(m_last_troop_id, num);
        if ((int)mdnp.m_params["key5"] < DataUtil.GetConsumeRemind()) {
            Hashtable hash_table = new Hashtable();
            hash_table.Add("troop_num", num);
            MsgManager.Broadcast(MsgHelper.Action("HospitalHeal", "action_instant_heal_btn_callback"), hash_table);
        } else {
            string confirm_yes = MsgHelper.Action("HospitalHeal", "action_instant_heal_btn_callback");
            Hashtable map2 = new Hashtable();
            map2.Add("troop_num", num);
            string remind_desc = DocmData.GetLabel(16028);
            MdUtil.ConsumeRemind(confirm_yes, remind_desc, map2);
        }
    }

    IEnumerator action_instant_heal_btn_callback(Hashtable hash_param) {
        int num = 0;
        // Without troop_num, num stays 0 and a request for zero troops is built.
        if (hash_param.Contains("troop_num")) {
            num = (int)hash_param["troop_num"];
        }
        MdNetParam mdnp = HospitalModel.RequestInstantTroopHeal(m_last_troop_id, num);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp, true);
        // On failure the window is reopened for the same troop through action_resource_callback.
        if (err_code != 0) {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"),
                new Hashtable());
            yield break;
        }
        // After success this window closes and the hospital fully reopens with status 2.
        MsgManager.Broadcast(MsgHelper.Action("HospitalHeal", "action_close"), null);
        Hashtable hash_table = new Hashtable();
        hash_table.Add("status", 2);
        MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_open"), hash_table);
    }

    IEnumerator action_speed_up_btn(Hashtable hash_param) {
        Hashtable map = new Hashtable();
        long action_id = HospitalModel.GetHealingBreif().m_action_id;
        map.Add("action_id", action_id);
        // Speeds up the current healing action; the callback reopens both the hospital and this
        // window.
        map.Add("action_callback", MsgHelper.Action(m_cur_plugin, "action_speed_up_callback"));
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), map);
        yield break;
    }

    IEnumerator action_speed_up_callback(Hashtable hash_param) {
        Hashtable map = new Hashtable();
        // One table carrying the troop id is sent to both windows, so this window reopens on the
        // same troop.
        map.Add("troop_id", m_last_troop_id);
        MsgManager.Broadcast(MsgHelper.Action("Hospital", "action_open"), map);
        MsgManager.Broadcast(MsgHelper.Action("HospitalHeal", "action_open"), map);
        yield break;
    }

    private void SetMaxQueueErrorWindow(string content) {
        TroopHealBrief heal_brief = HospitalModel.GetHealingBreif();
        ActionDetail action_detail =
            ActionModel.GetActionDetail(heal_brief.m_action_id);
        // Remaining seconds of the current heal, converted to a gem cost. For example, with an end
        // time of 1000 and a game time of 880, the 120 seconds left are priced by
        // DataUtil.TimeToGem.
        int left_time = (int)(action_detail.m_time_end - TimerManager.GameTime());
        m_cost_gems = DataUtil.TimeToGem(left_time);
        Hashtable map = new Hashtable();
        map.Add("recommend_desc", content);
        map.Add("speed_up_callback", MsgHelper.Action(m_cur_plugin, "action_train_pop_callback"));
        map.Add("cost_gems", m_cost_gems);
        MsgManager.Broadcast(MsgHelper.Action("TroopTrainingPop", "action_open"), map);
    }

    private IEnumerator action_train_pop_callback(Hashtable hash_param) {
        TroopHealBrief brief = HospitalModel.GetHealingBreif();
        // An action id of 0 skips the speed-up request and goes straight back to the heal.
        if (brief.m_action_id != 0) {
            MdNetParam mdnp = ActionModel.RequestGemSpeedUp(brief.m_action_id, m_cost_gems);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int err_code = NetProtocol.GetErrCode(mdnp, true);
            if (err_code != 0) {
                yield break;
            }
        }
        // Once the speed-up succeeds or is skipped, action_heal_btn is run again through a
        // broadcast with no table.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_heal_btn"), null);
    }

    private void SetErrorWindow(string content, int status = 0) {
        Hashtable map = new Hashtable();
        map.Add("status", status);
        map.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
    }

    public IEnumerator action_lack_btn(Hashtable map) {
        // Defaults to one troop when no quantity was passed.
        int heal_num = 1;
        if (map.ContainsKey("heal_num")) {
            heal_num = (int)map["heal_num"];
        }

        TroopDetail detail = HospitalModel.GetWoundedDetail(m_last_troop_id);
        // Walks the requirements in order and rechecks each one against heal_num. The first unmet
        // requirement opens the resource window with the full requirement list and stops the loop;
        // if every requirement is met, nothing opens.
        for (int i = 0; i < detail.m_requirement.Count; i++) {
            Requirement subRequirement = detail.m_requirement[i];
            subRequirement = HospitalModel.UpdateRequirementMeet(subRequirement, heal_num);
            if (!subRequirement.m_meeted) {
                Hashtable map2 = new Hashtable();
                map2.Add("resource_id", subRequirement.m_id);
                map2.Add("require_dic", DataUtil.GetRequireResourceIdList(
                    detail.m_requirement, heal_num));
                map2.Add("resource_callback", MsgHelper.Action(m_cur_plugin, "action_resource_callback"));
                MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"),
                    map2);
                break;
            }
        }
        yield break;
    }

    IEnumerator action_resource_callback(Hashtable map) {
        Hashtable map2 = new Hashtable();
        map2.Add("troop_id", m_last_troop_id);
        MsgManager.Broadcast(MsgHelper.Action("HospitalHeal", "action_open"), map2);
        yield break;
    }

    private IEnumerator action__d_resource_item(Hashtable map) {
        // The button name carries an index into m_requirement. With no parameters nothing happens,
        // and an index out of range throws.
        Transform button = (Transform)map["button"];
        System.Collections.Generic.List<string> list =
            Util.GetParamList(button.name);
        if (list.Count > 0) {
            int idx_rs = int.Parse(list[0]);
            TroopDetail detail = HospitalModel.GetWoundedDetail(m_last_troop_id);
            Requirement rs = detail.m_requirement[idx_rs];

            Hashtable map0 = new Hashtable();
            map0.Add("resource_id", rs.m_id);
            // The quantity is reread here so the requirement list matches what is typed, and
            // m_heal_num keeps it for later heal attempts.
            m_heal_num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
            map0.Add("require_dic", DataUtil.GetRequireResourceIdList(detail.m_requirement, m_heal_num));
            map0.Add("resource_callback", MsgHelper.Action(m_cur_plugin,
                "action_resource_callback"));
            MsgManager.Broadcast(
                MsgHelper.Action("Resource", "action_open"), map0);

        }
        yield break;
    }

    IEnumerator action_black_bg(Hashtable map) {
        // A click on the background closes the window through the normal close action.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }
}
