/*
 * Draws, on each SetMapBlock, a diamond outline around a cell whose fortress record at that
 * position has aid equal to own_aid and building state 1. The outline is built from prefab pieces
 * taken from the shared pool on WorldMapCamera, or downloaded and added to that pool first. Its
 * size scales with the fortress maximum rounds. The alliance relation picks the icons, the
 * particle effect and the sorting offsets. Old children are returned to the pool or destroyed
 * before each redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using Color_master;

public class MapFortressAreaControl : CellControl
{
	/// <summary>
	/// Static, so SetAssetPath changes the download folder for every instance.
	/// </summary>
	public static string m_asset_path = "prefab/scene/WorldMap/Prefab/MapTask/";
	private string m_theme = string.Empty;
	private string m_last_theme = string.Empty;
	TransContainer m_ui_container;
	Transform m_throne_under_transform;
	string m_last_name;
	Coord m_cur_coord;
	int m_sid;
	MapTileBase m_map_tile;
	//------------------------------------------------------------------------
	public override bool CanReuse()
	{
		// Refuses reuse while any DynamicLoadPrefab exists below the cell, so MapBlockCreate
		// leaves such cells placed even outside its window.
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
		string name = string.Empty;
		// The container is created on the first call and registers "buff_area_root".
		if (m_ui_container == null) 
		{
			m_ui_container = new TransContainer (transform);
			m_ui_container.Prepare (new string[]{ "buff_area_root" });
		}

		// Every call empties the root first, so the outline is rebuilt each time; there is no
		// early exit.
		ReturnChild (m_ui_container["buff_area_root"].transform);
		m_last_name = this.transform.name;
		// The coordinate comes from the GameObject name that MapBlockCreate assigns.
		m_cur_coord = MapBlockCreate.NameToCoord (this.transform.name);
		m_sid = MapModel.GetMapSvrId ();
		m_theme = MapModel.GetSvrTheme ();
		bool has_new_theme = m_theme != m_last_theme;
		m_last_theme = m_theme;
		int pos = Util.CoordToInt(m_cur_coord);
		//根据坐标获取被占领的要塞，并取得alliance id
		AidColorNode node = MapModel.GetFortressBuffAreaByPos(pos);
		// When the record does not match, the root stays empty after ReturnChild.
		if (node.aid == node.own_aid && (long)node.building_state == 1)
		{
			SetFortressBuffArea(node);        
		}

	}
	private void SetFortressBuffArea(AidColorNode fortress)
	{
		int max_rounds = FortressModel.GetFortressMaxRounds();
		// Example: 2 max rounds give scale 5, diameter 450, height 330, and len = ceil(4 *
		// sqrt(12456)) = ceil(446.43) = 447.
		int scale = max_rounds * 2 + 1;
		//中心点-顶点距离
		int diameter = 90 * scale;
		int height = 66 * scale;
		int len = Mathf.CeilToInt((scale - 1) * Mathf.Sqrt(90 * 90 + 66 * 66));
		string parent_name = "worldmap_fortress_buff_area";

		int relation = AllianceModel.GetAVAEventRelation(fortress.aid);
		// Both names share the relation's icon set; the suffix -0 is used for top edges and -3 for
		// bottom edges.
		string right_icon_name = DataUtil.GetIconName(ICON_TYPE.FORTRESS_BUFF_AREA_LINE, relation) + "-0";
		string left_icon_name = DataUtil.GetIconName(ICON_TYPE.FORTRESS_BUFF_AREA_LINE, relation) + "-3";

		this.GetChild(m_ui_container["buff_area_root"].transform, parent_name,
			(Transform parent_trans) =>
			{
				// Runs after GetChild has parented the piece, and overrides its zero position with
				// (1,1,1).
				parent_trans.localPosition = Vector3.one;
				List<UITransform> a_icons = new List<UITransform>();
				a_icons.Add(m_ui_container[parent_trans]["top_left_icon"]);
				a_icons.Add(m_ui_container[parent_trans]["bottom_left_icon"]);
				a_icons.Add(m_ui_container[parent_trans]["top_right_icon"]);
				a_icons.Add(m_ui_container[parent_trans]["bottom_right_icon"]);
				List<Vector3> positions = new List<Vector3>();
				// Integer halves: diameter 450 and height 330 place the top-left edge at (-225,
				// 165). The bottom edges get small float nudges.
				positions.Add(new Vector3(-diameter / 2, height / 2, 0));
				positions.Add(new Vector3(-diameter / 2 - 1.3f, -height / 2 - 2.1f, 0));
				positions.Add(new Vector3(diameter / 2, height / 2, 0));
				positions.Add(new Vector3(diameter / 2 + 3f, -height / 2 + 1f, 0));
				for (int i = 0; i < a_icons.Count; i++)
				{
					UITransform UI = a_icons[i];
					UI.icon = right_icon_name;
					// Each edge first gets the top icon, and edges whose name contains "bottom"
					// are switched to the -3 icon.
					if (UI.transform.name.Contains("bottom"))
					{
						UI.icon = left_icon_name;
					}
					// Every edge texture is sized len by 29, so its length grows with scale.
					UI.tex_size = new Vector2(len, 29);
					UI.transform.localPosition = positions[i];
				}
				// Top and bottom corners sit at plus and minus height, the side corners at plus
				// and minus diameter; both side corners use the -2 icon.
				m_ui_container[parent_trans]["top_corner_icon"].transform.localPosition = new Vector3(0, height, 0);
				m_ui_container[parent_trans]["bottom_corner_icon"].transform.localPosition = new Vector3(0, -height, 0);
				m_ui_container[parent_trans]["top_corner_icon"].icon = DataUtil.GetIconName(ICON_TYPE.FORTRESS_BUFF_AREA_LINE, relation) + "-1";
				m_ui_container[parent_trans]["bottom_corner_icon"].icon = DataUtil.GetIconName(ICON_TYPE.FORTRESS_BUFF_AREA_LINE, relation) + "-4";
				m_ui_container[parent_trans]["right_corner_icon"].transform.localPosition = new Vector3(diameter, 0.5f, 0);
				m_ui_container[parent_trans]["left_corner_icon"].transform.localPosition = new Vector3(-diameter + 1.9f, 1, 0);
				m_ui_container[parent_trans]["right_corner_icon"].icon = DataUtil.GetIconName(ICON_TYPE.FORTRESS_BUFF_AREA_LINE, relation) + "-2";
				m_ui_container[parent_trans]["left_corner_icon"].icon = DataUtil.GetIconName(ICON_TYPE.FORTRESS_BUFF_AREA_LINE, relation) + "-2";

				string sp_effect_parent_name = "fortress_buff_area_effet";
				// The animation root is emptied on every rebuild, and the effect is added back
				// only when relation is 0.
				ReturnChild(m_ui_container[parent_trans]["anim_root"].transform);
				if (relation == 0)
				{
					if (m_ui_container[parent_trans]["anim_root"][sp_effect_parent_name] == null)
					{
						this.GetChild(m_ui_container[parent_trans]["anim_root"].transform, sp_effect_parent_name,
							(Transform sp_effect_parent_trans) =>
							{

								// Searches the whole cell, not only the effect. For scale 5 each
								// start size becomes about 0.943.
								ParticleSystem[] particles = this.GetComponentsInChildren<ParticleSystem>();
								float particle_size = scale / 4.5f;
								particle_size = scale / 5.3f;
								foreach (var particle in particles)
								{
									particle.startSize = particle_size;
								}
							},
							true, false
						);
					}
					else
					{
						m_ui_container[parent_trans]["anim_root"].active = true;
					}
				}

				// Runs inside the callback, so depth is set only once the outline piece exists to
				// be looked up by name.
				SetDepth(relation);
			},
			true, false
        );
	}

	private void SetDepth(int color)
	{
		// Relation offsets: 0 gives 14, 1 gives 12, 2 gives 13, 3 gives 11, and any other value
		// gives 14. For relation 1, edges get 22, "corner" pieces 23, and "anim" pieces 30000.
		m_ui_container["buff_area_root"].sortingOrder = 10;
		int dic_valve = 0;
		switch (color)
		{
		case 0:
			dic_valve = 14;
			break;
		case 1:
			dic_valve = 12;
			break;
		case 2:
			dic_valve = 13;
			break;
		case 3:
			dic_valve = 11;
			break;
		default:
			dic_valve = 14;
			break;
		}
		Transform parent = m_ui_container["buff_area_root"]["worldmap_fortress_buff_area"].transform;
		m_ui_container[parent].sortingOrder = 10 + dic_valve;
		var children_count = parent.childCount;
		for (int i = 0; i < children_count; i++)
		{
			m_ui_container[parent.GetChild(i)].sortingOrder = 10 + dic_valve;
			m_ui_container[parent.GetChild(i)].depth = 10 + dic_valve;
			if (parent.GetChild(i).name.Contains("corner"))
			{
				m_ui_container[parent.GetChild(i)].sortingOrder = 11 + dic_valve;
				m_ui_container[parent.GetChild(i)].depth = 11 + dic_valve;
			}
			if (parent.GetChild(i).name.Contains("anim"))
			{
				m_ui_container[parent.GetChild(i)].sortingOrder = 30000;
			}
		}
	}
	/// <summary>
	/// 不清理，只用于缓存
	/// </summary>
	void ReturnChild(Transform parent)
	{
		// Each branch must take the child out of parent or the loop would not end.
		// DestroyImmediate is used because a deferred Destroy would leave childCount unchanged.
		while (parent.childCount > 0)
		{
			Transform trans = parent.GetChild(0);
			string name = trans.name;
			if (WorldMapCamera.m_gameobject_pool.Check(name))
			{
				WorldMapCamera.m_gameobject_pool.Return(trans, true);
			}
			else
			{
				Object.DestroyImmediate(trans.gameObject);
			}
		}
		PrefabCtrl.StopLoadPrefab(parent);
	}
	/// <summary>
	/// 生成一个储存的物体
	/// </summary>
	void GetChild(Transform trans_parent, string asset_name, Callback<Transform> callback, bool warning = true, bool is_particle = false)
	{
		// 把物体从资源池中取出来
		if (WorldMapCamera.m_gameobject_pool.Check(asset_name))
		{
			// A pool hit is synchronous; the piece is parented and reset only when a callback is
			// given.
			Transform sp_trans = WorldMapCamera.m_gameobject_pool.Get(asset_name);
			if (callback != null)
			{
				sp_trans.parent = trans_parent;
				sp_trans.localPosition = Vector3.zero;
				sp_trans.localScale = Vector3.one;
				callback(sp_trans);
			}
		}
		else
		{
			// A miss downloads m_asset_path + asset_name, adds the result to the pool, then takes
			// it back out by asset_name. A failed load only logs, and only when warning is set.
			PrefabCtrl.DownloadPrefab(trans_parent, m_asset_path + asset_name,
				(GameObject obj) =>
				{
					if (obj != null)
					{
						WorldMapCamera.m_gameobject_pool.Add(obj);
						Transform sp_trans = WorldMapCamera.m_gameobject_pool.Get(asset_name);
						if (is_particle)
						{
							Util.AdaptParticles(sp_trans);
						          
						}
						if (callback != null)
						{
							sp_trans.parent = trans_parent;
							sp_trans.localPosition = Vector3.zero;
							sp_trans.localScale = Vector3.one;
							callback(sp_trans);
						}
					}
					else
					{
						if (warning)
						{
							Debug.LogError("Not Exist:" + m_asset_path + asset_name);
						}
					}
				}
            );
		}
	}
	//------------------------------------------------------------------------
	public static void SetAssetPath(string path)
	{
		// Static, so it affects every instance, including cells already placed, on their next
		// download.
		m_asset_path = path;
	}
	private void SetTextureStyle(Transform trans, int len, int len_tex)
	{
		UITexture texture = trans.GetComponentInChildren<UITexture>();
		texture.type = UIBasicSprite.Type.Simple;
		texture.transform.localPosition = Vector3.zero;
		Rect rect = texture.uvRect;
		// Integer division before the float conversion: 447 and 100 give 4, and a len_tex of 0
		// throws.
		rect.width = len / len_tex;
		texture.uvRect = rect;
	}

}
