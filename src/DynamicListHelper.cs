using UnityEngine;

/// <summary>
/// Put on the content root of a DynamicScrollObjList: runs the list's OnUpdate each frame, which
/// lays the rows out again while the list is dragged.
/// </summary>
public class DynamicListHelper : MonoBehaviour
{
    public DynamicScrollObjList m_cur_dynamic;

    private void Update()
    {
        if (m_cur_dynamic != null)
        {
            m_cur_dynamic.OnUpdate();
        }
    }
}
