/*
 * Builds the report window's reward, resource and battle-comparison rows from the report data
 * already held in shared fields. Each of the five builders takes a row template by name from
 * m_item_pool and adds it to m_need_trans_list. It then activates the row, fills its child widgets
 * through m_ui_container lookups, and finishes with CalChildTransPos on that row. The three reward
 * builders return before taking a row when their reward list is empty, while the resource and
 * fight-contrast rows are always added. Which data fills a row depends on the report type, the
 * battle result and whether the viewer's user id matches the attacker, the defender or a helper.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ReportView : WindowBaseView
{
	// Reward slots of a reward row, as in the map tile windows.
	private static int reward_show_count = 4;

	/// <summary>
	/// Fills one row with every extra reward, laid out as a generated grid of reward cells, not
	/// fixed slots.
	/// </summary>
	void SetRewardsCollectItem()
	{
		// Starts from an empty list so the count check below needs no null test when neither
		// report has extra rewards.
		List<Reward> list = new List<Reward> ();
		if (m_report_param_aggression.m_extra_reward_list != null) {
			list = m_report_param_aggression.m_extra_reward_list;
		}
		// Checked after the aggression list, so when both reports carry extra rewards the dispatch
		// list is the one shown.
		if(m_report_param_dispatch.m_extra_reward_list != null){
			list = m_report_param_dispatch.m_extra_reward_list;
		}

        if (list.Count < 1)
            return;

		Transform item = null;
		// The row is taken only after the empty check, so a report without extra rewards adds
		// nothing to m_need_trans_list.
		item = m_item_pool.AddItem("rewards_info_item");
		m_need_trans_list.Add (item);
		NGUITools.SetActive (item.gameObject, true);

		m_ui_container [item] ["generous_rewards_title_lb"].text=DocmData.GetLabel(38051);

		//动态创建
		float cell_width = 120; 
		float cell_height = 120;

        // Cells are cloned from the row's reward_item template under reward_item_list, one per
        // reward, in cells of 120 by 120.
        ObjInstantian obj_in = new ObjInstantian();
        List<Transform> item_list = new List<Transform>();
        Transform common_item = m_ui_container[item]["reward_item"].transform;
        Transform sc_item_list = m_ui_container[item]["reward_item_list"].transform;

        obj_in.Init(sc_item_list, cell_width, cell_height, 5);
		// The loop below indexes item_list by reward position, so it relies on this call filling
		// at least list.Count transforms.
		obj_in.Instantiate (list.Count, ref item_list, true);

		for(int i=0;i<list.Count;i++)
		{
			// Names carry the index, e.g. the third reward becomes reward_item_info2, which keeps
			// the clones distinct in m_ui_container lookups.
			item_list [i].name = "reward_item_info" + i;
			item_list[i].localScale=Vector3.one;
			Transform _item=item_list[i];
			RewardUtil.SetReward (m_ui_container[_item]["generous_rewards_icon"].transform,list[i],true);
			m_ui_container[_item]["generous_rewards_num_desc"].text=list[i].m_num.ToString();
		}

		CalChildTransPos (item);
	}

    /// <summary>
    /// Shows at most reward_show_count rewards from the aggression report in the fixed slots of the
    /// dark force row, and hides the unused slots.
    /// </summary>
    void SetDarkForceRewardItem()
    {
        List<Reward> list = new List<Reward>();
        if (m_report_param_aggression.m_reward_list != null)
        {
            list = m_report_param_aggression.m_reward_list;
        }

        if (list.Count < 1)
            return;

        Transform item = null;
        item = m_item_pool.AddItem("dark_force_reward_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        // Every slot transform is collected up front, whatever the reward count, so both loops
        // below can index any slot from 0 to reward_show_count - 1.
        List<Transform> item_list = new List<Transform>();

        for (int i = 0; i < reward_show_count; i++)
        {
            item_list.Add(m_ui_container[item]["reward_info"][Util.AddParam(i) + "reward_item"].transform);
        }

        // index is declared outside the loops because the hiding loop continues from where the
        // filling loop stopped.
        int index = 0;
        // Worked example with reward_show_count of 4: six rewards fill slots 0 to 3 and the last
        // two are not shown; two rewards fill slots 0 and 1, and slots 2 and 3 are hidden by the
        // next loop.
        for(;index < Mathf.Min(list.Count ,reward_show_count );index++)
        {
            Reward reward = list[index];
            Transform _item = item_list[index];

            // A slot is switched on before it is filled, which undoes a hide from any earlier fill
            // of the same slot.
            m_ui_container[_item].active = true;
            RewardUtil.SetReward(m_ui_container[_item]["reward_item_icon"].transform, reward, true);

            // For these five reward types the level_info widget is turned off; for other types
            // this method leaves it in whatever state it already had.
            if (reward.m_type == (int)AwardItemType.CARE_OUT_DRAGON_LEVEL_EXP ||
               reward.m_type == (int)AwardItemType.CARE_OUT_SKILL_BOOK   ||
               reward.m_type == (int)AwardItemType.ADD_KNIGHT_EXP        ||
               reward.m_type == (int)AwardItemType.DARK_KNIGHT           ||
               reward.m_type == (int)AwardItemType.DARK_FEATHER)
            {
                m_ui_container[_item]["level_info"].active = false;
            }

            m_ui_container[_item]["num_lb"].text = Util.LongValueToString(reward.m_num , 1 , 0);
        }

        // Runs only when there are fewer rewards than slots; it hides the leftover slots so they
        // show no empty icon.
        for (; index < reward_show_count; index++)
        {
            Transform _item = item_list[index];
            m_ui_container[_item].active = false;
        }

        CalChildTransPos(item);
    }

    /// <summary>
    /// Shows only the first reward of the aggression report in the tomb row, with an icon and a
    /// formatted description.
    /// </summary>
    void SetTombRewardItem()
    {
		List<Reward> list = new List<Reward>();
		if (m_report_param_aggression.m_reward_list != null)
		{
			list = m_report_param_aggression.m_reward_list;
		}

		if (list.Count < 1)
            return;

        Transform item = null;
        item = m_item_pool.AddItem("tomb_reward_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

		// The empty check above guarantees index 0 exists; any further rewards in the list are
		// ignored.
		Reward reward = list [0];
		RewardUtil.SetReward(m_ui_container[item]["reward_info"]["reward_item_icon"].transform, reward, true);
		// The name and amount go in as one '&'-joined argument string, e.g. a reward named X with
		// m_num 5 is passed as "X&5".
		m_ui_container[item]["reward_info"]["reward_desc"].text = DocmData.GetEscLabel(110,reward.m_name + "&" + reward.m_num);
        
        CalChildTransPos(item);
	}
	/// <summary>
	/// Fills the resource row. The branch is picked from the report kind, the battle result and the
	/// viewer's relation to the battle, and the first branch that matches wins.
	/// </summary>
	void SetResourceInfoItem()
	{
		// Unlike the reward rows, this row is added even when no branch below finds resources to
		// show.
		Transform item = null;
		item = m_item_pool.AddItem("resource_info_item");
		m_need_trans_list.Add (item);
		NGUITools.SetActive (item.gameObject, true);

		// The aggression path is taken when the report has a resource list or a positive gem
		// count; otherwise the scout, dispatch and tribe battle lists are tried.
		if(m_report_param_aggression.m_resource_list != null || m_report_param_aggression.m_gems_num >0)
		{
            // For this target wild type the row switches to its gems-only layout and returns,
            // whatever the battle result.
            if (m_report_detail.m_target_wild_type == 106)
            {
                m_ui_container[item]["normal_info"].active = false;
                m_ui_container[item]["gems_info"].active = true;
                m_ui_container[item]["gems_info"]["gems_sp"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 43);
                // A gem count of 0 shows "-" rather than a number, which can happen when the path
                // was entered through a non-null resource list alone.
                m_ui_container[item]["gems_info"]["gems_lb"].text = m_report_param_aggression.m_gems_num == 0 ? "-" : Util.LongValueToString(m_report_param_aggression.m_gems_num, 1, 0);
                CalChildTransPos(item);
                return;
            }

			m_ui_container[item]["normal_info"].active = true;
			m_ui_container[item]["gems_info"].active = false;
			// A victory status with m_result 0 shows the report's overall resource list before any
			// viewer check is made.
			if(status == (int)BattleVictoryType.RESULT_VICTORY && m_report_detail.m_result == 0)
			{
				SetResourceList(item,m_report_param_aggression.m_resource_list);
				CalChildTransPos (item);
				return;
			}

			// When the viewer is the attacking user and m_result is 0, the resources come from the
			// attacker's own troop result, not the shared list.
			if (m_report_detail.m_source_user_id == UserData.GetUserId() && m_report_detail.m_result == 0)
			{
				SetResourceList(item,m_report_param_aggression.m_source_troop_result.m_resource);

				CalChildTransPos (item);
				return;
			}

			// The defender sees the shared resource list whatever the result, because this check
			// comes before the m_result test below.
			if (m_report_detail.m_target_user_id == UserData.GetUserId())
			{
				SetResourceList(item,m_report_param_aggression.m_resource_list);

				CalChildTransPos (item);
				return;
			}

			// Reached only by a viewer who is neither attacker nor defender, e.g. a helper. With
			// m_result 1 they see the shared list; otherwise the helper list is searched for their
			// user id.
			if(m_report_detail.m_result == 1)
			{
				SetResourceList(item,m_report_param_aggression.m_resource_list);
			}else
			{
				for (int i = 0; i < m_report_param_aggression.m_attacker_helper_list.Count; i++) 
				{
					// The first helper entry with the viewer's id supplies the resources; if none
					// matches, SetResourceList is not called for this row.
					if (m_report_param_aggression.m_attacker_helper_list[i].m_user_id == UserData.GetUserId()) 
					{
						SetResourceList (item,m_report_param_aggression.m_attacker_helper_list[i].m_resource);
						break;
					}
				}
			}

			CalChildTransPos (item);
			return;
		}



		// These three checks are not exclusive: each non-null list is passed to SetResourceList on
		// the same row, in this order.
		if(m_report_param_scout.m_resource_list != null)
		{
			SetResourceList(item,m_report_param_scout.m_resource_list);
		}

		if(m_report_param_dispatch.m_resource_list != null)
		{
			SetResourceList(item,m_report_param_dispatch.m_resource_list);
		}

		if (m_report_param_tribe_battle.m_resource_list != null) 
		{
			SetResourceList (item,m_report_param_tribe_battle.m_resource_list);
		}

		CalChildTransPos (item);
	}

    /// <summary>
    /// Fills the attacker and defender comparison panels of an aggression report, then sets the
    /// bonus button and which side each panel sits on.
    /// </summary>
    void SetFightContrastInfoItem()
    {
        Transform item = null;
        item = m_item_pool.AddItem("fight_contrast_info_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        m_ui_container[item]["attack_top_info_root"]["attack_sp"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 136);
        m_ui_container[item]["defender_top_info_root"]["defender_sp"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 137);

		// The alliance part of the full name is requested only when the alliance name is not null
		// or empty; the attacker name is limited with 10 here and the defender name with 15.
		m_ui_container[item]["attack_top_info_root"]["attack_name"].text = UiUtil.ConstrainStringSafe(DataUtil.GetFullUserName(m_report_detail.m_source_user_name, m_report_detail.m_source_kindom_id, m_report_detail.m_source_alliance_name,!string.IsNullOrEmpty(m_report_detail.m_source_alliance_name)),10,true);
		// Server id and coordinates go in as one '&'-joined argument, e.g. server 12 at 300,450 is
		// passed as "12&300&450".
		m_ui_container[item]["attacker_info"]["num_desc"].text = DocmData.GetEscLabel(86,m_report_detail.m_source_sever_id + "&" + m_report_detail.m_source_coord.m_x + "&" + m_report_detail.m_source_coord.m_y);
		m_ui_container[item]["attacker_info"]["player_icon"].icon = m_report_param_aggression.m_source_player_icon_name;
		m_ui_container[item]["attacker_info"]["kingdom_desc"].text = m_report_detail.m_source_server_name;
		m_ui_container[item]["attacker_info"]["force_lb"].text = DocmData.GetLabel(28110)+":";
		// m_force_diff is negated for display, so a diff of -1500 is shown as 1500 after comma
		// formatting.
		m_ui_container[item]["attacker_info"]["force_desc"].text = Util.LongValueToCommaString(m_report_param_aggression.m_attacker_troop_result.m_force_diff*-1);
		// The attacker's loss counts deaths only, while the defender's adds wounded too, e.g. 100
		// died and 50 wounded give 150.
		int attackerHurtNum = m_report_param_aggression.m_attacker_troop_result.m_died_num;
		int defenderHurtNum = m_report_param_aggression.m_defender_troop_result.m_died_num + m_report_param_aggression.m_defender_troop_result.m_wounded_num;
		m_ui_container[item]["attacker_info"]["troop_lost_desc"].text = Util.LongValueToCommaString(attackerHurtNum);

		if (m_report_param_aggression.m_source_dragon.m_has_dragon)
		{
			m_ui_container[item]["attacker_info"]["have_hero_tab"].active = true;
			m_ui_container[item]["attacker_info"]["no_hero_tab"].active = false;

			m_ui_container[item]["attacker_info"]["hero_name_lb"].text = m_report_param_aggression.m_source_dragon.m_name;
			m_ui_container[item]["attacker_info"]["hero_lv_desc"].text =  DocmData.GetEscLabel(6,m_report_param_aggression.m_source_dragon.m_level.ToString());
			m_ui_container[item]["attacker_info"]["hero_icon"].icon = m_report_param_aggression.m_source_dragon.m_icon_name;

			// When the dragon status flag is set, the panel shows the status label instead of
			// experience; otherwise it shows either the max-level label or the experience gain,
			// and hides the status.
			if (m_report_param_aggression.m_source_dragon_status)
			{
				m_ui_container[item]["attacker_info"]["hero_status"].text = DocmData.GetLabel(38200);
				m_ui_container[item]["attacker_info"]["hero_exp_root"].active = false;
			} else
			{
				if (m_report_param_aggression.m_source_dragon.m_max_level)
				{
					m_ui_container[item]["attacker_info"]["hero_exp_desc"].text = DocmData.GetLabel(47166);
				} else
				{
					m_ui_container[item]["attacker_info"]["hero_exp_desc"].text = DocmData.GetEscLabel(60,Util.LongValueToCommaString(m_report_param_aggression.m_source_dragon.m_add_exp));
				}
				m_ui_container[item]["attacker_info"]["hero_status"].active = false;
			}
			
		} else
		{
			m_ui_container[item]["attacker_info"]["no_hero_tab"].active = true;
			m_ui_container[item]["attacker_info"]["have_hero_tab"].active = false;
		}

		m_ui_container[item]["attacker_info"]["knight_info"]["knight_name_desc"].text = m_report_param_aggression.m_source_knight.m_name;
		m_ui_container[item]["attacker_info"]["knight_info"]["knight_lv_desc"].text = DocmData.GetEscLabel(6,m_report_param_aggression.m_source_knight.m_level.ToString());
		m_ui_container[item]["attacker_info"]["knight_info"]["knight_icon"].icon = DataUtil.GetIconName(ICON_TYPE.KNIGHT_ICON_SMALL,m_report_param_aggression.m_source_knight.m_id);

		// At max level the knight label turns green and the gain amount is hidden; otherwise a
		// brown label is followed by a green " +" gain, e.g. " +1,200".
		if (m_report_param_aggression.m_source_knight.m_max_level)
		{
			m_ui_container[item]["attacker_info"]["knight_info"]["knight_exp_add_lb"].text = DocmData.GetLabel(38218);
			m_ui_container[item]["attacker_info"]["knight_info"]["knight_exp_add_lb"].labelStyle = LabelStyle.Green24N;
			m_ui_container[item]["attacker_info"]["knight_info"]["knight_exp_add_desc"].active = false;
		} else
		{
			m_ui_container[item]["attacker_info"]["knight_info"]["knight_exp_add_lb"].text = DocmData.GetLabel(27);
			m_ui_container[item]["attacker_info"]["knight_info"]["knight_exp_add_lb"].labelStyle = LabelStyle.Brown24N;
			m_ui_container[item]["attacker_info"]["knight_info"]["knight_exp_add_desc"].text = " +" + Util.LongValueToCommaString(m_report_param_aggression.m_source_knight.m_add_exp);
			m_ui_container[item]["attacker_info"]["knight_info"]["knight_exp_add_desc"].labelStyle = LabelStyle.Green24N;
		}

		m_ui_container[item]["attacker_info"]["fouget_lb"].text = DocmData.GetEscLabel(38021,Util.LongValueToCommaString(m_report_param_aggression.m_attacker_troop_result.m_raw_num));
		m_ui_container[item]["attacker_info"]["survived_lb"].text = DocmData.GetEscLabel(38023,Util.LongValueToCommaString(m_report_param_aggression.m_attacker_troop_result.m_survive_num));
		m_ui_container[item]["attacker_info"]["killed_lb"].text = DocmData.GetEscLabel(38345,Util.LongValueToCommaString(m_report_param_aggression.m_attacker_troop_result.m_died_num));
		// The attacker panel never shows a wounded count; its losses are deaths only, to match
		// attackerHurtNum.
		m_ui_container[item]["attacker_info"]["wounded_lb"].active = false;


		m_ui_container[item]["defender_info"]["normal_status"].SetTab();

		m_ui_container[item]["defender_top_info_root"]["defender_name"].text = UiUtil.ConstrainStringSafe(DataUtil.GetFullUserName(m_report_detail.m_target_user_name, m_report_detail.m_target_kindom_id, m_report_detail.m_target_alliance_name,!string.IsNullOrEmpty(m_report_detail.m_target_alliance_name)),15,true);
		m_ui_container[item]["defender_info"]["normal_status"]["num_desc"].text = DocmData.GetEscLabel(86,m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);

		// A target with this city id and no user id gets the server's throne icon, looked up from
		// the manor resource of the target server.
		if (m_report_detail.m_target_city_id == 2500600 && m_report_detail.m_target_user_id <= 0)
		{
			m_ui_container[item]["defender_info"]["normal_status"]["player_icon"].icon = DataUtil.GetIconName(ICON_TYPE.MAP_THRONE_ICON,ServerModel.GetSerManorResId(m_report_detail.m_target_server_id));
		}else
		{
			m_ui_container[item]["defender_info"]["normal_status"]["player_icon"].icon = m_report_param_aggression.m_target_player_icon_name;
		}

		m_ui_container[item]["defender_info"]["normal_status"]["kingdom_desc"].text = m_report_detail.m_target_server_name;
		m_ui_container[item]["defender_info"]["normal_status"]["force_lb"].text = DocmData.GetLabel(28110)+":";
		m_ui_container[item]["defender_info"]["normal_status"]["force_desc"].text = Util.LongValueToCommaString(m_report_param_aggression.m_defender_troop_result.m_force_diff*-1);

		if (attackerHurtNum != 0)
		{
			m_ui_container[item]["defender_info"]["normal_status"]["troop_lost_desc"].text = Util.LongValueToCommaString(defenderHurtNum);
		}
		else
		{
			m_ui_container[item]["defender_info"]["normal_status"]["troop_lost_desc"].text = Util.LongValueToCommaString(defenderHurtNum);
		}

		// When the attacker has no survivors and m_is_active is set, the defender panel collapses
		// to its no-detail layout and the bonus button is hidden.
		if (m_report_param_aggression.m_attacker_troop_result.m_survive_num <= 0 && m_is_active)
		{
			m_ui_container[item]["defender_info"]["normal_status"]["top_info"]["force_lb"].active = false;
			m_ui_container[item]["defender_info"]["normal_status"]["top_info"]["force_desc"].active = false;
			m_ui_container[item]["defender_info"]["normal_status"]["top_info"]["bg_root"]["no_lost_troop_status"].active = true;
			m_ui_container[item]["defender_info"]["normal_status"]["top_info"]["bg_root"]["lost_troop_status"].active = false;
			m_ui_container[item]["defender_info"]["normal_status"]["detail_status_root"].active = false;
			m_ui_container[item]["defender_root"]["normal_status"]["troop_lost_info"].active = false;
            m_ui_container[item]["defender_info"]["normal_status"]["no_detail_status_root"].active = true;
			m_ui_container[item]["bonus_detail_btn"].active = false;
		} else
		{
			// Every widget the collapsed branch hid is turned back on here, so a reused row does
			// not keep the collapsed layout.
			m_ui_container[item]["defender_info"]["normal_status"]["top_info"]["force_lb"].active = true;
			m_ui_container[item]["defender_info"]["normal_status"]["top_info"]["force_desc"].active = true;
			m_ui_container[item]["defender_info"]["normal_status"]["top_info"]["bg_root"]["no_lost_troop_status"].active = false;
			m_ui_container[item]["defender_info"]["normal_status"]["top_info"]["bg_root"]["lost_troop_status"].active = true;
			m_ui_container[item]["defender_info"]["normal_status"]["detail_status_root"].active = true;
			m_ui_container[item]["defender_root"]["normal_status"]["troop_lost_info"].active = true;
            m_ui_container[item]["defender_info"]["normal_status"]["no_detail_status_root"].active = false;
			m_ui_container[item]["bonus_detail_btn"].active = true;

			if (m_report_param_aggression.m_target_dragon.m_has_dragon)
			{
				m_ui_container[item]["defender_info"]["normal_status"]["have_hero_tab"].active = true;
				m_ui_container[item]["defender_info"]["normal_status"]["no_hero_tab"].active = false;

				m_ui_container[item]["defender_info"]["normal_status"]["hero_name_lb"].text = m_report_param_aggression.m_target_dragon.m_name;
				m_ui_container[item]["defender_info"]["normal_status"]["hero_lv_desc"].text =  DocmData.GetEscLabel(6,m_report_param_aggression.m_target_dragon.m_level.ToString());
				m_ui_container[item]["defender_info"]["normal_status"]["hero_icon"].icon = m_report_param_aggression.m_target_dragon.m_icon_name;
	
				if (m_report_param_aggression.m_target_dragon_status)
				{
					m_ui_container[item]["defender_info"]["normal_status"]["hero_status"].text = DocmData.GetLabel(38200);
					m_ui_container[item]["defender_info"]["normal_status"]["hero_exp_root"].active = false;
				} else 
				{
					if (m_report_param_aggression.m_target_dragon.m_max_level)
					{
						m_ui_container[item]["defender_info"]["normal_status"]["hero_exp_desc"].text = DocmData.GetLabel(47166);
					} else
					{
						m_ui_container[item]["defender_info"]["normal_status"]["hero_exp_desc"].text = DocmData.GetEscLabel(60, Util.LongValueToCommaString(m_report_param_aggression.m_target_dragon.m_add_exp));
					}
					m_ui_container[item]["defender_info"]["normal_status"]["hero_status"].active = false;
				}
			} else {
				m_ui_container[item]["defender_info"]["normal_status"]["have_hero_tab"].active = false;
				m_ui_container[item]["defender_info"]["normal_status"]["no_hero_tab"].active = true;
			}

			// A defender knight level of 0 is taken to mean no knight, and the no-knight layout is
			// shown instead of name, level and experience.
			if (m_report_param_aggression.m_target_knight.m_level == 0)
			{
				m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_not_knight_status"].active = true;
				m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"].active = false;
			} else
			{
				m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_not_knight_status"].active = false;
				m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"].active = true;
				m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"]["knight_name_desc"].text = m_report_param_aggression.m_target_knight.m_name;
				m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"]["knight_lv_desc"].text = DocmData.GetEscLabel(6,m_report_param_aggression.m_target_knight.m_level.ToString());
				m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"]["knight_icon"].icon = DataUtil.GetIconName(ICON_TYPE.KNIGHT_ICON_SMALL, m_report_param_aggression.m_target_knight.m_id);

				if (m_report_param_aggression.m_target_knight.m_max_level)
				{
					m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"]["knight_exp_add_lb"].text = DocmData.GetLabel(38218);
					m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"]["knight_exp_add_lb"].labelStyle = LabelStyle.Green24N;
					m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"]["knight_exp_add_desc"].active = false;
				} else
				{
					m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"]["knight_exp_add_lb"].text = DocmData.GetLabel(27);
					m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"]["knight_exp_add_lb"].labelStyle = LabelStyle.Brown24N;
					m_ui_container[item]["defender_info"]["normal_status"]["knight_info"]["have_knight_status"]["knight_exp_add_desc"].text = " +" + Util.LongValueToCommaString(m_report_param_aggression.m_target_knight.m_add_exp);
				}

			}

			m_ui_container[item]["defender_info"]["normal_status"]["fouget_lb"].text = DocmData.GetEscLabel(38021,Util.LongValueToCommaString(m_report_param_aggression.m_defender_troop_result.m_raw_num));
			m_ui_container[item]["defender_info"]["normal_status"]["survived_lb"].text = DocmData.GetEscLabel(38023,Util.LongValueToCommaString(m_report_param_aggression.m_defender_troop_result.m_survive_num));
			m_ui_container[item]["defender_info"]["normal_status"]["killed_lb"].text = DocmData.GetEscLabel(38345,Util.LongValueToCommaString(m_report_param_aggression.m_defender_troop_result.m_died_num));
			// For the report types in this list the defender's wounded count is hidden; all other
			// types show it with label 38055.
			if (m_report_type == (int)ReportType.INVADE_RESULT || m_report_type == (int)ReportType.INVADE_RESULT_HELPER 
				|| m_report_type == (int)ReportType.MONSTER_RESULT || m_report_type == (int)ReportType.MONSTER_RESULT_HELPER 
				|| m_report_type == (int)ReportType.NEW_WILD_BOSS_RESULT || m_report_type == (int)ReportType.NEW_WILD_BOSS_RESULT_HELPER
				|| m_report_type == (int)ReportType.SEIGE_RESULT || m_report_type == (int)ReportType.SEIGE_RESULT_HELPER
				|| m_report_type == (int)ReportType.TRIBE_SEIGE_RESULT || m_report_type == (int)ReportType.TRIBE_SEIGE_RESULT_HELPER
				|| m_report_type == (int)ReportType.RESOURCE_ENEMY || m_report_type == (int)ReportType.RESOURCE_ENEMY_HELPER
                || m_report_type == (int)ReportType.ATTACK_TRIBE_SEIGE_NPC_RESULT || m_report_type == (int)ReportType.ATTACK_TRIBE_SEIGE_NPC_RESULT_HELPER
                || m_report_type == (int)ReportType.NEW_DRAGON_RESULT || m_report_type == (int)ReportType.NEW_DRAGON_RESULT_HELPER 
                || m_report_type == (int)ReportType.INVADE_TRIBE_RESULT_HELPER || m_report_type == (int)ReportType.INVADE_TRIBE_RESULT)
			{
				m_ui_container[item]["defender_info"]["normal_status"]["wounded_num"].active = false;
			} else
			{
				m_ui_container[item]["defender_info"]["normal_status"]["wounded_num"].active = true;
				m_ui_container[item]["defender_info"]["normal_status"]["wounded_num"].text = DocmData.GetEscLabel(38055,Util.LongValueToCommaString(m_report_param_aggression.m_defender_troop_result.m_wounded_num));
			}
		}
        // Runs after the branch above, so an empty source buff list hides the bonus button even
        // where that branch turned it on.
        if (m_report_param_aggression.m_source_total_buff.Count == 0)
		{
			m_ui_container[item]["bonus_detail_btn"].active = false;
		}

		// m_is_active swaps the two panels: when false the defender sits at x -178 and the
		// attacker at 184, and when true the other way round.
		if (!m_is_active)
		{
			m_ui_container[item]["defender_root"].transform.localPosition = new Vector3(-178,0,0);
			m_ui_container[item]["attacker_root"].transform.localPosition = new Vector3(184,0,0);
		}else
		{
			m_ui_container[item]["defender_root"].transform.localPosition = new Vector3(184,0,0);
			m_ui_container[item]["attacker_root"].transform.localPosition = new Vector3(-178,0,0);
		}
		// A last override: the bonus button stays visible only if the detail branch was taken, the
		// buff list is not empty and the target user id is positive.
		if (m_report_detail.m_target_user_id <= 0)
		{
			m_ui_container[item]["bonus_detail_btn"].active = false;
		}
		CalChildTransPos (item);
	}
}
