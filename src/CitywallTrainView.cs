/*
 * Draws the training window for one wall troop. view_init prepares the named widgets, two tab
 * groups and the list templates once. view_open takes brief, detail and space from the map and
 * stops quietly if any is missing; otherwise it shows the window, fills the troop info and builds
 * either the list of blocking conditions or the resource list, depending on the requirement
 * status. On the resource path the slider and the amount input are linked: a slider change updates
 * the input, time, requirement rows and gem price, while a submitted input updates only the slider
 * and time. m_troop_detail is shared by these methods; its m_max_train_num is lowered in place to
 * the free space, and it is reloaded on each requirement update.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;


public class CitywallTrainView : WindowBaseView
{
    /// <summary>
    /// May be missing, so both close paths check for null and fall back to deactivating the root.
    /// </summary>
    private UIPlayTween play_tween;
    /// <summary>
    /// Switches between the lacking-resources panel and the lacking-conditions panel.
    /// </summary>
    private TabGroup tab_requirements_status_group = new TabGroup();
    /// <summary>
    /// Switches the train button between its trainable look and its lacking look.
    /// </summary>
    private TabGroup tab_train_btn_status_group = new TabGroup();

    //资源消耗
    private GameObject resource_list_obj;
    /// <summary>
    /// Template names are appended to m_item_path when loaded in view_init.
    /// </summary>
    private string resource_item_name = "requirement_item";
    private InstantianObjList m_resource_list_inst = new InstantianObjList();
	
	//依赖条件
	private GameObject rely_list_obj;
    private string rely_item_name = "rely_requirement_item";
    private InstantianObjList m_rely_list_inst = new InstantianObjList();

    /// <summary>
    /// Taken from "cur_status" on open and sent back when closing or opening troop details. It
    /// keeps its old value if the key is missing.
    /// </summary>
    private int m_cur_status;

    /// <summary>
    /// Names handed to m_ui_container.Prepare before any widget lookup in view_init.
    /// </summary>
    private string[] needAddWidgetObj = new string[]{
                                      "train_defense_lack_resources_status",
                                      "train_defense_lack_rely_status",
                                      "can_train_status",
                                      "lack_resources_status",
                                      "resource_req_panel",
                                      "resource_req_list",

                                      "item_icon_root",
                                      "info_root",
                                      "train_defense_input",
                                      "train_defense_slider",
                                      "train_time",
                                      "meet_status_root",
                                      "guide_status_root",
                                      "rely_info_root",
                                      "center_root",
                                      };



    /// <summary>
    /// Set in view_open and reassigned from CityWallModel each time the resource rows are
    /// refreshed.
    /// </summary>
    private CityWallDetail m_troop_detail;
    private CityWallSpace m_space;

    /// <summary>
    /// Builds and lays out one row per requirement in "resource_req_list".
    /// </summary>
    private ObjInstantian m_resource_obj = new ObjInstantian();


    /// <summary>
    /// Points at the requirement list of the current detail, which is refreshed along with it.
    /// </summary>
    private List<Requirement> m_requirement_list = new List<Requirement>();
    #region frame_function
    //===================================================
    //
    //                      Frame Function
    //
    //===================================================
    /// <summary>
    /// 初始化函数
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public override void view_init(Hashtable map)
    {
        // Widgets are prepared first; the tab groups and lists below look them up by name.
        play_tween = this.m_trans.GetComponent<UIPlayTween>();
        this.m_ui_container.Prepare(needAddWidgetObj);
        tab_requirements_status_group.AddTab(m_ui_container["train_defense_lack_resources_status"].transform);
        tab_requirements_status_group.AddTab(m_ui_container["train_defense_lack_rely_status"].transform);

        tab_train_btn_status_group.AddTab(m_ui_container["can_train_status"].transform);
        tab_train_btn_status_group.AddTab(m_ui_container["lack_resources_status"].transform);

        resource_list_obj = (GameObject)ResourceManager.Load(m_item_path + resource_item_name);
		
		rely_list_obj = (GameObject)ResourceManager.Load(m_item_path + rely_item_name);
        // The list of conditions is placed under "rely_req_panel" and "rely_req_list" and uses the
        // "rely_requirement_item" template.
        m_rely_list_inst.Init(m_ui_container["rely_req_panel"].transform, m_ui_container["rely_req_list"].transform, rely_list_obj, 72, 0);
        
        m_resource_obj.Init(m_ui_container["resource_req_list"].transform, 60f, 224f, 3, false);
    }
    /// <summary>
    /// 打开函数
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public override IEnumerator view_open(Hashtable hash_param)
    {
        // Each check stops the open before anything is shown, so a map from an open without
        // "troop_id" leaves the window hidden.
        if (!hash_param.ContainsKey("brief"))
        {
            yield break;
        }
        CityWallBrief citywall_brief = (CityWallBrief)hash_param["brief"];
        
        if (!hash_param.ContainsKey("detail"))
        {
            yield break;
        }
        m_troop_detail = (CityWallDetail)hash_param["detail"];

        if (!hash_param.ContainsKey("space"))
        {
            yield break;
        }
        if (hash_param.ContainsKey("cur_status"))
        {
            m_cur_status = (int)hash_param["cur_status"];
        }
        m_space = (CityWallSpace)hash_param["space"];

        // The root is activated before the tween plays forward, so the tween runs on a visible
        // object.
        Util.SetActive(m_trans, true);
        play_tween.Play(true);

        //背景常驻
        IconCtrl.LoadIcon(m_ui_container["center_root"]["add_exp_bg"]["bg_paper"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 32));

        // Both calls read m_troop_detail, which must already be set from the map above.
        SetTroopBasicInfo(citywall_brief);
        SetRequirementsStatus();
       
    }


    /// <summary>
    /// 关闭的函数，灭帧用于view上的监听
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public override IEnumerator view_close(Hashtable hash_param)
    {
        // Playing the tween backward hides the window; without a tween the root is simply
        // deactivated.
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }
    #endregion

    #region action_function
    //===================================================
    //
    //                      action Function
    //
    //===================================================
    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator view_close_btn(Hashtable map)
    {
         
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        // Reopens the Citywall window with "re_position" false and the status this window was
        // opened with.
        Hashtable hash_param = new Hashtable();
        hash_param.Add("re_position", false);
        hash_param.Add("train_status",m_cur_status);
        MsgManager.Broadcast(MsgHelper.Action("Citywall", "action_open"), hash_param);
        yield break;
    }

    /// <summary>
    /// 点击训练troop图标
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator view_item_stats_btn(Hashtable map)
    {
        // The controller's action_item_stats_btn supplies this value; the cast throws if the key
        // is missing.
        int troop_id = (int)map["troop_id"];

        Hashtable ah = new Hashtable();
        ah.Add("troop_id",troop_id);
        ah.Add("cur_status", m_cur_status);
        MsgManager.Broadcast(MsgHelper.Action("CitywallTroopDetail", "action_open"), ah);
        yield break;
    }


    /// <summary>
    /// 统一的训练按钮
    /// </summary>
    /// <param name="map"></param>
    /// <returns></returns>
    IEnumerator view_train_btn(Hashtable map)
    {
        yield break;
    }



    #endregion
    #region private_function
    //===================================================
    //
    //                      private Function
    //
    //===================================================
    /// <summary>
    /// 设置troop基本信息
    /// </summary>
    /// <param name="brief"></param>
    private void SetTroopBasicInfo(CityWallBrief brief)
    {
        m_ui_container["item_icon_root"]["item_icon_sp"].icon = brief.m_icon_name;
        m_ui_container["info_root"]["item_name"].text = brief.m_name;
        m_ui_container["info_root"]["item_type"].text = DocmData.GetLabel(34001)
                                                            + m_troop_detail.m_attribute.m_category_desc;
        m_ui_container["info_root"]["item_force"].text = DocmData.GetLabel(34005)
                                                            + m_troop_detail.m_attribute.m_force;
        
        //战士的优势 与 劣势不显示字符串和
        if (string.IsNullOrEmpty(m_troop_detail.m_attribute.m_strong_vs))
        {
            // An empty strength text hides that row. The weakness row is always shown, even with
            // empty text.
            m_ui_container["info_root"]["item_strong"].active = false;
        }
        else
        {
            m_ui_container["info_root"]["item_strong"].active = true;
            m_ui_container["info_root"]["item_strong"].text = DocmData.GetLabel(34003)
                                                                + m_troop_detail.m_attribute.m_strong_vs;
        }

        m_ui_container["info_root"]["item_weak"].text = DocmData.GetLabel(34004)
                                                        + m_troop_detail.m_attribute.m_weak_vs;
    }

    /// <summary>
    /// 设置训练资源条件
    /// </summary>
    private void SetRequirementsStatus()
    {
        //条件保护不足
        if (m_troop_detail.m_requirement_status == (int)Enum_Citywall_Requirement.LACK_PROTECT)
        {
            // A LACK_PROTECT status shows the panel of blocking conditions. NOT_MET matches
            // neither branch, so no tab is switched and no list is built.
            tab_requirements_status_group.SetTab(m_ui_container["train_defense_lack_rely_status"].transform);
            SetRelyRequirementList();
        }
        else if (m_troop_detail.m_requirement_status != (int)Enum_Citywall_Requirement.NOT_MET)
        {
            tab_requirements_status_group.SetTab(m_ui_container["train_defense_lack_resources_status"].transform);
            SetResourceRequirementList();
        }
    }


    //依赖任务条件
    private void SetRelyRequirementList()
    {
        List<Transform> inst_list = new List<Transform>();
        m_rely_list_inst.GopInstantiate(m_troop_detail.m_requirement.Count, ref inst_list);//先把依赖全部生出来，然后叫依赖处理差异
        DataUtil.SetRequireListValues(inst_list, m_troop_detail.m_requirement, true);
    }

    private void SetResourceRequirementList()
    {
        float rate = 1.0f;
        // Only the first requirement that is both a limit and a RESOURCE is checked, and the loop
        // stops there. If it is FOOD or STONE and upkeep exceeds production, the default amount is
        // cut to 95%.
        for (int j = 0, n = m_troop_detail.m_requirement.Count; j < n; ++j)
        {
            Requirement req = m_troop_detail.m_requirement[j];
            if (req.m_is_the_limit
                && req.m_type == (int)Enum_Citywall_Requirement_type.RESOURCE)
            {
                if (req.m_id == (int)Enum_Resource.FOOD || req.m_id == (int)Enum_Resource.STONE)
                {
                    if (ResourceModel.GetTotalUpkeep(req.m_id) > ResourceModel.GetTotalProduction(req.m_id))
                    {
                        rate = 0.95f;
                    }
                }
                break;
            }

        }
        // This writes into the shared detail, so SetRequirementValue and TrainInputOverCallBack
        // see the space-capped limit until m_troop_detail is reassigned.
        if (m_troop_detail.m_max_train_num > m_space.m_left)
        {
            m_troop_detail.m_max_train_num = m_space.m_left;
        }

        m_ui_container["train_defense_slider"].sliderValue = 0;

        // With no space left (0 or less) the full tab is shown; the amount is still set up below.
        if (m_space.m_left <= 0)
        {
            m_ui_container["train_full_tab_status"].SetTab();
        }
        else
        {
            m_ui_container["other_tab_status"].SetTab();
        }

        tab_train_btn_status_group.SetTab(m_ui_container["can_train_status"].transform);
        m_ui_container["train_defense_input"].inputCallBack = TrainInputOverCallBack;
        m_ui_container["train_defense_slider"].sliderCallBack = OnTrainSliderChange;
        // Example: a limit of 200 and a rate of 0.95 give 190. The result is then raised to at
        // least 1 and capped at m_max_population_num.
        int max_train_num = (int)(m_troop_detail.m_max_train_num * rate);
        if (max_train_num <= 0)
        {
            max_train_num = 1;
        }
        if (max_train_num > m_troop_detail.m_max_population_num)
        {
            max_train_num = m_troop_detail.m_max_population_num;
        }
        m_ui_container["train_defense_input"].input.value = Util.LongValueToCommaString(max_train_num);
        if (m_troop_detail.m_max_population_num == 0)
        {
            m_ui_container["train_defense_slider"].sliderValue = 0;
        }
        else
        {
            // The slider position is a share of the population limit. For example 190 out of 500
            // gives 0.38. A limit of 0 would divide by zero, so that case sets 0.
            m_ui_container["train_defense_slider"].sliderValue = (max_train_num * 1.0f) / m_troop_detail.m_max_population_num;
        }
        m_ui_container["train_defense_input"].clickable = true;
        // The slider change turns the position back into an amount (round(500 × 0.38) = 190),
        // writes the input, time, rows and gem price. The rows are then rebuilt again from the
        // "num_lb" text.
        OnTrainSliderChange();
        int train_num = 1;
        train_num = (int)Util.CommaStringToLongValue(m_ui_container["train_defense_input"]["num_lb"].text);
        UpdateResourceRequirementList(train_num);
    }

    /// <summary>
    /// 更新耗资，通过num确定真实耗资和时间
    /// </summary>
    /// <param name="num"></param>
    private void UpdateResourceRequirementList(int num)
    {
        //暂时解决方法只能先更新 再实例化
        m_troop_detail = CityWallModel.GetCityWallDetail(m_troop_detail.m_id);

        
        List<Transform> inst_resource_list = new List<Transform>();
        m_requirement_list = m_troop_detail.m_requirement;
        // One row is built per requirement. is_lack is shared by all rows and only turns true, so
        // the final button state shows whether any row so far was lacking.
        m_resource_obj.Instantiate(m_requirement_list.Count, ref inst_resource_list);
        bool is_lack = false;


        for (int i = 0; i < m_requirement_list.Count; i++)
        {
            SetRequirementValue(inst_resource_list[i], i, num, ref is_lack);
        }
        
    }

    private void SetRequirementValue(Transform trans, int index, int num, ref bool is_lack)
    {
        Requirement req = m_troop_detail.m_requirement[index];
        // Only amounts above the training limit are checked again against the model; below it the
        // stored flags are used as they are.
        if (num > m_troop_detail.m_max_train_num)
        {
            req = CityWallModel.UpdateRequirementMeet(req, num);
        }
        // The row index is added as a prefix to the row's name so the controller's
        // action__d_requirement_item can parse it back.
        trans.name = Util.AddParam(index) + trans.name;
        //需要是资源的添加数量
        if (req.m_type == (int)Enum_Citywall_Requirement_type.RESOURCE
            || req.m_type == (int)Enum_Citywall_Requirement_type.OTHER)
        {
            // A limit flag wins over met or unmet, and only one of the three status widgets stays
            // active.
            if (req.m_is_the_limit)
            {
                m_ui_container[trans]["requirement_item_status"]["limit_status"]["Label"].text = Util.LongValueToString(req.m_own);
                m_ui_container[trans]["requirement_item_status"]["limit_status"].active = true;
                m_ui_container[trans]["requirement_item_status"]["meet_status"].active = false;
                m_ui_container[trans]["requirement_item_status"]["not_meet_status"].active = false;
            }
            else if (req.m_meeted)
            {
                m_ui_container[trans]["requirement_item_status"]["meet_status"]["Label"].text = Util.LongValueToString(req.m_own);
                m_ui_container[trans]["requirement_item_status"]["limit_status"].active = false;
                m_ui_container[trans]["requirement_item_status"]["meet_status"].active = true;
                m_ui_container[trans]["requirement_item_status"]["not_meet_status"].active = false;
            }
            else
            {
                //用于判断是否支持训练
                is_lack = true;
                m_ui_container[trans]["requirement_item_status"]["not_meet_status"]["Label"].text = Util.LongValueToString(req.m_own);
                m_ui_container[trans]["requirement_item_status"]["limit_status"].active = false;
                m_ui_container[trans]["requirement_item_status"]["meet_status"].active = false;
                m_ui_container[trans]["requirement_item_status"]["not_meet_status"].active = true;
            }
            m_ui_container[trans]["item_icon_sp"].icon  =  req.m_icon_name;
            
            // Needed amount = ceil(require × num / (reduce + 1)). For example, require 50, num 10
            // and reduce 0.25 give 500 / 1.25 = 400.
            m_ui_container[trans]["need_desc"].text = DocmData.GetLabel(89) + Util.LongValueToString(Util.CeilToLong(req.m_require * num / (req.m_reduce_resource + 1f)));
            UiUtil.SetWidgetLeftRight(m_ui_container[trans]["requirement_item_status"].transform
                                        , m_ui_container[trans]["need_desc"].transform, 0);
        }
        // Instant training is enabled only while no row has been lacking so far.
        if (is_lack)
        {
            m_ui_container["instant_train_btn_root"]["instant_train_btn"].active = false;
            m_ui_container["instant_train_btn_root"]["can_not_instant_train_btn"].active = true;
        }
        else
        {
            m_ui_container["instant_train_btn_root"]["instant_train_btn"].active = true;
            m_ui_container["instant_train_btn_root"]["can_not_instant_train_btn"].active = false;
        }

    }

    /// <summary>
    /// 获取显示优先级
    /// </summary>
    private int GetRequireDisplayOrder(Requirement req)
    {
        // A lower value means higher priority. Unmet requirements get -10000 on top of a type
        // offset. For example, an unmet RELY gives -10006 and a met RESOURCE gives -1.
        int order = 0;

        //优先显示不满足的资源
        if (!req.m_meeted)
        {
            order -= 10000;
        }

        switch (req.m_type)
        {
            case (int)Enum_Citywall_Requirement_type.OTHER:
                break;
            case (int)Enum_Citywall_Requirement_type.RESOURCE:
                order--;
                break;
            case (int)Enum_Citywall_Requirement_type.BUILDING_STATE://基础建筑状态(市政厅，训练所，兵营，医馆)
            case (int)Enum_Citywall_Requirement_type.BUILDING_LEVEL:
                order -= 2;
                break;
            case (int)Enum_Citywall_Requirement_type.TECH_STATE://研究
                order -= 3;
                break;
            case (int)Enum_Citywall_Requirement_type.CITY_WALL://该troop特殊条件
                order -= 5;
                break;
            case (int)Enum_Citywall_Requirement_type.RELY:
                order -= 6;
                break;
            default:
                break;
        }
        return order;
    }

    /// <summary>
    /// 提交训练数量后的回调
    /// </summary>
    private void TrainInputOverCallBack()
    {
        // Commas are removed before parsing. Text that still fails to parse falls back to the
        // training limit. The result is then clamped to between 1 and the population limit. For
        // example, "1,500" with a limit of 1000 gives 1000 and a slider value of 1.0.
        string str = m_ui_container["train_defense_input"].text;
        str = Util.CommaStringToLongValue(str).ToString();
        int num = 0;
        if (string.IsNullOrEmpty(str))
        {
           str = "0";
        }
        if (!int.TryParse(str, out num))
        {
            num = m_troop_detail.m_max_train_num;
        }
        if (num < 1)//禁止输入为0
        {
            num = 1;
        }

        if (num > m_troop_detail.m_max_population_num)
        {
            num = m_troop_detail.m_max_population_num;
        }
        float val = 0;
        if (m_troop_detail.m_max_population_num > 0)
        {
            val = num * 1.0f / m_troop_detail.m_max_population_num;
        }
        m_ui_container["train_defense_slider"].sliderValue = val;
        // The clamped value is written back to the input that just fired, through UIInput.current.
        UIInput.current.value = Util.LongValueToCommaString(num);
        // Unlike a slider change, a submitted input does not refresh the requirement rows or the
        // gem price.
        m_ui_container["train_time"]["time_lb"].text = Util.SecToDHMS(CityWallModel.GetRealTrainTime(m_troop_detail.m_id, num));
        DataUtil.SetBtnInnerInfo(m_ui_container["train_time"].transform);//两行显示时间需要重新对齐
    }


    /// <summary>
    /// 拖动训练数量  联系训练时间 消耗
    /// </summary>
    private void OnTrainSliderChange()
    {
        // The slider position is turned into an amount by rounding limit × position. A zero amount
        // is raised to 1 and then capped, so a limit of 0 still ends at 0, which selects the
        // lacking button tab below.
        int num = Mathf.RoundToInt(m_troop_detail.m_max_population_num * m_ui_container["train_defense_slider"].sliderValue);
        if (num == 0)//禁止拖动到0、
        {
            num = 1;
        }
        if (num > m_troop_detail.m_max_population_num)
        {
            num = m_troop_detail.m_max_population_num;
        }
        m_ui_container["train_defense_input"].input.value = Util.LongValueToCommaString(num);
        m_ui_container["train_time"]["time_lb"].text = Util.SecToDHMS(CityWallModel.GetRealTrainTime(m_troop_detail.m_id, num));
        DataUtil.SetBtnInnerInfo(m_ui_container["train_time"].transform);//两行显示时间需要重新对齐

        // The requirement rows and the gem price are refreshed for the new amount, which also
        // updates the instant-training buttons.
        UpdateResourceRequirementList(num);

        UpdateGemLabel(num);
        if (num > 0)
        {
            tab_train_btn_status_group.SetTab(m_ui_container["can_train_status"].transform);//按钮状态
        }
        else
        {
            tab_train_btn_status_group.SetTab(m_ui_container["lack_resources_status"].transform);//按钮状态
        }
    }

    private void UpdateGemLabel(int cur_num)
    {

        // The gem price for the amount comes from CityWallModel and is shown with comma grouping.
        int gem = CityWallModel.GetTrainGems(m_troop_detail.m_id, cur_num);

        m_ui_container["gem_num"]["gem_lb"].text = Util.LongValueToCommaString(gem);
        DataUtil.SetBtnInnerInfo(m_ui_container["gem_num"].transform);

    }

    #endregion
}
