using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of pages or states of which one shows at a time: SetTab shows the tab given (by its
/// transform or name) and hides the others of the group; an empty name or null hides them all.
/// </summary>
public class TabGroup
{
    private List<Transform> m_tab_list = new List<Transform>();

    public void AddTab(Transform tab)
    {
        if (tab == null)
        {
            Debug.LogWarning("Add tab group null.");
            return;
        }
        if (!m_tab_list.Contains(tab))
        {
            m_tab_list.Add(tab);
        }
    }

    public void SetTab(Transform tab)
    {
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

    public void SetTab(string name)
    {
        Transform tab = null;
        for (int i = 0; i < m_tab_list.Count; i++)
        {
            if (m_tab_list[i] != null && m_tab_list[i].name == name)
            {
                tab = m_tab_list[i];
                break;
            }
        }
        SetTab(tab);
    }
}
