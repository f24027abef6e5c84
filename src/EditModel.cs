using System.Collections.Generic;

/// <summary>
/// The edit of the city's layout (the Edit window over the free map). While isEdit holds, the
/// free map does not redraw from the server's city list; the player moves buildings (edit mode
/// EnumEditMode.MOVE) or picks them up (ERASE), in the whole city (edit status
/// EDIT_STATUS.FREE_EDIT) or one building alone (SINGLE_EDIT). The edit keeps the plots it has touched (a copy of each SpaceInfo), the positions of
/// the buildings picked up, how many of each decoration it has placed, and whether anything has
/// changed since the last save (hasLocalChange).
/// </summary>
public class EditModel
{
    public static bool isEdit = false;
    public static bool hasLocalChange = false;

    private static EDIT_STATUS m_edit_status = EDIT_STATUS.FREE_EDIT;
    private static EnumEditMode m_edit_mode = EnumEditMode.MOVE;
    private static List<int> m_pick_up_list = new List<int>();
    private static Dictionary<int, SpaceInfo> m_space_dic = new Dictionary<int, SpaceInfo>();
    private static Dictionary<int, int> m_decoration_use_dic = new Dictionary<int, int>();

    /// <summary>
    /// Forgets any edit (at login).
    /// </summary>
    public static void Init()
    {
        isEdit = false;
        hasLocalChange = false;
        m_edit_status = EDIT_STATUS.FREE_EDIT;
        m_edit_mode = EnumEditMode.MOVE;
        m_pick_up_list.Clear();
        m_space_dic.Clear();
        m_decoration_use_dic.Clear();
    }

    /// <summary>
    /// 0 the whole city is edited, 1 one building alone (EDIT_STATUS).
    /// </summary>
    public static int GetEditStatus()
    {
        return (int)m_edit_status;
    }

    /// <summary>
    /// 0 a tapped building is moved, 1 it is picked up (EnumEditMode).
    /// </summary>
    public static int GetEditMode()
    {
        return (int)m_edit_mode;
    }

    /// <summary>
    /// The plot at pos as the edit has it: the copy the edit keeps, else the city's own.
    /// </summary>
    public static SpaceInfo GetOneSpaceInfo(int pos)
    {
        SpaceInfo info;
        if (m_space_dic.TryGetValue(pos, out info))
        {
            return info;
        }
        return CityModel.GetOneSpaceInfo(pos);
    }

    /// <summary>
    /// Keeps a copy of the plot (in place of an earlier copy of the same plot).
    /// </summary>
    public static void AddSpaceList(SpaceInfo info)
    {
        m_space_dic[info.m_id] = info;
    }

    /// <summary>
    /// Marks the building at pos as picked up (once).
    /// </summary>
    public static void AddPickUpPos(int pos)
    {
        if (!m_pick_up_list.Contains(pos))
        {
            m_pick_up_list.Add(pos);
        }
    }

    public static void ClearPickUpList()
    {
        m_pick_up_list.Clear();
    }

    /// <summary>
    /// Counts one more decoration of that building id placed by the edit.
    /// </summary>
    public static void AddDecorationUseById(int building_id)
    {
        int count;
        m_decoration_use_dic.TryGetValue(building_id, out count);
        m_decoration_use_dic[building_id] = count + 1;
    }
}
