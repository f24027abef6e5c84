/// <summary>
/// A building's id, level, m_own value and name, and whether it is shown without a level.
/// </summary>
public struct BuildingAbout {
    public int m_id;
    public int m_level;
    public int m_own;
    public string m_name;
    public bool m_without_level;
}
