/*
 * Builds the client's view of player tasks from the task section of the user data JSON and the
 * game and text config tables, then decides how the task icon notification should look.
 * GetTaskDetail is the central builder: the list, recommended, completed and by-type queries all
 * call it once per task id. A cache of task snapshots, kept while per-task flags are being cleared
 * on the server, feeds back into each task's computed status. A client copy of the server's
 * notification status follows the server value only after a hold period, so local changes are not
 * undone at once. A small JSON file in persistent storage records which tasks the player has acted
 * on, and that record picks a guide template. Init must run first because it resets all shared
 * static state and subscribes to the server push.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// All state and methods are static, so the whole program shares one task model and the constructor
/// has no role.
/// </summary>
public class TaskModel
{
    /// <summary>
    /// Holds a snapshot of each task taken when its flag clear was requested. While an id is
    /// present, CalcuateStatus compares live progress against this snapshot instead of reading the
    /// server flags.
    /// </summary>
    private static Dictionary<int, TaskDetail> m_checked_task_dict = new Dictionary<int, TaskDetail>(); //任务变化检查表
    /// <summary>
    /// Set while an open_task_window request is pending or waiting to retry. It blocks a second
    /// request and makes GetTaskNotiStatus report 0.
    /// </summary>
    private static bool m_is_checking = false;
    //当非月卡用户充值后，服务器会推送action_svr_task_update
    //收到此action，任务图标会一直闪
    //直到执行了服务器的open_task_window操作(进入任务界面)
    //m_can_get_new用于指示是否可执行open_task_window操作
    public static bool m_can_get_new = true;

    //默认为钥匙任务，用于打开任务弹窗的初始状态显示
    public static int m_task_page_status;
    /// <summary>
    /// Set to -1 by Init; nothing else in this model writes it.
    /// </summary>
    public static int m_task_detail_id;
    //服务器返回的数据
    public static TaskStatusMgr m_data_status_mgr = new TaskStatusMgr(Const.TASK_STATUS_NONE);
    //客户端当前使用的状态
    public static TaskStatusMgr m_cur_status_mgr = new TaskStatusMgr(Const.TASK_STATUS_NONE);
    private static long m_last_task_status_time;
    private static int m_last_task_status;

    public TaskModel()
    {
    }

    public static void Init()
    {
        // The cache is cleared here, and RemoveAllCacheTask clears it again four lines below.
        m_checked_task_dict.Clear();
        m_is_checking = false;
        // Both status managers are reset, so the next GetTaskNotiStatus compares fresh values.
        m_data_status_mgr.Init();
        m_cur_status_mgr.Init();
        RemoveAllCacheTask();
        m_task_page_status = 0;
        m_task_detail_id = -1;

        // Both fields are written here and in MarkNotiAsCheck but are never read in this model.
        m_last_task_status_time = TimerManager.GameTime();
        m_last_task_status = -1;

        // Registers the push handler once per Init call, so each Init adds a listener through
        // MsgManager.
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_task_update"), handle_svr_task_update);
    }

    /// <summary>
    /// Strict less-than: a castle at the configured show level itself gets no notification, and
    /// GetTaskNotiStatus then returns 0.
    /// </summary>
    public static bool NeedShowTaskNotiStatus()
    {
        // 堡垒等级在10级以下进行任务提示
        return (BuildingModel.GetMaxLevelByFunction((int)CONSTANT.FUNCTION_TYPE.CASTLE) < GameData.GetBasicFactor(BasicFactor.TYPE_TASK_SHOW_LEVEL));
    }

    /// <summary>
    /// A push only raises m_can_get_new. It never lowers it; MarkNotiAsCheckLocal does that.
    /// </summary>
    private static void handle_svr_task_update(Hashtable param)
    {
        //nano指引与新手指引中，接收到服务器推送的任务更新包
        //会导致服务器的check_task_id和客户端的认为的不一致
        //因为新手指引和nano指引创角色、升级建筑、完成研究的task都延迟处理了
        //这里选择不接受推送包，不让图标闪，因为反正在下一个页面进入时，都会主动打开任务界面，执行open_task_window
        if (GuideModel.IsGuideing() || GuideModel.IsNotForceGuideing())
        {
            return;
        }
        // While either guide is active the push is dropped, so the flag keeps its previous value.
        m_can_get_new = true;
    }

    /// <summary>
    /// Returns 0 when notifications are hidden or a clear request is in flight. Otherwise it
    /// returns the client status after reconciling it with the server status.
    /// </summary>
    public static int GetTaskNotiStatus()
    {
        if (!NeedShowTaskNotiStatus())
        {
            return 0;
        }

        if (m_is_checking)
        {
            return 0;
        }

        // Server status is pulled fresh on every call, so the comparison below always uses current
        // data.
        m_data_status_mgr.UpdateDataTaskStatus();
        long cur_time = TimerManager.GameTime();

        // Same seqno means the same server state: only the status may catch up, and only after the
        // hold. Example: m_utime 100, data status 2, client status 1. At time 125 the result stays
        // 1; at time 131 (100 + 30 < 131) it becomes 2.
        if (m_cur_status_mgr.m_seqno == m_data_status_mgr.m_seqno)
        {
            if (m_cur_status_mgr.m_status != m_data_status_mgr.m_status)
            {
                if (m_cur_status_mgr.m_utime + 30L < cur_time)
                {
                    m_cur_status_mgr.m_status = m_data_status_mgr.m_status;
                }
            }
        }
        else
        {
            // A new seqno is adopted at once when the server marks it as forced. Otherwise it
            // waits for the same 30-unit hold since the last SetCurTaskStatus.
            if ((m_data_status_mgr.m_force_update) || (m_cur_status_mgr.m_utime + 30L < cur_time))
            {
                m_cur_status_mgr.m_seqno = m_data_status_mgr.m_seqno;
                m_cur_status_mgr.m_status = m_data_status_mgr.m_status;
            }
        }

        return m_cur_status_mgr.m_status;
    }

    /// <summary>
    /// Follows the server's display_order, so the list order is the display order. If the task JSON
    /// is invalid, the result is the Init-ed empty TaskList.
    /// </summary>
    public static TaskList GetDoingTaskList()
    {
        TaskList ret = new TaskList();
        ret.Init();
        JSONObject task = UserData.GetTaskJson();
        if (JSONObject.IsValid(task))
        {
            List<TaskDetail> task_list = new List<TaskDetail>();
            // Stays 0 when display_order is empty, so 0 then means no recommended task.
            int recommend_task_id = 0;
            JSONObject display_order_json = task["display_order"];
            // display_order is read without a HasField check, unlike GetRecommendTaskDetail.
            for (int i = 0; i < display_order_json.list_count; i++)
            {
                int task_id = (int)display_order_json[i].l;
                // Ids missing from the game config still give an entry: the Init-ed detail with
                // m_vaild not set by GetTaskDetail.
                TaskDetail detail = GetTaskDetail(task_id);
                task_list.Add(detail);

                //追踪任务，即第一个任务是推荐任务
                if (i == 0)
                {
                    recommend_task_id = detail.m_id;
                }
            }
            ret.m_task_list = task_list;
            ret.m_recommend_task_id = recommend_task_id;
        }
        return ret;
    }

    /// <summary>
    /// Called only from GetTaskDetail, after the reward data is set and before the conditions are
    /// built. The m_condition_list that HasProgressChange reads therefore belongs to the Init-ed
    /// detail at this point.
    /// </summary>
    private static int CalcuateStatus(TaskDetail td, JSONObject json)
    {
        //任务完成状态数字必须是2的幂次，方便多种状态的组合
        int status = 1;

        // A cached task ignores the server flags entirely. It shows 2 only if progress has grown
        // past the snapshot, otherwise 1.
        if (m_checked_task_dict.ContainsKey(td.m_id))
        {
            if (HasProgressChange(td, m_checked_task_dict[td.m_id]))
            {
                status = 2;
            }
        }
        else
        {
            //完成了还未领取没有标记消失的任务
            if ((int)(json["basic"][1].l) == 1)
            {
                // basic[1] and basic[2] are checked in sequence, so when both are 1 the later
                // assignment wins. Example: basic [x, 1, 1, ...] gives status 2, not 4.
                status = 4;
            }

            //之前收到过一个任务完成状态变化的任务推送包，但还没有点击领取，但游戏重开了，需要记录下来
            if ((int)(json["basic"][2].l) == 1)
            {
                status = 2;
            }
        }
        return status;
    }

    /// <summary>
    /// Conditions are paired by index, and the loop length comes from td1. True as soon as any
    /// condition's current progress is strictly greater; equal or lower progress counts as no
    /// change.
    /// </summary>
    private static bool HasProgressChange(TaskDetail td1, TaskDetail td2)
    {
        bool ret = false;
        for (int i = 0; i < td1.m_condition_list.Count; i++)
        {
            if (td1.m_condition_list[i].m_cur_progress > td2.m_condition_list[i].m_cur_progress)
            {
                ret = true;
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Iterates the keys of the doing_task object, so the order comes from the JSON, not from
    /// display_order.
    /// </summary>
    public static List<TaskDetail> GetTaskDetailList()
    {
        List<TaskDetail> ret = new List<TaskDetail>();
        JSONObject json = UserData.GetTaskJson();
        if (JSONObject.IsValid(json))
        {
            JSONObject doing_task = json["doing_task"];
            BetterList<string> doing_task_keys = doing_task.keys;
            for (int i = 0; i < doing_task.keys_count; i++)
            {
                string task_id_str = doing_task_keys[i].ToString();
                int task_id = 0;
                // A key that is not an integer leaves task_id at 0, and GetTaskDetail is then
                // asked for id 0.
                int.TryParse(task_id_str, out task_id);

                TaskDetail detail = GetTaskDetail(task_id);
                ret.Add(detail);
            }
        }
        return ret;
    }

    /// <summary>
    /// Uses the first display_order entry, the same rule GetDoingTaskList uses for
    /// m_recommend_task_id. On invalid JSON or an empty order it returns an Init-ed detail; the
    /// empty-order case also writes two error logs.
    /// </summary>
    public static TaskDetail GetRecommendTaskDetail()
    {
        TaskDetail ret = new TaskDetail();
        ret.Init();
        JSONObject task_json = UserData.GetTaskJson();
        if (JSONObject.IsValid(task_json))
        {
            if (task_json.HasField("display_order") && (task_json["display_order"].list_count > 0))
            {
                JSONObject display_order_json = task_json["display_order"];
                int target_task_id = (int)display_order_json[0].l;
                ret = GetTaskDetail(target_task_id);
            }
            else
            {
                Debug.LogError("[TODO----FATAL]TaskModel.GetRecommendTaskDetail is fault");
                LogManager.CBLog(CB_LOG_TYPE.OTHER, "[TODO----FATAL]TaskModel.GetRecommendTaskDetail is fault");
            }
        }
        return ret;
    }

    /// <summary>
    /// Merges three sources: the user task JSON for live progress and status, the game config for
    /// conditions, rewards and guides, and the doc config for texts. Nothing is filled unless both
    /// the user JSON and the game config entry exist; the Init-ed detail is returned otherwise.
    /// </summary>
    public static TaskDetail GetTaskDetail(int id)
    {
        TaskDetail ret = new TaskDetail();
        ret.Init();

        JSONObject task_json = UserData.GetTaskJson();
        DocmBaseData.Task docm_data = new DocmBaseData.Task();
        bool has_docm = DocmData.TryGetTaskById(id, ref docm_data);
        GameBaseData.Task game_data = new GameBaseData.Task();
        bool has_game = GameData.TryGetTaskById(id, ref game_data);

        // has_docm is not needed here. A task without text still gets built and receives the "no
        // doc" placeholders below.
        if (JSONObject.IsValid(task_json) && has_game)
        {
            ret.m_id = id;
            ret.m_vaild = true;
            ret.m_character_id = game_data.a.a3;
            ret.m_character_icon = DataUtil.GetIconName(ICON_TYPE.NEW_HAND_GUIDE_PEOPLE, ret.m_character_id);
            ret.m_has_fireworks = (game_data.a.a5 == 1);
            ret.m_style = game_data.a.a10;
            ret.m_reward_list = DataUtil.ParseRewardList(game_data.r.a1);
            ret.m_unlock_list = DataUtil.ParseRewardList(game_data.r.a3);

            JSONObject doing_tasks_json = task_json["doing_task"];
            JSONObject task_json_ = doing_tasks_json[id.ToString()];
            // The task may be missing from doing_task, for example when it comes from
            // finished_task in GetCompleteTask. End time, status and limit flag then keep their
            // Init values.
            if (JSONObject.IsValid(task_json_))
            {
                // basic[3] serves as both the end time and the limit flag: 0 means no time limit,
                // and any other value marks the task as limited.
                ret.m_end_time = task_json_["basic"][3].l;
                ret.m_status = CalcuateStatus(ret, task_json_);
                ret.m_is_limit = !(task_json_["basic"][3].l == 0);
            }

            List<Condition> task_con_list = new List<Condition>();
            for (int j = 0; j < game_data.o.Count; j++)
            {
                Condition condition = new Condition();
                condition.m_id = game_data.o[j].list[0];
                // -1 is the value when the server has no entry for this task. m_has_finished then
                // stays false for any non-negative total.
                condition.m_cur_progress = -1;
                condition.m_total_progress = game_data.o[j].list[2];
                if (JSONObject.IsValid(task_json_))
                {
                    //进度数组长度为每个条件数
                    //但是服务器使用的进度数组，其实是最大进度数组
                    //比如，只有1个进度条件的任务1700物资，3000物资，4000物资，全部用进度数组[x,x,x]，前3项分别代表三个任务进度
                    //服务器返回最大的[3000,0,0]，因此需要控制不要越界处理
                    int pos = j >= task_json_["progress"].list_count ? (task_json_["progress"].list_count - 1) : j;
                    // The server value is capped at the config total. Example: progress 3500
                    // against total 3000 gives 3000, and the condition counts as finished.
                    condition.m_cur_progress = (int)task_json_["progress"][pos].l;
                    condition.m_cur_progress = Mathf.Min(condition.m_cur_progress, condition.m_total_progress);
                    // can_finish is indexed with the same clamped pos as progress.
                    condition.m_can_finish = ((int)task_json_["can_finish"][pos].l) == 1 ? true : false;
                }
                // Decided on the capped progress, so only current >= total counts as finished.
                condition.m_has_finished = (condition.m_cur_progress >= condition.m_total_progress);
                condition.m_target_id = game_data.o[j].list[1];
                condition.m_target_num = game_data.o[j].list[2];
                condition.m_target_level = game_data.o[j].list[3];
                // Runs after target id, num and level are set, because the icon and the finishing
                // scan read m_target_id.
                GetConditionStatusAndIcon(ref condition);
                task_con_list.Add(condition);
            }
            ret.m_condition_list = task_con_list;

            ret.m_guide_param_list = new List<TaskGuideParam>();
            // Guide data is optional in the config. Without it m_guide_param_list stays an empty
            // list, not null.
            if (game_data.g != null)
            {
                for (int i = 0; i < game_data.g.Count; i++)
                {
                    GameBaseData.Task.Guide game_guide = game_data.g[i];
                    TaskGuideParam guide_param = new TaskGuideParam();
                    guide_param.m_template_guide_id = new List<int>();
                    for (int k = 0; k < game_guide.a0.Count; k++)
                    {
                        guide_param.m_template_guide_id.Add(game_guide.a0[k]);
                    }
                    guide_param.m_force = (game_guide.a1 == 1 ? true : false);

                    guide_param.m_lb_key_list = new List<string>();
                    for (int m = 0; m < game_guide.a2.Count; m++)
                    {
                        guide_param.m_lb_key_list.Add(game_guide.a2[m]);
                    }

                    // Labels are looked up by doc key, using ret.m_id set above. Unknown keys are
                    // dropped, so m_label_list can be shorter than m_lb_key_list.
                    guide_param.m_label_list = GetTaskDocList(ret.m_id, guide_param.m_lb_key_list);
                    ret.m_guide_param_list.Add(guide_param);
                }
            }

            //如果对应的配置表都存在
            //开始默认配置配置task_doc.json，每项内容不能缺省
            //取出文档表里面对应任务id的数据填充
            if (has_docm)
            {
                ret.m_name = docm_data.name;
                ret.m_desc = docm_data.short_desc;
                ret.m_title_desc = docm_data.title_desc;
                ret.m_encourage_desc = docm_data.desc;
                ret.m_finish_desc = docm_data.finish_desc;
                ret.m_statement_desc = docm_data.character;
            }
            else
            {
                // m_title_desc is not set on this branch and keeps its Init value.
                ret.m_name = "no doc";
                ret.m_desc = "no doc";
                ret.m_finish_desc = "no doc";
                ret.m_encourage_desc = "no doc";
                ret.m_statement_desc = "no doc";
            }

            // In non-release builds the id is prefixed to the name. Example: id 12 with name
            // "Build" shows "12- Build".
            if (Const.IS_RELEASE == false)
            {
                ret.m_name = ret.m_id + "- " + ret.m_name;
            }
        }

        return ret;
    }

    /// <summary>
    /// Returns the server's check_task_id, or -1 when the JSON or the field is invalid.
    /// </summary>
    public static int GetLatestUpdateTaskId()
    {
        JSONObject json = UserData.GetTaskJson();
        if (JSONObject.IsValid(json))
        {
            JSONObject check_task_id_json = json["check_task_id"];
            if (JSONObject.IsValid(check_task_id_json))
            {
                return ((int)check_task_id_json.l);
            }
        }
        return -1;
    }

    /// <summary>
    /// True only when finished_task is a valid list with at least one entry.
    /// </summary>
    public static bool HasCompleteTask()
    {
        bool ret = false;
        JSONObject task_json = UserData.GetTaskJson();
        JSONObject finish_task = task_json["finished_task"];
        if (JSONObject.IsValid(finish_task))
        {
            if (finish_task.list_count > 0)
            {
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Counts keys of the doing_task object, not list entries.
    /// </summary>
    public static bool HasTask()
    {
        bool ret = false;
        JSONObject task_json = UserData.GetTaskJson();
        JSONObject cur_task = task_json["doing_task"];
        if (cur_task.keys_count > 0)
        {
            ret = true;
        }
        return ret;
    }

    /// <summary>
    /// Returns the details of finished tasks. Every style-1 task is merged into one detail and
    /// moved to the end. Example: [A style 0, B style 1, C style 1] gives [A, B combined with C].
    /// </summary>
    public static List<TaskDetail> GetCompleteTask()
    {
        List<TaskDetail> ret = new List<TaskDetail>();
        JSONObject task_json = UserData.GetTaskJson();
        JSONObject finish_task = task_json["finished_task"];
        if (JSONObject.IsValid(finish_task))
        {
            if (finish_task.list_count > 0)
            {
                for (int i = 0; i < finish_task.list_count; i++)
                {
                    int task_id = (int)finish_task[i].l;
                    ret.Add(GetTaskDetail(task_id));
                }
            }
        }

        // The m_id of -1 marks that no style-1 task has been taken yet. This placeholder is never
        // added to the result.
        TaskDetail combine_task = new TaskDetail();
        combine_task.m_id = -1;
        //遍历任务
        for (int i = 0; i < ret.Count; i++)
        {
            TaskDetail task = ret[i];
            //如果是合并任务
            if (task.m_style == 1)
            {
                //如果合并任务还没有值
                if (combine_task.m_id == -1)
                {
                    combine_task = task;
                    //移除抽出的合并任务
                    ret.RemoveAt(i);
                    // Stepping i back after RemoveAt keeps the loop from skipping the element that
                    // shifted into index i.
                    i--;
                }
                else
                {
                    //将多个合并任务合并(应该只存在两个合并任务)
                    combine_task.CombineTaskDetail(task);
                    //移除抽出的合并任务
                    ret.RemoveAt(i);
                    i--;
                }
            }
        }

        // Appended only if at least one style-1 task was found.
        if (combine_task.m_id != -1)
        {
            ret.Add(combine_task);
        }

        return ret;
    }

    //can_get_new:默认情况下，使用true表示服务器推送了任务更新通知
    //例如:玩家从数据中心收到军队，要立刻显示图标等
    public static void MarkNotiAsCheckLocal(bool can_get_new = false)
    {
        m_can_get_new = can_get_new;
    }

    public static bool CanGetNew()
    {
        return m_can_get_new;
    }

    /// <summary>
    /// Stamping m_utime starts a new 30-unit hold in GetTaskNotiStatus. During that hold a
    /// different server status for the same seqno cannot overwrite this value.
    /// </summary>
    public static void SetCurTaskStatus(int status)
    {
        m_cur_status_mgr.m_status = status;
        m_cur_status_mgr.m_utime = TimerManager.GameTime();
    }

    /// <summary>
    /// 表示用户已经查看了当前最新消息，收到服务器返回码后清理行为
    /// 要是发包失败，会重新执行
    /// </summary>
    public static void MarkNotiAsCheck()
    {
        // Only one clear request runs at a time. Further calls return until success or until the
        // retry timer fires.
        if (m_is_checking)
        {
            return;
        }

        m_last_task_status_time = TimerManager.GameTime();

        m_is_checking = true;
        // The icon shows status 1 right away, and the hold stops the not-yet-updated server status
        // from restoring it.
        SetCurTaskStatus(1);

        MdNetParam net_param = RequestClearTaskNotiFlag();
        net_param.m_suc_callback = (arg1) =>
        {
            m_is_checking = false;
        };
        // On failure a timer fires 3 time units later. It releases the guard first, so the
        // recursive call is not rejected, then repeats the whole request; SetCurTaskStatus also
        // restarts the hold.
        net_param.m_fail_callback = (arg1) =>
        {
            TimerInfo time_info = new TimerInfo(TimerManager.GameTime() + 3L, null, -1);
            time_info.m_call_back = (arg) =>
            {
                m_is_checking = false;
                MarkNotiAsCheck();
            };
            TimerManager.AddTimer(time_info);
        };
        NetProtocol.AsyncRequest(net_param);
    }

    /// <summary>
    /// Acts only on tasks in status 4, 2 or 8 that are not cached yet. The cached snapshot makes
    /// CalcuateStatus ignore the server flags until the clear succeeds.
    /// </summary>
    public static void MarkAsCheck(int id)
    {
        if (!m_checked_task_dict.ContainsKey(id))
        {
            TaskDetail detail = GetTaskDetail(id);
            if ((detail.m_status == 4)
                || (detail.m_status == 2)
                || (detail.m_status == 8))
            {
                // The snapshot is added before the request is sent. That way a second call for the
                // same id is ignored while the request is pending.
                m_checked_task_dict.Add(id, detail);
                MdNetParam net_param = RequestClearTaskFlag(id);
                net_param.m_suc_callback = (arg1) =>
                {
                    // Success removes the snapshot, and status is then taken from the server flags
                    // again.
                    if (m_checked_task_dict.ContainsKey(id))
                    {
                        m_checked_task_dict.Remove(id);
                    }
                };
                net_param.m_fail_callback = (arg1) =>
                {
                    // On failure the snapshot stays, so the task keeps showing 1 or 2 from local
                    // progress while the retries run.
                    MarkAsCheckFailedCallback(id);
                };
                NetProtocol.AsyncRequest(net_param);
            }
        }
    }

    //其实有概率还是会导致失败，为了测试方便直接用这种方式，不做逐条本地记录了
    private static void MarkAsCheckFailedCallback(int id)
    {
        TimerInfo timer = new TimerInfo(TimerManager.GameTime() + 3L, null, -1);
        timer.m_call_back = (arg1) =>
        {
            MdNetParam net_param = RequestClearTaskFlag(id);
            net_param.m_suc_callback = (arg) =>
            {
                TaskModel.RemoveCacheTaskId(id);
            };
            net_param.m_fail_callback = (arg) =>
            {
                MarkAsCheckFailedCallback(id);
            };
            NetProtocol.AsyncRequest(net_param);
        };
        TimerManager.AddTimer(timer);
    }

    //任务完成后需要调用
    public static void RemoveCacheTaskId(int id)
    {
        if (m_checked_task_dict.ContainsKey(id))
        {
            m_checked_task_dict.Remove(id);
        }
    }

    public static void RemoveAllCacheTask()
    {
        m_checked_task_dict.Clear();
    }

    /// <summary>
    /// Builds the request without sending it. Callers attach callbacks and pass it to
    /// NetProtocol.AsyncRequest. The task id goes in parameter key0.
    /// </summary>
    public static MdNetParam RequestClearTaskFlag(int task_id)
    {
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "task_clear_flag", 0, false, false, false, false, false);
        net_param.AddParam("key0", task_id);
        return net_param;
    }

    /// <summary>
    /// The request carries no parameters, because the whole task window notification is cleared at
    /// once.
    /// </summary>
    public static MdNetParam RequestClearTaskNotiFlag()
    {
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "open_task_window", 0, false, false, false, false, false);
        return net_param;
    }

    /// <summary>
    /// Picks the condition's icon by its m_id. For some types it also scans in-progress actions or
    /// queues, and sets m_is_finishing when one targets the same id. m_is_finishing is reset first,
    /// so a condition with no matching action ends up false.
    /// </summary>
    private static void GetConditionStatusAndIcon(ref Condition condition)
    {
        string icon_name = string.Empty;
        condition.m_is_finishing = false;

        switch (condition.m_id)
        {
            //建筑达到m_target_id等级
            //建造出m_target_id建筑
            case 1:
            case 2:
                {
                    // For building conditions, m_target_id is a building type. The pending action
                    // is matched on the building attribute's m_id, not on the type.
                    BuildingAttribute attr = BuildingModel.GetBuildingAttrByType(condition.m_target_id);
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, attr.m_icon_id);

                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(1);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamBuild)act_detail.m_param).m_id == attr.m_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }

                    break;
                }
            //创建分身建筑
            case 3:
                {
                    BuildingAttribute attr = BuildingModel.GetBuildingAttrByType(condition.m_target_id);
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 73);
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(20);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamBuild)act_detail.m_param).m_id == attr.m_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }

                    break;
                }
            //研究达到m_target_id等级
            case 4:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESEARCH, condition.m_target_id);
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(3);
                    foreach (ActionDetail act_detail in list)
                    {
                        //检测是否将要完成任务
                        if (((ActionParamResearch)act_detail.m_param).m_id == condition.m_target_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //可进行兵书1研究
            case 5:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.TIME_QUEST, 0);
                    //检测是否将要完成任务
                    TimeQuest book_one = QuestModel.GetTimeQuest(1);
                    if (book_one.m_time_quest_list.m_running_list.Count > 0)
                    {
                        condition.m_is_finishing = true;
                    }
                    break;
                }
            //可进行兵书2研究
            case 6:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.TIME_QUEST, 0);
                    //检测是否将要完成任务
                    TimeQuest book_two = QuestModel.GetTimeQuest(2);
                    if (book_two.m_time_quest_list.m_running_list.Count > 0)
                    {
                        condition.m_is_finishing = true;
                    }
                    break;
                }
            //可进行兵书3研究 与 兵书5研究
            case 7:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.TIME_QUEST, 0);
                    //检测是否将要完成任务
                    TimeQuest book_three = QuestModel.GetTimeQuest(6);
                    if (book_three.m_time_quest_list.m_running_list.Count > 0)
                    {
                        condition.m_is_finishing = true;
                    }
                    break;
                }
            //士兵达到5级 弓箭手达到5级，共计任务
            case 8:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.TROOP, condition.m_target_id);
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(4);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamTroop)act_detail.m_param).m_id == condition.m_target_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //治疗达到5阶段
            case 9:
                {
                    BuildingAttribute hos_attr = BuildingModel.GetBuildingAttrByType((int)(CONSTANT.FUNCTION_TYPE.HOSPITAL));
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, hos_attr.m_icon_id);
                    //检测是否将要完成任务
                    TroopHealBrief heal_info = HospitalModel.GetHealingBreif();
                    // Finishing is decided by the single current healing brief, not by a list of
                    // actions.
                    if (heal_info.m_id == condition.m_target_id)
                    {
                        condition.m_is_finishing = true;
                    }
                    break;
                }
            //生产切尔克斯强弩三级兵
            //生产艾比达机动车四级兵
            case 10:
                {
                    // The icon comes from the city wall brief for the target id, not from
                    // DataUtil.
                    icon_name = CityWallModel.GetCityWallBrief(condition.m_target_id).m_icon_name;
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(5);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamTroop)act_detail.m_param).m_id == condition.m_target_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //升级守城器械到1阶段
            case 11:
                {
                    icon_name = CityWallModel.GetCityWallBrief(condition.m_target_id).m_icon_name;
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(19);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamTroop)act_detail.m_param).m_id == condition.m_target_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //可探索任意木料将事件(13级)
            case 12:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 61);
                    break;
                }
            //可探索任意铁矿将事件(13级)
            case 13:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 62);
                    break;
                }
            //单兵领取奖励
            case 14:
            //炮灰领取奖励
            case 15:
            //盔甲兵领取奖励
            case 16:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 56);
                    break;
                }
            //道具达到7级
            //锤子
            //加速玻璃
            //抗战罐头
            //挖矿钻
            //物资箱子
            case 17:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ITEM, condition.m_target_id);
                    break;
                }
            //装十个道具
            case 18:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.REWARD_BIG, 1);
                    break;
                }
            /*除了研究之外，城墙里升级，制造等钥匙使用行为*/
            case 19:
                {
                    // Uses the icon of the first item returned for this function id, so the list
                    // must hold at least one item.
                    List<Item> items = ItemModel.GetItemsByFunction(10018, false);
                    icon_name = ItemModel.GetItemIconName(items[0].m_id);
                    break;
                }
            /*给城墙装备3级装备*/
            case 20:
                {
                    List<Item> items = ItemModel.GetItemsByFunction(10019, false);
                    icon_name = ItemModel.GetItemIconName(items[0].m_id);
                    break;
                }
            /*升级城墙，要求城墙3级*/
            case 21:
                {
                    List<Item> items = ItemModel.GetItemsByFunction(10029, false);
                    icon_name = ItemModel.GetItemIconName(items[0].m_id);
                    break;
                }
            //加入联盟完成
            case 22:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_ICON, 1);
                    break;
                }
            //任意行军
            case 23:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.MARCH_TYPE, 2);
                    break;
                }
            //协助盟友
            case 24:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.MARCH_TYPE, 3);
                    break;
                }
            //任意联盟礼物
            case 25:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 44);
                    break;
                }
            //发布联盟任务
            case 26:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_ICON, 0);
                    break;
                }
            //向联盟任务捐赠
            case 27:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_ICON, 2);
                    break;
                }
            //任意联盟领取奖励
            case 28:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 56);
                    break;
                }
            //联盟游戏开启
            case 29:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_ICON, 3);
                    break;
                }
            //攻打野蛮人 condition.m_target_id是需要攻打的id
            case 30:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.WILD, condition.m_target_id);
                    break;
                }
            //占领野外矿 condition.m_target_id是需要占领的矿类型
            case 31:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, condition.m_target_id);
                    break;
                }
            //增益道具使用次数
            case 32:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.MARCH_TYPE, 4);
                    break;
                }
            //采集资源次数
            case 33:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, condition.m_target_id);
                    break;
                }
            //任意让蛋颜色变化
            case 34:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 69);
                    break;
                }
            /*潜猫初次捕捉后完成，可替代12001*/
            case 35:
                {
                    List<Item> items = ItemModel.GetItemsByFunction(10027);
                    icon_name = ItemModel.GetItemIconName(items[0].m_id);
                    break;
                }
            /*潜猫支线任务1之后完成，可替代12002*/
            case 36:
                {
                    List<Item> items = ItemModel.GetItemsByFunction(10025);
                    icon_name = ItemModel.GetItemIconName(items[0].m_id);
                    break;
                }
            /*任意等级的龙升级*/
            case 37:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, 0);
                    break;
                }
            /*任意等级的龙升阶段*/
            case 38:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, 0);
                    break;
                }
            /*占任意神殿市场*/
            case 39:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 63);
                    break;
                }
            //治疗中心 对应消耗铀
            case 40:
                {
                    BuildingAttribute hos_attr = BuildingModel.GetBuildingAttrByType(12);
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, hos_attr.m_icon_id);
                    break;
                }
            //治疗  伤残兵
            case 41:
                {
                    BuildingAttribute hos_attr = BuildingModel.GetBuildingAttrByType((int)(CONSTANT.FUNCTION_TYPE.HOSPITAL));
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, hos_attr.m_icon_id);
                    break;
                }
            //生产  生物舱
            case 42:
                {
                    BuildingAttribute hos_attr = BuildingModel.GetBuildingAttrByType((int)(CONSTANT.FUNCTION_TYPE.ART_FACTORY));
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, hos_attr.m_icon_id);
                    break;
                }
            //神殿市场被占领
            case 43:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 63);
                    break;
                }
            //生产装备
            case 44:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 66);
                    /*特殊检测*/
                    List<ActionDetail> list = ActionModel.GetEquipForgeActionDetailList();
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamEquip)act_detail.m_param).m_game_id == condition.m_target_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //升级召唤池
            case 45:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 65);
                    break;
                }
            //升级杰斯米亚工厂
            case 46:
                {
                    BuildingAttribute hos_attr = BuildingModel.GetBuildingAttrByType((int)(CONSTANT.FUNCTION_TYPE.ARMOR_FACTORY));
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, hos_attr.m_icon_id);
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(1);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamBuild)act_detail.m_param).m_id == hos_attr.m_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //招募骑士
            case 48:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.KNIGHT, 0);
                    break;
                }
            //升级矿工中心
            case 47:
                {
                    BuildingAttribute hos_attr = BuildingModel.GetBuildingAttrByType((int)(CONSTANT.FUNCTION_TYPE.MINER_CENTER));
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, hos_attr.m_icon_id);
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(1);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamBuild)act_detail.m_param).m_id == hos_attr.m_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //骑士提升星级
            case 49:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.KNIGHT, 0);
                    break;
                }
            //骑士升级
            case 50:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.KNIGHT, 0);
                    break;
                }
            //提升骑士忠诚度
            case 51:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.KNIGHT, 0);
                    break;
                }
            //52和53的情况都有可，分开只是为了修改方便
            // 勇敢骑士品质，升级
            case 52:
            // 傲慢骑士品质，升级
            case 53:
                {
                    BuildingAttribute hos_attr = BuildingModel.GetBuildingAttrByType((int)(CONSTANT.FUNCTION_TYPE.STABLE));
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, hos_attr.m_icon_id);
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(1);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamBuild)act_detail.m_param).m_id == hos_attr.m_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //木料
            case 54:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 1);
                    break;
                }
            //铁矿
            case 55:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 2);
                    break;
                }
            //稀土
            case 56:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 3);
                    break;
                }
            //铀
            case 57:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 4);
                    break;
                }
            //友谊点
            case 58:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 0);
                    break;
                }
            //食物
            case 59:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, condition.m_target_id);
                    break;
                }
            //擎天柱终结了黑鹰和威震天之前的对话，图标使用黑鹰与威震天
            case 60:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 67);
                    break;
                }
            //黑鹰与威震天与擎天柱决斗图标使用黑鹰与威震天
            case 61:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 68);
                    break;
                }
            //木料x
            case 62:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 0);
                    break;
                }
            //铁矿x
            case 63:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 1);
                    break;
                }
            //稀土x
            case 64:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 2);
                    break;
                }
            //铀x
            case 65:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 3);
                    break;
                }
            //食物x
            case 66:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 4);
                    break;
                }
            //1w C币买1级时光碎片
            case 67:
                {
                    // Uses the first item of shop list 1 for the icon.
                    List<Item> items = ItemModel.GetShopItemList(1);
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ITEM, items[0].m_id);
                    break;
                }
            //1亿木料
            case 68:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, 1);
                    break;
                }
            //占领回溯
            case 69:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 63);
                    break;
                }
            //世界叛乱事件2
            case 70:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 66);
                    break;
                }
            //升级兵营
            case 71:
                {
                    BuildingAttribute hos_attr = BuildingModel.GetBuildingAttrByType((int)(CONSTANT.FUNCTION_TYPE.CASTLE));
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, hos_attr.m_icon_id);
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(1);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamBuild)act_detail.m_param).m_id == hos_attr.m_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //年度盛典图标占位
            case 72:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.REWARD_BIG,1);
                    break;
                }
            //已占领饥饿矿1级
            case 73:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.RESOURCE, condition.m_target_id);
                    break;
                }
            //确认H手链时使用的图标
            case 74:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.REWARD_BIG, 1);
                    break;
                }
            //升级城堡
            case 75:
                {
                    BuildingAttribute hos_attr = BuildingModel.GetBuildingAttrByType((int)(CONSTANT.FUNCTION_TYPE.CASTLE));
                    icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, hos_attr.m_icon_id);
                    //检测是否将要完成任务
                    List<ActionDetail> list = ActionModel.GetActionDetailList(1);
                    foreach (ActionDetail act_detail in list)
                    {
                        if (((ActionParamBuild)act_detail.m_param).m_id == hos_attr.m_id)
                        {
                            condition.m_is_finishing = true;
                            break;
                        }
                    }
                    break;
                }
            //MVP1.2 萨克的法眼任务
            case 76:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 94);
                    break;
                }
            //MVP1.2 第二轮塞米亚任务
            case 77:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 99);
                    break;
                }
            //MVP1.2 第二轮瓦里安任务
            case 78:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 100);
                    break;
                }
            // Any condition id without a case, including new ones, falls back to a generic icon,
            // and m_is_finishing stays false.
            default:
                {
                    icon_name = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 101);
                    break;
                }
        }
        condition.m_icon_name = icon_name;
    }

    /// <summary>
    /// Replaces con_list and fills it with the unfinished conditions of type task_type from all
    /// doing tasks. Example: two doing tasks each with one unfinished type-4 condition give two
    /// entries and true.
    /// </summary>
    public static bool HasTaskByTye(int task_type, ref List<Condition> con_list)
    {
        List<TaskDetail> doing_list = GetTaskDetailList();
        con_list = new List<Condition>();
        foreach (TaskDetail ta in doing_list)
        {
            List<Condition> con = ta.m_condition_list.Where(x => x.m_id == task_type && !x.m_has_finished).ToList();
            if (con.Count > 0)
                con_list.AddRange(con);
        }

        return con_list.Count > 0;
    }

    /// <summary>
    /// Returns texts in the order of key_list, skipping unknown keys. If the task has no doc entry,
    /// it logs an error and returns an empty list.
    /// </summary>
    public static List<string> GetTaskDocList(int task_id, List<string> key_list)
    {
        List<string> ret = new List<string>();
        DocmBaseData.Task doc_task = new DocmBaseData.Task();
        if (DocmData.TryGetTaskById(task_id, ref doc_task))
        {
            foreach (string key in key_list)
            {
                switch (key)
                {
                    case "character":
                        ret.Add(doc_task.character);
                        break;
                    case "desc":
                        ret.Add(doc_task.desc);
                        break;
                    case "finish_desc":
                        ret.Add(doc_task.finish_desc);
                        break;
                    case "free_desc":
                        ret.Add(doc_task.free_desc);
                        break;
                    case "name":
                        ret.Add(doc_task.name);
                        break;
                    case "short_desc":
                        ret.Add(doc_task.short_desc);
                        break;
                    case "title_desc":
                        ret.Add(doc_task.title_desc);
                        break;
                    default:
                        break;
                }
            }
        }
        else
        {
            Debug.LogError("task doc json is invalid, task_id=" + task_id);
        }
        return ret;
    }

    /// <summary>
    /// Writes 1 for the task id and keeps the other entries already in the file. The stored value
    /// is never incremented, so repeat calls leave it at 1.
    /// </summary>
    public static void SaveTaskOperateRecord(int task_id)
    {
        string fpath = GetTaskOperateFilePath();
        JSONObject json = null;
        if (System.IO.File.Exists(fpath))
        {
            string str = CFileUtil.LoadFile(fpath);
            json = new JSONObject(str);
        }

        // A missing file, or content that does not parse as an object, starts an empty object. A
        // damaged file is then overwritten rather than merged.
        if (false == JSONObject.IsObject(json))
        {
            json = new JSONObject(JSONObject.Type.OBJECT);
        }

        json.SetField(task_id.ToString(), new JSONObject(1L));
        CFileUtil.SaveFile(fpath, json.ToString());
    }

    /// <summary>
    /// Returns the stored number for the task, or 0 when the file or the key is absent. After
    /// SaveTaskOperateRecord this is 1.
    /// </summary>
    public static int GetTaskOperateNum(int task_id)
    {
        string fpath = GetTaskOperateFilePath();
        JSONObject json = null;
        if (System.IO.File.Exists(fpath))
        {
            string str = CFileUtil.LoadFile(fpath);
            json = new JSONObject(str);
            if (json.HasField(task_id.ToString()))
            {
                return ((int)json[task_id.ToString()].l);
            }
        }
        return 0;
    }

    /// <summary>
    /// Resets the record by writing an empty object, so every task reads 0 afterwards.
    /// </summary>
    public static void ClearTaskOperateRecord()
    {
        string fpath = GetTaskOperateFilePath();
        JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
        CFileUtil.SaveFile(fpath, json.ToString());
    }

    private static string GetTaskOperateFilePath()
    {
        string file_path = Util.GetPersistentDataPath() + "/task_record.json";
        return file_path;
    }

    /// <summary>
    /// Picks the first template until the task has been recorded, then the second if there is one.
    /// Example: ids [5, 9] give 5 before SaveTaskOperateRecord and 9 after; [5] gives 5 in both
    /// cases; a null or empty list gives -1.
    /// </summary>
    public static int GetTemplateId(List<int> temp_guide_ids, int task_id)
    {
        int target_id = -1;
        if ((temp_guide_ids != null) && (temp_guide_ids.Count > 0))
        {
            int num = GetTaskOperateNum(task_id);
            if (num <= 0)
            {
                target_id = temp_guide_ids[0];
            }
            else
            {
                if (temp_guide_ids.Count > 1)
                {
                    target_id = temp_guide_ids[1];
                }
                else
                {
                    target_id = temp_guide_ids[0];
                }
            }
        }
        return target_id;
    }

    /// <summary>
    /// Guides are forced only while PlayerModel.Age() is below 3.
    /// </summary>
    public static bool CheckTaskGuideForce()
    {
        if (PlayerModel.Age() >= 3)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
