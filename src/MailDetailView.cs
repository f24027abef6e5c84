/*
 * Drives a mail window with two pages: a single-mail detail page and a conversation page that
 * lists the messages exchanged with one player. view_open does not fill either page itself; it
 * reads mail_type and broadcasts a MailDetail action that names the page to show. The page
 * handlers then fill widgets from the map they receive. Shared state ties the handlers together:
 * m_mail_detail and m_player_mail hold the current data, and m_no_translate_table flips
 * translation per mail id until the window closes. m_time_left and m_event_transform feed a
 * once-per-second event countdown. Each conversation row stores its index, mail id and sender flag
 * in its transform name, and the tap handlers parse that name back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class MailDetailView : WindowBaseView {

	/// <summary>
	/// Played forward when the window opens and backward when it closes; view_close hides the
	/// window directly when this is null.
	/// </summary>
	UIPlayTween m_play_tween;
	/// <summary>
	/// The mail shown on the detail page, replaced on every view_mail_detail_page call;
	/// view_mark_btn flips its m_star flag locally.
	/// </summary>
	MailDetail m_mail_detail = new MailDetail();
	/// <summary>
	/// Switches between the detail page and the player mail page; SetTab must receive one of the
	/// two transforms added in view_init.
	/// </summary>
	TabGroup m_page_tab = new TabGroup();
	/// <summary>
	/// Star marker on the detail page: the selected and unselected backgrounds, exactly one chosen
	/// by m_mail_detail.m_star.
	/// </summary>
	TabGroup mark_status_tab_group = new TabGroup();
	/// <summary>
	/// Detail header: the system layout or the alliance layout, chosen by display type in
	/// SetMailDetail.
	/// </summary>
	TabGroup header_status_tab_group = new TabGroup();
	/// <summary>
	/// Detail body: the alliance card layout for mails with alliance info, or the normal content
	/// layout.
	/// </summary>
	TabGroup mail_status_tab_group = new TabGroup();
	/// <summary>
	/// Detail top bar: the gem title for Normal mails, or the previous/next paging controls for the
	/// listed paged types.
	/// </summary>
	TabGroup m_mail_top_status_tab_group = new TabGroup();
	/// <summary>
	/// Alliance invite state: valid or invalid, chosen by m_mail_detail.m_is_available.
	/// </summary>
	TabGroup m_invite_mail_invalid_status_tab_group = new TabGroup();
	/// <summary>
	/// Spawns one row per reward under reward_item_list; SetNormalMail asks it for exactly as many
	/// rows as the mail has rewards.
	/// </summary>
	ObjInstantian m_reward_list;
	/// <summary>
	/// Vertical scroll view of the detail page, updated after the content is filled so it sees the
	/// final layout.
	/// </summary>
	CameraView m_camera_view;

	///player_mail_page///
	CameraView m_player_mail_page_camera_view;
	UIDraggableCamera m_dragable_camera_sp;
	/// <summary>
	/// Conversation parsed from m_detail_mail_list; its m_block and m_star flags are flipped
	/// locally by the block and mark handlers.
	/// </summary>
	PlayerMail m_player_mail;
	/// <summary>
	/// Row transforms of the conversation, index-aligned with m_player_mail.m_mail_detail_list;
	/// GopInstantiate refills it by ref on each rebuild.
	/// </summary>
	List<Transform> mc_tran_list = new List<Transform>();
	/// <summary>
	/// Pooled, vertically scrolling row list of the conversation page, set up once in view_init.
	/// </summary>
	InstantianObjList m_player_mail_list = new InstantianObjList();
	/// <summary>
	/// Raw mail list for the conversation, as received in the page map; SetCameraPos uses its count
	/// to spot the last row.
	/// </summary>
	DetailMailList m_detail_mail_list;
	GameObject m_player_item;
	/// <summary>
	/// Action name passed with the gift animation request so that the result can be routed back to
	/// view_gift_open_btn_callback.
	/// </summary>
	string m_callback = string.Empty;
	/// <summary>
	/// Translation setting read on each open. It decides what membership in m_no_translate_table
	/// means.
	/// </summary>
	bool m_translate_turn_on = false;
	/// <summary>
	/// Seconds left on the shown event, set when a brief is filled and decremented once a second by
	/// UpdateEventBriefTime.
	/// </summary>
	long m_time_left;
	/// <summary>
	/// Theme event brief from the page map; its m_end_time decides whether a theme event is still
	/// running.
	/// </summary>
	ThemeBasicEventBrief m_event_brief = new ThemeBasicEventBrief();

	/// <summary>
	/// Mail ids whose translation state the player flipped; values are unused. With translation on,
	/// a listed id shows the original text; with it off, a listed id shows the translation. The
	/// table is cleared in view_close.
	/// </summary>
	Hashtable m_no_translate_table = new Hashtable();

	/// <summary>
	/// Row tapped last; OnPlayerMailDragCallBack closes its popup when the list is dragged.
	/// </summary>
	Transform m_last_click_tran = null;
	/// <summary>
	/// Request type checked to decide whether buttons are shown greyed; view_reset_btn restores
	/// buttons only for this type.
	/// </summary>
	const BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.MAIL_DETAIL_COLLECT;

	/// <summary>
	/// mail_type from view_open; 0 and 10 open the conversation page, and 10 also switches other
	/// players' rows to the support_mask layout in SetItemValue.
	/// </summary>
	int m_display_type = 0; //邮件类型
	/// <summary>
	/// Spinner object that SetBtnGrayRequest puts in place of a tapped button; CleanLoadAnim
	/// destroys it.
	/// </summary>
	GameObject m_load_anim;
	/// <summary>
	/// Matches coordinate tokens such as "(k:12,x:345,y:678)"; callers match against lowercased
	/// text, so "(K:1,X:2,Y:3)" matches too.
	/// </summary>
	private static string m_coord_pattern = "\\(k:\\d+,x:\\d+,y:\\d+\\)"; //坐标匹配
	/// <summary>
	/// Color markup inserted before each coordinate match by HandleCoordColor; COLOR_COLOR_SUFFIX
	/// closes it after the match.
	/// </summary>
	static readonly string COORD_COLOR = "[c][006D90]";
	static readonly string COLOR_COLOR_SUFFIX = "[-][/c]";

	//theme event
	Transform m_event_transform = null;
	/// <summary>
	/// Whether the shown event still runs; the brief tap handlers open the live event when true and
	/// its history when false.
	/// </summary>
	bool m_is_event_active = false;

	public MailDetailView() { }

	public override void view_init(Hashtable map) {
		// The base init runs first because it provides m_trans and m_ui_container, which every
		// later line uses.
		base.view_init(map);

		// init widget
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_ui_container.Prepare(new string[] { 
				"mail_detail_page", "mail_detail_scroll_view", "mail_detail_list_item", 
				"item_list_root", "other_status_root", "alliance_foreign_status_root",
				"collect_status_root", "have_collect_status", "have_no_collect_status", "reward_list_root", 
				//player mail page
				"mail_tab_root", "player_mail_page", "mail_page_tab_root", "mail_list_panel", "mail_item_list", 
				"mail_list_item", "others_status_root", "self_status_root", "click_status", "alliance_invitation_root", "list_bg",
				"reward_item_list_root"
		});

		// Each TabGroup collects alternative roots; the later SetTab calls pass these same
		// transforms to pick one root of the group.
		m_page_tab.AddTab(m_ui_container["mail_detail_page"].transform);
		m_page_tab.AddTab(m_ui_container["player_mail_page"].transform);
		mark_status_tab_group.AddTab(m_ui_container["mark_select_bg"].transform);
		mark_status_tab_group.AddTab(m_ui_container["mark_unselect_bg"].transform);
		header_status_tab_group.AddTab(m_ui_container["system_mail_status"].transform);
		header_status_tab_group.AddTab(m_ui_container["alliance_mail_status"].transform);
		mail_status_tab_group.AddTab(m_ui_container["alliance_foreign_status_root"].transform);
		mail_status_tab_group.AddTab(m_ui_container["other_status_root"].transform);

		m_mail_top_status_tab_group.AddTab(m_ui_container["mail_detail_page"]["gem_title_root"].transform);
		m_mail_top_status_tab_group.AddTab(m_ui_container["mail_detail_page"]["page_status"].transform);

		m_invite_mail_invalid_status_tab_group.AddTab(m_ui_container["mail_detail_page"]["accept_status_root"]["valid_status"].transform);
		m_invite_mail_invalid_status_tab_group.AddTab(m_ui_container["mail_detail_page"]["accept_status_root"]["invalid_status"].transform);
        
		// init list anchor
		m_reward_list = new ObjInstantian();
		// The reward row list hangs under reward_list_root/reward_item_list and is reused on each
		// SetNormalMail call.
		m_reward_list.Init(m_ui_container["reward_list_root"]["reward_item_list"].transform, 92f, 0f, 1, false);

		// init camera view
		m_camera_view = new CameraView();
		// Vertical scroll of the detail content; view_mail_detail_page calls UpdateView on it
		// after each fill.
		m_camera_view.Init(m_ui_container["mail_detail_page"]["mail_detail_scroll_view"].transform, CameraView.ScrollDirection.Vertical);

		// The conversation list is built from m_player_item as the row template with 200f spacing
		// in a single column.
		m_player_mail_list.Init(m_ui_container["mail_list_panel"].transform, m_ui_container["mail_item_list"].transform,
			m_player_item, 200f, 0f, 1,
			InstantianObjList.ScrollDirection.Vertical,
			false);
		// Registers AddMoreMailItem as the list's drag-top callback with 50 as its second
		// argument; the request's reply comes back through view_add_more_mail_item.
		m_player_mail_list.SetDragTopCallback(AddMoreMailItem, 50);

	}

	public override IEnumerator view_open(Hashtable hash_param) {
		// Shows the window and plays its open tween before any content request is sent.
		Util.SetActive(m_trans, true);
		m_play_tween.Play(true);
		// Loads the fixed textures of the invitation sprite and the two- and three-button tip
		// backgrounds of both row sides.
		IconCtrl.LoadIcon(m_ui_container["alliance_invitation_root"]["sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 12), false);
		IconCtrl.LoadIcon(m_ui_container["others_status_root"]["click_status"]["item_btn_root"]["two_btn_status"]["tips_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 33), false);
		IconCtrl.LoadIcon(m_ui_container["others_status_root"]["click_status"]["item_btn_root"]["three_btn_status"]["tips_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 79), false);
		IconCtrl.LoadIcon(m_ui_container["self_status_root"]["click_status"]["two_btn_status"]["tips_root"]["tips_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 33), false);
		IconCtrl.LoadIcon(m_ui_container["self_status_root"]["click_status"]["three_btn_status"]["tips_root"]["tips_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 79), false);

		// Clears the event countdown so that the value from the last mail does not carry into this
		// one.
		m_time_left = 0L;
		m_translate_turn_on = ConfigUtil.GetBoolField(ConfigType.TRANSLATE);
		// mail_type must be present and boxed as int; a missing key or another boxed type makes
		// the unboxing cast throw.
		m_display_type = (int)hash_param["mail_type"];
		m_time_left = 0L;
		// Types 0 and 10 open the conversation page. For these the caller must supply
		// delete_refresh as a bool, while re_pos is forwarded only when present. Example:
		// mail_type 10 with delete_refresh false and no re_pos sends a map holding delete_refresh
		// only.
		if ((m_display_type == 0) || (m_display_type == 10)) {
			Hashtable temp_param = new Hashtable();
			temp_param.Add("delete_refresh", (bool)hash_param["delete_refresh"]);
			if (hash_param.ContainsKey("re_pos")) {
				temp_param.Add("re_pos", (bool)hash_param["re_pos"]);
			}
			MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_player_mail_page"), temp_param);
		}
		else {
			// Any other type asks for the detail page with an empty map; that page's data arrives
			// in the map of the resulting call.
			MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_mail_detail_page"), new Hashtable());
		}
		yield break;
	}

	/// <summary>
	/// 邮件详情界面
	/// </summary>
	IEnumerator view_mail_detail_page(Hashtable map) {
		// The map must carry mail_detail; the paged display types also need cache_detail_mail and
		// idx_in_list. Types that no case lists leave the top bar on its last tab.
		m_page_tab.SetTab(m_ui_container["mail_detail_page"].transform);
		m_mail_detail = (MailDetail)map["mail_detail"];
		switch (m_mail_detail.m_display_type) {
			// Normal mails show the gem title bar and no paging controls.
			case (int)MailModel.MAIL_DISPLAY_TYPE.Normal:
				m_mail_top_status_tab_group.SetTab(m_ui_container["mail_detail_page"]["gem_title_root"].transform);
				break;
			case (int)MailModel.MAIL_DISPLAY_TYPE.NormalMail:
			case (int)MailModel.MAIL_DISPLAY_TYPE.AllianceMail:
			case (int)MailModel.MAIL_DISPLAY_TYPE.Battle:
			case (int)MailModel.MAIL_DISPLAY_TYPE.Rebel:
			case (int)MailModel.MAIL_DISPLAY_TYPE.Achieve:
			case (int)MailModel.MAIL_DISPLAY_TYPE.AIEnemy:
			case (int)MailModel.MAIL_DISPLAY_TYPE.Exploration:
			case (int)MailModel.MAIL_DISPLAY_TYPE.CrowEvent:
			case (int)MailModel.MAIL_DISPLAY_TYPE.AllianceInvite:
			case (int)MailModel.MAIL_DISPLAY_TYPE.ThemeMail:
			case (int)MailModel.MAIL_DISPLAY_TYPE.ThemeRank:
			case (int)MailModel.MAIL_DISPLAY_TYPE.KVKStage:
			case (int)MailModel.MAIL_DISPLAY_TYPE.ProsperityHistory:
			case (int)MailModel.MAIL_DISPLAY_TYPE.BattleReview:
			case (int)MailModel.MAIL_DISPLAY_TYPE.AVAMail:
				m_mail_top_status_tab_group.SetTab(m_ui_container["mail_detail_page"]["page_status"].transform);
				// Paging state comes from the position of this mail in the cached list. Example:
				// with 3 mails, index 0 disables previous and enables next, index 2 enables
				// previous and disables next, and a single mail at index 0 disables both.
				DetailMailList detail_mail_list = (DetailMailList)map["cache_detail_mail"];
				int idx_in_list = (int)map["idx_in_list"];
				if (idx_in_list == 0) {
					SetLastPageBtn(false);
				}
				else {
					SetLastPageBtn(true);
				}
				if (idx_in_list == (detail_mail_list.m_mail_detail_list.Count - 1)) {
					SetNextPageBtn(false);
				}
				else {
					SetNextPageBtn(true);
				}
				break;
		}
		// Content is filled before the scroll view updates, so the scroll bounds match the final
		// layout.
		SetMailDetail(map);
		m_camera_view.UpdateView(true, false, true);
		// Removes a spinner left from an earlier collect request, since the content was just
		// rebuilt.
		CleanLoadAnim();
		// Reapplies grey to every RestoreGrayColor child when a collect request is still pending,
		// so rebuilt buttons do not look active.
		RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
		SetGrayBtn(grays);
		yield break;
	}

	/// <summary>
	/// 置灰按钮
	/// </summary>
	private void SetGrayBtn(RestoreGrayColor[] grays) {
		// Applies to every RestoreGrayColor child of the window, not only the tapped button: all
		// grey while a MAIL_DETAIL_COLLECT request waits, otherwise all restored.
		if (NetParamCtlModel.IsWaitingForReq(m_cur_btn_type) == true) {
			foreach (RestoreGrayColor rgc in grays) {
				rgc.SetGray();
			}
		}
		else {
			foreach (RestoreGrayColor rgc in grays) {
				rgc.Reset();
			}
		}
	}
	/// <summary>
	/// 是否显示上页按钮
	/// </summary>
	/// <param name="show_last"></param>
	private void SetLastPageBtn(bool show_last) {
		// Exactly one of the two buttons stays active: the live one, or its disabled placeholder.
		if (show_last) {
			m_ui_container["mail_detail_page"]["page_status"]["last_page_btn"].active = true;
			m_ui_container["mail_detail_page"]["page_status"]["no_last_page_btn"].active = false;
		}
		else {
			m_ui_container["mail_detail_page"]["page_status"]["last_page_btn"].active = false;
			m_ui_container["mail_detail_page"]["page_status"]["no_last_page_btn"].active = true;
		}
	}
	/// <summary>
	/// 是否显示下页按钮
	/// </summary>
	/// <param name="show_next"></param>
	private void SetNextPageBtn(bool show_next) {
		// Same swap as SetLastPageBtn, for the next-page button and its placeholder.
		if (show_next) {
			m_ui_container["mail_detail_page"]["page_status"]["next_page_btn"].active = true;
			m_ui_container["mail_detail_page"]["page_status"]["no_next_page_btn"].active = false;
		}
		else {
			m_ui_container["mail_detail_page"]["page_status"]["next_page_btn"].active = false;
			m_ui_container["mail_detail_page"]["page_status"]["no_next_page_btn"].active = true;
		}
	}

	/// <summary>
	/// 私人邮件界面
	/// </summary>
	IEnumerator view_player_mail_page(Hashtable map) {
		// The conversation page is shown before the rows are built.
		m_page_tab.SetTab(m_ui_container["player_mail_page"].transform);
		bool is_delete_refresh = false;
		if (map.ContainsKey("delete_refresh")) {
			is_delete_refresh = (bool)map["delete_refresh"];
		}
		// A plain open that gives no re_pos records re_pos=true in the caller's own map, so the
		// list scrolls back to the first row. SetPlayerMailList also treats a missing re_pos as
		// true.
		if ((is_delete_refresh == false) && (map.ContainsKey("re_pos") == false)) {
			map.Add("re_pos", true);
		}
		// Builds all rows, the title, the footer and the block and mark states from the map.
		SetPlayerMailList(map);

		CleanLoadAnim();

		RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
		SetGrayBtn(grays);
		yield break;
	}

	/// <summary>
	/// 设邮件数据
	/// </summary>
	/// <param name="map"></param>
	private void SetMailDetail(Hashtable map) {

		// The window title always shows the sender field, whatever the display type.
		m_ui_container["full_screen_window_frame"]["mail_detail_page_title"].text = m_mail_detail.m_from;
		// AllianceMail uses the alliance header. AIEnemy, CrowEvent and ProsperityHistory use the
		// system header with a 140f icon limit, and every other type uses the system header with a
		// 197f limit.
		if (m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.AllianceMail) {
			header_status_tab_group.SetTab(m_ui_container["alliance_mail_status"].transform);
			m_ui_container["alliance_mail_status"]["from_content_lb"].text = m_mail_detail.m_from;
			m_ui_container["alliance_mail_status"]["system_icon"].icon = m_mail_detail.m_icon_name;
			m_ui_container["alliance_mail_status"]["system_icon"].limit_tex_size = 140f;
			m_ui_container["alliance_mail_status"]["mail_detail_date_lb"].text = Util.GetMonthDayTime(m_mail_detail.m_time);
		}
		else if (m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.AIEnemy ||
			m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.CrowEvent ||
			m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.ProsperityHistory ||
			m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.AIEnemy) {
			header_status_tab_group.SetTab(m_ui_container["system_mail_status"].transform);
			m_ui_container["system_mail_status"]["title_content_lb"].text = m_mail_detail.m_title;
			m_ui_container["system_mail_status"]["from_content_lb"].text = m_mail_detail.m_from;
			m_ui_container["system_mail_status"]["system_icon"].icon = m_mail_detail.m_icon_name;
			m_ui_container["system_mail_status"]["system_icon"].limit_tex_size = 140f;
			m_ui_container["system_mail_status"]["mail_detail_date_lb"].text = Util.GetMonthDayTime(m_mail_detail.m_time);
		}
		else {
			header_status_tab_group.SetTab(m_ui_container["system_mail_status"].transform);
			m_ui_container["system_mail_status"]["title_content_lb"].text = m_mail_detail.m_title;
			m_ui_container["system_mail_status"]["from_content_lb"].text = m_mail_detail.m_from;
			m_ui_container["system_mail_status"]["system_icon"].icon = m_mail_detail.m_icon_name;
			m_ui_container["system_mail_status"]["system_icon"].limit_tex_size = 197f;
			m_ui_container["system_mail_status"]["mail_detail_date_lb"].text = Util.GetMonthDayTime(m_mail_detail.m_time);
		}

		// setEventInfo
		if (m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.Exploration || m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.ThemeMail ||
			m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.ThemeRank || m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.KVKStage ||
			m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.AVAMail || m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.BattleReview) {
				// For the six event-linked types, an event type other than -1 or 4 shows the
				// normal or the theme brief root according to IsThemeType. SetNormalMail may still
				// hide both roots when m_event_id is 0 or below.
				if (m_mail_detail.m_event_type != -1 && m_mail_detail.m_event_type != 4) {
					if (!ThemeEventModel.IsThemeType(m_mail_detail.m_event_type)) {
						m_ui_container["mail_detail_page"]["event_brief_root"].active = true;
						m_ui_container["mail_detail_page"]["theme_event_brief_root"].active = false;
					} else {
						m_ui_container["mail_detail_page"]["theme_event_brief_root"].active = true;
						m_ui_container["mail_detail_page"]["event_brief_root"].active = false;
					}
				} else {
					m_ui_container["mail_detail_page"]["event_brief_root"].active = false;
					m_ui_container["mail_detail_page"]["theme_event_brief_root"].active = false;
				}
			} else {
				m_ui_container["mail_detail_page"]["event_brief_root"].active = false;
				m_ui_container["mail_detail_page"]["theme_event_brief_root"].active = false;
		}
		

		//从寄件人视角去调用详情，按正常调用 start
		if (m_mail_detail.m_has_al_info) {
			// Mails carrying alliance info get the alliance card layout; the others get the normal
			// content layout with rewards, jump and translation.
			SetAlForeignMail();
		}
		else {
			SetNormalMail(map);
		}
		//从寄件人视角去调用详情，按正常调用 end

		if (m_mail_detail.m_star) {
			// The tab switch and the explicit active flags together keep one star background
			// visible.
			mark_status_tab_group.SetTab(m_ui_container["mark_select_bg"].transform);
			m_ui_container["mark_select_bg"].active = true;
			m_ui_container["mark_unselect_bg"].active = false;
		}
		else {
			mark_status_tab_group.SetTab(m_ui_container["mark_unselect_bg"].transform);
			m_ui_container["mark_select_bg"].active = false;
			m_ui_container["mark_unselect_bg"].active = true;
		}
		// Only AllianceMail and NormalMail can be replied to.
		if ((m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.AllianceMail) ||
			(m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.NormalMail)) {
			m_ui_container["mail_detail_page"]["reply_btn"].active = true;
		}
		else {
			m_ui_container["mail_detail_page"]["reply_btn"].active = false;
		}
	}

	private void SetNormalMail(Hashtable map) {
		// Starts with the original content; the translation block below may replace it.
		m_ui_container["other_status_root"]["mail_detail_text"].text = m_mail_detail.m_content;

		bool b_to_translate = true;
		// No translation is offered when the translation is empty or equals the content, when the
		// player sent the mail, or when it was written in the player's language. In that case the
		// original text stays and the translation row is hidden.
		if (string.IsNullOrEmpty(m_mail_detail.m_translate_content) ||
			m_mail_detail.m_translate_content == m_mail_detail.m_content ||
			m_mail_detail.m_player_id.m_sender_id == UserData.GetUserId() ||
			m_mail_detail.m_raw_language == UserData.GetLanguageId()) {
			b_to_translate = true;
			m_ui_container["other_status_root"]["text_box"]["translate_root"].active = false;
			m_ui_container["other_status_root"]["mail_detail_text"].text = m_mail_detail.m_content;
		}
		else {
			// With translation on, a mail is translated unless its id is in m_no_translate_table;
			// with it off, only listed ids are translated. Example: translation off and the id
			// toggled once by the player gives the translated text plus the original-language
			// notice.
			if (m_translate_turn_on) {
				if (!m_no_translate_table.ContainsKey(m_mail_detail.m_id)) {
					b_to_translate = false;
					m_ui_container["other_status_root"]["mail_detail_text"].text = m_mail_detail.m_translate_content;
					m_ui_container["other_status_root"]["text_box"]["translate_root"]["translate_desc"].text = DocmData.GetEscLabel(28310, GetLanguageName(m_mail_detail.m_raw_language));
				}
				else {
					b_to_translate = false;
					m_ui_container["other_status_root"]["mail_detail_text"].text = m_mail_detail.m_content;
					m_ui_container["other_status_root"]["text_box"]["translate_root"]["translate_desc"].text = DocmData.GetLabel(28311);
				}
			}
			else {
				if (m_no_translate_table.ContainsKey(m_mail_detail.m_id)) {
					b_to_translate = false;
					m_ui_container["other_status_root"]["mail_detail_text"].text = m_mail_detail.m_translate_content;
					m_ui_container["other_status_root"]["text_box"]["translate_root"]["translate_desc"].text = DocmData.GetEscLabel(28310, GetLanguageName(m_mail_detail.m_raw_language));
				}
				else {
					b_to_translate = false;
					m_ui_container["other_status_root"]["mail_detail_text"].text = m_mail_detail.m_content;
					m_ui_container["other_status_root"]["text_box"]["translate_root"]["translate_desc"].text = DocmData.GetLabel(28311);
				}
			}

			// Lays out the translation row against the mail text with a 5f gap; this runs only
			// when a translation exists.
			UiUtil.SetWidgetUpDown(m_ui_container["other_status_root"]["mail_detail_text"].transform, m_ui_container["other_status_root"]["text_box"]["translate_root"].transform, 5f, true);
		}
		// For any type but AllianceMail the flag is forced back to true, which hides the
		// translation row below, so only alliance mails show it.
		if (m_mail_detail.m_display_type != (int)MailModel.MAIL_DISPLAY_TYPE.AllianceMail) {
			b_to_translate = true;
		}
		// The normal body root is selected even if an earlier mail showed the alliance card.
		mail_status_tab_group.SetTab(m_ui_container["other_status_root"].transform);

		// The translation row is active only when the flag ended false, which means an
		// AllianceMail with a usable translation.
		m_ui_container["other_status_root"]["text_box"]["translate_root"].active = !b_to_translate;
		// Mails with a jump target choose among three tabs: rewards with m_has_collect_reward
		// true, rewards with it false, or jump only.
		if (m_mail_detail.m_can_jump) {
			Transform can_jump_trans;
			if (m_mail_detail.m_has_reward) {
				if (m_mail_detail.m_has_collect_reward) {
					m_ui_container["other_status_root"]["have_no_collect_and_jump_status"].SetTab();
					can_jump_trans = m_ui_container["other_status_root"]["have_no_collect_and_jump_status"].transform;
				}
				else {
					m_ui_container["other_status_root"]["have_collect_and_jump_status"].SetTab();
					can_jump_trans = m_ui_container["other_status_root"]["have_collect_and_jump_status"].transform;
				}
			}
			else {
				m_ui_container["other_status_root"]["only_jump_status"].SetTab();
				can_jump_trans = m_ui_container["other_status_root"]["only_jump_status"].transform;
			}
			// The chosen tab's jump_btn gets a label from m_jump_type; types not in
			// SetJumpBtnLabel keep the existing text.
			SetJumpBtnLabel(can_jump_trans);
			// The reward list is hidden first and shown again only when the mail has rewards.
			m_ui_container["reward_list_root"].active = false;
			if (m_mail_detail.m_has_reward) {
				m_ui_container["reward_list_root"].active = true;
				List<Reward> cur_list = new List<Reward>();
				cur_list = m_mail_detail.m_reward_list;
				List<Transform> tran_list = new List<Transform>();
				// Requests exactly one row per reward and gets the transforms back in tran_list,
				// indexed like cur_list.
				m_reward_list.Instantiate(cur_list.Count, ref tran_list);
				UiUtil.SetBackgroundHeight(m_ui_container["reward_list_item_root"]["reward_item_list"].transform, m_ui_container["list_bg"].transform, 20, 5f);
				for (int i = 0; i < cur_list.Count; i++) {
					UITransform uit = new UITransform(tran_list[i]);
					// Rewards whose m_type is 1 pass true as the fourth SetReward argument; every
					// other reward passes false.
					if (cur_list[i].m_type == 1) {
						//output_right
						RewardUtil.SetReward(uit["icon"].transform, cur_list[i], true, true, true);
					}
					else {
						RewardUtil.SetReward(uit["icon"].transform, cur_list[i], true, false, true);
					}
					// Row caption is name and amount, for example "Wood * 500".
					uit["desc"].text = cur_list[i].m_name + " * " + cur_list[i].m_num;
				}

				Transform reward_item_list_root = m_ui_container["reward_list_item_root"].transform;
				// Layout chain: text box, then reward list (30f), reward title over the items
				// (4f), then the collect buttons (10f). The background is then sized around the
				// body with 60 and pinned at y 448.
				UiUtil.SetWidgetUpDown(m_ui_container["other_status_root"]["text_box"].transform, m_ui_container["other_status_root"]["reward_list_root"].transform, 30f, true);
				UiUtil.SetWidgetUpDown(m_ui_container["other_status_root"]["reward_title"].transform, m_ui_container["reward_item_list_root"].transform, 4f, true);
				UiUtil.SetWidgetUpDown(m_ui_container["other_status_root"]["reward_list_root"].transform, m_ui_container["collect_status_root"].transform, 10f, true);
				UiUtil.SetBackgroundHeight(m_ui_container["mail_detail_page"]["other_status_root"].transform, m_ui_container["mail_detail_page"]["normal_bg"].transform, 60, 5f);
				m_ui_container["mail_detail_page"]["normal_bg"].transform.localPosition = new Vector3(0, 448f, 0);
			}
			else {
				// Without rewards the collect and jump area sits 30f from the text box.
				UiUtil.SetWidgetUpDown(m_ui_container["other_status_root"]["text_box"].transform, m_ui_container["collect_status_root"].transform, 30f, true);
				// A mail with no event id hides both brief roots, even when SetMailDetail
				// activated one from the event type.
				if (m_mail_detail.m_event_id <= 0) {
					m_ui_container["mail_detail_page"]["event_brief_root"].active = false;
					m_ui_container["mail_detail_page"]["theme_event_brief_root"].active = false;
				}

				UiUtil.SetBackgroundHeight(m_ui_container["mail_detail_page"]["other_status_root"].transform, m_ui_container["mail_detail_page"]["normal_bg"].transform, 60, 5f);
				m_ui_container["mail_detail_page"]["normal_bg"].transform.localPosition = new Vector3(0, 448f, 0);
			}
		}
		else {
			// Without a jump target, m_has_collect_reward picks between the two collect tabs. This
			// is the state that view_success_callback later switches to after a collect.
			if (m_mail_detail.m_has_reward) {
				m_ui_container["reward_list_root"].active = true;
				List<Reward> cur_list = new List<Reward>();
				cur_list = m_mail_detail.m_reward_list;
				List<Transform> tran_list = new List<Transform>();
				m_reward_list.Instantiate(cur_list.Count, ref tran_list);
				UiUtil.SetBackgroundHeight(m_ui_container["reward_list_item_root"]["reward_item_list"].transform, m_ui_container["list_bg"].transform, 20, 5f);
				for (int i = 0; i < cur_list.Count; i++) {
					UITransform uit = new UITransform(tran_list[i]);
					if (cur_list[i].m_type == 1) {
						//output_right
						RewardUtil.SetReward(uit["icon"].transform, cur_list[i], true, true, true);
					}
					else {
						RewardUtil.SetReward(uit["icon"].transform, cur_list[i], true, false, true);
					}
					uit["desc"].text = cur_list[i].m_name + " * " + cur_list[i].m_num;
				}

				Transform reward_item_list_root = m_ui_container["reward_list_item_root"].transform;
				if (m_mail_detail.m_has_collect_reward) {
					m_ui_container["other_status_root"]["have_no_collect_status"].SetTab();
				}
				else {
					m_ui_container["other_status_root"]["have_collect_status"].SetTab();
				}
				// The spacing here differs from the jump branch: 12f between text box and reward
				// list instead of 30f.
				UiUtil.SetWidgetUpDown(m_ui_container["other_status_root"]["reward_title"].transform, m_ui_container["reward_item_list_root"].transform, 4f, true);
				UiUtil.SetWidgetUpDown(m_ui_container["other_status_root"]["text_box"].transform, m_ui_container["reward_list_root"].transform, 12f, true);
				UiUtil.SetWidgetUpDown(m_ui_container["other_status_root"]["reward_list_root"].transform, m_ui_container["collect_status_root"].transform, 10f, true);
				UiUtil.SetBackgroundHeight(m_ui_container["mail_detail_page"]["other_status_root"].transform, m_ui_container["mail_detail_page"]["normal_bg"].transform, 60, 5f);
				m_ui_container["mail_detail_page"]["normal_bg"].transform.localPosition = new Vector3(0, 448f, 0);

				// Event brief contents are filled only on this path, a mail with rewards and no
				// jump, and only for the six event-linked types.
				if (m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.Exploration || m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.ThemeMail ||
				m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.ThemeRank || m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.KVKStage ||
				m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.AVAMail || m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.BattleReview) {
					if (m_mail_detail.m_event_id <= 0) {
						m_ui_container["mail_detail_page"]["event_brief_root"].active = false;
						m_ui_container["mail_detail_page"]["theme_event_brief_root"].active = false;
					} else {
						// A normal event fills the normal brief from m_event_id and sits 2f from
						// the background. A theme event fills the theme brief from the page map
						// and sits 0f from it.
						if (!ThemeEventModel.IsThemeType(m_mail_detail.m_event_type)) {
							SetEventBriefItemValue(m_mail_detail.m_event_id);
							UiUtil.SetWidgetUpDown(m_ui_container["mail_detail_page"]["normal_bg"].transform, m_ui_container["mail_detail_page"]["event_brief_root"].transform, 2f, true);
						} else {
							SetThemeEventBriefItemValue(map);
							UiUtil.SetWidgetUpDown(m_ui_container["mail_detail_page"]["normal_bg"].transform, m_ui_container["mail_detail_page"]["theme_event_brief_root"].transform, 0f, true);
						}
					}
				}
			}
			else {
				if (m_mail_detail.m_event_id <= 0) {
					m_ui_container["mail_detail_page"]["event_brief_root"].active = false;
					m_ui_container["mail_detail_page"]["theme_event_brief_root"].active = false;
				}
				// No rewards and no jump: the bare body tab is used, the reward list is hidden,
				// and the background is placed at x -2.
				m_ui_container["other_status_root"]["size_bound_widget"].SetTab();
				m_ui_container["reward_list_root"].active = false;
				UiUtil.SetBackgroundHeight(m_ui_container["mail_detail_page"]["other_status_root"].transform, m_ui_container["mail_detail_page"]["normal_bg"].transform, 60, 5f);
				m_ui_container["mail_detail_page"]["normal_bg"].transform.localPosition = new Vector3(-2f, 448f, 0);
			}
		}
	}

	private void SetAlForeignMail() {
		// m_alliance_info must be set when m_has_al_info is true, because every field below reads
		// from it.
		AllianceInfo alliance_info = new AllianceInfo();
		alliance_info = m_mail_detail.m_alliance_info;

		// The card layout replaces the normal body and hides its background.
		mail_status_tab_group.SetTab(m_ui_container["alliance_foreign_status_root"].transform);
		m_ui_container["mail_detail_page"]["normal_bg"].active = false;

		m_ui_container["alliance_info_root"]["alliance_icon"].icon = alliance_info.m_icon_name;
		// Name fields and member counts are joined with "&" into one argument string for
		// GetEscLabel, for example "ABC&Name" or "30&50".
		m_ui_container["alliance_info_root"]["title"].text = DocmData.GetEscLabel(76, alliance_info.m_short_name + "&" + alliance_info.m_name);
		m_ui_container["alliance_info_root"]["chancellor_lb"].text = DocmData.GetEscLabel(46058, alliance_info.m_chancellor);
		m_ui_container["alliance_info_root"]["language_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_ICON, 11);
		m_ui_container["alliance_info_root"]["language_icon"].limit_tex_size = 35f;
		m_ui_container["alliance_info_root"]["language_desc"].text = alliance_info.m_language;
		m_ui_container["alliance_info_root"]["alliance_member_lb"].text = DocmData.GetEscLabel(8, alliance_info.m_member_num + "&" + alliance_info.m_member_limit);
		m_ui_container["alliance_info_root"]["alliance_member_icon"].icon = DataUtil.GetIconName(88, 8);
		m_ui_container["alliance_info_root"]["alliance_force_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 67);
		m_ui_container["alliance_info_root"]["alliance_force_icon"].limit_tex_size = 56f;
		m_ui_container["alliance_info_root"]["alliance_force_lb"].text = Util.LongValueToCommaString(alliance_info.m_force);
		m_ui_container["alliance_info_root"]["alliance_gift_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 60);
		m_ui_container["alliance_info_root"]["alliance_gift_icon"].limit_tex_size = 56f;
		m_ui_container["alliance_info_root"]["alliance_gift_lb"].text = DocmData.GetEscLabel(46063, alliance_info.m_gift_point.ToString());
		AllianceModel.SetAllianceStar(m_ui_container["alliance_info_root"]["alliance_level_root"].transform, alliance_info.m_al_star);
		m_ui_container["alliance_info_root"]["rank_lb"].text = DocmData.GetEscLabel(46059, alliance_info.m_force_rank.ToString());
		m_ui_container["alliance_info_root"]["troop_kill_rank_lb"].text = DocmData.GetEscLabel(46060, alliance_info.m_troop_kill_rank.ToString());

		// Invites hide the message text and the alliance button and show the valid or invalid
		// accept state. Other mails hide the accept root and show the text under the card.
		if (m_mail_detail.m_display_type == (int)MailModel.MAIL_DISPLAY_TYPE.AllianceInvite) {
			m_ui_container["alliance_foreign_status_root"]["text_box"].active = false;
			m_ui_container["alliance_foreign_status_root"]["alliance_btn"].active = false;
			if (m_mail_detail.m_is_available) {
				m_invite_mail_invalid_status_tab_group.SetTab(m_ui_container["mail_detail_page"]["accept_status_root"]["valid_status"].transform);
			}
			else {
				m_invite_mail_invalid_status_tab_group.SetTab(m_ui_container["mail_detail_page"]["accept_status_root"]["invalid_status"].transform);
			}
		}
		else {
			m_ui_container["alliance_foreign_status_root"]["accept_status_root"].active = false;
			m_ui_container["alliance_foreign_status_root"]["mail_detail_text"].text = m_mail_detail.m_content;
			// The text background grows with the text (70, 5f) before the card, the text and the
			// button are stacked with 10f, 25f and 10f gaps.
			UiUtil.SetBackgroundHeight(m_ui_container["alliance_foreign_status_root"]["text_box"]["mail_detail_text"].transform, m_ui_container["alliance_foreign_status_root"]["text_box"]["bg"].transform, 70, 5f);
			UiUtil.SetWidgetUpDown(m_ui_container["alliance_info_root"].transform, m_ui_container["alliance_foreign_status_root"]["text_box"].transform, 10f, true);
			UiUtil.SetWidgetUpDown(m_ui_container["alliance_info_root"].transform, m_ui_container["alliance_foreign_status_root"]["text_box"]["mail_detail_text"].transform, 25f, true);
			UiUtil.SetWidgetUpDown(m_ui_container["alliance_foreign_status_root"]["text_box"].transform, m_ui_container["alliance_btn"].transform, 10f, true);
		}
	}

	public void view_playerinfo_callback(Hashtable map) {
		// Replaces the stored conversation with the one in the map and shows its block state; the
		// map must carry player_mail.
		m_player_mail = (PlayerMail)map["player_mail"];
		if (m_player_mail.m_block) {
			m_ui_container["block_btn"]["not_block_bg"].active = false;
			m_ui_container["block_btn"]["have_block_bg"].active = true;
		}
		else {
			m_ui_container["block_btn"]["not_block_bg"].active = true;
			m_ui_container["block_btn"]["have_block_bg"].active = false;
		}
	}

	public void view_block_btn(Hashtable map) {
		// Flips the local block flag and swaps the two backgrounds. Each call flips once, so two
		// calls restore the first state.
		if (m_player_mail.m_block) {
			m_player_mail.m_block = false;
			m_ui_container["block_btn"]["not_block_bg"].active = true;
			m_ui_container["block_btn"]["have_block_bg"].active = false;
		}
		else {
			m_player_mail.m_block = true;
			m_ui_container["block_btn"]["not_block_bg"].active = false;
			m_ui_container["block_btn"]["have_block_bg"].active = true;
		}
	}

	public void view_block_btn_callback(Hashtable map) {
		// Flips the block flag and its backgrounds the same way as view_block_btn.
		if (m_player_mail.m_block) {
			m_player_mail.m_block = false;
			m_ui_container["block_btn"]["not_block_bg"].active = true;
			m_ui_container["block_btn"]["have_block_bg"].active = false;
		}
		else {
			m_player_mail.m_block = true;
			m_ui_container["block_btn"]["not_block_bg"].active = false;
			m_ui_container["block_btn"]["have_block_bg"].active = true;
		}
	}

	void view_mark_btn(Hashtable map) {
		// Flips the star locally and swaps the backgrounds; this method sends no request.
		m_mail_detail.m_star = !m_mail_detail.m_star;
		if (m_mail_detail.m_star) {
			mark_status_tab_group.SetTab(m_ui_container["mark_select_bg"].transform);
			m_ui_container["mark_select_bg"].active = true;
			m_ui_container["mark_unselect_bg"].active = false;
		}
		else {
			mark_status_tab_group.SetTab(m_ui_container["mark_unselect_bg"].transform);
			m_ui_container["mark_select_bg"].active = false;
			m_ui_container["mark_unselect_bg"].active = true;
		}
	}

	/// <summary>
	/// The collect button is replaced by a spinner until view_success_callback or view_reset_btn
	/// runs.
	/// </summary>
	void view_collect_btn(Hashtable map) {
		//领取后 按钮变成灰色 并加菊花
		SetBtnGrayRequest(map);
	}

	void view_success_callback(Hashtable hash_param) {
		// After a successful collect the body switches to the tab SetNormalMail uses when
		// m_has_collect_reward is true. Mails with a jump target also relabel the jump button on
		// the new tab.
		if (m_mail_detail.m_can_jump) {
			Transform cur_trans = m_ui_container["other_status_root"]["have_no_collect_and_jump_status"].transform;
			m_ui_container["other_status_root"]["have_no_collect_and_jump_status"].SetTab();
			SetJumpBtnLabel(cur_trans);
		}
		else {
			m_ui_container["other_status_root"]["have_no_collect_status"].SetTab();
		}
	}

	/// <summary>
	/// 置灰按钮菊花
	/// </summary>
	/// <param name="map"></param>
	private void SetBtnGrayRequest(Hashtable map) {
		// map["button"] must hold the tapped Transform; its bounds give the spinner the same size.
		Transform tran = (Transform)map["button"];
		Bounds tran_bounds = NGUIMath.CalculateRelativeWidgetBounds(tran);

		// The button is hidden and a spinner is loaded under the same parent at the same local
		// position.
		m_ui_container[tran].active = false;
		GameObject go = UiUtil.LoadWeadLoad(m_ui_container[tran].parent, tran.localPosition, tran_bounds);

		// Any earlier spinner is destroyed before the new one is stored, so at most one exists.
		CleanLoadAnim();
		m_load_anim = go;
	}

	IEnumerator view_reset_btn(Hashtable map) {
		// map["type"] must be a SeqType; only the collect type restores greyed buttons, while the
		// spinner is removed for any type.
		if (((SeqType)map["type"]).m_type == BUTTON_TYPE.MAIL_DETAIL_COLLECT) {
			RestoreGrayColor[] grays = m_trans.GetComponentsInChildren<RestoreGrayColor>();
			foreach (RestoreGrayColor rgc in grays) {
				rgc.Reset();
			}
		}
		CleanLoadAnim();
		yield break;
	}

	/// <summary>
	/// 清除菊花
	/// </summary>
	void CleanLoadAnim() {
		// DestroyImmediate removes the spinner at once. The field is not cleared, but Unity's
		// overloaded null check treats a destroyed object as null, so later calls skip it.
		if (m_load_anim != null) {
			UnityEngine.Object.DestroyImmediate(m_load_anim);
		}
	}

	#region player mail page	
	private void SetPlayerMailList(Hashtable map) {
		// delete_refresh is optional here and defaults to false.
		bool is_delete_refresh = false;
		if (map.ContainsKey("delete_refresh")) {
			is_delete_refresh = (bool)map["delete_refresh"];
		}
		// detail_mail_list must be present; the conversation is parsed from it and kept as
		// m_player_mail.
		m_detail_mail_list = (DetailMailList)map["detail_mail_list"];

		m_player_mail = MailModel.ParsePlayerMail(m_detail_mail_list);
		List<MailChat> mail_chat_list = new List<MailChat>();
		mail_chat_list = m_player_mail.m_mail_detail_list;
		// re_pos defaults to true, which scrolls to the first row after the build; callers pass
		// false to keep the scroll position, as the translate toggle does.
		bool re_pos = true;
		if (map.ContainsKey("re_pos")) {
			re_pos = (bool)map["re_pos"];
		}
		// Builds or reuses one row per message and refills mc_tran_list in the same order as the
		// message list.
		m_player_mail_list.GopInstantiate(mail_chat_list.Count, ref mc_tran_list, re_pos, false);
		Camera cam = m_ui_container["mail_list_panel"].transform.GetComponentInChildren<Camera>();
		// The drag handler is reattached on every build, so dragging closes the popup of the last
		// tapped row.
		cam.GetComponent<UIDraggableCamera>().onDrag = OnPlayerMailDragCallBack;
		// Each row is filled first and then placed 20 below the row before it; a row must be
		// filled before it is placed, because its size depends on its content.
		for (int i = 0; i < mail_chat_list.Count; i++) {
			SetItemValue(mc_tran_list[i], i);
			if (i > 0) {
				UiUtil.SetWidgetUpDown(mc_tran_list[i], mc_tran_list[i - 1], 20, false);
			}
		}
		// Requires at least one message: both mc_tran_list[0] here and m_mail_detail_list[0] below
		// are read without a count check.
		if (re_pos) {
			Transform cur_tran = mc_tran_list[0];
			m_player_mail_list.LookAtVertical(cur_tran);
		}
		// After a delete, the list is pulled back inside its bounds so that removed rows leave no
		// gap past the end.
		if (is_delete_refresh) {
			m_player_mail_list.ConstrainToBounds();
		}

		// Exactly one of the two mark backgrounds is active, following the parsed star flag.
		if (m_player_mail.m_star) {
			m_ui_container["mail_mark_btn"]["mark_unselect_bg"].active = false;
			m_ui_container["mail_mark_btn"]["mark_select_bg"].active = true;
		}
		else {
			m_ui_container["mail_mark_btn"]["mark_unselect_bg"].active = true;
			m_ui_container["mail_mark_btn"]["mark_select_bg"].active = false;
		}

		// When the first mail has display type 10, the footer hides the block controls and a fixed
		// label becomes the title. Otherwise the block footer and the player's name are shown.
		if (m_detail_mail_list.m_mail_detail_list[0].m_display_type == 10) {
			m_ui_container["player_mail_page"]["footer"]["block_status"].active = false;
			m_ui_container["player_mail_page"]["footer"]["normal_status"].active = true;
			m_ui_container["player_mail_page"]["mail_page_title"].text = DocmData.GetLabel(63022);
		}
		else {
			m_ui_container["player_mail_page"]["footer"]["block_status"].active = true;
			m_ui_container["player_mail_page"]["footer"]["normal_status"].active = false;
			if (m_player_mail.m_block) {
				m_ui_container["block_btn"]["not_block_bg"].active = false;
				m_ui_container["block_btn"]["have_block_bg"].active = true;
			}
			else {
				m_ui_container["block_btn"]["not_block_bg"].active = true;
				m_ui_container["block_btn"]["have_block_bg"].active = false;
			}
			m_ui_container["player_mail_page"]["mail_page_title"].text = m_player_mail.m_playname;
		}
	}

	private void SetItemValue(Transform tran, int idx) {
		// A fresh TabGroup per row chooses the self or others side; item_trans is then narrowed to
		// that side for the rest of the method.
		TabGroup cur_status_tab_group = new TabGroup();
		UITransform item_trans = m_ui_container[tran];
		cur_status_tab_group.AddTab(item_trans["others_status_root"].transform);
		cur_status_tab_group.AddTab(item_trans["self_status_root"].transform);
		MailChat cur_mail_chat = new MailChat();
		cur_mail_chat = m_player_mail.m_mail_detail_list[idx];
		string mask_type = string.Empty;
		// 0 means the player sent the message and 1 means someone else did; tap handlers read it
		// back from the row name.
		int is_sender_self = 0; //0是自己 1是别人
		if (cur_mail_chat.m_sendself) {
			cur_status_tab_group.SetTab(item_trans["self_status_root"].transform);
			item_trans = item_trans["self_status_root"];
		}
		else {
			cur_status_tab_group.SetTab(item_trans["others_status_root"].transform);
			item_trans = item_trans["others_status_root"];
			is_sender_self = 1;
		}
		// Prepends the index, the mail id and the sender flag to the row name. Example: row 3,
		// mail 9001 from another player gets AddParam(3) + AddParam(9001) + AddParam(1) in front
		// of the old name, and GetParamList later returns them as entries 0, 1 and 2.
		tran.name = Util.AddParam(idx) + Util.AddParam(cur_mail_chat.m_id) + Util.AddParam(is_sender_self) + tran.name;
		item_trans["click_status"].active = false;
		// The timestamp is narrowed to int before formatting.
		item_trans["time_desc"].text = Util.SecToYMDHMS((int)cur_mail_chat.m_time);
		// Gift rows hide the text bubble and use gift_root as the anchor of the title row; other
		// rows use mask_root.
		if (GiftModel.IsGift(cur_mail_chat)) {
			item_trans["mask_root"].active = false;
			mask_type = "gift_root";
			// A picked gift hides the avatar and shows an open banner whose text names the
			// recipient for own messages and the sender for the others'.
			if (cur_mail_chat.m_is_pick_type) {
				item_trans["gift_root"]["gift_give_status"].active = false;
				item_trans["player_icon"].active = false;
				item_trans["gift_root"]["gift_open_root"].active = true;
				if (is_sender_self == 0) {
					item_trans["gift_root"]["gift_open_root"]["open_desc"].text = DocmData.GetEscLabel(66010, cur_mail_chat.m_to);
				}
				else {
					item_trans["gift_root"]["gift_open_root"]["open_desc"].text = DocmData.GetEscLabel(66011, cur_mail_chat.m_from);
				}
				// The banner background grows to the text width plus 45, keeping its own height.
				Vector2 cur_widget_size = item_trans["gift_root"]["gift_open_root"]["open_desc"].widget_size;
				Vector2 new_widget_size = new Vector2(cur_widget_size.x + 45f, item_trans["gift_root"]["gift_open_root"]["bg_sp"].widget_size.y);
				item_trans["gift_root"]["gift_open_root"]["bg_sp"].widget_size = new_widget_size;
			}
			else {
				// An unopened gift shows its item name and icon, with a label chosen by sender
				// side and by m_is_gift_collect, four labels in all.
				item_trans["gift_root"]["gift_give_status"].active = true;
				item_trans["gift_root"]["gift_open_root"].active = false;
				item_trans["gift_root"]["gift_give_status"]["gift_name_desc"].text = ItemModel.GetItemById(cur_mail_chat.m_gift_id).m_name;
				item_trans["gift_root"]["gift_give_status"]["gift_icon"].icon = cur_mail_chat.m_gift_icon;
				item_trans["gift_root"]["gift_give_status"]["gift_mask"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 62);
				if (is_sender_self == 1) {
					if (cur_mail_chat.m_is_gift_collect) {
						item_trans["gift_root"]["gift_give_status"]["gift_lb"].text = DocmData.GetLabel(66009);
					}
					else {
						item_trans["gift_root"]["gift_give_status"]["gift_lb"].text = DocmData.GetLabel(66008);
					}
				}
				else {
					if (cur_mail_chat.m_is_gift_collect) {
						item_trans["gift_root"]["gift_give_status"]["gift_lb"].text = DocmData.GetLabel(66040);
					}
					else {
						item_trans["gift_root"]["gift_give_status"]["gift_lb"].text = DocmData.GetLabel(66039);
					}
				}
			}
		}
		else {
			item_trans["mask_root"].active = true;
			item_trans["gift_root"].active = false;
			mask_type = "mask_root";
		}

		//高亮联盟坐标
		string send_self_msg = HandleCoordColor(cur_mail_chat.m_content);
		// Both the original and the translated text get coordinate highlighting, so whichever is
		// shown stays tappable.
		string translate_msg = HandleCoordColor(cur_mail_chat.m_translate_content);

		// True when no translation row applies; the layout below then skips the translation
		// anchors.
		bool is_has_long_support = false;
		if (!cur_mail_chat.m_sendself) {
			List<Title> display_title = new List<Title>();
			// Only a main title with a nonzero id is shown, never on picked gifts. Without one,
			// the bubble moves back to the local origin.
			if (cur_mail_chat.m_sender_main_title.m_id != 0) {
				display_title.Add(cur_mail_chat.m_sender_main_title);
			}
			if ((display_title.Count > 0) &&  (!cur_mail_chat.m_is_pick_type)) {
				item_trans["title_root"].active = true;
				UiUtil.SetWidgetUpDown(item_trans["title_root"].transform, item_trans[mask_type].transform, -17f, true);
				UiUtil.SetTitle(item_trans["title_root"].transform, display_title, cur_mail_chat.m_sendself);
			}
			else {
				item_trans["title_root"].active = false;
				item_trans[mask_type].transform.localPosition = Vector3.zero;
			}

			//app language
			if (string.IsNullOrEmpty(cur_mail_chat.m_translate_content) ||
				cur_mail_chat.m_translate_content == cur_mail_chat.m_content ||
				cur_mail_chat.m_raw_language == UserData.GetLanguageId()) {
				// No translation: empty, unchanged or same-language text shows the original and
				// hides the translation notice.
				item_trans["translate_desc"].active = false;
				is_has_long_support = true;
				item_trans["msg_desc"].text = send_self_msg;
			}
			else {
				// Same rule as SetNormalMail: the config default, inverted for ids in
				// m_no_translate_table.
				if (m_translate_turn_on) {
					if (!m_no_translate_table.ContainsKey(cur_mail_chat.m_id)) {
						item_trans["msg_desc"].text = translate_msg;
						item_trans["translate_desc"].text = DocmData.GetEscLabel(28310, GetLanguageName(cur_mail_chat.m_raw_language));
					}
					else {
						item_trans["msg_desc"].text = send_self_msg;
						item_trans["translate_desc"].text = DocmData.GetLabel(28311);
					}
				}
				else {
					if (m_no_translate_table.ContainsKey(cur_mail_chat.m_id)) {
						item_trans["msg_desc"].text = translate_msg;
						item_trans["translate_desc"].text = DocmData.GetEscLabel(28310, GetLanguageName(cur_mail_chat.m_raw_language));
					}
					else {
						item_trans["msg_desc"].text = send_self_msg;
						item_trans["translate_desc"].text = DocmData.GetLabel(28311);
					}
				}
			}
		}
		else {
			List<Title> display_title = new List<Title>();
			if (cur_mail_chat.m_sender_main_title.m_id != 0) {
				display_title.Add(cur_mail_chat.m_sender_main_title);
			}
			if ((display_title.Count > 0) && (!cur_mail_chat.m_is_pick_type)) {
				item_trans["title_root"].active = true;
				UiUtil.SetWidgetUpDown(item_trans["title_root"].transform, item_trans[mask_type].transform, -17f, true);
				UiUtil.SetTitle(item_trans["title_root"].transform, display_title, cur_mail_chat.m_sendself);
			}
			else {
				item_trans["title_root"].active = false;
				item_trans[mask_type].transform.localPosition = Vector3.zero;
			}

			// Own messages always show the original text and never offer translation.
			item_trans["msg_desc"].text = send_self_msg;
			is_has_long_support = true;
		}

		// The avatar is set for every row, including a picked gift whose avatar was hidden above.
		item_trans["player_icon"].icon = cur_mail_chat.m_from_icon;
		item_trans["player_icon"].limit_tex_size = 92f;

		// Conversation pages of type 0 and own messages use the mask bubble; other players'
		// messages on type 10 use support_mask below.
		if (m_display_type == 0 || is_sender_self == 0) {
			//固定bound container
			item_trans["mask"].SetTab();
			// The text is measured while the mask is inactive, then the mask is turned back on.
			item_trans["mask"].active = false;
			Bounds cur_tran_bounds = NGUIMath.CalculateRelativeWidgetBounds(item_trans["msg_desc"].transform);
			item_trans["mask"].active = true;
			UiUtil.SetWidgetUpDown(item_trans["size_bound_widget_top"].transform, item_trans["time_desc"].transform, 10f, true);
			// Bubble height is text height plus 72, with a floor: under 88 becomes 100. Example:
			// text 10 gives 82, which becomes 100; text 30 gives 102, which stays.
			item_trans["mask"].tex_size = new Vector2(item_trans["mask"].tex_size.x, cur_tran_bounds.size.y + 72);
			if ((item_trans["mask"].tex_size.y < 88f)) {
				item_trans["mask"].tex_size = new Vector2(item_trans["mask"].tex_size.x, 100f);
			}
			// With a translation, the notice and the translate button are anchored inside the
			// bubble's bottom right. Without one, other players' rows hide the button.
			if (!is_has_long_support) {
				UiUtil.SetWidgetInternalAnchor(item_trans["mask"].transform, item_trans["translate_desc"].transform, 70f, 16f, UIWidget.Pivot.BottomRight);
				UiUtil.SetWidgetInternalAnchor(item_trans["mask"].transform, item_trans["item_translate_btn"].transform, 17f, 14f, UIWidget.Pivot.BottomRight);
			}
			else if (is_sender_self == 1) {
				item_trans["item_translate_btn"].active = false;
			}

			// The tap collider is rebuilt from the whole row's bounds: 510 wide, as tall as the
			// row, centred at its vertical middle.
			cur_tran_bounds = NGUIMath.CalculateRelativeWidgetBounds(tran);
			BoxCollider box_collider = tran.GetComponent<BoxCollider>();
			// Gift rows shift the collider 17 to the side of their sender and text rows shift it
			// 66, negative for own messages and positive for others.
			if (GiftModel.IsGift(cur_mail_chat)) {
				if (is_sender_self == 0) {
					box_collider.center = new Vector3(-17f, cur_tran_bounds.center.y, 0);
				}
				else {
					box_collider.center = new Vector3(17f, cur_tran_bounds.center.y, 0);
				}
			}
			else {
				if (is_sender_self == 0) {
					box_collider.center = new Vector3(-66f, cur_tran_bounds.center.y, 0);
				}
				else {
					box_collider.center = new Vector3(66f, cur_tran_bounds.center.y, 0);
				}
			}
			box_collider.size = new Vector3(510, cur_tran_bounds.size.y, 0);
		}
		else if (m_display_type == 10 && is_sender_self == 1) {
			// support_mask bubble: text height plus 40, raised to 88 when smaller. Example: text
			// 30 gives 70, which becomes 88.
			item_trans["support_mask"].SetTab();
			item_trans["support_mask"].active = false;
			Bounds cur_tran_bounds = NGUIMath.CalculateRelativeWidgetBounds(item_trans["msg_desc"].transform);
			item_trans["support_mask"].active = true;
			UiUtil.SetWidgetUpDown(item_trans["size_bound_widget_top"].transform, item_trans["time_desc"].transform, 10f, true);
			item_trans["support_mask"].tex_size = new Vector2(item_trans["support_mask"].tex_size.x, cur_tran_bounds.size.y + 40);
			if ((item_trans["support_mask"].tex_size.y < 88f)) {
				item_trans["support_mask"].tex_size = new Vector2(item_trans["support_mask"].tex_size.x, 88f);
			}
			// The anchors differ from the mask layout (50f/7f and 12f/2f), and rows with no
			// translation hide the translate button.
			if (!is_has_long_support) {
				UiUtil.SetWidgetInternalAnchor(item_trans["support_mask"].transform, item_trans["translate_desc"].transform, 50f, 7f, UIWidget.Pivot.BottomRight);
				UiUtil.SetWidgetInternalAnchor(item_trans["support_mask"].transform, item_trans["item_translate_btn"].transform, 12f, 2f, UIWidget.Pivot.BottomRight);
			}
			else {
				item_trans["item_translate_btn"].active = false;
			}

			// The collider is rebuilt the same way as in the mask branch; this branch only runs
			// for other players' rows, so the centre is +66.
			cur_tran_bounds = NGUIMath.CalculateRelativeWidgetBounds(tran);
			BoxCollider box_collider = tran.GetComponent<BoxCollider>();

			if (is_sender_self == 0) {
				box_collider.center = new Vector3(-66f, cur_tran_bounds.center.y, 0);
			}
			else {
				box_collider.center = new Vector3(66f, cur_tran_bounds.center.y, 0);
			}
			box_collider.size = new Vector3(510, cur_tran_bounds.size.y, 0);
		}
	}

	public void SetCameraPos(Transform mark_root) {
		// The list's scroll camera is looked up as a child of mail_list_panel on each call.
		Camera cam = m_ui_container["mail_list_panel"].transform.GetComponentInChildren<Camera>();
		// With no popup open on the tapped row, only a tap on the last row moves anything: the
		// camera drops 30 local units so the row clears the bottom edge.
		if ((!m_ui_container[mark_root]["self_status_root"]["click_status"].active) && (!m_ui_container[mark_root]["others_status_root"]["click_status"].active)) {
			List<string> param_list = Util.GetParamList(mark_root.name);
			// Entry 0 of the row name is the row index written by SetItemValue.
			int camera_idx = int.Parse(param_list[0]);
			if (camera_idx == m_detail_mail_list.m_mail_detail_list.Count - 1) {
				cam.transform.localPosition = new Vector3(cam.transform.localPosition.x, cam.transform.localPosition.y - 30f, cam.transform.localPosition.z);
			}
		}
		else {
			// With a popup open, the panel's vertical midline is half the panel height above the
			// camera's world y.
			Vector3 cam_pos = cam.transform.position;
			Vector3 top_left = m_ui_container["mail_list_panel"]["top_left"].transform.position;
			Vector3 bottom_right = m_ui_container["mail_list_panel"]["bottom_right"].transform.position;
			float t_h = Mathf.Abs(top_left.y - bottom_right.y);
			float mid_line_y = t_h / 2 + cam_pos.y;
			Transform mark_tran = m_ui_container[mark_root]["mark"].transform;
			// A mark above the midline lifts the camera by the difference. Example: panel height 2
			// and camera y 0 give midline 1; a mark at 1.3 moves the camera to 0.3.
			if (mark_tran.position.y > mid_line_y) {
				//需要上移摄像机
				Vector3 new_pos = new Vector3(cam_pos.x, cam_pos.y + (mark_tran.position.y - mid_line_y), cam_pos.z);
				// The move runs as a coroutine so it can finish after the frame ends.
				StartCoroutine(RealSetCamera(cam.transform, new_pos));
			}
		}
	}

	IEnumerator RealSetCamera(Transform cam_trans, Vector3 camera_pos) {
		// Bounds are recalculated first so the spring target is measured against the current rows.
		cam_trans.GetComponent<UIDraggableCamera>().CalculateBounds();
		SpringPosition.BeginImmediately(cam_trans.gameObject, camera_pos);
		// After the spring starts, the position is forced to the exact target once the frame has
		// ended.
		yield return new WaitForEndOfFrame();
		cam_trans.position = new Vector3(camera_pos.x, camera_pos.y, camera_pos.z);
	}

	public void OnPlayerMailDragCallBack() {
		// Drags close whichever popup side of the last tapped row is open; nothing happens before
		// the first tap.
		if (m_last_click_tran != null) {
			if (m_ui_container[m_last_click_tran]["others_status_root"]["click_status"].active) {
				m_ui_container[m_last_click_tran]["others_status_root"]["click_status"].active = false;
			}
			if (m_ui_container[m_last_click_tran]["self_status_root"]["click_status"].active) {
				m_ui_container[m_last_click_tran]["self_status_root"]["click_status"].active = false;
			}
		}
	}

	private bool IsMailItemGift(int mail_id, ref MailChat mail_chat) {
		// Linear scan for the first message with this id that is also a gift; it is returned
		// through mail_chat, which stays unchanged when nothing matches.
		for (int i = 0; i < m_player_mail.m_mail_detail_list.Count; i++) {
			if (m_player_mail.m_mail_detail_list[i].m_id == mail_id &&
				GiftModel.IsGift(m_player_mail.m_mail_detail_list[i])) {
				mail_chat = m_player_mail.m_mail_detail_list[i];
				return true;
			}
		}
		return false;
	}

	private void SetGiftCollected(MailChat chat) {
		// The flag is set on the passed object, which is then put at the index of the first entry
		// with the same id and gift id; the list keeps its length and order.
		chat.m_is_gift_collect = true;
		for (int i = 0; i < m_player_mail.m_mail_detail_list.Count; i++) {
			if (m_player_mail.m_mail_detail_list[i].m_id == chat.m_id &&
				m_player_mail.m_mail_detail_list[i].m_gift_id == chat.m_gift_id) {
				m_player_mail.m_mail_detail_list.RemoveAt(i);
				m_player_mail.m_mail_detail_list.Insert(i, chat);
				break;
			}
		}
	}

	IEnumerator view_gift_open_btn_callback(Hashtable map) {
		// map["gift"] must hold the MailChat that was opened; it is marked collected before any
		// listener gets the map.
		Transform btn_tran = (Transform)map["cur_btn"];
		MailChat mc = new MailChat();
		mc = (MailChat)map["gift"];
		SetGiftCollected(mc);
		// The same map goes to the MailDetail refresh action and then to the gift open result.
		MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_gift_open_call_back"), map);
		MsgManager.Broadcast(MsgHelper.Action("GiftOpenSuc", "action_open"), map);
		yield break;
	}

	public IEnumerator view__d__d__d_mail_list_item(Hashtable hash_param) {
		// Row tap handler: it records the row, parses the row name, and then either routes a gift
		// or toggles the message popup.
		Transform last_click_tran = (Transform)hash_param["last_click_transform"];
		Transform item_click_tran = (Transform)hash_param["item_click_transform"];

		// The row is stored before any branch, so a later drag can close its popup.
		m_last_click_tran = item_click_tran;
		List<string> param_list;
		int is_sender_self = 0;
		int mail_id = -1;
		MailChat mail_chat = new MailChat();
		bool is_gift = false;
		param_list = Util.GetParamList(item_click_tran.name);
		// Entries 1 and 2 hold the mail id and the sender flag; shorter names are treated as
		// non-gift rows.
		if (param_list.Count > 2) {
			int.TryParse(param_list[1], out mail_id);
			is_gift = IsMailItemGift(mail_id, ref mail_chat);
		}
		if (is_gift) {
			// Picked gifts do nothing here apart from the camera adjustment at the end.
			if (!mail_chat.m_is_pick_type) {
				int.TryParse(param_list[2], out is_sender_self);
				Hashtable gift_param = new Hashtable();
				gift_param.Add("gift", mail_chat);
				gift_param.Add("is_self", is_sender_self);
				gift_param.Add("cur_btn", item_click_tran);
				// An own gift opens the result view directly. Someone else's uncollected gift
				// plays the open animation, passing the row index and the callback action; an
				// already collected one opens the result view.
				if (is_sender_self == 0) {
					MsgManager.Broadcast(MsgHelper.Action("GiftOpenSuc", "action_open"), gift_param);
				}
				else {
					if (!mail_chat.m_is_gift_collect) {
						m_callback = "action_gift_open_btn_callback";
						gift_param.Add("callback", m_callback);
						int item_idx = -1;
						int.TryParse(param_list[0], out item_idx);
						gift_param.Add("item_idx", item_idx);
						MsgManager.Broadcast(MsgHelper.Action("GiftAnim", "action_open"), gift_param);
					}
					else {
						MsgManager.Broadcast(MsgHelper.Action("GiftOpenSuc", "action_open"), gift_param);
					}
				}
			}
		}
		else {
			// Non-gift rows read entry 2 without checking the count, so their names must carry at
			// least three params.
			bool is_has_long_support = true;
			string msg_str = string.Empty;
			int.TryParse(param_list[2], out is_sender_self);
			if (is_sender_self == 0) {
				msg_str = m_ui_container[item_click_tran]["self_status_root"]["mask_root"]["msg_desc"].text;
			}
			else {
				msg_str = m_ui_container[item_click_tran]["others_status_root"]["mask_root"]["msg_desc"].text;
			}
			string reg_str = "\\(k:\\d+,x:\\d+,y:\\d+\\)";
			List<string> matches = new List<string>();
			// Same pattern as m_coord_pattern on the shown text; any coordinate switches the popup
			// to its three-button layout.
			foreach (Match match in Regex.Matches(msg_str.ToLower(), reg_str)) {
				matches.Add(match.Value);
			}
			is_has_long_support = matches.Count > 0;
			
			// A first tap, or a second tap on the same row, toggles that row's popup. A tap on
			// another row first closes the popup of the previous row.
			if (last_click_tran == null || item_click_tran.name.Equals(last_click_tran.name)) {
				param_list = Util.GetParamList(item_click_tran.name);
				if (param_list.Count > 2) {
					int.TryParse(param_list[2], out is_sender_self);
					if (is_sender_self == 0) {
						m_ui_container[item_click_tran]["self_status_root"]["click_status"].active = !m_ui_container[item_click_tran]["self_status_root"]["click_status"].active;
					}
					else {
						m_ui_container[item_click_tran]["others_status_root"]["click_status"].active = !m_ui_container[item_click_tran]["others_status_root"]["click_status"].active;
					}
				}
			}
			else {
				param_list = Util.GetParamList(last_click_tran.name);
				if (param_list.Count > 2) {
					int.TryParse(param_list[2], out is_sender_self);
					if (is_sender_self == 0) {
						m_ui_container[last_click_tran]["self_status_root"]["click_status"].active = false;
					}
					else {
						m_ui_container[last_click_tran]["others_status_root"]["click_status"].active = false;
					}
				}
				param_list = Util.GetParamList(item_click_tran.name);
				if (param_list.Count > 2) {
					int.TryParse(param_list[2], out is_sender_self);
					if (is_sender_self == 0) {
						m_ui_container[item_click_tran]["self_status_root"]["click_status"].active = !m_ui_container[item_click_tran]["click_status"].active;
					}
					else {
						m_ui_container[item_click_tran]["others_status_root"]["click_status"].active = !m_ui_container[item_click_tran]["click_status"].active;
					}
				}
			}

			// Picks whichever side's popup is now open; no container is found when the tap closed
			// the popup.
			Transform cur_click_container = null;
			if (m_ui_container[item_click_tran]["self_status_root"]["click_status"].active) {
				cur_click_container = m_ui_container[item_click_tran]["self_status_root"]["click_status"].transform;
			}
			else if (m_ui_container[item_click_tran]["others_status_root"]["click_status"].active) {
				cur_click_container = m_ui_container[item_click_tran]["others_status_root"]["click_status"].transform;
			}
			if (cur_click_container != null) {
				if (is_has_long_support) {
					m_ui_container[cur_click_container]["tips_tab_group"]["three_btn_status"].SetTab();
				}
				else {
					m_ui_container[cur_click_container]["tips_tab_group"]["two_btn_status"].SetTab();
				}
			}
			// On other players' rows the translate button follows the visibility of
			// translate_desc.
			if (is_sender_self != 0) {
				if (!is_gift) {
					m_ui_container[item_click_tran]["others_status_root"]["item_translate_btn"].active = m_ui_container[item_click_tran]["translate_desc"].active;
				}
			}
		}

		// Bounds are constrained at the end of the frame, after this tap's popup changes, and only
		// then is the camera adjusted.
		UIDraggableCamera draggable_camera = m_ui_container["mail_list_panel"]["mail_list_panel_scroll_camera"].draggableCamera;
		StartCoroutine(Constrain(draggable_camera));

		SetCameraPos(item_click_tran);
		yield break;
	}
	private IEnumerator Constrain(UIDraggableCamera ui_dc, bool immediate = false) {
		// Waiting for the end of the frame lets this frame's widget changes finish before the
		// bounds are measured.
		yield return new WaitForEndOfFrame();
		ui_dc.CalculateBounds();
		ui_dc.ConstrainToBounds(immediate);
	}

	public IEnumerator view_mail_mark_btn(Hashtable hash_param) {
		// Flips the conversation's star locally and keeps exactly one of the mark backgrounds
		// active.
		if (m_player_mail.m_star) {
			m_player_mail.m_star = false;
			m_ui_container["mail_mark_btn"]["mark_unselect_bg"].active = true;
			m_ui_container["mail_mark_btn"]["mark_select_bg"].active = false;
		}
		else {
			m_player_mail.m_star = true;
			m_ui_container["mail_mark_btn"]["mark_unselect_bg"].active = false;
			m_ui_container["mail_mark_btn"]["mark_select_bg"].active = true;
		}
		yield break;
	}

	/// <summary>
	/// Static so it can be passed as the drag-top callback; the reply comes back to
	/// view_add_more_mail_item.
	/// </summary>
	public static void AddMoreMailItem() {
		MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_add_more_mail_item"), new Hashtable());
	}

	private void view_add_more_mail_item(Hashtable map) {
		// refresh_flag must be a bool. When it is true, the whole list is rebuilt from the map,
		// which then also needs detail_mail_list.
		bool refresh_flag = (bool)map["refresh_flag"];
		if (refresh_flag) {
			SetPlayerMailList(map);
		}
	}
	#endregion

	/// <summary>
	/// 关闭
	/// </summary>
	/// <returns></returns>
	public override IEnumerator view_close(Hashtable map) {
		// Falls back to hiding the root when there is no tween to play backward.
		if (m_play_tween != null) {
			m_play_tween.Play(false);
		}
		else {
			m_ui_container[m_trans].active = false;
		}
		// Translation toggles last only while the window is open; a reopened window starts from
		// the config default again.
		m_no_translate_table.Clear();
		yield break;
	}

	private IEnumerator view_item_translate_btn(Hashtable map) {
		// mail_id must be boxed as long; a second toggle removes the id again, so the state goes
		// back and forth.
		long mail_id = (long)map["mail_id"];
		if (m_no_translate_table.ContainsKey(mail_id)) {
			m_no_translate_table.Remove(mail_id);
		}
		else {
			m_no_translate_table.Add(mail_id, string.Empty);
		}
		// re_pos false keeps the scroll position when the conversation page is requested again.
		Hashtable hash_param = new Hashtable();
		hash_param.Add("re_pos", false);
		MsgManager.Broadcast(MsgHelper.Action("MailDetail", "action_player_mail_page"), hash_param);
		yield break;
	}

	private IEnumerator view_translate_btn(Hashtable map) {
		// Same toggle as view_item_translate_btn, but the refresh goes to the MailListInfo list
		// item action and includes the mail id.
		long mail_id = (long)map["mail_id"];
		if (m_no_translate_table.ContainsKey(mail_id)) {
			m_no_translate_table.Remove(mail_id);
		}
		else {
			m_no_translate_table.Add(mail_id, string.Empty);
		}
		Hashtable hash_param = new Hashtable();
		hash_param.Add("re_pos", false);
		hash_param.Add("mail_id", mail_id);
		MsgManager.Broadcast(MsgHelper.Action("MailListInfo", "action__d__d_mail_list_item"), hash_param);
		yield break;
	}

	#region Theme Event

	/// <summary>
	/// Event Info
	/// </summary>
	private void SetEventBriefItemValue(long event_id) {
		// The timer callback writes under this root, so it is stored before anything else.
		m_event_transform = m_ui_container["mail_detail_page"]["event_brief_root"].transform;
		m_ui_container["mail_detail_page"]["event_brief_root"]["event_icon"].icon = DataUtil.GetIconName(ICON_TYPE.EVENT_TYPE, m_mail_detail.m_event_type);
		m_ui_container["mail_detail_page"]["event_brief_root"]["difficulty_desc"].text = MailModel.GetEventTypeTitle(m_mail_detail.m_event_type);
		m_ui_container["mail_detail_page"]["event_brief_root"]["point_desc"].text = Util.LongValueToCommaString(m_mail_detail.m_points);

		// The id -1 marks "not found" until the scan finds an event with a matching id.
		List<EventBrief> event_list = EventModel.GetEventBriefList();
		EventBrief  cur_brief = new EventBrief();
		cur_brief.m_id = -1;
		for (int i = 0; i < event_list.Count; i++) {
			if (event_list[i].m_id == event_id) {
				cur_brief = event_list[i];
				break;
			}
		}

		// No running event shows the no-event tab and stops any running countdown. A match shows
		// the end tab, makes the root clickable and sets the seconds left; for example, end 1000
		// at game time 400 leaves 600.
		if (cur_brief.m_id == -1) {
			m_is_event_active = false;
			CancelInvoke("UpdateEventBriefTime");
			m_ui_container["mail_detail_page"]["event_brief_root"]["no_event_status"].SetTab();
		}
		else {
			m_is_event_active = true;
			m_ui_container["mail_detail_page"]["event_brief_root"]["end_status"].SetTab();
			m_ui_container["mail_detail_page"]["event_brief_root"].clickable = true;
			m_time_left = cur_brief.m_end_time - TimerManager.GameTime();
			m_ui_container["mail_detail_page"]["event_brief_root"]["end_status"]["time_desc"].text = Util.SecToDHMS(m_time_left);
		}

		// The countdown is restarted on both paths, every second after a one-second delay;
		// UpdateEventBriefTime stops it when the page is hidden or the time runs out.
		CancelInvoke("UpdateEventBriefTime");
		InvokeRepeating("UpdateEventBriefTime", 1, 1);
	}

	/// <summary>
	/// Event Info
	/// </summary>
	private void SetThemeEventBriefItemValue(Hashtable map) {
		// Stores the theme root for the timer, then fills points, icon and title from the mail.
		m_event_transform = m_ui_container["mail_detail_page"]["theme_event_brief_root"].transform;
		m_ui_container["mail_detail_page"]["theme_event_brief_root"]["point_desc"].text = Util.LongValueToCommaString(m_mail_detail.m_points);
		m_ui_container["mail_detail_page"]["theme_event_brief_root"]["normal_icon"].icon = DataUtil.GetIconName(30, m_mail_detail.m_event_ui);
		m_ui_container["mail_detail_page"]["theme_event_brief_root"]["event_title_desc"].text = m_mail_detail.m_event_title;

		Transform cur_trans = m_ui_container["mail_detail_page"]["theme_event_brief_root"].transform;
		// The kingdoms badge appears only when m_kindoms is nonzero.
		if (m_mail_detail.m_kindoms == 0) {
			m_ui_container[cur_trans]["cornermark_status_root"]["kingdows_status"].active = false;
		} else {
			m_ui_container[cur_trans]["cornermark_status_root"]["kingdows_status"].active = true;
			m_ui_container[cur_trans]["cornermark_status_root"]["kingdows_status"]["lb"].text = DocmData.GetLabel("65057");
		}

		// Event type 999 hides the corner mark. 1000 and 1003 share one badge set, 1001 has its
		// own, and every other type uses a third set.
		if (m_mail_detail.m_event_type == 999) {
			m_ui_container[cur_trans]["cornermark_status_root"]["show_status"].active = false;
			IconCtrl.LoadIcon(m_ui_container[cur_trans]["event_title_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 76), false);
		}
		else {
			m_ui_container[cur_trans]["cornermark_status_root"]["show_status"].active = true;
			if (m_mail_detail.m_event_type == 1000 || m_mail_detail.m_event_type == 1003) {
				m_ui_container[cur_trans]["cornermark_status_root"]["show_status"]["cornermark_lb"].text = DocmData.GetLabel("65060");
				IconCtrl.LoadIcon(m_ui_container[cur_trans]["cornermark_status_root"]["show_status"]["cornermark_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 47), false);
				IconCtrl.LoadIcon(m_ui_container[cur_trans]["event_title_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 76), false);
			} else if (m_mail_detail.m_event_type == 1001) {
				m_ui_container[cur_trans]["cornermark_status_root"]["show_status"]["cornermark_lb"].text = DocmData.GetLabel("65119");
				IconCtrl.LoadIcon(m_ui_container[cur_trans]["cornermark_status_root"]["show_status"]["cornermark_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 74), false);
				IconCtrl.LoadIcon(m_ui_container[cur_trans]["event_title_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 75), false);
			} 
			else {
				m_ui_container[cur_trans]["cornermark_status_root"]["show_status"]["cornermark_lb"].text = DocmData.GetLabel("65202");
				IconCtrl.LoadIcon(m_ui_container[cur_trans]["cornermark_status_root"]["show_status"]["cornermark_sp"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 82), false);
				IconCtrl.LoadIcon(m_ui_container[cur_trans]["event_title_bg"].transform, DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 81), false);
			} 
		}

		// is_event_active must be present as a bool. event_brief is optional; without it, the end
		// time stays 0.
		m_is_event_active = (bool)map["is_event_active"];
		m_event_brief = new ThemeBasicEventBrief();
		m_event_brief.m_end_time = 0;
		if (map.ContainsKey("event_brief")) {
			m_event_brief = (ThemeBasicEventBrief)map["event_brief"];
		}

		// An inactive event, or one whose end time has passed, shows the no-event tab; an end time
		// of 0 always counts as past. Otherwise the end tab shows the seconds left.
		if (!m_is_event_active || TimerManager.GameTime() > m_event_brief.m_end_time) {
			m_ui_container["mail_detail_page"]["theme_event_brief_root"]["no_event_status"].SetTab();
			UiUtil.SetBackgroundWidth(m_ui_container[m_event_transform]["no_event_status"]["time_desc"].transform, m_ui_container[m_event_transform]["no_event_status"]["time_desc_bg"].transform, 40);
		} else {
			m_ui_container["mail_detail_page"]["theme_event_brief_root"]["end_status"].SetTab();
			m_time_left = m_event_brief.m_end_time - TimerManager.GameTime();
			m_ui_container["mail_detail_page"]["theme_event_brief_root"]["end_status"]["time_desc"].text = Util.SecToDHMS(m_time_left);
			UiUtil.SetBackgroundWidth(m_ui_container[m_event_transform]["end_status"]["time_desc"].transform, m_ui_container[m_event_transform]["end_status"]["time_desc_bg"].transform, 40);
			UiUtil.SetBackgroundWidth(m_ui_container[m_event_transform]["end_status"]["time_lb"].transform, m_ui_container[m_event_transform]["end_status"]["time_lb_bg"].transform, 40);
		}
		
		// Each label background is widened to fit its text with 40 of padding, and 80 for the
		// title.
		UiUtil.SetBackgroundWidth(m_ui_container[m_event_transform]["point_desc"].transform, m_ui_container[m_event_transform]["point_desc_bg"].transform, 40);
		UiUtil.SetBackgroundWidth(m_ui_container[m_event_transform]["point_lb"].transform, m_ui_container[m_event_transform]["point_lb_bg"].transform, 40);
		UiUtil.SetBackgroundWidth(m_ui_container["mail_detail_page"]["theme_event_brief_root"]["event_title_desc"].transform, m_ui_container["mail_detail_page"]["theme_event_brief_root"]["event_title_bg"].transform, 80);

		// The countdown restarts even when the no-event tab is shown; it then turns the tab to
		// no-event again on the first tick, because m_time_left is 0 or below.
		CancelInvoke("UpdateEventBriefTime");
		InvokeRepeating("UpdateEventBriefTime", 1, 1);
	}

	/// <summary>
	/// Event Info
	/// </summary>
	public void view_theme_event_brief_root(Hashtable hash_param) {
		// Live events open their own views, and ended ones their history views. An event that is
		// flagged active but past its end time adds theme_detail_page 2.
		if (m_is_event_active) {
			if (TimerManager.GameTime() > m_event_brief.m_end_time) {
				hash_param.Add("theme_detail_page", 2);
			}
			// Logs the event type at error level on every tap.
			Debug.LogError("[view_theme_event_brief_root] m_event_type: " + m_mail_detail.m_event_type);
			// Live routing: 999 opens ThemeEvent, 1000 AllianceThemeEvent, 1002 and 1004
			// SKVKThemeEvent with the type, 1003 AVAThemeEvent, and any other type
			// AllianceThemeEvent with is_kvk_event set.
			if (m_mail_detail.m_event_type == 999) {
				MsgManager.Broadcast(MsgHelper.Action("ThemeEvent", "action_open"), hash_param);
			} else {
				if (m_mail_detail.m_event_type == 1000) {
					MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_open"), hash_param);
				} 
				else if (m_mail_detail.m_event_type == 1002 || m_mail_detail.m_event_type == 1004) {
					// Hashtable.Add throws when the caller's map already holds this key, as with
					// every Add on hash_param here.
					hash_param.Add("theme_event_type", m_mail_detail.m_event_type);
					MsgManager.Broadcast(MsgHelper.Action("SKVKThemeEvent", "action_open"), hash_param);
				} 
				else if (m_mail_detail.m_event_type == 1003) {
					MsgManager.Broadcast(MsgHelper.Action("AVAThemeEvent", "action_open"), hash_param);
				} else {
					hash_param.Add("is_kvk_event", true);
					MsgManager.Broadcast(MsgHelper.Action("AllianceThemeEvent", "action_open"), hash_param);
				}
			}
		} else {
			// History routing: 999 opens ThemeEventHistory, 1000 the same with is_alliance_theme,
			// 1002 and 1004 the same with is_skvk_theme, 1003 AVAEventHistory, and any other type
			// KVKEventHistory.
			if (m_mail_detail.m_event_type == 999) {
				MsgManager.Broadcast(MsgHelper.Action("ThemeEventHistory", "action_open"), hash_param);
			} else {
				if (m_mail_detail.m_event_type == 1000) {
					hash_param.Add("is_alliance_theme", true);
					MsgManager.Broadcast(MsgHelper.Action("ThemeEventHistory", "action_open"), hash_param);
				}
				else if (m_mail_detail.m_event_type == 1002 || m_mail_detail.m_event_type == 1004) {
					hash_param.Add("is_skvk_theme", true);
					MsgManager.Broadcast(MsgHelper.Action("ThemeEventHistory", "action_open"), hash_param);
				} else if (m_mail_detail.m_event_type == 1003) {
					MsgManager.Broadcast(MsgHelper.Action("AVAEventHistory", "action_open"), hash_param);
				} else {
					MsgManager.Broadcast(MsgHelper.Action("KVKEventHistory", "action_open"), hash_param);
				}
			}
		}
	}

	/// <summary>
	/// Event Info
	/// </summary>
	public void view_event_brief_root(Hashtable hash_param) {
		// Opens the event window on its detail tab while the event runs and on its history tab
		// once it has ended.
		if (m_is_event_active) {
			hash_param.Add("tab_state", EVENT_TAB_STATUS.EVENT_DETAIL_TAB);
		} else {
			hash_param.Add("tab_state", EVENT_TAB_STATUS.EVENT_HISTORY_TAB);
		}
		MsgManager.Broadcast(MsgHelper.Action("Event", "action_open"), hash_param);
	}

	/// <summary>
	/// Event Info
	/// </summary>
	private void UpdateEventBriefTime() {
		// A hidden detail page cancels later ticks, but this tick still runs to the end.
		if (!m_ui_container["mail_detail_page"].active) {
			CancelInvoke("UpdateEventBriefTime");
		}
		// One second per tick. Example: 2 shows 1 on the next tick, and the tick after that
		// reaches 0, switches to no-event and stops.
		m_time_left--;
		if (m_time_left > 0) {
			m_ui_container[m_event_transform]["end_status"]["time_desc"].text = Util.SecToDHMS(m_time_left);
		} else {
			// At zero the brief switches to the no-event state, so later taps open the history
			// views.
			m_is_event_active = false;
			m_ui_container[m_event_transform]["no_event_status"].SetTab();
			CancelInvoke("UpdateEventBriefTime");
		}
	}

	#endregion

	private void SetJumpBtnLabel(Transform cur_trans) {
		// Only the six listed jump types set a label; any other value leaves the button text as it
		// was.
		switch (m_mail_detail.m_jump_type) {
			case (int)MailModel.MAIL_JUMP_TYPE.ALLIANCE_CENTRE:
				m_ui_container[cur_trans]["jump_btn"].text = DocmData.GetLabel(117);
				break;
			case (int)MailModel.MAIL_JUMP_TYPE.ROAM_CENTRE:
				m_ui_container[cur_trans]["jump_btn"].text = DocmData.GetLabel(118);
				break;
			case (int)MailModel.MAIL_JUMP_TYPE.CAMP:
				m_ui_container[cur_trans]["jump_btn"].text = DocmData.GetLabel(119);
				break;
			case (int)MailModel.MAIL_JUMP_TYPE.SCIENCE_CENTRE:
				m_ui_container[cur_trans]["jump_btn"].text = DocmData.GetLabel(120);
				break;
			case (int)MailModel.MAIL_JUMP_TYPE.TRAINING_CENTRE:
				m_ui_container[cur_trans]["jump_btn"].text = DocmData.GetLabel(121);
				break;
			case (int)MailModel.MAIL_JUMP_TYPE.MARCH_CENTRE:
				m_ui_container[cur_trans]["jump_btn"].text = DocmData.GetLabel(122);
				break;
		}
	}

	public string GetLanguageName(int id) {
		// Returns an empty string when the language id is not found.
		string retval = string.Empty;
		DocmBaseData.Lang cur_lang = new DocmBaseData.Lang();
		if (DocmData.TryLangById(id, ref cur_lang)) {
			retval = cur_lang.name;
		}
		return retval;
	}

	/// <summary>
	/// 跳转btn,从msg_desc取内容，直接点击跳转坐标或者弹出选择框
	/// </summary>
	/// <param name="map"></param>
	private IEnumerator view_item_jump_btn(Hashtable map) {
		// Walks up from the button to the first ancestor whose name carries the param separator,
		// which is the row named by SetItemValue; the button must sit inside such a row.
		Transform parent = (Transform)map["button"];
		while (!parent.name.Contains(Util.PARAM_SPLIT)) {
			parent = parent.parent;
		}
		// Missing params leave the sender flag at 0, so the own-side text is read.
		List<string> param_list = Util.GetParamList(parent.name);
		int is_sender_self = 0;
		if (param_list.Count > 2) {
			int.TryParse(param_list[2], out is_sender_self);
		}
		string msg_desc = string.Empty;
		// The shown text may include highlight markup, which sits outside the parentheses, so the
		// coordinate pattern still matches.
		if (is_sender_self == 0) {
			msg_desc = m_ui_container[parent]["self_status_root"]["mask_root"]["msg_desc"].text;
		}
		else {
			msg_desc = m_ui_container[parent]["others_status_root"]["mask_root"]["msg_desc"].text;
		}
		CheckOpenCoordShare(msg_desc);
		yield break;
	}

	private void CheckOpenCoordShare(string msg) {
		// Collects every coordinate in lowercased text, in order of appearance.
		List<string> matches = new List<string>();
		foreach (Match match in Regex.Matches(msg.ToLower(), m_coord_pattern)) {
			matches.Add(match.Value);
		}
		// Several coordinates open a chooser with the full list, a single one jumps at once, and
		// none does nothing.
		if (matches.Count > 1) {
			Hashtable hash_param = new Hashtable();
			hash_param.Add("coord_list", matches);
			MsgManager.Broadcast(MsgHelper.Action("CoordShare", "action_open"), hash_param);
		}
		else if (matches.Count == 1) {
			CoordJumpModel.JumpCoord(matches[0], true);
		}
	}

	private string HandleCoordColor(string content) {
		// Null or empty content is returned unchanged.
		if (!string.IsNullOrEmpty(content)) {
			// Matches are found on a lowercased copy, and the markup is inserted into the original
			// text at those positions.
			MatchCollection collect = Regex.Matches(content.ToLower(), m_coord_pattern);
			// len counts the characters inserted so far, so each later match index is shifted past
			// the earlier markup.
			int len = 0;
			for (int i = 0; i < collect.Count; i++) {
				// Example: "go (k:1,x:2,y:3)" has a 13-character match at 3. The 11-character
				// prefix goes in at 3, and the 7-character suffix at 3+13+11=27, leaving len at
				// 18.
				content = content.Insert(collect[i].Index + len, COORD_COLOR);
				len += COORD_COLOR.Length;
				content = content.Insert(collect[i].Index + collect[i].Length + len, COLOR_COLOR_SUFFIX);
				len += COLOR_COLOR_SUFFIX.Length;
			}
		}
		return content;
	}
}
