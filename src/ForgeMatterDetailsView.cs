/*
 * View for the forge matter details popup, with two tabbed pages: a material page and a crystal
 * soul parts page. view_open reads "page_state" and "cur_mat" from the controller's parameters,
 * switches tab and fills the page. Both pages share CheckSell, which shows or hides the sell area
 * and resizes the backgrounds of both pages at once. The crystal page also builds a vertical
 * scroll list: a title row, the matter's buffs, and for crystals one section per crystal suit,
 * with each row placed under the one before it. Each page copies the matter into m_cur_mat before
 * any helper reads it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForgeMatterDetailsView : WindowBaseView
{
	//======================
	// Mono
	
	//======================
	// Interface
	public override void view_init( Hashtable hash_param ) {
		base.view_init(hash_param);
		// Prepare receives needAddWidgetObj, the two page names that the tabs and the lookups
		// below index.
		m_ui_container.Prepare(needAddWidgetObj);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		// The tabs are registered here and later selected by name through SetTab.
		m_forge_ingredient_details_tab_group.AddTab(m_ui_container ["material_detail_page"].transform);
		m_forge_ingredient_details_tab_group.AddTab(m_ui_container ["crystal_soul_parts_detail_page"].transform);

		// Two row templates are set up: position 0 is the title row and position 1 is the buff
		// row. The GopInstantiate calls below pass 0 when building titles and 1 when building buff
		// lines.
		List<InstantianObjList.Item> buff_item_data = new List<InstantianObjList.Item> ();
		buff_item_data.Add (new InstantianObjList.Item () {
			m_name = "matter_buff_title", m_line_num = 1
		});
		buff_item_data.Add (new InstantianObjList.Item () {
			m_name = "matter_buff_item", m_line_num = 1
		});

		// Rows are laid out under matter_buff_root inside matter_buff_panel and scroll vertically.
		m_matter_buff_panel_obj.Init (m_ui_container["matter_buff_panel"].transform, m_ui_container ["matter_buff_root"].transform, buff_item_data, InstantianObjList.ScrollDirection.Vertical, true, 1);
	} // view_init
	
	public override IEnumerator view_open( Hashtable hash_param ) {
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		// The unboxing cast needs "page_state" to be present. Any state other than Material or
		// CrystalSoulParts, such as CrystalSuit, leaves both pages unfilled.
		ForgeMatterDetailsPageState page_state = (ForgeMatterDetailsPageState)hash_param ["page_state"];
		switch (page_state) {
		case ForgeMatterDetailsPageState.Material:
			SetMaterialDetailPage (hash_param);
			break;
		case ForgeMatterDetailsPageState.CrystalSoulParts:
			SetCrystalSoulPartsDetailPage (hash_param);
			break;
		} // switch
		yield break;
	} // view_open
	
	public override IEnumerator view_close( Hashtable hash_param ) {
		BoxCollider m_p = UiUtil.SetClickable(transform, false);
		if (m_p != null) {
			m_p.enabled = true;
		} // if

		// With a tween the window is hidden by playing the tween backwards; without one it is
		// deactivated at once.
		if (m_play_tween != null) {
			m_play_tween.Play(false);
		} else {
			m_ui_container[m_trans].active = false;
		} // esle
		yield break;
	} // view_close
	
	//======================
	// Method
	// Material detail page
	private void SetMaterialDetailPage( Hashtable hash_param ) {
		// Cancels any repeating update left from an earlier open before the page is rebuilt.
		CancelInvoke ("UpdateMaterialDetailPage");
		
		m_forge_ingredient_details_tab_group.SetTab ("material_detail_page");

		m_cur_mat = (Matter)hash_param ["cur_mat"];

		m_ui_container ["material_detail_page"] ["material_title_desc"].text = GetMatterTypeName (m_cur_mat);

		SetMaterialBaseInfoRoot (hash_param);
	} // SetMaterialDetailPage

	/// <summary>
	/// Stops its own repeating call once the material page is no longer active.
	/// </summary>
	private void UpdateMaterialDetailPage() {
		if (!m_ui_container ["material_detail_page"].active) {
			CancelInvoke ("UpdateMaterialDetailPage");
			return;
		} // if
	} // UpdateMaterialDetailPage

	public void view_close_btn( Hashtable hash_param ) {
		
	} // view_close_btn

	private void SetMaterialBaseInfoRoot( Hashtable hash_param ) {
		m_ui_container ["material_base_info_root"] ["material_info"] ["icon"].icon = m_cur_mat.m_icon_name;
		m_ui_container ["material_base_info_root"] ["material_info"] ["quality_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, m_cur_mat.m_level);

		m_ui_container ["material_base_info_root"] ["name_desc"].text = DocmData.GetEscLabel (43, m_cur_mat.m_level.ToString () + "&" + m_cur_mat.m_name);
		m_ui_container ["material_base_info_root"] ["desc"].text = m_cur_mat.m_desc;

		List<Reward> reward_list = new List<Reward> ();
		EquipData.Matter mat = new EquipData.Matter ();
		// The reward list stays empty when the material has no static data entry.
		if (EquipData.TryMaterialById (m_cur_mat.m_id, ref mat)) {
			reward_list = DataUtil.ParseRewardList(mat.d);
		} // if
		// Dismantling is offered only above white quality and when it yields at least one reward.
		// A white-quality matter, or one with an empty reward list, shows the other button.
		if (m_cur_mat.m_level > (int)EquipData.qua_type.white && reward_list.Count > 0) {
			m_ui_container ["material_base_info_root"] ["can_dismantle_btn"].SetTab ();
		} else {
			m_ui_container ["material_base_info_root"] ["cant_dismantle_btn"].SetTab ();
		} // else

		// CheckSell reads m_cur_mat, which the caller has already set.
		CheckSell ();
	} // SetMaterialBaseInfoRoot

	/// <summary>
	/// Maps the matter type to a title label. Types 0, 1 and 2 each have one label, type 3 picks
	/// one of two labels by crystal type (0 or any other value), and any other type gives an empty
	/// string.
	/// </summary>
	private string GetMatterTypeName(Matter mat){
		string name = string.Empty;
		switch(mat.m_matter_type){
		case 0:
			name = DocmData.GetLabel(49202);
			break;
		case 3:
			if(mat.m_crystal_type == 0){
				name = DocmData.GetLabel(49200);
			}else{
				name = DocmData.GetLabel(49201);
			}
			break;
		case 2:
			name = DocmData.GetLabel(49199);
			break;
		case 1:
			name = DocmData.GetLabel(49198);
			break;
		default:
			name = string.Empty;
			break;
		} // switch
		return name;
	} // GetMatterTypeName

	// Crystal soul parts detail page
	private void SetCrystalSoulPartsDetailPage( Hashtable hash_param ) {
		// An earlier repeating update is cancelled so that the InvokeRepeating at the end does not
		// stack a second one on each open.
		CancelInvoke ("UpdateCrystalSoulPartsDetailPage");
		
		m_forge_ingredient_details_tab_group.SetTab ("crystal_soul_parts_detail_page");

		m_cur_mat = (Matter)hash_param ["cur_mat"];

		m_ui_container ["crystal_soul_parts_detail_page"] ["matter_title_desc"].text = GetMatterTypeName (m_cur_mat);
		
		SetMatterBaseInfoRoot (hash_param);

		SetMatterBuffScroll ();

		// Starts a check that runs once a second after a one-second delay; it stops itself when
		// the page goes inactive.
		InvokeRepeating ("UpdateCrystalSoulPartsDetailPage", 1, 1);
	} // SetCrystalSoulPartsDetailPage
	
	private void UpdateCrystalSoulPartsDetailPage() {
		if (!m_ui_container ["crystal_soul_parts_detail_page"].active) {
			CancelInvoke ("UpdateCrystalSoulPartsDetailPage");
			return;
		} // if
	} // UpdateCrystalSoulPartsDetailPage
	
	/// <summary>
	/// Fills the same fields as the material page's base info, without the dismantle buttons.
	/// </summary>
	private void SetMatterBaseInfoRoot( Hashtable hash_param ) {
		m_ui_container ["matter_base_info_root"] ["matter_info"] ["icon"].icon = m_cur_mat.m_icon_name;
		m_ui_container ["matter_base_info_root"] ["matter_info"] ["quality_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EQUIPMENT_QUALITY, m_cur_mat.m_level);

		m_ui_container ["matter_base_info_root"] ["name_desc"].text = DocmData.GetEscLabel (43, m_cur_mat.m_level.ToString () + "&" + m_cur_mat.m_name);
		m_ui_container ["matter_base_info_root"] ["desc"].text = m_cur_mat.m_desc;

		CheckSell ();
	} // SetMatterBaseInfoRoot

	private void CheckSell(){
		// One flag sets the sell areas and sizes on both pages, whichever page is showing.
		bool can_sell = m_cur_mat.IsCanSell ();

		m_ui_container ["material_detail_page"] ["material_base_info_root"] ["sell_root"].active = can_sell;
		// Background heights grow with the sell area: 470 and 475 instead of 420 and 425 on the
		// material page. The widths stay at 624 and 644.
		m_ui_container ["material_detail_page"] ["center_root"] ["frame_front_bg_root"].widget_size = new Vector2 (624f, (can_sell ? 470 : 420));
		m_ui_container ["material_detail_page"] ["center_root"] ["big_bg"].widget_size = new Vector2 (644f, (can_sell ? 475 : 425));

		m_ui_container ["crystal_soul_parts_detail_page"] ["pop_window_frame"] ["sell_root"].active = can_sell;
		// On the crystal page the heights become 725 and 730 instead of 580 and 585.
		m_ui_container ["crystal_soul_parts_detail_page"] ["center_root"] ["frame_front_bg_root"].widget_size = new Vector2(624, (can_sell? 725 : 580));
		m_ui_container ["crystal_soul_parts_detail_page"] ["center_root"] ["big_bg"].widget_size = new Vector2(644, (can_sell? 730 : 585));

		// Only the crystal page's sell text is filled here. For example, price 30 and 5 items give
		// 150, passed with the name and count as "&"-joined label parameters.
		if (can_sell) {
			long total_price = m_cur_mat.m_npc_price * m_cur_mat.m_num;
			string p_content = DocmData.GetEscLabel (49491, m_cur_mat.m_name + "&" + m_cur_mat.m_num + "&" + Util.LongValueToCommaString (total_price));
			m_ui_container ["crystal_soul_parts_detail_page"] ["pop_window_frame"] ["sell_root"] ["sell_desc"].text = p_content;
		}
	} // CheckSell

	/// <summary>
	/// Fills one row for the buff at index in m_cur_mat.m_ebb_list, so index must fall within that
	/// list.
	/// </summary>
	private void SetMatterBuffItem( Transform trans, int index ) {
		EquipBuffBrief buff = m_cur_mat.m_ebb_list [index];
		
		// name_desc
		m_ui_container [trans] ["name_desc"].text = buff.m_name;

		// num_desc
		if (m_cur_mat.m_matter_type == (int)MATTER_TYPE.MATERIAL || m_cur_mat.m_matter_type == (int)MATTER_TYPE.FRAGMENT) {
			m_ui_container [trans] ["num_desc"].text = DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_min_num) + "~" + DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_max_num);
		} else {
			m_ui_container [trans] ["num_desc"].text = DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_min_num);
		} // else

		float name_desc_x = m_ui_container [trans] ["name_desc"].transform.localPosition.x;
		float num_desc_x = m_ui_container [trans] ["num_desc"].transform.localPosition.x;
		float num_desc_width = NGUIMath.CalculateRelativeWidgetBounds (m_ui_container [trans] ["num_desc"].transform).size.x;
		// The name label gets the space left between the two labels. With name_desc at x -200,
		// num_desc at x 250 and num_desc 100 wide, the width is 250 - (-200) - 100 = 350.
		float name_desc_width = num_desc_x - name_desc_x - num_desc_width;
		m_ui_container [trans] ["name_desc"].widget_size = new Vector2 (name_desc_width, m_ui_container [trans] ["name_desc"].widget_size.y);
	} // SetMatterBuffItem

	private void SetMatterBuffScroll() {
		List<Transform> trans_list = new List<Transform> ();
		Transform cur_trans = null;
		Transform prev_trans = null;
		
		List<EquipBuffBrief> buff_list = m_cur_mat.m_ebb_list;

			trans_list = new List<Transform>();
			// The title row is created first and becomes the first prev_trans, so every later row
			// is chained under it with SetWidgetUpDown.
			m_matter_buff_panel_obj.GopInstantiate (1, ref trans_list, 0, true, true);
			cur_trans = trans_list [0];
			prev_trans = trans_list [0];

			// mat_name
			m_ui_container [cur_trans] ["boost_lb"].text = DocmData.GetLabel(49353);

			// quality_desc
			m_ui_container [cur_trans] ["quality_desc"].active = true;

			// suit boost detail btn
			m_ui_container [cur_trans] ["suit_boost_detail_btn"].active = false;

			// quality_name
			m_ui_container [cur_trans] ["quality_desc"].text = EquipmentModel.GetEquipmentQualityName(m_cur_mat.m_level);

			// With no buffs, the matter section is just the title row, with no padding row after
			// it.
			if (buff_list.Count > 0) {
				// The buff rows go below the title row (false, as InstantianObjList's flag
				// defaults to true).
				m_matter_buff_panel_obj.GopInstantiate (1, ref trans_list, 1, false);
				EquipBuffBrief buff = buff_list [0];
				
				// name_desc
				m_ui_container [trans_list [0]] ["name_desc"].labelStyle = LabelStyle.Brown24N;
				// The first buff row gets a fixed name width of 450; the rows after it keep the
				// template's width.
				m_ui_container [trans_list [0]] ["name_desc"].widget_size = new Vector2 (450, m_ui_container [trans_list [0]] ["name_desc"].widget_size.y);
				m_ui_container [trans_list [0]] ["name_desc"].text = buff.m_name;
				
				// num_desc
				if (m_cur_mat.m_matter_type == (int)MATTER_TYPE.MATERIAL || m_cur_mat.m_matter_type == (int)MATTER_TYPE.FRAGMENT) {
					m_ui_container [trans_list [0]] ["num_desc"].text = DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_min_num) + "~" + DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_max_num);
				} else {
					m_ui_container [trans_list [0]] ["num_desc"].text = DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_min_num);
				} // else

				
				if (prev_trans != null) {
					UiUtil.SetWidgetUpDown (prev_trans, trans_list [0]);
				} // if
				prev_trans = trans_list [0];

				// The remaining buffs are created in one call, so trans_list index i - 1 holds
				// buff i.
				if (buff_list.Count > 1) {
					trans_list = new List<Transform> ();
					m_matter_buff_panel_obj.GopInstantiate (buff_list.Count - 1, ref trans_list, 1, false);

					for (int i = 1, j = buff_list.Count; i < j; i++) {
						buff = buff_list [i];
						
						// name_desc
						m_ui_container [trans_list [i - 1]] ["name_desc"].labelStyle = LabelStyle.Brown24N;
						m_ui_container [trans_list [i - 1]] ["name_desc"].text = buff.m_name;
						
						// num_desc
						if (m_cur_mat.m_matter_type == (int)MATTER_TYPE.MATERIAL || m_cur_mat.m_matter_type == (int)MATTER_TYPE.FRAGMENT) {
							m_ui_container [trans_list [i - 1]] ["num_desc"].text = DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_min_num) + "~" + DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_max_num);
						} else {
							m_ui_container [trans_list [i - 1]] ["num_desc"].text = DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, buff.m_min_num);
						} // else
						
						
						if (prev_trans != null) {
							UiUtil.SetWidgetUpDown (prev_trans, trans_list [i - 1]);
						} // if
						prev_trans = trans_list [i - 1];
					} // for
				} // if

				// A single buff gets a blank row after it, so a matter with buffs always shows at
				// least two lines under its title.
				if (buff_list.Count < 2) {
					trans_list = new List<Transform>();
					m_matter_buff_panel_obj.GopInstantiate (1, ref trans_list, 1, false);
					
					// name_desc
					m_ui_container [trans_list [0]] ["name_desc"].text = string.Empty;
					
					// num_desc
					m_ui_container [trans_list [0]] ["num_desc"].text = string.Empty;
					
					if (prev_trans != null) {
						UiUtil.SetWidgetUpDown (prev_trans, trans_list [0]);
					} // if
					prev_trans = trans_list [0];
				} // if
			} // if

			// Crystal suits are listed when the matter type is CRYSTAL or m_type is 4; otherwise
			// the list ends after the matter's own buffs.
			if (m_cur_mat.m_matter_type == (int)MATTER_TYPE.CRYSTAL || m_cur_mat.m_type == 4) { //Crystals
				// Below level 6 the suit sections are left out, and the list keeps only the rows
				// built above.
				if( m_cur_mat.m_level < 6){
					Debug.LogError("[SetMatterBuffScroll] Selected crystal lv is < "+6);
					return;
				} // if
				
				List<CrystalSuit> crystal_suits = CrystalSuitModel.GetCrystalSuitsByCrystal (m_cur_mat);
				if (crystal_suits == null || crystal_suits.Count <= 0) {
					Debug.LogError ("[SetMatterBuffScroll] Did not find crystal suits.");
					return;
				} // if

				// Each suit adds a title row from template 0 with its name, showing its detail
				// button in place of the quality text, and then adds its buff lines.
				for(int i = 0, j = crystal_suits.Count; i < j; i++){
					CrystalSuit crystal_suit =  crystal_suits[i];

					// suit title
					// mat_name
					trans_list = new List<Transform>();
					m_matter_buff_panel_obj.GopInstantiate (1, ref trans_list, 0);
					if (prev_trans != null) {
						UiUtil.SetWidgetUpDown (prev_trans, trans_list [0]);
					} // if
					prev_trans = trans_list [0];
					
					m_ui_container [trans_list [0]] ["boost_lb"].text = DocmData.GetEscLabel(49559, crystal_suit.m_name);
					
					// quality_desc
					m_ui_container [prev_trans] ["quality_desc"].active = false;
					
					// suit boost detail btn
					m_ui_container [prev_trans] ["suit_boost_detail_btn"].active = true;
					// The suit id and matter level are written into the button's child name;
					// action__d__d_suit_boost_detail_btn in the controller parses them back to
					// find the suit.
					m_ui_container [prev_trans] ["suit_boost_detail_btn"].transform.GetChild(0).name = Util.AddParam(crystal_suit.m_id)+Util.AddParam(m_cur_mat.m_level) + "suit_boost_detail_btn";
					trans_list = new List<Transform>();
					// An unlocked suit lists every suit buff with its value, at a name width of
					// 440. A locked suit shows one red line with the required value and research
					// name of its first requirement.
					if(!crystal_suit.locked){
						m_matter_buff_panel_obj.GopInstantiate (crystal_suit.m_buff_list.Count, ref trans_list, 1);
						Debug.LogError("[ForgePackView] suit buff generated: "+ trans_list.Count);
						for(int k = 0; k < crystal_suit.m_buff_list.Count; k++){
							BuffReward buff = crystal_suit.m_buff_list[k];

							m_ui_container[trans_list[k]]["name_desc"].widget_size = new Vector2(440, m_ui_container[trans_list[k]]["name_desc"].widget_size.y);
							m_ui_container[trans_list[k]]["name_desc"].text = buff.m_name;
							m_ui_container[trans_list[k]]["name_desc"].labelStyle = LabelStyle.Brown24N;
							m_ui_container[trans_list[k]]["num_desc"].text = DataUtil.GetBuffNumDesc(buff.m_id, buff.m_type, (int)buff.m_val);
							
							if (prev_trans != null) {
								UiUtil.SetWidgetUpDown (prev_trans, trans_list [k]);
							} // if
							prev_trans = trans_list [k];
						}
					}else{ //locked
						m_matter_buff_panel_obj.GopInstantiate(1, ref trans_list, 1);

						DocmBaseData.Research research = new DocmBaseData.Research();
						// Only the first entry of m_require_list is used, so that list needs at
						// least one entry. A fallback text replaces the research name when the
						// lookup fails.
						if( !DocmData.TryGetResearchById(crystal_suit.m_require_list[0].m_id, ref research) ) {
							research.name = "Research name not found: "+crystal_suit.m_require_list[0].m_id;
						} // if

						string p_research_need = DocmData.GetEscLabel (49569, crystal_suit.m_require_list[0].m_require + "&" + research.name);
						
						m_ui_container [trans_list [0]] ["name_desc"].widget_size = new Vector2 (540, m_ui_container [trans_list [0]] ["name_desc"].widget_size.y);
						m_ui_container [trans_list [0]] ["name_desc"].text = p_research_need;
						m_ui_container [trans_list [0]] ["name_desc"].labelStyle = LabelStyle.Red22N;
						m_ui_container [trans_list [0]] ["num_desc"].text = string.Empty;
						
						if (prev_trans != null) {
							UiUtil.SetWidgetUpDown (prev_trans, trans_list [0]);
						} // if
						prev_trans = trans_list [0];
					} //else
				} //for
			} else {
				Debug.LogError ("[SetMatterBuffScroll] Selected item is not crystal, type: " + m_cur_mat.m_matter_type);
			} // else
	} // SetMatterBuffScroll
	
	//======================
	// Field
	// Model

	// View
	private UIPlayTween m_play_tween;

	// Control
	private TabGroup m_forge_ingredient_details_tab_group = new TabGroup();
	/// <summary>
	/// Scroll list of title and buff rows, set up in view_init.
	/// </summary>
	private InstantianObjList m_matter_buff_panel_obj = new InstantianObjList();
	/// <summary>
	/// Page names passed to m_ui_container.Prepare in view_init.
	/// </summary>
	private static string[] needAddWidgetObj = new string[]
		{"material_detail_page","crystal_soul_parts_detail_page"};
	
	// Custom
	private Matter m_cur_mat = new Matter();
} // ForgeMatterDetailsView
