using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The march window: opened with the march "type" (MARCH_TYPE) and its target, the "tile" or the
/// target coordinate of a given "m_march_param" (a rally brings its preparation time in it;
/// "has_dragon" sends the dragon along; a rally's join brings "rally_attack_reinforce_limit" and
/// "rally_attack_reinforce_num", and its troop limit keeps to the room left). The view asks for
/// its "first_page"; the troop page shows the troops the city holds against the march's troop
/// limit, quick select fills or empties the rows, and the next button sends the march
/// (MarchSelectModel.RequestMarch) and closes the window; "m_call_back" is then broadcast with
/// "m_hash".
/// </summary>
public class MarchSelectCtl : WindowBaseCtl
{
    private MarchSelectParam m_march_param = new MarchSelectParam(false);

    private MapTileBase m_map_tile_base;

    private bool m_has_quick_select;

    /// <summary>
    /// The room left in the rally that the march joins; -1 for no rally.
    /// </summary>
    private long m_reinforce_limit = -1;

    private string m_call_back = string.Empty;

    private Hashtable m_call_back_param;

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        if (hash_param.ContainsKey("m_march_param"))
        {
            m_march_param = (MarchSelectParam)hash_param["m_march_param"];
        }
        else
        {
            m_march_param = new MarchSelectParam(false);
            m_map_tile_base = (MapTileBase)hash_param["tile"];
            m_march_param.m_target_coord = m_map_tile_base.m_tile_coord;
            m_march_param.m_target_wild_type = m_map_tile_base.m_tile_type;
            m_march_param.m_target_svr_type = m_map_tile_base.m_server_type;
        }
        m_map_tile_base = hash_param.ContainsKey("tile") ? (MapTileBase)hash_param["tile"] : MapModel.GetTile(m_march_param.m_target_coord);
        m_march_param.m_march_type = (int)hash_param["type"];
        m_march_param.m_troop_list = new List<TroopSize>();
        m_march_param.m_has_dragon = hash_param.ContainsKey("has_dragon") && (bool)hash_param["has_dragon"];
        m_has_quick_select = false;
        m_reinforce_limit = -1;
        if (hash_param.ContainsKey("rally_attack_reinforce_limit"))
        {
            m_march_param.m_reinforce_limit = (long)hash_param["rally_attack_reinforce_limit"];
            m_march_param.m_reinforce_num = (long)hash_param["rally_attack_reinforce_num"];
            m_reinforce_limit = m_march_param.m_reinforce_limit - m_march_param.m_reinforce_num;
        }
        m_call_back = hash_param.ContainsKey("m_call_back") ? (string)hash_param["m_call_back"] : string.Empty;
        m_call_back_param = hash_param.ContainsKey("m_hash") ? (Hashtable)hash_param["m_hash"] : new Hashtable();

        AddParam(hash_param, "first_page", "action_select_troops_page");
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// The troop page, the only page of a troop march: the city's troops, the troop limit of the
    /// march (with the dragon's buffs when it goes along), the target tile, no knight chosen; a
    /// gathering march carries at most what is left on the tile.
    /// </summary>
    IEnumerator action_select_troops_page(Hashtable hash_param)
    {
        ClearParam(hash_param);
        AddParam(hash_param, "march_param", m_march_param);
        AddParam(hash_param, "is_first_page", true);
        AddParam(hash_param, "is_end_page", true);
        AddParam(hash_param, "brief_list", MarchSelectModel.GetTroopBriefList());
        AddParam(hash_param, "map_tile_base", m_map_tile_base);
        AddParam(hash_param, "max_troop_num", MarchSelectModel.GetTroopsLimit(m_march_param.m_has_dragon, m_reinforce_limit, m_march_param.m_march_type));
        AddParam(hash_param, "dragon_status", DragonModel.GetSelfDragonStatus());
        AddParam(hash_param, "knight_select_status", 1);
        if (m_march_param.m_march_type == ActionDetail.ACTION_TYPE_OCCUPY)
        {
            AddParam(hash_param, "load_max_num", m_map_tile_base.m_supply_left_num);
        }
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// After an item that raises the troop limit was used (MarchEffect).
    /// </summary>
    IEnumerator action_refresh_troop_capacity(Hashtable hash_param)
    {
        AddParam(hash_param, "max_troop_num", MarchSelectModel.GetTroopsLimit(m_march_param.m_has_dragon, m_reinforce_limit, m_march_param.m_march_type));
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_quick_select_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_quick_select_update"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// The view fills the rows from the highest tier when it gets true, and empties them when it
    /// gets false; each press turns from one to the other.
    /// </summary>
    IEnumerator action_quick_select_update(Hashtable hash_param)
    {
        AddParam(hash_param, "march_param", m_march_param);
        AddParam(hash_param, "has_quick_select", !m_has_quick_select);
        AddParam(hash_param, "knight_select_status", 1);
        AddParam(hash_param, "dragon_status", DragonModel.GetSelfDragonStatus());
        m_has_quick_select = !m_has_quick_select;
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Sends the march with the troops chosen on the page and its march time; the window closes
    /// when the server takes it.
    /// </summary>
    IEnumerator action_next_btn(Hashtable hash_param)
    {
        float buff = 0f;
        m_march_param.m_cost_time = MarchSelectModel.GetMarchTime(ref m_march_param, ref buff);
        m_march_param.m_buff = buff;
        MdNetParam net_param = MarchSelectModel.RequestMarch(m_march_param);
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
        if (NetProtocol.GetErrCode(net_param, true) != 0)
        {
            yield break;
        }
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        if (!string.IsNullOrEmpty(m_call_back))
        {
            MsgManager.Broadcast(m_call_back, m_call_back_param);
        }
    }

    IEnumerator action_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }
}
