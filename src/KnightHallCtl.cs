using System.Collections;
using UnityEngine;

/// <summary>
/// Controller of the knight hall (building 33). It opens and closes the window as the manager's
/// default controller does, by its close button too; a knight's row opens that knight's detail
/// (KnightDetail).
/// </summary>
public class KnightHallCtl : Manager.DefaultWindowCtl
{
    /// <summary>
    /// The row's name carries the knight's id (KnightHallView.SetHeroItemValue); KnightDetail opens
    /// with the knight's "knight_detail".
    /// </summary>
    public IEnumerator action__d_hero_list_item(Hashtable hash_param)
    {
        Transform button = (Transform)hash_param["button"];
        int knight_id = int.Parse(Util.GetParamList(button.name)[0]);
        Hashtable map = new Hashtable();
        map.Add("knight_detail", KnightModel.GetKnightDetail(knight_id));
        MsgManager.Broadcast(MsgHelper.Action("KnightDetail", "action_open"), map);
        yield break;
    }
}
