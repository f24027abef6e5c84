using System.Collections.Generic;

/// <summary>
/// A post that a knight can be assigned to: its name and description, whether a knight holds it
/// (and which), and the buffs the holder gives at his level (KnightModel.GetKnightPosition).
/// </summary>
public struct KnightPosition
{
    public int m_id;
    public string m_name;
    public string m_desc;
    public bool m_is_assigned;
    public KnightDetail m_assigned_knight_detail;
    public List<KnightBuffBrief> m_buff_list;
}
