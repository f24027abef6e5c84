using UnityEngine;

/// <summary>
/// Shows a reward in an icon widget: its icon, and on request its quality frame (the child
/// quality_icon), its level (the child level_info) and a tap that opens the reward dialog (a
/// RewardForm on the icon, which OnClickHandle turns into RewardDialog).
/// </summary>
public class RewardUtil
{
    /// <summary>
    /// Equipment and its parts (equipment, crystals, materials, souls, parts, special crystals)
    /// have a quality frame and a level.
    /// </summary>
    public static bool IsSpecialRewardType(Reward reward)
    {
        switch (reward.m_type)
        {
            case (int)REWARD_TYPE.EQUIP:
            case (int)REWARD_TYPE.EQUIP_CRYSTAL:
            case (int)REWARD_TYPE.EQUIP_MATERIAL:
            case (int)REWARD_TYPE.EQUIP_SOUL:
            case (int)REWARD_TYPE.EQUIP_PARTS:
            case (int)REWARD_TYPE.EQUIP_SPECIAL_CRYSTAL:
                return true;
        }
        return false;
    }

    public static void SetReward(Transform trans, Reward reward, bool show_detail = false, bool show_quality = false, bool show_level = false)
    {
        if (trans == null)
        {
            return;
        }
        UITransform icon = new UITransform(trans);
        icon.icon = reward.m_icon_name;

        Transform quality = trans.Find("quality_icon");
        if (quality != null)
        {
            bool has_quality = show_quality && !string.IsNullOrEmpty(reward.m_quality_icon);
            Util.SetActive(quality, has_quality);
            if (has_quality)
            {
                icon["quality_icon"].icon = reward.m_quality_icon;
            }
        }

        Transform level = trans.Find("level_info");
        if (level != null)
        {
            bool has_level = show_level && reward.m_level > 0;
            Util.SetActive(level, has_level);
            if (has_level)
            {
                icon["level_info"]["level_lb"].text = reward.m_level.ToString();
            }
        }

        RewardForm form = trans.GetComponent<RewardForm>();
        if (show_detail)
        {
            if (form == null)
            {
                form = trans.gameObject.AddComponent<RewardForm>();
            }
            form.m_reward = reward;
        }
        else if (form != null)
        {
            UnityEngine.Object.Destroy(form);
        }
    }
}
