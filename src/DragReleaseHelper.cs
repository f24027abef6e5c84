/*
 * Polls a UIDraggableCamera every fifth frame while it is being dragged. It compares the camera's
 * vertical offset with a distance threshold and calls one of four optional callbacks, for pulling
 * past the top edge or the bottom edge. Init must supply the camera first; until then Update does
 * nothing.
 */
using UnityEngine;

public class DragReleaseHelper :MonoBehaviour
{
    private UIDraggableCamera m_cur_camera;
    private int m_distance;
    private Callback m_bt_drag_cb;
    private Callback m_bt_release_cb;
    private Callback m_top_drag_cb;
    private Callback m_top_release_cb;

    public void Init(UIDraggableCamera drag_camera, Callback bt_drag_cb = null, Callback bt_release_cb = null, 
        int distance = 50, Callback top_drag_cb = null, Callback top_release_cb = null)
    {
        m_cur_camera = drag_camera;
        m_bt_drag_cb = bt_drag_cb;
        m_bt_release_cb = bt_release_cb;

        m_top_drag_cb = top_drag_cb;
        m_top_release_cb = top_release_cb;

        m_distance = distance;
    }

    private int i;
    private void Update()
    {
        // Runs the check on one frame in five. The matching callback therefore fires again on
        // every such frame for as long as the drag lasts, not once per drag.
        if (Time.frameCount % 5 == 0)
        {
            if (m_cur_camera == null)
            {
                return;
            }
            
            if (m_cur_camera.IsDraging)
            {
                Vector3 camera_bias = m_cur_camera.GetCameraOffset();

                if (camera_bias.y > 0)
                {
                    // A positive offset within the threshold counts as dragging, and one beyond it
                    // as releasing. With distance 50, y 30 calls the top drag callback and y 80
                    // calls the top release callback.
                    if (camera_bias.y - m_distance <= 0)
                    {
                        if (m_top_drag_cb != null)
                        {
                            m_top_drag_cb();
                        }
                    }
                    else if (m_top_release_cb != null)
                    {
                        m_top_release_cb();
                    }
                }
                else if (camera_bias.y < 0)
                {
                    // The negative side mirrors this. With distance 50, y -60 gives -10 < 0 and
                    // calls the bottom release callback, while y -20 calls bottom drag. An offset
                    // of exactly 0 calls nothing.
                    if (camera_bias.y + m_distance < 0)
                    {
                        if (m_bt_release_cb != null)
                        {
                            m_bt_release_cb();
                        }
                    }
                    else if (m_bt_drag_cb != null)
                    {
                        m_bt_drag_cb();
                    }
                }
            }
        }
    }
}
