/*
 * Turns an NGUI click into a message broadcast to the window or scene holding the button. The
 * click sound plays first; HandleClick then walks up to the nearest ancestor named with the window
 * or scene suffix, gathering FormParam values from each Form on the way and building the button's
 * path for the log. A button with a RewardForm opens the reward dialog instead of sending its own
 * action.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class OnClickHandle : MonoBehaviour {

	public Enum_Music m_music = Enum_Music.Click_Common;
  /// <summary>
  /// Shared by all instances and cleared at the start of each HandleClick.
  /// </summary>
  private static System.Text.StringBuilder m_trans_path_name = new System.Text.StringBuilder();

	void OnClick() {
    if (GuideModel.IsGuideing() || WindowManager.GetActive("QuestGuide")) {
      // While a guide runs or the QuestGuide window is open, buttons whose names contain these two
      // strings stay silent.
      if (transform.name.Contains("first_queue_btn") || transform.name.Contains("upgrade_btn")) {} else {
        AudioModel.HandleClickAudio(transform, m_music);
      }
    } else {
      AudioModel.HandleClickAudio(transform, m_music);
    }
    HandleClick();
	}

  void HandleClick() {
    Hashtable h_params = new Hashtable();

    m_trans_path_name.Remove(0, m_trans_path_name.Length);

    h_params.Add("button", transform);

    GameObject go = null;
    Transform go_tran = transform;
    string window_or_scene_name = string.Empty;
    while (go_tran != null) {
      if (m_trans_path_name.Length == 0) {
        // Names are prepended, so the path reads root first, such as "Root/panel/buy_btn"; only
        // the first name inserted, the button's own, has no trailing slash.
        m_trans_path_name.Insert(0, go_tran.name);
      } else {
        m_trans_path_name.Insert(0, go_tran.name + "/");
      }

      // This runs before the suffix test, so the window node's own Form contributes too.
      if (go_tran.GetComponent<Form>() != null) {
        List<FormParam> form_params = new List<FormParam>();
        Util.GetAllWidget<FormParam>(go_tran, ref form_params);
        for (int i = 0; i < form_params.Count; ++i) {
          // On a repeated key, "button" included, the error is logged and the value from the node
          // higher up replaces the earlier one.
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

    // Without a window or scene ancestor nothing is broadcast.
    if (go == null) {
      Debuger.LogError("uiwindow not exist!");
      return;
    }

    LogManager.CBLog(CB_LOG_TYPE.OTHER, "click_button:" + m_trans_path_name.ToString());
    BuglyAgent.PrintLog(LogSeverity.LogWarning, "click_button:{0}", m_trans_path_name.ToString());
    RewardForm rf = transform.GetComponent<RewardForm>();
    if (rf != null) {
      Hashtable h = new Hashtable();
      h.Add("trans", transform);
      h.Add("reward", rf.m_reward);
      MsgManager.Broadcast(MsgHelper.Action("RewardDialog", "action_open"), h);
    } else {
      // The message name joins the window or scene name minus its suffix with "action_" plus the
      // button's name.
      string action = MsgHelper.Action(window_or_scene_name, "action_" + transform.name);
      MsgManager.Broadcast(action, h_params);
    }
  }
}
