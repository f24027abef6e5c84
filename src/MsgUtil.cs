/*
 * Builds Hashtable messages for prompt, error and help windows and broadcasts them through
 * MsgManager, under keys made by MsgHelper.Action such as PromptInfo:action_open. Each opener
 * fills fixed fields such as prompt_type and content, and adds optional labels and callbacks only
 * when they are given. Callbacks are message keys, as OpenGemConsumeWindow shows by broadcasting
 * one directly. The check helpers open a window and return true when the user fails the check, and
 * return false otherwise.
 */
using UnityEngine;
using System.Collections;

public class MsgUtil : MonoBehaviour
{

    /// <summary>
    /// Looks up the error text by code and sends it as a confirm-cancel prompt with no title, label
    /// or callback fields.
    /// </summary>
    public static void OpenErrorWindow(ERR_CODE err)
    {
        Hashtable msg = new Hashtable();
        msg.Add("prompt_type", (int)PROMPT_INFO_TYPE.CONFIRM_CANCEL);
        msg.Add("content", DocmData.GetErrorDesc((int)err));

        MsgManager.Broadcast(MsgHelper.Action("PromptInfo" , "action_open"), msg);
    }

    public static void OpenErrorWindow(string content)
    {
        Hashtable msg = new Hashtable();
        msg.Add("prompt_type", (int)PROMPT_INFO_TYPE.CONFIRM_CANCEL);
        msg.Add("content", content);

        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), msg);
    }

    /// <summary>
    /// A call with only content binds to the one-parameter overload above, because C# prefers it
    /// over filling in defaults. This overload is reached only when another argument is passed.
    /// </summary>
    public static void OpenErrorWindow(string content , string title = null , string center_btn_lb = null , string ok_callback = null)
    {
        Hashtable msg = new Hashtable();
        msg.Add("prompt_type", (int)PROMPT_INFO_TYPE.CONFIRM_CANCEL);
        msg.Add("content", content);

        // A null or empty optional field is left out of the message rather than added as an empty
        // value.
        if (!string.IsNullOrEmpty(title))
        {
            msg.Add("title" , title);
        }

        if (!string.IsNullOrEmpty(center_btn_lb))
        {
            msg.Add("center_btn_lb" , center_btn_lb );
        }

        if (!string.IsNullOrEmpty(ok_callback))
        {
            msg.Add("ok_callback", ok_callback);
        }

        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), msg);
    }

    public static bool IsNewHandProtecting()
    {
        // On true, the error prompt has already been broadcast.
        if (UserData.IsNewHandProtecting())
        {
            OpenErrorWindow(DocmData.GetErrorDesc((int)ERR_CODE.NEW_HAND_PROTECTING));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Unlike the other openers, this one takes prompt_type from the caller. call_back_param is
    /// added as the caller's own Hashtable object.
    /// </summary>
    public static void OpenTwoBtnAttention(PROMPT_INFO_TYPE prompt_type , string content,string title = null, 
        string right_btn_lb = null, string right_callback = null, string left_btn_lb = null, 
        string left_callback = null ,Hashtable call_back_param = null)
    {
        Hashtable msg = new Hashtable();
        msg.Add("prompt_type", (int)prompt_type);
        msg.Add("content", content);

        if (!string.IsNullOrEmpty(title))
        {
            msg.Add("title", title);
        }

        if (!string.IsNullOrEmpty(right_btn_lb))
        {
            msg.Add("right_btn_lb", right_btn_lb );
        }

        if (!string.IsNullOrEmpty(right_callback))
        {
            msg.Add("right_callback", right_callback);
        }

        if (!string.IsNullOrEmpty(left_btn_lb))
        {
            msg.Add("left_btn_lb", left_btn_lb );
        }

        if (!string.IsNullOrEmpty(left_callback))
        {
            msg.Add("left_callback", left_callback);
        }

        if (call_back_param != null)
        {
            msg.Add("call_back_param", call_back_param);
        }

        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), msg);
    }

    public static void OpenGreenBuyPromInfo(int cost_gems , string content , string title = null,
        string right_btn_lb = null, string right_callback = null, string left_btn_lb = null,
        string left_callback = null, Hashtable call_back_param = null)
    {
        Hashtable msg = new Hashtable();
        msg.Add("prompt_type", (int)PROMPT_INFO_TYPE.BUY_BUTTON);
        msg.Add("content", content);
        // cost_gems is always added, alongside the BUY_BUTTON prompt type.
        msg.Add("cost_gems" , cost_gems);

        if (!string.IsNullOrEmpty(title))
        {
            msg.Add("title", title);
        }

        if (!string.IsNullOrEmpty(right_btn_lb))
        {
            msg.Add("right_btn_lb", right_btn_lb);
        }

        if (!string.IsNullOrEmpty(right_callback))
        {
            msg.Add("right_callback", right_callback);
        }

        if (!string.IsNullOrEmpty(left_btn_lb))
        {
            msg.Add("left_btn_lb", left_btn_lb);
        }

        if (!string.IsNullOrEmpty(left_callback))
        {
            msg.Add("left_callback", left_callback);
        }

        if (call_back_param != null)
        {
            msg.Add("call_back_param", call_back_param);
        }

        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), msg);
    }

    /// <summary>
    /// Every field is always added, even when it is null, but the button labels: one that is null
    /// or empty is left out, so the prompt keeps its own label.
    /// </summary>
    public static void OpenGreenBuyPromInfo(string right_callback ,string title , string content , int gem_num , string left_lb = null, string right_lb = null)
    {
        Hashtable msg = new Hashtable();

        msg.Add("prompt_type", (int)PROMPT_INFO_TYPE.BUY_BUTTON);
        msg.Add("title" , title);
        msg.Add("content" , content);
        msg.Add("cost_gems" , gem_num);
        if (!string.IsNullOrEmpty(left_lb))
        {
            msg.Add("left_btn_lb", left_lb);
        }
        if (!string.IsNullOrEmpty(right_lb))
        {
            msg.Add("right_btn_lb", right_lb);
        }
        msg.Add("right_callback", right_callback);

        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), msg);
    }

    public static void OpenErrWindow(ERR_CODE err, string right_callback, string left_callback , 
        string left_btn_label = "" , string rigft_btn_label = "" , string left_btn_sp = "btn_red_90" , 
        string right_btn_sp = "btn_common_90")
    {
        // Goes to the Error window rather than PromptInfo, with two buttons and their sprite
        // names. The label arguments must not be null, since Equals is called on them. An empty
        // label is left out, and right_callback is added even when it is null.
        Hashtable msg = new Hashtable();
        msg.Add("content", DocmData.GetErrorDesc((int)err));
        msg.Add("button_num", 2);

        msg.Add("left_btn_sp", left_btn_sp );
        msg.Add("right_btn_sp", right_btn_sp );

        msg.Add("right_callback" , right_callback );

        if (!left_btn_label.Equals(string.Empty))
        {
            msg.Add("left_btn_lb", left_btn_label);
        }

        if (!rigft_btn_label.Equals(string.Empty))
        {
            msg.Add("right_btn_lb" , rigft_btn_label);
        }

        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), msg);
    }

    public static bool GotoActiveVIP()
    {
        if (!VipModel.IsSelfVipActive())
        {
            // The right button gets label 150 and the key VIP:action_open. The left label is
            // passed empty, so it is omitted.
            MsgUtil.OpenErrWindow(ERR_CODE.VIP_UNACTIVE, MsgHelper.Action("VIP" , "action_open"), "", "", DocmData.GetLabel(150), "btn_common_90_01", "btn_common_90");
            return true;
        }
        return false;
    }

    // 是否已购买了陨晶预设技能
    public static bool HasCrystalPresetBuffPop()
    {
        if (!VipModel.HasCrystalPresetBuff())
        {
            // Shows the same VIP_UNACTIVE prompt as GotoActiveVIP, triggered by a different check.
            MsgUtil.OpenErrWindow(ERR_CODE.VIP_UNACTIVE, MsgHelper.Action("VIP", "action_open"), "", "", DocmData.GetLabel(150), "btn_common_90_01", "btn_common_90");
            return true;
        }
        return false;
    }

    public static void OpenHelpInfo(HELP_INFO_SRC_TYPE type)
    {
        Hashtable msg = new Hashtable();
        msg.Add("src_type", (int)type);


        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), msg);
    }

    public static void OpenNoEnoughGemPromot()
    {
        Hashtable msg = new Hashtable();

        // Uses the keys left_lb and right_lb, unlike the left_btn_lb and right_btn_lb of other
        // Error messages. Both get the same confirm label, and the right callback opens the Iap
        // window.
        msg.Add("status", 0);
        msg.Add("button_num", 2);
        msg.Add("content", DocmData.GetErrorDesc((int)ERR_CODE.GEM_NOT_ENOUGH));
        msg.Add("left_lb", DocmData.GetLabel((int)LABEL_NAME_62.LGA_CANFRIM));
        msg.Add("right_lb", DocmData.GetLabel((int)LABEL_NAME_62.LGA_CANFRIM));
        msg.Add("right_callback", MsgHelper.Action("Iap" , "action_open"));

        MsgManager.Broadcast(MsgHelper.Action("Error" , "action_open" ), msg);
    }

    public static void OpenGemConsumeWindow(long cost_gem, string content , string call_back , string title ="", string left_lb="", string right_lb="" )
    {
        // Costs below the remind threshold skip the prompt and broadcast the callback key at once
        // with an empty table. With a threshold of 100, a cost of 99 runs directly, while 100 goes
        // through MdUtil.ConsumeRemind.
        if (cost_gem < (long)DataUtil.GetConsumeRemind())
        {
            MsgManager.Broadcast(call_back, new Hashtable());
        }
        else
        {
            MdUtil.ConsumeRemind(call_back, content, new Hashtable(), title, left_lb , right_lb);
        }

    }
}
