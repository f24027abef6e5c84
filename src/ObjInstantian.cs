using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills a parent with copies of a template item and lays them out in rows (a static list, where
/// InstantianObjList is the scrolling one). The template is the parent's first child (or the
/// prefab given), hidden and copied as needed; items given back, and the rows that the parent
/// already holds beside its template, are hidden and used again.
/// Item i stands at column i % line_num and row i / line_num, one item width and item height
/// apart, from the template's place (a height of 0 takes the template's own height).
/// The Init form with a list of Items keeps one template per item type (children named so) for
/// GopInstantiate, which lays groups of one type below each other.
/// </summary>
public class ObjInstantian
{
    /// <summary>
    /// One item type: the name of its template child, its height and width, and how many stand in
    /// a row.
    /// </summary>
    public struct Item
    {
        public string m_name;
        public float m_height;
        public int m_width;
        public int m_line_num;
    }

    public Transform cur_parent;

    private GameObject m_template;
    private Vector3 m_origin = Vector3.zero;
    private float m_item_height;
    private float m_item_width;
    private int m_line_num = 1;
    private bool m_keep_width_and_height;

    /// <summary>
    /// The items in use, in their order, and those given back.
    /// </summary>
    private List<Transform> m_use_list = new List<Transform>();
    private List<Transform> m_free_list = new List<Transform>();

    private List<Item> m_type_list = new List<Item>();
    private List<Transform> m_type_template_list = new List<Transform>();
    private Dictionary<int, List<Transform>> m_type_free_dic = new Dictionary<int, List<Transform>>();
    private List<Transform> m_type_use_list = new List<Transform>();
    private float m_gop_cursor;

    public void Init(Transform parent, float item_height = 0f, float item_width = 0f, int line_num = 1, bool keep_width_and_height = false)
    {
        Transform template = null;
        if (parent != null)
        {
            template = parent.childCount > 0 ? parent.GetChild(0) : parent.Find("item");
        }
        Init(parent, template != null ? template.gameObject : null, item_height, item_width, line_num);
        m_keep_width_and_height = keep_width_and_height;
    }

    public void Init(Transform parent, GameObject original, float item_height = 0f, float item_width = 0f, int line_num = 1)
    {
        cur_parent = parent;
        m_template = original;
        m_item_height = item_height;
        m_item_width = item_width;
        m_line_num = Mathf.Max(1, line_num);
        m_use_list.Clear();
        m_free_list.Clear();
        if (m_template == null && parent != null)
        {
            m_template = new GameObject("item");
            m_template.transform.SetParent(parent, false);
        }
        if (m_template != null && parent != null && m_template.transform.parent == parent)
        {
            m_origin = m_template.transform.localPosition;
            m_template.SetActive(false);
            // The rows that an earlier fill left beside the template are taken over, to be used again.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                if (parent.GetChild(i) != m_template.transform)
                {
                    parent.GetChild(i).gameObject.SetActive(false);
                    m_free_list.Add(parent.GetChild(i));
                }
            }
        }
        if (m_template != null && m_item_height <= 0f && !m_keep_width_and_height)
        {
            Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(m_template.transform, true);
            m_item_height = bounds.size.y;
            if (m_item_width <= 0f)
            {
                m_item_width = bounds.size.x;
            }
        }
    }

    /// <summary>
    /// One template per item type: the children of the parent with the types' names.
    /// </summary>
    public void Init(Transform parent, List<Item> item_list)
    {
        cur_parent = parent;
        m_type_list = new List<Item>(item_list);
        m_type_template_list.Clear();
        m_type_free_dic.Clear();
        m_type_use_list.Clear();
        for (int i = 0; i < m_type_list.Count; i++)
        {
            Transform template = parent.Find(m_type_list[i].m_name);
            if (template != null)
            {
                template.gameObject.SetActive(false);
            }
            m_type_template_list.Add(template);
            m_type_free_dic[i] = new List<Transform>();
        }
        // As above, the rows of each type that an earlier fill left beside its template are taken over.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            int type = TypeOf(child);
            if (type >= 0 && child != m_type_template_list[type])
            {
                child.gameObject.SetActive(false);
                m_type_free_dic[type].Add(child);
            }
        }
        m_gop_cursor = 0f;
    }

    /// <summary>
    /// Destroys every item made; the template stays, for the next fill.
    /// </summary>
    public void Clear()
    {
        DestoryAllItem();
    }

    /// <summary>
    /// Shows item_count items, in order; those past the count are given back.
    /// </summary>
    public List<Transform> Instantiate(int item_count, bool force_reset_layout = true)
    {
        List<Transform> list = new List<Transform>();
        Instantiate(item_count, ref list, force_reset_layout);
        return list;
    }

    public void Instantiate(int item_count, ref List<Transform> list, bool force_reset_layout = true)
    {
        if (list == null)
        {
            list = new List<Transform>();
        }
        list.Clear();
        while (m_use_list.Count > item_count)
        {
            ReturnItem(m_use_list[m_use_list.Count - 1], false);
        }
        while (m_use_list.Count < item_count)
        {
            if (NewItem() == null)
            {
                break;
            }
        }
        // Every item handed out bears the template's name again, as the callers put their ids in
        // front of it.
        for (int i = 0; i < m_use_list.Count; i++)
        {
            m_use_list[i].name = m_template.name;
        }
        if (force_reset_layout)
        {
            Layout();
        }
        list.AddRange(m_use_list);
    }

    /// <summary>
    /// One more item, after the others.
    /// </summary>
    public Transform AddItem()
    {
        Transform item = NewItem();
        if (item != null)
        {
            item.localPosition = ItemPos(m_use_list.Count - 1, m_item_height, m_item_width, m_line_num, 0f);
        }
        return item;
    }

    /// <summary>
    /// Hides the item and keeps it for later, back under the list's own parent; force_reset_layout
    /// closes the gap it leaves.
    /// </summary>
    public void ReturnItem(Transform item, bool force_reset_layout = false)
    {
        if (item == null || !m_use_list.Remove(item))
        {
            return;
        }
        item.gameObject.SetActive(false);
        item.SetParent(cur_parent, false);
        m_free_list.Add(item);
        if (force_reset_layout)
        {
            Layout();
        }
    }

    public void ReturnAllItem()
    {
        while (m_use_list.Count > 0)
        {
            ReturnItem(m_use_list[m_use_list.Count - 1], false);
        }
    }

    public int GetItemCount()
    {
        return m_use_list.Count;
    }

    public Transform GetItem(int index)
    {
        return index >= 0 && index < m_use_list.Count ? m_use_list[index] : null;
    }

    /// <summary>
    /// Destroys the item.
    /// </summary>
    public void DeleteItem(Transform item)
    {
        if (item == null)
        {
            return;
        }
        m_use_list.Remove(item);
        m_free_list.Remove(item);
        Object.Destroy(item.gameObject);
    }

    public void DestoryAllItem()
    {
        for (int i = 0; i < m_use_list.Count; i++)
        {
            Object.Destroy(m_use_list[i].gameObject);
        }
        for (int i = 0; i < m_free_list.Count; i++)
        {
            Object.Destroy(m_free_list[i].gameObject);
        }
        m_use_list.Clear();
        m_free_list.Clear();
        for (int i = 0; i < m_type_use_list.Count; i++)
        {
            Object.Destroy(m_type_use_list[i].gameObject);
        }
        m_type_use_list.Clear();
        foreach (List<Transform> free in m_type_free_dic.Values)
        {
            for (int i = 0; i < free.Count; i++)
            {
                Object.Destroy(free[i].gameObject);
            }
            free.Clear();
        }
    }

    /// <summary>
    /// Lays item_count items of the type obj_index below what was laid before; is_first_line
    /// starts again at the top, giving back all items of every type. The items get the layer
    /// when it is not 0. list gets the items of this group.
    /// </summary>
    public void GopInstantiate(int item_count, ref List<Transform> list, int obj_index, bool is_first_line = true, int layer = 0)
    {
        if (list == null)
        {
            list = new List<Transform>();
        }
        list.Clear();
        if (obj_index < 0 || obj_index >= m_type_list.Count || m_type_template_list[obj_index] == null)
        {
            Debug.LogError("ObjInstantian: no item type " + obj_index);
            return;
        }
        if (is_first_line)
        {
            for (int i = 0; i < m_type_use_list.Count; i++)
            {
                Transform used = m_type_use_list[i];
                used.gameObject.SetActive(false);
                int type = TypeOf(used);
                if (type >= 0)
                {
                    m_type_free_dic[type].Add(used);
                }
            }
            m_type_use_list.Clear();
            m_gop_cursor = 0f;
        }

        Item item_type = m_type_list[obj_index];
        Transform template = m_type_template_list[obj_index];
        int line_num = Mathf.Max(1, item_type.m_line_num);
        for (int i = 0; i < item_count; i++)
        {
            Transform item;
            List<Transform> free = m_type_free_dic[obj_index];
            if (free.Count > 0)
            {
                item = free[free.Count - 1];
                free.RemoveAt(free.Count - 1);
            }
            else
            {
                item = MakeCopy(template.gameObject);
            }
            item.localPosition = ItemPos(i, item_type.m_height, item_type.m_width, line_num, m_gop_cursor);
            if (layer != 0)
            {
                Util.SetLayer(item.gameObject, layer);
            }
            item.gameObject.SetActive(true);
            m_type_use_list.Add(item);
            list.Add(item);
        }
        int rows = (item_count + line_num - 1) / line_num;
        m_gop_cursor += rows * item_type.m_height;
    }

    private int TypeOf(Transform item)
    {
        for (int i = 0; i < m_type_list.Count; i++)
        {
            if (m_type_list[i].m_name == item.name)
            {
                return i;
            }
        }
        return -1;
    }

    private Transform NewItem()
    {
        Transform item;
        if (m_free_list.Count > 0)
        {
            item = m_free_list[m_free_list.Count - 1];
            m_free_list.RemoveAt(m_free_list.Count - 1);
            item.name = m_template.name;
        }
        else
        {
            if (m_template == null || cur_parent == null)
            {
                return null;
            }
            item = MakeCopy(m_template);
        }
        item.gameObject.SetActive(true);
        m_use_list.Add(item);
        return item;
    }

    private Transform MakeCopy(GameObject template)
    {
        GameObject go = (GameObject)Object.Instantiate(template);
        go.name = template.name;
        Transform item = go.transform;
        item.SetParent(cur_parent, false);
        item.localScale = template.transform.localScale;
        item.gameObject.layer = cur_parent.gameObject.layer;
        return item;
    }

    private void Layout()
    {
        for (int i = 0; i < m_use_list.Count; i++)
        {
            m_use_list[i].localPosition = ItemPos(i, m_item_height, m_item_width, m_line_num, 0f);
        }
    }

    private Vector3 ItemPos(int index, float height, float width, int line_num, float top)
    {
        return m_origin + new Vector3((index % line_num) * width, -top - (index / line_num) * height, 0f);
    }
}
