/*
 * Lays out copies of UI item templates under a parent transform and scrolls them with a draggable
 * camera built from a prefab, whose viewport corners come from the panel's BoxCollider. Init
 * measures the template (plus a gap looked up by background name) and builds the camera.
 * GopInstantiate then places a given count in a grid of rows and columns, reusing earlier copies
 * and hiding the surplus, while the multi-type Init and GopInstantiate overloads stack blocks of
 * differently sized templates one call at a time. In dynamic mode, SetDynamic sizes a small pool
 * and SetLayerMaxIdx sets the data count; after that, ReOrderByCamera moves pooled copies onto the
 * indices near the camera and hands each one to the SetItemValue callback. The remaining methods
 * move the camera to show an item or an edge, constrain it to the content a frame later, or fire
 * callbacks when a drag is released past the top or bottom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LuaInterface;
using UnityEngine;

public class InstantianObjList
{
    /// <summary>
    /// Pairs a data index (m_idx, -1 when the slot shows nothing) with a slot in create_item_list
    /// (m_list_idx). In dynamic mode m_idx_list holds these pairs, and ReOrderByCamera rebuilds it
    /// from copy positions after each pass.
    /// </summary>
    private struct IdxToList
    {
        public int m_idx;
        public int m_list_idx;
    }

    /// <summary>
    /// Describes one template type for the multi-type Init: the child name to match under the
    /// parent, its row height and column width, and how many copies share a row. The height and
    /// width are overwritten from measured bounds unless force_bouns is set.
    /// </summary>
    public struct Item
    {
        public string m_name;
        public float m_height;
        public int m_width;
        public int m_line_num;
    }

    /// <summary>
    /// Selects the drag axis. CreateCamera sets the draggable camera's scale to (0,1) for Vertical,
    /// (1,0) for Horizontal and zero on both axes for none.
    /// </summary>
    public enum ScrollDirection
    {
        Horizontal,
        Vertical,
        none,
    }

    /// <summary>
    /// Viewport corners, as children of the panel. CreateCamera makes them from the panel's
    /// BoxCollider and ChangeCameraViewPort swaps them. CenterLocalPos and ViewSize derive the
    /// view's centre and size from their local positions.
    /// </summary>
    public GameObject m_top_left;

    public GameObject m_button_right;
    private UIPanel cur_panel;

    private string dragable_camera_prefab = "prefab/ui/scroll_view_camera_tmp";
    private InstantianObjList.ScrollDirection m_direction;

    /// <summary>
    /// The camera's transform and its drag component. Every collider inside a placed copy gets a
    /// UIDragCamera pointing at cur_dragable_camera_sp, so dragging any item scrolls the list.
    /// </summary>
    public Transform cur_dragable_camera;
    public UIDraggableCamera cur_dragable_camera_sp;
    public Transform cur_parent;
    public Transform m_cur_root;
    /// <summary>
    /// Template copied by the single-template path: the parent's first child at Init. It is hidden
    /// at the end of each layout pass so only its copies are seen.
    /// </summary>
    private GameObject instantiate_obj;
    private string instantiate_obj_name;

    /// <summary>
    /// Row pitch in parent space, including the gap from ui_info_dic_for_gop when its key is
    /// present. Every position and index conversion uses it, and GetIndexByLocalPos divides by it.
    /// </summary>
    private float create_item_height;

    /// <summary>
    /// Column pitch. GetIndexByLocalPos skips the column term when this is zero.
    /// </summary>
    private float create_item_width;

    //保存已经存在的ui
    private List<Transform> create_item_list = new List<Transform>();
    /// <summary>
    /// Columns per row: index i sits in column i % create_item_line_num and row i /
    /// create_item_line_num. With 3 columns, index 7 is row 2, column 1.
    /// </summary>
    private int create_item_line_num;

    /// <summary>
    /// Set once the parent has been moved so that the first row's top meets the view's top.
    /// ChangeCameraViewPort clears it so the next layout pass places the parent again.
    /// </summary>
    private bool has_pos_init;
    /// <summary>
    /// Set by SetDragReleaseBottom when a top callback is given. ReOrderByCamera then also shows
    /// the first extra child at row 0's place while the window starts at index 0.
    /// </summary>
    private bool need_top_drag = false;
    /// <summary>
    /// Parent's local position at Init. CenterLocalPos adds any later horizontal shift of the
    /// parent to the view centre.
    /// </summary>
    private Vector3 m_parent_offset;
    /// <summary>
    /// Scratch list refilled by each GetAllDragContents walk and cleared after use.
    /// </summary>
    private List<UIDragCamera> m_drag_contents = new List<UIDragCamera>();

    /// <summary>
    /// Camera queue entry from UICameraManeger. Each UpdateCamera refreshes it and passes it to
    /// SetUILayerDepth together with the drag camera.
    /// </summary>
    private CameraQueueObj m_cur_queue_obj;

    /// <summary>
    /// Count placed by the last single-template GopInstantiate or multi-type call. PreviewIndex
    /// treats it as the item count outside dynamic mode.
    /// </summary>
    private int m_item_num = 0;

    private List<List<Transform>> m_have_used_trans = new List<List<Transform>>();

    /// <summary>
    /// Special children found by exact name at Init. The "other" item is placed one row below the
    /// last copy, and the header is placed above the first.
    /// </summary>
    private Transform m_other_item_trans;
    /// <summary>
    /// Every child of the parent after the first at Init, in child order. Dynamic mode shows these
    /// just past the last data index, and SetDragReleaseBottom uses the first of them.
    /// </summary>
    private List<Transform> other_item_list = new List<Transform>();
    private string m_other_item_name = "instantian_list_other_item";
    private Transform m_header_item_trans;
    private string m_header_item_name = "instantian_list_header_item";

    public delegate void OnInitializeItem(Transform go, int realIndex);

    /// <summary>
    /// Template types for the multi-type path. The multi-type Init stores the caller's list object
    /// itself, so measured sizes written into it are seen by the caller too.
    /// </summary>
    private List<Item> m_item_list = new List<Item>();
    private Transform sample_tran;

    /// <summary>
    /// For each template type index, every copy known so far: the matching children found at Init
    /// plus clones made later. Element 0 is the one that gets cloned.
    /// </summary>
    private Dictionary<int, List<Transform>> m_has_create_trans_dict = new Dictionary<int, List<Transform>>();
    /// <summary>
    /// For each type index, the copies placed since the last is_first_line call. The rest of that
    /// type's pool is free for reuse.
    /// </summary>
    private Dictionary<int, List<Transform>> m_has_used_trans_dict = new Dictionary<int, List<Transform>>();

    /// <summary>
    /// Gap table from UIAlignInfo.GetUpDownInfo, keyed as "upper-lower" background names. A hit
    /// adds its value as spacing between rows.
    /// </summary>
    private Dictionary<string, float> ui_info_dic_for_gop = null;
    private string key_for_gop = null;
    private Vector3 parent_pos;

    /// <summary>
    /// Gap recorded on an is_first_line call of the multi-type GopInstantiate. It is added once
    /// where each later block starts.
    /// </summary>
    private float m_gop_offset;

    /// <summary>
    /// m_idx_list maps each pooled slot to its shown index. m_need_idx_list is the scratch list of
    /// indices still to be shown in one ReOrderByCamera pass.
    /// </summary>
    private BetterList<IdxToList> m_idx_list = new BetterList<IdxToList>();
    private BetterList<int> m_need_idx_list = new BetterList<int>();
    private bool is_first_get = true;
    /// <summary>
    /// Distance below the parent of the current row's centre in the multi-type path. Each call
    /// continues from where the previous call ended.
    /// </summary>
    private float m_insert_position_y;
    /// <summary>
    /// Row pitch of the last copy placed by the multi-type path, used for the half-row spacing when
    /// the next block starts.
    /// </summary>
    private float m_last_trans_height = 0.0f;

    /// <summary>
    /// Camera position that shows the start of the list: the viewport centre. UpdateCamera and
    /// PreviewIndex reset the camera to it.
    /// </summary>
    private Vector3 StartPos
    {
        get { return CenterLocalPos(); }
    }

    /// <summary>
    /// Viewport width and height, recomputed from the corners on every read.
    /// </summary>
    private Vector3 m_size_bc
    {
        get { return ViewSize(); }
    }

    /// <summary>
    /// Bounds of all widgets under the parent, measured relative to the parent.
    /// </summary>
    private Bounds TransBounds
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(cur_parent, true); }
    }

    /// <summary>
    /// Set by SetDynamic. OnUpdate and PreviewIndex recycle copies only when it is set.
    /// </summary>
    private bool m_is_dynamic = false;
    /// <summary>
    /// Pool size computed by SetDyItemSize, read when SetLayerMaxIdx first builds the pool.
    /// </summary>
    private int m_dy_item_size;
    /// <summary>
    /// Data count in dynamic mode. Indices at or past it show extra children instead of pooled
    /// copies, and RefreshAll reuses the last value.
    /// </summary>
    private int m_max_dynamic_idx = 1;
    /// <summary>
    /// Callback that fills a shown copy for its data index. ReUseItem and ReOrderByCamera call it
    /// when set, for pooled copies and extra children alike.
    /// </summary>
    public OnInitializeItem SetItemValue;

    /// <summary>
    /// Returns the viewport centre in the panel's space: the midpoint of the corners, shifted in x
    /// by however far the parent has moved since Init. With corners (-200,300) and (200,-300) and
    /// an unmoved parent, this gives (0,0,0); z is always 0.
    /// </summary>
    public Vector3 CenterLocalPos()
    {
        Vector3 top_pos = (m_top_left.transform.localPosition + m_button_right.transform.localPosition) / 2;
        Vector3 center_pos = new Vector3(top_pos.x + cur_parent.localPosition.x - m_parent_offset.x,
            top_pos.y
        );
        return center_pos;
    }

    /// <summary>
    /// Width and height of the viewport taken from its corners: corners (-200,300) and (200,-300)
    /// give (400,600,0). Both sizes are positive only while top_left is above and left of
    /// bottom_right.
    /// </summary>
    public Vector3 ViewSize()
    {
        Vector3 top_left = m_top_left.transform.localPosition;
        Vector3 bottom_right = m_button_right.transform.localPosition;
        Vector3 size = new Vector3(bottom_right.x - top_left.x, top_left.y - bottom_right.y);
        return size;
    }

    /// <summary>
    /// Sets up the single-template path. The parent's first child becomes the template and is
    /// measured for the row and column pitch, the other children become extra items, and the drag
    /// camera is built on the panel. It must run before GopInstantiate, SetDynamic or
    /// SetLayerMaxIdx, because those read the pitches, template, gap key and camera set here.
    /// </summary>
    public void Init(Transform panel, Transform parent, GameObject instantiate = null, float height = 0f,
        float weight = 0f, int line_num = 1, ScrollDirection cur_direction = ScrollDirection.Vertical,
        bool force_bounds = false)
    {
        m_other_item_trans = null;
        m_header_item_trans = null;

        m_cur_root = panel;
        cur_parent = parent;
        m_parent_offset = cur_parent.localPosition;

        if (parent.childCount > 0)
        {
            sample_tran = parent.GetChild(0);
            instantiate_obj = sample_tran.gameObject;
            Transform align_trans = UIAlignInfo.GetUIAlignInfoBG(sample_tran);
            string obj_name = UIToolsUtil.GetUIName(align_trans);
            // The gap key pairs the template's background name with itself, because every row
            // follows a row of the same template.
            key_for_gop = obj_name + "-" + obj_name;
            ui_info_dic_for_gop = new Dictionary<string, float>();
            ui_info_dic_for_gop = UIAlignInfo.GetUpDownInfo();
            // With a gap entry, the pitch is the item height plus the gap: a 100-high template
            // with a gap of 10 gives a pitch of 110. force_bounds takes the height and weight from
            // the caller instead of measuring the template.
            if (ui_info_dic_for_gop.ContainsKey(key_for_gop))
            {
                if (force_bounds)
                {
                    create_item_height = height + ui_info_dic_for_gop[key_for_gop];
                    create_item_width = weight;
                }
                else
                {
                    Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(sample_tran, true);
                    create_item_height = bounds.size.y + ui_info_dic_for_gop[key_for_gop];
                    create_item_width = bounds.size.x;
                }
            }
            else
            {
                if (force_bounds)
                {
                    create_item_height = height;
                    create_item_width = weight;
                }
                else
                {
                    Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(sample_tran, true);
                    create_item_height = bounds.size.y;
                    create_item_width = bounds.size.x;
                }
            }
            // A template without widgets measures nothing; the caller's row size stands then.
            if (create_item_height <= 0f)
            {
                create_item_height = height;
                create_item_width = weight;
            }
        }
        else
        {
            Debug.LogError("Init Error! " + parent.name + " has no child!");
        }

        // Every child after the first, the named header and other items included, is recorded as
        // an extra item for the drag-release helper and for dynamic layout.
        for (int j = 1; j < parent.childCount; j++)
        {
            other_item_list.Add(parent.GetChild(j));
        }

        // Finds the header and the "other" item by exact child name. If a name repeats, the last
        // matching child wins.
        for (int j = 0; j < parent.childCount; j++)
        {
            Transform child = parent.GetChild(j);
            if (child.name == m_other_item_name)
            {
                m_other_item_trans = child;
            }
            else if (child.name == m_header_item_name)
            {
                m_header_item_trans = child;
            }
        }

        instantiate_obj_name = instantiate_obj.name;
        create_item_line_num = line_num;
        m_direction = cur_direction;

        cur_dragable_camera = CreateCamera(panel, cur_direction);
        if (cur_dragable_camera == null)
        {
            Debug.Log("[init scroll_view_camera err].");
        }

        // The drag camera measures its scroll limits from the content under the parent.
        cur_dragable_camera_sp.rootForBounds = parent;
        m_cur_queue_obj = new CameraQueueObj();
    }

    public Transform GetOtherItemTrans()
    {
        return m_other_item_trans;
    }

    public Transform GetHeaderItemTrans()
    {
        return m_header_item_trans;
    }

    /// <summary>
    /// Reruns the dynamic layout with the current data count. The camera stays where it is and is
    /// constrained at the end of the frame, and every shown copy goes through SetItemValue again.
    /// </summary>
    public void RefreshAll()
    {
        SetLayerMaxIdx(m_max_dynamic_idx, false, false);
    }

    public Camera GetGraggableCamera()
    {
        if (cur_dragable_camera == null)
        {
            return null;
        }
        return cur_dragable_camera.GetComponent<Camera>();
    }

    /// <summary>
    /// Instantiates the scroll camera prefab, names it after the panel, puts it on the panel's
    /// layer and parents it under the panel, leaving it inactive until a layout pass turns it on.
    /// If the panel has a BoxCollider, that collider defines the view: the camera moves to its
    /// centre, gets a collider of the same size, and new top_left and bottom_right objects mark its
    /// corners. The panel's collider is then destroyed. Returns null when the viewport finds no
    /// source camera.
    /// </summary>
    private Transform CreateCamera(Transform root, ScrollDirection cur_direction = ScrollDirection.Vertical)
    {
        var dup_obj = (GameObject) ResourceManager.Load(dragable_camera_prefab);
        var dup_camera = GameObject.Instantiate(dup_obj);
        cur_dragable_camera = dup_camera.transform;

        if (cur_dragable_camera == null)
        {
            Debug.Log("[scroll_view_camera load fail].");
            return null;
        }

        cur_dragable_camera.name = root.name + "_scroll_camera";
        cur_dragable_camera_sp = cur_dragable_camera.GetComponent<UIDraggableCamera>();

        UiUtil.SetUICameraLayer(cur_dragable_camera.gameObject, root.gameObject.layer);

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

        cur_dragable_camera.transform.parent = root;
        cur_dragable_camera.transform.localScale = Vector3.one;
        cur_dragable_camera.gameObject.SetActive(false);

        UIViewport view_port = cur_dragable_camera.GetComponent<UIViewport>();
        BoxCollider b_collider = root.GetComponent<BoxCollider>();
        if (b_collider != null)
        {
            cur_dragable_camera.transform.localPosition = new Vector3(b_collider.center.x, b_collider.center.y, 0);
            BoxCollider cameraCollider = cur_dragable_camera.gameObject.AddComponent<BoxCollider>();
            cameraCollider.center = Vector3.forward * 10;
            cameraCollider.size = b_collider.size;
            view_port.sourceCamera = UICameraManeger.GetInstance().GetUICamera();
            if (view_port.sourceCamera == null)
            {
                Debug.Log("[important err.view port camera null]");
                return null;
            }

            // Absolute sizes put the corners on the correct sides even for a negatively sized
            // collider. Centre (0,0) with size (400,600) places top_left at (-200,300) and
            // bottom_right at (200,-300).
            b_collider.size = new Vector2(Mathf.Abs(b_collider.size.x), Mathf.Abs(b_collider.size.y));

            m_top_left = new GameObject("top_left");
            m_top_left.transform.parent = root;
            m_top_left.transform.localScale = Vector3.one;
            m_top_left.transform.localPosition = b_collider.center +
                                                 new Vector3(-b_collider.size.x / 2, b_collider.size.y / 2, 0);
            view_port.topLeft = m_top_left.transform;


            m_button_right = new GameObject("bottom_right");
            m_button_right.transform.parent = root;
            m_button_right.transform.localScale = Vector3.one;
            m_button_right.transform.localPosition = b_collider.center +
                                                     new Vector3(b_collider.size.x / 2, -b_collider.size.y / 2, 0);
            view_port.bottomRight = m_button_right.transform;

            GameObject.Destroy(b_collider);
        }

        UICamera.ReSortCamera();

        return cur_dragable_camera.transform;
    }

    /// <summary>
    /// Points the viewport at new corner objects, which also changes StartPos and ViewSize.
    /// Clearing the two init flags makes the next GopInstantiate or SetLayerMaxIdx place the parent
    /// again and rerun the pool setup; only SetDyItemSize recomputes the pool size.
    /// </summary>
    public void ChangeCameraViewPort(Transform topLeft, Transform bottomRight)
    {
        UIViewport view_port = cur_dragable_camera.GetComponent<UIViewport>();

        m_top_left = topLeft.gameObject;
        m_button_right = bottomRight.gameObject;

        view_port.topLeft = topLeft;
        view_port.bottomRight = bottomRight;

        has_pos_init = false;
        m_has_item_init = false;
    }

    public Vector3 GetParentPos()
    {
        return parent_pos;
    }

    /// <summary>
    /// Lays out need_num copies of the template in a grid under the parent and returns them in
    /// index order in need_list. Copies from earlier calls are reused before new ones are cloned,
    /// and surplus copies are hidden, so a smaller count shrinks the list. re_position moves the
    /// camera back to the start; otherwise the camera is constrained at the end of the frame. The
    /// attribute keeps this ref-parameter overload out of the Lua bindings, where LuaInstantiate
    /// wraps it.
    /// </summary>
    [NoToLuaAttribute]
    public void GopInstantiate(int need_num, ref List<Transform> need_list, bool re_position = true,
        bool is_muti_camera = false, List<string> drag_camera_without_list = null)
    {
        UpdateCamera(re_position, is_muti_camera);

        need_list.Clear();
        // A zero or negative count turns the drag camera back off after UpdateCamera turned it on,
        // so an empty list cannot be dragged.
        if (need_num > 0)
        {
            cur_dragable_camera.gameObject.SetActive(true);
        }
        else
        {
            cur_dragable_camera.gameObject.SetActive(false);
        }

        float header_height = 0.0f;
        // The header's centre sits half its height below the parent's origin, and every copy is
        // then moved down by the full header height.
        if (m_header_item_trans != null)
        {
            header_height = NGUIMath.CalculateRelativeWidgetBounds(m_header_item_trans).size.y;

            Util.SetActive(m_header_item_trans, true);
            Util.SetLayer(m_header_item_trans.gameObject, cur_parent.gameObject.layer);
            m_header_item_trans.parent = cur_parent;
            m_header_item_trans.localScale = Vector3.one;
            m_header_item_trans.localPosition = new Vector3(0, -0.5f * header_height, 0);
            m_header_item_trans.localEulerAngles = Vector3.zero;
        }

        Transform cur_trans = null;
        for (int i = 0, n = need_num, m = create_item_list.Count; i < n; i++)
        {
            if (i < m)
            {
                cur_trans = create_item_list[i];
            }
            else
            {
                cur_trans = GameObject.Instantiate(instantiate_obj).transform;
                create_item_list.Add(cur_trans);
            }

            Util.SetLayer(cur_trans.gameObject, cur_parent.gameObject.layer);
            cur_trans.parent = cur_parent;
            cur_trans.name = instantiate_obj_name;
            cur_trans.localScale = Vector3.one;
            // Rows run downward from the parent's origin, with each copy's centre half a pitch
            // into its row. With a gap entry, index 0 uses the pitch minus the gap and the others
            // add half the gap, which gives the same value for row 0. Pitch 110 with gap 10 puts
            // indices 0, 1 and 2 (one column) at y -50, -160 and -270, so the first 100-high
            // item's top is at 0.
            if (ui_info_dic_for_gop.ContainsKey(key_for_gop) && i < 1)
            {
                cur_trans.localPosition = new Vector3((i % create_item_line_num) * create_item_width,
                    -((i / create_item_line_num) + 0.5f) * (create_item_height - ui_info_dic_for_gop[key_for_gop]) -
                    header_height, 0);
            }
            else if (ui_info_dic_for_gop.ContainsKey(key_for_gop))
            {
                cur_trans.localPosition = new Vector3((i % create_item_line_num) * create_item_width,
                    -((i / create_item_line_num) + 0.5f) * (create_item_height) - header_height, 0);
                cur_trans.localPosition = new Vector3(cur_trans.localPosition.x,
                    cur_trans.localPosition.y + ui_info_dic_for_gop[key_for_gop] * 0.5f, cur_trans.localPosition.z);
            }
            else
            {
                cur_trans.localPosition = new Vector3((i % create_item_line_num) * create_item_width,
                    -((i / create_item_line_num) + 0.5f) * (create_item_height) - header_height, 0);
            }

            cur_trans.localEulerAngles = Vector3.zero;
            // Each collider under the copy is bound to this list's camera, so dragging the item
            // scrolls the list.
            m_drag_contents.Clear();
            GetAllDragContents(cur_trans, ref m_drag_contents, drag_camera_without_list);
            for (int j = 0, q = m_drag_contents.Count; j < q; j++)
            {
                m_drag_contents[j].draggableCamera = cur_dragable_camera_sp;
            }

            Util.SetActive(cur_trans, true);

            // With a gap entry, the last copy's "shadow_trans" child is hidden if it has one.
            if (ui_info_dic_for_gop.ContainsKey(key_for_gop) && i == need_num - 1)
            {
                Transform trans = cur_trans.Find("shadow_trans");
                if (trans != null)
                {
                    trans.gameObject.active = false;
                }
            }

            need_list.Add(cur_trans);
        }

        // The "other" item goes one pitch below the last row. With 3 copies, one column and pitch
        // 110, its centre is at -(2 + 1.5) * 110 = -385, minus the header height.
        if (m_other_item_trans != null)
        {
            Util.SetActive(m_other_item_trans, true);
            Util.SetLayer(m_other_item_trans.gameObject, cur_parent.gameObject.layer);
            m_other_item_trans.parent = cur_parent;
            m_other_item_trans.localScale = Vector3.one;
            m_other_item_trans.localPosition = new Vector3(0,
                -(((need_num - 1) / create_item_line_num) + 0.5f + 1) * create_item_height - header_height, 0);
            m_other_item_trans.localEulerAngles = Vector3.zero;
        }

        // Copies left over from a longer earlier call are hidden but kept in create_item_list for
        // reuse.
        for (int i = need_num, n = create_item_list.Count; i < n; i++)
        {
            create_item_list[i].name = instantiate_obj_name;
            Util.SetActive(create_item_list[i], false);
        }

        m_item_num = need_num;

        m_drag_contents.Clear();

        // On the first pass only, the parent is moved so its origin lies at the view's top edge:
        // camera y plus half the view height, minus the template's bounds-centre offset and half
        // the header. With the camera at 0, a 600-high view and a centred template, the parent
        // goes to y 300.
        if (!has_pos_init)
        {
            has_pos_init = true;

            Vector3 parent_pos = cur_parent.localPosition;
            parent_pos.y = -NGUIMath.CalculateRelativeWidgetBounds(instantiate_obj.transform).center.y;
            parent_pos.y += cur_dragable_camera.transform.localPosition.y + m_size_bc.y / 2.0f;

            if (m_header_item_trans != null)
            {
                parent_pos.y -= header_height / 2.0f;
            }

            cur_parent.localPosition = parent_pos;
            this.parent_pos = parent_pos;
        }

        //防止测试中的obj显示出来
        sample_tran.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same as GopInstantiate with no drag exclusions, but returns a new list each call instead of
    /// filling a ref parameter.
    /// </summary>
    public List<Transform> LuaInstantiate(int need_num, bool re_position = true, bool is_muti_camera = false)
    {
        List<Transform> ret_list = new List<Transform>();
        GopInstantiate(need_num, ref ret_list, re_position, is_muti_camera);
        return ret_list;
    }

    /// <summary>
    /// Walks the subtree depth first and collects a UIDragCamera for every node that has a
    /// BoxCollider, adding the component where it is missing. A name in drag_camera_without_list
    /// skips only that node; its children are still walked.
    /// </summary>
    private static void GetAllDragContents(Transform go, ref List<UIDragCamera> res_list,
        List<string> drag_camera_without_list = null)
    {
        if (drag_camera_without_list == null || !drag_camera_without_list.Contains(go.name))
        {
            BoxCollider b_collider = go.GetComponent<BoxCollider>();
            if (b_collider)
            {
                UIDragCamera drag_camera = go.GetComponent<UIDragCamera>();
                if (drag_camera == null)
                {
                    drag_camera = go.gameObject.AddComponent<UIDragCamera>();
                }

                res_list.Add(drag_camera);
            }
        }

        for (int i = 0, c = go.childCount; i < c; ++i)
            GetAllDragContents(go.GetChild(i), ref res_list, drag_camera_without_list);
    }

    /// <summary>
    /// Sets up the multi-type path. It builds the drag camera, keeps item_list as the type table,
    /// and files each child of the parent whose name matches a type into that type's pool in
    /// m_has_create_trans_dict, hiding the child. It leaves create_item_list, the single-template
    /// pitches and the header and other item untouched.
    /// </summary>
    public void Init(Transform panel, Transform parent, List<Item> item_list,
        ScrollDirection cur_direction = ScrollDirection.Vertical, bool force_bouns = true, int line_num = 1)
    {
        m_cur_root = panel;
        cur_parent = parent;

        cur_dragable_camera = CreateCamera(panel, cur_direction);
        if (cur_dragable_camera == null)
        {
            Debug.Log("[init scroll_view_camera err].");
        }

        cur_dragable_camera_sp.rootForBounds = parent;
        m_item_list = item_list;

        // The gap key starts empty and is chosen by the first multi-type GopInstantiate call that
        // finds two or more type pools.
        ui_info_dic_for_gop = new Dictionary<string, float>();
        ui_info_dic_for_gop = UIAlignInfo.GetUpDownInfo();
        key_for_gop = string.Empty;
        m_gop_offset = 0;

        create_item_line_num = line_num;

        // A type's template is looked up under the parent by name, as a missing child is (a
        // window without its prefab makes it then; a built prefab holds them all).
        for (int t = 0; t < item_list.Count; t++)
        {
            parent.Find(item_list[t].m_name);
        }

        // Children are scanned from last to first, so each pool lists its children in reverse
        // order, and element 0, the one cloned later, is the last matching child. A child whose
        // name matches several types lands in each of their pools.
        for (int j = parent.childCount - 1; j >= 0; j--)
        {
            Transform child = parent.GetChild(j);

            for (int t = item_list.Count - 1; t >= 0; t--)
            {
                if (item_list[t].m_name == child.name)
                {
                    List<Transform> t_list = new List<Transform>();
                    if (m_has_create_trans_dict.ContainsKey(t))
                    {
                        t_list = m_has_create_trans_dict[t];
                    }
                    else
                    {
                        m_has_create_trans_dict.Add(t, t_list);
                    }

                    // Without force_bouns, the type's height and width are replaced by the child's
                    // measured bounds, with the width truncated to an int. When several children
                    // match, the last one measured, which is the first in child order, decides the
                    // size.
                    if (!force_bouns)
                    {
                        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(child, true);
                        m_item_list[t] = new Item()
                        {
                            m_name = m_item_list[t].m_name,
                            m_height = bounds.size.y,
                            m_width = (int) bounds.size.x,
                            m_line_num = m_item_list[t].m_line_num
                        };
                    }

                    t_list.Add(child);
                    Util.SetActive(child, false);
                }
            }
        }

        m_cur_queue_obj = new CameraQueueObj();
    }

    /// <summary>
    /// Appends need_num copies of type obj_index below whatever earlier calls placed, centred in
    /// rows of that type's m_line_num. is_first_line starts a new list: every pooled copy is
    /// hidden, the used-copy record and block gap are reset, and the parent moves to the view's top
    /// edge. Later calls continue from m_insert_position_y, so blocks must be added top to bottom.
    /// Returns with an error log when obj_index is out of range or had no matching child.
    /// </summary>
    [NoToLuaAttribute]
    public void GopInstantiate(int need_num, ref List<Transform> need_list, int obj_index, bool is_first_line = true,
        bool re_position = true, bool is_muti_camera = false, List<string> drag_camera_without_list = null)
    {
        UpdateCamera(re_position, is_muti_camera);

        if (m_item_list.Count <= obj_index)
        {
            Debug.LogError("ERROR, NO THIS OBJECT");
            return;
        }

        if (is_first_line)
        {
            m_gop_offset = 0;

            m_has_used_trans_dict.Clear();

            foreach (var pair in m_has_create_trans_dict)
            {
                var item = pair.Value;
                foreach (var trans in item)
                {
                    Util.SetActive(trans, false);
                }
            }

            Vector3 _cur_pos = cur_parent.localPosition;


            // The parent's origin is put at the view's top edge: the view centre's y plus half the
            // view height.
            _cur_pos.y = StartPos.y + m_size_bc.y / 2.0f;
            cur_parent.localPosition = _cur_pos;
        }

        need_list.Clear();
        if (need_num >= 0)
        {
            cur_dragable_camera.gameObject.SetActive(true);
        }
        else
        {
            cur_dragable_camera.gameObject.SetActive(false);
        }

        Transform cur_trans = null;
        List<Transform> obj_list = new List<Transform>();
        List<Transform> used_list;

        if (m_has_create_trans_dict.ContainsKey(obj_index))
        {
            obj_list = m_has_create_trans_dict[obj_index];
        }
        else
        {
            Debug.LogError("ERROR, NO THIS OBJECT");
            return;
        }

        if (m_has_used_trans_dict.ContainsKey(obj_index))
        {
            used_list = m_has_used_trans_dict[obj_index];
        }
        else
        {
            used_list = new List<Transform>();
            m_has_used_trans_dict.Add(obj_index, used_list);
        }

        float cur_height = m_item_list[obj_index].m_height;

        // With two or more pools, the gap key comes from the backgrounds of the first copies of
        // types 0 and 1. On a first line it is "type0-type1" if type 0 has copies, otherwise
        // "type1-type1"; on later lines it is always "type1-type1". Pool keys 0 and 1 must both
        // exist here, and pool 1 must hold a copy.
        if (m_has_create_trans_dict.Count >= 2)
        {
            if (is_first_line)
            {
                if (m_has_create_trans_dict[0].Count > 0)
                {
                    List<Transform> _trans_list = m_has_create_trans_dict[0];
                    Transform up_tarns = UIAlignInfo.GetUIAlignInfoBG(_trans_list[0]);
                    _trans_list = m_has_create_trans_dict[1];
                    Transform down_trans = UIAlignInfo.GetUIAlignInfoBG(_trans_list[0]);
                    string align_obj_name = UIToolsUtil.GetUIName(up_tarns);
                    string name_obj_name = UIToolsUtil.GetUIName(down_trans);
                    key_for_gop = align_obj_name + "-" + name_obj_name;
                }
                else
                {
                    List<Transform> _trans_list = m_has_create_trans_dict[1];
                    Transform down_trans = UIAlignInfo.GetUIAlignInfoBG(_trans_list[0]);
                    string name_obj_name = UIToolsUtil.GetUIName(down_trans);
                    key_for_gop = name_obj_name + "-" + name_obj_name;
                }
            }
            else
            {
                List<Transform> _trans_list = m_has_create_trans_dict[1];
                Transform down_trans = UIAlignInfo.GetUIAlignInfoBG(_trans_list[0]);
                string name_obj_name = UIToolsUtil.GetUIName(down_trans);
                key_for_gop = name_obj_name + "-" + name_obj_name;
            }
        }

        // A gap found on a first line is saved as m_gop_offset and added once where the next block
        // starts. On later lines the gap widens this block's row pitch instead.
        if (ui_info_dic_for_gop.ContainsKey(key_for_gop))
        {
            if (is_first_line)
            {
                m_gop_offset = ui_info_dic_for_gop[key_for_gop];
            }
            else
            {
                cur_height += ui_info_dic_for_gop[key_for_gop];
            }
        }

        float cur_weight = m_item_list[obj_index].m_width;
        int line_num = m_item_list[obj_index].m_line_num;

        // Shifts the row left so its columns are centred on the parent's x: 3 columns 100 wide get
        // x -100, 0 and 100.
        Vector3 center_offset = new Vector3(-1 * (line_num - 1) / 2.0f * cur_weight, 0, 0);

        // q is how many pooled copies of this type were still free when the call began. Copies are
        // taken in pool order right after the used ones, and once they run out, new ones are
        // cloned from element 0.
        for (int i = 0, n = need_num, q = obj_list.Count - used_list.Count; i < n; i++)
        {
            if (i < q)
            {
                cur_trans = obj_list[used_list.Count];
                used_list.Add(cur_trans);
            }
            else
            {
                cur_trans = GameObject.Instantiate(obj_list[0].gameObject).transform;
                obj_list.Add(cur_trans);
                used_list.Add(cur_trans);
            }

            Util.SetActive(cur_trans, true);
            Util.SetLayer(cur_trans.gameObject, cur_parent.gameObject.layer);
            cur_trans.parent = cur_parent;
            cur_trans.name = m_item_list[obj_index].m_name;
            cur_trans.localScale = Vector3.one;

            // m_insert_position_y tracks how far the current row's centre lies below the parent. A
            // first line starts at half its pitch; a later block adds half its own pitch, half the
            // previous row's pitch and the saved gap; each new row adds one pitch. One 80-high
            // copy on the first line sits at 40, and a following block of pitch 110 with gap 10
            // starts at 40 + 55 + 40 + 10 = 145, with its second row at 255.
            if (i == 0)
            {
                if (is_first_line)
                {
                    m_insert_position_y = cur_height / 2.0f;
                }
                else
                {
                    m_insert_position_y += cur_height / 2.0f;
                    m_insert_position_y += m_last_trans_height / 2.0f;
                    m_insert_position_y += m_gop_offset;
                }
            }
            else if (i % line_num == 0)
            {
                m_insert_position_y += cur_height;
            }


            if (ui_info_dic_for_gop.ContainsKey(key_for_gop) && i == need_num - 1)
            {
                Transform trans = cur_trans.Find("shadow_trans");
                if (trans != null)
                {
                    trans.gameObject.active = false;
                }
            }

            cur_trans.localPosition = center_offset +
                                      new Vector3((i % line_num) * cur_weight, -m_insert_position_y, 0);
            cur_trans.localEulerAngles = Vector3.zero;

            m_drag_contents.Clear();
            GetAllDragContents(cur_trans, ref m_drag_contents, drag_camera_without_list);
            for (int j = 0, f = m_drag_contents.Count; j < f; j++)
            {
                m_drag_contents[j].draggableCamera = cur_dragable_camera_sp;
            }

            // Recorded per copy, so the next call starts half of this block's pitch further down.
            m_last_trans_height = cur_height;
            need_list.Add(cur_trans);
        }

        // Copies of this type not placed since the last first line are hidden and renamed back to
        // the type name.
        for (int i = used_list.Count, n = obj_list.Count; i < n; i++)
        {
            obj_list[i].name = m_item_list[obj_index].m_name;
            Util.SetActive(obj_list[i], false);
        }

        m_item_num = need_num;
        m_drag_contents.Clear();
    }

    /// <summary>
    /// Switches to recycled layout: sizes the pool, stores the per-item callback, and attaches a
    /// DynamicInstantList to the panel root that points back at this list. Call it after Init and
    /// before SetLayerMaxIdx, whose first run builds a pool of the size computed here.
    /// </summary>
    public void SetDynamic(OnInitializeItem init)
    {
        SetDyItemSize();

        SetItemValue = init;
        m_is_dynamic = true;
        DynamicInstantList dynamic = m_cur_root.gameObject.GetComponent<DynamicInstantList>();
        if (dynamic == null)
        {
            dynamic = m_cur_root.gameObject.AddComponent<DynamicInstantList>();
        }

        dynamic.m_cur_dynamic = this;
    }

    /// <summary>
    /// The pool size is the rows that fit in the view plus 3, times the columns; horizontally it is
    /// the columns that fit plus 3. A 600-high view with pitch 110 and 2 columns gives (int)(5.45 +
    /// 3) * 2 = 16 copies.
    /// </summary>
    public void SetDyItemSize()
    {
        if (m_direction == ScrollDirection.Horizontal)
        {
            m_dy_item_size = (int) (m_size_bc.x / create_item_width + 3);
        }
        else
        {
            m_dy_item_size = (int) (m_size_bc.y / create_item_height + 3) * create_item_line_num;
        }
    }

    /// <summary>
    /// Replaces the drag camera's press handler, so only the most recent SetDrag*Callback call is
    /// in effect. On release it runs the callback when the camera offset's y is below -distance:
    /// with distance 50, an offset of -60 fires and -40 does not.
    /// </summary>
    public void SetDragBottomCallback(Callback callback, int distance = 50)
    {
        cur_dragable_camera_sp.onPress = (press) =>
        {
            if (!press)
            {
                if (cur_dragable_camera_sp.GetCameraOffset().y + distance < 0)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        };
    }

    /// <summary>
    /// Gives the callbacks to a DragReleaseHelper on the first extra child, adding the component if
    /// needed; with no extra child nothing is set up. Passing either top callback also makes
    /// dynamic layout show that child at the top of the list.
    /// </summary>
    public void SetDragReleaseBottom(Callback bt_drag_cb, Callback bt_release_cb, int distance = 50,
        Callback top_drag_cb = null, Callback top_release_cb = null)
    {
        if (other_item_list.Count > 0)
        {
            DragReleaseHelper drag_helper = other_item_list[0].GetComponent<DragReleaseHelper>();
            if (drag_helper == null)
            {
                drag_helper = other_item_list[0].gameObject.AddComponent<DragReleaseHelper>();
            }

            if (top_drag_cb != null || top_release_cb != null)
            {
                need_top_drag = true;
            }

            drag_helper.Init(cur_dragable_camera_sp, bt_drag_cb, bt_release_cb, distance, top_drag_cb, top_release_cb);
        }
    }

    /// <summary>
    /// Replaces the press handler and, on release, fires when the offset's y exceeds distance: with
    /// distance 50, an offset of 60 fires and 40 does not.
    /// </summary>
    public void SetDragTopCallback(Callback callback, int distance = 50)
    {
        cur_dragable_camera_sp.onPress = (press) =>
        {
            if (!press)
            {
                if (cur_dragable_camera_sp.GetCameraOffset().y - distance > 0)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        };
    }

    /// <summary>
    /// Checks both edges on each release with the same thresholds as the single-edge versions; with
    /// a non-negative distance, at most one callback can fire.
    /// </summary>
    public void SetDragTopBottomCallback(Callback top_callback, Callback bottom_callback, int distance = 50)
    {
        cur_dragable_camera_sp.onPress = (press) =>
        {
            if (!press)
            {
                Vector3 cur_pos = cur_dragable_camera_sp.GetCameraOffset();
                if (cur_pos.y - distance > 0)
                {
                    if (top_callback != null)
                    {
                        top_callback();
                    }
                }

                if (cur_pos.y + distance < 0)
                {
                    if (bottom_callback != null)
                    {
                        bottom_callback();
                    }
                }
            }
        };
    }

    /// <summary>
    /// Sets the data count for dynamic mode and redraws. The first call, or the first after
    /// ChangeCameraViewPort, fills the pool up to m_dy_item_size, hides the extra children and
    /// binds their colliders. Each call then moves the camera, lets ReOrderByCamera assign indices,
    /// and rebinds every collider under the parent. Finally it shows each slot whose index is below
    /// max_index through ReUseItem and hides the rest.
    /// </summary>
    public void SetLayerMaxIdx(int max_index, bool re_position = true, bool is_muti_camera = false)
    {
        if (!m_has_item_init)
        {
            m_has_item_init = true;

            // Only newly cloned copies are parented and positioned here; reused copies keep their
            // settings until ReUseItem places them.
            for (int i = 0, q = m_dy_item_size; i < q; i++)
            {
                Transform cur_trans = null;
                if (i < create_item_list.Count)
                {
                    cur_trans = create_item_list[i];
                }
                else
                {
                    cur_trans = GameObject.Instantiate(instantiate_obj).transform;
                    create_item_list.Add(cur_trans);
                    Util.SetLayer(cur_trans.gameObject, cur_parent.gameObject.layer);
                    cur_trans.parent = cur_parent;
                    cur_trans.name = instantiate_obj_name;
                    cur_trans.localScale = Vector3.one;
                    cur_trans.localPosition = GetLocalPosByIndex(i);
                    cur_trans.localEulerAngles = Vector3.zero;
                }

                Util.SetActive(cur_trans, false);
            }

            for (int i = 0, q = other_item_list.Count; i < q; i++)
            {
                Transform t = other_item_list[i];
                Util.SetActive(t, false);
                m_drag_contents.Clear();
                GetAllDragContents(t, ref m_drag_contents);
                for (int j = 0, f = m_drag_contents.Count; j < f; j++)
                {
                    m_drag_contents[j].draggableCamera = cur_dragable_camera_sp;
                }
            }
        }

        m_max_dynamic_idx = max_index;

        UpdateCamera(re_position, is_muti_camera);
        ReOrderByCamera();

        m_drag_contents.Clear();
        GetAllDragContents(cur_parent, ref m_drag_contents);
        for (int j = 0, f = m_drag_contents.Count; j < f; j++)
        {
            m_drag_contents[j].draggableCamera = cur_dragable_camera_sp;
        }

        for (int i = 0; i < m_idx_list.size; i++)
        {
            IdxToList cur_idx_item = m_idx_list[i];
            if (cur_idx_item.m_idx == -1)
            {
                Util.SetActive(create_item_list[cur_idx_item.m_list_idx], false);
            }
            else if (cur_idx_item.m_idx < m_max_dynamic_idx)
            {
                ReUseItem(create_item_list[cur_idx_item.m_list_idx], cur_idx_item.m_idx);
                if (ui_info_dic_for_gop.ContainsKey(key_for_gop) && i == m_max_dynamic_idx - 1)
                {
                    Transform trans = create_item_list[cur_idx_item.m_list_idx].Find("shadow_trans");
                    if (trans != null)
                    {
                        trans.gameObject.active = false;
                    }
                }
            }
            else
            {
                Util.SetActive(create_item_list[cur_idx_item.m_list_idx], false);
            }
        }

        // The same one-time parent placement as in GopInstantiate, without a header offset.
        if (!has_pos_init)
        {
            has_pos_init = true;
            Vector3 parent_pos = cur_parent.localPosition;
            parent_pos.y = -NGUIMath.CalculateRelativeWidgetBounds(instantiate_obj.transform).center.y;
            parent_pos.y += cur_dragable_camera.transform.localPosition.y + m_size_bc.y / 2.0f;
            cur_parent.localPosition = parent_pos;
            this.parent_pos = parent_pos;
        }

        //防止测试中的obj显示出来
        sample_tran.gameObject.SetActive(false);
    }

    /// <summary>
    /// Finds the pooled copy currently showing a data index through m_idx_list, or returns null
    /// when no slot shows it, as when the index is outside the pool's window.
    /// </summary>
    private Transform GetTransfromByIdx(int idx)
    {
        for (int i = 0; i < m_idx_list.size; i++)
        {
            IdxToList cur_idx_item = m_idx_list[i];
            if (cur_idx_item.m_idx == idx)
            {
                return create_item_list[cur_idx_item.m_list_idx];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the live pool list itself, hidden copies included.
    /// </summary>
    public List<Transform> GetTransfromList()
    {
        return create_item_list;
    }

    /// <summary>
    /// Recycles copies only in dynamic mode and only while the camera is being dragged.
    /// </summary>
    public void OnUpdate()
    {
        if (!m_is_dynamic)
        {
            return;
        }

        if (!cur_dragable_camera_sp.IsDraging)
        {
            return;
        }

        ResetCreateItem();
    }

    private void ResetCreateItem()
    {
        ReOrderByCamera();
    }

    /// <summary>
    /// Assigns pooled copies to the window of data indices around the camera. Slots that already
    /// show an index inside the new window keep it, the others are reused for the missing indices,
    /// and indices past the data count map to extra children. Finally m_idx_list is rebuilt from
    /// each copy's actual position.
    /// </summary>
    private void ReOrderByCamera()
    {
        float cur_axis = 0.0f;
        if (m_direction == ScrollDirection.Horizontal)
        {
            cur_axis = cur_dragable_camera.localPosition.x;
        }
        else
        {
            cur_axis = cur_dragable_camera.localPosition.y;
        }

        // On the first pass every slot starts empty (-1), with entries added for the extra
        // children too.
        if (m_idx_list.size == 0)
        {
            for (int i = 0, n = create_item_list.Count; i < n; i++)
            {
                IdxToList cur_idx_item = default(IdxToList);
                cur_idx_item = new IdxToList();
                cur_idx_item.m_idx = -1;
                cur_idx_item.m_list_idx = i;
                m_idx_list.Add(cur_idx_item);
            }

            for (int i = 0, n = other_item_list.Count; i < n; i++)
            {
                IdxToList cur_idx_item = default(IdxToList);
                cur_idx_item = new IdxToList();
                cur_idx_item.m_idx = -1;
                cur_idx_item.m_list_idx = i + create_item_list.Count - 1;
                m_idx_list.Add(cur_idx_item);
            }
        }

        // The window starts half a pool before the row at the camera centre, rounded up to a whole
        // row and clamped at 0. With the parent at y 300, the camera at -250, pitch 110, one
        // column and a pool of 8: (int)(605 / 110) = 5, and 5 - 4 gives 1, so indices 1 to 8 are
        // wanted.
        int first_idx = GetIndexByLocalPos(Vector3.up *
                                           (cur_axis - cur_parent.localPosition.y - create_item_height / 2.0f));
        first_idx = first_idx - (int) (create_item_line_num / 2) - (int) (m_dy_item_size / 2);
        first_idx = ((first_idx + create_item_line_num - 1) / create_item_line_num) * create_item_line_num;
        if (first_idx < 0)
        {
            first_idx = 0;
        }

        m_need_idx_list.Clear();
        bool has_add_all = false;
        // An index that is already shown removes its entry from m_idx_list, so the entries left
        // are the free slots; an index not yet shown goes into m_need_idx_list. Reaching the data
        // count adds one index per extra child, starting at that index, and ends the scan.
        for (int i = 0, n = create_item_list.Count; i < n; i++)
        {
            if (first_idx + i >= m_max_dynamic_idx)
            {
                has_add_all = true;
                for (int j = 0; j < other_item_list.Count; j++)
                {
                    m_need_idx_list.Add(first_idx + i + j);
                }

                break;
            }

            int need_idx = ContainsIndex(m_idx_list, first_idx + i);
            if (need_idx != -1)
            {
                m_idx_list.RemoveAt(need_idx);
                continue;
            }

            m_need_idx_list.Add(first_idx + i);
        }

        // At the very top, one index-0 request per extra child is queued so the top extra child
        // can be shown above the data.
        if (need_top_drag && first_idx == 0 && !has_add_all)
        {
            for (int j = 0; j < other_item_list.Count; j++)
            {
                m_need_idx_list.Add(0);
            }
        }

        // All extra children are hidden here and shown again below only if still requested.
        for (int i = 0; i < other_item_list.Count; i++)
        {
            Util.SetActive(other_item_list[i], false);
        }

        for (int i = 0; i < m_need_idx_list.size; i++)
        {
            // The i-th needed index takes the i-th free slot. Extra children go to the start of
            // the row holding their index, rounded up to a whole row, and are raised so their top
            // edge meets that row's top: a 60-high extra child with pitch 110 rises by 55 - 30 =
            // 25.
            if (i < m_idx_list.size && m_need_idx_list[i] < m_max_dynamic_idx)
            {
                Transform cur_trans = create_item_list[m_idx_list[i].m_list_idx];
                ReUseItem(cur_trans, m_need_idx_list[i]);
            }
            else if (other_item_list.Count > 0 && m_need_idx_list[i] >= m_max_dynamic_idx &&
                     (m_need_idx_list[i] - m_max_dynamic_idx) < other_item_list.Count)
            {
                Transform cur_other_item = other_item_list[m_need_idx_list[i] - m_max_dynamic_idx];
                Bounds cur_bound = NGUIMath.CalculateRelativeWidgetBounds(cur_other_item, true);
                cur_other_item.localPosition = GetLocalPosByIndex(((m_need_idx_list[i] + create_item_line_num - 1) /
                                                                   create_item_line_num) * create_item_line_num);
                cur_other_item.localPosition = new Vector3(cur_other_item.localPosition.x,
                    cur_other_item.localPosition.y + create_item_height / 2.0f - cur_bound.size.y / 2.0f,
                    cur_other_item.localPosition.z);
                Util.SetActive(cur_other_item, true);

                if (SetItemValue != null)
                {
                    SetItemValue(cur_other_item, m_need_idx_list[i]);
                }
            }
            else if (need_top_drag && other_item_list.Count > 0 && m_need_idx_list[i] == 0)
            {
                Transform cur_other_item = other_item_list[0];
                Bounds cur_bound = NGUIMath.CalculateRelativeWidgetBounds(cur_other_item, true);
                cur_other_item.localPosition = GetLocalPosByIndex(0);
                cur_other_item.localPosition = new Vector3(cur_other_item.localPosition.x,
                    cur_other_item.localPosition.y + create_item_height / 2.0f - cur_bound.size.y / 2.0f,
                    cur_other_item.localPosition.z);
                Util.SetActive(cur_other_item, true);
            }
        }

        // Each slot's index is recomputed from its position with GetIndexByLocalPos. When the pool
        // is larger than the data count, slots at or past that count are hidden with -1.
        m_idx_list.Clear();
        for (int i = 0, n = create_item_list.Count; i < n; i++)
        {
            IdxToList cur_idx_item = default(IdxToList);
            cur_idx_item = new IdxToList();
            if (i >= m_max_dynamic_idx)
            {
                cur_idx_item.m_idx = -1;
                Util.SetActive(create_item_list[i], false);
            }
            else
            {
                cur_idx_item.m_idx = GetIndexByLocalPos(create_item_list[i].localPosition);
            }

            cur_idx_item.m_list_idx = i;
            m_idx_list.Add(cur_idx_item);
        }
    }


    void SpringTweenCallback()
    {
        is_draging = false;
    }

    private bool is_draging = false;

    /// <summary>
    /// True when the copy is active and its y lies between those of the top and bottom visible
    /// copies, inclusive. A missing top or bottom copy is not checked.
    /// </summary>
    private bool CheckIsVisible(Transform cur_trans)
    {
        if (cur_trans == null || !Util.GetActive(cur_trans.gameObject))
        {
            return false;
        }

        Transform cur_top = GetTopVisibleTrans();
        Transform cur_bottom = GetBottomVisibleTrans();

        if ((cur_top != null && cur_trans.localPosition.y > cur_top.localPosition.y) ||
            (cur_bottom != null && cur_trans.localPosition.y < cur_bottom.localPosition.y))
        {
            return false;
        }
        else
        {
            return true;
        }
    }


    /// <summary>
    /// Lowest active pooled copy by local y, or null when none is active. The 10000 start means
    /// only copies below y 10000 can be picked.
    /// </summary>
    private Transform GetBottomActiveTrans()
    {
        Transform res = null;
        float bottom_y = 10000;
        for (int i = 0, n = create_item_list.Count; i < n; i++)
        {
            if (Util.GetActive(create_item_list[i].gameObject))
            {
                if (create_item_list[i].localPosition.y < bottom_y)
                {
                    bottom_y = create_item_list[i].localPosition.y;
                    res = create_item_list[i];
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Highest active pooled copy by local y, or null when none is active. The -10000 start means
    /// only copies above y -10000 can be picked.
    /// </summary>
    private Transform GetTopActiveTrans()
    {
        Transform res = null;
        float top_y = -10000;
        for (int i = 0, n = create_item_list.Count; i < n; i++)
        {
            if (Util.GetActive(create_item_list[i].gameObject))
            {
                if (create_item_list[i].localPosition.y > top_y)
                {
                    top_y = create_item_list[i].localPosition.y;
                    res = create_item_list[i];
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Highest active copy whose bottom edge, moved into the camera's space by the parent's y, is
    /// at or below the view's top edge. Copies lying wholly above the view are skipped this way.
    /// </summary>
    private Transform GetTopVisibleTrans()
    {
        Transform res = null;
        float top_y = -10000;
        float dyn_trans_y_top = cur_dragable_camera.localPosition.y + m_size_bc.y / 2;

        for (int i = 0, n = create_item_list.Count; i < n; i++)
        {
            if (Util.GetActive(create_item_list[i].gameObject))
            {
                if (create_item_list[i].localPosition.y - create_item_height / 2 + cur_parent.localPosition.y <=
                    dyn_trans_y_top)
                {
                    if (create_item_list[i].localPosition.y > top_y)
                    {
                        top_y = create_item_list[i].localPosition.y;
                        res = create_item_list[i];
                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Lowest active copy whose top edge, in the camera's space, is at or above the view's bottom
    /// edge, so copies wholly below the view are skipped.
    /// </summary>
    private Transform GetBottomVisibleTrans()
    {
        Transform res = null;
        float bottom_y = 10000;
        float dyn_trans_y_bottom = cur_dragable_camera.localPosition.y - m_size_bc.y / 2;

        for (int i = 0, n = create_item_list.Count; i < n; i++)
        {
            if (Util.GetActive(create_item_list[i].gameObject))
            {
                if (create_item_list[i].localPosition.y + create_item_height / 2 + cur_parent.localPosition.y >=
                    dyn_trans_y_bottom)
                {
                    if (create_item_list[i].localPosition.y < bottom_y)
                    {
                        bottom_y = create_item_list[i].localPosition.y;
                        res = create_item_list[i];
                    }
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Moves a pooled copy to data index idx, resets its name to the template's, shows it and lets
    /// SetItemValue fill it.
    /// </summary>
    private void ReUseItem(Transform item, int idx)
    {
        item.name = instantiate_obj_name;
        item.localPosition = GetLocalPosByIndex(idx);
        Util.SetActive(item, true);
        if (SetItemValue != null)
        {
            SetItemValue(item, idx);
        }
    }

    /// <summary>
    /// Linear search of m_idx_list-style entries for a data index; returns the entry's position or
    /// -1.
    /// </summary>
    private int ContainsIndex(BetterList<IdxToList> list, int idx)
    {
        for (int i = 0; i < list.size; i++)
        {
            if (list[i].m_idx == idx)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Inverse of GetLocalPosByIndex: the whole pitches below the origin give the row, multiplied
    /// by the columns, plus the nearest column. With pitch 110 and 2 columns 200 wide, (200, -160)
    /// gives (int)(160 / 110) * 2 + 1 = 3. Positions less than one pitch above the origin still
    /// give row 0; higher ones give negative rows, which ReOrderByCamera clamps.
    /// </summary>
    private int GetIndexByLocalPos(Vector3 local_pos)
    {
        int cur_idx = (int) (-local_pos.y / create_item_height) * create_item_line_num;
        if (create_item_width != 0)
        {
            cur_idx += Mathf.RoundToInt(local_pos.x / create_item_width);
        }

        return cur_idx;
    }

    /// <summary>
    /// Centre of data index idx under the parent: the column times the width in x, and in y the
    /// same row formula GopInstantiate uses, without the header. The idx &lt; 1 branch gives the
    /// same value as the general gap branch for row 0.
    /// </summary>
    private Vector3 GetLocalPosByIndex(int idx)
    {
        Vector3 cur_vec;
        if (ui_info_dic_for_gop.ContainsKey(key_for_gop) && idx < 1)
        {
            cur_vec = new Vector3((idx % create_item_line_num) * create_item_width,
                -((idx / create_item_line_num) + 0.5f) * (create_item_height - ui_info_dic_for_gop[key_for_gop]), 0);
        }
        else if (ui_info_dic_for_gop.ContainsKey(key_for_gop))
        {
            cur_vec = new Vector3((idx % create_item_line_num) * create_item_width,
                -((idx / create_item_line_num) + 0.5f) * (create_item_height), 0);
            cur_vec.y += ui_info_dic_for_gop[key_for_gop] * 0.5f;
        }
        else
        {
            cur_vec = new Vector3((idx % create_item_line_num) * create_item_width,
                -((idx / create_item_line_num) + 0.5f) * (create_item_height), 0);
        }

        return cur_vec;
    }

    /// <summary>
    /// Comparer for ascending x. Equal positions return 1, and a null on either side returns -1.
    /// </summary>
    private int SortByX(Transform a, Transform b)
    {
        if (a == null || b == null)
            return -1;
        if (a.localPosition.x < b.localPosition.x)
            return -1;
        return 1;
    }

    /// <summary>
    /// Comparer for descending y. Equal positions return 1, and a null on either side returns -1.
    /// </summary>
    private int SortByY(Transform a, Transform b)
    {
        if (a == null || b == null)
            return -1;
        if (a.localPosition.y > b.localPosition.y)
            return -1;
        return 1;
    }

    /// <summary>
    /// Scrolls the camera to show data index idx and, in dynamic mode, recycles copies for the new
    /// position. The index is clamped to 0..count, where count is the data count in dynamic mode
    /// and the last GopInstantiate count otherwise. If the content is no larger than the view, the
    /// camera resets to StartPos.
    /// </summary>
    public void PreviewIndex(int idx)
    {
        int max_count = m_item_num;
        if (m_is_dynamic)
        {
            max_count = m_max_dynamic_idx;
        }

        idx = UnityEngine.Mathf.Clamp(idx, 0, max_count);
        float delta = 0;
        if (m_direction == ScrollDirection.Vertical)
        {
            // The camera is first centred on the item and then pulled back so the view stays
            // inside the content. With the parent at 300, a 600 view, pitch 110 and idx 0, the
            // centre is 250 and overshoots the top by 250 + 300 - 300 = 250, so the camera ends at
            // 0 with the view's top on the content's top.
            float cur_y = GetLocalPosByIndex(idx).y + cur_parent.localPosition.y;
            float top_bound = cur_parent.localPosition.y;
            float bottom_bound = GetLocalPosByIndex(max_count - 1).y - create_item_height * 0.5f +
                                 cur_parent.localPosition.y;
            if (top_bound - bottom_bound <= m_size_bc.y)
            {
                cur_dragable_camera.localPosition = StartPos;
            }
            else
            {
                Vector3 cur_pos = cur_dragable_camera.localPosition;
                cur_pos.y = cur_y;
                delta = cur_y + m_size_bc.y / 2 - top_bound;
                if (delta > 0.0f)
                {
                    cur_pos.y -= delta;
                }
                else
                {
                    delta = cur_y - m_size_bc.y / 2 - bottom_bound;
                    if (delta < 0.0f)
                    {
                        cur_pos.y -= delta;
                    }
                }

                cur_dragable_camera.localPosition = cur_pos;
            }
        }
        else
        {
            // The right bound is the right edge of the first row's last column when a full row
            // exists, otherwise that of the last item. The left bound is checked first, then the
            // right.
            float cur_x = GetLocalPosByIndex(idx).x + cur_parent.localPosition.x;
            float left_bound = cur_parent.localPosition.x;
            float right_bound = 0.0f;
            if (max_count >= create_item_line_num)
            {
                right_bound = GetLocalPosByIndex(create_item_line_num - 1).x + 0.5f * create_item_width +
                              cur_parent.localPosition.x;
            }
            else
            {
                right_bound = GetLocalPosByIndex(max_count - 1).x + 0.5f * create_item_width +
                              cur_parent.localPosition.x;
            }

            if (right_bound - left_bound <= m_size_bc.x)
            {
                cur_dragable_camera.localPosition = StartPos;
            }
            else
            {
                Vector3 cur_pos = cur_dragable_camera.localPosition;
                cur_pos.x = cur_x;
                delta = cur_x + 0.5f * create_item_width - m_size_bc.x / 2 - left_bound;
                if (delta < 0.0f)
                {
                    cur_pos.x -= delta;
                }
                else
                {
                    delta = cur_x + m_size_bc.x / 2 - right_bound;
                    if (delta > 0.0f)
                    {
                        cur_pos.x -= delta;
                    }
                }

                cur_dragable_camera.localPosition = cur_pos;
            }
        }

        if (m_is_dynamic)
        {
            ReOrderByCamera();
        }
    }

    /// <summary>
    /// Set by the first SetLayerMaxIdx once the pool is built; ChangeCameraViewPort clears it.
    /// </summary>
    private bool m_has_item_init = false;

    /// <summary>
    /// Registers the parent with UICameraManeger, sets the drag camera's layer depth from the
    /// returned queue entry, turns the camera on and disables any SpringPosition still moving it.
    /// re_position snaps the camera to StartPos; otherwise the camera stays put and is constrained
    /// after this frame's layout.
    /// </summary>
    public void UpdateCamera(bool re_position, bool is_muti_camera)
    {
        m_cur_queue_obj = UICameraManeger.GetInstance().GetCamera(cur_parent, false);

        UICameraManeger.SetUILayerDepth(m_cur_root, cur_dragable_camera.gameObject, m_cur_queue_obj);

        if (cur_dragable_camera != null)
        {
            cur_dragable_camera.gameObject.SetActive(true);
        }

        SpringPosition sp_position = cur_dragable_camera.GetComponent<SpringPosition>();
        if (sp_position != null)
        {
            sp_position.enabled = false;
        }

        if (re_position)
        {
            cur_dragable_camera.localPosition = StartPos;
        }
        else
        {
            cur_dragable_camera_sp.StartCoroutine(Constrain());
        }
    }

    /// <summary>
    /// Waits for the end of the frame so the bounds include copies placed this frame, then
    /// recomputes them and constrains the camera without the immediate flag.
    /// </summary>
    private IEnumerator Constrain()
    {
        yield return new WaitForEndOfFrame();
        cur_dragable_camera_sp.CalculateBounds();
        cur_dragable_camera_sp.ConstrainToBounds(false);
    }

    /// <summary>
    /// True when the item's full pitch fits between the view's top and bottom edges, widened by
    /// border. With the camera at y 0, a 600 view and pitch 110, an item centred at 250 in camera
    /// space has its top at 305 &gt; 300, so the result is false; a border of 10 makes it true.
    /// </summary>
    public bool CanLookVertical(Transform trans, float border = 0.0f)
    {
        Vector3 cur_pos = cur_dragable_camera.transform.localPosition;
        float trans_y = trans.localPosition.y + cur_parent.localPosition.y;
        float center_y = cur_dragable_camera.transform.localPosition.y;
        if (trans_y + create_item_height * 0.5 > center_y + ViewSize().y * 0.5 + border ||
            trans_y - create_item_height * 0.5 < center_y - ViewSize().y * 0.5 - border)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Tweens the camera over 0.2 seconds by the smallest distance that brings the item's whole
    /// pitch into view, then recycles copies for the new position. Running tweens on the camera are
    /// completed first and its SpringPosition is removed, so neither moves it during the tween.
    /// With the numbers above, the camera moves from 0 to 5.
    /// </summary>
    public void LookInVertical(Transform trans)
    {
        cur_dragable_camera.transform.DOKill(true);
        Vector3 cur_pos = cur_dragable_camera.transform.localPosition;
        float trans_y = trans.localPosition.y + cur_parent.localPosition.y;
        float center_y = cur_dragable_camera.transform.localPosition.y;
        float new_y = center_y;
        if (trans_y + create_item_height * 0.5f > center_y + ViewSize().y * 0.5f)
        {
            new_y = center_y + (trans_y + create_item_height * 0.5f - center_y - ViewSize().y * 0.5f);
        }
        else if (trans_y - create_item_height * 0.5f < center_y - ViewSize().y * 0.5f)
        {
            new_y = center_y + (trans_y - create_item_height * 0.5f - (center_y - ViewSize().y * 0.5f));
        }

        SpringPosition sp_pos2 = cur_dragable_camera.transform.GetComponent<SpringPosition>();
        if (sp_pos2 != null)
        {
            GameObject.DestroyImmediate(sp_pos2);
        }

        cur_dragable_camera.transform.DOLocalMoveY(new_y, 0.2f).OnComplete(() => { ReOrderByCamera(); });
    }

    /// <summary>
    /// Tweens the camera so pooled copy index sits near the top of the view. count_in_view is how
    /// many copies of its measured height fit; when no more copies exist than that, nothing moves.
    /// The target works out to the parent's y plus vec_delta, which puts the item's centre
    /// item_pos_y above the camera's centre: index 0 gets its top on the view's top edge, and other
    /// indices sit lower by the leftover space.
    /// </summary>
    public void LookTransformInViewTop(int index)
    {
        Vector3 viewRect = ViewSize();
        var bd = NGUIMath.CalculateRelativeWidgetBounds(create_item_list[index]);
        float trans_height = bd.size.y;
        Vector3 delta = cur_dragable_camera.localPosition - cur_parent.localPosition;
        float count_in_view = viewRect.y / trans_height;

        if (create_item_list.Count > Mathf.RoundToInt(count_in_view))
        {
            //一列的高度
            float item_height = 136f;
            //最后一个物体出现在视角中时，剩余的空间
            float extra_space = item_height * (count_in_view - Mathf.FloorToInt(count_in_view));
            float item_pos_y = index == 0
                ? (viewRect.y * 0.5f - trans_height * 0.5f)
                : (viewRect.y * 0.5f - extra_space - trans_height * 0.5f);
            float vec_delta = create_item_list[index].localPosition.y - item_pos_y;

            //如果此物体与最后一个物体的间距小于可视空间，说明此处位于边界，需要做特殊处理
            int dis = 0;
            // dis ends as Count - index, the number of copies from this one to the last. When
            // fewer than a full view remain, the target rises by whole item heights, which lowers
            // this copy in the view.
            for (int i = index; i < create_item_list.Count; i++)
            {
                dis++;
            }

            if (dis < (int) (count_in_view))
            {
                vec_delta += item_height * (Mathf.FloorToInt(count_in_view) - dis);
            }

            float dis_delta = delta.y - vec_delta;
            float cur_y = cur_dragable_camera.localPosition.y - dis_delta;
            cur_dragable_camera.DOLocalMoveY(cur_y, 0.2f);
        }
    }

    /// <summary>
    /// After time seconds, recomputes the content bounds and snaps the camera inside them at once.
    /// </summary>
    private IEnumerator DelayLookInVertical(float time)
    {
        yield return new WaitForSeconds(time);
        cur_dragable_camera_sp.CalculateBounds();
        cur_dragable_camera_sp.ConstrainToBounds(true);
    }

    /// <summary>
    /// Dynamic-mode helper: ignores idx outside 1..data count, then checks every frame until some
    /// pooled copy is mapped to idx and centres the camera on it. It waits until a recycling pass
    /// brings the index into the pool's window.
    /// </summary>
    public IEnumerator LookAtVertical(int idx)
    {
        if (idx <= 0 || idx > m_max_dynamic_idx)
        {
            yield break;
        }

        while (true)
        {
            Transform trans = GetTransfromByIdx(idx);
            {
                if (trans != null)
                {
                    LookAtVertical(trans);
                    yield break;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Centres the camera vertically on the item and, at the end of the frame, snaps it back inside
    /// the content bounds, so an item near either end is shown against that end instead of centred.
    /// </summary>
    public void LookAtVertical(Transform trans)
    {
        Vector3 cur_pos = cur_dragable_camera.transform.localPosition;

        cur_dragable_camera.transform.localPosition =
            new Vector3(cur_pos.x, trans.localPosition.y + cur_parent.localPosition.y, cur_pos.z);
        cur_dragable_camera_sp.StartCoroutine(DelayLookAtVertical(true));
    }

    /// <summary>
    /// Places the camera so the item's top edge meets the top of the camera's collider, then keeps
    /// that collider inside the widget bounds of the camera's parent by shifting down or up. For an
    /// item at y -50 under a parent at 300, with a 600-high collider and a 100-high item: 250 -
    /// (300 - 50) = 0.
    /// </summary>
    public void LookAtTopVertical(Transform trans)
    {
        if (trans == null)
        {
            return;
        }

        Bounds trans_local_bound = NGUIMath.CalculateRelativeWidgetBounds(trans);
        BoxCollider drag_camera_collider = cur_dragable_camera.GetComponent<BoxCollider>();

        Vector3 cur_pos = cur_dragable_camera.transform.localPosition;
        float new_y = trans.localPosition.y + trans.parent.localPosition.y -
                      (drag_camera_collider.size.y / 2.0f - trans_local_bound.size.y / 2.0f);


        Bounds father_bound = NGUIMath.CalculateRelativeWidgetBounds(cur_dragable_camera.transform.parent.transform);
        Vector3 father_bound_center = father_bound.center;
        Vector3 collider_center = drag_camera_collider.center;
        float father_bound_top_y = father_bound_center.y + father_bound.size.y / 2.0f;
        float father_bound_button_y = father_bound_center.y - father_bound.size.y / 2.0f;
        float drag_camera_bound_top_y = new_y + drag_camera_collider.size.y / 2.0f;
        float drag_camera_bound_button_y = new_y - drag_camera_collider.size.y / 2.0f;
        if (father_bound_top_y < drag_camera_bound_top_y)
        {
            cur_dragable_camera.transform.localPosition =
                new Vector3(cur_pos.x, new_y + (father_bound_top_y - drag_camera_bound_top_y), cur_pos.z);
        }
        else if (father_bound_button_y > drag_camera_bound_button_y)
        {
            cur_dragable_camera.transform.localPosition =
                new Vector3(cur_pos.x, new_y + (father_bound_button_y - drag_camera_bound_button_y), cur_pos.z);
        }
        else
        {
            cur_dragable_camera.transform.localPosition = new Vector3(cur_pos.x, new_y, cur_pos.z);
        }
    }

    /// <summary>
    /// Snaps the camera inside the content bounds at the end of the frame.
    /// </summary>
    public void ConstrainToBounds()
    {
        cur_dragable_camera_sp.StartCoroutine(DelayLookAtVertical());
    }

    /// <summary>
    /// Waits for the end of the frame so layout changes are measured, then recomputes the bounds
    /// and constrains the camera, immediately by default.
    /// </summary>
    private IEnumerator DelayLookAtVertical(bool immediate = true)
    {
        yield return new WaitForEndOfFrame();
        cur_dragable_camera_sp.CalculateBounds();
        cur_dragable_camera_sp.ConstrainToBounds(immediate);
    }

    /// <summary>
    /// Picks the highest and lowest copies in the pool by local y, hidden ones included. When the
    /// parent's content is shorter than the view, the camera's top edge is aligned with the top
    /// copy's top plus top_offset; otherwise its bottom edge goes to the bottom copy's bottom minus
    /// bottom_offest. Both cases include the copy's bounds-centre offset, and the camera is then
    /// constrained at the end of the frame.
    /// </summary>
    public void AdjustCameraToBottom(float top_offset = 0.0f, float bottom_offest = 0.0f)
    {
        List<Transform> trans_list = GetTransfromList();
        Transform top_trans = null;
        Transform bottom_trans = null;
        float bottom_y = 10000;
        float top_y = -10000;
        for (int i = 0; i < trans_list.Count; i++)
        {
            if (trans_list[i].localPosition.y > top_y)
            {
                top_trans = trans_list[i];
                top_y = top_trans.localPosition.y;
            }

            if (trans_list[i].localPosition.y < bottom_y)
            {
                bottom_trans = trans_list[i];
                bottom_y = bottom_trans.localPosition.y;
            }
        }

        Bounds parent_bound = NGUIMath.CalculateRelativeWidgetBounds(cur_parent);
        Vector3 temp_dra_camera_pos = cur_dragable_camera.localPosition;
        if (parent_bound.size.y < m_size_bc.y)
        {
            Bounds child_bound = NGUIMath.CalculateRelativeWidgetBounds(top_trans);
            temp_dra_camera_pos.y = top_trans.localPosition.y + child_bound.size.y / 2.0f - m_size_bc.y / 2.0f +
                                    cur_parent.localPosition.y + top_offset + child_bound.center.y;
        }
        else
        {
            // A bottom copy at -2140, 100 high and centred, with the parent at 300 and a 600 view,
            // puts the camera at -2140 - 50 + 300 + 300 = -1590, so the view's bottom at -1890
            // meets the copy's bottom.
            Bounds child_bound = NGUIMath.CalculateRelativeWidgetBounds(bottom_trans);
            temp_dra_camera_pos.y = bottom_trans.localPosition.y - child_bound.size.y / 2.0f + m_size_bc.y / 2.0f +
                                    cur_parent.localPosition.y - bottom_offest + child_bound.center.y;
        }

        cur_dragable_camera.localPosition = temp_dra_camera_pos;
        ConstrainToBounds();
    }
};
