/*
 * Gives an NGUI content root its own scrolling camera. Init must run first: it activates the root,
 * instantiates the draggable camera prefab under it and limits dragging to one axis. It turns the
 * root's BoxCollider into top_left and bottom_right markers for the UIViewport, then destroys that
 * collider. UpdateView is called afterwards, and again on refresh: it fetches the camera queue,
 * sets layer depth, realigns the markers, places or re-constrains the camera and binds child
 * colliders to it. LookAtVertical and LookAtHorizontal move the camera onto a child while keeping
 * the view inside the parent's widget bounds.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 滚动菜单摄像机 
/// </summary>
public class CameraView
{
    private GameObject m_scroll_view_camera;
    private CameraQueueObj m_cur_queue_obj;
    public UIDraggableCamera cur_dragable_camera_sp;
    private Transform m_cur_root;
    private GameObject m_top_left;
    private GameObject m_button_right;
    /// <summary>
    /// Resource path of the camera prefab, which must carry UIDraggableCamera and UIViewport
    /// components.
    /// </summary>
    private string dragable_camera_prefab = "prefab/ui/scroll_view_camera_tmp";
    private Vector3 start_tl_pos;
    private Vector3 start_br_pos;
    /// <summary>
    /// Root local position recorded in Init, so later root movement can be measured against it.
    /// </summary>
    private Vector3 m_parent_offset;

    public enum ScrollDirection
    { 
        Horizontal,
        Vertical,
        none  
    }

    private Vector3 StartPos
    {
        get { return CenterLocalPos(); }
    }

    private Bounds TransBounds
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(m_cur_root, false); }
    }

    /// <summary>
    /// 确定中心位置
    /// </summary>
    /// <returns></returns>
    public  Vector3 CenterLocalPos()
    {
        // Worked example: top_left (-200,150) and bottom_right (200,-150) give centre x 0 and a
        // half height of 150. With the root at the recorded offset, x is 0 and y is the content's
        // top edge minus 150, so the view starts at the top of the content.
        Vector3 offset_pos = (m_top_left.transform.localPosition + m_button_right.transform.localPosition) / 2;
        Vector3 offset_size = m_button_right.transform.localPosition - m_top_left.transform.localPosition;
        Vector3 pos = new Vector3(offset_pos.x + m_cur_root.localPosition.x - m_parent_offset.x,
            TransBounds.max.y - Mathf.Abs(offset_size.y) / 2, 0);

        return pos;
    }

    /// <summary>
    /// Call this before any other member. The root needs a BoxCollider, because only then are the
    /// corner markers created that CenterLocalPos and ResetTopBottomPos read.
    /// </summary>
    public void Init(Transform root, ScrollDirection cur_direction = ScrollDirection.Vertical)
    {
        m_cur_root = root;
        m_scroll_view_camera = CreateCamera(root, cur_direction);
        m_parent_offset = m_cur_root.localPosition;
        if (m_scroll_view_camera == null)
        {
            Debug.Log("[init scroll_view_camera err].");
        }
        cur_dragable_camera_sp.rootForBounds = root;
        m_cur_queue_obj = new CameraQueueObj();
    }

    private void ResetTopBottomPos()
    {
        Vector3 m_tl_localpos = m_top_left.transform.localPosition;
        Vector3 m_br_localpos = m_button_right.transform.localPosition;
        Vector3 m_root_localpos = m_cur_root.localPosition;
        // Only x is adjusted. If the root has moved 30 right since Init, both markers move 30 left
        // in its local space, so the viewport stays put in the parent's space.
        m_tl_localpos.x = start_tl_pos.x + m_parent_offset.x - m_root_localpos.x;
        m_br_localpos.x = start_br_pos.x + m_parent_offset.x - m_root_localpos.x;
        m_top_left.transform.localPosition = m_tl_localpos;
        m_button_right.transform.localPosition = m_br_localpos;
    }

    public void UpdateView(bool re_position = true, 
        bool is_muti_camera = false, bool add_drag_camera = true)
    {
        m_cur_queue_obj = UICameraManeger.GetInstance().GetCamera(m_cur_root, false, 0);
        UICameraManeger.SetUILayerDepth(m_cur_root, m_scroll_view_camera, m_cur_queue_obj);
        ResetTopBottomPos();

        // The spring is turned off so that a running SpringPosition cannot pull the camera away
        // from the position set below.
        SpringPosition pos_sp = m_scroll_view_camera.GetComponent<SpringPosition>();
        if (pos_sp != null)
        {
            pos_sp.enabled = false;
        }
        if (re_position)
        {
            //重新窗口打开要校正窗口到中间
            m_scroll_view_camera.transform.localPosition = StartPos;
        }
        else
        {
            //重新校正当前窗口位置 适应内部刷新时候边界问题出来的问题
            cur_dragable_camera_sp.StartCoroutine(Constrain());
        }
        if (add_drag_camera)
        {
            // An existing UIDragCamera is reused and rebound rather than duplicated, so repeated
            // calls add nothing new. A new one is added only to colliders that have a parent, when
            // that parent has no UISlider.
            BoxCollider[] cols = m_cur_root.GetComponentsInChildren<BoxCollider>();
            foreach (BoxCollider box_col in cols)
            {               
                UIDragCamera camera_opt = box_col.gameObject.GetComponent<UIDragCamera>();
                //加上 满足 滑动条子下面没有  UIDragCamera 组件
                if (camera_opt == null 
                    && box_col.transform.parent != null
                    && box_col.transform.parent.GetComponent<UISlider>() == null)
                {
                    camera_opt = box_col.gameObject.AddComponent<UIDragCamera>();
                }
                if (camera_opt != null)
                {
                    camera_opt.draggableCamera = cur_dragable_camera_sp;
                }
            }
        }
    }

    IEnumerator Constrain()
    {
        // Waiting for the end of the frame lets refreshed content settle before bounds are
        // measured and the camera is clamped back inside them.
        yield return new WaitForEndOfFrame();
        cur_dragable_camera_sp.CalculateBounds();
        cur_dragable_camera_sp.ConstrainToBounds(false);
    }

    /// <summary>
    /// 创建窗口启动创建一个相机挂在这个窗口相应节点下
    /// </summary>
    /// <returns></returns>
    private GameObject CreateCamera(Transform root, ScrollDirection cur_direction)
    {
        // The root is activated before the camera is created under it.
        Util.SetActive(root, true);
        GameObject go_camera = (GameObject)Object.Instantiate((GameObject)ResourceManager.Load(dragable_camera_prefab));
        if (go_camera == null)
        {
            Debug.Log("[scroll_view_camera load fail].");
            return null;
        }
        go_camera.name = root.name + "_scroll_camera";
        cur_dragable_camera_sp = go_camera.GetComponent<UIDraggableCamera>();

        // Vertical allows only y dragging with (0,1), Horizontal only x with (1,0), and none
        // blocks dragging with zero.
        if (cur_direction == ScrollDirection.Vertical)
        {
            cur_dragable_camera_sp.scale = new Vector2(0, 1);
        }
        else if (cur_direction == ScrollDirection.Horizontal)
        {
            cur_dragable_camera_sp.scale = new Vector2(1, 0);
        }
        else
        {
            cur_dragable_camera_sp.scale = Vector2.zero;
        }
        go_camera.transform.parent = root;
        go_camera.transform.localScale = Vector3.one;
        // The camera object is left inactive here.
        go_camera.SetActive(false);
        UIViewport view_port = go_camera.GetComponent<UIViewport>();
        BoxCollider col = root.GetComponent<BoxCollider>();
        if (col != null)
        {
            BoxCollider drag_col = go_camera.AddComponent<BoxCollider>();
            drag_col.center = Vector3.forward * 10;
            // Absolute values turn a mirrored collider with negative size into a positive drag
            // area; this copy stays on the camera, where LookAtVertical and LookAtHorizontal read
            // its size.
            drag_col.size = new Vector3(Mathf.Abs(col.size.x), Mathf.Abs(col.size.y), col.size.z);
            view_port.sourceCamera = UICameraManeger.GetInstance().GetUICamera();
            if (view_port.sourceCamera == null)
            {
                Debug.Log("[important err.view port camera null]");
                return null;
            }
            col.size = new Vector2(Mathf.Abs(col.size.x), Mathf.Abs(col.size.y));
            m_top_left = new GameObject("top_left");
            m_top_left.transform.parent = root;
            m_top_left.transform.localScale = Vector3.one;
            // Corners come from the root collider: centre (0,0) and size (400,300) give top_left
            // (-200,150) and bottom_right (200,-150).
            start_tl_pos = col.center + new Vector3(-col.size.x / 2, col.size.y / 2, 0);
            m_top_left.transform.localPosition = start_tl_pos;
            view_port.topLeft = m_top_left.transform;
            m_button_right = new GameObject("bottom_right");
            m_button_right.transform.parent = root;
            m_button_right.transform.localScale = Vector3.one;
            start_br_pos = col.center + new Vector3(col.size.x / 2, -col.size.y / 2, 0);
            m_button_right.transform.localPosition = start_br_pos;
            view_port.bottomRight = m_button_right.transform;
            //设置位置
            go_camera.transform.localPosition = StartPos;

            
            // The root's own collider is removed so that the copy on the camera handles dragging.
            // Its size was already read above.
            Object.Destroy(col);
            
        }
        UICamera.ReSortCamera();
        return go_camera;
    }
 
    /// <summary>
    /// trans.localPosition.y is used as the camera target and compared with bounds in the camera
    /// parent's space. The camera must have a BoxCollider. Example: bounds from -500 to 500 and a
    /// collider height of 300 turn target y 420 into 350, and -450 into -350.
    /// </summary>
    public void LookAtVertical(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        Vector3 cam_pos = m_scroll_view_camera.transform.localPosition;
        float pos_y = trans.localPosition.y;
        BoxCollider box_col = m_scroll_view_camera.GetComponent<BoxCollider>();
        Vector3 cam_center = box_col.center;
        Bounds parent_bounds = NGUIMath.CalculateRelativeWidgetBounds(m_scroll_view_camera.transform.parent.transform);
        Vector3 parent_bounds_center = parent_bounds.center;
        float                parent_bounds_up_max = parent_bounds_center.y - parent_bounds.size.y / 2;
        float parent_bounds_down_max = parent_bounds_center.y + parent_bounds.size.y / 2;

        float cam_min_y = pos_y - box_col.size.y / 2;
        float cam_max_y = pos_y + box_col.size.y / 2;
        if (parent_bounds_up_max > cam_min_y)
        {            
            m_scroll_view_camera.transform.localPosition = new Vector3(cam_pos.x, pos_y + (parent_bounds_up_max - cam_min_y), cam_pos.z);
        }
        else if (cam_max_y > parent_bounds_down_max)
        {
            m_scroll_view_camera.transform.localPosition = new Vector3(cam_pos.x, pos_y + (parent_bounds_down_max - cam_max_y), cam_pos.z);
        }
        else
        {
            m_scroll_view_camera.transform.localPosition = new Vector3(cam_pos.x, pos_y, cam_pos.z);
        }
    }

    /// <summary>
    /// Same clamping along x. Bounds from -500 to 500 and a collider width of 200 turn target x 480
    /// into 400, and -460 into -400.
    /// </summary>
    public void LookAtHorizontal(Transform trans)
    {
        if (trans == null)
        {
            return;
        }
        Vector3 cam_pos = m_scroll_view_camera.transform.localPosition;
        float pos_x   = trans.localPosition.x;
        BoxCollider box_col = m_scroll_view_camera.GetComponent<BoxCollider>();
        Bounds parent_bounds = NGUIMath.CalculateRelativeWidgetBounds(m_scroll_view_camera.transform.parent.transform);
        Vector3 bounds_center = parent_bounds.center;
        Vector3 cam_center = box_col.center;
        float parent_bounds_left_max  = bounds_center.x - parent_bounds.size.x / 2;
        float parent_bounds_right_max = bounds_center.x + parent_bounds.size.x / 2;

        float cam_min_x = pos_x - box_col.size.x / 2;
        float cam_max_x = pos_x + box_col.size.x / 2;
        if (parent_bounds_left_max > cam_min_x)
        {            
            m_scroll_view_camera.transform.localPosition = new Vector3(pos_x + (parent_bounds_left_max - cam_min_x), cam_pos.y, cam_pos.z);
        }
        else if (cam_max_x > parent_bounds_right_max)
        {
            m_scroll_view_camera.transform.localPosition = new Vector3(pos_x + (parent_bounds_right_max - cam_max_x), cam_pos.y, cam_pos.z);
        }
        else
        {
            m_scroll_view_camera.transform.localPosition = new Vector3(pos_x, cam_pos.y, cam_pos.z);
        }
    }

    public Camera GetCamera()
    {
        return m_scroll_view_camera.GetComponent<Camera>();
    }
}
