/*
 * Runs the heal window for wounded wall troops. On open it loads the troop's brief, detail and
 * space from CityWallModel into the parameter table and renders the view. Button handlers check
 * the entered count and then send a heal or instant-heal request, or hand off to other windows
 * (Error, Resource, SpeedUp, TroopTrainingPop, Citywall) by broadcasting action strings built with
 * MsgHelper.Action. m_last_troop_id is set on open and read by every later handler. m_cost_gems is
 * set when the queue popup is built and spent in that popup's callback, which then runs the heal
 * again using the remembered m_heal_num.
 */
using System;
using System.Collections;
using UnityEngine;

public class CitywallHealCtl : WindowBaseCtl
{
    /// <summary>
    /// Carries over between opens; it is replaced only when the caller passes cur_status, and is
    /// always written back to the view.
    /// </summary>
    private int m_troop_status;

    private int m_heal_num;
    /// <summary>
    /// Stays -1 until action_open receives a troop_id; every request and detail lookup uses this
    /// id.
    /// </summary>
    private int m_last_troop_id = -1;
    /// <summary>
    /// Gem price for finishing the running wall action, derived from its remaining seconds in
    /// SetMaxQueueErrorWindow.
    /// </summary>
    private int m_cost_gems;

    public CitywallHealCtl()
    {
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        // The base open must finish before the window is activated and filled.
        yield return this.StartCoroutine(base.action_open(hash_param));

        if (!gameObject.activeSelf)
        {
            (gameObject).SetActive(true);
        }

        // Without troop_id nothing is loaded or rendered, so the view keeps whatever it showed
        // last.
        if (hash_param.ContainsKey("troop_id"))
        {
            m_last_troop_id = (int)(hash_param["troop_id"]);

            CityWallBrief brief = CityWallModel.GetCityWallWoundedBrief(m_last_troop_id);
            AddParam(hash_param, "brief", brief);

            CityWallDetail detail = CityWallModel.GetCityWallWoundedDetail(m_last_troop_id);
            AddParam(hash_param, "detail", detail);

            CityWallSpace space = CityWallModel.GetSpace();
            AddParam(hash_param, "space", space);

            if (hash_param.Contains("cur_status"))
            {
                m_troop_status = (int)(hash_param["cur_status"]);
            }

            // Ensures the view always gets cur_status, falling back to the last value remembered
            // here.
            AddParam(hash_param, "cur_status", m_troop_status);

            RenderView(hash_param);
        }
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        // Close only forwards the parameters to the view; view_close plays the hide tween.
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_close_btn(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    private IEnumerator action_item_icon_btn(Hashtable map)
    {
        // The icon button reuses the stats handler of this same plugin instead of duplicating it.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_stats_btn"), new Hashtable());
        yield break;
    }

    private IEnumerator action_stats_btn(Hashtable map)
    {

        // The incoming map is emptied so the view's stats handler receives only the troop id.
        ClearParam(map);
        AddParam(map, "troop_id", m_last_troop_id);
        RenderView(map);

        yield break;
    }

    private IEnumerator action_heal_btn(Hashtable map)
    {
        // A null map arrives from action_train_pop_callback; in that case the count from the
        // previous heal click is reused.
        if (map != null && map.ContainsKey("num_lb"))
        {
            // The label text can contain thousands separators, e.g. "1,250" becomes 1250 before
            // parsing.
            m_heal_num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
        }

        CityWallDetail detail =  CityWallModel.GetCityWallWoundedDetail(m_last_troop_id);
        // Asking for more than can be healed opens the resource shortage path, which shows the
        // first requirement that fails for this count.
        if (m_heal_num > detail.m_max_train_num)
        {
            Hashtable hash_table = new Hashtable();
            hash_table.Add("train_num", m_heal_num);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_lack_btn"), hash_table);
            yield break;
        }

        // The zero check comes after the max check here, the reverse of the order in the instant
        // heal handler.
        if (m_heal_num == 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10009));
            yield break;
        }

        // When the queue is busy, the message label depends on whether a heal is already running;
        // if the building lookup fails, the id text stands in for its name.
        if (!CityWallModel.IsHealAvailable())
        {
            int escKey = 34035;
            if (CityWallModel.IsHealing())
                escKey = 34045;
            DocmBaseData.Building building_info;
            building_info = new DocmBaseData.Building();
            if (!DocmData.TryBuildingById(36, ref building_info))
            {
                building_info.name = "36";
            }
            SetMaxQueueErrorWindow(DocmData.GetEscLabel(escKey,building_info.name));
            yield break;
        }

        // A nonzero error code ends the handler with the window left open.
        MdNetParam mdnp = CityWallModel.RequestHeal(m_last_troop_id, m_heal_num);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err = NetProtocol.GetErrCode(mdnp, true);
        if (err != 0)
        {
            yield break;
        }

        // On success this window closes first, then Citywall is either reopened or told through
        // its callback, depending on the heal time the model returns.
        MsgManager.Broadcast(MsgHelper.Action("CitywallHeal", "action_close"), null);
        Hashtable temp_hash = new Hashtable();

        if (CityWallModel.GetRealHealTime(m_last_troop_id, 10) == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_open"), temp_hash);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_train_or_heal_callback"), temp_hash);
        }

    }

    private IEnumerator action_instant_heal_btn(Hashtable map)
    {
        // The map must contain num_lb here, since it is read without a check.
        int num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
        if (num == 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10009));
            yield break;
        }

        CityWallDetail detail = CityWallModel.GetCityWallWoundedDetail(m_last_troop_id);
        if (num > detail.m_max_train_num)
        {
            // Over the max, the window is reopened through the resource callback and then an error
            // is shown.
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"), new Hashtable());
            SetErrorWindow(DocmData.GetErrorDesc(10219));
            yield break;
        }

        // The request is built only to read its gem cost from key5; it is not sent here, and the
        // callback builds it again.
        MdNetParam mdnp = CityWallModel.RequestInstantHeal(m_last_troop_id, num);
        int need_gem = (int)mdnp.m_params["key5"];
        // Costs below the reminder threshold skip the confirmation and go straight to the
        // callback; larger costs go through ConsumeRemind, which uses the same callback action.
        if (need_gem < DataUtil.GetConsumeRemind())
        {
            Hashtable hash_table = new Hashtable();
            hash_table.Add("citywall_num", num);
            MsgManager.Broadcast(MsgHelper.Action("CitywallHeal", "action_instant_heal_btn_callback"), hash_table);
            yield break;
        }

        string action = MsgHelper.Action("CitywallHeal", "action_instant_heal_btn_callback");
        Hashtable hash_param = new Hashtable();
        hash_param.Add("citywall_num", num);
        string content = DocmData.GetLabel(16028);
        MdUtil.ConsumeRemind(action, content, hash_param, string.Empty, string.Empty, string.Empty);
    }

    private IEnumerator action_instant_heal_btn_callback(Hashtable hash_param)
    {
        // Defaults to 0 when the count is missing, and that value is still sent.
        int num = 0;
        if (hash_param.Contains("citywall_num"))
        {
            num = (int)hash_param["citywall_num"];
        }
        MdNetParam mdnp = CityWallModel.RequestInstantHeal(m_last_troop_id, num);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err = NetProtocol.GetErrCode(mdnp, true);
        if (err != 0)
        {
            // On failure the heal window is reopened for the same troop.
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"), new Hashtable());
            yield break;
        }

        MsgManager.Broadcast(MsgHelper.Action("CitywallHeal", "action_close"), null);
        Hashtable temp_hash = new Hashtable();

        MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_train_or_heal_callback"), temp_hash);
        
    }

    private IEnumerator action_speed_up_btn(Hashtable hash_param)
    {
        Hashtable hash_table = new Hashtable();
        CityWallTrain train_info = CityWallModel.GetTraining();
        // Prefers the training action; an id of 0 means none is running, so the healing action is
        // used instead.
        long actionId = train_info.m_action_id;
        if (actionId == 0)
        {
            actionId = CityWallModel.GetHealing().m_action_id;
        }
        hash_table.Add("action_id", actionId);
        hash_table.Add("action_callback", MsgHelper.Action(m_cur_plugin, "action_speed_up_callback"));
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), hash_table);
        yield break;
    }

    private IEnumerator action_speed_up_callback(Hashtable hash_param)
    {
        Hashtable hash_table = new Hashtable();
        // After a speed-up both Citywall and this heal window are reopened for the same troop.
        hash_table.Add("troop_id", m_last_troop_id);
        MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_open"), hash_table);
        MsgManager.Broadcast(MsgHelper.Action("CitywallHeal", "action_open"), hash_table);
        yield break;
    }

    /// <summary>
    /// Builds the queue-full popup with a gem price for the running wall action; if neither
    /// training nor healing is running, no popup appears.
    /// </summary>
    private void SetMaxQueueErrorWindow(string content)
    {

        CityWallTrain train = CityWallModel.GetTraining();
        if (train.m_action_id == 0)
        {
            train = CityWallModel.GetHealing();
            if (train.m_action_id == 0)
            {
                return;
            }
        }
        ActionDetail actionDetail =  ActionModel.GetActionDetail(train.m_action_id, 4);
        // Remaining seconds are the action's end time minus the game clock, e.g. an end of 1000 at
        // time 400 gives 600 seconds, which TimeToGem converts to a gem price.
        int timeLabel = (int)(actionDetail.m_time_end - TimerManager.GameTime());
        m_cost_gems = DataUtil.TimeToGem(timeLabel);
        Hashtable hash_table = new Hashtable();
        hash_table.Add("recommend_desc", content);
        hash_table.Add("speed_up_callback", MsgHelper.Action(m_cur_plugin, "action_train_pop_callback"));
        hash_table.Add("cost_gems", m_cost_gems);
        MsgManager.Broadcast(MsgHelper.Action("TroopTrainingPop", "action_open"), hash_table);
    }

    /// <summary>
    /// Spends the gem price stored by SetMaxQueueErrorWindow, so that popup must have run first.
    /// </summary>
    private IEnumerator action_train_pop_callback(Hashtable hash_param)
    {
        CityWallTrain train = CityWallModel.GetTraining();
        if (train.m_action_id == 0)
        {
            train = CityWallModel.GetHealing();
        }
        // With no running action, no request is sent and the heal is simply tried again.
        if (train.m_action_id != 0)
        {
            MdNetParam mdnp = ActionModel.RequestGemSpeedUp(train.m_action_id, m_cost_gems);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int err = NetProtocol.GetErrCode(mdnp, true);
            if (err != 0)
            {
                yield break;
            }

        }
        // Re-runs action_heal_btn with a null map, so it heals the count from the earlier click.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_heal_btn"), null);

    }

    private void SetErrorWindow(string content, int status = 0)
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("status", status);
        hash_param.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash_param);
    }

    public IEnumerator action_lack_btn(Hashtable map)
    {
        // Defaults to 1 when no count is passed.
        int heal_num = 1;

        if (map.ContainsKey("train_num"))
        {
            heal_num = (int)map["train_num"];
        }

        CityWallDetail detail =  CityWallModel.GetCityWallWoundedDetail(m_last_troop_id);


        // Requirements are rechecked against the requested count; only the first unmet one opens
        // the Resource window, which also gets the full list scaled to the count.
        for (int i = 0; i < detail.m_requirement.Count; i++)
        {
            Requirement data = detail.m_requirement[i];

            data = CityWallModel.UpdateRequirementMeet(data, heal_num);

            if (data.m_meeted == false)
            {
                Hashtable hash_table = new Hashtable();
                hash_table.Add("resource_id", data.m_id);

                hash_table.Add("require_dic", DataUtil.GetRequireResourceIdList(detail.m_requirement, heal_num, false));
                hash_table.Add("resource_callback", MsgHelper.Action(m_cur_plugin, "action_resource_callback"));

                MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), hash_table);
                // The loop stops after the first unmet requirement, so at most one Resource window
                // opens per call.
                break;
            }
        }

        yield break;
    }

    /// <summary>
    /// Returning from the Resource window reopens this heal window for the same troop.
    /// </summary>
    private IEnumerator action_resource_callback(Hashtable map)
    {

        Hashtable hash_table = new Hashtable();
        hash_table.Add("troop_id", m_last_troop_id);
        MsgManager.Broadcast(MsgHelper.Action("CitywallHeal", "action_open"), hash_table);

        yield break;
    }

    private IEnumerator action__d_resource_item(Hashtable map)
    {
        Transform go_transform = (Transform)map["button"];
        // The first parameter encoded in the clicked button's name is taken as an index into the
        // requirement list.
        System.Collections.Generic.List<string> names_list = Util.GetParamList(go_transform.name);
        if (names_list.Count > 0)
        {
            int index = int.Parse(names_list[0]);
            CityWallDetail detail = CityWallModel.GetCityWallWoundedDetail(m_last_troop_id);
            Requirement data = detail.m_requirement[index];

            Hashtable hash_table = new Hashtable();
            hash_table.Add("resource_id", data.m_id);

            // The current count is read from num_lb, so the map must contain it along with button.
            int num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
            hash_table.Add("require_dic", DataUtil.GetRequireResourceIdList(detail.m_requirement, num, false));
            hash_table.Add("resource_callback", MsgHelper.Action(m_cur_plugin, "action_resource_callback"));
            MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), hash_table);

        }
        yield break;
    }

    private IEnumerator action_black_bg(Hashtable map)
    {
        // A tap on the background sends this plugin's own close action.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }
}
