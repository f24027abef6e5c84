/*
 * Drives a quest guide window through coroutine actions. action_open reads guide settings from the
 * parameter table and may swap the requested guide type for another one, depending on building
 * state. It then checks that there is room to build, creates a BaseGuideUtil and, if the guide is
 * valid, announces that the guide has begun. After that it replaces the table's contents with the
 * values the view needs and renders. The other actions pass their parameters straight to
 * RenderView, and action_close also clears the not-forced-guide flag that action_open set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestGuideCtl : WindowBaseCtl
{
	private bool m_extend_base_type;

	private int m_level_up_type;

	private int m_cur_base_id;

	private int m_target_num;

	private int m_target_level;

	private int m_quest_guide_type = -1;

	private int m_target_id = -1;

	public QuestGuideCtl()
	{
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		// Set before the base open runs, so the flag is already on while the guide shows; only
		// action_close turns it off again.
		GuideModel.SetNotForceGuideing(true);
		yield return base.StartCoroutine(base.action_open(hash_param));
		// If another guide is already running, this one closes itself by broadcast instead of
		// showing.
		if (GuideModel.IsGuideing())
		{
			MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
			yield break;
		}
		if (!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
		// A missing quest_guide_type gives -1, which logs an error and ends the open without
		// broadcasting a close.
		this.m_quest_guide_type = hash_param.ContainsKey("quest_guide_type") ? (int)hash_param["quest_guide_type"] : -1;
		if (this.m_quest_guide_type == -1)
		{
			Debug.LogError("quest guide type is invalid");
			yield break;
		}
		this.m_target_id = hash_param.ContainsKey("id") ? (int)hash_param["id"] : -1;
		this.m_level_up_type = hash_param.ContainsKey("level_up_type") ? (int)hash_param["level_up_type"] : 0;
		this.m_target_num = hash_param.ContainsKey("target_num") ? (int)hash_param["target_num"] : 0;
		this.m_target_level = hash_param.ContainsKey("target_level") ? (int)hash_param["target_level"] : 0;
		int template_guide_id = hash_param.ContainsKey("template_guide_id") ? (int)hash_param["template_guide_id"] : -1;
		List<string> label_list = hash_param.ContainsKey("label_list") ? (List<string>)hash_param["label_list"] : null;
		bool force = hash_param.ContainsKey("force") ? (bool)hash_param["force"] : false;
		int sp_guide_id = hash_param.ContainsKey("sp_guide_id") ? (int)hash_param["sp_guide_id"] : -1;
		string icon_name = hash_param.ContainsKey("icon_name") ? (string)hash_param["icon_name"] : string.Empty;
		// The camera's local position is passed into the guide and used for the nearest-obstacle
		// search; it is Vector3.zero if no object named scene_camera exists.
		GameObject scene_camera = GameObject.Find("scene_camera");
		Vector3 pos = scene_camera != null ? scene_camera.transform.localPosition : Vector3.zero;
		bool is_change = false;
		// Swaps the guide type based on building state, and is_change records the swap. For
		// example, type 101 whose GetMiddleLevelCommonStatusLocation returns -1 becomes 100.
		if (this.m_quest_guide_type == 100)
		{
			int construct_pos = BuildingModel.GetConstructBuildingPos(this.m_target_id);
			if (construct_pos != -1)
			{
				this.m_quest_guide_type = 150;
				is_change = true;
			}
		}
		else if (this.m_quest_guide_type == 101)
		{
			int location = BuildingModel.GetMiddleLevelCommonStatusLocation(this.m_target_id, this.m_target_level);
			if (location == -1)
			{
				this.m_quest_guide_type = 100;
				is_change = true;
			}
		}
		else if (this.m_quest_guide_type == 103)
		{
			// With no max-level location for building type 2, the player's age must be in that
			// building's age list. If it is, the guide becomes type 100 aimed at that building's
			// id; if not, error 10007 is shown and the window closes.
			if (BuildingModel.GetMaxLevelLocation(2) == -1)
			{
				BuildingAttribute building_attr = BuildingModel.GetBuildingAttrByType(2);
				int age = PlayerModel.Age();
				if (!building_attr.m_age_list.Contains(age))
				{
					this.SetErrorWindow(DocmData.GetErrorDesc(10007), 0);
					MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
					yield break;
				}
				this.m_quest_guide_type = 100;
				this.m_target_id = BuildingModel.GetBuildingAttrByType(2).m_id;
				is_change = true;
			}
		}
		else if (this.m_quest_guide_type == 102)
		{
			int obstacle_pos = BuildingModel.GetNearestObstaclePos(pos);
			if (obstacle_pos == -1)
			{
				this.m_quest_guide_type = 151;
				is_change = true;
			}
		}
		// Also covers types that were just swapped to 100. If there is no valid spot for the
		// target building's size near the camera, error 20054 is shown and the window closes.
		if (this.m_quest_guide_type == 100)
		{
			if (CityModel.GetValidPosByCameraPos(BuildingModel.GetBuildingAttribute(this.m_target_id).m_size, 0f, 0f) == -1)
			{
				this.SetErrorWindow(DocmData.GetErrorDesc(20054), 0);
				MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
				yield break;
			}
		}
		// The caller's extra settings belong to the original type, so they are reset to their
		// defaults when the type was swapped.
		if (is_change)
		{
			template_guide_id = -1;
			label_list = null;
			force = false;
			sp_guide_id = -1;
			icon_name = string.Empty;
		}
		this.m_extend_base_type = false;
		BaseGuideUtil base_guide_util = new BaseGuideUtil(this.m_quest_guide_type, this.m_target_id, this.m_extend_base_type, this.m_level_up_type, pos, this.m_target_num, this.m_target_level, template_guide_id, label_list, force, icon_name);
		if (!base_guide_util.IsInvalidGuide())
		{
			this.ResetWindow();
		}
		else
		{
			CityModel.SwitchBase(this.m_cur_base_id);
			Debug.LogError("the invalid guide");
			MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_close"), null);
			yield break;
		}
		// The finish request is sent asynchronously and not waited on; it goes out only after the
		// guide has passed validation.
		if (sp_guide_id != -1)
		{
			MdNetParam request = SpecialGuideModel.RequestFinishSpGuide(sp_guide_id);
			NetProtocol.AsyncRequest(request);
		}
		// The same table is cleared and refilled, so the view gets only these four entries plus
		// the final, possibly swapped, type.
		this.ClearParam(hash_param);
		this.AddParam(hash_param, "guide_util", base_guide_util);
		this.AddParam(hash_param, "id", this.m_target_id);
		this.AddParam(hash_param, "quest_type", this.m_quest_guide_type);
		this.AddParam(hash_param, "sp_guide_id", sp_guide_id);
		this.RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		this.RenderView(hash_param);
		GuideModel.SetNotForceGuideing(false);
		yield break;
	}

	public IEnumerator action_ui_mask_layer_hide(Hashtable hash_param)
	{
		this.RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_drag_ui_mask_layer_hide(Hashtable hash_param)
	{
		this.RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_fake_click_button(Hashtable hash_param)
	{
		this.RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_new_hand_caption_next_button(Hashtable hash_param)
	{
		this.RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_new_hand_caption_ok_button(Hashtable hash_param)
	{
		this.RenderView(hash_param);
		yield break;
	}

	private void ResetWindow()
	{
		MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_guide_begin"), null);
		MsgManager.Broadcast(MsgHelper.Action("system", "guide_begin"), null);
		// Checked after any swap, so guides that ended as 150 or 151 do not trigger the task-build
		// button message.
		if (this.m_quest_guide_type == 100 || this.m_quest_guide_type == 101 || this.m_quest_guide_type == 102 || this.m_quest_guide_type == 103)
		{
			MsgManager.Broadcast(MsgHelper.Action("Main", "action_task_build_btn"), null);
		}
		// If the QuestGuide window is not active, it is opened through a broadcast with an empty
		// parameter table.
		if (!WindowManager.GetActive("QuestGuide"))
		{
			Hashtable hashtable2 = new Hashtable();
			MsgManager.Broadcast(MsgHelper.Action("QuestGuide", "action_open"), hashtable2);
		}
	}

	/// <summary>
	/// Opens the Error window with the given text; every caller in this class passes status 0.
	/// </summary>
	private void SetErrorWindow(string content, int status = 0)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add("status", status);
		hashtable.Add("content", content);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hashtable);
	}
}
