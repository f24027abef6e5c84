/*
 * Loads the guide steps for one stage from the guide JSON config and hands them out one at a time.
 * A constructor fixes the stage and calls GetGuid, which rebuilds m_step_list. NextStep returns
 * the step under the cursor and advances it; before doing so it runs the finish_task and
 * finish_quest_id actions of the step handed out before it. GetNextStep reads the same step
 * without advancing, and IsFinish reports when the cursor has passed the last step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class GuidUtil
{
	/// <summary>
	/// Index of the step NextStep returns next, which also equals the number of steps already
	/// handed out; it runs from 0 up to m_step_list.Count.
	/// </summary>
	private int m_cur_step;

	/// <summary>
	/// Stage number; its decimal string is the key looked up in the guide config.
	/// </summary>
	private int m_cur_stage;

	/// <summary>
	/// Rebuilt by GetGuid; it stays empty when the config is invalid or has no entry for the stage.
	/// </summary>
	private List<GuideStep> m_step_list;

	public GuidUtil()
	{
		this.m_cur_step = 0;
		this.m_cur_stage = GuideModel.GetCurStageIndex();
		this.GetGuid();
	}

	/// <summary>
	/// The step argument is stored as the stage, not as the cursor, which always starts at 0.
	/// </summary>
	public GuidUtil(int step)
	{
		this.m_cur_step = 0;
		this.m_cur_stage = step;
		this.GetGuid();
	}

	/// <summary>
	/// True at once when the stage has no steps.
	/// </summary>
	public bool IsFinish()
	{
		return this.m_cur_step >= this.m_step_list.Count;
	}

	public int GetCurStep()
	{
		return this.m_cur_step;
	}

	/// <summary>
	/// Returns a new default GuideStep rather than null once every step is out. Example with three
	/// steps: calls 1 to 3 return steps 0 to 2, and call 2 fires step 0's finish actions before
	/// returning step 1; call 4 returns a default step and fires nothing.
	/// </summary>
	public GuideStep NextStep()
	{
		GuideStep result = new GuideStep();
		if (this.m_cur_step < this.m_step_list.Count)
		{
			// A step's finish actions are sent only when the step after it is requested, so the
			// first call has no previous step to finish.
			if (this.m_cur_step > 0)
			{
				GuideStep guideStep = this.m_step_list[this.m_cur_step - 1];
				// -1 is the "none" value that GetGuid stores when the field is absent.
				if (guideStep.m_finish_task != -1)
				{
					GuideModel.FinishTask(guideStep.m_finish_task, guideStep.m_show_task_reward, 0);
				}
				if (guideStep.m_finish_quest_id != -1)
				{
					GuideModel.FinishQuestId(guideStep.m_finish_quest_id);
				}
			}
			result = this.m_step_list[this.m_cur_step];
			this.m_cur_step++;
		}
		return result;
	}

	/// <summary>
	/// Reads the same step NextStep would return, without moving the cursor or firing any finish
	/// actions.
	/// </summary>
	public GuideStep GetNextStep()
	{
		GuideStep result = new GuideStep();
		if (this.m_cur_step < this.m_step_list.Count)
		{
			result = this.m_step_list[this.m_cur_step];
		}
		return result;
	}

	public int GetCurStage()
	{
		return this.m_cur_stage;
	}

	/// <summary>
	/// Stage 3, for example, reads config["3"] and turns each element of that array into a
	/// GuideStep, in array order. Fields from click_object to icon_name are read without a HasField
	/// check. Every later field is checked first and falls back to the default assigned in its else
	/// branch or just before the check.
	/// </summary>
	public void GetGuid()
	{
		this.m_step_list = new List<GuideStep>();
		JSONObject guidConfig = OpData.GetGuidConfig();
		if (JSONObject.IsValid(guidConfig) && guidConfig.HasField(this.m_cur_stage.ToString()))
		{
			JSONObject jSONObject = guidConfig[this.m_cur_stage.ToString()];
			for (int i = 0; i < jSONObject.list_count; i++)
			{
				JSONObject jSONObject2 = jSONObject[i];
				GuideStep guideStep = new GuideStep();
				guideStep.m_click_object = jSONObject2["click_object"].str;
				guideStep.m_black_layer = (int)jSONObject2["black_layer"].l;
				guideStep.m_caption_status = (int)jSONObject2["caption_status"].l;
				guideStep.m_show_arrow = (int)jSONObject2["arrow"].l;
				guideStep.m_label_id = (int)jSONObject2["caption"].l;
				guideStep.m_target = jSONObject2["target"].str;
				// Only the value 1 counts as true; 0, 2 or any other number gives false.
				guideStep.m_force_check = ((jSONObject2["force_check"].l == 1L) ? true : false);
				guideStep.m_camera = jSONObject2["camera"].str;
				guideStep.m_action = (int)jSONObject2["action"].l;
				guideStep.m_param = jSONObject2["param"].str;
				guideStep.m_sub_click_object = jSONObject2["sub_click_obj"].str;
				guideStep.m_icon_name = jSONObject2["icon_name"].str;
				guideStep.m_msg_recev_obj = string.Empty;
				if (jSONObject2.HasField("msg_recev_obj"))
				{
					guideStep.m_msg_recev_obj = jSONObject2["msg_recev_obj"].str;
				}
				// When show_fake_click is absent, the fake click follows the arrow setting of the
				// same step.
				guideStep.m_show_fake_click = guideStep.m_show_arrow;
				if (jSONObject2.HasField("show_fake_click"))
				{
					guideStep.m_show_fake_click = (int)jSONObject2["show_fake_click"].l;
				}
				if (jSONObject2.HasField("show_mask_layer"))
				{
					guideStep.m_show_mask_layer = (int)jSONObject2["show_mask_layer"].l;
				}
				else
				{
					guideStep.m_show_mask_layer = 1;
				}
				if (jSONObject2.HasField("finish_task"))
				{
					guideStep.m_finish_task = (int)jSONObject2["finish_task"].l;
				}
				else
				{
					guideStep.m_finish_task = -1;
				}
				if (jSONObject2.HasField("show_task_reward"))
				{
					guideStep.m_show_task_reward = (int)jSONObject2["show_task_reward"].l;
				}
				else
				{
					guideStep.m_show_task_reward = 0;
				}
				if (jSONObject2.HasField("encourage"))
				{
					guideStep.m_encourage_flag = jSONObject2["encourage"].b;
				}
				else
				{
					guideStep.m_encourage_flag = false;
				}
				guideStep.m_encourage_ani = null;
				if (jSONObject2.HasField("encourage_ani"))
				{
					guideStep.m_encourage_ani = jSONObject2["encourage_ani"].str;
				}
				guideStep.m_encourage_ani_time = 0f;
				if (jSONObject2.HasField("encourage_ani_time"))
				{
					guideStep.m_encourage_ani_time = (float)jSONObject2["encourage_ani_time"].n;
				}
				guideStep.m_end_encourage_ani = null;
				if (jSONObject2.HasField("end_encourage_ani"))
				{
					guideStep.m_end_encourage_ani = jSONObject2["end_encourage_ani"].str;
				}
				if (jSONObject2.HasField("hide_trans"))
				{
					// Stores the JSON node itself, not a string, so the reader of hide_trans must
					// parse it.
					guideStep.hide_trans = jSONObject2["hide_trans"];
				}
				else
				{
					guideStep.hide_trans = null;
				}
				if (jSONObject2.HasField("display_trans"))
				{
					guideStep.display_trans = jSONObject2["display_trans"];
				}
				else
				{
					guideStep.display_trans = null;
				}
				if (jSONObject2.HasField("finish_quest_id"))
				{
					guideStep.m_finish_quest_id = (int)jSONObject2["finish_quest_id"].l;
				}
				else
				{
					guideStep.m_finish_quest_id = -1;
				}
				if (jSONObject2.HasField("arrow_direction"))
				{
					guideStep.m_arrow_direction = (int)jSONObject2["arrow_direction"].l;
				}
				else
				{
					guideStep.m_arrow_direction = 0;
				}
				if (jSONObject2.HasField("target_border"))
				{
					guideStep.m_target_border = (int)jSONObject2["target_border"].l;
				}
				else
				{
					guideStep.m_target_border = 0;
				}
				guideStep.m_show_caption_button = true;
				if (jSONObject2.HasField("show_caption_button"))
				{
					guideStep.m_show_caption_button = jSONObject2["show_caption_button"].b;
				}
				guideStep.m_caption_pos_y = 0;
				// caption_pos_y is applied only when Util.IsIpad() is true; elsewhere the offset
				// stays 0 even if the config sets it.
				if (Util.IsIpad() && jSONObject2.HasField("caption_pos_y"))
				{
					guideStep.m_caption_pos_y = (int)jSONObject2["caption_pos_y"].l;
				}
				guideStep.m_target_go_param = null;
				if (jSONObject2.HasField("target_go_param"))
				{
					guideStep.m_target_go_param = jSONObject2["target_go_param"].str;
				}
				// Always true when loaded; the config has no field that sets it.
				guideStep.m_get_action_time = true;
				guideStep.m_wait_next_time = 0L;
				if (jSONObject2.HasField("wait_next_time"))
				{
					guideStep.m_wait_next_time = jSONObject2["wait_next_time"].l;
				}
				this.m_step_list.Add(guideStep);
			}
		}
	}
}
