/*
 * Controller for the new player guide window, plus static handlers that start or advance the guide
 * in response to outside messages. Init must run first: it subscribes CheckGuide to the login data
 * update and to the end of the FreeMap open. It also subscribes three relays that forward the
 * waiting-over messages to this window while a guide is in progress, and one that forwards
 * progress refreshes while the window is active. The static m_guide_obj, set when the window
 * opens, lets CheckGuide tell whether the guide is already on screen. Each instance action renders
 * the view with its parameters.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using UnityEngine;

public class NewHandGuideCtl : WindowBaseCtl
{
    /// <summary>
    /// Holds the guide window's game object from its first open on. It is static so the static
    /// handlers can read it.
    /// </summary>
    static GameObject m_guide_obj;

    public NewHandGuideCtl()
    {
    }

    public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_login_update"), CheckGuide);
        MsgManager.AddListener(MsgHelper.Action("OnClick", "action_waiting_task_over"), handle_waiting_task_over);
        MsgManager.AddListener(MsgHelper.Action("OnClick", "action_waiting_march_over"), handle_waiting_march_over);
        MsgManager.AddListener(MsgHelper.Action("OnClick", "action_waiting_map_get_over"), handle_waiting_map_get_over);
        MsgManager.AddListener("FreeMap:action_open:end", CheckGuide);
        MsgManager.AddListener(MsgHelper.Action("event", "action_refresh_progress_status_over"), handle_main_refresh_progress_status);
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        ClearParam(hash_param);

        // The object is reactivated if hidden, so that CheckGuide sees it as active from here on.
        if (gameObject.activeSelf == false)
            gameObject.SetActive(true);

        m_guide_obj = this.gameObject;

        RenderView(hash_param);

        yield return false;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public static void CheckGuide(Hashtable map)
    {
        Debuger.LogWarning("[CheckGuide] : " + GuideModel.IsGuideing());

        // An active guide object means a guide is already showing, so a further trigger from login
        // or the map open is ignored.
        if (m_guide_obj != null && m_guide_obj.activeSelf)
        {
            Debuger.LogWarning("[Guiding return].");
            return;
        }

        if (GuideModel.IsGuideing())
        {
            Hashtable param = new Hashtable();
            // The Mask window is opened with status 1 before the scene check and the window
            // closing below. The else branch closes it again when the guide window is already
            // open.
            param.Add("status", 1);
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), param);

            if (SceneManager.GetCurScene() != "FreeMap")
            {
                MdUtil.SwitchToMainScene();
            }

            MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_guide_begin"), null);
            MsgManager.Broadcast(MsgHelper.Action("system", "guide_begin"), null);

            List<string> not_close_windows = new List<string>();

            MdUtil.CloseAllWindow(string.Empty);


            Debug.Log("cur guide stage = " + GuideModel.GetCurStageIndex());

            // The guide window is opened when the window manager reports it inactive or the cached
            // object is missing or hidden; otherwise only the mask opened above is closed.
            if (!WindowManager.GetActive("NewHandGuide") || m_guide_obj == null || (m_guide_obj != null && !m_guide_obj.activeSelf))
            {
                MsgManager.Broadcast(MsgHelper.Action("NewHandGuide", "action_open"), new Hashtable());
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
            }
            
        }
    }

    public IEnumerator action_ui_mask_layer_hide(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_fake_click_button(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_new_hand_caption_next_button(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_continue_button(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_new_hand_caption_ok_button(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_guide_finish(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_waiting_task_over(Hashtable hash_param)
    {
        // The waiting-over actions render only while the guide model reports a guide in progress,
        // the same check the static relays make before broadcasting.
        if (GuideModel.IsGuideing())
        {
            RenderView(hash_param);
        }
        yield break;
    }

    public IEnumerator action_waiting_march_over(Hashtable hash_param)
    {
        if (GuideModel.IsGuideing())
        {
            RenderView(hash_param);
        }

        yield break;
    }

    public IEnumerator action_waiting_map_get_over(Hashtable hash_param)
    {
        if (GuideModel.IsGuideing())
        {
            RenderView(hash_param);
        }

        yield break;
    }

    public static void handle_waiting_task_over(Hashtable hash_param)
    {
        if (GuideModel.IsGuideing())
        {
            MsgManager.Broadcast(MsgHelper.Action("NewHandGuide", "action_waiting_task_over"), new Hashtable());
        }
    }

    public static void handle_waiting_march_over(Hashtable hash_param)
    {
        if (GuideModel.IsGuideing())
        {
            MsgManager.Broadcast(MsgHelper.Action("NewHandGuide", "action_waiting_march_over"), new Hashtable());
        }
    }

    public static void handle_waiting_map_get_over(Hashtable hash_param)
    {
        if (GuideModel.IsGuideing())
        {
            MsgManager.Broadcast(MsgHelper.Action("NewHandGuide", "action_waiting_map_get_over"), new Hashtable());
        }
    }

    public static void handle_main_refresh_progress_status(Hashtable hash_param)
    {        
        // Progress refreshes are forwarded with their original parameters, but only while the
        // guide window is active.
        if (WindowManager.GetActive("NewHandGuide"))
        {
            MsgManager.Broadcast(MsgHelper.Action("NewHandGuide", "action_main_refresh_progress_status"), hash_param);
        }
    }

    IEnumerator action_main_refresh_progress_status(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
}
