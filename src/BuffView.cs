using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the buff window (BuffCtl): the list page of the buffs ("buff_brief_list"), each row
/// named "id_d_brief type_d_title sid_d_pos id_d_buff_normal_list_item" as the controller reads it
/// back, and the detail page of one buff ("buff_detail"): its brief and the items that grant it,
/// each row named "item id_d_item" with its use or buy button three levels below the row, where
/// the controller reads the item id.
/// </summary>
public class BuffView : WindowBaseView
{
	private UIPlayTween m_play_tween;
	private TabGroup m_page_tab_group = new TabGroup();
	private InstantianObjList m_buff_obj_list = new InstantianObjList();
	private InstantianObjList m_item_obj_list = new InstantianObjList();
	private Dictionary<BUTTON_TYPE, GameObject> m_load_list = new Dictionary<BUTTON_TYPE, GameObject>();

	private List<BuffInfoBrief> m_buff_list = new List<BuffInfoBrief>();
	private BuffinfoDetail m_buff_detail;

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_page_tab_group.AddTab(m_ui_container["buff_list_page"].transform);
		m_page_tab_group.AddTab(m_ui_container["buff_detail_page"].transform);
		m_buff_obj_list.Init(m_ui_container["buff_list_panel"].transform, m_ui_container["buff_list_root"].transform,
			null, 130, 0, 1, InstantianObjList.ScrollDirection.Vertical, true);
		m_buff_obj_list.SetDynamic(SetBuffItemValue);
		m_item_obj_list.Init(m_ui_container["item_list_panel"].transform, m_ui_container["item_list_root"].transform,
			null, 150, 0, 1, InstantianObjList.ScrollDirection.Vertical, true);
		m_item_obj_list.SetDynamic(SetItemValue);
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		if (m_play_tween != null)
		{
			m_play_tween.Play(true);
		}
		SetBuffList((List<BuffInfoBrief>)map["buff_brief_list"], true);
		yield break;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		CancelInvoke("UpdateTime");
		NetParamCtlModel.CleanLoadAnim(m_load_list, BUTTON_TYPE.NONE);
		if (m_play_tween != null)
		{
			m_play_tween.Play(false);
		}
		else
		{
			Util.SetActive(m_trans, false);
		}
		yield break;
	}

	private void view_refresh_buff_list(Hashtable map)
	{
		SetBuffList((List<BuffInfoBrief>)map["buff_brief_list"], (bool)map["re_pos"]);
	}

	private void view__d__d__d__d_buff_normal_list_item(Hashtable map)
	{
		SetBuffDetail((BuffinfoDetail)map["buff_detail"]);
	}

	private void view_refresh_buff_detail(Hashtable map)
	{
		SetBuffDetail((BuffinfoDetail)map["buff_detail"]);
	}

	private void view_item_use_btn(Hashtable map)
	{
		SetBtnLoading((Transform)map["button"]);
	}

	private void view_item_buy_use_btn_callback(Hashtable map)
	{
		SetBtnLoading((Transform)map["button"]);
	}

	private void view_confirm_use(Hashtable map)
	{
		SetBtnLoading((Transform)map["button"]);
	}

	/// <summary>
	/// The answer to a use: the button of this window's request shows again.
	/// </summary>
	private void view_reset_btn(Hashtable map)
	{
		SeqType seq_type = (SeqType)map["type"];
		if (seq_type.m_type == BUTTON_TYPE.BUFF_DETAIL && seq_type.m_btn != null)
		{
			m_ui_container[seq_type.m_btn].active = true;
		}
		NetParamCtlModel.CleanLoadAnim(m_load_list, seq_type.m_type);
	}

	private void SetBuffList(List<BuffInfoBrief> buff_list, bool re_pos)
	{
		m_page_tab_group.SetTab(m_ui_container["buff_list_page"].transform);
		m_buff_list = buff_list;
		m_ui_container["buff_list_page"]["no_buff_desc"].active = m_buff_list.Count == 0;
		m_buff_obj_list.SetLayerMaxIdx(m_buff_list.Count, re_pos, false);
		RestartTimer();
	}

	private void SetBuffItemValue(Transform tran, int idx)
	{
		if (idx >= m_buff_list.Count)
		{
			return;
		}
		BuffInfoBrief brief = m_buff_list[idx];
		tran.name = Util.AddParam(brief.m_id) + Util.AddParam(brief.m_brief_type) + Util.AddParam(brief.m_title_sid)
			+ Util.AddParam(brief.m_title_source_pos_id) + "buff_normal_list_item";
		SetBrief(m_ui_container[tran], brief);
		m_ui_container[tran]["detail_arrow"].active = brief.m_show_detail;
	}

	private void SetBuffDetail(BuffinfoDetail buff_detail)
	{
		m_page_tab_group.SetTab(m_ui_container["buff_detail_page"].transform);
		m_buff_detail = buff_detail;
		UITransform page = m_ui_container["buff_detail_page"];
		SetBrief(page["buff_info_root"], buff_detail.m_brief);
		page["alliance_store_btn"].active = buff_detail.m_is_show_alliance;
		page["manor_btn"].active = buff_detail.m_brief.m_brief_type == (int)BUFF_BRIEF_TYPE.MANOR;
		page["idol_btn"].active = buff_detail.m_brief.m_brief_type == (int)BUFF_BRIEF_TYPE.IDOL;
		int item_count = buff_detail.m_item_list == null ? 0 : buff_detail.m_item_list.Count;
		m_item_obj_list.SetLayerMaxIdx(item_count, true, false);
		RestartTimer();
	}

	/// <summary>
	/// Icon, name and description of a buff, and the time left while it is in bonus.
	/// </summary>
	private void SetBrief(UITransform trans, BuffInfoBrief brief)
	{
		trans["buff_icon"].icon = brief.m_icon_name;
		trans["buff_name_desc"].text = brief.m_name;
		trans["buff_desc"].text = brief.m_desc;
		trans["time_progress_bar"].active = brief.m_in_bonus;
		if (brief.m_in_bonus)
		{
			SetTime(trans, brief);
		}
	}

	private void SetTime(UITransform trans, BuffInfoBrief brief)
	{
		long time_left = System.Math.Max(0L, brief.m_end_time - TimerManager.GameTime());
		trans["time_progress_bar"]["time_lb"].text = Util.SecToHMS(time_left);
		if (brief.m_time_total > 0)
		{
			trans["time_progress_bar"].sliderValue = (float)time_left / brief.m_time_total;
		}
	}

	/// <summary>
	/// The time left of the buffs in bonus, each second.
	/// </summary>
	private void RestartTimer()
	{
		CancelInvoke("UpdateTime");
		InvokeRepeating("UpdateTime", 1f, 1f);
	}

	private void UpdateTime()
	{
		if (m_ui_container["buff_list_page"].active)
		{
			m_buff_obj_list.RefreshAll();
		}
		else if (m_buff_detail.m_brief.m_in_bonus)
		{
			SetTime(m_ui_container["buff_detail_page"]["buff_info_root"], m_buff_detail.m_brief);
		}
	}

	/// <summary>
	/// An item that grants the buff: owned ones to use, the others to buy and use for gems.
	/// </summary>
	private void SetItemValue(Transform tran, int idx)
	{
		if (idx >= m_buff_detail.m_item_list.Count)
		{
			return;
		}
		Item item = m_buff_detail.m_item_list[idx];
		tran.name = Util.AddParam(item.m_id) + "item";
		m_ui_container[tran]["icon"].icon = item.m_icon_name;
		m_ui_container[tran]["title"].text = item.m_name;
		m_ui_container[tran]["desc"].text = item.m_desc;
		bool is_own = item.m_own > 0;
		m_ui_container[tran]["item_use_status"].active = is_own;
		m_ui_container[tran]["item_buy_status"].active = !is_own;
		m_ui_container[tran]["own_num_label"].text = DocmData.GetEscLabel(EscLabel.E48005, Util.LongValueToCommaString(item.m_own));
		if (!is_own)
		{
			m_ui_container[tran]["gem_num_desc"].text = Util.LongValueToCommaString(ItemModel.GetItemNowPrice(item.m_id));
		}
	}

	/// <summary>
	/// The tapped button waits for its answer: hidden, a loading mark in its place.
	/// </summary>
	private void SetBtnLoading(Transform btn)
	{
		Bounds btn_bounds = NGUIMath.CalculateRelativeWidgetBounds(btn);
		m_ui_container[btn].active = false;
		GameObject load = UiUtil.LoadWeadLoad(m_ui_container[btn].parent, btn.localPosition, btn_bounds);
		NetParamCtlModel.CleanLoadAnim(m_load_list, BUTTON_TYPE.BUFF_DETAIL);
		m_load_list.Add(BUTTON_TYPE.BUFF_DETAIL, load);
	}
}
