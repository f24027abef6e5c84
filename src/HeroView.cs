/*
 * Draws the dragon screen from parameters that the Hero controller sends back. view_init prepares
 * the widget roots, registers the page and the four status tabs, and sets up the plan-row builder.
 * view_open shows the window, plays its tween and, for status 0, asks the controller for
 * action_hero_page. view_hero_page then stores the revive item and draws the info, the equipment
 * slots, the plan list and the skin name, while the view_refresh_ methods redraw one part from new
 * params. SetHeroInfo reads m_revive_item, so the item stored by the last view_hero_page is the
 * one every later refresh shows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The dragon's screen: the hero page (status 0) with the dragon's name, level and experience,
/// its skin, its state (free, marching, dead or captured), its equipment slots and the list of its
/// combat plans, fed by the hash parameters of HeroCtl.
/// </summary>
public class HeroView : WindowBaseView
{
	private static string[] needAddWidgetObj = {"hero_page", "hero_info_root", "exp_progress_bar", "dragon_status_tab_group",
												"normal_status", "marching_status", "dead_status", "captured_status",
												"equip_root", "plan_list_root"};

	private UIPlayTween m_play_tween;
	private TabGroup m_page_tab_group = new TabGroup();
	private TabGroup m_dragon_status_tab_group = new TabGroup();
	private ObjInstantian m_plan_item_obj = new ObjInstantian();
	private List<Transform> m_plan_item_tran_list = new List<Transform>();
	private string equipments_name = "equipment_item";
	private string plan_item_name = "plan_list_item";
	private Item m_revive_item = new Item();

	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);
		m_ui_container.Prepare(needAddWidgetObj);

		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		// The tween targets this window itself, so Play(true) and Play(false) below show and hide
		// it.
		m_play_tween.tweenTarget = m_trans.gameObject;

		m_page_tab_group.AddTab(m_ui_container["hero_page"].transform);

		m_dragon_status_tab_group.AddTab(m_ui_container["dragon_status_tab_group"]["normal_status"].transform);
		m_dragon_status_tab_group.AddTab(m_ui_container["dragon_status_tab_group"]["marching_status"].transform);
		m_dragon_status_tab_group.AddTab(m_ui_container["dragon_status_tab_group"]["dead_status"].transform);
		m_dragon_status_tab_group.AddTab(m_ui_container["dragon_status_tab_group"]["captured_status"].transform);

		m_plan_item_obj.Init(m_ui_container["plan_list_root"].transform, 60f, 0f);
	}

	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		// Status 0 is the hero page; the ctl passes the other statuses' params through only.
		if ((int)hash_param["status"] == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action("Hero", "action_hero_page"), new Hashtable());
		}
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
		// Without a tween the window is hidden at once; with one, hiding is left to the reverse
		// play.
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

	void view_hero_page(Hashtable hash_param)
	{
		m_page_tab_group.SetTab(m_ui_container["hero_page"].transform);

		// Stored before SetHeroInfo runs, because its dead-status branch reads this field;
		// swapping the two lines would show the previous item.
		m_revive_item = (Item)hash_param["item"];
		SetHeroInfo((DragonDetail)hash_param["hero_detail"]);
		SetEquipments((List<DragonEquip>)hash_param["hero_equip_list"]);
		SetPlanList((DragonPlanDetail)hash_param["hero_plan_detail"]);

		DragonSkin skin = (DragonSkin)hash_param["curr_skin"];
		m_ui_container["hero_page"]["skin_name_desc"].text = skin.m_name;
	}

	void SetHeroInfo(DragonDetail detail)
	{
		m_ui_container["hero_info_root"]["name_desc"].text = detail.m_name;
		m_ui_container["hero_info_root"]["hero_icon"].icon = detail.m_icon_big;
		m_ui_container["exp_progress_bar"]["level_desc"].text = DocmData.GetEscLabel(6, detail.m_level.ToString());

		// At the top level the add-exp button is hidden and the text shows the max label instead
		// of the numbers.
		if (detail.m_level >= detail.m_top_level)
		{
			m_ui_container["exp_progress_bar"]["exp_desc"].text = DocmData.GetLabel(47000);
			m_ui_container["hero_info_root"]["add_exp_btn"].active = false;
		}
		else
		{
			m_ui_container["exp_progress_bar"]["exp_desc"].text = DocmData.GetEscLabel(8, Util.LongValueToCommaString(detail.m_cur_level_exp) + "&" + Util.LongValueToCommaString(detail.m_next_level_exp));
			m_ui_container["hero_info_root"]["add_exp_btn"].active = true;
		}
		// A next-level exp of 0 gives an empty bar instead of a division by zero; otherwise, e.g.
		// 1500 of 6000, the bar is at 0.25. At the top level the ratio is still taken from these
		// fields.
		m_ui_container["exp_progress_bar"]["exp_progress_bar"].sliderValue = detail.m_next_level_exp == 0 ? 0f : (float)detail.m_cur_level_exp / (float)detail.m_next_level_exp;

		// Statuses 3 to 5 are the captured states, which share one tab.
		UITransform status_tab = m_ui_container["dragon_status_tab_group"];
		// Any status other than 0, 1 or 2, including negative ones, falls to the captured tab and
		// reads m_hero_captor_brief.
		switch (detail.m_status)
		{
			case 0:
				m_dragon_status_tab_group.SetTab(status_tab["normal_status"].transform);
				break;
			case 1:
				m_dragon_status_tab_group.SetTab(status_tab["marching_status"].transform);
				break;
			case 2:
				m_dragon_status_tab_group.SetTab(status_tab["dead_status"].transform);
				// An owned revive item is used (revive_btn); without one it is bought (instant_revive_btn).
				status_tab["dead_status"]["item_name_desc"].text = m_revive_item.m_name;
				status_tab["dead_status"]["own_desc"].text = DocmData.GetEscLabel(38, Util.LongValueToCommaString(m_revive_item.m_own));
				// The two checks are complementary, so exactly one button is visible; the price is
				// filled in even while the buy button is hidden.
				status_tab["dead_status"]["revive_btn"].active = m_revive_item.m_own > 0;
				status_tab["dead_status"]["instant_revive_btn"].active = m_revive_item.m_own <= 0;
				status_tab["dead_status"]["instant_revive_btn"]["gem_desc"].text = Util.LongValueToCommaString(ItemModel.GetItemNowPrice(m_revive_item.m_id));
				break;
			default:
				m_dragon_status_tab_group.SetTab(status_tab["captured_status"].transform);
				status_tab["captured_status"]["player_name_desc"].text = DocmData.GetEscLabel(76, detail.m_hero_captor_brief.m_alliance_nickname + "&" + detail.m_hero_captor_brief.m_playr_name);
				status_tab["captured_status"]["player_icon"].icon = detail.m_hero_captor_brief.m_captor_avatar;
				break;
		}
	}

	void SetEquipments(List<DragonEquip> equip_list)
	{
		for (int i = 0; i < equip_list.Count; i++)
		{
			DragonEquipPos equip_pos = equip_list[i].m_equip_pos;
			// Each slot widget is found by its position param prefixed to equipments_name, so
			// equip_root needs one child per position; slots absent from equip_list keep their old
			// state.
			UITransform equipments_item = m_ui_container["equip_root"][Util.AddParam(equip_pos.m_pos) + equipments_name];
			// Slot status 0 is equipped, 1 is empty, anything else is locked.
			equipments_item["equipment_status"].active = equip_pos.m_status == 0;
			equipments_item["no_equipment_status"].active = equip_pos.m_status == 1;
			equipments_item["lock_status"].active = equip_pos.m_status > 1;
			// Equipped slots take the equipment's own icon; empty and locked ones get the default
			// icon for their position, written to the slot-level item_icon rather than the one
			// under equipment_status.
			if (equip_pos.m_status == 0)
			{
				GameEquipment ge = EquipmentModel.GetGameEquipment(equip_list[i].m_svr_equip.m_id);
				equipments_item["equipment_status"]["item_icon"].icon = ge.m_baisc.m_icon_name;
			}
			else
			{
				equipments_item["item_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EUIPMENT_DEFAULT_TYPE, equip_pos.m_pos);
			}
		}
	}

	void SetPlanList(DragonPlanDetail plan_detail)
	{
		m_ui_container["list_head_btn"]["cur_plan_desc"].text = plan_detail.m_cur_plan_name;

		// One item per plan; its name carries the plan id, which the ctl parses back.
		m_plan_item_obj.Instantiate(plan_detail.m_plan_brief_list.Count, ref m_plan_item_tran_list, true);
		for (int i = 0; i < plan_detail.m_plan_brief_list.Count; i++)
		{
			DragonPlanBrief brief = plan_detail.m_plan_brief_list[i];
			m_plan_item_tran_list[i].name = Util.AddParam(brief.m_plan_id) + plan_item_name;
			m_ui_container[m_plan_item_tran_list[i]]["plan_name_desc"].text = brief.m_plan_name;
			// Only the row whose plan id equals m_cur_plan_id shows the mark; if none matches, no
			// row is marked.
			m_ui_container[m_plan_item_tran_list[i]]["using_mark"].active = brief.m_plan_id == plan_detail.m_cur_plan_id;
		}
	}

	void view_refresh_hero_equips(Hashtable hash_param)
	{
		SetEquipments((List<DragonEquip>)hash_param["hero_equip_list"]);
	}

	void view_refresh_exp_progress(Hashtable hash_param)
	{
		// The exp, name and icon refreshes all redraw the whole info block, status tab included,
		// using the revive item from the last view_hero_page.
		SetHeroInfo((DragonDetail)hash_param["hero_detail"]);
	}

	void view_refresh_hero_name(Hashtable hash_param)
	{
		SetHeroInfo((DragonDetail)hash_param["hero_detail"]);
	}

	void view_refresh_hero_icon(Hashtable hash_param)
	{
		SetHeroInfo((DragonDetail)hash_param["hero_detail"]);
	}

	/// <summary>
	/// The ctl hands no params with these two, so the open page is drawn again from its models.
	/// </summary>
	void view_refresh_hero_status(Hashtable hash_param)
	{
		// While the hero page is hidden the refresh is dropped; the next view_open with status 0
		// requests the page again.
		if (m_ui_container["hero_page"].active)
		{
			MsgManager.Broadcast(MsgHelper.Action("Hero", "action_hero_page"), new Hashtable());
		}
	}

	void view_refresh_dragon_skin(Hashtable hash_param)
	{
		if (m_ui_container["hero_page"].active)
		{
			MsgManager.Broadcast(MsgHelper.Action("Hero", "action_hero_page"), new Hashtable());
		}
	}

	void view_display_equip_btn(Hashtable hash_param)
	{
		m_ui_container["equip_root"].active = true;
	}

	void view_hide_equip_btn(Hashtable hash_param)
	{
		m_ui_container["equip_root"].active = false;
	}

	void view_list_expand_bottom_btn(Hashtable hash_param)
	{
		// Showing or hiding the list leaves its rows as SetPlanList last built them.
		m_ui_container["plan_list_root"].active = true;
	}

	void view_list_collapse_bottom_btn(Hashtable hash_param)
	{
		m_ui_container["plan_list_root"].active = false;
	}
}
