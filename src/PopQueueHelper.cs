/*
 * Plays a named action sequence as a coroutine, one step at a time from the front of the list. A
 * tip step hands its tip to TipModel and holds for the step's stay time. A window step queues its
 * window at display order 0 and holds while the window is pending or showing. An animation step
 * reopens its switch in PopQueueModel and holds. Tip and window steps with no attached payload are
 * dropped without waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopQueueHelper : MonoBehaviour
{
    private string         m_last_pop_window        = string.Empty;

    private void Update()
    {
        if (Time.frameCount % 5 != 0)
        {
            return;
        }
    }

    /// <summary>
    /// The caller's list is emptied in place. Each branch removes index 0 only after its wait, so a
    /// step stays at the front while it plays.
    /// </summary>
    public IEnumerator PlayActionQueue(List<ActionQueueItem> action_queue)
    {
        while (action_queue.Count > 0)
        {
            ActionQueueItem aqi = action_queue[0];
            if (aqi.m_type == ActionQueueType.TIPS)
            {
                if (aqi.m_param != null && aqi.m_param.Contains("tip_detail"))
                {
                    TipDetail td = (TipDetail)(aqi.m_param["tip_detail"]);
                    td.m_is_top = true;
                    TipModel.AddTips(td);

                    // Elapsed time is read from the real-time clock and polled every 0.1 s, so a
                    // 1.5 s tip holds for roughly 1.5 to 1.6 s.
                    float start_time = Time.realtimeSinceStartup;
                    while (Time.realtimeSinceStartup - start_time < aqi.m_stay_time)
                    {
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                action_queue.RemoveAt(0);
            }
            else if (aqi.m_type == ActionQueueType.POP_WINDOW)
            {
                if (aqi.m_param != null && aqi.m_param.Contains("pop_window"))
                {
                    PopWindowItem pwi = (PopWindowItem)(aqi.m_param["pop_window"]);
                    pwi.m_display_order = 0;
                    PopWindowModel.AddPopWindowItem(pwi);

                    float start_time = Time.realtimeSinceStartup;
                    // Phase one waits until the window's plugin becomes active or the stay time
                    // runs out, checking every 0.01 s.
                    while (Time.realtimeSinceStartup - start_time < aqi.m_stay_time && !WindowManager.GetActive(pwi.m_plugin_name))
                    {
                        yield return new WaitForSeconds(0.01f);
                    }

                    // If the window opened, the step lasts until it closes, with no time limit;
                    // otherwise it waits out the rest of the stay time. With a 60 s stay and a
                    // window that opens at 0.3 s and closes at 10 s, the step ends near 10 s.
                    if (WindowManager.GetActive(pwi.m_plugin_name))
                    {
                        while (WindowManager.GetActive(pwi.m_plugin_name))
                        {
                            yield return new WaitForSeconds(0.01f);
                        }
                    }
                    else
                    {
                        while (Time.realtimeSinceStartup - start_time < aqi.m_stay_time)
                        {
                            yield return new WaitForSeconds(0.01f);
                        }
                    }
                }
                action_queue.RemoveAt(0);
            }
            else if (aqi.m_type == ActionQueueType.PLAY_ANIM)
            {
                AnimSwitchType ast = aqi.m_anim_switch_type;
                // SetAnimSwitch defaults to open, so this turns back on the switch that the queue
                // builder turned off.
                PopQueueModel.SetAnimSwitch(ast);

                float start_time = Time.realtimeSinceStartup;
                while (Time.realtimeSinceStartup - start_time < aqi.m_stay_time)
                {
                    yield return new WaitForSeconds(0.01f);
                }
                action_queue.RemoveAt(0);
            }
        }
        yield break;
    }
}
