/// <summary>
/// Where an awarded title comes from: the server that grants it, the position (iron throne or
/// capital) for the titles that a position grants, and the name shown for it.
/// </summary>
public class TitleSource
{
    public int m_sid;
    public int m_pos_id;
    public string m_name;
}
