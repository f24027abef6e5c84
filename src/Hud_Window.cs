using System.Collections.Generic;

/// <summary>
/// The HUD layer that ActionQueueModule plays its steps on: one queue of tip texts per tip slot
/// (ActionQueueModule.TipContentType), one queue of animations per AnimSwitchType, and a flag per
/// slot that tells whether its queue has run empty (the tip slots, then one flag for the
/// animations at index TipContentType.MAX_VALUE). Tips go to the floating tips of the main screen
/// (TipModel); an animation is played by opening its switch in PopQueueModel.
/// </summary>
public class Hud_Window
{
    /// <summary>
    /// Message that asks the server map to show the alliance's part of the world.
    /// </summary>
    public const string MESSAGE_SHOW_ALLIANCE_SCENE = "ServerMap:action_show_alliance_scene";

    private static Hud_Window s_instance;

    public List<string>[] queueOneContentTip;
    public List<int>[] queueOneContentAnim;
    public bool[] isQueueOneEmpty;

    public static Hud_Window Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new Hud_Window();
            }
            return s_instance;
        }
    }

    private Hud_Window()
    {
        int tip_count = ActionQueueModule.TipContentType.MAX_VALUE;
        int anim_count = (int)AnimSwitchType.MAIN_TASK_NEW + 1;
        queueOneContentTip = new List<string>[tip_count];
        for (int i = 0; i < tip_count; i++)
        {
            queueOneContentTip[i] = new List<string>();
        }
        queueOneContentAnim = new List<int>[anim_count];
        for (int i = 0; i < anim_count; i++)
        {
            queueOneContentAnim[i] = new List<int>();
        }
        isQueueOneEmpty = new bool[tip_count + 1];
        for (int i = 0; i < isQueueOneEmpty.Length; i++)
        {
            isQueueOneEmpty[i] = true;
        }
    }

    /// <summary>
    /// A tip step of the main queue: shows the next tip waiting in that slot, if any.
    /// </summary>
    public void showContent(int tip_content_type)
    {
        if (tip_content_type >= 0 && tip_content_type < queueOneContentTip.Length
            && queueOneContentTip[tip_content_type].Count > 0)
        {
            showOneQuequeContents(tip_content_type);
        }
    }

    /// <summary>
    /// An animation step: reopens the animation's switch, which PopQueueModel closed when it
    /// queued the step, so the animation plays now.
    /// </summary>
    public void playAnimName(AnimSwitchType anim_switch_type)
    {
        PopQueueModel.SetAnimSwitch(anim_switch_type, true);
    }

    /// <summary>
    /// Takes the first tip of the slot and adds it to the floating tips, with the slot as its
    /// content type. The slot is marked empty once its last tip is gone.
    /// </summary>
    public void showOneQuequeContents(int index)
    {
        List<string> list = queueOneContentTip[index];
        if (list.Count == 0)
        {
            isQueueOneEmpty[index] = true;
            return;
        }
        string content = list[0];
        list.RemoveAt(0);
        isQueueOneEmpty[index] = list.Count == 0;
        TipModel.AddTips(content, index);
    }

    /// <summary>
    /// Plays the first animation waiting in the slot. The animation flag is marked empty once no
    /// animation waits in any slot.
    /// </summary>
    public void startOneQuequeAnims(int index)
    {
        List<int> list = queueOneContentAnim[index];
        if (list.Count > 0)
        {
            int anim = list[0];
            list.RemoveAt(0);
            playAnimName((AnimSwitchType)anim);
        }
        bool all_empty = true;
        for (int i = 0; i < queueOneContentAnim.Length; i++)
        {
            all_empty = all_empty && queueOneContentAnim[i].Count == 0;
        }
        isQueueOneEmpty[ActionQueueModule.TipContentType.MAX_VALUE] = all_empty;
    }
}
