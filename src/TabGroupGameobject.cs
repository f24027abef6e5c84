using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component form of TabGroup: the tabs are those it has been given, children of the object it is
/// on (as a prefab lists its tabs; a window without its prefab has its other widgets beside them).
/// SetTab shows the child given (or of that name) and hides the other tabs.
/// </summary>
public class TabGroupGameobject : MonoBehaviour
{
    private List<Transform> m_tab_list = new List<Transform>();

    public void SetTab(string name)
    {
        SetTab(string.IsNullOrEmpty(name) ? null : transform.Find(name));
    }

    /// <summary>
    /// Shows that child and hides the other tabs; null hides them all.
    /// </summary>
    public void SetTab(Transform tab)
    {
        if (tab != null && !m_tab_list.Contains(tab))
        {
            m_tab_list.Add(tab);
        }
        for (int i = 0; i < m_tab_list.Count; i++)
        {
            if (m_tab_list[i] != null && m_tab_list[i] != tab)
            {
                NGUITools.SetActive(m_tab_list[i].gameObject, false);
            }
        }
        if (tab != null)
        {
            NGUITools.SetActive(tab.gameObject, true);
        }
    }
}
