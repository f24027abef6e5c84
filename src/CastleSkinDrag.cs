/*
 * Turns a press, drag and release on the big skin icon into a left or right swipe. OnDrag adds up
 * each drag delta while pressed and forwards it. On release, OnPress fires one of two callbacks
 * when the horizontal movement exceeds 10 units and outweighs the vertical movement.
 */
using UnityEngine;

public class CastleSkinDrag : MonoBehaviour
{
    private Vector2 m_detla_pos;
    #region callback event
    /// 按下或者抬起的回调
    public Callback DragLeftCallback;
    public Callback DragRightCallback;
    public Callback<Vector2> OnDragCallback;
    #endregion
    //////////////////////////////////////////////////////////////////////////
    // 处理点击事件+拖动事件
    /// 按下
    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // The accumulated movement restarts at zero on each press.
            m_detla_pos = Vector2.zero;
        }
        else
        {
            if (m_detla_pos.x < 0)
            {
                // Example: a total of (-25, 8) counts as a left swipe, while (6, 1) or (-12, 20)
                // fires nothing.
                if (m_detla_pos.x < -10 && Mathf.Abs(m_detla_pos.x) > Mathf.Abs(m_detla_pos.y))
                {
                    if (DragLeftCallback != null)
                    {
                        DragLeftCallback();
                    }
                }
            }
            else
            {
                if (m_detla_pos.x > 10 && Mathf.Abs(m_detla_pos.x) > Mathf.Abs(m_detla_pos.y))
                {
                    if (DragRightCallback != null)
                    {
                        DragRightCallback();
                    }
                }
            }
        }
    }

    /// 拖拽
    private void OnDrag(Vector2 delta)
    {
        m_detla_pos += delta;
        OnDragCallback(delta);
    }

}
