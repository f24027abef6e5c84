/*
 * Adds up drag movement during one press on the big flag icon and, on release, calls the left or
 * right callback when the horizontal total is beyond 10 and larger than the vertical total; each
 * drag step is also passed to OnDragCallback.
 */
using UnityEngine;

public class AllianceFlagIconDrag : MonoBehaviour
{

    Vector2 m_detla_pos;

    public Callback DragLeftCallback;
    public Callback DragRightCallback;
    public Callback<Vector2> OnDragCallback;

    public void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            // Each new press starts from zero, so one swipe is measured from its own press.
            m_detla_pos = Vector2.zero;
        }
        else
        {
            if (m_detla_pos.x < 0)
            {
                // Examples: a total of (-25, 8) calls DragLeftCallback, (-8, 0) is under the
                // threshold, and (30, 40) is mostly vertical, so nothing is called.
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

    void OnDrag(Vector2 delta)
    {
        // The sum of all drag steps since the press is what OnPress tests on release.
        m_detla_pos += delta;
        OnDragCallback(delta);
    }
}
