/*
 * Keeps the client's copy of running actions in four cached lists, one per relation (own, other,
 * own alliance, other alliance), and hands out filtered views of them. Every read goes through
 * GetActionDetailListByRelation, which first calls CheckAndUpdate: when the matching server table
 * has a newer seq number the list is reparsed from JSON, and otherwise finished timers are moved
 * to locally derived statuses. CheckActionChanged compares a fresh action list with the snapshot
 * taken on its previous call, broadcasts new tasks and changes, and then stores the new snapshot.
 * Display helpers turn an action into text, an icon and a button type. The Request methods build
 * the MdNetParam for speed-up, cancel and recall commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// All state is static, so the whole client shares one cache. Until Clear runs, the seq marks, the
/// snapshot and the id offset carry over from one data set to the next.
/// </summary>
public class ActionModel
{
    // Action types of the city's own queues, as the server sends them (ParseParamBuild reads 1, 2
    // and 20; 20 is the obstacle clearing that the decoration plots show).
    public const int ACTION_BUILD = 1;
    public const int ACTION_UPGRADE = (int)ACTION_TYPE.BUILD_UPGRADE;
    public const int ACTION_LAND_BUILD = (int)ACTION_TYPE.BUILD_UPGRADE;
    public const int ACTION_LAND_DECORATION = (int)ACTION_TYPE.REMOVE_OBSTACLE;
    public const int ACTION_ALCHEMIZE = 93;

    // Which action lists the march windows search (the relations of ActionType): a march's detail,
    // speed-up or recall may be of any list, searched in order from the player's own; the count of
    // transports and scouts that may not be sent again is taken over the player's own marches.
    public const int MARCH_DETAIL = ActionType.ACTION_RELATION_TYPE_ALL;
    public const int COMMAND_BRIEF = ActionType.ACTION_RELATION_TYPE_ALL;
    public const int ACTION_CAN_NOT_RECALL = ActionType.ACTION_RELATION_TYPE_SELF;
    /// <summary>
    /// The item a march is recalled with; without it, its price in gems is paid instead.
    /// </summary>
    public const int RECALL_ACTION_ITEM_ID = 306;

    /// <summary>
    /// Drops every cached list and the change snapshot, and sets all four seq marks to 0. The next
    /// read of a relation then reparses its table as soon as that table's seq number is above 0.
    /// The client id offset also restarts from 0.
    /// </summary>
    public static void Clear()
    {
        m_self_list = new List<ActionDetail>();
        m_other_list = new List<ActionDetail>();
        m_self_alliance_list = new List<ActionDetail>();
        m_other_alliance_list = new List<ActionDetail>();
        s_last_action_detail.Clear();

        m_last_seq_self = 0;
        m_last_seq_other = 0;
        m_last_seq_self_alliance = 0;
        m_last_seq_other_alliance = 0;

        m_client_action_offset = 0;
    }

    /// <summary>
    /// Produces client-side action ids that differ between calls even while UserData's client seq
    /// stays the same, because each call raises m_client_action_offset by one.
    /// </summary>
    public static long GetClientActionId()
    {
        long seq = UserData.GetClientSeq();
        long user_id = UserData.GetUserId();
        // The user id goes in the bits from 32 upward, added to a fixed base of 4000000000, the
        // client seq and the offset. Example: user 1, seq 5, offset 0 gives 4000000000 +
        // 4294967296 + 5 = 8294967301, and the next call gives 8294967302.
        long id = 4000000000L + (user_id << 32) + seq + m_client_action_offset;
        m_client_action_offset += 1;
        return id;
    }

    public static void ResetClientActionId(NetParam param)
    {
        // Steps the offset back by one. If the client seq has not changed, the next
        // GetClientActionId returns the id that the last call handed out.
        m_client_action_offset -= 1;
    }

    /// <summary>
    /// Returns the fixed JSON text held in m_build_action_json_str, unchanged.
    /// </summary>
    public static string GetBuildActionJsonStr()
    {
        return m_build_action_json_str;
    }

    /// <summary>
    /// Diffs the given list against the snapshot from the previous call. It sends a task-click
    /// message when the current user starts new actions in a target category, refreshes map tiles
    /// or the equipment bag for changed entries, and then sends at most one map message and one
    /// status-change message. The snapshot is replaced at the end, so each call compares against
    /// the list passed the time before.
    /// </summary>
    public static void CheckActionChanged(List<ActionDetail> action_list)
    {
        bool need_update_map = false;
        bool need_update_action_list = false;

        int status = 0;
        // Indexes the incoming list by action id. A repeated id keeps its first entry and is
        // checked for newness only once.
        Dictionary<long, ActionDetail> hash = new Dictionary<long, ActionDetail>();
        for (int i = 0; i < action_list.Count; ++i)
        {
            if (!hash.ContainsKey(action_list[i].m_action_id))
            {
                hash.Add(action_list[i].m_action_id, action_list[i]);
                CheckNewAction(action_list[i], ref status);
            }
        }

        // status holds one bit per category, set by CheckNewAction as EnumToBit(category). The
        // loop picks the first category from 1 upward for which MainModel.IsStatusFit accepts that
        // bit, and keeps TypeBuild when none is accepted.
        if (status != 0)
        {
            //运行时逻辑要过的新任务id
            int cateory = (int)MainModel.ActionCategory.TypeBuild;
            for (int i = 1; i < (int)MainModel.ActionCategory.TypeNum; i++)
            {
                if (MainModel.IsStatusFit(status, EnumToBit(i)))
                {
                    cateory = i;
                    break;
                }
            }
            Hashtable args = new Hashtable();
            args.Add("cateory", cateory);
            MsgManager.Broadcast(MsgHelper.Action("Main", "action_click_task"), args);
        }

        // 检查已经结束的
        foreach (var item in s_last_action_detail)
        {
            // Walks the old snapshot rather than the new list, so actions that have disappeared
            // are seen here. CheckActionStatusChange reports a missing id as a change.
            ActionDetail old_task = item.Value;

            CheckCastleUpgradeFinish(old_task, hash);

            // A change in status, end time, troop count or help state, or removal of the action,
            // marks the action list for a refresh. For a march it also refreshes the map tiles at
            // its source and its target.
            if (CheckActionStatusChange(old_task, hash))
            {
                // 有新任务行军更新地图
                if (IsMarchType(old_task.m_action_type))
                {
                    //派遣来源和目的地
                    MapModel.Fresh(old_task.m_source_city_id);
                    MapModel.Fresh(old_task.m_target_city_id);
                    need_update_map = true;
                }

                // 检测和平时间更新地图
                if (old_task.m_action_type == 11)
                {
                    // ParseActionDetail gives type 11 an ActionParamItem, so this cast holds. When
                    // the action carries the peace buff, the map at the player's current
                    // coordinate is also refreshed.
                    if (((ActionParamItem)old_task.m_param).m_buff_id == ItemFunction.BUFF_PEACE)
                    {
                        need_update_map = true;
                        // 刷新迁城地
                        MapModel.Fresh(CityModel.GetCurrCoord());
                    }
                }

                need_update_action_list = true;

                // Type 18 entries carry the ActionParamEquip built by ParseParamEquip. Its
                // m_game_id goes out as equip_bag_id.
                if (old_task.m_action_type == 18)
                {
                    ActionParamEquip param = (ActionParamEquip)old_task.m_param;
                    Hashtable args = new Hashtable();
                    args.Add("equip_bag_id", param.m_game_id);
                    args.Add("cmd", "");
                    MsgManager.Broadcast("system:equipment_pacakge_changed", args);
                }
            }
        }
        // Each of these two broadcasts is sent at most once per call, however many actions
        // changed.
        if (need_update_map)
        {
            MsgManager.Broadcast("system:action_logic_get_map", new Hashtable());
        }
        if (need_update_action_list)
        {
            MsgManager.Broadcast("system:action_action_status_change", new Hashtable());
        }

        // This line must stay after both loops, because CheckNewAction reads the old snapshot to
        // decide what is new.
        s_last_action_detail = hash;
    }

    static void CheckCastleUpgradeFinish(ActionDetail old_task, Dictionary<long, ActionDetail> hash)
    {
    }

    /// <summary>
    /// Sets the category bit only when all three hold: the id was absent from the previous
    /// snapshot, MainModel.IsTargetCateory accepts the category, and the current user started the
    /// action. After Clear the snapshot is empty, so the first call counts every such action as
    /// new.
    /// </summary>
    static void CheckNewAction(ActionDetail ad, ref int status)
    {
        if (!s_last_action_detail.ContainsKey(ad.m_action_id))
        {
            if (MainModel.IsTargetCateory(ad.m_action_category))
            {
                if (ad.m_source_user_id == UserData.GetUserId())
                {
                    status |= EnumToBit(ad.m_action_category);
                }
            }
        }
    }

    /// <summary>
    /// Turns a category number into a single bit: 2 to the power pow-1, rounded to an int. Category
    /// 1 gives 1, category 2 gives 2, category 4 gives 8.
    /// </summary>
    static int EnumToBit(int pow)
    {
        return Mathf.RoundToInt(Mathf.Pow(2, pow - 1));
    }

    /// <summary>
    /// Looks up an id in one relation, or, for ACTION_RELATION_TYPE_ALL, in every relation index
    /// below ACTION_RELATION_TYPE_COUNT in turn; the first match wins. Each relation read runs
    /// CheckAndUpdate, so a lookup can refresh the caches. With no match it returns a new
    /// ActionDetail whose id is INVALID_ACTION_ID, and callers test that id rather than null.
    /// </summary>
    public static ActionDetail GetActionDetail(long action_id, int action_relation = ActionType.ACTION_RELATION_TYPE_ALL)
    {
        ActionDetail result;
        result = new ActionDetail();
        result.m_action_id = ActionDetail.INVALID_ACTION_ID;

        List<ActionDetail> action_list = new List<ActionDetail>();
        if (action_relation == ActionType.ACTION_RELATION_TYPE_ALL)
        {
            for (int i = 0, iMax = ActionType.ACTION_RELATION_TYPE_COUNT; i < iMax; ++i)
            {
                List<ActionDetail> marches = GetActionDetailListByRelation(i);
                action_list.AddRange(marches);
            }
        }
        else
        {
            action_list = GetActionDetailListByRelation(action_relation);
        }

        for (int i = 0; i < action_list.Count; ++i)
        {
            if (action_list[i].m_action_id == action_id)
            {
                return action_list[i];
            }
        }

        return result;
    }

    /// <summary>
    /// Reads one entry from the svr_action_info table, keyed by the id's decimal text. It parses
    /// the entry with the full ParseActionDetail, not the compact other-alliance parser, and ranks
    /// the result with UpdtActionDisplayOrder. A missing table, invalid JSON or an absent key
    /// returns the INVALID_ACTION_ID marker.
    /// </summary>
    public static ActionDetail GetAlliancePassivityActionDetail(long action_id)
    {
        ActionDetail result;
        result = new ActionDetail();
        result.m_action_id = ActionDetail.INVALID_ACTION_ID;
        DataTable table = DataManager.GetTable("svr_action_info");
        if (table == null || !JSONObject.IsValid(table.m_data) || !table.m_data.HasField(action_id.ToString()))
        {
            return result;
        }
        result = ParseActionDetail(table.m_data[action_id.ToString()]);
        if (result.m_action_id != ActionDetail.INVALID_ACTION_ID)
        {
            UpdtActionDisplayOrder(ref result);
        }
        return result;
    }

    /// <summary>
    /// Searches every relation for a march aimed at tile_coord that is in the given status. The
    /// loop does not stop at a match, so when several marches match, the last one in relation order
    /// is returned. No match returns the INVALID_ACTION_ID marker.
    /// </summary>
    public static ActionDetail GetMapTaskDetail(int tile_coord, int action_status)
    {
        ActionDetail result;
        result = new ActionDetail();
        result.m_action_id = ActionDetail.INVALID_ACTION_ID;
        List<ActionDetail> action_list = GetAllActionDetail();
        foreach (ActionDetail item in action_list)
        {
            if (IsMarchType(item.m_action_type) && item.m_target_city_id == tile_coord && item.m_action_status == action_status)
            {
                result = item;
            }
        }
        return result;
    }

    public static void UpdateActionDetail(ActionDetail action)
    {
        for (int i = 0, iMax = ActionType.ACTION_RELATION_TYPE_COUNT; i < iMax; ++i)
        {
            List<ActionDetail> marches = GetActionDetailListByRelation(i);
            for (int j = 0; j < marches.Count; j++)
            {
                if (action.m_action_id == marches[j].m_action_id)
                {
                    marches[j] = action;
                }
            }
        }
    }

    /// <summary>
    /// Concatenates the refreshed lists of every relation index below ACTION_RELATION_TYPE_COUNT.
    /// An action held by two relations appears twice.
    /// </summary>
    public static List<ActionDetail> GetAllActionDetail()
    {
        List<ActionDetail> action_list = new List<ActionDetail>();
        for (int i = 0, iMax = ActionType.ACTION_RELATION_TYPE_COUNT; i < iMax; ++i)
        {
            List<ActionDetail> marches = GetActionDetailListByRelation(i);
            action_list.AddRange(marches);
        }
        return action_list;
    }

    public static bool CheckActionExist(long id, List<ActionDetail> list)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].m_action_id == id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same test as the list overload above, but against an id-keyed dictionary like the one
    /// CheckActionChanged builds.
    /// </summary>
    public static bool CheckActionExist(ActionDetail old_task, Dictionary<long, ActionDetail> hash)
    {
        if (hash.ContainsKey(old_task.m_action_id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides whether an action from the old snapshot counts as changed in the new list. A missing
    /// id falls through to true, so finished or removed actions always count. An action still
    /// present counts when its status or end time differs. For the listed types the march's
    /// m_total_num is compared; for all other types only a change in CanHelp counts.
    /// </summary>
    public static bool CheckActionStatusChange(ActionDetail old_task, Dictionary<long, ActionDetail> hash)
    {
        if (hash.ContainsKey(old_task.m_action_id))
        {
            if (hash[old_task.m_action_id].m_action_status != old_task.m_action_status || hash[old_task.m_action_id].m_time_end != old_task.m_time_end)
            {
                return true;
            }
            else
            {
                // ParseActionDetail parses all these types with ParseParamMarch, so both params
                // cast to ActionParamMarch.
                if (old_task.m_action_type == 9 ||
                    old_task.m_action_type == 40 ||
                    old_task.m_action_type == 52 ||
                    old_task.m_action_type == 69 ||
                    old_task.m_action_type == 80 ||
                    old_task.m_action_type == 75 ||
                    old_task.m_action_type == 86)
                {
                    ActionParamMarch old_param = (ActionParamMarch)old_task.m_param;
                    ActionParamMarch current_param = (ActionParamMarch)hash[old_task.m_action_id].m_param;
                    if (old_param.m_total_num != current_param.m_total_num)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    // CanHelp also depends on alliance membership and on MainModel's help list, so
                    // a flip in help state is caught even when the action data itself is
                    // unchanged.
                    if (CanHelp(hash[old_task.m_action_id]) != CanHelp(old_task))
                    {
                        return true;
                    }
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Returns true when a peace buff action exists now and its id is absent from old_list. When
    /// there is no current peace action it returns false.
    /// </summary>
    public static bool CheckPeacetimeNew(List<ActionDetail> old_list)
    {
        ActionDetail current = GetItemActionByBuffId(ItemFunction.BUFF_PEACE);
        if (current.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            return false;
        }
        for (int i = 0; i < old_list.Count; ++i)
        {
            if (old_list[i].m_action_id == current.m_action_id)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Filters one relation (own by default) to the entries IsMarchType accepts. The order stays
    /// the display order set by the sort at parse time.
    /// </summary>
    public static List<ActionDetail> GetMarchList(int action_relation = ActionType.ACTION_RELATION_TYPE_SELF)
    {
        List<ActionDetail> marches = new List<ActionDetail>();
        List<ActionDetail> action_list = GetActionDetailListByRelation(action_relation);
        for (int i = 0, iMax = action_list.Count; i < iMax; i++)
        {
            ActionDetail action = action_list[i];
            if (IsMarchType(action.m_action_type))
            {
                marches.Add(action);
            }
        }
        return marches;
    }

    /// <summary>
    /// Like GetMarchList, but it defaults to ACTION_RELATION_TYPE_OTHER and re-sorts by begin time,
    /// newest first. Begin times 100, 300 and 200 come out as 300, 200, 100.
    /// </summary>
    public static List<ActionDetail> GetPositiveMarchList(int action_relation = ActionType.ACTION_RELATION_TYPE_OTHER)
    {
        List<ActionDetail> marches = new List<ActionDetail>();
        List<ActionDetail> action_list = GetActionDetailListByRelation(action_relation);
        for (int i = 0, iMax = action_list.Count; i < iMax; i++)
        {
            ActionDetail action = action_list[i];
            if (IsMarchType(action.m_action_type))
            {
                marches.Add(action);
            }
        }
        marches.Sort((ActionDetail x, ActionDetail y) => { return y.m_time_begin.CompareTo(x.m_time_begin); });
        return marches;
    }

    /// <summary>
    /// Counts the own entries that IsMarchType accepts.
    /// </summary>
    public static int GetMarchListNum()
    {
        int num = 0;
        List<ActionDetail> action_list = GetActionDetailListByRelation();
        for (int i = 0, iMax = action_list.Count; i < iMax; i++)
        {
            if (IsMarchType(action_list[i].m_action_type))
            {
                num += 1;
            }
        }
        return num;
    }

    /// <summary>
    /// Counts own actions of type 31; GetMaxMarcheNum adds this count into its total.
    /// </summary>
    public static int GetTradeListNum()
    {
        int num = 0;
        List<ActionDetail> action_list = GetActionDetailListByRelation();
        for (int i = 0, iMax = action_list.Count; i < iMax; i++)
        {
            if (action_list[i].m_action_type == 31)
            {
                num += 1;
            }
        }
        return num;
    }

    /// <summary>
    /// Counts own actions of type 8 or 35. UpdateFakeActionStatus moves both types to status 7, and
    /// ActionTypeToMarchType maps both to 2.
    /// </summary>
    public static int GetTransportListNum()
    {
        int num = 0;
        List<ActionDetail> action_list = GetActionDetailListByRelation();
        for (int i = 0, iMax = action_list.Count; i < iMax; i++)
        {
            ActionDetail action = action_list[i];
            if (action.m_action_type == 8 ||
                action.m_action_type == 35)
            {
                num += 1;
            }
        }
        return num;
    }

    /// <summary>
    /// Returns own actions of types 1, 2 and 20. This is the set IsBuildType accepts and the set
    /// ParseActionDetail parses with ParseParamBuild.
    /// </summary>
    public static List<ActionDetail> GetBuildList()
    {
        List<ActionDetail> builds = new List<ActionDetail>();
        List<ActionDetail> action_list = GetActionDetailListByRelation();
        for (int i = 0, iMax = action_list.Count; i < iMax; i++)
        {
            ActionDetail action = action_list[i];
            if (IsBuildType(action.m_action_type))
            {
                builds.Add(action);
            }
        }
        return builds;
    }

    /*
     *收集特定类型和状态的action
     */
    public static List<ActionDetail> GetActionDetailListByStatus(int type, int status)
    {
        // Takes the own entries of one type and keeps those in the given status.
        // GetSlotAvailableEndTime builds on this.
        List<ActionDetail> action_list = GetActionDetailList(type);
        List<ActionDetail> action_list_by_status = new List<ActionDetail>();
        foreach (ActionDetail item in action_list)
        {
            if (item.m_action_status == status)
            {
                action_list_by_status.Add(item);
            }
        }
        return action_list_by_status;
    }

    /// <summary>
    /// Returns own actions whose m_action_category equals the argument, whatever their type.
    /// </summary>
    public static List<ActionDetail> GetFullActionDetailListByCategory(int action_category)
    {
        List<ActionDetail> action_list = GetActionDetailListByRelation();
        List<ActionDetail> action_list_by_status = new List<ActionDetail>();
        foreach (ActionDetail item in action_list)
        {
            if (item.m_action_category == action_category)
            {
                action_list_by_status.Add(item);
            }
        }
        return action_list_by_status;
    }

    /// <summary>
    /// Estimates what a march carries right now; ad must hold an ActionParamMarch. Type 89 grows as
    /// m_load_rate times the elapsed time, with no cap. Other types add elapsed time times
    /// m_new_load_rate / 3600000 to the resources and gems held at the start, floor the sum and cap
    /// it at m_load_total_num. Example: 1800000 elapsed at rate 36000 with 500 at the start gives
    /// 18000 + 500 = 18500, which stays below a cap of 36500.
    /// </summary>
    public static long GetCurLoadingRes(ActionDetail ad)
    {
        long game_time = TimerManager.GameTime();
        ActionParamMarch ap = (ActionParamMarch)ad.m_param;
        if (ad.m_action_type == 89)
        {
            long load_rate = ap.m_load_rate;
            long spend_time = TimerManager.GameTime() - ad.m_time_begin;
            return load_rate * spend_time;
        }
        int initial_res = 0;
        for (int i = 0; i < ap.m_resource_list.Count; ++i)
        {
            initial_res += (int)ap.m_resource_list[i].m_own;
        }
        initial_res += ap.m_gem;
        int delt_amount = Mathf.FloorToInt((game_time - ad.m_time_begin) * ap.m_new_load_rate / 3600000f + initial_res);
        if (delt_amount > ad.m_load_total_num)
            delt_amount = ad.m_load_total_num;
        return delt_amount;
    }

    /// <summary>
    /// Returns the entries of one type from one relation (own by default). Most type-based lookups
    /// in this class go through here.
    /// </summary>
    public static List<ActionDetail> GetActionDetailList(int type, int action_relation = ActionType.ACTION_RELATION_TYPE_SELF)
    {
        List<ActionDetail> action_list = GetActionDetailListByRelation(action_relation);
        List<ActionDetail> action_list_by_type = new List<ActionDetail>();
        foreach (ActionDetail item in action_list)
        {
            if (item.m_action_type == type)
            {
                action_list_by_type.Add(item);
            }
        }
        return action_list_by_type;
    }

    /// <summary>
    /// Takes the type 80 actions from ACTION_RELATION_TYPE_OTHER, then adds those from
    /// ACTION_RELATION_TYPE_OTHER_ALLIANCE whose id is not already present. An action held in both
    /// lists appears once, as the OTHER copy.
    /// </summary>
    public static List<ActionDetail> GetIronThroneRallyWarActionList()
    {
        List<ActionDetail> action_list = new List<ActionDetail>();
        List<ActionDetail> action_list_self = GetActionDetailList(80, ActionType.ACTION_RELATION_TYPE_OTHER);
        List<ActionDetail> action_list_other = GetActionDetailList(80, ActionType.ACTION_RELATION_TYPE_OTHER_ALLIANCE);

        action_list.AddRange(action_list_self);

        for (int i = 0; i < action_list_other.Count; i++)
        {
            bool exist = false;
            ActionDetail action = action_list_other[i];
            for (int j = 0; j < action_list.Count; j++)
            {
                if (action_list[j].m_action_id == action.m_action_id)
                {
                    exist = true;
                    break;
                }
            }
            if (!exist)
            {
                action_list.Add(action);
            }
        }

        return action_list;
    }

    /// <summary>
    /// The same merge as GetIronThroneRallyWarActionList, applied to type 75.
    /// </summary>
    public static List<ActionDetail> GetCapitalRallyWarActionList()
    {
        List<ActionDetail> action_list = new List<ActionDetail>();
        List<ActionDetail> action_list_self = GetActionDetailList(75, ActionType.ACTION_RELATION_TYPE_OTHER);
        List<ActionDetail> action_list_other = GetActionDetailList(75, ActionType.ACTION_RELATION_TYPE_OTHER_ALLIANCE);

        action_list.AddRange(action_list_self);

        for (int i = 0; i < action_list_other.Count; i++)
        {
            bool exist = false;
            ActionDetail action = action_list_other[i];
            for (int j = 0; j < action_list.Count; j++)
            {
                if (action_list[j].m_action_id == action.m_action_id)
                {
                    exist = true;
                    break;
                }
            }
            if (!exist)
            {
                action_list.Add(action);
            }
        }

        return action_list;
    }

    /// <summary>
    /// Returns the type 64 entries first, then the type 18 entries, both from the own list.
    /// </summary>
    public static List<ActionDetail> GetEquipForgeActionDetailList()
    {
        List<ActionDetail> list1 = GetActionDetailList(18);
        List<ActionDetail> list2 = GetActionDetailList(64);
        list2.AddRange(list1);
        return list2;
    }

    /// <summary>
    /// Returns the earliest end time among own actions of the given type and status, or 0 when
    /// there are none.
    /// </summary>
    public static long GetSlotAvailableEndTime(int type, int status)
    {
        List<ActionDetail> list = GetActionDetailListByStatus(type, status);
        long result = long.MaxValue;
        foreach (ActionDetail item in list)
        {
            if (item.m_time_end < result)
            {
                result = item.m_time_end;
            }
        }
        return (result == long.MaxValue) ? 0 : result;
    }

    /// <summary>
    /// Returns a new list filled from the relation's cache after CheckAndUpdate, so callers may
    /// sort it or add and remove entries without changing the cache. A value outside the four cases
    /// gives an empty list. That is why the all-relation lookups loop over the relation indexes
    /// themselves.
    /// </summary>
    public static List<ActionDetail> GetActionDetailListByRelation(int action_relation = ActionType.ACTION_RELATION_TYPE_SELF)
    {
        List<ActionDetail> action_list = new List<ActionDetail>();
        CheckAndUpdate(action_relation);
        switch (action_relation)
        {
            case ActionType.ACTION_RELATION_TYPE_SELF:
                action_list.AddRange(m_self_list);
                break;
            case ActionType.ACTION_RELATION_TYPE_OTHER:
                action_list.AddRange(m_other_list);
                break;
            case ActionType.ACTION_RELATION_TYPE_SELF_ALLIANCE:
                action_list.AddRange(m_self_alliance_list);
                break;
            case ActionType.ACTION_RELATION_TYPE_OTHER_ALLIANCE:
                action_list.AddRange(m_other_alliance_list);
                break;
            default:
                break;
        }

        return action_list;
    }

    /// <summary>
    /// Brings one relation's cache up to date. When the table exists and its m_seq_num is above the
    /// last one parsed, the list is rebuilt and that seq is stored. Otherwise, including when the
    /// table is missing, the cached entries are aged by UpdateFakeActionStatus against the current
    /// game time. The other-alliance relation reads svr_al_p_action_index and uses its own parser.
    /// </summary>
    public static void CheckAndUpdate(int action_relation)
    {
        DataTable table = null;
        switch (action_relation)
        {
            case ActionType.ACTION_RELATION_TYPE_SELF:
                table = DataManager.GetTable("svr_action_list");
                if (table != null && table.m_seq_num > m_last_seq_self)
                {
                    m_last_seq_self = table.m_seq_num;
                    ParseActionDetailList(table.m_data, ref m_self_list);
                }
                else
                {
                    m_self_list = UpdateFakeActionStatus(m_self_list);
                }
                break;
            case ActionType.ACTION_RELATION_TYPE_OTHER:
                table = DataManager.GetTable("svr_p_action_list");
                if (table != null && table.m_seq_num > m_last_seq_other)
                {
                    m_last_seq_other = table.m_seq_num;
                    ParseActionDetailList(table.m_data, ref m_other_list);
                }
                else
                {
                    m_other_list = UpdateFakeActionStatus(m_other_list);
                }
                break;
            case ActionType.ACTION_RELATION_TYPE_SELF_ALLIANCE:
                table = DataManager.GetTable("svr_al_action_list");
                if (table != null && table.m_seq_num > m_last_seq_self_alliance)
                {
                    m_last_seq_self_alliance = table.m_seq_num;
                    ParseActionDetailList(table.m_data, ref m_self_alliance_list);
                }
                else
                {
                    m_self_alliance_list = UpdateFakeActionStatus(m_self_alliance_list);
                }
                break;
            case ActionType.ACTION_RELATION_TYPE_OTHER_ALLIANCE:
                table = DataManager.GetTable("svr_al_p_action_index");
                if (table != null && table.m_seq_num > m_last_seq_other_alliance)
                {
                    m_last_seq_other_alliance = table.m_seq_num;
                    ParseAlliancePassivityActionDetailList(table.m_data, ref m_other_alliance_list);
                }
                else
                {
                    m_other_alliance_list = UpdateFakeActionStatus(m_other_alliance_list);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reads m_other_alliance_list without calling CheckAndUpdate, so the answer reflects the last
    /// time that relation was read.
    /// </summary>
    public static bool IsAlliancePassivityAction(long action_id)
    {
        foreach (var action in m_other_alliance_list)
        {
            if (action.m_action_id == action_id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns a rebuilt list in which each action whose end time has passed gets a locally derived
    /// status. Status 0 moves to 1, 5, 6 or 7 according to type, and types with no case stay at 0.
    /// Once a status has left 0, a later pass does not redo this step.
    /// </summary>
    private static List<ActionDetail> UpdateFakeActionStatus(List<ActionDetail> action_list)
    {
        List<ActionDetail> action_list_res = new List<ActionDetail>();
        long game_time = TimerManager.GameTime();
        for (int i = 0, iMax = action_list.Count; i < iMax; i++)
        {
            ActionDetail action = action_list[i];
            // Only finished timers change; an action with time left is copied as it is.
            if (game_time >= action.m_time_end)
            {
                if (action.m_action_status == 0)
                {
                    switch (action.m_action_type)
                    {
                        case 12:
                        case 24:
                        case 39:
                        case 40:
                        case 43:
                        case 51:
                        case 52:
                        case 57:
                        case 58:
                        case 65:
                        case 68:
                        case 69:
                        case 74:
                        case 75:
                        case 79:
                        case 80:
                        case 85:
                        case 86:
                            action.m_action_status = 1;
                            break;
                        case 13:
                        case 89:
                            action.m_action_status = 6;
                            break;
                        case 8:
                            action.m_action_status = 7;
                            break;
                        case 35:
                            action.m_action_status = 7;
                            break;
                        case 9:
                        case 17:
                        case 25:
                        case 26:
                        case 41:
                        case 42:
                        case 53:
                        case 54:
                        case 66:
                        case 70:
                        case 71:
                        case 76:
                        case 77:
                        case 81:
                        case 82:
                        case 87:
                        case 88:
                            action.m_action_status = 5;
                            break;
                        case 22:
                            action.m_action_status = 1;
                            break;
                        case 23:
                            action.m_action_status = 6;
                            break;
                        default:
                            break;
                    }
                }
                else if (action.m_action_type == 17)
                {
                    // Type 17 takes a second step: it goes from 0 to 5 on one read and from 5 to
                    // 13 on a later read. GetActionDesc and GetMarchActionType each handle status
                    // 13 separately.
                    if (action.m_action_status == 5)
                    {
                        action.m_action_status = 13;
                    }
                }
                else if (action.m_action_status == 4 ||
                    action.m_action_status == 3)
                {
                    // Actions of any other type in status 3 or 4 whose time is up move to 100,
                    // which IsMarchFakeStatus counts as derived.
                    action.m_action_status = 100;
                }
            }

            // Every action is added to the new list, changed or not. The caller then replaces its
            // cached list with the result.
            action_list_res.Add(action);
        }
        return action_list_res;
    }

    /// <summary>
    /// True for the eight listed types in status 1. That is the status UpdateFakeActionStatus gives
    /// each of them when its timer ends at status 0.
    /// </summary>
    public static bool IsRallyWarAttackerFighting(ActionDetail ad)
    {
        return (ad.m_action_type == 24 ||
            ad.m_action_type == 40 ||
            ad.m_action_type == 52 ||
            ad.m_action_type == 65 ||
            ad.m_action_type == 69 ||
            ad.m_action_type == 80 ||
            ad.m_action_type == 75 ||
            ad.m_action_type == 86) &&
            ad.m_action_status == 1;
    }

    /// <summary>
    /// These are exactly the types ParseActionDetail parses with ParseParamMarch. An action parsed
    /// there that passes this test holds an ActionParamMarch, and each of these types has a case in
    /// ActionTypeToMarchType.
    /// </summary>
    public static bool IsMarchType(int action_type)
    {
        bool isMarch;
        switch (action_type)
        {
            case 8:
            case 9:
            case 10:
            case 12:
            case 13:
            case 17:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 31:
            case 35:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 51:
            case 52:
            case 53:
            case 54:
            case 57:
            case 58:
            case 65:
            case 66:
            case 68:
            case 69:
            case 70:
            case 71:
            case 74:
            case 75:
            case 76:
            case 77:
            case 79:
            case 80:
            case 81:
            case 82:
            case 85:
            case 86:
            case 87:
            case 88:
            case 89:
                isMarch = true;
                break;
            default:
                isMarch = false;
                break;
        }
        return isMarch;
    }

    /// <summary>
    /// Types 1, 2 and 20. ParseActionDetail gives each an ActionParamBuild, and
    /// UpdtActionDisplayOrder gives them the highest base rank.
    /// </summary>
    public static bool IsBuildType(int action_type)
    {
        bool isBuild;
        switch (action_type)
        {
            case 1:
            case 2:
            case 20:
                isBuild = true;
                break;
            default:
                isBuild = false;
                break;
        }
        return isBuild;
    }

    /// <summary>
    /// Statuses 1, 5, 6 and 7 are the ones UpdateFakeActionStatus writes for finished status-0
    /// timers, and 100 is the one it writes for status 3 or 4. GetMarchActionType shows marches in
    /// these statuses with the in-fight button.
    /// </summary>
    public static bool IsMarchFakeStatus(int status)
    {
        bool isFake;
        switch (status)
        {
            case 5:
            case 6:
            case 7:
            case 1:
            case 100:
                isFake = true;
                break;
            default:
                isFake = false;
                break;
        }
        return isFake;
    }

    /// <summary>
    /// Rebuilds the given cached list in place from a JSON object keyed by action id. The list is
    /// cleared first, so invalid JSON leaves it empty rather than stale. Entries whose JSON is
    /// invalid are dropped; the rest get a display order and are sorted by it, highest first.
    /// </summary>
    private static void ParseActionDetailList(JSONObject action_json_list, ref List<ActionDetail> action_list)
    {
        action_list.Clear();
        if (!JSONObject.IsValid(action_json_list))
        {
            return;
        }
        BetterList<string> keys = action_json_list.keys;
        for (int i = 0, iMax = action_json_list.keys_count; i < iMax; ++i)
        {
            ActionDetail dt = ParseActionDetail(action_json_list[keys[i]]);
            if (dt.m_action_id != ActionDetail.INVALID_ACTION_ID)
            {
                UpdtActionDisplayOrder(ref dt);
                action_list.Add(dt);
            }
        }
        action_list.Sort((ActionDetail x, ActionDetail y) => { return y.m_display_order.CompareTo(x.m_display_order); });
    }
    /// <summary>
    /// Follows the same steps as ParseActionDetailList for the compact other-alliance index, with
    /// each entry parsed by ParseAlliancePassivityActionDetail.
    /// </summary>
    private static void ParseAlliancePassivityActionDetailList(JSONObject action_json_list, ref List<ActionDetail> action_list)
    {
        action_list.Clear();
        if (!JSONObject.IsValid(action_json_list))
        {
            return;
        }
        BetterList<string> keys = action_json_list.keys;
        for (int i = 0, iMax = action_json_list.keys_count; i < iMax; ++i)
        {
            JSONObject action_json = action_json_list[keys[i]];
            ActionDetail dt = ParseAlliancePassivityActionDetail(action_json);
            if (dt.m_action_id != ActionDetail.INVALID_ACTION_ID)
            {
                UpdtActionDisplayOrder(ref dt);
                action_list.Add(dt);
            }
        }
        action_list.Sort((ActionDetail x, ActionDetail y) => { return y.m_display_order.CompareTo(x.m_display_order); });
    }

    /// <summary>
    /// Adds a base rank by type to m_display_order: 110 for types 1, 2 and 20, down to 30 for type
    /// 63, and 70 for unlisted types. Types accepted by ActionCanFreeSpeedUp then get 300 more when
    /// less than the free speed-up time is left. Otherwise they get 200 when in an alliance with
    /// m_total_can_help and m_source_alliance_id both 0. Example: type 3 with a long time left, in
    /// an alliance, with no help yet, gets 100 + 200.
    /// </summary>
    private static void UpdtActionDisplayOrder(ref ActionDetail ad)
    {
        long game_time = TimerManager.GameTime();
        int free_speed_up_time = DataUtil.GetFreeInstantTime();
        if (ad.m_action_type == 1 ||
            ad.m_action_type == 2 ||
            ad.m_action_type == 20)
        {
            ad.m_display_order += 110;
        }
        else if (ad.m_action_type == 3)
        {
            ad.m_display_order += 100;
        }
        else if (ad.m_action_type == 18 ||
            ad.m_action_type == 64)
        {
            ad.m_display_order += 90;
        }
        else if (ad.m_action_type == 73)
        {
            ad.m_display_order += 90;
        }
        else if (ad.m_action_type == 23 ||
            ad.m_action_type == 22)
        {
            ad.m_display_order += 80;
        }
        else if (ad.m_action_type == 21 ||
            ad.m_action_type == 22)
        {
            ad.m_display_order += 60;
        }
        else if (ad.m_action_type == 4 ||
            ad.m_action_type == 5)
        {
            ad.m_display_order += 50;
        }
        else if (ad.m_action_type == 6 ||
            ad.m_action_type == 15)
        {
            ad.m_display_order += 40;
        }
        else if (ad.m_action_type == 63)
        {
            ad.m_display_order += 30;
        }
        else
        {
            ad.m_display_order += 70;
        }
        if (ActionCanFreeSpeedUp(ad.m_action_type))
        {
            // A timer that has already ended leaves a negative remainder, so it also gets the 300
            // boost.
            if (ad.m_time_end - game_time < free_speed_up_time)
            {
                ad.m_display_order += 300;
            }
            else if (ad.m_total_can_help == 0 && AllianceModel.HasJoin() && ad.m_source_alliance_id == 0)
            {
                ad.m_display_order += 200;
            }
        }
    }
    /// <summary>
    /// These are the types UpdtActionDisplayOrder may boost. GetActionButtonType sends the same set
    /// to GetActionType.
    /// </summary>
    public static bool ActionCanFreeSpeedUp(int type)
    {
        bool result = false;
        switch (type)
        {
            case 1:
            case 2:
            case 3:
            case 18:
            case 20:
            case 36:
            case 64:
            case 73:
                result = true;
                break;
            default:
                result = false;
                break;
        }
        return result;
    }

    /// <summary>
    /// Turns one action's JSON into an ActionDetail. basic is a positional array, name_info holds a
    /// source array and a target array, and param is read by a helper chosen by type; map and
    /// can_recall are optional. Invalid JSON returns a detail with INVALID_ACTION_ID, which the
    /// list parsers drop.
    /// </summary>
    public static ActionDetail ParseActionDetail(JSONObject action_json)
    {
        ActionDetail ad;
        ad = new ActionDetail();
        ad.m_action_id = ActionDetail.INVALID_ACTION_ID;

        if (!JSONObject.IsValid(action_json))
        {
            return ad;
        }

        //basic
        JSONObject basic_json = action_json["basic"];
        // basic positions 0 to 13 are: id, source user, source city, source alliance, target user,
        // target city, target alliance, begin, cost, end, type, status, help total and help
        // received. Position 14 is not read. Positions 15 to 18 are main class, icon, server id
        // and category.
        ad.m_action_id = basic_json[0].l;
        ad.m_source_user_id = basic_json[1].l;
        ad.m_source_city_id = (int)basic_json[2].l;
        ad.m_source_crood = CityModel.IdToCoord(ad.m_source_city_id);
        ad.m_source_alliance_id = (int)basic_json[3].l;
        ad.m_target_user_id = basic_json[4].l;
        ad.m_target_city_id = (int)basic_json[5].l;
        ad.m_target_crood = CityModel.IdToCoord(ad.m_target_city_id);
        ad.m_target_alliance_id = (int)basic_json[6].l;
        ad.m_time_begin = basic_json[7].l;
        ad.m_time_cost = basic_json[8].l;
        ad.m_time_end = basic_json[9].l;
        ad.m_action_type = (int)basic_json[10].l;
        ad.m_action_status = (int)basic_json[11].l;
        ad.m_total_can_help = (int)basic_json[12].l;
        ad.m_cur_get_help = (int)basic_json[13].l;
        ad.m_main_class = (int)basic_json[15].l;
        // m_second_class copies the type; the free speed-up, gem speed-up and cancel requests send
        // it as their last key.
        ad.m_second_class = ad.m_action_type;
        ad.m_source_player_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, (int)basic_json[16].l);
        ad.m_svr_id = (int)basic_json[17].l;
        ad.m_action_category = (int)basic_json[18].l;

        // 暂时不需要严格检查客户端和后台的协议一致性
        if (basic_json.list_count > 22)
        {
            // Arrays with more than 22 items also carry source and target sid and kid. Shorter
            // arrays set all four to the player's own kingdom id.
            ad.m_source_sid = (int)basic_json[19].l;
            ad.m_target_sid = (int)basic_json[20].l;
            ad.m_source_kid = (int)basic_json[21].l;
            ad.m_target_kid = (int)basic_json[22].l;
        }
        else
        {
            int kingdom_id = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
            ad.m_source_sid = kingdom_id;
            ad.m_target_sid = kingdom_id;
            ad.m_source_kid = kingdom_id;
            ad.m_target_kid = kingdom_id;
        }


        //name_info
        JSONObject name_json = action_json["name_info"];
        // Each of the source and target arrays holds user name, city name, alliance name and
        // alliance nickname, in that order.
        ad.m_source_user_name = name_json["source"][0].str;
        ad.m_source_city_name = name_json["source"][1].str;
        ad.m_source_alliance_name = name_json["source"][2].str;
        ad.m_source_alliance_nickname = name_json["source"][3].str;
        ad.m_target_user_name = name_json["target"][0].str;
        ad.m_target_city_name = name_json["target"][1].str;
        ad.m_target_alliance_name = name_json["target"][2].str;
        ad.m_target_alliance_nickname = name_json["target"][3].str;

        // Widens the cost to the span from begin to end when that span is longer. Begin 1000, end
        // 1600 and cost 500 give a cost of 600; a shorter span leaves the cost as sent.
        if (ad.m_time_end - ad.m_time_begin > ad.m_time_cost)
        {
            ad.m_time_cost = ad.m_time_end - ad.m_time_begin;
        }

        //param
        JSONObject param_json = action_json["param"];
        // Chooses the param class by type, and callers that cast m_param depend on this mapping.
        // Types with no case keep whatever m_param the constructor set; among them are 36 and 49,
        // which other methods here look up.
        switch (ad.m_action_type)
        {
            case 1:
            case 2:
            case 20:
                ad.m_param = ParseParamBuild(param_json);
                break;
            case 3:
            case 91:
                ad.m_param = ParseParamResearch(param_json);
                break;
            case 90:
                ad.m_param = ParseParamAllianceBuilding(param_json);
                break;
            case 11:
                ad.m_param = ParseParamItem(param_json);
                break;
            case 6:
            case 15:
            case 19:
                ad.m_param = ParseParamHeal(param_json);
                break;
            case 4:
            case 5:
                ad.m_param = ParseParamTrain(param_json);
                break;
            case 63:
                ad.m_param = ParseParamAltarTroop(param_json);
                break;
            case 8:
            case 9:
            case 10:
            case 12:
            case 13:
            case 17:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 31:
            case 35:
            case 37:
            case 38:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 51:
            case 52:
            case 53:
            case 54:
            case 57:
            case 58:
            case 65:
            case 66:
            case 68:
            case 69:
            case 70:
            case 71:
            case 74:
            case 75:
            case 76:
            case 77:
            case 79:
            case 80:
            case 81:
            case 82:
            case 85:
            case 86:
            case 87:
            case 88:
            case 89:
                // March types also get m_march_type. ParseParamMarch receives the detail by ref
                // and writes m_load_total_num onto it.
                ad.m_march_type = ActionTypeToMarchType(ad.m_action_type);
                ActionParamMarch apm = ParseParamMarch(ref ad, action_json, param_json);
                ad.m_param = apm;
                break;
            case 18:
                ad.m_param = ParseParamEquip(param_json);
                break;
            case 73:
                // Type 73 has no params to read, but it still gets a non-null object.
                ad.m_param = new object();
                break;
            case 64:
                ad.m_param = ParseParamSuitEquip(param_json);
                break;
            default:
                break;
        }

        // map carries the source and target city sizes; without it they keep their defaults.
        if (action_json.HasField("map"))
        {
            ad.m_source_city_size = (int)action_json["map"][0].l;
            ad.m_target_city_size = (int)action_json["map"][1].l;
        }

        // can_recall is a 0/1 flag, and any value other than 1 reads as false. Without the field,
        // m_can_recall keeps its default.
        if (action_json.HasField("can_recall"))
        {
            ad.m_can_recall = (action_json["can_recall"].l == 1);
        }

        return ad;
    }
    /// <summary>
    /// Parses one entry of the compact other-alliance index, a positional array. Position 7 fills
    /// both m_target_sid and m_svr_id, position 8 fills both the city id and the coordinate, and
    /// position 10 gives the attacker troop total. Wild type and level come from positions 16 and
    /// 17 only when more than 16 keys exist. m_time_begin and m_time_cost are set only for the
    /// rally types, through ParseAlliancePassivityParamMarch.
    /// </summary>
    public static ActionDetail ParseAlliancePassivityActionDetail(JSONObject action_json)
    {
        ActionDetail ad;
        ad = new ActionDetail();
        ad.m_action_id = ActionDetail.INVALID_ACTION_ID;

        if (!JSONObject.IsValid(action_json))
        {
            return ad;
        }

        ad.m_action_id = action_json[0].l;
        ad.m_action_type = action_json[1].n1;
        ad.m_action_status = action_json[2].n1;
        ad.m_time_end = action_json[3].l;
        ad.m_source_user_name = action_json[4].str;
        ad.m_source_alliance_nickname = action_json[5].str;
        ad.m_source_alliance_name = action_json[6].str;
        ad.m_target_sid = action_json[7].n1;
        ad.m_svr_id = action_json[7].n1;
        ad.m_target_city_id = action_json[8].n1;
        ad.m_target_crood = Util.IntToCoord(action_json[8].n1);
        ad.m_target_user_id = action_json[9].n1;
        long total_troop_num = action_json[10].l;
        ad.m_source_alliance_id = action_json[13].n1;
        JSONObject a10_master_json = action_json[11];

        int target_wild_type = 0;
        int target_wild_level = 0;
        if (action_json.keys_count > 16)
        {
            target_wild_type = action_json[16].n1;
            target_wild_level = action_json[17].n1;
        }
        // Every type is passed to ActionTypeToMarchType, so a type it does not know logs an error
        // and gets 19.
        ad.m_march_type = ActionTypeToMarchType(ad.m_action_type);
        switch (ad.m_action_type)
        {
            case 24:
            case 40:
            case 52:
            case 69:
            case 75:
            case 80:
            case 86:
                // For these types, position 11 holds the rally array. The total from position 10
                // is written after parsing because the helper leaves the attacker as a new, empty
                // ParamRallyWar.
                ActionParamMarch a10_param = ParseAlliancePassivityParamMarch(ref ad, a10_master_json);
                a10_param.m_attacker.m_total_troop_num = total_troop_num;
                ad.m_param = a10_param;
                break;
            default:
                // Other types get a bare march param holding only the attacker troop total and the
                // wild target type and level.
                ad.m_param = new ActionParamMarch() { m_attacker = new ParamRallyWar() { m_total_troop_num = total_troop_num }, m_target_wild_type = target_wild_type, m_target_wild_level = target_wild_level };
                break;
        }
        if (ad.m_time_end - ad.m_time_begin > ad.m_time_cost)
        {
            ad.m_time_cost = ad.m_time_end - ad.m_time_begin;
        }
        return ad;
    }

    /// <summary>
    /// Reads the positional rally array. Positions 0 and 1 are the reinforce limit and count, and
    /// position 10 is the defender troop total. Positions 2, 3 and 6 to 9 go straight onto the
    /// detail through ref: begin, cost, both kingdom ids, target alliance nickname and target user
    /// name. An invalid or empty array returns a fresh param and leaves the detail untouched.
    /// </summary>
    private static ActionParamMarch ParseAlliancePassivityParamMarch(ref ActionDetail ad, JSONObject param_json)
    {
        ActionParamMarch apm;
        apm = new ActionParamMarch();

        if (!JSONObject.IsValid(param_json) || param_json.list_count <= 0)
        {
            return apm;
        }

        ParamRallyWar tPrw;
        tPrw = new ParamRallyWar();
        ParamRallyWar aPrw;
        aPrw = new ParamRallyWar();
        tPrw.m_reinforce_troop_limit = param_json[0].l;
        tPrw.m_reinforce_troop_num = param_json[1].l;
        ad.m_time_begin = param_json[2].l;
        ad.m_time_cost = param_json[3].l;
        apm.m_target_wild_type = param_json[4].n1;
        apm.m_target_wild_level = param_json[5].n1;
        ad.m_source_kid = param_json[6].n1;
        ad.m_target_kid = param_json[7].n1;
        ad.m_target_alliance_nickname = param_json[8].str;
        ad.m_target_user_name = param_json[9].str;
        tPrw.m_total_troop_num = param_json[10].l;
        apm.m_attacker = aPrw;
        apm.m_defender = tPrw;
        return apm;
    }

    /// <summary>
    /// Groups action types into march kinds 0 to 13. For example, 24, 40 and 52 all give 7, while 8
    /// and 35 both give 2. Every type ParseActionDetail parses as a march has a case; any other
    /// type logs an error and returns 19.
    /// </summary>
    private static int ActionTypeToMarchType(int action_type)
    {
        switch (action_type)
        {
            case 12:
            case 39:
            case 43:
            case 51:
            case 57:
            case 58:
            case 68:
            case 74:
            case 79:
            case 85:
                return 0;
            case 10:
                return 1;
            case 13:
            case 89:
                return 4;
            case 8:
                return 2;
            case 35:
                return 2;
            case 9:
                return 3;
            case 22:
                return 5;
            case 23:
                return 6;
            case 24:
            case 40:
            case 52:
            case 65:
            case 69:
            case 75:
            case 80:
            case 86:
                return 7;
            case 25:
            case 41:
            case 53:
            case 66:
            case 70:
            case 76:
            case 81:
            case 87:
                return 8;
            case 26:
            case 42:
            case 54:
            case 71:
            case 77:
            case 82:
            case 88:
                return 9;
            case 31:
                return 10;
            case 38:
                return 11;
            case 37:
                return 12;
            case 17:
                return 13;
            default:
                Debug.LogError("Cann't translate!");
                return 19;
        }
    }
    /// <summary>
    /// Reads the place id, building id and target level from the named fields pos, id and
    /// target_lv.
    /// </summary>
    private static ActionParamBuild ParseParamBuild(JSONObject param_json)
    {
        ActionParamBuild ap_build = new ActionParamBuild();
        ap_build.m_place_id = (int)param_json["pos"].l;
        ap_build.m_id = (int)param_json["id"].l;
        ap_build.m_target_level = (int)param_json["target_lv"].l;
        return ap_build;
    }

    /// <summary>
    /// Keeps only id and target level; ParseActionDetail uses it for types 3 and 91.
    /// </summary>
    private static ActionParamResearch ParseParamResearch(JSONObject param_json)
    {
        ActionParamResearch ap_build = new ActionParamResearch();
        ap_build.m_id = (int)param_json["id"].l;
        ap_build.m_target_level = (int)param_json["target_lv"].l;
        return ap_build;
    }

    /// <summary>
    /// Reads the type 90 param: building id, target level, position, and the uid and uname fields.
    /// </summary>
    private static ActionParamAllianceBuilding ParseParamAllianceBuilding(JSONObject param_json)
    {
        ActionParamAllianceBuilding ap_build = new ActionParamAllianceBuilding();
        ap_build.m_building_id = (int)param_json["building_id"].l;
        ap_build.m_target_level = (int)param_json["target_lv"].l;
        ap_build.m_pos = (int)param_json["pos"].l;
        ap_build.m_uid = (int)param_json["uid"].l;
        ap_build.m_uname = param_json["uname"].str;
        return ap_build;
    }

    /// <summary>
    /// ParseActionDetail sends types 4 and 5 here; only id and num are read.
    /// </summary>
    private static ActionParamTroop ParseParamTrain(JSONObject param_json)
    {
        ActionParamTroop ap_troop = new ActionParamTroop();
        ap_troop.m_id = (int)param_json["id"].l;
        ap_troop.m_num = (int)param_json["num"].l;
        return ap_troop;
    }

    /// <summary>
    /// ParseActionDetail sends types 6, 15 and 19 here; this reads the same id and num fields as
    /// ParseParamTrain.
    /// </summary>
    private static ActionParamTroop ParseParamHeal(JSONObject param_json)
    {
        ActionParamTroop ap_troop = new ActionParamTroop();
        ap_troop.m_id = (int)param_json["id"].l;
        ap_troop.m_num = (int)param_json["num"].l;
        return ap_troop;
    }

    /// <summary>
    /// Reads the type 11 param from buffer_id, buffer_num, buffer_time and item_id.
    /// GetItemActionByBuffId and CheckActionChanged match on the buff id, and
    /// GetItemActionByItemFunc and GetItemActionByItemId match on the item id.
    /// </summary>
    private static ActionParamItem ParseParamItem(JSONObject param_json)
    {
        ActionParamItem ap_item = new ActionParamItem();
        ap_item.m_buff_id = (int)param_json["buffer_id"].l;
        ap_item.m_effect_num = (int)param_json["buffer_num"].l;
        ap_item.m_effect_time = (int)param_json["buffer_time"].l;
        ap_item.m_id = (int)param_json["item_id"].l;

        return ap_item;
    }

    /// <summary>
    /// m_num is not sent by the server; ReviveModel counts it from the parsed dead-troop list, and
    /// GetActionDesc shows it for type 63.
    /// </summary>
    private static ActionParamAltarRevive ParseParamAltarTroop(JSONObject param_json)
    {
        ActionParamAltarRevive ap_troop;
        ap_troop = new ActionParamAltarRevive();
        ap_troop.m_day_id = param_json["day_id"].l;
        ap_troop.m_expire_time = param_json["expire_time"].l;
        ap_troop.m_dead_troop_list = ReviveModel.ParseReviveTroopBriefList(param_json["dead_troop"]);
        ap_troop.m_num = ReviveModel.GetTroopDeadNum(ap_troop.m_dead_troop_list);
        return ap_troop;
    }

    /// <summary>
    /// Builds the march param from param_json, plus the rally blocks at the top level of
    /// action_json, and writes m_load_total_num onto the detail. Scout level, load time and both
    /// load rates become 0 when absent, and force and troop count start at 0. Gem, side, wild
    /// target and the captured-dragon fields keep the param's defaults when absent.
    /// </summary>
    private static ActionParamMarch ParseParamMarch(ref ActionDetail ad, JSONObject action_json, JSONObject param_json)
    {
        ActionParamMarch ap_march;
        ap_march = new ActionParamMarch();
        ap_march.m_total_force = 0;
        ap_march.m_troop_list = DataUtil.ParseTroopList(param_json["troop"]);
        ap_march.m_buff_list = DataUtil.ParseBuffList(param_json["battle_buff"]);
        ap_march.m_resource_list = DataUtil.ParseResourceList(param_json["resource"]);
        ap_march.m_total_num = 0;
        if (param_json.HasField("gem"))
        {
            ap_march.m_gem = param_json["gem"].n1;
        }
        if (param_json.HasField("scout_level"))
        {
            ap_march.m_socut_level = (int)param_json["scout_level"].l;
        }
        else
        {
            ap_march.m_socut_level = 0;
        }
        // ParseKnight and ParseDragon fill the param's knight and dragon through ref and report
        // whether one was present.
        ap_march.m_has_knight = DataUtil.ParseKnight(ref ap_march.m_knight, param_json["knight"]);
        ap_march.m_has_dragon = DataUtil.ParseDragon(ref ap_march.m_dragon, param_json["dragon"]);
        if (param_json.HasField("load_time"))
        {
            ap_march.m_load_time = (int)param_json["load_time"].l;
        }
        else
        {
            ap_march.m_load_time = 0;
        }
        if (param_json.HasField("load_rate"))
        {
            ap_march.m_load_rate = (int)param_json["load_rate"].l;
        }
        else
        {
            ap_march.m_load_rate = 0;
        }
        if (param_json.HasField("new_load_rate"))
        {
            ap_march.m_new_load_rate = param_json["new_load_rate"].l;
        }
        else
        {
            ap_march.m_new_load_rate = 0;
        }
        if (param_json.HasField("target_wild_type"))
        {
            ap_march.m_target_wild_type = (int)param_json["target_wild_type"].l;
        }
        if (param_json.HasField("target_wild_lv"))
        {
            ap_march.m_target_wild_level = param_json["target_wild_lv"].n1;
        }
        if (param_json.HasField("side"))
        {
            ap_march.m_side = (int)param_json["side"].n;
        }
        if (param_json.HasField("force"))
        {
            ap_march.m_total_force = param_json["force"].l;
        }
        if (param_json.HasField("troop_num"))
        {
            ap_march.m_total_num = param_json["troop_num"].l;
        }
        if (param_json.HasField("captured_dragon"))
        {
            ap_march.m_has_captured_dragon = (param_json["captured_dragon"].l == 1);
        }
        // Type 37 always counts as carrying a captured dragon; because this runs after the field
        // is read, it overrides a 0 sent by the server.
        if (ad.m_action_type == 37)
        {
            ap_march.m_has_captured_dragon = true;
        }
        if (param_json.HasField("captured_dragon_image"))
        {
            ap_march.m_captured_dragon_skin_id = param_json["captured_dragon_image"].n1;
        }
        if (param_json.HasField("march_image"))
        {
            ap_march.m_march_line_theme = param_json["march_image"].n1;
        }
        if (param_json.HasField("has_win"))
        {
            ap_march.m_source_has_win = (param_json["has_win"].l == 1);
        }
        ap_march.m_road_list = new List<MarchRoad>();
        if (param_json.HasField("road_list"))
        {
            // road_list arrives as a string that holds JSON, so it is parsed a second time. Each
            // road is an array of x, y and type.
            JSONObject roadList = new JSONObject(param_json["road_list"].str);
            for (int i = 0, iMax = roadList.list_count; i < iMax; i++)
            {
                JSONObject road = roadList[i];
                MarchRoad mr;
                mr = new MarchRoad();
                mr.m_x = road[0].n;
                mr.m_y = road[1].n;
                mr.m_type = road[2].n1;
                ap_march.m_road_list.Add(mr);
            }
        }
        // The attacker's slots are judged full using the march's own troop count as well; the
        // defender's slots use 0 (see ParseParamRallyWar).
        if (action_json.HasField("rally_attacker"))
        {
            ap_march.m_attacker = ParseParamRallyWar(action_json["rally_attacker"], ap_march.m_total_num);
            ap_march.m_attacker.m_troop_list = DataUtil.ParseTroopList(action_json["rally_attacker"]["total_troop"]);
        }
        if (action_json.HasField("rally_defender"))
        {
            ap_march.m_defender = ParseParamRallyWar(action_json["rally_defender"], 0);
            ap_march.m_defender.m_troop_list = DataUtil.ParseTroopList(action_json["rally_defender"]["total_troop"]);
        }
        // The resources and gems held at the start form the base of the carried load.
        long initial_res = 0;
        for (int i = 0; i < ap_march.m_resource_list.Count; ++i)
        {
            initial_res += ap_march.m_resource_list[i].m_own;
        }
        initial_res += ap_march.m_gem;
        // For type 89 the total is load_rate times the whole span from begin to end. For other
        // types it is new_load_rate times load_time / 3600000, plus the base, floored. Example:
        // rate 36000, load_time 3600000 and base 500 give 36500. GetCurLoadingRes applies the same
        // formulas to the elapsed time.
        if (ad.m_action_type == 89)
        {
            long load_rate = ap_march.m_load_rate;
            long spend_time = ad.m_time_end - ad.m_time_begin;
            ad.m_load_total_num = (int)(load_rate * spend_time);
        }
        else
        {
            ad.m_load_total_num = Mathf.FloorToInt(ap_march.m_new_load_rate * ap_march.m_load_time / 3600000f + (int)initial_res);
        }
        ap_march.m_has_attack_result = false;
        ap_march.m_dragon_attack_reward_list = new List<DragonAttackReward>();
        // The attack result is filled only in status 1. Without a valid dragon_attack block the
        // march is still flagged as having a result, with zero values and no rewards.
        if (ad.m_action_status == 1)
        {
            JSONObject attack_result_json = param_json["dragon_attack"];
            if (JSONObject.IsValid(attack_result_json))
            {
                ap_march.m_has_attack_result = true;
                ap_march.m_additional_attack_type = attack_result_json[0].n1;
                ap_march.m_has_monster_dead = (attack_result_json[1].l == 1);
                ap_march.m_target_blood_cost = attack_result_json[2].l;
                ap_march.m_dragon_get_exp = attack_result_json[3].n1;
                List<Reward> reward_list = DataUtil.ParseRewardList(attack_result_json[4]);
                for (int i = 0; i < reward_list.Count; ++i)
                {
                    DragonAttackReward dar;
                    dar = new DragonAttackReward();
                    dar.m_reward = reward_list[i];
                    // Position 5 holds one special flag per reward. Rewards past its end, or all
                    // rewards when position 5 is invalid, are not special.
                    if (JSONObject.IsValid(attack_result_json[5]) && attack_result_json[5].list_count > i)
                    {
                        dar.m_is_special = attack_result_json[5][i].n1 > 0;
                    }
                    else
                    {
                        dar.m_is_special = false;
                    }
                    ap_march.m_dragon_attack_reward_list.Add(dar);
                }
                // A dragon level-up is checked only for the current user's own marches; for
                // everyone else the flag stays false.
                if (ad.m_source_user_id == UserData.GetUserId())
                {
                    ap_march.m_has_dragon_level_up = DragonModel.CanLevelUp();
                }
                else
                {
                    ap_march.m_has_dragon_level_up = false;
                }
            }
            else
            {
                ap_march.m_has_attack_result = true;
                ap_march.m_additional_attack_type = 0;
                ap_march.m_has_monster_dead = false;
                ap_march.m_target_blood_cost = 0;
                ap_march.m_dragon_get_exp = 0;
                ap_march.m_has_dragon_level_up = false;
            }
        }

        if (param_json.HasField("target_sec_type"))
        {
            ap_march.m_target_sec_type = (int)param_json["target_sec_type"].l;
        }
        return ap_march;
    }

    /// <summary>
    /// Fills the rally totals and builds one slot per TYPE_RALLY_WAR_SLOT_MAX. A slot present in
    /// the JSON is occupied when its action id is above 0; slots beyond the JSON are locked. When
    /// reinforcements plus total_num reach the limit, every slot that is not occupied becomes full.
    /// Example: limit 1000, reinforce 600 and total 400 give 1000 &gt;= 1000, so the waiting, short
    /// and locked slots all show full.
    /// </summary>
    private static ParamRallyWar ParseParamRallyWar(JSONObject param_json, long total_num = 0)
    {
        ParamRallyWar prw = new ParamRallyWar(false);
        prw.m_reinforce_troop_num = param_json["reinforce_troop_num"].l;
        prw.m_reinforce_troop_force = param_json["reinforce_troop_force"].l;
        prw.m_total_troop_num = param_json["total_troop_num"].l;
        prw.m_total_troop_force = param_json["total_troop_force"].l;
        if (param_json.HasField("reinforce_troop_limit"))
        {
            // Without reinforce_troop_limit, the limit keeps the value ParamRallyWar(false) gives
            // it.
            prw.m_reinforce_troop_limit = param_json["reinforce_troop_limit"].l;
        }
        JSONObject slotListJson = param_json["slot"];
        for (int i = 0; i < GameData.GetBasicFactor(BasicFactor.TYPE_RALLY_WAR_SLOT_MAX); ++i)
        {
            RallyWarSlot rws = new RallyWarSlot();
            if (i < slotListJson.list_count)
            {
                JSONObject slot = slotListJson[i];
                rws.m_uid = slot[0].l;
                rws.m_action_id = slot[1].l;
                rws.m_uname = slot[2].str;
                if (rws.m_action_id > 0)
                {
                    rws.m_status = RallyWarSlot.SLOT_OCCUPIED;
                    rws.m_display_order = RallyWarSlot.DISPLAY_ORDER_NORMAL;
                }
                else
                {
                    // A slot with no action is short when its uid is 0 and waiting otherwise. Its
                    // display order is SELF for the current user, OTHER for another uid above 0,
                    // and WAITING otherwise.
                    rws.m_status = rws.m_uid == 0 ? RallyWarSlot.SLOT_SHORT : RallyWarSlot.SLOT_WAITING;
                    if (rws.m_uid == UserData.GetUserId())
                    {
                        rws.m_display_order = RallyWarSlot.DISPLAY_ORDER_SELF;
                    }
                    else if (rws.m_uid > 0)
                    {
                        rws.m_display_order = RallyWarSlot.DISPLAY_ORDER_OTHER;
                    }
                    else
                    {
                        rws.m_display_order = RallyWarSlot.DISPLAY_ORDER_WAITING;
                    }
                }
            }
            else
            {
                rws.m_status = RallyWarSlot.SLOT_LOCKED;
                rws.m_display_order = RallyWarSlot.DISPLAY_ORDER_LOCKED;
            }
            if (prw.m_reinforce_troop_num + total_num >= prw.m_reinforce_troop_limit && rws.m_status != RallyWarSlot.SLOT_OCCUPIED)
            {
                rws.m_status = RallyWarSlot.SLOT_FULL;
                rws.m_display_order = RallyWarSlot.DISPLAY_ORDER_FULL;
            }
            prw.m_slot_list.Add(rws);
        }
        return prw;
    }

    /// <summary>
    /// An action is invalid when no relation holds its id or its end time is already before the
    /// current game time. An action ending exactly now still counts as valid.
    /// </summary>
    public static bool ActionIsInvalid(long action_id)
    {
        ActionDetail action = GetActionDetail(action_id, ActionType.ACTION_RELATION_TYPE_ALL);
        if (action.m_action_id == ActionDetail.INVALID_ACTION_ID ||
            action.m_time_end < TimerManager.GameTime())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads new_action_id from UserData's JSON. On success it also resets the svr_compute_res
    /// table to an empty object and clears its local list before returning the id. Without the
    /// field it returns 0 and leaves the table alone.
    /// </summary>
    public static long GetNewActionId()
    {
        JSONObject new_action_id_json = UserData.GetNewActionIdJson();
        if (JSONObject.IsValid(new_action_id_json) && new_action_id_json.HasField("new_action_id"))
        {
            var new_action_id = new_action_id_json["new_action_id"].l;
            DataManager.SetTable("svr_compute_res", new JSONObject(JSONObject.Type.OBJECT));
            DataManager.ClearLocalTableTotalList("svr_compute_res");
            return new_action_id;
        }
        return 0;
    }

    private static ActionParamEquip ParseParamEquip(JSONObject param_json)
    {
        ActionParamEquip ap_equip;
        ap_equip = new ActionParamEquip();
        ap_equip.m_svr_id = param_json["id"].l;
        ap_equip.m_game_id = (int)param_json["eid"].l;
        ap_equip.m_material_list = param_json["material"].str;
        ap_equip.m_soul_id = (int)param_json["soul"].l;
        ap_equip.m_parts_list = param_json["part"].str;
        ap_equip.m_is_mystery = (int)param_json["is_mistery"].l > 0;

        ap_equip.m_mat_list = new List<Matter>();

        // material is a string of ids separated by ':'. "3:7" looks up GetMatterById(0, 3) and
        // then (0, 7). An entry that is not a number, including an empty string, is looked up as
        // id 0, because int.TryParse leaves 0 on failure.
        string[] str_arr = ap_equip.m_material_list.Split(':');

        foreach (string mat in str_arr)
        {
            int mat_id;
            int.TryParse(mat, out mat_id);
            Matter current = MatterModel.GetMatterById(0, mat_id);
            ap_equip.m_mat_list.Add(current);
        }

        return ap_equip;
    }

    /// <summary>
    /// Keeps only the suit id, which EquipmentModel maps from the theme id sent as suit_id.
    /// </summary>
    private static ActionParamEquip ParseParamSuitEquip(JSONObject param_json)
    {
        ActionParamEquip ap_equip;
        ap_equip = new ActionParamEquip();
        ap_equip.m_suit_id = EquipmentModel.GetSuitIdByThemeId(param_json["suit_id"].n1);
        return ap_equip;
    }

    /// <summary>
    /// Builds the free_speed_up request: key0 is the action id, and key1 is its m_second_class, or
    /// -1 when no relation holds the id.
    /// </summary>
    public static MdNetParam RequestFreeSpeedUp(long action_id)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "free_speed_up", 0);
        param.AddParam("key0", action_id);
        int second_class = -1;
        ActionDetail action = ActionModel.GetActionDetail(action_id);
        if (action.m_action_id != ActionDetail.INVALID_ACTION_ID)
        {
            second_class = action.m_second_class;
        }
        param.AddParam("key1", second_class);
        return param;
    }

    /// <summary>
    /// gem_speed_up sends the id and the gem cost, then as key2 the action's m_second_class, or -1
    /// when the id is not found.
    /// </summary>
    public static MdNetParam RequestGemSpeedUp(long id, int gem_cost)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "gem_speed_up", 0);
        param.AddParam("key0", id);
        param.AddParam("key1", gem_cost);
        int action_type = -1;
        ActionDetail action = ActionModel.GetActionDetail(id);
        if (action.m_action_id != ActionDetail.INVALID_ACTION_ID)
        {
            action_type = action.m_second_class;
        }
        param.AddParam("key2", action_type);
        return param;
    }

    /// <summary>
    /// The reinforce speed-up builders only pack their arguments and never look up the action. This
    /// one sends the rally id as key1, followed by the item and the gem cost.
    /// </summary>
    public static MdNetParam RequestReinforceSpeedUp(long id, long rallywar_id, int item_id, int gem_cost = 0)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "reinforce_speedup", 0);
        param.AddParam("key0", id);
        param.AddParam("key1", rallywar_id);
        param.AddParam("key2", item_id);
        param.AddParam("key3", gem_cost);
        return param;
    }

    /// <summary>
    /// The remaining reinforce speed-up builders send the id, the item and the gem cost, and differ
    /// only in command name. The iron throne and capital builders both use base_reinforce_speedup.
    /// </summary>
    public static MdNetParam RequestThroneReinforceSpeedUp(long id, int item_id, int gem_cost = 0)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "throne_reinforce_speedup", 0);
        param.AddParam("key0", id);
        param.AddParam("key1", item_id);
        param.AddParam("key2", gem_cost);
        return param;
    }

    public static MdNetParam RequestSuperThroneReinforceSpeedUp(long id, int item_id, int gem_cost = 0)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "super_throne_reinforce_speedup", 0);
        param.AddParam("key0", id);
        param.AddParam("key1", item_id);
        param.AddParam("key2", gem_cost);
        return param;
    }

    public static MdNetParam RequestIronThroneReinforceSpeedUp(long id, int item_id, int gem_cost = 0)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "base_reinforce_speedup", 0);
        param.AddParam("key0", id);
        param.AddParam("key1", item_id);
        param.AddParam("key2", gem_cost);
        return param;
    }

    public static MdNetParam RequestCapitalReinforceSpeedUp(long id, int item_id, int gem_cost = 0)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "base_reinforce_speedup", 0);
        param.AddParam("key0", id);
        param.AddParam("key1", item_id);
        param.AddParam("key2", gem_cost);
        return param;
    }

    public static MdNetParam RequestFortressReinforceSpeedUp(long id, int item_id, int gem_cost = 0)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "fortress_reinforce_speedup", 0);
        param.AddParam("key0", id);
        param.AddParam("key1", item_id);
        param.AddParam("key2", gem_cost);
        return param;
    }

    public static MdNetParam RequestActionInfo(long id)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "action_info_get", 0);
        param.AddParam("key0", id);
        return param;
    }

    /// <summary>
    /// action_cancel sends the id and the action's m_second_class, or -1 when no relation holds the
    /// id.
    /// </summary>
    public static MdNetParam RequestCancel(long id)
    {
        MdNetParam param;
        param = new MdNetParam(Const.s_server_url, "action_cancel", 0);
        param.AddParam("key0", id);

        int second_class = -1;
        ActionDetail action = ActionModel.GetActionDetail(id);
        if (action.m_action_id != ActionDetail.INVALID_ACTION_ID)
        {
            second_class = action.m_second_class;
        }
        param.AddParam("key1", second_class);
        return param;
    }

    /// <summary>
    /// Looks the id up in the own list only and picks the recall command by its type. Each listed
    /// type gets a dedicated command carrying only the id. item_id, price and is_king_dismiss are
    /// sent only by the generic action_recall at the end.
    /// </summary>
    public static MdNetParam RequestReCall(long id, int item_id = -1, int price = 0, int is_king_dismiss = 0)
    {
        ActionDetail ad = ActionModel.GetActionDetail(id, ActionType.ACTION_RELATION_TYPE_SELF);
        if (ad.m_action_type == 53)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "super_throne_recall_reinforce", 0);
            param.AddParam("key0", id);
            return param;
        }
        if (ad.m_action_type == 41)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "throne_recall_reinforce", 0);
            param.AddParam("key0", id);
            return param;
        }
        if (ad.m_action_type == 70)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "fortress_recall_reinforce", 0);
            param.AddParam("key0", id);
            return param;
        }
        if (ad.m_action_type == 54)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "super_throne_recall_knight_dragon", 0);
            param.AddParam("key0", id);
            return param;
        }
        if (ad.m_action_type == 42)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "throne_recall_knight_dragon", 0);
            param.AddParam("key0", id);
            return param;
        }
        if (ad.m_action_type == 71)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "fortress_recall_knight_dragon", 0);
            param.AddParam("key0", id);
            return param;
        }
        // Types 82, 77 and 88 share recall_knight_dragon, and types 81, 76 and 87 share
        // recall_reinforce, each with key0 alone.
        if (ad.m_action_type == 82)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "recall_knight_dragon", 0);
            param.AddParam("key0", id);
            return param;
        }
        if (ad.m_action_type == 77)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "recall_knight_dragon", 0);
            param.AddParam("key0", id);
            return param;
        }
        if (ad.m_action_type == 81 || ad.m_action_type == 76)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "recall_reinforce", 0);
            param.AddParam("key0", id);
            return param;
        }
        if (ad.m_action_type == 87)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "recall_reinforce", 0);
            param.AddParam("key0", id);
            return param;
        }
        if (ad.m_action_type == 88)
        {
            MdNetParam param = new MdNetParam(Const.s_server_url, "recall_knight_dragon", 0);
            param.AddParam("key0", id);
            return param;
        }
        // Every other type falls through to action_recall, which carries the item, the price and
        // the dismiss flag.
        MdNetParam param1 = new MdNetParam(Const.s_server_url, "action_recall", 0);
        param1.AddParam("key0", id);
        param1.AddParam("key1", item_id);
        param1.AddParam("key2", price);
        param1.AddParam("key3", is_king_dismiss);
        return param1;
    }

    /// <summary>
    /// True when the own list holds at least one action of the given type; the default argument
    /// checks type 0.
    /// </summary>
    public static bool HasAction(int action_type = 0)
    {
        List<ActionDetail> action_list = GetActionDetailList(action_type, ActionType.ACTION_RELATION_TYPE_SELF);
        return action_list.Count >= 1;
    }

    /*
     * 获取正在行进的相应buff的道具行动
     */
    public static ActionDetail GetItemActionByBuffId(int buff_id)
    {
        // Returns the first own type 11 action whose item buff id equals buff_id. For BUFF_SLOT it
        // returns the first own type 49 action, whose m_param ParseActionDetail does not fill. No
        // match returns the INVALID_ACTION_ID marker.
        ActionDetail result;
        result = new ActionDetail();
        result.m_action_id = ActionDetail.INVALID_ACTION_ID;

        List<ActionDetail> action_list = new List<ActionDetail>();

        if (buff_id != ItemFunction.BUFF_SLOT)
        {
            action_list = GetActionDetailList(11, ActionType.ACTION_RELATION_TYPE_SELF);

            for (int i = 0; i < action_list.Count; i++)
            {
                ActionParamItem api = (ActionParamItem)action_list[i].m_param;
                if (api.m_buff_id == buff_id)
                {
                    return action_list[i];
                }
            }
        }
        else // 倒计时是特殊情况，不存在buff_id
        {
            action_list = GetActionDetailList(49, ActionType.ACTION_RELATION_TYPE_SELF);
            if (action_list.Count > 0)
            {
                return action_list[0];
            }
        }

        return result;
    }

    /*
     * 检查交战计时器是否正在激活
     */
    public static bool CountDownBuffActive()
    {
        // Active only while the first own type 49 action, in display order, still has time left.
        // Any later type 49 entries are not checked.
        List<ActionDetail> action_list = GetActionDetailList(49, ActionType.ACTION_RELATION_TYPE_SELF);

        if (action_list.Count > 0)
        {
            if (TimerManager.GameTime() < action_list[0].m_time_end)
            {
                return true;
            }
        }
        return false;
    }

    /*
     * 获取正在行进的相应功能的道具action
     */
    public static ActionDetail GetItemActionByItemFunc(int item_func)
    {
        // Returns the first own type 11 action whose item, as looked up by ItemModel, has the
        // given function type. Actions with item id 0 are skipped without a lookup.
        ActionDetail result;
        result = new ActionDetail();
        result.m_action_id = ActionDetail.INVALID_ACTION_ID;

        List<ActionDetail> action_list = new List<ActionDetail>();

        action_list = GetActionDetailList(11, ActionType.ACTION_RELATION_TYPE_SELF);

        for (int i = 0; i < action_list.Count; i++)
        {
            ActionParamItem api = (ActionParamItem)action_list[i].m_param;
            if (api.m_id != 0)
            {
                Item item = ItemModel.GetItemById(api.m_id);
                if (item.m_function_type == item_func)
                {
                    return action_list[i];
                }
            }
        }

        return result;
    }
    /*
    * 获取正在行进的相应道具Id的道具action
    */
    public static ActionDetail GetItemActionByItemId(int item_id)
    {
        // Returns the first own type 11 action with this item id. Because actions with item id 0
        // are skipped, an argument of 0 never matches.
        ActionDetail result;
        result = new ActionDetail();
        result.m_action_id = ActionDetail.INVALID_ACTION_ID;

        List<ActionDetail> action_list = new List<ActionDetail>();

        action_list = GetActionDetailList(11, ActionType.ACTION_RELATION_TYPE_SELF);

        for (int i = 0; i < action_list.Count; i++)
        {
            ActionParamItem api = (ActionParamItem)action_list[i].m_param;
            if (api.m_id != 0)
            {
                if (api.m_id == item_id)
                {
                    return action_list[i];
                }
            }
        }

        return result;
    }

    /// <summary>
    /// True when an own type 18 action uses bag slot bag_idx, matched against the equip param's
    /// m_game_id.
    /// </summary>
    public static bool IsBagEquipSmelting(int bag_idx)
    {
        List<ActionDetail> action_list = GetActionDetailList(18, ActionType.ACTION_RELATION_TYPE_SELF);
        for (int i = 0; i < action_list.Count; ++i)
        {
            ActionParamEquip ap_equip = (ActionParamEquip)action_list[i].m_param;
            if (ap_equip.m_game_id == bag_idx)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the one-line text shown for an action. Types 1 to 6, 15, 18 to 20, 36, 63, 64, 73 and
    /// 90 are matched by type whatever their status. All other types are matched by status, and in
    /// status 0 by type. Arguments are joined with '&amp;' for DocmData.GetEscLabel: level 5 and a
    /// name give "5&amp;name". Anything unmatched keeps the placeholder text.
    /// </summary>
    public static string GetActionDesc(ActionDetail action)
    {
        string str = "Action....";
        DocmBaseData.Building building;
        building = new DocmBaseData.Building();

        if (action.m_action_type == 1)
        {
            ActionParamBuild ap_build = (ActionParamBuild)action.m_param;
            string name;
            // When the building is unknown, its id as text stands in for the name.
            if (!DocmData.TryBuildingById(ap_build.m_id, ref building))
            {
                building.name = ap_build.m_id.ToString();
            }
            name = building.name;
            str = DocmData.GetEscLabel(10026, ap_build.m_target_level + "&" + name);
        }
        else if (action.m_action_type == 36)
        {
            str = DocmData.GetLabel(10106);
        }
        else if (action.m_action_type == 2)
        {
            ActionParamBuild ap_build = (ActionParamBuild)action.m_param;
            string name;
            if (!DocmData.TryBuildingById(ap_build.m_id, ref building))
            {
                building.name = ap_build.m_id.ToString();
            }
            name = building.name;
            str = DocmData.GetEscLabel(10027, ap_build.m_target_level + "&" + name);
        }
        else if (action.m_action_type == 20)
        {
            ActionParamBuild ap_build = (ActionParamBuild)action.m_param;
            string name;
            if (!DocmData.TryBuildingById(ap_build.m_id, ref building))
            {
                building.name = ap_build.m_id.ToString();
            }
            name = building.name;
            str = DocmData.GetEscLabel(10065, name);
        }
        else if (action.m_action_type == 3)
        {
            ActionParamResearch ap_build = (ActionParamResearch)action.m_param;
            DocmBaseData.Research research;
            research = new DocmBaseData.Research();
            string name;
            if (!DocmData.TryGetResearchById(ap_build.m_id, ref research))
            {
                // An unknown research gets an empty name rather than its id.
                research.name = string.Empty;
            }
            name = research.name;
            str = DocmData.GetEscLabel(10048, ap_build.m_target_level + "&" + name);
        }
        else if (action.m_action_type == 90)
        {
            ActionParamAllianceBuilding ap_build = (ActionParamAllianceBuilding)action.m_param;
            DocmBaseData.AllianceBuilding allibuilding;
            allibuilding = new DocmBaseData.AllianceBuilding();
            string name;
            if (!DocmData.TryAllianceBuildingById(ap_build.m_building_id, ref allibuilding))
            {
                // An unknown alliance building gets a text holding its building id as the name.
                allibuilding.name = "alliance building = " + ap_build.m_building_id;
            }
            name = allibuilding.name;
            str = DocmData.GetEscLabel(10048, ap_build.m_target_level + "&" + name);
        }
        else if (action.m_action_type == 18)
        {
            ActionParamEquip ap_equip = (ActionParamEquip)action.m_param;
            string name = string.Empty;
            DocmBaseData.Equipment eq;
            eq = new DocmBaseData.Equipment();
            if (DocmData.TryEquipmentById(ap_equip.m_game_id, ref eq))
            {
                name = eq.name;
            }
            str = DocmData.GetEscLabel(10056, name);
        }
        else if (action.m_action_type == 64)
        {
            ActionParamEquip ap_equip = (ActionParamEquip)action.m_param;
            string name = DocmData.GetEquipmentSetNameById(ap_equip.m_suit_id);
            str = DocmData.GetEscLabel(10056, name);
        }
        else if (action.m_action_type == 73)
        {
            str = DocmData.GetLabel(10119);
        }
        else if (action.m_action_type == 4)
        {
            ActionParamTroop ap_troop = (ActionParamTroop)action.m_param;
            DocmBaseData.Troop troop;
            troop = new DocmBaseData.Troop();
            if (!DocmData.TryGetTroopById(ap_troop.m_id, ref troop))
            {
                troop.name = ap_troop.m_id.ToString();
            }
            str = DocmData.GetEscLabel(10028, Util.LongValueToCommaString(ap_troop.m_num) + "&" + troop.name);
        }
        else if (action.m_action_type == 5)
        {
            ActionParamTroop ap_troop = (ActionParamTroop)action.m_param;
            DocmBaseData.Fort fort;
            fort = new DocmBaseData.Fort();
            if (!DocmData.TryFortById(ap_troop.m_id, ref fort))
            {
                fort.name = ap_troop.m_id.ToString();
            }
            str = DocmData.GetEscLabel(10107, Util.LongValueToCommaString(ap_troop.m_num) + "&" + fort.name);
        }
        else if (action.m_action_type == 19)
        {
            ActionParamTroop ap_troop = (ActionParamTroop)action.m_param;
            DocmBaseData.Fort fort;
            fort = new DocmBaseData.Fort();
            if (!DocmData.TryFortById(ap_troop.m_id, ref fort))
            {
                fort.name = ap_troop.m_id.ToString();
            }
            str = DocmData.GetEscLabel(10108, Util.LongValueToCommaString(ap_troop.m_num) + "&" + fort.name);
        }
        else if (action.m_action_type == 6)
        {
            ActionParamTroop ap_troop = (ActionParamTroop)action.m_param;
            DocmBaseData.Troop troop;
            troop = new DocmBaseData.Troop();
            if (!DocmData.TryGetTroopById(ap_troop.m_id, ref troop))
            {
                troop.name = ap_troop.m_id.ToString();
            }
            str = DocmData.GetEscLabel(10029, Util.LongValueToCommaString(ap_troop.m_num) + "&" + troop.name);
        }
        else if (action.m_action_type == 15)
        {
            ActionParamTroop ap_troop = (ActionParamTroop)action.m_param;
            DocmBaseData.Troop troop;
            troop = new DocmBaseData.Troop();
            if (!DocmData.TryGetTroopById(ap_troop.m_id, ref troop))
            {
                troop.name = ap_troop.m_id.ToString();
            }
            str = DocmData.GetEscLabel(10118, Util.LongValueToCommaString(ap_troop.m_num) + "&" + troop.name);
        }
        else if (action.m_action_type == 63)
        {
            ActionParamAltarRevive ap_troop = (ActionParamAltarRevive)action.m_param;
            str = DocmData.GetEscLabel(21076, Util.LongValueToCommaString(ap_troop.m_num));
        }
        else if (action.m_action_status == 0)
        {
            // Status 0 picks a label by type and passes the target x and y. Types with no case
            // here, such as 31, 37 and 38, keep the placeholder.
            switch (action.m_action_type)
            {
                case 70:
                case 76:
                case 81:
                case 87:
                case 9:
                case 53:
                case 41:
                    str = DocmData.GetEscLabel(10036, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 17:
                    str = DocmData.GetEscLabel(10115, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 68:
                case 74:
                case 79:
                case 85:
                case 12:
                case 51:
                case 57:
                case 58:
                case 39:
                case 43:
                    str = DocmData.GetEscLabel(10033, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 89:
                case 13:
                    str = DocmData.GetEscLabel(10032, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 10:
                    str = DocmData.GetEscLabel(10031, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 8:
                    str = DocmData.GetEscLabel(10035, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 35:
                    str = DocmData.GetEscLabel(10035, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 65:
                case 69:
                case 75:
                case 80:
                case 86:
                case 52:
                case 24:
                case 40:
                    str = DocmData.GetEscLabel(10067, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 66:
                case 25:
                    str = DocmData.GetEscLabel(10036, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 22:
                    str = DocmData.GetEscLabel(10033, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 23:
                    str = DocmData.GetEscLabel(10032, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
                case 71:
                case 77:
                case 82:
                case 88:
                case 54:
                case 26:
                case 42:
                    str = DocmData.GetEscLabel(10036, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                    break;
            }
        }
        else if (action.m_action_status == 6)
        {
            // The statuses tested from here on include the ones UpdateFakeActionStatus writes (6,
            // 100, 1, 7, 5, 13), so a march's text changes as soon as its timer ends.
            str = DocmData.GetLabel(10045);
        }
        else if (action.m_action_status == 100)
        {
            str = DocmData.GetLabel(10054);
        }
        else if (action.m_action_status == 1)
        {
            str = DocmData.GetLabel(10051);
        }
        else if (action.m_action_status == 7)
        {
            str = DocmData.GetLabel(10046);
        }
        else if (action.m_action_status == 5)
        {
            str = DocmData.GetLabel(10047);
        }
        else if (action.m_action_status == 13)
        {
            str = DocmData.GetEscLabel(10116, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
        }
        else if (action.m_action_status == 14)
        {
            ActionParamMarch ap_march = (ActionParamMarch)action.m_param;
            str = DocmData.GetEscLabel(10117, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y + "&" + ap_march.m_total_num);
        }
        else if (action.m_action_status == 2)
        {
            if (action.m_action_type == 37)
            {
                str = DocmData.GetEscLabel(10109, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
            }
            else
            {
                str = DocmData.GetEscLabel(10037, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
            }
        }
        else if (action.m_action_status == 3)
        {
            // In status 3 the listed types choose between two labels by m_has_dragon; other
            // marches show the target and m_total_num.
            if (action.m_action_type == 26 || action.m_action_type == 42
                || action.m_action_type == 54 || action.m_action_type == 71
                || action.m_action_type == 82 || action.m_action_type == 77 || action.m_action_type == 88
                )
            {
                if (((ActionParamMarch)action.m_param).m_has_dragon)
                {
                    str = DocmData.GetEscLabel(10104, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                }
                else
                {
                    str = DocmData.GetEscLabel(10105, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
                }
            }
            else
            {
                ActionParamMarch ap_march = (ActionParamMarch)action.m_param;
                str = DocmData.GetEscLabel(10034, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y + "&" + ap_march.m_total_num);
            }
        }
        else if (action.m_action_status == 4)
        {
            ActionParamMarch ap_march = (ActionParamMarch)action.m_param;
            // Status 4 names the kind of target tile from m_target_wild_type through
            // MapModel.TileName.
            str = DocmData.GetEscLabel(10052, MapModel.TileName(ap_march.m_target_wild_type));
        }
        else if (action.m_action_status == 8)
        {
            str = DocmData.GetEscLabel(10066, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
        }
        else if (action.m_action_status == 9)
        {
            str = DocmData.GetEscLabel(10079, action.m_target_crood.m_x + "&" + action.m_target_crood.m_y);
        }

        return str;
    }

    /// <summary>
    /// Finds a type 31 action by the trade index in its march param, searching one relation or all
    /// of them as GetActionDetail does. No match gives the INVALID_ACTION_ID marker.
    /// </summary>
    public static ActionDetail GetTradeActionDetail(int trade_idx, int action_relation = ActionType.ACTION_RELATION_TYPE_ALL)
    {
        ActionDetail result;
        result = new ActionDetail();
        result.m_action_id = ActionDetail.INVALID_ACTION_ID;

        List<ActionDetail> action_list = new List<ActionDetail>();
        if (action_relation == ActionType.ACTION_RELATION_TYPE_ALL)
        {
            for (int i = 0, iMax = ActionType.ACTION_RELATION_TYPE_COUNT; i < iMax; ++i)
            {
                List<ActionDetail> marches = GetActionDetailListByRelation(i);
                action_list.AddRange(marches);
            }
        }
        else
        {
            action_list = GetActionDetailListByRelation(action_relation);
        }

        for (int i = 0; i < action_list.Count; ++i)
        {
            if (action_list[i].m_action_type == 31)
            {
                ActionParamMarch ap_march = (ActionParamMarch)action_list[i].m_param;
                if (ap_march.m_trade_idx == trade_idx)
                {
                    return action_list[i];
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Picks an action icon by type. Any march type not listed gets the run icon. An unknown
    /// non-march type logs an error and falls back to the building icon.
    /// </summary>
    public static string GetActionIcon(ActionDetail ad)
    {
        string action_icon;
        switch (ad.m_action_type)
        {
            case 1:
            case 2:
            case 20:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.BUILDING);
                break;
            case 18:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.FORGE);
                break;
            case 73:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.SUIT);
                break;
            case 64:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.FORGE);
                break;
            case 3:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.RESEARCH);
                break;
            case 4:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.TRAIN);
                break;
            case 90:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.ALLIANCE_BUILDING);
                break;
            case 6:
            case 19:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.HOSPITAL);
                break;
            case 15:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.SKILL_BOOK);
                break;
            case 5:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.FORT);
                break;
            case 36:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.BOOK);
                break;
            case 63:
                action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.SKILL_BOOK);
                break;
            default:
                if (IsMarchType(ad.m_action_type))
                {
                    action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.RUN);
                }
                else
                {
                    Debug.LogError("no action type icon : " + ad.m_action_type);
                    action_icon = DataUtil.GetIconName(ICON_TYPE.ACTION_ICON, (int)UIActionIcon.BUILDING);
                }
                break;
        }
        return action_icon;
    }

    /// <summary>
    /// Routes by type to one of three rules: the timer types go to GetActionType, types 4, 5, 6,
    /// 15, 19 and 63 to GetTrainActionType, and march types to GetMarchActionType. Any other type
    /// gets speed-up. That includes 31, 37 and 38, which pass IsMarchType but have no case here.
    /// </summary>
    public static int GetActionButtonType(ActionDetail action)
    {
        int btnType;
        switch (action.m_action_type)
        {
            case 1:
            case 2:
            case 3:
            case 18:
            case 20:
            case 36:
            case 64:
            case 73:
                btnType = GetActionType(action);
                break;
            case 4:
            case 5:
            case 6:
            case 15:
            case 19:
            case 63:
                btnType = GetTrainActionType(action);
                break;
            case 8:
            case 9:
            case 10:
            case 12:
            case 13:
            case 17:
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 35:
            case 39:
            case 40:
            case 41:
            case 42:
            case 43:
            case 51:
            case 52:
            case 53:
            case 54:
            case 57:
            case 58:
            case 65:
            case 66:
            case 68:
            case 69:
            case 70:
            case 71:
            case 74:
            case 75:
            case 76:
            case 77:
            case 79:
            case 80:
            case 81:
            case 82:
            case 85:
            case 86:
            case 87:
            case 88:
            case 89:
                btnType = GetMarchActionType(action);
                break;
            default:
                btnType = (int)ActionButtonType.BTN_TYPE_SPEED_UP;
                break;
        }
        return btnType;
    }

    /// <summary>
    /// During the guide only the time left counts: any type but 3 with no more than the free time
    /// left shows free speed-up. Outside the guide, free speed-up wins over help and help over
    /// speed-up. Example: 30 left against a free time of 300 shows free speed-up even when help
    /// could be asked.
    /// </summary>
    private static int GetActionType(ActionDetail action)
    {
        int action_type = (int)ActionButtonType.BTN_TYPE_SPEED_UP;
        if (GuideModel.IsGuideing())
        {
            if (action.m_action_type != 3 &&
                action.m_time_end - TimerManager.GameTime() <= DataUtil.GetFreeInstantTime())
            {
                action_type = (int)ActionButtonType.BTN_TYPE_FREESPEEDUP;
            }
            else
            {
                action_type = (int)ActionButtonType.BTN_TYPE_SPEED_UP;
            }
            return action_type;
        }
        if (CanFree(action))
        {
            action_type = (int)ActionButtonType.BTN_TYPE_FREESPEEDUP;
        }
        else if (CanHelp(action))
        {
            action_type = (int)ActionButtonType.BTN_TYPE_HELP;
        }
        else
        {
            action_type = (int)ActionButtonType.BTN_TYPE_SPEED_UP;
        }
        return action_type;
    }

    /// <summary>
    /// Help wins when it is allowed. Otherwise type 63 shows the gift button and the rest show
    /// speed-up.
    /// </summary>
    private static int GetTrainActionType(ActionDetail action)
    {
        int btn_type;
        if (CanHelp(action))
        {
            btn_type = (int)ActionButtonType.BTN_TYPE_HELP;
        }
        else if (action.m_action_type == 63)
        {
            btn_type = (int)ActionButtonType.BTN_TYPE_HAVE_GIFT;
        }
        else
        {
            btn_type = (int)ActionButtonType.BTN_TYPE_SPEED_UP;
        }
        return btn_type;
    }

    /// <summary>
    /// Free when the remaining time is at most the free instant time; a timer already past its end
    /// also qualifies.
    /// </summary>
    private static bool CanFree(ActionDetail action)
    {
        return action.m_time_end - TimerManager.GameTime() <= DataUtil.GetFreeInstantTime();
    }

    /// <summary>
    /// Help can be asked only when all of these hold: the player is in an alliance, none has been
    /// asked (m_total_can_help is 0), m_source_alliance_id is 0, the type is not 36, and the id is
    /// not already in MainModel's help list. CheckActionStatusChange compares this result between
    /// snapshots.
    /// </summary>
    public static bool CanHelp(ActionDetail action)
    {
        return AllianceModel.HasJoin() && action.m_total_can_help == 0 && action.m_source_alliance_id == 0 && action.m_action_type != 36 && !MainModel.IsActionInHelpList(action.m_action_id);
    }

    /// <summary>
    /// The types listed first switch only between speed-up in status 2 and view otherwise. For
    /// other marches, statuses 3, 4, 13 and 14 give check, 8 and 9 give view, and the derived
    /// statuses of IsMarchFakeStatus give in-fight; everything else gets speed-up. Example: a type
    /// 12 march aged by UpdateFakeActionStatus from 0 to 1 shows in-fight.
    /// </summary>
    private static int GetMarchActionType(ActionDetail action)
    {
        int action_type;
        if (action.m_action_type == 24 ||
            action.m_action_type == 40 ||
            action.m_action_type == 52 ||
            action.m_action_type == 65 ||
            action.m_action_type == 69 ||
            action.m_action_type == 80 ||
            action.m_action_type == 75 ||
            action.m_action_type == 86)
        {
            if (action.m_action_status == 2)
            {
                action_type = (int)ActionButtonType.BTN_TYPE_SPEED_UP;
            }
            else
            {
                action_type = (int)ActionButtonType.BTN_TYPE_VIEW;
            }
        }
        else if (action.m_action_status == 3 ||
            action.m_action_status == 4 ||
            action.m_action_status == 13 ||
            action.m_action_status == 14)
        {
            action_type = (int)ActionButtonType.BTN_TYPE_CHECK;
        }
        else if (action.m_action_status == 8 ||
            action.m_action_status == 9)
        {
            action_type = (int)ActionButtonType.BTN_TYPE_VIEW;
        }
        else if (IsRallyWarAttackerFighting(action))
        {
            action_type = (int)ActionButtonType.BTN_TYPE_IN_FIGHT;
        }
        else if (IsMarchFakeStatus(action.m_action_status))
        {
            action_type = (int)ActionButtonType.BTN_TYPE_IN_FIGHT;
        }
        else
        {
            action_type = (int)ActionButtonType.BTN_TYPE_SPEED_UP;
        }
        return action_type;
    }

    // 最大行军数量 = 交易队列数量 + 运输队列数量 + buff收集队列数量
    public static int GetMaxMarcheNum()
    {
        int max_marche_num = 0;
        max_marche_num += GetTradeListNum();
        max_marche_num += GetTransportListNum();
        max_marche_num += BuffModel.GetTotalBuff(BuffModel.BUFF_EFFECT_ID_COLLECT_MARCH_NUM, true);
        return max_marche_num;
    }

    /// <summary>
    /// Returns the alliance building actions of the buff kind, then those of the functional kind.
    /// </summary>
    public static List<ActionDetail> GetAllianceBuffBuildingAction()
    {
        List<ActionDetail> list = new List<ActionDetail>();
        list.AddRange(GetAllianceBuildingActionByBuildingType(AllianceBuildingModel.BUFF_BUILDING));
        list.AddRange(GetAllianceBuildingActionByBuildingType(AllianceBuildingModel.FUNCTIONAL_BUILDING));
        return list;
    }

    public static List<ActionDetail> GetAllianceResourceBuildingAction()
    {
        List<ActionDetail> list = GetAllianceBuildingActionByBuildingType(AllianceBuildingModel.RESOURCE_BUILDING);
        return list;
    }

    /// <summary>
    /// Returns the own alliance's type 90 actions whose building id AllianceBuildingModel maps to
    /// the given building type.
    /// </summary>
    public static List<ActionDetail> GetAllianceBuildingActionByBuildingType(long building_type)
    {
        List<ActionDetail> org_list = GetActionDetailList(90, ActionType.ACTION_RELATION_TYPE_SELF_ALLIANCE);
        List<ActionDetail> result_list = new List<ActionDetail>();

        for (int i = 0; i < org_list.Count; ++i)
        {
            ActionParamAllianceBuilding ap_build = (ActionParamAllianceBuilding)org_list[i].m_param;
            if (AllianceBuildingModel.GetAllianceBuildingTypeById(ap_build.m_building_id) == building_type)
            {
                result_list.Add(org_list[i]);
            }
        }
        return result_list;
    }
    /// <summary>
    /// Returns the action of that building type that ends soonest; on a tie the earlier one in the
    /// list is kept. With no match it returns a new ActionDetail whose id has not been set to
    /// INVALID_ACTION_ID.
    /// </summary>
    public static ActionDetail GetNearestAllianceBuildingActionByBuildingType(long building_type)
    {
        List<ActionDetail> list = GetAllianceBuildingActionByBuildingType(building_type);
        ActionDetail near_action;
        near_action = new ActionDetail();
        long min_time_end = long.MaxValue;
        for (int i = 0; i < list.Count; ++i)
        {
            if (list[i].m_time_end < min_time_end)
            {
                near_action = list[i];
                min_time_end = near_action.m_time_end;
            }
        }
        return near_action;
    }
    /// <summary>
    /// Returns the first matching action in list order rather than the soonest. No match gives the
    /// INVALID_ACTION_ID marker.
    /// </summary>
    public static ActionDetail GetOneAllianceBuildingActionByBuildingType(long building_type)
    {
        List<ActionDetail> org_list = GetActionDetailList(90, ActionType.ACTION_RELATION_TYPE_SELF_ALLIANCE);
        ActionDetail result;
        result = new ActionDetail();
        result.m_action_id = ActionDetail.INVALID_ACTION_ID;

        for (int i = 0; i < org_list.Count; ++i)
        {
            ActionParamAllianceBuilding ap_build = (ActionParamAllianceBuilding)org_list[i].m_param;
            if (AllianceBuildingModel.GetAllianceBuildingTypeById(ap_build.m_building_id) == building_type)
            {
                return org_list[i];
            }
        }

        return result;
    }

    /// <summary>
    /// Matches on the exact building id. With no match it returns default(ActionDetail), so callers
    /// test for that rather than for INVALID_ACTION_ID.
    /// </summary>
    public static ActionDetail GetAllianceBuildingActionByBuildingId(long building_id)
    {
        List<ActionDetail> org_list = GetActionDetailList(90, ActionType.ACTION_RELATION_TYPE_SELF_ALLIANCE);

        for (int i = 0; i < org_list.Count; ++i)
        {
            ActionParamAllianceBuilding ap_build = (ActionParamAllianceBuilding)org_list[i].m_param;
            if (ap_build.m_building_id == building_id)
            {
                return org_list[i];
            }
        }

        return default(ActionDetail);
    }
    
    /// <summary>
    /// One cached list per relation. CheckAndUpdate rebuilds or ages them, and readers receive
    /// copies through GetActionDetailListByRelation.
    /// </summary>
    private static List<ActionDetail> m_self_list = new List<ActionDetail>();
    private static List<ActionDetail> m_other_list = new List<ActionDetail>();
    private static List<ActionDetail> m_self_alliance_list = new List<ActionDetail>();
    private static List<ActionDetail> m_other_alliance_list = new List<ActionDetail>();

    /// <summary>
    /// The last list passed to CheckActionChanged, keyed by action id. CheckNewAction reads it to
    /// tell new ids from known ones.
    /// </summary>
    private static Dictionary<long, ActionDetail> s_last_action_detail = new Dictionary<long, ActionDetail>();

    /// <summary>
    /// Added to the client seq by GetClientActionId. It rises with each id, drops by one in
    /// ResetClientActionId, and returns to 0 in Clear.
    /// </summary>
    private static long m_client_action_offset = 0;

    /// <summary>
    /// A fixed action JSON returned by GetBuildActionJsonStr. It has the shape ParseActionDetail
    /// reads: an object keyed by action, with basic, can_recall, map, name_info, param and seq
    /// fields.
    /// </summary>
    private static string m_build_action_json_str = "{\"action_id\":{\"basic\":[6120328396838,1425,0,0,0,0,0,1483349467,60,1483349527,1,0,0,0,0,0,0,2,1],\"can_recall\":0,\"map\":[1,1],\"name_info\":{\"source\":[\"Lord_13L\",\"\",\"\",\"\"],\"target\":[\"\",\"\",\"\",\"\"]},\"param\":{\"id\":14,\"pos\":20008,\"target_lv\":1},\"seq\":9999999}}";

    //ensure si_self
    public static long m_last_seq_self = 0;
    //ensure si_others
    public static long m_last_seq_other = 0;
    //ensure si_al_self
    public static long m_last_seq_self_alliance = 0;
    //ensure si_al_others
    public static long m_last_seq_other_alliance = 0;
}
