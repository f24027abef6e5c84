/*
 * Builds and caches the data the city view draws, kept in static fields shared by every caller.
 * Each space record starts from the current base's row in the "svr_city_list" table and is then
 * overlaid with any pending build, land-build or land-decoration action. For idle spaces it also
 * works out animation flags and a bubble state, and bubble offsets come from a per-icon file
 * loaded once by SwitchBase. Other parts find a free spot on the map from the node hash and keep a
 * cache of timed collection entries. The rest builds request parameters for the server and
 * converts between coordinates and packed ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class CityModel
{
    /// <summary>
    /// The position id (CoordToId) a player's city has before it is placed on the world map.
    /// </summary>
    public const int TASS_START_PLAYER_CITY_POS_ID = 0;
    public static bool AgeChangeOver = true;
    /// <summary>
    /// Row index into "svr_city_list" used by every table read in this class; only SwitchBase
    /// changes it.
    /// </summary>
    static int m_curr_base = 0;
    static int m_scene_base_id = -1;
    static string m_plugin_path = "prefab/scene/FreeMap/";
    /// <summary>
    /// Bubble offsets keyed by building icon id. Loaded at most once and left null if the asset is
    /// missing, in which case CheckExtraBubble keeps its default offset.
    /// </summary>
    static JSONObject m_bubble_pos_data = null;
    /// <summary>
    /// Snapshot of the last space records keyed by space id. SetSpaceChanged fills it and
    /// SwitchBase clears it.
    /// </summary>
    static Dictionary<int, SpaceInfo> m_last_space_hash = new Dictionary<int, SpaceInfo>();
    /// <summary>
    /// Map nodes keyed by logic id. GetValidPosByCameraPos treats an id that is not a key as off
    /// the map, and a node with m_used set as taken.
    /// </summary>
    static Dictionary<int, MapNode> m_node_hash = new Dictionary<int, MapNode>();
    private static Dictionary<int, MapNode> m_node_hash_temp = new Dictionary<int, MapNode>();
    /// <summary>
    /// Collection entries keyed by resource id, merged in by ParseFreeMapCollect and read by
    /// CollectNum and GetFreeMapCollect.
    /// </summary>
    static Dictionary<int, FreeMapCollect> m_collect_dic = new Dictionary<int, FreeMapCollect>();

    /// <summary>
    /// Resets to base 0 and clears the node tables; it always returns Const.RET_SUCC.
    /// </summary>
    public static int Init()
    {
        // Runs first so the bubble offsets get loaded and the space snapshot is emptied before
        // anything reads them.
        SwitchBase(0);
        m_scene_base_id = -1;
        m_node_hash.Clear();
        m_node_hash_temp.Clear();
        return Const.RET_SUCC;
    }

    /// <summary>
    /// Changes which table row all later space reads use. It clears the snapshot so records from
    /// the previous base are not compared against the new one.
    /// </summary>
    public static void SwitchBase(int city_no)
    {
        m_curr_base = city_no;
        ReadSceneSpacePos(m_curr_base);
        m_last_space_hash.Clear();
    }

    private static void ReadSceneSpacePos(int city_count)
    {
        // After the first successful load this returns at once, so the offsets are read once per
        // process unless the field is set back to null.
        if (m_bubble_pos_data != null) return; //已经加载过了
        TextAsset bubble_text = ResourceManager.Load(m_plugin_path + "BuildingBubblePos") as TextAsset;
        if (bubble_text != null)
        {
            m_bubble_pos_data = new JSONObject(bubble_text.text);
        }
    }
    /// <summary>
    /// Loads and parses the whole config on each call, then looks up the id as a string key (id 7
    /// reads field "7"). If there is no such key it returns a default FreeMapInfo with m_id, m_size
    /// and m_icon left unset.
    /// </summary>
    public static FreeMapInfo GetMapInfo(int id)
    {
        FreeMapInfo newInfo = new FreeMapInfo();

        string path = "Config/free_map_config";
        TextAsset text = (TextAsset)ResourceManager.Load(path);
        JSONObject jsonObj = new JSONObject(text.text);
        if (jsonObj.HasField("" + id))
        {
            newInfo.m_id = id;
            newInfo.m_size = (int)jsonObj["" + id]["size"].n;
            newInfo.m_icon = jsonObj["" + id]["icon"].str;
        }

        return newInfo;
    }

    //获取主城区的建筑空位置数据
    public static List<SpaceInfo> GetSpaceInfo()
    {
        List<SpaceInfo> spaceList = new List<SpaceInfo>();
        //分析一下当前的任务
        List<ActionDetail> b_task_list = ActionModel.GetActionDetailList(ActionModel.ACTION_BUILD, 0);
        // Stays -1 for every record built here. GetOneSpaceInfo asks QuestModel for this value
        // instead.
        int recommend_pos = -1;

        // Computed once and shared by every record in this call.
        bool is_age_change = IsAgeChanging();

        //-- 校场兼用功能 --
        for (int i = 0; i < b_task_list.Count; ++i)
        {
            ActionDetail action_detail = b_task_list[i];
            ActionParamBuild pbuild = (ActionParamBuild)action_detail.m_param;
            if (pbuild.m_target_level == 1)//建造才给，升级不给
            {
                // At this point the list holds only ACTION_BUILD tasks, because the land lists are
                // added after this loop.
                SpaceInfo info = GetOneSpaceInfoByTask(pbuild.m_place_id, b_task_list, recommend_pos, is_age_change);
                spaceList.Add(info);
            }
        }
        //-- 校场兼用功能 --

        //加上特殊的任务 小地图任务 和联盟地皮建筑任务
        b_task_list.AddRange(ActionModel.GetActionDetailList(ActionModel.ACTION_LAND_BUILD, 0));
        b_task_list.AddRange(ActionModel.GetActionDetailList(ActionModel.ACTION_LAND_DECORATION, 0));

        DataTable tbl = DataManager.GetTable("svr_city_list");
        if (tbl == null)
        {
            return spaceList;
        }

        // The "building" object is keyed by space id as a string, and each value is an array
        // [building id, level].
        JSONObject buil_json = tbl.m_data[m_curr_base]["building"];
        BetterList<string> buil_keys = buil_json.keys;
        for (int i = 0; i < buil_json.keys_count; i++)
        {
            // int.Parse throws FormatException if a key is not numeric.
            int id = int.Parse(buil_keys[i]);
            SpaceInfo info = GetOneSpaceInfoByTask(id, b_task_list, recommend_pos, is_age_change);
            spaceList.Add(info);
        }
        return spaceList;
    }

    /// <summary>
    /// Replaces the snapshot with the given records. Dictionary.Add throws ArgumentException if two
    /// records share an m_id.
    /// </summary>
    public static void SetSpaceChanged(List<SpaceInfo> space_list)
    {
        m_last_space_hash.Clear();
        for (int i = 0; i < space_list.Count; ++i)
        {
            SpaceInfo info = space_list[i];
            m_last_space_hash.Add(info.m_id, info);
        }
    }

    /// <summary>
    /// Builds a level-1 record straight from the building's attributes, without reading the table
    /// or tasks. m_id keeps its default, and status 5 is fixed. The under-type entry is picked with
    /// the player's current age as index.
    /// </summary>
    public static SpaceInfo GetOnePrepareBuildingSpace(int building_id)
    {
        SpaceInfo info = new SpaceInfo();
        info.m_building_id = building_id;
        info.m_status = 5;  //假装提前建筑里做好的
        BuildingAttribute building_attribute = BuildingModel.GetBuildingAttribute(info.m_building_id);
        info.m_building_level = 1;
        info.m_function_type = building_attribute.m_function_type;
        info.m_without_level = building_attribute.m_without_level;
        info.m_under_type = building_attribute.m_under_type_list[PlayerModel.Age()];
        info.m_size = building_attribute.m_size;
        info.m_type = building_attribute.m_type;
        info.m_cur_icon = building_attribute.m_icon_id;

        return info;
    }

    /// <summary>
    /// Looks the space up in the base's "building" object first. If it is not there, it uses the
    /// building id of the first action fetched with type 1 whose place id matches, and the level
    /// stays 0. If the table is missing, the record carries only the id.
    /// </summary>
    public static BasicSpaceInfo GetBasicSpaceInfo(int pos_id)
    {
        BasicSpaceInfo info = new BasicSpaceInfo();
        info.m_id = pos_id;

        DataTable tbl = DataManager.GetTable("svr_city_list");
        if (tbl == null)
        {
            return info;
        }
        JSONObject buil_json = tbl.m_data[m_curr_base]["building"];
        info.m_building_level = 0;
        if (buil_json.HasField(info.m_id.ToString()))
        {
            JSONObject building_json = buil_json[info.m_id.ToString()];

            // Element 0 is the building id and element 1 is the level, the same layout
            // GetOneSpaceInfoByTask reads.
            info.m_building_id = (int)building_json[0].n;
            info.m_building_level = (int)building_json[1].n;
        }
        else
        {
            // Stops at the first match; later actions for the same place are ignored.
            List<ActionDetail> b_task_list = ActionModel.GetActionDetailList(1);
            for (int i = 0; i < b_task_list.Count; i++)
            {
                ActionDetail action_detail = b_task_list[i];
                ActionParamBuild param = (ActionParamBuild)action_detail.m_param;
                if (param.m_place_id == pos_id)
                {
                    info.m_building_id = param.m_id;
                    break;
                }
            }
        }

        return info;
    }

    /// <summary>
    /// Reads the "space_info" object instead of "building". There, element 1 is the building id and
    /// element 2 is the level, both read with .l. If the key is missing, the building and level
    /// fields keep their defaults.
    /// </summary>
    public static BasicSpaceInfo GetBasicSpaceInfo2(int pos_id)
    {
        BasicSpaceInfo info = new BasicSpaceInfo();
        info.m_id = pos_id;

        DataTable tbl = DataManager.GetTable("svr_city_list");
        if (tbl == null)
        {
            return info;
        }

        JSONObject buil_json = tbl.m_data[m_curr_base]["space_info"];
        if (buil_json.HasField(pos_id.ToString()))
        {
            JSONObject building_json = buil_json[pos_id.ToString()];
            info.m_building_id = (int)building_json[1].l;
            info.m_building_level = (int)building_json[2].l;
        }

        return info;
    }

    /// <summary>
    /// Fetches one space with all three action kinds and the quest's recommended position. It
    /// builds new lists on every call rather than using any cache.
    /// </summary>
    public static SpaceInfo GetOneSpaceInfo(int id)
    {
        List<ActionDetail> build_task_list = ActionModel.GetActionDetailList(ActionModel.ACTION_BUILD, 0);
        build_task_list.AddRange(ActionModel.GetActionDetailList(ActionModel.ACTION_LAND_BUILD, 0));
        build_task_list.AddRange(ActionModel.GetActionDetailList(ActionModel.ACTION_LAND_DECORATION, 0));

        int recommend_pos = QuestModel.GetRecommendedBuildingPos();
        bool is_age_change = IsAgeChanging();

        return GetOneSpaceInfoByTask(id, build_task_list, recommend_pos, is_age_change);
    }

    /// <summary>
    /// Argument order matters: x is the earlier record and y the later one. For example, same
    /// function type with levels 4 and 5 gives true, while 5 and 4, or 4 and 6, give false.
    /// </summary>
    public static bool CheckIsBuildingDone(SpaceInfo x, SpaceInfo y)
    {
        if ((x.m_function_type == y.m_function_type) && (x.m_building_level == y.m_building_level - 1))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when any of these nine display fields differ, so true means "changed". Fields
    /// left out of the check, such as m_timeleft, m_size and m_bubble_offset, do not count as a
    /// change.
    /// </summary>
    public static bool CheckTwoSpaceInfo(SpaceInfo x, SpaceInfo y)
    {
        if ((x.m_building_id != y.m_building_id) || (x.m_building_level != y.m_building_level) || (x.m_status != y.m_status)
            || (x.m_extra_anim_mask != y.m_extra_anim_mask) || (x.m_can_level_up != y.m_can_level_up) || (x.m_show_bubble != y.m_show_bubble)
            || (x.m_is_recommend != y.m_is_recommend) || (x.m_cur_icon != y.m_cur_icon) || (x.m_dragon_skin_id != y.m_dragon_skin_id))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True when the highest castle level is above the cap for the current age. With a cap of 10,
    /// castle level 11 gives true and level 10 gives false.
    /// </summary>
    public static bool IsAgeChanging()
    {
        int castle_level = BuildingModel.GetMaxLevelByFunction(BuildingModel.FUNC_CASTLE);
        int player_age = PlayerModel.Age();
        int castle_max_level = BuildingModel.GetCastleMaxLevelByAge(player_age);
        if (castle_level > castle_max_level)
        {
            return true;
        }

        return false;
    }

    //升级请求
    public static MdNetParam RequestUpdateAge()
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "age_upgrade", Const.HTTP_NO_CRYPT, false, false);

        return param;
    }

    /// <summary>
    /// Returns the shared dictionary itself, so any change a caller makes affects every other
    /// reader.
    /// </summary>
    public static Dictionary<int, MapNode> GetNodeHash()
    {
        return m_node_hash;
    }

    // 算法逻辑id 小于 0 找位置失败
    public static int GetValidPosByCameraPos(int size = 3, float c_x = 0, float c_y = 0)
    {
        int logic_id_origin = FreeMapCreate.PosToId(c_x, c_y, Const.FREE_MAP_WIDTH, Const.FREE_MAP_HEIGHT);
        int logic_id = logic_id_origin;

        int layer = 0;
        while (true)
        {
            // Distances grow by 2, so odd distances are never scanned.
            layer += 2;
            bool is_match = false;
            bool is_exist = false;
            List<int> border_list = FreeMapCreate.GetBorderCoords(logic_id_origin, layer);
            for (int i = 0; i < border_list.Count; i++)
            {
                logic_id = border_list[i];
                if (!GetNodeHash().ContainsKey(logic_id))
                {
                    // While the ring is still narrower than the map width, a missing id keeps the
                    // search going. Past that width, a ring needs at least one known id, or the
                    // search ends with -1.
                    if (layer < Const.FREE_MAP_WIDTH)
                        is_exist = true;

                    continue;
                }

                is_exist = true;
                is_match = true;
                //得到内圈并检查周围是否足够一个地皮
                List<int> coord_list = FreeMapCreate.GetAllCoords(logic_id, size);
                for (int j = 0; j < coord_list.Count; j++)
                {
                    int id = coord_list[j];
                    if (!GetNodeHash().ContainsKey(id))
                    {
                        is_match = false;
                        break;
                    }

                    if (GetNodeHash()[id].m_used)
                    {
                        is_match = false;
                        break;
                    }
                }

                // Breaks out right away so logic_id still holds the matching id when the outer
                // loop ends.
                if (is_match)
                    break;
            }

            if (is_exist == false)
            {
                // Reached only when a ring at least as wide as the map has no node in the hash.
                // For example, with width 100, rings 2 to 98 are always scanned and the search can
                // end at ring 100.
                logic_id = -1;
                break;
            }

            if (is_match)
                break;
        }

        return logic_id;
    }

    /// <summary>
    /// Builds the edit request. key0 holds the changes joined with commas, so ["a", "b"] becomes
    /// "a,b" and an empty list becomes an empty string. key1 holds the decoration list joined the
    /// same way.
    /// </summary>
    public static MdNetParam RequestEditorResult(List<string> change_list, List<string> decoration_list)
    {
        string changes = string.Empty;
        for (int i = 0; i < change_list.Count; i++)
        {
            if (changes != string.Empty)
                changes += ",";
            changes += change_list[i];
        }

        Debuger.LogWarning("change_space: " + changes);

        MdNetParam param = new MdNetParam(Const.s_server_url, "building_edit", Const.HTTP_NO_CRYPT, false, false);
        param.AddParam("key0", changes);
        param.AddParam("key1", string.Join(",", decoration_list.ToArray()));

        return param;
    }

    /// <summary>
    /// Builds one record in three steps. First the table entry, then the first task whose place
    /// matches, then attributes for the final building id. After that it adds extras by status, and
    /// the age-change override comes last.
    /// </summary>
    private static SpaceInfo GetOneSpaceInfoByTask(int id, List<ActionDetail> build_task_list, int recommend_pos, bool age_changing)
    {
        SpaceInfo info = new SpaceInfo();
        info.m_id = id;
        info.m_can_level_up = false;

        DataTable tbl = DataManager.GetTable("svr_city_list");
        if (tbl == null)
        {
            // With no table the record carries only its id and status 0; attributes are not looked
            // up.
            info.m_status = 0;
            return info;
        }

        JSONObject buil_json = tbl.m_data[m_curr_base]["building"];
        info.m_building_level = 0;
        if (buil_json.HasField(info.m_id.ToString()))
        {
            JSONObject building_json = buil_json[info.m_id.ToString()];
            info.m_building_id = (int)building_json[0].n;
            info.m_building_level = (int)building_json[1].n;
            // The table marks the space as built and idle; a matching task found below replaces
            // this status.
            info.m_status = SpaceInfo.STATUS_NONE;
        }

        for (int i = 0; i < build_task_list.Count; ++i)
        {
            ActionDetail action_detail = build_task_list[i];
            ActionParamBuild param = (ActionParamBuild)action_detail.m_param;

            if (param.m_place_id == id)
            {
                if (action_detail.m_action_type == ActionModel.ACTION_LAND_DECORATION)
                {
                    info.m_status = SpaceInfo.STATUS_DECORATING;
                }
                else
                {
                    info.m_status = SpaceInfo.STATUS_BUILDING;
                }

                // Time left is end time minus current game time, so it goes negative once the end
                // time has passed.
                info.m_timeleft = action_detail.m_time_end - TimerManager.GameTime();
                // The task's building id replaces the table's, so the attributes below describe
                // the building being built or decorated.
                info.m_building_id = param.m_id;

                break;
            }
        }
        // Runs even when the space has neither a table entry nor a task; the building id then
        // keeps the SpaceInfo default.
        BuildingAttribute building_attribute = BuildingModel.GetBuildingAttribute(info.m_building_id);
        info.m_function_type = building_attribute.m_function_type;
        info.m_size = building_attribute.m_size;
        info.m_type = building_attribute.m_type;
        info.m_without_level = building_attribute.m_without_level;
        info.m_cur_icon = building_attribute.m_icon_id;

        info.m_under_type = building_attribute.m_under_type_list[PlayerModel.Age()];

        // Only idle spaces get animations, a bubble, the level-up flag and the temple's dragon
        // skin.
        if (info.m_status == SpaceInfo.STATUS_NONE)
        {
            // Fills m_is_mutex_extra and m_extra_anim_mask through ref and stores the list of
            // animation ids.
            info.m_extra_list = CheckExtraAnimation(info.m_building_id, info.m_function_type, ref info.m_is_mutex_extra, ref info.m_extra_anim_mask);
            info.m_show_bubble = CheckExtraBubble(ref info);

            if (BuildingModel.IsMeetPrecondition(info.m_building_id, info.m_building_level))
            {
                info.m_can_level_up = true;
            }
            if (info.m_building_id == Const.TEMPLE_ID)
            {
                info.m_dragon_skin_id = DragonSkinModel.GetCurrDragonSkinId();
            }
        }

        // Decorating spaces get a bubble but no extra animations.
        if (info.m_status == SpaceInfo.STATUS_DECORATING)
        {
            info.m_show_bubble = CheckExtraBubble(ref info);
        }

        // Runs after the extras, so a castle-type space can show as building and still keep the
        // bubble and animation fields set above.
        if (age_changing && info.m_type == SpaceInfo.TYPE_CASTLE)
        {
            info.m_status = SpaceInfo.STATUS_BUILDING;          //进化的时候显示城墙升级
        }
        if (info.m_building_id == 63)
        {
            info.m_need_force_update = true;
        }
        else
        {
            info.m_need_force_update = false;
        }
        return info;
    }

    /// <summary>
    /// Returns the bubble kind for a space and sets its bubble offset. The first switch gives a
    /// bubble from each function's live state; the second switch then overrides some types. Writes
    /// to m_bubble_offset go back to the caller's record through ref.
    /// </summary>
    private static int CheckExtraBubble(ref SpaceInfo space_info)
    {
        // Starts at -1 and stays there for any function type that no branch sets.
        int extra_bubble = -1;
        switch (space_info.m_function_type)
        {
            case BuildingModel.FUNC_RESEARCH:
                if (ResearchModel.CanResearching() && ResearchModel.HasCanResearch())
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                break;
            case BuildingModel.FUNC_CURE:
                if (HospitalModel.HasWoundedTroop() && !HospitalModel.HasHealingTroop())
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                break;
            case BuildingModel.FUNC_REVIVE:
                {
                    if (ReviveModel.HasDiedTroop())
                    {
                        if (!ReviveModel.HasReachReviveQueueNumLimit())//复活
                        {
                            extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                        }
                    }

                    break;
                }
            case BuildingModel.FUNC_ALCHEMY:
                List<ActionDetail> detail = ActionModel.GetActionDetailList(ActionModel.ACTION_ALCHEMIZE);
                if (detail.Count > 0)
                {
                    ActionParamTroop p_alchemy = (ActionParamTroop)detail[0].m_param;
                    int num = TrainModel.GetTroopTypeNum();
                }
                break;
            case 102:
            case 103:
            case 104:
            case 105:
                {
                    // For these four types a bubble is shown only while decorating.
                    if (space_info.m_status == SpaceInfo.STATUS_DECORATING)
                    {
                        extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                    }
                }
                break;
            case BuildingModel.FUNC_CITYWALL:
                if (CityWallModel.IsTrainAvailable())
                {
                    if (CityWallModel.GetWoundedBriefCount() > 0)
                        extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                    else if (CityWallModel.GetSpace().m_left > 0)
                        extra_bubble = SpaceInfo.BUBBLE_FREE;
                }

                break;

            case BuildingModel.FUNC_TRAIN_ARCHER:
            case BuildingModel.FUNC_TRAIN_INFANTRY:
            case BuildingModel.FUNC_TRAIN_KNIGHT:
            case BuildingModel.FUNC_TRAIN_ASSASIN:
                bool is_train = TrainModel.HasTrainingTroop();
                if (!is_train)
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                break;

            case BuildingModel.FUNC_JAIL:
                if (JailModel.HasCapturedDragon())
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                break;
            case BuildingModel.FUNC_ARMORY:
                if (PlayerModel.HasHelpBubble())
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                break;
            case BuildingModel.FUNC_QINTYPE:
                {
                    if (UserData.GetDragonRemainPoint() > 0 || UserData.GetMonsterRemainPoint() > 0)
                    {
                        extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                    }
                    break;
                }

            case BuildingModel.FUNC_GEMMINING:
                int dig_status = GemMineModel.GetDiggingStatus();
                if (dig_status == GemMineModel.DIGGING_DONE_UNRECEIVE)
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                else if (dig_status == GemMineModel.DIGGING_COME_TO_END)
                {
                    extra_bubble = SpaceInfo.BUBBLE_FREE;
                }
                break;
            case BuildingModel.FUNC_MEDICAMENT:
                if (MedicamentModel.HasCanCollectMonterCore())
                {
					extra_bubble = SpaceInfo.BUBBLE_FREE;
                }
                else if (MedicamentModel.HasCanUseMonterCoreQueue())
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                break;
            case BuildingModel.FUNC_TRADERS_GUILD:
                if (TradeFairModel.IsMyTradeUpdated())
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                break;
            case BuildingModel.FUNC_HOTEL:
                if (BlackMarketModel.CurHotelAuctionId != 0)
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                break;
        }
        switch (space_info.m_function_type)
        {
            // For the city wall and the training types, the first switch's result is discarded and
            // worked out again here, now gated on function-open checks.
            case BuildingModel.FUNC_CITYWALL:
                extra_bubble = SpaceInfo.BUBBLE_NONE;      //不能要带建造的
                if (CityWallModel.IsTrainAvailable())
                {
                    // Wounded troops need IsRequireMeeted, but free space needs HasLocalFuncOpen,
                    // so the two bubbles can unlock at different times.
                    if (CityWallModel.GetWoundedBriefCount() > 0 && FuncOpenModel.IsRequireMeeted((int)TYPE_FUNC_OPEN.BUILDING_CAN_UPGRADE_BUBBLE))
                        extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                    else if (CityWallModel.GetSpace().m_left > 0 && FuncOpenModel.HasLocalFuncOpen((int)TYPE_FUNC_OPEN.BUILDING_CAN_UPGRADE_BUBBLE))
                        extra_bubble = SpaceInfo.BUBBLE_FREE;
                }

                break;
            case BuildingModel.FUNC_TRAIN_ARCHER:
            case BuildingModel.FUNC_TRAIN_INFANTRY:
            case BuildingModel.FUNC_TRAIN_KNIGHT:
            case BuildingModel.FUNC_TRAIN_ASSASIN:
                extra_bubble = SpaceInfo.BUBBLE_NONE;      //不能要带建造的
                bool is_train = TrainModel.HasTrainingTroop();
                if (!is_train && FuncOpenModel.HasLocalFuncOpen((int)TYPE_FUNC_OPEN.BUILDING_CAN_UPGRADE_BUBBLE))
                {
                    extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                }
                break;
            // A pending gift gives the free bubble. Otherwise, inside the trial window (strictly
            // after open and before end), owning the energy item or enough shards for one attack
            // gives the available bubble. Any other case gives none.
            case BuildingModel.FUNC_DRAGON_TRIAL:
                DragonTrialBaseInfo dragon_base_info = DragonTrialModel.GetDragonTrialBaseInfo();
                if (DragonTrialModel.GetRegularGiftData().m_have_regular_gift)
                {
                    extra_bubble = SpaceInfo.BUBBLE_FREE;
                }
                else if (dragon_base_info.m_dragon_trial_open_time < TimerManager.GameTime() && dragon_base_info.m_dragon_trial_end_time > TimerManager.GameTime())
                {
                    if (ItemModel.GetItemOwn(Const.DRAGON_STRENGTH_ENERGY_ID) > 0 || dragon_base_info.m_dragonshard_own >= dragon_base_info.m_attack_cost)
                    {
                        extra_bubble = SpaceInfo.BUBBLE_AVAILABLE;
                    }
                    else
                    {
                        extra_bubble = SpaceInfo.BUBBLE_NONE;
                    }
                }
                else
                {
                    extra_bubble = SpaceInfo.BUBBLE_NONE;
                }
                break;
            default:
                // Every other type keeps its first-switch result only while this requirement is
                // met.
                if (!FuncOpenModel.IsRequireMeeted((int)TYPE_FUNC_OPEN.BUILDING_CAN_UPGRADE_BUBBLE))
                    extra_bubble = SpaceInfo.BUBBLE_NONE;
                break;
        }
        // The default offset is set on every call, so a stale per-icon offset never stays on a
        // record.
        space_info.m_bubble_offset = new Vector2(0, 110f);
        // The per-icon offset is used only for bubbles above BUBBLE_NONE, and only if the icon id
        // is a key in the loaded file.
        if (extra_bubble > SpaceInfo.BUBBLE_NONE && JSONObject.IsValid(m_bubble_pos_data))
        {
            string icon = space_info.m_cur_icon;
            if (m_bubble_pos_data.HasField(icon))
            {
                space_info.m_bubble_offset.x = m_bubble_pos_data[icon]["x"].l;
                space_info.m_bubble_offset.y = m_bubble_pos_data[icon]["y"].l;
            }
        }

        return extra_bubble;
    }

    /// <summary>
    /// Lists the animation ids for an idle building and returns them, with the matching bitmask
    /// written to extra_mask. Function types with no case here return an empty list and a mask of
    /// 0.
    /// </summary>
    private static List<int> CheckExtraAnimation(int building_id, int function_type, ref bool mutex_extra, ref int extra_mask)
    {
        List<int> extra_list = new List<int>();
        List<ActionDetail> detail;

        // Stays true unless the revive case below clears it.
        mutex_extra = true;
        switch (function_type)
        {
            case BuildingModel.FUNC_RESEARCH:
                if (ResearchModel.HasResearching())
                {
                    extra_list.Add(SpaceInfo.EXTRA_WORKING);
                }
                break;
            case BuildingModel.FUNC_TRAIN_ARCHER:
            case BuildingModel.FUNC_TRAIN_INFANTRY:
            case BuildingModel.FUNC_TRAIN_KNIGHT:
            case BuildingModel.FUNC_TRAIN_ASSASIN:
                bool is_training = TrainModel.HasTrainingTroop(function_type);
                if (is_training)
                {
                    extra_list.Add(SpaceInfo.EXTRA_WORKING);
                }
                break;
            case BuildingModel.FUNC_MURDER:
                break;
            case BuildingModel.FUNC_CURE:
                if (HospitalModel.HasHealingTroop())
                {
                    extra_list.Add(SpaceInfo.EXTRA_WORKING);
                }
                break;
            // When the altar is not active, a revive in progress sets id 3 and clears the mutex
            // flag. When the altar is active, the working id is added and mutex stays true.
            case BuildingModel.FUNC_REVIVE:
                if (ReviveModel.HasRevivingTroop())
                {
                    extra_list.Add(3);
                    if (!AltarModel.IsExecuteActive())
                    {
                        mutex_extra = false;
                    }
                }
                if (AltarModel.IsExecuteActive())
                {
                    extra_list.Add(SpaceInfo.EXTRA_WORKING);
                }
                break;
            case BuildingModel.FUNC_SMELTING:
                if (EquipmentModel.HasSmeltingEquip())
                {
                    extra_list.Add(SpaceInfo.EXTRA_WORKING);
                }
                break;
            case BuildingModel.FUNC_CITYWALL:
                if (CityWallModel.IsHealing() || CityWallModel.IsTraining())
                {
                    extra_list.Add(SpaceInfo.EXTRA_WORKING);
                }
                break;
            // Each assigned knight adds its m_pos_id as an id, so the mask bits here come from
            // position ids rather than SpaceInfo constants.
            case BuildingModel.FUNC_HELP:
                List<KnightDetail> knight_list = KnightModel.GetAssignKnightList();

                foreach (KnightDetail one in knight_list)
                {
                    if (one.m_is_assigned)
                        extra_list.Add(one.m_pos_id);
                }
                break;
            // Unlocked dragon in NORMAL state: broken if weak, otherwise id 2. Locked dragon:
            // on-forge. Unlocked dragon in any other state: no id.
            case BuildingModel.FUNC_QINTYPE:
                if (DragonModel.IsSelfDragonUnlock())
                {
                    int dragon_state = DragonModel.GetSelfDragonStatus();
                    if (dragon_state == (int)DRAGON_STATUS.NORMAL)
                    {
                        if (DragonModel.IsSelfDragonWeak())
                        {
                            extra_list.Add(SpaceInfo.EXTRA_BROKEN);
                        }
                        else
                        {
                            extra_list.Add(2);
                        }
                    }
                }
                else
                {
                    extra_list.Add(SpaceInfo.EXTRA_ONFORGE);
                }
                break;
            // Counts events whose status is not INVALID, plus one if the trial window is open.
            // Fire door 1 is always added; door 2 is added only when the count is above 0.
            case BuildingModel.FUNC_DRAGON_TRIAL:
                List<EventBrief> event_list = EventModel.GetEventBriefList();
                int event_count = 0;
                for (int i = 0; i < event_list.Count; i++)
                {
                    EventBrief one = event_list[i];
                    if (one.m_event_status != (int)EVENT_STATUS.INVALID)
                    {
                        ++event_count;
                    }
                }
                //-- 看看龙神是否开启 --
                DragonTrialBaseInfo dragon_base_info = DragonTrialModel.GetDragonTrialBaseInfo();
                if (dragon_base_info.m_dragon_trial_end_time > TimerManager.GameTime() && dragon_base_info.m_dragon_trial_open_time < TimerManager.GameTime())
                {
                    ++event_count;
                }
                //-- 如果有活动就激活祭坛，无活动就锁定 --
                if (event_count > 0)
                {
                    extra_list.Add(SpaceInfo.EXTRA_FIRE_DOOR1);
                    extra_list.Add(SpaceInfo.EXTRA_FIRE_DOOR2);
                }
                else
                {
                    extra_list.Add(SpaceInfo.EXTRA_FIRE_DOOR1);
                }
                break;
            case BuildingModel.FUNC_GEMMINING:
                int dig_status = GemMineModel.GetDiggingStatus();
                if (dig_status == GemMineModel.DIGGING_GOING)
                {
                    extra_list.Add(SpaceInfo.EXTRA_WORKING);            //挖矿中
                }
                break;
            case BuildingModel.FUNC_MEDICAMENT:
                if (MedicamentModel.HasRefiningMedicamentAction())
                {
                    extra_list.Add(SpaceInfo.EXTRA_WORKING);
                }
                break;
            case BuildingModel.FUNC_JAIL:
                if (JailModel.HasNewRansom())
                {
                    extra_list.Add(SpaceInfo.EXTRA_WORKING);            //监狱事件有龙神突袭 监狱激活
                }
                break;
        }

        // Each id sets bit 1 << id. For example, ids 1 and 4 give mask 2 | 16 = 18. Duplicate ids
        // set the same bit only once.
        extra_mask = 0;
        foreach (int one in extra_list)
        {
            extra_mask |= (1 << one);
        }

        return extra_list;
    }

    /// <summary>
    /// Returns SpaceInfo.EXTRA_FREE whatever resource_id is.
    /// </summary>
    private static int GetResourceExtraAnimation(int resource_id)
    {
        int extra_id = SpaceInfo.EXTRA_FREE;

        return extra_id;
    }

    /// <summary>
    /// Rebuilds the full space list on every call and returns the first matching space id, or -1.
    /// First-pass new-construction records come before table records, so a space still under
    /// construction can be returned.
    /// </summary>
    public static int GetBuildSpaceId(int building_id)
    {
        int res = -1;

        List<SpaceInfo> space_list = GetSpaceInfo();
        for (int i = 0; i < space_list.Count; i++)
        {
            if (space_list[i].m_building_id == building_id)
            {
                res = space_list[i].m_id;
                break;
            }
        }

        return res;
    }

    /// <summary>
    /// Returns the space with the highest level for this building, or -1 if there is none. On a tie
    /// the first record wins, so levels 3, 5, 5 give the first level-5 space.
    /// </summary>
    public static int GetTopLevelBuildingSpaceId(int building_id)
    {
        int res = -1;
        int level = -1;

        List<SpaceInfo> space_list = GetSpaceInfo();
        for (int i = 0; i < space_list.Count; i++)
        {
            if (space_list[i].m_building_id == building_id)
            {
                if (space_list[i].m_building_level > level)
                {
                    res = space_list[i].m_id;
                    level = space_list[i].m_building_level;
                }
            }
        }

        return res;
    }

    //最低级建筑空间
    public static int GetBottomLevelBuildingSpaceId(int building_id)
    {
        int res = -1;
        int level = 50;
        List<SpaceInfo> space_list = GetSpaceInfo();
        for (int i = 0; i < space_list.Count; i++)
        {
            if (space_list[i].m_building_id == building_id)
            {
                if (space_list[i].m_building_level < level)
                {
                    res = space_list[i].m_id;
                    level = space_list[i].m_building_level;
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Returns the first matching record. If none matches, it returns a new record whose m_id is -1
    /// so callers can tell.
    /// </summary>
    public static SpaceInfo GetBuildingSpaceInfo(int building_id)
    {
        SpaceInfo res = new SpaceInfo();
        res.m_id = -1;
        List<SpaceInfo> space_list = GetSpaceInfo();
        for (int i = 0; i < space_list.Count; i++)
        {
            if (space_list[i].m_building_id == building_id)
            {
                res = space_list[i];
                break;
            }
        }

        return res;
    }

    /// <summary>
    /// Reads the cache without parsing user data first. It returns the amount only while the
    /// entry's end time is still ahead of game time, otherwise 0.
    /// </summary>
    public static int CollectNum(int resources_id)
    {
        int collectNum = 0;

        foreach (KeyValuePair<int, FreeMapCollect> one in m_collect_dic)
        {
            if (one.Key == resources_id)
            {
                if (one.Value.m_end_time > TimerManager.GameTime())
                {
                    return one.Value.m_resource_num;
                }
            }
        }

        return collectNum;
    }

    public static int CollectInterval(int resources_id)
    {
        int interval = 0;
        // Every id other than 5 takes the else branch.
        if (resources_id == 5) //魔素
        {
            interval = GameData.GetBasicFactor(50);
        }
        else //魔力
        {
            interval = GameData.GetBasicFactor(48);
        }

        return interval;
    }
    /// <summary>
    /// Merges the latest user collect data into the cache, then returns the entry for this type if
    /// it has not expired. Otherwise it returns a new entry with resource id -1, which tells
    /// callers nothing was found.
    /// </summary>
    public static FreeMapCollect GetFreeMapCollect(int collect_type)
    {
        JSONObject collectJson = UserData.GetPeopleCollect();

        ParseFreeMapCollect(collectJson);
        foreach (KeyValuePair<int, FreeMapCollect> one in m_collect_dic)
        {
            if (one.Key == collect_type)
            {
                if (one.Value.m_end_time > TimerManager.GameTime())
                {
                    return one.Value;
                }
            }
        }

        return new FreeMapCollect() { m_resource_id = -1 };
    }

    /// <summary>
    /// Drops the cached entry for this type; it does nothing if there is none.
    /// </summary>
    public static void FreeMapCollect(int collect_type)
    {
        if (m_collect_dic.ContainsKey(collect_type))
        {
            m_collect_dic.Remove(collect_type);
        }
    }

    /// <summary>
    /// Merges entries into the cache by resource id. An existing entry is replaced only when its
    /// end time differs. Cached entries that are missing from the JSON stay, and invalid JSON
    /// changes nothing.
    /// </summary>
    public static void ParseFreeMapCollect(JSONObject collect_json)
    {
        if (JSONObject.IsValid(collect_json))
        {
            for (int i = 0, list_count = collect_json.list_count; i < list_count; ++i)
            {
                FreeMapCollect collect = new FreeMapCollect();

                collect.m_resource_id = collect_json[i]["type"].n1;
                collect.m_resource_num = collect_json[i]["num"].n1;
                collect.m_end_time = (long)collect_json[i]["etime"].l;

                if (m_collect_dic.ContainsKey(collect.m_resource_id))
                {
                    if (m_collect_dic[collect.m_resource_id].m_end_time != collect.m_end_time)
                    {
                        m_collect_dic.Remove(collect.m_resource_id);
                        m_collect_dic.Add(collect.m_resource_id, collect);
                    }
                }
                else
                {
                    m_collect_dic.Add(collect.m_resource_id, collect);
                }
            }
        }
    }

    public static MdNetParam RequestCollect(Reward reward)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "random_reward_get", Const.HTTP_NO_CRYPT);

        // Sends a single reward as a nested array; type 2, id 7, num 100 becomes "[[2,7,100]]".
        param.AddParam("key0", "[[" + reward.m_type + "," + reward.m_id + "," + reward.m_num + "]]");

        return param;
    }

    public static MdNetParam RequestCollectResource(int type)
    {
        MdNetParam param = new MdNetParam(Const.s_server_url, "claim_random_reward", Const.HTTP_NO_CRYPT);

        param.AddParam("key0", type);

        return param;
    }

    /// <summary>
    /// The city id is a packed coordinate; GetCurrCoord decodes it.
    /// </summary>
    public static int GetCurrId()
    {
        return UserData.GetCityId();
    }

    public static Coord GetCurrCoord()
    {
        return CityModel.IdToCoord(UserData.GetCityId());
    }

    /// <summary>
    /// Unpacks x as id / 10000 and y as id % 10000, so 1230456 gives (123, 456). A round trip
    /// through CoordToId holds only while y is between 0 and 9999.
    /// </summary>
    public static Coord IdToCoord(long city_id)
    {
        Coord res = new Coord();
        res.m_x = (int)(city_id / 10000);
        res.m_y = (int)(city_id % 10000);
        return res;
    }

    /// <summary>
    /// Packs x * 10000 + y, so (123, 456) gives 1230456. Values of x above 214747 can go past the
    /// int range.
    /// </summary>
    public static int CoordToId(Coord coord)
    {
        int id = coord.m_x * 10000 + coord.m_y;
        return id;
    }

    public static int CoordToId(int x, int y)
    {
        int id = x * 10000 + y;
        return id;
    }

    /// <summary>
    /// Splits the map into four provinces at x 250 and y 600, with each boundary going to the lower
    /// side. (250, 600) gives 0, (251, 600) gives 1, (250, 601) gives 2 and (251, 601) gives 3.
    /// </summary>
    public static int CoordToProvince(Coord coord)
    {
        int province = 0;
        if (coord.m_x <= 250)
        {
            if (coord.m_y <= 600)
            {
                province = 0;
            }
            else
            {
                province = 2;
            }
        }
        else
        {
            if (coord.m_y <= 600)
            {
                province = 1;
            }
            else
            {
                province = 3;
            }
        }
        return province;
    }
}
