/*
 * Shows a resource building's production panel. view_init caches UI nodes and registers two upkeep
 * status nodes in a tab group. It also sets a camera view over the scroll view and records the
 * scroll view's default positions. view_open fills titles, production, capacity and upkeep from
 * the map and picks icons by function type. view_refresh_data later rewrites only the numbers and
 * the upkeep state. SetBuildHelpDesc shifts the scroll view by the help text's height, measured
 * from the saved defaults.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

public class ResourceBuildView : BuildingBaseView
{
	private UIPlayTween m_play_tween;

	private CameraView m_camera_view;

	/// <summary>
	/// These two positions are captured once in view_init. SetBuildHelpDesc offsets from them, so
	/// repeated calls do not add up.
	/// </summary>
	private Vector3 m_resource_build_scroll_view_default_pos;

	private Vector3 m_resource_build_scroll_view_bottom_right_default_pos;

	/// <summary>
	/// Switches between the upkeep_status and no_upkeep_status nodes added in view_init.
	/// </summary>
	private TabGroup m_upkeep_tab_group = new TabGroup();

	private LevelHelpInfo m_help_info;

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		this.m_ui_container.Prepare(new string[]
		{
			"self_pro_lb", 
			"total_pro_lb", 
			"total_cap_lb", 
			"total_bon_lb", 
			"upkeep_lb", 
			"upkeep_status", 
			"no_upkeep_status", 
			"total_bon_title", 
			"total_cap_title", 
			"resource_build_scroll_view"
		});
		this.m_upkeep_tab_group.AddTab(this.m_ui_container["upkeep_status"].transform);
		this.m_upkeep_tab_group.AddTab(this.m_ui_container["no_upkeep_status"].transform);
		// The tween is optional; view_open and view_close both check it for null.
		this.m_play_tween = this.m_trans.GetComponent<UIPlayTween>();
		this.m_camera_view = new CameraView();
		this.m_camera_view.Init(this.m_ui_container["resource_build_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
		this.m_resource_build_scroll_view_default_pos = this.m_ui_container["resource_build_scroll_view"].transform.localPosition;
		this.m_resource_build_scroll_view_bottom_right_default_pos = this.m_ui_container["resource_build_scroll_view"]["bottom_right"].transform.localPosition;
	}

	public override IEnumerator view_open(Hashtable map)
	{
		UiUtil.SetClickable(base.transform, true);
		Util.SetActive(this.m_trans, true);
		if (this.m_play_tween != null)
		{
			this.m_play_tween.Play(true);
		}
		MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_set_building_info"), new Hashtable());
		// help_info is only stored here; SetBuildHelpDesc reads it later.
		this.m_help_info = (LevelHelpInfo)map["help_info"];
		string resource_name = (string)map["resource_name"];
		ResourceBuildingBrief resource_build_brief = (ResourceBuildingBrief)map["resource_build_brief"];
		// Production values are comma-formatted and wrapped in label 4, while capacity is shown as
		// the bare comma string.
		this.m_ui_container["self_pro_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(resource_build_brief.m_self_production));
		this.m_ui_container["total_pro_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(resource_build_brief.m_total_production));
		this.m_ui_container["total_cap_lb"].text = Util.LongValueToCommaString(resource_build_brief.m_total_capacity);
		this.m_ui_container["self_pro_title"].text = DocmData.GetEscLabel(44003, resource_name);
		this.m_ui_container["total_pro_title"].text = DocmData.GetEscLabel(44004, resource_name);
		this.m_ui_container["total_cap_title"].text = DocmData.GetEscLabel(44005, resource_name);
		// With upkeep, the cost label is filled and the upkeep node shown. Otherwise only the
		// no_upkeep node is shown, and upkeep_lb keeps whatever text it had.
		if (resource_build_brief.m_is_upkeep)
		{
			this.m_upkeep_tab_group.SetTab(this.m_ui_container["upkeep_status"].transform);
			this.m_ui_container["upkeep_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(resource_build_brief.m_upkeep));
		}
		else
		{
			this.m_upkeep_tab_group.SetTab(this.m_ui_container["no_upkeep_status"].transform);
		}
		// function_type picks the icon set. Values outside 15 to 18 leave all icons unchanged.
		int num = (int)map["function_type"];
		switch (num)
		{
		case 15:
			this.SetFoodIcon();
			break;
		case 16:
			this.SetWoodIcon();
			break;
		case 17:
			this.SetStoneIcon();
			break;
		case 18:
			this.SetOreIcon();
			break;
		}
		// The camera view is updated last, after all labels and icons have been set.
		this.m_camera_view.UpdateView(true, false, true);
		yield return false;
		yield break;
	}

	/// <summary>
	/// Runs on refresh with a map that may hold only resource_build_brief. It rewrites the numeric
	/// labels and upkeep state, but leaves titles, icons and help info as view_open set them.
	/// </summary>
	private void view_refresh_data(Hashtable map)
	{
		ResourceBuildingBrief resource_build_brief = (ResourceBuildingBrief)map["resource_build_brief"];
		this.m_ui_container["self_pro_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(resource_build_brief.m_self_production));
		this.m_ui_container["total_pro_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(resource_build_brief.m_total_production));
		this.m_ui_container["total_cap_lb"].text = Util.LongValueToCommaString(resource_build_brief.m_total_capacity);
		if (resource_build_brief.m_is_upkeep)
		{
			this.m_upkeep_tab_group.SetTab(this.m_ui_container["upkeep_status"].transform);
			this.m_ui_container["upkeep_lb"].text = DocmData.GetEscLabel(4, Util.LongValueToCommaString(resource_build_brief.m_upkeep));
		}
		else
		{
			this.m_upkeep_tab_group.SetTab(this.m_ui_container["no_upkeep_status"].transform);
		}
	}

	/// <summary>
	/// Fits the help background to the text, then measures the whole help content root. The scroll
	/// view moves down by that height and its bottom_right anchor moves up by the same amount.
	/// Example: a default y of 300 and a help height of 80 give a scroll view y of 220 and
	/// bottom_right at its default plus 80. Because both positions start from the defaults saved in
	/// view_init, calling this twice gives the same layout.
	/// </summary>
	private void SetBuildHelpDesc()
	{
		this.m_ui_container["help_info_content_root"]["build_help_desc"].text = this.m_help_info.m_content;
		UiUtil.SetBackgroundHeight(this.m_ui_container["help_info_content_root"]["build_help_desc"].transform, this.m_ui_container["help_info_content_root"]["build_help_bg"].transform, 20, 0f, true, 0, int.MaxValue);
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(this.m_ui_container["help_info_content_root"].transform);
		float y = bounds.size.y;
		Vector3 localPosition = this.m_ui_container["resource_build_scroll_view"].transform.localPosition;
		localPosition.y = this.m_resource_build_scroll_view_default_pos.y - y;
		this.m_ui_container["resource_build_scroll_view"].transform.localPosition = localPosition;
		this.m_ui_container["resource_build_scroll_view"]["bottom_right"].transform.localPosition = this.m_resource_build_scroll_view_bottom_right_default_pos + new Vector3(0f, y, 0f);
	}

	private void SetFoodIcon()
	{
		// Only the food set also assigns the upkeep_status icon; the wood, stone and ore sets
		// leave it as it is.
		this.m_ui_container["self_pro"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, 87);
		this.m_ui_container["total_pro"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, 2);
		this.m_ui_container["total_cap"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, 3);
		this.m_ui_container["upkeep_status"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, 1);
	}

	private void SetWoodIcon()
	{
		this.m_ui_container["self_pro"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, 88);
		this.m_ui_container["total_pro"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, 4);
		this.m_ui_container["total_cap"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, 5);
	}

	private void SetStoneIcon()
	{
		this.m_ui_container["self_pro"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, 89);
		this.m_ui_container["total_pro"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, 8);
		this.m_ui_container["total_cap"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, 9);
	}

	private void SetOreIcon()
	{
		this.m_ui_container["self_pro"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, 90);
		this.m_ui_container["total_pro"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, 6);
		this.m_ui_container["total_cap"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, 7);
	}

	public override IEnumerator view_close(Hashtable map)
	{
		BoxCollider boxCollider = UiUtil.SetClickable(base.transform, false);
		if (boxCollider != null)
		{
			boxCollider.enabled = true;
		}
		// With a tween the close is animated; without one the root is hidden at once.
		if (this.m_play_tween != null)
		{
			this.m_play_tween.Play(false);
		}
		else
		{
			this.m_ui_container[this.m_trans].active = false;
		}
		yield break;
	}
}
