/*
 * A camera controller for the dragon scene. Init must run first. It sets up culling and raycast
 * masks, builds the UI layer mask, finds the scene root by its name suffix and resets the scene,
 * and it sets m_init only when a plugin name is found. Update handles touch input on Android and
 * iPhone and mouse input elsewhere. A press that lands on the UI blocks 3D handling until release,
 * scene hits are broadcast to DragonScene as action_touch_scene, and horizontal drags broadcast
 * turn messages. Two-finger pinches or right-button drags scale the camera distance. LateUpdate
 * eases the distance back into a band unless a drag is in progress, and no camera movement happens
 * before HasFlyInScene.
 */
using UnityEngine;
using System.Collections;

public class DragonSceneCamera : MonoBehaviour
{
    /// <summary>
    /// Layer indices; the masks below shift 1 by these, giving 1&lt;&lt;11 = 2048 and 1&lt;&lt;12 =
    /// 4096.
    /// </summary>
    private static int DRAGON_SCENE_LAYER = 11;
    private static int DRAGON_MODEL_LAYER = 12;

    /// <summary>
    /// The Lerp factor per second in LateUpdate. At 10 with a 0.02 s frame, each frame closes one
    /// fifth of the gap.
    /// </summary>
    public static float s_camera_speed = 10.0f;

    private Transform m_dragon = null; 

    private Vector2 totalDelta;
    private float totalTime;
    /// <summary>
    /// Static, so it is shared by every instance. It is true while two fingers or the right button
    /// are scaling, which suspends the LateUpdate correction and rebases rotation.
    /// </summary>
    private static bool m_last_click_drag = false;
    public float touchClickThreshold = 32.0f;
    public float touchClickTimehold = 0.2f; 
    /// <summary>
    /// Set when a press lands on a UI layer. It blocks all 3D handling until the touches end or the
    /// mouse is released.
    /// </summary>
    private bool m_last_click_on_ui = false;

    /// <summary>
    /// SetCamera does nothing until this is true. Init clears it and HasFlyInScene sets it.
    /// </summary>
    public bool m_has_fly_in = false;
    public float m_camera_dragon_offsetx=0;
    public float m_camera_dragon_offsetz= 0;
    public float m_tan=0;

    private Camera m_ui_camera = null;
    private bool m_can_operate = false;
    private Touch m_touch;
    private Ray m_ray;
    private RaycastHit m_hit;
    private Vector3 m_last_screen_pos;
    private Vector3 m_screen_pos;
    private Vector3 m_hit_pos;
    private bool m_left_rotate = false;
    private bool m_right_rotate = false;
    private Vector2 m_scale_touch_pos1;
    private Vector2 m_scale_touch_pos2;
    private Vector2 m_begin_pos;
    private Vector2 m_moving_pos;
    private float m_last_distance;
    private float m_begin_distance;
    /// <summary>
    /// Records whether the press hit something other than DragonPlane. A release on the plane
    /// broadcasts only when this is false, so a press on the dragon does not also count as a plane
    /// tap.
    /// </summary>
    private bool m_touch_dragon = false;

    void Update()
    {
        // Init must have succeeded, SetCanOperate(true) must have been called, and a UI camera
        // must exist.
        if (!m_init || !m_can_operate || m_ui_camera == null)
        {
            return;
        }


        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount != 0)
            {
                // Only a touch that begins on the UI sets the on-UI flag. The flag is cleared only
                // when no touches remain.
                m_touch = Input.GetTouch(0);
                if (m_touch.phase == TouchPhase.Began&&m_ui_camera!=null)
                {
                    m_ray = m_ui_camera.ScreenPointToRay(m_touch.position);
                    if (Physics.Raycast(m_ray, out m_hit, float.PositiveInfinity, m_ui_mask))
                    {
                        m_last_click_drag = false;
                        m_last_click_on_ui = true;
                    }
                }
            }
            else
            {
                m_last_click_on_ui = false;
            }
            if (m_last_click_on_ui) return;        //点击时穿透UI屏蔽3D控制
            if (Input.touchCount == 1)
            {
                
                m_touch = Input.GetTouch(0);
                if (m_touch.phase == TouchPhase.Began)
                {
                    m_ray = m_dragon_camera.ScreenPointToRay(m_touch.position);
                    if (Physics.Raycast(m_ray, out m_hit, float.PositiveInfinity, m_camera_mask))
                    {
                        // Non-plane hits are reported on press. Plane hits are held back and
                        // reported on release.
                        if (m_hit.transform.name != "DragonPlane")
                        {
                            Hashtable param = new Hashtable();
                            param.Add("trans", m_hit.collider.transform);
                            param.Add("hit_pos", m_hit.point);
                            MsgManager.Broadcast(MsgHelper.Action("DragonScene", "action_touch_scene"), param);
                            
                            m_touch_dragon = true;
                        }
                        else
                        {
                            m_touch_dragon = false;
                        }
                    }
                    // The press point stays the base for CheckRotate and is not updated on each
                    // move, so every rotation is measured from where the finger went down.
                    m_last_screen_pos = m_touch.position;
                }
                else if (m_touch.phase == TouchPhase.Moved)
                {
                    m_screen_pos = m_touch.position;
                    CheckRotate();
                    // While scaling with two fingers, the base moves with the finger and the
                    // rotate flags are cleared, so switching back to one finger does not turn the
                    // dragon.
                    if (m_last_click_drag)
                    {
                        m_last_screen_pos = m_screen_pos;
                        m_left_rotate = false;
                        m_right_rotate = false;
                    }
                }
                else if (m_touch.phase == TouchPhase.Ended)
                {
                    // A release over the UI returns early, skipping both the plane report and the
                    // reset of the drag flag.
                    if (m_ui_camera != null)
                    {
                        m_ray = m_ui_camera.ScreenPointToRay(m_touch.position);
                        if (Physics.Raycast(m_ray, out m_hit, float.PositiveInfinity, m_ui_mask))
                        {
                            return;
                        }
                    }
                    m_ray = m_dragon_camera.ScreenPointToRay(m_touch.position);
                    if (Physics.Raycast(m_ray, out m_hit, float.PositiveInfinity, m_camera_mask))
                    {
                        if (m_hit.transform.name == "DragonPlane" && !m_touch_dragon)
                        {
                            m_hit_pos = m_hit.point;
                            Hashtable param = new Hashtable();
                            param.Add("trans", m_hit.collider.transform);
                            param.Add("hit_pos", m_hit.point);
                            MsgManager.Broadcast(MsgHelper.Action("DragonScene", "action_touch_scene"), param);
                        }
                    }

                    //看上去手指up事件完成后仍在一瞬间保持之前的rotate决议而带来一些不应该的移动视角效果出现
                    if (m_last_click_drag)
                    {
                        m_last_click_drag = false;
                    }
                }
            }
            if (Input.touchCount == 2)
            {
                // Two touches always count as a drag, which holds off the distance correction in
                // LateUpdate.
                m_last_click_drag = true;
                // When either finger begins, the starting distance and the vector between the
                // fingers become the baseline for ScaleAndMoveCamera.
                if (Input.GetTouch(1).phase == TouchPhase.Began || Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    m_scale_touch_pos1 = Input.GetTouch(0).position;
                    m_scale_touch_pos2 = Input.GetTouch(1).position;

                    m_begin_distance = CameraAndDragonDis();
                    m_begin_pos = m_scale_touch_pos2 - m_scale_touch_pos1;
                }
                if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    m_scale_touch_pos1 = Input.GetTouch(0).position;
                    m_scale_touch_pos2 = Input.GetTouch(1).position;

                    m_moving_pos = m_scale_touch_pos2 - m_scale_touch_pos1;

                    ScaleAndMoveCamera();
                }
            }
            else
            {
                // Any touch count other than two ends the scaling state.
                m_last_click_drag = false;
            }
        }
        else
        {
            // On desktop, either button pressed over the UI marks the press as on-UI.
            if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                if (m_ui_camera != null)
                {
                    m_ray = m_ui_camera.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(m_ray, out m_hit, float.PositiveInfinity, m_ui_mask))
                    {
                        m_last_click_drag = false;
                        m_last_click_on_ui = true;
                    }
                }
            }
            // Releasing either button clears the flag. The frame still returns if the cursor is
            // over the UI or the press began on it.
            if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
            {
                bool was_on_ui = m_last_click_on_ui;
                m_last_click_on_ui = false;

                m_ray = m_ui_camera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(m_ray, out m_hit, float.PositiveInfinity, m_ui_mask))
                {
                    Debug.Log("hit on ui:" + m_hit.collider.gameObject.name);
                    return;
                }
                if (was_on_ui) return;
                


            }
            if (m_last_click_on_ui) return;        //点击时穿透UI屏蔽3D控制

            if (Input.GetMouseButtonDown(0))
            {
                m_ray = m_dragon_camera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(m_ray, out m_hit, float.PositiveInfinity, m_camera_mask))
                {
                    if (m_hit.transform.name != "DragonPlane")
                    {
                        Hashtable param = new Hashtable();
                        param.Add("trans", m_hit.collider.transform);
                        param.Add("hit_pos", m_hit.point);
                        MsgManager.Broadcast(MsgHelper.Action("DragonScene", "action_touch_scene"), param);
                        m_touch_dragon = true;
                    }
                    else
                    {
                        m_touch_dragon = false;
                    }
                }
                m_last_screen_pos = Input.mousePosition;
            }
            // While the left button is held, rotation is checked every frame against the press
            // position.
            if (Input.GetMouseButton(0))
            {
                m_screen_pos = Input.mousePosition;
                CheckRotate();
            }
            if (Input.GetMouseButtonUp(0))
            {
                m_ray = m_dragon_camera.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(m_ray, out m_hit, float.PositiveInfinity, m_camera_mask))
                {
                    if (m_hit.transform.name == "DragonPlane" && !m_touch_dragon)
                    {
                        m_hit_pos = m_hit.point;
                        Hashtable param = new Hashtable();
                        param.Add("trans", m_hit.collider.transform);
                        param.Add("hit_pos", m_hit.point);
                        MsgManager.Broadcast(MsgHelper.Action("DragonScene", "action_touch_scene"), param);
                    }
                }
            }
            // The right button imitates a pinch with one end fixed at the screen origin, so the
            // baseline vector is the mouse position itself. Moving the cursor away from the
            // bottom-left corner makes the target distance shorter.
            if (Input.GetMouseButtonDown(1))
            {
                m_scale_touch_pos1 = Vector2.zero;
                m_scale_touch_pos2 = Input.mousePosition;

                m_begin_distance = CameraAndDragonDis();
                m_begin_pos = m_scale_touch_pos2 - m_scale_touch_pos1;
            }
            else if (Input.GetMouseButtonUp(1))
            {
                // On release, a last scale is applied and the drag state ends.
                m_last_click_drag = false;
                m_scale_touch_pos2 = Input.mousePosition;
                m_moving_pos = m_scale_touch_pos2 - m_scale_touch_pos1;
                ScaleAndMoveCamera();
                

            }
            else if (Input.GetMouseButton(1))
            {
                m_last_click_drag = true;
               m_scale_touch_pos2 = Input.mousePosition;

                m_moving_pos = m_scale_touch_pos2 - m_scale_touch_pos1;
                ScaleAndMoveCamera();
            }
        }

    }

    private int m_dragon_status;

    public void SetDragonStatus(int status)
    {
        m_dragon_status = status;
    }


    private LayerMask eventReceiverMask = 1 << DRAGON_SCENE_LAYER;
    private LayerMask DragonModelMask = 1 << DRAGON_MODEL_LAYER;

    private float m_min_distance = 75.0f;
    private float m_max_distance = 110.0f;
    private void LateUpdate()
    {
        if (!m_init)
        {
            return;
        }
        if (m_last_click_drag) return;
        float curr_dis = CameraAndDragonDis();
        float speed = curr_dis;
        // In status 2 the distance is pulled straight to the nearest bound of 75 to 110. The other
        // branches use 0.5 margins and only act when no pinch or right-button drag is active. For
        // example, curr 70 with factor 0.2 gives Lerp(70, 75.5) = 71.1, and SetCamera(-1.1) moves
        // the camera 1.1 further away.
        if (m_dragon_status == 2)//詠嘆狀態距離基本不變
        {
            if (curr_dis < m_min_distance)
            {
                speed = Mathf.Lerp(curr_dis, m_min_distance, s_camera_speed * Time.deltaTime);
            }
            else if (curr_dis > m_max_distance)
            {
                speed = Mathf.Lerp(curr_dis, m_max_distance, s_camera_speed * Time.deltaTime);
            }
        }else if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount < 2 && curr_dis < m_min_distance - 0.5f)
            {
                speed = Mathf.Lerp(curr_dis, m_min_distance + 0.5f, s_camera_speed * Time.deltaTime);

            }
            if (Input.touchCount < 2 && curr_dis > m_max_distance + 0.5f)
            {
                speed = Mathf.Lerp(curr_dis, m_max_distance-0.5f, s_camera_speed * Time.deltaTime);
            }
        }
        else
        {
            if (!Input.GetMouseButton(1) && curr_dis < m_min_distance - 0.5f)
            {
                speed = Mathf.Lerp(curr_dis, m_min_distance + 0.5f, s_camera_speed * Time.deltaTime);

            }
            if (!Input.GetMouseButton(1) && curr_dis > m_max_distance + 0.5f)
            {
                speed = Mathf.Lerp(curr_dis, m_max_distance - 0.5f, s_camera_speed * Time.deltaTime);
            }
        }

        // Inside the band, speed equals curr_dis, so this passes 0. z then stays put while x is
        // still snapped to the dragon plus its offset.
        SetCamera(curr_dis - speed);     
    }


    private Vector3 m_moved_value = Vector3.zero;
    private void CheckRotate()
    {
        // The delta is measured from the press position, so a drag held past the threshold sends a
        // turn message on every frame it is checked.
        m_moved_value = m_screen_pos - m_last_screen_pos;
        m_left_rotate = false;
        m_right_rotate = false;
        // Integer division sets the threshold; a 1080-pixel-wide screen needs a horizontal move of
        // more than 54 pixels.
        if (Mathf.Abs(m_moved_value.x) > Screen.width / 20)
        {
            if (m_moved_value.x < 0)
            {
                m_left_rotate = true;
                // Turn messages go out only in status 1, but the rotate flags are set in every
                // status.
                if (m_dragon_status == 1)
                {
                    Hashtable param = new Hashtable();
                    MsgManager.Broadcast(MsgHelper.Action("DragonScene", "action_turn_left"), param);
                }
            }
            else if (m_moved_value.x > 0)
            {
                m_right_rotate = true;
                if (m_dragon_status == 1)
                {
                    Hashtable param = new Hashtable();
                    MsgManager.Broadcast(MsgHelper.Action("DragonScene", "action_turn_right"), param);
                }
            }
        }
    }

    private void ScaleAndMoveCamera()
    {
        //--scale
        float dis = m_begin_pos.magnitude / m_moving_pos.magnitude * m_begin_distance;

        if (dis < m_min_distance * 0.8f)
        {
            dis = m_min_distance * 0.8f;
        }
        else if (dis > m_max_distance * 1.2f)
        {
            dis = m_max_distance * 1.2f;
        }

        // Passing current minus target makes SetCamera leave the camera exactly at the target
        // distance from the dragon.
        SetCamera(CameraAndDragonDis() - dis);
    }

    private Transform cur_tran = null;
    private Camera m_dragon_camera = null;

    private bool m_init = false;
    private float cur_max_length = 0;
    private Transform m_scene_root = null;
    private string m_scene_plugin = null;
    public void Init(Transform root_plane,Transform dragon_root)
    {
        cur_tran = this.transform;
        m_dragon = dragon_root;
        m_has_fly_in = false;


        if (m_dragon_camera == null)
        {
            // Uses the Camera on this same GameObject the first time only.
            m_dragon_camera = this.GetComponent<Camera>();
        }
        cur_max_length = Mathf.Sqrt(1331200f);
        // The camera renders only the scene and model layers, and its raycasts use the same two
        // layers.
        m_dragon_camera.cullingMask = (int)eventReceiverMask;
        m_dragon_camera.cullingMask |= (int)DragonModelMask;
        m_camera_mask = (int)eventReceiverMask | (int)DragonModelMask;

        m_ui_camera = UICameraManeger.GetInstance().GetUICamera();
        // Sets one bit for each UI camera layer from CAMERA_BEGIN_LAYER up to, but not including,
        // CAMERA_END_LAYER.
        for (int i = UICameraManeger.CAMERA_BEGIN_LAYER; i < UICameraManeger.CAMERA_END_LAYER; i++)
        {
            m_ui_mask = (1 << i) | m_ui_mask;
        }

        // Walks up the parents to the first one whose name ends with SCENE_END and keeps that name
        // without the suffix. If none is found, m_scene_root ends up null and m_init stays false.
        m_scene_root = cur_tran;
        while (m_scene_root != null)
        {
            if (m_scene_root.name.EndsWith(SceneManager.SCENE_END))
            {
                m_scene_plugin = m_scene_root.name.Replace(SceneManager.SCENE_END, string.Empty);
                break;
            }
            m_scene_root = m_scene_root.parent;
        }
        // This runs even when no plugin was found. Its SetCamera call has no effect because
        // m_has_fly_in was just cleared.
        ResetSceneData();

        if (string.IsNullOrEmpty(m_scene_plugin))
        {
            Debuger.LogError("[InitSceneCamera error.] plugin empty.");
            return;
        }

        m_init = true;
    }
    
    public void ResetSceneData()
    {
        SetDragonStatus(1);
        m_dragon.position = Vector3.zero;
        // Passes the band midpoint, (75 + 110) / 2 = 92.5, to SetCamera, which shifts z by that
        // amount rather than setting the distance. It does this only once flown in.
        SetCamera((m_min_distance + m_max_distance) / 2);
        m_tan= Mathf.Sin(this.transform.localEulerAngles.x);
    }


    public void HasFlyInScene()
    {
        m_has_fly_in = true;
        // Moves the camera under the scene root and records its x and z offsets from the dragon.
        // SetCamera uses the x offset to keep following the dragon.
        this.transform.parent = m_scene_root;
        m_camera_dragon_offsetx = this.transform.localPosition.x - m_dragon.localPosition.x;
        m_camera_dragon_offsetz = this.transform.localPosition.z - m_dragon.localPosition.z;
    }

    public void SetCanOperate(bool can_operate)
    {
        m_can_operate = can_operate;
    }

    private float CameraAndDragonDis()
    {
        // A signed z difference, camera minus dragon, which is also cached in m_last_distance.
        m_last_distance = cur_tran.localPosition.z - m_dragon.localPosition.z;
        return m_last_distance;
    }

    private int m_camera_mask;
    private int m_ui_mask = 0;

    private void SetCamera(float distance)
    {
        if (!m_has_fly_in)
            return;
        // x follows the dragon plus the recorded offset, y is kept, and z moves back by distance;
        // a negative value moves it forward.
        cur_tran.localPosition = new Vector3(m_dragon.localPosition.x + m_camera_dragon_offsetx, this.transform.localPosition.y, this.transform.localPosition.z - distance);
        m_last_distance = cur_tran.localPosition.z - m_dragon.localPosition.z;
    }
}
