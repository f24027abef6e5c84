/*
 * Forwards LateUpdate each frame to the assigned InstantianObjList, and skips the call while none
 * is assigned.
 */
using UnityEngine;

public class DynamicInstantList :MonoBehaviour
{
    public InstantianObjList m_cur_dynamic;
    private void LateUpdate()
    {
        if (m_cur_dynamic != null)
        {
            m_cur_dynamic.OnUpdate();
        }
    }
}
