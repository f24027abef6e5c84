/*
 * Forwards NGUI press and release events to the enclosing window or scene as an "action_press_"
 * message carrying this transform and the is_pressed flag. The same upward walk as the click
 * handler finds the first ancestor whose name ends with the window or scene suffix and merges
 * FormParam values from each Form on the way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using System.Text;

public class OnPressHandle : MonoBehaviour {
  private static System.Text.StringBuilder m_trans_path_name = new System.Text.StringBuilder();

  void OnPress(bool is_pressed) {
    // Events are dropped while this component is disabled.
    if (enabled) {
      HandlePress(is_pressed);
    }
  }

  void HandlePress(bool is_pressed) {
    Hashtable h_params = new Hashtable();

    m_trans_path_name.Remove(0, m_trans_path_name.Length);

    h_params.Add("button", transform);
    // NGUI sends OnPress with true on press and false on release, so listeners receive both under
    // one action name.
    h_params.Add("is_pressed", is_pressed);
    
    GameObject go = null;
    Transform go_tran = transform;
    string window_or_scene_name = string.Empty;
    while (go_tran != null) {
      if (m_trans_path_name.Length == 0) {
        m_trans_path_name.Insert(0, go_tran.name);
      } else {
        m_trans_path_name.Insert(0, go_tran.name + "/");
      }

      // Checked before the suffix test, so the window node's own Form contributes too.
      if (go_tran.GetComponent<Form>() != null) {
        List<FormParam> form_params = new List<FormParam>();
        Util.GetAllWidget<FormParam>(go_tran, ref form_params);

        for (int i = 0; i < form_params.Count; ++i) {
          // A duplicate key, "button" and "is_pressed" included, logs an error and the value found
          // higher up replaces it.
          if (h_params.Contains(form_params[i].ParamKey())) {
            Debuger.LogError("[FormParam exist].");
            h_params.Remove(form_params[i].ParamKey());
          }

          Debuger.LogWarning(form_params[i].ParamKey() + ", " + form_params[i].ParamValue());
          h_params.Add(form_params[i].ParamKey(), form_params[i].ParamValue());
        }
      }

      if (go_tran.name.EndsWith(WindowManager.WINDOW_END)) {
        go = go_tran.gameObject;
        window_or_scene_name = go.name.Replace(WindowManager.WINDOW_END, string.Empty);
        break;
      } else if (go_tran.name.EndsWith(SceneManager.SCENE_END)) {
        go = go_tran.gameObject;
        window_or_scene_name = go.name.Replace(SceneManager.SCENE_END, string.Empty);
        break;
      }

      go_tran = go_tran.parent;
    }

    // Without a window or scene ancestor no message is sent.
    if (go == null) {
      Debuger.LogError("uiwindow not exist!");
      return;
    }

    string action = MsgHelper.Action(window_or_scene_name, "action_press_" + transform.name);
    MsgManager.Broadcast(action, h_params);
  }
}
