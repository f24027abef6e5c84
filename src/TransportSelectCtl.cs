using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The transport window: opened with the target "tile", it shows the resources the city holds,
/// the market's transport limit and tax and the march time. The view's transport button hands
/// back the amounts chosen (action_transport_call), which are sent with their tax
/// (MarchSelectModel.RequestMarch) before the window closes.
/// </summary>
public class TransportSelectCtl : WindowBaseCtl
{
    private MarchSelectParam m_march_param = new MarchSelectParam(false);

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        MapTileBase tile = (MapTileBase)hash_param["tile"];
        m_march_param = new MarchSelectParam(false);
        m_march_param.m_march_type = ActionDetail.ACTION_TYPE_SEND_MATERIAL;
        m_march_param.m_target_coord = tile.m_tile_coord;
        m_march_param.m_target_wild_type = tile.m_tile_type;
        m_march_param.m_target_svr_type = tile.m_server_type;
        // One entry for each resource, none chosen yet: the view changes the amounts in place.
        List<Resource> resource_list = MarchSelectModel.GetResourceList();
        for (int i = 0; i < resource_list.Count; i++)
        {
            Resource select = resource_list[i];
            select.m_own = 0;
            m_march_param.m_resource_list.Add(select);
        }
        float buff = 0f;
        int march_time = MarchSelectModel.GetMarchTime(ref m_march_param, ref buff);
        m_march_param.m_buff = buff;

        AddParam(hash_param, "march_param", m_march_param);
        AddParam(hash_param, "resource_list", resource_list);
        AddParam(hash_param, "market_brief", MarketplaceModel.GetMarketplaceBrief());
        AddParam(hash_param, "march_time", march_time);
        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_back_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    IEnumerator action_transport_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// The amounts chosen go out with the tax the market takes on each, rounded to the nearest
    /// unit (a rate of 5 takes 50 of 1,000).
    /// </summary>
    IEnumerator action_transport_call(Hashtable hash_param)
    {
        m_march_param = (MarchSelectParam)hash_param["march_param"];
        float tax_rate = MarketplaceModel.GetMarketplaceBrief().m_cur_tax_rate;
        m_march_param.m_tax_list = new List<Resource>();
        for (int i = 0; i < m_march_param.m_resource_list.Count; i++)
        {
            Resource tax = m_march_param.m_resource_list[i];
            tax.m_own = (long)(tax.m_own * tax_rate / 100f + 0.5f);
            m_march_param.m_tax_list.Add(tax);
        }
        float buff = 0f;
        m_march_param.m_cost_time = MarchSelectModel.GetMarchTime(ref m_march_param, ref buff);
        MdNetParam net_param = MarchSelectModel.RequestMarch(m_march_param);
        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));
        if (NetProtocol.GetErrCode(net_param, true) == 0)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        }
    }
}
