using UnityEngine;
using System.Collections;

/// <summary>
/// The camera of the city map (free map). It zooms between camera_min_size and camera_max_size
/// of orthographic size, starting at m_camera_start_size, and keeps what it shows inside the map:
/// the rectangle of the map background widget given to InitSceneCamera.
/// </summary>
public class FreeMapCamera : MonoBehaviour
{
    /// <summary>
    /// The orthographic size the city map opens at; windows that follow the map scale by it.
    /// </summary>
    public static float m_camera_start_size = 1f;
    public static float camera_max_size = 1.5f;
    public static float camera_min_size = 0.6f;

    public Camera cur_camera;

    private Transform m_map_icon_root;
    private UIWidget m_map_bounds_widget;
    private float m_scale_begin_size;

    private Camera GetCamera()
    {
        if (cur_camera == null)
        {
            cur_camera = GetComponent<Camera>();
        }
        return cur_camera;
    }

    /// <summary>
    /// Shows the birds and clouds that fly over the city, children of the camera named
    /// bird_cloud_root.
    /// </summary>
    public void InitBirdCloud()
    {
        Transform bird_cloud = transform.Find("bird_cloud_root");
        if (bird_cloud != null)
        {
            Util.SetActive(bird_cloud, true);
        }
    }

    /// <summary>
    /// Takes the map: map_icon_root holds the map's objects and free_map_root carries the map
    /// background, whose widget rectangle bounds the camera. The current orthographic size is the
    /// start size.
    /// </summary>
    public void InitSceneCamera(GameObject map_icon_root, GameObject free_map_root)
    {
        m_map_icon_root = map_icon_root != null ? map_icon_root.transform : null;
        m_map_bounds_widget = free_map_root != null ? free_map_root.GetComponent<UIWidget>() : null;
        Camera camera = GetCamera();
        if (camera != null && camera.orthographicSize > 0f)
        {
            m_camera_start_size = camera.orthographicSize;
        }
        m_scale_begin_size = m_camera_start_size;
    }

    /// <summary>
    /// Remembers the size a zoom starts from.
    /// </summary>
    public void SetScaleBegin()
    {
        Camera camera = GetCamera();
        m_scale_begin_size = camera != null ? camera.orthographicSize : m_camera_start_size;
    }

    /// <summary>
    /// Zooms to the size, kept between the smallest and the largest size, and moves the camera
    /// back inside the map if the larger view left it.
    /// </summary>
    public void SetCameraSize(float size)
    {
        Camera camera = GetCamera();
        if (camera == null)
        {
            return;
        }
        camera.orthographicSize = Mathf.Clamp(size, camera_min_size, camera_max_size);
        transform.position = ConstrainBounds(transform.position);
    }

    /// <summary>
    /// Where the camera may stand to look at pos: pos itself, moved so that the view stays inside
    /// the map.
    /// </summary>
    public Vector3 CheckCameraPosition(Vector3 pos)
    {
        return ConstrainBounds(pos);
    }

    /// <summary>
    /// The position moved so that the camera's view (half height of orthographic size, half width
    /// by the screen's aspect) stays inside the map rectangle. Without a sized map the position is
    /// kept.
    /// </summary>
    public Vector3 ConstrainBounds(Vector3 pos)
    {
        if (m_map_bounds_widget == null || m_map_bounds_widget.width <= 0 || m_map_bounds_widget.height <= 0)
        {
            return pos;
        }
        Camera camera = GetCamera();
        float half_view_height = camera != null ? camera.orthographicSize : m_camera_start_size;
        float half_view_width = half_view_height * Screen.width / Mathf.Max(1, Screen.height);

        Vector3 center = m_map_bounds_widget.transform.position;
        Vector3 scale = m_map_bounds_widget.transform.lossyScale;
        float half_map_width = m_map_bounds_widget.width * 0.5f * scale.x;
        float half_map_height = m_map_bounds_widget.height * 0.5f * scale.y;

        pos.x = ClampAxis(pos.x, center.x, half_map_width, half_view_width);
        pos.y = ClampAxis(pos.y, center.y, half_map_height, half_view_height);
        return pos;
    }

    private static float ClampAxis(float value, float center, float half_map, float half_view)
    {
        // A view wider than the map stays centred on it.
        if (half_view >= half_map)
        {
            return center;
        }
        return Mathf.Clamp(value, center - half_map + half_view, center + half_map - half_view);
    }
}
