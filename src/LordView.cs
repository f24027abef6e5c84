/*
 * Builds and refreshes a lord window with a profile tab and a skill tree tab. view_init caches the
 * skill nodes and connector lines that already sit under the skill tree scroll view into three
 * name-keyed dictionaries. Later code finds entries again by rebuilding the name from a show id
 * with Util.AddParam plus a suffix. view_open broadcasts the Lord tab action picked by
 * hash_param["status"]. The profile path fills labels from a PlayerDetail and may start a
 * one-second VIP countdown. The skill path is a coroutine that fills nodes in batches, and the
 * static m_skill_tree_has_init flag chooses between that batched pass and a plain refresh.
 */
using System.Collections;
using System.Collections.Generic;
using System;

using UnityEngine;


public class LordView : WindowBaseView
{	
	float TITLE_ITEM_HEIGHT = 54f;
	string SKILL_ITEM_NAME = "tech_item";
	string LINE_ITEM_NAME = "line_item";
	string LINE_COMMON_ITEM_NAME = "line_common_item";
	string m_lord_skill_use_item = "prefab/ui/ui_use_item/research_status_root"; //研究中的IconROot

	/// <summary>
	/// Static, so one value is shared by every LordView instance. When false, view_skill_tab_btn
	/// runs the batched fill that also hides unused nodes; when true it only refreshes the nodes
	/// listed in skill_brief_list.
	/// </summary>
	static bool m_skill_tree_has_init = false;

	UIPlayTween m_play_tween;
	CameraView m_lord_scroll_view;
	CameraView m_lord_skill_tree_scroll_view;
	
	PlayerDetail m_pd;

	ObjInstantian m_title_obj;
	/// <summary>
	/// Each of the three dictionaries is keyed by the child GameObject's name and filled once in
	/// InitSkillTree. Two children with the same name would make Dictionary.Add throw.
	/// </summary>
	Dictionary<string, Transform> m_line_item_tran_dic;
	Dictionary<string, Transform> m_common_line_item_tran_dic; 
	Dictionary<string, Transform> m_tech_item_item_tran_dic;

	/// <summary>
	/// Stays -1 until a tab handler runs; the profile handler sets 0 and the skill handler sets 1.
	/// The batched skill coroutine reads it between items to notice that the user switched tabs.
	/// </summary>
	int m_cur_tab = -1;

	/// <summary>
	/// Everything here depends on m_ui_container.Prepare having registered the named widgets first.
	/// The dictionaries must exist before InitSkillTree runs, because it adds to them.
	/// </summary>
	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		m_ui_container.Prepare("lord_scroll_view", "lord_skill_tree_scroll_view", "lord_tab", "skill_tree_tab", "left_point_root", "skill_sp");


		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_lord_scroll_view = new CameraView();
		
		m_lord_skill_tree_scroll_view = new CameraView();
		
		m_title_obj = new ObjInstantian();
		m_title_obj.Init(m_ui_container["lord_scroll_view"]["title_root"].transform, TITLE_ITEM_HEIGHT, 0f, 1, false);

		m_lord_scroll_view.Init(m_ui_container["lord_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
		m_lord_skill_tree_scroll_view.Init(m_ui_container["lord_skill_tree_scroll_view"].transform, CameraView.ScrollDirection.Vertical); 

		m_line_item_tran_dic = new Dictionary<string, Transform>();
		m_common_line_item_tran_dic = new Dictionary<string, Transform>();
		m_tech_item_item_tran_dic = new Dictionary<string, Transform>();
		InitSkillTree();
	}
    
    /// <summary>
    /// Scans only direct children: nodes ending in "tech_item" under the scroll view root, and
    /// lines under line_wall_tech_tree_sp_root. A name ending in "line_common_item" does not end in
    /// "line_item", so the two line suffixes never collide.
    /// </summary>
    void InitSkillTree()
    {
		Transform skill_tree_trans = m_ui_container["lord_skill_tree_scroll_view"].transform;
		for (int i = 0; i < skill_tree_trans.childCount; ++i)
		{
			Transform uitran = skill_tree_trans.GetChild(i);
			
			if (uitran.name.EndsWith(SKILL_ITEM_NAME))
			{
				m_tech_item_item_tran_dic.Add(uitran.name, uitran);
			}
		}

		skill_tree_trans = m_ui_container["lord_skill_tree_scroll_view"]["line_wall_tech_tree_sp_root"].transform;
		for (int i = 0; i < skill_tree_trans.childCount; ++i)
		{
			Transform uitran = skill_tree_trans.GetChild(i);
			if (uitran.name.EndsWith(LINE_ITEM_NAME))
			{
				m_line_item_tran_dic.Add(uitran.name, uitran);
			}
			else if (uitran.name.EndsWith(LINE_COMMON_ITEM_NAME))
            {
				m_common_line_item_tran_dic.Add(uitran.name, uitran);
			}
		}
	}
    

	public override IEnumerator view_open(Hashtable hash_param)
    {
        // The base open is started as its own coroutine and not awaited, so the code below runs in
        // the same frame.
        StartCoroutine(base.view_open(hash_param));

		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        // A missing "status" key unboxes null and throws. Values other than 0 or 1 open no tab at
        // all.
        switch ((int)hash_param["status"])
        {
            case 0:
            MsgManager.Broadcast(MsgHelper.Action("Lord", "action_profile_tab_btn"), null);
                break;
            case 1:
			MsgManager.Broadcast(MsgHelper.Action("Lord", "action_skill_tab_btn"), null);
                break;
        }

		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
    {
		// The collider returned by SetClickable(false) is switched back on.
		BoxCollider box_collider = UiUtil.SetClickable(this.transform, false);
		if (box_collider != null)
		{
			box_collider.enabled = true;
		}

        // Destroys every research_status_root prefab instance under the skill tree. A node whose
        // only child was that instance then has childCount 0 again, so the next
        // SetSkillTreeItemValue loads a fresh copy. Iterating backwards keeps the indices of the
        // remaining entries valid.
        List<Transform> temp_list = Util.GetAllTrans(m_ui_container["lord_skill_tree_scroll_view"].transform, "research_status_root");
        for (int i = temp_list.Count - 1; i >= 0; i--)
        {
			GameObject.DestroyImmediate(temp_list[i].gameObject);
        }

        // Without a tween nothing would animate the window out, so it is hidden directly.
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        yield break;
	}


	void view_profile_tab_btn(Hashtable hash_param)
    {
        m_cur_tab = 0;
		SetLordTab(hash_param);		
	}
	

	/// <summary>
	/// Entry i of skill_brief_list is drawn on the node named by that brief's own m_show_id, not by
	/// i. Node indices at or beyond the list length are hidden, together with their line and the
	/// first common line whose key contains the index text. A hidden index i needs a node named
	/// AddParam(i)+"tech_item", or the lookup throws. The fill yields a frame after every ten newly
	/// instantiated prefabs: the counter goes 1 to 10, passes 9, resets and waits. If the tab
	/// changes meanwhile, the coroutine resets the flag and quits before placing the buttons.
	/// </summary>
	IEnumerator view_skill_tab_btn(Hashtable hash_param)
	{
        m_cur_tab = 1;
		m_ui_container["profile_info"].active = false;

        m_ui_container["btn_group_root"]["skill_tab_btn"].SetButton();
        m_ui_container["tab_root"]["skill_tree_tab"].SetTab();
        m_ui_container["footer_tab_root"]["skill_tree_tab"].SetTab();
        RefreshSkillPoint(1);

		List<HeroSkillBrief> skill_brief_list = (List<HeroSkillBrief>)hash_param["skill_brief_list"];
		if (!m_skill_tree_has_init)
		{
			int instant_num = 0;
			bool need_update_view = true;
			for (int i = 0; i < m_tech_item_item_tran_dic.Count; ++i)
			{
				if (i < skill_brief_list.Count)
				{
					if (m_cur_tab != 1)
					{
						//tab已切换
						m_skill_tree_has_init = false;
						yield break;
					}

					if (SetSkillTreeItemValue(skill_brief_list[i]))
					{
						instant_num += 1;
					}

					if (instant_num > 9)
					{
						instant_num = 0;
						yield return new WaitForEndOfFrame();
					}
						
					if (need_update_view)
					{
						// Updated once, right after the first item, so the scroll bounds are set
						// early instead of after every item.
						m_lord_skill_tree_scroll_view.UpdateView(true, false, true);	
						need_update_view = false;
					}
				}
				else
				{
					string temp_str = Util.AddParam(i) + SKILL_ITEM_NAME;
					m_ui_container[m_tech_item_item_tran_dic[temp_str]].active = false;
					//隐藏箭头
					temp_str = Util.AddParam(i) + LINE_ITEM_NAME;
					if (m_line_item_tran_dic.ContainsKey(temp_str))
					{
						m_ui_container[m_line_item_tran_dic[temp_str]].active = false;
					}

                    //拆行
                    temp_str = Util.AddParam(i);
                    foreach (string key in m_common_line_item_tran_dic.Keys)
                    {
                        if (key.Contains(temp_str))
                        {
                            m_ui_container[m_common_line_item_tran_dic[key]].active = false;
                            break;
                        }
                    }	
				}
			}	
		}
		else
		{
			for (int i = 0; i < skill_brief_list.Count; ++i)
			{
				SetSkillTreeItemValue(skill_brief_list[i]);
			}
			m_lord_skill_tree_scroll_view.UpdateView(true, false, true);	
		}

		// Anchors the reset button and the bottom height widget 30 from the lowest visible node.
		// If no node is active, trans_min is null.
		Transform trans_min = GetLastTectItem();
		UiUtil.SetWidgetUpDown(trans_min, m_ui_container["reset_skill_btn"].transform, 30f, true);
		UiUtil.SetWidgetUpDown(trans_min, m_ui_container["height_widget_bottom"].transform, 30f, true);
	}


    void SetTitleItemValue(Title title, Transform trans)
    {
        m_ui_container[trans]["title_desc"].text = title.m_name;
    }

    /// <summary>
    /// The skill_sp badge appears only when remaining points are above 0. Status 0 hides the
    /// remaining-points label. Any other status shows it and shows the reset button only when
    /// HeroSkillModel reports nonzero consumed points.
    /// </summary>
    void RefreshSkillPoint(int status = 0)
    {
        int num = UserData.GetLordRemainPoint();
        if (num > 0)
        {
            m_ui_container["skill_sp"].active = true;
            m_ui_container["skill_sp"].text = num.ToString();
            DataUtil.SetRedTipInfo(m_ui_container["skill_sp"]["num_desc"].transform, m_ui_container["skill_sp"].transform);
        }
        else
            m_ui_container["skill_sp"].active = false;

        if (status == 0)
        {
            m_ui_container["left_point_root"].active = false;
        }
        else
        {
            m_ui_container["left_point_root"].active = true;
            m_ui_container["left_point_root"].text = DocmData.GetEscLabel(47031, num.ToString());
            m_ui_container["lord_skill_tree_scroll_view"]["reset_skill_btn"].active = (HeroSkillModel.GetHeroConsumedSkillPoint() == 0) ? false : true;
        }
    }


    /// <summary>
    /// title_list is created empty just above the check, so the else branch always runs. title_root
    /// is hidden, and info_root is placed with offset -25 from btn_group_2_bg.
    /// </summary>
    void SetLordTab(Hashtable hash_param)
    {
        m_pd = (PlayerDetail)hash_param["pd"];

        m_ui_container["profile_info"].active = true;

        m_ui_container["btn_group_root"]["profile_tab_btn"].SetButton();
        m_ui_container["tab_root"]["lord_tab"].SetTab();
        m_ui_container["footer_tab_root"]["lord_tab"].SetTab();
        RefreshSkillPoint(0);



		Transform cur_trans = m_ui_container["btn_group_root"]["btn_group_2_bg"].transform;
		float inter_y;
		List<Title> title_list = new List<Title>();
        if (title_list.Count > 0)
        {
            inter_y = -10f;
            UiUtil.SetWidgetUpDown(cur_trans, m_ui_container["lord_scroll_view"]["title_root"].transform, 0f, true);
            cur_trans = m_ui_container["lord_scroll_view"]["title_root"].transform;

            List<Transform> title_trans_list = new List<Transform>();
            m_title_obj.Instantiate(title_list.Count, ref title_trans_list);
            // Orders titles by ManorModel.SortTitle and breaks ties by m_id, so equal ranks still
            // come out in a stable order.
            title_list.Sort((x, y) => {
                int a = ManorModel.SortTitle(x).CompareTo(ManorModel.SortTitle(y));
                if (a == 0)
                    a = x.m_id.CompareTo(y.m_id);
                return a;
                }
            );

            for (int i = 0; i < title_list.Count; ++i)
            {
                SetTitleItemValue(title_list[i], title_trans_list[i]);
            }
        }
        else
        {
            inter_y = -25f;
            m_ui_container["lord_scroll_view"]["title_root"].active = false;
        }
		UiUtil.SetWidgetUpDown(cur_trans, m_ui_container["lord_scroll_view"]["info_root"].transform, inter_y, true);


        string user_name;
        // Players in an alliance get the label built from alliance nick and user name joined by
        // "&"; everyone else shows the bare user name.
        if (m_pd.m_alliance_id > 0)
        {
            user_name = DocmData.GetEscLabel(76, m_pd.m_alliance_nick_name + "&" + m_pd.m_user_name);
        }
        else
        {
            user_name = m_pd.m_user_name;  
        }
		m_ui_container["profile_info"]["name_desc"].text = user_name;
		m_ui_container["exp_progress_bar"]["level_desc"].text = DocmData.GetEscLabel(47245, m_pd.m_level.ToString());
		m_ui_container["player_icon_btn"].icon = m_pd.m_player_icon_name;

		string exp_desc;
		// At top level the exp text becomes the MAX label and the add-exp button is hidden.
		if (m_pd.m_level == m_pd.m_top_level)
		{
			exp_desc = DocmData.GetLabel(47000);	//MAX
			m_ui_container["profile_info"]["add_exp_btn"].active = false;
		}
		else
		{
			m_ui_container["profile_info"]["add_exp_btn"].active = true;
            exp_desc = DocmData.GetEscLabel(8, Util.LongValueToCommaString(m_pd.m_cur_level_exp) + "&" + Util.LongValueToCommaString(m_pd.m_next_level_exp));
		}
		m_ui_container["exp_progress_bar"]["exp_desc"].text = exp_desc;
		float progress_bar_num;
		// Guards division by zero. For example, 250 of 1000 exp gives a slider value of 0.25.
		if (m_pd.m_next_level_exp == 0)
		{
			progress_bar_num = 0;
		}
		else
		{
			progress_bar_num = (float)m_pd.m_cur_level_exp / (float)m_pd.m_next_level_exp;
		}
		m_ui_container["exp_progress_bar"]["exp_progress_bar"].sliderValue = progress_bar_num;

		DocmBaseData.World world = new DocmBaseData.World();
		// When the kingdom id has no world entry, the raw server id number is shown instead.
		if (DocmData.TryGetWorldById(m_pd.m_kindom_id, ref world))
		{
			m_ui_container["kindom_info"]["desc"].text = world.svr_name;
		}
		else
		{
			m_ui_container["kindom_info"]["desc"].text = m_pd.m_svr_id.ToString();
		}
        m_ui_container["city_info"]["desc"].text = DocmData.GetLabel(47246) + " " + UserData.GetCityName();
        m_ui_container["force_info"]["desc"].text = Util.LongValueToCommaString(m_pd.m_force);
		m_ui_container["castle_info"]["desc"].text = BuildingModel.GetMaxLevelByFunction((int)BUILDING_FUNCTION.CASTLE).ToString();
		m_ui_container["vip_level_info"]["desc"].text = m_pd.m_vip_level.ToString();	
		
		// Any earlier countdown is cancelled first, so reopening the tab never stacks several
		// repeating UpdateVipTime calls.
		CancelInvoke("UpdateVipTime");
		bool has_vip_time = (m_pd.m_vip_end_time > TimerManager.GameTime());
        string vip_desc = null;
		if (has_vip_time)
		{		
			vip_desc = Util.SecToDHMS(m_pd.m_vip_end_time - TimerManager.GameTime());	//显示Vip到期时间
			UiUtil.SetLabelStyle(m_ui_container["vip_time_info"]["desc"].transform, LabelStyle.Green24N);
			InvokeRepeating("UpdateVipTime", 1f, 1f);
		}
		else
		{
			vip_desc = DocmData.GetLabel(12003);	//Not Active	
			UiUtil.SetLabelStyle(m_ui_container["vip_time_info"]["desc"].transform, LabelStyle.Red24N);
		}
		m_ui_container["vip_time_info"]["desc"].text = vip_desc;

        m_lord_scroll_view.UpdateView(true, false, true);



		m_ui_container["footer"]["achievement_btn"].active = AchievementModel.IsOpen();
		m_ui_container["footer"]["achievement_btn"]["red_mark"].active = AchievementModel.IsHaveRewardTake();
	}
    

	public IEnumerator view_refresh_achievement_red_mark(Hashtable hash_param)
    {
        m_ui_container["footer"]["achievement_btn"]["red_mark"].active = AchievementModel.IsHaveRewardTake();
        
        yield break;
	}

    /// <summary>
    /// Runs once a second while VIP time remains and stops itself once lord_scroll_view is
    /// inactive. When the remaining time drops below zero, it cancels itself and broadcasts
    /// action_refresh_lord_tab so the tab is rebuilt with the expired style.
    /// </summary>
    void UpdateVipTime()
    {
        if (m_ui_container["lord_scroll_view"].active == false)
        {
            CancelInvoke("UpdateVipTime");
            return;
        }
        
        long remain_time = m_pd.m_vip_end_time - TimerManager.GameTime();
        if (remain_time < 0)
        {
            CancelInvoke("UpdateVipTime");
            MsgManager.Broadcast(MsgHelper.Action("Lord", "action_refresh_lord_tab"), null);
            return;
        }
        m_ui_container["vip_time_info"]["desc"].text = Util.SecToDHMS(remain_time);
	}

	/// <summary>
	/// The node is looked up by the brief's show id, and a missing key throws.
	/// SetSkillTreeItemValue runs before anim_root is touched, so the research_status_root child
	/// already exists. On unlock it waits one second, then refreshes the node, plays the unlock
	/// sound and loads the effect.
	/// </summary>
	IEnumerator view_refresh_skill_point(Hashtable hash_param)
	{
		HeroSkillBrief hero_skill_brief = (HeroSkillBrief)hash_param["hero_skill_brief"];
		bool is_need_anim = (bool)hash_param["is_unlock"];
		
		string temp_str = Util.AddParam(hero_skill_brief.m_show_id) + SKILL_ITEM_NAME;
		Transform tran = m_tech_item_item_tran_dic[temp_str];
		
		if(is_need_anim)
		{
			yield return new WaitForSeconds(1.0f);
			
			SetSkillTreeItemValue(hero_skill_brief);
			MusicManager.Play(Enum_Music.Unlock_Skill.ToString(), false, 1.0f, false);
			ResourceManager.LoadAnimation(m_ui_container[tran]["research_status_root"]["anim_root"].transform, "animation/HeroSkill_effect01", null);
			m_ui_container[tran]["research_status_root"]["anim_root"].active = true;
		}
		else
		{
			SetSkillTreeItemValue(hero_skill_brief);
			m_ui_container[tran]["research_status_root"]["anim_root"].active = false;
		}
		
		RefreshSkillPoint(1);
        
        yield break;
	}

    void SetSkillTreeTab(Hashtable hash_param)
    {

    }

	/// <summary>
	/// Returns true only when this call instantiated the research_status_root prefab, because the
	/// node had no children. The batching in view_skill_tab_btn counts only those calls. MAX status
	/// marks the node unlocked and full. UNLOCK status marks it unlocked and upgradable. Any other
	/// status marks it locked.
	/// </summary>
	bool SetSkillTreeItemValue(HeroSkillBrief skill_brief)
	{
		string temp_str = string.Empty;	
		int show_id = skill_brief.m_show_id;
		temp_str = Util.AddParam(show_id) + SKILL_ITEM_NAME;

        bool has_ins = false;
		Transform tran = m_tech_item_item_tran_dic[temp_str];
		if (tran.childCount == 0)
        {
            GameObject asset_obj = ResourceManager.LoadInstantiate(m_lord_skill_use_item);
            asset_obj.transform.parent = tran;
            asset_obj.transform.localScale = Vector3.one;
            asset_obj.transform.localPosition = Vector3.zero;

            Transform trans = asset_obj.transform;
            // Gives the new child the node's layer.
            m_ui_container[tran][trans.name].layer = m_ui_container[tran].layer;

            has_ins = true;
		}

		m_ui_container[tran]["tech_name_desc"].text = skill_brief.m_name;
		m_ui_container[tran]["tech_level_desc"].text = DocmData.GetEscLabel(8, skill_brief.m_cur_point + "&" + skill_brief.m_top_point);
		// A top of 0 yields 0. Otherwise, for example, 3 of 5 points gives 0.6.
		m_ui_container[tran]["progress_bar"].sliderValue = skill_brief.m_top_point == 0 ? 0 : skill_brief.m_cur_point * 1f / skill_brief.m_top_point;

		m_ui_container[tran]["normal_status"].SetTab();
		m_ui_container[tran]["normal_status"]["tech_icon"].icon = skill_brief.m_icon_name;		

		bool is_unlock;
		bool is_max;
		bool is_can_upgrade;
		if (skill_brief.m_status == (int)HeroSkillModel.SKILL_STATUS.STATUS_MAX)
		{
			is_unlock = true;
			is_max = true;
			is_can_upgrade = false;

			m_ui_container[tran]["full_level_status"].active = true;

            IconCtrl.LoadIcon(m_ui_container[tran]["full_level_status"]["full_level_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 51));

		} else if (skill_brief.m_status == (int)HeroSkillModel.SKILL_STATUS.STATUS_UNLOCK)
		{
			is_unlock = true;
			is_max = false;
			is_can_upgrade = true;
			m_ui_container[tran]["full_level_status"].active = false;
		}
		else
		{
			is_unlock = false;
			is_max = false;
			is_can_upgrade = false;
			m_ui_container[tran]["full_level_status"].active = false;
		}
		m_ui_container[tran]["can_upgrade_status"].active = is_can_upgrade;
		m_ui_container[tran]["lock_status"].active = !is_unlock;

		m_ui_container[tran]["research_status_root"]["anim_root"].active = false;
		m_ui_container[tran]["researching_status"].active = false;

        IconCtrl.LoadIcon(m_ui_container[tran]["bg_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 52));


		// The mask follows the lock_status active flag set just above, so it always matches this
		// brief's lock state.
		if (m_ui_container[tran]["lock_status"].selfActive)
		{
			UiUtil.SetLockMask(m_ui_container[tran].transform);
		}
		else
		{
			UiUtil.SetUnLockMask(m_ui_container[tran].transform);
		}
		
		
		// The node's own line and the first common line whose key contains the show id text mirror
		// the node's lock state. Nodes without lines are skipped.
		temp_str = Util.AddParam(show_id) + LINE_ITEM_NAME;
		if (m_line_item_tran_dic.ContainsKey(temp_str))
		{
			tran = m_line_item_tran_dic[temp_str];
			m_ui_container[tran]["unlock_status"].active = is_unlock;
			m_ui_container[tran]["lock_status"].active = !is_unlock;
		}

        //拆行
        temp_str = Util.AddParam(show_id);
        foreach (string key in m_common_line_item_tran_dic.Keys)
        {
            if (key.Contains(temp_str))
            {
                m_ui_container[m_common_line_item_tran_dic[key]]["unlock_status"].active = is_unlock;
                m_ui_container[m_common_line_item_tran_dic[key]]["lock_status"].active = !is_unlock;
                break;
            }
        }	

		return has_ins;
	}
    

	/// <summary>
	/// Picks the active node with the smallest local y, which is the lowest one on screen. It tests
	/// activeSelf only, ignores inactive parents, and returns null when no node is active.
	/// </summary>
	Transform GetLastTectItem()
	{
		float y = float.MaxValue;
		Transform trans = null;
		foreach (var pair in m_tech_item_item_tran_dic)
		{
			if (y > pair.Value.localPosition.y && pair.Value.gameObject.activeSelf)
			{
				y = pair.Value.localPosition.y;
				trans = pair.Value;
			}
		}

		return trans;
	}
}
