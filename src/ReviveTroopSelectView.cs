/*
 * Lets the player choose how many of one day's dead troops to abandon or to revive, on one of two
 * pages picked when the window opens. view_open resets the selection, reads the day and page, and
 * broadcasts a refresh that view_refresh handles by reloading the troop list and rebuilding the
 * active page. Altar troop updates and login updates trigger the same refresh. Item inputs and
 * sliders write into select_troop_dic, and each change on the revive page recomputes
 * requirement_list. The abandon and revive buttons validate the selection, send it, and close the
 * window on success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ReviveTroopSelectView : WindowBaseView {
	private UIPlayTween m_play_tween;

	/// <summary>
	/// Day whose waiting troops are shown; it is replaced only when view_open receives a day_id.
	/// </summary>
	private long cur_day_id;

	/// <summary>
	/// Active page; like cur_day_id it keeps its last value when view_open gets no page_status.
	/// </summary>
	private REVIVE_TROOP_SELECT_PAGE cur_page = REVIVE_TROOP_SELECT_PAGE.ABANDON_PAGE;

	private List<TroopBrief> troop_brief_list;

	private List<Requirement> requirement_list;

	/// <summary>
	/// Selected count per troop id. UpdateSelectTroop replaces entries but never removes them, so a
	/// troop set back to 0 keeps an entry. Only view_open and the select-all toggle clear the
	/// dictionary.
	/// </summary>
	private Dictionary<int, TroopSize> select_troop_dic = new Dictionary<int, TroopSize>();

	/// <summary>
	/// Revive-page copy of the day's troop details. Its m_dead_num values are overwritten with the
	/// selected counts before requirements are computed.
	/// </summary>
	private List<TroopDetail> will_revive_troop_detail_list = new List<TroopDetail>();

	/// <summary>
	/// Toggle state for the select-all button. Manual edits do not reset it, so after selecting all
	/// and editing one item, the next press clears everything.
	/// </summary>
	private bool has_select_all;

	/// <summary>
	/// Name suffix of the requirement slot objects (at most six) on the revive page.
	/// </summary>
	private string requirement_item = "requirement_item";

	private CameraView troop_abandon_scroll_view = new CameraView();

	private CameraView troop_revive_scroll_view = new CameraView();

	private ObjInstantian m_troop_abandon_list = new ObjInstantian();

	private ObjInstantian m_troop_revive_list = new ObjInstantian();

	/// <summary>
	/// Links each page's scroll view to its item list root. Parents one troop_simple_item instance
	/// under each list's simple_troop_list_item. Routes both the altar dead-troop update and the
	/// login update to this window's refresh action, so server data changes redraw the open page.
	/// </summary>
	public override void view_init(Hashtable hash_param) {
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;
		troop_abandon_scroll_view.Init(m_ui_container["troop_abandon_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
		troop_revive_scroll_view.Init(m_ui_container["troop_revive_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
		m_troop_abandon_list.Init(m_ui_container["troop_abandon_scroll_view"]["troop_item_list_root"].transform, 0, 0, 1, false);
		m_troop_revive_list.Init(m_ui_container["troop_revive_scroll_view"]["troop_item_list_root"].transform, 0, 0, 1, false);
		GameObject go = ResourceManager.LoadInstantiate(m_item_path + "troop_simple_item");
		UiUtil.SetParent(go, m_ui_container["troop_abandon_scroll_view"]["troop_item_list_root"]["simple_troop_list_item"].transform);
		GameObject g = ResourceManager.LoadInstantiate(m_item_path + "troop_simple_item");
		UiUtil.SetParent(g, m_ui_container["troop_revive_scroll_view"]["troop_item_list_root"]["simple_troop_list_item"].transform);
		MsgManager.AddListener(MsgHelper.Action("data", "action_svr_altar_dead_troop_items_update"), "ReviveTroopSelect:action_refresh");
		MsgManager.AddListener(MsgHelper.Action("data", "action_svr_login_update"), "ReviveTroopSelect:action_refresh");
	}

	public override IEnumerator view_open(Hashtable hash_param) {
		StartCoroutine(base.view_open(hash_param));
		UiUtil.SetClickable(m_trans, true);
		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);
		// The selection starts empty on every opening; refreshes while the window is open keep it.
		select_troop_dic.Clear();
		has_select_all = false;
		// day_id must be boxed as a long and page_status as REVIVE_TROOP_SELECT_PAGE, or the
		// unboxing casts throw.
		if (hash_param.ContainsKey("day_id")) {
			cur_day_id = (long)hash_param["day_id"];
		}
		if (hash_param.ContainsKey("page_status")) {
			cur_page = (REVIVE_TROOP_SELECT_PAGE)hash_param["page_status"];
		}
		// No drawing happens here; the broadcast refresh draws the page from the cur_day_id and
		// cur_page just set.
		MsgManager.Broadcast(MsgHelper.Action("ReviveTroopSelect", "action_refresh"), hash_param);
		yield break;
	}

	/// <summary>
	/// Hides the window by reversing the open tween when one exists, otherwise by deactivating the
	/// root directly.
	/// </summary>
	public override IEnumerator view_close(Hashtable hash_param) {
		if (m_play_tween != null) {
			m_play_tween.Play(false);
		} else {
			m_ui_container[m_trans].active = false;
		}
		yield break;
	}

	/// <summary>
	/// Reloads the brief list on every refresh. On the revive page it also reloads the detail list,
	/// whose counts SetTroopRevivePage then overwrites with the selection. The selection survives
	/// because select_troop_dic is untouched here.
	/// </summary>
	public IEnumerator view_refresh(Hashtable hash_param) {
		troop_brief_list = ReviveModel.GetWaitingReviveTroopBriefListByDayId(cur_day_id);
		if (cur_page == REVIVE_TROOP_SELECT_PAGE.ABANDON_PAGE) {
			this.SetTroopAbandonPage();
			troop_abandon_scroll_view.UpdateView(true, false, true);
		} else if (cur_page == REVIVE_TROOP_SELECT_PAGE.REVIVE_PAGE) {
			will_revive_troop_detail_list = ReviveModel.GetWaitingReviveTroopDetailListByDayId(cur_day_id);
			this.SetTroopRevivePage();
			troop_revive_scroll_view.UpdateView(true, false, true);
		}
		yield break;
	}

    /// <summary>
    /// Switches between selecting every troop at its full dead count and clearing the selection. It
    /// then refreshes so SetTroopItemValue redraws each input and slider from select_troop_dic.
    /// Example: troops with 120 and 30 dead become entries of 120 and 30, and the footer reads 150
    /// of 150.
    /// </summary>
    public IEnumerator view_select_all_troop_btn(Hashtable hash_param) {
		if (has_select_all) {
			this.select_troop_dic.Clear();
			has_select_all = false;
		} else {
			this.troop_brief_list.ForEach((TroopBrief troop_item) => UpdateSelectTroop(troop_item));
			has_select_all = true;
		}
		if (cur_page == REVIVE_TROOP_SELECT_PAGE.ABANDON_PAGE) {
			MsgManager.Broadcast(MsgHelper.Action("ReviveTroopSelect", "action_refresh"), null);
		} else if (cur_page == REVIVE_TROOP_SELECT_PAGE.REVIVE_PAGE) {
			MsgManager.Broadcast(MsgHelper.Action("ReviveTroopSelect", "action_refresh"), null);
		}
		yield break;
	}

    /// <summary>
    /// With nothing selected, shows a one-button message. Otherwise it opens a two-button
    /// confirmation whose right button carries the abandon callback action, and only that callback
    /// sends the dismiss request.
    /// </summary>
    public IEnumerator view_troop_abandon_btn(Hashtable hash_param) {
		if (this.GetTroopSelectNum() <= 0) {
			SetErrorWindow(DocmData.GetErrorDesc(10028), DocmData.GetLabel(21080));
			yield break;
		}
		SetErrorWindow(DocmData.GetErrorDesc(10295), string.Empty, MsgHelper.Action("ReviveTroopSelect", "action_troop_abandon_btn_callback"), DocmData.GetLabel("21078"), DocmData.GetLabel("21079"), 0, 2);
		yield break;
	}

    public IEnumerator view_troop_abandon_btn_callback(Hashtable hash_param) {
		// Every entry in select_troop_dic is sent, including entries set to 0.
		List<TroopSize> troop_size_list = new List<TroopSize>();
		foreach(var troop_item in select_troop_dic) {
			troop_size_list.Add(troop_item.Value);
		}
		var net_param = ReviveModel.RequestDismissAltarTroop(cur_day_id, MarchSelectModel.GetTroopCommandDesc(troop_size_list));
		// Waits for the server reply. The window closes only on error code 0; otherwise it stays
		// open with its selection.
		yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
		int error = NetProtocol.GetErrCode(net_param);
		if (error == 0) {
			MsgManager.Broadcast(MsgHelper.Action("ReviveTroopSelect", "action_close"));
		}
	}

	/// <summary>
	/// Checks run in order: something selected, enough gems, then each resource; the first failure
	/// opens a message and stops. requirement_list must already be filled by
	/// SetReviveNeedResourceInfo, which runs when the revive page is drawn.
	/// </summary>
	public IEnumerator view_revive_troop_btn(Hashtable hash_param) {
		if (this.GetTroopSelectNum() <= 0) {
			SetErrorWindow(DocmData.GetErrorDesc(10028), DocmData.GetLabel(21080));
			yield break;
		}
		if (!IsGemMeet()) {
			SetErrorWindow(DocmData.GetErrorDesc(10297), DocmData.GetLabel(21081), MsgHelper.Action("Iap", "action_open"), new Hashtable());
			yield break;
		}
		int resource_id;
		// resource_id receives the id of the first resource that falls short. The resource dialog
		// opens on that id, with the refresh action passed as its callback.
		if (!IsResourceMeet(out resource_id)) {
			Hashtable resource_hash = new Hashtable();
			resource_hash.Add("resource_id", resource_id);
			resource_hash.Add("require_dic", DataUtil.GetRequireResourceIdList(requirement_list, 1, false));
			resource_hash.Add("resource_callback", MsgHelper.Action("ReviveTroopSelect", "action_refresh"));
			string open_dialog_action = MsgHelper.Action("Resource", "action_open");
			SetErrorWindow(DocmData.GetErrorDesc(10296), DocmData.GetLabel(21081), open_dialog_action, resource_hash);
			yield break;
		}
		List<TroopSize> troop_size_list = new List<TroopSize>();
		foreach(var troop_item in select_troop_dic) {
			troop_size_list.Add(troop_item.Value);
		}
		// The first requirement's amount goes as its own argument, and entries 1 to 5 go as
		// GetResourceCost's colon-joined string. GetBasicFactor(162) is the same value the revive
		// page shows as the revive time.
		var net_param = ReviveModel.RequestReviveTroop(cur_day_id, MarchSelectModel.GetTroopCommandDesc(troop_size_list), GameData.GetBasicFactor(162), (int)requirement_list[0].m_require, GetResourceCost());
		yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
		int error = NetProtocol.GetErrCode(net_param);
		if (error == 0) {
			MsgManager.Broadcast(MsgHelper.Action("ReviveTroopSelect", "action_close"));
		}
	}

	/// <summary>
	/// Opens the resource dialog for a clicked requirement slot. The slot number is the first
	/// parameter of the button's name; one less than it goes as resource_id, along with every
	/// requirement and the refresh callback.
	/// </summary>
	public IEnumerator view__d_requirement_item(Hashtable hash_param) {
		Hashtable hash = new Hashtable();
		var g = (Transform)hash_param["button"];
		List<string> clickParams = Util.GetParamList(g.name);
		var i = int.Parse(clickParams[0]);
		hash.Add("resource_id", i - 1);
		hash.Add("require_dic", DataUtil.GetRequireResourceIdList(requirement_list, 1, false));
		hash.Add("resource_callback", MsgHelper.Action("ReviveTroopSelect", "action_refresh"));
		MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), hash);
		yield break;
	}

	/// <summary>
	/// Checks only the first gem-type entry (m_type 1) among the first six. A shortfall there
	/// fails, later gem entries are skipped, and with no gem entry the check passes.
	/// </summary>
	private bool IsGemMeet() {
		var min = requirement_list.Count >= 6 ? 6: requirement_list.Count;
		for (int i = 0; i < min; i++) {
			if (requirement_list[i].m_type != 1)
				continue;
			if (requirement_list[i].m_require > requirement_list[i].m_own) {
				return false;
			}
			break;
		}
		return true;
	}

	/// <summary>
	/// Scans every type-3 entry among the first six and reports the first one needing more than is
	/// owned; id is 0 when all are met. Example: entries needing 500 with 800 owned and 900 with
	/// 400 owned return false with the second entry's id.
	/// </summary>
	private bool IsResourceMeet(out int id) {
		var min = requirement_list.Count >= 6 ? 6 : requirement_list.Count;
		for (int i = 0; i < min; i++) {
			if (requirement_list[i].m_type != 3)
				continue;
			if (requirement_list[i].m_require > requirement_list[i].m_own) {
				id = requirement_list[i].m_id;
				return false;
			}
		}
		id = 0;
		return true;
	}

	private bool ReviveQueueHasReachLimit() {
		var count = ActionModel.GetActionDetailList(63).Count;
		return count > BuffModel.GetTotalBuff(320);
	}

	/// <summary>
	/// Shows the abandon page, then creates and fills one list item per troop. With no troops,
	/// Instantiate is not called and only the footer bar is updated.
	/// </summary>
	private void SetTroopAbandonPage() {
		m_ui_container["troop_abandon_page"].active = true;
		m_ui_container["troop_revive_page"].active = false;
		if (troop_brief_list.Count > 0) {
			List<Transform> list = new List<Transform>();
			this.m_troop_abandon_list.Instantiate(troop_brief_list.Count, ref list);
			for (int i = 0; i < troop_brief_list.Count; i++) {
				this.SetTroopItemValue(list[i], i);
			}
		}
		this.SetFootTroopNumProgressBar();
	}

	/// <summary>
	/// Sets the resource info first, so requirement_list reflects the current selection before the
	/// items and footer are drawn.
	/// </summary>
	private void SetTroopRevivePage() {
		m_ui_container["troop_revive_page"].active = true;
		m_ui_container["troop_abandon_page"].active = false;
		this.SetReviveNeedResourceInfo();
		if (troop_brief_list.Count > 0) {
			List<Transform> list = new List<Transform>();
			this.m_troop_revive_list.Instantiate(troop_brief_list.Count, ref list);
			for (int i = 0; i < troop_brief_list.Count; i++) {
				this.SetTroopItemValue(list[i], i);
			}
		}
		this.SetFootTroopNumProgressBar();
		m_ui_container["revive_troop_btn"]["revive_time"].text = Util.SecToHMS(GameData.GetBasicFactor(162));
	}

	/// <summary>
	/// Recomputes requirements from the selected counts and fills at most six slots. Slot i is
	/// found by Util.AddParam(i) followed by requirement_item, so the page must contain those
	/// objects.
	/// </summary>
	private void SetReviveNeedResourceInfo() {
		this.UpdateReviveTroopDetailList();
		requirement_list = ReviveModel.GetAllRequirement(will_revive_troop_detail_list);
		var min = requirement_list.Count >= 6 ? 6 : requirement_list.Count;
		for (int i = 0; i < min; i++) {
			string resourc_item_go_name = Util.AddParam(i) + this.requirement_item;
			this.SetResourceItemValue(m_ui_container["troop_revive_page"][resourc_item_go_name], requirement_list[i]);
		}
	}

	/// <summary>
	/// Gem requirements (type 1) hide need_desc and show the required amount, comma-formatted, in
	/// place of the owned amount; other types show the owned amount. require &lt;= owned picks the
	/// met status, so 300 needed with 300 owned counts as met.
	/// </summary>
	private void SetResourceItemValue(UITransform trans, Requirement requirement) {
		long require = requirement.m_require;
		trans["item_icon_sp"].icon = requirement.m_icon_name;
		trans["need_desc"].text = DocmData.GetLabel(89) + Util.LongValueToString(require);
		if (requirement.m_type == 1) { // Gem type
			trans["need_desc"].active = false;
		}
		var resource = requirement.m_own;
		var is_enough = require <= resource;
		if (is_enough) {
			trans["requirement_item_status"]["no_meet_status"].active = false;
			trans["requirement_item_status"]["meet_status"].active = true;
			trans["requirement_item_status"]["meet_status"]["item_resource_lb"].text = Util.LongValueToString(resource);
			if (requirement.m_type == 1) { // Gem type
				trans["requirement_item_status"]["meet_status"]["item_resource_lb"].text = Util.LongValueToCommaString(require);
			}
		} else {
			trans["requirement_item_status"]["no_meet_status"].active = true;
			trans["requirement_item_status"]["meet_status"].active = false;
			trans["requirement_item_status"]["no_meet_status"]["item_resource_lb"].text = Util.LongValueToString(resource);
			if (requirement.m_type == 1) { // Gem type
				trans["requirement_item_status"]["no_meet_status"]["item_resource_lb"].text = Util.LongValueToCommaString(require);
			}
		}
		UiUtil.SetWidgetLeftRight(trans["requirement_item_status"].transform, trans["need_desc"].transform, 0);
	}

	/// <summary>
	/// Puts the list index and troop id as name parameters in front of the item name, so the input
	/// and slider callbacks can find their troop. Then sets the input and slider from the selected
	/// count. Example: 40 selected of 160 dead puts the slider at 0.25; a troop with 0 dead keeps
	/// ratio 0.
	/// </summary>
	private void SetTroopItemValue(Transform trans, int idx) {
		var id = troop_brief_list[idx].m_id;
		if (idx >= troop_brief_list.Count) {
			return;
		}

		trans.name = Util.AddParam(idx) + Util.AddParam(id) + trans.name;
		m_ui_container[trans]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 64);
		m_ui_container[trans]["item_name"].text = troop_brief_list[idx].m_name;
		m_ui_container[trans]["own_num"].text = Util.LongValueToCommaString(troop_brief_list[idx].m_dead_num);
		m_ui_container[trans]["troop_icon"].icon = troop_brief_list[idx].m_icon_name;
		UiUtil.SetTroopType(m_ui_container[trans]["troop_type_icon"], troop_brief_list[idx].m_category, troop_brief_list[idx].m_tier, m_ui_container[trans]["gem_root"].transform);
		var val = 0;
		if (this.select_troop_dic.ContainsKey(id)) {
			val = this.select_troop_dic[id].m_num;
		}
		float ratio = 0;
		if (troop_brief_list[idx].m_dead_num > 0) {
			ratio = (float)val / (float)troop_brief_list[idx].m_dead_num;
		}
		m_ui_container[trans]["item_input"].input.value = Util.LongValueToCommaString(val);
		m_ui_container[trans]["item_slider"].sliderValue = ratio;
		// Callbacks are reassigned on every draw; both read the item's index from its name.
		m_ui_container[trans]["item_input"].inputCallBack = TroopsInputOverCallBack;
		m_ui_container[trans]["item_slider"].sliderCallBack = OnTroopItemSliderChange;
	}

	/// <summary>
	/// Handles the end of typing in an item input. The text is parsed from comma form, and blank
	/// becomes 0. Text that does not fit an int becomes the full dead count, and values above the
	/// dead count are capped. Example: typing 1,200 with 500 dead leaves the input at 500 and the
	/// slider at 1.0.
	/// </summary>
	private void TroopsInputOverCallBack() {
		// The input's parent is the list item whose name carries the index.
		var trans = UIInput.current.transform.parent;
		List<string> list = Util.GetParamList(trans.name);
		var idx = int.Parse(list[0]);
		var id = troop_brief_list[idx].m_id;
		var o_input = m_ui_container[trans]["item_input"].text;
		o_input = Util.CommaStringToLongValue(o_input).ToString();
		var Num = 0;
		if (string.IsNullOrEmpty(o_input)) {
			o_input = "0";
		}
		if (!int.TryParse(o_input, out Num)) {
			Num = troop_brief_list[idx].m_dead_num;
		}
		if (Num > troop_brief_list[idx].m_dead_num) {
			Num = troop_brief_list[idx].m_dead_num;
		}
		float num = 0f;
		if (troop_brief_list[idx].m_dead_num > 0) {
			num = Num / (float)troop_brief_list[idx].m_dead_num;
		}
		UIInput.current.value = Util.LongValueToCommaString(Num);
		m_ui_container[trans]["item_slider"].sliderValue = num;
		TroopBrief brief_temp;
		brief_temp = new TroopBrief();
		brief_temp.m_id = id;
		brief_temp.m_dead_num = Num;
		// A temporary brief carries the new count in m_dead_num, because UpdateSelectTroop stores
		// that field as the selected number.
		this.UpdateSelectTroop(brief_temp);
		// On the revive page, the cost slots follow the selection immediately.
		if (cur_page == REVIVE_TROOP_SELECT_PAGE.REVIVE_PAGE) {
			this.SetReviveNeedResourceInfo();
		}
		this.SetFootTroopNumProgressBar();
	}

	/// <summary>
	/// Turns the slider position into a whole number of dead troops and mirrors it into the input.
	/// Example: 200 dead at 0.333 gives 66.6, rounded to 67; results above the dead count are
	/// capped.
	/// </summary>
	private void OnTroopItemSliderChange() {
		var trans = UIProgressBar.current.transform.parent;
		List<string> list = Util.GetParamList(trans.name);
		var idx = int.Parse(list[0]);
		var id = troop_brief_list[idx].m_id;
		int val = Mathf.RoundToInt(troop_brief_list[idx].m_dead_num * m_ui_container[trans]["item_slider"].sliderValue);
		if (val >= troop_brief_list[idx].m_dead_num) {
			val = troop_brief_list[idx].m_dead_num;
		}
		m_ui_container[trans]["item_input"].input.value = Util.LongValueToCommaString(val);

		var brief_temp = new TroopBrief();
		brief_temp.m_id = id;
		brief_temp.m_dead_num = val;
		this.UpdateSelectTroop(brief_temp);
		if (cur_page == REVIVE_TROOP_SELECT_PAGE.REVIVE_PAGE) {
			this.SetReviveNeedResourceInfo();
		}
		this.SetFootTroopNumProgressBar();
	}

	/// <summary>
	/// Draws the active page's footer as selected total over the total dead count of all listed
	/// troops. It sets both a slider ratio and a label of the two comma-formatted numbers joined by
	/// '&amp;'. Example: 300 of 1,200 gives 0.25.
	/// </summary>
	private void SetFootTroopNumProgressBar() {
		string page_name = "troop_abandon_page";
		int troop_select_num = GetTroopSelectNum();
		int troop_max_num = GetTroopMaxNum();
		if (cur_page == REVIVE_TROOP_SELECT_PAGE.ABANDON_PAGE) {
			page_name = "troop_abandon_page";
		}
		if (cur_page == REVIVE_TROOP_SELECT_PAGE.REVIVE_PAGE) {
			page_name = "troop_revive_page";
		}
		m_ui_container[page_name]["troops_capacity_root"]["troop_icon"].icon = DataUtil.GetIconName(1000, 31);

		float troop_ratio = (float)troop_select_num * 1f / (float)troop_max_num;
		m_ui_container[page_name]["troops_num_progress_bar"].sliderValue = troop_ratio;
		m_ui_container[page_name]["troops_num_progress_bar"].text = DocmData.GetEscLabel(8, Util.LongValueToCommaString(troop_select_num) + "&" + Util.LongValueToCommaString(troop_max_num));
	}

	/// <summary>
	/// Sum of all selected counts, zero entries included; both action buttons refuse when it is 0.
	/// </summary>
	private int GetTroopSelectNum() {
		int num = 0;
		foreach(var troop in select_troop_dic) {
			num += troop.Value.m_num;
		}
		return num;
	}

	/// <summary>
	/// Sum of m_dead_num over the brief list, used as the footer's denominator.
	/// </summary>
	private int GetTroopMaxNum() {
		int num = 0;
		for (int i = 0; i < troop_brief_list.Count; i++) {
			num += troop_brief_list[i].m_dead_num;
		}
		return num;
	}

	/// <summary>
	/// Sets each detail's m_dead_num to its selected count, or 0 if unselected, and writes the
	/// entry back by index. The list given to GetAllRequirement then carries the selection instead
	/// of the loaded counts.
	/// </summary>
	private void UpdateReviveTroopDetailList() {
		for (int i = 0; i < will_revive_troop_detail_list.Count; i++) {
			TroopDetail temp = will_revive_troop_detail_list[i];
			if (select_troop_dic.ContainsKey(temp.m_id)) {
				temp.m_dead_num = select_troop_dic[temp.m_id].m_num;
				will_revive_troop_detail_list[i] = temp;
			} else {
				temp.m_dead_num = 0;
				will_revive_troop_detail_list[i] = temp;
			}
		}
	}

	/// <summary>
	/// Stores the brief's m_dead_num as the selected number for its id. Removing any old entry
	/// first keeps Dictionary.Add from throwing on a duplicate key.
	/// </summary>
	private void UpdateSelectTroop(TroopBrief troop) {
		if (select_troop_dic.ContainsKey(troop.m_id)) {
			select_troop_dic.Remove(troop.m_id);
		}
		TroopSize size_temp;
		size_temp = new TroopSize();
		size_temp.m_id = troop.m_id;
		size_temp.m_num = troop.m_dead_num;
		select_troop_dic.Add(size_temp.m_id, size_temp);
	}

	/// <summary>
	/// One-button message; ok_param is added only when one is given.
	/// </summary>
	private void SetErrorWindow(string content, string button_lb, string ok_callback = "", Hashtable ok_param = null, int status = 0) {
		Hashtable hash = new Hashtable();
		hash.Add("status", status);
		hash.Add("content", content);
		hash.Add("center_lb", button_lb);
		hash.Add("ok_callback", ok_callback);
		if (ok_param != null)
			hash.Add("ok_param", ok_param);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
	}

	/// <summary>
	/// Joins the m_require values of entries 1 through 5 with colons. Example: 10, 20, 30, 40, 50
	/// gives 10:20:30:40:50. Entry 0 is sent separately.
	/// </summary>
	private string GetResourceCost() {
		string resource_info = string.Empty;
		for (int i = 1; i < 6; i++) {
			var desc = string.Empty;
			if (i == 1) {
				desc = requirement_list[i].m_require.ToString();
			} else {
				desc += ":" + requirement_list[i].m_require;
			}
			resource_info += desc;
		}
		return resource_info;
	}

	/// <summary>
	/// Two-button message with a separate callback and label for each side.
	/// </summary>
	private void SetErrorWindow(string content, string left_callback, string right_callback, string left_btn_lb, string right_btn_lb, int status = 0, int buttom_num = 2) {
		Hashtable hash = new Hashtable();
		hash.Add("status", status);
		hash.Add("content", content);
		hash.Add("left_callback", left_callback);
		hash.Add("right_callback", right_callback);
		hash.Add("left_btn_lb", left_btn_lb);
		hash.Add("right_btn_lb", right_btn_lb);
		hash.Add("button_num", buttom_num);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
	}
}
