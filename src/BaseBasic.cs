/// <summary>
/// Holds a base record with value comparison operators; equality and inequality look only at m_id,
/// m_coord_id and m_name, so m_coord and m_unlock_block never affect either result.
/// </summary>
public struct BaseBasic
{
    public int m_id;
    public int m_coord_id;
    public Coord m_coord;
    public string m_name;
    public int m_unlock_block;

    public static bool operator !=(BaseBasic a, BaseBasic b)
    {
        if (a.m_id != b.m_id || a.m_coord_id != b.m_coord_id || a.m_name != b.m_name)
        {
            return true;
        }
        return false;
    }

    public static bool operator ==(BaseBasic a, BaseBasic b)
    {
        if (a.m_id == b.m_id && a.m_coord_id == b.m_coord_id && a.m_name == b.m_name)
        {
            return true;
        }
        return false;
    }
}
