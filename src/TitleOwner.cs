/// <summary>
/// Who holds an awarded title: a player (uid, alliance, name, the city's position, server and
/// kingdom, gender) or, for a kingdom title, a server (its id and name).
/// </summary>
public class TitleOwner
{
    public int m_uid;
    public int m_al_id;
    public string m_al_short;
    public string m_name;
    /// <summary>
    /// When the title was awarded.
    /// </summary>
    public long m_awarded_time;
    public int m_city_pos;
    public int m_sid;
    public int m_kid;
    public int m_gender;
}
