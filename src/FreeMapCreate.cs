using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The grid of the city map (free map). Cells are diamonds of width by height pixels laid out
/// isometrically: cell (x, y) sits at ((x - y) * width / 2, -(x + y) * height / 2), so x grows
/// toward the bottom right and y toward the bottom left. A cell id packs its coordinate as
/// x * ID_FACTOR + y (y may be negative), and id 0 is the map origin. A building of size n
/// covers the n by n cells from its anchor id toward growing x and y. As a component it also
/// builds the map's cell objects, one per cell, named by the cell id.
/// </summary>
public class FreeMapCreate : MonoBehaviour
{
    public const int ID_FACTOR = 10000;

    private Transform m_block_parent;
    private GameObject m_block;
    private int m_size;
    private int m_width = Const.FREE_MAP_WIDTH;
    private int m_height = Const.FREE_MAP_HEIGHT;
    private Dictionary<int, GameObject> m_object_dict = new Dictionary<int, GameObject>();

    #region id
    public static int CoordToId(int x, int y)
    {
        return x * ID_FACTOR + y;
    }

    public static Coord IdToCoord(int id)
    {
        // Rounding rather than truncating keeps negative y apart from x: -1 is (0, -1).
        int x = (int)Math.Round((double)id / ID_FACTOR);
        Coord coord = new Coord();
        coord.m_x = x;
        coord.m_y = id - x * ID_FACTOR;
        return coord;
    }

    /// <summary>
    /// The cells of the size by size square anchored at id, row by row.
    /// </summary>
    public static List<int> GetAllCoords(int id, int size)
    {
        Coord origin = IdToCoord(id);
        List<int> list = new List<int>();
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                list.Add(CoordToId(origin.m_x + x, origin.m_y + y));
            }
        }
        return list;
    }

    /// <summary>
    /// The cells of the square ring whose cells are layer cells away from id (the cell itself for
    /// layer 0).
    /// </summary>
    public static List<int> GetBorderCoords(int id, int layer)
    {
        Coord origin = IdToCoord(id);
        List<int> list = new List<int>();
        if (layer <= 0)
        {
            list.Add(id);
            return list;
        }
        for (int x = -layer; x <= layer; x++)
        {
            list.Add(CoordToId(origin.m_x + x, origin.m_y - layer));
            list.Add(CoordToId(origin.m_x + x, origin.m_y + layer));
        }
        for (int y = -layer + 1; y <= layer - 1; y++)
        {
            list.Add(CoordToId(origin.m_x - layer, origin.m_y + y));
            list.Add(CoordToId(origin.m_x + layer, origin.m_y + y));
        }
        return list;
    }
    #endregion

    #region position
    private static Vector3 CoordToPos(float x, float y, int width, int height)
    {
        return new Vector3((x - y) * width * 0.5f, -(x + y) * height * 0.5f, 0f);
    }

    public static Vector3 IdToPos(int id, int width, int height)
    {
        Coord coord = IdToCoord(id);
        return CoordToPos(coord.m_x, coord.m_y, width, height);
    }

    /// <summary>
    /// The id of the cell whose diamond holds the position.
    /// </summary>
    public static int PosToId(float pos_x, float pos_y, int width, int height)
    {
        float fx = pos_x / width - pos_y / height;
        float fy = -pos_x / width - pos_y / height;
        return CoordToId(Mathf.RoundToInt(fx), Mathf.RoundToInt(fy));
    }

    /// <summary>
    /// Where the arrow at one side of a size by size building anchored at id stands: just outside
    /// the middle of the side. Corner 0 is the bottom right side, 1 the bottom left, 2 the top
    /// right and 3 the top left.
    /// </summary>
    public static Vector3 GetBornPos(int id, int size, int corner)
    {
        Coord origin = IdToCoord(id);
        float middle = (size - 1) * 0.5f;
        float x = origin.m_x;
        float y = origin.m_y;
        switch (corner)
        {
            case 0:
                x += size - 0.5f;
                y += middle;
                break;
            case 1:
                x += middle;
                y += size - 0.5f;
                break;
            case 2:
                x += middle;
                y -= 0.5f;
                break;
            default:
                x -= 0.5f;
                y += middle;
                break;
        }
        return CoordToPos(x, y, Const.FREE_MAP_WIDTH, Const.FREE_MAP_HEIGHT);
    }
    #endregion

    #region cells
    public void Init(Transform block_parent, GameObject block, int size, int width, int height)
    {
        m_block_parent = block_parent;
        m_block = block;
        m_size = size;
        m_width = width;
        m_height = height;
    }

    public Vector3 IdToPos(int id)
    {
        return IdToPos(id, m_width, m_height);
    }

    public int PosToId(float pos_x, float pos_y)
    {
        return PosToId(pos_x, pos_y, m_width, m_height);
    }

    /// <summary>
    /// The position snapped to the centre of the cell it falls in.
    /// </summary>
    public Vector3 FormatLocation(float pos_x, float pos_y)
    {
        return IdToPos(PosToId(pos_x, pos_y));
    }

    public Dictionary<int, GameObject> GetObject()
    {
        return m_object_dict;
    }

    /// <summary>
    /// Makes one cell object for every cell of the map square, named by its id and placed on its
    /// cell; a cell's FreeCellControl is initialised and told to show itself.
    /// </summary>
    public void CalCell()
    {
        if (m_block == null || m_block_parent == null)
        {
            return;
        }
        List<int> id_list = GetAllCoords(0, m_size);
        for (int i = 0; i < id_list.Count; i++)
        {
            int id = id_list[i];
            GameObject cell = null;
            if (!m_object_dict.TryGetValue(id, out cell) || cell == null)
            {
                cell = GameObject.Instantiate(m_block) as GameObject;
                cell.transform.parent = m_block_parent;
                cell.transform.localScale = Vector3.one;
                Util.SetLayer(cell, m_block_parent.gameObject.layer);
                m_object_dict[id] = cell;
            }
            cell.name = id.ToString();
            cell.transform.localPosition = IdToPos(id);

            FreeCellControl ctrl = cell.GetComponent<FreeCellControl>();
            if (ctrl != null)
            {
                ctrl.Init();
                ctrl.SetMapBlock();
            }
        }
    }
    #endregion
}
