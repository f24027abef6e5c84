/*
 * Drives the city wall building view by reacting to named coroutine actions: opening and closing,
 * switching between a training page and a repair page, switching among three troop tabs, and
 * starting cancel, speed-up and help requests. Most actions call ClearParam on the incoming table,
 * fill it with data read from CityWallModel, and pass it to RenderView. Two fields carry state
 * between actions: the page status and the tab index. Actions that change server state or need a
 * fresh view broadcast action_open again with those two values, so the reopened view keeps the
 * current page and tab. Network actions wait on NetProtocol.SyncRequest and stop early on a
 * nonzero error code.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.Events;

public class CitywallCtl : BuildingBaseCtl
{
    /// <summary>
    /// Page selector: 0 shows training lists and 1 shows wounded (heal) lists, as the branches in
    /// the tab handlers show. action_set_repair_page sets it to 1, and the back button or an empty
    /// heal list returns it to 0.
    /// </summary>
    private int m_citywall_status;
    /// <summary>
    /// Tab index, passed as-is to the CityWallModel list queries; the tab handlers set it to 0, 1
    /// or 2.
    /// </summary>
    private int m_cur_status;
    /// <summary>
    /// Counts how many times CheckCurStatusValid has moved to another tab, which caps its
    /// recursion; reset to 0 before each search.
    /// </summary>
    private int m_check_times;
    private int m_cur_idx = (-1);

    public CitywallCtl()
    {
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        // When the caller gives no building position, one is looked up with GetPosByType(1) before
        // the base open runs, so the base open always finds the key.
        if (!hash_param.ContainsKey("building_pos"))
        {
            int b_pos = BuildingModel.GetPosByType(1);
            hash_param.Add("building_pos", b_pos);
        }

        // The base open finishes first; only then are the view fields computed and rendered.
        yield return StartCoroutine(base.action_open(hash_param));

        if (!(gameObject.activeSelf))
        {
            gameObject.SetActive(true);
        }

        // A citywall_status passed by the caller wins. Otherwise, when nothing is wounded, the
        // view is forced to the training page. If wounded troops remain, the previous value is
        // kept, so a view reopened on the repair page with 3 wounded stays on page 1.
        int can_heal_count = CityWallModel.GetWoundedBriefCount();
        if (hash_param.ContainsKey("citywall_status"))
            m_citywall_status = (int)hash_param["citywall_status"];
        else if (can_heal_count <= 0)
            m_citywall_status = 0;

        // The tab resets to 0 on every open unless the caller passes train_status, as speed-up and
        // cancel do to keep the tab.
        m_cur_status = 0;
        if (hash_param.ContainsKey("train_status"))
            m_cur_status = (int)hash_param["train_status"];

        // The caller's values have already been copied into fields, so they survive ClearParam and
        // are added back below.
        ClearParam(hash_param);

        // Wounded counts are gathered for each tab index 0, 1 and 2, independent of the selected
        // tab.
        int normal_can_heal_count = CityWallModel.GetCityWallWoundedBriefList(0).Count;
        AddParam(hash_param, "normal_can_heal_count", normal_can_heal_count);

        int savage_can_heal_count = CityWallModel.GetCityWallWoundedBriefList(1).Count;
        AddParam(hash_param, "savage_can_heal_count", savage_can_heal_count);

        int elevs_can_heal_count = CityWallModel.GetCityWallWoundedBriefList(2).Count;
        AddParam(hash_param, "elevs_can_heal_count", elevs_can_heal_count);
        AddParam(hash_param, "train_status", m_cur_status);
        AddParam(hash_param, "citywall_status", m_citywall_status);
        AddParam(hash_param, "can_heal_count", can_heal_count);
        bool is_training = CityWallModel.IsTraining();
        AddParam(hash_param, "is_training", is_training);
        bool is_healing = CityWallModel.IsHealing();
        AddParam(hash_param, "is_healing", is_healing);
        CityWallTrain defense_train = CityWallModel.GetTraining();
        AddParam(hash_param, "defense_train", defense_train);
        CityWallTrain defense_heal = CityWallModel.GetHealing();
        AddParam(hash_param, "defense_heal", defense_heal);
        CityWallSpace defense_space = CityWallModel.GetSpace();
        AddParam(hash_param, "defense_space", defense_space);
        CityWallSpace heal_space = CityWallModel.GetHealSpace();
        AddParam(hash_param, "heal_space", heal_space);

        // re_position defaults to true and is kept only when the table still carries an explicit
        // value.
        bool is_reposition = true;
        if (hash_param.ContainsKey("re_position"))
            is_reposition = (bool)hash_param["re_position"];

        AddParam(hash_param, "re_position", is_reposition);

        RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        // Closing re-renders with the table passed to the close action, after the base close has
        // finished.
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_back_btn(Hashtable map)
    {
        // On the repair page, Back returns to the training page by reopening instead of closing.
        // The reopen table has no citywall_status, so action_open keeps the 0 set here, or forces
        // 0 when nothing is wounded, and resets the tab to 0.
        if (m_citywall_status == 1)
        {
            m_citywall_status = 0;
            Hashtable re_position = new Hashtable();
            re_position.Add("re_position", true);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), re_position);
        }
        else
        {
            // On the training page, Back closes the view.
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        }

        yield break;
    }

    /// <summary>
    /// The normal, savage and elves tab handlers differ only in the tab index they set: 0, 1 or 2.
    /// </summary>
    private IEnumerator action_normal_tab_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        m_cur_status = 0;
        AddParam(hash_param, "train_status", m_cur_status);
        AddParam(hash_param, "citywall_status", m_citywall_status);
        bool is_reposition = true;

        if (hash_param.ContainsKey("re_position"))
            is_reposition = (bool)hash_param["re_position"];

        AddParam(hash_param, "re_position", is_reposition);

        // The page status decides which list goes to the view: page 0 sends train_brief and any
        // other value sends heal_brief, both for the new tab.
        if (m_citywall_status == 0)
        {
            List<CityWallBrief> train_brief = CityWallModel.GetCityWallBriefList(m_cur_status);
            AddParam(hash_param, "train_brief", train_brief);
        }
        else
        {
            List<CityWallBrief> heal_brief = CityWallModel.GetCityWallWoundedBriefList(m_cur_status);
            AddParam(hash_param, "heal_brief", heal_brief);
        }

        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_savage_tab_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        m_cur_status = 1;
        AddParam(hash_param, "train_status", m_cur_status);
        AddParam(hash_param, "citywall_status", m_citywall_status);
        bool is_reposition = true;

        if (hash_param.ContainsKey("re_position"))
            is_reposition = (bool)hash_param["re_position"];

        AddParam(hash_param, "re_position", is_reposition);

        if (m_citywall_status == 0)
        {
            List<CityWallBrief> train_brief = CityWallModel.GetCityWallBriefList(m_cur_status);
            AddParam(hash_param, "train_brief", train_brief);
        }
        else
        {
            List<CityWallBrief> heal_brief = CityWallModel.GetCityWallWoundedBriefList(m_cur_status);
            AddParam(hash_param, "heal_brief", heal_brief);
        }

        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_elves_tab_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        m_cur_status = 2;
        AddParam(hash_param, "train_status", m_cur_status);
        AddParam(hash_param, "citywall_status", m_citywall_status);
        bool is_reposition = true;

        if (hash_param.ContainsKey("re_position"))
            is_reposition = (bool)hash_param["re_position"];

        AddParam(hash_param, "re_position", is_reposition);

        if (m_citywall_status == 0)
        {
            List<CityWallBrief> train_brief = CityWallModel.GetCityWallBriefList(m_cur_status);
            AddParam(hash_param, "train_brief", train_brief);
        }
        else
        {
            List<CityWallBrief> heal_brief = CityWallModel.GetCityWallWoundedBriefList(m_cur_status);
            AddParam(hash_param, "heal_brief", heal_brief);
        }

        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_repair_btn(Hashtable hash_param)
    {
        // The tab starts at 0; action_set_repair_page may then move it to a tab that has wounded
        // troops.
        m_cur_status = 0;
        // The same table is forwarded, and the page switch itself happens in
        // action_set_repair_page.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_repair_page"), hash_param);
        yield break;
    }

    private IEnumerator action_set_repair_page(Hashtable hash_param)
    {
        ClearParam(hash_param);
        m_citywall_status = 1;
        AddParam(hash_param, "citywall_status", m_citywall_status);
        int normal_can_heal_count = CityWallModel.GetCityWallWoundedBriefList(0).Count;
        AddParam(hash_param, "normal_can_heal_count", normal_can_heal_count);
        int savage_can_heal_count = CityWallModel.GetCityWallWoundedBriefList(1).Count;
        AddParam(hash_param, "savage_can_heal_count", savage_can_heal_count);
        int elevs_can_heal_count = CityWallModel.GetCityWallWoundedBriefList(2).Count;
        AddParam(hash_param, "elevs_can_heal_count", elevs_can_heal_count);
        // The counter must be zeroed before each search, or a search left at 3 would fall straight
        // back to tab 0.
        m_check_times = 0;
        CheckCurStatusValid(normal_can_heal_count, savage_can_heal_count, elevs_can_heal_count);
        // The tab chosen by the search is sent as cur_status so the view opens on it.
        AddParam(hash_param, "cur_status", m_cur_status);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Recursively steps from the current tab to the next until it finds one whose wounded count is
    /// above 0, making at most three steps. With counts (0,0,4) and tab 0, it steps 0→1→2 and stops
    /// at 2. With tab 2 and counts (5,0,0), it steps 2→3→0 and stops at 0.
    /// </summary>
    private void CheckCurStatusValid(int normal_can_heal_count, int savage_can_heal_count, int elevs_can_heal_count)
    {
        int can_heal_count = 0;

        switch (m_cur_status)
        {
            case 0:
                can_heal_count = normal_can_heal_count;
                break;
            case 1:
                can_heal_count = savage_can_heal_count;
                break;
            case 2:
                can_heal_count = elevs_can_heal_count;
                break;
        }

        if (can_heal_count <= 0)
        {
            if (m_check_times < 3)
            {
                m_check_times++;
                // Index 3 is reachable here. It matches no case, so its count stays 0 and the
                // search moves on, wrapping to 0 on the next step.
                m_cur_status = (m_cur_status + 1) > 3 ? 0 : (m_cur_status + 1);
                CheckCurStatusValid(normal_can_heal_count, savage_can_heal_count, elevs_can_heal_count);
            }
            else
            {
                // After three steps without finding wounded troops, tab 0 is used. With all counts
                // 0 the search goes 0→1→2→3 and then lands here.
                m_cur_status = 0;
            }
        }
    }

    private IEnumerator action__d_train_list_item(Hashtable hash_param)
    {
        // The list item's id is carried in the button's name. The first entry from
        // Util.GetParamList is parsed as the troop id, and int.Parse throws if that entry is not
        // an integer.
        Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.name);
        ClearParam(hash_param);
        AddParam(hash_param, "troop_id", int.Parse(param_list[0]));
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action__d_heal_list_item(Hashtable hash_param)
    {
        // Same parsing as the training list item, here for a row in the heal list.
        Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.name);
        ClearParam(hash_param);
        AddParam(hash_param, "troop_id", int.Parse(param_list[0]));
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_item_cancel_btn(Hashtable hash_param)
    {
        // Cancel first opens a confirmation window with status 1 and error text 10129. The actual
        // cancel, action_train_cancel, runs only from that window's confirm action.
        Hashtable setting = new Hashtable();
        setting.Add("status", 1);
        setting.Add("content", DocmData.GetErrorDesc(10129));
        setting.Add("confirm", MsgHelper.Action(m_cur_plugin, "action_train_cancel"));
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), setting);
        yield break;
    }

    private IEnumerator action_item_speed_up_btn(Hashtable hash_param)
    {
        long action_id = 0;

        // Training takes precedence over healing. If neither is active, action_id stays 0 and no
        // speed-up window opens.
        if (CityWallModel.IsTraining())
        {
            action_id = CityWallModel.GetTraining().m_action_id;
        }
        else if (CityWallModel.IsHealing())
        {
            action_id = CityWallModel.GetHealing().m_action_id;
        }

        if (action_id != 0)
        {
            Hashtable map = new Hashtable();
            map.Add("action_id", action_id);
            map.Add("status", m_citywall_status);
            // After a speed-up, the window is expected to call back into action_confirm_speed_up
            // so the wall view refreshes.
            map.Add("action_callback", MsgHelper.Action("Citywall", "action_confirm_speed_up"));
            MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), map);
        }

        yield break;
    }

    private IEnumerator action_confirm_speed_up(Hashtable hash_param)
    {
        ClearParam(hash_param);
        // Current page and tab are passed so the reopen keeps them instead of falling back to
        // defaults.
        hash_param.Add("citywall_status", m_citywall_status);
        hash_param.Add("train_status", m_cur_status);
        MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_open"), hash_param);
        yield break;
    }

    private void SetErrorWindow(string content, int status = 0)
    {
        Hashtable setting = new Hashtable();
        setting.Add("status", status);
        setting.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), setting);
    }

    public IEnumerator action_train_cancel(Hashtable map)
    {
        MdNetParam mdnp = null;

        // When no training is active, the healing action is cancelled instead.
        if (CityWallModel.IsTraining())
        {
            mdnp = CityWallModel.RequestTroopTrainCancel(CityWallModel.GetTraining().m_action_id);
        }
        else
        {
            mdnp = CityWallModel.RequestTroopHealCancel(CityWallModel.GetHealing().m_action_id);
        }

        if (mdnp != null)
        {
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

            int err_code = NetProtocol.GetErrCode(mdnp, true);
            // A nonzero error code stops here, and neither the view nor the training progress is
            // refreshed.
            if (err_code != 0)
            {
                yield break;
            }

            Hashtable table_param = new Hashtable();
            table_param.Add("citywall_status", m_citywall_status);
            table_param.Add("train_status", m_cur_status);

            // Reopens with the current page and tab, then asks the system plugin to refresh
            // training progress.
            MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_open"), table_param);
            MsgManager.Broadcast(MsgHelper.Action("system", "action_refresh_train_progress"), new Hashtable());
        }

        yield break;
    }

    private IEnumerator action_item_help_btn(Hashtable hash_param)
    {
        CityWallTrain city_wall_train = CityWallModel.GetTraining();

        // When no training action exists (id 0), the healing action is used instead; if that id is
        // also 0, no help request is sent.
        if (city_wall_train.m_action_id == 0)
        {
            city_wall_train = CityWallModel.GetHealing();
        }

        if (city_wall_train.m_action_id == 0)
        {
            yield break;
        }

        // The help request goes through AllianceModel for the active action, and the view reopens
        // only after it succeeds.
        MdNetParam mdnp = AllianceModel.RequestHelpSelf(city_wall_train.m_action_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        int err_code = NetProtocol.GetErrCode(mdnp, true);
        if (err_code != 0)
        {
            yield break;
        }

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), null);
        yield break;
    }

    private IEnumerator action_train_or_heal_callback(Hashtable hash_param)
    {
        ClearParam(hash_param);
        // Both the training and heal lists are refreshed for the current tab, so either page can
        // render from this table.
        List<CityWallBrief> train_brief = CityWallModel.GetCityWallBriefList(m_cur_status);
        AddParam(hash_param, "train_brief", train_brief);

        List<CityWallBrief> heal_brief = CityWallModel.GetCityWallWoundedBriefList(m_cur_status);
        AddParam(hash_param, "heal_brief", heal_brief);

        int can_heal_count = CityWallModel.GetWoundedBriefCount();
        AddParam(hash_param, "can_heal_count", can_heal_count);
        int normal_can_heal_count = CityWallModel.GetCityWallWoundedBriefList(0).Count;
        AddParam(hash_param, "normal_can_heal_count", normal_can_heal_count);
        int savage_can_heal_count = CityWallModel.GetCityWallWoundedBriefList(1).Count;
        AddParam(hash_param, "savage_can_heal_count", savage_can_heal_count);
        int elevs_can_heal_count = CityWallModel.GetCityWallWoundedBriefList(2).Count;
        AddParam(hash_param, "elevs_can_heal_count", elevs_can_heal_count);
        bool is_training = CityWallModel.IsTraining();
        AddParam(hash_param, "is_training", is_training);
        bool is_healing = CityWallModel.IsHealing();
        AddParam(hash_param, "is_healing", is_healing);
        CityWallTrain defense_train = CityWallModel.GetTraining();
        AddParam(hash_param, "defense_train", defense_train);
        CityWallTrain defense_heal = CityWallModel.GetHealing();
        AddParam(hash_param, "defense_heal", defense_heal);
        CityWallSpace defense_space = CityWallModel.GetSpace();
        AddParam(hash_param, "defense_space", defense_space);
        CityWallSpace heal_space = CityWallModel.GetHealSpace();
        AddParam(hash_param, "heal_space", heal_space);

        // When a train or heal finishes and nothing is left to heal while the repair page is open,
        // the view drops back to the training page on tab 0 and writes those values into the
        // table.
        if (can_heal_count <= 0 && m_citywall_status == 1)
        {
            m_citywall_status = 0;
            m_cur_status = 0;
            AddParam(hash_param, "cur_status", m_cur_status);
            AddParam(hash_param, "city_status", m_citywall_status);
        }
        RenderView(hash_param);
        yield break;
    }
}
