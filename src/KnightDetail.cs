using System.Collections.Generic;

/// <summary>
/// One of the player's knights (heroes), as KnightModel parses it from the knight array and the
/// exp table.
/// </summary>
public struct KnightDetail
{
    public int m_id;
    public int m_status;
    public int m_pos_id;
    public bool m_is_assigned;
    public int m_total_exp;
    public long m_action_id;
    public int m_level;
    /// <summary>
    /// Exp gained within the current level.
    /// </summary>
    public int m_cur_exp;
    /// <summary>
    /// Exp from the current level to the next.
    /// </summary>
    public int m_level_up_exp;
    public bool m_can_level_up;
    public int m_salary;
    public string m_name;
    public string m_icon_name;
    public string m_icon_name_small;
    public List<KnightBuffBrief> m_march_buff_brief;
}
