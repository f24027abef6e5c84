/*
 * Shows a scrollable mail list, fills pooled rows as they scroll into view, and runs an edit mode
 * in which rows slide right and can be selected one at a time or all at once. view_open and
 * view_mail_readed_btn take a DetailMailList from the map, refresh counts and titles, and set the
 * row count, after which InstantianObjList calls SetMailValue for each visible row. Each filled
 * row is kept in m_last_exist_list so that edit, done and select-all can restyle rows already on
 * screen. Selection is kept as mail ids, so rows filled later still show their marks. Dragging
 * past the bottom broadcasts a request for more mail, and view_add_more_mail_item takes the longer
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MailListInfoView : WindowBaseView
{
	private UIPlayTween m_play_tween;

	private MainMailList m_mail_list;
	private DetailMailList m_detail_mail_list;
	private List<MailDetail> m_mail_detail_list;
	private TabGroup mail_undeit_status_tab_group = new TabGroup();
	private TabGroup have_mail_status_group = new TabGroup();
	private TabGroup select_all_click_status_group = new TabGroup();
	private TabGroup mail_footer_tab_group = new TabGroup();
	private TabGroup mail_unread_status_tab_group = new TabGroup();
	private TabGroup m_mail_content_status_tab_group = new TabGroup();
	/// <summary>
	/// Pooled vertical list that reuses row transforms and calls SetMailValue with a row and its
	/// data index.
	/// </summary>
	private InstantianObjList m_mail_item = new InstantianObjList();
	/// <summary>
	/// Ids of selected mails. Cleared on open, edit and done; select-all fills it with every loaded
	/// id, and SetMailValue reads it to restore marks on reused rows.
	/// </summary>
	private List<long> m_has_select_mail_list = new List<long>();
	/// <summary>
	/// True only while every loaded mail is selected. Toggled by the select-all button and by
	/// single clicks, and read when more mail loads.
	/// </summary>
	private bool is_all_select;
	private bool m_translate_turn_on = false;
	/// <summary>
	/// Every row transform SetMailValue has filled, with no duplicates. Loops that restyle visible
	/// rows walk this list.
	/// </summary>
	private List<Transform> m_last_exist_list = new List<Transform> ();

	private CameraView m_camera_view = null;
	/// <summary>
	/// Read by SetMailValue and SetMailItemEditStatus so that rows filled during edit mode appear
	/// already shifted and marked.
	/// </summary>
	private bool is_in_edit = false;

	private static Callback ite;

	public MailListInfoView()
	{
	}
	
	public override void view_init(Hashtable map)
	{		
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_ui_container.Prepare(new string[]{
			"mail_list_page","mail_page_tab_root","have_mail_status","no_mail_status","mail_list_panel","mail_item_list",
			"mail_list_item","item_edit_mail_status_root", "edit_mail_status",string.Empty,"not_edit_status","item_move_root",
			"unread_status_root","no_unread_status","have_unread_status","have_no_num_status","mail_tab_root","mail_edit_tab",
			"mail_unedit_tab"});
		mail_unread_status_tab_group.AddTab(m_ui_container["mail_list_page"]["no_unread_status"].transform);
		mail_unread_status_tab_group.AddTab(m_ui_container["mail_list_page"]["have_unread_status"].transform);
		have_mail_status_group.AddTab(m_ui_container["mail_list_page"]["have_mail_status"].transform);
		have_mail_status_group.AddTab(m_ui_container["mail_list_page"]["no_mail_status"].transform);
		select_all_click_status_group.AddTab(m_ui_container["mail_list_page"]["choice_all_unselect_bg"].transform);
		select_all_click_status_group.AddTab(m_ui_container["mail_list_page"]["choice_all_selected_bg"].transform);
		mail_footer_tab_group.AddTab(m_ui_container["mail_list_page"]["mail_edit_tab"].transform);
		mail_footer_tab_group.AddTab(m_ui_container["mail_list_page"]["mail_unedit_tab"].transform);

		// Binds the scroll panel to the item template as a vertical list.
		m_mail_item.Init(m_ui_container["mail_list_page"]["mail_list_panel"].transform,m_ui_container["mail_list_page"]["mail_item_list"].transform,null,138, 0, 1, InstantianObjList.ScrollDirection.Vertical, false);
		// SetMailValue becomes the fill callback for each row the list shows or reuses.
		m_mail_item.SetDynamic(SetMailValue);
		// AddMoreMailItem runs when the list is dragged past its bottom.
		m_mail_item.SetDragBottomCallback(AddMoreMailItem, 50);
		// MailDragStatus and MailReleaseStatus swap the footer hint text while the bottom is being
		// dragged.
		m_mail_item.SetDragReleaseBottom (MailDragStatus, MailReleaseStatus, 50, null, null);
	}
	
	/// <summary>
	/// The map must hold "mail_type" (int), "detail_mail_list" and "re_pos" (bool). The unboxing
	/// casts throw if a key is missing or has another type.
	/// </summary>
	public override IEnumerator view_open(Hashtable map)
	{
		// Every open starts outside edit mode with nothing selected, so selection never carries
		// over from an earlier open.
		is_in_edit = false;
		Util.SetActive(m_trans, true);
		m_play_tween.Play(true);
		m_translate_turn_on = ConfigUtil.GetBoolField (ConfigType.TRANSLATE);
		m_has_select_mail_list.Clear ();
		is_all_select = false;
		int mail_type = (int)map["mail_type"];
		m_detail_mail_list = (DetailMailList)map ["detail_mail_list"];
		bool re_pos = (bool)map ["re_pos"];
		m_mail_detail_list = m_detail_mail_list.m_mail_detail_list;
		int mail_sum = m_detail_mail_list.m_mail_sum;
		int unread_number = m_detail_mail_list.m_unread_num;
		// An empty mailbox (sum 0) shows the empty panel in place of the list.
		if (mail_sum == 0) {
			have_mail_status_group.SetTab (m_ui_container ["mail_list_page"] ["no_mail_status"].transform);
		} else {
			have_mail_status_group.SetTab (m_ui_container ["mail_list_page"] ["have_mail_status"].transform);
		}
		mail_footer_tab_group.SetTab (m_ui_container ["mail_unedit_tab"].transform);
		// Mail type 1 gives the write button a different label from every other type.
		if (mail_type == 1) {
			m_ui_container ["mail_list_page"] ["write_btn"] ["lb"].text = DocmData.GetLabel (46042);
		} else {
			m_ui_container ["mail_list_page"] ["write_btn"] ["lb"].text = DocmData.GetLabel (46024);
		}
		// The same total and unread counts go into both footer tabs, so switching tabs later needs
		// no new text.
		m_ui_container ["mail_list_page"] ["mail_unedit_tab"] ["total_message_desc"].text = DocmData.GetEscLabel (46036, mail_sum.ToString ());
		m_ui_container ["mail_list_page"] ["mail_unedit_tab"] ["new_message_desc"].text = DocmData.GetEscLabel (46023, unread_number.ToString ());
		m_ui_container ["mail_list_page"] ["mail_edit_tab"] ["edit_total_message_desc"].text = DocmData.GetEscLabel (46036, mail_sum.ToString ());
		m_ui_container ["mail_list_page"] ["mail_edit_tab"] ["edit_new_message_desc"].text = DocmData.GetEscLabel (46023, unread_number.ToString ());
		m_ui_container ["mail_list_page"] ["mail_page_title"].text = m_detail_mail_list.m_title_name;
		m_ui_container ["mail_list_page"] ["drag_item"] ["drag_desc"].text = DocmData.GetLabel (38166);
		// Row count is the number of loaded mails, not m_mail_sum; more rows arrive through
		// view_add_more_mail_item.
		m_mail_item.SetLayerMaxIdx (m_mail_detail_list.Count, re_pos, false);
		yield break;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		if (m_play_tween != null) {
			m_play_tween.Play(false);
		}
		yield break;
	}

	private void SetMailValue(Transform trans, int idx)
	{
		string trans_name = trans.name;
		// The drag_item row is the footer at the end of the list. It is hidden once the loaded
		// count equals the server total, so no further load is offered.
		if (trans_name.Equals ("drag_item")) {
			if (m_detail_mail_list.m_mail_detail_list.Count == m_detail_mail_list.m_mail_sum) {
				m_ui_container ["mail_list_page"] ["drag_item"].active = false;
			}
			return;
		}
		if (!m_last_exist_list.Contains (trans)) {
			m_last_exist_list.Add (trans);
		}
		MailDetail mail_detail = m_detail_mail_list.m_mail_detail_list[idx];
		// Puts the index and mail id into the row's name with Util.AddParam, ahead of the name it
		// already had.
		trans.name = Util.AddParam(idx) + Util.AddParam(mail_detail.m_id) + trans.name;
		// Age is game time minus send time; for example 1000 - 400 gives 600, which TimeToFormat
		// renders.
		m_ui_container [trans] ["date_lb"].text = Util.TimeToFormat ((int)(TimerManager.GameTime () - mail_detail.m_time));
		SetMailContentStatu (trans, mail_detail);
		if (mail_detail.m_has_read) {
			m_ui_container [trans] ["bg_status"] ["unread_bg"].active = false;
			m_ui_container [trans] ["bg_status"] ["have_read_bg"].active = true;
			// Background depth is idx - 10000, so row 3 gets -9997. Backgrounds stay far below
			// other widgets and rise with the index.
			m_ui_container [trans] ["bg_status"] ["have_read_bg"].transform.GetComponent<UISprite> ().depth = idx - 10000;
		} else {
			m_ui_container [trans] ["bg_status"] ["unread_bg"].active = true;
			m_ui_container [trans] ["bg_status"] ["have_read_bg"].active = false;
			m_ui_container [trans] ["bg_status"] ["unread_bg"].transform.GetComponent<UISprite> ().depth = idx - 10000;
		}

		// Pooled rows keep earlier state, so edit marks are rebuilt from the id list, not from the
		// row.
		if (is_in_edit) {
			if (m_has_select_mail_list.Contains (mail_detail.m_id)) {
				m_ui_container [trans] ["choice_tab_unselect_bg"].active = false;
				m_ui_container [trans] ["choice_tab_selected_bg"].active = true;
			} else {
				m_ui_container [trans] ["choice_tab_selected_bg"].active = false;
				m_ui_container [trans] ["choice_tab_unselect_bg"].active = true;
			}
		} else {
			m_ui_container [trans] ["edit_mail_status"].active = false;
		}
	}

	/// <summary>
	/// Display type 9 uses the invite layout with alliance star, icon and gift text. Every other
	/// type uses the normal layout. The unused layout is always turned off.
	/// </summary>
	private void SetMailContentStatu(Transform trans, MailDetail md)
	{
		if (md.m_display_type == 9) {
			m_ui_container [trans] ["normal_mail_status"].active = false;
			m_ui_container [trans] ["invite_mail_status"].active = true;
			Transform invite = m_ui_container [trans] ["invite_mail_status"].transform;
			SetAllianceInviteMail (invite, md);
			AllianceModel.SetAllianceStar (m_ui_container [invite] ["alliance_level_root"].transform, md.m_alliance_info.m_al_star);
			m_ui_container [invite] ["mail_content_type_icon"].icon = md.m_alliance_info.m_icon_name;
			SetMailItemEditStatus (invite, md);
		} else {
			m_ui_container [trans] ["normal_mail_status"].active = true;
			m_ui_container [trans] ["invite_mail_status"].active = false;
			Transform normal = m_ui_container [trans] ["normal_mail_status"].transform;
			SetMailUnreadStatus (normal, md);
			UITransform mail_icon = null;
			// Types 5, 8 and 11 show their icon in the event slot and all others in the other
			// slot. Only the chosen slot is active and gets the mail's icon name.
			if (md.m_display_type == 5 || md.m_display_type == 8 || md.m_display_type == 11) {
				mail_icon = m_ui_container [normal] ["mail_event_status_icon"];
				mail_icon.active = true;
				m_ui_container [normal] ["mail_other_status_icon"].active = false;
			} else {
				mail_icon = m_ui_container [normal] ["mail_other_status_icon"];
				mail_icon.active = true;
				m_ui_container [normal] ["mail_event_status_icon"].active = false;
			}
			mail_icon.icon = md.m_icon_name;
			// The reward badge shows only while the mail has a reward that is not yet collected.
			if (md.m_has_reward && !md.m_has_collect_reward) {
				m_ui_container [normal] ["mail_reward_icon"].active = true;
				m_ui_container [normal] ["mail_reward_icon"].icon = DataUtil.GetIconName (ICON_TYPE.ICON_MISSING, 60);
			} else {
				m_ui_container [normal] ["mail_reward_icon"].active = false;
			}
			SetMailItemEditStatus (normal, md);
		}
	}

	/// <summary>
	/// Read and unread mails use separate sub-panels; only the matching one is active. Display type
	/// 1 shows the body text, and every other type shows the title.
	/// </summary>
	private void SetMailUnreadStatus(Transform trans, MailDetail mail_detail)
	{
		if (mail_detail.m_has_read) {
			m_ui_container [trans] ["no_unread_status"].active = true;
			m_ui_container [trans] ["have_unread_status"].active = false;
			m_ui_container [trans] ["no_unread_status"] ["title_lb"].text = mail_detail.m_from;
			if (mail_detail.m_display_type == 1) {
				// Translated text is used only if translation is on, a translation exists, the
				// mail is from someone else, and its language differs from the user's. Otherwise
				// the raw content is shown.
				if (m_translate_turn_on && mail_detail.m_translate_content != string.Empty 
					&& mail_detail.m_translate_content != string.Empty && mail_detail.m_player_id.m_sender_id != UserData.GetUserId () 
					&& mail_detail.m_raw_language != UserData.GetLanguageId ()) {
					m_ui_container [trans] ["no_unread_status"] ["content_lb"].text = mail_detail.m_translate_content;
				} else {
					m_ui_container [trans] ["no_unread_status"] ["content_lb"].text = mail_detail.m_content;
				}
			} else {
				m_ui_container [trans] ["no_unread_status"] ["content_lb"].text = mail_detail.m_title;
			}
		} else {
			m_ui_container [trans] ["no_unread_status"].active = false;
			m_ui_container [trans] ["have_unread_status"].active = true;
			m_ui_container [trans] ["have_unread_status"] ["title_lb"].text = mail_detail.m_from;
			if (mail_detail.m_display_type == 1) {
				if (m_translate_turn_on && mail_detail.m_translate_content != string.Empty 
					&& mail_detail.m_translate_content != string.Empty && mail_detail.m_player_id.m_sender_id != UserData.GetUserId () 
					&& mail_detail.m_raw_language != UserData.GetLanguageId ()) {
					m_ui_container [trans] ["have_unread_status"] ["content_lb"].text = mail_detail.m_translate_content;
				} else {
					m_ui_container [trans] ["have_unread_status"] ["content_lb"].text = mail_detail.m_content;
				}
			} else {
				m_ui_container [trans] ["have_unread_status"] ["content_lb"].text = mail_detail.m_title;
			}
		}
	}

	/// <summary>
	/// In edit mode the slide root snaps to x 45 with no tween, matching rows already slid by
	/// view_mail_edit_btn.
	/// </summary>
	private void SetMailItemEditStatus(Transform trans, MailDetail md)
	{
		if (is_in_edit) {
			m_ui_container [trans] ["item_move_root"].transform.localPosition = new Vector3 (45, 0, 0);
		} else {
			// A running TweenPosition left on a reused row is disabled first, so it cannot move
			// the root away after it is reset to zero.
			TweenPosition tween_position = m_ui_container [trans] ["item_move_root"].transform.GetComponent<TweenPosition> ();
			if (tween_position != null) {
				m_ui_container [trans] ["item_move_root"].transform.GetComponent<TweenPosition> ().enabled = false;
			}
			m_ui_container [trans] ["item_move_root"].transform.localPosition = new Vector3 (0, 0, 0);
		}
	}

	/// <summary>
	/// Gift points go into whichever read or unread sub-panel is active. The invalid label shows
	/// when the mail is no longer available.
	/// </summary>
	private void SetAllianceInviteMail(Transform trans, MailDetail md)
	{
		m_ui_container [trans] ["mail_reward_icon"].icon = DataUtil.GetIconName (ICON_TYPE.ICON_MISSING, 60);
		if (md.m_has_read) {
			m_ui_container [trans] ["no_unread_status"].active = true;
			m_ui_container [trans] ["have_unread_status"].active = false;
			m_ui_container [trans] ["no_unread_status"] ["title_lb"].text = md.m_from;
			m_ui_container [trans] ["no_unread_status"] ["gift_lb"].text = DocmData.GetEscLabel (14, md.m_alliance_info.m_gift_point.ToString ());
		} else {
			m_ui_container [trans] ["no_unread_status"].active = false;
			m_ui_container [trans] ["have_unread_status"].active = true;
			m_ui_container [trans] ["have_unread_status"] ["title_lb"].text = md.m_from;
			m_ui_container [trans] ["have_unread_status"] ["gift_lb"].text = DocmData.GetEscLabel (14, md.m_alliance_info.m_gift_point.ToString ());
		}
		if (md.m_is_available) {
			m_ui_container [trans] ["invalid_lb"].active = false;
		} else {
			m_ui_container [trans] ["invalid_lb"].active = true;
		}
	}

	/// <summary>
	/// Enters edit mode with an empty selection. Every recorded row gets an unselected mark, and
	/// its active layout's slide root tweens to x 45 over 0.5 seconds.
	/// </summary>
	private void view_mail_edit_btn(Hashtable map)
	{
		is_in_edit = true;
		is_all_select = false;
		m_has_select_mail_list.Clear ();
		mail_footer_tab_group.SetTab (m_ui_container ["mail_list_page"] ["mail_edit_tab"].transform);
		m_ui_container ["mail_list_page"] ["choice_all_selected_bg"].active = false;
		m_ui_container ["mail_list_page"] ["choice_all_unselect_bg"].active = true;
		for (int i = 0; i < m_last_exist_list.Count; i++) {
			Transform list_trans = m_last_exist_list [i];
			m_ui_container [list_trans] ["edit_mail_status"].active = true;
			m_ui_container [list_trans] ["choice_tab_selected_bg"].active = false;
			m_ui_container [list_trans] ["choice_tab_unselect_bg"].active = true;
			// Only the active layout's root is tweened, as SetMailContentStatu keeps just one
			// layout active per row.
			if (m_ui_container [list_trans] ["normal_mail_status"].active) {
				TweenPosition.Begin (m_ui_container [list_trans] ["normal_mail_status"] ["item_move_root"].transform.gameObject, 0.5f, new Vector3 (45, 0, 0));
			} else if (m_ui_container [list_trans] ["invite_mail_status"].active) {
				TweenPosition.Begin (m_ui_container [list_trans] ["invite_mail_status"] ["item_move_root"].transform.gameObject, 0.5f, new Vector3 (45, 0, 0));
			}
		}
	}

	/// <summary>
	/// Leaves edit mode, clears the selection, hides both select-all marks, hides each row's edit
	/// controls, and tweens slide roots back to zero.
	/// </summary>
	private void view_mail_done_btn(Hashtable map)
	{
		is_in_edit = false;
		is_all_select = false;
		m_has_select_mail_list.Clear ();
		mail_footer_tab_group.SetTab (m_ui_container ["mail_list_page"] ["mail_unedit_tab"].transform);
		m_ui_container ["mail_list_page"] ["choice_all_selected_bg"].active = false;
		m_ui_container ["mail_list_page"] ["choice_all_unselect_bg"].active = false;
		for (int i = 0; i < m_last_exist_list.Count; i++) {
			Transform list_trans = m_last_exist_list [i];
			m_ui_container [list_trans] ["edit_mail_status"].active = false;
			if (m_ui_container [list_trans] ["normal_mail_status"].active) {
				TweenPosition.Begin (m_ui_container [list_trans] ["normal_mail_status"] ["item_move_root"].transform.gameObject, 0.5f, Vector3.zero);
			} else if (m_ui_container [list_trans] ["invite_mail_status"].active) {
				TweenPosition.Begin (m_ui_container [list_trans] ["invite_mail_status"] ["item_move_root"].transform.gameObject, 0.5f, Vector3.zero);
			}
		}
	}

	/// <summary>
	/// Reloads list, counts, title and row count from the map like view_open does, but leaves edit
	/// mode and the current selection as they are.
	/// </summary>
	private void view_mail_readed_btn(Hashtable hash_param)
	{
		m_detail_mail_list = (DetailMailList)hash_param ["detail_mail_list"];
		bool re_pos = (bool)hash_param ["re_pos"];
		m_mail_detail_list = m_detail_mail_list.m_mail_detail_list;
		int mail_sum = m_detail_mail_list.m_mail_sum;
		int unread_number = m_detail_mail_list.m_unread_num;
		mail_footer_tab_group.SetTab (m_ui_container ["mail_unedit_tab"].transform);
		m_ui_container ["mail_list_page"] ["mail_unedit_tab"] ["total_message_desc"].text = DocmData.GetEscLabel (46036, mail_sum.ToString ());
		m_ui_container ["mail_list_page"] ["mail_unedit_tab"] ["new_message_desc"].text = DocmData.GetEscLabel (46023, unread_number.ToString ());
		m_ui_container ["mail_list_page"] ["mail_edit_tab"] ["edit_total_message_desc"].text = DocmData.GetEscLabel (46036, mail_sum.ToString ());
		m_ui_container ["mail_list_page"] ["mail_edit_tab"] ["edit_new_message_desc"].text = DocmData.GetEscLabel (46023, unread_number.ToString ());
		m_ui_container ["mail_list_page"] ["mail_page_title"].text = m_detail_mail_list.m_title_name;
		m_ui_container ["mail_list_page"] ["drag_item"] ["drag_desc"].text = DocmData.GetLabel (38166);
		m_mail_item.SetLayerMaxIdx (m_mail_detail_list.Count, re_pos, false);
	}

	/// <summary>
	/// Toggles one mail's id in the selection and updates that row's mark. Then the select-all
	/// state is set again by comparing the selected count to the loaded count.
	/// </summary>
	public IEnumerator view_mail_item_select_click_under(Hashtable hash_param)
	{
		Transform btn_trans = (Transform)hash_param ["button"];
		// The clicked button sits four levels below the row root, where the choice marks are
		// looked up.
		btn_trans = btn_trans.parent.parent.parent.parent;
		long mail_id = (long)hash_param ["id"];
		if (m_has_select_mail_list.Contains (mail_id)) {
			m_has_select_mail_list.Remove (mail_id);
			m_ui_container [btn_trans] ["choice_tab_selected_bg"].active = false;
			m_ui_container [btn_trans] ["choice_tab_unselect_bg"].active = true;
		} else {
			m_has_select_mail_list.Add (mail_id);
			m_ui_container [btn_trans] ["choice_tab_selected_bg"].active = true;
			m_ui_container [btn_trans] ["choice_tab_unselect_bg"].active = false;
		}
		// With 20 mails loaded and 20 ids selected, the select-all mark turns on. Unselecting one
		// gives 19 ≠ 20 and turns it off.
		if (m_has_select_mail_list.Count == m_mail_detail_list.Count) {
			is_all_select = true;
			m_ui_container ["mail_list_page"] ["choice_all_selected_bg"].active = true;
			m_ui_container ["mail_list_page"] ["choice_all_unselect_bg"].active = false;
		} else {
			is_all_select = false;
			m_ui_container ["mail_list_page"] ["choice_all_selected_bg"].active = false;
			m_ui_container ["mail_list_page"] ["choice_all_unselect_bg"].active = true;
		}
		yield break;
	}

	/// <summary>
	/// Toggles between selecting nothing and selecting every loaded mail. Ids of mails not yet
	/// loaded are not added, and only recorded rows are restyled.
	/// </summary>
	private IEnumerator view_all_select_click_under(Hashtable hash_param)
	{
		if (is_all_select == true) {
			is_all_select = false;
			m_ui_container ["mail_list_page"] ["choice_all_selected_bg"].active = false;
			m_ui_container ["mail_list_page"] ["choice_all_unselect_bg"].active = true;
			m_has_select_mail_list.Clear();
			foreach (Transform trans in m_last_exist_list) {
				m_ui_container [trans] ["choice_tab_selected_bg"].active = false;
				m_ui_container [trans] ["choice_tab_unselect_bg"].active = true;
			}
		} else {
			is_all_select = true;
			m_ui_container ["mail_list_page"] ["choice_all_selected_bg"].active = true;
			m_ui_container ["mail_list_page"] ["choice_all_unselect_bg"].active = false;
			m_has_select_mail_list.Clear();
			foreach (MailDetail md in m_mail_detail_list) {
				m_has_select_mail_list.Add(md.m_id);
			}
			foreach (Transform trans in m_last_exist_list) {
				m_ui_container [trans] ["choice_tab_selected_bg"].active = true;
				m_ui_container [trans] ["choice_tab_unselect_bg"].active = false;
			}
		}
		yield break;
	}

	/// <summary>
	/// Static so it can be passed as a plain callback. It asks the MailListInfo controller for more
	/// mail with an empty map, and the reply comes back through view_add_more_mail_item.
	/// </summary>
	public static void AddMoreMailItem()
	{
		MsgManager.Broadcast (MsgHelper.Action ("MailListInfo", "action_add_more_mail_item"), new Hashtable ());
	}

	public void MailDragStatus()
	{
		m_ui_container ["mail_list_page"] ["drag_item"] ["drag_desc"].text = DocmData.GetLabel (38166);
	}

	public void MailReleaseStatus()
	{
		m_ui_container ["mail_list_page"] ["drag_item"] ["drag_desc"].text = DocmData.GetLabel (38173);
	}

	/// <summary>
	/// Does nothing unless the map's "refresh_flag" is true. Otherwise it takes the longer list and
	/// grows the row count without repositioning the scroll.
	/// </summary>
	private void view_add_more_mail_item(Hashtable map)
	{
		bool refresh_flag = (bool)map ["refresh_flag"];
		if (refresh_flag) {
			m_detail_mail_list = (DetailMailList)map ["detail_mail_list"];
			m_mail_detail_list = m_detail_mail_list.m_mail_detail_list;
			// While select-all is on in edit mode, the new ids are added as well, so the selection
			// still covers every loaded mail.
			if (is_in_edit && is_all_select) {
				List<MailDetail> tmp_list = m_detail_mail_list.m_mail_detail_list;
				m_has_select_mail_list.Clear ();
				foreach (MailDetail item in tmp_list) {
					m_has_select_mail_list.Add (item.m_id);
				}
			}
			m_ui_container ["mail_list_page"] ["drag_item"] ["drag_desc"].text = DocmData.GetLabel (38166);
			m_mail_item.SetLayerMaxIdx (m_mail_detail_list.Count, false, false);
		}
	}
}
