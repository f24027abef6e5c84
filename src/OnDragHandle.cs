/*
 * Forwards NGUI drag events to the enclosing window or scene as an "action_drag_" message. It
 * walks up from this object to the first ancestor whose name ends with the window or scene suffix,
 * merging FormParam values from every Form it passes into the parameters along with the transform
 * and drag delta.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class OnDragHandle : MonoBehaviour {
  void OnDrag(Vector2 delta) {
    HandleDrag(delta);
  }

  void HandleDrag(Vector2 delta) {
    Hashtable h_params = new Hashtable();

    h_params.Add("button", transform);
    h_params.Add("delta", delta);

    GameObject go = null;
    Transform go_tran = transform;
    string window_or_scene_name = string.Empty;
    while (go_tran != null) {
      // Checked before the suffix test, so the window node's own Form is included.
      if (go_tran.GetComponent<Form>() != null) {
        List<FormParam> form_params = new List<FormParam>();
        Util.GetAllWidget<FormParam>(go_tran, ref form_params);

        for (int i = 0; i < form_params.Count; ++i) {
          // A key already present, "button" and "delta" included, logs an error and is replaced by
          // the value found higher up.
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

    // No window or scene ancestor means nothing is broadcast.
    if (go == null) {
      Debuger.LogError("uiwindow not exist!");
      return;
    }

    string action = MsgHelper.Action(window_or_scene_name, "action_drag_" + transform.name);

    MsgManager.Broadcast(action, h_params);
  }
}
