/*
 * Shows a popup panel over the world map tile the player selected and keeps it pinned there while
 * the map moves. view_init registers every tile page with one tab group and builds a UI layer
 * mask; view_open stores the MapTileBase passed under "map_tile_base", hides the pages and starts
 * SetPagePos, which waits for the map scene and the tile's block, pans the world map camera so the
 * panel fits on screen, and then calls SetMapTip to pick and fill the page matching the tile's
 * server type. From then on LateUpdate keeps the panel above the block, and a first touch on
 * another UI collider broadcasts a close. Many fill methods start InvokeRepeating timers that
 * share m_map_tile and cached label transforms; each stops itself when its page is hidden or its
 * time runs out, and several then broadcast a close or refresh and ask MapModel to reload the
 * tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using static DocmBaseData;

public class WorldmapTileView : WindowBaseView
{

	#region property
	/// <summary>
	/// Screen-space band the panel must fit into, set in view_init to the full screen width and the
	/// vertical band from 20% to 70% of the screen height; SetPagePos pans the map camera until the
	/// panel lies inside it.
	/// </summary>
	private Rect m_constraint_rect = new Rect();
	/// <summary>
	/// Panel bounds in screen pixels, measured by SetPagePos from the four bound_* markers and then
	/// re-centered on the tile block's screen point before being compared with m_constraint_rect.
	/// </summary>
	private Rect m_winow_rect = new Rect();
	/// <summary>
	/// Camera that renders this panel; set in view_open, and Update ignores touches until it is
	/// non-null.
	/// </summary>
	private Camera m_cur_camera = null;
	/// <summary>
	/// True only while SetPagePos waits for its camera pan; view_close leaves the root alone during
	/// that time.
	/// </summary>
	private bool m_is_opening = false;
	/// <summary>
	/// Set once SetPagePos has positioned and filled the panel; LateUpdate tracks the block only
	/// while it is true, and view_open clears it for each new tile.
	/// </summary>
	private bool m_window_opened = false;
	/// <summary>
	/// Map block the panel is anchored to. m_last_block_tran_name keeps its name from lookup time;
	/// if the block later carries a different name, or is destroyed, UpdateCameraPosition closes
	/// the panel.
	/// </summary>
	private Transform m_block_tran = null;
	private string m_last_block_tran_name = null;
	/// <summary>
	/// Bitmask with one bit per layer from UICameraManeger.CAMERA_BEGIN_LAYER up to, not including,
	/// CAMERA_END_LAYER; CloseWindow uses it to raycast against UI layers.
	/// </summary>
	private int m_ui_mask = 0;
	/// <summary>
	/// Found once from the WorldMap_scene object and reused by later openings; SetPagePos only
	/// searches while it is still null.
	/// </summary>
	private Camera m_cache_world_map_camera = null;
	private Transform m_world_map_panel = null;
	/// <summary>
	/// Refreshed from MapModel.IsSelfServer on every open.
	/// </summary>
	private bool is_self_server = true;
	/// <summary>
	/// Every transform named march_icon under the panel, collected once in view_init; SetMapTip
	/// gives each active one the icon of the button it sits in.
	/// </summary>
	private List<Transform> m_march_icon_trans_list = null;
	/// <summary>
	/// Tile being shown; replaced on each open and refresh, and read by every fill method and
	/// repeating timer.
	/// </summary>
	private MapTileBase m_map_tile = new MapTileBase();
	/// <summary>
	/// Holds each page as a tab so SetMapTip can show the page that matches the tile.
	/// </summary>
	private TabGroup m_page_tabs = new TabGroup ();
	/// <summary>
	/// Reward slots of the dark force page, filled in view_init with reward_show_count entries in
	/// index order.
	/// </summary>
	private List<Transform> m_reward_trans_list = new List<Transform>();
	/// <summary>
	/// Number of reward slots; SetRewardsInfo shows at most this many rewards and hides the
	/// remaining slots.
	/// </summary>
	private static int reward_show_count = 4;
	/// <summary>
	/// Header block picked by FillResourceStationData; SetResourceProcess writes the remaining
	/// supply into it, so it must be assigned before the first SetResourceProcess or
	/// FreshResourceProcess call.
	/// </summary>
	private UITransform m_resource_header_trans;
	/// <summary>
	/// This and the following label transforms are stored by the fill methods so the matching
	/// repeating timers rewrite the same labels each tick; some of those timers cancel themselves
	/// when their transform is null.
	/// </summary>
	private Transform building_time_trans;
	private Transform peace_time_trans;
	private Transform crystal_num_trans;
	private Transform m_duralibity_trans;
	private Transform cur_trans;
	private Transform expire_time_trans;
	private Transform m_dark_force_trans;
	private Transform load_resource_trans;
	/// <summary>
	/// Key of the page currently shown; SetBookMark, the alliance building fill methods and some
	/// timers index m_ui_container with it, so it must match the page SetMapTip selected.
	/// </summary>
	private string m_tab_name = string.Empty;
	/// <summary>
	/// Background color from the last SetRelationBackground call, used to restart the relation
	/// effect only when the color actually changes.
	/// </summary>
	private Color m_last_anim_color = new Color ();
	#endregion

	#region method
	public WorldmapTileView () : base ()
	{
	}

	/// <summary>
	/// Runs once to register pages and precompute values that do not depend on the tile; view_open
	/// and SetMapTip rely on the tab group and reward slots built here.
	/// </summary>
	public override void view_init (Hashtable map)
	{
		window_depth = 2;
		m_ui_container.Prepare (
			"space_tile_page",
			"player_city_page",
			"camp_page",
			"resource_station_page",
			"idol_page",
			"manor_page",
			"dark_force_page",
			"relation_bg_root",
			"fortress_page",
			"buff_building_page",
			"resource_building_page",
			"capital_page",
			"iron_throne_page",
			"tomb_page"
		);
		// Collected once here, so march icons added to the panel later are not in the list.
		m_march_icon_trans_list = Util.GetAllTrans (transform, "march_icon");
		// Rect.Set takes x, y, width, height. On a 1080x1920 screen this gives x from 0 to 1080
		// and y from 384 to 1344.
		m_constraint_rect.Set (0f, Screen.height * 0.2f, (float)Screen.width, Screen.height * 0.5f);
		// SetMapTip later selects one of these pages with SetTab.
		m_page_tabs.AddTab (m_ui_container ["space_tile_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["player_city_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["camp_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["resource_station_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["idol_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["manor_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["dark_force_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["alliance_fortress_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["capital_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["iron_throne_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["tomb_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["fortress_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["buff_building_page"].transform);
		m_page_tabs.AddTab (m_ui_container ["resource_building_page"].transform);
		// The relation background gets its own sorting layer id, separate from the panel root, so
		// the two are ordered independently when drawn.
		m_ui_container [m_trans].sortingLayerID = 2;
		m_ui_container ["relation_bg_root"].sortingLayerID = 1;
		// Reset before the bits are OR-ed in so a second init does not keep old layers. Worked
		// example: if the range were 8 to 11, bits 8, 9 and 10 give 256 + 512 + 1024 = 1792.
		m_ui_mask = 0;
		for (int i = UICameraManeger.CAMERA_BEGIN_LAYER; i < UICameraManeger.CAMERA_END_LAYER; i++) {
			m_ui_mask |= 1 << i;
		}
		// Slot names are Util.AddParam(i) followed by reward_item under rewards_info, one for each
		// index 0 to 3; SetRewardsInfo pairs slot i with reward i.
		for (int i = 0; i < reward_show_count; i++) {
			m_reward_trans_list.Add (m_ui_container ["dark_force_page"] ["rewards_info"] [Util.AddParam (i) + "reward_item"].transform);
		}
	}

	/// <summary>
	/// Coroutine run on each open: it loads page backgrounds, takes the new tile, resets
	/// positioning state and hands off to SetPagePos; the single yield ends it after one step.
	/// </summary>
	public override IEnumerator view_open (Hashtable map)
	{
		is_self_server = MapModel.IsSelfServer ();
		// Hides every page until SetPagePos has finished, so the panel does not show the previous
		// tile's content at the wrong spot.
		Util.SetActiveChildren (m_trans.gameObject, false);
		// Background textures are loaded on every open; most detail pages use small texture 25,
		// the dark force and tomb pages use 84 and 35, and the control time buttons use manor icon
		// 6.
		IconCtrl.LoadIcon (m_ui_container ["space_tile_page"] ["common_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["player_city_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["camp_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["resource_station_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["manor_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["manor_page"] ["detail_info"] ["manor_info_status_root"] ["control_time_btn"] ["sp"].transform, DataUtil.GetIconName (ICON_TYPE.MANOR_MAIN, 6));
		IconCtrl.LoadIcon (m_ui_container ["iron_throne_page"] ["iron_throne_control_time_btn"] ["sp"].transform, DataUtil.GetIconName (ICON_TYPE.MANOR_MAIN, 6));
		IconCtrl.LoadIcon (m_ui_container ["capital_page"] ["capital_control_time_btn"] ["sp"].transform, DataUtil.GetIconName (ICON_TYPE.MANOR_MAIN, 6));
		IconCtrl.LoadIcon (m_ui_container ["idol_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["alliance_fortress_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["fortress_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["buff_building_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["resource_building_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["capital_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["iron_throne_page"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["dark_force_page"] ["has_reward_status"] ["bg_root"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 84));
		IconCtrl.LoadIcon (m_ui_container ["dark_force_page"] ["no_reward_status"] ["bg_root"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 84));
		IconCtrl.LoadIcon (m_ui_container ["dark_force_page"] ["boss_dead_status"] ["detail_info"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 25));
		IconCtrl.LoadIcon (m_ui_container ["dark_force_page"] ["has_reward_status"] ["bg_root"] ["bg_left"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 35));
		IconCtrl.LoadIcon (m_ui_container ["dark_force_page"] ["no_reward_status"] ["bg_root"] ["bg_left"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 35));
		IconCtrl.LoadIcon (m_ui_container ["tomb_page"] ["bg_root"] ["bg"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 84));
		IconCtrl.LoadIcon (m_ui_container ["tomb_page"] ["bg_root"] ["bg_left"].transform, DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 35));

		// Cleared so LateUpdate stops following the previous tile's block until the new position
		// is set.
		m_window_opened = false;
		m_map_tile = (MapTileBase)map ["map_tile_base"];
		// Sets m_tab_name from the tile type before positioning; SetMapTip later shows and fills
		// that page and sets the key again.
		UpdatePageType ();
		m_cur_camera = m_camera_obj.m_camera.GetComponent <Camera>();
		// Starting zoom; UpdateCameraPosition replaces it with the world camera's size divided by
		// 0.7826 once the panel is placed.
		m_cur_camera.orthographicSize = 1.15f;
		// String-based StopCoroutine cancels a SetPagePos still running from an earlier open, so
		// only one positioning pass acts on the new tile; m_is_opening is cleared because a
		// stopped pass may have left it true.
		StopCoroutine ("SetPagePos");
		m_is_opening = false;
		StartCoroutine ("SetPagePos");
		yield return false;
	}

	/// <summary>
	/// Reloads the tile from the message and refills the current page in place, without moving the
	/// camera; the background is recolored without replaying tweens, so its effect restarts only if
	/// the color changed.
	/// </summary>
	private void view_refresh (Hashtable map)
	{
		m_map_tile = (MapTileBase)map ["map_tile_base"];
		SetMapTip ();
		SetRelationBackground (false);
	}

	/// <summary>
	/// While SetPagePos is still panning the camera, the root and m_window_opened are left as they
	/// are; otherwise the root is hidden and LateUpdate tracking stops.
	/// </summary>
	public override IEnumerator view_close (Hashtable map)
	{
		if (!m_is_opening) {
			m_ui_container [m_trans].active = false;
			m_window_opened = false;
		}

		yield return false;
	}

	/// <summary>
	/// Maps m_map_tile.m_server_type to a page key with the same table as SetMapTip but shows and
	/// fills nothing. Server types 0 and 15 share space_tile_page, and 12 and 13 share
	/// dark_force_page. For type 18 the tile type decides: 24 gives capital_page and 25
	/// iron_throne_page; any other tile type, and any server type not listed, leaves m_tab_name as
	/// it was for the previous tile.
	/// </summary>
	private void UpdatePageType ()
	{
		switch (m_map_tile.m_server_type) {
		case 0:
			{
				m_tab_name = "space_tile_page";
				break;
			}
		case 1:
			{
				m_tab_name = "player_city_page";
				break;
			}
		case 10:
			{
				m_tab_name = "camp_page";
				break;
			}
		case 2:
			{
				m_tab_name = "resource_station_page";
				break;
			}
		case 11:
			{
				m_tab_name = "idol_page"; 
				break;
			}
		case 8:
			{
				m_tab_name = "manor_page";
				break;
			}
		case 12:
		case 13:
			{
				m_tab_name = "dark_force_page";
				break;
			}
		case 15:
			{
				m_tab_name = "space_tile_page";
				break;
			}
		case 16:
			{
				m_tab_name = "fortress_page";
				break;
			}
		case 19:
			{
				m_tab_name = "buff_building_page";
				break;
			}
		case 20:
			{
				m_tab_name = "resource_building_page";
				break;
			}
		case 18:
			{
				if (m_map_tile.m_tile_type == 24) {
					m_tab_name = "capital_page";
				} else if (m_map_tile.m_tile_type == 25) {
					m_tab_name = "iron_throne_page";
				}
				break;
			}
		case 17:
			{
				m_tab_name = "tomb_page";
				break;
			}
		default:
			break;
		}
	}

	/// <summary>
	/// Chooses and fills the page for the tile, then refreshes bookmark buttons and march icons.
	/// MapModel.UpdateTileNameDesc first updates the tile through ref so names and descriptions are
	/// current before any label is written. Each case shows its page, records its key in m_tab_name
	/// and then calls the page's fill method, some of which read that key. A server type not
	/// listed, or type 18 with a tile type other than 24 or 25, fills nothing and keeps the
	/// previous key, which SetBookMark then uses.
	/// </summary>
	private void SetMapTip ()
	{
		MapModel.UpdateTileNameDesc (ref m_map_tile);
		switch (m_map_tile.m_server_type) {
		case 0:
			{
				m_page_tabs.SetTab (m_ui_container ["space_tile_page"].transform);
				m_tab_name = "space_tile_page";
				FillSpaceData (m_map_tile);
				break;
			}
		case 1:
			{
				m_page_tabs.SetTab (m_ui_container ["player_city_page"].transform);
				m_tab_name = "player_city_page";
				FillCityData ();
				break;
			}
		case 10:
			{
				m_page_tabs.SetTab (m_ui_container ["camp_page"].transform);
				m_tab_name = "camp_page";
				FillCampData ();
				break;
			}
		case 2:
			{
				m_page_tabs.SetTab (m_ui_container ["resource_station_page"].transform);
				m_tab_name = "resource_station_page";
				FillResourceStationData (m_map_tile);
				break;
			}
		case 11:
			{
				m_page_tabs.SetTab (m_ui_container ["idol_page"].transform);
				m_tab_name = "idol_page"; 
				FillIdolData ();
				break;
			}
		case 8:
			{
				m_page_tabs.SetTab (m_ui_container ["manor_page"].transform);
				m_tab_name = "manor_page";
				FillManorData (); 
				break;
			}
		case 12:
		case 13:
			{
				m_page_tabs.SetTab (m_ui_container ["dark_force_page"].transform);
				m_tab_name = "dark_force_page";
				FillDarkForceData ();
				break;
			}
		case 15:
			{
				m_page_tabs.SetTab (m_ui_container ["space_tile_page"].transform);
				m_tab_name = "space_tile_page";
				FillSpeicalSpaceData (m_map_tile);
				break;
			}
		case 16:
			{
				m_page_tabs.SetTab (m_ui_container ["fortress_page"].transform);
				m_tab_name = "fortress_page";
				FillFortressData (m_map_tile);
				break;
			}
		case 19:
			{
				m_page_tabs.SetTab (m_ui_container ["buff_building_page"].transform);
				m_tab_name = "buff_building_page";
				FillBuffBuildingData (m_map_tile);
				break;
			}
		case 20:
			{
				m_page_tabs.SetTab (m_ui_container ["resource_building_page"].transform);
				m_tab_name = "resource_building_page";
				FillResourceBuildingData (m_map_tile);
				break;
			}
		case 18:
			{
				if (m_map_tile.m_tile_type == 24) {
					m_page_tabs.SetTab (m_ui_container ["capital_page"].transform);
					m_tab_name = "capital_page";
					FillCapitalData (m_map_tile);
				} else if (m_map_tile.m_tile_type == 25) {
					m_page_tabs.SetTab (m_ui_container ["iron_throne_page"].transform);
					m_tab_name = "iron_throne_page";
					FillIronThroneData (m_map_tile);
				}
				break;
			}
		case 17:
			{
				m_page_tabs.SetTab (m_ui_container ["tomb_page"].transform);
				m_tab_name = "tomb_page";
				FillTombData ();
				break;
			}
		default:
			break;
		}
		// Runs after the switch because SetBookMark indexes the page chosen above through
		// m_tab_name.
		SetBookMark ();
		// Only active icons are updated. The button name is the icon's parent name with any fake_
		// prefix removed, so fake_attack_btn and attack_btn both get WORLD_MAP_SCENE_POP 9. Names
		// not listed, and special_btn on any server type but 15, leave icon as string.Empty, which
		// is still assigned.
		foreach (Transform march_icon_trans in m_march_icon_trans_list) {
			if (m_ui_container [march_icon_trans].active) {
				string icon = string.Empty;
				string btn_name = march_icon_trans.parent.name.Replace ("fake_", string.Empty);
				switch (btn_name) {
				case "occupy_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 7);
						break;
					}
				case "scout_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 8);
						break;
					}
				case "attack_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 9);
						break;
					}
				case "rally_war_btn":
				case "encamped_btn":	
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 10);
						break;
					}
				case "reinforce_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 11);
						break;
					}
				case "transport_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 12);
						break;
					}
				case "reinforcements_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 13);
						break;
					}
				case "view_city_btn":
				case "enter_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 14);
						break;
					}
				case "move_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 15);
						break;
					}
				case "camp_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 16);
						break;
					}
				case "camp_troops_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 17);
						break;
					}
				case "recall_btn":
				case "camp_recall_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 18);
						break;
					}
				case "capture_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 19);
						break;
					}
				case "idol_btn":
				case "manor_btn":
					{
						icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 20);
						break;
					}
				case "special_btn":
					{
						if (m_map_tile.m_server_type == 15) {
							icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 21);
						}
						break;
					}
				}
				m_ui_container [march_icon_trans].icon = icon;
				// The capture button also carries a ring effect when the tile has a dragon ransom:
				// the animation is loaded under the icon and switched on. Otherwise the effect is
				// switched off only when a child of that name is found.
				if (btn_name == "capture_btn") {
					if (m_map_tile.m_has_dragon_ransom) {
						ResourceManager.LoadAnimation (m_ui_container [march_icon_trans].transform, "animation/bubble_ring_effect", null);
						m_ui_container [march_icon_trans] ["bubble_ring_effect"].active = true;
					} else {
						if (m_ui_container [march_icon_trans] ["bubble_ring_effect"] != null) {
							m_ui_container [march_icon_trans] ["bubble_ring_effect"].active = false;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Coroutine that places the panel and then fills it. It polls every 0.1 s until the
	/// WorldMap_scene object exists and the map panel has a child named for the tile's coordinates,
	/// so opening before the map is built just waits. It then measures the panel on screen, centers
	/// it on the block, and if it sticks out of m_constraint_rect it tweens the world map camera to
	/// shift the map by the overflow. Only after the pan does it fill the page, color the
	/// background with animation, set m_window_opened and place the panel once.
	/// </summary>
	private IEnumerator SetPagePos ()
	{
		if (m_cache_world_map_camera == null) {
			GameObject world_map_go = GameObject.Find ("WorldMap_scene");
			// If the scene never appears this loop keeps polling until the next view_open stops
			// the coroutine.
			while (world_map_go == null) {
				world_map_go = GameObject.Find ("WorldMap_scene");
				yield return new WaitForSeconds (0.1f);
			}
			m_cache_world_map_camera = m_ui_container [world_map_go] ["world_map_camera"].transform.GetComponent <Camera> ();
			m_world_map_panel = m_ui_container [world_map_go] ["world_map_panel"] ["world_map"].transform;
		}

		// MapBlockCreate.CoordToName gives the block object's name for the tile coordinates, so
		// the lookup below finds this tile's block once it exists.
		string block_name = MapBlockCreate.CoordToName (m_map_tile.m_tile_coord.m_x, 
			                    m_map_tile.m_tile_coord.m_y);
		while (m_ui_container [m_world_map_panel] [block_name] == null) {
			yield return new WaitForSeconds (0.1f);
		}
		m_block_tran = m_ui_container [m_world_map_panel] [block_name].transform;
		m_last_block_tran_name = m_block_tran.name;

		// Panel size comes from four marker objects converted through this panel's camera: left
		// and bottom give the corner, right minus left the width and top minus bottom the height.
		m_winow_rect.x = m_cur_camera.WorldToScreenPoint (m_ui_container ["bound_left"].transform.position).x;
		m_winow_rect.y = m_cur_camera.WorldToScreenPoint (m_ui_container ["bound_bottom"].transform.position).y;
		m_winow_rect.width = m_cur_camera.WorldToScreenPoint (m_ui_container ["bound_right"].transform.position).x - m_winow_rect.x;
		m_winow_rect.height = m_cur_camera.WorldToScreenPoint (m_ui_container ["bound_top"].transform.position).y - m_winow_rect.y;
		bool need_move = false;
		Vector3 screen_offset_len = new Vector3 ();
		// Setting center keeps the measured size and moves the rect so the panel is centered on
		// the block's screen point as the world map camera sees it.
		m_winow_rect.center = m_cache_world_map_camera.WorldToScreenPoint (m_block_tran.position);
		// Vertical rule: if the top is above the band's top, or the panel is at least as tall as
		// the band, the top is aligned to the band's top; only otherwise is a low bottom raised.
		// Example with a band from 384 to 1344: a 400-high panel centered at 1300 has its top at
		// 1500, so the offset is 1344 - 1500 = -156.
		if (m_winow_rect.yMax > m_constraint_rect.yMax || m_constraint_rect.yMax - m_constraint_rect.yMin <= m_winow_rect.yMax - m_winow_rect.yMin) {
			screen_offset_len.y = m_constraint_rect.yMax - m_winow_rect.yMax;
			need_move = true;
		} else if (m_winow_rect.yMin < m_constraint_rect.yMin) {
			screen_offset_len.y = m_constraint_rect.yMin - m_winow_rect.yMin;
			need_move = true;
		}
		// Horizontal rule mirrors it with the left edge taking priority: a panel too far left, or
		// at least as wide as the band, is aligned to the left edge, otherwise a right overflow is
		// pulled back. Example: band 0 to 1080 and a 300-wide panel centered at 1000 has its right
		// edge at 1150, so the offset is -70.
		if (m_winow_rect.xMin < m_constraint_rect.xMin || m_constraint_rect.xMax - m_constraint_rect.xMin <= m_winow_rect.xMax - m_winow_rect.xMin) {
			screen_offset_len.x = m_constraint_rect.xMin - m_winow_rect.xMin;
			need_move = true;
		} else if (m_winow_rect.xMax > m_constraint_rect.xMax) {
			screen_offset_len.x = m_constraint_rect.xMax - m_winow_rect.xMax;
			need_move = true;
		}
		if (need_move) {
			// Turns the pixel offset into a world-space vector by subtracting the world point of
			// screen zero. The camera moves by minus that vector, so the map and block shift by
			// the offset on screen and the panel lands inside the band.
			Vector3 offset_pos = (m_cache_world_map_camera.ScreenToWorldPoint (screen_offset_len)
			                   - m_cache_world_map_camera.ScreenToWorldPoint (Vector3.zero));
			Vector3 tar_pos = m_cache_world_map_camera.transform.position - offset_pos;
			// The pan runs at 700 pixels per second, capped at 0.2 s: a 70 px offset takes 0.1 s,
			// while the 156 px example above would take about 0.223 s and is cut to 0.2 s.
			float duration = screen_offset_len.magnitude / 700f;
			duration = duration > 0.2f ? 0.2f : duration;
			// Any running tween on the camera is killed first so two moves never compete for its
			// position.
			m_cache_world_map_camera.transform.DOKill (false);
			m_cache_world_map_camera.transform.DOMove (tar_pos, duration).SetEase (Ease.Linear);
			// Held for the tween's duration so view_close does not hide the panel mid-pan.
			m_is_opening = true;
			yield return new WaitForSeconds (duration);
			m_is_opening = false;
		}
		// Filling happens only after the pan; then the background is colored with tween replay,
		// LateUpdate tracking is enabled and the panel is placed at once rather than waiting a
		// frame.
		SetMapTip ();
		SetRelationBackground (true);
		m_window_opened = true;
		UpdateCameraPosition ();
	}

	/// <summary>
	/// Unity calls LateUpdate after every Update of the frame, so while the panel is open it is
	/// placed at the block's latest screen position each frame.
	/// </summary>
	private void LateUpdate ()
	{
		if (m_window_opened) {
			UpdateCameraPosition ();
		}
	}

	/// <summary>
	/// Pins the panel above the block. The panel camera copies the world camera's zoom scaled by
	/// 1/0.7826, so a world size of 0.9 gives about 1.15, the value view_open starts with. The
	/// block's world position goes to the screen through the world camera and back to world space
	/// through the panel camera, and the panel is then lowered by 60 local units.
	/// </summary>
	private void UpdateCameraPosition ()
	{
		// The block counts as present only while it exists and still has the name recorded when it
		// was found; a destroyed or renamed block takes the else branch, which closes the panel
		// and resets MapBlockControl's selected child to -1.
		if (m_cache_world_map_camera != null && m_block_tran != null && m_block_tran.name == m_last_block_tran_name) {
			m_cur_camera.orthographicSize = m_cache_world_map_camera.orthographicSize / 0.7826f;
			Vector3 screenPos = m_cache_world_map_camera.WorldToScreenPoint (m_block_tran.position);
			m_trans.position = m_cur_camera.ScreenToWorldPoint (screenPos);
			m_trans.localPosition -= new Vector3 (0f, 60f, 0f);
		} else {
			//close window
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_close"), null);
			MapBlockControl.SetSelectedChild (-1);
		}
	}

	/// <summary>
	/// Only the first touch is checked, and only in the frame it begins; touches are ignored until
	/// view_open has set m_cur_camera.
	/// </summary>
	private void Update ()
	{
		if (m_cur_camera != null
		    && Input.touchCount > 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				CloseWindow (Input.GetTouch (0).position);
			}
		}
	}

	/// <summary>
	/// Decides whether a touch closes the panel; nothing happens while a guide runs. A ray from the
	/// panel camera against the panel camera's own layers comes first, and a hit means the touch
	/// landed on the panel, which stays open. Otherwise a ray from the UI camera is cast against
	/// m_ui_mask XOR the panel's culling mask, and only a hit there broadcasts action_close; a
	/// touch that hits no collider at all leaves the panel open.
	/// </summary>
	private void CloseWindow (Vector3 pos)
	{
		if(GuideModel.IsGuideing() || GuideModel.IsNotForceGuideing())
		{
			return;
		}
		RaycastHit hit;
		Ray ray = m_cur_camera.ScreenPointToRay (pos);
		bool is_hit = Physics.Raycast (ray, out hit, Mathf.Infinity, m_cur_camera.cullingMask);
		if (!is_hit) {
			ray = UICameraManeger.GetInstance ().GetUICamera ().ScreenPointToRay (pos);
			// XOR keeps the layers that are in exactly one of the masks. Example: m_ui_mask 1792
			// (layers 8 to 10) with a culling mask of 512 (layer 9) gives 1280, layers 8 and 10.
			is_hit = Physics.Raycast (ray, out hit, Mathf.Infinity, m_ui_mask ^ m_cur_camera.cullingMask);
			if (is_hit) {
				MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_close"), null);
			}
		}
	}

	/// <summary>
	/// Redraws only the bookmark, information and profile buttons of the current page.
	/// </summary>
	private void view_refresh_bookmark (Hashtable map)
	{
		SetBookMark ();
	}

	/// <summary>
	/// The bookmark is looked up by server id and tile id. A non-zero type shows the marked icon
	/// with the bookmark's own icon name, and type 0 shows not_mark with the default icon.
	/// information_btn and profile_btn are optional and only get icons on pages that have them.
	/// </summary>
	void SetBookMark ()
	{
		BookmarkBrief bm = BookmarkModel.GetBookmark (m_map_tile.m_server_id, m_map_tile.m_tile_id);
		if (bm.m_type != 0) {
			m_ui_container [m_tab_name] ["book_mark_btn"] ["marked"].active = true;
			m_ui_container [m_tab_name] ["book_mark_btn"] ["marked"].icon = bm.m_icon_name;
			m_ui_container [m_tab_name] ["book_mark_btn"] ["not_mark"].active = false;
		} else {
			m_ui_container [m_tab_name] ["book_mark_btn"] ["not_mark"].active = true;
			m_ui_container [m_tab_name] ["book_mark_btn"] ["not_mark"].icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 1);
			m_ui_container [m_tab_name] ["book_mark_btn"] ["marked"].active = false;
		}
		if (m_ui_container [m_tab_name] ["information_btn"] != null) {
			m_ui_container [m_tab_name] ["information_btn"].icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 5);
		}

		if (m_ui_container [m_tab_name] ["profile_btn"] != null) {
			m_ui_container [m_tab_name] ["profile_btn"].icon = DataUtil.GetIconName (ICON_TYPE.WORLD_MAP_SCENE_POP, 6);
		}
	}

	/// <summary>
	/// Colors the relation ring behind the panel and can replay the panel's intro tweens and the
	/// ring effect. Server type 16 is colored by AllianceModel.GetAVAEventRelation for the
	/// occupying alliance id; every other type is colored by m_belong_type.
	/// </summary>
	void SetRelationBackground (bool need_anim)
	{
		Color bg_color = new Color ();
		if (m_map_tile.m_server_type == 16) {
			// Relations 0 to 3 each get a fixed color; any other value leaves new Color(), all
			// zero, which becomes opaque black after the alpha step below.
			switch (AllianceModel.GetAVAEventRelation (m_map_tile.m_occupy_aid)) {
			case 0:
				bg_color = UiUtil.IntToColor ("#1C28A58C");
				break;
			case 2:
				bg_color = UiUtil.IntToColor ("#BA2C2C96");
				break;
			case 1:
				bg_color = UiUtil.IntToColor ("#6aca29ff");
				break;
			case 3:
				bg_color = UiUtil.IntToColor ("#B6B115B4");
				break;
			}
		} else {
			// Belong types 3 and 6 share one color, types 0, 1, 2 and 4 each have their own, and
			// any other value falls back to a last color.
			if (m_map_tile.m_belong_type == 0) {
				bg_color = UiUtil.IntToColor ("#1C28A58C");
			} else if (m_map_tile.m_belong_type == 3 || m_map_tile.m_belong_type == 6) {
				bg_color = UiUtil.IntToColor ("#BA2C2C96");
			} else if (m_map_tile.m_belong_type == 1) {
				bg_color = UiUtil.IntToColor ("#30B3CC96");
			} else if (m_map_tile.m_belong_type == 2) {
				bg_color = UiUtil.IntToColor ("#B6B115B4");
			} else if (m_map_tile.m_belong_type == 4) {
				bg_color = UiUtil.IntToColor ("#6aca29ff");
			} else {
				bg_color = UiUtil.IntToColor ("#7DD1DD80");
			}
			// These server types take the same color as belong types 3 and 6, whatever the tile's
			// belong type.
			if (m_map_tile.m_server_type == 11 || m_map_tile.m_server_type == 12 || m_map_tile.m_server_type == 13 || m_map_tile.m_server_type == 15 || m_map_tile.m_server_type == 17) {
				bg_color = UiUtil.IntToColor ("#BA2C2C96");
			}
		}
		// Only the RGB of the chosen hex string is used; the sprite is always drawn fully opaque.
		bg_color.a = 1f;
		m_ui_container ["relation_bg_root"] ["yuanhuan_sp"].transform.GetComponent <SpriteRenderer> ().color = bg_color;
		if (need_anim) {
			// Every UITweener under the panel is rewound and played forward, so the open animation
			// starts from its first frame even if an earlier open left it finished.
			UITweener[] tweeners = m_ui_container[m_trans].transform.GetComponentsInChildren<UITweener>();
			foreach (UITweener tween in tweeners) {
				tween.ResetToBeginning ();
				tween.PlayForward ();
			}
		}
		// Turning the ring root off and on restarts whatever its children do on enable, and
		// DelayStopAnim stops its particle systems one second later. CancelInvoke comes first, so
		// a second call within that second restarts the delay instead of queuing two stops.
		if (need_anim || m_last_anim_color != bg_color) {
			m_ui_container ["relation_bg_root"].active = false;
			m_ui_container ["relation_bg_root"].active = true;
			CancelInvoke ("DelayStopAnim");
			Invoke ("DelayStopAnim", 1f);
		}
		// Stored so a later call with the same color and no animation skips the restart.
		m_last_anim_color = bg_color;
	}

	/// <summary>
	/// ParticleSystem.Stop with default arguments stops emission, so particles already alive finish
	/// their lifetime instead of vanishing.
	/// </summary>
	void DelayStopAnim ()
	{
		ParticleSystem[] ps = m_ui_container ["relation_bg_root"].transform.GetComponentsInChildren <ParticleSystem> ();
		foreach (ParticleSystem p in ps) {
			p.Stop ();
		}
	}

	/// <summary>
	/// Computes gathering progress at a resource station and writes it to the optional progress bar
	/// and to the header's supply label. Only action status 4 computes amounts; statuses 0 and 6
	/// show label 10045 and statuses 100 and 2 show 10054 with a full bar, and any other status
	/// hides the bar. With is_refresh set, as FreshResourceProcess does, an expired gather instead
	/// cancels the refresher, closes the panel and reloads the tile.
	/// </summary>
	private void SetResourceProcess (Transform progress_trans = null, bool is_refresh = false)
	{
		string needed_res_num_desc = string.Empty;
		float need_res_process = 1f;
		bool is_tip_vis = true;
		string supply_num_desc = Util.LongValueToCommaString (m_map_tile.m_supply_left_num);
		if (m_map_tile.m_action_status == 4) {
			// Amount gathered so far: time since m_occupy_time times m_draw_speed divided by
			// 3,600,000, plus m_has_load_num, rounded down. Example: 7,200,000 elapsed at speed
			// 500 with 100 already loaded gives 1000 + 100 = 1100.
			long cur_s = Mathf.FloorToInt ((TimerManager.GameTime () - m_map_tile.m_occupy_time) * m_map_tile.m_draw_speed / (1000.0f * 3600) + m_map_tile.m_has_load_num);
			// The same formula up to m_end_time gives the amount at the end of the gather;
			// load_num is the smaller of that and the supply left on the tile.
			long end_s = Mathf.FloorToInt ((m_map_tile.m_end_time - m_map_tile.m_occupy_time) * m_map_tile.m_draw_speed / (1000.0f * 3600) + m_map_tile.m_has_load_num);
			long load_num = m_map_tile.m_supply_left_num;
			if (load_num > end_s) {
				load_num = end_s;
			}
			// Supply still on the tile after the amount gathered so far, floored at 0.
			long left_load = m_map_tile.m_supply_left_num - cur_s;
			if (left_load < 0L) {
				left_load = 0L;
			}
			// Once the gathered amount reaches load_num the label shows load/load with a full bar;
			// this branch also takes load_num 0 whenever the gathered amount is not negative, so
			// the division below is not reached with 0. Example: 1100 gathered out of 2000 shows
			// 1100/2000 and a bar at 0.55.
			if (cur_s >= load_num) {
				needed_res_num_desc = DocmData.GetEscLabel (33048, 
					Util.LongValueToString (load_num) + "&" + Util.LongValueToString (load_num));
				need_res_process = 1f;
			} else {
				needed_res_num_desc = DocmData.GetEscLabel (33048, 
					Util.LongValueToString (cur_s) + "&" + Util.LongValueToString (load_num));
				need_res_process = cur_s * 1f / load_num;
			}
			supply_num_desc = Util.LongValueToCommaString (left_load);
			// Time is checked after the values are built; on expiry the method returns before
			// writing anything to the panel being closed.
			long time_left = m_map_tile.m_end_time - TimerManager.GameTime ();
			if (time_left < 0 && is_refresh) {
				CancelInvoke ("FreshResourceProcess");
				MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_close"), new Hashtable ());
				MapModel.Fresh (m_map_tile.m_tile_id);
				MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
				return;
			}
		} else if (m_map_tile.m_action_status == 6
		           || m_map_tile.m_action_status == 0) {
			needed_res_num_desc = DocmData.GetLabel (10045);
			need_res_process = 1f;
		} else if (m_map_tile.m_action_status == 100
		           || m_map_tile.m_action_status == 2) {
			needed_res_num_desc = DocmData.GetLabel (10054);
			need_res_process = 1f;
		} else {
			is_tip_vis = false;
		}
		// Without a progress bar only the supply label is written. The recall button on the
		// own-station tab is shown only in status 4, and is set active only when it is not
		// already, so the per-second refresh does not toggle it.
		if (progress_trans != null) {
			m_ui_container [progress_trans] ["process_val_desc"].text = needed_res_num_desc;
			m_ui_container [progress_trans].sliderValue = need_res_process;
			m_ui_container [progress_trans].active = is_tip_vis;
			if (m_map_tile.m_action_status == 4) {
				if (!m_ui_container ["resource_station_page"] ["resource_occupied_myself_status"] ["recall_btn"].active) {
					m_ui_container ["resource_station_page"] ["resource_occupied_myself_status"] ["recall_btn"].active = true;
				}
			} else {
				m_ui_container ["resource_station_page"] ["resource_occupied_myself_status"] ["recall_btn"].active = false;
			}
		}
		// Relies on m_resource_header_trans having been set by FillResourceStationData.
		m_resource_header_trans ["supply_num_desc"].text = supply_num_desc;
	}

	/// <summary>
	/// Runs every second while the resource station page is shown and stops once the page is
	/// hidden. Once a set end time has passed it stops and broadcasts action_refresh; otherwise it
	/// redraws full progress for the player's own station and only the supply count for other
	/// stations.
	/// </summary>
	private void FreshResourceProcess ()
	{
		if (!m_ui_container ["resource_station_page"].active) {
			CancelInvoke ("FreshResourceProcess");
			return;
		}
		long time_left = m_map_tile.m_end_time - TimerManager.GameTime ();
		if (m_map_tile.m_end_time > 0 && time_left <= 0) {
			CancelInvoke ("FreshResourceProcess");
			//refresh current panel
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_refresh"), null);
		} else {
			UITransform occupied_root = null;
			// The header is picked as in FillResourceStationData, by whether the first reward has
			// type 1, so the tile's reward list must hold at least one entry.
			if (m_map_tile.m_wild_base.m_reward_list [0].m_type == 1) {
				occupied_root = m_ui_container ["resource_station_page"] ["gem_header_status"];
			} else {
				occupied_root = m_ui_container ["resource_station_page"] ["resource_header_status"];
			}
			if (m_map_tile.m_belong_type == 0) {
				SetResourceProcess (occupied_root ["resource_loading_progress_bar"].transform, true);
			} else {
				SetResourceProcess (null, true);
			}
		}
	}

	/// <summary>
	/// Fills the resource station page in three steps: title labels, the status tab with its
	/// buttons, then the header with supply amount and icon. The player's own stations and stations
	/// held by others start FreshResourceProcess; an unoccupied station shows a fixed supply count.
	/// </summary>
	private void FillResourceStationData (MapTileBase mtb)
	{
		m_ui_container ["resource_station_page"] ["location_desc"].text = DocmData.GetEscLabel (
			86, 
			m_map_tile.m_server_id.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_x.ToString ()
			+ "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		m_ui_container ["resource_station_page"] ["resource_name_desc"].text = 
			DocmData.GetEscLabel (38306, m_map_tile.m_tile_level + "&" + mtb.m_tile_name);
		// Cancels a refresher from a previous tile before a new one may be started below.
		base.CancelInvoke ("FreshResourceProcess");
		// Belong type 0 is checked before the server comparison, so the own-station tab wins even
		// on another server. On another server an owner id above 0 shows the friend tab and
		// otherwise the other-server tab. On the same server, 5 shows unoccupied, 1 friend and any
		// other value unfriend.
		if (mtb.m_belong_type == 0) {
			m_ui_container ["resource_station_page"] ["resource_status_root"] ["resource_occupied_myself_status"].SetTab ();
			m_ui_container ["resource_station_page"] ["profile_btn"].active = false;
		} else if (UserData.GetServerId () != m_map_tile.m_server_id) {
			if (m_map_tile.m_owner_id > 0) {
				m_ui_container ["resource_station_page"] ["resource_status_root"] ["resource_occupied_friend_status"].SetTab ();
			} else {
				m_ui_container ["resource_station_page"] ["resource_status_root"] ["resource_other_server_status"].SetTab ();
			}
			m_ui_container ["resource_station_page"] ["profile_btn"].active = false;
		} else {
			switch (mtb.m_belong_type) {
			case 5:
				m_ui_container ["resource_station_page"] ["resource_status_root"] ["resource_unoccupied_status"].SetTab ();
				m_ui_container ["resource_station_page"] ["profile_btn"].active = false;
				break;
			case 0:
				m_ui_container ["resource_station_page"] ["resource_status_root"] ["resource_occupied_myself_status"].SetTab ();
				m_ui_container ["resource_station_page"] ["profile_btn"].active = false;
				break;
			case 1:
				m_ui_container ["resource_station_page"] ["resource_status_root"] ["resource_occupied_friend_status"].SetTab ();
				m_ui_container ["resource_station_page"] ["information_btn"].active = false;
				break;
			default:
				m_ui_container ["resource_station_page"] ["information_btn"].active = false;
				m_ui_container ["resource_station_page"] ["resource_status_root"] ["resource_occupied_unfriend_status"].SetTab ();
				break;

			}
		}
		UITransform root_tran = null;
		UITransform first_friend = null;
		// A first reward of type 1 switches to the gem header; otherwise the resource header is
		// used. The icon step further down makes the same test and picks texture 43 with an 80
		// limit or the reward's resource icon with a 40 limit.
		if (mtb.m_wild_base.m_reward_list [0].m_type == 1) {
			m_ui_container ["resource_station_page"] ["gem_header_status"].active = true;
			m_ui_container ["resource_station_page"] ["resource_header_status"].active = false;
			root_tran = m_ui_container ["resource_station_page"] ["gem_header_status"];
		} else {
			m_ui_container ["resource_station_page"] ["gem_header_status"].active = false;
			m_ui_container ["resource_station_page"] ["resource_header_status"].active = true;
			root_tran = m_ui_container ["resource_station_page"] ["resource_header_status"];
		}
		// Belong type 5 uses the empty header with a one-off supply value; 0 uses the self header
		// with its progress bar; all others use the other header showing the alliance as
		// (nick)name when a nick exists, or the name alone. Both 0 and the others repeat
		// FreshResourceProcess every second after one second.
		switch (mtb.m_belong_type) {
		case 5:
			{
				m_resource_header_trans = root_tran ["empty_resource_status"];
				m_resource_header_trans.SetTab ();
				m_resource_header_trans ["supply_num_desc"].text = Util.LongValueToCommaString (mtb.m_supply_left_num);
				break;
			}
		case 0:
			{	
				m_resource_header_trans = root_tran ["self_resource_status"];
				m_resource_header_trans.SetTab ();
				first_friend = m_resource_header_trans;
				SetResourceProcess (m_resource_header_trans ["resource_loading_progress_bar"].transform);
				InvokeRepeating ("FreshResourceProcess", 1f, 1f);
				break;
			}
		default:
			{	
				m_resource_header_trans = root_tran ["other_resource_status"];
				m_resource_header_trans.SetTab ();
				SetResourceProcess ();
				first_friend = m_resource_header_trans;
				string nick_name = string.Empty;
				if (!string.IsNullOrEmpty (m_map_tile.m_alliance_nick_name)) {
					nick_name = "(" + m_map_tile.m_alliance_nick_name + ")";
				}
				first_friend ["alliance_name_desc"].text = DocmData.GetEscLabel (33002, nick_name + m_map_tile.m_alliance_name);
				InvokeRepeating ("FreshResourceProcess", 1f, 1f);
				break;
			}
		}
		if (mtb.m_wild_base.m_reward_list [0].m_type == 1) {
			m_resource_header_trans ["supply_icon"].icon = DataUtil.GetIconName (ICON_TYPE.ICON_SMALL_TEXTURE, 43);
			m_resource_header_trans ["supply_icon"].limit_tex_size = 80f;
		} else {
			m_resource_header_trans ["supply_icon"].icon = DataUtil.GetIconName (ICON_TYPE.RESOURCE_MIN_ICON, (int)mtb.m_wild_base.m_reward_list [0].m_id);
			m_resource_header_trans ["supply_icon"].limit_tex_size = 40f;
		}
		// Only the self and other headers get a player name row. After SetPlayerNameInfo lays out
		// its icons, name_root is moved so the center of its content sits on the parent's x
		// origin: a bounds center of 30 gives x = -30.
		if(first_friend != null)
		{
			SetPlayerNameInfo (first_friend["name_root"].transform);
			Vector3 pos = first_friend["name_root"].transform.localPosition;
			pos.x = -NGUIMath.CalculateRelativeWidgetBounds(first_friend["name_root"].transform).center.x;
			first_friend["name_root"].transform.localPosition = pos;
		}
	}

	/// <summary>
	/// Fills the fortress page through m_tab_name, which SetMapTip set to fortress_page just before
	/// the call: location and building name first, then buttons, then details.
	/// </summary>
	private void FillFortressData (MapTileBase mtb)
	{
		m_ui_container [m_tab_name] ["location_desc"].text = DocmData.GetEscLabel (
			86,
			m_map_tile.m_server_id.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_x.ToString ()
			+ "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		m_ui_container [m_tab_name] ["detail_info"] ["name_desc"].text = AllianceBuildingModel.GetAllianceBuildingName (m_map_tile.m_alliance_building_id);
		SetFortressBottomButtonStatus (mtb);
		SetFortressDetail (mtb);
	}

	/// <summary>
	/// Same structure as FillFortressData, for the buff building page.
	/// </summary>
	private void FillBuffBuildingData (MapTileBase mtb)
	{
		m_ui_container [m_tab_name] ["location_desc"].text = DocmData.GetEscLabel (
			86,
			m_map_tile.m_server_id.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_x.ToString ()
			+ "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		m_ui_container [m_tab_name] ["detail_info"] ["name_desc"].text = AllianceBuildingModel.GetAllianceBuildingName (m_map_tile.m_alliance_building_id);
		SetBuffBuildingBottomButtonStatus (mtb);
		SetBuffBuildingDetail (mtb);
	}

	/// <summary>
	/// Same structure as FillFortressData, for the resource building page.
	/// </summary>
	private void FillResourceBuildingData (MapTileBase mtb)
	{
		m_ui_container [m_tab_name] ["location_desc"].text = DocmData.GetEscLabel (
			86,
			m_map_tile.m_server_id.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_x.ToString ()
			+ "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		m_ui_container [m_tab_name] ["detail_info"] ["name_desc"].text = AllianceBuildingModel.GetAllianceBuildingName (m_map_tile.m_alliance_building_id);
		SetResourceBuildingBottomButtonStatus (mtb);
		SetResourceBuildingDetail (mtb);
	}

	/// <summary>
	/// Picks the action buttons the fortress page offers. It relies on later SetTab calls within a
	/// group replacing earlier ones: each can_ tab is set first, and each blocking condition then
	/// sets the matching cant_ tab, so any one condition is enough to block. The branch depends on
	/// whether the player's alliance occupies the fortress, built it, or neither.
	/// </summary>
	private void SetFortressBottomButtonStatus (MapTileBase mtb)
	{
		// True when ServerModel.IsSelfServer reports that the tile's server is not the player's
		// own.
		bool is_cur_svr_fortress = ServerModel.IsSelfServer (m_map_tile.m_server_id) == false;
		Transform btn_group = m_ui_container [m_tab_name] ["button_group"].transform;
		// Occupier's side: a fortress still building blocks encamp and reinforce, while another
		// server blocks reinforce only.
		if (AllianceModel.IsSelfAlliance (m_map_tile.m_occupy_aid)) {
			m_ui_container ["fortress_page"] ["button_group"] ["self_alliance_status"].SetTab ();
			m_ui_container ["fortress_page"] ["button_group"] ["self_alliance_status"] ["can_enter_status"].SetTab ();
			m_ui_container ["fortress_page"] ["button_group"] ["self_alliance_status"] ["can_encamp_status"].SetTab ();
			m_ui_container ["fortress_page"] ["button_group"] ["self_alliance_status"] ["can_reinforce_status"].SetTab ();
			if (MapModel.AllianceBuildingInBuilding (m_map_tile)) {
				m_ui_container ["fortress_page"] ["button_group"] ["self_alliance_status"] ["cant_encamp_status"].SetTab ();
				m_ui_container ["fortress_page"] ["button_group"] ["self_alliance_status"] ["cant_reinforce_status"].SetTab ();
			}
			if (is_cur_svr_fortress == true) {
				m_ui_container ["fortress_page"] ["button_group"] ["self_alliance_status"] ["cant_reinforce_status"].SetTab ();
			}
		} else {
			// Builder's side while another alliance occupies: another server blocks rally, attack
			// and scout, and the building state is not checked.
			if (AllianceModel.IsSelfAlliance (m_map_tile.m_fortress_build_aid)) {
				m_ui_container ["fortress_page"] ["button_group"] ["self_has_builded_status"].SetTab ();
				m_ui_container ["fortress_page"] ["button_group"] ["self_has_builded_status"] ["can_enter_status"].SetTab ();
				m_ui_container ["fortress_page"] ["button_group"] ["self_has_builded_status"] ["can_rally_war_status"].SetTab ();
				m_ui_container ["fortress_page"] ["button_group"] ["self_has_builded_status"] ["can_attack_status"].SetTab ();
				m_ui_container ["fortress_page"] ["button_group"] ["self_has_builded_status"] ["can_scout_status"].SetTab ();
				if (is_cur_svr_fortress == true) {
					m_ui_container ["fortress_page"] ["button_group"] ["self_has_builded_status"] ["cant_rally_war_status"].SetTab ();
					m_ui_container ["fortress_page"] ["button_group"] ["self_has_builded_status"] ["cant_attack_status"].SetTab ();
					m_ui_container ["fortress_page"] ["button_group"] ["self_has_builded_status"] ["cant_scout_status"].SetTab ();
				}
			} else {
				// Any other alliance: building, peace time or another server each block rally,
				// scout and attack.
				m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"].SetTab ();
				m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["can_rally_war_status"].SetTab ();
				m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["can_scout_status"].SetTab ();
				m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["can_attack_status"].SetTab ();
				if (MapModel.AllianceBuildingInBuilding (m_map_tile)) {
					m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
					m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
					m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
				}

				if (MapModel.AllianceBuildingInPeaceTime (m_map_tile)) {
					m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
					m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
					m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
				}
				if (is_cur_svr_fortress == true) {
					m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
					m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
					m_ui_container ["fortress_page"] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
				}
			}
		}
	}

	/// <summary>
	/// Same can-then-cant scheme as the fortress, keyed only on whether the player's alliance built
	/// it: builders may enter, encamp and reinforce unless building blocks encamp and reinforce or
	/// another server blocks reinforce; others may rally, scout and attack unless building or
	/// another server blocks all three.
	/// </summary>
	private void SetBuffBuildingBottomButtonStatus (MapTileBase mtb)
	{
		Transform btn_group = m_ui_container [m_tab_name] ["button_group"].transform;
		bool is_cur_svr_fortress = ServerModel.IsSelfServer (m_map_tile.m_server_id) == false;
		if (AllianceModel.IsSelfAlliance (m_map_tile.m_fortress_build_aid)) {
			m_ui_container ["buff_building_page"] ["button_group"] ["self_alliance_status"].SetTab ();
			m_ui_container ["buff_building_page"] ["button_group"] ["self_alliance_status"] ["can_enter_status"].SetTab ();
			m_ui_container ["buff_building_page"] ["button_group"] ["self_alliance_status"] ["can_encamp_status"].SetTab ();
			m_ui_container ["buff_building_page"] ["button_group"] ["self_alliance_status"] ["can_reinforce_status"].SetTab ();
			if (MapModel.AllianceBuildingInBuilding (m_map_tile)) {
				m_ui_container ["buff_building_page"] ["button_group"] ["self_alliance_status"] ["cant_encamp_status"].SetTab ();
				m_ui_container ["buff_building_page"] ["button_group"] ["self_alliance_status"] ["cant_reinforce_status"].SetTab ();
			}
			if (is_cur_svr_fortress == true) {
				m_ui_container ["buff_building_page"] ["button_group"] ["self_alliance_status"] ["cant_reinforce_status"].SetTab ();
			}
		} else {
			m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"].SetTab ();
			m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"] ["can_rally_war_status"].SetTab ();
			m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"] ["can_scout_status"].SetTab ();
			m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"] ["can_attack_status"].SetTab ();
			if (MapModel.AllianceBuildingInBuilding (m_map_tile)) {
				m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
				m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
				m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
			}
			if (is_cur_svr_fortress == true) {
				m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
				m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
				m_ui_container ["buff_building_page"] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
			}
		}

	}

	/// <summary>
	/// For the builder's alliance it offers enter and occupy, adds recall when the first action in
	/// ActionModel's list for 89, 0 has status 4, and blocks occupy while building or on another
	/// server. Other alliances get one fixed tab.
	/// </summary>
	private void SetResourceBuildingBottomButtonStatus (MapTileBase mtb)
	{
		Transform btn_group = m_ui_container [m_tab_name] ["button_group"].transform;
		bool is_cur_svr_fortress = ServerModel.IsSelfServer (m_map_tile.m_server_id) == false;
		if (AllianceModel.IsSelfAlliance (m_map_tile.m_fortress_build_aid)) {
			m_ui_container ["resource_building_page"] ["button_group"] ["self_alliance_status"].SetTab ();
			m_ui_container ["resource_building_page"] ["button_group"] ["self_alliance_status"] ["can_enter_status"].SetTab ();
			m_ui_container ["resource_building_page"] ["button_group"] ["self_alliance_status"] ["can_occupy_status"].SetTab ();
			List <ActionDetail> reBuildingActionList = ActionModel.GetActionDetailList (89, 0);
			if(reBuildingActionList.Count>0){
				if (reBuildingActionList[0].m_action_status == 4) {
					m_ui_container ["resource_building_page"] ["button_group"] ["self_alliance_status"] ["can_recall_status"].SetTab ();
				} 
			}
			if (MapModel.AllianceBuildingInBuilding (m_map_tile)) {
				m_ui_container ["resource_building_page"] ["button_group"] ["self_alliance_status"] ["cant_occupy_status"].SetTab ();
			}
			if (is_cur_svr_fortress == true) {
				m_ui_container ["resource_building_page"] ["button_group"] ["self_alliance_status"] ["cant_occupy_status"].SetTab ();
			}
		} else {
			m_ui_container ["resource_building_page"] ["button_group"] ["other_alliance_status"].SetTab ();
		}
	}

	/// <summary>
	/// Fills the fortress info area for the current phase. All four fortress timers are cancelled
	/// first, so timers from a previous tile never write into labels chosen for this one. Outside
	/// the peace time reported by EventModel.IsAvAPeaceTime for the tile's alliance, the crystal
	/// view is shown; inside it, the fortress's own peace or fight state picks the view, and if
	/// neither applies no info tab is set.
	/// </summary>
	private void SetFortressDetail (MapTileBase mtb)
	{
		base.CancelInvoke ("UpdateBuildingTime");
		base.CancelInvoke ("UpdatePeaceTime");
		base.CancelInvoke ("UpdateCrystalNum");
		base.CancelInvoke ("UpdateDuralibityNum");
		bool is_fight_time = EventModel.IsAvAPeaceTime (m_map_tile.m_alliance_id) == false;

		if (is_fight_time) {
			m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"].SetTab ();
			// Builder and occupier being the same alliance selects the self view; any difference
			// selects the other view.
			if (m_map_tile.m_fortress_build_aid == m_map_tile.m_occupy_aid) {
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["self_alliance_occupy_status"].SetTab ();
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["self_alliance_occupy_status"]
				["build_alliance_name"].text = DocmData.GetEscLabel (71160,
					mtb.m_fortress_build_al_nick_name + "&" + mtb.m_fortress_build_al_name);
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["self_alliance_occupy_status"]
				["alliance_chancellor_name"].text = DocmData.GetEscLabel (33247, 
					DataUtil.GetFullUserName (mtb.m_occupy_uname, mtb.m_occupy_kid, mtb.m_occupy_al_nick_name, true));
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["self_alliance_occupy_status"]
				["magic_crystal_lb"].text = Util.LongValueToCommaString (MapModel.GetCurMagicCrystalNum (m_map_tile));
				crystal_num_trans = m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["self_alliance_occupy_status"]
				["magic_crystal_lb"].transform;
				UiUtil.TransformContentAllignCenter (m_ui_container ["fortress_page"]
				["event_time_status"] ["occupy_info_root"] ["self_alliance_occupy_status"] ["magic_info_root"].transform);
				InvokeRepeating ("UpdateCrystalNum", 0.5f, 0.5f);
			} else {
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"]
				["other_alliance_occupy_status"] ["load_tips"].active = false;
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["other_alliance_occupy_status"].SetTab ();
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["other_alliance_occupy_status"]
				["build_alliance_name"].text = DocmData.GetEscLabel (71160, 
					mtb.m_fortress_build_al_nick_name + "&" + mtb.m_fortress_build_al_name);
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["other_alliance_occupy_status"]
				["occupy_alliance_lb"].text = DocmData.GetEscLabel (33250, 
					mtb.m_occupy_al_nick_name + "&" + mtb.m_occupy_al_name);
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["other_alliance_occupy_status"]
				["occupy_name"].text = DocmData.GetEscLabel (33251, 
					DataUtil.GetFullUserName (mtb.m_occupy_uname, mtb.m_occupy_kid, mtb.m_occupy_al_nick_name, true));
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["other_alliance_occupy_status"]
				["magic_crystal_lb"].text = Util.LongValueToCommaString (MapModel.GetCurMagicCrystalNum (m_map_tile));
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["other_alliance_occupy_status"]
				["magic_crystal_lb"].labelStyle = LabelStyle.Red24B;
				crystal_num_trans = m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] ["other_alliance_occupy_status"]
				["magic_crystal_lb"].transform;
				// The tips label is placed right of the red crystal count. Tips are shown only
				// when the player's alliance is the occupier, with label 28406 when the count is
				// at or below FortressModel's minimum and 33252 otherwise; e.g. a count of 80 with
				// a minimum of 100 gives 28406.
				UiUtil.SetWidgetLeftRight (crystal_num_trans , m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"] 
				["other_alliance_occupy_status"] ["load_tips"].transform, 0f, true);
				InvokeRepeating ("UpdateCrystalNum", 0.5f, 0.5f);

				m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"]
				["other_alliance_occupy_status"] ["load_tips"].active = false;
				if(AllianceModel.IsSelfAlliance(m_map_tile.m_occupy_aid)){
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"]
					["other_alliance_occupy_status"] ["load_tips"].active = true;
					long crystal_num = MapModel.GetCurMagicCrystalNum (m_map_tile);
					long need_crystal_num = FortressModel.GetFortressMagicCrystalMinNum ();
					int desc_id = 33252;
					if (crystal_num <= need_crystal_num) {
						desc_id = 28406;
					}
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"]
					["other_alliance_occupy_status"] ["load_tips"].text = DocmData.GetLabel (desc_id);
				}
				UiUtil.TransformContentAllignCenter (m_ui_container ["fortress_page"]
				["event_time_status"] ["occupy_info_root"] ["other_alliance_occupy_status"] ["magic_info_root"].transform);
			}
		} else {
			// Peace phase: a fortress still being built shows a build countdown only to its
			// builder, taken from the end time of the building's alliance action; a finished one
			// shows the protection countdown to m_protect_end_time.
			if (MapModel.AllianceBuildingInPeaceTime (m_map_tile)) {
				cur_trans = m_ui_container ["fortress_page"] ["detail_info"] ["fortress_info_root"] ["peace_time_status"].transform;
				m_ui_container [cur_trans].SetTab ();
				if (MapModel.AllianceBuildingInBuilding (m_map_tile)) {
					m_ui_container [cur_trans]["peace_time_lb"].active = false;
					m_ui_container [cur_trans]["build_alliance_name"].text = DocmData.GetEscLabel (71160, 
						mtb.m_fortress_build_al_nick_name + "&" + mtb.m_fortress_build_al_name);
					m_ui_container [cur_trans]["alliance_chancellor_name"].text = DocmData.GetEscLabel (33247, 
						DataUtil.GetFullUserName (mtb.m_occupy_uname, mtb.m_occupy_kid, mtb.m_occupy_al_nick_name, true));
					if (AllianceModel.IsSelfAlliance (m_map_tile.m_fortress_build_aid)) {
						m_ui_container [cur_trans]["peace_time_lb"].active = true;
						ActionDetail ad = ActionModel.GetAllianceBuildingActionByBuildingId (m_map_tile.m_alliance_building_id);
						long build_time_left = ad.m_time_end - TimerManager.GameTime ();
						m_ui_container [cur_trans]["peace_time_lb"].text = DocmData.GetEscLabel (71125, 
							Util.SecToDHMS ((int)build_time_left));
						building_time_trans = m_ui_container [cur_trans]["peace_time_lb"].transform;
						InvokeRepeating ("UpdateBuildingTime", 0.5f, 0.5f);
					}
				} else {
					m_ui_container [cur_trans]["build_alliance_name"].text = DocmData.GetEscLabel (71160, 
						mtb.m_fortress_build_al_nick_name + "&" + mtb.m_fortress_build_al_name);
					m_ui_container [cur_trans]["alliance_chancellor_name"].text = DocmData.GetEscLabel (33247, 
						DataUtil.GetFullUserName (mtb.m_occupy_uname, mtb.m_occupy_kid, mtb.m_occupy_al_nick_name, true));
					long peace_time_left = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
					m_ui_container [cur_trans]["peace_time_lb"].text = DocmData.GetEscLabel (33249, 
						Util.SecToDHMS ((int)peace_time_left));
					peace_time_trans = m_ui_container [cur_trans]["peace_time_lb"].transform;
					InvokeRepeating ("UpdatePeaceTime", 0.5f, 0.5f);
				}
			} else if (MapModel.AllianceBuildingInFightTime (m_map_tile)) {
				m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"].SetTab ();
				if (m_map_tile.m_fortress_build_aid == m_map_tile.m_occupy_aid) {
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["self_alliance_occupy_status"].SetTab ();
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["self_alliance_occupy_status"]
					["build_alliance_name"].text = DocmData.GetEscLabel (71160, 
						mtb.m_fortress_build_al_nick_name + "&" + mtb.m_fortress_build_al_name);
					
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["self_alliance_occupy_status"]
					["alliance_chancellor_name"].text = DocmData.GetEscLabel (33247, 
						DataUtil.GetFullUserName (mtb.m_occupy_uname, mtb.m_occupy_kid, mtb.m_occupy_al_nick_name, true));
					// Durability shown is capped at its original value: 12,000 left with an origin
					// of 10,000 shows 10,000. The timer repeats every 0.5 s after 0.5 s.
					long origin_durability = 0;
					long durability_left = MapModel.GetCurDurabilityNum (m_map_tile, out origin_durability);
					durability_left = Util.Min (new long[]{ durability_left, origin_durability });
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["self_alliance_occupy_status"]
					["durability_lb"].text = DocmData.GetEscLabel (71124, 
						Util.LongValueToCommaString (durability_left));
					m_duralibity_trans = m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["self_alliance_occupy_status"]
					["durability_lb"].transform;
					InvokeRepeating ("UpdateDuralibityNum", 0.5f, 0.5f);
				} else {
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["other_alliance_occupy_status"].SetTab ();
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["other_alliance_occupy_status"]
					["build_alliance_name"].text = DocmData.GetEscLabel (71160, 
						mtb.m_fortress_build_al_nick_name + "&" + mtb.m_fortress_build_al_name);
					
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["other_alliance_occupy_status"]
					["occupy_alliance_lb"].text = DocmData.GetEscLabel (33250, 
						mtb.m_occupy_al_nick_name + "&" + mtb.m_occupy_al_name);
					
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["other_alliance_occupy_status"]
					["occupy_name"].text = DocmData.GetEscLabel (33251, 
						DataUtil.GetFullUserName (mtb.m_occupy_uname, mtb.m_occupy_kid, mtb.m_occupy_al_nick_name, true));

					long origin_durability = 0;
					long durability_left = MapModel.GetCurDurabilityNum (m_map_tile, out origin_durability);
					durability_left = Util.Min (new long[]{ durability_left, origin_durability });
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["other_alliance_occupy_status"]
					["durability_lb"].text = DocmData.GetEscLabel (71124, 
						Util.LongValueToCommaString (durability_left));
					m_duralibity_trans = m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["other_alliance_occupy_status"]
					["durability_lb"].transform;
					m_ui_container ["fortress_page"] ["fortress_info_root"] ["fight_time_status"] ["other_alliance_occupy_status"]
					["durability_lb"].labelStyle = LabelStyle.Red24B;
					InvokeRepeating ("UpdateDuralibityNum", 0.5f, 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Redraws the build countdown every half second. It stops when the panel root is hidden, and
	/// once the building action's end time is reached it stops and broadcasts action_refresh so the
	/// page is rebuilt for the finished state.
	/// </summary>
	private void UpdateBuildingTime ()
	{
		if (!m_ui_container.root.active) {
			CancelInvoke ("UpdateBuildingTime");
			return;
		}
		ActionDetail ad = ActionModel.GetAllianceBuildingActionByBuildingId (m_map_tile.m_alliance_building_id);
		long build_time_left = ad.m_time_end - TimerManager.GameTime ();
		if (build_time_left <= 0) {
			CancelInvoke ("UpdateBuildingTime");
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_refresh"), new Hashtable ());
		} else {
			m_ui_container [building_time_trans].text = 
				DocmData.GetEscLabel (71125, 
					Util.SecToDHMS ((int)build_time_left));
		}
	}

	/// <summary>
	/// Redraws the protection countdown and stops only once the remaining time is below zero, so a
	/// remaining 0 is still drawn once; it does not refresh the page at the end.
	/// </summary>
	private void UpdatePeaceTime ()
	{
		if (!m_ui_container.root.active) {
			CancelInvoke ("UpdatePeaceTime");
			return;
		}
		long peace_time_left = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		if (peace_time_left < 0) {
			CancelInvoke ("UpdatePeaceTime");
		} else {
			m_ui_container [peace_time_trans].text = DocmData.GetEscLabel (
				33249, 
				Util.SecToDHMS ((int)peace_time_left));
		}
	}

	/// <summary>
	/// Fills the buff building info. The durability timer is restarted on every call before the
	/// tile's state is checked; it draws into m_duralibity_trans, which only the built branch sets
	/// here. While building, the builder's alliance sees a countdown and others label 71110. When
	/// built, durability above its origin on a tile whose alliance is not the player's shows label
	/// 71164; otherwise the value is capped at the origin as for the fortress.
	/// </summary>
	private void SetBuffBuildingDetail (MapTileBase mtb)
	{
		base.CancelInvoke ("UpdateBuildingTime");
		base.CancelInvoke ("UpdateDuralibityNum");
		InvokeRepeating ("UpdateDuralibityNum", 0.5f, 0.5f);
		if (MapModel.AllianceBuildingInBuilding (m_map_tile)) {
			m_ui_container ["buff_building_page"] ["building_info_root"] ["building_status"].SetTab ();
			m_ui_container ["buff_building_page"] ["building_info_root"] ["building_status"]
			["build_alliance_name"].text = DocmData.GetEscLabel (71160, 
				mtb.m_fortress_build_al_nick_name + "&" + mtb.m_fortress_build_al_name);
			
			m_ui_container ["buff_building_page"] ["building_info_root"] ["building_status"]
			["alliance_chancellor_name"].text = DocmData.GetEscLabel (33247, 
				DataUtil.GetFullUserName (mtb.m_occupy_uname, mtb.m_fortress_build_kid, mtb.m_fortress_build_al_nick_name, true));
			if (AllianceModel.IsSelfAlliance (mtb.m_fortress_build_aid)) {
				ActionDetail ad = ActionModel.GetAllianceBuildingActionByBuildingId (m_map_tile.m_alliance_building_id);
				long build_time_left = ad.m_time_end - TimerManager.GameTime ();
				m_ui_container ["buff_building_page"] ["building_info_root"] ["building_status"]
				["building_time_lb"].text = DocmData.GetEscLabel (71125, 
					Util.SecToDHMS ((int)build_time_left));
				building_time_trans = m_ui_container ["buff_building_page"] ["building_info_root"] ["building_status"]
				["building_time_lb"].transform;
				InvokeRepeating ("UpdateBuildingTime", 0.5f, 0.5f);
			} else {
				m_ui_container ["buff_building_page"] ["building_info_root"] ["building_status"]
				["building_time_lb"].text = DocmData.GetLabel (71110);
			}
		} else {
			m_ui_container ["buff_building_page"] ["building_info_root"] ["builded_status"].SetTab ();
			m_ui_container ["buff_building_page"] ["building_info_root"] ["builded_status"]
			["build_alliance_name"].text = DocmData.GetEscLabel (71160, 
				mtb.m_fortress_build_al_nick_name + "&" + mtb.m_fortress_build_al_name);
			
			m_ui_container ["buff_building_page"] ["building_info_root"] ["builded_status"]
			["alliance_chancellor_name"].text = DocmData.GetEscLabel (33247, 
				DataUtil.GetFullUserName (mtb.m_occupy_uname, mtb.m_fortress_build_kid, mtb.m_fortress_build_al_nick_name, true));

			long origin_durability = 0;
			long durability_left = MapModel.GetCurDurabilityNum (m_map_tile, out origin_durability);
			m_ui_container ["buff_building_page"] ["building_info_root"] ["builded_status"]
			["durability_lb"].text = DocmData.GetEscLabel (71124, 
				Util.LongValueToCommaString (durability_left));
			if(durability_left > origin_durability && AllianceModel.IsSelfAlliance(m_map_tile.m_alliance_id) == false){
				m_ui_container ["buff_building_page"] ["building_info_root"] ["builded_status"]
				["durability_lb"].text = DocmData.GetLabel (71164);
			}else{
				durability_left = Util.Min (new long[]{ durability_left, origin_durability });
				m_ui_container ["buff_building_page"] ["building_info_root"] ["builded_status"]
				["durability_lb"].text = DocmData.GetEscLabel (71124, 
					Util.LongValueToCommaString (durability_left));
			}

			m_duralibity_trans = m_ui_container ["buff_building_page"] ["building_info_root"] ["builded_status"]
			["durability_lb"].transform;
		}
	}

	/// <summary>
	/// For the builder's alliance: a build countdown while building; once built, an expiry
	/// countdown to m_tile_end_time plus, when one of the player's actions for 89, 0 has status 4,
	/// the loading view with a live amount. Other alliances only see the builder alliance's name.
	/// </summary>
	private void SetResourceBuildingDetail (MapTileBase mtb)
	{
		base.CancelInvoke ("UpdateBuildingTime");
		base.CancelInvoke ("UpdateExpireTime");
		base.CancelInvoke ("UpdateLoadResource");
		if (AllianceModel.IsSelfAlliance (m_map_tile.m_fortress_build_aid)) {
			m_ui_container ["resource_building_page"] ["building_info_root"] ["self_alliance_status"].SetTab ();
			if (MapModel.AllianceBuildingInBuilding (m_map_tile)) {
				m_ui_container ["resource_building_page"] ["building_info_root"] ["self_alliance_status"]
				["build_status_root"] ["building_status"].SetTab ();
				ActionDetail ad = ActionModel.GetAllianceBuildingActionByBuildingId (m_map_tile.m_alliance_building_id);
				long build_time_left = ad.m_time_end - TimerManager.GameTime ();
				m_ui_container ["resource_building_page"] ["building_info_root"] ["self_alliance_status"]
				["build_status_root"] ["building_status"]
				["building_time_lb"].text = DocmData.GetEscLabel (71125, 
					Util.SecToDHMS ((int)build_time_left));
				building_time_trans = m_ui_container ["resource_building_page"] ["building_info_root"] ["self_alliance_status"]
				["build_status_root"] ["building_status"] ["building_time_lb"].transform;
				InvokeRepeating ("UpdateBuildingTime", 0.5f, 0.5f);
			} else {
				List <ActionDetail> adList = ActionModel.GetActionDetailList (89, 0); 
				long expire_time_left = m_map_tile.m_tile_end_time - TimerManager.GameTime ();
				m_ui_container ["resource_building_page"] ["building_info_root"] ["self_alliance_status"]
				["build_status_root"] ["builded_status"].SetTab ();
				if (adList != null && adList.Count > 0) {
					// self_action starts as a new ActionDetail and is replaced by the first action
					// with status 4; the loading view is used only when the result has a positive
					// action id.
					ActionDetail self_action = new ActionDetail ();
					foreach (ActionDetail ad in adList) {
						if (ad.m_action_status == 4) {
							self_action = ad;
							break;
						}
					}
					if (self_action.m_action_id > 0) {
						m_ui_container ["resource_building_page"] ["building_info_root"] ["load_info_root"] ["loading_status"].SetTab ();
						m_ui_container ["resource_building_page"] ["load_info_root"] ["loading_status"]
						["expire_time_lb"].text = DocmData.GetEscLabel (71131, 
						Util.SecToDHMS ((int)expire_time_left));
						expire_time_trans = m_ui_container ["resource_building_page"] ["load_info_root"] ["loading_status"]
						["expire_time_lb"].transform;
						load_resource_trans = m_ui_container ["resource_building_page"] ["builded_status"]
						["load_info_root"] ["loading_status"]
						["load_resource_lb"].transform;
						// Drawn once right away so the amount is not blank during the half second
						// before the first repeat.
						UpdateLoadResource ();
						InvokeRepeating ("UpdateLoadResource", 0.5f, 0.5f);
					} else {
						m_ui_container ["resource_building_page"] ["building_info_root"] ["load_info_root"] ["not_load_status"].SetTab ();
						m_ui_container ["resource_building_page"] ["load_info_root"] ["not_load_status"]
						["expire_time_lb"].text = DocmData.GetEscLabel (71131, 
						Util.SecToDHMS ((int)expire_time_left));
						expire_time_trans = m_ui_container ["resource_building_page"] ["load_info_root"] ["not_load_status"]
						["expire_time_lb"].transform;
					}
				} else {
					m_ui_container ["resource_building_page"] ["building_info_root"] ["load_info_root"] ["not_load_status"].SetTab ();
					m_ui_container ["resource_building_page"] ["load_info_root"] ["not_load_status"]
					["expire_time_lb"].text = DocmData.GetEscLabel (71131, 
					Util.SecToDHMS ((int)expire_time_left));
					expire_time_trans = m_ui_container ["resource_building_page"] ["load_info_root"] ["not_load_status"]
					["expire_time_lb"].transform;
				}
				
				// The expiry timer runs in every built case, whether loading or not.
				InvokeRepeating ("UpdateExpireTime", 0.5f, 0.5f);
			}
		} else {
			m_ui_container ["resource_building_page"] ["building_info_root"] ["other_alliance_status"].SetTab ();
			m_ui_container ["resource_building_page"] ["building_info_root"] ["other_alliance_status"]
			["build_alliance_name"].text = DocmData.GetEscLabel (71160, 
				mtb.m_fortress_build_al_nick_name + "&" + mtb.m_fortress_build_al_name);
		}
	}

	/// <summary>
	/// Fills the capital page from m_status, the owner and the protection time. Status 1 counts
	/// down the remaining protection with label 60258; any other status counts down with 59042 when
	/// nobody owns the tile, or counts up the time held when an owner exists. The timer runs every
	/// 0.5 s after 1 s, and the label is hidden when no time remains. The occupier view and buttons
	/// follow: the player's side may reinforce only on the player's own server, and others may
	/// attack, rally and scout only when the status is not 1 and the server is the player's.
	/// </summary>
	private void FillCapitalData (MapTileBase mtb)
	{
		base.CancelInvoke ("UpdateCapitalTime");
		string tab_name = "capital_page"; 
		long time_left = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		bool hasOccupy = m_map_tile.m_status == 1;
		// Counts as the player's side when the tile's alliance is the player's or the player owns
		// the tile.
		bool is_self_alliance = AllianceModel.IsSelfAlliance (m_map_tile.m_alliance_id)
			|| UserData.IsSelf (m_map_tile.m_owner_id);
		bool is_other_svr = MapModel.IsSelfServer () == false;
		int owner_uid = m_map_tile.m_owner_id;
		m_ui_container [tab_name] ["location_desc"].text = DocmData.GetEscLabel (
			86,
			m_map_tile.m_server_id.ToString () + "&" + m_map_tile.m_tile_coord.m_x.ToString () + "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		m_ui_container [tab_name] ["name_desc"].text = CapitalModel.GetCapitalNameByPosId (m_map_tile.m_server_id, m_map_tile.m_tile_id);
		// The control time button shows only for a tile that has an owner and whose status is not
		// 1.
		m_ui_container ["capital_page"] ["capital_control_time_btn"].active = hasOccupy==false && owner_uid > 0;
		if (hasOccupy) {
			long peace_time = time_left;
			if (peace_time > 0) {
				m_ui_container [tab_name] ["peace_time_lb"].active = true;
				m_ui_container [tab_name] ["peace_time_lb"].text = DocmData.GetEscLabel (60258, 
					Util.SecToString (peace_time));
				InvokeRepeating ("UpdateCapitalTime", 1f, 0.5f);
			} else {
				m_ui_container [tab_name] ["peace_time_lb"].active = false;
			}
		} else {
			long left_time = time_left;
			if (left_time > 0) {
				m_ui_container [tab_name] ["peace_time_lb"].active = true;
				if (owner_uid <= 0) {
					m_ui_container [tab_name] ["peace_time_lb"].text = DocmData.GetEscLabel (59042, 
						Util.SecToString (left_time));
				} else {
					// Time held is basic factor 187 minus the remaining protection; with a factor
					// of 3600 and 1000 s left it shows 2600.
					long occupied_time = GameData.GetBasicFactor (187) - (int)(m_map_tile.m_protect_end_time - TimerManager.GameTime ());
					m_ui_container [tab_name] ["peace_time_lb"].text = DocmData.GetEscLabel (60231, 
						Util.SecToString (occupied_time));
				}
				InvokeRepeating ("UpdateCapitalTime", 1f, 0.5f);
			} else {
				m_ui_container [tab_name] ["peace_time_lb"].active = false;
			}
		}
		if (owner_uid <= 0) {
			m_ui_container [tab_name] ["occupyer_root"] ["not_occupyer_status"].SetTab ();
			if (hasOccupy) {
				m_ui_container [tab_name] ["occupyer_root"] ["not_occupyer_status"] ["occupy_reward_tip"].text = 
					DocmData.GetLabel (60259);
			} else {
				m_ui_container [tab_name] ["occupyer_root"] ["not_occupyer_status"] ["occupy_reward_tip"].text = 
					DocmData.GetLabel (60260);
			}
		} else {
			m_ui_container [tab_name] ["occupyer_root"] ["has_occupyer_status"].SetTab ();
			string nick_name;
			if (string.IsNullOrEmpty (m_map_tile.m_alliance_nick_name)) {
				nick_name = DocmData.GetLabel (25);
			} else {
				nick_name = DocmData.GetEscLabel (76, 
					m_map_tile.m_alliance_nick_name + "&" + m_map_tile.m_alliance_name);
			}
			int user_id = 60246;
			// A tile whose server id differs from its kindom id uses label 60262 for the occupier
			// instead of 60246.
			if(m_map_tile.m_server_id!=m_map_tile.m_kindom_id){
				user_id = 60262;
			}
			m_ui_container [tab_name] ["occupyer_root"] ["has_occupyer_status"] ["occupy_name"].text = 
				DocmData.GetEscLabel (user_id, DataUtil.GetFullUserName (m_map_tile.m_owner_name, m_map_tile.m_kindom_id, m_map_tile.m_alliance_nick_name
				, !string.IsNullOrEmpty (m_map_tile.m_alliance_nick_name)));
			m_ui_container [tab_name] ["occupyer_root"] ["has_occupyer_status"] ["occupy_alliance_name"].text =
				DocmData.GetEscLabel (60247, nick_name);
		}
		if (is_self_alliance) {
			m_ui_container [tab_name] ["button_group"] ["self_alliance_status"].SetTab ();
			if (is_other_svr) {
				m_ui_container [tab_name] ["button_group"] ["self_alliance_status"] 
				["reinforce_root"] ["cant_reinforce_status"].SetTab ();
			} else {
				m_ui_container [tab_name] ["button_group"] ["self_alliance_status"]
				["reinforce_root"] ["can_reinforce_status"].SetTab ();
			}
		} else {
			m_ui_container [tab_name] ["button_group"] ["other_alliance_status"].SetTab ();
			if (hasOccupy) {
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
			} else if (is_other_svr) {
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
			} else {
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["can_attack_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["can_rally_war_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["can_scout_status"].SetTab ();
			}
		}
	}

	/// <summary>
	/// Repeats the capital countdown each tick and stops when the page is hidden. At expiry it
	/// closes the panel, reloads the tile and requests the map; otherwise it redraws with the same
	/// three labels as FillCapitalData. m_tab_name is capital_page while this page is shown, so
	/// both keys reach the same label.
	/// </summary>
	private void UpdateCapitalTime ()
	{
		if (!m_ui_container ["capital_page"].active) {
			CancelInvoke ("UpdateCapitalTime");
			return;
		}
		long time_left = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		bool hasOccupy = m_map_tile.m_status == 1;
		int user_id = m_map_tile.m_owner_id;
		if (time_left <= 0) {
			CancelInvoke ("UpdateCapitalTime");
			m_ui_container ["capital_page"] ["peace_time_lb"].active = true;
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_close"), new Hashtable ());
			MapModel.Fresh (m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
		} else {
			m_ui_container ["capital_page"] ["peace_time_lb"].active = true;
			if (hasOccupy) {
				m_ui_container ["capital_page"] ["peace_time_lb"].text = DocmData.GetEscLabel (60258, 
					Util.SecToString (time_left));
			} else if (user_id <= 0) {
				m_ui_container [m_tab_name] ["peace_time_lb"].text = DocmData.GetEscLabel (59042, 
					Util.SecToString (time_left));
			} else {
				long occupied_time = GameData.GetBasicFactor (187) 
					- (int)(m_map_tile.m_protect_end_time - TimerManager.GameTime ());
				m_ui_container [m_tab_name] ["peace_time_lb"].text = DocmData.GetEscLabel (60231, 
					Util.SecToString (occupied_time));
			}
		}
	}

	/// <summary>
	/// Same layout as FillCapitalData with iron throne labels. Differences: the control time button
	/// needs a status other than 1 and the player as owner; the status 1 countdown also needs
	/// ThemeEventModel.HasIronThroneEvent; and the player's reinforce, or another side's attack,
	/// rally and scout, also need the throne to be in the player's war zone besides being on the
	/// player's server.
	/// </summary>
	private void FillIronThroneData (MapTileBase mtb)
	{
		base.CancelInvoke ("UpdateIronThroneTime");
		string tab_name = "iron_throne_page"; 
		long time_left = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		bool hasOccupy = m_map_tile.m_status == 1;
		bool is_self_alliance = AllianceModel.IsSelfAlliance (m_map_tile.m_alliance_id)
			|| UserData.IsSelf (m_map_tile.m_owner_id);
		bool is_other_svr = MapModel.IsSelfServer () == false;
		int owner_uid = m_map_tile.m_owner_id;
		m_ui_container [tab_name] ["location_desc"].text = DocmData.GetEscLabel (
			86,
			m_map_tile.m_server_id.ToString () + "&" + m_map_tile.m_tile_coord.m_x.ToString () + "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		m_ui_container [tab_name] ["name_desc"].text = IronThroneModel.GetIronThroneNameByPosId (m_map_tile.m_tile_id);
		m_ui_container ["iron_throne_page"] ["iron_throne_control_time_btn"].active = hasOccupy==false && UserData.IsSelf(owner_uid);
		if (hasOccupy) {
			long peace_time = time_left;
			if (peace_time > 0 && ThemeEventModel.HasIronThroneEvent()) {
				m_ui_container [tab_name] ["peace_time_lb"].active = true;
				m_ui_container [tab_name] ["peace_time_lb"].text = DocmData.GetEscLabel (59068, 
					Util.SecToString (peace_time));
				InvokeRepeating ("UpdateIronThroneTime", 1f, 0.5f);
			} else {
				m_ui_container [tab_name] ["peace_time_lb"].active = false;
			}
		} else {
			long left_time = time_left;
			if (left_time > 0) {
				m_ui_container [tab_name] ["peace_time_lb"].active = true;
				m_ui_container [tab_name] ["peace_time_lb"].text = DocmData.GetEscLabel (59042, 
					Util.SecToString (left_time));
				InvokeRepeating ("UpdateIronThroneTime", 1f, 0.5f);
			} else {
				m_ui_container [tab_name] ["peace_time_lb"].active = false;
			}
		}
		if (owner_uid <= 0) {
			m_ui_container [tab_name] ["occupyer_root"] ["not_occupyer_status"].SetTab ();
			if (hasOccupy) {
				m_ui_container [tab_name] ["occupyer_root"] ["not_occupyer_status"] ["occupy_reward_tip"].text = 
					DocmData.GetLabel (59065);
			} else {
				m_ui_container [tab_name] ["occupyer_root"] ["not_occupyer_status"] ["occupy_reward_tip"].text = 
					DocmData.GetLabel (59067);
			}
		} else {
			m_ui_container [tab_name] ["occupyer_root"] ["has_occupyer_status"].SetTab ();
			string nick_name;
			if (string.IsNullOrEmpty (m_map_tile.m_alliance_nick_name)) {
				nick_name = DocmData.GetLabel (25);
			} else {
				nick_name = DocmData.GetEscLabel (76, 
					m_map_tile.m_alliance_nick_name + "&" + m_map_tile.m_alliance_name);
			}
			m_ui_container [tab_name] ["occupyer_root"] ["has_occupyer_status"] ["occupy_name"].text = 
				DocmData.GetEscLabel (59040, DataUtil.GetFullUserName (m_map_tile.m_owner_name, m_map_tile.m_kindom_id, m_map_tile.m_alliance_nick_name
				, !string.IsNullOrEmpty (m_map_tile.m_alliance_nick_name)));
			m_ui_container [tab_name] ["occupyer_root"] ["has_occupyer_status"] ["occupy_alliance_name"].text =
				DocmData.GetEscLabel (60247, nick_name);
		}
		if (is_self_alliance) {
			m_ui_container [tab_name] ["button_group"] ["self_alliance_status"].SetTab ();
			bool iswarzone = IronThroneModel.IsSelfWarZoneIronThrone(m_map_tile.m_tile_id);
			if (is_other_svr) {
				m_ui_container [tab_name] ["button_group"] ["self_alliance_status"] 
				["reinforce_root"] ["cant_reinforce_status"].SetTab ();
			}else if(!iswarzone){
				m_ui_container [tab_name] ["button_group"] ["self_alliance_status"] 
				["reinforce_root"] ["cant_reinforce_status"].SetTab ();
			} else {
				m_ui_container [tab_name] ["button_group"] ["self_alliance_status"]
				["reinforce_root"] ["can_reinforce_status"].SetTab ();
			}
		} else {
			m_ui_container [tab_name] ["button_group"] ["other_alliance_status"].SetTab ();
			if (hasOccupy) {
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
			} else if (is_other_svr) {
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
				m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
			} else {
				bool iswarzone = IronThroneModel.IsSelfWarZoneIronThrone(m_map_tile.m_tile_id);
				if (!iswarzone) {
					m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_attack_status"].SetTab ();
					m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_rally_war_status"].SetTab ();
					m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["cant_scout_status"].SetTab ();
				} else {
					m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["can_attack_status"].SetTab ();
					m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["can_rally_war_status"].SetTab ();
					m_ui_container [tab_name] ["button_group"] ["other_alliance_status"] ["can_scout_status"].SetTab ();
				}
			}
		}
	}

	/// <summary>
	/// Same expiry handling as UpdateCapitalTime; while time remains it draws label 59068 for
	/// status 1 and 59042 otherwise.
	/// </summary>
	private void UpdateIronThroneTime ()
	{
		if (!m_ui_container ["iron_throne_page"].active) {
			CancelInvoke ("UpdateIronThroneTime");
			return;
		}
		long time_left = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		bool hasOccupy = m_map_tile.m_status == 1;
		if (time_left <= 0) {
			CancelInvoke ("UpdateIronThroneTime");
			m_ui_container ["iron_throne_page"] ["peace_time_lb"].active = true;
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_close"), new Hashtable ());
			MapModel.Fresh (m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
		} else {
			m_ui_container ["iron_throne_page"] ["peace_time_lb"].active = true;
			if (hasOccupy) {
				m_ui_container [m_tab_name] ["peace_time_lb"].text = DocmData.GetEscLabel (59068, 
					Util.SecToString (time_left));
			} else {
				m_ui_container [m_tab_name] ["peace_time_lb"].text = DocmData.GetEscLabel (59042, 
				Util.SecToString (time_left));
			}
		}
	}

	/// <summary>
	/// Empty tile page. Tile types 10 and 4 show the reserved tab and 11 the space tab; other tiles
	/// show the space tab when the map server is not the player's server and the camp tab
	/// otherwise. Each branch also sets its description label.
	/// </summary>
	private void FillSpaceData (MapTileBase mtb)
	{
		m_ui_container ["space_tile_page"] ["location_name"].text = mtb.m_tile_name;
		m_ui_container ["space_tile_page"] ["location_desc"].text = DocmData.GetEscLabel (
			86,
			mtb.m_server_id.ToString () + "&" + mtb.m_tile_coord.m_x.ToString () + "&" + mtb.m_tile_coord.m_y.ToString ());
		if (UserData.GetServerId () != MapModel.GetMapSvrId ()) {
			m_ui_container ["space_tile_page"] ["space_status"].SetTab ();
		}
		if (mtb.m_tile_type == 10 || mtb.m_tile_type == 4) {
			m_ui_container ["space_tile_page"] ["reserved_status"].SetTab ();
			m_ui_container ["space_tile_page"] ["tile_desc"].text = DocmData.GetLabel (33201);
		} else if (mtb.m_tile_type == 11) {
			m_ui_container ["space_tile_page"] ["space_status"].SetTab ();
			m_ui_container ["space_tile_page"] ["tile_desc"].text = DocmData.GetLabel (33202);
		} else if (UserData.GetServerId () != MapModel.GetMapSvrId ()) {
			m_ui_container ["space_tile_page"] ["space_status"].SetTab ();
			m_ui_container ["space_tile_page"] ["tile_desc"].text = DocmData.GetLabel (33202);
		} else {
			m_ui_container ["space_tile_page"] ["camp_status"].SetTab ();
			m_ui_container ["space_tile_page"] ["tile_desc"].text = DocmData.GetLabel (33200);
		}
	}

	/// <summary>
	/// A special tile uses its own name and description. The button tab is reserved on another
	/// server and special on the player's own; SetMapTip calls this only for server type 15, so the
	/// button label is set on each call from there.
	/// </summary>
	private void FillSpeicalSpaceData (MapTileBase mtb)
	{
		m_ui_container ["space_tile_page"] ["location_name"].text = mtb.m_tile_name;
		m_ui_container ["space_tile_page"] ["tile_desc"].text = mtb.m_tile_desc;
		m_ui_container ["space_tile_page"] ["location_desc"].text = DocmData.GetEscLabel (
			86,
			mtb.m_server_id.ToString () + "&" + mtb.m_tile_coord.m_x.ToString () + "&" + mtb.m_tile_coord.m_y.ToString ());
		if (UserData.GetServerId () != MapModel.GetMapSvrId ()) {
			m_ui_container ["space_tile_page"] ["reserved_status"].SetTab ();
		} else {
			m_ui_container ["space_tile_page"] ["special_status"].SetTab ();
		}
		if (m_map_tile.m_server_type == 15) {
			m_ui_container ["space_tile_page"] ["special_status"] ["button_lb"].text = DocmData.GetLabel (58020);
		}
	}

	/// <summary>
	/// Camp page: player info, status tab and, for the player's own camp, a protection countdown
	/// refreshed every second. The countdown is hidden when no time remains or the camp is not the
	/// player's.
	/// </summary>
	private void FillCampData ()
	{
		SetPlayerInfo (m_ui_container ["camp_page"] ["detail_info"].transform);
		m_ui_container ["camp_page"] ["city_name_desc"].text = DocmData.GetLabel (33189);

		// Same precedence as resource stations: own camp first, then another server as friendly,
		// then the relation on the same server.
		if (m_map_tile.m_belong_type == 0) {			
			m_ui_container ["camp_page"] ["self_status"].SetTab ();
		} else if (UserData.GetServerId () != m_map_tile.m_server_id) {
			m_ui_container ["camp_page"] ["friendly_city_status"].SetTab ();
		} else {
			switch (m_map_tile.m_belong_type) {
			case 0:
				m_ui_container ["camp_page"] ["self_status"].SetTab ();
				break;
			case 1:
				m_ui_container ["camp_page"] ["friendly_city_status"].SetTab ();
				break;
			default:
				m_ui_container ["camp_page"] ["unfriend_city_status"].SetTab ();
				break;
			}
		}
		base.CancelInvoke ("RefreshCampProtectStatus");
		long protect_change_time = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		if (protect_change_time <= 0 || m_map_tile.m_belong_type != 0) {
			m_ui_container ["camp_time_info"].active = false;
		} else {
			m_ui_container ["camp_time_info"] ["camp_time_left_desc"].text = Util.SecToString (protect_change_time);
			UiUtil.SetWidgetLeftRight (m_ui_container ["camp_time_info"] ["camp_time_lb"].transform, 
				m_ui_container ["camp_time_info"] ["camp_time_left_desc"].transform, 0f, true);
			InvokeRepeating ("RefreshCampProtectStatus", 1f, 1f);
		}
	}

	/// <summary>
	/// Draws the remaining time before checking it, so the last tick shows 0 or a negative value;
	/// at or below 0 the panel is closed, the tile reloaded and the map requested.
	/// </summary>
	void RefreshCampProtectStatus ()
	{
		if (!m_ui_container ["camp_page"].active) {
			CancelInvoke ("RefreshCampProtectStatus");
			return;
		}
		long left_time = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		m_ui_container ["camp_time_info"] ["camp_time_left_desc"].text = Util.SecToString (left_time);
		if (left_time <= 0) {
			CancelInvoke ("RefreshCampProtectStatus");
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_close"), new Hashtable ());
			MapModel.Fresh (m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
			return;
		}
	}

	/// <summary>
	/// Redraws the fortress crystal count every half second, never below FortressModel's minimum,
	/// and stops when the root is hidden or no label was stored. Example: 80 with a minimum of 100
	/// shows 100 with tips label 28406, while 150 shows 150 with 33252. The tips text is written
	/// even while the tips label is hidden.
	/// </summary>
	private void UpdateCrystalNum ()
	{
		if (!m_ui_container.root.active || crystal_num_trans == null) {
			CancelInvoke ("UpdateCrystalNum");
			return;
		}
		long crystal_num = MapModel.GetCurMagicCrystalNum (m_map_tile);
		long need_crystal_num = FortressModel.GetFortressMagicCrystalMinNum ();
		if (crystal_num <= need_crystal_num) {
			crystal_num = need_crystal_num;
		}
		m_ui_container [crystal_num_trans].text = Util.LongValueToCommaString (crystal_num);
		int desc_id = 33252;
		if (crystal_num <= need_crystal_num) {
			desc_id = 28406;
		}
		m_ui_container ["fortress_page"] ["fortress_info_root"] ["event_time_status"]
		["other_alliance_occupy_status"] ["load_tips"].text = DocmData.GetLabel (desc_id);
	}

	/// <summary>
	/// Redraws durability every half second. Label 71164 replaces the number only for server type
	/// 19 tiles whose alliance is not the player's and whose durability exceeds its origin;
	/// otherwise the value is capped at the origin.
	/// </summary>
	void UpdateDuralibityNum ()
	{
		if (!m_ui_container.root.active || m_duralibity_trans == null) {
			CancelInvoke ("UpdateDuralibityNum");
			return;
		}
		long origin_durability = 0;
		long durability_left = MapModel.GetCurDurabilityNum (m_map_tile, out origin_durability);
		if(durability_left > origin_durability && AllianceModel.IsSelfAlliance(m_map_tile.m_alliance_id) == false && 
			m_map_tile.m_server_type == 19){
			m_ui_container [m_duralibity_trans].text = DocmData.GetLabel (71164);
		}else{
			durability_left = Util.Min (new long[]{ durability_left, origin_durability });
			m_ui_container [m_duralibity_trans].text = 
				DocmData.GetEscLabel (71124, 
					Util.LongValueToCommaString (durability_left));
		}
	}

	/// <summary>
	/// Dark force page. A type 13 tile with no monster hp left shows only the dead view with
	/// monster info. Otherwise the view depends on whether the tile has rewards; then the monster
	/// icon, info and attack buttons are set, and a protection countdown is shown unless it has
	/// already passed or a type 13 tile is not in status 1.
	/// </summary>
	private void FillDarkForceData ()
	{
		if (m_map_tile.m_server_type == 13 && m_map_tile.m_monster_cur_hp <= 0) {
			m_ui_container ["dark_force_page"] ["boss_dead_status"].SetTab ();
			m_dark_force_trans = m_ui_container ["dark_force_page"] ["boss_dead_status"].transform;
			SetMonsterInfo (m_dark_force_trans);
		} else {
			if (m_map_tile.m_wild_base.m_reward_list.Count > 0) {
				m_ui_container ["dark_force_page"] ["has_reward_status"].SetTab ();
				m_dark_force_trans = m_ui_container ["dark_force_page"] ["has_reward_status"].transform;
				// m_dark_force_trans keeps the chosen view so the countdown writes into it later.
				SetRewardsInfo (ref m_reward_trans_list, m_map_tile.m_wild_base.m_reward_list);
			} else {
				m_ui_container ["dark_force_page"] ["no_reward_status"].SetTab ();
				m_dark_force_trans = m_ui_container ["dark_force_page"] ["no_reward_status"].transform;
			}
			m_ui_container [m_dark_force_trans] ["detail_info"] ["monster_btn"].icon = 
				DataUtil.GetIconName (ICON_TYPE.MAP_MONSTER_ICON, m_map_tile.m_tile_type);
			SetMonsterInfo (m_dark_force_trans);
			SetDarkForceAttackStatus (m_dark_force_trans);
			CancelInvoke ("UpdateDarkForceAttackTime");
			if (TimerManager.GameTime () > m_map_tile.m_protect_end_time 
				|| (m_map_tile.m_status != 1 && m_map_tile.m_server_type == 13)) {
				m_ui_container [m_dark_force_trans] ["time_root"].active = false;
			} else {
				m_ui_container [m_dark_force_trans] ["time_root"].active = true;
				SetDarkForceAttackTime ();
				InvokeRepeating ("UpdateDarkForceAttackTime", 1f, 1f);
			}
		}
	}

	/// <summary>
	/// Fills the monster labels shared by several views under the given root. The share button is
	/// placed 10 units right of the location label. Force is skipped for a dead type 13 boss, and
	/// type 17 uses label 33286 instead of 33241. Type 13 shows the plain tile name; others show
	/// name and level through label 35001.
	/// </summary>
	private void SetMonsterInfo (Transform trans)
	{
		m_ui_container [trans] ["detail_info"] ["monster_location_desc"].text = DocmData.GetEscLabel (
			86,
			m_map_tile.m_server_id.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_x.ToString ()
			+ "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		UiUtil.SetWidgetLeftRight(m_ui_container [trans] ["detail_info"] ["monster_location_desc"].transform, 
			m_ui_container [trans] ["detail_info"] ["share_btn"].transform, 10f, true);
		bool isBossDead = false;
		if (m_map_tile.m_server_type == 13) {
			if (m_map_tile.m_monster_cur_hp <= 0) {
				isBossDead = true;
			}
		}
		if (isBossDead == false) {
			int force_id = 33241;
			if (m_map_tile.m_server_type == 17) {
				force_id = 33286;
			}
			m_ui_container [trans] ["detail_info"] ["monster_force_desc"].text =
				DocmData.GetEscLabel (force_id, 
					Util.LongValueToCommaString (m_map_tile.m_force));
		}
		if (m_map_tile.m_server_type == 13) {
			m_ui_container [trans] ["detail_info"] ["monster_name_desc"].text = m_map_tile.m_tile_name;
		} else {
			m_ui_container [trans] ["detail_info"] ["monster_name_desc"].text = 
			DocmData.GetEscLabel (35001, 
				m_map_tile.m_tile_name + "&" + m_map_tile.m_tile_level);
		}
	}

	/// <summary>
	/// i carries over between the loops: the first fills min(reward count, 4) slots and the second
	/// hides the rest. Two rewards fill slots 0 and 1 and hide 2 and 3; five rewards fill all four
	/// and leave the fifth out.
	/// </summary>
	private void SetRewardsInfo (ref List <Transform> trans_list, List <Reward> reward_list)
	{
		int rl = reward_list.Count;
		int i = 0;
		for (; i< Mathf.Min(rl,reward_show_count); i++) {
			Reward rt = reward_list [i];
			Transform tar_trans = trans_list [i];
			m_ui_container [tar_trans].active = true;
			RewardUtil.SetReward (m_ui_container [tar_trans] ["reward_item_icon"].transform, rt, 
				true, false, true);
			// Rewards of these types have their level_info hidden.
			if (rt.m_type == 24 || rt.m_type == 35
				|| rt.m_type == 25 || rt.m_type == 33
				|| rt.m_type == 32) {
				m_ui_container [tar_trans] ["level_info"].active = false;
			}
		}
		for (; i< reward_show_count; i++) {
			Transform tar_trans = trans_list [i];
			m_ui_container [tar_trans].active = false;
		}
	}

	/// <summary>
	/// The rally tab follows m_can_rally, and the attack tab is chosen inside it. Type 13 allows
	/// attack at status 0 on the player's server; type 12 between protection end and tile end on
	/// the player's server; type 17 in every case. Other types set no attack tab.
	/// </summary>
	private void SetDarkForceAttackStatus (Transform trans)
	{
		Transform tab_group_trans = null;
		if (m_map_tile.m_can_rally) {
			m_ui_container [trans] ["rally_tab_group"] ["can_rally_status"].SetTab ();
			tab_group_trans = m_ui_container [trans] ["rally_tab_group"] ["can_rally_status"].transform;
		} else {
			m_ui_container [trans] ["rally_tab_group"] ["cant_rally_status"].SetTab ();
			tab_group_trans = m_ui_container [trans] ["rally_tab_group"] ["cant_rally_status"].transform;
		}
		if (m_map_tile.m_server_type == 13) {
			if (m_map_tile.m_status == 0 
				&& UserData.GetServerId () == m_map_tile.m_server_id) {
				m_ui_container [tab_group_trans] ["can_attack_status"].SetTab ();
			} else {
				m_ui_container [tab_group_trans] ["cant_attack_status"].SetTab ();
			}
		} else if (m_map_tile.m_server_type == 12) {
			if (TimerManager.GameTime () < m_map_tile.m_tile_end_time
				&& TimerManager.GameTime () > m_map_tile.m_protect_end_time
				&& UserData.GetServerId () == m_map_tile.m_server_id) {
				m_ui_container [tab_group_trans] ["can_attack_status"].SetTab ();
			} else {
				m_ui_container [tab_group_trans] ["cant_attack_status"].SetTab ();
			}
		} else if (m_map_tile.m_server_type == 17) {
			m_ui_container [tab_group_trans] ["can_attack_status"].SetTab ();
		}
	}

	/// <summary>
	/// Each second redraws the countdown; once SetDarkForceAttackTime reports the end, it stops,
	/// refreshes the panel, reloads the tile and requests the map.
	/// </summary>
	private void UpdateDarkForceAttackTime ()
	{
		if (!m_ui_container ["dark_force_page"].active) {
			CancelInvoke ("UpdateDarkForceAttackTime");
		}
		if (SetDarkForceAttackTime ()) {
			CancelInvoke ("UpdateDarkForceAttackTime");
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_refresh"), new Hashtable ());
			MapModel.Fresh (m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
		}
	}

	/// <summary>
	/// Draws the time left to m_protect_end_time into the stored view and returns true when it is
	/// negative, or when a type 13 tile has left status 1.
	/// </summary>
	private bool SetDarkForceAttackTime ()
	{
		long left_time = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		m_ui_container [m_dark_force_trans] ["time_desc"].text = Util.SecToString (left_time);
		return left_time < 0 
		|| (m_map_tile.m_status != 1 && m_map_tile.m_server_type == 13);
	}

	/// <summary>
	/// Tomb page: icon suffix from MapModel by tile type and level, the shared monster labels, and
	/// a countdown to m_tile_end_time refreshed every second unless that time has already passed.
	/// </summary>
	private void FillTombData ()
	{
		Transform trans = m_ui_container ["tomb_page"].transform;
		string texSuffix = MapModel.GetTombTextureSuffix (m_map_tile.m_tile_type, m_map_tile.m_tile_level);
		m_ui_container [trans] ["detail_info"] ["monster_btn"].icon = 
			DataUtil.GetIconName (ICON_TYPE.MAP_MONSTER_ICON, texSuffix);
		SetMonsterInfo (trans);
		CancelInvoke ("UpdateTombAttackTime");
		if (TimerManager.GameTime () > m_map_tile.m_tile_end_time) {
			m_ui_container [trans] ["monster_time_desc"].active = false;
		} else {
			m_ui_container [trans] ["monster_time_desc"].active = true;
			SetTombAttackTime ();
			InvokeRepeating ("UpdateTombAttackTime", 1f, 1f);
		}
	}

	/// <summary>
	/// Stops once the tomb page is hidden; at the end of the countdown it refreshes the panel,
	/// reloads the tile and requests the map.
	/// </summary>
	void UpdateTombAttackTime ()
	{
		if (!m_ui_container ["tomb_page"].active) {
			CancelInvoke ("UpdateTombAttackTime");
			return;
		}
		if (SetTombAttackTime ()) {
			CancelInvoke ("UpdateTombAttackTime");
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_refresh"), new Hashtable ());
			MapModel.Fresh (m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
		}
	}

	/// <summary>
	/// Writes label 33287 with the time left to m_tile_end_time and returns true once that is below
	/// zero.
	/// </summary>
	bool SetTombAttackTime ()
	{
		long left_time = m_map_tile.m_tile_end_time - TimerManager.GameTime ();
		m_ui_container ["tomb_page"] 
		["monster_time_desc"].text = DocmData.GetEscLabel (33287, Util.SecToString (left_time));
		return left_time < 0;
	}

	/// <summary>
	/// Attack is allowed only on the player's server at status 3. Statuses 4, 2 and 3 each have a
	/// fixed status label; status 1 shows the holding alliance as (nick)name with its kindom, or
	/// label 60186 when the alliance id is not valid; other statuses leave the label unchanged. A
	/// countdown runs for every status except 4.
	/// </summary>
	void FillIdolData ()
	{
		m_ui_container ["idol_page"] ["idol_name_desc"].text = m_map_tile.m_tile_name;
		m_ui_container ["idol_page"] ["city_location_desc"].text = DocmData.GetEscLabel (
			86,
			m_map_tile.m_server_id.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_x.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		if (UserData.GetServerId () != m_map_tile.m_server_id) {
			m_ui_container ["idol_page"] ["idol_info_status_root"] ["canot_attack_status"].SetTab ();
		} else if (m_map_tile.m_status == 3) {
			m_ui_container ["idol_page"] ["idol_info_status_root"] ["can_attack_status"].SetTab ();
		} else {
			m_ui_container ["idol_page"] ["idol_info_status_root"] ["canot_attack_status"].SetTab ();
		}
		if (m_map_tile.m_status == 4) {
			m_ui_container ["idol_page"] ["status_desc"].text = DocmData.GetLabel (60179);
		} else if (m_map_tile.m_status == 2) {
			m_ui_container ["idol_page"] ["status_desc"].text = DocmData.GetLabel (60182);
		} else if (m_map_tile.m_status == 3) {
			m_ui_container ["idol_page"] ["status_desc"].text = DocmData.GetLabel (60184);
		} else if (m_map_tile.m_status == 1) {
			MapIdolBiref idolBiref = MapIdolModel.GetMapIdolBiref(m_map_tile.m_tile_id);
			if (AllianceModel.IsValidId (m_map_tile.m_alliance_id)) {
				string nick_name = string.Empty;
				if (!string.IsNullOrEmpty (m_map_tile.m_alliance_nick_name)) {
					nick_name = "(" + m_map_tile.m_alliance_nick_name + ")";
				}
				m_ui_container ["idol_page"] ["status_desc"].text = DataUtil.GetFullUserName (nick_name + m_map_tile.m_alliance_name, 
					m_map_tile.m_kindom_id, string.Empty, false);
			} else {
				m_ui_container ["idol_page"] ["status_desc"].text = 
				DocmData.GetEscLabel (60186, DocmData.GetLabel (25));
			}
		}
		CancelInvoke ("UpdateIdolEndTime");
		if (m_map_tile.m_status == 4) {
			m_ui_container ["idol_page"] ["time_desc"].active = false;
		} else {
			m_ui_container ["idol_page"] ["time_desc"].active = true;
			SetIdolEndTime ();
			InvokeRepeating ("UpdateIdolEndTime", 1f, 1f);
		}
	}

	/// <summary>
	/// Redraws the idol countdown each second; once it ends it stops, refreshes the panel, reloads
	/// the tile and requests the map.
	/// </summary>
	void UpdateIdolEndTime ()
	{
		if (!m_ui_container ["idol_page"].active) {
			CancelInvoke ("UpdateIdolEndTime");
		}
		if (SetIdolEndTime ()) {
			CancelInvoke ("UpdateIdolEndTime");
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_refresh"), new Hashtable ());
			MapModel.Fresh (m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
		}
	}

	/// <summary>
	/// The prefix depends on status 2, 3 or 1, and other statuses get none; returns true once the
	/// remaining protection time is below zero.
	/// </summary>
	bool SetIdolEndTime ()
	{
		long left_time = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		string base_time = string.Empty;
		if (m_map_tile.m_status == 2) {
			base_time = DocmData.GetLabel (60183);
		} else if (m_map_tile.m_status == 3) {
			base_time = DocmData.GetLabel (60185);
		} else if (m_map_tile.m_status == 1) {
			base_time = DocmData.GetLabel (60187);
		}
		m_ui_container ["idol_page"] ["time_desc"].text = base_time + Util.SecToString (left_time);
		return left_time < 0;
	}

	/// <summary>
	/// Manor page in three parts: time view, owner labels and buttons. The peace view with a
	/// per-second countdown is used when status 3 or 1 still has protection left; otherwise the
	/// normal view shows a zero time. Buttons: belong types 0 and 1 get self tabs split by server;
	/// otherwise another server or status 1 gives the friend tab, and the rest unfriend.
	/// </summary>
	void FillManorData ()
	{
		m_ui_container ["manor_page"] ["manor_name_desc"].text = m_map_tile.m_tile_name;
		m_ui_container ["manor_page"] ["city_location_desc"].text = DocmData.GetEscLabel (
			86,
			m_map_tile.m_server_id.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_x.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		UITransform state_root_trans = null;
		m_ui_container ["manor_page"] 
		["manor_info_status_root"] ["control_time_btn"].active = (m_map_tile.m_status == 3);
		if ((m_map_tile.m_status == 3 || m_map_tile.m_status == 1) 
			&& m_map_tile.m_protect_end_time > TimerManager.GameTime ()) {
				state_root_trans = m_ui_container ["manor_page"] 
				["manor_info_status_root"] ["peacetime_root"];
				state_root_trans.SetTab ();
				SetManorEndTime ();
				CancelInvoke ("UpdateManorEndTime");
				InvokeRepeating ("UpdateManorEndTime", 1f, 1f);
		} else {
			state_root_trans = m_ui_container ["manor_page"] 
				["manor_info_status_root"] ["normal_root"];
			m_ui_container ["manor_page"] ["normal_root"]["time_desc"].text = 
				DocmData.GetEscLabel (DocmData.GetLabel(60231), Util.SecToDHMS (0));
			state_root_trans.SetTab ();
		}
		bool is_imperial_server = SuperManorModel.IsMapSuperServer ();
		bool has_alliance = AllianceModel.IsValidId (m_map_tile.m_alliance_id);
		if (m_map_tile.m_owner_id > 0) {
			if (m_map_tile.m_kindom_id != MapModel.GetMapSvrId ()) {
				state_root_trans ["king_desc"].text = 
					DocmData.GetEscLabel ((is_imperial_server ? 59007 : 60238),
					DataUtil.GetFullUserName (m_map_tile.m_owner_name, m_map_tile.m_kindom_id, m_map_tile.m_alliance_nick_name, has_alliance));
			} else {
				// Key 60015 by default; a super server uses 59007; otherwise a first owned title
				// with gender_type 2 switches to 60243.
				int king_key = 60015;
				if (is_imperial_server) {
					king_key = 59007;
				} else {
					List<Title> title_list = ManorModel.GetUserOwnTitle (m_map_tile.m_owner_id, false);
					if (title_list.Count > 0) {
						king_key = (title_list [0].gender_type == 2) ? 
										60243 : king_key;
					}
				}
				state_root_trans ["king_desc"].text = 
					DocmData.GetEscLabel (king_key,
					DataUtil.GetFullUserName (m_map_tile.m_owner_name, m_map_tile.m_kindom_id, m_map_tile.m_alliance_nick_name, has_alliance));
			}
			if (has_alliance) {
				state_root_trans ["alliance_desc"].text = 
				DocmData.GetEscLabel (60016, m_map_tile.m_alliance_nick_name + "&" + m_map_tile.m_alliance_name);
			} else {
				state_root_trans ["alliance_desc"].text = 
				DocmData.GetEscLabel (47266, DocmData.GetLabel (25));
			}

		} else {
			// Without an owner both labels use label 60025, with 59007 as the king key on a super
			// server.
			state_root_trans ["king_desc"].text = DocmData.GetEscLabel ((is_imperial_server ? 59007
				: 60015), DocmData.GetLabel (60025));
			state_root_trans ["alliance_desc"].text = DocmData.GetEscLabel (47266, DocmData.GetLabel (60025));
		}
		if (m_map_tile.m_belong_type == 0
			|| m_map_tile.m_belong_type == 1) {
			if (UserData.GetServerId () != m_map_tile.m_server_id) {
				m_ui_container ["manor_page"] 
				["manor_btns_status_root"] ["self_other_server_status"].SetTab ();
			} else {
				m_ui_container ["manor_page"] 
				["manor_btns_status_root"] ["self_status"].SetTab ();
			}
		} else if (UserData.GetServerId () != m_map_tile.m_server_id) {
			m_ui_container ["manor_page"] 
				["manor_btns_status_root"] ["friend_status"].SetTab ();
		} else if (m_map_tile.m_status == 1) {
			m_ui_container ["manor_page"] 
				["manor_btns_status_root"] ["friend_status"].SetTab ();
		} else {
			m_ui_container ["manor_page"] 
				["manor_btns_status_root"] ["unfriend_status"].SetTab ();
		}
	}

	/// <summary>
	/// Redraws the manor time each second; once SetManorEndTime reports the end it stops, refreshes
	/// the panel, reloads the tile and requests the map.
	/// </summary>
	private void UpdateManorEndTime ()
	{
		if (!m_ui_container ["manor_page"].active) {
			CancelInvoke ("UpdateManorEndTime");
		}
		if (SetManorEndTime ()) {
			CancelInvoke ("UpdateManorEndTime");
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_refresh"), new Hashtable ());
			MapModel.Fresh (m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
		}
	}

	/// <summary>
	/// Status 3 on a super server counts down with 59028; status 3 with a valid alliance counts up
	/// time held as basic factor 70 minus the remaining time, e.g. 7200 with 1800 left shows 5400;
	/// other status 3 tiles get no text. Status 1 shows label 60018 plus the countdown, on a super
	/// server only while HasSKvkEvent holds. Returns true once the remaining protection is below
	/// zero.
	/// </summary>
	private bool SetManorEndTime ()
	{
		long left_time = m_map_tile.m_protect_end_time - TimerManager.GameTime ();
		string buildtime_key = string.Empty;
		m_ui_container ["manor_page"] ["peacetime_root"]["time_desc"].active = true;
		if (m_map_tile.m_status == 3) {
			if (SuperManorModel.IsMapSuperServer()) {
				buildtime_key = DocmData.GetLabel (59028);
				m_ui_container ["manor_page"] ["peacetime_root"]["time_desc"].text = 
					DocmData.GetEscLabel(buildtime_key, Util.SecToString (left_time));
			} else if (AllianceModel.IsValidId (m_map_tile.m_alliance_id)) {
				buildtime_key = DocmData.GetLabel (60231);
				m_ui_container ["manor_page"] ["peacetime_root"]["time_desc"].text = 
					DocmData.GetEscLabel(buildtime_key, 
					             Util.SecToString (GameData.GetBasicFactor(70) 
						- (m_map_tile.m_protect_end_time - TimerManager.GameTime ())));
			}
		} else if (m_map_tile.m_status == 1){
			buildtime_key = DocmData.GetLabel (60018);
			m_ui_container ["manor_page"] ["peacetime_root"]["time_desc"].active = true;
			if (SuperManorModel.IsMapSuperServer()) {
				if (ThemeEventModel.HasSKvkEvent ()) {
					m_ui_container ["manor_page"] ["peacetime_root"]["time_desc"].text = 
						buildtime_key + Util.SecToString (left_time);
				} else {	
					m_ui_container ["manor_page"] ["peacetime_root"]["time_desc"].active = false;
				}
			} else {
				m_ui_container ["manor_page"] ["peacetime_root"]["time_desc"].text = 
						buildtime_key + Util.SecToString (left_time);
			}
		}
		return left_time < 0;
	}

	/// <summary>
	/// Player city page: player info, status tab by server, title button and, for a city with
	/// m_is_move_city set, a fire countdown refreshed every second.
	/// </summary>
	void FillCityData ()
	{
		base.CancelInvoke ("RefreshCityWarStatus");
		SetPlayerInfo (m_ui_container ["player_city_page"] ["detail_info"].transform);
		List<Title> owner_title_list = ManorModel.GetTargetUserTitleList (m_map_tile.m_owner_id);
		if (UserData.GetServerId () != m_map_tile.m_server_id) {
			SetOtherServerCityStatus ();
		} else {
			SetSelfServerCityStatus (owner_title_list);
		}
		// The title button appears for someone else's city only when the player is the current
		// king, the super king, or may entitle the city's kindom.
		if (m_map_tile.m_owner_id != UserData.GetUserId () 
			&& (ManorModel.IsCurrentSvrKing() || SuperManorModel.IsSelfSuperKing() || IronThroneModel.CanEntitleTargetServer(m_map_tile.m_kindom_id))) {
			m_ui_container ["player_city_page"] ["title_btn"].icon = DataUtil.GetIconName (ICON_TYPE.ICON_MISSING, 138);
			m_ui_container ["player_city_page"] ["title_btn"].active = true;
		} else {
			m_ui_container ["player_city_page"] ["title_btn"].active = false;
		}
		// The remaining time is clamped to 0 for display; RefreshCityWarStatus closes the panel
		// when it runs out.
		if (m_map_tile.m_is_move_city) {
			long left_time = m_map_tile.m_war_fire_end_time - TimerManager.GameTime ();
			if (left_time < 0) {
				left_time = 0;
			}
			m_ui_container ["city_fire_info"] ["city_fire_time_left_desc"].text = Util.SecToString (left_time);
			UiUtil.SetWidgetLeftRight (m_ui_container ["city_fire_info"] ["city_fire_lb"].transform, 
				m_ui_container ["city_fire_info"] ["city_fire_time_left_desc"].transform, 0f, true);
			base.CancelInvoke ("RefreshCityWarStatus");
			base.InvokeRepeating ("RefreshCityWarStatus", 1f, 1f);
		} else {
			m_ui_container ["player_city_page"] ["city_fire_info"].active = false;
		}
	}
	
	/// <summary>
	/// Shows the capture-dragon group that matches m_has_capture_dragon and hides the other, then
	/// selects the member tab for belong type 1 and the friendly tab otherwise.
	/// </summary>
	private void SetOtherServerCityStatus ()
	{
		m_ui_container ["player_city_page"] ["self_server_status"].active = true;
		m_ui_container ["player_city_page"] ["other_server_status"].active = false;

		Transform tab_group_trans = null;
		if (m_map_tile.m_has_capture_dragon) {
			tab_group_trans = m_ui_container ["player_city_page"] ["has_capture_dragon_status"].transform;
			m_ui_container ["player_city_page"] ["no_capture_dragon_status"].active = false;
		} else {
			tab_group_trans = m_ui_container ["player_city_page"] ["no_capture_dragon_status"].transform;
			m_ui_container ["player_city_page"] ["has_capture_dragon_status"].active = false;
		}
		m_ui_container [tab_group_trans].active = true;
		if (m_map_tile.m_belong_type == 1) {
			m_ui_container [tab_group_trans] ["other_server_member_city_status"].SetTab ();
		} else { 
			m_ui_container [tab_group_trans] ["friendly_city_status"].SetTab ();
		}
	}
	
	/// <summary>
	/// Belong type 0 splits by whether the player has a valid alliance; 3 and 6 show the unfriend
	/// tab; 1 the member tab; other values split by whether the owner has a valid alliance.
	/// </summary>
	private void SetSelfServerCityStatus (List<Title> owner_title_list)
	{
		m_ui_container ["player_city_page"] ["self_server_status"].active = true;
		m_ui_container ["player_city_page"] ["other_server_status"].active = false;
		PlayerDetail pd = PlayerModel.GetSelfPlayerDetail ();
		Transform tab_group_trans = null;
		if (m_map_tile.m_has_capture_dragon) {
			tab_group_trans = m_ui_container ["player_city_page"] ["has_capture_dragon_status"].transform;
			m_ui_container ["player_city_page"] ["no_capture_dragon_status"].active = false;
		} else {
			tab_group_trans = m_ui_container ["player_city_page"] ["no_capture_dragon_status"].transform;
			m_ui_container ["player_city_page"] ["has_capture_dragon_status"].active = false;
		}
		m_ui_container [tab_group_trans].active = true;
		switch (m_map_tile.m_belong_type) {
		case 0:
			if (AllianceModel.IsValidId (m_map_tile.m_alliance_id)) {
				m_ui_container [tab_group_trans] ["city_join_alliance_status"].SetTab ();
			}  else {
				m_ui_container [tab_group_trans] ["city_not_join_status"].SetTab ();
			}
			break;
		case 3:
		case 6:
			m_ui_container [tab_group_trans] ["unfriend_join_city_status"].SetTab ();
			break;
		case 1:
			m_ui_container [tab_group_trans] ["member_city_status"].SetTab ();
			break;
		default:
			if (!AllianceModel.IsValidId (m_map_tile.m_alliance_id)) {
				m_ui_container [tab_group_trans] ["other_player_not_join_status"].SetTab ();
			}  else {
				m_ui_container [tab_group_trans] ["unfriend_join_city_status"].SetTab ();
			}
			break;
		}
	}

	/// <summary>
	/// Stops when the page is hidden or the city no longer has m_is_move_city; when the fire time
	/// ends it closes the panel, reloads the tile and requests the map.
	/// </summary>
	void RefreshCityWarStatus ()
	{
		if (!m_ui_container ["player_city_page"].active) {
			CancelInvoke ("RefreshCityWarStatus");
			return;
		}
		if (m_map_tile.m_is_move_city) {
			long left_time = m_map_tile.m_war_fire_end_time - TimerManager.GameTime ();
			if (left_time <= 0) {
				CancelInvoke ("RefreshCityWarStatus");
				MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_close"), new Hashtable ());
				MapModel.Fresh (m_map_tile.m_tile_id);
				MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
				return;
			}
			m_ui_container ["city_fire_info"] ["city_fire_time_left_desc"].text = Util.SecToString (left_time);
		} else {
			CancelInvoke ("RefreshCityWarStatus");
			return;
		}
	}

	/// <summary>
	/// Joins title names with commas, so titles A and B give "A,B"; an empty list gives label 25.
	/// </summary>
	string GetTileListStr (List<Title> title_list)
	{
		string tile_list_str = string.Empty;
		if (title_list.Count <= 0) {
			tile_list_str = DocmData.GetLabel (25);
			return tile_list_str;
		}
		for (int i = 0; i < title_list.Count; i++) {
			if (i == 0) {
				tile_list_str = title_list [i].m_name;
			} else {
				tile_list_str = tile_list_str + "," + title_list [i].m_name;
			}
		}
		return tile_list_str;
	}

	/// <summary>
	/// Relations 0 to 3 map to fixed labels; any other value gives an empty string.
	/// </summary>
	string GetAllianceRelationDesc (int alliance_relation)
	{
		string des_str = string.Empty;
		switch (alliance_relation) {
		case 0:
			des_str = DocmData.GetLabel (28128);
			break;
		case 1:
			des_str = DocmData.GetLabel (28127);
			break;
		case 3:
			des_str = DocmData.GetLabel (28126);
			break;
		case 2:
			des_str = DocmData.GetLabel (28202);
			break;
		}
		return des_str;
	}

	/// <summary>
	/// Once the owner's VIP end time has passed, it stops, closes the panel, reloads the tile and
	/// requests the map.
	/// </summary>
	void UpdatePlayerVip ()
	{
		if (!m_ui_container ["player_city_page"].active) {
			CancelInvoke ("UpdatePlayerVip");
			return;
		}
		if (m_map_tile.m_owner_vip_end_time < TimerManager.GameTime ()) {
			CancelInvoke ("UpdatePlayerVip");
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_close"), new Hashtable ());
			MapModel.Fresh (m_map_tile.m_tile_id);
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable ());
		}
	}

	/// <summary>
	/// Fills the player labels under the given root. The kindom label is written only when
	/// DocmData.TryGetWorldById finds the world, so otherwise it keeps its previous text. The
	/// diplomacy label is shown only when the player is in an alliance and the tile has a different
	/// valid alliance.
	/// </summary>
	void SetPlayerInfo (Transform tran_root)
	{
		m_ui_container [tran_root] ["city_name_desc"].text = DocmData.GetEscLabel (38306, 
			m_map_tile.m_owner_level + "&" + m_map_tile.m_tile_name);
		m_ui_container [tran_root] ["city_location_desc"].text = DocmData.GetEscLabel (
			86, 
			m_map_tile.m_server_id.ToString () 
			+ "&" + m_map_tile.m_tile_coord.m_x.ToString ()
			+ "&" + m_map_tile.m_tile_coord.m_y.ToString ());
		m_ui_container [tran_root] ["force_num_desc"].text = DocmData.GetEscLabel (
			33001, 
			Util.LongValueToCommaString (m_map_tile.m_force));
		m_ui_container [tran_root] ["force_killed_desc"].text = DocmData.GetEscLabel (
			33145, 
			Util.LongValueToCommaString (m_map_tile.m_force_kill));
		World w = new World();
		if (DocmData.TryGetWorldById (m_map_tile.m_kindom_id, ref w)){
		m_ui_container [tran_root] ["kindom_name_desc"].text = DocmData.GetEscLabel (60019, w.svr_name);						
		}
		m_ui_container [tran_root] ["player_icon"].icon = m_map_tile.m_player_icon_name;

		if (AllianceModel.HasJoin () 
			&& AllianceModel.IsValidId (m_map_tile.m_alliance_id) 
			&& AllianceModel.AllianceId () != m_map_tile.m_alliance_id) {
			m_ui_container [tran_root] ["alliance_diplomacy_desc"].text = 
				DocmData.GetEscLabel (28168, 
					GetAllianceRelationDesc (m_map_tile.m_alliance_relation));
		} else {
			m_ui_container [tran_root] ["alliance_diplomacy_desc"].active = false;
		}
		// Player cities show at most one title: the second one when there are two or more,
		// otherwise the only one if there is any. In that case show_tiles refers to the tile's own
		// list.
		if (m_map_tile.m_server_type == 1) {
			List<Title> show_tiles = new List<Title>();
			if(m_map_tile.m_main_title_list.Count >= 2){
				show_tiles.Add(m_map_tile.m_main_title_list[1]);
			} else {
				show_tiles = m_map_tile.m_main_title_list;
			}
			
			if(show_tiles.Count > 0){
				m_ui_container [tran_root] ["title_root"].active = true;
				ObjInstantian instantian = new ObjInstantian();
				instantian.Init(m_ui_container[tran_root]["title_root"].transform,0f,0f,1,false);
				int show_num = show_tiles.Count > 1 ? 1 : show_tiles.Count;
				List<Transform> title_trans_list = new List<Transform> ();
				instantian.Instantiate(show_num, ref title_trans_list, false);
				// Titles stack 43 units apart. With one title, the top widget moves up 43 and the
				// background becomes 455 + 43 = 498 high; with none, they return to 0 and 455.
				for(int i = show_num - 1;i >= 0;i--){
					// Title text by type: 1 and 4 come from DocmData.GetTitleDesc, 8 combines the
					// iron throne name with the title name, 9 the capital name with the title
					// name, adding " #K" and the title's server id for id 901 when its kid
					// differs; any other type shows the raw name.
					if(show_tiles[i].m_type == 1 || show_tiles[i].m_type == 4){
						m_ui_container[title_trans_list[i]]["title_name"].text = DocmData.GetTitleDesc(show_tiles[i].m_title_sid, show_tiles[i].m_name);
					} else if (show_tiles[i].m_type == 8){
						m_ui_container[title_trans_list[i]]["title_name"].text = DocmData.GetEscLabel(131,
						                                                                              IronThroneModel.GetIronThroneNameByPosId(show_tiles[i].m_source_pos_id) + "&"
						                                                                              + show_tiles[i].m_name);
					} else if (show_tiles[i].m_type == 9) {
						string tile_name = CapitalModel.GetCapitalNameByPosId(show_tiles[i].m_title_sid, show_tiles[i].m_source_pos_id);
						if(show_tiles[i].m_id == 901){
							if(show_tiles[i].m_kid != show_tiles[i].m_title_sid){
								tile_name = tile_name + " #K" + show_tiles[i].m_title_sid.ToString();
							}
						}
						m_ui_container[title_trans_list[i]]["title_name"].text = DocmData.GetEscLabel(131,
						                                                                              tile_name + "&"
						                                                                              + show_tiles[i].m_name);
					} else {
						m_ui_container[title_trans_list[i]]["title_name"].text = show_tiles[i].m_name;
					}
					m_ui_container[title_trans_list[i]]["title_icon"].icon = show_tiles[i].m_no_bg_icon_name;
					title_trans_list[i].localPosition = Vector3.zero;
					title_trans_list[i].localPosition += new Vector3(0f,43 * i,0f);
					m_ui_container[title_trans_list[i]].active = true;
				}
				m_ui_container[tran_root]["top_widget_root"].transform.localPosition = new Vector3(0f,43 * show_num,0f);
				m_ui_container[tran_root]["bg"].tex_size = new Vector2(530f,455 + 43 * show_num);
			} else {
				m_ui_container [tran_root] ["title_root"].active = false;
				m_ui_container[tran_root]["top_widget_root"].transform.localPosition = Vector3.zero;
				m_ui_container[tran_root]["bg"].tex_size = new Vector2(530f,455);
			}
		}
		// The alliance label shows (nick)name when a nick exists, or the name alone.
		string nick_name = string.Empty;
		if (!string.IsNullOrEmpty (m_map_tile.m_alliance_nick_name)) {
			nick_name = "(" + m_map_tile.m_alliance_nick_name + ")";
		}
		m_ui_container [tran_root] ["alliance_name_desc"].text = DocmData.GetEscLabel (
			33002, 
			 nick_name + m_map_tile.m_alliance_name);
		SetPlayerNameInfo (tran_root);
	}

	/// <summary>
	/// Lays out the VIP icon, position icon and player name starting from the VIP icon's x. Example
	/// with the VIP icon at x 0: active VIP and a position give 35 and 80; no VIP with a position
	/// gives -10 and 35; neither gives -45 for the hidden icon and 0 for the name. VIP counts only
	/// when its end time has not passed and its level is above 0, and then UpdatePlayerVip starts.
	/// </summary>
	void SetPlayerNameInfo (Transform tran_root)
	{
		base.CancelInvoke ("UpdatePlayerVip");
		Vector3 pos = m_ui_container [tran_root] ["vip_icon"].transform.localPosition;
		pos.x -= 45f;
		if (m_map_tile.m_owner_vip_end_time >= TimerManager.GameTime () && m_map_tile.m_owner_vip_level > 0) {
			pos.x += 45f;
			UiUtil.SetVipLevelIcon (m_ui_container [tran_root] ["vip_icon"].transform, m_map_tile.m_owner_vip_level, true, false);
			InvokeRepeating ("UpdatePlayerVip", 1f, 1f);
		} else {
			m_ui_container [tran_root] ["vip_icon"].active = false;
		}
		if (m_map_tile.m_owner_alliance_pos > 0) {
			pos.x += 35f;
			m_ui_container [tran_root] ["position_icon"].icon = 
				DataUtil.GetIconName (ICON_TYPE.ALLIANCE_POSITION, m_map_tile.m_owner_alliance_pos);
		} else {
			m_ui_container [tran_root] ["position_icon"].active = false;
		}
		// The position icon is moved even when hidden, so the name offset is always taken from the
		// same x.
		Vector3 position_pos = m_ui_container [tran_root] ["position_icon"].transform.localPosition;
		position_pos.x = pos.x;
		m_ui_container [tran_root] ["position_icon"].transform.localPosition = position_pos;
		pos.x += 45f;
		position_pos = m_ui_container [tran_root] ["player_name_desc"].transform.localPosition;
		position_pos.x = pos.x;
		m_ui_container [tran_root] ["player_name_desc"].transform.localPosition = position_pos;
		m_ui_container [tran_root] ["player_name_desc"].text = DataUtil.GetFullUserName (m_map_tile.m_owner_name, m_map_tile.m_kindom_id, string.Empty, false);
	}

	/// <summary>
	/// Amount loaded by the first action for 89, 0: its load rate times the seconds since it began;
	/// 0 when the list is empty.
	/// </summary>
	long GetLoadResourceNum ()
	{
		List <ActionDetail> adList = ActionModel.GetActionDetailList (89, 0);
		if (adList.Count > 0) {
			ActionDetail ad = adList [0];
			long load_rate = ((ActionParamMarch)ad.m_param).m_load_rate;
			long load_time_sec = TimerManager.GameTime () - ad.m_time_begin;
			return load_rate * load_time_sec;
		}
		return 0L;
	}

	/// <summary>
	/// Redraws the expiry countdown every half second; it stops when the root is hidden, the label
	/// was never stored or the end time is not positive, and it keeps drawing after the end time
	/// passes.
	/// </summary>
	private void UpdateExpireTime ()
	{
		if (!m_ui_container.root.active || expire_time_trans == null) {
			CancelInvoke ("UpdateExpireTime");
			return;
		}
		if (m_map_tile.m_tile_end_time > 0) {
			long building_time_left = m_map_tile.m_tile_end_time - TimerManager.GameTime ();
			m_ui_container [expire_time_trans].text = 
					DocmData.GetEscLabel (71131, 
					Util.SecToDHMS ((int)building_time_left));
		} else {
			CancelInvoke ("UpdateExpireTime");
		}
	}
	
	/// <summary>
	/// Redraws the live loading amount every half second. It stops when the root is hidden, the
	/// label is missing, or no action for 89, 0 has status 4.
	/// </summary>
	private void UpdateLoadResource ()
	{
		if (!m_ui_container.root.active || load_resource_trans == null) {
			CancelInvoke ("UpdateLoadResource");
			return;
		}
		
		List <ActionDetail> adList = ActionModel.GetActionDetailList (89, 0); 
		if (adList == null || adList.Count <= 0) {
			CancelInvoke ("UpdateLoadResource");
			return;
		}
		ActionDetail self_action = new ActionDetail ();
		foreach (ActionDetail ad in adList) {
			if (ad.m_action_status == 4) {
				self_action = ad;
				break;
			}
		}
		if (self_action.m_action_id <= 0) {
			CancelInvoke ("UpdateLoadResource");
			return;
		}
		// Resource index is (building id - 4) % 5: id 7 gives 3 and id 13 gives 4; ids below 4
		// give a negative index, since C# % keeps the dividend's sign.
		string res_name = DocmData.GetResourceNameById ((m_map_tile.m_alliance_building_id - 4) % 5);
		m_ui_container [load_resource_trans.parent]["load_resource_title"].text = 
				DocmData.GetEscLabel (71159 , res_name);
		long load_rate = ((ActionParamMarch)self_action.m_param).m_load_rate;
		long load_time_sec = TimerManager.GameTime () - self_action.m_time_begin;
		// Loaded amount is the action's load rate times the seconds since it began.
		long loaded_num = load_rate * load_time_sec;
		m_ui_container [load_resource_trans].text = Util.LongValueToString(loaded_num, 1, 0L);
		long load_time_left = self_action.m_time_end - TimerManager.GameTime ();
		// Progress is (time cost - time left) / time cost, so a 600 s action with 150 s left shows
		// 0.75; once the end has passed the timer stops and the panel is refreshed.
		if (load_time_left >= 0) {
			m_ui_container [load_resource_trans.parent] ["load_resource_progress"].sliderValue = 
				(self_action.m_time_cost - load_time_left * 1f) / self_action.m_time_cost;
		} else {
			CancelInvoke ("UpdateLoadResource");
			MsgManager.Broadcast (MsgHelper.Action ("WorldmapTile", "action_refresh"), null);
		}
	}

	private void view_refresh_rss_building (Hashtable hash_param)
	{
		
	}
	#endregion
}
