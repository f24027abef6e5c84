using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps objects made from prefabs by name, to use them again instead of making new ones. Add
/// takes a prefab (or a loaded object) as the template of its name; Get hands out a free object of
/// that name, or a new copy of the template, named as the template so that Check(child.name) finds
/// it again; Return takes an object back under the pool's root (kept hidden), whatever its name.
/// </summary>
public class GameObjectPool
{
    private Transform m_root;
    private Dictionary<string, GameObject> m_template_dic = new Dictionary<string, GameObject>();
    private Dictionary<string, List<Transform>> m_free_dic = new Dictionary<string, List<Transform>>();

    /// <summary>
    /// Objects given back wait under root, which is hidden so they are not drawn.
    /// </summary>
    public void Init(Transform root)
    {
        m_root = root;
        if (m_root != null)
        {
            m_root.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Whether objects of that name can be had: a template was added for it.
    /// </summary>
    public bool Check(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }
        GameObject template;
        if (m_template_dic.TryGetValue(name, out template))
        {
            if (template != null)
            {
                return true;
            }
            // A template that was destroyed is forgotten.
            m_template_dic.Remove(name);
        }
        return false;
    }

    /// <summary>
    /// Takes obj as the template of its name; a name that has one keeps it. The template stays where
    /// it is (a loaded prefab, or an object loaded under a hidden root) and is only copied.
    /// </summary>
    public void Add(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (Check(obj.name))
        {
            return;
        }
        m_template_dic[obj.name] = obj;
    }

    /// <summary>
    /// A free object of that name, or a new copy of its template; null when the name has neither.
    /// The object is active and out of the pool's root; the caller puts it in place.
    /// </summary>
    public Transform Get(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }
        List<Transform> free_list;
        if (m_free_dic.TryGetValue(name, out free_list))
        {
            while (free_list.Count > 0)
            {
                Transform free_trans = free_list[free_list.Count - 1];
                free_list.RemoveAt(free_list.Count - 1);
                if (free_trans != null)
                {
                    free_trans.parent = null;
                    free_trans.gameObject.SetActive(true);
                    return free_trans;
                }
            }
        }
        if (!Check(name))
        {
            return null;
        }
        GameObject obj = (GameObject)Object.Instantiate(m_template_dic[name]);
        obj.name = name;
        obj.SetActive(true);
        return obj.transform;
    }

    /// <summary>
    /// Takes the object back under the root, where it is hidden. keep_active false also turns the
    /// object itself off, so that it starts over (its animations from the beginning) when it is
    /// handed out again.
    /// </summary>
    public void Return(Transform trans, bool keep_active)
    {
        if (trans == null)
        {
            return;
        }
        trans.parent = m_root;
        if (!keep_active || m_root == null)
        {
            trans.gameObject.SetActive(false);
        }
        List<Transform> free_list;
        if (!m_free_dic.TryGetValue(trans.name, out free_list))
        {
            free_list = new List<Transform>();
            m_free_dic.Add(trans.name, free_list);
        }
        if (!free_list.Contains(trans))
        {
            free_list.Add(trans);
        }
    }

    /// <summary>
    /// Forgets the name: its free objects are destroyed and its template let go (the caller unloads
    /// the prefab), so the next Check of it fails.
    /// </summary>
    public void Destory(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        List<Transform> free_list;
        if (m_free_dic.TryGetValue(name, out free_list))
        {
            for (int i = 0; i < free_list.Count; i++)
            {
                if (free_list[i] != null)
                {
                    Object.Destroy(free_list[i].gameObject);
                }
            }
            m_free_dic.Remove(name);
        }
        m_template_dic.Remove(name);
    }
}
