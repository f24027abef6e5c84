/*
 * Controls the window for training the wall troop given by "troop_id". On open it looks up that
 * troop's brief, detail and space data in CityWallModel and passes them to the view in the same
 * map. The button handlers check the requested amount, send training, instant-training or gem
 * speed-up requests through NetProtocol.SyncRequest, and send actions to other windows through
 * MsgManager. State is shared across calls: m_last_troop_id from the last open is used by every
 * later handler, and m_train_num keeps the last amount so a retry with a null map can reuse it.
 * m_cost_gems is set when the queue-full popup is shown and is spent by that popup's callback, so
 * the popup must come first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CitywallTrainCtl : WindowBaseCtl
{
    /// <summary>
    /// Set from "cur_status" when the window opens and given back to the view. It is also sent as
    /// "train_status" when the Citywall window is reopened. It stays 0 until a caller supplies a
    /// status.
    /// </summary>
    private int m_troop_status = 0;
    /// <summary>
    /// Last amount parsed by action_train_btn. It is kept so that a call with a null map, sent
    /// after a successful speed-up, trains the same amount again.
    /// </summary>
    private int m_train_num = 0;
    /// <summary>
    /// Gem price worked out by SetMaxQueueErrorWindow from the time left on the running action.
    /// action_train_pop_callback later spends it, so its value is only current after the popup has
    /// been shown.
    /// </summary>
    private int m_cost_gems = 0;
    /// <summary>
    /// Until an open supplies "troop_id", every handler passes -1 to CityWallModel and puts -1 in
    /// the maps it sends.
    /// </summary>
    private int m_last_troop_id = -1;


    #region frame_function
    //===================================================
    //
    //                      Frame Function
    //
    //===================================================
    /// <summary>
    /// 打开时的函数
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public override IEnumerator action_open(Hashtable hash_param)
    {
        // The base open must finish before the object is activated and the view is rendered.
        yield return StartCoroutine(base.action_open(hash_param));
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Without "troop_id" nothing is looked up, so the map reaches RenderView without "brief",
        // "detail" or "space".
        if (hash_param.ContainsKey("troop_id"))
        {
            m_last_troop_id = (int)hash_param["troop_id"];
            CityWallBrief brief = CityWallModel.GetCityWallBrief(m_last_troop_id);
            AddParam(hash_param, "brief", brief);
            
            CityWallDetail detail = CityWallModel.GetCityWallDetail(m_last_troop_id);
            AddParam(hash_param, "detail", detail);

            CityWallSpace space = CityWallModel.GetSpace();
            AddParam(hash_param, "space", space);

            // A status from the caller replaces the stored one. Otherwise the stored value is sent
            // again. Reopens such as action_resource_callback pass only "troop_id", so the status
            // survives them.
            if (hash_param.Contains("cur_status"))
            {
                m_troop_status = (int)hash_param["cur_status"];
            }
            AddParam(hash_param, "cur_status", m_troop_status);
        }
        RenderView(hash_param);
    }


    /// <summary>
    /// 关闭时的函数
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public override IEnumerator action_close(Hashtable hash_param)
    {
        // Closing has no logic of its own and only forwards the map to the view.
        RenderView(hash_param);
        yield break;
    }

    #endregion

    /// <summary>
    /// 关闭窗口返回troop界面
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator action_close_btn(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    /// <summary>
    /// 点击troop 图标的响应方法
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator action_item_icon_btn(Hashtable map)
    {
        // A click on the icon is turned into the stats action with an empty map, which that
        // handler clears and fills anyway.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_item_stats_btn"), (new Hashtable()));

        yield break;
    }

    /// <summary>
    /// 查看troop详细信息
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator action_item_stats_btn(Hashtable map)
    {
        // Clears the parameters of an earlier render before the troop id is added for the view.
        ClearParam(map);
        // The view's view_item_stats_btn casts this "troop_id" entry to int when it opens the
        // troop detail window.
        AddParam(map, "troop_id", m_last_troop_id);
        RenderView(map);

        yield break;
    }


    /// <summary>
    /// 训练troop统一处理
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator action_train_btn(Hashtable map)
    {
        // Reopening after a speed-up broadcasts with a null map, which is treated as having no
        // "num_lb". Without "num_lb", the amount from the last click is used again.
        if (map != null && map.ContainsKey("num_lb"))
        {
            // The text with commas is turned into a long, then into a string, then parsed as an
            // int. For example "1,250" becomes 1250. A value outside the int range makes int.Parse
            // throw.
            m_train_num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
        }
        CityWallDetail detail = CityWallModel.GetCityWallDetail(m_last_troop_id);
        // An amount above the model's limit goes to action_lack_btn with that amount, so the
        // missing resources are shown and no request is sent.
        if (m_train_num > detail.m_max_train_num)
        {
            Hashtable hash_param = new Hashtable();
            hash_param.Add("train_num", m_train_num);
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_lack_btn"), hash_param);
            yield break;
        }
        else if (m_train_num == 0)
        {
            //训练数量错误
            SetErrorWindow(DocmData.GetErrorDesc(10009));
            yield break;
        }

        // When the queue is busy, the popup text is label 34035, or 34045 if healing is what
        // occupies the queue. In both cases the text is formatted with the name of the building
        // with id 36.
        if (!CityWallModel.IsTrainAvailable())
        {
            int content = 34035;
            if (CityWallModel.IsHealing())
            {
                content = 34045;
            }

            DocmBaseData.Building cw_data;
            cw_data = new DocmBaseData.Building();
            // If the building lookup fails, the id text "36" stands in as the name, so the label
            // can still be formatted.
            if (!DocmData.TryBuildingById(36, ref cw_data))
            {
                cw_data.name = "36";
            }
            SetMaxQueueErrorWindow(DocmData.GetEscLabel(content, cw_data.name));
            yield break;
        }

        // The request is built and then awaited. The error code is only valid after SyncRequest
        // has finished.
        MdNetParam mdnp = CityWallModel.RequestTrain(m_last_troop_id, m_train_num);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp);
        // On any error the handler asks action_resource_callback to reopen the window, which
        // reloads the troop data.
        if (err_code != (int)ERR_CODE.SUCCESS)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"), new Hashtable());
            yield break;
        }
        // On success this window closes and the Citywall window is told the status is TIAN_QI. The
        // training sound plays after that.
        MsgManager.Broadcast(MsgHelper.Action("CitywallTrain", "action_close"), new Hashtable());
        Hashtable ah = new Hashtable();
        ah.Add("status", (int)Enum_Citywall.TIAN_QI);
        MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_train_or_heal_callback"), ah);
        //音乐
        MusicManager.Play(Enum_Music.xunlian_1.ToString(), false, 1.0f, false);
        yield break;
    }

    #region 即时训练

    /// <summary>
    /// 点击即时训练按钮
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator action_instant_train_btn(Hashtable map)
    {
        // This path requires "num_lb" in the map. It does not update m_train_num, so a later retry
        // of normal training does not see this amount.
        int train_num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
        if (train_num == 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10009));
            yield break;
        }

        CityWallDetail detail = CityWallModel.GetCityWallDetail(m_last_troop_id);
        // Too large an amount reopens the window with fresh data and shows error 10219. No request
        // is made.
        if (train_num > detail.m_max_train_num)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"), new Hashtable());
            
            SetErrorWindow(DocmData.GetErrorDesc(10219));//资源不足

            yield break;
        }

        // The request is only built here so its "key5" parameter can be compared with the reminder
        // limit. It is not sent; the callback builds and sends its own request.
        MdNetParam mdnp = CityWallModel.RequestInstantTrain(m_last_troop_id, train_num);

        // Below the limit the callback is triggered at once. Otherwise MdUtil.ConsumeRemind shows
        // label 16027 with the same callback and amount, so confirming leads to the same request.
        if ((int)(mdnp.m_params["key5"]) < DataUtil.GetConsumeRemind())
        {
            Hashtable ah = new Hashtable();
            ah.Add("citywall_num", train_num);
            MsgManager.Broadcast(MsgHelper.Action("CitywallTrain", "action_instant_train_btn_callback"), ah);
        }
        else
        {
            string action_callback = MsgHelper.Action("CitywallTrain", "action_instant_train_btn_callback");
            Hashtable hash_param = new Hashtable();
            hash_param.Add("citywall_num", train_num);
            string content = DocmData.GetLabel(16027);
            MdUtil.ConsumeRemind(action_callback, content, hash_param);
        }
    }

    /// <summary>
    /// 点击即时训练按钮,回调
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    IEnumerator action_instant_train_btn_callback(Hashtable hash_param)
    {
        int train_num = 0;
        // A missing "citywall_num" leaves the amount at 0, and this callback does not check for
        // zero before sending.
        if (hash_param.Contains("citywall_num"))
        {
            train_num = (int)hash_param["citywall_num"];
        }
        
        MdNetParam mdnp = CityWallModel.RequestInstantTrain(m_last_troop_id, train_num);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp);
        if (err_code != (int)ERR_CODE.SUCCESS)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_resource_callback"), new Hashtable());
            yield break;
        }
        MsgManager.Broadcast(MsgHelper.Action("CitywallTrain", "action_close"), new Hashtable());
        Hashtable ah = new Hashtable();
        // After success the Citywall window is reopened with the TIAN_QI status and the stored
        // troop status. The training sound plays after that.
        ah.Add("citywall_status", (int)Enum_Citywall.TIAN_QI);
        ah.Add("train_status", m_troop_status);
        MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_open"), ah);
        //音乐
        MusicManager.Play(Enum_Music.xunlian_1.ToString(), false, 1.0f, false);
        
    }

    #endregion



    /// <summary>
    /// 查看正在进行加速
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    IEnumerator action_speed_up_btn(Hashtable hash_param)
    {
        Hashtable hash = new Hashtable();

        // The running training action is used first. If its id is 0, the healing action is used.
        // The SpeedUp window is told to call action_speed_up_callback when it is done.
        long action_id = CityWallModel.GetTraining().m_action_id;
        if (action_id == 0)
        {
            action_id = CityWallModel.GetHealing().m_action_id;
        }
        hash.Add("action_id", action_id);
        hash.Add("action_callback", MsgHelper.Action(m_cur_plugin, "action_speed_up_callback"));
        MsgManager.Broadcast(MsgHelper.Action("SpeedUp", "action_open"), hash);
        yield break;
    }

    IEnumerator action_speed_up_callback(Hashtable hash_param)
    {
        // The map carries "train_status", not "cur_status". action_open therefore keeps
        // m_troop_status and reloads data for m_last_troop_id.
        Hashtable ah = new Hashtable();
        ah.Add("troop_id", m_last_troop_id);
        ah.Add("train_status", m_troop_status);
        MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_open"), ah);
        MsgManager.Broadcast(MsgHelper.Action("CitywallTrain", "action_open"), ah);
        yield break;
    }

    /// <summary>
    /// Shows the queue-full popup with a price for speeding up the running action. The button on
    /// that popup leads to action_train_pop_callback.
    /// </summary>
    private void SetMaxQueueErrorWindow(string content)
    {
        CityWallTrain cw_train = CityWallModel.GetTraining();
        // If neither training nor healing has an action, no popup is shown and m_cost_gems keeps
        // its old value, so the click just ends.
        if (cw_train.m_action_id == 0)
        {
            cw_train = CityWallModel.GetHealing();
            if (cw_train.m_action_id == 0)
            {
                return;
            }
        }
        
        ActionDetail ad = ActionModel.GetActionDetail(cw_train.m_action_id,(int)Enum_Action_Type.CITYWALL);
        // Seconds left are the action's end time minus the game time. For example, end 1000 and
        // now 940 gives 60 seconds for TimeToGem.
        int second = (int)(ad.m_time_end - TimerManager.GameTime());
        m_cost_gems = DataUtil.TimeToGem(second);

        Hashtable hash_param = new Hashtable();
        hash_param.Add("recommend_desc", content);
        hash_param.Add("speed_up_callback", MsgHelper.Action(m_cur_plugin, "action_train_pop_callback"));
        hash_param.Add("cost_gems", m_cost_gems);
        MsgManager.Broadcast(MsgHelper.Action("TroopTrainingPop", "action_open"), hash_param);
    }

    /// <summary>
    /// 弹出队列满提示点击加速回调
    /// </summary>
    IEnumerator action_train_pop_callback(Hashtable hash_param)
    {
        //请求加速 然后加速成功回调里调用训练协议
        CityWallTrain cw_train = CityWallModel.GetTraining();
        // Same fallback as when the popup was built: the training action first, then healing.
        if (cw_train.m_action_id == 0)
        {
            cw_train = CityWallModel.GetHealing();
        }

        // If no action exists, no speed-up is sent and training is tried again directly.
        if (cw_train.m_action_id != 0)
        {
            MdNetParam mdnp = ActionModel.RequestGemSpeedUp(cw_train.m_action_id, m_cost_gems);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int err_code = NetProtocol.GetErrCode(mdnp);
            if (err_code != (int)ERR_CODE.SUCCESS)
            {
                // A failed speed-up stops here and training is not retried.
                yield break;
            }
        }
        // The null map makes action_train_btn reuse m_train_num from the click that led to the
        // popup.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_train_btn"), null);
    }

    /// <summary>
    /// 状态引导方法
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    public IEnumerator action_guide_btn(Hashtable map)
    {
        // The guide parameters come from the name of the button's fourth ancestor. Item [0] is the
        // guide type, [1] an id and [2] a level. Fewer than three items, or items that are not
        // numbers, make the lookups or int.Parse throw.
        Transform guide_root_trans = (Transform)map["button"];
        List<string> stbPare = Util.GetParamList(guide_root_trans.parent.parent.parent.parent.name);


        int quest_guide_type = int.Parse(stbPare[0]);
        int level = int.Parse(stbPare[2]);

        // Type 8 maps to 103. Types 7 and 31 map to 100 at level 0 and to 101 otherwise. Any other
        // type maps to -1. For example ["7","5","0"] gives 100.
        switch (int.Parse(stbPare[0]))
        {
            case 8:
                quest_guide_type = 103;
                break;
            case 7:
                if (level == 0)
                {
                    quest_guide_type = 100;
                }
                else
                {
                    quest_guide_type = 101;
                }
                break;
            case 31:
                if (level == 0)
                {
                    quest_guide_type = 100;
                }
                else
                {
                    quest_guide_type = 101;
                }
                break;
            default:
                quest_guide_type = -1;
                break;
        }

        int id = int.Parse(stbPare[1]);
        // For 100 and 101 the parsed id is a building type and is replaced by that type's building
        // id.
        if (quest_guide_type == 100 || quest_guide_type == 101)
        {
            id = BuildingModel.GetBuildingAttrByType(id).m_id;
        }
        // Type 100 becomes 150 when GetConstructBuildingPos returns a position other than -1 for
        // that building.
        if (quest_guide_type == 100)
        {
            int rem_pos = BuildingModel.GetConstructBuildingPos(id);
            if (rem_pos != -1)
            {
                quest_guide_type = 150;
            }
        }
        Hashtable hash_param = new Hashtable();
        hash_param.Add("quest_guide_type", quest_guide_type);
        hash_param.Add("id", id);
        MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_open"), hash_param);
        // The guide opens first, then this window closes.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// The status defaults to 0 and is sent to the Error window together with the text.
    /// </summary>
    private void SetErrorWindow(string content, int status = 0)
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("status", status);
        hash_param.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash_param);
    }


    /// <summary>
    /// 补充条件
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    public IEnumerator action_lack_btn(Hashtable map)
    {
        //主要用于批量操作应对不足物品
        int train_num = 1;

        // Without "train_num" the requirements are checked for an amount of 1.
        if (map.ContainsKey("train_num"))
        {
            train_num = (int)map["train_num"];
        }

        CityWallDetail detail = CityWallModel.GetCityWallDetail(m_last_troop_id);

        // Each requirement is checked again for the amount. The first unmet one opens the Resource
        // window with the full list for that amount, and the loop then stops. If every requirement
        // is met, nothing opens.
        for (int i = 0; i < detail.m_requirement.Count; i++)
        {
            Requirement req = detail.m_requirement[i];
            //判断逻辑为，如果有超出数量限制也要更新
            req = CityWallModel.UpdateRequirementMeet(req, train_num);
            if (req.m_meeted == false)
            {
                Hashtable ah = new Hashtable();
                ah.Add("resource_id", req.m_id);
                ah.Add("require_dic", DataUtil.GetRequireResourceIdList(detail.m_requirement, train_num));
                // When the Resource window finishes, it calls action_resource_callback, which
                // reopens this window.
                ah.Add("resource_callback", MsgHelper.Action(m_cur_plugin, "action_resource_callback"));
                MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), ah);
                break;
            }
        }
        yield break;
    }

    IEnumerator action_resource_callback(Hashtable map)
    {
        // Only "troop_id" is sent, so action_open reloads brief, detail and space and keeps the
        // stored status.
        Hashtable hash_param = new Hashtable();
        hash_param.Add("troop_id", m_last_troop_id);
        MsgManager.Broadcast(MsgHelper.Action("CitywallTrain", "action_open"), hash_param);
        yield break;
    }


    /// <summary>
    /// 弹出引导信息
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator action__d_requirement_item(Hashtable map)
    {
        Transform btn_trans = (Transform)map["button"];
        // The requirement index is the first parameter in the clicked row's name, which the view's
        // SetRequirementValue adds as a prefix. An index outside the list throws.
        List<string> stbPare = Util.GetParamList(btn_trans.name);
        if (stbPare.Count > 0)
        {
            int index = int.Parse(stbPare[0]);
            CityWallDetail detail = CityWallModel.GetCityWallDetail(m_last_troop_id);
            Requirement req = detail.m_requirement[index];

            Hashtable ah = new Hashtable();
            ah.Add("resource_id", req.m_id);
            // The amount comes from "num_lb" in the map. Unlike action_lack_btn, this passes true
            // to GetRequireResourceIdList.
            int train_num = int.Parse(Util.CommaStringToLongValue((string)map["num_lb"]).ToString());
            ah.Add("require_dic", DataUtil.GetRequireResourceIdList(detail.m_requirement, train_num, true));
            ah.Add("resource_callback", MsgHelper.Action(m_cur_plugin, "action_resource_callback"));
            MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), ah);
        }
        yield break;
    }




    /// <summary>
    /// 点击关闭显示的view
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator action_black_bg(Hashtable map)
    {
        // The background click closes this window with a null map.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        yield break;
    }
}
