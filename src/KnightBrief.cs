/// <summary>
/// A knight as shown beside troops: who, which level, its icons (KnightModel.GetKnightBrief). A
/// class: a march without a knight may hold none (null).
/// </summary>
public class KnightBrief
{
    public int m_id;
    public string m_name;
    public int m_level;
    public string m_icon_name;
    public string m_icon_name_small;
    public int m_skin_id;
}
