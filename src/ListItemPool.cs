/*
 * Moves the template children of a list root into a hidden sibling object and clones them back
 * into the list by name. Init moves every existing child into that pool and deactivates it.
 * AddItem copies a template into the list, and ReturnItems destroys everything in the list while
 * keeping the templates. Init must succeed first, because the other methods use both roots without
 * checking them.
 */
using UnityEngine;

public class ListItemPool
{
    Transform m_tmp_root;
    Transform m_list_root;

    public void Init(Transform list_tran)
    {
        if (list_tran == null)
        {
            Debug.LogError("Empty tran!!!");
            return;
        }

        m_list_root = list_tran;

        GameObject tmp_ob = new GameObject();
        tmp_ob.name = list_tran.name + "_list_item_pool";
        tmp_ob.transform.parent = m_list_root.parent;
        m_tmp_root = tmp_ob.transform;

        // Always takes child 0, because reparenting removes it from the list and shifts the rest
        // down.
        while (m_list_root.childCount > 0)
        {
            Transform tran = m_list_root.GetChild(0);
            tran.parent = m_tmp_root;
        }

        NGUITools.SetActive(m_tmp_root.gameObject, false);
    }

    public Transform AddItem(string name)
    {
        NGUITools.SetActive(m_tmp_root.gameObject, false);

        Transform ret = null;

        // The loop doesn't stop at a match. If several templates share a name, each one is cloned
        // into the list and only the last clone is returned.
        for (int i = 0; i < m_tmp_root.childCount; i++)
        {
            Transform tran = m_tmp_root.GetChild(i);

            if (tran.name == name)
            {
                ret = GameObject.Instantiate(tran.gameObject).transform;
                ret.parent = m_list_root;
                ret.localScale = Vector3.one;
                ret.localEulerAngles = Vector3.zero;
                // Clones come back inactive, under the list root, with unit scale and no rotation.
                NGUITools.SetActive(ret.gameObject, false);
            }
        }

        // A template the pool lacks is looked up under the list root by name, as a missing child
        // is (none there in a built prefab, whose templates all went to the pool).
        Transform found = ret == null ? m_list_root.Find(name) : null;
        if (found != null)
        {
            found.parent = m_tmp_root;
            // The found child is now in the pool, so the recursive call clones it and finds
            // nothing further to move.
            return AddItem(name);
        }

        return ret;
    }

    public void ReturnItems()
    {
        while (m_list_root.childCount > 0)
        {
            Transform tran = m_list_root.GetChild(0);
            // DestroyImmediate removes the child at once, so childCount drops on each pass. A
            // deferred Destroy would leave the count unchanged and the loop would not end.
            GameObject.DestroyImmediate(tran.gameObject);
        }
    }
}
