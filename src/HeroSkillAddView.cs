/*
 * Renders the skill point window from the table HeroSkillAddCtl builds. view_open and
 * view_refresh_window copy the pending and resulting point counts into fields, then
 * SetSkillBasicInfo fills the icon, name, description and progress bar and SetAddSkillInfo fills
 * the tab for the skill's status. A locked skill shows buff values and up to three unmet
 * requirements; a full skill shows its buff at the shown level; any other status shows the
 * current, pending and maximum buff values and the remaining points. Closing plays the tween
 * backwards, or hides the root when no tween was found.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HeroSkillAddView : WindowBaseView
{
	/// <summary>
	/// Looked up once in view_init; the close paths fall back to hiding the root when it is null.
	/// </summary>
	UIPlayTween play_tween;

    /// <summary>
    /// Widget names prepared in view_init before any lookup; three of them are the tabs added to
    /// m_skill_tab.
    /// </summary>
    static string[] needAddWidgetObj = { 
                                         "heroskilladd_left",
                                         "heroskilladd_right",
                                         "skill_normal_tab",
                                         "skill_mastered_tab",
                                         "skill_unlock_tab",
                                         "skill_normal_btn_status_root",
                                         "skill_mastered_btn_status_root",
                                         "point_input",
                                       };
    /// <summary>
    /// Holds the normal, mastered and unlock tabs so that SetTab shows one of them at a time.
    /// </summary>
    private TabGroup m_skill_tab = new TabGroup();
    /// <summary>
    /// Requirement rows are named Util.AddParam(index) followed by this suffix, for indexes 0 to 2.
    /// </summary>
    private string need_item_name = "need_lb";

    /// <summary>
    /// Pending points, used for the left_num count in the normal tab.
    /// </summary>
    private int m_add_point;
    /// <summary>
    /// Skill level plus pending points as the controller computes it; drives the progress bar and
    /// the pending buff value.
    /// </summary>
    private int m_cur_point;
    private int m_skill_type;
    private HeroSkillDetail m_skill_detail;

	public override void view_init(Hashtable map)
	{
		play_tween = m_trans.GetComponent<UIPlayTween>();
		
        m_ui_container.Prepare(needAddWidgetObj);
        // The tabs are added in the order normal, mastered, unlock.
        m_skill_tab.AddTab(m_ui_container["skill_normal_tab"].transform);
        m_skill_tab.AddTab(m_ui_container["skill_mastered_tab"].transform);
        m_skill_tab.AddTab(m_ui_container["skill_unlock_tab"].transform);
	}

	public override IEnumerator view_open(Hashtable hash_param)
    {
        Util.SetActive(m_trans, true);
		play_tween.Play(true);

        // All five keys are cast without checks, so the controller's open must have added each of
        // them.
        m_add_point  = (int)hash_param["add_point"];
        m_cur_point  = (int)hash_param["cur_point"];
        m_skill_type = (int)hash_param["skill_type"];
        m_skill_detail = (HeroSkillDetail)(hash_param["skill_detail"]);
        bool show_effect = (bool)(hash_param["show_effect"]);

        // True when the controller reopens after an upgrade; the effect animation is then loaded
        // and its root switched off and on again.
        if (show_effect)
        {
            ResourceManager.LoadAnimation(m_ui_container["heroskilladd_left"]["anim_root"].transform, "animation/HeroSkillAdd_effect01", null);
            m_ui_container["heroskilladd_left"]["anim_root"].active = false;
            m_ui_container["heroskilladd_left"]["anim_root"].active = true;
        }
        else
        {
            m_ui_container["heroskilladd_left"]["anim_root"].active = false;
        }
        // Basic info is filled before the status tab on both open and refresh.
        SetSkillBasicInfo();

        SetAddSkillInfo();


        yield break;
	}
	
	public override IEnumerator view_close(Hashtable hash_param)
	{
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
		{
			m_ui_container[m_trans].active = false;
		}

        yield break;
	}
	
	IEnumerator view_topright_button(Hashtable hash_param)
	{
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        
        yield break;
    }

    IEnumerator view_refresh_window(Hashtable map)
    {
        // Only the point counts change on refresh; the detail and skill type stay as the last open
        // set them.
        m_add_point = (int)map["add_point"];
        m_cur_point = (int)map["cur_point"];

        SetSkillBasicInfo();

        SetAddSkillInfo();

        yield break;
    }

    /// 
    /// private
    /// 
    void SetSkillBasicInfo()
    {
        // This icon is loaded into full_status whatever the skill's status is.
        IconCtrl.LoadIcon(m_ui_container["skill_status_root"]["full_status"].transform,DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 9));

            m_ui_container["heroskilladd_left"]["icon"].icon = m_skill_detail.m_brief.m_icon_name;

        // Both numbers are joined with "&" for the label; 9 of 10 gives "9&10" and the next line
        // sets the slider to 0.9.
        m_ui_container["heroskilladd_left"]["progress_bar"].text = DocmData.GetEscLabel(8, m_cur_point + "&" + m_skill_detail.m_brief.m_top_point);
        m_ui_container["heroskilladd_left"]["progress_bar"].sliderValue = ((float)m_cur_point) / m_skill_detail.m_brief.m_top_point;
        m_ui_container["heroskilladd_right"]["right_title"].text = m_skill_detail.m_brief.m_name;
        m_ui_container["heroskilladd_right"]["right_lb"].text = m_skill_detail.m_brief.m_desc;
    }

    void SetAddSkillInfo()
    {
        // Locked skills fill the unlock tab and return early, skipping the other branches.
        if (m_skill_detail.m_brief.m_status == (int)SKILL_STATUS.LOCK)
        { 
            m_ui_container["skill_status_root"]["lock_status"].SetTab();
            m_skill_tab.SetTab(m_ui_container["skill_unlock_tab"].transform);


            // 详细解锁条件
            float new_point_value = m_skill_detail.m_brief.m_cur_point_buff_value;
            // Display type 0 shows raw values; any other type scales by 100, so a buff of 0.05 is
            // passed as 5.
            int display_times = m_skill_detail.m_brief.m_display_type == 0 ? 1 : 100;
            // plus_lb uses the buff value stored on the brief, while class_lb below is computed at
            // the skill's top level.
            m_ui_container["skill_unlock_tab"]["skill_unlock_box"]["plus_lb"].text = DataUtil.GetBuffNumDesc(m_skill_detail.m_brief.m_buff_id, m_skill_detail.m_brief.m_display_type, (int)(new_point_value * display_times));
            // The multiply applies before the integer cast here, so a fractional buff value keeps
            // its decimals until it is scaled.
            m_ui_container["skill_unlock_tab"]["skill_unlock_box"]["class_lb"].text = DataUtil.GetBuffNumDesc(m_skill_detail.m_brief.m_buff_id, m_skill_detail.m_brief.m_display_type, (int)(HeroSkillModel.GetHeroBuffValue(m_skill_detail.m_brief.m_id, m_skill_detail.m_brief.m_top_point, m_skill_type) * display_times));

            string parent;
            int i = 0, j;
            List<Requirement> req = m_skill_detail.m_requirement.m_require_list;
            // The comparer ranks an unmet x before y and a met x after y, moving unmet
            // requirements toward the front; List.Sort reorders the detail's own list in place.
            req.Sort(delegate (Requirement x, Requirement y)
            {
                return x.m_meeted ? 1 : -1;
            });
            // At most three rows are used; a met requirement hides its row instead of letting
            // later requirements move up.
            for (; i < req.Count && 3 > i; ++i)
            {
                parent = Util.AddParam(i) + need_item_name;
                if (req[i].m_meeted)
                {
                    m_ui_container["skill_unlock_tab"]["skill_unlock_lb"][parent].active = false;
                }
                else
                {
                    m_ui_container["skill_unlock_tab"]["skill_unlock_lb"][parent].active = true;
                    m_ui_container["skill_unlock_tab"]["skill_unlock_lb"][parent]["have_lb"].active = false;
                    m_ui_container["skill_unlock_tab"]["skill_unlock_lb"][parent]["not_have_lb"].active = true;
                    // Military and lord level requirements show the required value itself, not a
                    // shortfall.
                    if (req[i].m_type == (int)Enum_Requirement.MILITARY)
                    {
                        m_ui_container["skill_unlock_tab"]["skill_unlock_lb"][parent]["not_have_lb"].text = DocmData.GetEscLabel(47334, req[i].m_require + string.Empty);
                    }
                    else if (req[i].m_type == (int)Enum_Requirement.LORD_LEVEL)
                    {
                        m_ui_container["skill_unlock_tab"]["skill_unlock_lb"][parent]["not_have_lb"].text = DocmData.GetEscLabel(147, req[i].m_require + string.Empty);
                    }
                    else
                    {
                        // Other types show the shortfall: require 5 and own 2 give num 3, and a
                        // num above 1 switches to the second label id of each pair.
                        long num = req[i].m_require - req[i].m_own;
                        int text_id = 47226;
                        if (1 < num)
                        {
                            text_id = 47104;
                        }
                        // Building, building upgrade level and item count requirements use their
                        // own pair of label ids.
                        if (req[i].m_type == (int)Enum_Requirement.BUILDING || req[i].m_type == (int)Enum_Requirement.BUILDING_UP_TO_UPGRADE_LEVEL || req[i].m_type == (int)Enum_Requirement.ITEM_COUNTUP)
                        {
                            text_id = 64030;
                            if (1 < num)
                            {
                                text_id = 64031;
                            }
                        }
                        m_ui_container["skill_unlock_tab"]["skill_unlock_lb"][parent]["not_have_lb"].text = DocmData.GetEscLabel(text_id, num + "&" + req[i].m_name);
                    }
                }
            }
            // Rows not reached above are hidden, e.g. rows 1 and 2 when the skill has one
            // requirement.
            for (; 3 > i; ++i)
            {
                parent = Util.AddParam(i) + need_item_name;
                m_ui_container["skill_unlock_tab"]["skill_unlock_lb"][parent].active = false;
            }
            return;
        }
        else if (m_skill_detail.m_brief.m_status == (int)SKILL_STATUS.FULL)
        {
            m_ui_container["skill_status_root"]["full_status"].SetTab();
            m_skill_tab.SetTab(m_ui_container["skill_mastered_tab"].transform);


            // Uses m_cur_point, which equals the skill's level whenever no points are pending.
            int display_times = m_skill_detail.m_brief.m_display_type == 0 ? 1 : 100;
            m_ui_container["skill_mastered_tab"]["skill_mastered_box"]["plus_lb"].text = DataUtil.GetBuffNumDesc(m_skill_detail.m_brief.m_buff_id, m_skill_detail.m_brief.m_display_type, (int)(HeroSkillModel.GetHeroBuffValue(m_skill_detail.m_brief.m_id, m_cur_point, m_skill_type) * display_times));
        }
        else
        {
            m_ui_container["skill_status_root"]["normal_status"].SetTab();
            m_skill_tab.SetTab(m_ui_container["skill_normal_tab"].transform);

            // new_point_value is the buff at the saved level and new_add_value the buff at the
            // level including pending points.
            float new_point_value = HeroSkillModel.GetHeroBuffValue(m_skill_detail.m_brief.m_id, m_skill_detail.m_brief.m_cur_point, m_skill_type);
            float new_add_value   = HeroSkillModel.GetHeroBuffValue(m_skill_detail.m_brief.m_id, m_cur_point, m_skill_type);
            int display_times = m_skill_detail.m_brief.m_display_type == 0 ? 1 : 100;
            m_ui_container["skill_normal_tab"]["skill_normal_box"]["plus_lb"].text = DataUtil.GetBuffNumDesc(m_skill_detail.m_brief.m_buff_id, m_skill_detail.m_brief.m_display_type, (int)(new_point_value * display_times));
            m_ui_container["skill_normal_tab"]["skill_normal_box"]["max_desc"].text = DataUtil.GetBuffNumDesc(m_skill_detail.m_brief.m_buff_id, m_skill_detail.m_brief.m_display_type, (int)(HeroSkillModel.GetHeroBuffValue(m_skill_detail.m_brief.m_id, m_skill_detail.m_brief.m_top_point, m_skill_type) * display_times));

            // The pending line appears only while points are pending; with none, m_cur_point
            // equals the brief's level.
            if (m_cur_point == m_skill_detail.m_brief.m_cur_point)
            {
                m_ui_container["skill_normal_tab"]["skill_normal_box"]["class_lb"].active = false;
            }
            else
            {
                m_ui_container["skill_normal_tab"]["skill_normal_box"]["class_lb"].active = true;
                int textId = (m_skill_detail.m_brief.m_display_type == 0) ? 60 : 2;
                m_ui_container["skill_normal_tab"]["skill_normal_box"]["class_lb"].text = DocmData.GetEscLabel(textId, new_add_value.ToString());
                int num = 1;
                m_ui_container["skill_normal_tab"]["skill_normal_box"]["class_lb"].color = UiUtil.GetEnumColor(num);
            }
            

            // Which button status is shown depends only on the skill's remaining points, not on
            // pending ones.
            if (m_skill_detail.m_brief.m_remain_point > 0)
            {
                m_ui_container["skill_normal_tab"]["skill_normal_btn_status_root"]["have_status"].active = true;
                m_ui_container["skill_normal_tab"]["skill_normal_btn_status_root"]["not_have_status"].active = false;
            }
            else
            {
                m_ui_container["skill_normal_tab"]["skill_normal_btn_status_root"]["have_status"].active = false;
                m_ui_container["skill_normal_tab"]["skill_normal_btn_status_root"]["not_have_status"].active = true;
            }

            // Remaining points minus pending ones: 5 remaining with 2 pending gives 3, and a
            // result of 0 picks the gray state.
            int left_num = m_skill_detail.m_brief.m_remain_point - m_add_point;
            UIGray btn_gray;
            if (left_num == 0)
            {
                btn_gray = UIGray.Gray;
            }
            else
            {
                btn_gray = UIGray.White;
            }
            m_ui_container["skill_normal_tab"]["skill_normal_desc"].text = DocmData.GetLabel(47262) + ":";
            // The label shows the remaining points as stored on the brief, before pending points
            // are taken off.
            m_ui_container["skill_normal_tab"]["point_desc"].text = m_skill_detail.m_brief.m_remain_point.ToString();
        }
    }



}
