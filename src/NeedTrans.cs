/*
 * Collects the named transforms under a root once, through Util.GetAllTrans, and returns them by
 * name. An unknown name gives null, because a Hashtable miss returns null.
 */
using UnityEngine;
using System.Collections;

public class NeedTrans
{
    private Hashtable m_hash = new Hashtable();

    public NeedTrans(Transform root, string[] need_names)
    {
        Util.GetAllTrans(root, need_names, ref m_hash);
    }

    public Transform GetTrans(string name)
    {
        return (Transform)m_hash[name];
    }

    public Transform this[string name]
    {
        get { return GetTrans(name); }
    }
}
