/*
 * Keeps a window of reusable map-cell GameObjects around the camera, keyed by "x,y" grid names.
 * Init works out how many cells cover half the visible area plus a margin. When the camera has
 * moved, CalCellByCamera moves cells that fell outside the window into a free pool. It then fills
 * each missing coordinate in the window with a pooled cell or a new copy of the template, and
 * queues it. UpdateMapCell then calls SetMapBlock on each queued cell's CellControl. Init must run
 * first, because it sets the camera, the template, the parent and the cell counts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
public class MapBlockCreate : MonoBehaviour 
{
	/// <summary>
	/// Local units per grid column; Init overwrites it. It is a divisor in Init, LocalPosToCoord
	/// and the centre lookups, so it must be nonzero.
	/// </summary>
	public int CellWidth = 60;
	/// <summary>
	/// Local units per grid row, used the same way as CellWidth, with rows growing downward
	/// (negative local y).
	/// </summary>
	public int CellHeight = 20;
	public Transform m_camera_trans;
	private Camera m_camera;
	public Transform m_map_block_parent;
	private GameObject m_map_block;
	/// <summary>
	/// Cells currently placed, keyed by CoordToName; each cell's GameObject name equals its key.
	/// </summary>
	private Dictionary<string, GameObject> m_map_block_hash = new Dictionary<string, GameObject>();
	/// <summary>
	/// Cells taken out of the window and waiting for reuse, keyed by their old name; they keep
	/// their old position until reused.
	/// </summary>
	private Dictionary<string, GameObject> m_free_block_hash = new Dictionary<string, GameObject>();
	private bool m_is_fortress_area;
	/// <summary>
	/// Cells placed during the latest CalCellByCamera pass; UpdateMapCell refreshes and then
	/// empties it.
	/// </summary>
	private BetterList<GameObject> m_need_change_list = new BetterList<GameObject>();
	/// <summary>
	/// Extra cells added beyond half the screen on each side of the centre.
	/// </summary>
	public int m_more_than_screen = 1;
	/// <summary>
	/// Half-width of the window in cells; the window spans 2 * x_cell_num + 1 columns.
	/// </summary>
	private int x_cell_num;
	private int y_cell_num;
	private int m_x_axis;
	private int m_y_axis;
	private string cur_block_name = "100,100";
	private float cur_cell_x;
	private float cur_cell_y;
	private GameObject cur_map_block;
	/// <summary>
	/// Camera local position at the last rebuild, used to skip passes when the camera has not
	/// moved.
	/// </summary>
	private Vector3 lastCameraPos;
	/// <summary>
	/// When m_use_valid_check is set, only coordinates accepted by MdUtil are filled and the parity
	/// filter is ignored.
	/// </summary>
	private bool m_use_parity_check;
	private bool m_use_valid_check;
	//------------------------------------------------------------------------
	public void Init(Transform cur_parent , GameObject instant_block , int cell_width , int cell_height , int more_than_screen = 1 , bool use_parity_check = false , bool use_valid_check = false)
	{
		CellWidth = cell_width;
		CellHeight = cell_height;
		m_map_block_parent = cur_parent;
		m_map_block = instant_block;
		m_more_than_screen = more_than_screen;
		m_use_parity_check = use_parity_check;
		m_use_valid_check = use_valid_check;
		// The camera is this component's own transform, so the script has to sit on the camera
		// GameObject.
		m_camera_trans = this.transform;
		m_camera = m_camera_trans.GetComponent<Camera>();
		if (m_camera_trans == null) 
		{
			print ("[world map camera err].");
		}
		UIRoot root = cur_parent.GetComponentInParent<UIRoot>();
		int outWidth = root.manualWidth;
		// Height follows the screen aspect ratio with integer division: manualWidth 1280 on a
		// 1920x1080 screen gives 720.
		int outHeight = root.manualWidth * Screen.height / Screen.width;
		// Example: width 1280, orthographicSize 1, CellWidth 60 gives ceil(21.33) = 22, then (22 +
		// 1) / 2 = 11 by integer division, plus a margin of 1 = 12.
		x_cell_num = (Mathf.CeilToInt( 1f * outWidth * m_camera.orthographicSize / CellWidth) + 1 ) / 2 + m_more_than_screen;
		y_cell_num = (Mathf.CeilToInt( 1f * outHeight * m_camera.orthographicSize / CellHeight) + 1 ) / 2 + m_more_than_screen;
	}
	//------------------------------------------------------------------------
	public Vector3 CoordToLocalPos(Vector3 camera_coordinate)
	{
		return CoordToLocalPos (camera_coordinate.x, camera_coordinate.y, camera_coordinate.z);
	}
	//------------------------------------------------------------------------
	public Vector3 CoordToLocalPos(float x, float y, float z = 0)
	{
		return new Vector3 (x * CellWidth, - y * CellHeight, z);
	}
	//------------------------------------------------------------------------
	public Coord LocalPosToCoord(Vector3 localpos)
	{
		return new Coord (){ m_x = (int)(localpos.x / CellWidth) , m_y = (int)(-localpos.y / CellHeight)};
	}
	//------------------------------------------------------------------------
	public void CalCellByCamera()
	{
		// At the origin this always rebuilds, so a first call with the camera at zero still fills
		// the window even though lastCameraPos starts at zero.
		if (m_camera_trans.localPosition != Vector3.zero 
			&& lastCameraPos == m_camera_trans.localPosition) 
		{
			return;
		}
		lastCameraPos = m_camera_trans.localPosition;
		Coord screen_center = GetScreenCenter ();
		// Both bounds are inclusive in the loops below.
		Coord left_bottom_coord = new Coord (screen_center.m_x - x_cell_num, screen_center.m_y - y_cell_num);
		Coord top_right_coord = new Coord (screen_center.m_x + x_cell_num, screen_center.m_y + y_cell_num);

		// Out-of-range cells are freed only when their CellControl agrees through CanReuse; the
		// rest stay placed even outside the window.
		foreach(var item in m_map_block_hash)
		{
			Coord coord = MapBlockCreate.NameToCoord(item.Key);
			if (coord.m_x < left_bottom_coord.m_x
				|| coord.m_x > top_right_coord.m_x
				|| coord.m_y < left_bottom_coord.m_y
				|| coord.m_y > top_right_coord.m_y) 
			{
				CellControl ctrl = item.Value.GetComponent<CellControl> ();
				if (ctrl != null && ctrl.CanReuse ()) 
				{
					m_free_block_hash.Add (item.Key, item.Value);
				}
			}
		}
		// remove from show_hash
		foreach(var item in m_free_block_hash)
		{
			// Removal runs as a separate loop because changing m_map_block_hash while enumerating
			// it would throw. Entries freed in earlier passes are skipped by the ContainsKey
			// check.
			if (m_map_block_hash.ContainsKey (item.Key)) 
			{
				m_map_block_hash.Remove (item.Key);
			}
		}

		for(int i = left_bottom_coord.m_x; i <= top_right_coord.m_x; i++)
		{
			for(int j = left_bottom_coord.m_y; j <= top_right_coord.m_y; j++)
			{
				// Parity keeps only cells where i + j is even: (3,5) is filled and (3,4) is
				// skipped.
				if ( m_use_valid_check )
				{
					if(!MdUtil.CheckCoordVaild(i , j , true))
					{
						continue;
					}
				}
				else if( m_use_parity_check && (i + j )  % 2 != 0)
				{
					continue;
				}
				string name = CoordToName(i,j);
				// Cells already placed keep their object and are not queued again.
				if(!m_map_block_hash.ContainsKey(name))
				{
					// operate one free map block
					if(m_free_block_hash.Count != 0)
					{
						// current free hash has the same name
						if(m_free_block_hash.ContainsKey( name ))
						{
							// Taking the block freed under the same name first gives a returning
							// cell back the object that last showed it.
							cur_map_block = m_free_block_hash[ name];
							m_free_block_hash.Remove(name);
						}
						else
						{// suppose has different name
							// Otherwise the first entry the enumeration yields is taken;
							// cur_map_block keeps it after the break.
							string cur_name = string.Empty;
							foreach(var item in m_free_block_hash)
							{
								cur_map_block = item.Value;
								cur_name = item.Key;
								break;
							}
							m_free_block_hash.Remove(cur_name);
						}
					}
					else
					{
						// create one new map node
						cur_map_block = GameObject.Instantiate(m_map_block) as GameObject;
						// Only new copies are initialised; reused blocks already were.
						CellControl ctrl = cur_map_block.GetComponent<CellControl>();
						if (ctrl != null)
						{
							ctrl.Init();
						}
						// Parent, layer and scale are set only at creation; reuse changes just the
						// position and the name.
						cur_map_block.transform.parent = m_map_block_parent;
						Util.SetLayer(cur_map_block , m_map_block_parent.gameObject.layer);
						cur_map_block.transform.localScale = Vector3.one;
					}
					// Example: cell (3,5) with 60x20 cells lands at (180, -100, 0).
					cur_map_block.transform.localPosition = CoordToLocalPos(i,j , 0f);
					// change its name , add it into m_map_block_hash and save into m_need_change_list
					cur_map_block.name = name;
					m_map_block_hash.Add(name , cur_map_block );
					m_need_change_list.Add(cur_map_block);
				}

			}
		}
		UpdateMapCell ();
	}
	//------------------------------------------------------------------------
	public void UpdateMapCell()
	{
		CellControl ctrl = null;
		// Caches each object's CellControl in m_ctl_dic, so GetComponent runs once per object.
		// Every queued object must carry a CellControl.
		for(int i = 0 , imax = m_need_change_list.size ; i < imax ; i++)
		{
			if(m_ctl_dic.ContainsKey(m_need_change_list[i]))
			{
				ctrl = m_ctl_dic[m_need_change_list[i]];
			}
			else
			{
				ctrl = m_need_change_list[i].GetComponent<CellControl>();
				m_ctl_dic.Add(m_need_change_list[i] , ctrl);
			}
			ctrl.SetMapBlock();
		}
		// Clearing here makes the next pass queue only cells it newly places.
		m_need_change_list.Clear();
	}
	//------------------------------------------------------------------------
	public GameObject GetCenterChild()
	{
		// Uses the shifted and clamped GetCurCameraCenter rather than the window centre; returns
		// null when that cell is not placed.
		Coord coord = GetCurCameraCenter();
		string str = CoordToName(coord.m_x , coord.m_y);
		if (m_map_block_hash.ContainsKey (str)) 
		{
			return m_map_block_hash [str];
		}
		return null;
	}
	//------------------------------------------------------------------------
	public void UpdateAllWorldMap(bool need_clear = false , bool force_refresh = false)
	{
		CellControl ctrl = null;
		// need_clear empties each cell before it is redrawn; force_refresh is passed through so
		// cells that skip unchanged content redraw anyway.
		foreach (var item in m_map_block_hash) {
			ctrl = item.Value.GetComponent<CellControl> ();
			if (ctrl != null) 
			{
				if (need_clear) 
				{
					ctrl.ClearMapBlock ();
				}
				ctrl.SetMapBlock (force_refresh);
			}
		}
	}
	//------------------------------------------------------------------------
	public void UpdateBlockList(List<string> block_list , bool force_update = false)
	{
		// Names that are not currently placed are ignored; force_update clears the cell first, but
		// SetMapBlock is called without force.
		for (int i = 0; i < block_list.Count; i++) 
		{
			if (m_map_block_hash.ContainsKey (block_list [i])) 
			{

				CellControl ctrl = m_map_block_hash[block_list[i]].GetComponent<CellControl> ();
				if (force_update) 
				{
					ctrl.ClearMapBlock ();
				}
				ctrl.SetMapBlock ();
			}
		}
	}
	//------------------------------------------------------------------------
	private Dictionary<GameObject , CellControl> m_ctl_dic = new Dictionary<GameObject, CellControl>();
	//------------------------------------------------------------------------
	public Coord GetCurCameraCenter()
	{
		return GetCameraCenter (true);
	}
	//------------------------------------------------------------------------
	static StringBuilder s_fast_coord = new StringBuilder(20);
	/// <summary>
	/// One static builder is shared by all callers, so calls must not overlap across threads.
	/// Format is "x,y": (12,-3) gives "12,-3".
	/// </summary>
	public static string CoordToName(int x , int y)
	{
		s_fast_coord.Length = 0;
		s_fast_coord.Append(x);
		s_fast_coord.Append(',');
		s_fast_coord.Append(y);
		return s_fast_coord.ToString();
	}
	//------------------------------------------------------------------------
	public static Coord NameToCoord(string name)
	{
		// Null, empty, or input that does not split into exactly two parts gives (0,0). A part
		// that fails to parse becomes 0, because TryParse writes 0 on failure: "12,abc" gives
		// (12,0).
		Coord coord = new Coord();
		if (!string.IsNullOrEmpty(name))
		{
			string[] arr = name.Split(new char[] { ',' });
			if (arr.Length == 2)
			{
				int.TryParse(arr[0],out coord.m_x);
				int.TryParse(arr[1],out coord.m_y);
			}
		}
		return coord;
	}
	//------------------------------------------------------------------------
	private Coord GetScreenCenter()
	{
		// Rounds to the nearest cell: camera (170,-95) with 60x20 cells gives x = round(2.83) = 3
		// and y = round(4.75) = 5.
		m_x_axis = Mathf.RoundToInt(m_camera_trans.localPosition.x / CellWidth);
		m_y_axis = Mathf.RoundToInt(-m_camera_trans.localPosition.y / CellHeight);
		return new Coord (m_x_axis, m_y_axis);
	}
	//------------------------------------------------------------------------
	private Coord GetCameraCenter(bool valid)
	{
		m_x_axis = Mathf.RoundToInt(m_camera_trans.localPosition.x / CellWidth);
		// Adds one row before rounding: camera y -95 gives round(5.75) = 6. With valid set, an
		// invalid cell shifts one column right without a recheck, then both axes are clamped (x to
		// 1..500, y to 1..1200).
		m_y_axis = Mathf.RoundToInt(-m_camera_trans.localPosition.y / CellHeight + 1);
		if (valid) 
		{
			if (!MdUtil.CheckCoordVaild (m_x_axis, m_y_axis, true)) {
				m_x_axis ++;
			}
			m_x_axis = Mathf.Clamp (m_x_axis, 1, 500);
			m_y_axis = Mathf.Clamp (m_y_axis, 1, 1200);
		}
		return new Coord (m_x_axis, m_y_axis);
	}
	//------------------------------------------------------------------------
	public Vector3 GetCurCameraLocalPos()
	{
		return m_camera_trans.localPosition;
	}
	//------------------------------------------------------------------------
	public void SelectCenterChild()
	{
		// Broadcasts the centre cell under the key "block"; does nothing when no cell is placed
		// there.
		GameObject block = GetCenterChild();
		if(block != null)
		{
			Hashtable tb = new Hashtable ();
			tb.Add ("block",block);
			MsgManager.Broadcast (MsgHelper.Action ("WorldMap", "action_block_click"), tb);
		}

	}
	//------------------------------------------------------------------------
	public GameObject GetBlock(Coord coord)
	{
		// Returns only placed cells; freed cells are not found.
		string name = CoordToName (coord.m_x, coord.m_y);
		if (m_map_block_hash.ContainsKey (name)) {
			return m_map_block_hash [name];
		}
		return null;
	}
	//------------------------------------------------------------------------
	public void SetIsFortressArea(bool is_fortress_area)
	{
		m_is_fortress_area = is_fortress_area;
	}
	//------------------------------------------------------------------------
}
