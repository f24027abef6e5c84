/*
 * Controls a generic prompt dialog. action_open reads the title (default label 124), the content,
 * prompt_type and call_back_param. Types 1 and 2 store the ok callback and centre label; types 3
 * to 7 store left and right callbacks and labels; types 2 and 7 also store the consume content and
 * gem cost. Each button handler except buy broadcasts close first, then broadcasts its stored
 * callback message with the shared callback param, and resets them. action_close clears the cached
 * params.
 */
using System;
using System.Collections;
using UnityEngine;

public class PromptInfoCtl : WindowBaseCtl
{
    /// <summary>
    /// The "prompt_type" button layouts: 1 one centred button with "ok_callback", 3 the blue
    /// pair, whose left and right buttons run "left_callback" and "right_callback".
    /// </summary>
    public enum PROMPT_TYPE
    {
        CENTER = 1,
        LEFT_RIGHT = 3,
        /// <summary>
        /// An alias with the same value 3, so both names compare equal.
        /// </summary>
        LEFT_RIGHT_CALLBACK = LEFT_RIGHT,
    }

    /// <summary>
    /// The march recall's confirmation: the red pair with the suggested button (prompt type 5).
    /// </summary>
    public const int STATUS_CONFIRM_RECALL = 5;

    /// <summary>
    /// Stored for action_buy_btn's comparison with the consume-remind threshold.
    /// </summary>
    private int cost_gems;

    private string m_ok_callback;

    private string m_left_call_back;

    private string m_right_call_back;

    private string m_consume_content = string.Empty;

    /// <summary>
    /// Shared by all callbacks. It is replaced on each open and reset to a new table after a
    /// callback button fires.
    /// </summary>
    private Hashtable m_call_back_param = new Hashtable();
    //===================================
    IEnumerator action_init(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_init(hash_param));
    }

    // open
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        string title_desc = DocmData.GetLabel(124);
        if (hash_param.Contains("title"))
        {
            title_desc = (string)hash_param["title"];
        }
        string content = hash_param.ContainsKey("content") ? (string)hash_param["content"] : string.Empty;
        // A missing prompt_type stays 0 and matches no branch, so only the title, content and type
        // reach the view.
        int prompt_type = 0;
        if (hash_param.Contains("prompt_type"))
        {
            prompt_type = (int)hash_param["prompt_type"];
        }
        // Reset first, so a param from an earlier open is not reused when this open supplies none.
        m_call_back_param = new Hashtable();
        if (hash_param.Contains("call_back_param"))
        {
            m_call_back_param = (Hashtable)hash_param["call_back_param"];

        }
        AddParam(hash_param, "title_desc", title_desc);
        AddParam(hash_param, "content_desc", content);
        if (prompt_type == 1 || prompt_type == 2)
        {
            // A missing key gives null here, and action_center_btn then skips the broadcast.
            m_ok_callback = (string)hash_param["ok_callback"];
            string center_lb = DocmData.GetLabel(16);
            if (hash_param.ContainsKey("center_btn_lb"))
            {
                center_lb = (string)hash_param["center_btn_lb"];
            }
            AddParam(hash_param, "center_lb", center_lb);
        }
        else if (prompt_type == 3 || prompt_type == 4 || prompt_type == 5 || prompt_type == 6 || prompt_type == 7)
        {
            m_left_call_back = (string)hash_param["left_callback"];
            m_right_call_back = (string)hash_param["right_callback"];

            string right_lb = DocmData.GetLabel(16);
            string left_lb = DocmData.GetLabel(17);
            if (hash_param.ContainsKey("right_btn_lb"))
            {
                right_lb = (string)hash_param["right_btn_lb"];
            }
            if (hash_param.ContainsKey("left_btn_lb"))
            {
                left_lb = (string)hash_param["left_btn_lb"];
            }
            AddParam(hash_param, "left_lb", left_lb);
            AddParam(hash_param, "right_lb", right_lb);
        }
        // Types 2 and 7 carry a gem cost; a missing "cost_gems" is passed on as 0.
        if (prompt_type == 2 || prompt_type == 7)
        {
            m_consume_content = (string)hash_param["consume_content"];
            cost_gems = 0;
            if (hash_param.ContainsKey("cost_gems"))
            {
                cost_gems = (int)hash_param["cost_gems"];
            }
            AddParam(hash_param, "cost_gems", cost_gems);
        }
        AddParam(hash_param, "prompt_type", prompt_type);
        RenderView(hash_param);
    }

    IEnumerator action_buy_btn(Hashtable map)
    {
        // Below the remind threshold the ok callback is broadcast directly; otherwise
        // MdUtil.ConsumeRemind gets the callback and consume content. For example, a cost of 50
        // with a threshold of 100 goes direct. Unlike the other buttons, this does not close the
        // dialog or reset the callback.
        if (cost_gems < DataUtil.GetConsumeRemind())
        {
            MsgManager.Broadcast(m_ok_callback, m_call_back_param);
        }
        else
        {
            MdUtil.ConsumeRemind(m_ok_callback, m_consume_content);
        }
        yield break;
    }

    // close
    public override IEnumerator action_close(Hashtable hash_param)
    {
        // 清除最后一次参数缓存
        ClearParam(hash_param);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    public IEnumerator action_close_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// one_blue_tab_status的确定按钮
    /// </summary>
    public IEnumerator action_center_btn(Hashtable hash_param)
    {
        // The close is broadcast before the callback, and the callback and param are cleared
        // afterwards, so a second press does nothing.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        if (!string.IsNullOrEmpty(m_ok_callback))
        {
            MsgManager.Broadcast(m_ok_callback, m_call_back_param);
        }

        m_ok_callback = null;
        m_call_back_param = new Hashtable();

        yield break;
    }

    /// <summary>
    /// 蓝色 确定按钮
    /// </summary>
    public IEnumerator action_right_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        if (!string.IsNullOrEmpty(m_right_call_back))
        {
            MsgManager.Broadcast(m_right_call_back, m_call_back_param);
        }

        m_right_call_back = null;
        m_call_back_param = new Hashtable();
        yield break;
    }

    /// <summary>
    /// 蓝色 取消按钮
    /// </summary>
    public IEnumerator action_left_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

        if (!string.IsNullOrEmpty(m_left_call_back))
        {
            MsgManager.Broadcast(m_left_call_back, m_call_back_param);
        }

        m_left_call_back = null;
        m_call_back_param = new Hashtable();
        yield break;
    }

    /// <summary>
    /// left_cancel_btn 取消按钮
    /// </summary>
    public IEnumerator action_left_cancel_btn(Hashtable hash_param)
    {
        // Only closes the dialog; no callback runs and the stored ones are left as they are.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }

    /// <summary>
    /// right_green_buy_btn 按钮
    /// </summary>
    public IEnumerator action_right_green_buy_btn(Hashtable hash_param)
    {
        // Same sequence as action_right_btn: close, then the right callback with the shared param,
        // then reset.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        if (!string.IsNullOrEmpty(m_right_call_back))
        {
            MsgManager.Broadcast(m_right_call_back, m_call_back_param);
        }
        m_right_call_back = null;
        m_call_back_param = new Hashtable();
        yield break;
    }
}
