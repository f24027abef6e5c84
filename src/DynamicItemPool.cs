using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rows of a DynamicScrollObjList that are not in view, kept by name for reuse. Rows given
/// back (AddItem) are hidden by SetActive at the end of a layout pass, so a row taken again in the
/// same pass does not blink; GetItem takes a kept row of that name, or makes one from the first
/// row of that name that the pool has seen (the template, which it never hands out itself).
/// </summary>
public class DynamicItemPool
{
    private Transform m_root;
    private Dictionary<string, List<Transform>> m_pool_dic = new Dictionary<string, List<Transform>>();
    private Dictionary<string, Transform> m_template_dic = new Dictionary<string, Transform>();

    public void Init(Transform root)
    {
        m_root = root;
        Clear();
        m_template_dic.Clear();
    }

    /// <summary>
    /// Gives a row back; hide_now hides it at once (the rows found under the root at the start).
    /// </summary>
    public void AddItem(Transform item, bool hide_now = false)
    {
        if (item == null)
        {
            return;
        }
        if (!m_template_dic.ContainsKey(item.name))
        {
            m_template_dic.Add(item.name, item);
        }
        List<Transform> list;
        if (!m_pool_dic.TryGetValue(item.name, out list))
        {
            list = new List<Transform>();
            m_pool_dic.Add(item.name, list);
        }
        if (!list.Contains(item))
        {
            list.Add(item);
        }
        if (hide_now)
        {
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// A row of that name, shown.
    /// </summary>
    public Transform GetItem(string name)
    {
        List<Transform> list;
        Transform item = null;
        Transform template;
        if (m_pool_dic.TryGetValue(name, out list))
        {
            while (list.Count > 0 && item == null)
            {
                item = list[list.Count - 1];
                list.RemoveAt(list.Count - 1);
                // The template stays undrawn: a row copied from a drawn one keeps its states.
                if (m_template_dic.TryGetValue(name, out template) && item == template)
                {
                    item = null;
                }
            }
        }
        if (item == null)
        {
            if (m_template_dic.TryGetValue(name, out template) && template != null)
            {
                GameObject go = (GameObject)Object.Instantiate(template.gameObject);
                item = go.transform;
            }
            else if ((template = m_root.Find(name)) != null)
            {
                // The root's own row of that name, as its prefab holds the templates (a window
                // without its prefab makes it on demand): kept hidden as the template.
                AddItem(template, true);
                m_pool_dic[name].Remove(template);
                item = ((GameObject)Object.Instantiate(template.gameObject)).transform;
            }
            else
            {
                item = new GameObject(name).transform;
            }
            item.name = name;
            item.SetParent(m_root, false);
            item.localScale = Vector3.one;
        }
        item.gameObject.SetActive(true);
        return item;
    }

    /// <summary>
    /// Hides the rows that are in the pool.
    /// </summary>
    public void SetActive()
    {
        foreach (List<Transform> list in m_pool_dic.Values)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i].gameObject.activeSelf)
                {
                    list[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Forgets the kept rows (they stay where they are); the row templates stay known.
    /// </summary>
    public void Clear()
    {
        m_pool_dic.Clear();
    }
}
