/*
 * Plain integer x/y pair with value and copy constructors.
 */
using UnityEngine;

public struct Coord
{
    public int m_x;
    public int m_y;

    public Coord(int x = 0, int y = 0)
    {
        m_x = x;
        m_y = y;
    }

    public Coord(Coord cur_coord)
    {
        m_x = cur_coord.m_x;
        m_y = cur_coord.m_y;
    }
}
