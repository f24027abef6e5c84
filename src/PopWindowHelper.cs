/*
 * Every fifth frame, it first fires any delayed windows that are due, then opens the next queued
 * window only when nothing should be in front of it. It holds while any of the three IapPromote
 * windows is active. It also holds while tips are pending, unless the top window is one of five
 * exempt plugins. It waits 0.2 s after tips clear and holds while the last window it opened is
 * still active.
 */
using UnityEngine;

public class PopWindowHelper : MonoBehaviour
{
    private bool m_has_tip;
    private float m_tip_finish_time;
    private const float s_tip_interval = 0.2f;

    private string m_last_pop_window = string.Empty;

    public bool IsShowingWindow()
    {
        return WindowManager.GetActive(m_last_pop_window);
    }

    private void LateUpdate()
    {
        if (Time.frameCount % 5 != 0)
        {
            return;
        }

        PopWindowModel.ProcessDelayPopWindowItem();

        if (WindowManager.GetActive("IapPromote") || WindowManager.GetActive("IapPromotenew") || WindowManager.GetActive("IapPromoteSubscribe"))
        {
            return;
        }

        if (TipModel.HasTips() || WindowManager.GetActive("Tip"))
        {
            if (PopWindowModel.TopWindow().m_plugin_name != "TaskEncourage" && 
                PopWindowModel.TopWindow().m_plugin_name != "CastleReward" && 
                PopWindowModel.TopWindow().m_plugin_name != "HeroUpgrade" &&
                PopWindowModel.TopWindow().m_plugin_name != "DragonUpgrade" &&
                PopWindowModel.TopWindow().m_plugin_name != "ItemChestDetail")
            {
                m_has_tip = true;
                return;
            }
        }

        // The first frame after tips clear stamps the time. With tips ending at 10.0 s, windows
        // resume from about 10.2 s, and the stamp is reset to 0.
        if (m_has_tip)
        {
            m_tip_finish_time = Time.realtimeSinceStartup;
            m_has_tip = false;
        }

        if(Time.realtimeSinceStartup - m_tip_finish_time < s_tip_interval)
        {
            return;
        }
        m_tip_finish_time = 0;

        if(WindowManager.GetActive(m_last_pop_window))
        {
            return;
        }

        if (PopWindowModel.HasPopWindow())
        {
            PopWindowItem pwi = PopWindowModel.PopWindow();
            if (!string.IsNullOrEmpty(pwi.m_plugin_name))
            {
                MsgManager.Broadcast(MsgHelper.Action(pwi.m_plugin_name, "action_open"), pwi.m_param);
                m_last_pop_window = pwi.m_plugin_name;
            }
        }
    }
}
