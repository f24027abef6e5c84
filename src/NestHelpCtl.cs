/*
 * Controller for a help window about one map tile. On open it reads the tile and position id from
 * the parameters and keeps them in fields, so a later open without them reuses the last values. It
 * then looks up the equipment rewards for the tile's sub series and passes all three to the view
 * through RenderView. The close, back and crystal-material buttons each render the view and
 * broadcast a message: the first two close this window's plugin, and the last opens the Get window
 * for nest chests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NestHelpCtl : WindowBaseCtl
{
    private int m_position_id;
    private MapTileBase m_mtb;

    public NestHelpCtl()
    {
    }

    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        if (hash_param.ContainsKey("map_tile_base"))
            m_mtb = (MapTileBase)hash_param["map_tile_base"];

        if(hash_param.ContainsKey("position_id"))
        {
            m_position_id = (int)hash_param["position_id"];
        }
        // Writes the stored values back into the parameters, so the view gets the previous tile
        // and position id even when this call supplied none.
        AddParam(hash_param,"position_id" , m_position_id);
        AddParam(hash_param, "map_tile_base", m_mtb);

        List<Reward> equip_reward_list = EquipmentModel.GetEquipRewardBySubSeries(m_mtb.m_sub_series);
        AddParam(hash_param, "equip_reward_list", equip_reward_list);

        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
    }

    public IEnumerator action_close_btn(Hashtable hash_param)
    {        
        RenderView(hash_param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    public IEnumerator action_back_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    public IEnumerator action_get_crystal_material_btn(Hashtable hash_param)
    {
        Hashtable get_param = new Hashtable();
        get_param.Add("chest_type", (int)ChestType.TYPE_NEST);
        get_param.Add("is_get_own",true);
        MsgManager.Broadcast(MsgHelper.Action("Get", "action_open"),get_param);
        RenderView(hash_param);
        yield break;
    }
}
