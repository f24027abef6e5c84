/*
 * Renders the lord level-up window from the table HeroUpgradeCtl builds: the new level, the force
 * and skill point gains, the remaining points and a horizontal reward list. InstantianObjList
 * fills list items through SetRewardItemValue for each index it shows, so m_reward_list is
 * assigned in view_open before SetLayerMaxIdx sets the item count.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class HeroUpgradeView : WindowBaseView
{
    static string[] needAddWidgetObj = {
                                         "heroupgrade_list_panel",
                                         "heroupgrade_list_root",
                                         "window_bg_root",
                                         "title_desc",
                                         "skill_num",
                                         "hero_icon",
                                         "ani_root"
                                       };

    /// <summary>
    /// Horizontal list whose items are filled on demand by SetRewardItemValue.
    /// </summary>
    InstantianObjList m_reward_objlist = new InstantianObjList();
    UIPlayTween play_tween;
    /// <summary>
    /// Filtered copy of the rewards; list indexes point into this list, not into the controller's
    /// list.
    /// </summary>
    private List<Reward> m_reward_list = new List<Reward>();

	public override void view_init(Hashtable map)
    {
		play_tween = m_trans.GetComponent<UIPlayTween>();

        m_ui_container.Prepare(needAddWidgetObj);
        m_reward_objlist.Init(m_ui_container["heroupgrade_list_panel"].transform, m_ui_container["heroupgrade_list_root"].transform, null, 0, 0, 100, InstantianObjList.ScrollDirection.Horizontal);
        m_reward_objlist.SetDynamic(new InstantianObjList.OnInitializeItem(SetRewardItemValue));
	}

	public override IEnumerator view_open(Hashtable map)
	{
        Util.SetActive(m_trans, true);
		play_tween.Play(true);

        int hero_lv = (int)map["level"];
        int skill_point = (int)map["skill_point"];
        // FindAll builds a new list, so the filter leaves the controller's reward list untouched.
        m_reward_list = ((List<Reward>)map["reward_list"]).FindAll(r => r.m_type != (int)REWARD_TYPE.LORD_EXP);
        int remain_point = (int)map["remain_point"];
        long force_num = (long)map["force"];

        m_ui_container["window_bg_root"]["background_rob"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BIG_TEXTURE, 35);
        m_ui_container["window_bg_root"]["background"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BIG_TEXTURE, 32);
        // The level goes into both the label and its shadow so the two always match.
        m_ui_container["rate_desc"].text = Util.LongValueToCommaString(hero_lv);
        m_ui_container["rate_shadow_desc"].text = Util.LongValueToCommaString(hero_lv);
        m_ui_container["window_bg_root"]["info_root"]["reward_desc"].text = DocmData.GetLabel(47276);
        m_ui_container["force_desc"].text = DocmData.GetEscLabel(60, Util.LongValueToCommaString(force_num));
        m_ui_container["skill_point_desc"].text = DocmData.GetEscLabel(60, skill_point.ToString());

        ResourceManager.LoadAnimation(m_ui_container["ani_root"].transform, "animation/ui-hero_upgrade",null);
        m_ui_container["ani_root"].active = true;


        // The number of list items follows the reward count; LORD_EXP rewards are not listed and
        // take no slot.
        m_reward_objlist.SetLayerMaxIdx(m_reward_list.Count);

        // HeroUpgradeCtl always passes false, so it only reaches the normal branch.
        bool moretimes = (bool)map["moretimes"];
        if (moretimes)
        {
            m_ui_container["moretimes_status"].active = true;
            m_ui_container["normal_status"].active = false;
            m_ui_container["left_point_lb"].active = false;
        }
        else
        {
            m_ui_container["moretimes_status"].active = false;
            m_ui_container["normal_status"].active = true;
            m_ui_container["left_point_lb"].text = DocmData.GetEscLabel(47264, remain_point.ToString());
            // The remaining-points label is filled every time but shown only when the value is
            // above 0.
            m_ui_container["left_point_lb"].active = (remain_point > 0);
        }
        yield break;
	}
	
	public override IEnumerator view_close(Hashtable hash_param)
	{
        // The animation root is hidden before the tween or the fallback hide.
        m_ui_container["ani_root"].active = false;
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

    void SetRewardItemValue(Transform go, int idx)
    {
        // Each item is renamed by index before the bounds check, so items past the list end are
        // renamed but left unfilled.
        go.transform.name = Util.AddParam(idx) + "heroupgrade_list_item";
        if (idx >= m_reward_list.Count) return;
        // LORD_EXP entries are left unfilled; they are kept out of the list when the view opens.
        if (m_reward_list[idx].m_type == (int)REWARD_TYPE.LORD_EXP)
        {
            return;
        }

        // Sets the item's reward icon and shows the amount with comma grouping.
        m_ui_container[go]["icon"].reward = m_reward_list[idx];
        m_ui_container[go]["name_num"].text = DocmData.GetEscLabel(61, Util.LongValueToCommaString(m_reward_list[idx].m_num));
    }

}
