/*
 * Shows a popup for a neutral map tile with its location, name, level, HP and up to four rewards.
 * When the tile is on the player's own server, it also shows the dragon's energy, the combo
 * bonuses and which attack state applies. view_open and view_refresh both call SetMonsterPage,
 * which reads the tile and position_id from the hashtable, fills every section, resizes the frame
 * and starts a one-second UpdateMonsterPage poll. Several one-second InvokeRepeating timers stop
 * themselves when the view hides. When a watched value changes or a countdown ends, they broadcast
 * MapMonster action_refresh with position_id so the page is rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 地图中立单位UI
/// </summary>
public class MapMonsterView : WindowBaseView
{
	/// <summary>
	/// Names passed to m_ui_container.Prepare in view_init, before any of these widgets are looked
	/// up by name.
	/// </summary>
	private static string[] needAddWidgetObj = new string[]{"monster_page","height_root","hero_energy_progress_bar","monster_hp_progress_bar","monster_info","hero_info"};
	/// <summary>
	/// Number of reward slots cached in view_init and filled or hidden by FillEquipRewardData, with
	/// slot indexes 0 to 3.
	/// </summary>
	private static int reward_show_count = 4;
	private static int tribe_reward_count = 5;

	private enum ATTACK_MONSTER_STATUS
	{
		INVALID = -1,
		NEED_RESEARCH = 0,
		NOT_ATTACK = 1,
		NO_ALLIANCE = 2,
		ENERGY_NOT_ENOUGH = 3,
		ONCE_ATTACK = 4,
		MUTI_ATTACK = 5,
	}

	private UIPlayTween m_play_tween;
	/// <summary>
	/// The tile being shown. Each SetMonsterPage replaces it with the hashtable value, and every
	/// fill and poll method reads it afterwards.
	/// </summary>
	private MapTileBase m_map_tile = new MapTileBase();
	//协议参数
	private int m_position_id = 0;

	/// <summary>
	/// Holds only the monster_page tab; SetTab on it in SetMonsterPage makes that page the visible
	/// one.
	/// </summary>
	private TabGroup m_map_monster_tab_group = new TabGroup();
	/// <summary>
	/// Five exclusive hero status panels, in the order no alliance, need research, not attack, can
	/// attack, attacking. SetSelfSvrInfoRoot selects one of them when the dragon is unlocked.
	/// </summary>
	private TabGroup m_hero_attack_tab_group = new TabGroup();

	private List<Transform> m_monster_reward_trans_list = new List<Transform>();

	/// <summary>
	/// The design-time position of monster_page, captured once, so each rebuild offsets from it
	/// instead of stacking shifts.
	/// </summary>
	private Vector3 m_monster_page_local_pos = Vector3.zero;
	/// <summary>
	/// The march aimed at this tile, found by SetSelfSvrInfoRoot and read each second by
	/// RefreshMarchStatus.
	/// </summary>
	private ActionDetail m_cur_action;

	/// <summary>
	/// UpdateDragonEnergy recomputes the same count each second and triggers a rebuild when the two
	/// differ.
	/// </summary>
	private int m_last_attack_times = 0;		//攻击多少次    用于判断状态

	/// <summary>
	/// Dragon status, alliance membership, dragon unlock and research state as of the last build.
	/// UpdateMonsterPage compares live values with these to decide when to rebuild.
	/// </summary>
	private int m_hero_status = 0;
	private bool m_alli_status = false;
	private bool m_hero_unlock_status = false;
	private bool m_is_research_status = false;

	/// <summary>
	/// Runs once. It prepares widget lookup, binds the tween and caches the reward slots and hero
	/// status tabs, so later builds only toggle them.
	/// </summary>
	public override void view_init(Hashtable hash_param)
	{
		base.view_init (hash_param);
		m_ui_container.Prepare(needAddWidgetObj);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();

		// The tween targets the window root itself, so Play(true) and Play(false) in open and
		// close animate the whole popup.
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_map_monster_tab_group.AddTab(m_ui_container["monster_page"].transform);

		for(int i = 0; i < reward_show_count; i++)
		{
			// Each slot name is Util.AddParam(i) followed by reward_item, and the list index
			// matches the reward index used by FillEquipRewardData.
			m_monster_reward_trans_list.Add(m_ui_container["monster_page"]["rewards_info"][Util.AddParam(i) + "reward_item"].transform);
		}
			
		m_hero_attack_tab_group.AddTab(m_ui_container["hero_no_alliance_status"].transform);
		m_hero_attack_tab_group.AddTab(m_ui_container["hero_need_research_status"].transform);
		m_hero_attack_tab_group.AddTab(m_ui_container["hero_not_attack_status"].transform);
		m_hero_attack_tab_group.AddTab(m_ui_container["hero_can_attack_status"].transform);
		m_hero_attack_tab_group.AddTab(m_ui_container["hero_is_attacking_status"].transform);

		m_monster_page_local_pos = m_ui_container["monster_page"].transform.localPosition;
	}

	/// <summary>
	/// Enables clicks and the root, plays the open tween, loads the two fixed left-side icons and
	/// then builds the page. hash_param must carry map_tile_base and position_id.
	/// </summary>
	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans,true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		IconCtrl.LoadIcon(m_ui_container["monster_info"]["bg_left"].transform,DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE,35),false);
		IconCtrl.LoadIcon(m_ui_container["hero_info"]["bg_left"].transform,DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE,36),false);

		// Cleared before building so that a march found for a previously shown tile is not carried
		// over.
		m_cur_action = default(ActionDetail);
		SetMonsterPage(hash_param);

		yield break;
	}

	/// <summary>
	/// When there is no tween to play backward, the root is hidden directly.
	/// </summary>
	public override IEnumerator view_close(Hashtable hash_param)
	{
		if(m_play_tween != null)
		{
			m_play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		yield break;
	}

	private void view_refresh(Hashtable hash_param)
	{
		SetMonsterPage(hash_param);
	}

	private void SetMonsterPage(Hashtable hash_param)
	{
		// Stops the timers of any previous build first. The fill steps below restart only the
		// timers their current state needs.
		CancelInvoke ("UpdateDragonEnergy");
		CancelInvoke ("UpdateAttackBuff");
		CancelInvoke ("UpdateMonsterPage");
		CancelInvoke ("UpdateAlliAttackBuff");
		m_map_monster_tab_group.SetTab("monster_page");
		//解析参数
		m_map_tile = (MapTileBase)hash_param ["map_tile_base"];
		// Both keys are cast directly, so a missing entry or one of another type throws here.
		m_position_id = (int)hash_param ["position_id"];

		// Bookmark, base info and server root are filled before the measurement below, because the
		// frame height depends on which widgets they enabled.
		SetBookMark ();

		SetBaseInfoRoot ();

		if(UserData.GetServerId() != m_map_tile.m_server_id)
		{
			SetOtherSvrInfoRoot();
		}
		else
		{
			SetSelfSvrInfoRoot();
		}

		m_ui_container["monster_page"]["pop_window_frame"]["bg_root"]["bg"].icon = DataUtil.GetIconName(1001,32);
		// Both backgrounds are first set to a height of 10, so the bounds are measured while they
		// are at that minimal height.
		m_ui_container["monster_page"]["pop_window_frame"]["bg_root"]["bg"].tex_size = new Vector2(624f,10f);
		m_ui_container["monster_page"]["pop_window_frame"]["bg_root"]["big_bg"].tex_size = new Vector2(644,10f);

		Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["height_root"].transform);

		// Example: content 300 high gives background heights of 324 and 334.
		m_ui_container["monster_page"]["pop_window_frame"]["bg_root"]["bg"].tex_size = new Vector2(624f,bound.size.y + 24f);
		m_ui_container["monster_page"]["pop_window_frame"]["bg_root"]["big_bg"].tex_size = new Vector2(644,bound.size.y + 34f);

		// The page moves by minus the bounds center, and black_bg moves by the opposite amount.
		// Example: with a saved y of 50 and a center y of 20, the page goes to 30 and black_bg to
		// -30, which puts black_bg at the parent's origin.
		m_ui_container["monster_page"].transform.localPosition = new Vector3 (m_monster_page_local_pos.x, m_monster_page_local_pos.y - bound.center.y,m_monster_page_local_pos.z);
		m_ui_container["monster_page"]["black_bg"].transform.localPosition = new Vector3 (0f, bound.center.y - m_monster_page_local_pos.y,0f);

		CancelInvoke ("UpdateMonsterPage");
		// Starts after one second and repeats each second until the page hides, the tile expires
		// or a rebuild is triggered.
		InvokeRepeating ("UpdateMonsterPage", 1f, 1f);
	}

	private void SetBaseInfoRoot()
	{
		// The tile is passed by reference, so the name fields read below are those left on it by
		// MapModel.UpdateTileNameDesc.
		MapModel.UpdateTileNameDesc( ref m_map_tile);
		// Label arguments are joined with '&', the separator every GetEscLabel call in this view
		// uses.
		m_ui_container["monster_page"]["monster_info"]["monster_location_desc"].text = DocmData.GetEscLabel(86,m_map_tile.m_server_id.ToString() +"&"+
			m_map_tile.m_tile_coord.m_x.ToString() + "&"+m_map_tile.m_tile_coord.m_y.ToString());

		int hp = m_map_tile.m_monster_cur_hp;
		int total_hp = m_map_tile.m_monster_total_hp;
		// A percentage for the label, with a zero total giving 0. Example: 750 of 1000 HP shows
		// 75.00.
		float percent_hp = total_hp == 0 ? 0f : hp * 100f/ total_hp ;

		m_ui_container["monster_page"]["monster_info"]["monster_icon"].icon = DataUtil.GetIconName(ICON_TYPE.MAP_MONSTER_ICON,m_map_tile.m_tile_type);

		string monster_desc = string.Empty;
		// Tiles with m_without_lv set show the bare name; the others show label 35001 filled with
		// name and level.
		if(m_map_tile.m_wild_base.m_without_lv)
		{
			monster_desc = m_map_tile.m_tile_name;
		}
		else
		{
			monster_desc = DocmData.GetEscLabel(35001,m_map_tile.m_tile_name + "&"+ m_map_tile.m_tile_level.ToString());
		}
		m_ui_container["monster_page"]["monster_info"]["monster_name_desc"].text = monster_desc;
		// Server type 9 shows the owner and uses the elite HP bar. The owner is prefixed with the
		// alliance nickname in parentheses when there is one. Other types use the plain bar and
		// hide the owner line.
		if(m_map_tile.m_server_type == 9)
		{
			m_ui_container["monster_page"]["monster_info"]["challenger_name_desc"].active = true;
			string owner_desc = null;
			if(string.IsNullOrEmpty(m_map_tile.m_alliance_nick_name))
				owner_desc = m_map_tile.m_owner_name;
			else
				owner_desc = "(" + m_map_tile.m_alliance_nick_name + ")" + m_map_tile.m_owner_name;

			m_ui_container["monster_page"]["monster_info"]["challenger_name_desc"].text = DocmData.GetEscLabel(64047,owner_desc);

			m_ui_container["monster_page"]["monster_info"]["monster_hp_progress_bar"].active = false;

			m_ui_container["monster_page"]["monster_info"]["elite_monster_hp_progress_bar"].sliderValue = hp * 1f/ total_hp;

			m_ui_container["monster_page"]["monster_info"]["elite_monster_hp_progress_bar"]["elite_monster_hp_value_desc"].text = DocmData.GetEscLabel(69,percent_hp.ToString("0.00"));
		}
		else
		{
			m_ui_container["monster_page"]["monster_info"]["elite_monster_hp_progress_bar"].active = false;
			m_ui_container["monster_page"]["monster_info"]["monster_hp_progress_bar"].sliderValue = hp * 1f/ total_hp;

			m_ui_container["monster_page"]["monster_info"]["monster_hp_progress_bar"]["monster_hp_value_desc"].text = DocmData.GetEscLabel(69,percent_hp.ToString("0.00"));

			m_ui_container["monster_page"]["monster_info"]["challenger_name_desc"].active = false;
		}

		//奖励信息
		FillEquipRewardData(ref m_monster_reward_trans_list, m_map_tile.m_wild_base.m_reward_list, reward_show_count, m_map_tile.m_server_type);
	}

	/// <summary>
	/// Other-server tiles build no hero, energy or attack panels, and UpdateMonsterPage stops early
	/// for them too.
	/// </summary>
	private void SetOtherSvrInfoRoot()
	{
		m_ui_container["monster_page"]["self_svr_info_root"].active = false;
		m_ui_container["monster_page"]["other_svr_info_root"].active = true;
	}

	/// <summary>
	/// Builds the hero side: lock state, combo info, dragon brief and energy bar. It then picks one
	/// attack panel in this priority: research missing, marching to this tile, dragon busy, no
	/// alliance, then attack options based on energy. Last, it decides on the energy timer and the
	/// add-energy button.
	/// </summary>
	private void SetSelfSvrInfoRoot()
	{
		m_ui_container["monster_page"]["other_svr_info_root"].active = false;
		m_ui_container["monster_page"]["self_svr_info_root"].active = true;

		m_hero_status = DragonModel.GetSelfDragonStatus ();
		m_hero_unlock_status = DragonModel.IsSelfDragonUnlock ();

		// A locked dragon shows only the lock panel, and the return also skips the energy timer
		// setup at the end.
		if(!m_hero_unlock_status)
		{
			m_ui_container["monster_page"]["hero_unlock_status"].active = false;
			m_ui_container["monster_page"]["hero_lock_status"].active = true;
			return;
		}
		else
		{
			m_ui_container["monster_page"]["hero_lock_status"].active = false;
			m_ui_container["monster_page"]["hero_unlock_status"].active = true;
		}

		SetComboInfoRoot ();

		DragonBrief dragon_brief = DragonModel.GetSelfDragonBrief ();

		m_ui_container["monster_page"]["hero_info"]["hero_icon"].icon = dragon_brief.m_icon_name;
		m_ui_container["monster_page"]["hero_info"]["hero_name_desc"].text = dragon_brief.m_name;
		m_ui_container["monster_page"]["hero_info"]["hero_lv_desc"].text = DocmData.GetEscLabel(14,dragon_brief.m_level.ToString());

		m_ui_container["monster_page"]["hero_energy_progress_bar"]["hero_energy_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,77);

		int hero_max_energy = UserData.GetHeroMaxEnergy ();
		int hero_cur_energy = UserData.GetHeroEnergy ();

		// Energy above the maximum is clamped so the bar never shows more than full.
		hero_cur_energy = hero_cur_energy > hero_max_energy ? hero_max_energy : hero_cur_energy; 

		float hero_energy_progress = hero_cur_energy * 1f / hero_max_energy;
		// Seconds until the next recovery, floored at zero once the recovery time has passed.
		long recover_time = UserData.GetEnergyRecoveryTime () >= TimerManager.GameTime () ? UserData.GetEnergyRecoveryTime () - TimerManager.GameTime () : 0;

		SetHeroEnergy (hero_cur_energy, hero_max_energy, hero_energy_progress, recover_time);

		bool add_energy = hero_cur_energy < hero_max_energy ? true : false;

		m_is_research_status = IsResearch();
		m_alli_status = AllianceModel.HasJoin ();

		if(!m_is_research_status)
		{
			m_hero_attack_tab_group.SetTab(m_ui_container["hero_need_research_status"].transform);
		}
		else
		{
			//行军
			if(m_map_tile.m_action_status == 0)
			{
				// Looks for a march, among the actions fetched with arguments 22 and 0, whose
				// target is this tile. A match shows the marching panel, starts RefreshMarchStatus
				// and returns, which also skips the energy timer block below.
				List<ActionDetail> action_list = ActionModel.GetActionDetailListByStatus(22, 0);
				foreach(ActionDetail action in action_list)
				{
					if(action.m_target_city_id == m_map_tile.m_tile_id)
					{
						m_cur_action = action;
						m_hero_attack_tab_group.SetTab(m_ui_container["hero_is_attacking_status"].transform);
						long left_time = action.m_time_end - TimerManager.GameTime();
						m_ui_container["hero_is_attacking_status"]["progress_bar"]["hero_desc"].text = DocmData.GetEscLabel(25024,Util.SecToDHMS (left_time ) );
						// Example: 25 s left of a 100 s march gives 1 - 0.25 = 0.75.
						m_ui_container["hero_is_attacking_status"]["progress_bar"].sliderValue = 1f - left_time * 1f / action.m_time_cost;

						CancelInvoke("RefreshMarchStatus");
						InvokeRepeating("RefreshMarchStatus",1f,1f);
						return;
					}
				}
			} 

			// A non-zero dragon status blocks attacking. Statuses 1, 2 and 3 to 5 each pick a
			// label, and any other value leaves the text empty.
			if(m_hero_status != 0)
			{
				m_hero_attack_tab_group.SetTab(m_ui_container["hero_not_attack_status"].transform);

				string desc = string.Empty;

				switch(m_hero_status)
				{
				case 1:
					desc = DocmData.GetLabel(33124);
					break;
				case 2:
					desc = DocmData.GetLabel(33126);
					break;
				case 3:
				case 4:
				case 5:
					desc = DocmData.GetLabel(33125);
					break;
				}

				m_ui_container["hero_not_attack_status"]["hero_not_attack_desc"].text = desc ;
			}
			else
			{
				if(!m_alli_status)
				{
					m_hero_attack_tab_group.SetTab(m_ui_container["hero_no_alliance_status"].transform);
				}
				else
				{
					m_hero_attack_tab_group.SetTab(m_ui_container["monster_page"]["hero_can_attack_status"].transform);

					UITransform hero_can_attack_status = m_ui_container["monster_page"]["hero_can_attack_status"];

					int hero_once_energy = m_map_tile.m_hero_energy_cost;
					// Integer division drops the remainder. Example: 250 energy at 100 per attack
					// gives 2.
					m_last_attack_times = hero_cur_energy / hero_once_energy;	//最多行动次数

					int hero_attack_time_max = BuffModel.GetTotalBuff(125,true);	//最多行动次数
					// When capping, a buff total of 1 or less still allows one attack. The raw
					// hero_attack_time_max is kept for the branch tests below.
					int hero_tmp_attack_time_max = hero_attack_time_max ;
					if(hero_tmp_attack_time_max <= 1)
						hero_tmp_attack_time_max = 1;

					// Example: 2 affordable attacks with a buff total of 0 gives 1; with a buff
					// total of 5 it stays 2.
					m_last_attack_times = Mathf.Min(m_last_attack_times,hero_tmp_attack_time_max);

					if(m_last_attack_times <= 0)
					{
						// With no affordable attack, the panel shows the single cost and arrival
						// time. Then either the add-energy or the cannot-add panel appears,
						// depending on whether energy is below the maximum.
						hero_can_attack_status["energy_not_enough_status"].SetTab();
						hero_can_attack_status["energy_not_enough_status"]["once_energy_cost_desc"].text = Util.LongValueToCommaString(hero_once_energy);
						hero_can_attack_status["energy_not_enough_status"]["once_arrive_time_desc"].text = Util.SecToDHMS( MapModel.GetTileArriveTime(m_map_tile.m_tile_coord));
						hero_can_attack_status["energy_not_enough_status"]["once_energy_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,77);
						hero_can_attack_status["energy_not_enough_status"]["can_add_energy_status"].active = add_energy;
						hero_can_attack_status["energy_not_enough_status"]["cannot_add_energy_status"].active = !add_energy;
					}
					else if(m_last_attack_times <= 1 && hero_attack_time_max <= 0)
					{
						// Reached with exactly one affordable attack and a buff total of 0 or
						// less.
						hero_can_attack_status["once_attack_status"].SetTab();
						hero_can_attack_status["once_attack_status"]["once_energy_cost_desc"].text = Util.LongValueToCommaString(hero_once_energy);
						hero_can_attack_status["once_attack_status"]["once_arrive_time_desc"].text = Util.SecToDHMS( MapModel.GetTileArriveTime(m_map_tile.m_tile_coord));
						hero_can_attack_status["once_attack_status"]["once_energy_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,77);
						hero_can_attack_status["once_attack_status"]["can_add_energy_status"].active = add_energy;
						hero_can_attack_status["once_attack_status"]["cannot_add_energy_status"].active = !add_energy;
					}
					else if(m_last_attack_times >= 2 || (m_last_attack_times <= 1 && hero_attack_time_max > 0))
					{
						// Reached with two or more affordable attacks, or with one when the buff
						// total is positive. The multi cost is the count times the unit cost, e.g.
						// 2 × 100 = 200.
						hero_can_attack_status["multi_attack_status"].SetTab();
						hero_can_attack_status["multi_attack_status"]["once_energy_cost_desc"].text = Util.LongValueToCommaString(hero_once_energy);
						hero_can_attack_status["multi_attack_status"]["once_arrive_time_desc"].text = Util.SecToDHMS( MapModel.GetTileArriveTime(m_map_tile.m_tile_coord));
						hero_can_attack_status["multi_attack_status"]["once_energy_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,77);
						hero_can_attack_status["multi_attack_status"]["multi_energy_cost_desc"].text = Util.LongValueToCommaString(m_last_attack_times * hero_once_energy);
						hero_can_attack_status["multi_attack_status"]["multi_arrive_time_desc"].text = Util.SecToDHMS( MapModel.GetTileArriveTime(m_map_tile.m_tile_coord));
						hero_can_attack_status["multi_attack_status"]["multi_energy_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING,77);
					}
				}
			}
		}		

		// Statuses other than 0 and 1 hide the add-energy button and stop the energy timer.
		// Statuses 0 and 1 run UpdateDragonEnergy while recovery is pending or energy is below the
		// maximum.
		if(m_hero_status != 0 && m_hero_status != 1)
		{
			m_ui_container["hero_energy_add_btn"].active = false;
			CancelInvoke("UpdateDragonEnergy");
		}
		else
		{
			if(recover_time > 0 || hero_cur_energy < hero_max_energy)
			{
				CancelInvoke("UpdateDragonEnergy");
				InvokeRepeating("UpdateDragonEnergy",1f,1f);
			}
				
			m_ui_container["hero_energy_add_btn"].active = add_energy;
		}
	}

	/// <summary>
	/// Each second, this updates the marching countdown. It stops when no march id is stored or the
	/// window is hidden. When the march leaves status 0 or passes its end time, it broadcasts
	/// action_close and cancels itself, but still redraws once on that tick.
	/// </summary>
	private void RefreshMarchStatus()
	{
		if(m_cur_action.m_action_id == 0 || !m_ui_container[m_trans].active)
		{
			CancelInvoke("RefreshMarchStatus");
			return;
		}

		if(m_cur_action.m_action_status != 0 || m_cur_action.m_time_end < TimerManager.GameTime())
		{
			MsgManager.Broadcast(MsgHelper.Action("MapMonster","action_close"),null);
			CancelInvoke("RefreshMarchStatus");
		}

		long left_time = m_cur_action.m_time_end - TimerManager.GameTime();
		m_ui_container["hero_is_attacking_status"]["progress_bar"]["hero_desc"].text = DocmData.GetEscLabel(25024,Util.SecToDHMS (left_time ) );
		m_ui_container["hero_is_attacking_status"]["progress_bar"].sliderValue = 1f - left_time * 1f / m_cur_action.m_time_cost;
	}

	/// <summary>
	/// Shows the personal combo level and the alliance combo bonus with their countdowns. The combo
	/// level is capped by the buff total that also caps attacks. Example: a combo level of 3 with a
	/// buff total of 2 displays 2.
	/// </summary>
	private void SetComboInfoRoot()
	{
		int hero_attack_time_max = BuffModel.GetTotalBuff(125,true);	//最多行动次数
		int combo_display_level = Mathf.Min(m_map_tile.m_combo_level, hero_attack_time_max);

		// True only when the alliance combo count and the capped combo level are both 0 or less.
		bool no_combo = m_map_tile.m_alli_combo_num > 0 || combo_display_level > 0 ? false:true;
		long alliance_left_time = m_map_tile.m_alli_combo_end_time - TimerManager.GameTime();

		// The section is hidden when there is no combo, when the player is in no alliance, or when
		// the alliance combo has expired and no personal combo is shown.
		if(no_combo || !AllianceModel.HasJoin() ||(alliance_left_time <= 0 && combo_display_level <= 0) ) //次数连击为0  不显示
		{
			m_ui_container["monster_page"]["combo_info"]["muti_attack_status"].active = false;
		}
		else
		{
			m_ui_container["monster_page"]["combo_info"]["first_attack_status"].active = false;
			m_ui_container["monster_page"]["combo_info"]["alliance_attack_bonus_desc"].text = DocmData.GetEscLabel(69,m_map_tile.m_alli_combo_buff.ToString());

			// A running alliance combo shows its countdown and starts UpdateAlliAttackBuff.
			// Otherwise the bonus row is hidden, and a title and 0% appear in its place.
			if(alliance_left_time > 0)
			{
				m_ui_container["monster_page"]["combo_info"]["alliance_combo_time_desc"].text = Util.SecToDHMS(alliance_left_time) ;
				m_ui_container["monster_page"]["combo_info"]["no_alliance_combo_status"].active = false;

				CancelInvoke("UpdateAlliAttackBuff");
				InvokeRepeating("UpdateAlliAttackBuff",1f,1f);
			}
			else
			{
				m_ui_container["monster_page"]["combo_info"]["alliance_attack_bonus"].active = false;
				m_ui_container["monster_page"]["combo_info"]["no_alliance_combo_status"]["combo_buff_title_lb"].text = DocmData.GetLabel(33156);
				m_ui_container["monster_page"]["combo_info"]["no_alliance_combo_status"]["combo_alliance_buff_desc"].text = "0%";
			}

			if(combo_display_level > 0)		//不为0   正常显示
			{
				m_ui_container["have_combo_status"].SetTab();
				float cur_hero_combo_effect = HeroSkillModel.GetHeroComboEffect(combo_display_level);

				m_ui_container["monster_page"]["combo_info"]["combo_buff_desc"].text = DocmData.GetEscLabel(69,cur_hero_combo_effect.ToString());
				// The title gets MapModel.GetIndexStr of the displayed level and the uncapped buff
				// total, joined by '&'.
				m_ui_container["monster_page"]["combo_info"]["have_combo_status"]["combo_buff_title_lb"].text = DocmData.GetEscLabel(33204,MapModel.GetIndexStr(combo_display_level) + "&" + hero_attack_time_max.ToString());

				long cur_time_left = m_map_tile.m_combo_end_time - TimerManager.GameTime();
				m_ui_container["monster_page"]["combo_info"]["combo_time_left_desc"].text = Util.SecToDHMS(cur_time_left);

				// The countdown timer starts only while time remains; an expired combo falls back
				// to the no_combo tab.
				if(cur_time_left > 0)
				{
					CancelInvoke("UpdateAttackBuff");
					InvokeRepeating("UpdateAttackBuff",1f,1f);
				}
				else
				{
					m_ui_container["no_combo_status"].SetTab();
				}
			}
			else
			{
				m_ui_container["no_combo_status"].SetTab();
			}
		}
	}

	private void view_refresh_bookmark(Hashtable map)
	{
		SetBookMark ();
	}

	/// <summary>
	/// Both bookmark widgets are hidden first. So tiles of belong type 0 on server type 1, and any
	/// server type other than 3, 9 and 14, show neither. For those three types, a non-zero bookmark
	/// type shows its icon limited to 66; otherwise the not_mark widget is shown.
	/// </summary>
	private void SetBookMark()
	{
		BookmarkBrief bookmark = BookmarkModel.GetBookmark (m_map_tile.m_server_id, m_map_tile.m_tile_id);

		m_ui_container ["monster_page"] ["book_mark_btn"] ["marked_icon"].active = false;
		m_ui_container ["monster_page"] ["book_mark_btn"] ["not_mark"].active = false;

		if (m_map_tile.m_belong_type == 0 && m_map_tile.m_server_type == 1) {
			return;
		}

		switch (m_map_tile.m_server_type) {
		case 3:
		case 9:
		case 14:
			if (bookmark.m_type != 0) {
				m_ui_container ["monster_page"] ["book_mark_btn"] ["marked_icon"].active = true;
				m_ui_container ["monster_page"] ["book_mark_btn"] ["not_mark"].active = false;
				m_ui_container ["monster_page"] ["book_mark_btn"] ["marked_icon"].icon = bookmark.m_icon_name;
				m_ui_container ["monster_page"] ["book_mark_btn"] ["marked_icon"].limit_tex_size = 66f;
			} else {
				m_ui_container ["monster_page"] ["book_mark_btn"] ["marked_icon"].active = false;
				m_ui_container ["monster_page"] ["book_mark_btn"] ["not_mark"].active = true;
			}
			break;
		}
	}

	/// <summary>
	/// Counts down the personal combo each second. At zero it refreshes the tile in MapModel and
	/// broadcasts system:action_logic_get_map. It then broadcasts action_refresh with position_id,
	/// so the page is rebuilt from the new data.
	/// </summary>
	private void UpdateAttackBuff()
	{
		if(!m_ui_container[m_trans].active)
		{
			CancelInvoke("UpdateAttackBuff");
			return;
		}

		long cur_time_left = m_map_tile.m_combo_end_time - TimerManager.GameTime();
		m_ui_container["monster_page"]["combo_info"]["combo_time_left_desc"].text = Util.SecToDHMS((int)cur_time_left);

		//时间到后  再进入图标获取一次数据
		if(cur_time_left <= 0)
		{
			CancelInvoke("UpdateAttackBuff");
			MapModel.Fresh(m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable());

			Hashtable empty_map = new Hashtable();
			empty_map.Add("position_id",m_position_id);
			MsgManager.Broadcast(MsgHelper.Action("MapMonster","action_refresh"),empty_map);
		}
	}

	/// <summary>
	/// Follows the same countdown and refresh sequence as UpdateAttackBuff, driven by the alliance
	/// combo end time and its own label.
	/// </summary>
	private void UpdateAlliAttackBuff()
	{
		if(!m_ui_container[m_trans].active)
		{
			CancelInvoke("UpdateAlliAttackBuff");
			return;
		}

		long cur_time_left = m_map_tile.m_alli_combo_end_time - TimerManager.GameTime();
		m_ui_container["monster_page"]["combo_info"]["alliance_combo_time_desc"].text = Util.SecToDHMS(cur_time_left);

		//时间到后  再进入图标获取一次数据
		if(cur_time_left <= 0)
		{
			CancelInvoke("UpdateAlliAttackBuff");
			MapModel.Fresh(m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable());

			Hashtable empty_map = new Hashtable();
			empty_map.Add("position_id",m_position_id);
			MsgManager.Broadcast(MsgHelper.Action("MapMonster","action_refresh"),empty_map);
		}
	}

	/// <summary>
	/// Shared by the first build and UpdateDragonEnergy. When energy is full and no recovery is
	/// pending, the value label is centered and the recovery time hidden; otherwise the label sits
	/// left and the time shows.
	/// </summary>
	private void SetHeroEnergy(int cur_energy,int max_energy,float progress,long recover_time)
	{
		Transform energy_tran = m_ui_container["monster_page"]["hero_energy_progress_bar"].transform;

		m_ui_container[energy_tran]["hero_energy_desc"].text = DocmData.GetEscLabel( 8,Util.LongValueToCommaString(cur_energy) + "&" + Util.LongValueToCommaString(max_energy));
		m_ui_container[energy_tran].sliderValue = progress;
		m_ui_container[energy_tran]["hero_energy_recover_time_desc"].text = Util.SecToDHMS(recover_time);

		if(recover_time <= 0 && cur_energy >= max_energy)
		{
			m_ui_container[energy_tran]["hero_energy_desc"].transform.localPosition = m_ui_container[energy_tran]["energy_bar_center"].transform.localPosition;
			m_ui_container[energy_tran]["hero_energy_recover_time_desc"].active = false;
		}
		else
		{
			m_ui_container[energy_tran]["hero_energy_desc"].transform.localPosition = m_ui_container[energy_tran]["energy_bar_left"].transform.localPosition;
			m_ui_container[energy_tran]["hero_energy_recover_time_desc"].active = true;
		}

		// SetSelfSvrInfoRoot calls this before it hides the button again for dragon statuses other
		// than 0 and 1.
		m_ui_container["hero_energy_add_btn"].active = cur_energy < max_energy ? true : false;
	}

	/// <summary>
	/// Recomputes energy, recovery time and affordable attacks with the same clamp and cap as
	/// SetSelfSvrInfoRoot, then redraws the bar.
	/// </summary>
	private void UpdateDragonEnergy()
	{
		if(!m_ui_container["monster_page"].active)
		{
			CancelInvoke("UpdateDragonEnergy");
			return;
		}

		int hero_max_energy = UserData.GetHeroMaxEnergy ();
		int hero_cur_energy = UserData.GetHeroEnergy ();

		hero_cur_energy = hero_cur_energy > hero_max_energy ? hero_max_energy : hero_cur_energy;

		float hero_energy_progress = hero_cur_energy * 1f / hero_max_energy;
		long recover_time = UserData.GetEnergyRecoveryTime () >= TimerManager.GameTime () ? UserData.GetEnergyRecoveryTime () - TimerManager.GameTime () : 0;
		int hero_attack_times = hero_cur_energy / m_map_tile.m_hero_energy_cost;	//最多行动次数
		int hero_attack_time_conf = BuffModel.GetTotalBuff(125,true);			//最多行动次数
		if(hero_attack_time_conf <= 1)
			hero_attack_time_conf = 1;

		hero_attack_times = Mathf.Min(hero_attack_times,hero_attack_time_conf);

		SetHeroEnergy (hero_cur_energy, hero_max_energy, hero_energy_progress, recover_time);

		// && binds tighter than ||, so this fires when recovery reaches zero in any status. It
		// also fires when an idle dragon (status 0) can afford a different number of attacks than
		// at build time. Example: with a cap of at least 2, energy going from 199 to 200 at 100
		// per attack moves the count from 1 to 2.
		if(m_hero_status == 0 && hero_attack_times != m_last_attack_times || recover_time <= 0)
		{
			CancelInvoke("UpdateDragonEnergy");
			Hashtable empty_map = new Hashtable();
			empty_map.Add("position_id",m_position_id);
			MsgManager.Broadcast(MsgHelper.Action("MapMonster","action_refresh"),empty_map);
		}
	}

	/// <summary>
	/// Fills the first min(reward count, show_count) slots and hides the rest up to
	/// reward_show_count. Example: 2 rewards fill slots 0 and 1 and hide 2 and 3. Type 1 rewards go
	/// through RewardUtil.SetReward, others are assigned to the icon's reward property. Types 24,
	/// 25, 32, 33 and 35 hide the level row.
	/// </summary>
	private void FillEquipRewardData(ref List<Transform> list_trans,List<Reward> reward_list,int show_count,int tile_type = 21)
	{
		int ori_count = reward_list.Count;
		int ori_i = 0;

		for(; ori_i < Mathf.Min(ori_count,show_count); ori_i++)
		{
			Reward cur_reward = reward_list[ori_i];
			Transform tran = list_trans[ori_i];

			m_ui_container[tran].active = true;
			if(cur_reward.m_type == 1)
			{
				RewardUtil.SetReward(m_ui_container[tran]["reward_item_icon"].transform,cur_reward,true,true,true);
			}
			else
			{
				m_ui_container[tran]["reward_item_icon"].reward = cur_reward;
			}

			if(cur_reward.m_type == 24 || cur_reward.m_type == 35
				|| cur_reward.m_type == 25 || cur_reward.m_type == 33 || cur_reward.m_type == 32)
			{
				m_ui_container[tran]["level_info"].active = false;
			}
			else
			{
				m_ui_container[tran]["level_info"].active = true;
			}
		}

		for(; ori_i < reward_show_count; ori_i++)
		{
			Transform tran = list_trans[ori_i];
			m_ui_container[tran].active = false;
		}
	}

	/// <summary>
	/// Checks the built page each second, in this order. A hidden page stops the timer. An expired
	/// tile closes the view and requests fresh map data. Other-server tiles stop here. Then a
	/// change in dragon unlock, research, alliance, dragon status or per-attack energy cost
	/// triggers a rebuild.
	/// </summary>
	private void UpdateMonsterPage()
	{
		if(!m_ui_container["monster_page"].active)
		{
			CancelInvoke("UpdateMonsterPage");
			return;
		}

		if(m_map_tile.m_tile_end_time - TimerManager.GameTime() <= 0)
		{
			CancelInvoke("UpdateMonsterPage");
			MsgManager.Broadcast(MsgHelper.Action("MapMonster","action_close"),new Hashtable());

			MapModel.Fresh(m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable());
			return;
		}

		if(UserData.GetServerId() != m_map_tile.m_server_id)
		{
			return;
		}

		bool hero_unlock = DragonModel.IsSelfDragonUnlock();
		if(hero_unlock != m_hero_unlock_status)
		{
			CancelInvoke("UpdateMonsterPage");
			Hashtable map = new Hashtable();
			map.Add("position_id",m_position_id);
			MsgManager.Broadcast(MsgHelper.Action("MapMonster","action_refresh"),map);
			return;
		}

		if(!hero_unlock)
		{
			return;
		}

		bool is_research = IsResearch();
		bool alli_status = AllianceModel.HasJoin ();
		int hero_status = DragonModel.GetSelfDragonStatus ();

		if(is_research != m_is_research_status || alli_status != m_alli_status || hero_status != m_hero_status)
		{
			CancelInvoke("UpdateMonsterPage");
			Hashtable map = new Hashtable();
			map.Add("position_id",m_position_id);
			MsgManager.Broadcast(MsgHelper.Action("MapMonster","action_refresh"),map);
			return;
		}

		int tile_energy = m_map_tile.m_hero_energy_def_cost;
		int cancle_up_buff = BuffModel.GetTotalBuff(127,true);
		// Recomputes the per-attack energy from the tile's base cost and buff 127. Example: base
		// 1000 with a buff of 2500 gives 1000 / 1.25 = 800, and 1000 with 3000 gives 769 after
		// truncation. A result that differs from m_hero_energy_cost triggers a rebuild.
		int hero_spend_energy = (int)(tile_energy / (1 + cancle_up_buff*0.0001f));
		if(hero_spend_energy != m_map_tile.m_hero_energy_cost)
		{
			CancelInvoke("UpdateMonsterPage");
			Hashtable map = new Hashtable();
			map.Add("position_id",m_position_id);
			MsgManager.Broadcast(MsgHelper.Action("MapMonster","action_refresh"),map);
			return;
		}
	}

	/// <summary>
	/// True when the tile lists no required research. Otherwise it takes the id at index tile_level
	/// - 1, so level 3 uses the third id. If the list is shorter than the level, no id is taken and
	/// the result is false. Otherwise the result is true only when that research's level is above
	/// 0.
	/// </summary>
	private bool IsResearch()
	{
		if (m_map_tile.m_depend_research_id_list.Count == 0) {
			return true;
		} else {
			
			int research_id = -1;
			if (m_map_tile.m_depend_research_id_list.Count >= m_map_tile.m_tile_level) {
				research_id = m_map_tile.m_depend_research_id_list [m_map_tile.m_tile_level - 1];
			}

			int level = research_id == -1 ? 0 : ResearchModel.GetLevel (research_id);

			return level > 0;
		}
	}
}
