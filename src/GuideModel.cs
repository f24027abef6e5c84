/*
 * Answers tutorial-guide requests on the client by simulating the server: HandleRequest routes a
 * command name to a handler, and the handler edits the cached server tables held by DataManager
 * (action list, city list, login, player, task, bag, tips) and then calls UpdateTable to publish
 * the change. Builds, trainings, research, obstacle removals and marches are made from templates
 * in the guide parameters by GetActionParam and GetSelfAction, stored as the single entry "0" of
 * svr_action_list, and later completed by HandleLoginGet, a speed-up handler or a time-reducing
 * item, which grant rewards and buffs. PrepareGuid seeds resources, items, buildings, knights and
 * tasks for one guide stage from the guide requirement data. GetCurStageIndex picks the active
 * stage from trigger data and caches its answer until the svr_login table's sequence number grows;
 * Init resets that cache.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class GuideModel : MonoBehaviour
{
    /// <summary>
    /// Written only by SetNotForceGuideing and Init, and read only by IsNotForceGuideing; nothing
    /// else in this class consults it.
    /// </summary>
    private static bool m_is_not_force_guiding = false;

    //添加新手可能依赖
    #region 新手
    private static Dictionary<string, int> hnf;

    /// <summary>
    /// Last svr_login sequence number that GetCurStageIndex recomputed for. Starting at -1 means
    /// the first call recomputes as long as the table exists with a sequence number of 0 or more.
    /// </summary>
    private static long m_svr_seq_num = -1;
    /// <summary>
    /// Answer that GetCurStageIndex returns while the login table's sequence number has not grown
    /// past m_svr_seq_num.
    /// </summary>
    private static int m_last_stage_index = 0;
    /// <summary>
    /// 用于重新请求数据时，处理引导进度
    /// </summary>
    public static void Init()
    {
        // All three statics go back to their start values, so the next GetCurStageIndex call
        // recomputes even if the login table's sequence number has not changed since the last
        // computation.
        m_is_not_force_guiding = false;
        m_svr_seq_num = -1;
        m_last_stage_index = 0;
    }

    /// <summary>
    /// 引导id，从1开始，已经完成的引导步奏，客户端自己处理，并不通知服务器
    /// </summary>
    /// <param name="guid_id"></param>
    public static void PrepareGuid(int guid_id)
    {
        // Requirement data is keyed by the guide id as a string. When the id has no entry, none of
        // the seeding or table resets happen and only the task-status broadcast further down is
        // sent.
        JSONObject data = OpData.GetGuidRequirement();
        if (JSONObject.IsValid(data) && data.HasField(guid_id.ToString()))
        {
            // Seeds resources, items, gems, buildings, research, troops, buffs and knights for
            // this stage, stores the main tables and runs the stage-specific step before the
            // action tables below are cleared.
            PrepareGuidData(data[guid_id.ToString()], guid_id);
            // After seeding, all four action tables are replaced by empty objects. Of these, only
            // svr_action_list is published here; the city list and login table are published next
            // because PrepareGuidData stores them without publishing.
            DataManager.SetTable("svr_action_list", new JSONObject(JSONObject.Type.OBJECT));
            DataManager.SetTable("svr_al_action_list", new JSONObject(JSONObject.Type.OBJECT));
            DataManager.SetTable("svr_al_p_action_index", new JSONObject(JSONObject.Type.OBJECT));
            DataManager.SetTable("svr_p_action_list", new JSONObject(JSONObject.Type.OBJECT));
            // Payload of the progress-status broadcast below, carrying a single "close" flag set
            // to true.
            Hashtable table = new Hashtable();
            table.Add("close", true);
            DataManager.UpdateTable("svr_action_list");
            DataManager.UpdateTable("svr_city_list");
            DataManager.UpdateTable("svr_login");
            MsgManager.Broadcast(MsgHelper.Action("Main", "action_refresh_progress_status"), table);
        }
        // Sent whether or not the guide id had requirement data.
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_update_task_status"), null);

    }

    /// <summary>
    /// Routes a request to the handler named by its command and returns true when this class
    /// handles it. Each handler reads its arguments from m_params under "key0" to "key4" with
    /// explicit casts, so a missing key or a boxed value of another type throws inside the handler
    /// rather than returning false.
    /// </summary>
    public static bool HandleRequest(NetParam param)
    {
        bool request_ok = true;
        // The cast throws InvalidCastException when the request is not an MdNetParam.
        MdNetParam md_param = (MdNetParam)param;
        switch (md_param.m_command)
        {
            case "item_buy_and_use":
                HandleUseItem(md_param);
                break;
            case "item_use":
                HandleUseItem(md_param, true);
                break;
            case "free_speed_up":
                HandFreeSpeedUp(md_param);
                break;
            case "gem_speed_up":
                HandleSpeedUp(md_param);
                break;
            case "building_upgrade":
                HandleBuild(md_param);
                break;
            case "troop_train":
                HandleTrain(md_param);
                break;
            case "research_upgrade":
                HandleResearch(md_param);
                break;
            case "knight_assign":
                HandleAssignKnight(md_param);
                break;
            case "login_get":
                HandleLoginGet();
                break;
            case "task_clear_flag":
                HandleTaskClearFlag(md_param);
                break;
            case "player_level_up":
                HandlePlayerLevelUp(md_param);
                break;
            case "skill_upgrade":
                HandleSkillUpgrade(md_param);
                break;
            // Both map commands are answered the same way, from the guide's stored map.
            case "map_get_new":
            case "map_get_cache":
                HandleMapGet(md_param);
                break;
            case "march_occupy":
                HandleMarchOccupy(md_param);
                break;
            case "remove_obstacle":
                HandleRemoveObstacle(md_param);
                break;
            case "age_upgrade":
                HandleAgeUpgrade(md_param);
                break;
            case "quest_claim":
                HandleQuestClaim(md_param);
                break;
            case "open_task_window":
                HandleClearTaskNotiFlag(md_param);
                break;
            // A command not listed above is left unanswered: request_ok becomes false and the
            // sequence number is given error code -1.
            default:
                request_ok = false;
                break;
        }
        // The error code is recorded against the request's sequence number through NetProtoBase: 0
        // for a handled command, -1 otherwise.
        if (request_ok) {
            NetProtoBase.SetErrCode(md_param.m_seq_num, 0);
        } else {
            NetProtoBase.SetErrCode(md_param.m_seq_num, -1);
        }
        // Only these five commands have their callbacks invoked here. All five are also cases of
        // the switch above, so they reach this point after their handler has already changed the
        // tables.
        if(md_param.m_command == "open_task_window" || md_param.m_command == "quest_claim" ||
           md_param.m_command == "free_speed_up" || md_param.m_command == "item_use" || md_param.m_command == "item_buy_and_use") {
            NetOverCallBack(param);
        }
        return request_ok;
    }

    /// <summary>
    /// Calls m_suc_callback when the request's m_err_code is 0 and m_fail_callback otherwise; a
    /// null callback is skipped. The choice reads m_err_code from the request object itself.
    /// </summary>
    private static void NetOverCallBack(NetParam param) {
        if (param.m_err_code == 0) {
            Hashtable table = new Hashtable();
            table.Add("net_param", param);
            if (param.m_suc_callback != null) {
                param.m_suc_callback(param);
            }
        } else {
            Hashtable table = new Hashtable();
            table.Add("net_param", param);
            if (param.m_fail_callback != null) {
                param.m_fail_callback(param);
            }
        }
    }

    /// <summary>
    /// Removes the claimed top quest id from top_quest_list_to_claim by rebuilding the array
    /// without it, so every copy of that id goes. Example: list [3, 5, 3] and claim 3 gives [5].
    /// When the field is missing or invalid, it is replaced by an empty array. FinishQuestId is the
    /// step that appends ids to this list.
    /// </summary>
    public static void HandleQuestClaim(MdNetParam param) {
        int top_quest_id = (int)param.m_params["key0"];
        JSONObject svr_quest = DataManager.GetTable("svr_quest").m_data;
        JSONObject svr_top_quest_list_need_claim = svr_quest["top_quest_list_to_claim"];
        JSONObject svr_list_need_claim = new JSONObject(JSONObject.Type.ARRAY);
        if (JSONObject.IsValid(svr_top_quest_list_need_claim)) {
            for (int i = 0; i < svr_top_quest_list_need_claim.list_count; i++) {
                // Both sides are compared as int, so the stored long value is truncated before
                // comparison.
                if ((int)top_quest_id != (int)svr_top_quest_list_need_claim[i].l) {
                    svr_list_need_claim.Add(new JSONObject((int)svr_top_quest_list_need_claim[i].l));
                }
            }
        }
        svr_quest.SetField("top_quest_list_to_claim", svr_list_need_claim);
        DataManager.SetTable("svr_quest", svr_quest);
        DataManager.UpdateTable("svr_quest");
    }

    /// <summary>
    /// Sets overall_status in svr_task to 0 and stores the table; the table published afterwards is
    /// svr_quest.
    /// </summary>
    public static void HandleClearTaskNotiFlag(MdNetParam param) {
        Debug.Log("HandleClearTaskNotiFlag");
        JSONObject svr_task = DataManager.GetTable("svr_task").m_data;
        svr_task.SetField("overall_status", new JSONObject(0));
        DataManager.SetTable("svr_task", svr_task);
        DataManager.UpdateTable("svr_quest");
    }

    /// <summary>
    /// Appends a quest id to top_quest_list_to_claim. The field must already exist in svr_quest,
    /// because Add is called on what the lookup returns. An id added twice appears twice, and
    /// HandleQuestClaim removes every copy in one claim.
    /// </summary>
    public static void FinishQuestId(int quest_id) {
        JSONObject svr_quest = DataManager.GetTable("svr_quest").m_data;
        JSONObject svr_top_quest_list_need_claim = svr_quest["top_quest_list_to_claim"];
        svr_top_quest_list_need_claim.Add(new JSONObject(quest_id));
        svr_quest.SetField("top_quest_list_to_claim", svr_top_quest_list_need_claim);
        DataManager.SetTable("svr_quest", svr_quest);
        DataManager.UpdateTable("svr_quest");
    }

    /// <summary>
    /// Raises the player's age by one and then, in the first city, swaps each building whose
    /// attribute m_type is 0 for the building of the same function type at the new age, at level 1.
    /// Example: age 2 becomes 3, and a type-0 building at place "5" is replaced by the age-3
    /// building of its function, level 1; buildings of any other m_type keep their id and level.
    /// </summary>
    public static void HandleAgeUpgrade(MdNetParam param) {
        DataTable table = DataManager.GetTable("svr_player");
        // The sequence number of the svr_player DataTable is incremented before its data is
        // replaced, as in the other player-changing handlers here.
        table.m_seq_num++;
        JSONObject play_info = table.m_data;
        long age = play_info["age"].l + 1;
        play_info.SetField("age", new JSONObject(age));
        play_info.SetField("utime", new JSONObject(TimerManager.GameTime()));
        DataManager.SetTable("svr_player", play_info);

        // Index 0: only the first entry of svr_city_list is read or changed, as in every
        // city-changing method in this class.
        int index = 0;
        JSONObject city_list = DataManager.GetTable("svr_city_list").m_data;
        JSONObject city = city_list[index];
        JSONObject building_list = city_list[index]["building"];

        BetterList<string> final_list = building_list.keys;
        for (int i = 0; i < building_list.keys_count; i++) {
            string place_id = final_list[i];
            // Each building entry is an array whose slot 0 is the building id and slot 1 the
            // level, the shape that SetBuildLevel writes.
            int build_id = (int)building_list[place_id][0].l;
            BuildingAttribute build_attr = BuildingModel.GetBuildingAttribute(build_id);
            if (build_attr.m_type != 0) {
                continue;
            }
            // The replacement attribute comes from the old building's function type and the new
            // age; SetBuildLevel then overwrites the entry under the same place key.
            build_attr = BuildingModel.GetBuildingAttributeByAge(build_attr.m_function_type, (int)age);
            SetBuildLevel(int.Parse(place_id), build_attr.m_id, 1);
        }
        DataManager.UpdateTable("svr_city_list");
        DataManager.UpdateTable("svr_player");
        DataManager.UpdateTable("svr_login");
        DataManager.UpdateTable("svr_city_list");
    }

    /// <summary>
    /// Queues an obstacle-removal action from the guide template with target level 0 as the only
    /// pending action, and deducts the requirements of the building at that position. The obstacle
    /// is removed later by HandleLoginGet or a speed-up, through RemoveObstacleInCityList. key3 is
    /// parsed through ToString, so a boxed number of any numeric type or a numeric string is
    /// accepted.
    /// </summary>
    public static void HandleRemoveObstacle(MdNetParam param)
    {
        int action_type = (int)param.m_params["key0"];
        int pos_id = (int)param.m_params["key1"];
        int obstacle_id = (int)param.m_params["key2"];
        long time_cost = long.Parse(param.m_params["key3"].ToString());
        int target_id = (int)param.m_params["key4"];
        long now = TimerManager.GameTime();
        JSONObject param_self = GetActionParam(ACTION_TYPE.REMOVE_OBSTACLE);
        param_self.SetField("pos", new JSONObject((long)pos_id));
        param_self.SetField("id", new JSONObject((long)obstacle_id));
        param_self.SetField("target_lv", new JSONObject(0L));
        // Action id 0, begin at now and end at now plus the cost. Example: now 1000 and cost 30
        // give an end time of 1030.
        JSONObject svr_building_action = GetSelfAction(0, now, time_cost, now + time_cost, ACTION_TYPE.REMOVE_OBSTACLE, ACTION_CATEGORY.BUILD, param_self);
        JSONObject svr_action_list = new JSONObject(JSONObject.Type.OBJECT);
        svr_action_list.SetField("0", svr_building_action);
        DataManager.SetTable("svr_action_list", svr_action_list);
        // The requirements deducted are those of the building found at pos_id, taken from
        // detail.m_requirement.
        BuildingDetail detail = BuildingModel.GetBuildingDetailByPos(pos_id);
        List<Requirement> nList = new List<Requirement>();
        nList = detail.m_requirement;
        HandleDesRequirResource(nList);
        DataManager.UpdateTable("svr_action_list");
        DataManager.UpdateTable("svr_login");
        DataManager.UpdateTable("svr_city_list");
    }

    /// <summary>
    /// Posts a tip of type 38 whose parameter is the removed building's id followed by "&amp;",
    /// then rebuilds the first city's building object without the key for pos_id. The building id
    /// is read from slot 0 of the entry at pos_id, so the entry must exist when this runs.
    /// </summary>
    private static void RemoveObstacleInCityList(int pos_id)
    {
        int index = 0;
        JSONObject city_list = DataManager.GetTable("svr_city_list").m_data;
        JSONObject city = city_list[index];
        JSONObject building_list = city_list[index]["building"];
        int id = (int)building_list[pos_id.ToString()][0].l;

        JSONObject tips_list = new JSONObject(JSONObject.Type.ARRAY);
        JSONObject a_tip = new JSONObject(JSONObject.Type.ARRAY);
        a_tip.Add(new JSONObject(TimerManager.GameTime()));
        a_tip.Add(new JSONObject(38));
        string param = id.ToString() + "&";
        a_tip.Add(new JSONObject(param));
        tips_list.Add(a_tip);
        // svr_tips is replaced by a one-row list rather than appended to; each row holds the game
        // time, the tip type and a "&"-separated parameter string.
        DataManager.SetTable("svr_tips", tips_list);
        DataManager.UpdateTable("svr_tips");

        //刷新市政厅
        JSONObject new_building_list = new JSONObject(JSONObject.Type.OBJECT);
        // The building object is rebuilt with every key except pos_id, in the original key order,
        // instead of deleting one field in place.
        BetterList<string> bulidings_list_keys = building_list.keys;
        for (int i = 0, imax = building_list.keys_count; i < imax; ++i)
        {
            if (pos_id.ToString() != bulidings_list_keys[i])
            {
                new_building_list.AddField(bulidings_list_keys[i], building_list[bulidings_list_keys[i]]);
            }
        }
        building_list = new_building_list;
        city.SetField("building", building_list);
        city_list.SetField(index, city);
        // The city list is stored but not published here; every caller publishes svr_city_list
        // right after this call.
        DataManager.SetTable("svr_city_list", city_list);
    }

    /// <summary>
    /// Queues an occupy march as the only pending action, with troop, knight and dragon data filled
    /// into the guide's occupy template. HandleLoginGet later moves it through its statuses on each
    /// login refresh, and the march-over broadcast follows its last step. Before returning, a tip
    /// built from text id 16 is posted with type 57.
    /// </summary>
    public static void HandleMarchOccupy(MdNetParam param)
    {
        int time_cost = (int)param.m_params["key0"];
        int target_coord = (int)param.m_params["key1"];
        int knight_id = (int)param.m_params["key2"];
        string troop = (string)param.m_params["key3"];
        int dragon_id = (int)param.m_params["key4"];
        // The time cost is capped at 4. Example: a requested cost of 60 becomes 4, so the march's
        // first step ends at now plus 4.
        if (time_cost > 4)
        {
            time_cost = 4;
        }
        long now = TimerManager.GameTime();
        //按原定的action列表格式初始化参数
        JSONObject param_self = GetActionParam(ACTION_TYPE.OCCUPY);
        JSONObject troop_svr = new JSONObject(JSONObject.Type.ARRAY);

        // The troop argument is a colon-separated list of counts. A piece that does not parse as
        // int is skipped, so later counts move down a slot. Example: "10:x:5" gives [10, 5].
        string[] array = troop.Split(':');
        for (int i = 0, imax = array.Length; i < imax; ++i)
        {
            int num = 0;
            if (int.TryParse(array[i], out num))
            {
                troop_svr.Add(new JSONObject(num));
            }
        }
        param_self.SetField("troop", troop_svr);
        JSONObject knight = param_self["knight"];
        // Knight slots: 0 is the knight id, 1 its level from KnightModel, 2 a fixed 10. The
        // template must already contain "knight" and "dragon" arrays, because their slots are set
        // without creating them.
        knight.SetField(0, new JSONObject(knight_id));
        knight.SetField(1, new JSONObject(KnightModel.GetKnightDetail(knight_id).m_level));
        knight.SetField(2, new JSONObject(10));
        param_self.SetField("knight", knight);
        // 102 is also the tile type that UpdateSvrMap moves next to the player's city, and it
        // appears in the march tips built by HandleLoginGet.
        param_self.SetField("target_wild_type", new JSONObject(102));
        param_self.SetField("load_time", new JSONObject(5));
        param_self.SetField("load_rate", new JSONObject(7200000));
        //龙
        JSONObject dragon = param_self["dragon"];
        // Dragon slots: 0 is the name and 2 the icon id from the player's own dragon brief; slot 1
        // is the dragon id from the request.
        DragonBrief brief = DragonModel.GetSelfDragonBrief();
        dragon.SetField(0, new JSONObject(brief.m_name));
        dragon.SetField(1, new JSONObject(dragon_id));
        dragon.SetField(2, new JSONObject(brief.m_icon_id));
        param_self.SetField("dragon", dragon);

        //以猎取时间定时实现采集
        JSONObject svr_build_action = GetSelfAction(0, now, time_cost, now + time_cost, ACTION_TYPE.OCCUPY, ACTION_CATEGORY.MARCH, param_self, 0, null, target_coord);
        JSONObject svr_action_list = new JSONObject(JSONObject.Type.OBJECT);
        svr_action_list.AddField("0", svr_build_action);

        DataManager.SetTable("svr_action_list", svr_action_list);
        DataManager.UpdateTable("svr_action_list");
        DataManager.UpdateTable("svr_login");

        DocmBaseData.Tips msg;
        msg = new DocmBaseData.Tips();
        // When tip text 16 is not found, the content becomes empty and the tip is still posted
        // with type 57.
        if (!DocmData.TryGetTipsById(16, ref msg))
        {
            msg.content = string.Empty;
        }
        TipModel.AddTips(msg.content, 57);
    }

    /// <summary>
    /// 类似加载Load设置地图，只设置第一个
    /// </summary>
    /// <param name="param"></param>
    public static void HandleMapGet(MdNetParam param)
    {
        // Does nothing when the guide parameters have no svr_map: neither a table update nor any
        // other reply is made here. Otherwise the map is rebuilt around the player's city and
        // stored with the request param as svr_map_new.
        JSONObject guide = OpData.GetGuideParam();
        if (JSONObject.IsValid(guide) && guide.HasField("svr_map"))
        {
            JSONObject svr_map = guide["svr_map"];
            svr_map = UpdateSvrMap(svr_map);
            DataManager.SetTable("svr_map_new", svr_map, param);
            DataManager.UpdateTable("svr_map_new");
        }
    }

    /// <summary>
    /// Converts the current city's coordinate to a FreeMapCreate id, lists every coordinate covered
    /// by block_num blocks around it, then converts each entry in place into CityModel's id space.
    /// The two id schemes differ, which is why each entry goes through a Coord.
    /// </summary>
    private static List<int> GetCurCityAllCoord(int block_num) { 
        int city_id = FreeMapCreate.CoordToId(CityModel.GetCurrCoord().m_x, CityModel.GetCurrCoord().m_y);
        List<int> list = FreeMapCreate.GetAllCoords(city_id, block_num);
        for (int i = 0, imax = list.Count; i < imax; ++i) { 
            Coord co = FreeMapCreate.IdToCoord(list[i]);
            list[i] = CityModel.CoordToId(co);
        }
        return list;
    }

    /// <summary>
    /// Picks a position two columns and four rows from the current city, stepping back instead of
    /// forward when the forward step would reach 500 in x or 1200 in y. Example: (499, 10) gives x
    /// 497 because 501 is at least 500, and y 14, so the id of (497, 14). (10, 1197) gives (12,
    /// 1193).
    /// </summary>
    private static int GetPosID() { 
        int k = 0;
        int x = CityModel.GetCurrCoord().m_x;
        int y = CityModel.GetCurrCoord().m_y;
        if (x + 2 >= 500) {
            x -= 2;
        } else {
            x += 2;
        }
        if (y + 4 >= 1200) {
            y -= 4;
        } else {
            y += 4;
        }
        k = CityModel.CoordToId(x, y);
        return k;
    }

    /// <summary>
    /// Sets the skill's value to 1 rather than adding to it, publishes svr_lord_skill, bumps the
    /// svr_player sequence number without replacing or publishing its data, and calls AddTips with
    /// null.
    /// </summary>
    public static void HandleSkillUpgrade(MdNetParam param)
    {
        int skill_id = (int)param.m_params["key0"];
        JSONObject svr_skill = DataManager.GetTable("svr_lord_skill").m_data;
        svr_skill.SetField(skill_id.ToString(), new JSONObject(1));
        DataManager.SetTable("svr_lord_skill", svr_skill);
        DataManager.UpdateTable("svr_lord_skill");
        DataTable player = DataManager.GetTable("svr_player");
        player.m_seq_num++;
        TipModel.AddTips(null);
    }

    /// <summary>
    /// Raises the player level by one and stamps utime with the game time. Example: level 4 becomes
    /// 5. Both svr_player and svr_login are published.
    /// </summary>
    public static void HandlePlayerLevelUp(MdNetParam param)
    {
        DataTable table = DataManager.GetTable("svr_player");
        table.m_seq_num++;
        JSONObject play_info = table.m_data;
        long level = play_info["level"].l + 1;
        play_info.SetField("level", new JSONObject(level));
        play_info.SetField("utime", new JSONObject(TimerManager.GameTime()));
        DataManager.SetTable("svr_player", play_info);
        DataManager.UpdateTable("svr_player");
        DataManager.UpdateTable("svr_login");
    }

    /// <summary>
    /// Finds the doing_task entry whose key equals the task id and sets slots 1 and 2 of its basic
    /// array to 0, stopping at the first match. When no key matches, the task table is stored
    /// unchanged. svr_task is stored here but not published.
    /// </summary>
    public static void HandleTaskClearFlag(MdNetParam param)
    {
        Debug.Log("HandleTaskClearFlag");
        int task_id = (int)param.m_params["key0"];
        //任务清除flag
        JSONObject task_list = DataManager.GetTable("svr_task").m_data;
        JSONObject svr_doing_task = task_list["doing_task"];
        BetterList<string> key_list = svr_doing_task.keys;
        for (int i = 0, imax = svr_doing_task.keys_count; i < imax; ++i)
        {
            if (key_list[i] == task_id.ToString())
            {
                JSONObject doing_task = svr_doing_task[key_list[i]];
                JSONObject basic = doing_task["basic"];
                basic.SetField(1, new JSONObject(0));
                basic.SetField(2, new JSONObject(0));
                doing_task.SetField("basic", basic);
                svr_doing_task.SetField(key_list[i], doing_task);
                break;
            }
        }
        task_list.SetField("doing_task", svr_doing_task);
        DataManager.SetTable("svr_task", task_list);
    }

    /// <summary>
    /// On a login refresh, inspects only the first pending action and moves it forward by game
    /// time: it completes the action, restarts its timer, or steps a march through its statuses.
    /// The basic slots read are 7 begin, 8 cost, 9 end, 10 action type and 11 status, the slots
    /// GetSelfAction writes.
    /// </summary>
    public static void HandleLoginGet()
    {
        JSONObject action_list = DataManager.GetTable("svr_action_list").m_data;
        if (JSONObject.IsValid(action_list) && action_list.keys_count > 0)
        {
            JSONObject data = action_list[action_list.keys_at(0)];
            JSONObject basic = data["basic"];
            int action_type = (int)basic[10].l;
            int action_status = (int)basic[11].l;
            long end_time = basic[9].l;
            long begin_time = basic[7].l;
            long time_cost = basic[8].l;
            // Action type 1 is read as an ActionParamBuild and, once its end time has passed,
            // either completes the building or restarts the timer.
            if (action_type == 1)
            {
                if (end_time <= TimerManager.GameTime())
                {
                    ActionParamBuild build_actionparam = new ActionParamBuild();
                    build_actionparam = (ActionParamBuild)ActionModel.ParseActionDetail(data).m_param;
                    // A building with id 0 and target level 1 or 2 is not completed here: its
                    // timer restarts from now with the same cost, so it stays pending. Example:
                    // begin 100, cost 30, end 130, now 200 gives begin 200 and end 230.
                    if ((build_actionparam.m_id == 0 && build_actionparam.m_target_level == 1) || (build_actionparam.m_id == 0 && build_actionparam.m_target_level == 2))
                    {
                        begin_time = TimerManager.GameTime();
                        end_time = begin_time + time_cost;
                        basic.SetField(7, new JSONObject(begin_time));
                        basic.SetField(9, new JSONObject(end_time));
                        data.SetField("basic", basic);
                        // Clearing and then setting "0" leaves this action as the only entry.
                        action_list.Clear();
                        action_list.SetField("0", data);
                    }
                    else
                    {
                        // Completion: the building's level is set, a tip posted, and the rewards
                        // and buffs of the detail at target level minus one are granted before the
                        // action list is emptied.
                        SetBuildLevel(build_actionparam.m_place_id, build_actionparam.m_id, build_actionparam.m_target_level);
                        SetBuildLevelTip(build_actionparam.m_id, build_actionparam.m_target_level);
                        DataManager.UpdateTable("svr_city_list");
                        BuildingDetail building_detail = BuildingModel.GetBuildingDetail(build_actionparam.m_id, build_actionparam.m_target_level - 1, build_actionparam.m_place_id);
                        AddReward(building_detail.m_reward_list);
                        //添加建筑BUFF
                        AddBuffReward(building_detail.m_buff_list);
                        action_list.Clear();
                    }
                    DataManager.SetTable("svr_action_list", action_list);
                    DataManager.UpdateTable("svr_action_list");
                    DataManager.UpdateTable("svr_login");
                    DataManager.UpdateTable("svr_city_list");
                    // The task-over broadcast follows both outcomes of a due type-1 action.
                    MsgManager.Broadcast(MsgHelper.Action("OnClick", "action_waiting_task_over"), new Hashtable());
                }
                else
                {
                    // Not yet due: the finished-task list is emptied and published, and the action
                    // list is republished unchanged.
                    ClearFinishTask();
                    DataManager.UpdateTable("svr_action_list");
                    DataManager.UpdateTable("svr_login");
                }

            }
            else if (action_type == 13)
            {
                // Type 13 marches move through statuses 0, 4 and 2; each step waits for the end
                // time, posts a tip and restarts the timer with a fixed cost. Example: status 0
                // ending at 130 and a refresh at 140 give status 4, begin 140, cost 3, end 143.
                // After status 2 is due, the list is emptied and the march-over broadcast is sent.
                // A status other than 0, 4 or 2 leaves the list as it is.
                bool finish_mark = false;
                if (action_status == 0)
                {
                    if (end_time <= TimerManager.GameTime())
                    {
                        ActionDetail action = ActionModel.ParseActionDetail(data);
                        JSONObject tips_list = new JSONObject(JSONObject.Type.ARRAY);
                        JSONObject a_tip = new JSONObject(JSONObject.Type.ARRAY);
                        a_tip.Add(new JSONObject(TimerManager.GameTime()));
                        a_tip.Add(new JSONObject(12));
                        // Tip 12's parameter joins the action's target city id, 102 and 1,
                        // followed by three empty "&"-separated fields.
                        string param = action.m_target_city_id + "&" + 102 + "&" + 1 + "&&&";
                        a_tip.Add(new JSONObject(param));
                        tips_list.Add(a_tip);
                        DataManager.SetTable("svr_tips", tips_list);
                        DataManager.UpdateTable("svr_tips");
                        begin_time = TimerManager.GameTime();
                        time_cost = 3;
                        end_time = begin_time + time_cost;
                        basic.SetField(7, new JSONObject(begin_time));
                        basic.SetField(8, new JSONObject(time_cost));
                        basic.SetField(9, new JSONObject(end_time));
                        action_status = 4;
                        basic.SetField(11, new JSONObject(action_status));
                    }
                    // The action is written back as entry "0" even when it is not due, in which
                    // case nothing in it has changed.
                    data.SetField("basic", basic);
                    action_list.SetField("0", data);
                }
                else if (action_status == 4)
                {
                    if (end_time <= TimerManager.GameTime())
                    {
                        ActionDetail action = ActionModel.ParseActionDetail(data);
                        JSONObject tips_list = new JSONObject(JSONObject.Type.ARRAY);

                        JSONObject a_tip = new JSONObject(JSONObject.Type.ARRAY);
                        a_tip.Add(new JSONObject(TimerManager.GameTime()));
                        a_tip.Add(new JSONObject(74));
                        // Tip 74's parameter begins with 102 followed by fixed zero fields and
                        // empty trailing fields.
                        string param = 102 + "&0&0&0&&&";
                        a_tip.Add(new JSONObject(param));

                        tips_list.Add(a_tip);
                        DataManager.SetTable("svr_tips", tips_list);
                        DataManager.UpdateTable("svr_tips");
                        begin_time = TimerManager.GameTime();
                        time_cost = 4;
                        end_time = begin_time + time_cost;
                        basic.SetField(7, new JSONObject(begin_time));
                        basic.SetField(8, new JSONObject(time_cost));
                        basic.SetField(9, new JSONObject(end_time));
                        action_status = 2;
                        basic.SetField(11, new JSONObject(action_status));
                    }
                    data.SetField("basic", basic);
                    action_list.SetField("0", data);
                }
                else if (action_status == 2)
                {
                    if (end_time <= TimerManager.GameTime())
                    {
                        // The broadcast waits until the tables are stored and published, further
                        // down.
                        finish_mark = true;
                        action_list.Clear();
                    }
                }
                DataManager.SetTable("svr_action_list", action_list);
                DataManager.UpdateTable("svr_action_list");
                DataManager.UpdateTable("svr_login");
                if (finish_mark)
                {
                    MsgManager.Broadcast(MsgHelper.Action("OnClick", "action_waiting_march_over"), new Hashtable());
                }
            }
            else if (action_type == 20)
            {
                // Type 20 obstacle removal: once due, the rewards and buffs of the building at the
                // action's position are granted, and that position is then dropped from the city's
                // building list. The detail is looked up by position before
                // RemoveObstacleInCityList deletes that position.
                if (end_time <= TimerManager.GameTime())
                {
                    ActionParamBuild obstacle_actionparam = new ActionParamBuild();
                    obstacle_actionparam = (ActionParamBuild)ActionModel.ParseActionDetail(data).m_param;
                    BuildingDetail building_detail = BuildingModel.GetBuildingDetailByPos(obstacle_actionparam.m_place_id);
                    AddReward(building_detail.m_reward_list);
                    AddBuffReward(building_detail.m_buff_list);
                    RemoveObstacleInCityList(obstacle_actionparam.m_place_id);
                    action_list.Clear();
                    DataManager.SetTable("svr_action_list", action_list);
                    DataManager.UpdateTable("svr_action_list");
                    DataManager.UpdateTable("svr_login");                 
                    DataManager.UpdateTable("svr_city_list");
                    MsgManager.Broadcast(MsgHelper.Action("OnClick", "action_waiting_task_over"), new Hashtable());
                }
                else
                {
                    // Not yet due: the finished-task list is emptied and the action list
                    // republished unchanged, as in the type-1 branch.
                    ClearFinishTask();
                    DataManager.UpdateTable("svr_action_list");
                    DataManager.UpdateTable("svr_login");
                }
            }
            else if (action_type == 3)
            {
                // Type 3 research: once due, its rewards and buffs are granted, the research slot
                // numbered by the research id is set to the target level, and a tip of type 4 with
                // parameter "id&level&0" is posted. Example: research 7 to level 2 gives "7&2&0".
                if (end_time <= TimerManager.GameTime())
                {
                    ActionParamResearch research_actionparam = new ActionParamResearch();
                    research_actionparam = (ActionParamResearch)ActionModel.ParseActionDetail(data).m_param;
                    ResearchDetail detail = ResearchModel.GetResearchDetail(research_actionparam.m_id);
                    AddReward(detail.m_reward_list);
                    //添加科技BUFF
                    AddBuffReward(detail.m_buff_list);
                    JSONObject research_list = UserData.GetResearchListJson();
                    research_list.SetField(research_actionparam.m_id, new JSONObject(research_actionparam.m_target_level));
                    DataManager.SetTable("svr_research", research_list);
                    DataManager.UpdateTable("svr_research");

                    JSONObject tips_list = new JSONObject(JSONObject.Type.ARRAY);
                    JSONObject a_tip = new JSONObject(JSONObject.Type.ARRAY);
                    a_tip.Add(new JSONObject(TimerManager.GameTime()));
                    a_tip.Add(new JSONObject(4));
                    string param = research_actionparam.m_id.ToString() + "&" + research_actionparam.m_target_level + "&" + 0;
                    a_tip.Add(new JSONObject(param));
                    tips_list.Add(a_tip);
                    DataManager.SetTable("svr_tips", tips_list);
                    DataManager.UpdateTable("svr_tips");

                    action_list.Clear();
                    DataManager.SetTable("svr_action_list", action_list);
                    DataManager.UpdateTable("svr_action_list");
                    DataManager.UpdateTable("svr_login");
                    MsgManager.Broadcast(MsgHelper.Action("OnClick", "action_waiting_task_over"), new Hashtable());
                }
                else
                {
                    // Not yet due: unlike types 1 and 20, the finished-task list is not touched.
                    DataManager.UpdateTable("svr_action_list");
                    DataManager.UpdateTable("svr_login");
                }
            }
            else
            {
                // Any other action type is not completed in this method; once due, its timer
                // restarts from now with the same cost. Either way it is rewritten as the only
                // entry "0".
                if (end_time <= TimerManager.GameTime())
                {
                    begin_time = TimerManager.GameTime();
                    end_time = begin_time + time_cost;
                    basic.SetField(7, new JSONObject(begin_time));
                    basic.SetField(9, new JSONObject(end_time));
                }
                data.SetField("basic", basic);
                action_list.Clear();
                action_list.SetField("0", data);
                DataManager.SetTable("svr_action_list", action_list);
                DataManager.UpdateTable("svr_action_list");
                DataManager.UpdateTable("svr_login");
            }
        }
        else
        {
            // With no valid pending action, the two tables are republished unchanged.
            DataManager.UpdateTable("svr_action_list");
            DataManager.UpdateTable("svr_login");
        }
    }

    /// <summary>
    /// Empties finished_task. doing_task is written back unchanged, and svr_task is published.
    /// </summary>
    public static void ClearFinishTask()
    {
        JSONObject task_list = DataManager.GetTable("svr_task").m_data;
        JSONObject finished_task = task_list["finished_task"];
        JSONObject doing_task = task_list["doing_task"];
        finished_task.Clear();
        task_list.SetField("doing_task", doing_task);
        task_list.SetField("finished_task", finished_task);
        DataManager.SetTable("svr_task", task_list);
        DataManager.UpdateTable("svr_task");
    }

    /// <summary>
    /// When task_id is not -1, finished_task becomes [task_id] if show_task_reward is 1 and empty
    /// otherwise, the task is dropped from doing_task and display_order, and its rewards are
    /// granted. Example: display_order [7, 9, 7] and task 7 give [9]. With task_id -1, only
    /// recent_update, when non-zero, changes before the table is republished.
    /// </summary>
    public static void FinishTask(int task_id, int show_task_reward, int recent_update_task = 0)
    {
        JSONObject task_list = DataManager.GetTable("svr_task").m_data;
        JSONObject finished_task = task_list["finished_task"];
        JSONObject doing_task = task_list["doing_task"];
        JSONObject display_order = task_list["display_order"];
        if (task_id != -1)
        {
            finished_task.Clear();
            if (show_task_reward == 1)
            {
                finished_task.Add(new JSONObject(task_id));
            }
            JSONObject new_doing_task = new JSONObject(JSONObject.Type.OBJECT);
            // doing_task and display_order are rebuilt without the task rather than edited in
            // place, keeping the order of the remaining entries.
            BetterList<string> doing_task_keys = doing_task.keys;
            for (int i = 0, imax = doing_task.keys_count; i < imax; ++i)
            {
                if (doing_task_keys[i] != task_id.ToString())
                {
                    new_doing_task.AddField(doing_task_keys[i], doing_task[doing_task_keys[i]]);
                }
            }
            doing_task = new_doing_task;

            JSONObject new_display_order = new JSONObject(JSONObject.Type.ARRAY);
            for (int i = 0, imax = display_order.list_count; i < imax; ++i)
            {
                if ((int)display_order[i].l != task_id)
                {
                    new_display_order.Add(new JSONObject(display_order[i].l));
                }
            }
            display_order = new_display_order;
            List<Reward> reward_list = TaskModel.GetTaskDetail(task_id).m_reward_list;
            AddReward(reward_list);
        }

        if (recent_update_task != 0)
        {
            task_list.SetField("recent_update", new JSONObject(recent_update_task));
        }

        task_list.SetField("doing_task", doing_task);
        task_list.SetField("finished_task", finished_task);
        task_list.SetField("display_order", display_order);
        DataManager.SetTable("svr_task", task_list);
        DataManager.UpdateTable("svr_task");
        DataManager.UpdateTable("svr_login");
    }

    /// <summary>
    /// Grants each reward in order; each reward stores its table but does not publish it, so the
    /// caller publishes the tables afterwards.
    /// </summary>
    private static void AddReward(List<Reward> reward_list)
    {
        for (int i = 0; i < reward_list.Count; i++)
        {
            Reward reward = reward_list[i];
            RealAddReward(reward);
        }
    }

    private static void RealAddReward(Reward reward)
    {
        // Only reward types 1, 3 and 5 change anything; any other type is ignored.
        switch (reward.m_type)
        {
            // Type 1 adds m_num to gem in svr_login, starting from 0 when the field is missing.
            case 1:
                JSONObject login_info = DataManager.GetTable("svr_login").m_data;
                int gem = 0;
                if (login_info.HasField("gem"))
                {
                    gem = (int)login_info["gem"].l;
                }
                login_info.SetField("gem", new JSONObject(gem + reward.m_num));
                DataManager.SetTable("svr_login", login_info);
                break;

            // Type 3 adds m_num to the resource slot numbered m_id of the first city.
            case 3:
                int index = 0;
                JSONObject city_list = DataManager.GetTable("svr_city_list").m_data;
                JSONObject city = city_list[index];
                JSONObject resource_list = city_list[index]["resource"];
                long resource_num = resource_list[(int)reward.m_id].l;
                resource_list.SetField((int)reward.m_id, new JSONObject(resource_num + reward.m_num));
                city.SetField("resource", resource_list);
                city_list.SetField(index, city);
                DataManager.SetTable("svr_city_list", city_list);
                break;

            // Type 5 adds exp and raises the level by at most one. The new exp total is compared
            // with a0 of the LordExp row for level plus one; when that row is missing, a0 becomes
            // int.MaxValue and no level is gained. Example: level 3 with 90 exp plus 20 gives 110;
            // if row 4 has a0 of 100, the level becomes 4, even if 110 would also reach row 5.
            case 5:
                DataTable table = DataManager.GetTable("svr_player");
                table.m_seq_num++;
                JSONObject player = table.m_data;
                long exp = reward.m_num;
                exp += player["exp"].l;
                player.SetField("exp", new JSONObject(exp));
                int level = (int)player["level"].l;
                GameBaseData.LordExp docm_lord_exp = new GameBaseData.LordExp();
                if (!GameData.TryGetLordExpById(level + 1, ref docm_lord_exp))
                {
                    docm_lord_exp.a0 = int.MaxValue;
                }
                if (docm_lord_exp.a0 <= exp)
                {
                    level += 1;
                }

                player.SetField("level", new JSONObject(level));
                DataManager.SetTable("svr_player", player);
                break;
        }
    }

    private static void AddBuffReward(List<BuffReward> reward_list)
    {
        for (int i = 0; i < reward_list.Count; i++)
        {
            BuffReward reward = reward_list[i];
            RealAddBuffReward(reward);
        }
    }

    /// <summary>
    /// Buff 84 adds m_val to the player's force, and buff 8 adds m_val to slot 8 of the buff array
    /// before storing it as svr_buff. Every other buff id is ignored. Neither table is published
    /// here.
    /// </summary>
    private static void RealAddBuffReward(BuffReward reward)
    {
        switch (reward.m_id)
        {
            case 84://战力
                DataTable table = DataManager.GetTable("svr_player");
                table.m_seq_num++;
                JSONObject player_info = table.m_data;
                long force = reward.m_val;
                force += player_info["force"].l;
                player_info.SetField("force", new JSONObject(force));
                DataManager.SetTable("svr_player", player_info);
                break;
            case 8:
                JSONObject buff_list = UserData.GetBuffEffectNumJson();
                long value = buff_list[reward.m_id].l;
                buff_list.SetField(reward.m_id, new JSONObject(value + reward.m_val));
                DataManager.SetTable("svr_buff", buff_list);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Queues a building upgrade as the only pending action, deducts the requirements of the
    /// building at its current level, and empties the finished-task list. Example: target level 3
    /// deducts the level-2 requirements. key0 is not read, and svr_task is stored without being
    /// published.
    /// </summary>
    public static void HandleBuild(MdNetParam param)
    {
        int pos_id = (int)param.m_params["key1"];
        int build_id = (int)param.m_params["key2"];
        int target_level = (int)param.m_params["key3"];
        long time_cost = long.Parse(param.m_params["key4"].ToString());
        //建筑升级

        long now = TimerManager.GameTime();
        JSONObject param_self = GetActionParam(ACTION_TYPE.BUILD_UPGRADE);
        param_self.SetField("pos", new JSONObject((long)pos_id));
        param_self.SetField("id", new JSONObject((long)build_id));
        param_self.SetField("target_lv", new JSONObject((long)target_level));

        JSONObject svr_building_action = GetSelfAction(0, now, time_cost, now + time_cost, ACTION_TYPE.BUILD_UPGRADE, ACTION_CATEGORY.BUILD, param_self);
        JSONObject svr_action_list = new JSONObject(JSONObject.Type.OBJECT);
        svr_action_list.SetField("0", svr_building_action);

        DataManager.SetTable("svr_action_list", svr_action_list);
        BuildingDetail detail = BuildingModel.GetBuildingDetail(build_id, target_level - 1, pos_id);
        List<Requirement> nList = new List<Requirement>();
        nList = detail.m_requirement;
        HandleDesRequirResource(nList);
        ClearTaskFinishTabel();
        DataManager.UpdateTable("svr_login");
        DataManager.UpdateTable("svr_action_list");
        DataManager.UpdateTable("svr_city_list");
    }

    public static void ClearTaskFinishTabel()
    {
        JSONObject task_list = DataManager.GetTable("svr_task").m_data;
        JSONObject finished_task = task_list["finished_task"];
        finished_task.Clear();
        task_list.SetField("finished_task", finished_task);
        DataManager.SetTable("svr_task", task_list);
    }

    /// <summary>
    /// Queues troop training as the only pending action and deducts the troop's requirement list as
    /// TrainModel returns it. key2 is unboxed directly to long, so it must be a boxed long, unlike
    /// the handlers that parse their time cost.
    /// </summary>
    public static void HandleTrain(MdNetParam param)
    {
        int troop_id = (int)param.m_params["key0"];
        int train_num = (int)param.m_params["key1"];
        long time_cost = (long)param.m_params["key2"];
        long now = TimerManager.GameTime();
        JSONObject param_self = GetActionParam(ACTION_TYPE.TROOP_TRAIN);
        param_self.SetField("id", new JSONObject((long)troop_id));
        param_self.SetField("num", new JSONObject((long)train_num));
        JSONObject svr_troop_train_action = GetSelfAction(0, now, time_cost, now + time_cost, ACTION_TYPE.TROOP_TRAIN, ACTION_CATEGORY.TRAIN, param_self);
        JSONObject svr_action_list = new JSONObject(JSONObject.Type.OBJECT);
        svr_action_list.SetField("0", svr_troop_train_action);

        DataManager.SetTable("svr_action_list", svr_action_list);
        List<Requirement> nList = new List<Requirement>();
        nList = TrainModel.GetTroopDetail(troop_id).m_requirement; ;
        HandleDesRequirResource(nList);

        // Posts the troop tip built by TipModel.ParseTroopTip for tip id 1001 and the trained
        // troop.
        TipModel.AddTips(TipModel.ParseTroopTip(1001, troop_id));
        DataManager.UpdateTable("svr_city_list");
        DataManager.UpdateTable("svr_login");
        DataManager.UpdateTable("svr_action_list");
    }



    /// <summary>
    /// Queues a research upgrade as the only pending action, in the BUILD category, and deducts the
    /// research's requirements. key3 is parsed through ToString, as in HandleBuild.
    /// </summary>
    public static void HandleResearch(MdNetParam param)
    {
        int research_id = (int)param.m_params["key1"];
        int target_level = (int)param.m_params["key2"];
        long time_cost = long.Parse(param.m_params["key3"].ToString());
        long now = TimerManager.GameTime();
        JSONObject param_self = GetActionParam(ACTION_TYPE.RESEARCH);
        param_self.SetField("id", new JSONObject((long)research_id));
        param_self.SetField("target_lv", new JSONObject((long)target_level));
        JSONObject svr_research_action = GetSelfAction(0, now, time_cost, now + time_cost, ACTION_TYPE.RESEARCH, ACTION_CATEGORY.BUILD, param_self);
        JSONObject svr_action_list = new JSONObject(JSONObject.Type.OBJECT);
        svr_action_list.SetField("0", svr_research_action);

        DataManager.SetTable("svr_action_list", svr_action_list);
        List<Requirement> nList = new List<Requirement>();
        nList = ResearchModel.GetResearchDetail(research_id).m_requirement;
        HandleDesRequirResource(nList);
        DataManager.UpdateTable("svr_action_list");
        DataManager.UpdateTable("svr_login");
    }

    /// <summary>
    /// Finishes the pending action at once. The action list is emptied first; the action read
    /// beforehand is then applied, with building completion for type 1 and obstacle removal for
    /// type 20. An action of any other type is dropped without effect.
    /// </summary>
    private static void HandleSpeedUp(MdNetParam param)
    {
        JSONObject action_list = DataManager.GetTable("svr_action_list").m_data;
        if (action_list.keys_count > 0)
        {
            JSONObject new_al = new JSONObject(JSONObject.Type.OBJECT);
            JSONObject data = action_list[action_list.keys_at(0)];
            new_al.Clear();
            DataManager.SetTable("svr_action_list", new_al);

            ActionDetail actiondetail = ActionModel.ParseActionDetail(data);
            if (actiondetail.m_action_type == 1)
            {
                ActionParamBuild build_actionparam = (ActionParamBuild)actiondetail.m_param;
                // As in HandleLoginGet, rewards and buffs come from the detail at target level
                // minus one, the level the building has before this upgrade completes.
                BuildingDetail building_detail = BuildingModel.GetBuildingDetail(build_actionparam.m_id, build_actionparam.m_target_level - 1, build_actionparam.m_place_id);
                AddReward(building_detail.m_reward_list);
                //添加建筑BUFF
                AddBuffReward(building_detail.m_buff_list);
                SetBuildLevel(build_actionparam.m_place_id, build_actionparam.m_id, build_actionparam.m_target_level);
                SetBuildLevelTip(build_actionparam.m_id, build_actionparam.m_target_level);
                DataManager.UpdateTable("svr_city_list");
            }
            else if (actiondetail.m_action_type == 20)
            {                
                ActionParamBuild obstacle_actionparam = (ActionParamBuild)actiondetail.m_param;
                BuildingDetail building_detail = BuildingModel.GetBuildingDetailByPos(obstacle_actionparam.m_place_id);
                AddReward(building_detail.m_reward_list);
                AddBuffReward(building_detail.m_buff_list);
                RemoveObstacleInCityList(obstacle_actionparam.m_place_id);                
                DataManager.UpdateTable("svr_city_list");
            }
            DataManager.UpdateTable("svr_login");
            DataManager.UpdateTable("svr_action_list");
            DataManager.UpdateTable("svr_display_action");
            // Logs the action list, which is empty at this point, at error level.
            Debug.LogError("svr_action_list:" + DataManager.GetTable("svr_action_list").m_data.ToString());
        }
    }


    /// <summary>
    /// Same completion as HandleSpeedUp, with two differences: the finished-task list is emptied
    /// before the action is applied, and the task-over broadcast is sent afterwards.
    /// </summary>
    private static void HandFreeSpeedUp(MdNetParam param)
    {
        JSONObject action_list = DataManager.GetTable("svr_action_list").m_data;
        if (action_list.keys_count > 0)
        {
            JSONObject new_al = new JSONObject(JSONObject.Type.OBJECT);
            JSONObject data = action_list[action_list.keys_at(0)];
            new_al.Clear();
            DataManager.SetTable("svr_action_list", new_al);
            ActionParamBuild build_actionparam = new ActionParamBuild();
            ActionDetail actiondetail = ActionModel.ParseActionDetail(data);
            ClearTaskFinishTabel();
            if (actiondetail.m_action_type == 1)//升级建筑
            {
                build_actionparam = (ActionParamBuild)actiondetail.m_param;
                BuildingDetail building_detail = BuildingModel.GetBuildingDetail(build_actionparam.m_id, build_actionparam.m_target_level - 1, build_actionparam.m_place_id);
                AddReward(building_detail.m_reward_list);
                //添加建筑BUFF
                AddBuffReward(building_detail.m_buff_list);
                SetBuildLevel(build_actionparam.m_place_id, build_actionparam.m_id, build_actionparam.m_target_level);
                SetBuildLevelTip(build_actionparam.m_id, build_actionparam.m_target_level);
                DataManager.UpdateTable("svr_city_list");
            }
            else if (actiondetail.m_action_type == 20) //清理障碍物
            {
                build_actionparam = (ActionParamBuild)actiondetail.m_param;
                BuildingDetail building_detail = BuildingModel.GetBuildingDetailByPos(build_actionparam.m_place_id);
                AddReward(building_detail.m_reward_list);
                AddBuffReward(building_detail.m_buff_list);
                RemoveObstacleInCityList(build_actionparam.m_place_id);
                DataManager.UpdateTable("svr_city_list");
            }
            DataManager.UpdateTable("svr_login");
            DataManager.UpdateTable("svr_action_list");
            DataManager.UpdateTable("svr_display_action");
            MsgManager.Broadcast(MsgHelper.Action("OnClick", "action_waiting_task_over"), new Hashtable());
        }
    }

    /// <summary>
    /// Applies an item by its function type; a function type not handled below changes nothing.
    /// is_use is true only for "item_use", which then removes one of the item from the bag;
    /// "item_buy_and_use" leaves the bag untouched.
    /// </summary>
    private static void HandleUseItem(MdNetParam param, bool is_use = false)
    {
        int index = 0;
        int item_id = (int)param.m_params["key0"];
        long item_num = (long)param.m_params["key1"];
        Item docm_item = ItemModel.GetItemById(item_id);
        switch (docm_item.m_function_type)
        {
            // The pending action's end time is cut by a14[0].list[2] of the item's data. While the
            // new end is still in the future, only the end time changes. Otherwise the action is
            // completed and removed. Example: end 500, cut 300, now 250 gives 200, which is not
            // after 250, so the action completes.
            case 10001://减少行军时间
                        JSONObject action_list = DataManager.GetTable("svr_action_list").m_data;
                        if (action_list.keys_count > 0)
                        {
                            JSONObject new_al = new JSONObject(JSONObject.Type.OBJECT);
                            JSONObject data = action_list[action_list.keys_at(0)];
                            long end = data["basic"][9].l;
                            Dictionary<int, GameBaseData.Item> item = GameData.GetItemDict();
                            long reduce_time = item[docm_item.m_id].a14[0].list[2];
                            end = end - reduce_time;
                            JSONObject basic=data["basic"];
                            if (end > TimerManager.GameTime())
                            {
                                basic.SetField(9, new JSONObject(end));
                                data.SetField("basic", basic);
                                new_al.Clear();
                                new_al.SetField("0", data);

                            }
                            else
                            {
                                // On completion, an action of type 4 adds param slot 1, the count,
                                // to the city's troop slot named by param slot 0, sets total_troop
                                // to that slot's new count, and posts tip type 5 as "id&count". A
                                // completed action of another type is only removed.
                                if (basic[10].l == 4)
                                {
                                    JSONObject param_ = data["param"];
                                    int troop_id = (int)param_[0].l;
                                    int troop_num = (int)param_[1].l;
                                    JSONObject city_list = DataManager.GetTable("svr_city_list").m_data;
                                    JSONObject city = city_list[index];
                                    JSONObject own_troop = city["troop"];
                                    int total_num = troop_num + (int)own_troop[troop_id].l;
                                    own_troop.SetField(troop_id, new JSONObject(total_num));
                                    city.SetField("troop", own_troop);
                                    city.SetField("total_troop", new JSONObject((long)total_num));
                                    city_list.SetField(index, city);
                                    DataManager.SetTable("svr_city_list", city_list);

                                    JSONObject tips_list = new JSONObject(JSONObject.Type.ARRAY);
                                    JSONObject a_tip = new JSONObject(JSONObject.Type.ARRAY);
                                    a_tip.Add(new JSONObject(TimerManager.GameTime()));
                                    a_tip.Add(new JSONObject(5));
                                    string param1 = troop_id.ToString() + "&" + troop_num;
                                    a_tip.Add(new JSONObject(param1));
                                    tips_list.Add(a_tip);
                                    DataManager.SetTable("svr_tips", tips_list);
                                    DataManager.UpdateTable("svr_tips");
                            }
                                // In both branches the action list ends up empty.
                                new_al.Clear();
                            }
                            DataManager.SetTable("svr_action_list", new_al);
                            DataManager.UpdateTable("svr_action_list");
                            DataManager.UpdateTable("svr_display_action");
                            DataManager.UpdateTable("svr_city_list");
                            DataManager.UpdateTable("svr_login");
                        }
                break;
            case 10014:
                 // The experience amount is a14[0].list[2] of the item's data; the loop stops at
                 // the first knight whose slot 0 equals key1.
                 JSONObject knight_list = DataManager.GetTable("svr_knight_list").m_data;
                Dictionary<int, GameBaseData.Item> y_item = GameData.GetItemDict();
                long knight_add_exp = y_item[docm_item.m_id].a14[0].list[2];

                for (int i = 0; i < knight_list.list_count; i++)
                {
                    // The knight is matched by id from item_num, but its experience is read from
                    // list position item_num. This only holds when ids equal positions.
                    if ((int)knight_list[i][0].l == item_num)
                    {
                        long knight_exp = knight_list[(int)item_num][3].l;
                        knight_list[i].SetField(3, new JSONObject(knight_add_exp + knight_exp));
                        DataManager.SetTable("svr_knight_list", knight_list);
                        DataManager.UpdateTable("svr_knight_list");
                        DataManager.UpdateTable("svr_login");
                        break;

                    }
                }
                break;
            // Adds the item's a14[0].list[2] to the player's exp without the level check that
            // reward type 5 makes.
            case 10028:
                DataTable table = DataManager.GetTable("svr_player");
                table.m_seq_num++;
                JSONObject player = table.m_data;

                Dictionary<int, GameBaseData.Item> lord_item = GameData.GetItemDict();
                long add_exp = lord_item[docm_item.m_id].a14[0].list[2];
                add_exp += player["exp"].l;
                player.SetField("exp", new JSONObject(add_exp));
                DataManager.SetTable("svr_player", player);
                DataManager.UpdateTable("svr_player");
                DataManager.UpdateTable("svr_login");
                break;
        }

        if (is_use)
        {
            DescItem(item_id);
        }
    }

    /// <summary>
    /// For the first knight whose slot 0 equals key0, sets slot 1 to 2 and slot 2 to the city id
    /// from key1. When no knight matches, nothing is stored or published.
    /// </summary>
    private static void HandleAssignKnight(MdNetParam param)
    {
        int index = (int)param.m_params["key0"];
        int city_id = (int)param.m_params["key1"];
        JSONObject knight_list = DataManager.GetTable("svr_knight_list").m_data;

        for (int i = 0; i < knight_list.list_count; i++)
        {
            if ((int)knight_list[i][0].l == index)
            {
                JSONObject new_city_id =new JSONObject( (long)city_id);
                knight_list[i].SetField(1, new JSONObject(2L));
                knight_list[i].SetField(2, new_city_id);
                DataManager.SetTable("svr_knight_list", knight_list);
                DataManager.UpdateTable("svr_login");
                DataManager.UpdateTable("svr_knight_list");
                break;
            }
        }
    }

    /// <summary>
    /// Subtracts num from the gem count in svr_login and stores the table without publishing it;
    /// the gem field must already exist.
    /// </summary>
    private static void DescGem(int num)
    {
        JSONObject login_info = DataManager.GetTable("svr_login").m_data;
        num = (int)login_info["gem"].l - num;
        login_info.SetField("gem", new JSONObject((long)num));
        DataManager.SetTable("svr_login", login_info);
    }

    /// <summary>
    /// Subtracts num, by default 1, from the item's count in the bag and publishes svr_bag. The
    /// item's key must already be present in item_list.
    /// </summary>
    private static void DescItem(int item_id, int num = 1)
    {
        JSONObject item_info = DataManager.GetTable("svr_bag").m_data;
        num = (int)item_info["item_list"][item_id.ToString()].l - num;
        JSONObject item_list = item_info["item_list"];
        item_list.SetField(item_id.ToString(), new JSONObject((long)num));
        item_info.SetField("item_list", item_list);
        DataManager.SetTable("svr_bag", item_info);
        DataManager.UpdateTable("svr_bag");
    }

    //拿到点击资源，消耗的资源类型，数量。
    //本方法在向服务器发消息时，修改了存储在本地的城市资源及物品的信息
    private static void HandleDesRequirResource(List< Requirement> requir_list)
    {

        // Requirement type 3 subtracts from the resource slot numbered m_id, and type 0 removes
        // items through DescItem, which publishes svr_bag itself. Any other type is ignored. The
        // city list is stored but not published, so callers publish svr_city_list afterwards.
        int index = 0;
        JSONObject city_list = DataManager.GetTable("svr_city_list").m_data;
        JSONObject city = city_list[index];
        JSONObject resource_list = city_list[index]["resource"];
        for (int i = 0; i < requir_list.Count; i++)
        {
            if (requir_list[i].m_type == 3)
            {
                int id = requir_list[i].m_id;
                long num = resource_list[id].l - requir_list[i].m_require;
                resource_list.SetField(id, new JSONObject(num));
            }
            else if (requir_list[i].m_type == 0)
            {
                DescItem(requir_list[i].m_id, (int)requir_list[i].m_require);
            }
        }
        city.SetField("resource", resource_list);
        city_list.SetField(index, city);
        DataManager.SetTable("svr_city_list", city_list);
    }

    /// <summary>
    /// Writes [build_id, level] under the place key in the first city's building object, replacing
    /// whatever was there. The city list is stored but not published.
    /// </summary>
    public static void SetBuildLevel(int pos, int build_id, int level)
    {
        int index = 0;
        JSONObject city_list = DataManager.GetTable("svr_city_list").m_data;
        JSONObject city = city_list[index];
        JSONObject building_list = city_list[index]["building"];
        JSONObject param_list = new JSONObject(JSONObject.Type.ARRAY);
        param_list.Add(new JSONObject((long)build_id));
        param_list.Add(new JSONObject((long)level));
        building_list.SetField(pos.ToString(), param_list);
        city.SetField("building", building_list);
        city_list.SetField(index, city);
        DataManager.SetTable("svr_city_list", city_list);
    }

    /// <summary>
    /// Replaces svr_tips with one tip of type 3 whose parameter is "id&amp;level", then publishes
    /// it. Example: building 12 at level 2 gives "12&amp;2".
    /// </summary>
    public static void SetBuildLevelTip(int build_id, int level)
    {
        JSONObject tips_list = new JSONObject(JSONObject.Type.ARRAY);

        JSONObject a_tip = new JSONObject(JSONObject.Type.ARRAY);
        a_tip.Add(new JSONObject(TimerManager.GameTime()));
        a_tip.Add(new JSONObject(3));
        string param = build_id.ToString() + "&" + level;
        a_tip.Add(new JSONObject(param));

        tips_list.Add(a_tip);
        DataManager.SetTable("svr_tips", tips_list);
        DataManager.UpdateTable("svr_tips");
    }

    /// <summary>
    /// Adds or overwrites each section present in Require_data, then runs the step for the given
    /// guide id. The stage steps run even when Require_data is invalid. The main tables are stored
    /// at the end: player, bag and research are published here, and PrepareGuid publishes the city
    /// list and login table.
    /// </summary>
    public static void PrepareGuidData(JSONObject Require_data, int guid_id)
    {
        JSONObject login_info = DataManager.GetTable("svr_login").m_data;
        JSONObject bag_info = DataManager.GetTable("svr_bag").m_data;
        JSONObject city_list = DataManager.GetTable("svr_city_list").m_data;
        JSONObject research_list = DataManager.GetTable("svr_research").m_data;
        JSONObject play_info = DataManager.GetTable("svr_player").m_data;
        JSONObject buff_info = DataManager.GetTable("svr_buff").m_data;
        if (JSONObject.IsValid(Require_data))
        {
            string str_id;
            int index = 0;
            int num = 0;

            // Resources are added slot by slot. Example: require [100, 0, 50] on [10, 20, 30]
            // gives [110, 20, 80].
            JSONObject require = Require_data["resource"];
            if (JSONObject.IsValid(require))
            {
                JSONObject resource_list = city_list[index]["resource"];
                JSONObject city = city_list[index];
                for (int i = 0; i < require.list_count; i++)
                {
                    num = (int)require[i].l;
                    long have_num = resource_list[i].l;
                    resource_list.SetField(i, new JSONObject(have_num + num));
                }
                city.SetField("resource", resource_list);
                city_list.SetField(index, city);
            }
            require = Require_data["item_list"];
            if (JSONObject.IsValid(require))
            {
                BetterList<string> item_list_key = require.keys;

                // Items are keyed by string id; an item missing from the bag starts at 0 before
                // the count is added.
                for (int i = 0; i < require.keys_count; i++)
                {
                    str_id = item_list_key[i];
                    num = (int)require[str_id].l;
                    JSONObject bag = bag_info["item_list"];
                    int have_num = 0;

                    if (bag.HasField(str_id))
                    {
                        have_num = (int)bag[str_id].l;
                    }
                    bag.SetField(str_id, new JSONObject((long)(have_num + num)));
                    bag_info.SetField("item_list", bag);
                }
            }

            require = Require_data["gem"];
            if (JSONObject.IsValid(require))
            {
                num = (int)require.l;
                int have_num = 0;

                if (login_info.HasField("gem"))
                {
                    have_num = (int)login_info["gem"].l;
                }

                login_info.SetField("gem", new JSONObject((long)(have_num + num)));
            }

            // Each building key is a place id whose [id, level] value overwrites the first city's
            // entry at that place.
            require = Require_data["building"];
            if (JSONObject.IsValid(require))
            {
                BetterList<string> building_list = require.keys;
                for (int i = 0; i < require.list_count; i++)
                {
                    JSONObject building = city_list[index]["building"];
                    JSONObject city = city_list[index];
                    str_id = building_list[i];

                    int id = (int)require[str_id][0].l;
                    num = (int)require[str_id][1].l;
                    JSONObject param_list = new JSONObject(JSONObject.Type.ARRAY);
                    param_list.Add(new JSONObject((long)id));
                    param_list.Add(new JSONObject((long)num));
                    building.SetField(str_id, param_list);
                    city.SetField("building", building);
                    city_list.SetField(index, city);
                }
            }

            // Research values are written over the existing slots by position, not added to them.
            require = Require_data["research"];
            if (JSONObject.IsValid(require))
            {
                for (int i = 0; i < require.list_count; i++)
                {
                    num = (int)require[i].l;
                    research_list.SetField(i, new JSONObject((long)num));
                }
            }

            // A troop slot is raised to the required count only when it is at or below zero and
            // below that count; the loop stops at the shorter of the two arrays. Example: troops
            // [0, 5] and require [10, 10] give [10, 5].
            JSONObject troop_operate = Require_data["troop"];
            if (JSONObject.IsValid(troop_operate))
            {
                JSONObject troop_list = city_list[index]["troop"];
                JSONObject city = city_list[index];
                for (int i = 0; i < troop_operate.list_count && i < troop_list.list_count; i++)
                {
                    if (troop_list[i].l < troop_operate[i].l && troop_list[i].l <= 0)
                    {
                        troop_list.SetField(i, new JSONObject(troop_operate[i].l));
                    }
                }
                city.SetField("troop", troop_list);
                city_list.SetField(index, city);
            }

            // The VIP end time becomes the game time plus the given value.
            JSONObject vip_flag = Require_data["vip_time"];
            if (JSONObject.IsValid(vip_flag))
            {
                long vip_valid_time = vip_flag.l + TimerManager.GameTime();
                play_info.SetField("vip_etime", new JSONObject(vip_valid_time));
            }


            // Buff keys are parsed as ints, so a non-numeric key throws. A slot is written only
            // when its index is below the current length of the buff array; the rest are skipped.
            JSONObject buff_operate = Require_data["svr_buff"];
            if (JSONObject.IsValid(buff_operate))
            {
                int num_total = buff_info.list_count;
                BetterList<string> buff_ids = buff_operate.keys;
                for (int i = 0; i < buff_operate.keys_count; i++)
                {
                    string buff_id = buff_ids[i];
                    int id_num = int.Parse(buff_id);
                    if (num_total > id_num)
                    {
                        buff_info.SetField(id_num, buff_operate[buff_id]);
                    }
                }
            }

            #region 武将
            // Each knight entry is copied by reparsing its text, so renumbering slot 0 leaves the
            // guide data alone. New ids continue from the current list length. Example: 2 existing
            // knights plus 2 new ones get ids 2 and 3. For guide 4 knights are added only when the
            // list is empty.
            JSONObject knight_operate = Require_data["svr_knight_list"];
            JSONObject knight_info = DataManager.GetTable("svr_knight_list").m_data;

            if (JSONObject.IsValid(knight_operate))
            {
                if(guid_id == 4){
                    //武将为空才添加
                    if(knight_info.list_count <= 0){
                        for(int i = 0; i < knight_operate.list_count; ++i){
                            JSONObject orgData = new JSONObject(knight_operate[i].ToString());
                            orgData.SetField(0, new JSONObject((long)knight_info.list_count));
                            knight_info.Add(orgData);
                        }
                    }
                }else {
                    for (int i = 0; i < knight_operate.list_count; ++i) {
                        JSONObject orgData = new JSONObject(knight_operate[i].ToString());
                        orgData.SetField(0, new JSONObject((long)knight_info.list_count));
                        knight_info.Add(orgData);
                    }
                }
                
                DataManager.SetTable("svr_knight_list",knight_info);
                DataManager.UpdateTable("svr_knight_list");
            }
            #endregion
                     
            
        }

        // Guides 3, 2, 4 and 5 each look up the building for a given attribute type and complete,
        // at its target level and with a tip, the first entry of GetActionDetailList(1, 0) whose
        // building id matches.
        if (guid_id == 3)//资源采集设置顶掉again
        {
            int build_id = BuildingModel.GetBuildingAttrByType(19).m_id;//伐木场
            List<ActionDetail> action_list = ActionModel.GetActionDetailList(1, 0);
            for (int i = 0; i < action_list.Count; i++)
            {
                ActionParamBuild action_param = (ActionParamBuild)action_list[i].m_param;
                if (action_param.m_id == build_id)
                {
                    SetBuildLevel(action_param.m_place_id, action_param.m_id, action_param.m_target_level);
                    SetBuildLevelTip(action_param.m_id, action_param.m_target_level);
                    break;
                }
            }
        }
        else if (guid_id == 2)//引导与军官交互
        {
            int build_id = BuildingModel.GetBuildingAttrByType(2).m_id;//城墙
            List<ActionDetail> action_list = ActionModel.GetActionDetailList(1, 0);
            for (int i = 0; i < action_list.Count; i++)
            {
                ActionParamBuild action_param = (ActionParamBuild)action_list[i].m_param;
                if (action_param.m_id == build_id)
                {
                    SetBuildLevel(action_param.m_place_id, action_param.m_id, action_param.m_target_level);
                    SetBuildLevelTip(action_param.m_id, action_param.m_target_level);
                    break;
                }
            }
        }
        else if (guid_id == 4)
        {
            int build_id = BuildingModel.GetBuildingAttrByType(3).m_id;//书院
            List<ActionDetail> action_list = ActionModel.GetActionDetailList(1, 0);
            for (int i = 0; i < action_list.Count; i++)
            {
                ActionParamBuild action_param = (ActionParamBuild)action_list[i].m_param;
                if (action_param.m_id == build_id)
                {
                    SetBuildLevel(action_param.m_place_id, action_param.m_id, action_param.m_target_level);
                    SetBuildLevelTip(action_param.m_id, action_param.m_target_level);
                    break;
                }
            }
        }
        else if(guid_id == 1) { //更改任务
            // Guide 1 copies doing_task, recent_update and display_order from the guide's svr_task
            // and sets next_refresh_time to the game time plus 86400. The task operate record is
            // cleared even when the guide has no svr_task.
            JSONObject guide = OpData.GetGuideParam();
            if (JSONObject.IsValid(guide) && guide.HasField("svr_task"))
            { 
                
                JSONObject svr_task = guide["svr_task"];
                JSONObject task_list = svr_task["doing_task"];
                JSONObject recent_update_task_id = svr_task["recent_update"];
                JSONObject display_order = svr_task["display_order"];
                JSONObject svr_task_table = DataManager.GetTable("svr_task").m_data;
                svr_task_table.SetField("doing_task", task_list);
                svr_task_table.SetField("recent_update", recent_update_task_id);
                svr_task_table.SetField("display_order", display_order);
                long last_refresh_time = TimerManager.GameTime() + 86400;
                svr_task_table.SetField("next_refresh_time", new JSONObject(last_refresh_time));
                DataManager.SetTable("svr_task", svr_task_table);
                DataManager.UpdateTable("svr_task");
            }
            TaskModel.ClearTaskOperateRecord();
        }
        else if (guid_id == 5)//新手加载地图
        {
            // Guide 5 clears the map cache before storing the rebuilt svr_map_new; unlike
            // HandleMapGet, no request param is passed with it.
            MapModel.ClearCache();
            int build_id = BuildingModel.GetBuildingAttrByType(6).m_id;//驿站
            List<ActionDetail> action_list = ActionModel.GetActionDetailList(1, 0);
            for (int i = 0; i < action_list.Count; i++)
            {
                ActionParamBuild action_param = (ActionParamBuild)action_list[i].m_param;
                if (action_param.m_id == build_id)
                {
                    SetBuildLevel(action_param.m_place_id, action_param.m_id, action_param.m_target_level);
                    SetBuildLevelTip(action_param.m_id, action_param.m_target_level);
                    break;
                }
            }
            JSONObject guide = OpData.GetGuideParam();
            if (JSONObject.IsValid(guide) && guide.HasField("svr_map"))
            {
                JSONObject svr_map = guide["svr_map"];
                svr_map = UpdateSvrMap(svr_map);
                DataManager.SetTable("svr_map_new", svr_map);
                DataManager.UpdateTable("svr_map_new");
            }
        }
        // These five tables are stored whether or not Require_data was valid.
        DataManager.SetTable("svr_player", play_info);
        DataManager.SetTable("svr_login", login_info);
        DataManager.SetTable("svr_bag", bag_info);
        DataManager.SetTable("svr_city_list", city_list);
        DataManager.SetTable("svr_research", research_list);
        DataManager.UpdateTable("svr_player");
        DataManager.UpdateTable("svr_bag");
        DataManager.UpdateTable("svr_research");
    }


    /// <summary>
    /// Stage 1 builds a "guide_finish" request marked as a login request; any other stage builds
    /// "guide_finish_stage" with the stage number in key0. The timeout is 30 in both cases, and
    /// IsFinishRequest recognises both commands.
    /// </summary>
    public static MdNetParam Finish(int stage)
    {
        MdNetParam param;
        if (stage == 1)
        {
            param = new MdNetParam(Const.s_server_url, "guide_finish", 0, false, false, false, false, false);
            param.SetIsLogin();
        }
        else
        {
            param = new MdNetParam(Const.s_server_url, "guide_finish_stage", 0, false, false, false, false, false);
            param.AddParam("key0", stage);
        }
        param.m_time_out = 30;
        return param;
    }

    public static bool IsGuideing()
    {
        // Any non-zero stage index counts as guiding, and 0 counts as finished.
        return GetCurStageIndex() != 0;
    }

    public static bool IsNewUser()
    {
        // A user id of 0 is treated as a new user.
        return UserData.GetUserId() == 0;
    }
    public static void SetNotForceGuideing(bool guiding)
    {
        m_is_not_force_guiding = guiding;
    }

    public static bool IsNotForceGuideing()
    {
        return m_is_not_force_guiding;
    }

    public static bool IsFinishRequest(NetParam param)
    {
        // The match is by substring, so any command containing "guide_finish" counts, including
        // "guide_finish_stage".
        if (!string.IsNullOrEmpty(param.m_command))
        {
            return param.m_command.Contains("guide_finish") || param.m_command.Contains("guide_finish_stage");
        }
        return false;
    }

    //返回引导索引，0 表示引导已经完成
    public static int GetCurStageIndex()
    {
        // The stage is recomputed only when svr_login exists and its sequence number is greater
        // than the last one seen; otherwise the cached index is returned, including when the table
        // is null. Example: last seen 5 and table at 5 returns the cache; table at 6 recomputes
        // and stores 6.
        DataTable table = DataManager.GetTable("svr_login");
        if (table != null && m_svr_seq_num < table.m_seq_num) {
            m_svr_seq_num = table.m_seq_num;
        } else {
            return m_last_stage_index;
        }
 
        // Among the triggers, chooses the guide that is not yet claimed, whose conditions are met,
        // and has the highest priority. Because the comparison is strict and priority starts at
        // -1, ties keep the first one seen and a negative priority is never chosen. Example: id 2
        // at priority 3 and id 5 at priority 7, both eligible, give 5; with none eligible the
        // result is 0.
        int index = 0;
        int priority = -1;
        JSONObject trigger = OpData.GetGuideTrigger();
        if (JSONObject.IsValid(trigger))
        {
            BetterList<string> trigger_list = trigger.keys;
            for (int i = 0; i < trigger.keys_count; ++i)
            {
                int guid_id = (int)trigger[trigger_list[i]]["id"].l;
                int priority_new = (int)trigger[trigger_list[i]]["priority"].l;
                if (!IsClaim(guid_id) && IsFinishWithPlayerData(guid_id) && priority_new > priority)
                {   //条件已经满足，而且还没领取
                    index = guid_id;
                    priority = priority_new;
                }
            }
        }
        m_last_stage_index = index;
        return index;
    }

    public static bool IsClaim(int guid_id)
    {
        // A guide counts as claimed when its id appears anywhere in the guide flag array.
        JSONObject newbie = UserData.GetGuideFlagJson();
        if (JSONObject.IsValid(newbie))
        {
            for (int i = 0; i < newbie.list_count; i++)
            {
                if (guid_id == (int)newbie[i].l)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Reads the trigger's "o" section: a0 is the function type, a1 the required level, a2 a value
    /// used by guide 6. Guide 1 is always met. Guides 2 to 5 use the highest level among buildings
    /// of that function, counting a level-0 building that is upgrading as 1. Example: highest level
    /// 0, one upgrading, a1 of 1 gives 1 &gt;= 1, so met. Other ids keep -1. A missing trigger
    /// gives false.
    /// </summary>
    public static bool IsFinishWithPlayerData(int id)
    {
        bool finish_mark = false;
        JSONObject trigger = OpData.GetGuideTrigger();
        if (JSONObject.IsValid(trigger) && trigger.HasField(id.ToString()))
        {
            trigger = trigger[id.ToString()];
            int function_type = (int)trigger["o"]["a0"].n;
            int lv = (int)trigger["o"]["a1"].n;
            int value = (int)trigger["o"]["a2"].n;
            int build_level = -1;
            if (id == 1)
            {//轮询操作，第一个功能入口不用判断是否已经满足
                return true;
            }
            switch (id)
            {
                case 2://引导军官任务
                case 4://书院任务
                    //从本地找当前功能建筑的最高等级
                    build_level = BuildingModel.GetMaxLevelByFunction(function_type);
                    if (build_level == 0 && BuildingModel.HasBuildingUpgradingByFunction(function_type))
                    {
                        build_level = 1;
                    }
                    break;

                case 3:
                    build_level = BuildingModel.GetMaxLevelByFunction(function_type);
                    if (build_level == 0 && BuildingModel.HasBuildingUpgradingByFunction(function_type))
                    {
                        build_level = 1;
                    }
                    break;
                case 5:
                    build_level = BuildingModel.GetMaxLevelByFunction(function_type);
                    if (build_level == 0 && BuildingModel.HasBuildingUpgradingByFunction(function_type))
                    {
                        build_level = 1;
                    }
                    break;
                 case 6:
                     // Guide 6 starts at level 1 only when the player's age equals a2, then drops
                     // back to -1 when no points remain, when hero skill brief (21, 0, -1) has
                     // points, or when the current scene is not FreeMap. A missing player or skill
                     // table also gives -1.
                     if (DataManager.GetTable("svr_player") == null || DataManager.GetTable("svr_skill") == null) {
                         build_level = -1;
                     } else {
                         if (PlayerModel.Age() == value)
                         {
                             build_level = 1;
                         }

                         if (PlayerModel.GetSelfPlayerDetail().m_remain_point <= 0)
                         {
                             build_level = -1;
                         }

                         if (HeroSkillModel.GetHeroSkillBrief(21, 0, -1).m_cur_point > 0)
                         {
                             build_level = -1;
                         }

                         if (SceneManager.GetCurScene() != "FreeMap")
                         {
                             build_level = -1;
                         }
                         break;
                     }
                     break;
            }
            finish_mark = build_level >= lv ? true : false;
           
        }
        return finish_mark;
    }
    //FinishWithPlayerData(int id)的简单判断
    public static bool IsFinishPlayerData(int id)
    {
        bool finish_mark = false;
        JSONObject trigger = OpData.GetGuideTrigger();
        if (JSONObject.IsValid(trigger) && trigger.HasField(id.ToString()))
        {
            // Every requirement in the trigger's "r" list must be met according to
            // DataUtil.ParseRequire; an empty list counts as met. Guide 1 is always met, and a
            // missing trigger gives false.
            JSONObject origin_requ = trigger[id.ToString()];
            if (id == 1)
            {//轮询操作，第一个功能入口不用判断是否已经满足
                return true;
            }
            else
            { 
                finish_mark = true;
                JSONObject require = origin_requ["r"];
                for (int j = 0; j < require.list_count; j++)
                {
                
                    if (!DataUtil.ParseRequire(require.list_at(j)).m_meeted)
                    {
                         finish_mark = false;
                    }

                }
            }
        }
        return finish_mark;
    }

    /// <summary>
    /// Takes the first action in the guide's svr_action_list as the template and overwrites basic
    /// slots 0 id, 1 user, 2 city, 5 target coordinate, 7 begin, 8 cost, 9 end, 10 action type, 11
    /// status, 17 server and 18 category; the other slots keep the template's values. The param is
    /// attached, and map only when it is valid.
    /// </summary>
    private static JSONObject GetSelfAction(long action_id, long begin_time, long time_cost, long end_time, ACTION_TYPE action_type, ACTION_CATEGORY action_category, JSONObject param, int action_status = 0, JSONObject map = null, int target_coord = 0)
    {
        JSONObject GuideParam = OpData.GetGuideParam();
        JSONObject action_list = GuideParam["svr_action_list"];
        JSONObject svr_building_action = action_list[action_list.keys_at(0)];
        JSONObject basic = svr_building_action["basic"];
        basic.SetField(0, new JSONObject(action_id));
        basic.SetField(1, new JSONObject(UserData.GetUserId()));
        basic.SetField(2, new JSONObject(CityModel.GetCurrId()));
        basic.SetField(5, new JSONObject((long)target_coord));
        basic.SetField(7, new JSONObject(begin_time));
        basic.SetField(8, new JSONObject(time_cost));
        basic.SetField(9, new JSONObject(end_time));
        basic.SetField(10, new JSONObject((long)(int)action_type));
        basic.SetField(11, new JSONObject((long)action_status));
        basic.SetField(17, new JSONObject((long)UserData.GetServerId()));
        basic.SetField(18, new JSONObject((long)(int)action_category));
        svr_building_action.SetField("basic", basic);
        svr_building_action.SetField("param", param);
        if(JSONObject.IsValid(map))
            svr_building_action.SetField("map", map);
        return svr_building_action;
    }

    /// <summary>
    /// Rebuilds the map list keyed by position id. A tile of type 102 is moved to GetPosID's
    /// position, with slot 21 set to long.MaxValue and the server id set. A tile of type 7 is
    /// copied once for each coordinate the current city covers and filled with the player's data.
    /// Tiles of other types are dropped. tile_block_num is looked up for every tile before its type
    /// is checked, so it needs an entry for each type present.
    /// </summary>
    private static JSONObject UpdateSvrMap(JSONObject svr_map)
    {
        JSONObject map_list = svr_map["list"];
        JSONObject new_map_list = new JSONObject(map_list.type);
        PlayerDetail detail = PlayerModel.GetSelfPlayerDetail();
        BaseBasic base_info = UserData.GetBaseBasic();
        int max_level = BuildingModel.GetMaxLevelByFunction(0);
        int svr_id = UserData.GetServerId();
        MapModel.SetMapSvrId(svr_id);
        JSONObject GuideParam = OpData.GetGuideParam();
        JSONObject tile_block_num = GuideParam["tile_block_num"];
        for (int i = 0; i < map_list.list_count; i++)
        {
            JSONObject map = map_list[i];
            JSONObject map_basic = map["basic"];
            int TileType = (int)map_basic[2].l;
            int block_num = (int)tile_block_num[TileType.ToString()].l;
            if (TileType == 102)
            {
                JSONObject new_map = new JSONObject(map.ToString());
                JSONObject new_map_basic = new_map["basic"];
                int pos_id = GetPosID();
                new_map_basic.SetField(0, new JSONObject(pos_id));
                new_map_basic.SetField(21, new JSONObject(long.MaxValue));
                new_map_basic.SetField(22, new JSONObject(svr_id));
                new_map.SetField("basic", new_map_basic);
                new_map_list.AddField(pos_id.ToString(), new_map);
            }
            else if (TileType == 7)
            {
                List<int> AllCoords = GetCurCityAllCoord(block_num);
                int CurCityId = CityModel.GetCurrId();
                for (int j = 0; j < AllCoords.Count; j++)
                {
                    JSONObject new_map = new JSONObject(map.ToString());
                    JSONObject new_map_basic = new_map["basic"];
                    // is_self is 1 for the copy at the current city's id and 2 for the other
                    // covered coordinates.
                    int is_self = CurCityId == AllCoords[j] ? 1 : 2;
                    long protect_end = long.MaxValue;
                    // The protection end is long.MaxValue when the status has bit value 4 set, and
                    // 0 otherwise. Example: status 6 gives 6 & 4 = 4, so long.MaxValue; status 2
                    // gives 0.
                    protect_end = (detail.m_status & 4) == 4 ? protect_end : 0;
                    new_map_basic.SetField(0, new JSONObject(AllCoords[j]));
                    new_map_basic.SetField(3, new JSONObject(max_level));
                    new_map_basic.SetField(4, new JSONObject(detail.m_status));
                    new_map_basic.SetField(7, new JSONObject(detail.m_user_id));
                    new_map_basic.SetField(8, JSONObject.StringJson(detail.m_user_name));
                    new_map_basic.SetField(11, JSONObject.StringJson(base_info.m_name));
                    new_map_basic.SetField(15, new JSONObject(is_self));
                    new_map_basic.SetField(17, new JSONObject(block_num));
                    new_map_basic.SetField(22, new JSONObject(svr_id));
                    new_map_basic.SetField(28, new JSONObject(detail.m_age));
                    new_map_basic.SetField(33, new JSONObject(detail.m_level));
                    new_map_basic.SetField(34, new JSONObject(protect_end));
                    new_map_basic.SetField(35, new JSONObject(CurCityId));
                    new_map.SetField("basic", new_map_basic);
                    new_map_list.AddField(AllCoords[j].ToString(), new_map);
                }
            }
        }
        svr_map.SetField("list", new_map_list);
        svr_map.SetField("svr_id", new JSONObject(svr_id));
        // num is set to the count of the rebuilt list, not the original one.
        svr_map.SetField("num", new JSONObject(new_map_list.list_count));
        return svr_map;
    }

    /// <summary>
    /// Returns the template stored in the guide's action_param under the action type's number as a
    /// string; callers then set their own fields on the object returned.
    /// </summary>
    private static JSONObject GetActionParam(ACTION_TYPE action_type)
    {
        JSONObject GuideParam = OpData.GetGuideParam();         
        JSONObject action_param = GuideParam["action_param"];
        return action_param[((int)action_type).ToString()];
    }

    #endregion

}
