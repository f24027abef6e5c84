using System.Collections;
using UnityEngine;

/// <summary>
/// The popup of a monster on the world map (server types 3, 9 and 14: monster, elite monster,
/// black market monster). A tap on the tile opens it (WorldMapCtl), or the tile popup hands it
/// over (WorldmapTileCtl), with the tile's "position_id". The view reads "map_tile_base" and
/// "position_id", and asks for action_refresh with "position_id" when the tile's state changes.
/// </summary>
public class MapMonsterCtl : WindowBaseCtl
{
    private Coord m_coord;

    private MapTileBase m_mtb;

    private int m_position_id;

    private IEnumerator action_init(Hashtable hash_param)
    {
        yield return this.StartCoroutine(base.action_init(hash_param));
        MsgManager.AddListener("system:action_camera_drag", MsgHelper.Action("MapMonster", "action_close"), false);
        MsgManager.AddListener("data:action_svr_map_tip_update", MsgHelper.Action("MapMonster", "action_refresh"), false);
        MsgManager.AddListener(MsgHelper.Action("user", "bookmark_rename"), MsgHelper.Action("MapMonster", "action_refresh_bookmark"), false);
        yield break;
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return this.StartCoroutine(base.action_open(hash_param));
        this.m_position_id = (int)hash_param["position_id"];
        if (!this.LoadTile())
        {
            yield break;
        }
        MdUtil.CloseOtherMapWindow(this.m_cur_plugin);
        base.AddParam(hash_param, "position_id", this.m_position_id);
        base.AddParam(hash_param, "map_tile_base", this.m_mtb);
        base.RenderView(hash_param);
        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return this.StartCoroutine(base.action_close(hash_param));
        base.RenderView(hash_param);
        yield break;
    }

    public IEnumerator action_refresh(Hashtable hash_param)
    {
        if (hash_param.ContainsKey("position_id"))
        {
            this.m_position_id = (int)hash_param["position_id"];
        }
        // A refresh before any tile was opened leaves the window as it is.
        if (this.m_position_id == 0 || !this.LoadTile())
        {
            yield break;
        }
        base.AddParam(hash_param, "position_id", this.m_position_id);
        base.AddParam(hash_param, "map_tile_base", this.m_mtb);
        base.RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Reads the tile at m_position_id (the main tile of a city footprint for a heart tile of type
    /// 2) with its relation and belong type. A tile that is no monster closes the window and
    /// gives false.
    /// </summary>
    private bool LoadTile()
    {
        this.m_coord = CityModel.IdToCoord(this.m_position_id);
        this.m_mtb = MapModel.GetTile(this.m_coord);
        if (this.m_mtb.m_city_heart_type == 2)
        {
            this.m_coord = CityModel.IdToCoord(this.m_mtb.m_city_tile_id);
            this.m_mtb = MapModel.GetTile(this.m_coord);
        }
        if (this.m_mtb.m_server_type != 3 && this.m_mtb.m_server_type != 9 && this.m_mtb.m_server_type != 14)
        {
            UnityEngine.Debug.LogError("the map_tile_type is not the monster, type=" + this.m_mtb.m_tile_type);
            MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
            return false;
        }
        this.m_mtb.m_alliance_relation = AllianceModel.GetAllianceRelation(this.m_mtb.m_alliance_id);
        MapModel.UpdateTileBelongType(ref this.m_mtb);
        return true;
    }

    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    public IEnumerator action_book_mark_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("map_tile_base", this.m_mtb);
        MsgManager.Broadcast(MsgHelper.Action("BookmarkRename", "action_open"), map);
        yield break;
    }

    private IEnumerator action_refresh_bookmark(Hashtable param)
    {
        base.ClearParam(param);
        base.RenderView(param);
        yield break;
    }
}
