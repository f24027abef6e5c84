/*
 * Opens pending tip windows. Each Pop method builds a Hashtable for one kind of tip, broadcasts
 * that window's "action_open" message through MsgManager, then updates PopTipsCtl so the same tip
 * is not offered again. Queued tips (event rewards, task rewards, bounty goals, bounty rewards)
 * read the top entry and remove it after the broadcast. One-off tips (dragon unlock, newhand
 * alliance quit) reset their PopTipsCtl data instead. CanPopTask combines a config flag with
 * MdUtil.CanPopWindow.
 */
using UnityEngine;
using System.Collections;

// [概述]
//      弹出Tips工具类
//  1.项目中弹出Tips统一走这个工具类
//  2.此类统一处理 Tips弹出逻辑
public class PopTipsHelper : MonoBehaviour
{

    /// <summary>
    /// 能弹出检查任务
    /// </summary>
    /// <returns>The pop task.</returns>
    bool CanPopTask()
    {
        // Both must be true; because of short-circuit && evaluation, MdUtil.CanPopWindow is not
        // called when the MAIN_SCENE_TASK field is false.
        return ConfigUtil.GetBoolField(ConfigType.MAIN_SCENE_TASK) && MdUtil.CanPopWindow();
    }

    /// <summary>
    /// 弹出龙解锁提示
    /// </summary>
    void PopDragonUnlockTips()
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("is_unlock", true);
        MsgManager.Broadcast(MsgHelper.Action("DragonPop", "action_open"), hash_param);

        // The reset comes after the broadcast, so the window is opened before the pending unlock
        // state is cleared.
        PopTipsCtl.ResetShowDragonUnlockTipsData();
    }

    /// <summary>
    /// 弹出英雄升级建议
    /// </summary>
    void PopHeroUpgradeTips()
    {
        MsgManager.Broadcast(MsgHelper.Action("HeroUpgrade", "action_open"), null);
    }

    void PopEventRewardTips()
    {
        EventRewardTipDetail tip_detail = PopTipsCtl.GetTopEventRewardTips();

        Hashtable hash_param = new Hashtable();
        hash_param.Add("tip_detail", tip_detail);
        MsgManager.Broadcast(MsgHelper.Action("EventRewardTip", "action_open"), hash_param);
        PopTipsCtl.RemoveTopEventRewardTips();
    }

    void PopCaslteRewardTips()
    {
        Hashtable hash_param = GetTopTaskInfo(1);
        MsgManager.Broadcast(MsgHelper.Action("CastleReward", "action_open"), hash_param);
    }

    void PopTaskRewardTips()
    {
        Hashtable hash_param = GetTopTaskInfo(0);
        MsgManager.Broadcast(MsgHelper.Action("TaskEncourage", "action_open"), hash_param);
    }

    /// <summary>
    /// Packs the top TaskDetail of task_type with a "need_delay" flag, then removes that detail.
    /// The flag is evaluated before RemoveTopTaskDetail, so it reflects the state while this entry
    /// is still on top.
    /// </summary>
    Hashtable GetTopTaskInfo(int task_type)
    {
        TaskDetail task_detail = PopTipsCtl.GetTopTaskDetail(task_type);
        Hashtable hash_param = new Hashtable();
        hash_param.Add("task_detail", task_detail);
        hash_param.Add("need_delay", PopTipsCtl.IsFirstTaskReward());
        PopTipsCtl.RemoveTopTaskDetail(task_type);

        return hash_param;
    }

    /// <summary>
    /// 处理新手友盟退出弹窗 #19119-31274
    /// </summary>
    void PopNewhandAllianceQuitTips()
    {
        Hashtable hash_param = new Hashtable();
        // An empty table is sent rather than null, so the receiver always gets a Hashtable.
        MsgManager.Broadcast(MsgHelper.Action("AllianceNewhandQuitTip", "action_open"), hash_param);
        PopTipsCtl.ResetShowNewhandQuitTipsData();
    }

    void PopBountyGoalRewardTips()
    {
        // 处理完成BountyColumn数值引导后的Encourage界面
        Hashtable hash_param = new Hashtable();
        // Both bounty methods open the same "BountyReward" window; page_state selects the layout,
        // here the column-guide one, and STATE_IN_HAPPY_PINGUIN_TASK in PopBountyRewardTips.
        hash_param.Add("page_state", MainCityEncourageCtl.PageState.STATE_IN_COLUMN);
        hash_param.Add("goal_brief", PopTipsCtl.GetTopBountyGoalBrief());
        hash_param.Add("is_last", PopTipsCtl.IsLastBountyGoalBriefTips());
        MsgManager.Broadcast(MsgHelper.Action("BountyReward", "action_open"), hash_param);
        PopTipsCtl.RemoveTopBountyGoalBrief();
    }

    void PopBountyRewardTips()
    {
        // 处理主线任务红钻奖励后续逻辑
        Hashtable hash_param = new Hashtable();
        hash_param.Add("page_state", MainCityEncourageCtl.PageState.STATE_IN_HAPPY_PINGUIN_TASK);
        hash_param.Add("bounty_brief", PopTipsCtl.GetTopBountyBrief());
        MsgManager.Broadcast(MsgHelper.Action("BountyReward", "action_open"), hash_param);
        PopTipsCtl.RemoveTopBountyBrief();
    }
}
