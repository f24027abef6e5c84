/*
 * Controls a troop detail window. action_open activates the GameObject and adds a dismiss-display
 * flag to the hashtable, defaulting to true. When a troop_id is given, it also adds that troop's
 * brief, detail and combined buff, then hands the table to RenderView. The dismiss button requests
 * a dismissal for the remembered troop; on success it broadcasts any stored callback message and
 * closes the window.
 */
using System.Collections;

public class TroopDetailCtl : WindowBaseCtl
{
    /// <summary>
    /// Set only when troop_id is passed; the dismiss request uses it.
    /// </summary>
    private int m_last_troop_id;
    /// <summary>
    /// Message name broadcast after a successful dismissal; cleared on close so it does not fire
    /// for a later troop.
    /// </summary>
    private string m_dismiss_callback = string.Empty;
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        bool display_dismiss_status;
        if (hash_param.ContainsKey("display_dismiss_status"))
        {
            display_dismiss_status = (bool)hash_param["display_dismiss_status"];            
        }
        else
        {
            display_dismiss_status = true;
        }
        // Written back even when defaulted, so the view can always unbox this key.
        AddParam(hash_param, "display_dismiss_status", display_dismiss_status);

        if (hash_param.ContainsKey("troop_id"))
        {
            m_last_troop_id = (int) hash_param["troop_id"];

            TroopBrief brief = TrainModel.GetTroopBrief(m_last_troop_id);
            AddParam(hash_param, "brief", brief);

            TroopDetail detail = TrainModel.GetTroopDetail(m_last_troop_id);
            AddParam(hash_param, "detail", detail);

            // Stays -1 when no knight_id is given, and is passed to BuffModel as is.
            int knight_id = -1;
            //参数里面有knig_id的存入
            if (hash_param.ContainsKey("knight_id"))
            {
                knight_id = (int) hash_param["knight_id"];
            }

            TroopBuff buff = BuffModel.GetTotalTroopBuffById(m_last_troop_id, knight_id);
            AddParam(hash_param, "buff", buff);

            // The callback is kept only when a troop_id is present.
            if (hash_param.ContainsKey("dismiss_callback"))
            {
                m_dismiss_callback = (string) hash_param["dismiss_callback"];
            }
        }

        RenderView(hash_param);
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        m_dismiss_callback = string.Empty;
        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_close_btn(Hashtable map)
    {
        RenderView(map);
        yield break;
    }

    private IEnumerator action_dismiss_btn(Hashtable map)
    {
        // num_lb arrives comma-formatted: "1,200" becomes 1200.
        string num_str = Util.CommaStringToLongValue((string)map["num_lb"]).ToString();
        int dimiss_num = int.Parse(num_str);

        MdNetParam mdnp = TrainModel.RequestDismissTroop(m_last_troop_id, dimiss_num);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

        // On any error code it returns early, so no callback is sent and the window stays open.
        if (NetProtocol.GetErrCode(mdnp) != (int)ERR_CODE.SUCCESS)
        {
            yield break;
        }

        if (!string.IsNullOrEmpty(m_dismiss_callback))
        {
            MsgManager.Broadcast( m_dismiss_callback, new Hashtable());
        }

        MsgManager.Broadcast(MsgHelper.Action("TroopDetail", "action_close"), new Hashtable());
    }
}
