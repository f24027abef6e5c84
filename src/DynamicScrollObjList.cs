using System.Collections.Generic;
using UnityEngine;

public partial class DynamicScrollObjList
{
	/// <summary>
	/// Compared against the integer m_offset_direction by the press-release handler in Init and by
	/// OnUpdate; none (2) matches neither branch, so no offset callback fires.
	/// </summary>
	public enum OffsetDirection
	{
		Down = 0,
		Up = 1,
		none = 2
	}

	public enum ScrollDirection
	{
		Horizontal = 0,
		Vertical = 1
	}

	/// <summary>
	/// Called with a transform taken from the pool and the list index it now shows, so the caller
	/// fills in that row's content; InitItem calls it once when an index first gets a transform,
	/// and RefreshItem and RefreshAll call it again for rows that are already live.
	/// </summary>
	public delegate void SetItemValueDelegate(Transform trans,int item_idx);


    /// <summary>
    /// Rows per line in the vertical layout without blocks: an index divisible by this number
    /// starts a new line and the others sit right of the previous row, so with 3, indices 0-2 share
    /// a line and 3 starts the next. It must be at least 1, since the layout takes idx %
    /// m_column_num.
    /// </summary>
    public int m_column_num=1;
    public int m_row_num=1;

	
	public Transform m_content_root;	
	public Transform m_scrollview_panel;
	/// <summary>
	/// Sign multiplied into the half view size to get the window edge on the side where index 0
	/// lies (UPPER) and on the far side (LOWER): +1 and -1 for vertical, -1 and +1 for horizontal,
	/// so the vertical window is read downward from the top and the horizontal one rightward from
	/// the left.
	/// </summary>
	private int UPPER_DIRECTION;
	private int LOWER_DIRECTION;
	private List<Transform> m_debug_transform_list = new List<Transform>();
	public bool m_is_debug;
	/// <summary>
	/// Holds rows that are not on screen; GetItem takes a template name, so each index asks for the
	/// kind of row its entry in m_trans_name_list names.
	/// </summary>
	private DynamicItemPool m_item_pool = new DynamicItemPool();
	
	/// <summary>
	/// Measured bounds per index, filled in index order and reused so each row is measured once;
	/// cleared or trimmed when a new list is set, since a new list may put different rows at the
	/// same indices.
	/// </summary>
	private List<Bounds> m_item_bounds_list = new List<Bounds>();	
	/// <summary>
	/// Place computed for each index by the last layout walk; GetItemPosByIdx reads it when it
	/// already reaches the index instead of walking the list again.
	/// </summary>
	private List<Vector3> m_item_pos_list = new List<Vector3>();	
	/// <summary>
	/// Kept parallel to m_item_bounds_list: the UIAlignInfo object of each row, whose UI name,
	/// paired with the previous row's as "previous-current", looks up extra vertical spacing in
	/// UIAlignInfo.GetUpDownInfo.
	/// </summary>
	private List<Transform> m_name_trans_list = new List<Transform>();
	
	
	/// <summary>
	/// Index to live transform for every row currently shown; ReCycleItem removes the entry when
	/// the transform goes back to the pool.
	/// </summary>
	private Dictionary<int,Transform> m_item_idx_trans_map = new Dictionary<int, Transform>();

	private SetItemValueDelegate SetItemValue;
	
	private Callback m_cb_in_offset; // draggable camera离开边界时的回调函数 比如刷新排行等
	private Callback m_cb_out_offset; // draggable camera 再次回到边界时的回调函数 暂停无缝刷新
	private Callback m_cb_refresh; // 最边缘刷新的回调函数
	private Callback m_after_update_pos;  // 更新位置完成之后的回调函数
	private int m_offset_direction; // 达到极限的方向  0向下 1向上 2无方向
	private int m_offset_distance; // 超出可视域内boundary的距离
	

	/// <summary>
	/// Camera position relative to the content root at the end of the last walk; OnUpdate lays the
	/// list out again only when the camera has moved more than 0.1 from it.
	/// </summary>
	private Vector3 m_last_camera_pos = Vector3.zero;
	/// <summary>
	/// Smallest index shown by the last walk, reset to int.MaxValue at the start of each walk; a
	/// later list change with neither re_position nor reset_bound keeps the bounds cached for the
	/// indices before it.
	/// </summary>
	private int m_first_idx;
	/// <summary>
	/// Top-left view corner relative to the content root; its x is the left edge where horizontal
	/// layout and block lines start, its y the top where plain vertical walks start.
	/// </summary>
	private Vector3 m_start_up_bound = Vector3.zero;
	/// <summary>
	/// Content root minus the bottom-right corner; reverse-order layout starts at its negated y,
	/// the bottom of the view in content space.
	/// </summary>
	private Vector3 m_start_bottom_bound = Vector3.zero;


	/// <summary>
	/// Lays out and shows or recycles one index, advancing the running edge and last place through
	/// the ref parameters; returning true tells SetItemListByCameraPos that nothing past this index
	/// can be in the window.
	/// </summary>
	public delegate bool SetItemValueInCameraViewportDelegate(int idx, ref float last_item_lower_boundary, ref Vector3 last_pos, float upper_boundary, float lower_boundary);
	private SetItemValueInCameraViewportDelegate SetItemValueInCameraViewport;

	// 可支持的item的最大数量
	private int m_max_item_num;

	private Transform m_draggable_camera_tran;
	private UIDraggableCamera m_draggable_camera;
	public ScrollDirection m_scrollview_direction = ScrollDirection.Vertical;

	
	/// <summary>
	/// Empty objects under the panel marking the view corners; CreateCamera makes them only when
	/// the panel carries a BoxCollider, and ViewSize, CenterLocalPos and every layout walk read
	/// them.
	/// </summary>
	private GameObject m_top_left;
	private GameObject m_bottom_right;
	/// <summary>
	/// Refreshed from ViewSize at the start of each walk; block layout wraps a line when a row
	/// would pass its x.
	/// </summary>
	private Vector3 m_view_size;

	// 动态元素总共的个数
	private int m_max_dynamic_idx;
	private CameraQueueObj m_cur_queue_obj;
	string dragable_camera_prefab = "prefab/ui/scroll_view_camera_tmp";
	/// <summary>
	/// When set, vertical layout groups indices into blocks that wrap rows by the view width
	/// instead of using m_column_num; null selects the plain column layout.
	/// </summary>
	private List<BlockParam> m_block_param_list;



	private float m_lowest_boundary;
	private float m_uppest_boundary;
	private List<string> m_trans_name_list;
	/// <summary>
	/// Farthest edges the layout has reached in content space: m_lower_boundary is the lowest y for
	/// plain vertical lists and the rightmost x for horizontal ones, m_upper_boundary the highest y
	/// for reverse-order lists. Setting a list resets the one in use to float.MaxValue or
	/// float.MinValue so the first row placed replaces it; LookAtItemByIdx clamps against
	/// m_lower_boundary.
	/// </summary>
	private float m_upper_boundary = 0;
	private float m_lower_boundary = 0;
	private bool m_need_hide = false;
	/// <summary>
	/// Content root position at Init, which CenterLocalPos uses to follow how far the content root
	/// has moved since.
	/// </summary>
	private Vector3 m_parent_offset;

	/// <summary>
	/// Vertical only: index 0 is placed at the bottom of the view and later rows stack upward.
	/// </summary>
	private bool m_reverse_order = false;


	/// <summary>
	/// It returns early, leaving no camera, when panel or content_root is null or CreateCamera
	/// fails; offset_dir takes OffsetDirection values and offset is the drag distance that the
	/// camera offset's y is compared against.
	/// </summary>
	public void Init(Transform panel, Transform content_root, SetItemValueDelegate set_item_value, ScrollDirection direction = ScrollDirection.Vertical, Callback cb_in_offset = null, Callback cb_out_offset = null, Callback cb_refresh = null, int offset_dir = 0, int offset = 50, bool need_hide = false, Callback on_drag = null, Callback after_update_pos = null)
	{


		m_scrollview_panel = panel;
		m_content_root = content_root;
		if (m_content_root == null || m_scrollview_panel == null)
		{
            Debug.LogError("init sroll view error: parent or panel is null, Please set them in Editor Inspector");
			return;
		}

		SetItemValue = set_item_value;
		m_parent_offset = content_root.localPosition;
		m_cb_in_offset = cb_in_offset;
		m_cb_out_offset = cb_out_offset;
		m_cb_refresh = cb_refresh;
		m_offset_direction = offset_dir;
		m_offset_distance = offset;
		m_need_hide = need_hide;
		m_after_update_pos = after_update_pos;
		// 设置滑动方向
		m_scrollview_direction = direction;


		//绑定滚动监听的脚本
		var adapter = m_content_root.gameObject.GetComponent<DynamicListHelper>();
		// Reuses a DynamicListHelper already on the content root so repeated Init calls do not
		// stack components, and points it at this list.
		if (adapter == null)
		{
			adapter = m_content_root.gameObject.AddComponent<DynamicListHelper>() as DynamicListHelper;
		}

		adapter.m_cur_dynamic = this;

		if (m_scrollview_direction == ScrollDirection.Horizontal)
		{
			SetItemValueInCameraViewport = SetItemValueInCameraViewportHorizontal;
			m_lowest_boundary = int.MaxValue;
            // right to left
			UPPER_DIRECTION = -1;
			LOWER_DIRECTION = 1;
		}
		else
		{
			SetItemValueInCameraViewport = SetItemValueInCameraViewportVertical;
			UPPER_DIRECTION = 1;
			LOWER_DIRECTION = -1;
			m_lowest_boundary = int.MinValue;
		}


		m_item_pool.Init(m_content_root);
		if (!CreateCamera())
			return;

		// On release only: with Down and an offset of 50, a camera offset y of -60 (-60 + 50 < 0)
		// fires the refresh callback and -40 does not; Up mirrors the test, firing when y exceeds
		// 50.
		m_draggable_camera.onPress = delegate (bool press)
		{
			if (!press)
			{
				// onRelease 事件
				Vector3 offset = m_draggable_camera.GetCameraOffset();
				if (m_offset_direction == (int)OffsetDirection.Down)
				{
					if (offset.y + m_offset_distance < 0 && m_cb_refresh != null)
					{
						m_cb_refresh();
					}
				}
				else if (m_offset_direction == (int)OffsetDirection.Up)
				{
					if (offset.y - m_offset_distance > 0)
					{
						if (m_cb_refresh != null)
							m_cb_refresh();
					}
				}
			}
		};
		if(on_drag != null)
		{
			m_draggable_camera.onDrag = on_drag;
		}
	}

	public Camera GetGraggableCamera()
	{
		if (m_draggable_camera == null)
		{
			return null;
		}
		return m_draggable_camera.GetComponent<Camera>();
	}


	// set max idx also reposition
	public void SetLayerMaxIdx(int count, bool re_position = true, bool is_muti_camera = false,string name = null)
	{
		// Builds count copies of one template name and sets that list with reset bounds and no
		// blocks; with no name given it takes the content root's first child's name, so count 3
		// under a child named "row" gives ["row","row","row"].
		List<string> name_list = new List<string>();
		if (name == null)
		{
			var layer_go = m_content_root.GetChild(0);
			if (layer_go != null)
			{
				name = layer_go.gameObject.name;
			}
			else
			{
                Debug.LogError("list root has no item to instance.");
				return;
			}
		}
		for (var j = 0; j < count; j++)
		{
			name_list.Add(name);
		}

		SetItemListByMaxIdx(name_list, re_position, is_muti_camera, null, true);

    }

	// set max idx also reposition
	public void SetItemListByMaxIdx(List<string> name_list, bool re_position = true, bool is_muti_camera = false, List<BlockParam> block_param_list = null, bool reset_bound = true, bool reverse_order=false)
	{
		// With re_position the camera returns to the view centre, otherwise it stays where it is.
		// With reset_bound false and no re_position, the bounds measured before the first index
		// last shown are reused, so the new list must keep the same rows there.
		m_trans_name_list = name_list;
		m_max_dynamic_idx = name_list.Count;
		m_reverse_order = reverse_order;

        if (!re_position)
        {
			// Without re_position the active live rows are handed to the pool first, highest index
			// first.
			m_item_pool.Clear();
            for (var i = m_max_dynamic_idx - 1; i >= 0; i--)
            {
				Transform t = null;
                if (m_item_idx_trans_map.ContainsKey(i))
                {
                    t = m_item_idx_trans_map[i];
					if (t.gameObject.activeSelf)
					{
						m_item_pool.AddItem(t);
					}
                }

            }
        }
		
		if (re_position||reset_bound)
		{
			m_item_bounds_list.Clear();
            m_name_trans_list.Clear();
		}
        else
        {
			// Otherwise only the cached bounds from m_first_idx on are dropped, and the earlier
			// ones stay for reuse.
			m_item_bounds_list.RemoveRange(m_first_idx, m_item_bounds_list.Count - m_first_idx);
            m_name_trans_list.RemoveRange(m_first_idx, m_item_bounds_list.Count - m_first_idx);
        }
        
		// The map and positions always start empty, so the walk below rebuilds every live row and
		// place.
		m_item_idx_trans_map.Clear();
		m_item_pos_list.Clear();
		m_block_param_list = block_param_list;


        // Sentinels so the first row placed sets the far edge: horizontal tracks the largest x,
        // reverse vertical the largest y, plain vertical the smallest y.
        if (m_scrollview_direction == ScrollDirection.Horizontal)
        {
			m_lower_boundary = float.MinValue;
        }
        else if (m_reverse_order)
        {
            m_upper_boundary = float.MinValue;
        }
        else
        {
			m_lower_boundary = float.MaxValue;
        }
		

		// Every child of the content root is given to the pool, so no row keeps its old index once
		// the walk begins.
		for (var i = 0; i < m_content_root.childCount; i++)
		{
			var trans = m_content_root.GetChild(i);
			m_item_pool.AddItem(trans, true);
		}
		// The camera is placed before the start bounds are taken and before the walk, which builds
		// its window from the camera position.
		UpdateCamera(re_position, is_muti_camera,0);
		m_start_up_bound = m_top_left.transform.localPosition - m_content_root.localPosition;
		m_start_bottom_bound = m_content_root.localPosition - m_bottom_right.transform.localPosition;
		SetItemListByCameraPos();
	}

	// set max idx also reposition
	public void AddItemList(List<int> add_index_list, List<string> name_list, bool re_position = true, bool is_muti_camera = false, List<BlockParam> block_param_list = null, bool reset_bound = true, bool reverse_order = false)
	{
		// Works like SetItemListByMaxIdx, but first measures each index in add_index_list and sums
		// their heights; when re_position is false the camera is shifted in y by that total, so
		// new rows 80 and 120 tall move it by 200.
		m_trans_name_list = name_list;
		m_max_dynamic_idx = name_list.Count;
		m_reverse_order = reverse_order;

		if (!re_position)
		{
			m_item_pool.Clear();
			for (var i = m_max_dynamic_idx - 1; i >= 0; i--)
			{
				Transform t = null;
				if (m_item_idx_trans_map.ContainsKey(i))
				{
					t = m_item_idx_trans_map[i];
					if (t.gameObject.activeSelf)
					{
						m_item_pool.AddItem(t);
					}
				}

			}
		}

		if (re_position || reset_bound)
		{
			m_item_bounds_list.Clear();
			m_name_trans_list.Clear();
		}
		else
		{
			m_item_bounds_list.RemoveRange(m_first_idx, m_item_bounds_list.Count - m_first_idx);
			m_name_trans_list.RemoveRange(m_first_idx, m_item_bounds_list.Count - m_first_idx);
		}

		m_item_idx_trans_map.Clear();
		m_item_pos_list.Clear();
		m_block_param_list = block_param_list;


		if (m_scrollview_direction == ScrollDirection.Horizontal)
		{
			m_lower_boundary = float.MinValue;
		}
		else if (m_reverse_order)
		{
			m_upper_boundary = float.MinValue;
		}
		else
		{
			m_lower_boundary = float.MaxValue;
		}


		for (var i = 0; i < m_content_root.childCount; i++)
		{
			var trans = m_content_root.GetChild(i);
			m_item_pool.AddItem(trans, true);
		}
		var offset_y = 0.0f;
		for (var i = 0; i < name_list.Count; i++)
		{
			if (add_index_list.Contains(i))
			{
				// Measuring needs a real transform, so the row is made live, measured and, by
				// ReCycleItem, sent straight back.
				var transform = InitItem(i);
				Bounds bounds;
				if (m_item_bounds_list.Count > i)
				{
					bounds = m_item_bounds_list[i];
				}
				else
				{
					bounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
					// A bounds entry is inserted only when it is the next one in order, keeping
					// the cache index-aligned; otherwise the measure only feeds the height total.
					if (m_item_bounds_list.Count == i)
					{
						m_name_trans_list.Insert(i, UIAlignInfo.GetUIAlignInfoBG(transform));
						m_item_bounds_list.Insert(i, bounds);
					}
				}
				ReCycleItem(i);
				offset_y = offset_y + bounds.size.y;
			}
		}
		UpdateCamera(re_position, is_muti_camera, offset_y);
		m_start_up_bound = m_top_left.transform.localPosition - m_content_root.localPosition;
		m_start_bottom_bound = m_content_root.localPosition - m_bottom_right.transform.localPosition;
		SetItemListByCameraPos();
	}

	public void ReSetItemList(List<string> name_list)
	{
		// Swaps the names and count without laying anything out or touching the caches; the next
		// walk uses them.
		m_trans_name_list = name_list;
		m_max_dynamic_idx = name_list.Count;
	}


	// 更新camera位置 并且reset边界
	public void LookAtItemByIdx(int idx)
	{
		// Centres the camera on the row at idx, clamped to the list ends, then lays out again and
		// constrains the camera once the frame ends; row places are in content space, so the
		// content root's localPosition is added to make camera positions.
		var cur_pos = GetItemPosByIdx(idx);

		// move_pos is the view centre; a vertical row above it (or horizontal row left of it)
		// keeps the camera at the centre instead of past the list start.
		var move_pos = (m_top_left.transform.localPosition + m_bottom_right.transform.localPosition) * 0.5f;
		var temp_pos = m_draggable_camera_tran.localPosition;
		if (m_scrollview_direction == ScrollDirection.Horizontal)
		{
			var bottom_boundary = m_lower_boundary - ViewSize().x * 0.5f;
			if (cur_pos.x < move_pos.x)
			{
				temp_pos.x = move_pos.x + m_content_root.localPosition.x;
			}
			else if (cur_pos.x > bottom_boundary)
			{
				temp_pos.x = bottom_boundary + m_content_root.localPosition.x;
			}
			else
			{
				temp_pos.x = cur_pos.x + m_content_root.localPosition.x;
			}
		}
		else
		{
            if (m_reverse_order)
            {
				// Reverse order centres on the row with no clamping, leaving the Constrain call
				// below to keep the camera in bounds.
				temp_pos.y = cur_pos.y + m_content_root.localPosition.y;
            }
			
            else
            {
				// Example: a lowest edge of -2000 and a view 600 tall give -2300; a row at -2400
				// leaves the camera at -2300, and a row at -1000 centres it on -1000.
				var bottom_boundary = m_lower_boundary - ViewSize().y * 0.5f;
				if (cur_pos.y > move_pos.y)
				{
					temp_pos.y = move_pos.y + m_content_root.localPosition.y;
				}
				else if (cur_pos.y < bottom_boundary)
				{
					temp_pos.y = bottom_boundary + m_content_root.localPosition.y;
				}
				else
				{
					temp_pos.y = cur_pos.y + m_content_root.localPosition.y;
				}
			}
			
		}

		m_draggable_camera_tran.localPosition = temp_pos;
		SetItemListByCameraPos();
		m_draggable_camera.StartCoroutine(Constrain(true));
	}

	public void RefreshItem(int idx)
	{
		Transform t;
		if (!m_item_idx_trans_map.TryGetValue(idx, out t))
		{
			return;
		}
		if (SetItemValue != null)
		{
			SetItemValue(t, idx);
		}
	}

	public void RefreshAll()
	{
		if (SetItemValue == null)
		{
			return;
		}
		// Fills every live row again with current data; which rows are live does not change.
		foreach (var pair in m_item_idx_trans_map)
		{
			SetItemValue(pair.Value, pair.Key);
		}
	}

	private Vector3 GetItemPosByIdx(int idx)
	{
		// Uses the place stored by the last walk when m_item_pos_list reaches idx; otherwise walks
		// from index 0 with the direction's routine, measuring rows on the way.
		Vector3 pos;
		if (m_item_pos_list.Count > idx)
		{
			pos = m_item_pos_list[idx];
		}
		else if (m_scrollview_direction == ScrollDirection.Horizontal)
		{
			pos = GetItemPosByIdxHorizon(idx);
		}
		else
		{
			pos = GetItemPosByIdxVertical(idx);
		}
		return pos;
	}

	public List<Transform> GetTransfromList()
	{
		List<Transform> trans_list = new List<Transform>();
		foreach (var t in m_item_idx_trans_map.Values)
		{
			if (t.gameObject.activeSelf)
			{
				trans_list.Add(t);
			}
		}
		return trans_list;
	}

	/// <summary>
	/// Adds extra rows to the pool, reparenting each under the content root at unit scale; an empty
	/// list only logs an error.
	/// </summary>
	public void AddItemToPool(List<Transform> item_list)
	{
		if (item_list.Count > 0)
		{
			for (var i = 0; i < item_list.Count; i++)
			{
				var t = item_list[i];
				t.parent = m_content_root;
				t.localScale = Vector3.one;
				m_item_pool.AddItem(t);
			}
		}
		else
		{
			Debug.LogError("Init Error!  has no child!");
		}
	}

	public void OnUpdate()
	{
		// Every fifth frame while dragging, the camera offset is tested against m_offset_distance:
		// for Down with 50, y -60 calls the out callback and y -30 the in callback; Up mirrors
		// this at +50, and a callback fires again on each check while its condition holds.
		if (Time.frameCount % 5 == 0 && m_draggable_camera != null && m_draggable_camera.IsDraging)
		{
			Vector3 offset = m_draggable_camera.GetCameraOffset();
			if (m_offset_direction == (int)OffsetDirection.Down)
			{
				if (offset.y + m_offset_distance < 0)
				{
					if (m_cb_out_offset != null)
						m_cb_out_offset();
				}
				else if (offset.y + m_offset_distance >= 0 && m_cb_in_offset != null)
				{
					m_cb_in_offset();
				}
			}
			else if (m_offset_direction == (int)OffsetDirection.Up)
			{
				if (offset.y - m_offset_distance > 0)
				{
					if (m_cb_out_offset != null)
						m_cb_out_offset();
				}
				else if (offset.y - m_offset_distance <= 0 && m_cb_in_offset != null)
				{
					m_cb_in_offset();
				}
			}
		}

		// The list is laid out again whenever the camera has moved more than 0.1 relative to the
		// content root during a drag, whatever the frame count.
		if (m_draggable_camera.IsDraging)
		{
			var cur_camera_pos = m_draggable_camera_tran.localPosition - m_content_root.localPosition;
			if ((m_last_camera_pos - cur_camera_pos).magnitude > 0.1f)
			{
				SetItemListByCameraPos();
			}
		}
	}

	private Transform DebugSetItemValue(int item_idx, DynamicItemPool item_pool)
	{

		// Returns a pooled row named after the debug entry at item_idx, activated, or null when
		// the debug list is shorter.
		if (m_debug_transform_list.Count > item_idx)
		{
			var new_t = item_pool.GetItem(m_debug_transform_list[item_idx].name);
			NGUITools.SetActive(new_t.gameObject, true);
			return new_t;
		}

		return null;
	}

	// 当前可视区域size
	private Vector3 ViewSize()
	{
		var p1 = m_top_left.transform.localPosition;
		var p2 = m_bottom_right.transform.localPosition;
		// With the corners CreateCamera places, both parts are positive: a collider 400 wide and
		// 600 tall gives (400, 600, 0).
		var temp_view_size = new Vector3(p2.x - p1.x, p1.y - p2.y, 0);
		return temp_view_size;
	}
	// 传入的vector是水平方向上的值 获取在该滑动方向上的值
	private float GetParalComp(Vector3 vec)
	{
		if (m_scrollview_direction == ScrollDirection.Horizontal)
		{
			return vec.x;
		}
		return vec.y;
	}

	// 传入的vector是水平方向上的值 获取在该滑动方向的垂直方向上的值
	private float GetVerticalComp(Vector3 vec)
	{
		if (m_scrollview_direction == ScrollDirection.Horizontal)
		{
			return vec.y;
		}
		return vec.x;
	}

	// 把value注入到vec里
	private void SetParalComp(ref Vector3 vec,float value)
	{
		if (m_scrollview_direction == ScrollDirection.Horizontal)
		{
			vec.x = value;
		}
		else
		{
			vec.y = value;
		}
		
	}

	// 把value注入到vec里
	private void SetVerticalComp(ref Vector3 vec,float value)
	{
		if (m_scrollview_direction == ScrollDirection.Horizontal)
		{
			vec.y = value;
		}
		else
		{
			vec.x = value;
		}
	}


	// 根据item的idx查找对应block对象的idx
	private int GetBlockIdxByItemIdx(int idx,int block_idx = 0)
	{
		// Scans blocks from block_idx for the first whose range [start, start + count) holds idx,
		// returning m_block_param_list.Count when none does; with blocks starting at 0 (4 rows)
		// and 4 (3 rows), idx 5 gives 1 and idx 9 gives 2.
		for (var j = m_block_param_list.Count; block_idx < j; block_idx++)
		{
			BlockParam cur_block = m_block_param_list[block_idx];
			if (idx>=cur_block.m_start_item_idx&&idx< cur_block.m_start_item_idx+cur_block.m_item_num)
			{
				break;
			}
		}

		return block_idx;
	}


	// 根据摄像机的位置 init对应在可视范围内的item
	private void SetItemListByCameraPos()
	{
		// Walks indices from 0 with the direction's routine until it reports the window is passed,
		// then recycles any live row beyond that index.
		var upper_boundary = 0.0f;
		var last_item_lower_boundary = 0.0f;
		// Reset so ShowOrRecycleItem can lower it to the first index shown in this walk.
		m_first_idx = int.MaxValue;
		var last_pos = Vector3.zero;
		var max_dynamic_idx = m_max_dynamic_idx;
		var cur_camera_pos = m_draggable_camera_tran.localPosition - m_content_root.localPosition;
		m_view_size = ViewSize();

		// The window reaches a quarter view past each edge: a vertical view 400 tall with the
		// camera at y 0 gives upper 300 and lower -300, so rows just off screen are built before
		// they scroll in.
		var over_size = GetParalComp(m_view_size) / 4;
		var upper = GetParalComp(cur_camera_pos) + (GetParalComp(m_view_size) / 2 + over_size) * UPPER_DIRECTION;
		var lower = GetParalComp(cur_camera_pos) + (GetParalComp(m_view_size) / 2 + over_size) * LOWER_DIRECTION;
		// Reverse order starts at the view bottom and grows upward, tracking m_upper_boundary;
		// plain order starts at the top edge (left edge when horizontal) and tracks
		// m_lower_boundary.
		if (m_reverse_order)
		{
			last_item_lower_boundary = -GetParalComp(m_start_bottom_bound);
			m_lower_boundary = last_item_lower_boundary;
			for (var i = 0; i < m_max_dynamic_idx; i++)
			{
				if (SetItemValueInCameraViewport(i, ref last_item_lower_boundary, ref last_pos, upper, lower))
				{
					// One past the stopping index; if no index stops the walk it stays the full
					// count and the cleanup loop below does nothing.
					max_dynamic_idx = i + 1;
					break;
				}
			}
			m_uppest_boundary = m_upper_boundary;
		}
		else
		{
			upper_boundary = GetParalComp(m_start_up_bound);
			m_upper_boundary = upper_boundary;
			for (var i = 0; i < m_max_dynamic_idx; i++)
			{
				if (SetItemValueInCameraViewport(i, ref upper_boundary, ref last_pos, upper, lower))
				{
					max_dynamic_idx = i + 1;
					break;
				}
			}
			m_lowest_boundary = m_lower_boundary;
		}
		
			

		// Rows past the stopping index may still be live from an earlier camera position, so they
		// go back to the pool here.
		for (var i = max_dynamic_idx; i < m_max_dynamic_idx; i++)
		{
			if (m_item_idx_trans_map.ContainsKey(i))
			{
				m_item_pool.AddItem(m_item_idx_trans_map[i]);
				m_item_idx_trans_map.Remove(i);
			}
		}

		m_item_pool.SetActive();
		m_last_camera_pos = cur_camera_pos;

        if(m_after_update_pos != null)
        {
			m_after_update_pos();
		}
	}




	private Vector3 GetItemPosByIdxHorizon(int target_idx)
	{
		// Walks from index 0, measuring any uncached row, and returns the place of target_idx;
		// each row sits right after the previous, so widths 100 and 60 with zero centres from edge
		// 0 give x 50 and 130. From the second row on it pushes m_lower_boundary out to the right
		// edge reached.
		var cur_lower_boundary = m_start_up_bound.x;
		var pos = Vector3.zero;
		Bounds bounds = new Bounds();
		Transform target_transform = null;
		for (var i = 0; i < m_max_dynamic_idx; i++)
		{
			target_transform = InitItem(i);

			if (m_item_bounds_list.Count > i)
			{
				bounds = m_item_bounds_list[i];
			}
			else
			{
				bounds = NGUIMath.CalculateRelativeWidgetBounds(target_transform);
				m_item_bounds_list.Insert(i, bounds);
			}


			ReCycleItem(i);

			//new pos
			if (i == 0)
			{
				// Subtracting the bounds centre puts the row's left edge, not its pivot, on the
				// boundary.
				pos = new Vector3(cur_lower_boundary + bounds.size.x / 2 - bounds.center.x, 0, 0);
				cur_lower_boundary += bounds.size.x;
			}
			else
			{

				var pre_bounds = m_item_bounds_list[i - 1];
				var x = pos.x + (pre_bounds.size.x / 2 + bounds.size.x / 2);
				var y = cur_lower_boundary + bounds.size.x;
				var z = pos.y;
				pos = new Vector3(x, z, 0);
				cur_lower_boundary = y;
				if (cur_lower_boundary > m_lower_boundary)
				{
					m_lower_boundary = cur_lower_boundary;
				}
			}

			if (i == target_idx)
			{
				break;
			}
		}
		return pos;
	}

	private Vector3 GetItemPosByIdxVertical(int target_idx)
	{
		// Walks from index 0 to target_idx as the vertical layout does, caching bounds and align
		// objects for rows not yet measured; without blocks it also moves each row's transform,
		// and with blocks pos changes only at a block's last index, to that row's place.
		var cur_lower_boundary=0.0f;
        if (m_reverse_order)
        {
			cur_lower_boundary = -GetParalComp(m_start_bottom_bound);
        }
		else
        {
			cur_lower_boundary =  GetParalComp(m_start_bottom_bound);
		}
		var pos = Vector3.zero;
		Bounds bounds = new Bounds();
		Transform target_transform = null;
		for (var i = 0; i < m_max_dynamic_idx; i++)
		{
			target_transform = InitItem(i);

			if (m_item_bounds_list.Count > i)
			{
				bounds = m_item_bounds_list[i];
			}
			else
			{
				bounds = NGUIMath.CalculateRelativeWidgetBounds(target_transform);
				m_name_trans_list.Insert(i, UIAlignInfo.GetUIAlignInfoBG(target_transform));
				m_item_bounds_list.Insert(i, bounds);
			}
			ReCycleItem(i);

			if (m_block_param_list == null)
			{
				if (i == 0)
				{
					if (m_reverse_order)
					{
						pos = new Vector3(0, cur_lower_boundary - bounds.size.y / 2 - bounds.center.y, 0);
						cur_lower_boundary -= bounds.size.y;
					}
					else
					{
						pos = new Vector3(0, cur_lower_boundary + bounds.size.y / 2 - bounds.center.y, 0);
						cur_lower_boundary += bounds.size.y;
					}
					
				}
				else
				{
					var offset_y = 0.0f;
					var pre_trans_name = UIToolsUtil.GetUIName(m_name_trans_list[i - 1]);
					var cur_trans_name = UIToolsUtil.GetUIName(m_name_trans_list[i]);
					var Dic_Key = pre_trans_name + "-" + cur_trans_name;
					// The extra gap between two kinds of row is looked up by "previous-current"
					// name; pairs missing from the table add nothing.
					Dictionary<string, float> Dic = UIAlignInfo.GetUpDownInfo();
					if (Dic.ContainsKey(Dic_Key))
					{
						offset_y = Dic[Dic_Key];
					}
					var pre_bounds = m_item_bounds_list[i - 1];
					
					float x;
					float z;
					if (m_reverse_order)
                    {
						x = i % m_column_num == 0 ? 0 : pos.x + (pre_bounds.size.x / 2 + bounds.size.x / 2);
						z = i % m_column_num == 0 ? cur_lower_boundary + (bounds.size.y / 2 - bounds.center.y) + offset_y : pos.y;
						cur_lower_boundary = i % m_column_num == 0 ? cur_lower_boundary + (bounds.size.y + offset_y) : cur_lower_boundary;
					}
                    else
                    {
						// A line start goes to x 0 below the previous line, other rows right of
						// the previous row at its y. Plain order example: boundary -100, height
						// 80, centre 0, gap 10 give y -100 - (40 + 0 + 10) = -150 and a new
						// boundary of -190.
						x = i % m_column_num == 0 ? 0 : pos.x + (pre_bounds.size.x / 2 + bounds.size.x / 2);
						z = i % m_column_num == 0 ? cur_lower_boundary - (bounds.size.y / 2 + bounds.center.y + offset_y) : pos.y;

						cur_lower_boundary = i % m_column_num == 0 ? cur_lower_boundary - (bounds.size.y + offset_y) : cur_lower_boundary;
					}
					
					
					pos = new Vector3(x, z, 0);
				}
                if (target_transform != null)
                {
					target_transform.localPosition = pos;
				}

                SetAllDragContents(target_transform);


			}
			else
			{
				var block_idx = GetBlockIdxByItemIdx(i);
				BlockParam block_p = m_block_param_list[block_idx];
				// The whole block is placed when its last index comes, since all its bounds are
				// cached by then; each line is as tall as its tallest row and at least m_size.
				if (i == block_p.m_start_item_idx+block_p.m_item_num-1)
				{
					//set block_bounds
					var x = m_start_up_bound.x;
					var temp_pos = Vector3.zero;

					float size = block_p.m_size;
					for(int tempI = block_p.m_start_item_idx; tempI < block_p.m_start_item_idx + block_p.m_item_num;tempI++)
					{
						Bounds temp_b = m_item_bounds_list[tempI];
						if (size < temp_b.size.y)
						{
							size = temp_b.size.y;
						}
						// A row that would pass the view's right edge starts a new line at the
						// left edge.
						if (x + temp_b.size.x > m_view_size .x+ m_start_up_bound.x)
						{
							x = m_start_up_bound.x;
							cur_lower_boundary -= size;

							size = block_p.m_size;
						}
						temp_pos.x = x + temp_b.size.x / 2 + block_p.m_interval - temp_b.center.x;
						x += temp_b.size.x + block_p.m_interval;
						// Alignment within the line: CENTER at mid-line, UPPER against the line
						// top, LOWER against the line bottom.
						switch (block_p.m_allignment)
						{
							case ScrollBlockAllignment.CENTER:
								temp_pos.y = cur_lower_boundary - size / 2;
								break;
							case ScrollBlockAllignment.UPPER:
								temp_pos.y = cur_lower_boundary - temp_b.size.y / 2;
								break;
							case ScrollBlockAllignment.LOWER:
								temp_pos.y = cur_lower_boundary - size + temp_b.size.y / 2;
								break;
						}
						temp_pos.y = temp_pos.y - temp_b.center.y;
					}

					//set block pos
					pos = temp_pos;
					// The last line's height is taken off, and m_lower_boundary follows the lowest
					// edge reached.
					cur_lower_boundary -= size;
					if (cur_lower_boundary < m_lower_boundary)
					{
						m_lower_boundary = cur_lower_boundary;
					}
				}
			}
			if (i == target_idx)
			{
				break;
			}

		}

		return pos;
	}

	/// <summary>
	/// The bounds of the row at idx, measured once (the row is built to measure it) and kept in
	/// m_item_bounds_list.
	/// </summary>
	private Bounds GetItemBounds(int idx)
	{
		// A row not yet live is made live to be measured and recycled straight away, while a row
		// already shown stays; entries are inserted at idx, so indices must be asked for in order
		// to keep the caches aligned.
		if (m_item_bounds_list.Count > idx)
		{
			return m_item_bounds_list[idx];
		}
		bool was_shown = m_item_idx_trans_map.ContainsKey(idx);
		Transform t = InitItem(idx);
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(t);
		m_name_trans_list.Insert(idx, UIAlignInfo.GetUIAlignInfoBG(t));
		m_item_bounds_list.Insert(idx, bounds);
		if (!was_shown)
		{
			ReCycleItem(idx);
		}
		return bounds;
	}

	private void SetItemPos(int idx, Vector3 pos)
	{
		// Pads any gap with Vector3.zero to stay index-aligned: with 3 entries, setting idx 5 adds
		// zeros at 3 and 4 and then the place; an existing entry is overwritten.
		while (m_item_pos_list.Count < idx)
		{
			m_item_pos_list.Add(Vector3.zero);
		}
		if (m_item_pos_list.Count == idx)
		{
			m_item_pos_list.Add(pos);
		}
		else
		{
			m_item_pos_list[idx] = pos;
		}
	}

	/// <summary>
	/// Shows the row at pos when it reaches into the live window (item_min to item_max against
	/// lower to upper, in the scroll direction), else gives it back to the pool.
	/// </summary>
	private void ShowOrRecycleItem(int idx, Vector3 pos, float item_min, float item_max, float window_min, float window_max)
	{
		// The test is inclusive: a row from -120 to -40 against a window from -300 to 300 is
		// shown, as is one whose top lies exactly on the window bottom.
		if (item_max >= window_min && item_min <= window_max)
		{
			Transform t = InitItem(idx);
			t.localPosition = pos;
			// Wires every collidered part of the row to this list's camera, so dragging on a row
			// scrolls the list.
			SetAllDragContents(t);
			if (idx < m_first_idx)
			{
				m_first_idx = idx;
			}
		}
		else
		{
			ReCycleItem(idx);
		}
	}

	/// <summary>
	/// Lays out the row at idx from left to right after the previous one (last_item_lower_boundary
	/// is the right edge reached so far, last_pos the previous row's place) and shows it when it
	/// falls between upper_boundary (left) and lower_boundary (right). True once the row starts past
	/// the right edge, so the rows after it need not be laid out.
	/// </summary>
	private bool SetItemValueInCameraViewportHorizontal(int idx, ref float last_item_lower_boundary, ref Vector3 last_pos, float upper_boundary, float lower_boundary)
	{
		Bounds bounds = GetItemBounds(idx);
		float item_start = last_item_lower_boundary;
		Vector3 pos;
		if (idx == 0)
		{
			// The first row's left edge lands on the start boundary: start 0, width 100 and centre
			// 0 give x 50 and a running edge of 100.
			pos = new Vector3(item_start + bounds.size.x / 2 - bounds.center.x, 0, 0);
		}
		else
		{
			Bounds pre_bounds = m_item_bounds_list[idx - 1];
			pos = new Vector3(last_pos.x + (pre_bounds.size.x / 2 + bounds.size.x / 2), last_pos.y, 0);
		}
		last_item_lower_boundary = item_start + bounds.size.x;
		if (last_item_lower_boundary > m_lower_boundary)
		{
			m_lower_boundary = last_item_lower_boundary;
		}
		last_pos = pos;
		SetItemPos(idx, pos);

		ShowOrRecycleItem(idx, pos, item_start, last_item_lower_boundary, upper_boundary, lower_boundary);
		// The row that starts past the right edge has already been recycled by ShowOrRecycleItem
		// when the walk stops here.
		return item_start > lower_boundary;
	}

	/// <summary>
	/// Lays out the row at idx below the previous one (above it in reverse order), as
	/// GetItemPosByIdxVertical does: columns side by side, the extra spacing between row types,
	/// and blocks that wrap their items by the view width. The running boundary is the edge
	/// reached so far; the row is shown when it falls between lower_boundary and upper_boundary.
	/// True once a line starts past the far edge of the window.
	/// </summary>
	private bool SetItemValueInCameraViewportVertical(int idx, ref float last_item_lower_boundary, ref Vector3 last_pos, float upper_boundary, float lower_boundary)
	{
		Bounds bounds = GetItemBounds(idx);

		if (m_block_param_list != null)
		{
			return SetBlockItemInCameraViewport(idx, ref last_item_lower_boundary, ref last_pos, upper_boundary, lower_boundary);
		}

		// Only an index divisible by m_column_num begins a line, and only a line start adds the
		// name-pair gap or moves the running edge.
		bool new_line = idx % m_column_num == 0;
		float offset_y = 0.0f;
		if (idx > 0 && new_line)
		{
			string pre_trans_name = UIToolsUtil.GetUIName(m_name_trans_list[idx - 1]);
			string cur_trans_name = UIToolsUtil.GetUIName(m_name_trans_list[idx]);
			Dictionary<string, float> dic = UIAlignInfo.GetUpDownInfo();
			string dic_key = pre_trans_name + "-" + cur_trans_name;
			if (dic.ContainsKey(dic_key))
			{
				offset_y = dic[dic_key];
			}
		}

		Vector3 pos;
		float line_start = last_item_lower_boundary;
		float item_min;
		float item_max;
		if (m_reverse_order)
		{
			if (idx == 0 || new_line)
			{
				// The line's bottom sits the gap above the running edge and the edge moves up by
				// the row height: edge 0, gap 10, height 80 and centre 0 put the row at y 50 and
				// the edge at 90.
				line_start = last_item_lower_boundary + offset_y;
				pos = new Vector3(0, line_start + bounds.size.y / 2 - bounds.center.y, 0);
				last_item_lower_boundary = line_start + bounds.size.y;
			}
			else
			{
				Bounds pre_bounds = m_item_bounds_list[idx - 1];
				pos = new Vector3(last_pos.x + (pre_bounds.size.x / 2 + bounds.size.x / 2), last_pos.y, 0);
				// Later rows in a line keep its y, but their extent comes from their own bounds,
				// so a shorter row is tested by its own height.
				line_start = last_pos.y + bounds.center.y - bounds.size.y / 2;
			}
			item_min = line_start;
			item_max = line_start + bounds.size.y;
			if (last_item_lower_boundary > m_upper_boundary)
			{
				m_upper_boundary = last_item_lower_boundary;
			}
		}
		else
		{
			if (idx == 0 || new_line)
			{
				// Plain order mirrors this: the row's top sits the gap below the running edge.
				line_start = last_item_lower_boundary - offset_y;
				pos = new Vector3(0, line_start - (bounds.size.y / 2 + bounds.center.y), 0);
				last_item_lower_boundary = line_start - bounds.size.y;
			}
			else
			{
				Bounds pre_bounds = m_item_bounds_list[idx - 1];
				pos = new Vector3(last_pos.x + (pre_bounds.size.x / 2 + bounds.size.x / 2), last_pos.y, 0);
				line_start = last_pos.y + bounds.center.y + bounds.size.y / 2;
			}
			item_min = line_start - bounds.size.y;
			item_max = line_start;
			if (last_item_lower_boundary < m_lower_boundary)
			{
				m_lower_boundary = last_item_lower_boundary;
			}
		}
		last_pos = pos;
		SetItemPos(idx, pos);

		ShowOrRecycleItem(idx, pos, item_min, item_max, Mathf.Min(lower_boundary, upper_boundary), Mathf.Max(lower_boundary, upper_boundary));
		// Only a line's first row can end the walk, and only when it lies wholly beyond the far
		// edge: below the window in plain order, above it in reverse.
		if (!new_line && idx != 0)
		{
			return false;
		}
		return m_reverse_order ? item_min > upper_boundary : item_max < lower_boundary;
	}

	/// <summary>
	/// The rows of a block are placed together when its first row comes: from the left edge,
	/// wrapping to a new line when a row would pass the view width, each line as tall as its
	/// tallest row (at least the block's size), aligned in the line as the block says.
	/// </summary>
	private bool SetBlockItemInCameraViewport(int idx, ref float last_item_lower_boundary, ref Vector3 last_pos, float upper_boundary, float lower_boundary)
	{
		int block_idx = GetBlockIdxByItemIdx(idx);
		// An index outside every block is neither placed nor shown, and the walk carries on.
		if (block_idx >= m_block_param_list.Count)
		{
			return false;
		}
		BlockParam block_p = m_block_param_list[block_idx];
		int block_end = block_p.m_start_item_idx + block_p.m_item_num;
		if (idx == block_p.m_start_item_idx)
		{
			float line_top = last_item_lower_boundary;
			float x = m_start_up_bound.x;
			int line_first = block_p.m_start_item_idx;
			float size = block_p.m_size;
			// One step past the block flushes the last line; a row wraps only when its line
			// already holds one, so a row wider than the view sits alone. With a view 300 wide
			// from x -150, rows 100 wide and interval 10, the third row would reach 170 and wraps,
			// giving two per line.
			for (int i = block_p.m_start_item_idx; i <= block_end; i++)
			{
				bool end_of_block = i == block_end;
				Bounds b = end_of_block ? new Bounds() : GetItemBounds(i);
				bool wrap = !end_of_block && i > line_first && x + b.size.x > m_view_size.x + m_start_up_bound.x;
				if (end_of_block || wrap)
				{
					// The finished line gets its height, then its rows their places in it.
					float line_x = m_start_up_bound.x;
					for (int j = line_first; j < i; j++)
					{
						Bounds line_b = m_item_bounds_list[j];
						Vector3 p = Vector3.zero;
						// The interval is added before each row as well as after it, so the first
						// row of that example lands at x -90.
						p.x = line_x + line_b.size.x / 2 + block_p.m_interval - line_b.center.x;
						line_x += line_b.size.x + block_p.m_interval;
						switch (block_p.m_allignment)
						{
							case ScrollBlockAllignment.CENTER:
								p.y = line_top - size / 2;
								break;
							case ScrollBlockAllignment.UPPER:
								p.y = line_top - line_b.size.y / 2;
								break;
							case ScrollBlockAllignment.LOWER:
								p.y = line_top - size + line_b.size.y / 2;
								break;
						}
						p.y = p.y - line_b.center.y;
						SetItemPos(j, p);
					}
					// A line's height is known only once it is finished, so it is taken off the
					// line top after its rows are placed.
					line_top -= size;
					line_first = i;
					size = block_p.m_size;
					x = m_start_up_bound.x;
				}
				if (!end_of_block)
				{
					if (size < b.size.y)
					{
						size = b.size.y;
					}
					x += b.size.x + block_p.m_interval;
				}
			}
			last_item_lower_boundary = line_top;
			if (last_item_lower_boundary < m_lower_boundary)
			{
				m_lower_boundary = last_item_lower_boundary;
			}
		}

		// Later indices of a block read the places set when its first index came, so the walk must
		// reach the first index before them.
		Vector3 pos = m_item_pos_list[idx];
		Bounds bounds = m_item_bounds_list[idx];
		float item_max = pos.y + bounds.center.y + bounds.size.y / 2;
		float item_min = item_max - bounds.size.y;
		last_pos = pos;
		ShowOrRecycleItem(idx, pos, item_min, item_max, Mathf.Min(lower_boundary, upper_boundary), Mathf.Max(lower_boundary, upper_boundary));
		// The whole block is placed, so the rows below need laying out only while the block's
		// bottom is still inside the window.
		return idx == block_end - 1 && last_item_lower_boundary < lower_boundary;
	}

	private void ReCycleItem(int idx)
	{
		// Does nothing for an index without a live row.
		if (m_item_idx_trans_map.ContainsKey(idx))
		{
			m_item_pool.AddItem(m_item_idx_trans_map[idx]);
			m_item_idx_trans_map.Remove(idx);
		}
	}

	private Transform InitItem(int idx)
	{
		Transform t = null;

		// Reuses the live row for idx, else takes the named template from the pool, fills it
		// through SetItemValue and registers it, so the fill runs only on that first take.
		if (m_item_idx_trans_map.ContainsKey(idx))
		{
			t = m_item_idx_trans_map[idx];
		}
		else
		{
			t = m_item_pool.GetItem(m_trans_name_list[idx]);
			SetItemValue(t, idx);
			m_item_idx_trans_map.Add(idx, t);

            //set shadow visible
            Transform shadow_t = t.Find("shadow_trans");
            // A child named shadow_trans is hidden on the last row and on any row followed by a
            // different template, shown otherwise: names [a, a, b] show it on index 0 only.
            if (shadow_t != null)
            {
				if (idx == m_max_dynamic_idx - 1)
				{
					shadow_t.gameObject.SetActive(false);
				}
                else if (idx < m_max_dynamic_idx-1&&m_trans_name_list[idx] != m_trans_name_list[idx+1])
                {
					shadow_t.gameObject.SetActive(false);
				}
                else
                {
					shadow_t.gameObject.SetActive(true);
				}
			}
		}

		return t;
	}



	// 创建摄像机 为滚动容器提供摄像机
	private bool CreateCamera()
	{
		// Returns false if the prefab lacks UIDraggableCamera or, when the panel has a
		// BoxCollider, no UI source camera is found. That collider defines the view: the camera
		// moves to its centre and copies its size into its own collider, and corners go at its
		// top-left and bottom-right before it is destroyed, so 400 by 600 centred on 0 gives
		// (-200, 300) and (200, -300).
		GameObject coop = GameObject.Instantiate((GameObject)(ResourceManager.Load(dragable_camera_prefab))) as GameObject;
		m_draggable_camera_tran = coop.transform;
		if (m_draggable_camera_tran == null)
		{
            Debug.LogError("[scroll view] cant find scroll view camera, Please Check you scroll view");
			return false;
		}

		m_draggable_camera_tran.name = m_content_root.name + "_scroll_camera";
		m_draggable_camera_tran.transform.parent = m_scrollview_panel;
		m_draggable_camera_tran.transform.localScale = Vector3.one;
		m_draggable_camera = m_draggable_camera_tran.GetComponent<UIDraggableCamera>();
		if (m_draggable_camera == null)
		{
            Debug.LogError("[scroll view] cant find uidraggable camera");
			return false;
		}
		UiUtil.SetUICameraLayer(m_draggable_camera_tran.gameObject,m_scrollview_panel.gameObject.layer);
		// The scale limits dragging to the scroll axis: (0, 1) moves only in y, (1, 0) only in x.
		if (m_scrollview_direction == ScrollDirection.Vertical)
		{
			m_draggable_camera.scale = new Vector2(0, 1);
		}
		else if (m_scrollview_direction == ScrollDirection.Horizontal)
		{
			m_draggable_camera.scale = new Vector2(1, 0);
		}
		else
			m_draggable_camera.scale = Vector2.zero;

		UIViewport m_view_port = m_draggable_camera_tran.GetComponent<UIViewport>();

		var box_col = m_scrollview_panel.GetComponent<BoxCollider>();
		if (box_col != null)
		{
			m_draggable_camera_tran.localPosition = new Vector3(box_col.center.x, box_col.center.y, 0);
			var temp_col = m_draggable_camera_tran.gameObject.AddComponent<BoxCollider>();
			// The copied collider sits 10 units forward of the camera, and Mathf.Abs keeps its
			// size positive even if the panel collider's was negative.
			temp_col.center = Vector3.forward * 10;
			temp_col.size = new Vector2(Mathf.Abs(box_col.size.x), Mathf.Abs(box_col.size.y));
			m_view_port.sourceCamera = UICameraManeger.GetInstance().GetUICamera();
			if (m_view_port.sourceCamera == null)
			{
				Debug.Log("[important err.view port camera null]");
				return false;
			}
			box_col.size = new Vector2(Mathf.Abs(box_col.size.x), Mathf.Abs(box_col.size.y));

			m_top_left = new GameObject("top_left");
			m_top_left.transform.parent = m_scrollview_panel;
			m_top_left.transform.localScale = Vector3.one;
			m_top_left.transform.localPosition = box_col.center + new Vector3(-box_col.size.x / 2, box_col.size.y / 2, 0);
			m_view_port.topLeft = m_top_left.transform;
			m_bottom_right = new GameObject("bottom_right");
			m_bottom_right.transform.parent = m_scrollview_panel;
			m_bottom_right.transform.localScale = Vector3.one;
			m_bottom_right.transform.localPosition = box_col.center + new Vector3(box_col.size.x / 2, -box_col.size.y / 2, 0);
			m_view_port.bottomRight = m_bottom_right.transform;
			GameObject.Destroy(box_col);
		}

		m_draggable_camera.rootForBounds =m_content_root;

		m_cur_queue_obj = new CameraQueueObj();

		UICamera.ReSortCamera();
		m_draggable_camera_tran.gameObject.SetActive(true);

		return true;
	}




	// 当改变滚动容器的内容时 更新camera包含的item数量
	private void UpdateCamera(bool re_position, bool is_muti_camera, float camera_offset = 0.0f)
	{
		// Registers the camera with UICameraManeger for depth and turns off any SpringPosition so
		// an unfinished spring cannot pull the camera after this move; then it either centres the
		// camera or shifts it in y by camera_offset and constrains it after the frame, not
		// immediately.
		m_cur_queue_obj = UICameraManeger.GetInstance().GetCamera(m_content_root, false);
		UICameraManeger.SetUILayerDepth(m_scrollview_panel,m_draggable_camera_tran.gameObject, m_cur_queue_obj);
		if (m_draggable_camera_tran != null)
		{
			m_draggable_camera_tran.gameObject.SetActive(true);
		}
		var spring = m_draggable_camera_tran.GetComponent<SpringPosition>();
		if (spring != null)
		{
			spring.enabled = false;
		}
		if (re_position)
		{
			m_draggable_camera_tran.localPosition = CenterLocalPos();
		}
		else
		{
			m_draggable_camera_tran.localPosition = m_draggable_camera_tran.localPosition + new Vector3(0, camera_offset, 0);
			m_draggable_camera.StartCoroutine(Constrain(false));
		}
	}

	private Bounds TransBounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(m_content_root, true); }
	}

	public Vector3 CenterLocalPos()
	{
		// Centre of the two view corners with x shifted by how far the content root has moved
		// since Init: corners centred on 0 and a content root moved from 0 to -50 give x -50; y is
		// the corner centre and z is 0.
		Vector3 center_toplef_botright = (m_top_left.transform.localPosition + m_bottom_right.transform.localPosition) / 2;
		Vector3 final_pos = new Vector3(center_toplef_botright.x + m_content_root.localPosition.x-m_parent_offset.x,center_toplef_botright.y,0);
		return final_pos;
	}

	private System.Collections.IEnumerator Constrain(bool immediate = false)
	{
		// Waiting for the end of the frame lets rows placed or moved this frame count when the
		// camera recomputes the content bounds; immediate is passed straight to ConstrainToBounds.
		yield return new WaitForEndOfFrame();
		m_draggable_camera.CalculateBounds();
		m_draggable_camera.ConstrainToBounds(immediate);
	}

	private void SetAllDragContents(Transform go)
	{
		// Walks the transform and all its descendants; each with a BoxCollider gets a
		// UIDragCamera, reused when present, pointed at this list's camera. Null input does
		// nothing.
		if (go == null)
		{
            return;
		}

        BoxCollider tmp_collider = go.GetComponent<BoxCollider>();

		if (tmp_collider)
		{
            UIDragCamera drag_handle = go.GetComponent<UIDragCamera>();
            if (drag_handle == null)
            {
                drag_handle = go.gameObject.AddComponent<UIDragCamera>();
            }
            drag_handle.draggableCamera = m_draggable_camera;
		}

		var child_count = go.childCount;
		for (var i = 0; i < child_count; i++)
		{
			SetAllDragContents(go. GetChild(i));
		}
	}
}
