/*
 * Shows a vertically scrolling list of scroll-equipment rows and updates parts of it when the
 * matching controller sends new data. view_init registers the widgets and builds the tab group,
 * the dynamic list and six position tab buttons. view_open plays the opening tween and stores the
 * title, then after one frame broadcasts the action that requests page data. That data arrives in
 * view_scrolls_design_page and is stored in the list and in per-id dictionaries, which
 * SetScrollsEquipItem reads whenever the dynamic list fills a row. Later handlers redraw one row's
 * buffs, refresh the whole list, or gray the list behind a mask during a get request.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public partial class ForgeScrollsDesignView : WindowBaseView {
	/// <summary>
	/// Widget names handed to m_ui_container.Prepare in view_init, before any of them is looked up
	/// by name.
	/// </summary>
	private static string[] needAddWidgetObj = new string[] {
		"scrolls_design_page",
		"scrolls_equip_list_panel",
		"scrolls_equip_list_root",
		"set_filter_root",
		"pos_sentry_widget",
	};

	private UIPlayTween m_play_tween = null;
	private TabGroup m_forge_scrolls_design_window_tab_group = new TabGroup();
	
	/// <summary>
	/// Calls SetScrollsEquipItem with a row transform and its index each time a row needs filling.
	/// </summary>
	private DynamicScrollObjList m_scrolls_equip_list_panel_inst = new DynamicScrollObjList();
	/// <summary>
	/// Holds the six position tabs, indices 0 through 5, each found under the name Util.AddParam(i)
	/// + "pos_tab_btn".
	/// </summary>
	private ButtonGroup m_equip_pos_btn_group = new ButtonGroup();

	/// <summary>
	/// Row index i of the dynamic list shows m_scrolls_equip_list[i], so this list and
	/// m_tran_name_list must keep the same count.
	/// </summary>
	private List<ScrollsEquipBrief> m_scrolls_equip_list = null;
	/// <summary>
	/// Keeps its last value when a later page update leaves out "is_filter".
	/// </summary>
	bool m_is_filter = false;

	string m_title_desc = string.Empty;
	/// <summary>
	/// Keyed by scroll id (m_sb.m_id); the value is a 1-based quality choice, so it is reduced by 1
	/// before indexing m_display_buff_list.
	/// </summary>
	Dictionary<int, int> m_select_quality_dic = new Dictionary<int, int> ();
	/// <summary>
	/// Keyed by scroll id; true means the row's requirement section is wanted.
	/// </summary>
	Dictionary<int, bool> m_require_display_dic = new Dictionary<int, bool> ();
	/// <summary>
	/// One name per list entry, all "scrolls_equip_item"; the dynamic list builds rows from these,
	/// and SetScrollsEquipItem only fills rows carrying this name.
	/// </summary>
	List<string> m_tran_name_list = new List<string>();

	public override void view_init(Hashtable hash_param) {
		base.view_init(hash_param);

		// 对象注册
		m_ui_container.Prepare(needAddWidgetObj);


		// The tween targets the window's own object, so Play(true) and Play(false) animate the
		// whole window.
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;
		
		m_forge_scrolls_design_window_tab_group.AddTab(m_ui_container["scrolls_design_page"].transform);

		m_scrolls_equip_list_panel_inst.Init (m_ui_container ["scrolls_equip_list_panel"].transform, m_ui_container ["scrolls_equip_list_root"].transform, this.SetScrollsEquipItem, DynamicScrollObjList.ScrollDirection.Vertical);
		m_equip_pos_btn_group.InitGroup ();
		// The bound is inclusive, so six buttons are registered.
		for (int i = 0; i <= 5; ++ i) {
			m_equip_pos_btn_group.AddButtonInGroup (m_ui_container ["scrolls_design_page"] [Util.AddParam(i) + "pos_tab_btn"].transform);
		}
	}

	public override IEnumerator view_open(Hashtable hash_param) {
		UiUtil.SetClickable(m_trans, true);
		
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		// Stored now and applied to the title label in SetScrollsDesignPage, which runs only after
		// the page data arrives.
		m_title_desc = (string)hash_param["title_desc"];

		// Waits one frame before asking for data.
		yield return 0;
		
		MsgManager.Broadcast(MsgHelper.Action("ForgeScrollsDesign", "action_scrolls_design_page"), hash_param);
	}

	public override IEnumerator view_close(Hashtable hash_param) {
		// The collider returned by SetClickable is enabled again right away.
		BoxCollider bc = UiUtil.SetClickable(this.transform, false);
		if (bc != null) {
			bc.enabled = true;
		}
		
		// Without a tween the window is hidden at once.
		if (m_play_tween != null) {
			m_play_tween.Play(false);
		}else {
			m_ui_container[m_trans].active = false;
		}
		
		// With no argument, every pending Invoke on this component is cancelled, including
		// UpdateScrollsDesignPage.
		this.CancelInvoke();
		
		yield break;
	}

	//
	//  scrolls_design_page begin..
	//
	public void view_scrolls_design_page(Hashtable hash_param) {
		SetScrollsDesignPage (hash_param);
	}

	private void SetScrollsDesignPage(Hashtable hash_param) {
		// Stops any pending UpdateScrollsDesignPage before the page is rebuilt.
		this.CancelInvoke ("UpdateScrollsDesignPage");


		m_forge_scrolls_design_window_tab_group.SetTab ("scrolls_design_page");

		if (hash_param.Contains ("is_filter")) {
			m_is_filter = (bool)hash_param["is_filter"];
		}

		// The sentry widget's position is expressed in the list root's space. With the filter row
		// shown, the list's bottom-right anchor moves to that height; without it, the anchor moves
		// 115 lower, so the list grows into the space. Example: local_pos.y = -400 gives -400 with
		// the filter and -515 without.
		Vector3 local_pos = UiUtil.GetLocalPostionByCommonRoot (m_ui_container ["pos_sentry_widget"].transform, m_ui_container ["scrolls_equip_list_root"].transform, m_ui_container ["scrolls_design_page"].transform);
		Vector3 widget_anchor_pos = m_ui_container["scrolls_equip_list_panel"]["bottom_right"].transform.localPosition;
		if (m_is_filter == true) {
			m_ui_container["set_filter_root"].active = true;
			widget_anchor_pos = new Vector3(widget_anchor_pos.x, local_pos.y, widget_anchor_pos.z);
		}else {
			m_ui_container["set_filter_root"].active = false;
			widget_anchor_pos = new Vector3(widget_anchor_pos.x, local_pos.y - 115, widget_anchor_pos.z);
		}
		m_ui_container["scrolls_equip_list_panel"]["bottom_right"].transform.localPosition = widget_anchor_pos;

		m_ui_container["window_top_root"]["title"].text = m_title_desc;

		// These three keys must be present: a missing list leaves null, and the Count loop below
		// throws.
		m_scrolls_equip_list = (List<ScrollsEquipBrief>)hash_param ["scrolls_equip_list"];
		m_select_quality_dic = (Dictionary<int, int>)hash_param ["select_quality_dic"];
		m_require_display_dic = (Dictionary<int, bool>)hash_param ["require_display_dic"];

		m_tran_name_list = new List<string> ();
		for (int i = 0; i < m_scrolls_equip_list.Count; ++i) {
			m_tran_name_list.Add ("scrolls_equip_item");
		}

		// Defaults to true when the caller leaves out "re_pos"; view_display_btn instead requires
		// the key.
		bool re_pos = hash_param.ContainsKey ("re_pos") ? (bool)hash_param ["re_pos"] : true;

		m_scrolls_equip_list_panel_inst.SetItemListByMaxIdx (m_tran_name_list, re_pos, false);

		// Shows the empty-state widget when the list has no entries.
		if (m_scrolls_equip_list.Count > 0) {
			m_ui_container ["non_scrolls_list_status"].active = false;
		} else {
			m_ui_container ["non_scrolls_list_status"].active = true;
		}

		// cur_select_pos is required and must lie in 0..5 to match a registered button name.
		int cur_select_pos = (int)hash_param ["cur_select_pos"];
		m_equip_pos_btn_group.ClickOnObject (m_ui_container ["scrolls_design_page"] [Util.AddParam(cur_select_pos) + "pos_tab_btn"].transform);
	}

	/// <summary>
	/// Only cancels itself when the page is inactive; otherwise it does nothing.
	/// </summary>
	private void UpdateScrollsDesignPage() {
		if (m_ui_container ["scrolls_design_page"].active == false) {
			this.CancelInvoke ("UpdateScrollsDesignPage");
			return;
		}
	}

	public void view_scrolls_design_page_back_btn(Hashtable hash_param) {

	}
	// 
	// scrolls_design_page end..
	//


	private void SetScrollNumInfo(Hashtable hash_param) {
		// scrolls_num is required; the label is visible only when the count is positive and the
		// FORGE_SCROLL_NUM config flag is true.
		int scrolls_num = (int)hash_param ["scrolls_num"];

		m_ui_container ["footer"] ["scroll_num_desc"].text = scrolls_num.ToString ();
		m_ui_container ["footer"] ["scroll_num_desc"].active = (scrolls_num > 0 && ConfigUtil.GetBoolField (ConfigType.FORGE_SCROLL_NUM) ? true : false);

		// The background is first shrunk so it does not widen the measured bounds, then resized to
		// the text width plus 5. Example: bounds 40 wide give a 45 × 34 background.
		m_ui_container ["footer"] ["scroll_num_desc"] ["bg"].tex_size = new Vector2 (15f, 34f);
		Bounds bd = NGUIMath.CalculateRelativeWidgetBounds (m_ui_container ["footer"] ["scroll_num_desc"].transform);
		m_ui_container ["footer"] ["scroll_num_desc"] ["bg"].tex_size = new Vector2 (bd.size.x + 5.0f, 34f);
	}

	// 装备列表
	private void SetScrollsEquipItem(Transform trans, int index) {
		if (trans.name == "scrolls_equip_item") {

			ScrollsEquipBrief scrolls_equip = m_scrolls_equip_list [index];
			m_ui_container [trans].transform.name = Util.AddParam (scrolls_equip.m_sb.m_id) + "scrolls_equip_item";


			// 基础信息
			Transform equip_base_root = m_ui_container [trans] ["equip_base_root"].transform;
			SetEquipBaseRoot (equip_base_root, scrolls_equip.m_sb, scrolls_equip.m_ge);
			 
			// buff 信息
			List<EquipBuffBrief> display_buff_list = scrolls_equip.m_display_buff_list [m_select_quality_dic [scrolls_equip.m_sb.m_id] - 1];
			Transform equip_buff_root = m_ui_container [trans] ["equip_buff_root"].transform;
			// Passes 0 when requirements are not met, which leaves the default title label in
			// SetEquipBuffRoot.
			int max_quality_idx = scrolls_equip.m_ge.m_is_meeted == true ? scrolls_equip.m_max_chance_index : 0;
			SetEquipBuffRoot (equip_buff_root, display_buff_list, max_quality_idx);

			// 品质选择
			Transform equip_quality_root = m_ui_container [trans] ["equip_quality_root"].transform;
			SetEquipQualityRoot (equip_quality_root, m_select_quality_dic [scrolls_equip.m_sb.m_id], scrolls_equip.m_forge_chance_list);

			// 展开状态
			Transform equip_forge_root = m_ui_container [trans] ["equip_forge_root"].transform;
			SetEquipForgeRoot (equip_forge_root, scrolls_equip.m_ge.m_is_meeted, m_require_display_dic [scrolls_equip.m_sb.m_id]);

			// 材料不足状态
			Transform equip_require_status_root = m_ui_container [trans] ["equip_require_status_root"].transform;
			SetEquipRequireStatusRoot (equip_require_status_root, scrolls_equip);

			// 材料需求列表
			Transform equip_require_root = m_ui_container [trans] ["equip_require_root"].transform;
			if (m_require_display_dic [scrolls_equip.m_sb.m_id] == true) {
				SetNormalRequireRoot (equip_require_root, scrolls_equip.m_ge.m_require_list, scrolls_equip.m_mat_list);
			}else {
				m_ui_container [equip_require_root].active = false;
			}

			// Order matters: the status root is placed below the base root first, and the buff
			// root is then placed below the already positioned status root, each 20 apart.
			UiUtil.SetWidgetUpDown (equip_base_root, equip_require_status_root, 20.0f);
			UiUtil.SetWidgetUpDown (equip_require_status_root, equip_buff_root, 20.0f);
			// item bg
			m_ui_container [trans] ["item_bg"].tex_size = new Vector2 (722, 10);
			Bounds bd = NGUIMath.CalculateRelativeWidgetBounds (trans);
			m_ui_container [trans] ["item_bg"].tex_size = new Vector2 (722, bd.size.y + 15);
		}
	}

	/// <summary>
	/// Fills the row header with icon, name, owned count, gem cost, part name and forge level.
	/// </summary>
	private void SetEquipBaseRoot(Transform equip_base_root, ScrollsBrief sb, GameEquipment ge) {
		m_ui_container [equip_base_root] ["equip_icon"].icon = sb.m_icon_name;
		m_ui_container [equip_base_root] ["name_desc"].text = sb.m_name;

		m_ui_container [equip_base_root] ["own_num_desc"].text = DocmData.GetEscLabel (38, Util.LongValueToCommaString(sb.m_own_num));
		m_ui_container [equip_base_root] ["lack_status"] ["cannot_get_status"].active = false;
		m_ui_container [equip_base_root] ["can_get_status"] ["gem_num_desc"].text = Util.LongValueToCommaString(sb.m_cost_gem);

		DocmBaseData.EquipmentParts part_data = new DocmBaseData.EquipmentParts ();
		// Looks up the part name by ge.m_pos; when the lookup fails, the label shows a text that
		// includes the position id.
		bool exist = DocmData.TryEquipmentPartsById (ge.m_pos, ref part_data);
		if (exist == true) {
			m_ui_container[equip_base_root]["pos_desc"].text = part_data.name;
		}else {
			m_ui_container[equip_base_root]["pos_desc"].text = "parts name : " + ge.m_pos + " not exist";
		}

		m_ui_container [equip_base_root]["forge_lv_desc"].text = DocmData.GetEscLabel(49356, ge.m_forge_level.ToString());
	}

	private void SetEquipForgeRoot(Transform equip_forge_root, bool can_forge, bool show_display) {
		m_ui_container [equip_forge_root].active = false;
	}

	private void SetEquipQualityRoot(Transform quality_root, int select_quality_index, List<float> forge_chance_list, bool set_size = true) {
		m_ui_container [quality_root].active = false;
	}

	/// <summary>
	/// The title shows label 49354 unless max_quality_idx &gt; 0, in which case it shows that
	/// quality's name. The quality-switch handler passes the 1-based selection here.
	/// </summary>
	private void SetEquipBuffRoot(Transform buff_root, List<EquipBuffBrief> equip_buff_list, int max_quality_idx) {


		Transform buff_cur_root = m_ui_container [buff_root] ["buff_title_item"].transform;
		m_ui_container [buff_cur_root] ["num_lb"].text = DocmData.GetLabel (49354);
		if (max_quality_idx > 0) {
			m_ui_container [buff_cur_root] ["num_lb"].text = EquipmentModel.GetEquipmentQualityName (max_quality_idx);
		}

		// A new instantiator builds one item per buff under buff_item_list_root on every call.
		ObjInstantian buff_item_instance = new ObjInstantian ();
		buff_item_instance.Init (m_ui_container [buff_root] ["buff_item_list_root"].transform, 0f, 0f, 1, false);
		List<Transform> buff_item_tran_list = new List<Transform> ();
		buff_item_instance.Instantiate (equip_buff_list.Count, ref buff_item_tran_list);

		for (int i = 0; i < equip_buff_list.Count; ++i) {
			Transform buff_item_tran = buff_item_tran_list [i];

			EquipBuffBrief equip_buff = equip_buff_list [i];

			m_ui_container [buff_item_tran] ["name_desc"].text = equip_buff.m_name;
			// When min and max differ, their descriptions are joined with "&" and passed to label
			// 143; equal values show a single description.
			if (equip_buff.m_min_num != equip_buff.m_max_num) {
				m_ui_container [buff_item_tran] ["num_desc"].text = DocmData.GetEscLabel(143, DataUtil.GetBuffNumDesc(equip_buff.m_id, equip_buff.m_type, equip_buff.m_min_num) + "&"
                    + DataUtil.GetBuffNumDesc(equip_buff.m_id, equip_buff.m_type, equip_buff.m_max_num));
			} else {
				m_ui_container [buff_item_tran] ["num_desc"].text = DataUtil.GetBuffNumDesc(equip_buff.m_id, equip_buff.m_type, equip_buff.m_min_num);
			}

			// Rows alternate using 1-based counting: i = 0 gets odd_bg and i = 1 gets even_bg.
			bool is_even = (i + 1) % 2 == 0;
			m_ui_container [buff_item_tran] ["even_bg"].active = is_even;
			m_ui_container [buff_item_tran] ["odd_bg"].active = !is_even;
		}
		// The big background height follows the item list with padding 10, and the title is then
		// placed above the item root.
		UiUtil.SetBackgroundHeight (m_ui_container [buff_root] ["buff_item_list_root"].transform, m_ui_container [buff_root] ["bg_big"].transform, 10);

		UiUtil.SetWidgetUpDown (m_ui_container [buff_root] ["buff_title_item"].transform, m_ui_container [buff_root] ["buff_item_root"].transform, 0f);
	}

	private void SetEquipRequireStatusRoot(Transform require_status_root, ScrollsEquipBrief scroll_brief) {
		TabGroupGameobject tgg = require_status_root.GetComponent<TabGroupGameobject> ();
		// Requirements met: category 0 shows the chance at m_max_chance_index with the quality
		// name, and other categories show only the index.
		if (scroll_brief.m_ge.m_is_meeted == true) {
			tgg.SetTab ("can_forge_status");
			int max_idx = scroll_brief.m_max_chance_index;
			if (scroll_brief.m_ge.m_category == 0) {
				string per_str = scroll_brief.m_forge_chance_list [scroll_brief.m_max_chance_index].ToString ();
				m_ui_container [require_status_root] ["max_quality_lb"].text = DocmData.GetEscLabel (49357, per_str + "&" + EquipmentModel.GetEquipmentQualityName(max_idx));
			} else {
				m_ui_container [require_status_root] ["max_quality_lb"].text = DocmData.GetEscLabel (49441, max_idx.ToString ());
			}
		} else {
			// The dragon level is checked first, then materials for category 0, or soul before
			// fragment otherwise. If none of these fails, no SetTab call happens and the earlier
			// tab stays.
			if (scroll_brief.m_ge.m_is_dragon_lv_meeted == false) {
				tgg.SetTab ("dragon_lv_not_meet_status");
				m_ui_container [require_status_root] ["dragon_lv_not_meet_status"].text = DocmData.GetEscLabel (49360, scroll_brief.m_ge.m_forge_level.ToString ());
			} else {
				if (scroll_brief.m_ge.m_category == 0) {
					if (scroll_brief.m_ge.m_is_mat_meeted == false) {
						tgg.SetTab ("lack_material_status");
					}
				}else {
					if (scroll_brief.m_ge.m_is_soul_meeted == false) {
						tgg.SetTab ("lack_soul_status");
					}else if (scroll_brief.m_ge.m_is_fragment_meeted == false) {
						tgg.SetTab ("lack_fragment_status");
					}
				}
			}
		}
	}

	private void SetNormalRequireRoot(Transform require_root, List<Requirement> require_list, List<Matter> mat_list) {
		m_ui_container [require_root].active = false;
	}



	//
	// 详情按钮
	//
	public void view_scrolls_detail_btn(Hashtable hash_param) {
		
	}

	// 合成按钮
	private void view_get_scrolls_btn(Hashtable map) {
		SetBtnGrayRequest (map);
	}

	/// <summary>
	/// Step 0 grays the list, hides the button and opens the mask with the button's screen
	/// position, bounds and camera. Step 1 restores the colors, shows the button and closes the
	/// mask. Other step values do nothing.
	/// </summary>
	private void SetBtnGrayRequest(Hashtable map) {
		int request_step = (int)map ["request_step"];
		Transform get_scroll_btn = (Transform)map ["button"];

		if (request_step == 0) {
			// The true argument also collects components on inactive children.
			RestoreGrayColor[] res = m_ui_container["scrolls_equip_list_root"].transform.GetComponentsInChildren<RestoreGrayColor>(true);
			foreach (RestoreGrayColor rgc in res) {
				rgc.SetGray();
			}

			Hashtable param = new Hashtable();
			Camera cur_camera = Util.FindListCamera(get_scroll_btn);
			Vector3 cur_screen_pos = ((Camera)cur_camera).WorldToScreenPoint(get_scroll_btn.position);
			
			param.Add("status", 2);
			param.Add("button", (object)get_scroll_btn);
			param.Add("bounds", NGUIMath.CalculateRelativeWidgetBounds(get_scroll_btn));
			param.Add("screen_pos", cur_screen_pos);
			param.Add("camera", cur_camera);
			
			m_ui_container [get_scroll_btn].active = false;
			MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), param);

		} else if (request_step == 1) {
			RestoreGrayColor[] res = m_ui_container["scrolls_equip_list_root"].transform.GetComponentsInChildren<RestoreGrayColor>(true);
			foreach (RestoreGrayColor rgc in res) {
				rgc.Reset();
			}
			
			m_ui_container[get_scroll_btn].active = true;
			
			MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);
		}
	}

	private void SetBuffItem(Transform trans, int index) {
		m_ui_container [trans] ["name_desc"].text = "name_desc";
		m_ui_container [trans] ["num_desc"].text = "num_desc";
	}

	// 材料品质切换
	public void view__d_equip_item_quality_btn(Hashtable hash_param) {
		m_select_quality_dic = (Dictionary<int, int>)hash_param ["select_quality_dic"];
		ScrollsEquipBrief scrolls_equip_brief = (ScrollsEquipBrief)hash_param ["scrolls_equip_brief"];
		Transform cur_a_trans = (Transform)hash_param ["trans"];

		List<EquipBuffBrief> display_buff_list = scrolls_equip_brief.m_display_buff_list [m_select_quality_dic [scrolls_equip_brief.m_sb.m_id] - 1];
		Transform equip_buff_root = m_ui_container [cur_a_trans] ["equip_buff_root"].transform;
		SetEquipBuffRoot (equip_buff_root, display_buff_list, m_select_quality_dic [scrolls_equip_brief.m_sb.m_id]);

		Transform equip_quality_root = m_ui_container [cur_a_trans] ["equip_quality_root"].transform;
		SetEquipQualityRoot (equip_quality_root, m_select_quality_dic [scrolls_equip_brief.m_sb.m_id], scrolls_equip_brief.m_forge_chance_list, false);
	}

	/// <summary>
	/// Replaces the display dictionary and refreshes the whole list with the existing name list;
	/// "re_pos" is required here.
	/// </summary>
	public void view_display_btn(Hashtable hash_param) {
		m_require_display_dic = (Dictionary<int, bool>)hash_param ["require_display_dic"];
		bool re_pos = (bool)hash_param ["re_pos"];

		m_scrolls_equip_list_panel_inst.SetItemListByMaxIdx (m_tran_name_list, re_pos, false);
		
	}

	// 材料需求
	private void SetRequireItem(Transform trans, int index) {
		m_ui_container [trans] ["icon"].icon = "test";
		m_ui_container [trans] ["name_desc"].text = "name_desc";
		m_ui_container [trans] ["guide_btn"] ["desc"].text = "desc";
		m_ui_container [trans] ["matter_status"] ["quality_icon"].icon = "test";
	}

	public void view_guide_btn(Hashtable hash_param) {
		
	}

	public void view_scrolls_design_help_btn(Hashtable hash_param) {

	}

	public void view_scrolls_bag_btn(Hashtable hash_param) {


	}
}
