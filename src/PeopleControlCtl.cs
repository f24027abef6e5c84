using UnityEngine;

/// <summary>
/// The people that walk about the city map: they stand under one root of the map (its
/// map_people_root, hidden while the city is edited). Clear takes them all away, as when the
/// city changes age and its buildings are announced again.
/// </summary>
public class PeopleControlCtl
{
    private static Transform m_people_root;

    public static void SetParent(Transform people_root)
    {
        m_people_root = people_root;
    }

    public static void Clear()
    {
        if (m_people_root == null)
        {
            return;
        }
        while (m_people_root.childCount > 0)
        {
            Object.DestroyImmediate(m_people_root.GetChild(0).gameObject);
        }
    }
}
