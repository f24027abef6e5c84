///************************************************************************************
/// 文件名称：PlayerInfoView.cs
/// 功能描述：能力详情界面的界面显示与交互调用
///************************************************************************************

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the player profile window: one shared header shows name, level, alliance, portrait, force
/// and kills, and header tabs switch between the stats, buff detail, dragon, achievement and title
/// panels. Opening or refreshing reads a parameter table into the player detail, rank and
/// achievement fields, fills the header and footer buttons, then broadcasts a PlayerInfo action for
/// the chosen tab. The tab handlers take `re_pos` from the table they receive and build their
/// panel. The stats and buff tabs share one flat data list and one pooled list, filled through a
/// pair of delegates chosen per tab. The title tab starts once-per-second timers that count down
/// expiring titles and broadcast a login refresh when one has lapsed.
/// </summary>
public class PlayerInfoView : WindowBaseView
{
    /// <summary>
    /// Widget names registered with the UI container in view_init through Prepare; the code looks
    /// up these nodes by name.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]{
		"playerinfo_page",
        "stats_list_panel",
        "stats_list_root",
        "buff_list_panel",
        "buff_list_root",
        "dragon_scroll_view",
        "ach_scroll_view",
        "ach_no_root",
        "title_root",
        "info_root",
        "header_tab_root",
        "footer_tab_root",
        "br_self_pos",
        "br_other_pos",
    };

    /// <summary>
    /// Signatures for the per-row fill callbacks: the int is the row's position in m_data_list, not
    /// a position inside its group.
    /// </summary>
    private delegate void StatsItemFunction(Transform trans, int item_idx);
    private delegate void StatsTitleFunction(Transform trans, int item_idx);
    private delegate void TitleFunction(Title title, Transform trans);

    //show animation
    UIPlayTween m_play_tween;

    //dragon 根节点
    GameObject m_dragon_light;

    CameraView m_dragon_scroll_view = new CameraView();
    CameraView m_title_scroll_view = new CameraView();

    //动态加载列表
    InstantianObjList m_stats_ins_obj_list = new InstantianObjList();
    InstantianObjList m_title_obj_list = new InstantianObjList();
    InstantianObjList m_ach_obj_list = new InstantianObjList();

    //动态加载列表
    List<Transform> m_main_title_trans_list = new List<Transform>();
    List<Transform> m_other_title_trans_list = new List<Transform>();

    //data
    List<Title> m_main_title_list = new List<Title>();
    List<Title> m_other_title_list = new List<Title>();

    /// <summary>
    /// Skin id of the dragon model loaded into dragon_ani_root; -1 means nothing is loaded yet, so
    /// the next dragon tab always loads.
    /// </summary>
    int m_last_dragon_skin_id = -1;

    /// <summary>
    /// Holds two kinds of entries in order: a boxed int group index that heads each group, followed
    /// by that group's StatsInfo rows.
    /// </summary>
    List<object> m_data_list;            //用来存放标题的数据
    StatsTitleFunction m_stat_title_fun;    //用来设置标题的函数
    StatsItemFunction m_stat_item_fun;     //用来设置项的函数
    /// <summary>
    /// One count per group, in the same order as the group headers in m_data_list;
    /// InstantiateStatsList uses these to know how many rows follow each header.
    /// </summary>
    List<int> m_item_unm_list = new List<int>();       //用来存放每个列表标题下项的数量的数据

    //dragon animation
    Animation m_dragon_animation = null;

    PlayerDetail m_player_detail;
    List<Rank> m_rank_list = null;
    List<AchievementBrief> m_achievement_list = null;
    const string EQUIPMENT_ITEM_NAME = "equipment_item";

    /// <summary>
    /// True when the shown player is the local user; set in SetPlayerinfoPage before the button and
    /// layout setup that read it.
    /// </summary>
    bool m_is_self = false;

    UITransform m_last_trans;
    //---------------------------------------------------------------------

    public PlayerInfoView() { }

    /// <summary>
    /// Runs once when the window is built; the base call has to come first because m_ui_container
    /// and m_trans are used right after it.
    /// </summary>
    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);

        m_ui_container.Prepare(needAddWidgetObj);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;

        // Reset so the first visit to the dragon tab loads a model even if a root child is left
        // over.
        m_last_dragon_skin_id = -1;

        //各种列表初始化
        List<InstantianObjList.Item> item_list_init = new List<InstantianObjList.Item>();
        // Template order matters: index 0 is the group title row and index 1 is the item block,
        // matching the template index passed to GopInstantiate in InstantiateStatsList.
        item_list_init.Add(new InstantianObjList.Item() { m_name = "title_root", m_line_num = 1 });
        item_list_init.Add(new InstantianObjList.Item() { m_name = "item_root", m_line_num = 1 });

        // The stats list is used by both the stats tab and the buff tab; InstantiateStatsList
        // fills it.
        m_stats_ins_obj_list.Init(
                    m_ui_container["stats_list_panel"].transform,
                    m_ui_container["stats_list_panel"]["stats_list_root"].transform,
                    item_list_init,
                    InstantianObjList.ScrollDirection.Vertical,
                    false);

        m_dragon_scroll_view.Init(m_ui_container["dragon_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        m_title_scroll_view.Init(m_ui_container["title_scroll_view"].transform, CameraView.ScrollDirection.Vertical);

        // Achievement rows come from one ach_item template in a single column; rows are filled on
        // demand through the callback set below.
        m_ach_obj_list.Init(
                    m_ui_container["ach_scroll_view"].transform,
                    m_ui_container["ach_list_root"].transform,
                    m_ui_container["ach_list_root"]["ach_item"].gameObject,
                    0f, 0f, 1,
                    InstantianObjList.ScrollDirection.Vertical);

        // SetAchievementValue is called with a row transform and an index each time the list needs
        // that row filled.
        m_ach_obj_list.SetDynamic(SetAchievementValue);
    }

    /// <summary>
    /// Starts the base open as its own coroutine without waiting for it, enables clicks, plays the
    /// show tween forward, then fills the page from the parameters.
    /// </summary>
    public override IEnumerator view_open(Hashtable hash_param)
    {
        StartCoroutine(base.view_open(hash_param));
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        SetPlayerinfoPage(hash_param);
        yield break;
    }

    /// <summary>
    /// Plays the show tween in reverse when it exists, or hides the root directly if not; the
    /// argument-free CancelInvoke stops every Invoke on this component, including both title
    /// countdown timers.
    /// </summary>
    public override IEnumerator view_close(Hashtable hash_param)
    {
        var b = UiUtil.SetClickable(transform, false);
        if (b != null)
        {
            b.enabled = true;
        }

        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        CancelInvoke();
        yield break;
    }

    private void view_refresh_player_info(Hashtable hash_param)
    {
        SetPlayerinfoPage(hash_param);
    }

    /// <summary>
    /// Needs "player_detail" and "status" in the table; "rank_list" and "achievement_list" are
    /// optional and keep their earlier values when absent, and "re_pos" defaults to true.
    /// </summary>
    private void SetPlayerinfoPage(Hashtable hash_param)
    {
        if (hash_param.Contains("rank_list"))
        {
            m_rank_list = (List<Rank>)hash_param["rank_list"];
        }

        if (hash_param.Contains("achievement_list"))
        {
            m_achievement_list = (List<AchievementBrief>)hash_param["achievement_list"];
        }
        m_player_detail = (PlayerDetail)hash_param["player_detail"];

        // Unboxes the tab index; a missing "status" key gives null and the cast throws.
        int select_status = (int)hash_param["status"];
        bool re_pos = true;
        if (hash_param.Contains("re_pos"))
        {
            re_pos = (bool)hash_param["re_pos"];
        }

        SetCommonInfo();
        // Set after SetCommonInfo and before SetBtnStatus and SetCameraView, which both read
        // m_is_self.
        m_is_self = m_player_detail.m_user_id == UserData.GetUserId();
        SetBtnStatus();
        SetCameraView();
        // Last step, so the tab content is built after the shared header, buttons and anchors are
        // in place.
        ClickTabBtn(select_status, re_pos);
    }
    /// <summary>
    /// Picks the footer buttons: for yourself only the self tabs; for others, block or unblock by
    /// black list state, alliance management or invite state, and chat or add friend by contact
    /// state.
    /// </summary>
    private void SetBtnStatus()
    {
        if (m_is_self)
        {
            m_ui_container["header_tab_root"]["self_tab"].SetTab();
            m_ui_container["footer_tab_root"]["self_tab"].SetTab();
        }
        else
        {
            m_ui_container["header_tab_root"]["other_tab"].SetTab();
            m_ui_container["footer_tab_root"]["other_tab"].SetTab();

            bool in_black_list = BlackListModel.IsInBlackList(m_player_detail.m_user_id);

            m_ui_container["footer_tab_root"]["block_btn"].active = !in_black_list;
            m_ui_container["footer_tab_root"]["unblock_btn"].active = in_black_list;

            int ally_id = UserData.GetAllianceId();
            int ally_pos = UserData.GetAlliancePos();

            // You can manage only when your alliance position id is at least 5 and strictly above
            // the other player's; for example yours 5 and theirs 4 gives true, yours 5 and theirs
            // 5 gives false.
            bool can_manage = (ally_pos >= 5 && ally_pos > m_player_detail.m_alliance_position_id);
            // Both players must be in the same alliance, and your own alliance id must be above 0,
            // so two players without an alliance never count as the same alliance.
            bool same_ally = (ally_id > 0 && m_player_detail.m_alliance_id == ally_id);
            if (same_ally)
            {
                m_ui_container["footer_tab_root"]["not_ally_status"].active = false;
                m_ui_container["footer_tab_root"]["ally_status"].active = true;
                m_ui_container["footer_tab_root"]["can_not_manage_btn"].active = !can_manage;
                m_ui_container["footer_tab_root"]["manage_btn"].active = can_manage;
            }
            else
            {
                m_ui_container["footer_tab_root"]["ally_status"].active = false;
                m_ui_container["footer_tab_root"]["not_ally_status"].active = true;
                // When not in your alliance: a player in some alliance shows the alliance button;
                // otherwise invite appears only if can_manage holds, else the no-alliance button.
                bool is_ally = m_player_detail.m_alliance_id > 0;
                if (is_ally)
                {
                    m_ui_container["footer_tab_root"]["alliance_btn"].SetTab();
                }
                else if (can_manage)
                {
                    m_ui_container["footer_tab_root"]["invite_btn"].SetTab();
                }
                else
                {
                    m_ui_container["footer_tab_root"]["no_allaince_btn"].SetTab();
                }
            }

            if (ContactsModel.IsFriend(m_player_detail.m_user_id))
            {
                m_ui_container["footer_tab_root"]["chat_btn"].SetTab();
            }
            else
            {
                m_ui_container["footer_tab_root"]["add_friend_btn"].SetTab();
            }
        }
    }

    /// <summary>
    /// Highlights the matching header tab if it exists, then broadcasts that tab's PlayerInfo
    /// action with a table holding only re_pos; an unknown index does nothing.
    /// </summary>
    private void ClickTabBtn(int select_status, bool re_pos)
    {
        Hashtable hash = new Hashtable();
        hash.Add("re_pos", re_pos);
        switch (select_status)
        {
            case (int)PLAYERINFO_TABINDEX.STATS:
                if (m_ui_container["header_tab_root"]["stats_tab_btn"] != null)
                {
                    m_ui_container["header_tab_root"]["stats_tab_btn"].SetButton();
                }

                MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_stats_tab_btn"), hash);
                break;
            case (int)PLAYERINFO_TABINDEX.BUFF_DETAIL:
                if (m_ui_container["header_tab_root"]["buff_detail_tab_btn"] != null)
                {
                    m_ui_container["header_tab_root"]["buff_detail_tab_btn"].SetButton();
                }

                MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_buff_detail_tab_btn"), hash);
                break;
            case (int)PLAYERINFO_TABINDEX.DRAGON:
                if (m_ui_container["header_tab_root"]["dragon_tab_btn"] != null)
                {
                    m_ui_container["header_tab_root"]["dragon_tab_btn"].SetButton();
                }

                MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_dragon_tab_btn"), hash);
                break;
            case (int)PLAYERINFO_TABINDEX.ACHIEVEMENT:
                if (m_ui_container["header_tab_root"]["ach_tab_btn"] != null)
                {
                    m_ui_container["header_tab_root"]["ach_tab_btn"].SetButton();
                }

                MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_ach_tab_btn"), hash);
                break;
            case (int)PLAYERINFO_TABINDEX.TITLE:
                if (m_ui_container["header_tab_root"]["title_tab_btn"] != null)
                {
                    m_ui_container["header_tab_root"]["title_tab_btn"].SetButton();

                }
                MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_title_tab_btn"), hash);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Moves the bottom_right anchor of each scroll area to the self or other marker, since the
    /// footer differs for the two cases; the dragon area is moved only for other players.
    /// </summary>
    private void SetCameraView()
    {
        Transform right_bottom = m_is_self ? m_ui_container["br_self_pos"].transform : m_ui_container["br_other_pos"].transform;
        m_ui_container["stats_list_panel"]["bottom_right"].transform.position = right_bottom.position;
        m_ui_container["ach_scroll_view"]["bottom_right"].transform.position = right_bottom.position;
        m_ui_container["title_scroll_view"]["bottom_right"].transform.position = right_bottom.position;
        if (!m_is_self)
        {
            m_ui_container["dragon_scroll_view"]["bottom_right"].transform.position = right_bottom.position;
        }
    }

    /// <summary>
    /// Builds the header strings: for alliance members, label 92 formats the alliance nick with the
    /// user name, and labels 47266 and 47267 wrap the alliance name and position name; without an
    /// alliance, both take label 25.
    /// </summary>
    private void SetCommonInfo()
    {
        bool is_ally = m_player_detail.m_alliance_id > 0;
        string player_name, alliance_name, alliance_pos_name;
        if (is_ally)
        {
            player_name = DocmData.GetEscLabel(92, m_player_detail.m_alliance_nick_name) + m_player_detail.m_user_name;
            alliance_name = DocmData.GetEscLabel(47266, m_player_detail.m_alliance_name);

            DocmBaseData.AlliancePosition alliance_position = new DocmBaseData.AlliancePosition();
            string poi_name = string.Empty;
            // If the position id is not found, poi_name stays empty and label 47267 is formatted
            // with an empty string.
            if (DocmData.TryAlliancePositionById(m_player_detail.m_alliance_position_id, ref alliance_position))
            {
                poi_name = alliance_position.name;
            }
            alliance_pos_name = DocmData.GetEscLabel(47267, poi_name);
        }
        else
        {
            player_name = m_player_detail.m_user_name;
            alliance_name = DocmData.GetEscLabel(47266, DocmData.GetLabel(25));
            alliance_pos_name = DocmData.GetEscLabel(47267, DocmData.GetLabel(25));
        }

        player_name = DataUtil.GetFullUserName(player_name, m_player_detail.m_kindom_id);
        // In non-release builds the user id is put in front, for example id 1001 and name "Bob"
        // becomes "1001-Bob".
        if (!Const.IS_RELEASE)
        {
            player_name = m_player_detail.m_user_id + "-" + player_name;
        }
        m_ui_container["basic_info"]["name_desc"].text = player_name;
        m_ui_container["basic_info"]["level_desc"].text = DocmData.GetEscLabel(14, m_player_detail.m_level.ToString());
        m_ui_container["basic_info"]["alliance_desc"].text = alliance_name;
        m_ui_container["basic_info"]["pos_desc"].text = alliance_pos_name;

        m_ui_container["info_root"]["player_icon"].icon = m_player_detail.m_player_icon_name;
        // Force and kills are shown with thousands separators through LongValueToCommaString.
        m_ui_container["info_root"]["force_count_info"]["king_force_desc"].text = Util.LongValueToCommaString(m_player_detail.m_force);
        m_ui_container["info_root"]["kills_count_info"]["king_kill_desc"].text = Util.LongValueToCommaString(m_player_detail.m_force_kill);
    }

    //title tab
    public void view_title_tab_btn(Hashtable hash_param)
    {
        // Sets the tab state directly as well, so calling this handler without ClickTabBtn still
        // highlights the title tab.
        m_ui_container["header_tab_root"]["title_tab_btn"].SetButton();
        m_ui_container["tab_status_root"]["title_tab"].SetTab();

        bool re_pos = (bool)hash_param["re_pos"];
        //获得列表
        if (m_player_detail.m_user_id == UserData.GetUserId())
        {
            // Your own titles come from the self lists; another player's come from the lists
            // PlayerModel keeps for that user id.
            m_main_title_list = PlayerModel.GetSelfMainTitleList();
            m_other_title_list = PlayerModel.GetSelfOtherTitle();
        }
        else
        {
            m_main_title_list = PlayerModel.GetOthersMainTitleList(m_player_detail.m_user_id);
            m_other_title_list = PlayerModel.GetOthersOtherTitle(m_player_detail.m_user_id);
        }

        // When there are exactly two main titles and the second has id 601, it is moved to the
        // front so it is shown first.
        if (m_main_title_list.Count == 2)
        {
            if (m_main_title_list[1].m_id == 601)
            {
                Title temp = m_main_title_list[1];
                m_main_title_list.Remove(temp);
                m_main_title_list.Insert(0, temp);
            }
        }

        // Shows the has-title layout when either list has entries, otherwise the none_title_root
        // layout.
        if (m_main_title_list.Count > 0 || m_other_title_list.Count > 0)
        {
            m_ui_container["tab_status_root"]["title_status_tab"]["has_title_root"].SetTab();

            if (m_main_title_list.Count > 0)
            {
                ObjInstantian obj_inst = new ObjInstantian();
                obj_inst.Init(m_ui_container["title_scroll_view"]["main_title_list"].transform, 181f, 0, 1);
                // Rows are created in the same order as m_main_title_list, so index i in
                // m_main_title_trans_list belongs to title i; UpdateMainTitleItemValue depends on
                // this.
                m_main_title_trans_list = obj_inst.Instantiate(m_main_title_list.Count, true);
                for (int i = 0; i < m_main_title_list.Count; i++)
                {
                    SetMainTitleItemValue(m_ui_container[m_main_title_trans_list[i]].transform, m_main_title_list[i]);
                }

                // Places the main list 30 units below its header.
                UiUtil.SetWidgetUpDown(m_ui_container["main_title_root"].transform, m_ui_container["main_title_list"].transform, -30f);

                // Any running countdown is stopped before possibly starting a new one, so opening
                // the tab again never runs two timers at once.
                CancelInvoke("UpdateMainTitleItemValue");
                
                // The countdown runs only for your own profile, first calling after one second and
                // then every second.
                if (m_player_detail.m_user_id == PlayerModel.GetSelfPlayerDetail().m_user_id)
                {                
                    InvokeRepeating("UpdateMainTitleItemValue", 1.0f, 1.0f);
                }

            }
            else
            {
                m_ui_container["main_title_root"].active = false;
                m_ui_container["main_title_list"].active = false;

            }

            if (m_other_title_list.Count > 0)
            {
                ObjInstantian obj_inst2 = new ObjInstantian();
                obj_inst2.Init(m_ui_container["title_scroll_view"]["other_title_list"].transform, 181f, 0, 1);
                m_other_title_trans_list = obj_inst2.Instantiate(m_other_title_list.Count, true);
                for (int i = 0; i < m_other_title_list.Count; i++)
                {
                    SetOtherTitleItemValue(m_ui_container[m_other_title_trans_list[i]].transform, m_other_title_list[i]);
                }

                // The other-title header is placed right under the main list, and its list 30
                // units below that header.
                UiUtil.SetWidgetUpDown(m_ui_container["main_title_list"].transform, m_ui_container["other_title_root"].transform, 0f);
                UiUtil.SetWidgetUpDown(m_ui_container["other_title_root"].transform, m_ui_container["other_title_list"].transform, -30f);

                CancelInvoke("UpdateOtherTitleItemValue");
                
                // Same timer rule as for the main titles: only for the local user and restarted
                // cleanly each time.
                if (m_player_detail.m_user_id == UserData.GetUserId())
                {
                    InvokeRepeating("UpdateOtherTitleItemValue", 1.0f, 1.0f);
                }

            }

            else
            {
                m_ui_container["other_title_root"].active = false;
                m_ui_container["other_title_list"].active = false;

            }
        }
        else
        {
            // No title rows are created in this case, so the earlier transform lists and timers
            // are left as they were.
            m_ui_container["tab_status_root"]["title_status_tab"]["none_title_root"].SetTab();
        }

        // Refreshes the title scroll area after its contents changed; re_pos is passed on
        // unchanged.
        m_title_scroll_view.UpdateView(re_pos, false, true);
    }

    /// <summary>
    /// Fills one main title row: colours and background by m_effect, an optional countdown, name by
    /// title type, the buff text, and the set button.
    /// </summary>
    void SetMainTitleItemValue(Transform title_tran, Title title)
    {
        UITransform name_label = m_ui_container[title_tran]["brief_name"];
        UITransform desc_label = m_ui_container[title_tran]["brief_desc"];

        //set color
        if (title.m_effect == 0)
        {
            // m_effect 0 uses the muted background and colour, 1 uses the king background and a
            // brighter colour; any other value keeps the template colours.
            m_ui_container[title_tran]["bg_root"]["bg_negative_status"].SetTab();
            Color def_color = new Color(0.83f, 0.78f, 0.67f);
            name_label.color = def_color;
            desc_label.color = def_color;
            m_ui_container[title_tran]["end_time_desc_lb"].color = def_color;
        }
        else if (title.m_effect == 1)
        {
            m_ui_container[title_tran]["bg_root"]["bg_king_status"].SetTab();
            Color light_color = new Color(0.97f, 0.87f, 0.57f);
            name_label.color = light_color;
            desc_label.color = light_color;
            m_ui_container[title_tran]["end_time_desc_lb"].color = light_color;
        }
        // The countdown label uses a red colour whatever the effect.
        m_ui_container[title_tran]["end_time_lb"].color = new Color(0.6f, 0.18f, 0.18f);

        //设置时间没有包含在m_is_bouns
        long time_left = title.m_end_time - TimerManager.GameTime();
        // A countdown is shown only while time is left, and never for types 1, 4, 8 and 9; for
        // example m_end_time 1000 at game time 400 shows 600 seconds through SecToDHMS.
        if (time_left > 0 && title.m_type != 1 && title.m_type != 4 && title.m_type != 8 && title.m_type != 9)
        {
            m_ui_container[title_tran]["end_time_lb"].active = true;
            m_ui_container[title_tran]["end_time_desc_lb"].active = true;

            // Lays out the description label and then the countdown label below the brief
            // description and side by side, 10 units apart.
            m_ui_container[title_tran]["end_time_lb"].text = Util.SecToDHMS(time_left);

            UiUtil.SetWidgetUpDown(m_ui_container[title_tran]["brief_desc"].transform, m_ui_container[title_tran]["end_time_desc_lb"].transform, 10f);
            UiUtil.SetWidgetUpDown(m_ui_container[title_tran]["brief_desc"].transform, m_ui_container[title_tran]["end_time_lb"].transform, 10f);
            UiUtil.SetWidgetLeftRight(m_ui_container[title_tran]["end_time_desc_lb"].transform, m_ui_container[title_tran]["end_time_lb"].transform, 10f, true);
        }
        else
        {
            m_ui_container[title_tran]["end_time_lb"].active = false;
            m_ui_container[title_tran]["end_time_desc_lb"].active = false;
        }

        m_ui_container[title_tran]["brief_icon"].icon = title.m_icon_name;
        // Types 1 and 4 use GetTitleDesc; type 8 joins the Iron Throne name with the title name
        // through label 131; type 9 does the same with the capital name; any other type shows the
        // raw name.
        if (title.m_type == 1 || title.m_type == 4)
        {
            name_label.text = DocmData.GetTitleDesc(title.m_title_sid, title.m_name);
        }
        else if (title.m_type == 8)
        {
            //名字+位置
            name_label.text = DocmData.GetEscLabel(131, IronThroneModel.GetIronThroneNameByPosId(title.m_source_pos_id) + "&" + title.m_name);
        }
        else if (title.m_type == 9)
        {
            string capital_title_name = CapitalModel.GetCapitalNameByPosId(title.m_title_sid, title.m_source_pos_id);

            // For title 901 held by someone whose m_kid differs from m_title_sid, the capital name
            // gets " #K" and that sid, for example " #K12".
            if (title.m_id == 901 && title.m_kid != title.m_title_sid)
            {
                capital_title_name = capital_title_name + " #K" + title.m_title_sid;
            }

            name_label.text = DocmData.GetEscLabel(131, capital_title_name + "&" + title.m_name);
        }
        else
        {
            name_label.text = title.m_name;
        }

        // Uses the same buff text builder as the other title rows.
        desc_label.text = GetTitleBuffListString(title);

        //hide button/time/time_desc
        if (m_player_detail.m_user_id != UserData.GetUserId())
        {
            m_ui_container[title_tran]["set_btn"].active = false;
            m_ui_container[title_tran]["end_time_lb"].active = false;
            m_ui_container[title_tran]["end_time_desc_lb"].active = false;
        }
        else
        {
            // On your own profile the set button is hidden when at most one title can be set,
            // since there is nothing to choose between.
            if (PlayerModel.GetSelfCanSetTitle().Count <= 1)
            {
                m_ui_container[title_tran]["set_btn"].active = false;
            }
        }
        // Titles with effect 0 never get a set button, whoever is viewed.
        if (title.m_effect == 0)
        {
            m_ui_container[title_tran]["set_btn"].active = false;
        }
    }

    /// <summary>
    /// Fills one other-title row with the same name rules and countdown rule as the main rows, but
    /// with no background, colour or set button changes.
    /// </summary>
    void SetOtherTitleItemValue(Transform title_tran, Title title)
    {
        m_ui_container[title_tran]["brief_icon"].icon = title.m_icon_name;
        if (title.m_type == 1 || title.m_type == 4)
        {
            m_ui_container[title_tran]["brief_name"].text = DocmData.GetTitleDesc(title.m_title_sid, title.m_name); 
        }
        else if (title.m_type == 8)
        {
            m_ui_container[title_tran]["brief_name"].text = DocmData.GetEscLabel(131, IronThroneModel.GetIronThroneNameByPosId(title.m_source_pos_id) + "&" + title.m_name);
        }
        else if (title.m_type == 9)
        {
            string capital_title_name = CapitalModel.GetCapitalNameByPosId(title.m_title_sid, title.m_source_pos_id);

            if (title.m_id == 901 && title.m_kid != title.m_title_sid)
            {
                capital_title_name = capital_title_name + " #K" + title.m_title_sid;
            }

            m_ui_container[title_tran]["brief_name"].text = DocmData.GetEscLabel(131, capital_title_name + "&" + title.m_name);

        }
        else
        {
            m_ui_container[title_tran]["brief_name"].text = title.m_name;
        }
        m_ui_container[title_tran]["brief_desc"].text = GetTitleBuffListString(title);

        //设置时间没有包含在m_is_bouns
        long time_left = title.m_end_time - TimerManager.GameTime();
        if (time_left > 0 && title.m_type != 1 && title.m_type != 4 && title.m_type != 8 && title.m_type != 9)
        {
            m_ui_container[title_tran]["end_time_lb"].active = true;
            m_ui_container[title_tran]["end_time_desc_lb"].active = true;

            m_ui_container[title_tran]["end_time_lb"].text = Util.SecToDHMS(time_left);

            UiUtil.SetWidgetUpDown(m_ui_container[title_tran]["brief_desc"].transform, m_ui_container[title_tran]["end_time_desc_lb"].transform, 10f);
            UiUtil.SetWidgetUpDown(m_ui_container[title_tran]["brief_desc"].transform, m_ui_container[title_tran]["end_time_lb"].transform, 10f);
            UiUtil.SetWidgetLeftRight(m_ui_container[title_tran]["end_time_desc_lb"].transform, m_ui_container[title_tran]["end_time_lb"].transform, 10f, true);
        }
        else
        {
            m_ui_container[title_tran]["end_time_lb"].active = false;
            m_ui_container[title_tran]["end_time_desc_lb"].active = false;
        }


        //hide button/time/time_desc
        if (m_player_detail.m_user_id != PlayerModel.GetSelfPlayerDetail().m_user_id)
        {
            // Other players never see the countdown for these titles.
            m_ui_container[title_tran]["end_time_lb"].active = false;
            m_ui_container[title_tran]["end_time_desc_lb"].active = false;
        }
        m_ui_container[title_tran]["end_time_lb"].color = new Color(0.6f, 0.18f, 0.18f);
    }

    //dragon tab
    public void view_dragon_tab_btn(Hashtable hash_param)
    {
        // Shows the dragon name and level and loads the model and equipment when the player has a
        // dragon, otherwise the no-dragon layout.
        m_ui_container["header_tab_root"]["dragon_tab_btn"].SetButton();
        m_ui_container["tab_status_root"]["dragon_tab"].SetTab();

        bool re_pos = (bool)hash_param["re_pos"];
        bool has_dragon = m_player_detail.m_has_dragon;

        if (has_dragon)
        {
            m_ui_container["dragon_tab"]["has_dragon_status"].SetTab();
            m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_name_desc"].text = m_player_detail.m_hero_name;
            m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_level_desc"].text = DocmData.GetEscLabel(6, m_player_detail.m_hero_lv.ToString());

            // The model is reloaded only when needed; the equipment slots are filled on every
            // visit.
            LoadDragonPrefab();
            //set equipment info
            SetDragonEquipmentsInfo();
        }
        else
        {
            m_ui_container["dragon_tab"]["no_dragon_status"].SetTab();
        }

        m_dragon_scroll_view.UpdateView(re_pos, false, true);
    }

    //成就 tab
    public void view_ach_tab_btn(Hashtable hash_param)
    {
        // Rows are not made here: SetLayerMaxIdx sets how many rows the list holds and
        // SetAchievementValue fills each one.
        bool re_pos = (bool)hash_param["re_pos"];

        m_ui_container["header_tab_root"]["ach_tab_btn"].SetButton();
        m_ui_container["tab_status_root"]["ach_tab"].SetTab();

        // A null achievement list counts as zero, which hides the scroll view and shows the empty
        // state.
        int achievement_count = m_achievement_list != null ? m_achievement_list.Count : 0;
        m_ui_container["ach_scroll_view"].active = achievement_count > 0;
        m_ui_container["ach_no_root"].active = achievement_count <= 0;

        m_ach_obj_list.SetLayerMaxIdx(achievement_count, re_pos);
    }

    /// <summary>
    /// Callback for m_ach_obj_list; indexes past the list or a null list are ignored, so stale rows
    /// are left as they are.
    /// </summary>
    private void SetAchievementValue(Transform trans, int item_idx)
    {
        if (m_achievement_list == null || item_idx >= m_achievement_list.Count)
        {
            return;
        }

        UITransform box = m_ui_container[trans];

        AchievementBrief brief = m_achievement_list[item_idx];

        GameBaseData.Achievement achievement = new GameBaseData.Achievement();
        // Renames the row from the achievement id through Util.AddParam so it can be found by
        // name.
        trans.name = Util.AddParam(brief.m_id) + "achievement_item";
        if (GameData.TryGetAchievementById(brief.m_id, ref achievement))
        {
            box["brief_name"].text = AchievementModel.GetAchievementName(brief.m_id);
            // Stages count from 1 while the description index counts from 0, so stage 3 reads
            // description 2.
            box["brief_desc"].text = AchievementModel.GetAchievementDesc(brief.m_id, brief.m_stage - 1);
            box["brief_icon"].icon = DataUtil.GetIconName((int)ICON_TYPE.ACHIEVEMENT, brief.m_id);

            // Shows one star per reached stage, for example stage 3 shows three stars placed by
            // AdjustMarkPosition.
            UiUtil.SetMarkNumber(box["star_icon"].transform, "star", brief.m_stage);
            UiUtil.AdjustMarkPosition(box["star_icon"].transform, "star", brief.m_stage, 88f, 22f);
        }
        else
        {
            // An unknown id only logs an error; the row keeps its earlier text and icon.
            Debug.LogErrorFormat("Get achievement(id:{0}) Fail!", brief.m_id);
        }

    }

    /// <summary>
    /// Loads the dragon model for the current skin into dragon_ani_root and sets its pose, lighting
    /// and animation.
    /// </summary>
    private void LoadDragonPrefab()
    {
        GameObject dragon_root = m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_ani_root"].gameObject;
        // Reloads when the root is empty or the skin changed since the last load; the same skin
        // with a model already present is kept as is.
        if (dragon_root.transform.childCount == 0 || (dragon_root.transform.childCount != 0 && m_last_dragon_skin_id != m_player_detail.m_hero_skin_id))
        {
            // Clears the old model and lights before the new one is added, so only one model sits
            // under the root.
            UiUtil.RemoveAllChildObject(dragon_root, true);

            // Resets the root pose before loading; the load callback then raises the scale to 12.
            m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_ani_root"].transform.localPosition = new Vector3(-20.0f, -90.0f, 2200.0f);
            m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_ani_root"].transform.localEulerAngles = new Vector3(-23.0f, 0.0f, 0.0f);
            m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_ani_root"].transform.localScale = Vector3.one;

            // Model setup happens in the callback, when the load returns an object; a null result
            // leaves the root empty.
            UiUtil.LoadDragonModel(dragon_root, m_player_detail.m_hero_skin_id,
            (obj) =>
            {
                if (obj != null)
                {
                    UiUtil.CleanWeakLoad(m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_ani_root"].transform);

                    // The scale of 12 is set before the model is added, and the particles are
                    // scaled for it at the end of this callback.
                    m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_ani_root"].transform.localScale = Vector3.one * 12f;
                    GameObject dragon_body = Util.AddChild(m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_ani_root"].gameObject, obj as GameObject);
                    ShaderUtil.FixDragonModel(dragon_body.transform);

                    GameObject dragon_light = ResourceManager.Load("prefab/scene/DragonScene/DragonLights") as GameObject;
                    m_dragon_light = Util.AddChild(m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_ani_root"].gameObject, dragon_light);

                    // Skin 7 uses its own offset and rotation for the body and lights; every other
                    // skin faces 145 degrees at the origin.
                    if (m_player_detail.m_hero_skin_id == 7)
                    {
                        dragon_body.transform.localPosition = new Vector3(2.82f, -13.57f, -65.55f);
                        dragon_body.transform.localEulerAngles = new Vector3(-0.27f, 175.6f, -0.42f);
                        m_dragon_light.transform.localEulerAngles = new Vector3(-0.27f, 175.6f, -0.42f);
                    }
                    else
                    {
                        dragon_body.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                        dragon_body.transform.localEulerAngles = new Vector3(0.0f, 145.0f, 0.0f);
                        m_dragon_light.transform.localEulerAngles = new Vector3(0.0f, 145.0f, 0.0f);
                    }

                    var tmp_lights = m_dragon_light.GetComponentsInChildren<Light>();
                    for (int j = 0; j < tmp_lights.Length; j++)
                    {
                        // Each light only lights objects on the root's layer; for example layer 8
                        // gives mask 1 << 8 = 256.
                        tmp_lights[j].cullingMask = 1 << dragon_root.gameObject.layer;
                    }

                    // The dragon plays stand_01 on a loop.
                    m_dragon_animation = dragon_body.GetComponentInChildren<Animation>();
                    m_dragon_animation.wrapMode = WrapMode.Loop;
                    m_dragon_animation.Play("stand_01");

                    //resolve particle effect size
                    UiUtil.ScaleParticles(0.01800450f, m_ui_container["dragon_tab"]["has_dragon_status"]["dragon_ani_root"].transform);
                }
            });

            // Runs right after the load call returns and acts on whatever m_dragon_animation and
            // m_dragon_light hold at that moment.
            if (m_dragon_animation != null)
            {
                m_dragon_animation.Play("stand_01");
            }

            if (m_dragon_light != null)
            {
                var tmp_lights = m_dragon_light.GetComponentsInChildren<Light>();
                for (int j = 0; j < tmp_lights.Length; j++)
                {
                    tmp_lights[j].cullingMask = 1 << dragon_root.gameObject.layer;
                }
            }
            // Recorded when the load starts, not when the callback runs, so a later visit with the
            // same skin and a child present does not load again.
            m_last_dragon_skin_id = m_player_detail.m_hero_skin_id;
        }
    }

    /// <summary>
    /// Title callback for the stats tab: the entry at item_idx is a boxed group index, mapped to a
    /// label by GetStatsTitleName.
    /// </summary>
    void SetStatsTitleValue(Transform trans, int item_idx)
    {
        int title_idx = (int)m_data_list[item_idx];

        UITransform title_box = m_ui_container[trans];
        title_box["title_desc"].text = GetStatsTitleName(title_idx);
    }

    /// <summary>
    /// Item callback for the stats tab: m_doc_str holds "group-row", which picks the label, the
    /// number format and the stripe.
    /// </summary>
    void SetStatsItemValue(Transform trans, int item_idx)
    {
        StatsInfo title_item = (StatsInfo)m_data_list[item_idx];
        // Both parts are parsed as integers; the strings built by SetDynamicObjList always have
        // this form.
        string[] key_sep = title_item.m_doc_str.Split('-');
        int key_0 = int.Parse(key_sep[0]);
        int key_1 = int.Parse(key_sep[1]);

        string content = Util.LongValueToCommaString((long)title_item.m_data);
        // Stats group 0, rows 6 and 12 are stored times 100, so 1234 becomes 12.34 and is passed
        // to label 5; other values are shown whole with commas.
        if (IsPercentData(key_0, key_1))
        {
            content = DocmData.GetEscLabel(5, ((long)title_item.m_data / 100.0f).ToString());
        }

        DocmBaseData.PlayerInfo stats_info = new DocmBaseData.PlayerInfo();
        // The stat name is looked up by the whole "group-row" key; when the key is not found the
        // name stays empty.
        if (DocmData.TryGetPlayerInfoById(title_item.m_doc_str, ref stats_info))
        {
            m_ui_container[trans]["name_desc"].text = stats_info.name;
        }
        else
        {
            m_ui_container[trans]["name_desc"].text = string.Empty;
        }
        m_ui_container[trans]["data_desc"].text = content;

        // Even rows within a group show the background and odd rows do not, which makes a striped
        // list.
        if (key_1 % 2 == 0)
        {
            m_ui_container[trans]["bg"].active = true;
        }
        else
        {
            m_ui_container[trans]["bg"].active = false;
        }
    }

    //buff tab
    public void view_buff_detail_tab_btn(Hashtable hash_param)
    {
        // Uses the same stats_tab panel and pooled list as the stats tab, but with the buff fill
        // callbacks.
        m_ui_container["header_tab_root"]["buff_detail_tab_btn"].SetButton();
        m_ui_container["tab_status_root"]["stats_tab"].SetTab();

        bool re_pos = (bool)hash_param["re_pos"];

        //******************** data prepare ********************
        m_stat_title_fun = new StatsTitleFunction(SetBuffTitleValue); //设置标题列表
        // The callbacks are set before the list is built because InstantiateStatsList calls them
        // for each row.
        m_stat_item_fun = new StatsItemFunction(SetBuffItemValue);

        // Both lists are made new so rows from the tab shown before are not counted again.
        m_item_unm_list = new List<int>(); //刷新itemnum
        m_data_list = new List<object>();

        // Reads buff groups keyed by display category; SetDynamicObjList turns them into header
        // and row entries.
        Dictionary<int, List<BuffReward>> dic_buff = (Dictionary<int, List<BuffReward>>)hash_param["profile_buff"];
        SetDynamicObjList(dic_buff, hash_param);
        InstantiateStatsList();
    }

    /// <summary>
    /// Builds one title row and one item block per group: the title takes the next m_data_list
    /// entry and the rows take the entries that follow, all read through one item_count.
    /// </summary>
    void InstantiateStatsList(bool b_show_title = false)
    {
        int item_count = 0;
        var output_trans = new List<Transform>();
        Transform last_item = null;
        for (int i = 0, j = m_item_unm_list.Count; i < j; i++)
        {
            // Only the first title row starts the list again (true); the later groups go below
            // it (false, as InstantianObjList's flag defaults to true).
            if (item_count == 0)
            {
                m_stats_ins_obj_list.GopInstantiate(1, ref output_trans, 0, true);
            }
            else
            {
                m_stats_ins_obj_list.GopInstantiate(1, ref output_trans, 0, false);
            }

            // GopInstantiate fills output_trans with the transforms it made; with a count of 1 the
            // first entry is the new row.
            Transform t00 = output_trans[0];

            if (null != last_item)
            {
                // From the second group on, each title goes under the block placed before it.
                UiUtil.SetWidgetUpDown(last_item, t00);
            }

            last_item = t00;
            // For example with groups of 3 and 2 rows, titles read positions 0 and 4, and rows
            // read 1 to 3 and 5 to 6.
            m_stat_title_fun(t00, item_count++);

            // Makes the item block from template 1, and output_trans is then reused for the rows
            // inside it.
            m_stats_ins_obj_list.GopInstantiate(1, ref output_trans, 1, false);

            Transform t11 = output_trans[0];
            ObjInstantian inst_obj = new ObjInstantian();
            inst_obj.Init(m_ui_container[t11]["item_list_root"].transform, 0, 0, 1);
            // The block gets exactly as many rows as this group's count, in one column with no
            // gap.
            inst_obj.Instantiate(m_item_unm_list[i], ref output_trans, true);

            for (int temp_i = 0, temp_j = output_trans.Count; temp_i < temp_j; temp_i++)
            {
                m_stat_item_fun(output_trans[temp_i], item_count++);
            }

            Transform item_list_root = m_ui_container[t11]["item_list_root"].transform;
            // Sizes the background and frame to the measured rows, adding 30 and 4 units of
            // padding, and centres both on the rows.
            Bounds list_bounds = NGUIMath.CalculateRelativeWidgetBounds(item_list_root);
            var bg = m_ui_container[t11]["bg"].transform;
            bg.GetComponent<UIWidget>().height = (int)(list_bounds.size.y + 30f);
            bg.localPosition = new Vector3(bg.localPosition.x, list_bounds.center.y + item_list_root.localPosition.y, bg.localPosition.z);

            var bg_kuang = m_ui_container[t11]["bg_kuang"].transform;
            bg_kuang.GetComponent<UIWidget>().height = (int)(list_bounds.size.y + 4f);
            bg_kuang.localPosition = new Vector3(bg_kuang.localPosition.x, list_bounds.center.y + item_list_root.localPosition.y, bg_kuang.localPosition.z);

            // The next title goes under this block.
            UiUtil.SetWidgetUpDown(last_item, t11);
            last_item = t11;

            // The scroll view is refreshed after each group so its bounds include the new block.
            m_stats_ins_obj_list.UpdateCamera(true, false);
        }
    }


    /// <summary>
    /// Title callback for the buff tab: the group index is a buff display category.
    /// </summary>
    void SetBuffTitleValue(Transform trans, int item_idx)
    {
        int title_idx = (int)m_data_list[item_idx];

        UITransform title_box = m_ui_container[trans];
        title_box["title_desc"].text = BuffInfoModel.GetBuffTitleNameByDisplayCategory(title_idx);
    }

    /// <summary>
    /// Item callback for the buff tab: m_data holds a BuffReward; the parsed group part is not
    /// used, and the row part drives the stripe.
    /// </summary>
    void SetBuffItemValue(Transform trans, int item_idx)
    {
        StatsInfo title_item = (StatsInfo)m_data_list[item_idx];
        string[] key_sep = title_item.m_doc_str.Split('-');
        int key_0 = int.Parse(key_sep[0]);
        int key_1 = int.Parse(key_sep[1]);

        BuffReward buff_reward = (BuffReward)title_item.m_data;

        string content = Util.LongValueToCommaString((long)buff_reward.m_val);

        // The text comes from GetBuffNumDesc using the buff id, type and value cast to int.
        content = DataUtil.GetBuffNumDesc(buff_reward.m_id, buff_reward.m_type, (int)buff_reward.m_val);

        m_ui_container[trans]["name_desc"].text = buff_reward.m_name;
        m_ui_container[trans]["data_desc"].text = content;

        if (key_1 % 2 == 0)
        {
            m_ui_container[trans]["bg"].active = true;
        }
        else
        {
            m_ui_container[trans]["bg"].active = false;
        }
    }

    /// <summary>
    /// Adds the rank list as group 5, shown under the ranking title; a null or empty list adds no
    /// group.
    /// </summary>
    private void SetDynamicObjList(List<Rank> data_dic, Hashtable hash_param)  //整理好一个父项下所有子项的数据
    {
        if (data_dic != null && data_dic.Count > 0)
        {
            m_data_list.Add(5);
            for (int i = 0; i < data_dic.Count; i++)
            {
                StatsInfo si = new StatsInfo();
                // Keys are "5-" and the position, for example "5-0" and "5-1", so the stat name
                // lookup and striping use them.
                si.m_doc_str = 5 + "-" + i;
                si.m_data = (long)data_dic[i].m_rank;
                m_data_list.Add(si);
            }

            // This group's count is added after its rows, keeping m_item_unm_list in step with the
            // headers.
            m_item_unm_list.Add(data_dic.Count);
        }
    }

    /// <summary>
    /// Turns a dictionary of groups into header and row entries; the dictionary is read by
    /// position, so its keys must be 0 to Count-1, and a missing key makes the indexer throw.
    /// </summary>
    private void SetDynamicObjList<T>(Dictionary<int, List<T>> data_dic, Hashtable hash_param)  //整理好一个父项下所有子项的数据
    {
        if (data_dic != null)
        {
            for (int i = 0; i < data_dic.Count; i++)
            {
                // Group 1 is left out when the profile is someone else's.
                if (!m_is_self && i == 1)
                {
                    //只显示别人系统的加成
                    continue;
                }

                // Null and empty groups are skipped, so they get no title row and no count.
                List<T> data_list = data_dic[i];
                if (data_list != null)
                {
                    if (data_list.Count == 0)
                    {
                        continue;
                    }

                    if (m_data_list == null)
                    {
                        m_data_list = new List<object>();
                    }
                    // The header is the group index itself, which the title callbacks turn into a
                    // label.
                    m_data_list.Add(i);
                    for (int j = 0; j < data_list.Count; j++)
                    {
                        StatsInfo si = new StatsInfo();
                        // Rows get "group-row" keys, for example "0-6" for row 6 of group 0, which
                        // IsPercentData checks.
                        si.m_doc_str = i + "-" + j;
                        si.m_data = data_list[j];

                        m_data_list.Add(si);
                    }

                    if (m_item_unm_list == null)
                    {
                        m_item_unm_list = new List<int>();
                    }
                    m_item_unm_list.Add(data_list.Count);
                }
            }
        }
    }

    //基本属性
    public void view_stats_tab_btn(Hashtable hash_param)
    {
        // The ranking group comes first, then the stat groups, so ranking is the top block.
        m_ui_container["header_tab_root"]["stats_tab_btn"].SetButton();
        m_ui_container["tab_status_root"]["stats_tab"].SetTab();

        bool re_pos = (bool)hash_param["re_pos"];
        //******************** data prepare ********************
        m_stat_title_fun = new StatsTitleFunction(SetStatsTitleValue);  //设置标题列表
        m_stat_item_fun = new StatsItemFunction(SetStatsItemValue);     //设置item列表

        m_item_unm_list = new List<int>(); //刷新itemnum
        m_data_list = new List<object>();

        // Each call appends to the lists made new just above.
        SetDynamicObjList(m_rank_list, hash_param);
        SetDynamicObjList(m_player_detail.m_stat_data, hash_param);
        InstantiateStatsList(true);
    }

    /// <summary>
    /// Maps a stats group index 0 to 5 to its label; any other index gives an empty string.
    /// </summary>
    string GetStatsTitleName(int index)
    {
        string ret_str = string.Empty;
        switch (index)
        {
            case 0:
                ret_str = DocmData.GetLabel(47122); //名誉
                break;
            case 1:
                ret_str = DocmData.GetLabel(47123); //统治
                break;
            case 2:
                ret_str = DocmData.GetLabel(47124); //龙域
                break;
            case 3:
                ret_str = DocmData.GetLabel(47125); //日常
                break;
            case 4:
                ret_str = DocmData.GetLabel(47126); //龙魂
                break;
            case 5:
                ret_str = DocmData.GetLabel(47127); //排名
                break;
            default:
                break;
        }

        return ret_str;
    }

    //比率类型需要特殊显示
    bool IsPercentData(int first_idx, int second_idx)
    {
        // Only rows 6 and 12 of group 0 are stored as percentages times 100.
        return first_idx == 0 && (second_idx == 6 || second_idx == 12);
    }

    /// <summary>
    /// Joins the texts of a title's buffs: the first one alone, each later one with a tab in front,
    /// combined with the text so far through label 60051 and "&amp;".
    /// </summary>
    public string GetTitleBuffListString(Title title)
    {
        string content = string.Empty;
        for (int i = 0; i < title.m_buff_list.Count; i++)
        {
            BuffInfoBrief buff = title.m_buff_list[i];
            string buff_content = string.Empty;
            // A positive bonus uses the reward description label for the buff id; otherwise the
            // buff's all_rewards template is used, or the id as text if the buff is not found.
            if (buff.m_bonus > 0)
            {
                buff_content = DocmData.GetEscLabel(DataUtil.GetBuffRewardDesc(buff.m_id), buff.m_bonus.ToString());
            }
            else
            {
                //BALANCE
                DocmBaseData.BuffInfo docm_buff = new DocmBaseData.BuffInfo();
                string all_rewards = buff.m_id.ToString();
                if (DocmData.TryBuffInfoById(buff.m_id, ref docm_buff))
                {
                    all_rewards = docm_buff.all_rewards;
                }
                buff_content = DocmData.GetEscLabel(all_rewards, buff.m_bonus.ToString());
            }


            if (i > 0)
            {
                buff_content = "\t" + buff_content;
                content = DocmData.GetEscLabel(60051, content + "&" + buff_content);
            }
            else
            {
                content = buff_content;
            }
        }
        return content;
    }

    //dragon equip
    private void SetDragonEquipmentsInfo()
    {
        // Equipment comes from the detail's JSON; each entry fills the slot named by its position
        // plus "equipment_item".
        var equip_list = DragonModel.ParseDragonEquipList(m_player_detail.m_equip_json, false);
        UITransform item_root;
        for (int i = 0; i < equip_list.Count; i++)
        {
            var dragon_equip_pos = equip_list[i].m_equip_pos;
            item_root = m_ui_container[Util.AddParam(dragon_equip_pos.m_pos) + EQUIPMENT_ITEM_NAME];

            // NORMAL shows the item icon and a quality frame from the item level, NO_EQUIP shows
            // the default icon for that slot, and any other status shows the locked state.
            if (dragon_equip_pos.m_status == (int)EQUIP_STATUS.NORMAL)
            {
                var player_equip = equip_list[i].m_svr_equip;
                var docm_info = EquipmentModel.GetGameEquipment(player_equip.m_id);
                item_root["equipment_status"].SetTab();
                item_root["equipment_status"]["item_icon"].icon = docm_info.m_baisc.m_icon_name;
                item_root["equipment_status"]["item_quality"].icon = DataUtil.GetIconName((int)ICON_TYPE.ITEM, player_equip.m_level);
            }
            else if (dragon_equip_pos.m_status == (int)EQUIP_STATUS.NO_EQUIP)
            {
                item_root["no_equipment_status"].SetTab();
                item_root["no_equipment_status"]["item_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EUIPMENT_DEFAULT_TYPE, dragon_equip_pos.m_pos);
                item_root["no_equipment_status"]["has_equip_status"].active = false;
            }
            else
            {
                item_root["lock_status"].SetTab();
            }
        }
    }


    /// <summary>
    /// Called every second for your own profile; it stops when the page is hidden or the list is
    /// empty.
    /// </summary>
    private void UpdateMainTitleItemValue()
    {
        if (!m_ui_container["playerinfo_page"].active)
        {
            CancelInvoke("UpdateMainTitleItemValue");
            return;
        }
        if (m_main_title_list.Count <= 0)
        {
            CancelInvoke("UpdateMainTitleItemValue");
            return;
        }

        Title tempTitle = new Title();
        // The index i also selects m_main_title_trans_list[i], which relies on both lists being
        // built in the same order.
        for (int i = 0; i < m_main_title_list.Count; i++)
        {
            tempTitle = m_main_title_list[i];
            long time_left = tempTitle.m_end_time - TimerManager.GameTime();

            // Bonus titles other than types 1 and 4 refresh their countdown while time is left;
            // once it runs out a login refresh is broadcast and the timer stops.
            if (tempTitle.m_is_bouns && tempTitle.m_type != 1 && tempTitle.m_type != 4)
            {
                if (time_left >= 0)
                {
                    var item_trans = m_main_title_trans_list[i];
                    var ap_time_label = m_ui_container[item_trans]["end_time_lb"];
                    ap_time_label.text = Util.SecToDHMS(time_left);
                }
                else//失效了要重新申请加成
                {
                    // Broadcasts with an empty table; the timer is not started again here, so a
                    // new title tab build starts the next one.
                    MsgManager.Broadcast("PlayerInfo:action_login_get", new Hashtable());
                    CancelInvoke("UpdateMainTitleItemValue");
                    return;
                }
            }

            // Titles with a duration that have run out also trigger the refresh, whether or not
            // they are bonus titles.
            if (tempTitle.m_duration_time > 0 && time_left < 0)//徽章失效
            {
                MsgManager.Broadcast("PlayerInfo:action_login_get", new Hashtable());
                CancelInvoke("UpdateMainTitleItemValue");
                return;
            }
        }
    }

    /// <summary>
    /// Same checks as UpdateMainTitleItemValue, applied to the other-title list and its row
    /// transforms.
    /// </summary>
    private void UpdateOtherTitleItemValue()
    {
        if (!m_ui_container["playerinfo_page"].active)
        {
            CancelInvoke("UpdateOtherTitleItemValue");
            return;
        }
        if (m_other_title_list.Count <= 0)
        {
            CancelInvoke("UpdateOtherTitleItemValue");
            return;
        }

        Title tempTitle = new Title();
        for (int i = 0; i < m_other_title_list.Count; i++)
        {
            tempTitle = m_other_title_list[i];
            long time_left = tempTitle.m_end_time - TimerManager.GameTime();

            // As with the main titles, only bonus titles other than types 1 and 4 have their
            // countdown updated.
            if (tempTitle.m_is_bouns && tempTitle.m_type != 1 && tempTitle.m_type != 4)
            {
                if (time_left >= 0)
                {
                    var item_trans = m_other_title_trans_list[i];
                    var ap_time_label = m_ui_container[item_trans]["end_time_lb"];
                    ap_time_label.text = Util.SecToDHMS(time_left);
                }
                else//失效了要重新申请加成
                {
                    MsgManager.Broadcast("PlayerInfo:action_login_get", new Hashtable());
                    CancelInvoke("UpdateOtherTitleItemValue");
                    return;
                }
            }

            if (tempTitle.m_duration_time > 0 && time_left < 0)//徽章失效
            {
                MsgManager.Broadcast("PlayerInfo:action_login_get", new Hashtable());
                CancelInvoke("UpdateOtherTitleItemValue");
                return;
            }
        }
    }

}
