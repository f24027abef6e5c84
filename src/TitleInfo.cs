using System.Collections.Generic;

/// <summary>
/// What a title is, apart from who holds it: its name, texts, icons, kind, display order, how long
/// an award lasts and its buffs (TitleManager.ParseTitleInfo builds one from the player or kingdom
/// title tables).
/// </summary>
public class TitleInfo
{
    public int m_id;
    public string m_name;
    public string m_desc;
    public string m_buff_desc;
    /// <summary>
    /// Icon with its background, and the bare icon the buff lists show.
    /// </summary>
    public string m_icon_name;
    public string m_no_bg_icon_name;
    public TITLE_TYPE m_type;
    /// <summary>
    /// The table's order times ten; awarded lists are kept in ascending display order.
    /// </summary>
    public int m_display_order;
    /// <summary>
    /// How long an award of this title lasts, as the table gives it.
    /// </summary>
    public int m_duration_time;
    public TITLE_EFFECT_TYPE m_effect;
    public List<BuffInfoBrief> m_buff_list;
}
