/*
 * Collects named action sequences and, when the system action_sync_request_suc message arrives,
 * resolves each waiting sequence against the tips and windows already queued in TipModel and
 * PopWindowModel. Resolved sequences are handed to a PopQueueHelper coroutine. Init must run
 * first: it registers the listener, attaches the helper to the manager object and clears all
 * state. Animation switches live in a table keyed by the enum name. A builder turns a switch off
 * when it queues a sequence, and the coroutine turns it on again when that step plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopQueueModel
{
    public static PopQueueHelper m_pop_helper;

    public static List<ActionQueueItem> m_main_action_queue = new List<ActionQueueItem>();
    public static Dictionary<string, List<ActionQueueItem>> m_action_queue_list = new Dictionary<string, List<ActionQueueItem>>();

    private static Hashtable m_anim_switch_map = new Hashtable();

    /// <summary>
    /// Coroutines on the previous helper are stopped before it is replaced and the queues are
    /// cleared.
    /// </summary>
    public static void Init()
    {
        if (m_pop_helper != null)
        {
            m_pop_helper.StopAllCoroutines();
        }

        MsgManager.AddListener(MsgHelper.Action("system", "action_sync_request_suc"), FillPopQueue);

        m_pop_helper = Manager.GetManagerObj().AddComponent<PopQueueHelper>();

        m_anim_switch_map.Clear();
        m_action_queue_list.Clear();
        m_main_action_queue.Clear();
    }

    /// <summary>
    /// Only castle_upgrade_finish builds a sequence; any other name is ignored.
    /// </summary>
    public static void AddActionQueueByName(string name)
    {
        if (name == "castle_upgrade_finish")
        {
            AddCastleUpgradeFinishQueue(name);
        }
    }

    private static void AddCastleUpgradeFinishQueue(string name)
    {
        List<ActionQueueItem> action_list = new List<ActionQueueItem>();

        ActionQueueItem aqi_tip = new ActionQueueItem();
        aqi_tip.m_type = ActionQueueType.TIPS;
        aqi_tip.m_tip_content_type = 3;
        aqi_tip.m_stay_time = 1.5f;
        action_list.Add(aqi_tip);

        ActionQueueItem aqi_hero_upgrade = new ActionQueueItem();
        aqi_hero_upgrade.m_type = ActionQueueType.POP_WINDOW;
        aqi_hero_upgrade.m_popwindow_name = "HeroUpgrade";
        aqi_hero_upgrade.m_stay_time = 60.0f;
        action_list.Add(aqi_hero_upgrade);

        ActionQueueItem aqi_castle_reward = new ActionQueueItem();
        aqi_castle_reward.m_type = ActionQueueType.POP_WINDOW;
        aqi_castle_reward.m_popwindow_name = "CastleReward";
        aqi_castle_reward.m_stay_time = 60.0f;
        action_list.Add(aqi_castle_reward);

        ActionQueueItem aqi_anim = new ActionQueueItem();
        aqi_anim.m_type = ActionQueueType.PLAY_ANIM;
        aqi_anim.m_anim_switch_type = AnimSwitchType.MAIN_TASK_NEW;
        // The switch is turned off while queuing, so GetAnimSwitch reports false for this
        // animation until the PLAY_ANIM step runs and reopens it.
        PopQueueModel.SetAnimSwitch(aqi_anim.m_anim_switch_type, false);
        aqi_anim.m_stay_time = 1.5f;
        action_list.Add(aqi_anim);

        // If a queue with this name is still waiting, this sequence is appended to it, so a second
        // upgrade before the first queue starts plays after the first.
        if (m_action_queue_list.ContainsKey(name))
        {
            m_action_queue_list[name].AddRange(action_list);
        }
        else
        {
            m_action_queue_list.Add(name, action_list);
        }
    }

    /// <summary>
    /// Repeated calls overwrite the stored flag for the same enum name.
    /// </summary>
    public static void SetAnimSwitch(AnimSwitchType ast, bool open = true)
    {
        if (m_anim_switch_map.Contains(ast.ToString()))
        {
            m_anim_switch_map[ast.ToString()] = open;
        }
        else
        {
            m_anim_switch_map.Add(ast.ToString(), open);
        }
    }

    /// <summary>
    /// A switch that was never set counts as open.
    /// </summary>
    public static bool GetAnimSwitch(AnimSwitchType ast)
    {
        if (m_anim_switch_map.Contains(ast.ToString()))
        {
            return (bool)m_anim_switch_map[ast.ToString()];
        }
        else
        {
            return true;
        }
    }

    public static bool HasAnimSwitch(AnimSwitchType ast)
    {
        return m_anim_switch_map.Contains(ast.ToString());
    }

    /// <summary>
    /// Each waiting sequence pops its tips by content type and its windows by name. A sequence with
    /// at least one hit starts playing at once; one with no hits is kept for the next sync. Steps
    /// that found nothing keep a null m_param, and the coroutine drops them without waiting.
    /// </summary>
    private static void FillPopQueue(Hashtable hash_param)
    {
        Dictionary<string, List<ActionQueueItem>> action_queue_list = new Dictionary<string, List<ActionQueueItem>>();
        foreach (KeyValuePair<string, List<ActionQueueItem>> item in m_action_queue_list)
        {
            bool findOK = false;
            for (int i = 0; i < item.Value.Count; i++)
            {
                ActionQueueItem aqi = item.Value[i];
                if (aqi.m_type == ActionQueueType.TIPS)
                {
                    TipDetail td = TipModel.PopTipsByContentType(aqi.m_tip_content_type);
                    if (td != null)
                    {
                        findOK = true;
                        aqi.m_param = new Hashtable();
                        aqi.m_param.Add("tip_detail", td);
                        // Writing the item back keeps the list slot in step even if
                        // ActionQueueItem is a value type.
                        item.Value[i] = aqi;
                    }
                }
                else if (aqi.m_type == ActionQueueType.POP_WINDOW)
                {
                    PopWindowItem pwi = PopWindowModel.PopWindowByName(aqi.m_popwindow_name);
                    if (pwi != null)
                    {
                        findOK = true;
                        aqi.m_param = new Hashtable();
                        aqi.m_param.Add("pop_window", pwi);
                        item.Value[i] = aqi;
                    }
                }
            }

            if (findOK)
            {
                m_pop_helper.StartCoroutine(m_pop_helper.PlayActionQueue(item.Value));
            }
            else
            {
                action_queue_list.Add(item.Key, item.Value);
            }
        }
        // Kept sequences are gathered in a new dictionary and swapped in after the loop, because
        // the dictionary being enumerated cannot be changed inside the foreach.
        m_action_queue_list = action_queue_list;
    }
}
