/*
 * Controls the dragon skin detail window. action_open reads a skin index from the hash, looks up
 * that DragonSkin and passes it on for rendering. The change button opens the skin-change window
 * only when the dragon's status is 0; otherwise it shows an error text chosen by status.
 */
using UnityEngine;
using System.Collections;


public class ValbeReleSkinCtl : WindowBaseCtl
{
    public ValbeReleSkinCtl() : base()
    {
    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        // The base open runs to completion before this window's own setup.
        yield return StartCoroutine(base.action_open(hash_param));

        //检测ui层是否打开
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        // The hash must hold an int under "dragon_skin_idx", because unboxing a missing entry
        // throws.
        int idx = (int)hash_param["dragon_skin_idx"];
        DragonSkin skin = DragonSkinModel.GetDragonSkinByIdx(idx);
        AddParam(hash_param, "dragon_skin", skin);

        RenderView(hash_param);

        yield break;
    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    //关闭窗口
    private IEnumerator action_topright_button(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
        yield break;
    }

    //打开更换皮肤窗口
    private IEnumerator action_change_btn(Hashtable hash_param)
    {
        // Statuses 1, 2 and 3 to 5 each show their own error text, and any other value does
        // nothing.
        int self_dragon_status = DragonModel.GetSelfDragonStatus();

        //空闲
        if (self_dragon_status == 0)
        {
            // The skin-change window is opened before this one is closed.
            MsgManager.Broadcast(MsgHelper.Action("DragonChangeSkin", "action_open"));
            //关闭窗口
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
        }
        //战斗中
        else if (self_dragon_status == 1)
        {
            Hashtable p_ht = new Hashtable();
            p_ht.Add("status", 0);
            p_ht.Add("content", DocmData.GetErrorDesc(10272));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), p_ht);
        }
        //休息中
        else if (self_dragon_status == 2)
        {
            Hashtable p_ht = new Hashtable();
            p_ht.Add("status", 0);
            p_ht.Add("content", DocmData.GetErrorDesc(10273));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), p_ht);
        }
        //其他忙碌状态
        else if (self_dragon_status == 3 || self_dragon_status == 4 || self_dragon_status == 5)
        {
            Hashtable p_ht = new Hashtable();
            p_ht.Add("status", 0);
            p_ht.Add("content", DocmData.GetErrorDesc(10274));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), p_ht);
        }

        yield break;
    }

}
