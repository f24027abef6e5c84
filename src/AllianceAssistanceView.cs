/*
 * Renders the alliance assistance window with two tabs. The requirement tab shows alliance
 * members' open requests in a dynamic scroll list: a title row followed by one transport row per
 * entry, with row names carrying the data that the controller's transport action parses back. The
 * request tab lets the player pick amounts of five resources. While the player's last request is
 * still within its cooldown, the tab instead shows that request's progress and a countdown, which
 * triggers a refresh when it ends. Picked amounts live in m_resource_dic, counted in thousands;
 * the input and slider callbacks keep them within m_capacity, and view_send_btn sends them
 * unchanged.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class AllianceAssistanceView : WindowBaseView
{
    /// <summary>
    /// Widget names passed to m_ui_container.Prepare in view_init.
    /// </summary>
    private static string[] needAddWidgetObj = {"request_scroll_view",
                                                "request_page_footer_root",
                                                "assistance_page",
                                                "slider_bar",
                                                "input"
                                               };

    private UIPlayTween m_play_tween;

    /// <summary>
    /// The player's own request, taken from the "arh" parameter; an m_id of -1 lets a new request
    /// be sent regardless of time.
    /// </summary>
    private AllianceResourceHelp m_self_help;

    private long m_interval_time;

    /// <summary>
    /// Amounts chosen per resource, keys 0 to 4, in units of 1000, since the controller multiplies
    /// each value by 1000 before sending. ResetResource replaces it with all zeros.
    /// </summary>
    private Dictionary<int, int> m_resource_dic;

    /// <summary>
    /// Capacity divided by 1000 with integer division, so 25500 becomes 25; it is also the limit on
    /// the sum of m_resource_dic.
    /// </summary>
    private int m_capacity;


    private DynamicScrollObjList m_obj_list = new DynamicScrollObjList();

    /// <summary>
    /// Row data aligned by index with the scroll list's rows: index 0 is a placeholder for the
    /// title row, and entries follow from index 1.
    /// </summary>
    private List<object> m_data_list = new List<object>();

    private const string c_title_item_name = "title_item";

    private const string c_transport_item_name = "transport_item";

    private ButtonGroup m_alliance_btn_group = new ButtonGroup();

    private CameraView m_request_scroll_view = new CameraView();

    public AllianceAssistanceView()
    {
    }

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);
        m_play_tween = this.m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = this.m_trans.gameObject;

        m_alliance_btn_group.AddButtonInGroup(m_ui_container["requirement_tab_btn"].transform);
        m_alliance_btn_group.AddButtonInGroup(m_ui_container["request_tab_btn"].transform);

        m_request_scroll_view.Init(m_ui_container["request_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        // SetAllItemValue is the callback that fills each row using its index into m_data_list.
        m_obj_list.Init(
           m_ui_container["requirement_list_panel"].transform,
            m_ui_container["requirement_list_root"].transform,
           SetAllItemValue, DynamicScrollObjList.ScrollDirection.Vertical, null, null, null, 0, 50, false, null, null);
    }

    private void preview_open(Hashtable hash_param)
    {
        // Hides both tab pages, then clicks the tab button that matches page_state; any other
        // value leaves both tabs unclicked.
        m_ui_container["request_page_tab"].active = false;
        m_ui_container["requirement_page_tab"].active = false;
        int state = (int)hash_param["page_state"];
        if (0 == state)
        {
            m_alliance_btn_group.ClickOnObject(m_ui_container["requirement_tab_btn"].transform);
        }
        else if (1 == state)
        {
            m_alliance_btn_group.ClickOnObject(m_ui_container["request_tab_btn"].transform);
        }
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(this.m_trans, true);
        m_ui_container[this.m_trans].active = true;
        m_play_tween.Play(true);
        // Amounts from a previous opening are cleared before the tab data is requested.
        ResetResource();
        switch ((int)hash_param["page_state"])
        {
            case 0:
                MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_requirement_tab_btn"), null);
                break;
            case 1:
                MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_request_tab_btn"), null);
                break;
        }
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider bc = UiUtil.SetClickable(this.transform, false);
        if (null != bc)
        {
            bc.enabled = true;
        }
        if (null != m_play_tween)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[this.m_trans].active = false;
        }
        yield break;
    }
    private void SetRequirementTab(Hashtable hash_param)
    {
        m_alliance_btn_group.ClickOnObject(m_ui_container["requirement_tab_btn"].transform);
        m_ui_container["requirement_page_tab"].SetTab();
        m_ui_container["request_page_footer_root"].active = false;
        SetRequirementScrollView(hash_param);
    }

    private void SetRequestTab(Hashtable hash_param)
    {
        m_alliance_btn_group.ClickOnObject(m_ui_container["request_tab_btn"].transform);
        m_ui_container["request_page_tab"].SetTab();
        m_ui_container["request_page_footer_root"].active = true;
        SetRequestScrollView(hash_param);

        m_request_scroll_view.UpdateView(true, false, true);
    }

    private void view_send_btn(Hashtable hash_param)
    {
        Hashtable hash = new Hashtable();
        // The dictionary object itself goes into the table, so the controller reads the amounts
        // the callbacks last wrote.
        hash.Add("res_dic", m_resource_dic);
        MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_send_request"), hash);
    }

    public void view_requirement_tab_btn(Hashtable hash_param)
    {
        SetRequirementTab(hash_param);
    }

    public void view_request_tab_btn(Hashtable hash_param)
    {
        SetRequestTab(hash_param);
    }

    private void SetRequestScrollView(Hashtable hash_param)
    {
        m_self_help = (AllianceResourceHelp)hash_param["arh"];
        m_interval_time = (long)hash_param["interval_time"];
        m_capacity = (int)hash_param["capacity"] / 1000;
        bool reset_res = (bool)hash_param["reset_res"];
        // reset_res is true when the controller refreshes the request tab, which clears the
        // entered amounts.
        if (reset_res)
        {
            ResetResource();
        }
        m_ui_container["request_scroll_view"]["AllianceAssistance_ikon_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 6);

        // A new request can be sent when there is none or its cooldown has passed. With m_time
        // 1000 and m_interval_time 3600, sending is allowed from game time 4601; at 4600 the
        // countdown branch shows 0 left.
        if (-1 == m_self_help.m_id || TimerManager.GameTime() - m_self_help.m_time > m_interval_time)
        {
            //能发起求助
            m_ui_container["can_send_status"].SetTab();
            UITransform status_root = m_ui_container["can_send_status"];
            int selected_num = 0;
            for (int i = 0; i < 5; ++i)
            {
                // Callbacks are detached while the stored amount and slider are written and
                // attached again afterwards, so these writes are not handled as player edits.
                status_root["resource_item[" + i + "]"]["input"].inputCallBack = null;
                status_root["resource_item[" + i + "]"]["slider_bar"].sliderCallBack = null;
                status_root["resource_item[" + i + "]"]["input"].input.value = m_resource_dic[i].ToString();

                float slider_value = 0.0f;
                if (m_capacity > 0)
                {
                    // The slider shows the share of capacity, so 5 of 25 gives 0.2; with zero
                    // capacity it stays 0.
                    slider_value = (float)m_resource_dic[i] / (float)m_capacity;
                }

                status_root["resource_item[" + i + "]"]["slider_bar"].sliderValue = slider_value;

                status_root["resource_item[" + i + "]"]["input"].inputCallBack = new EventDelegate.Callback(InputCallBack);
                status_root["resource_item[" + i + "]"]["slider_bar"].sliderCallBack = new EventDelegate.Callback(SliderCallBack);
                status_root["resource_item[" + i + "]"]["resource_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, i);
                status_root["resource_item[" + i + "]"]["resource_icon"].MakePixelPerfect();
                selected_num += m_resource_dic[i];
            }
            //cur_capacity / capacity
            if (0 == m_capacity)
            {
                // Zero capacity blocks sending: the disabled button shows, and the hint carries
                // error description 10197, the same one the controller shows before sending.
                m_ui_container["request_page_footer_root"]["can_not_send_btn"].SetTab();
                status_root["market_hint"].active = true;
                status_root["capacity_desc"].active = false;
                status_root["market_hint"].text = DocmData.GetErrorDesc(10197);
            }
            else
            {
                // Shows the selected total against m_capacity, with the total in green, joined by
                // "&" into label 28268.
                status_root["capacity_desc"].text = UiUtil.InsertColorForString(Color.white,
                        DocmData.GetEscLabel(28268,
                        UiUtil.InsertColorForString(Color.green, Util.LongValueToCommaString(selected_num)) +
                        "&" + Util.LongValueToCommaString(m_capacity)));

                m_ui_container["request_page_footer_root"]["send_btn"].SetTab();
                status_root["market_hint"].active = false;
                status_root["capacity_desc"].active = true;
            }
        }
        else
        {
            // Any running countdown is cancelled first so that repeated calls do not stack
            // repeating invokes.
            CancelInvoke("UpdateRefreshTime");
            m_ui_container["can_not_send_request_status"].SetTab();
            UITransform status_root = m_ui_container["can_not_send_request_status"];
            for (int i = 0; i < 5; ++i)
            {
                // left_num is the amount already received, need minus lack: need 10000 and lack
                // 4000 give 6000, shown as 6 of 10 with the slider at 0.6.
                int left_num = m_self_help.m_need_resource_list[i] - m_self_help.m_lack_resource_list[i];
                int left_show_num = Mathf.FloorToInt((float)left_num / 1000);
                int need_show_num = m_self_help.m_need_resource_list[i] / 1000;
                UITransform resource_item = status_root["resource_item[" + i + "]"];
                resource_item["resource_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, i);
                resource_item["resource_icon"].MakePixelPerfect();
                if (0 < need_show_num)
                {
                    resource_item["no_requirement"].active = false;
                    float slider = 0.0f;
                    if (0 < left_show_num)
                    {
                        slider = (float)left_show_num / need_show_num;
                    }
                    resource_item["cur_resource_desc"].text = DocmData.GetEscLabel(28269, Util.LongValueToCommaString(left_show_num) + "&" + Util.LongValueToCommaString(need_show_num));
                    resource_item["slider_bar"].sliderValue = slider;
                }
                else
                {
                    // need_show_num is 0 when less than 1000 was requested, and then the progress
                    // row is hidden.
                    resource_item["has_requiremnt"].active = false;
                }
            }
            // Seconds left of the cooldown; UpdateRefreshTime recomputes this every second after a
            // one-second delay.
            long left_time = m_self_help.m_time + m_interval_time - TimerManager.GameTime();
            status_root["refresh_time_desc"].text = Util.SecToDHMS(left_time);
            UiUtil.SetWidgetLeftRight(m_ui_container["refresh_time_lb"].transform, m_ui_container["refresh_time_desc"].transform, 10f, true);
            UiUtil.SetWidgetUpDown(m_ui_container["request1_lb"].transform, m_ui_container["request2_lb"].transform, 10f, true);
            InvokeRepeating("UpdateRefreshTime", 1, 1);

            m_ui_container["request_page_footer_root"]["can_not_send_btn"].SetTab();
        }
    }

    private void InputCallBack()
    {
        UIInput input = UIInput.current;
        Transform resource_item = UIInput.current.transform.parent;
        List<string> param_list = Util.GetParamList(resource_item.name);
        // The parent row's name supplies the resource key as its first parameter.
        int res_id = int.Parse(param_list[0]);
        string str = m_ui_container[resource_item]["desc"].text;
        // Commas are stripped from the label text before parsing.
        str = Util.CommaStringToLongValue(str).ToString();
        int val = 0;
        if(string.IsNullOrEmpty(str))
        {
            str = "0";
        }
        int.TryParse(str, out val);
        // The value is clamped from 0 up to capacity minus the other resources. With capacity 25
        // and 20 chosen elsewhere, at most 5 is allowed, so typing 8 stores 5.
        int left_capacity = m_capacity - GetSelectCapacity(res_id);
        if (0 > val)
        {
            val = 0;
        }
        else if (val > left_capacity)
        {
            val = left_capacity;
        }

        // The entry is replaced. The total label, slider and input are then rewritten from the
        // clamped value, the input with comma grouping.
        if (m_resource_dic.ContainsKey(res_id))
        {
            m_resource_dic.Remove(res_id);
        }
        m_resource_dic.Add(res_id, val);

        m_ui_container["can_send_status"]["capacity_desc"].text = UiUtil.InsertColorForString(Color.white,
                        DocmData.GetEscLabel(28268,
                        UiUtil.InsertColorForString(Color.green, Util.LongValueToCommaString(GetSelectCapacity())) +
                        "&" + Util.LongValueToCommaString(m_capacity)));
        float slider_value = 0.0f;
        if (0 < m_capacity)
        {
            slider_value = (float)val / m_capacity;
        }
        m_ui_container[resource_item]["slider_bar"].sliderValue = slider_value;
        input.value = Util.LongValueToCommaString(val);
    }

    private void SliderCallBack()
    {
        Transform resource_item = UIProgressBar.current.transform.parent;
        List<string> param_list = Util.GetParamList(resource_item.name);
        int res_id = int.Parse(param_list[0]);
        int left_capacity = m_capacity - GetSelectCapacity(res_id);
        // The slider's ceiling is the free share of capacity. Capacity 25 with 20 used elsewhere
        // gives 0.2, so a drag to 0.5 is cut to 0.2 and stores round(25 × 0.2) = 5.
        float max_slider = 0.0f;
        if (0 < m_capacity)
        {
            max_slider = (float)left_capacity / m_capacity;
        }

        float slider_value = m_ui_container[resource_item]["slider_bar"].sliderValue;
        slider_value = Mathf.Min(slider_value, max_slider);
        int num = Mathf.RoundToInt(m_capacity * slider_value);

        if (m_resource_dic.ContainsKey(res_id))
        {
            m_resource_dic.Remove(res_id);
        }
        m_resource_dic.Add(res_id, num);

        m_ui_container["can_send_status"]["capacity_desc"].text = UiUtil.InsertColorForString(Color.white,
                        DocmData.GetEscLabel(28268,
                        UiUtil.InsertColorForString(Color.green, Util.LongValueToCommaString(GetSelectCapacity())) +
                        "&" + Util.LongValueToCommaString(m_capacity)));
        // The clamped value is written back so the bar does not stay past the limit.
        m_ui_container[resource_item]["slider_bar"].sliderValue = slider_value;
        m_ui_container[resource_item]["input"].input.value = Util.LongValueToCommaString(num);
    }

    private void UpdateRefreshTime()
    {
        // The countdown stops once its page is no longer shown.
        if (!m_ui_container["can_not_send_request_status"].active)
        {
            CancelInvoke("UpdateRefreshTime");
        }
        long left_time = m_self_help.m_time + m_interval_time - TimerManager.GameTime();
        // When the cooldown ends, the timer stops and the controller refreshes the current tab;
        // the label is still updated on this tick.
        if (0 >= left_time)
        {
            CancelInvoke("UpdateRefreshTime");
            MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_refresh_window"), new Hashtable());
        }
        m_ui_container["can_not_send_request_status"]["refresh_time_desc"].text = Util.SecToDHMS(left_time);
    }

    private void SetRequirementScrollView(Hashtable hash_param)
    {
        List<AllianceResourceHelp> arh_list = (List<AllianceResourceHelp>)hash_param["arh_list"];
        if (0 < arh_list.Count)
        {
            m_ui_container["no_require_lb"].active = false;
            m_ui_container["requirement_list_panel"].active = true;
            bool re_pos = (bool)hash_param["re_pos"];
            m_data_list = new List<object>();
            List<string> item_name_list = new List<string>();
            List<Transform> item_list = new List<Transform>();

            // A placeholder fills index 0 for the title row, so transport rows 1 to n map to the
            // entries at the same index.
            object title_item = new object();
            m_data_list.Add(title_item);
            item_name_list.Add(c_title_item_name);

            foreach (var res in arh_list)
            {
                m_data_list.Add(res);
                item_name_list.Add(c_transport_item_name);
            }
            m_obj_list.SetItemListByMaxIdx(item_name_list, re_pos, false, null, true, false);
        }
        else
        {
            // The panel is hidden here and the empty-list label is shown.
            m_ui_container["requirement_list_panel"].active = false;
            m_ui_container["no_require_lb"].active = true;
        }
    }

    private void SetAllItemValue(Transform trans, int index)
    {
        // Only transport rows are filled. Contains is used because SetTransportItem renames rows
        // by putting parameters in front of c_transport_item_name.
        if(trans.name.Contains(c_transport_item_name))
        {
            SetTransportItem(trans, index);
        }
    }

    private void SetTransportItem(Transform trans, int index)
    {
        AllianceResourceHelp arh = (AllianceResourceHelp)m_data_list[index];

        // The name encodes city position, distance and server id for the controller's
        // action_transport_btn, which parses them from the button's parent.
        trans.name = Util.AddParam(arh.m_city_pos) + Util.AddParam(arh.m_distance) + Util.AddParam(arh.m_sid) + c_transport_item_name;
        m_ui_container[trans]["name_desc"].text = arh.m_name;
        // Transport is offered only for other players on the same server; otherwise the disabled
        // button shows.
        m_ui_container[trans]["can_not_transport_btn"].active = UserData.GetUserId() == arh.m_user_id || UserData.GetServerId() != arh.m_sid;
        m_ui_container[trans]["transport_btn"].active = UserData.GetUserId() != arh.m_user_id && UserData.GetServerId() == arh.m_sid;


        if (arh.m_sid == UserData.GetServerId())
        {
            m_ui_container[trans]["distance_desc"].SetTab();
            m_ui_container[trans]["distance_desc"].text = DocmData.GetEscLabel(64, Util.LongValueToCommaString(arh.m_distance));
        }
        else
        {
            m_ui_container[trans]["not_in_same_server"].SetTab();
        }


        for (int i = 0; i < arh.m_lack_resource_list.Count; i++)
        {
            // Lacking amounts are rounded up to thousands, so 1500 shows 2, and 0 shows label 109
            // instead.
            int requireNum = Mathf.CeilToInt((float)arh.m_lack_resource_list[i] / 1000);
            string resource_desc = requireNum == 0 ? DocmData.GetLabel(109) :
                Util.LongValueToCommaString(requireNum) + DocmData.GetLabel(28270);
            m_ui_container[trans]["resource_item[" + i + "]"]["resource_desc"].text = resource_desc;
            m_ui_container[trans]["resource_item[" + i + "]"]["resource_icon"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, i);
            // time_desc shows the time elapsed since the request.
            m_ui_container[trans]["time_desc"].text = Util.TimeToFormatString((int)(TimerManager.GameTime() - arh.m_time));
            m_ui_container[trans]["distance_sp"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 105);
        }

    }

    private void ResetResource()
    {
        // A fresh dictionary with keys 0 to 4 set to zero. The controller and SetRequestScrollView
        // index these keys directly, so all five must exist.
        m_resource_dic = new Dictionary<int, int>();
        for (int i = 0; i < 5; ++i)
        {
            m_resource_dic.Add(i, 0);
        }
    }

    private int GetSelectCapacity(int res_id = -1)
    {
        // Sums all chosen amounts except the one for res_id; the default -1 matches no key, so it
        // gives the full total. With amounts {3,0,5,0,2} and res_id 2, the result is 5.
        int num = 0;
        foreach (var val in m_resource_dic)
        {
            if (val.Key == res_id)
            {
                continue;
            }
            num += val.Value;
        }
        return num;
    }
}
