/*
 * Draws two ground layers under a cell, an inside sprite and a middle sprite. Their prefab names
 * depend on the cell coordinate, the server id, the capital status and the theme. The work is
 * skipped when the name and server id are unchanged, unless forced. Children come from the shared
 * pool on WorldMapCamera or are downloaded under m_asset_path, and old ones go back to that pool
 * or are destroyed. SetDepth keeps the middle layer above the inside layer and raises two special
 * sprites.
 */
using UnityEngine;

public class MapUnderControl : CellControl
{
	/// <summary>
	/// Static, so SetAssetPath changes the download folder for every instance.
	/// </summary>
	public static string m_asset_path = "prefab/scene/WorldMap/Prefab/";
	private string m_theme = string.Empty;
	private string m_last_theme = string.Empty;
	TransContainer m_ui_container;
	Transform m_throne_under_transform;
	string m_last_name;
	Coord m_cur_coord;
	int m_sid;

	private const int x_depth_weight = 5;
	private const int y_depth_weight = 20;
	//------------------------------------------------------------------------
	public override bool CanReuse()
	{
		DynamicLoadPrefab dy_ctrl = gameObject.GetComponentInChildren<DynamicLoadPrefab> ();
		if (dy_ctrl != null) 
		{
			return false;
		}
		return true;
	}
	//------------------------------------------------------------------------
	public override void Init()
	{
		base.Init ();
	}
	//------------------------------------------------------------------------
	public override void SetMapBlock(bool force = false)
	{
		if (m_ui_container == null) 
		{
			m_ui_container = new TransContainer (transform);
			m_ui_container.Prepare (new string[]{"inside_root" , "middle_root"});
		}

		// The skip is keyed only by name and server id, so a theme change alone is picked up only
		// when force is set or one of those also changes.
		if (m_last_name == this.transform.name
			&& m_sid == MapModel.GetMapSvrId() && !force) 
		{
			return;
		}
		else
		{
			m_last_name = this.transform.name;
			m_cur_coord = MapBlockCreate.NameToCoord (this.transform.name);
			int cur_id = CityModel.CoordToId (m_cur_coord);
			// A capital index of 0 or more marks the cell as a capital.
			int capital_index = MapModel.GetCapitalIndexByPos (cur_id);
			bool is_city = capital_index >= 0;
			MapTileBase tile = MapModel.GetTile (m_cur_coord);
			m_sid = MapModel.GetMapSvrId();
			m_theme = MapModel.GetSvrTheme ();
			bool has_new_theme = m_theme != m_last_theme;
			m_last_theme = m_theme;
			string spirite_name = string.Empty;
			// Coordinates accepted by MdUtil take their name from MapCreater, with one name
			// swapped on the super-throne server; other coordinates use a fixed name.
			if (MdUtil.CheckCoordVaild (m_cur_coord.m_x, m_cur_coord.m_y , true)) 
			{
				spirite_name = MapCreater.GetSpriteName (LayerType.Inside, m_cur_coord.m_x, m_cur_coord.m_y);
				if (m_sid == Const.SUPER_THRONE_SVR_ID && spirite_name == "0-5-3") {
					spirite_name = "0-5-4";
				}
			}
			else
			{
				spirite_name = "0-5-1";
			}
			bool need_create_child = true;
			// An existing child with the same name is kept unless the theme changed; otherwise the
			// layer is emptied and rebuilt.
			if (m_ui_container ["inside_root"] [spirite_name] == null || has_new_theme) 
			{
				ReturnChild (m_ui_container ["inside_root"].transform);
			}
			else
			{
				need_create_child = false;
			}
			// An empty name leaves the layer empty after the return.
			if (need_create_child && !string.IsNullOrEmpty(spirite_name)) 
			{
				spirite_name = GetThemeAssetName(spirite_name);
				
				GetChild(m_ui_container ["inside_root"].transform,
						 spirite_name,
						(Transform arg1) =>
						{
							// Downloads can finish after the final SetDepth below, so the callback
							// sets depth again.
							arg1.localPosition = Vector3.one;
							SetDepth ();
						});
			}
			// Coordinates that fail the check get no middle layer at all.
			if (!MdUtil.CheckCoordVaild (m_cur_coord.m_x, m_cur_coord.m_y, true)) 
			{
				ReturnChild (m_ui_container ["middle_root"].transform);
			} 
			else 
			{
				bool need_create = true;
				string middle_spirite_name = string.Empty;
				// One fixed cell id picks between two names through IsEnemiesCity; capitals pick
				// by their tile's server id; all other cells ask MapCreater.
				if (CityModel.CoordToId (m_cur_coord) == 2500600) 
				{
					if (ThemeEventModel.IsEnemiesCity(m_sid))
					{
						middle_spirite_name = "8-20-11";
					}
                    else
					{
						middle_spirite_name = "8-20-under";
					}
				} else if (is_city && tile.m_server_id != Const.SUPER_THRONE_SVR_ID) {
					middle_spirite_name = "18-24-under";
				} else if (is_city && tile.m_server_id == Const.SUPER_THRONE_SVR_ID) {
					middle_spirite_name = "18-25-under";
				} else {
					middle_spirite_name = MapCreater.GetSpriteName (LayerType.Middle, m_cur_coord.m_x, m_cur_coord.m_y);
				}
				if (m_sid == Const.SUPER_THRONE_SVR_ID && middle_spirite_name.StartsWith ("0-11-")) {
					// Inserts after the "0-11-" prefix: "0-11-3" becomes "0-11-103".
					middle_spirite_name = middle_spirite_name.Insert (5, "10");
				}

				if (is_city) {
					Debug.LogError ("neee_return_child" + need_create + middle_spirite_name);
				}
				if (m_ui_container ["middle_root"] [middle_spirite_name] == null || has_new_theme) 
				{
					ReturnChild (m_ui_container ["middle_root"].transform);
				} else {
					need_create = false;
				}
				if (need_create && !string.IsNullOrEmpty(middle_spirite_name)) 
				{
					middle_spirite_name = GetThemeAssetName(middle_spirite_name);
						
					GetChild(m_ui_container ["middle_root"].transform, middle_spirite_name,
						(Transform arg1) =>
						{
							arg1.localPosition = Vector3.one;
							SetDepth();
						}	
					);
				}
			}
			// Runs for pool hits, which are synchronous; downloaded pieces repeat it in their
			// callbacks.
			SetDepth ();
		}
	}
	private void SetDepth()
	{
		// The inside layer sorts below the middle one; the two themed names looked up below are
		// lifted to 10.
		m_ui_container ["inside_root"].sortingOrder = -10;
		m_ui_container ["middle_root"].sortingOrder = -9;
		string her_palace = GetThemeAssetName("8-20-under");
		string her_palace_caliphty = GetThemeAssetName("8-20-11");
		if (m_ui_container ["middle_root"] [her_palace] != null) {
			m_ui_container ["middle_root"] [her_palace].sortingOrder = 0 + 10;
		}
		if (m_ui_container ["middle_root"] [her_palace_caliphty] != null) {
			m_ui_container ["middle_root"] [her_palace_caliphty].sortingOrder = 0 + 10;
		}
	}
	/// <summary>
	/// 不清理，只用于缓存
	/// </summary>
	void ReturnChild(Transform parent)
	{
		// Each branch must take the child out of parent or the loop would not end.
		// DestroyImmediate is used because a deferred Destroy would leave childCount unchanged.
		while (parent.childCount > 0) {
			Transform trans = parent.GetChild(0);
			string name = trans.name;
			if (WorldMapCamera.m_gameobject_pool.Check (name)) 
			{
				WorldMapCamera.m_gameobject_pool.Return(trans , true);
			}
			else
			{
				GameObject.DestroyImmediate(trans.gameObject);
			}
		}
		PrefabCtrl.StopLoadPrefab (parent);
	}
	/// <summary>
	/// 生成一个储存的物体
	/// </summary>
	void GetChild(Transform trans_parent,string asset_name,Callback<Transform> callback, bool warning = true , bool is_particle = false)
	{
		// 把物体从资源池中取出来
		if (WorldMapCamera.m_gameobject_pool.Check (asset_name)) 
		{
			// A pool hit is synchronous; the piece is parented and reset only when a callback is
			// given.
			Transform sp_trans = WorldMapCamera.m_gameobject_pool.Get (asset_name);
			if (callback != null) {
				sp_trans.parent = trans_parent;
				sp_trans.localPosition = Vector3.zero;
				sp_trans.localScale = Vector3.one;
				callback(sp_trans);
			}
		}
		else
		{
				// A miss downloads, adds the result to the pool and takes it back by asset_name. A
				// failure only logs, when warning is set.
				PrefabCtrl.DownloadPrefab(trans_parent, m_asset_path + asset_name , 
				(GameObject obj) => {
					if(obj != null)
					{
						WorldMapCamera.m_gameobject_pool.Add(obj);
						Transform sp_trans = WorldMapCamera.m_gameobject_pool.Get (asset_name);
						if(is_particle)
						{
							Util.AdaptParticles(sp_trans);
						}
						if (callback != null) {
							sp_trans.parent = trans_parent;
							sp_trans.localPosition = Vector3.zero;
							sp_trans.localScale = Vector3.one;
							callback(sp_trans);
						}
					}
					else
					{
						if(warning)
						{
							Debug.LogError( "Not Exist:" + m_asset_path + asset_name);
						}
					}
			});
		}
	}
	//------------------------------------------------------------------------
	public static void SetAssetPath(string path)
	{
		m_asset_path = path;
	}
	//------------------------------------------------------------------------
	private string GetThemeAssetName(string asset_name)
	{
		// Prefixes a non-empty theme with a dash: theme "snow" turns "8-20-under" into
		// "snow-8-20-under"; an empty theme leaves the name unchanged.
		if (!string.IsNullOrEmpty (m_theme)) 
		{
			asset_name = m_theme + "-" + asset_name;
		}
		return asset_name;
	}
}
