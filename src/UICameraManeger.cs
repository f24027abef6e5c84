using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out the cameras the UI is drawn with. Every window gets its own camera (a CameraQueueObj:
/// the camera object, its depth and the layer the window is moved to), made under the UI root;
/// windows opened later draw above, and a window that sets its own depth (window_depth) keeps it.
/// The scroll views and special parts of a window get a camera depth and layer just above their
/// window's (SetUILayerDepth, HandleSpeicialCamera). GetUICamera is the camera of the UI root.
/// </summary>
public class UICameraManeger
{
    public static string m_camera_prefab_name = "prefab/ui/ui_window_camera";
    /// <summary>
    /// The layers window cameras draw, from the first up to (not including) the end one.
    /// </summary>
    public static int CAMERA_BEGIN_LAYER = 8;
    public static int CAMERA_END_LAYER = 28;
    /// <summary>
    /// The depth of the UI root's camera, below every window.
    /// </summary>
    public static int UI_CAMERA_DEPTH = 1;
    /// <summary>
    /// The depth of the first window's camera.
    /// </summary>
    public static int CAMERA_BEGIN_DEPTH = 2;
    /// <summary>
    /// The depths one window takes: its camera and the scroll views and parts drawn above it.
    /// </summary>
    public static int WINDOW_DEPTH = 2;
    /// <summary>
    /// A layer no window camera draws, for objects that are kept hidden for a while.
    /// </summary>
    public static int UI_TEMP_LAYER = 31;

    private static UICameraManeger s_instance;

    private Transform m_ui_root;
    private Camera m_ui_camera;
    private List<CameraQueueObj> m_camera_list = new List<CameraQueueObj>();
    private int m_next_layer = 0;
    private int m_top_depth = 0;

    public static UICameraManeger GetInstance()
    {
        if (s_instance == null)
        {
            s_instance = new UICameraManeger();
        }
        if (s_instance.m_ui_root == null)
        {
            s_instance.Init(Manager.GetUIRoot());
        }
        return s_instance;
    }

    /// <summary>
    /// Sets the manager up under the UI root: its camera draws the root's own layer.
    /// </summary>
    public void Init(Transform ui_root)
    {
        m_ui_root = ui_root;
        m_camera_list.Clear();
        m_next_layer = 0;
        m_top_depth = CAMERA_BEGIN_DEPTH - WINDOW_DEPTH;
        GameObject go = new GameObject("ui_camera");
        go.transform.SetParent(ui_root, false);
        m_ui_camera = go.AddComponent<Camera>();
        m_ui_camera.depth = UI_CAMERA_DEPTH;
        go.AddComponent<UICamera>();
    }

    public Camera GetUICamera()
    {
        return m_ui_camera;
    }

    /// <summary>
    /// The camera of the window that trans lies in (the nearest window with one). With
    /// create_if_null a window without a camera gets one, above the others; sort_index puts it that
    /// many window steps higher.
    /// </summary>
    public CameraQueueObj GetCamera(Transform trans, bool create_if_null = false, int sort_index = 0)
    {
        for (Transform t = trans; t != null; t = t.parent)
        {
            CameraQueueObj obj = FindByWindow(t);
            if (obj != null)
            {
                return obj;
            }
        }
        if (!create_if_null || trans == null)
        {
            return null;
        }

        CameraQueueObj camera_obj = new CameraQueueObj();
        camera_obj.m_uiwindow = trans;
        camera_obj.m_use_tran = trans;
        camera_obj.m_layer = CAMERA_BEGIN_LAYER + m_next_layer;
        m_next_layer = (m_next_layer + 1) % Mathf.Max(1, CAMERA_END_LAYER - CAMERA_BEGIN_LAYER);
        camera_obj.m_is_static_depth = false;
        camera_obj.m_depth_use_list = new BetterList<bool>();

        GameObject go = new GameObject(trans.name + "_camera");
        go.transform.SetParent(m_ui_root, false);
        Camera camera = go.AddComponent<Camera>();
        camera.cullingMask = 1 << camera_obj.m_layer;
        camera_obj.m_camera = go.transform;
        m_camera_list.Add(camera_obj);

        m_top_depth += WINDOW_DEPTH * (1 + Mathf.Max(0, sort_index));
        ApplyDepth(camera_obj, m_top_depth);
        SetLayer(trans, camera_obj.m_layer);
        return camera_obj;
    }

    /// <summary>
    /// Puts the window's camera at that depth and keeps it there; 0 hands it back to the order of
    /// opening, above the others.
    /// </summary>
    public void SetCameraDepth(CameraQueueObj camera_obj, int depth)
    {
        if (camera_obj == null)
        {
            return;
        }
        if (depth > 0)
        {
            camera_obj.m_is_static_depth = true;
            ApplyDepth(camera_obj, depth);
        }
        else
        {
            camera_obj.m_is_static_depth = false;
            m_top_depth += WINDOW_DEPTH;
            ApplyDepth(camera_obj, m_top_depth);
        }
    }

    /// <summary>
    /// Puts a window that is opened again above the others, unless it keeps its own depth.
    /// </summary>
    public void RaiseCamera(CameraQueueObj camera_obj)
    {
        if (camera_obj != null && !camera_obj.m_is_static_depth && camera_obj.m_camera_depth < m_top_depth)
        {
            SetCameraDepth(camera_obj, 0);
        }
    }

    /// <summary>
    /// Gives the scroll view's camera the depth right above its window's and the window's layer.
    /// </summary>
    public static void SetUILayerDepth(Transform root, GameObject scroll_camera, CameraQueueObj camera_obj)
    {
        if (camera_obj == null)
        {
            return;
        }
        if (root != null)
        {
            SetLayer(root, camera_obj.m_layer);
        }
        if (scroll_camera != null)
        {
            scroll_camera.layer = camera_obj.m_layer;
            Camera camera = scroll_camera.GetComponent<Camera>();
            if (camera != null)
            {
                camera.depth = camera_obj.m_camera_depth + 1;
                camera.cullingMask = 1 << camera_obj.m_layer;
            }
        }
    }

    /// <summary>
    /// A camera for a part of a window that is drawn above the window (the part's own camera
    /// object), with the scroll view(s) moved to its layer.
    /// </summary>
    public CameraQueueObj HandleSpeicialCamera(Transform trans, ScrollInfo scroll_info)
    {
        List<ScrollInfo> list = new List<ScrollInfo>();
        if (scroll_info != null)
        {
            list.Add(scroll_info);
        }
        return HandleSpeicialCamera(trans, list);
    }

    public CameraQueueObj HandleSpeicialCamera(Transform trans, List<ScrollInfo> scroll_list)
    {
        CameraQueueObj window_obj = GetCamera(trans, false, 0);
        CameraQueueObj camera_obj = new CameraQueueObj();
        camera_obj.m_uiwindow = window_obj != null ? window_obj.m_uiwindow : trans;
        camera_obj.m_camera = trans;
        camera_obj.m_use_tran = trans;
        camera_obj.m_layer = window_obj != null ? window_obj.m_layer : CAMERA_BEGIN_LAYER;
        camera_obj.m_camera_depth = (window_obj != null ? window_obj.m_camera_depth : m_top_depth) + 1;
        camera_obj.m_is_static_depth = true;
        camera_obj.m_depth_use_list = new BetterList<bool>();
        Camera camera = trans != null ? trans.GetComponent<Camera>() : null;
        if (camera != null)
        {
            camera.depth = camera_obj.m_camera_depth;
        }
        if (scroll_list != null)
        {
            for (int i = 0; i < scroll_list.Count; i++)
            {
                ScrollInfo info = scroll_list[i];
                info.m_depth = camera_obj.m_camera_depth;
                info.m_layer = camera_obj.m_layer;
                if (info.m_trans != null)
                {
                    SetLayer(info.m_trans, info.m_layer);
                }
            }
        }
        return camera_obj;
    }

    public void ReturnSpecialCamera(CameraQueueObj camera_obj, ScrollInfo scroll_info)
    {
        List<ScrollInfo> list = new List<ScrollInfo>();
        if (scroll_info != null)
        {
            list.Add(scroll_info);
        }
        ReturnSpecialCamera(camera_obj, list);
    }

    /// <summary>
    /// Moves the scroll views back to their window's layer.
    /// </summary>
    public void ReturnSpecialCamera(CameraQueueObj camera_obj, List<ScrollInfo> scroll_list)
    {
        if (camera_obj == null || scroll_list == null)
        {
            return;
        }
        CameraQueueObj window_obj = GetCamera(camera_obj.m_uiwindow, false, 0);
        for (int i = 0; i < scroll_list.Count; i++)
        {
            ScrollInfo info = scroll_list[i];
            if (window_obj != null && info.m_trans != null)
            {
                info.m_layer = window_obj.m_layer;
                info.m_depth = window_obj.m_camera_depth;
                SetLayer(info.m_trans, window_obj.m_layer);
            }
        }
    }

    /// <summary>
    /// Gives the window's camera back (the window is going away).
    /// </summary>
    public void ReturnWindowCamera(CameraQueueObj camera_obj, bool must = true)
    {
        ReturnCamera(camera_obj, must);
    }

    public bool ReturnWindowCamera(Transform window, bool must = true)
    {
        CameraQueueObj obj = FindByWindow(window);
        if (obj == null)
        {
            return false;
        }
        ReturnCamera(obj, must);
        return true;
    }

    /// <summary>
    /// Gives back the camera of the window of a scroll view.
    /// </summary>
    public void ReturnWindowScrollCamera(Transform trans, bool ignore_total_count = true)
    {
        ReturnCamera(GetCamera(trans, false, 0), ignore_total_count);
    }

    public void ReturnCamera(CameraQueueObj camera_obj, bool ignore_total_count = true)
    {
        if (camera_obj == null || !m_camera_list.Remove(camera_obj))
        {
            return;
        }
        if (camera_obj.m_camera != null)
        {
            Object.Destroy(camera_obj.m_camera.gameObject);
        }
        camera_obj.m_camera = null;
    }

    /// <summary>
    /// The camera of the window of that name (its object's name).
    /// </summary>
    public Camera GetUICameraByWindow(string window_name)
    {
        for (int i = 0; i < m_camera_list.Count; i++)
        {
            CameraQueueObj obj = m_camera_list[i];
            if (obj.m_uiwindow != null && obj.m_uiwindow.name == window_name && obj.m_camera != null)
            {
                return obj.m_camera.GetComponent<Camera>();
            }
        }
        return null;
    }

    /// <summary>
    /// The camera that draws trans: its window's, else the UI root's.
    /// </summary>
    public Camera GetUICameraByTrans(Transform trans)
    {
        CameraQueueObj obj = GetCamera(trans, false, 0);
        if (obj != null && obj.m_camera != null)
        {
            return obj.m_camera.GetComponent<Camera>();
        }
        return m_ui_camera;
    }

    private CameraQueueObj FindByWindow(Transform window)
    {
        for (int i = 0; i < m_camera_list.Count; i++)
        {
            if (m_camera_list[i].m_uiwindow == window)
            {
                return m_camera_list[i];
            }
        }
        return null;
    }

    private static void ApplyDepth(CameraQueueObj camera_obj, int depth)
    {
        camera_obj.m_camera_depth = depth;
        if (camera_obj.m_camera != null)
        {
            Camera camera = camera_obj.m_camera.GetComponent<Camera>();
            if (camera != null)
            {
                camera.depth = depth;
            }
        }
    }

    private static void SetLayer(Transform trans, int layer)
    {
        trans.gameObject.layer = layer;
        for (int i = 0; i < trans.childCount; i++)
        {
            SetLayer(trans.GetChild(i), layer);
        }
    }
}
