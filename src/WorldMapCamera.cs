using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The camera of the world map. It stands in the local space of the map's blocks, where tile
/// (x, y) lies at (x * cell width, -y * cell height), and is kept over the map (tiles 1 to width,
/// 1 to height). A drag with one finger (or the mouse) moves it and lets it glide on; two fingers
/// zoom between camera_min_size and camera_max_size. Whenever it moves, the block layers
/// (MapBlockCreate) refill the view; once it has moved a quarter of the view from where the tiles
/// were last asked for, it asks the server for the tiles around the view again (LogicGetMapCell),
/// and it tells the main window how far the view is from the player's city.
/// The objects that the blocks draw with are pooled in m_gameobject_pool, shared by every block.
/// </summary>
public class WorldMapCamera : MonoBehaviour
{
    public static GameObjectPool m_gameobject_pool = new GameObjectPool();

    public float camera_min_size = 0.63f;
    public float camera_max_size = 0.99f;

    private float m_camera_start_size = 0.9f;
    /// <summary>
    /// The orthographic size the map opens at (and keeps while the map is not maximized); setting
    /// it sizes the camera, so the block layers set up after it cover the view.
    /// </summary>
    public float camera_start_size
    {
        get { return m_camera_start_size; }
        set
        {
            m_camera_start_size = value;
            if (GetCamera() != null)
            {
                GetCamera().orthographicSize = value;
            }
        }
    }

    public MapBlockCreate m_world_map_creat;
    public MapBlockCreate m_world_map_fortress_area;
    public MapBlockCreate m_world_map_under;
    public MapBlockCreate m_world_map_lake_under;

    /// <summary>
    /// A press that moves less than this many pixels is a tap, not a drag.
    /// </summary>
    private const float DRAG_THRESHOLD = 10f;
    /// <summary>
    /// How fast a glide slows down (per second).
    /// </summary>
    private const float GLIDE_DAMPING = 5f;
    /// <summary>
    /// A glide slower than this (local units per second) stops.
    /// </summary>
    private const float GLIDE_MIN_SPEED = 20f;

    private Camera m_camera;
    private bool m_init = false;
    private int m_map_width;
    private int m_map_height;
    private int m_cell_width = 1;
    private int m_cell_height = 1;
    private int m_map_border;

    /// <summary>
    /// Where the camera stood when the tiles around it were last asked for.
    /// </summary>
    private Vector3 m_last_local_pos;
    /// <summary>
    /// Where the camera stood the frame before, to see whether it moved and how fast.
    /// </summary>
    private Vector3 m_camera_last_pos;
    private Vector3 m_glide_speed = Vector3.zero;

    private bool m_is_pressing = false;
    private bool m_is_dragging = false;
    private Vector3 m_press_pos;
    private Vector3 m_last_mouse_pos;
    private bool m_is_pinching = false;
    private float m_pinch_begin_distance;
    private float m_pinch_begin_size;

    private Camera GetCamera()
    {
        if (m_camera == null)
        {
            m_camera = GetComponent<Camera>();
        }
        return m_camera;
    }

    void Awake()
    {
        GetCamera();
        // The pooled objects wait hidden under the camera.
        GameObject pool_root = new GameObject("gameobject_pool");
        pool_root.transform.parent = transform;
        pool_root.transform.localPosition = Vector3.zero;
        pool_root.transform.localScale = Vector3.one;
        m_gameobject_pool.Init(pool_root.transform);
    }

    /// <summary>
    /// Takes the map's size in tiles, the size of one cell in local units and how many cells past
    /// the map's edge the camera may look.
    /// </summary>
    public void InitWorldMap(int map_width, int map_height, int cell_width, int cell_height, int map_border)
    {
        m_map_width = map_width;
        m_map_height = map_height;
        m_cell_width = Mathf.Max(1, cell_width);
        m_cell_height = Mathf.Max(1, cell_height);
        m_map_border = map_border;
        m_init = true;
        CheckPosition();
        m_last_local_pos = transform.localPosition;
        SetCameraLastPos();
    }

    #region position
    /// <summary>
    /// The local position of tile (x, y).
    /// </summary>
    public Vector3 CoordToLocalPos(int x, int y)
    {
        return new Vector3(x * m_cell_width, -y * m_cell_height, transform.localPosition.z);
    }

    /// <summary>
    /// The tile under the centre of the view.
    /// </summary>
    public Coord GetCameraCoord()
    {
        Vector3 pos = transform.localPosition;
        return new Coord(Mathf.RoundToInt(pos.x / m_cell_width), Mathf.RoundToInt(-pos.y / m_cell_height));
    }

    /// <summary>
    /// The size of the view in local units: the UI's width (UIRoot's manual width) by the screen's
    /// shape, times the orthographic size, as MapBlockCreate counts its cells.
    /// </summary>
    public Vector2 GetViewSize()
    {
        int out_width = Screen.width;
        UIRoot root = null;
        if (m_world_map_creat != null && m_world_map_creat.m_map_block_parent != null)
        {
            root = m_world_map_creat.m_map_block_parent.GetComponentInParent<UIRoot>();
        }
        if (root != null)
        {
            out_width = root.manualWidth;
        }
        int out_height = Screen.width > 0 ? out_width * Screen.height / Screen.width : out_width;
        float size = GetCamera() != null ? GetCamera().orthographicSize : m_camera_start_size;
        return new Vector2(out_width * size, out_height * size);
    }

    /// <summary>
    /// Centres the view on the tile.
    /// </summary>
    public void InitCameraPos(Coord coord)
    {
        transform.DOKill(false);
        transform.localPosition = CoordToLocalPos(coord.m_x, coord.m_y);
        CheckPosition();
        SetCameraLastPos();
    }

    /// <summary>
    /// Shows the tile a quarter of the view below the centre, leaving the upper part of the view
    /// for what is opened over it (a march).
    /// </summary>
    public void InitCameraOffPos(Coord coord)
    {
        transform.DOKill(false);
        Vector3 pos = CoordToLocalPos(coord.m_x, coord.m_y);
        pos.y += GetViewSize().y / 4f;
        transform.localPosition = pos;
        CheckPosition();
        SetCameraLastPos();
    }

    /// <summary>
    /// Takes the camera's place as where it stood: a jump of the camera (to a tile, to a troop)
    /// is no motion that a glide goes on with.
    /// </summary>
    public void SetCameraLastPos()
    {
        m_camera_last_pos = transform.localPosition;
        m_glide_speed = Vector3.zero;
    }

    /// <summary>
    /// Takes pos as where the tiles were last asked for.
    /// </summary>
    public void SetLastLocalPos(Vector3 pos)
    {
        m_last_local_pos = pos;
    }

    /// <summary>
    /// Keeps the centre of the view over the map: tiles 1 to width and 1 to height, widened by the
    /// border.
    /// </summary>
    public void CheckPosition()
    {
        if (!m_init)
        {
            return;
        }
        Vector3 pos = transform.localPosition;
        float min_x = (1 - m_map_border) * m_cell_width;
        float max_x = (m_map_width + m_map_border) * m_cell_width;
        float max_y = -(1 - m_map_border) * m_cell_height;
        float min_y = -(m_map_height + m_map_border) * m_cell_height;
        pos.x = Mathf.Clamp(pos.x, min_x, max_x);
        pos.y = Mathf.Clamp(pos.y, min_y, max_y);
        if (pos != transform.localPosition)
        {
            transform.localPosition = pos;
        }
    }
    #endregion

    #region size
    /// <summary>
    /// Sizes the view by the setting "map maximized": the largest size when it is on, the start
    /// size when it is off.
    /// </summary>
    public void UpdateMaxStatus()
    {
        Camera camera = GetCamera();
        if (camera == null)
        {
            return;
        }
        bool is_max = ConfigUtil.GetBoolField(ConfigType.MAX_MAP);
        camera.orthographicSize = is_max ? camera_max_size : m_camera_start_size;
        CheckPosition();
        CalCellByCamera();
    }

    private void SetCameraSize(float size)
    {
        Camera camera = GetCamera();
        if (camera == null)
        {
            return;
        }
        camera.orthographicSize = Mathf.Clamp(size, camera_min_size, camera_max_size);
    }
    #endregion

    #region map data
    /// <summary>
    /// The tiles to ask the server for: the view and half of it again on each side, within the
    /// map, as (x1, y1, x2, y2).
    /// </summary>
    public Vector4 GetRefreshRect()
    {
        Coord center = GetCameraCoord();
        Vector2 view_size = GetViewSize();
        int half_x = Mathf.CeilToInt(view_size.x / m_cell_width) + 1;
        int half_y = Mathf.CeilToInt(view_size.y / m_cell_height) + 1;
        int x1 = Mathf.Clamp(center.m_x - half_x, 1, Mathf.Max(1, m_map_width));
        int y1 = Mathf.Clamp(center.m_y - half_y, 1, Mathf.Max(1, m_map_height));
        int x2 = Mathf.Clamp(center.m_x + half_x, 1, Mathf.Max(1, m_map_width));
        int y2 = Mathf.Clamp(center.m_y + half_y, 1, Mathf.Max(1, m_map_height));
        return new Vector4(x1, y1, x2, y2);
    }

    /// <summary>
    /// Fills the view with blocks and asks the server for the tiles around it.
    /// </summary>
    public void LogicGetMapCell()
    {
        if (!m_init)
        {
            return;
        }
        CheckPosition();
        CalCellByCamera();
        Vector4 rect = GetRefreshRect();
        MdNetParam net_param = MapModel.RequestSyncData((int)rect.x, (int)rect.y, (int)rect.z, (int)rect.w);
        NetProtocol.AsyncRequest(net_param);
        m_last_local_pos = transform.localPosition;
    }

    private void CalCellByCamera()
    {
        if (m_world_map_under != null)
        {
            m_world_map_under.CalCellByCamera();
        }
        if (m_world_map_lake_under != null)
        {
            m_world_map_lake_under.CalCellByCamera();
        }
        if (m_world_map_creat != null)
        {
            m_world_map_creat.CalCellByCamera();
        }
        if (m_world_map_fortress_area != null)
        {
            m_world_map_fortress_area.CalCellByCamera();
        }
    }

    /// <summary>
    /// Tells the main window (its arrow back home) where the view is and where the player's city
    /// is, as tiles and as local positions on the map shown.
    /// </summary>
    public void CalDistanceFromCity()
    {
        if (!m_init)
        {
            return;
        }
        Coord city_coord = CityModel.GetCurrCoord();
        float city_x = city_coord.m_x;
        float city_y = city_coord.m_y;
        // The city lies on the player's own server, which may be another block of the map shown.
        MapModel.CheckAndGetRealCoord(UserData.GetServerId(), ref city_x, ref city_y);
        Hashtable map = new Hashtable();
        map.Add("cur_pos", GetCameraCoord());
        map.Add("cur_city_pos", city_coord);
        map.Add("cur_center_local_pos", transform.localPosition);
        map.Add("cur_city_local_pos", CoordToLocalPos((int)city_x, (int)city_y));
        MsgManager.Broadcast("refresh:action_update_city_distance", map);
    }
    #endregion

    #region input
    void Update()
    {
        if (!m_init || GetCamera() == null)
        {
            return;
        }
        if (Input.touchCount >= 2)
        {
            UpdatePinch();
        }
        else
        {
            m_is_pinching = false;
            if (Input.touchCount == 1)
            {
                Touch touch = Input.GetTouch(0);
                UpdateDrag(touch.position, touch.phase == TouchPhase.Began,
                    touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled);
            }
            else
            {
                UpdateDrag(Input.mousePosition, Input.GetMouseButtonDown(0), Input.GetMouseButton(0));
            }
        }
        if (!m_is_pressing && m_glide_speed != Vector3.zero)
        {
            Glide();
        }
    }

    void LateUpdate()
    {
        if (!m_init)
        {
            return;
        }
        Vector3 pos = transform.localPosition;
        if (pos == m_camera_last_pos)
        {
            return;
        }
        if (m_is_dragging && Time.deltaTime > 0f)
        {
            m_glide_speed = (pos - m_camera_last_pos) / Time.deltaTime;
        }
        m_camera_last_pos = pos;
        CalCellByCamera();
        CalDistanceFromCity();
        Vector2 view_size = GetViewSize();
        Vector3 moved = pos - m_last_local_pos;
        if (Mathf.Abs(moved.x) > view_size.x / 4f || Mathf.Abs(moved.y) > view_size.y / 4f)
        {
            LogicGetMapCell();
        }
    }

    /// <summary>
    /// A press on a window lying over the map (an object of another layer than the map's) does not
    /// move the map.
    /// </summary>
    private bool IsPressOnMap()
    {
        GameObject pressed = UICamera.currentTouch != null ? UICamera.currentTouch.pressed : null;
        if (pressed == null)
        {
            return true;
        }
        int map_layer = gameObject.layer;
        if (m_world_map_creat != null && m_world_map_creat.m_map_block_parent != null)
        {
            map_layer = m_world_map_creat.m_map_block_parent.gameObject.layer;
        }
        return pressed.layer == map_layer;
    }

    private void UpdateDrag(Vector3 screen_pos, bool is_down, bool is_held)
    {
        if (is_down)
        {
            if (!IsPressOnMap())
            {
                return;
            }
            m_is_pressing = true;
            m_is_dragging = false;
            m_press_pos = screen_pos;
            m_last_mouse_pos = screen_pos;
            m_glide_speed = Vector3.zero;
            transform.DOKill(false);
            return;
        }
        if (!m_is_pressing)
        {
            return;
        }
        if (!is_held)
        {
            m_is_pressing = false;
            if (m_is_dragging)
            {
                m_is_dragging = false;
                if (m_glide_speed.magnitude < GLIDE_MIN_SPEED)
                {
                    m_glide_speed = Vector3.zero;
                    LogicGetMapCell();
                }
            }
            return;
        }
        if (!m_is_dragging && (screen_pos - m_press_pos).magnitude < DRAG_THRESHOLD)
        {
            return;
        }
        m_is_dragging = true;
        Vector3 delta = screen_pos - m_last_mouse_pos;
        m_last_mouse_pos = screen_pos;
        if (delta == Vector3.zero)
        {
            // A finger held still lets the map go without a glide.
            m_glide_speed = Vector3.zero;
            return;
        }
        MoveByScreenDelta(delta);
    }

    /// <summary>
    /// Moves the view with the finger: the map follows it, so the camera goes the other way.
    /// </summary>
    private void MoveByScreenDelta(Vector3 screen_delta)
    {
        if (Screen.width <= 0)
        {
            return;
        }
        float local_per_pixel = GetViewSize().x / Screen.width;
        Vector3 pos = transform.localPosition;
        pos.x -= screen_delta.x * local_per_pixel;
        pos.y -= screen_delta.y * local_per_pixel;
        transform.localPosition = pos;
        CheckPosition();
    }

    private void Glide()
    {
        float damping = Mathf.Clamp01(GLIDE_DAMPING * Time.deltaTime);
        m_glide_speed = Vector3.Lerp(m_glide_speed, Vector3.zero, damping);
        if (m_glide_speed.magnitude < GLIDE_MIN_SPEED)
        {
            m_glide_speed = Vector3.zero;
            LogicGetMapCell();
            return;
        }
        Vector3 before = transform.localPosition;
        transform.localPosition = before + m_glide_speed * Time.deltaTime;
        CheckPosition();
        // Stopped at the map's edge.
        if (transform.localPosition == before)
        {
            m_glide_speed = Vector3.zero;
            LogicGetMapCell();
        }
    }

    private void UpdatePinch()
    {
        Touch touch0 = Input.GetTouch(0);
        Touch touch1 = Input.GetTouch(1);
        float distance = (touch1.position - touch0.position).magnitude;
        if (!m_is_pinching || touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began)
        {
            m_is_pinching = true;
            m_is_pressing = false;
            m_is_dragging = false;
            m_glide_speed = Vector3.zero;
            m_pinch_begin_distance = distance;
            m_pinch_begin_size = GetCamera().orthographicSize;
            return;
        }
        if (m_pinch_begin_distance <= 0f || distance <= 0f)
        {
            return;
        }
        // Fingers apart zoom in (a smaller size), together zoom out.
        SetCameraSize(m_pinch_begin_size * m_pinch_begin_distance / distance);
        CheckPosition();
    }
    #endregion
}
