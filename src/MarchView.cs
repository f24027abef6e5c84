/*
 * Drives a two-page window that lists the player's marches and shows one march in detail,
 * switching between the pages with a tab group. view_refresh_march_list_page and
 * view_refresh_march_detail_page each take a Hashtable, fill their page, and then start a
 * once-per-second Unity invoke (SetInPending or SetDetailInPending) that moves the countdown or
 * loading bars forward. When a bar runs out of time or load, the tick does not patch the row
 * itself. It broadcasts a "March" refresh action so the page is rebuilt from fresh data. Both
 * pages use SetMarchPrgoressbarInfo to choose the bar mode and the speed-up and recall button
 * states from a march's status and action type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarchView : WindowBaseView
{
    /// <summary>
    /// Optional open and close animation on the window root. When it is null, view_close hides the
    /// root directly instead of playing the tween in reverse.
    /// </summary>
    UIPlayTween play_tween;

    /// <summary>
    /// Holds the list page and the detail page. SetTab on one of them is how each refresh method
    /// brings its page to the front.
    /// </summary>
    TabGroup m_page_tab_group = new TabGroup();

    //A用行军列表的Item
    string m_march_list_list_item_prefab = "march_list_list_item";
    /// <summary>
    /// Pooled rows for the list page. It is set up in view_init with the prefab and row height, and
    /// filled by SetMarchList.
    /// </summary>
    InstantianObjList m_march_list_list = new InstantianObjList();

    /// <summary>
    /// The march shown on the detail page. SetMarchDetail sets it, and the Set*InfoRoot helpers and
    /// SetDetailInPending read it back, so it must be assigned before any of them run.
    /// </summary>
    ActionDetail m_cur_march = new ActionDetail();
    /// <summary>
    /// Parallel to m_march_tran_list. Index i of both lists is the same march and its row, and both
    /// SetMarchList and SetInPending depend on that pairing.
    /// </summary>
    List<ActionDetail> m_march_list = new List<ActionDetail>();
    /// <summary>
    /// Filled by reference from GopInstantiate with one row transform per march, in the same order
    /// as m_march_list.
    /// </summary>
    List<Transform> m_march_tran_list = new List<Transform>();

    /// <summary>
    /// Row height in pixels, passed to the list's Init as the item spacing.
    /// </summary>
    int march_list_list_item_height = 145;
    int march_detail_list_item_height = 145;

    //B用行军详细的ScrollView
    CameraView m_march_detail_scroll_view = new CameraView();
    //B用部队的排列
    ObjInstantian m_troops_obj = new ObjInstantian();

    /// <summary>
    /// Runs once to build the window. It registers the named nodes, sets up the pooled march list
    /// and the two tabs, attaches the dynamically loaded items, and then initialises the detail
    /// scroll view and the troop grid.
    /// </summary>
    public override void view_init(Hashtable map)
    {

        // Registers these node names in m_ui_container so the later string lookups by name can
        // find them.
        m_ui_container.Prepare(new string[]
        {"march_list_page_title", "march_detail_page_title",
            "march_list_page", "march_detail_page",
            "can_speed_up_status", "can_recall_status","no_operate_status",
            "march_list_list_panel", "march_list_list_root",
            "march_detail_list_panel","march_detail_list_root",
            "detail_list_icon","detail_list_name","detail_list_lv_or_num",
            "have_progress_bar_status", "no_progress_bar_status"
        });

        GameObject march_list_list_item_obj = (GameObject)ResourceManager.Load(m_item_path + m_march_list_list_item_prefab);
        // Vertical list of rows, each 145 high. The 0 and 1 are passed to the list's Init as
        // given.
        m_march_list_list.Init(m_ui_container["march_list_list_panel"].transform, m_ui_container["march_list_list_root"].transform, march_list_list_item_obj, march_list_list_item_height, 0, 1, InstantianObjList.ScrollDirection.Vertical);
        m_page_tab_group.AddTab(m_ui_container["march_list_page"].transform);
        m_page_tab_group.AddTab(m_ui_container["march_detail_page"].transform);


        play_tween = m_trans.GetComponent<UIPlayTween>();

        // Attaches the troop and knight item prefabs inside the detail scroll view before that
        // scroll view is initialised on the next lines.
        DynamicLoadNode();

        m_march_detail_scroll_view.Init(m_ui_container["march_detail_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
        // Troop grid under troops_root. The 230 used here also sets the row height in
        // SetTroopInfoRoot's background formula, and the 4 is the column count that formula
        // divides by.
        m_troops_obj.Init(m_ui_container["troops_root"].transform, 230f, 176f, 4);
    }

    /// <summary>
    /// Loads two item prefabs and parents each one under a nested root of the detail scroll view.
    /// The troop item goes under troops_item and the knight item goes under knight_info_root.
    /// </summary>
    public void DynamicLoadNode()
    {
        GameObject obj = ResourceManager.LoadInstantiate(m_item_path + "troop_simple_item");
        UiUtil.SetParent(obj, m_ui_container["march_detail_scroll_view"]["troops_panel"]["troops_item"]["troop_simple_root"].transform);

        obj = ResourceManager.LoadInstantiate(m_item_path + "knight_simple_item");
        UiUtil.SetParent(obj, m_ui_container["march_detail_scroll_view"]["knight_info_root"]["knight_simple_root"].transform);
    }

    /// <summary>
    /// Shows the window root and plays the tween forward if one exists. The single yield makes this
    /// a coroutine that ends after one step.
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        if (play_tween != null)
        {
            play_tween.Play(true);
        }
        yield return false;
    }

    /// <summary>
    /// Plays the tween in reverse when there is one. Otherwise it turns the root off right away. In
    /// both cases it yields once and ends.
    /// </summary>
    public override IEnumerator view_close(Hashtable map)
    {
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield return false;
    }

    /// <summary>
    /// Fills the list page from map["march_list"] (a List&lt;ActionDetail&gt;) and map["re_pos"] (a
    /// bool). Both keys must be present, because the casts do not allow for a missing entry.
    /// </summary>
    void view_refresh_march_list_page(Hashtable map)
    {
        m_page_tab_group.SetTab(m_ui_container["march_list_page"].transform);

        // The page title is label 36001 filled with the player's name.
        m_ui_container["march_list_page_title"].text = DocmData.GetEscLabel(36001, UserData.GetUserName());

		// The header text depends on whether the highest built tavern is still below the game's
		// maximum level for that building. Below the maximum shows label 36009, and at the maximum
		// shows label 36020.
		if ( BuildingModel.GetMaxLevelByFunction( Globals.ENUM_FUNC_TYPE.UPGRADEABLE_TAVERN ) < BuildingModel.GetGameMaxLvByFunction( Globals.ENUM_FUNC_TYPE.UPGRADEABLE_TAVERN ) )
		{
			m_ui_container["march_list_page"]["header_lb"].text = DocmData.GetLabel(36009);
        }
		else
		{
			m_ui_container["march_list_page"]["header_lb"].text = DocmData.GetLabel(36020);
		}

        m_march_list = (List<ActionDetail>)map["march_list"];
        bool re_pos = (bool)map["re_pos"];

        // With no marches, the list root is hidden and the no_desc text is shown in its place. The
        // timer below is still started.
        if (m_march_list.Count <= 0)
        {
            m_ui_container["no_desc"].active = true;
            m_ui_container["march_list_list_root"].active = false;
            m_ui_container["no_desc"].text = DocmData.GetLabel(36015);
        }
        else
        {
            m_ui_container["no_desc"].active = false;
            m_ui_container["march_list_list_root"].active = true;

            // re_pos is passed straight through to the row pool. SetInPending sends false here so
            // that a refresh caused by the timer keeps the current list position.
            SetMarchList(re_pos);

            
        }

        // Cancelling first keeps repeated refreshes from stacking several timers. Unity's
        // InvokeRepeating then calls SetInPending by name after 1 second, and every 1 second after
        // that.
        CancelInvoke("SetInPending");
        InvokeRepeating("SetInPending", 1f, 1f);
    }

    /// <summary>
    /// Makes sure there is one pooled row per march, then fills each row: its name, icon, type,
    /// target, troop count, status, location and progress.
    /// </summary>
    void SetMarchList(bool re_pos = true)
    {
        Transform cur_transform = null;
        ActionDetail cur_march = new ActionDetail();
        m_march_list_list.GopInstantiate(m_march_list.Count, ref m_march_tran_list, re_pos);
        for (int i = 0, count = m_march_list.Count; i < count; i++)
        {
            cur_march = m_march_list[i];
            cur_transform = m_march_tran_list[i];
            // Each row is renamed from the march's action id and action type, so a row can be
            // matched back to its march by name.
            cur_transform.name = Util.AddParam(cur_march.m_action_id) + Util.AddParam(cur_march.m_action_type) + "march_item";
            // Assumes every listed march carries an ActionParamMarch, because the cast has no
            // fallback.
            ActionParamMarch cur_param_march = (ActionParamMarch)cur_march.m_param;

            m_ui_container[cur_transform]["march_list_icon"].icon = DataUtil.GetIconName(ICON_TYPE.MARCH_TYPE, cur_march.m_march_type);

            m_ui_container[cur_transform]["march_list_type"].text = MarchSelectModel.GetMarchTypeLabel(cur_march.m_action_type);

            // Chooses how the target name is looked up from the target's wild type. Player cities
            // use the stored city name, and each special map object has its own model lookup. Any
            // other type falls back to MapModel's tile name. Every branch wraps the name in label
            // 36003.
            if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.WORLD_PLAYER_CITY)
            {
				m_ui_container[cur_transform]["march_list_target"].text = DocmData.GetEscLabel(36003, cur_march.m_target_city_name);
            }
			else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.MANOR_T1 || cur_param_march.m_target_wild_type == (int)WILD_TYPE.MANOR_T3)
			{
				m_ui_container[cur_transform]["march_list_target"].text = DocmData.GetEscLabel(36003, ManorModel.GetManorName(cur_param_march.m_target_wild_type, 2500600, cur_march.m_target_sid.ToString()));
			}
			else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.MAP_IDOL)
			{
				m_ui_container[cur_transform]["march_list_target"].text = DocmData.GetEscLabel(36003, MapIdolModel.GetIdolName(MapIdolModel.MapPosToIdolId(cur_march.m_target_city_id), -1));
			}
			else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.FORTRESS)
			{
				m_ui_container[cur_transform]["march_list_target"].text = DocmData.GetEscLabel(36003, FortressModel.GetFortressName(cur_march.m_target_alliance_nickname));
			}
			else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.CAPITAL)
			{
				m_ui_container[cur_transform]["march_list_target"].text = DocmData.GetEscLabel(36003, CapitalModel.GetCapitalNameByPosId(cur_march.m_target_sid, cur_march.m_target_city_id));
			}
			else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.IRON_THRONE)
			{
				m_ui_container[cur_transform]["march_list_target"].text = DocmData.GetEscLabel(36003, IronThroneModel.GetIronThroneNameByPosId(cur_march.m_target_city_id));
			}
			else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.ALLIANCE_HOLDER_DRAGON
					|| cur_param_march.m_target_wild_type == (int)WILD_TYPE.ALLIANCE_WORLD_RALLY)
			{
                ActionParamMarch param_march = (ActionParamMarch)cur_march.m_param;
				m_ui_container[cur_transform]["march_list_target"].text = DocmData.GetEscLabel(36003, AllianceBuildingModel.GetAllianceBuildingDetailById(param_march.m_target_sec_type).m_name);
			}
            else
            {
                m_ui_container[cur_transform]["march_list_target"].text = DocmData.GetEscLabel(36003, MapModel.TileName(cur_param_march.m_target_wild_type));
            }
            // Label 36004 with the total troop count, formatted with thousands separators.
            m_ui_container[cur_transform]["march_list_troop_num"].text = DocmData.GetEscLabel(36004, Util.LongValueToCommaString(cur_param_march.m_total_num));
            m_ui_container[cur_transform]["march_list_status"].text = MarchSelectModel.GetMarchStatusLabel(cur_march.m_action_status);

            // Adding a char to a string gives a string, so a march to x 300, y 45 on server 12
            // passes "12&300&45" to label 86.
            string loc_info = cur_march.m_target_crood.m_x.ToString() + '&' + cur_march.m_target_crood.m_y.ToString();

            m_ui_container[cur_transform]["march_list_location"].text = DocmData.GetEscLabel(86, cur_march.m_target_sid + "&" + loc_info);
            // Resizes the location label's collider to the text's current size plus 20 by 20, so
            // the whole text can be tapped.
            SetBoxcllider(m_ui_container[cur_transform]["march_list_location"].transform, new Vector2(20, 20));

            SetMarchPrgoressbarInfo(cur_transform, cur_march);
        }
    }

    /// <summary>
    /// Picks the row's bar mode (time bar, load bar, or text only) and switches the speed-up and
    /// recall button groups to one of their states. It works the same on a list row and on the
    /// detail page's progress root. C# does not allow duplicate case labels, so the MARCH_STATUS
    /// cases are all different from the literal 0, 2, 3 and 8.
    /// </summary>
    void SetMarchPrgoressbarInfo(Transform cur_transform, ActionDetail cur_march)
    {
        switch (cur_march.m_action_status)
        {
            case 0://出发中
                SetProgress(cur_transform, cur_march);

                // Someone else's march that is still going out cannot be sped up or recalled by
                // this player.
                if (cur_march.m_source_user_id != UserData.GetUserId())
				{
                    m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                    m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
				}
				else
				{
     				// The player's own marches against bosses, idols, evil monsters, fortresses,
     				// capitals and the iron throne cannot be sped up while going out, but can be
     				// recalled with gems.
     				if (cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.BOSS_ATTACK
						|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.MAP_IDOL_ATTACK
						|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_EVIL_ATTACK
						|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_FORTRESS
						|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_CAPITAL
						|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.UNION_CAPITAL
						|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.UNION_FORTRESS
						|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.IRON_THRONE_ATTACK)
                    {
                        m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                        m_ui_container[cur_transform]["recall_btn_status_root"]["recall_use_gem_status"].SetTab();
                    }
                    else if (cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.INIT_OCCUPY)
                    {
                        m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                        m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                    }
                    else if (cur_march.m_source_user_id == UserData.GetUserId())
                    {
                        m_ui_container[cur_transform]["speedup_status_root"]["speed_up_status"].SetTab();
                        m_ui_container[cur_transform]["recall_btn_status_root"]["recall_use_gem_status"].SetTab();
                    }
                    else
                    {
                        m_ui_container[cur_transform]["speedup_status_root"]["speed_up_status"].SetTab();
                        m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                    }
                }

                break;
            case 2://返回中
                SetProgress(cur_transform, cur_march);

				// When a march is coming back, every type except INIT_OCCUPY shows the speed-up
				// state. INIT_OCCUPY has neither button. None of them can be recalled.
				if (cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.BOSS_ATTACK
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.MAP_IDOL_ATTACK
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_EVIL_ATTACK
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_FORTRESS
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_CAPITAL
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.UNION_CAPITAL
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.UNION_FORTRESS
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.IRON_THRONE_ATTACK)
                {
                    m_ui_container[cur_transform]["speedup_status_root"]["speed_up_status"].SetTab();
                    m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                }
                else if(cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.INIT_OCCUPY)
                {
                    m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                    m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                }
                else
                {
                    m_ui_container[cur_transform]["speedup_status_root"]["speed_up_status"].SetTab();
                    m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                }
                

                break;
            // A gathering march shows how much has been loaded, using SetLoadProgress, instead of
            // a countdown. It can be recalled at no cost.
            case (int)MARCH_STATUS.WILD_LOADING:
                SetLoadProgress(cur_transform, cur_march);
                m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                m_ui_container[cur_transform]["recall_btn_status_root"]["recall_use_noting_status"].SetTab();
                break;
            case 3://已驻扎
                SetNoProgress(cur_transform, cur_march);
                m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();

                // A stationed or alliance-support march with m_can_recall false cannot be
                // recalled. That break leaves the switch early. Every other stationed march can be
                // recalled at no cost.
                if (cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.STATION
                    || cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.ALLIANCE_SUPPORT)
                    {
                    if (!cur_march.m_can_recall)
                    {
                        m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                        break;
                    }                       
                }
                    m_ui_container[cur_transform]["recall_btn_status_root"]["recall_use_noting_status"].SetTab();
               
                break;
            // For status 8, a recallable station or support march shows text and can be recalled
            // for free. The attack-style types keep a time bar and free recall. Everything else
            // shows text with neither button.
            case 8:
                if (cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.STATION
                    || cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.ALLIANCE_SUPPORT)
                {
                    if (cur_march.m_can_recall)
                    {
                        SetNoProgress(cur_transform, cur_march);
                        m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                        m_ui_container[cur_transform]["recall_btn_status_root"]["recall_use_noting_status"].SetTab();
                        break;
                    }
                }

                if (cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.BOSS_ATTACK
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.MAP_IDOL_ATTACK
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_EVIL_ATTACK
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_FORTRESS
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_CAPITAL
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.UNION_CAPITAL
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.UNION_FORTRESS
					|| cur_march.m_action_type == (int)PLAYER_ACTION_TYPE.IRON_THRONE_ATTACK)
                {
                    m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                    m_ui_container[cur_transform]["recall_btn_status_root"]["recall_use_noting_status"].SetTab();
                    SetProgress(cur_transform, cur_march);
                }
                else
                {
                    m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                    m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                    SetNoProgress(cur_transform, cur_march);
                }
                break;
			// These statuses show only their status text, and both buttons are disabled.
			case (int)MARCH_STATUS.PENDING: // 等待回复
			case (int)MARCH_STATUS.ATTACKING:
			case (int)MARCH_STATUS.QUERYING:
			case (int)MARCH_STATUS.MIDING:
			case (int)MARCH_STATUS.RECONING:
                SetNoProgress(cur_transform, cur_march);
                m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                break;
            case (int)MARCH_STATUS.RETURN:
                SetProgress(cur_transform, cur_march);

                m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                break;
            case (int)MARCH_STATUS.MARCH:
                SetNoProgress(cur_transform, cur_march);
                m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                m_ui_container[cur_transform]["recall_btn_status_root"]["recall_use_noting_status"].SetTab();
                break;
            case (int)MARCH_STATUS.OCCUPY:
                SetProgress(cur_transform, cur_march);
                m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                m_ui_container[cur_transform]["recall_btn_status_root"]["recall_use_noting_status"].SetTab();
                break;
            // An unknown status shows label 36017 in text mode, and both buttons are disabled.
            default:
                m_ui_container[cur_transform]["no_progress_bar_status"].selfActive = true;
                m_ui_container[cur_transform]["no_progress_bar_status"]["march_list_progress_desc"].text = DocmData.GetLabel(36017);
                m_ui_container[cur_transform]["have_progress_bar_status"].selfActive = false;

                m_ui_container[cur_transform]["speedup_status_root"]["can_not_speed_up_status"].SetTab();
                m_ui_container[cur_transform]["recall_btn_status_root"]["can_not_recall_status"].SetTab();
                break;
        }
    }


    /// <summary>
    /// Shows a countdown bar once time is left. For example, with m_time_cost 100 and 30 seconds
    /// left the slider is set to 1 − 0.3 = 0.7 and the text shows the 30 seconds. If the end time
    /// has passed, only the text node is hidden and the bar keeps its last state.
    /// </summary>
    void SetProgress(Transform cur_transform, ActionDetail cur_march)
    {
        m_ui_container[cur_transform]["no_progress_bar_status"].selfActive = false;
        long left = cur_march.m_time_end - TimerManager.GameTime();
        if (left >= 0)
        {
            m_ui_container[cur_transform]["have_progress_bar_status"].selfActive = true;
            m_ui_container[cur_transform]["no_progress_bar_status"].selfActive = false;

            m_ui_container[cur_transform]["have_progress_bar_status"].sliderValue = ConvertSliderValue(left / (float)cur_march.m_time_cost);

            m_ui_container[cur_transform]["have_progress_bar_status"].text = Util.SecToDHMS(left);
        }
    }

	/// <summary>
	/// Shows the loaded amount against m_load_total_num. For example, with 250 of 1000 the slider
	/// is 1 − 0.25 = 0.75 and label 33048 receives "250&amp;1000". It returns true only while the
	/// amount is below the total. The ticks take false as the signal to ask for a refresh.
	/// </summary>
	bool SetLoadProgress(Transform cur_transform, ActionDetail cur_march)
	{
		m_ui_container[cur_transform]["no_progress_bar_status"].selfActive = false;
		long left = ActionModel.GetCurLoadingRes(cur_march);
		if (left <= cur_march.m_load_total_num)
		{
			m_ui_container[cur_transform]["have_progress_bar_status"].selfActive = true;
			m_ui_container[cur_transform]["no_progress_bar_status"].selfActive = false;

			m_ui_container[cur_transform]["have_progress_bar_status"].sliderValue = ConvertSliderValue(1f - left / (float)cur_march.m_load_total_num);

			m_ui_container[cur_transform]["have_progress_bar_status"].text = DocmData.GetEscLabel(33048, Util.LongValueToString(left, 1) + "&" + Util.LongValueToString(cur_march.m_load_total_num, 1));
		}
		return left < cur_march.m_load_total_num;
	}




    /// <summary>
    /// Text-only mode: it hides the bar and shows the status label for the march's m_action_status.
    /// </summary>
    void SetNoProgress(Transform cur_transform, ActionDetail cur_march)
    {
        m_ui_container[cur_transform]["no_progress_bar_status"].selfActive = true;

        m_ui_container[cur_transform]["no_progress_bar_status"]["march_list_progress_desc"].text = MarchSelectModel.GetMarchStatusLabel(cur_march.m_action_status);
        m_ui_container[cur_transform]["have_progress_bar_status"].selfActive = false;
    }

    //////B用场景刷新开始

    void view_refresh_march_detail_page(Hashtable map)
    {
        SetMarchDetail(map);

        CancelInvoke("SetDetailInPending");
        InvokeRepeating("SetDetailInPending", 1f, 1f);
    }

    /// <summary>
    /// Reads map["march_detail"] and map["is_self_action"]; both must be present for the casts. It
    /// then fills the header fields, the progress root and the section list for this march.
    /// </summary>
    void SetMarchDetail(Hashtable map)
    {
        m_cur_march = (ActionDetail)map["march_detail"];
        bool is_self_action = (bool)map["is_self_action"];

        m_page_tab_group.SetTab(m_ui_container["march_detail_page"].transform);

		m_ui_container["march_detail_page_title"].text = DocmData.GetEscLabel(36001, UserData.GetUserName());

        // An action id of 0 or less means there is no march to show. The page broadcasts a list
        // refresh and returns before it reads m_param.
        if (m_cur_march.m_action_id <= 0)
        {
            MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_list_page"));
            return;
        }

        ActionParamMarch cur_param_march = (ActionParamMarch)m_cur_march.m_param;

        m_ui_container["detail_info_icon"]["sp"].icon = DataUtil.GetIconName(ICON_TYPE.MARCH_TYPE, m_cur_march.m_march_type);


        m_ui_container["detail_info_title"].text = MarchSelectModel.GetMarchTypeLabel(m_cur_march.m_action_type);

        // The same chain of target-name lookups as SetMarchList, written to the detail_info_target
        // label.
        if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.WORLD_PLAYER_CITY)
        {
            m_ui_container["detail_info_target"].text = DocmData.GetEscLabel(36003, m_cur_march.m_target_city_name);
        }
		else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.MANOR_T1 || cur_param_march.m_target_wild_type == (int)WILD_TYPE.MANOR_T3)
		{
			m_ui_container["detail_info_target"].text = DocmData.GetEscLabel(36003, ManorModel.GetManorName(cur_param_march.m_target_wild_type, 2500600, m_cur_march.m_svr_id.ToString()));
		}
		else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.MAP_IDOL)
		{
			m_ui_container["detail_info_target"].text = DocmData.GetEscLabel(36003, MapIdolModel.GetIdolName(MapIdolModel.MapPosToIdolId(m_cur_march.m_target_city_id), -1));
		}
		else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.FORTRESS)
		{
			m_ui_container["detail_info_target"].text = DocmData.GetEscLabel(36003, FortressModel.GetFortressName(m_cur_march.m_target_alliance_nickname));
		}
		else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.CAPITAL)
		{
			m_ui_container["detail_info_target"].text = DocmData.GetEscLabel(36003, CapitalModel.GetCapitalNameByPosId(m_cur_march.m_target_sid, m_cur_march.m_target_city_id));
		}
		else if (cur_param_march.m_target_wild_type == (int)WILD_TYPE.IRON_THRONE)
		{
			m_ui_container["detail_info_target"].text = DocmData.GetEscLabel(36003, IronThroneModel.GetIronThroneNameByPosId(m_cur_march.m_target_city_id));
		}
		else
        {
            m_ui_container["detail_info_target"].text = DocmData.GetEscLabel(36003, MapModel.TileName(cur_param_march.m_target_wild_type));
        }
        
        m_ui_container["detail_info_status"].text = DocmData.GetEscLabel(36005, MarchSelectModel.GetMarchStatusLabel(m_cur_march.m_action_status));

        string loc_info = m_cur_march.m_target_crood.m_x.ToString() + '&' + m_cur_march.m_target_crood.m_y.ToString();
        m_ui_container["detail_info_target_loc"].text = DocmData.GetEscLabel(86, m_cur_march.m_target_sid + "&" + loc_info);
        SetBoxcllider(m_ui_container["detail_info_target_loc"].transform, new Vector2(20, 20));

		m_ui_container["detail_info_owner"].text = DocmData.GetEscLabel(36006, m_cur_march.m_source_user_name);

        // The detail page reuses the list row logic by passing its own progress root as the row.
        // That root must have the same named child nodes as a list row.
        SetMarchPrgoressbarInfo(m_ui_container["march_detail_progress_root"].transform, m_cur_march);


        SetMarchDetailList();

    }

    /// <summary>
    /// Fills each section, then lays the sections out one under another, then updates the scroll
    /// view. The layout must come after the sections are filled, because it reads which sections
    /// were shown.
    /// </summary>
    void SetMarchDetailList()
    {
        ActionParamMarch cur_param_march = (ActionParamMarch)m_cur_march.m_param;

        SetTroopInfoRoot(m_cur_march);
        SetKnightInfoRoot(cur_param_march);
        SetDragonInfoRoot(cur_param_march);
        SetResourceInfoRoot(cur_param_march);
        SetMarchDetailUpDown(cur_param_march);
        m_march_detail_scroll_view.UpdateView(true, false, true);
    }
    /// <summary>
    /// Shows the troop grid. The attack-style action types in status 0 (going out) take their
    /// troops from m_attacker, and every other march uses its own m_troop_list. If the chosen list
    /// is empty, the section is hidden.
    /// </summary>
    void SetTroopInfoRoot(ActionDetail cur_march_detail)
    {
        ActionParamMarch cur_param_march = (ActionParamMarch)m_cur_march.m_param;

        List<Transform> trans = new List<Transform>();
        List<TroopSize> troops_lvl_list;
        if((cur_march_detail.m_action_type == (int)PLAYER_ACTION_TYPE.BOSS_ATTACK
                || cur_march_detail.m_action_type == (int)PLAYER_ACTION_TYPE.MAP_IDOL_ATTACK
                || cur_march_detail.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_EVIL_ATTACK
				|| cur_march_detail.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_FORTRESS
				|| cur_march_detail.m_action_type == (int)PLAYER_ACTION_TYPE.WORLD_CAPITAL
				|| cur_march_detail.m_action_type == (int)PLAYER_ACTION_TYPE.UNION_CAPITAL
				|| cur_march_detail.m_action_type == (int)PLAYER_ACTION_TYPE.UNION_FORTRESS
				|| cur_march_detail.m_action_type == (int)PLAYER_ACTION_TYPE.IRON_THRONE_ATTACK) 
            && cur_march_detail.m_action_status == 0)
        {
            troops_lvl_list = cur_param_march.m_attacker.m_troop_list;
        }
        else
        {
            troops_lvl_list = cur_param_march.m_troop_list; 
        }
        if (troops_lvl_list.Count > 0)
        {
            m_ui_container["troops_info_root"].active = true;
            m_troops_obj.Instantiate(troops_lvl_list.Count, ref trans, true);
            // The list is sorted in place after the grid cells are made but before they are
            // filled, so cell i shows the sorted troop i.
            DataUtil.SortTroop(ref troops_lvl_list);
            for (int item_index = 0; item_index < troops_lvl_list.Count; item_index++)
            {
                SetTroopItemValue(trans[item_index], troops_lvl_list[item_index]);
            }
			// Integer arithmetic gives the number of rows of 4, 230 high each, plus 25. For
			// example, 5 troops give (5+3)/4 = 2 rows, so 485. Exactly 4 troops give 7/4 = 1 row,
			// so 255.
			float height = (troops_lvl_list.Count + 3) / 4 * 230 + 25;
            m_ui_container["troops_info_root"]["list_bg"].tex_size = new Vector2(m_ui_container["troops_info_root"]["list_bg"].tex_size.x, height);
        }       
        else
        {
            m_ui_container["troops_info_root"].active = false;
        }
    }
    /// <summary>
    /// Fills one grid cell: background icon, troop icon, count with thousands separators, and the
    /// type badge. The badge uses the troop's category and tier from TrainModel.
    /// </summary>
    void SetTroopItemValue(Transform tran, TroopSize troops)
    {
        ActionParamMarch cur_param_march = (ActionParamMarch)m_cur_march.m_param;

        m_ui_container[tran]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 64);
        m_ui_container[tran]["troop_icon"].icon = troops.m_icon_name;
        m_ui_container[tran]["num_desc"].text = Util.LongValueToCommaString(troops.m_num);      
        TroopBrief cur_troop = TrainModel.GetTroopBriefSimpleById(troops.m_id);
        UiUtil.SetTroopType(m_ui_container[tran]["troop_type_icon"], cur_troop.m_category, cur_troop.m_tier, m_ui_container[tran]["gem_root"].transform);
    }
    /// <summary>
    /// Fills a cell with the icon and count of the troop at index in m_cur_march's own troop list.
    /// </summary>
    void SetTroopItemValue(Transform tran,int index)
    {
        ActionParamMarch cur_param_march = (ActionParamMarch)m_cur_march.m_param;
        TroopSize troops = cur_param_march.m_troop_list[index];

        m_ui_container[tran]["icon"].icon = troops.m_icon_name;
        m_ui_container[tran]["num_desc"].text = Util.LongValueToCommaString(troops.m_num);
    }
    /// <summary>
    /// Shows the knight's background, name, level (label 6) and icon when the march has a knight.
    /// Otherwise the section is hidden.
    /// </summary>
    void SetKnightInfoRoot(ActionParamMarch cur_param_march)
    {
        UITransform knight_info = m_ui_container["knight_info_root"];

        if (cur_param_march.m_has_knight)
        {
            m_ui_container["knight_info_root"].active = true;
            knight_info["knight_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 41);
            knight_info["knight_name_desc"].text = cur_param_march.m_knight.m_name;
            knight_info["knight_level_desc"].text = DocmData.GetEscLabel(6, cur_param_march.m_knight.m_level.ToString());
            knight_info["knight_icon"].icon = cur_param_march.m_knight.m_icon_name;
        }
        else
        {
            m_ui_container["knight_info_root"].active = false;
        }
    }
    /// <summary>
    /// Shows the dragon's name, level (label 6) and large icon when the march has a dragon.
    /// Otherwise the section is hidden.
    /// </summary>
    void SetDragonInfoRoot(ActionParamMarch cur_param_march)
    {
        UITransform dragon_info = m_ui_container["dragon_info_root"];

        if (cur_param_march.m_has_dragon)
        {
            m_ui_container["dragon_info_root"].active = true;
            dragon_info["dragon_name_desc"].text = cur_param_march.m_dragon.m_name;
            dragon_info["dragon_level_desc"].text = DocmData.GetEscLabel(6, cur_param_march.m_dragon.m_level.ToString());
            dragon_info["dragon_icon"].icon = cur_param_march.m_dragon.m_icon_big;
        }
        else
        {
            m_ui_container["dragon_info_root"].active = false;
        }
    }
    /// <summary>
    /// Shows the resource section only when the carried amounts add up to more than zero. Each
    /// resource fills the prefab node named resource_&lt;id&gt;_item.
    /// </summary>
    void SetResourceInfoRoot(ActionParamMarch cur_param_march)
    {        
		if (GetTotalMarchResource(cur_param_march) > 0)
        {
            m_ui_container["resource_info_root"].active = true;
            List<Transform> trans = new List<Transform>();
            for (int i = 0; i < cur_param_march.m_resource_list.Count; i++)
            {
                Resource resource = cur_param_march.m_resource_list[i];
                // The background icon is chosen by list position i, not by resource id.
                m_ui_container["resource_info_root"]["resource_" + resource.m_id.ToString() + "_item"]["bg_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, i);
                SetResearchItemValue(resource, m_ui_container["resource_info_root"]["resource_" + resource.m_id.ToString() + "_item"].transform);
            }  
        }
        else
        {
            m_ui_container["resource_info_root"].active = false;
        }
        // Overrides the choice above. The section stays visible only for MARCH_ATTACK marches or
        // marches in status 2. For example, a status-0 gather march with cargo is hidden here.
        if(m_cur_march.m_action_type != (int)PLAYER_ACTION_TYPE.MARCH_ATTACK && m_cur_march.m_action_status != 2)
        {
            m_ui_container["resource_info_root"].active = false;
        }
    }
    /// <summary>
    /// Shows the amount in the short number format, or "-" when it is zero or negative.
    /// </summary>
    void SetResearchItemValue(Resource resource, Transform tran)
    {
        string use_num = resource.m_own > 0 ? Util.LongValueToString(resource.m_own, 1) : "-";
        m_ui_container[tran]["total_desc"].text = use_num;
    }
    /// <summary>
    /// Chains the visible sections down from the top mark. Each section that applies is placed
    /// under the one before it in this order: dragon, knight, troops, resources.
    /// </summary>
    void SetMarchDetailUpDown(ActionParamMarch cur_param_march)
    {
        Transform pin = m_ui_container["march_detail_top_mark"].transform;
        if (cur_param_march.m_has_dragon)
        {
            UiUtil.SetWidgetUpDown(pin, m_ui_container["dragon_info_root"].transform);
            pin = m_ui_container["dragon_info_root"].transform;
        }

        if (cur_param_march.m_has_knight)
        {
            UiUtil.SetWidgetUpDown(pin, m_ui_container["knight_info_root"].transform);
            pin = m_ui_container["knight_info_root"].transform;
        }
        bool is_attack_up = false;
        if (cur_param_march.m_attacker.m_troop_list != null && cur_param_march.m_attacker.m_troop_list.Count > 0)
        {
            is_attack_up = true;
        }
        bool is_troops_up = false;
        if (cur_param_march.m_troop_list != null && cur_param_march.m_troop_list.Count > 0)
        {
            is_troops_up = true;
        }

        // Either troop list counts here. This matches SetTroopInfoRoot, which may draw from
        // m_attacker or from the march's own list.
        if (is_troops_up || is_attack_up)
        {
            UiUtil.SetWidgetUpDown(pin, m_ui_container["troops_info_root"].transform);
            pin = m_ui_container["troops_info_root"].transform;
        }

        if (GetTotalMarchResource(cur_param_march) > 0)
        {
            UiUtil.SetWidgetUpDown(pin, m_ui_container["resource_info_root"].transform);
            pin = m_ui_container["resource_info_root"].transform;
        }
    }
    /// <summary>
    /// Adds up m_own over the resource list. A null or empty list gives 0, so callers treat the
    /// march as carrying nothing.
    /// </summary>
    long GetTotalMarchResource(ActionParamMarch cur_param_march)
    {
        long total_resource = 0;
        if (cur_param_march.m_resource_list != null && cur_param_march.m_resource_list.Count > 0)
        {
            for(int i=0;i<cur_param_march.m_resource_list.Count; i++)
            {
                Resource resource = cur_param_march.m_resource_list[i];
                total_resource += resource.m_own;
            }
        }
        return total_resource;
    }

    ///////B用场景刷新结束

    void SetInPending()
    {
        if (!m_ui_container["march_list_page"].active)
        {
            CancelInvoke("SetInPending");
            return;
        }

        Transform cur_transform = null;
        ActionDetail cur_march = new ActionDetail();

        // Indexes m_march_tran_list with the same i, which depends on SetMarchList having made one
        // row per march.
        for (int i = 0, count = m_march_list.Count; i < count; i++)
        {
            cur_march = m_march_list[i];
            cur_transform = m_march_tran_list[i];

            if (cur_march.m_action_status != (int)MARCH_STATUS.WILD_LOADING)
            {
                long left = cur_march.m_time_end - TimerManager.GameTime();
                if (left >= 0)
                {
                    // Only rows whose bar is showing are advanced. Rows in text mode keep their
                    // status text.
                    if (m_ui_container[cur_transform]["have_progress_bar_status"].active)
                    {
                        m_ui_container[cur_transform]["have_progress_bar_status"].sliderValue = ConvertSliderValue(left / (float)cur_march.m_time_cost);
                        m_ui_container[cur_transform]["have_progress_bar_status"].text = Util.SecToDHMS(left);
                    }
                }
                else if (!m_ui_container[cur_transform]["no_progress_bar_status"].active)
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("re_pos", false);
                    MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_list_page"), ht);
                    break;
                }
            }
            else
            {
                // For a loading march, SetLoadProgress updates the bar and returns false once the
                // load reaches or passes the total, which sets off a list refresh.
                if (!SetLoadProgress(cur_transform, cur_march))
                {
                    MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_list_page"));
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The detail page version of SetInPending. It works on the single m_cur_march and the detail
    /// progress root, and cancels itself once the detail page is hidden.
    /// </summary>
    void SetDetailInPending()
    {
        if (!m_ui_container["march_detail_page"].active)
        {
            CancelInvoke("SetDetailInPending");
            return;
        }


        UITransform cur_transform = m_ui_container["march_detail_progress_root"];
        // Status 4 takes the load-amount path. Any other status counts down by time and, when it
        // shows a bar, asks for a detail refresh when the time is up.
        if (m_cur_march.m_action_status != 4)
        {
            long left = m_cur_march.m_time_end - TimerManager.GameTime();
            // The test is strictly greater than zero here. At exactly zero seconds left, the page
            // asks for a refresh instead of drawing a full bar.
            if (left > 0)
            {
                cur_transform["have_progress_bar_status"].sliderValue = ConvertSliderValue(left / (float)m_cur_march.m_time_cost);
                cur_transform["have_progress_bar_status"].text = Util.SecToDHMS(left);
            }
            else if (!cur_transform["no_progress_bar_status"].active)
            {
                MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_detail_page"));
            }
        }
        else
        {
            if (!SetLoadProgress(cur_transform.transform, m_cur_march))
            {
                MsgManager.Broadcast(MsgHelper.Action("March", "action_refresh_march_detail_page"));
            }
        }
    }

    /// <summary>
    /// Converts the fraction remaining into the fraction done. For example, 0.3 left gives a slider
    /// value of 0.7.
    /// </summary>
    float ConvertSliderValue(float left)
    {
        return 1 - left;
    }

    /// <summary>
    /// Fits the node's BoxCollider to the NGUI bounds of its widgets, grown by the offset. For
    /// example, text bounds of 100×30 with offset 20×20 give a 120×50 collider centred on the
    /// bounds. The two-argument Vector3 sets z to 0.
    /// </summary>
    void SetBoxcllider(Transform tran, Vector2 offset)
    {
        BoxCollider box = tran.GetComponent<BoxCollider>();
        Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(tran);
        box.size = new Vector3(bound.size.x + offset.x, bound.size.y + offset.y);
        box.center = bound.center;
    }

}
