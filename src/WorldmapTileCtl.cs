/*
 * Runs the popup that opens when a world-map tile is tapped. The popup handles tile data and the
 * buttons shown on it. action_init subscribes to data events: tile updates go to action_refresh,
 * player and alliance changes go to action_refresh_map, and action-list updates go to
 * action_svr_action_list_update. action_open turns the tapped position id into a tile, sends some
 * tile types to their own popups, closes the popup on a repeated tap, and then renders. Almost
 * every button handler checks its rules against the shared m_mtb, broadcasts action_open to
 * another plugin, waits 0.1 seconds, and then closes this popup. That ordering relies on
 * action_open having filled m_mtb, m_coord and m_position_id first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one tile at a time. m_mtb, m_coord and m_position_id are set by action_open and
/// action_refresh and are read by every button handler. m_is_opened and m_last_position_id carry
/// the tap-again-to-close state between opens.
/// </summary>
public class WorldmapTileCtl : WindowBaseCtl
{
	#region Logic method
	/// <summary>
	/// This override has no yield, so its body runs as soon as action_init is called. All seven
	/// listeners are registered before the caller starts iterating the base class's enumerator,
	/// which is what gets returned.
	/// </summary>
	public override IEnumerator action_init(Hashtable map)
	{
		// Tip and new-tile updates re-read the tile through action_refresh. That method renders
		// only when the tile actually changed, or when it is an alliance warehouse.
		MsgManager.AddListener("data:action_svr_map_tip_update", MsgHelper.Action("WorldmapTile", "action_refresh"), false);
		MsgManager.AddListener("data:action_svr_map_new_update", MsgHelper.Action("WorldmapTile", "action_refresh"), false);

        // Title, diplomacy, alliance position and kick events all go to action_refresh_map. That
        // handler reloads the map only for a player city owned by the user named in the event.
        MsgManager.AddListener(MsgHelper.Action("data", "action_player_title_change"), MsgHelper.Action("WorldmapTile", "action_refresh_map"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_alliance_diplomacy_change"), MsgHelper.Action("WorldmapTile", "action_refresh_map"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_alliance_pos_change"), MsgHelper.Action("WorldmapTile", "action_refresh_map"), false);
        MsgManager.AddListener(MsgHelper.Action("data", "action_alliance_kick_member"), MsgHelper.Action("WorldmapTile", "action_refresh_map"), false);

		// Action-list updates drive the tracking of one alliance resource-gathering action in
		// m_al_rss_load_ad.
		MsgManager.AddListener(MsgHelper.Action("data", "action_svr_action_list_update"), MsgHelper.Action("WorldmapTile", "action_svr_action_list_update"), false);

		return base.action_init(map);
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
    	// The base open runs to completion before this popup resolves and renders its tile.
    	yield return StartCoroutine(base.action_open(hash_param));

    	// Drops any parameters added for an earlier render; the caller's "position_id" stays.
    	ClearParam(hash_param);

    	// An unboxing cast: the caller must put a boxed int under "position_id". A missing key
    	// fails with NullReferenceException, and a boxed long fails with InvalidCastException.
    	m_position_id = (int)hash_param["position_id"];
    	m_coord = CityModel.IdToCoord(m_position_id);
    	m_mtb = MapModel.GetTile(m_coord);
    	// A city-heart tile of type 2 stands for the city whose id is in m_city_tile_id. Both
    	// m_coord and m_mtb move to that city tile, so later refreshes read it. m_position_id
    	// keeps the tapped id, and the toggle and render use that id.
    	if (m_mtb.m_city_heart_type == (int)EMapCityHeartType.CITY_HEART_TYPE_2)
    	{
    		m_coord = CityModel.IdToCoord(m_mtb.m_city_tile_id);
    		m_mtb = MapModel.GetTile(m_coord);
    	}

    	// The alliance relation and belong type are filled in before the guide check, the type
    	// redirect and the render. UpdateTileBelongType takes the field by ref and writes its
    	// result back into m_mtb.
    	m_mtb.m_alliance_relation = AllianceModel.GetAllianceRelation(m_mtb.m_alliance_id);
    	MapModel.UpdateTileBelongType(ref m_mtb);

    	// While a guide is running, tapping a tile never completes a world-map-tile guide task.
    	if (!GuideModel.IsGuideing())
    	{
    		CheckWorldMapTile();
    	}

    	// Monster, rally-area, native-fortress and canyon tiles get their own popups.
    	// CheckTileType has already opened one and closed this one, so nothing else runs here.
    	if (CheckTileType())
    	{
    		yield break;
    	}

        bool need_close = false;
        // "is_click" is optional and counts as false when absent. Only a real tap can trigger the
        // toggle below.
        bool is_click = hash_param.ContainsKey("is_click") ? (bool)hash_param["is_click"] : false;
        // While the popup is open, a tap closes it instead of re-rendering in two cases: the tap
        // is on the same position again, or the tile's server type is NONE. In both cases
        // "cell_control" must be present, because its cell is deselected.
        if (is_click && m_is_opened)
        {
        	if (m_last_position_id == m_position_id || m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_NONE)
        	{
        		need_close = true;
        		CellControl cc = (CellControl)hash_param["cell_control"];
        		cc.SetUnSelect();
        	}
        }

        // Example: a tap on 1205 sets last to 1205 and opens the popup. A second tap on 1205 finds
        // the popup open with the same id, so it sets last to -1 and closes. A third tap on 1205
        // opens the popup again.
        m_last_position_id = m_position_id;
        if (need_close)
        {
        	m_last_position_id = -1;
        	// The close is broadcast rather than called directly, so it goes through the same
        	// action_close path as every other close. That path also resets m_is_opened.
        	MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        	yield break;
        }

        // Only one map popup is shown at a time, and none off the world map: a coordinate tapped
        // elsewhere (GuardTowerCtl's) closes it, so a prompt that the coordinate opened stays, and
        // the map's open_tip opens it once there.
        if (SceneManager.GetCurScene() != MdUtil.WORLD_SCENE)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }
        // Called only after the scene check, so leaving the world map never closes other map
        // windows here.
        MdUtil.CloseOtherMapWindow(m_cur_plugin);

        // RenderView receives the resolved tile, which may be the redirected city tile, together
        // with the tapped position id.
        AddParam(hash_param, "map_tile_base", m_mtb);
        AddParam(hash_param, "position_id", m_position_id);

        RenderView(hash_param);

        // Set only after a render. The early exits above leave m_is_opened as it was.
        m_is_opened = true;

        yield return null;
    }

    /// <summary>
    /// Re-reads the tile at m_coord. m_coord may already be a city tile from an earlier redirect,
    /// so this never returns to the heart tile.
    /// </summary>
    IEnumerator action_refresh(Hashtable hash_param)
    {
    	MapTileBase mtb = MapModel.GetTile(m_coord);
    	// CheckTileType tests m_mtb, which still holds the tile from the last render at this
    	// point, not the freshly read mtb.
    	if (CheckTileType())
    	{
    		yield break;
    	}

		// Repeats the city-heart redirect from action_open for the fresh tile, and moves m_coord
		// along with it.
		if (mtb.m_city_heart_type == (int)EMapCityHeartType.CITY_HEART_TYPE_2)
		{
			m_coord = CityModel.IdToCoord(mtb.m_city_tile_id);
			mtb = MapModel.GetTile(m_coord);
		}

    	mtb.m_alliance_relation = AllianceModel.GetAllianceRelation(mtb.m_alliance_id);
    	MapModel.UpdateTileBelongType(ref mtb);

    	// Renders nothing when IsMapTileChange reports no difference. The exception is a stored
    	// tile of type alliance warehouse, which always re-renders; action_svr_action_list_update
    	// depends on this to show changes in gathering status.
    	if (!MapModel.IsMapTileChange(mtb, m_mtb) && m_mtb.m_server_type != (int)EMAPTYPE.EMAPTYPE_ALLIANCE_WARE_HOUSE)
    	{
    		yield break;
    	}

    	// The fresh tile replaces m_mtb only after the change test, so the comparison above was
    	// against the tile that was shown.
    	m_mtb = mtb;

    	if (!GuideModel.IsGuideing())
    	{
    		CheckWorldMapTile();
    	}

    	AddParam(hash_param, "map_tile_base", mtb);
    	AddParam(hash_param, "position_id", m_position_id);
        RenderView(hash_param);

    	yield return null;
    }

    /// <summary>
    /// Returns true when the tile belongs to a dedicated popup. In that case it opens that popup
    /// with this position id and closes this one. Monster and both rally-area types go to
    /// MapMonster; native fortress and canyon go to MapNest. Any other type returns false and
    /// broadcasts nothing.
    /// </summary>
    bool CheckTileType()
    {
    	string ctl_name = null;
    	switch (m_mtb.m_server_type)
    	{
    		case (int)EMAPTYPE.EMAPTYPE_MONSTER:
            case (int)EMAPTYPE.EMAPTYPE_RALLY_AREA_LV1:
            case (int)EMAPTYPE.EMAPTYPE_RALLY_AREA_LV5:
    			ctl_name = "MapMonster";
    			break;
    		case (int)EMAPTYPE.EMAPTYPE_NATIVE_FORTRESS:
            case (int)EMAPTYPE.EMAPTYPE_CANYON:
    			ctl_name = "MapNest";
    			break;
    		default:
    			break;
    	}

    	if (!string.IsNullOrEmpty(ctl_name))
    	{
    		Hashtable map = new Hashtable();
    		map.Add("position_id", m_position_id);
    		MsgManager.Broadcast(MsgHelper.Action(ctl_name, "action_open"), map);
    		// The target popup is opened before this one closes, so both requests are queued in
    		// that order.
    		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
    	}

    	return !string.IsNullOrEmpty(ctl_name);
    }

    /// <summary>
    /// Resets the toggle state, so the next tap on any cell opens the popup fresh.
    /// </summary>
    public override IEnumerator action_close(Hashtable hash_param)
    {
    	m_is_opened = false;
    	m_last_position_id = -1;

    	// Rendering with cleared parameters is how the view is told to hide itself. It carries no
    	// tile.
    	ClearParam(hash_param);
        RenderView(hash_param);

        yield return null;
    }

    /// <summary>
    /// Runs the shared march checks for the chosen march type, then opens TransportSelect or
    /// MarchSelect. MARCH_TYPE.NONE and MARCH_TYPE.ATTACK count as an attack for the
    /// alliance-membership checks below.
    /// </summary>
    void TurnMarchSelect(MARCH_TYPE type)
    {
        // Each flag is true for exactly one march type, except is_attack, which covers both NONE
        // and ATTACK. is_attack feeds only the alliance checks here; IsMeetMarchBaseCondition
        // treats an attack as all flags false.
        bool is_occupy = (type == MARCH_TYPE.OCCUPY ? true : false);
        bool is_scout = (type == MARCH_TYPE.SCOUT? true : false);
        bool is_reinforce = (type == MARCH_TYPE.REINFORCE ? true : false);
        bool is_transport = (type == MARCH_TYPE.TRANSPORT ? true : false);
        bool is_camp = (type == MARCH_TYPE.CAMP ? true : false);
        bool is_attack = (type == MARCH_TYPE.NONE || type == MARCH_TYPE.ATTACK ? true : false);

        // The shared march rules run first. Their first failure shows its own warning, so the
        // checks below run only for a march that is otherwise allowed.
        if (!IsMeetMarchBaseCondition(is_occupy, is_scout, is_reinforce, is_transport, is_camp))
        {
            return;
        }

		if (type == MARCH_TYPE.OCCUPY && m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_WILD)
		{
			// Occupying a wild tile needs the resource of its first reward to be unlocked. This
			// assumes every wild tile has at least one reward in m_reward_list.
			if (!ResourceModel.IsResourceUnlock((int)m_mtb.m_wild_base.m_reward_list[0].m_id))
			{
            	SetErrorWindow(DocmData.GetErrorDesc(10162));
				return;
			}
		}


		// Fortress-monster tiles can be scouted or attacked only by a player in an alliance.
		if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_FORTRESS_MONSTER)
		{
			if (is_scout  || is_attack)
			{
	            if (!AllianceModel.HasJoin())
	            {
		            SetErrorWindow(DocmData.GetErrorDesc(10166));
		            return;
	            }
			}
		}

		if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_CAPITAL)
		{
	        if (is_scout  || is_attack)
	        {
	            // Alliance capitals waive the alliance requirement when the map is the super
	            // server.
	            if (!AllianceModel.HasJoin() && !SuperManorModel.IsMapSuperServer())
	            {
		            SetErrorWindow(DocmData.GetErrorDesc(10166));
		            return;
	            }
	        }
    	}

		// Flag-pop, wish-lamp and rally-tomb tiles share the alliance requirement for scout and
		// attack.
		if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_FLAG_POP ||
			m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_WISH_LAMP ||
			m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_RALLY_TOMB)
		{
	        if (is_scout  || is_attack)
	        {
	            if (!AllianceModel.HasJoin())
	            {
	                SetErrorWindow(DocmData.GetErrorDesc(10166));
	                return;
	            }

	        }
		}

        Hashtable map = new Hashtable();
        map.Add("tile", m_mtb);
        // Reinforcing an alliance capital sends REINFORCE_FAR but leaves the local type as
        // REINFORCE. Reinforcing an alliance tower also changes the local type to
        // REINFORCE_FORTRESS, and that change selects the has_dragon lookup below.
        if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_CAPITAL && type == MARCH_TYPE.REINFORCE)
        {
            map.Add("type", (int)MARCH_TYPE.REINFORCE_FAR);
        }
        else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_TOWER && type == MARCH_TYPE.REINFORCE)
        {
            type = MARCH_TYPE.REINFORCE_FORTRESS;
            map.Add("type", (int)MARCH_TYPE.REINFORCE_FORTRESS);
        }
        else
        {
            map.Add("type", (int)type);
        }

        // Transport is the only type routed to TransportSelect. Every other type, including the
        // converted reinforce types, opens MarchSelect.
        if (type == MARCH_TYPE.TRANSPORT)
        {
            MsgManager.Broadcast(MsgHelper.Action("TransportSelect", "action_open"), map);
        }
        else
        {
            if (type == MARCH_TYPE.REINFORCE_FORTRESS)
            {
                // Reads the station troop stored under the fixed key 1L and passes its dragon flag
                // on to MarchSelect.
                StationTroop building_station_troop = AllianceBuildingModel.GetAllianceBuildingStationTroop(1L);
                bool has_dragon = building_station_troop.m_has_dragon;
				UnityEngine.Debug.LogError(" has_dragon = " + has_dragon);
                map.Add("has_dragon", has_dragon);
            }
            // Only one "has_dragon" Add can run: REINFORCE_FORTRESS is set only for towers, and
            // this branch needs a flag tile with REINFORCE. Hashtable.Add therefore never sees a
            // duplicate key here.
            if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_FLAG && type == MARCH_TYPE.REINFORCE)
			{
                StationTroop building_station_troop = AllianceBuildingModel.GetAllianceBuildingStationTroop(1L);
                bool has_dragon = building_station_troop.m_has_dragon;
                map.Add("has_dragon", has_dragon);
			}
            MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), map);
        }
    }

    /// <summary>
    /// Shared final step of an attack. action_attack_btn broadcasts it, and the 10291 prompt's
    /// right button also calls it.
    /// </summary>
    IEnumerator action_continue_attack(Hashtable param)
    {

        TurnMarchSelect(MARCH_TYPE.ATTACK);

        // Waits 0.1 seconds of scaled game time after opening the next window before closing this
        // one. Most button handlers below use the same open, wait, close order.
        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    /// <summary>
    /// Runs the attack checks in order and stops at the first one that fails. Only when all pass
    /// does it hand off to action_continue_attack.
    /// </summary>
    IEnumerator action_attack_btn(Hashtable param)
    {
        if (!CheckIronThroneEventAttack())
        {
            yield break;
        }

		if (!MarchSelectModel.CheckAvaCanAttack(m_mtb))
		{
            yield break;
		}

        // Despite its name, this holds whether an AvA event is running. The rename-title warning
        // below applies only when no such event is active.
        bool is_target_squalid_encamped = ThemeEventModel.HasAvaEvent();
        if (!is_target_squalid_encamped && PlayerModel.CanGetRenameTitle())
        {
            // Wild tiles and native fortresses whose reward get-way is ALLIANCE, when they belong
            // to neither the player nor the player's alliance, get a two-button warning. Its right
            // button continues through action_continue_attack, so the attack is still possible
            // after confirming.
            if ((m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_WILD || m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_NATIVE_FORTRESS) &&
                m_mtb.m_wild_base.m_reward_get_way == (int)ERESOUCEGETWAY.ERESOUCEGETWAY_ALLIANCE)
            {
                if (m_mtb.m_belong_type != (int)ETILEBELONGTYPE.TILEBELONGTYPE_SELF && m_mtb.m_belong_type != (int)ETILEBELONGTYPE.TILEBELONGTYPE_SELF_ALLIANCE)
                {
            	SetErrorWindow(DocmData.GetErrorDesc(10291), string.Empty, MsgHelper.Action(m_cur_plugin, "action_continue_attack"), DocmData.GetLabel(31), DocmData.GetLabel(30));
            	yield break;
	                }
            }
        }

        // An iron throne can be attacked only if IsSelfWarZoneIronThrone accepts it. The same rule
        // is repeated in the scout and rally handlers.
        if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_IRON_THRONE)
		{
			bool has_ironthrone = IronThroneModel.IsSelfWarZoneIronThrone(m_mtb.m_tile_id);
			if (!has_ironthrone)
			{
            	SetErrorWindow(DocmData.GetErrorDesc(10342));
				yield break;
			}
		}

		// Blocks the attack when HasOccupyOneCapital reports true for the tile's server.
		if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_CAPITAL)
		{
			bool has_capital = CapitalModel.HasOccupyOneCapital(m_mtb.m_server_id);
			if (has_capital)
			{
            	SetErrorWindow(DocmData.GetErrorDesc(10343));
				yield break;
			}
		}

		// Alliance flags, warehouses and towers need alliance membership. Instead of a plain
		// warning, the prompt's right button leads to the alliance window through
		// action_ok_join_alliance.
		if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_ALLIANCE_FLAG ||
			m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_ALLIANCE_WARE_HOUSE ||
			m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_ALLIANCE_TOWER)
		{
			if (!AllianceModel.HasJoin())
			{
				Hashtable prompt_params = new Hashtable();
				prompt_params.Add("prompt_type", (int)PROMPT_INFO_TYPE.BB_CHOOSE);
				prompt_params.Add("content", DocmData.GetErrorDesc(10166));
				prompt_params.Add("right_btn_lb", DocmData.GetLabel(27019));
				prompt_params.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_ok_join_alliance"));
				MsgManager.Broadcast(MsgHelper.Action("PromptInfo","action_open"), prompt_params);
				yield break;
			}
		}

        // Broadcast to itself rather than called directly, so an unchecked attack and a confirmed
        // prompt follow the same path.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_continue_attack"), new Hashtable());
        yield break;
    }


    IEnumerator action_camp_btn(Hashtable param)
    {

        // Camps go through TurnMarchSelect with only is_camp set. That exempts them from new-hand
        // protection but not from peace time.
        ClearParam(param);
        TurnMarchSelect(MARCH_TYPE.CAMP);
        yield return new WaitForSeconds(0.1f);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }
    IEnumerator action_control_time_btn(Hashtable param)
    {
        ClearParam(param);
        // Always asks for the throne tile's manor info on the current map server, whichever tile
        // is shown.
        int tile_id = (int)EWORLDTILEID.EWORLDTILEID_THRONG;
        int svr_id = MapModel.GetMapSvrId();
        MdNetParam mdnp = ManorModel.RequestManorInfo(tile_id, svr_id);
        // The network request is awaited before the tile data is read and ManorRank is opened.
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        ManorTileNeedData map_tile_data = ManorModel.GetManorTileNeedData(tile_id, MapModel.GetMapSvrId(), ENCAMP_TYPE.THRONE, 1L);
        Hashtable map = new Hashtable();
        map.Add("map_tile_data", map_tile_data);
        map.Add("svr_id", svr_id);
        MsgManager.Broadcast(MsgHelper.Action("ManorRank", "action_open"), map);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    IEnumerator action_iron_throne_control_time_btn(Hashtable param)
    {
        ClearParam(param);
        int svr_id = MapModel.GetMapSvrId();
        MdNetParam mdnp = IronThroneModel.RequestIronThroneInfo(m_mtb.m_tile_id, svr_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        ManorTileNeedData map_tile_data = IronThroneModel.GetIronThroneTileNeedData(m_mtb.m_tile_id);
        
        // "pos" and "sid" are put into the caller's table with Hashtable.Add, which throws if
        // either key is already there.
        param.Add("pos", m_mtb.m_tile_id);
        param.Add("sid", svr_id);
        MsgManager.Broadcast(MsgHelper.Action("IronThroneRank", "action_open"), param);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }
    /// <summary>
    /// Same flow as the iron-throne handler, but it uses CapitalModel and opens CapitalRank.
    /// </summary>
    IEnumerator action_capital_control_time_btn(Hashtable param)
    {
        ClearParam(param);
        int svr_id = MapModel.GetMapSvrId();
        MdNetParam mdnp = CapitalModel.RequestCapitalInfo(m_mtb.m_tile_id, svr_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        ManorTileNeedData map_tile_data = CapitalModel.GetCapitalTileNeedData(m_mtb.m_tile_id, svr_id);
        
        param.Add("pos", m_mtb.m_tile_id);
        param.Add("sid", svr_id);
        MsgManager.Broadcast(MsgHelper.Action("CapitalRank", "action_open"), param);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    /// <summary>
    /// Scouting passes the iron-throne war-zone, AvA and own-throne checks. It then calls
    /// IsMeetMarchBaseCondition directly, not TurnMarchSelect, so its alliance rules are the ones
    /// at the end of that method.
    /// </summary>
    IEnumerator action_scout_btn(Hashtable param)
    {
        if (!CheckIronThroneEventAttack())
        {
            yield break;
        }
		if (!MarchSelectModel.CheckAvaCanAttack(m_mtb))
		{
            yield break;
		}

		if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_IRON_THRONE)
		{
			bool has_ironthrone = IronThroneModel.IsSelfWarZoneIronThrone(m_mtb.m_tile_id);
			if (!has_ironthrone)
			{
            	SetErrorWindow(DocmData.GetErrorDesc(10342));
				yield break;
			}
		}

        ClearParam(param);
        // Only is_scout is set, so peace time and new-hand protection both apply, but an unmarched
        // knight is not required.
        if (!IsMeetMarchBaseCondition(false, true))
        {
            yield break;
        }

        Hashtable map = new Hashtable();
        map.Add("tile", m_mtb);
        MsgManager.Broadcast(MsgHelper.Action("MarchScout", "action_open"), map);


        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }


    /// <summary>
    /// Before the march rules run, alliance flags and towers load their troop info from the server,
    /// and capitals load iron-throne info. A non-zero error code closes the popup instead of
    /// continuing.
    /// </summary>
    IEnumerator action_reinforce_btn(Hashtable param)
    {
        if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_FLAG ||
			m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_TOWER)
        {
			MdNetParam mdnp = AllianceBuildingModel.RequestAllianceBuildingTroopInfo(m_mtb.m_alliance_building_id, m_mtb.m_server_id, m_mtb.m_tile_id);
			yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

			int err_code = NetProtocol.GetErrCode(mdnp, true);
			if (err_code != 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
				yield break;				
			}
		}

		if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_CAPITAL)
		{
			MdNetParam mdnp = IronThroneModel.RequestIronThroneInfo(m_mtb.m_tile_id, m_mtb.m_server_id);
			yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
			int err_code = NetProtocol.GetErrCode(mdnp, true);
			if (err_code != 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
				yield break;
			}
		}

        ClearParam(param);
        // TurnMarchSelect converts this to REINFORCE_FAR for alliance capitals and to
        // REINFORCE_FORTRESS for alliance towers.
        TurnMarchSelect(MARCH_TYPE.REINFORCE);
        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    IEnumerator action_transport_btn(Hashtable param)
    {
        ClearParam(param);
        TurnMarchSelect(MARCH_TYPE.TRANSPORT);
        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }


    /// <summary>
    /// Opens Prison with the current tile. The same table is passed to the close broadcast.
    /// </summary>
    IEnumerator action_capture_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("map_tile_base", m_mtb);

		MsgManager.Broadcast(MsgHelper.Action("Prison", "action_open"), map);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), map);
        yield break;
    }

    public IEnumerator action_profile_btn(Hashtable hash_param)
    {
        Hashtable param = new Hashtable();
        param.Add("player_id", m_mtb.m_owner_id);
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), param);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    /// <summary>
    /// Opens BookmarkRename for any tile except the player's own city, that is, motherland with
    /// belong type SELF. For the own city nothing opens and the popup stays.
    /// </summary>
    IEnumerator action_book_mark_btn(Hashtable param)
	{
        ClearParam(param);

		if (m_mtb.m_server_type != (int)EMAPTYPE.EMAPTYPE_MOTHERLAND || (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_MOTHERLAND && m_mtb.m_belong_type != (int)ETILEBELONGTYPE.TILEBELONGTYPE_SELF))
		{
	        Hashtable map = new Hashtable();
	        map.Add("map_tile_base", m_mtb);
	        MsgManager.Broadcast(MsgHelper.Action("BookmarkRename", "action_open"), map);

	        yield return new WaitForSeconds(0.1f);

			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		}

        yield break;
	}

    IEnumerator action_idol_btn(Hashtable param)
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("map_pos", m_mtb.m_tile_id);
        MsgManager.Broadcast(MsgHelper.Action("MapIdol", "action_open"), hash_param);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    /// <summary>
    /// ManorMain opens with no parameters; it receives nothing about the shown tile.
    /// </summary>
    IEnumerator action_manor_btn(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action("ManorMain", "action_open"), null);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    /// <summary>
    /// Chooses the encamp type, the tile id and the server request from the tile. An alliance tower
    /// gives FORTRESS, but only when occupied by the player's own alliance; otherwise the handler
    /// exits silently. A flag gives BUFF_BUILDING. A capital gives CAPITAL, or IRON_THRONE when it
    /// is an iron-throne tile. Anything else uses the fixed throne tile with SUPER_THRONE or
    /// THRONE.
    /// </summary>
    IEnumerator action_encamped_btn(Hashtable param)
    {
        int tile_id = (int)EWORLDTILEID.EWORLDTILEID_THRONG;
        ENCAMP_TYPE encamp_type = ENCAMP_TYPE.THRONE;

        MdNetParam mdnp;
        if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_TOWER)
        {
            bool is_self_alliance = AllianceModel.IsSelfAlliance(m_mtb.m_occupy_aid);
            if (!is_self_alliance)
            {
                yield break;
            }
            encamp_type = ENCAMP_TYPE.FORTRESS;
            tile_id = m_mtb.m_tile_id;
            mdnp = AllianceBuildingModel.RequestAllianceBuildingTroopInfo(m_mtb.m_alliance_building_id, m_mtb.m_server_id, m_mtb.m_tile_id);
        }
        else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_FLAG)
        {
            encamp_type = ENCAMP_TYPE.BUFF_BUILDING;
            tile_id = m_mtb.m_tile_id;
            mdnp = AllianceBuildingModel.RequestAllianceBuildingTroopInfo(m_mtb.m_alliance_building_id, m_mtb.m_server_id, m_mtb.m_tile_id);
        }
        else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_CAPITAL)
        {
			mdnp = IronThroneModel.RequestIronThroneInfo(m_mtb.m_tile_id, m_mtb.m_server_id);
			encamp_type = ENCAMP_TYPE.CAPITAL;
			tile_id = m_mtb.m_tile_id;
			if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_IRON_THRONE)
			{
				encamp_type = ENCAMP_TYPE.IRON_THRONE;
			}
        }
        else
        {
            tile_id = (int)EWORLDTILEID.EWORLDTILEID_THRONG;
            if (MapModel.IsSuperThrone())
            {
                encamp_type = ENCAMP_TYPE.SUPER_THRONE;
            }
            else
            {
                encamp_type = ENCAMP_TYPE.THRONE;
            }
            
            mdnp = ManorModel.RequestManorInfo(tile_id);
        }
        // Whichever branch ran, mdnp has been assigned, and ManorOccupy opens only after the
        // request succeeds.
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

		int err_code = NetProtocol.GetErrCode(mdnp, true);
		if (err_code != 0)
		{
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
			yield break;				
		}
        
        Hashtable map = new Hashtable();
        // encamp_type is stored as the enum value itself, not as an int, unlike the "type" entries
        // elsewhere in this class.
        map.Add("encamp_type", encamp_type);
        map.Add("svr_id", m_mtb.m_server_id);
        map.Add("tile_id", tile_id);
        map.Add("building_id", m_mtb.m_alliance_building_id);

        MsgManager.Broadcast(MsgHelper.Action("ManorOccupy", "action_open"), map);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }


    /// <summary>
    /// Re-renders with cleared parameters, and does not re-read the tile.
    /// </summary>
    IEnumerator action_refresh_bookmark(Hashtable param)
    {
        ClearParam(param);
        RenderView(param);
        yield break;
    }

    /// <summary>
    /// Switches to the main scene and closes at once, without the 0.1-second wait.
    /// </summary>
    IEnumerator action_view_city_btn(Hashtable param)
    {
        ClearParam(param);
        MdUtil.SwitchToMainScene();
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    IEnumerator action_reinforcements_btn(Hashtable param)
    {
        ClearParam(param);
        Hashtable map = new Hashtable();
        map.Add("page_status", CONSULATE_PAGE.CONSULATE_PAGE);
        MsgManager.Broadcast(MsgHelper.Action("Consulate", "action_open"), map);
        yield return new WaitForSeconds(0.1f);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    IEnumerator action_occupy_btn(Hashtable param)
    {
        if (!CheckIronThroneEventAttack())
        {
            yield break;
        }

		if (!MarchSelectModel.CheckAvaCanAttack(m_mtb))
		{
            yield break;
		}

        ClearParam(param);
        TurnMarchSelect(MARCH_TYPE.OCCUPY);
        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    /// <summary>
    /// Searches the category-3 action list for an action aimed at this tile and in RESOURCE status.
    /// There is no break, so the last match wins. Example: if two matching actions have ids 7 and
    /// 9, in that order, id 9 is recalled.
    /// </summary>
    IEnumerator action_recall_btn(Hashtable param)
    {
        ClearParam(param);
        List<ActionDetail> action_list = ActionModel.GetFullActionDetailListByCategory(3);
        long action_id = -1;
        for (int idx = 0; idx < action_list.Count; idx++)
        {
			ActionDetail ad = action_list[idx];
            if (action_list[idx].m_target_city_id == m_mtb.m_tile_id && ad.m_action_status == (int)EACTIONSTATUS.ACTIONSTATUS_RESOURCE)
            {
                action_id = action_list[idx].m_action_id;
            }
        }

        // With no match, or when the recall request fails, the popup stays open.
        if (action_id != -1)
        {
            MdNetParam net_param = ActionModel.RequestReCall(action_id);
			yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

			int err_code = NetProtocol.GetErrCode(net_param, true);
			if (err_code == 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
			}
        }

        yield break;
    }

	/// <summary>
	/// Asks for confirmation first. Only the prompt's right button reaches
	/// action_confirm_camp_recall.
	/// </summary>
	IEnumerator action_camp_recall_btn(Hashtable hash_param)
	{
        Hashtable hash_prompt = new Hashtable();
        hash_prompt.Add("prompt_type", (int)PROMPT_INFO_TYPE.BB_SUGGEST_CANCEL);
        hash_prompt.Add("title", DocmData.GetLabel(43079));
        hash_prompt.Add("content", DocmData.GetLabel(36018));
        hash_prompt.Add("left_btn_lb", DocmData.GetLabel(17));
        hash_prompt.Add("right_btn_lb", DocmData.GetLabel(35));

        hash_prompt.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_confirm_camp_recall"));

		MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), hash_prompt);

		yield break;		
	}

	/// <summary>
	/// Recalls the first camp march whose target is this tile. The popup closes only when the
	/// server reports no error.
	/// </summary>
	IEnumerator action_confirm_camp_recall(Hashtable param)
	{
        List<ActionDetail> action_list = ActionModel.GetActionDetailList((int)EACTIONTYPE.ACTIONTYPE_MARCH_CAMP);
        long action_id = -1;
        for (int idx = 0; idx < action_list.Count; idx++)
        {
			ActionDetail ad = action_list[idx];
            if (action_list[idx].m_target_city_id == m_mtb.m_tile_id)
            {
                action_id = action_list[idx].m_action_id;
                break;
            }
        }

        if (action_id != -1)
        {
            MdNetParam net_param = ActionModel.RequestReCall(action_id);
			yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

			int err_code = NetProtocol.GetErrCode(net_param, true);
			if (err_code == 0)
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
			}
        }

        yield break;
	}

	/// <summary>
	/// Opens the March detail page for the first camp march on this tile. If no camp march targets
	/// the tile, nothing opens and the popup stays.
	/// </summary>
	IEnumerator action_camp_troops_btn(Hashtable param)
	{
        ClearParam(param);
        List<ActionDetail> action_list = ActionModel.GetActionDetailList((int)EACTIONTYPE.ACTIONTYPE_MARCH_CAMP);
        long action_id = -1;
        for (int idx = 0; idx < action_list.Count; idx++)
        {
			ActionDetail ad = action_list[idx];
            if (action_list[idx].m_target_city_id == m_mtb.m_tile_id)
            {
                action_id = action_list[idx].m_action_id;
                break;
            }
        }

        if (action_id != -1)
        {
            Hashtable hash_param = new Hashtable();
            hash_param.Add("page_status", MARCH_PAGE.MARCH_DETAIL_PAGE);
            hash_param.Add("action_id", action_id);
            hash_param.Add("switch_back_page", MARCH_PAGE.NONE_PAGE);
            hash_param.Add("open_from_troop_pop", true);
            MsgManager.Broadcast(MsgHelper.Action("March", "action_open"), hash_param);

            yield return new WaitForSeconds(0.1f);

			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        }

        yield break;
	}

    /// <summary>
    /// Picks the relocation item for a move to this tile's map server. The first matching rule
    /// wins, and some rules end in a warning. Only the item, coordinate and server move on to
    /// Itemlocationshift.
    /// </summary>
    IEnumerator action_move_btn(Hashtable param)
    {
        ClearParam(param);
        Hashtable map = new Hashtable();

        int item_id = 1;
        int svr_id = MapModel.GetMapSvrId();
        // On the player's own server the item is always id 1, and it must be available in the
        // shop.
        if (MapModel.IsSelfServer())
        {
            item_id = 1;
            if (!ItemModel.IsItemInShop(item_id))
            {
            	SetErrorWindow(DocmData.GetErrorDesc(20014));
            	yield break;
            }
        }
        else
        {
            int my_kid = UserData.GetKindomId();
            int my_server_id = UserData.GetServerId();
            // When an SKvk event or an iron-throne event is running, the super-throne item is
            // chosen. That happens if the target server is the super-throne server, or if the
            // target is the player's kingdom while the player sits on the super-throne server.
            if (ThemeEventModel.HasSKvkEvent() && 
                (svr_id == Const.SUPER_THRONE_SVR_ID ||
                 (svr_id == my_kid && my_server_id == Const.SUPER_THRONE_SVR_ID)))
            {
                item_id = DataConst.ITEM_SUPER_THRONE_MOVE_OUT;
            }
            else if (ThemeEventModel.HasIronThroneEvent() &&
                (svr_id == Const.SUPER_THRONE_SVR_ID ||
                 (svr_id == my_kid && my_server_id == Const.SUPER_THRONE_SVR_ID)))
            {
                item_id = DataConst.ITEM_SUPER_THRONE_MOVE_OUT;
            }
            else if ((ThemeEventModel.HasDarkForceEvent() && ThemeEventModel.GetDarkForceEventServer() == svr_id) ||
                 (svr_id == my_kid && ThemeEventModel.GetDarkForceEventServer() == my_server_id))
			{
				item_id = DataConst.ITEM_DARK_FORCE_EVENT_MOVE_OUT;
			}
			else if (ThemeEventModel.HasKvkEvent() &&
				(ThemeEventModel.GetKvkKindomIdList().Contains(svr_id) ||
                 (svr_id == my_kid && ThemeEventModel.GetKvkKindomIdList().Contains(my_server_id))))
			{
				item_id = DataConst.ITEM_KVK_MOVE_OUT;
			}
			else if (ThemeEventModel.HasAvaEvent() &&
				(ThemeEventModel.GetAvaSidList().Contains(svr_id) ||
				 (svr_id == my_kid && ThemeEventModel.GetAvaSidList().Contains(my_server_id))))
			{
				item_id = DataConst.ITEM_AVA_MOVE_OUT;
			}
            else if (ItemModel.GetItemOwn(DataConst.ITEM_ALLIANCE_TRANSFER) > 0)
            {
                bool is_super_throng_svr = (svr_id == Const.SUPER_THRONE_SVR_ID);
                bool is_dark_force_event_svr = (svr_id == ThemeEventModel.GetDarkForceEventServer());
                if (is_super_throng_svr || is_dark_force_event_svr)
                {
	                SetErrorWindow(DocmData.GetErrorDesc(10289));
	                yield break;
                }
                item_id = DataConst.ITEM_ALLIANCE_TRANSFER;
            }
            else if (ServerModel.IsBirthServer(svr_id) && ItemModel.GetItemOwn(DataConst.ITEM_FREE_CASTLE_SHIFT) > 0)
            {
                item_id = DataConst.ITEM_FREE_CASTLE_SHIFT;
            }
            else
            {
                // The default item 296 needs four checks to pass, in order: the target server
                // allows moving in, the player may move out, at least one is owned, and the target
                // is neither super-throne nor dark-force.
                item_id = 296;

                bool svr_cant_move_in = ServerModel.CantMoveMoveIn(svr_id);
                if (svr_cant_move_in)
                {
                    SetErrorWindow(DocmData.GetErrorDesc(10255));
                    yield break;
                }

                if (UserData.CantMoveMoveOut())
                {
                	SetErrorWindow(DocmData.GetErrorDesc(10299));
                    yield break;
                }

                if (ItemModel.GetItemOwn(item_id) <= 0)
                {
                    SetErrorWindow(DocmData.GetErrorDesc(10164));
                    yield break;
                }

                bool is_super_throng_svr = ServerModel.IsSuperThroneServer(svr_id);
                bool is_dark_force_event_svr = ServerModel.IsDarkForceEventServer(svr_id);
                if (is_super_throng_svr || is_dark_force_event_svr)
                {
                    SetErrorWindow(DocmData.GetErrorDesc(10290));
                    yield break;
                }
            }
        }

        map.Add("default_coord", m_coord);
        map.Add("item_id", item_id);
        map.Add("svr_id", svr_id);
        // Itemlocationshift is given this popup's close action as its callback. This popup also
        // closes on its own after 0.1 seconds.
        map.Add("callback", MsgHelper.Action(m_cur_plugin, "action_close"));
        MsgManager.Broadcast(MsgHelper.Action("Itemlocationshift", "action_open"), map);

        yield return new WaitForSeconds(0.1f);


		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    IEnumerator action_city_help_btn(Hashtable map)
    {
        ClearParam(map);
        Hashtable param = new Hashtable();
        param.Add("player_id", m_mtb.m_owner_id);
        MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), param);


        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

	/// <summary>
	/// Opens PlayerInfo with status 1 and does not close this popup.
	/// </summary>
	public IEnumerator  action_player_icon(Hashtable hash_param)
	{
		Hashtable map = new Hashtable();
		map.Add("status", 1);
		map.Add("player_id", m_mtb.m_owner_id);
		MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), map);
		yield break;
	}

    /// <summary>
    /// Picks a help page from the server type, and for NONE tiles from the tile type, then opens
    /// HelpInfo. A wish lamp adds "src_type" only when its monster HP is 0 or below, and a capital
    /// adds it only for the two capital tile types. In any other case HelpInfo opens with an empty
    /// table.
    /// </summary>
    IEnumerator action_information_btn(Hashtable map)
    {
        ClearParam(map);
        Hashtable hash_table = new Hashtable();

		if(m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_NONE)
		{
            if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_MONSTER)
            {
				hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_MONSTER_BROKEN);
            }
            else if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_FORTRESS_MONSTER)
            {
                hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_FORTRESS_MONSTER);
            }
            else if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_HOSPITAL_CODE)
            {
                hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_HOSPITAL_CODE);
            }
			else
			{
				hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_WILDSOURCE);
			}
		}
		else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_WILD)
		{
			hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_MONSTER);
		}
		else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_FORTRESS_MONSTER)
		{
			hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_ALLIANCE_WARE_HOUSE);
		}
		else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_CAPITAL)
		{
            if (m_mtb.m_server_id == Const.SUPER_THRONE_SVR_ID)
            {
                hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_WHITE_HOME);
            }
            else
            {
                hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_ALLIANCE_CAPITAL);
            }
		}
		else if(m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_WISH_LAMP)
		{
			if (m_mtb.m_monster_cur_hp <= 0)
			{
				hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_RALLY_AREA_LV5);
			}
		}
		else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_EAST_ISLAND)
		{
			hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_EAST_ISLAND);
		}
		else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_TOWER)
		{
			hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_ALLIANCE_FLAG);
		}
        else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_FLAG)
        {
            hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_CANYON);
        }
		else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_WARE_HOUSE)
		{
			hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_TOWER);
		}
        else if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_CAPITAL)
        {
            if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_CAPITAL)
            {
                hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_CAPITAL);
            }
            else if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_IRON_THRONE)
            {
                hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_IRON_THRONE);
            }
        }
    	else if(m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_RALLY_TOMB)
    	{
            hash_table.Add("position_id", m_position_id);
            MsgManager.Broadcast(MsgHelper.Action("MonsterHelp", "action_open"), hash_table);

            yield return new WaitForSeconds(0.1f);

            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
    		yield break;
    	}
		else
		{
			hash_table.Add("src_type", (int)EHELPSRCTYPE.EHELPSRCTYPE_WILDSOURCE);
		}

        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hash_table);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        yield break;
    }

    IEnumerator action_enter_btn(Hashtable map)
    {
        ClearParam(map);
        Hashtable hash_table = new Hashtable();
        // Alliance towers, flags and warehouses open the create window while the building is
        // UN_BUILD, and the detail window otherwise. The method then goes on to the tile-type
        // checks below instead of returning.
        if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_TOWER ||
        	m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_FLAG ||
			m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_WARE_HOUSE)
        {
            hash_table.Add("pos", m_mtb.m_tile_id);
            hash_table.Add("sid", m_mtb.m_server_id);
            hash_table.Add("building_id", m_mtb.m_alliance_building_id);
            if (m_mtb.m_alliance_building_status == (int)DataConst.EALLIANCEBUILDINGSTATUS.EALLIANCEBUILDINGSTATUS_UN_BUILD)
            {
                MsgManager.Broadcast(MsgHelper.Action("AllianceBuildingCreate", "action_open"), hash_table);
            }
            else
            {
                MsgManager.Broadcast(MsgHelper.Action("AllianceBuildingDetail", "action_open"), hash_table);
                
            }

            yield return new WaitForSeconds(0.1f);

			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        }

        // Capital tiles load capital info from the server before opening CapitalMain with the
        // resulting tile data.
        if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_CAPITAL)
        {
            MdNetParam mdnp = CapitalModel.RequestCapitalInfo(m_mtb.m_tile_id, m_mtb.m_server_id);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            hash_table.Add("map_tile_data", CapitalModel.GetCapitalTileNeedData(m_mtb.m_tile_id,m_mtb.m_server_id));
        
            MsgManager.Broadcast(MsgHelper.Action("CapitalMain", "action_open"), hash_table);

            yield return new WaitForSeconds(0.1f);

            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        }
        else if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_IRON_THRONE)
        {
            // Iron thrones reuse the caller's table, adding "pos" with Hashtable.Add, so the key
            // must not already be present.
            map.Add("pos", m_mtb.m_tile_id);
            MsgManager.Broadcast(MsgHelper.Action("IronThroneMain", "action_open"), map);

            yield return new WaitForSeconds(0.1f);

            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
            yield break;
        }

		yield break;
    }

    IEnumerator action_close_btn(Hashtable param)
    {
        ClearParam(param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// Checks run in a fixed order: iron-throne war zone, AvA, iron throne held by own zone,
    /// capital already occupied, a rally war already sponsored, the shared march rules, alliance
    /// membership, stronghold level, East Island level, and the rally-tomb core checks.
    /// </summary>
    public IEnumerator action_rally_war_btn(Hashtable hash_param)
    {
        if (!CheckIronThroneEventAttack())
        {
            yield break;
        }

		if (!MarchSelectModel.CheckAvaCanAttack(m_mtb))
		{
            yield break;
		}

		if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_IRON_THRONE)
		{
			bool has_ironthrone = IronThroneModel.IsSelfWarZoneIronThrone(m_mtb.m_tile_id);
			if (!has_ironthrone)
			{
            	SetErrorWindow(DocmData.GetErrorDesc(10342));
				yield break;
			}
		}

		if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_CAPITAL)
		{
			bool has_capital = CapitalModel.HasOccupyOneCapital(m_mtb.m_server_id);
			if (has_capital)
			{
            	SetErrorWindow(DocmData.GetErrorDesc(10343));
				yield break;
			}
		}

        if (RallyWarModel.HasSponsoredRallywar())
        {
        	SetErrorWindow(DocmData.GetErrorDesc(10234));
            yield break;
        }

        // Called with every flag false, so all non-exempt rules apply, including new-hand
        // protection, peace time and an unmarched knight.
        if (!IsMeetMarchBaseCondition())
        {
            yield break;
        }

        // Alliance membership is checked after the march rules, so a march-rule warning takes
        // priority. The prompt's right button leads to the alliance window.
        if (!AllianceModel.HasJoin())
        {
			Hashtable prompt_params = new Hashtable();
			prompt_params.Add("prompt_type", (int)PROMPT_INFO_TYPE.BB_CHOOSE);
            prompt_params.Add("content", DocmData.GetErrorDesc(10156));
			prompt_params.Add("right_btn_lb", DocmData.GetLabel(27019));
			prompt_params.Add("right_callback", MsgHelper.Action(m_cur_plugin, "action_ok_join_alliance"));
            MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), prompt_params);
            yield break;
        }

		if (BuildingModel.GetMaxLevelByFunction((int)FUNCTION_INDEX.EFUNCTION_INDEX_STRONGHOLD) <= 0)
		{
        	SetErrorWindow(DocmData.GetErrorDesc(10196));
			yield break;
		}

        // Blocks a rally on an East Island tile when basic factor 63 is greater than the tile's
        // level.
        if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_EAST_ISLAND &&
            GameData.GetBasicFactor(63) > m_mtb.m_tile_level)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10165));
            yield break;
        }

        // Kept last, because its prompts let the player go straight to RallyTime through
        // action_continue_tomb_rally.
        if (!CheckRallyTombCanGetCore())
        {
            yield break;
        }

        Hashtable map = new Hashtable();
        map.Add("tile", m_mtb);
        map.Add("type", (int)MARCH_TYPE.RALLY_WAR);

        MsgManager.Broadcast(MsgHelper.Action("RallyTime", "action_open"), map);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    public IEnumerator action_ok_join_alliance(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), null);

        yield return new WaitForSeconds(0.1f);

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    public IEnumerator action_grant_title_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("map_tile_base", m_mtb);
        MsgManager.Broadcast(MsgHelper.Action("Honor", "action_open"), map);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    public IEnumerator action_monster_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("position_id", m_position_id);
        MsgManager.Broadcast(MsgHelper.Action("MonsterHelp", "action_open"), map);

        yield return new WaitForSeconds(0.1f);

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// Expects m_wild_base to be set, because its reward list is passed to NestReward.
    /// </summary>
    public IEnumerator action_rewards_detail_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("reward_list", m_mtb.m_wild_base.m_reward_list);
        MsgManager.Broadcast(MsgHelper.Action("NestReward", "action_open"), map);

        yield return new WaitForSeconds(0.1f);

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// Finishes guide tasks tied to tapping a world-map tile. HasTaskByTye fills cd_list by ref.
    /// Each condition of that type whose target equals this tile's type sends one quest-finish
    /// request. Each request is started as a coroutine and not awaited.
    /// </summary>
    void CheckWorldMapTile()
    {
    	List<Condition> cd_list = new List<Condition>();
    	bool has_cond = TaskModel.HasTaskByTye((int)EGUTIDETASKTYPE.EGUTIDETASKTYPE_WORLD_MAP_TILE, ref cd_list);
    	if (has_cond)
    	{
    		for (int ii = 0, count = cd_list.Count; ii < count; ii++)
    		{
    			Condition cd = cd_list[ii];
    			if (cd.m_id == (int)EGUTIDETASKTYPE.EGUTIDETASKTYPE_WORLD_MAP_TILE &&
    				cd.m_target_id == m_mtb.m_tile_type)
    			{
                    MdNetParam mdnp = QuestGuideModel.RequestQuestFinish((int)EFINISHTYPE.EFINISHTYPE_GUILD_TASK, cd.m_target_id, -1);
                    // A null request from RequestQuestFinish is skipped, so no coroutine starts
                    // for it.
                    if (mdnp != null)
                    {
                        StartCoroutine(NetProtocol.SyncRequest(mdnp));
                    }
    			}
    		}
    	}
    }

    /// <summary>
    /// Single-message warning in the RED_WARNING style, used for every rule failure in this class.
    /// </summary>
    private void SetErrorWindow(string content)
    {
        Hashtable prompt_param = new Hashtable();
        prompt_param.Add("prompt_type", (int)PROMPT_INFO_TYPE.RED_WARNING);
        prompt_param.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), prompt_param);
    }

	/// <summary>
	/// Builds a BB_SUGGEST_CANCEL prompt with two button labels. Only the right-button callback is
	/// passed on to PromptInfo.
	/// </summary>
	private void SetErrorWindow(string content, string left_callback, string right_callback, string left_btn_lb, string right_btn_lb)
	{
        Hashtable prompt_param = new Hashtable();
        prompt_param.Add("prompt_type", (int)PROMPT_INFO_TYPE.BB_SUGGEST_CANCEL);
        prompt_param.Add("content", content);
        prompt_param.Add("left_btn_lb", left_btn_lb);
        prompt_param.Add("right_btn_lb", right_btn_lb);
        prompt_param.Add("right_callback", right_callback);
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), prompt_param);
	}

    /// <summary>
    /// The shared march rules. Each flag marks the march kind and exempts it from some rules. The
    /// first failing rule shows its warning and returns false, so the order decides which message
    /// the player sees. With all flags false, as for an attack or a rally, every rule that is not
    /// specific to a flag applies.
    /// </summary>
    bool IsMeetMarchBaseCondition(bool is_occupy = false, bool is_scout = false, bool is_reinforce = false, bool is_transport = false, bool is_camp = false)
    {
        // New-hand protection blocks every march kind except occupy, transport and camp.
        if (!is_occupy && !is_transport && !is_camp && UserData.IsNewHandProtecting())
        {
            SetErrorWindow(DocmData.GetErrorDesc(20016));
            return false;
        }

        // Peace time on the target tile blocks every kind except occupy, reinforce and transport.
        if (!is_occupy && !is_reinforce && !is_transport && MapModel.IsPeaceTime(m_mtb))
        {
            SetErrorWindow(DocmData.GetErrorDesc(20007));
            return false;
        }

        if (is_scout && ResearchModel.GetLevel((int)EINTERNALORDER.EINTERNALORDER_SCOUTING) <= 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10015));
            return false;
        }

        // Every kind except transport needs the building with the REMODEL function at level 1 or
        // above.
        if (!is_transport && BuildingModel.GetMaxLevelByFunction((int)FUNCTION_INDEX.EFUNCTION_INDEX_REMODEL) <= 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc(20177));
            return false;
        }

        // Attacks, occupations and camps need a knight that is not already marching. Reinforce,
        // transport and scout do not.
        if (!is_reinforce && !is_transport && !is_scout)
        {
            if (!KnightModel.HasUnMarchKnight())
            {
                SetErrorWindow(DocmData.GetErrorDesc(10218));
                return false;
            }
        }

        if (is_reinforce && BuildingModel.GetMaxLevelByFunction((int)FUNCTION_INDEX.EFUNCTION_INDEX_STRONGHOLD) <= 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10192));
            return false;
        }

        if (is_reinforce)
        {
            // Capital reinforcement is full when the remaining troop space is 0 or less, or when
            // the queue is at its limit. Example: limit 100000 with 100000 troops gives 0, which
            // fails; a queue limit of 5 with 5 queued also fails. The capital must also be on the
            // player's own server.
            if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_CAPITAL)
            {
                ManorTileNeedData m_cur_manor_tile_need_data = CapitalModel.GetCapitalTileNeedData(m_mtb.m_tile_id, m_mtb.m_server_id);
                long reinforce_limit = GameData.GetBasicFactor((int)EINTERNALORDER.EINTERNALORDER_REINFORCE_LIMIT);
                long total_troop = m_cur_manor_tile_need_data.m_total_troop;
                int reinforce_queue_limit = GameData.GetBasicFactor((int)EINTERNALORDER.EINTERNALORDER_REINFORCECAPACITY);
                int reinforce_queue_num = m_cur_manor_tile_need_data.m_reinforce_queue_num;
                if ((reinforce_limit - total_troop) <= 0 || reinforce_queue_limit <= reinforce_queue_num)
                {
                    SetErrorWindow(DocmData.GetErrorDesc(10240));
                    return false;
                }
                if (m_mtb.m_server_id != UserData.GetServerId())
                {
                    SetErrorWindow(DocmData.GetErrorDesc(10257));
                        return false;
                    }
            }
            else if (m_mtb.m_tile_id == (int)EWORLDTILEID.EWORLDTILEID_THRONG)
            {
                // For the throne, a queue limit or troop limit of zero means no reinforcement is
                // possible. The throne must also be on the player's own server.
                int reinforce_queue_limit = ManorModel.GetThroneReinforceQueueLimit();
                long reinforce_limit = ManorModel.GetThroneReinforceLimit();
                if (reinforce_queue_limit == 0 || reinforce_limit == 0)
                {
                    SetErrorWindow(DocmData.GetErrorDesc(10240));
                    return false;
                }

                if (m_mtb.m_server_id != UserData.GetServerId())
                {
                    SetErrorWindow(DocmData.GetErrorDesc(10257));
                        return false;
                    }
            }
            else
            {
            // Any other tile is blocked if a reinforce march already targets this tile's owner in
            // any status other than RETREAT.
            List<ActionDetail> action_list = ActionModel.GetActionDetailList((int)(EACTIONTYPE.ACTIONTYPE_MARCH_REINFORCE));
            for (int idx = 0; idx < action_list.Count; idx++)
            {
                if (action_list[idx].m_target_user_id == m_mtb.m_owner_id)
                {
                    if ((EACTIONSTATUS)action_list[idx].m_action_status != EACTIONSTATUS.ACTIONSTATUS_RETREAT)
                    {
                        SetErrorWindow(DocmData.GetErrorDesc(10241));
                        return false;
                    }
                }
            }
        }
        }

        // Transport needs a warehouse and its own size limit. Every other kind is checked against
        // the march size limit.
        if (is_transport && BuildingModel.GetMaxLevelByFunction((int)FUNCTION_INDEX.EFUNCTION_INDEX_WARE_HOUSE) <= 0)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10193));
            return false;
        }

        if (!is_transport && MarchSelectModel.HasReachMarchSizeLimit())
        {
            SetErrorWindow(DocmData.GetErrorDesc(10194));
            return false;
        }

        if (is_transport && MarchSelectModel.HasReachTransportSizeLimit())
        {
            SetErrorWindow(DocmData.GetErrorDesc(10217));
            return false;
        }

        int basic_speed = GameData.GetBasicFactor((int)EINTERNALORDER.EINTERNALORDER_WAYFORSPEED);
        // The buff is divided by 10000 and scales the base range. Example: a base of 1000 with a
        // buff of 2500 gives RoundToInt(1000 × 1.25) = 1250.
        basic_speed = Mathf.RoundToInt(basic_speed * (1 + BuffModel.GetTotalBuff((int)EBUFFTYPE.EBUFFTYPE_TROOP_MARCH, true) / 10000.0f));
        // The distance from the player's city to the tile is rounded up before the comparison.
        // Example: 1250.2 becomes 1251, which exceeds a range of 1250 and fails.
        double distance = Mathf.CeilToInt(MarchSelectModel.GetDistance(CityModel.IdToCoord(UserData.GetCityId()), m_mtb.m_tile_coord));
        if (basic_speed < distance)
        {
            SetErrorWindow(DocmData.GetErrorDesc(10185));
            return false;
        }

        // These scout-only alliance checks repeat the ones in TurnMarchSelect, because
        // action_scout_btn reaches this method without passing through TurnMarchSelect.
        if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_CAPITAL &&
			is_scout && 
            !AllianceModel.HasJoin() && !SuperManorModel.IsMapSuperServer())
        {
            SetErrorWindow(DocmData.GetErrorDesc(10166));
            return false;
        }

        if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_FORTRESS_MONSTER &&
            is_scout && !AllianceModel.HasJoin())
        {
            SetErrorWindow(DocmData.GetErrorDesc(10166));
            return false;
        }

        if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_FLAG_POP ||
			m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_ALLIANCE_WISH_LAMP ||
			m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_RALLY_TOMB)
        {
        	if (is_scout)
        	{
	            if (!AllianceModel.HasJoin())
	            {
		            SetErrorWindow(DocmData.GetErrorDesc(10166));
		            return false;
		        }
			}
        }

        return true;
    }

	/// <summary>
	/// Opens MarchEffect in the build-or-speed status and leaves this popup open.
	/// </summary>
	public IEnumerator  action_improve_march_num(Hashtable hash_param)
	{	
		Hashtable map = new Hashtable();
		map.Add("status", (int)E_LAND_STSTUS.ELAND_STATUS_BUILD_OR_SPEED); 
		
		MsgManager.Broadcast(MsgHelper.Action("MarchEffect", "action_open"), map);
		yield break;
	}
	/// <summary>
	/// "user_id" is optional and defaults to -1. The map tile is reloaded only while this popup is
	/// active and shows a player city owned by that user. The reload is a MapModel.Fresh on the
	/// tile, followed by a system map request.
	/// </summary>
	public IEnumerator  action_refresh_map(Hashtable hash_param)
	{
        int user_id = -1;
		if (hash_param.ContainsKey("user_id"))
		{
			user_id = (int)hash_param["user_id"];
		}

        if (WindowManager.GetActive("WorldmapTile") &&
			m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_MOTHERLAND &&
			m_mtb.m_owner_id == user_id)
        {
            MapModel.Fresh(m_mtb.m_tile_id);
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
        }

		yield break;
	}

	/// <summary>
	/// Adds "uid" and "kid" to the caller's table with Hashtable.Add and opens ManorAwardTitle
	/// without closing this popup.
	/// </summary>
	IEnumerator action_title_btn(Hashtable hash_param)
	{
		hash_param.Add("uid", m_mtb.m_owner_id);
		hash_param.Add("kid", m_mtb.m_kindom_id);

        MsgManager.Broadcast(MsgHelper.Action("ManorAwardTitle", "action_open"), hash_param);

		yield break;
	}

	IEnumerator action_share_btn(Hashtable hash_param)
	{
        // UpdateTileNameDesc writes through ref into the local mtb. The switch still selects on
        // m_mtb's server type.
        MapTileBase mtb = m_mtb;
        MapModel.UpdateTileNameDesc(ref mtb);
        string msg_pre = string.Empty;
		switch (m_mtb.m_server_type)
		{
            // For a player city, the alliance nickname in parentheses goes before the owner name.
            // Example: "ABC" and "Rex" give "(ABC)Rex". That string is passed with the kingdom id
            // to GetFullUserName, and the result is limited to 16 by ConstrainString.
            case (int)EMAPTYPE.EMAPTYPE_MOTHERLAND:
                string ally_name = string.Empty;
                if (!string.IsNullOrEmpty(mtb.m_alliance_nick_name))
                {
                    ally_name = "(" + mtb.m_alliance_nick_name + ")";
                }
                msg_pre = UiUtil.ConstrainString(DataUtil.GetFullUserName(ally_name + mtb.m_owner_name, mtb.m_kindom_id), 16);
				break;

            case (int)EMAPTYPE.EMAPTYPE_EMPTY:
                msg_pre = DocmData.GetLabel(33189);
				break;

            case (int)EMAPTYPE.EMAPTYPE_ALLIANCE_FLAG_POP:
            case (int)EMAPTYPE.EMAPTYPE_RALLY_TOMB:
            case (int)EMAPTYPE.EMAPTYPE_WILD:
                // Level and name are joined with "&" as the arguments of label 38306. Example:
                // level 5 and name "Farm" give "5&Farm".
                msg_pre = DocmData.GetEscLabel(38306, mtb.m_tile_level.ToString() + "&" + mtb.m_tile_name);
				break;

			case (int)EMAPTYPE.EMAPTYPE_ALLIANCE_TOWER:
                msg_pre = FortressModel.GetFortressName(mtb.m_fortress_build_al_nick_name);
				break;

			case (int)EMAPTYPE.EMAPTYPE_ALLIANCE_FLAG:
			case (int)EMAPTYPE.EMAPTYPE_ALLIANCE_WARE_HOUSE:
				msg_pre = AllianceBuildingModel.GetAllianceBuildingName(mtb.m_alliance_building_id);
				break;

			case (int)EMAPTYPE.EMAPTYPE_CAPITAL:
                // A capital-type tile whose tile type is neither capital nor iron throne leaves
                // the prefix empty. So does any server type not listed in this switch.
                if (mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_CAPITAL)
                {
                    msg_pre = CapitalModel.GetCapitalNameByPosId(mtb.m_server_id, mtb.m_tile_id);
                }
                else if (mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_IRON_THRONE)
                {
                    msg_pre = IronThroneModel.GetIronThroneNameByPosId(mtb.m_tile_id);
                }
	    		break;
 
            case (int)EMAPTYPE.EMAPTYPE_ALLIANCE_CAPITAL:
            case (int)EMAPTYPE.EMAPTYPE_FORTRESS_MONSTER:
            case (int)EMAPTYPE.EMAPTYPE_ALLIANCE_WISH_LAMP:
            case (int)EMAPTYPE.EMAPTYPE_EAST_ISLAND:
            case (int)EMAPTYPE.EMAPTYPE_NONE:
                msg_pre = mtb.m_tile_name;
				break;
        }
        // The suffix passes server, x and y joined with "&" to label 86, then removes every space.
        // Example: server 12 at (300, 450) passes "12&300&450". The shared text is the prefix, one
        // space, then this suffix.
        string msg_suf = DocmData.GetEscLabel(86, mtb.m_server_id.ToString() + "&" + mtb.m_tile_coord.m_x.ToString() + "&" + mtb.m_tile_coord.m_y.ToString()).Replace(" ", string.Empty);
        ContactsModel.ShareCoord(msg_pre + " " + msg_suf);

		yield return new WaitForSeconds(0.1f);

        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);

		yield break;
	}

	/// <summary>
	/// Only East Island tiles have a special window, BlackMarket. Other types do nothing, and this
	/// popup is never closed here.
	/// </summary>
	public IEnumerator action_special_btn(Hashtable hash_param)
	{
		string plugin_name = string.Empty;
        EMAPTYPE type = (EMAPTYPE)m_mtb.m_server_type;
		switch (type)
		{
			case EMAPTYPE.EMAPTYPE_EAST_ISLAND:
                plugin_name = "BlackMarket";
				break;
		}

		if (!string.IsNullOrEmpty(plugin_name))
		{
			MsgManager.Broadcast(MsgHelper.Action(plugin_name, "action_open"), null);
		}

		yield break;
	}

    /// <summary>
    /// Returns false with a warning when the tile is owned by a player from another war zone and
    /// IronThroneModel does not allow cross-zone attacks at the current game time. An iron throne
    /// that IsSelfWarZoneIronThrone accepts is exempt. Example: a tile with owner id 0 has no
    /// owner, so it always passes.
    /// </summary>
    bool CheckIronThroneEventAttack()
    {
        long cur_time = TimerManager.GameTime();
        bool can_attack_other_zone_player = IronThroneModel.CanAttackOtherZonePlayer(cur_time, m_mtb.m_server_id);
        bool is_self_warzone_player = IronThroneModel.IsSelfWarZonePlayer(m_mtb.m_kindom_id);
        bool has_owner_player = m_mtb.m_owner_id > 0;

        bool is_other_warzone_player = !is_self_warzone_player && has_owner_player;
        if (!can_attack_other_zone_player && is_other_warzone_player)
        {
			if (m_mtb.m_tile_type == (int)EMAPTILETYPE.EMAPTILETYPE_IRON_THRONE)
			{
                bool has_hold_iron_throne = IronThroneModel.IsSelfWarZoneIronThrone(m_mtb.m_tile_id);
                if (has_hold_iron_throne)
                {
                    return true;
                }
            }
            SetErrorWindow(DocmData.GetErrorDesc(10341));
            return false;
        }
        return true;
    }

    /// <summary>
    /// Applies only to rally tombs. It returns false when the alliance stronghold building is
    /// missing or there is no empty monster-core slot, and shows a prompt whose continue button
    /// opens the rally through action_continue_tomb_rally.
    /// </summary>
    bool CheckRallyTombCanGetCore()
    {
        if (m_mtb.m_server_type == (int)EMAPTYPE.EMAPTYPE_RALLY_TOMB)
        {
            if (!BuildingModel.HasBuilding((int)AlliacenFailCampBuilding.AALLIANCESTRONGTHOLD))
            {
                MsgUtil.OpenTwoBtnAttention(PROMPT_INFO_TYPE.BB_SUGGEST_CANCEL, DocmData.GetLabel(69083), DocmData.GetLabel(69082), DocmData.GetLabel(69085), MsgHelper.Action(m_cur_plugin, "action_continue_tomb_rally"), DocmData.GetLabel(69080), null, null);
                return false;
            }
            
            if (!MedicamentModel.HasEmptyMonterCoreSlot())
            {
                MsgUtil.OpenTwoBtnAttention(PROMPT_INFO_TYPE.BB_SUGGEST_CANCEL, DocmData.GetLabel(69084), DocmData.GetLabel(69082), DocmData.GetLabel(69085), MsgHelper.Action(m_cur_plugin, "action_continue_tomb_rally"), DocmData.GetLabel(69080), null, null);
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Opens RallyTime directly. It is reached only from the tomb prompts, which appear after every
    /// other check in action_rally_war_btn has already passed.
    /// </summary>
    IEnumerator action_continue_tomb_rally(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("tile", m_mtb);
        map.Add("type", (int)MARCH_TYPE.RALLY_WAR);

        MsgManager.Broadcast(MsgHelper.Action("RallyTime", "action_open"), map);

        yield return new WaitForSeconds(0.1f);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

	/// <summary>
	/// Tracks at most one alliance resource-gathering action and sends at most one refresh per
	/// update. The tracked action is reset when it is found with a status other than RESOURCE. If
	/// it vanishes from the list, it stays tracked. When nothing is tracked, the first action in
	/// RESOURCE status is adopted.
	/// </summary>
	IEnumerator action_svr_action_list_update(Hashtable hash_parm)
	{
		List<ActionDetail> lst_ad = ActionModel.GetActionDetailList((int)EACTIONTYPE.ACTIONTYPE_ALLIANCE_GET_RESOURCE);

		if (m_al_rss_load_ad.m_action_id > 0)
		{
			foreach (ActionDetail ad in lst_ad)
			{
				if (ad.m_action_id == m_al_rss_load_ad.m_action_id && ad.m_action_status != (int)EACTIONSTATUS.ACTIONSTATUS_RESOURCE)
				{
					m_al_rss_load_ad = new ActionDetail();
					// action_refresh always re-renders alliance warehouse tiles, so this refresh
					// shows the changed gathering state there.
					MsgManager.Broadcast(MsgHelper.Action("WorldmapTile", "action_refresh"), null);	
					break;
				}
			}
		}
		else
		{
			foreach (ActionDetail ad in lst_ad)
			{
				if (ad.m_action_status == (int)EACTIONSTATUS.ACTIONSTATUS_RESOURCE)
				{
					m_al_rss_load_ad = ad;
					MsgManager.Broadcast(MsgHelper.Action("WorldmapTile", "action_refresh"), null);	
					break;
				}
			}
		}

		yield break;
	}

	/// <summary>
	/// Re-renders with the parameters as given, without re-reading the tile.
	/// </summary>
	IEnumerator action_refresh_rss_building(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}
    #endregion

    #region Logic Variable
    /// <summary>
    /// Coordinate of the tile that is shown. After a city-heart redirect it is the city tile, not
    /// the tapped cell.
    /// </summary>
    Coord m_coord;
    MapTileBase m_mtb;
    /// <summary>
    /// The tapped position id. It is not changed by the redirect, and the toggle and render use it.
    /// </summary>
    int m_position_id;

    /// <summary>
    /// Starts false by default. It becomes true only after a render in action_open, and false again
    /// in action_close.
    /// </summary>
    bool m_is_opened;

    /// <summary>
    /// -1 means no remembered tap. Before the first close it holds the C# default of 0.
    /// </summary>
    int m_last_position_id;

	/// <summary>
	/// A tracked action is one with m_action_id greater than zero. A fresh ActionDetail is the
	/// untracked state that action_svr_action_list_update resets to.
	/// </summary>
	ActionDetail m_al_rss_load_ad = new ActionDetail();
    #endregion
}
