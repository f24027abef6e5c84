/*
 * Controls the window for picking a rally preparation time. action_open resolves the target tile,
 * either from a passed "tile" or from a "pos" id turned into a coordinate. When "type" is present
 * it builds a MarchSelectParam with empty troop and resource lists, the tile's coordinate and the
 * march type, defaults the prepare time to the first listed time, and renders. The select button
 * stores the time at the chosen index. The set button opens MarchSelect with the param, type and
 * tile, then closes this window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RallyTimeCtl : WindowBaseCtl
{
	private MarchSelectParam m_march_param = new MarchSelectParam();
	private MapTileBase m_map_tile_base = new MapTileBase();
	private List<int> m_rally_time = new List<int>();

	private IEnumerator action_init(Hashtable hash_param)
	{
		yield return base.StartCoroutine(base.action_init(hash_param));
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return base.StartCoroutine(base.action_open(hash_param));
		// "tile" takes precedence over "pos"; if neither key is given the field keeps its earlier
		// value.
		if (hash_param.ContainsKey("tile"))
		{
			this.m_map_tile_base = ((MapTileBase) hash_param["tile"]).GetClone();
		}
		else if (hash_param.ContainsKey("pos"))
		{
			this.m_map_tile_base = MapModel.GetTile(CityModel.IdToCoord((int) hash_param["pos"])).GetClone();
		}
		// Without "type" no march param is built and no RenderView happens.
		if (hash_param.ContainsKey("type"))
		{
			this.m_rally_time = MarchSelectModel.GetRallyTimelist();
			this.m_march_param = new MarchSelectParam(false);
			this.m_march_param.m_troop_list = new List<TroopSize>();
			this.m_march_param.m_resource_list = new List<Resource>();
			this.m_march_param.m_target_coord = this.m_map_tile_base.m_tile_coord;
			this.m_march_param.m_march_type = (int) hash_param["type"];
			// With an empty time list the prepare time keeps the default of a new
			// MarchSelectParam.
			if (this.m_rally_time.Count > 0)
			{
				this.m_march_param.m_prepare_time = this.m_rally_time[0];
			}
			base.RenderView(hash_param);
		}
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		yield return base.StartCoroutine(base.action_close(hash_param));
		base.RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_close_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("RallyTime", "action_close"));
		yield break;
	}

	public IEnumerator action_select_box_btn(Hashtable hash_param)
	{
		Transform button = (Transform) hash_param["button"];
		// The index is read from the parent's name, which RallyTimeView prefixes with
		// Util.AddParam(i). TryParse leaves idx at 0 on failure, and an index outside m_rally_time
		// throws ArgumentOutOfRangeException.
		List<string> param_list = Util.GetParamList(button.parent.name);
		int idx = 0;
		int.TryParse(param_list[0], out idx);
		this.m_march_param.m_prepare_time = this.m_rally_time[idx];
		// The index goes to the view so it can move the selection marker.
		base.AddParam(hash_param, "idx", idx);
		base.RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_cancel_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("RallyTime", "action_close"), new Hashtable());
		yield break;
	}

	public IEnumerator action_set_btn(Hashtable hash_param)
	{
		Hashtable table = new Hashtable();
		table.Add("m_march_param", this.m_march_param);
		table.Add("type", this.m_march_param.m_march_type);
		table.Add("tile", this.m_map_tile_base);
		// MarchSelect is opened before this window is closed, with the param carrying the chosen
		// prepare time.
		MsgManager.Broadcast(MsgHelper.Action("MarchSelect", "action_open"), table);
		MsgManager.Broadcast(MsgHelper.Action("RallyTime", "action_close"));
		yield break;
	}
}
