/*
 * Draws a two-page alliance building screen: page 0 lists war (buff) buildings and page 1 lists
 * resource buildings, and m_cur_page picks which one every switch uses. view_open stores the page
 * and broadcasts an AllianceBuildingMain refresh. view_refresh then broadcasts the group-button
 * action for that page, and its view handler sets the page, button and tab before calling
 * SetAllianceBuildingMainPage. That call rebuilds the construction action rows and starts a
 * half-second timer for them, loads m_building_list and hands the scroll panel one template name
 * per building, then sets the footer tip tab. The scroll panels call SetWarBuildingItem or
 * SetResourceBuildingItem with an index into m_building_list. Those callbacks are only correct
 * after SetBuildingListValue has loaded the list for the same page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceBuildingMainView : WindowBaseView
{
    /// <summary>
    /// Page selector read by view_refresh, GetActionListDetail and SetBuildingListValue; only 0 and
    /// 1 have branches, so any other value leaves both lists as they were and broadcasts nothing.
    /// </summary>
    private int m_cur_page;
    private UIPlayTween m_play_tween;
    /// <summary>
    /// One scroll list per page; view_init binds each one to its panel, its root and the callback
    /// that fills a single item.
    /// </summary>
    private DynamicScrollObjList m_war_building_list_panel_inst = new DynamicScrollObjList();
    private DynamicScrollObjList m_resource_building_list_panel_inst = new DynamicScrollObjList();

    /// <summary>
    /// Buildings of the current page, replaced on each page refresh; item callbacks read it by
    /// index, so it must be the list whose count was last given to the active panel.
    /// </summary>
    private List<AllianceBuildingDetail> m_building_list = new List<AllianceBuildingDetail>();

    /// <summary>
    /// Parallel to action_trans_list: entry i of the actions is drawn on transform i, both when the
    /// rows are built and on each timer tick.
    /// </summary>
    private List<ActionDetail> m_building_action_list = new List<ActionDetail>();
    private List<Transform> action_trans_list = new List<Transform>();

    public AllianceBuildingMainView()
        : base()
    {
    }

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        // view_close checks this tween for null and falls back to hiding the window directly.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        // Points the tween at this window's own object, so Play(true) and Play(false) animate this
        // view.
        m_play_tween.tweenTarget = m_trans.gameObject;

        // The callback receives each item transform with its index in m_building_list; the
        // resource panel below is set up the same way.
        m_war_building_list_panel_inst.Init(
            m_ui_container["buff_building_list_panel"].transform,
            m_ui_container["buff_building_list_root"].transform,
            SetWarBuildingItem);
        m_resource_building_list_panel_inst.Init(
            m_ui_container["resource_building_list_panel"].transform,
            m_ui_container["resource_building_list_root"].transform,
            SetResourceBuildingItem);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        // Defaults to the war page; a "page" entry overrides it, and the unboxing cast needs a
        // boxed int there or it throws InvalidCastException.
        m_cur_page = 0;
        if (hash_param.ContainsKey("page"))
        {
            m_cur_page = (int)hash_param["page"];
        }

        // Refreshes by broadcast rather than by a direct call, so the refresh goes through the
        // AllianceBuildingMain action_refresh message.
        MsgManager.Broadcast(MsgHelper.Action("AllianceBuildingMain", "action_refresh"), new Hashtable());

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        // Without a tween the window is hidden at once; with one, hiding is left to the closing
        // animation.
        if (m_play_tween != null)
            m_play_tween.Play(false);
        else
            m_ui_container[m_trans].active = false;
        yield break;
    }

    public IEnumerator view_refresh(Hashtable hash_param)
    {
        // Only pages 0 and 1 are handled; each broadcasts the matching group-button action so the
        // button, tab and content update together.
        switch (m_cur_page)
        {
            case 0:
                MsgManager.Broadcast(
                    MsgHelper.Action("AllianceBuildingMain", "action_buff_building_group_btn"), new Hashtable());
                break;
            case 1:
                MsgManager.Broadcast(
                    MsgHelper.Action("AllianceBuildingMain", "action_resource_building_group_btn"),
                    new Hashtable());
                break;
        }

        yield break;
    }

    public IEnumerator view_buff_building_group_btn(Hashtable hash_param)
    {
        // The page must be set before SetAllianceBuildingMainPage, because the action and building
        // lists it loads are chosen by m_cur_page.
        m_cur_page = 0;
        m_ui_container["building_main_btn_group"]["buff_building_group_btn"].SetButton();
        m_ui_container["building_main_tab_group"]["buff_building_status"].SetTab();

        SetAllianceBuildingMainPage();
        yield break;
    }

    public IEnumerator view_resource_building_group_btn(Hashtable hash_param)
    {
        m_cur_page = 1;
        m_ui_container["building_main_btn_group"]["resource_building_group_btn"].SetButton();
        m_ui_container["building_main_tab_group"]["resource_building_status"].SetTab();

        SetAllianceBuildingMainPage();
        yield break;
    }

    void SetAllianceBuildingMainPage()
    {
        // Each of these three steps reads the current page or alliance state again, so calling
        // this method is enough to redraw the whole page.
        SetBuildingActionProgressBar();
        SetBuildingListValue();
        SetAllianceHelpBtnScript();
    }

    //建造队列
    public void SetBuildingActionProgressBar()
    {
        // Stops any running timer before rebuilding, so switching pages several times does not
        // stack more than one repeating update.
        CancelInvoke("UpdateBuildingActionProgressBar");
        GetActionListDetail();

        ObjInstantian actionObjIns = new ObjInstantian();
        actionObjIns.Init(m_ui_container["action_progress_list"].transform, 0f, 0f, 1);
        // Makes one row per action in action_trans_list; the loop below indexes that list for
        // every action, so it needs at least that many entries.
        actionObjIns.Instantiate(m_building_action_list.Count, ref action_trans_list);
        for (int i = 0; i < m_building_action_list.Count; ++i)
        {
            ActionDetail action_detail = m_building_action_list[i];
            SetBuildingActionValue(action_detail, action_trans_list[i]);

            // Centres each row's content, then places every row after the first below the one
            // before it with an offset of -10.
            UiUtil.TransformContentAllignCenter(action_trans_list[i]);
            if (i > 0)
            {
                UiUtil.SetWidgetUpDown(action_trans_list[i - 1], action_trans_list[i], -10);
            }
        }

        // The timer runs only when there is something to count down; it first fires after 0.5 s
        // and then every 0.5 s.
        if (m_building_action_list.Count > 0)
        {
            InvokeRepeating("UpdateBuildingActionProgressBar", 0.5f, 0.5f);
        }

        // Places the action list below the button group background, so the list stays attached to
        // that background however many rows it has.
        UiUtil.SetWidgetUpDown(m_ui_container["building_main_page"]["btn_group_2_bg"].transform,
                               m_ui_container["building_main_page"]["action_progress_list"].transform);
    }

    public void SetBuildingActionValue(ActionDetail action, Transform trans)
    {
        // Remaining time is end time minus current game time; it drives both the bar and the text
        // shown through Util.SecToDHMS.
        long time_left = action.m_time_end - TimerManager.GameTime();
        // Explicit cast: every action in the lists must carry ActionParamAllianceBuilding, or an
        // InvalidCastException is thrown.
        ActionParamAllianceBuilding param = (ActionParamAllianceBuilding)action.m_param;

        m_ui_container[trans]["icon"].icon = DataUtil.GetIconName((int)ICON_TYPE.ALLIANCE_BUILDING, (int)param.m_building_id);
        // Puts the action id at the front of the row name with Util.AddParam, the same
        // name-parameter scheme that Util.GetParamList reads back for clicks.
        trans.name = Util.AddParam(action.m_action_id) + trans.name;

        // Users who cannot manage the alliance lose the cancel button, and the bar's background
        // and foreground are widened to 490 and 478 with their heights kept.
        if (!AllianceModel.CanManageAlliance())
        {
            m_ui_container[trans]["building_cancel_btn"].active = false;
            m_ui_container[trans]["building_progress_bar"]["bg_sp"].widget_size =
                new Vector2(490, m_ui_container[trans]["building_progress_bar"]["bg_sp"].widget_size.y);
            m_ui_container[trans]["building_progress_bar"]["fg_sp"].widget_size =
                new Vector2(478, m_ui_container[trans]["building_progress_bar"]["fg_sp"].widget_size.y);
        }
        // Progress is elapsed time over total time. Cost 600 with 150 left gives (600 - 150) / 600
        // = 0.75. The float cast stops integer division, which would give 0.
        float progress = (float)(action.m_time_cost - time_left) / action.m_time_cost;
        m_ui_container[trans]["building_progress_bar"].sliderValue = progress;
        m_ui_container[trans]["building_progress_bar"]["desc"].text = Util.SecToDHMS(time_left);
    }

    public void UpdateBuildingActionProgressBar()
    {
        // Once the window root is inactive, the next tick cancels the timer, so a closed window
        // stops its own countdown.
        if (!m_ui_container.root.active)
        {
            CancelInvoke("UpdateBuildingActionProgressBar");
            return;
        }

        for (int i = 0; i < m_building_action_list.Count; ++i)
        {
            Transform trans = action_trans_list[i];
            ActionDetail action = m_building_action_list[i];
            long time_left = action.m_time_end - TimerManager.GameTime();
            // A negative remaining time ends the whole tick at this row, leaving this row and any
            // later rows at their last values.
            if (time_left < 0)
            {
                return;
            }

            float progress = (float)(action.m_time_cost - time_left) / action.m_time_cost;
            m_ui_container[trans]["building_progress_bar"].sliderValue = progress;
            m_ui_container[trans]["building_progress_bar"]["desc"].text = Util.SecToDHMS(time_left);
        }
    }

    //设置联盟帮助按钮的状态
    public void SetAllianceHelpBtnScript()
    {
        // Pending donate and speed-up counts are added together; managers also add the count of
        // buildings they can start.
        long huabi_num = AllianceBuildingModel.GetCanDonateNum();
        long speedup_num = AllianceBuildingModel.GetCanSpeedupNum();

        long can_help_build_num = huabi_num + speedup_num;

        if (AllianceModel.CanManageAlliance())
        {
            long build_num = AllianceBuildingModel.GetCanBuildNum();
            can_help_build_num += build_num;
        }

        // Example: donate 2, speed-up 0, non-manager gives 2, so the red-tip footer tab is shown;
        // all counts at 0 select the plain tab.
        if (can_help_build_num > 0)
        {
            m_ui_container["footer"]["have_red_tip_status"].SetTab();
        }
        else
        {
            m_ui_container["footer"]["no_red_tip_status"].SetTab();
        }
    }

    void SetBuildingListValue()
    {
        List<string> max_index_list = new List<string>();

        // Both panels are stretched between the header and the footer on every refresh, whichever
        // page is shown.
        UiUtil.SetWidgetUpDown(m_ui_container["buff_building_list_panel"]["bottom_right"].transform, m_ui_container["footer"].transform, 0, false);
        UiUtil.SetWidgetUpDown(m_ui_container["resource_building_list_panel"]["bottom_right"].transform, m_ui_container["footer"].transform, 0, false);
        UiUtil.SetWidgetUpDown(m_ui_container["header"]["building_main_root"].transform, m_ui_container["buff_building_list_panel"]["top_left"].transform, 0, true);
        UiUtil.SetWidgetUpDown(m_ui_container["header"]["building_main_root"].transform, m_ui_container["resource_building_list_panel"]["top_left"].transform, 0, true);

        // The panel gets one template name per building, and its callback checks for that name.
        // Three war buildings give ["buff_building_item", "buff_building_item",
        // "buff_building_item"].
        switch (m_cur_page)
        {
            case 0:
                m_building_list = AllianceBuildingModel.GetAllianceWarBuildingDetailList();
                int war_count = m_building_list.Count;

                for (int i = 0; i < war_count; ++i)
                {
                    max_index_list.Add("buff_building_item");
                }
                m_war_building_list_panel_inst.SetItemListByMaxIdx(max_index_list);
                break;
            case 1:
                m_building_list = AllianceBuildingModel.GetAllianceResourceBuildingDetailList();
                for (int i = 0; i < m_building_list.Count; ++i)
                {
                    max_index_list.Add("resource_building_item");
                }
                m_resource_building_list_panel_inst.SetItemListByMaxIdx(max_index_list);
                break;
        }
    }

    /// <summary>
    /// Scroll callback for war items: index selects the building in m_building_list, and the name
    /// check skips transforms that are not buff building items.
    /// </summary>
    void SetWarBuildingItem(Transform trans, int index)
    {
        if (trans.name.Contains("buff_building_item"))
        {
            AllianceBuildingDetail building_detail = m_building_list[index];

            // Puts the building id at the front of the item name, so a click on the item can read
            // the id back from the name.
            trans.name = Util.AddParam(building_detail.m_building_id) + trans.name;

            // Buildings in WAR_STATE use the icon name with a "-1" suffix; all other statuses use
            // the plain icon name.
            if (building_detail.m_client_building_status == (long)AllianceBuildingModel.ClientBuildingStatus.WAR_STATE)
            {
                m_ui_container[trans]["building_info_root"]["building_icon"].icon = building_detail.m_icon_name + ("-1");
            }
            else
            {
                m_ui_container[trans]["building_info_root"]["building_icon"].icon = building_detail.m_icon_name;
            }

            Transform trans_tmp = null;

            // A non-positive m_pos selects the no-position tab; a positive m_pos is turned into
            // map coordinates and shown on the position button.
            if (building_detail.m_pos <= 0)
            {
                trans_tmp = m_ui_container[trans]["building_state_group"]["building_no_pos_status"].transform;

                m_ui_container[trans_tmp].SetTab();
                m_ui_container[trans_tmp]["building_name"].text = building_detail.m_name;
                m_ui_container[trans_tmp]["building_desc"].text = building_detail.m_desc;

                // Without a position, CAN_BUILD and IN_BUILD show red text, BUILD_FINISH brown,
                // DESTROY and UNDO red, and any other status clears the text without changing the
                // style.
                switch (building_detail.m_client_building_status)
                {
                    case (long)AllianceBuildingModel.ClientBuildingStatus.CAN_BUILD:
                    case (long)AllianceBuildingModel.ClientBuildingStatus.IN_BUILD:
                        m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Red22N;
                        m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71158) + ")";
                        break;
                    case (long)AllianceBuildingModel.ClientBuildingStatus.BUILD_FINISH:
                        m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Brown22N;
                        m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71112) + ")";
                        break;
                    case (long)AllianceBuildingModel.ClientBuildingStatus.DESTROY:
                    case (long)AllianceBuildingModel.ClientBuildingStatus.UNDO:
                        m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Red22N;
                        m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71113) + ")";
                        break;
                    default:
                        m_ui_container[trans_tmp]["building_status"].text = string.Empty;
                        break;
                }
            }
            else
            {
                trans_tmp = m_ui_container[trans]["building_state_group"]["building_has_pos_status"].transform;

                m_ui_container[trans_tmp].SetTab();
                m_ui_container[trans_tmp]["building_name"].text = building_detail.m_name;
                m_ui_container[trans_tmp]["building_desc"].text = building_detail.m_desc;

                // Util.IntToCoord turns the packed position into the x and y given to the position
                // button label.
                Coord coord = Util.IntToCoord((int)building_detail.m_pos);

                // Label 60048 gets the build sid, x and y joined by "&" as its parameters.
                m_ui_container[trans_tmp]["pos_btn"].text = DocmData.GetEscLabel(60048, building_detail.m_build_sid + "&" + coord.m_x + "&" + coord.m_y);

                // With a position, CAN_BUILD, IN_BUILD and UNABLE_USE are shown brown or red
                // depending on whether the building is active; WAR_STATE is brown.
                switch (building_detail.m_client_building_status)
                {
                    case (long)AllianceBuildingModel.ClientBuildingStatus.CAN_BUILD:
                    case (long)AllianceBuildingModel.ClientBuildingStatus.IN_BUILD:
                    case (long)AllianceBuildingModel.ClientBuildingStatus.UNABLE_USE:
                        if (AllianceBuildingModel.AllianceBuildingIsActive(building_detail.m_building_id))
                        {
                            m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Brown22N;
                            m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71156) + ")";
                        }
                        else
                        {
                            m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Red22N;
                            m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71157) + ")";
                        }
                        break;
                    case (long)AllianceBuildingModel.ClientBuildingStatus.WAR_STATE:
                        m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Brown22N;
                        m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71110) + ")";
                        break;
                    default:
                        m_ui_container[trans_tmp]["building_status"].text = string.Empty;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Resource items follow the war layout except for one case: CAN_BUILD or IN_BUILD without a
    /// position shows the not-started tab and a fixed house icon.
    /// </summary>
    void SetResourceBuildingItem(Transform trans, int index)
    {
        if (trans.name.Contains("resource_building_item"))
        {
            AllianceBuildingDetail building_detail = m_building_list[index];

            trans.name = Util.AddParam(building_detail.m_building_id) + trans.name;

            Transform trans_tmp = null;

            if (building_detail.m_pos <= 0)
            {
                trans_tmp = m_ui_container[trans]["building_state_group"]["building_no_pos_status"].transform;

                m_ui_container[trans_tmp].SetTab();
                m_ui_container[trans_tmp]["building_name"].text = building_detail.m_name;
                m_ui_container[trans_tmp]["building_desc"].text = building_detail.m_desc;

                switch (building_detail.m_client_building_status)
                {
                    case (long)AllianceBuildingModel.ClientBuildingStatus.CAN_BUILD:
                    case (long)AllianceBuildingModel.ClientBuildingStatus.IN_BUILD:
                        // Replaces trans_tmp with the not-started tab, so that tab is shown in
                        // place of the no-position tab selected just above.
                        trans_tmp = m_ui_container[trans]["building_state_group"]["building_not_start_status"].transform;
                        m_ui_container[trans_tmp].SetTab();
                        m_ui_container[trans_tmp]["building_name"].text = DocmData.GetLabel(71130);

                        // The house icon gets a "-0" suffix, and the early return skips the icon
                        // step at the end of the method, which would otherwise overwrite it.
                        m_ui_container[trans]["building_info_root"]["building_icon"].icon =
                            DataUtil.GetIconName(ICON_TYPE.ALLIANCE_BUILDING, (int)AllianceBuildingModel.ClientBuildingType.BUILD_HOUSE) + "-0";
                        return;
                    case (long)AllianceBuildingModel.ClientBuildingStatus.BUILD_FINISH:
                        m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Brown22N;
                        m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71112) + ")";
                        break;
                    case (long)AllianceBuildingModel.ClientBuildingStatus.DESTROY:
                    case (long)AllianceBuildingModel.ClientBuildingStatus.UNDO:
                        m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Red22N;
                        m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71113) + ")";
                        break;
                    default:
                        m_ui_container[trans_tmp]["building_status"].text = string.Empty;
                        break;
                }
            }
            else
            {
                trans_tmp = m_ui_container[trans]["building_state_group"]["building_has_pos_status"].transform;

                m_ui_container[trans_tmp].SetTab();
                m_ui_container[trans_tmp]["building_name"].text = building_detail.m_name;
                m_ui_container[trans_tmp]["building_desc"].text = building_detail.m_desc;

                Coord coord = Util.IntToCoord((int)building_detail.m_pos);

                m_ui_container[trans_tmp]["pos_btn"].text = DocmData.GetEscLabel(60048, building_detail.m_build_sid + "&" + coord.m_x + "&" + coord.m_y);

                switch (building_detail.m_client_building_status)
                {
                    case (long)AllianceBuildingModel.ClientBuildingStatus.CAN_BUILD:
                    case (long)AllianceBuildingModel.ClientBuildingStatus.IN_BUILD:
                    case (long)AllianceBuildingModel.ClientBuildingStatus.UNABLE_USE:
                        if (AllianceBuildingModel.AllianceBuildingIsActive(building_detail.m_building_id))
                        {
                            m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Brown22N;
                            m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71156) + ")";
                        }
                        else
                        {
                            m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Red22N;
                            m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71157) + ")";
                        }
                        break;
                    case (long)AllianceBuildingModel.ClientBuildingStatus.WAR_STATE:
                        m_ui_container[trans_tmp]["building_status"].labelStyle = LabelStyle.Brown22N;
                        m_ui_container[trans_tmp]["building_status"].text = "(" + DocmData.GetLabel(71110) + ")";
                        break;
                    default:
                        m_ui_container[trans_tmp]["building_status"].text = string.Empty;
                        break;
                }
            }

            // Every path that does not return early ends here, so the "-1" war-state icon rule
            // applies to resource items as well.
            if (building_detail.m_client_building_status == (long)AllianceBuildingModel.ClientBuildingStatus.WAR_STATE)
            {
                m_ui_container[trans]["building_info_root"]["building_icon"].icon = building_detail.m_icon_name + ("-1");
            }
            else
            {
                m_ui_container[trans]["building_info_root"]["building_icon"].icon = building_detail.m_icon_name;
            }
        }
    }

    /// <summary>
    /// Loads the construction actions for the current page; any page other than 0 or 1 keeps the
    /// previous list.
    /// </summary>
    void GetActionListDetail()
    {
        switch (m_cur_page)
        {
            case 0:
                m_building_action_list =
                    ActionModel.GetAllianceBuffBuildingAction();
                break;
            case 1:
                m_building_action_list =
                    ActionModel.GetAllianceResourceBuildingAction();
                break;
        }
    }
}
