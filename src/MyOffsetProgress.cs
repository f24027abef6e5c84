using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Goal progress bar of the event, theme event and bounty windows: the goals stand evenly spaced
/// along the bar whatever their values, each with a marker showing its value, and the bar fills
/// to the points gathered. The bar starts at 0; in the milestone style (SetMileStoneStye) it
/// starts at the first value of the list, the point the milestone counts from.
/// </summary>
public class MyOffsetProgress : MonoBehaviour
{
    private static string thumb_item_path = "prefab/ui/ui_use_item/progress_thumb";

    private bool m_has_init = false;
    private ObjInstantian m_progress_obj_list = new ObjInstantian();

    private List<long> m_goals_list = new List<long>();
    private long m_cur_point;

    private void Init()
    {
        m_progress_obj_list.Init(transform, ResourceManager.Load(thumb_item_path) as GameObject, 0, 0, 1);
    }

    /// <summary>
    /// Lays out one marker per goal, after a start marker at 0, and sets the slider; the caller's
    /// list is not changed.
    /// </summary>
    public void InitProgress(List<long> goals_list, long cur_point)
    {
        m_goals_list = goals_list != null ? new List<long>(goals_list) : new List<long>();
        m_cur_point = cur_point;

        List<long> values = new List<long>(m_goals_list);
        values.Insert(0, 0);
        SetProgress(values);
    }

    /// <summary>
    /// The milestone list already begins with the point it counts from, so that value is taken as
    /// the bar's start instead of 0.
    /// </summary>
    public void SetMileStoneStye()
    {
        SetProgress(new List<long>(m_goals_list));
    }

    private void SetProgress(List<long> values)
    {
        if (!m_has_init)
        {
            Init();
            m_has_init = true;
        }

        UISlider us = GetComponent<UISlider>();
        m_progress_obj_list.ReturnAllItem();

        // A single value leaves no span to fill.
        if (values.Count < 2)
        {
            if (us != null)
            {
                us.sliderValue = 0f;
            }
            return;
        }

        // Markers are spaced evenly over the foreground's width: with 4 values on a bar 300 wide
        // they sit 100 apart.
        float width = 0f;
        float pos_x = 0f;
        if (us != null && us.foregroundWidget != null)
        {
            width = us.foregroundWidget.width;
            pos_x = us.foregroundWidget.transform.localPosition.x;
        }
        float item_distance = width / (values.Count - 1);

        for (int i = 0; i < values.Count; ++i)
        {
            Transform thumb = m_progress_obj_list.AddItem();
            if (thumb == null)
            {
                continue;
            }
            thumb.localPosition = new Vector3(pos_x + item_distance * i, 0, 0);
            UiUtil.SetLabel(Util.GetTrans(thumb, "label"), Util.LongValueToString(values[i], 1));
        }

        if (us != null)
        {
            us.sliderValue = CalculateProgressValueRate(values, m_cur_point);
        }
    }

    /// <summary>
    /// Maps the points onto the evenly spaced segments: with values 0, 100, 300 and 200 points the
    /// bar is in segment 1, half way, so (1 + 0.5) / 2 = 0.75. Points at or below the first value
    /// give 0, at or past the last 1.
    /// </summary>
    public static float CalculateProgressValueRate(List<long> values, long cur_point)
    {
        if (values == null || values.Count < 2 || cur_point <= values[0])
        {
            return 0f;
        }
        for (int i = 1; i < values.Count; ++i)
        {
            if (cur_point < values[i])
            {
                long span = values[i] - values[i - 1];
                float part = span > 0 ? (float)(cur_point - values[i - 1]) / span : 0f;
                return (i - 1 + part) / (values.Count - 1);
            }
        }
        return 1f;
    }
}
