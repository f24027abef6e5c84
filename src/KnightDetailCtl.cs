using System.Collections;
using UnityEngine;

/// <summary>
/// Controller of one knight's detail (opened with the knight's "knight_detail"). It opens and
/// closes the window as the manager's default controller does, by its close button too; the
/// upgrade button opens KnightExp for the knight, whose close draws the detail anew.
/// </summary>
public class KnightDetailCtl : Manager.DefaultWindowCtl
{
    private KnightDetail m_knight_detail;

    public override IEnumerator action_open(Hashtable hash_param)
    {
        m_knight_detail = (KnightDetail)hash_param["knight_detail"];
        yield return StartCoroutine(base.action_open(hash_param));
    }

    public IEnumerator action_knight_upgrade_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("knight_id", m_knight_detail.m_id);
        map.Add("upgrade_callback", MsgHelper.Action(m_cur_plugin, "action_knight_upgrade_callback"));
        MsgManager.Broadcast(MsgHelper.Action("KnightExp", "action_open"), map);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// KnightExp's close: the knight as its experience stands now.
    /// </summary>
    private IEnumerator action_knight_upgrade_callback(Hashtable hash_param)
    {
        m_knight_detail = KnightModel.GetKnightDetail(m_knight_detail.m_id);
        AddParam(hash_param, "knight_detail", m_knight_detail);
        RenderView(hash_param);
        yield break;
    }
}
