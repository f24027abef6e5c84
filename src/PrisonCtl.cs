/*
 * Controls the prison window for one map tile. Open runs the base open, then acts only if
 * "map_tile_base" is present. It requests jail info for that tile and waits. On error it
 * deactivates its own GameObject and stops. Otherwise it adds the jail brief list and the tile to
 * the params and renders. Close and the close button both render after closing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrisonCtl : WindowBaseCtl
{
    /// <summary>
    /// Holds the tile from the last open that carried "map_tile_base".
    /// </summary>
    MapTileBase m_map_tile_base;

    //===================================
    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }

    // open
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        // Without this key nothing is requested or rendered on open.
        if (hash_param.ContainsKey("map_tile_base"))
        {
            m_map_tile_base = (MapTileBase)hash_param["map_tile_base"];

            MdNetParam mdnp = JailModel.RequestJailInfo(m_map_tile_base);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int err_code = NetProtocol.GetErrCode(mdnp);
            // On error the view is never rendered, and the controller's GameObject is switched
            // off.
            if (err_code != 0)
            {
                Util.SetActive(this.gameObject, false);
                yield break;
            }
            List<JailBrief> jail_brief_list = JailModel.GetWorldMapPrisonBriefList();
            AddParam(hash_param, "jail_brief_list", jail_brief_list);

            // The tile is added next to the brief list because PrisonView.SetPrisonInfoRoot casts
            // both keys.
            AddParam(hash_param, "map_tile_base", m_map_tile_base);
            RenderView(hash_param);
        }
    }

    // close
    public override IEnumerator action_close(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_close(hash_param));
        RenderView(hash_param);
    }

    // 关闭按钮
    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
        // Renders right after broadcasting close, using the button's own params.
        RenderView(hash_param);
        yield break;
    }
}
