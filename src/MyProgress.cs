/*
 * Lays out one value marker per entry along a UISlider's foreground and moves the thumb to where
 * cur_value falls between them. InitProgress recycles the pooled markers, spaces them evenly
 * across the bar, then sets both the thumb position and sliderValue from
 * CalculateProgressValueRate.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyProgress : MonoBehaviour {
  private static string thumb_item_path = "prefab/ui/ui_use_item/progress_thumb";

  private bool m_has_init = false;
  private Transform m_tran_thumb;
  /// <summary>
  /// Pool of marker instances under this transform, set up from the thumb prefab on the first
  /// InitProgress call.
  /// </summary>
  private ObjInstantian m_progress_obj_list = new ObjInstantian();

  private void Init() {
    m_progress_obj_list.Init(transform, ResourceManager.Load(thumb_item_path) as GameObject, 0, 0, 1);
  }

  public void InitProgress(List<int> values, int cur_value) {
    if (!m_has_init) {
      Init();
      m_has_init = true;
    }

    if (values == null || values.Count == 0) {
      Debug.LogError("Values error!");
      return;
    }

    // A leading 0 is inserted so the first marker sits at the bar's left edge; it goes into a
    // copy, so the caller's list is left as it was.
    values = new List<int>(values);
    values.Insert(0, 0);

    UISlider us = GetComponent<UISlider>();

    UiUtil.SetLabel(Util.GetTrans(transform, "exp_value"), cur_value.ToString());
    
    m_progress_obj_list.ReturnAllItem();

    // The inserted 0 keeps the count at two or more, so this never divides by zero; width 300 with
    // values [0,10,20,30] gives 100, placing markers at 0, 100, 200 and 300 from the left edge.
    float process_item_distance = us.foregroundWidget.width / (values.Count - 1);
    float pos_x = us.foregroundWidget.transform.localPosition.x;

    for (int i = 0; i < values.Count; ++i) {
      Transform process_thumb = m_progress_obj_list.AddItem();
      float position = pos_x + process_item_distance * i;
      Vector3 position_v = new Vector3(position, 0, 0);
      process_thumb.localPosition = position_v;
      UiUtil.SetLabel(Util.GetTrans(process_thumb, "label"), values[i].ToString());
    }

    // On the first call the slider's thumb is taken over and detached, so setting sliderValue no
    // longer moves it and the code below places it.
    if (m_tran_thumb == null) {
      m_tran_thumb = us.thumb;
      us.thumb = null;
    }

    float process_value = CalculateProgressValueRate(values, cur_value);
    m_tran_thumb.localPosition = new Vector3(pos_x + us.foregroundWidget.width * process_value, m_tran_thumb.localPosition.y);
    us.sliderValue = CalculateProgressValueRate(values, cur_value);
  }

  /// <summary>
  /// Finds the first node above cur_value and interpolates inside that segment, treating the list
  /// as ascending: [0,10,20,30] with 15 stops at i = 2, giving (1 + 5/10) / 3 = 0.5; a value at or
  /// past the last node keeps 1, and the result is capped at 1.
  /// </summary>
  private float CalculateProgressValueRate(List<int> values, int cur_value) {
    float node_count = 1.0f;
    for (int i = 0; i < values.Count; ++i) {
      if (cur_value < values[i]) {
        node_count = ((1.0f * (i - 1 + (1.0f * (cur_value - values[i - 1])) / (values[i] - values[i - 1]))) / (values.Count - 1));
        break;
      }
    }
    return node_count > 1.0f ? 1.0f : node_count;
  }
}
