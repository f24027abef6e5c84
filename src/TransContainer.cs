using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds the widgets of a window (or any object tree) by name: container["name"] is the nearest
/// object of that name under the root (searched breadth first, inactive ones too), kept once
/// found; container[trans] wraps an object the caller already holds. Each result is a UITransform,
/// which reaches the widget's parts (text, icon, active, ...) and finds further names under it.
/// Where the object is not there the root is asked for it by Transform.Find, which on a placeholder
/// window (a prefab the game does not ship) makes a blank one.
/// </summary>
public class TransContainer
{
    private Transform m_root;
    private Dictionary<string, Transform> m_trans_dic = new Dictionary<string, Transform>();

    public TransContainer(Transform root)
    {
        m_root = root;
    }

    /// <summary>
    /// The root itself.
    /// </summary>
    public UITransform root
    {
        get
        {
            return new UITransform(m_root);
        }
    }

    /// <summary>
    /// Looks the named widgets up now, so that later lookups find them at once.
    /// </summary>
    public void Prepare(params string[] names)
    {
        if (names == null)
        {
            return;
        }
        for (int i = 0; i < names.Length; i++)
        {
            Get(names[i]);
        }
    }

    /// <summary>
    /// Forgets the widgets found so far (after the window's objects were rebuilt).
    /// </summary>
    public void Clear()
    {
        m_trans_dic.Clear();
    }

    public UITransform this[string name]
    {
        get
        {
            return new UITransform(Get(name));
        }
    }

    public UITransform this[Transform trans]
    {
        get
        {
            return new UITransform(trans);
        }
    }

    public UITransform this[GameObject go]
    {
        get
        {
            return new UITransform(go != null ? go.transform : null);
        }
    }

    private Transform Get(string name)
    {
        if (m_root == null || name == null)
        {
            return null;
        }
        Transform trans;
        if (m_trans_dic.TryGetValue(name, out trans) && trans != null && trans.IsChildOf(m_root))
        {
            return trans;
        }
        trans = UITransform.FindDeep(m_root, name);
        if (trans != null)
        {
            m_trans_dic[name] = trans;
        }
        return trans;
    }
}
