/*
 * Builds the building lists, details, positions and server requests behind the city's build and
 * upgrade screens. It joins three sources: the static building tables (GameData for rules,
 * DocmData for names and text), the player's placed buildings in UserData's building JSON, and the
 * running build, upgrade and clear-obstacle actions from ActionModel. Per-template attributes are
 * cached in a static dictionary by GetBuildingAttribute, and most other methods read through it.
 * Icon names in that cache depend on the player's age, so after an age or skin change the cache
 * must be cleared through Init or UpdateCacheBuildingRes. RequestBuild also writes the expected
 * result into local tables before the server answers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuildingModel
{
    // Function types (BuildingAttribute.m_function_type) that the city's plots switch on, named by
    // what the building does there.
    public const int FUNC_CASTLE = (int)BUILDING_FUNCTION_TYPE.CASTLE;
    public const int FUNC_CITYWALL = (int)BUILDING_FUNCTION_TYPE.FORT;
    public const int FUNC_RESEARCH = (int)BUILDING_FUNCTION_TYPE.RESEARCH;
    public const int FUNC_HELP = (int)BUILDING_FUNCTION_TYPE.KNIGHT_HALL;
    public const int FUNC_SMELTING = (int)BUILDING_FUNCTION_TYPE.BLACKSMITH;
    public const int FUNC_JAIL = (int)BUILDING_FUNCTION_TYPE.JAIL;
    public const int FUNC_TRADERS_GUILD = (int)BUILDING_FUNCTION_TYPE.MARKETPLACE;
    public const int FUNC_REVIVE = (int)BUILDING_FUNCTION_TYPE.ALTAR;
    public const int FUNC_CURE = (int)BUILDING_FUNCTION_TYPE.HOSPITAL;
    public const int FUNC_TRAIN_INFANTRY = (int)BUILDING_FUNCTION_TYPE.CAMP_INF;
    public const int FUNC_TRAIN_ARCHER = (int)BUILDING_FUNCTION_TYPE.CAMP_ARC;
    public const int FUNC_TRAIN_KNIGHT = (int)BUILDING_FUNCTION_TYPE.CAMP_CAV;
    public const int FUNC_TRAIN_ASSASIN = (int)BUILDING_FUNCTION_TYPE.CAMP_SIE;
    public const int FUNC_HOTEL = (int)BUILDING_FUNCTION_TYPE.HOTEL;
    // The help building carries the help page's bubble.
    public const int FUNC_ARMORY = (int)BUILDING_FUNCTION_TYPE.HELP;
    public const int FUNC_QINTYPE = (int)BUILDING_FUNCTION_TYPE.DRAGON_FENCE;
    public const int FUNC_DRAGON_TRIAL = (int)BUILDING_FUNCTION_TYPE.DRAGON_TRIAL;
    public const int FUNC_GEMMINING = (int)BUILDING_FUNCTION_TYPE.GEMS_MINE;
    public const int FUNC_ALCHEMY = (int)BUILDING_FUNCTION_TYPE.ALCHEMY;
    public const int FUNC_MEDICAMENT = (int)BUILDING_FUNCTION_TYPE.MEDICAMENT;
    public const int FUNC_MURDER = (int)BUILDING_FUNCTION_TYPE.MURDER;

    /// <summary>
    /// Cache of parsed attributes keyed by building template id. GetBuildingAttribute fills it on
    /// first lookup and returns the stored entry after that. Entries keep the icon id computed at
    /// fill time, so they go stale when the age changes until the cache is cleared.
    /// </summary>
    private static Dictionary<int, BuildingAttribute> building_att_hash = new Dictionary<int, BuildingAttribute>();
    public BuildingModel()
    {
    }
    /// <summary>
    /// Only empties the attribute cache; the next GetBuildingAttribute call for each id rebuilds
    /// that entry from the table.
    /// </summary>
    public static void Init()
    {
        building_att_hash.Clear();
    }

    /// <summary>
    /// Returns the buildings the player may pick for a new build in one area, in display order.
    /// Each table entry passes through filters for obstacles, port unlock, area, in-use flag, age
    /// and single-instance ownership. Survivors are turned into briefs, and the list is then
    /// sorted.
    /// </summary>
    public static List<BuildingBrief> GetBuildingBriefList(int area_type, bool include_creating = true)
    {
        List<BuildingBrief> list = new List<BuildingBrief>();
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        Dictionary<int, DocmBaseData.Building> docm_building_dict = DocmData.GetBuildingDict();
        // Returns empty when the building table holds no entries.
        if (game_building_dict.Count <= 0)
        {
            return list;
        }
        // The age is read once, so every entry in this call is tested against the same age.
        int age = PlayerModel.Age();
        foreach (var pair in game_building_dict)
        {
            int game_tpl_id = pair.Key;
            BuildingAttribute building_attr = BuildingModel.GetBuildingAttribute(game_tpl_id);

			// Obstacles are cleared, not built, so they never appear in the build menu.
			if (building_attr.m_type == (int)BUILDING_TYPE.OBSTACLE) {
				continue;
			}

            // The port stays hidden until FuncOpenModel reports requirement 2 as met.
            if (building_attr.m_id == (int)BUILDING_ID.PORT && !FuncOpenModel.IsRequireMeeted(2)) {
                continue;
            }

			// An area_type of 2 means every area and skips this filter; any other value must equal
			// the building's own area.
			if (area_type != 2 && building_attr.m_area_type != area_type) {
                continue;
            }

			// Only entries whose in-use flag is exactly 1 are offered.
			if(building_attr.m_in_used != 1) {
				continue;
			}

            // Both branches drop a building whose age list lacks the current age. The decoration
            // area uses only that test.
            if (area_type == AREA.DECORATION)
            {
                if (!building_attr.m_age_list.Contains(age))
                {
                    continue;
                }
            }
            else if (!building_attr.m_age_list.Contains(age) && building_attr.m_type != (int)BUILDING_TYPE.OBSTACLE)
            {
                continue;
            }

            int can_multi = building_attr.m_can_multiple;
            // A building counts as owned if a placed copy has level above 0 or an upgrade action
            // for its id is running, so a single-instance building disappears as soon as its first
            // construction starts.
            bool has = HasBuilding(game_tpl_id) || HasBuildingUpgrading(building_attr.m_id);
            if (can_multi == 0 && has)
            {
                continue;
            }

            BuildingBrief building;
            building = new BuildingBrief();
            building.m_id = building_attr.m_id;

            // With no text entry, name and short description fall back to empty strings instead of
            // leaving the brief without them.
            DocmBaseData.Building docm_building = new DocmBaseData.Building();
            if (DocmData.TryBuildingById(game_tpl_id, ref docm_building))
            {
                building.m_name = docm_building.name;
                building.m_short_desc = docm_building.short_desc;
            }
            else
            {
                building.m_name = string.Empty;
                building.m_short_desc = string.Empty;
            }

            // Outside release builds the id is prefixed for testers, for example id 12 with name
            // "X" shows as "12-X".
            if (!Const.IS_RELEASE)
            {
                building.m_name = building.m_id + "-" + building.m_name;
            }

			building.m_icon_name = DataUtil.GetIconName (ICON_TYPE.BUILDING, building_attr.m_icon_id);
			building.m_display_order = building_attr.m_display_order;

            // Requirements are parsed at level 0, the level a new building starts from. The
            // building counts as buildable unless the check reports ACTION_REQUIRE_NOT_EXIST, so
            // lacking resources still leaves it buildable.
            CheckRequirement require = DataUtil.ParseRequireList(pair.Value.r, 0, 0, 0, 0, false);
            building.m_can_build = require.m_check_result != DataUtil.ACTION_REQUIRE_NOT_EXIST;
			building.m_recommend = false;
            building.m_area_type = building_attr.m_area_type;

            // m_own counts placed copies, plus level-1 upgrade actions (new constructions) when
            // include_creating is true.
            building.m_own = GetTotalCount(building.m_id, include_creating);
		    // IsBaseRecommendBuild returns false for every id, so in practice every brief goes
		    // through Add and keeps m_recommend false.
		    if(!HasBuilding(building.m_id) && IsBaseRecommendBuild(building.m_id)) {
				building.m_recommend = true;
	            list.Insert(0, building);
			}
			else{
	            list.Add(building);
			}
		}

        //sort by sort
		list.Sort(delegate(BuildingBrief x, BuildingBrief y)
        {
	        //推荐的优先显示
		    if(x.m_recommend == true) {
		 	    return -1;
		    }
            // Comparing y to x puts buildable entries (true) ahead of unbuildable ones (false).
            int result = y.m_can_build.CompareTo(x.m_can_build);
            if (result != 0)
            {
                return result;
            }
            // Within the same buildability, lower display order comes first.
            return x.m_display_order.CompareTo(y.m_display_order);
        });

        return list;
    }

    /// <summary>
    /// Filters on m_type (the building category), not on the function type, and walks the whole
    /// table without any age or area test.
    /// </summary>
    public static List<BuildingAttribute> GetBuildingAttributeByType(int type)
    {
        List<BuildingAttribute> list = new List<BuildingAttribute>();
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        Dictionary<int, DocmBaseData.Building> docm_building_dict = DocmData.GetBuildingDict();
        foreach (var pair in game_building_dict)
        {
            int game_tpl_id = pair.Key;
            BuildingAttribute building_attr = BuildingModel.GetBuildingAttribute(game_tpl_id);
            if (building_attr.m_type == type)
            {
                list.Add(building_attr);
            }
        }
        return list;
    }
    /// <summary>
    /// True when at least one building the player owns in the area, counting new constructions when
    /// include_creating is set, allows multiple copies.
    /// </summary>
    public static bool HasCanBuildMultiple(int area_type, bool include_creating = true)
    {
        List<BuildingAttribute> list = GetUserBuildingAttributeList(area_type, include_creating);

        foreach (BuildingAttribute item in list)
        {
            if (item.m_can_multiple != 0)
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Two cases report true: a castle whose next level is 1 (its first construction), and a fort
    /// while no fort has reached level 1 yet.
    /// </summary>
    public static bool IsBuildNeedSync(BuildingDetail bd)
    {
        if (bd.m_function_type == (int)BUILDING_FUNCTION_TYPE.CASTLE && bd.m_next_level == 1)
        {
            return true;
        }
        if (bd.m_function_type == (int)BUILDING_FUNCTION_TYPE.FORT && GetMaxLevelByFunction((int)BUILDING_FUNCTION_TYPE.FORT) == 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Groups the player's buildings in an area by id and level and counts how many of each pair
    /// exist. In the list from GetUserBuildingAttributeList, m_top_level holds the placed level, or
    /// 1 for a new construction.
    /// </summary>
    public static List<BuildingAbout> GetBuildingAboutList(int area_type, bool inculde_building = true)
    {
        Dictionary<int, BuildingAbout> hash = new Dictionary<int, BuildingAbout>();
        List<BuildingAttribute> list = GetUserBuildingAttributeList(area_type, inculde_building);
        foreach (BuildingAttribute item in list)
        {
            BuildingAbout building;
            building = new BuildingAbout();
            // The key joins id and level, for example id 12 at level 5 gives 1205. Keys stay
            // distinct only while levels stay below 100.
            int key = item.m_id * 100 + item.m_top_level;
            if (hash.ContainsKey(key))
            {
                building = hash[key];
                building.m_own += 1;
                // The updated entry is removed here and written back under the same key by the Add
                // below, so each key holds one entry.
                hash.Remove(key);
            }
            else
            {
                building.m_id = item.m_id;
                building.m_level = item.m_top_level;
                building.m_without_level = item.m_without_level;

                DocmBaseData.Building docm_building = new DocmBaseData.Building();
                if (!DocmData.TryBuildingById(item.m_id, ref docm_building))
                {
                    docm_building.name = item.m_id.ToString();
                }
                building.m_name = docm_building.name;

                if (!Const.IS_RELEASE)
                {
                    building.m_name = building.m_id + "-" + building.m_name;
                }

                building.m_own = 1;
            }

            hash.Add(key, building);
        }

        List<BuildingAbout> result = new List<BuildingAbout>();
        foreach (var pair in hash)
        {
            result.Add(pair.Value);
        }

        // Output is ordered by id ascending, then by level descending within one id.
        result.Sort(delegate(BuildingAbout x, BuildingAbout y)
        {
            int compare = x.m_id.CompareTo(y.m_id);
            if (compare == 0)
            {
                return y.m_level.CompareTo(x.m_level);
            }
            return compare;
        });
        return result;
    }

    /// <summary>
    /// Fills id, level, name and icon only when the id is in the game table; otherwise the fresh
    /// BuildingBasic comes back with defaults.
    /// </summary>
    public static BuildingBasic GetBuildingBasic(int id, int level)
    {
        BuildingBasic build;
        build = new BuildingBasic();

        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        Dictionary<int, DocmBaseData.Building> docm_building_dict = DocmData.GetBuildingDict();
        if (game_building_dict.ContainsKey(id))
        {
            build.m_id = id;
            build.m_level = level;
            build.m_name = docm_building_dict[build.m_id].name;
            build.m_icon_name = GetBuildingIcon(build.m_id);
        }
        return build;
    }

    /// <summary>
    /// Reads the id and level placed at a city position from CityModel and adds name, icon and top
    /// level. When the text table has no entry, the id as a string serves as the name.
    /// </summary>
    public static BuildingBasic GetBuildingBasicByPos(int position)
    {
        BuildingBasic building;
        building = new BuildingBasic();

        BasicSpaceInfo bsd = CityModel.GetBasicSpaceInfo(position);
        building.m_id = bsd.m_building_id;
        DocmBaseData.Building docm_building = new DocmBaseData.Building();
        if (!DocmData.TryBuildingById(building.m_id, ref docm_building))
        {
            docm_building.name = building.m_id.ToString();
        }
        building.m_name = docm_building.name;
        building.m_level = bsd.m_building_level;
        building.m_pos = position;
        BuildingAttribute ba = GetBuildingAttribute(building.m_id);

		building.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUILDING, ba.m_icon_id);
        building.m_top_level = ba.m_top_level;
        return building;
    }

    /// <summary>
    /// Finds the first position whose placed template matches the building that serves this
    /// function in the current age, or returns -1. Keys of the user building JSON are position
    /// numbers as strings; element 0 of each value is the template id and element 1 the level.
    /// </summary>
    public static int GetPosByType(int function_type)
    {
        BuildingAttribute building_attr = GetBuildingAttrByType(function_type);
        int tpl_id = building_attr.m_id;
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        BetterList<string> keys = jsonBuilding.keys;
        for (int i = 0; i < jsonBuilding.keys_count; i++)
        {
            JSONObject p = jsonBuilding[keys[i]];
            if (tpl_id == (int)p[0].n)
            {
                return int.Parse(keys[i]);
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the first position holding the given template id, or -1 when none exists or the
    /// building JSON is invalid.
    /// </summary>
    public static int GetPosById(int building_id)
    {
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int tpl_id = (int)p[0].l;//模板id
                if (tpl_id == building_id)
                {
                    return int.Parse(keys[i]);
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Rebuilds the brief list for the building's own area and returns the building's index in it,
    /// or -1 when the filters left it out.
    /// </summary>
    public static int GetIndexInBuildingBriefListByID(int build_id)
    {
        List<BuildingBrief> list = GetBuildingBriefList(GetAreaTypeById(build_id));
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].m_id == build_id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Looks up what is placed at the position and builds the full detail for that id and level.
    /// </summary>
    public static BuildingDetail GetBuildingDetailByPos(int position)
    {
        BasicSpaceInfo bsd = CityModel.GetBasicSpaceInfo(position);
        BuildingDetail bd = GetBuildingDetail(bsd.m_building_id, bsd.m_building_level, position);
        return bd;
    }

    /// <summary>
    /// Assembles everything the build panel shows for one building at one position: names, levels,
    /// requirements, timing, current status, gem cost, buff changes and rewards. The status comes
    /// from a running action at the same id and position when one exists. Otherwise it comes from
    /// the requirement check combined with the state of the build queue.
    /// </summary>
    public static BuildingDetail GetBuildingDetail(int building_id, int level, int pos)
    {
        BuildingDetail bd;
        bd = new BuildingDetail();

        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        Dictionary<int, DocmBaseData.Building> docm_building_dict = DocmData.GetBuildingDict();
        if (!game_building_dict.ContainsKey(building_id))
        {
            return bd;
        }
        GameBaseData.Building game_building = game_building_dict[building_id];
        DocmBaseData.Building docm_building = new DocmBaseData.Building();
        bd.m_id = building_id;
        bd.m_pos_id = pos;
        if (DocmData.TryBuildingById(building_id, ref docm_building))
        {
            bd.m_name = docm_building.name;
            bd.m_desc = docm_building.desc;
			bd.m_short_desc = docm_building.short_desc;
        }
        else
        {
            bd.m_name = "not exsit id" + building_id;
            bd.m_desc = "not exsit id" + building_id;
			bd.m_short_desc = "not exsit id" + building_id;
        }
        bd.m_area_type = game_building.a.a4;
        bd.m_function_type = game_building.a.a5;
        bd.m_type = game_building.a.a12;
        // Obstacles are treated as level 0 whatever level was passed in, so their next level is 1.
        if (bd.m_type == (int)BUILDING_TYPE.OBSTACLE)
        {
            level = 0;
        }
        bd.m_level = level;
        // The number of per-level requirement rows is the top level. For example, 10 rows means
        // levels 1 to 10.
        bd.m_top_level = game_building.r.r0.Count;
        // At the top level the next level stays at the top, so the row lookup below stays inside
        // the table.
        bd.m_next_level = (bd.m_level == bd.m_top_level) ? bd.m_top_level : bd.m_level + 1;

        // Requirements are checked for going from the current level to the next one.
        CheckRequirement checkres = DataUtil.ParseRequireList(game_building.r, bd.m_level, 0, 0, 0, false);
        bd.m_requirement = checkres.m_require_list;
        // Removal is offered only when the table allows deconstruction and the building has been
        // built at least once.
        bd.m_can_remove = ((game_building.a.a3 == 1) && (bd.m_level > 0));
		bd.m_icon_name = GetBuildingIcon (building_id);

        bd.m_action_id = ActionDetail.INVALID_ACTION_ID;

        // Row next_level - 1 holds the time to reach next_level. For example, a building at level
        // 3 reads row 3, the time to reach level 4.
        bd.m_basic_build_time = game_building.r.r0[bd.m_next_level - 1].a0;
        // The flat time-reduction buff is taken first and clamped at 0. The percentage reductions
        // are applied afterwards in CalcBonusTime.
        long down_build_time = bd.m_basic_build_time - BuffModel.GetTotalBuff((int)BUFF_TYPE.BUILD_BASIC_TIME_REDUCE, true);
        down_build_time = down_build_time > 0 ? down_build_time : 0;
        bd.m_build_time = CalcBonusTime(down_build_time);
        // During the first guide stage, obstacles and functional buildings take 2 seconds, so the
        // tutorial does not wait on real build times.
        if (GuideModel.IsGuideing() && GuideModel.GetCurStageIndex() == 1)
        {
            if (bd.m_type == (int)BUILDING_TYPE.OBSTACLE || (bd.m_type == (int)BUILDING_TYPE.BUILDING && bd.m_function_type != 0))
            {
                bd.m_build_time = 2;
                bd.m_basic_build_time = 2;
            }
        }

        // Integer division: a 7-second build gives a 3-second removal.
        bd.m_remove_time = bd.m_build_time / 2;

        // Starts from the number of blocks already unlocked. Each running clear-obstacle action
        // adds one further down, so unlocks in progress count against the limit.
        int unblock_num = UserData.GetBaseBasic().m_unlock_block;
        // Upgrades, constructions and obstacle clears share one list, which stands for the whole
        // build queue in the checks below.
        List<ActionDetail> act_list_upgrade = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_UPGRADE, ActionType.ACTION_RELATION_TYPE_SELF);
        act_list_upgrade.AddRange(ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_CONSTRUCT, ActionType.ACTION_RELATION_TYPE_SELF));
        act_list_upgrade.AddRange(ActionModel.GetActionDetailList(ACTIONTYPE.CLEAR_OBSTACLE, ActionType.ACTION_RELATION_TYPE_SELF));

        bool find = false;
        // A running action with the same template id and position takes priority over the
        // requirement check and sets the status and end time directly.
        for (int cur_action_index = 0; cur_action_index < act_list_upgrade.Count; cur_action_index++)
        {
            ActionDetail act = act_list_upgrade[cur_action_index];
            ActionParamBuild param = (ActionParamBuild)act.m_param;
            if (param.m_id == building_id && param.m_place_id == pos)
            {
                // The end time is taken from the action that matches this building and position.
                bd.m_end_time = act.m_time_end;
                if (act.m_action_type == ACTIONTYPE.BUIDING_UPGRADE)//改建中
                {
                    bd.m_build_status = BuildingDetail.UPGRADING;
                }
                else if (act.m_action_type == ACTIONTYPE.BUIDING_CONSTRUCT)//建造中
                {
                    bd.m_build_status = BuildingDetail.CONSTRUCTING;
                }
                else if (act.m_action_type == ACTIONTYPE.CLEAR_OBSTACLE)//清理障碍物中
                {
                    bd.m_build_status = BuildingDetail.UPGRADING;
                }
                find = true;
                bd.m_action_id = act.m_action_id;
            }
            // Every clear-obstacle action in the list is counted, whether or not it belongs to
            // this position.
            if (act.m_action_type == ACTIONTYPE.CLEAR_OBSTACLE)
            {
                unblock_num += 1;
            }
        }
        // With no running action for this building, the status follows from the requirement check
        // result. Results not handled in this switch leave the status at its default.
        if (!find)
        {
            switch (checkres.m_check_result)
            {
                case DataUtil.ACTION_REQUIRE_NOT_EXIST:
                    bd.m_build_status = BuildingDetail.ERROR;
                    break;
                // Requirements not met but payable in gems: the cost covers missing resources,
                // plus time beyond the free-instant window, plus the sale price of missing items.
                case DataUtil.ACTION_REQUIRE_NOT_GEM:
                    bd.m_build_status = BuildingDetail.BUILD_GEM_COST;
                    // For example, a 600-second build with a 300-second free window leaves 300
                    // seconds to pay for. A 200-second build gives -100, which is raised to 1.
                    long left_time = bd.m_build_time - DataUtil.GetFreeInstantTime();
                    if (left_time <= 0)
                    {
                        left_time = 1;
                    }
                    bd.m_building_gem_cost = DataUtil.ResourceToGem(bd.m_requirement) + DataUtil.TimeToGem(left_time);
					// Each missing item adds sale price times (required - owned). An item that
					// cannot be bought marks the build as ERROR and stops the loop.
					foreach(Requirement r in bd.m_requirement)
					{
						if(r.m_type == (int)REQUIRE_TYPE.TYPE_ITEM)
						{
							Item item = ItemModel.GetItemById(r.m_id);
							bd.m_building_gem_cost += (int)(item.m_sale_price*(r.m_require-r.m_own));
							if(!item.m_is_sale)
							{
								bd.m_build_status = BuildingDetail.ERROR;
								break;
							}
						}
					}
                    break;
                // Requirement result ORDER: when the queue holds any action, the panel points at
                // the action that ends first and shows SOLD_OUT. Otherwise it shows REQUIRE_LACK.
                case DataUtil.ACTION_REQUIRE_ORDER:
                    left_time = bd.m_build_time - DataUtil.GetFreeInstantTime();
                    if (left_time <= 0)
                    {
                        left_time = 1;
                    }
                    bd.m_building_gem_cost = DataUtil.ResourceToGem(bd.m_requirement) + DataUtil.TimeToGem(left_time);
                    if (act_list_upgrade.Count > 0)
                    {
                        ActionDetail earliest_act = act_list_upgrade[0];
                        for (int cur_action_index = 0; cur_action_index < act_list_upgrade.Count; cur_action_index++)
                        {
                            ActionDetail act = act_list_upgrade[cur_action_index];
                            if (act.m_time_end < earliest_act.m_time_end)
                            {
                                earliest_act = act;
                            }
                        }
                        bd.m_end_time = earliest_act.m_time_end;
                        bd.m_action_id = earliest_act.m_action_id;
                        bd.m_build_status = BuildingDetail.SOLD_OUT;
                    }
                    else
                    {
                        bd.m_build_status = BuildingDetail.REQUIRE_LACK;
                    }
                    break;
                // Requirements met: only the time is charged in gems. Whether the build may start
                // depends on the queue holding fewer actions than there are slots.
                case DataUtil.ACTION_REQUIRE_RESOURCE:
                    left_time = bd.m_build_time - DataUtil.GetFreeInstantTime();
                    if (left_time <= 0)
                    {
                        left_time = 1;
                    }
                    bd.m_building_gem_cost = DataUtil.TimeToGem(left_time);
                    // With every slot busy, the status is QUEUE and the detail links to the
                    // soonest-finishing action, the first slot to free up.
                    if (act_list_upgrade.Count >= GetBuildSlotNum())
                    {
                        ActionDetail earliest_act = act_list_upgrade[0];
                        for (int cur_action_index = 0; cur_action_index < act_list_upgrade.Count; cur_action_index++)
                        {
                            ActionDetail act = act_list_upgrade[cur_action_index];
                            if (act.m_time_end < earliest_act.m_time_end)
                            {
                                earliest_act = act;
                            }
                        }
                        bd.m_end_time = earliest_act.m_time_end;
                        bd.m_action_id = earliest_act.m_action_id;
                        bd.m_build_status = BuildingDetail.QUEUE;
                    }
                    else
                    {
                        bd.m_build_status = BuildingDetail.NORMAL;
                    }
                    break;
            }
        }

        // Stone buildings are blocks to unlock. Their status switches to UNBLOCK when unlocks
        // (done plus in progress) reach the buff-given limit.
        if (bd.m_function_type == (int)BUILDING_FUNCTION_TYPE.STONE)
        {
            bd.m_unblock_num = unblock_num;
            bd.m_unblock_limit = BuffModel.GetTotalBuff((int)BUFF_TYPE.UNLOCK_BLOCK_LIMIT, true);
            // During the first guide stage a missing limit is set one above the current count, so
            // the tutorial unlock is not blocked.
            if (GuideModel.IsGuideing() && GuideModel.GetCurStageIndex() == 1 && bd.m_unblock_limit <= 0)
            {
                bd.m_unblock_limit = bd.m_unblock_num + 1;
            }

            // A stone that is itself being cleared keeps UPGRADING instead of UNBLOCK.
            if (bd.m_unblock_num >= bd.m_unblock_limit && bd.m_build_status != BuildingDetail.UPGRADING)
            {
                bd.m_build_status = BuildingDetail.UNBLOCK;
            }
        }

        bd.m_buff_list = new List<BuffReward>();

        // Buff changes are shown only when there is a next level. Each shown entry is the gain
        // from the current level to the next, not the absolute value.
        if (bd.m_top_level != bd.m_level)
        {
            List<GameBaseData.BuffDict> buff_list = game_building.b.b0;
            GameBaseData.BuffDict preBuff = new GameBaseData.BuffDict();
            if (bd.m_level > 0)
            {
                // buff_list[level - 1] holds the current level's buffs. At level 0 the empty
                // BuffDict has a null dict, so every next-level value shows in full.
                preBuff = buff_list[bd.m_level - 1];
            }
            // buff_list[level] holds the next level's buffs. For example, a value of 150 at the
            // next level and 100 now gives a shown gain of 50.
            foreach (var pair in buff_list[bd.m_level].dict)
            {
                GameBaseData.Buff buff = pair.Value;
                BuffReward br = new BuffReward();
                br.m_id = buff.list[0];
                br.m_icon_name = DataUtil.GetIconName (ICON_TYPE.BUFF_SMALL_ICON, br.m_id);
                br.m_type = buff.list[3];
                int bonus = buff.list[1];
                if (preBuff.dict != null && preBuff.dict.ContainsKey(pair.Key))
                {
                    GameBaseData.Buff preBuffSingle = preBuff.dict[pair.Key];
                    bonus -= preBuffSingle.list[1];
                }
                br.m_val = bonus;
                // Element 4 of a buff row acts as a display flag. Only flagged buffs with a
                // nonzero gain are added.
                br.m_is_display = buff.list[4] > 0 ? true : false;
                if (br.m_val != 0 && br.m_is_display)
                {
                    bd.m_buff_list.Add(br);
                }
            }
        }

        // Left as an empty list here; no code in this method fills the top-level buffs.
        bd.m_top_buff_list = new List<BuffReward>();

        // Rewards are parsed from the same buff block, using the current and top levels.
        bd.m_reward_list = DataUtil.ParseRewardList(game_building.b, bd.m_level, bd.m_top_level);

        return bd;
    }

    /// <summary>
    /// Returns the cached attributes of a template, building and caching them on first request.
    /// Unknown ids return a default BuildingAttribute and are not cached, so they are looked up
    /// again on each call.
    /// </summary>
    public static BuildingAttribute GetBuildingAttribute(int building_id)
    {
        BuildingAttribute attr;
        attr = new BuildingAttribute();
        if (building_att_hash.ContainsKey(building_id))
        {
            attr = building_att_hash[building_id];
			// The iron-age castle's icon is recomputed on every cache hit, because it depends on
			// the selected castle skin, which can change without the cache being cleared.
			if(attr.m_id == (int)BUILDING_ID.CASTLE_IRON){
				attr.m_icon_id = GetBuildingRes(attr);
			}
            return attr;
        }
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        if (!game_building_dict.ContainsKey(building_id))
        {
            return attr;
        }
        GameBaseData.Building b = game_building_dict[building_id];
        attr.m_id = building_id;
        // Table columns map onto attribute fields here: a1 display order, a2 multiple flag, a3
        // deconstruct flag, a4 area, a5 function, a7 in-use, a10 changed-to, a11 size, a12 type,
        // a14 age.
        attr.m_display_order = b.a.a1;
        attr.m_can_multiple = b.a.a2;
        attr.m_can_deconstruct = b.a.a3;
        attr.m_area_type = b.a.a4;
        attr.m_function_type = b.a.a5;
        attr.m_in_used = b.a.a7;
        attr.m_top_level = b.r.r0.Count;
        attr.m_changed_to = b.a.a10;
        attr.m_size = b.a.a11;
        attr.m_type = b.a.a12;
        attr.m_age = b.a.a14;

        attr.m_without_level = false;
       
        // A zero in column a15 marks the building as having no levels.
        attr.m_without_level = (b.a.a15 == 0);

        attr.m_age_list = new List<int>();
        for (int i = 0; i < b.a.a16.Count;i++ )
        {
            int val = b.a.a16[i];
            attr.m_age_list.Add(val);
        }

        // Column a17 lists the under types. When it is empty, obstacles get four entries of 2 and
        // other buildings get 1, 1, 0, 0.
        attr.m_under_type_list = new List<int>();
        if (b.a.a17.Count > 0)
        {
            for (int i = 0; i < b.a.a17.Count; i++)
            {
                int val = b.a.a17[i];
                attr.m_under_type_list.Add(val);
            }
        }
        else if (attr.m_type == (int)BUILDING_TYPE.OBSTACLE)
        {
            attr.m_under_type_list.Add(2);
            attr.m_under_type_list.Add(2);
            attr.m_under_type_list.Add(2);
            attr.m_under_type_list.Add(2);
        }
        else
        {
            attr.m_under_type_list.Add(1);
            attr.m_under_type_list.Add(1);
            attr.m_under_type_list.Add(0);
            attr.m_under_type_list.Add(0);
        }

        //兼容新增城堡后的特殊处理
        if (attr.m_size == 0)
        {
            // A size of 0 in the table is read as size 3.
            attr.m_size = 3;
        }

		// The icon key is fixed with the current age at this point. ContainsKey was checked above,
		// so this Add does not meet a duplicate key.
		attr.m_icon_id = GetBuildingRes (attr);
        building_att_hash.Add(building_id, attr);
        return attr;
    }

    /// <summary>
    /// Scans levels from lowest to highest and returns the first level (1-based) whose value for
    /// buff_id reaches buff_num. For example, values 5, 10, 20 with buff_num 10 give level 2.
    /// Returns int.MaxValue when no level reaches it.
    /// </summary>
    public static int GetMinBuildingLevelByBuff(int building_id, int buff_id, int buff_num)
    {
        List<GameBaseData.BuffDict> buff_list = GameData.GetBuildingBuffListById(building_id);
        for (int i = 0; i < buff_list.Count; i++)
        {
            foreach (var pair in buff_list[i].dict)
            {
                GameBaseData.Buff buff = pair.Value;
                if (pair.Key == buff_id)
                {
                    if (buff.list[1] >= buff_num)
                    {
                        return i + 1;
                    }
                }
            }
        }

        return int.MaxValue;
    }
    /// <summary>
    /// Clearing the cache forces every attribute, and so every age-dependent icon key, to be
    /// rebuilt on the next lookup.
    /// </summary>
    public static void UpdateCacheBuildingRes()
    {
        building_att_hash.Clear();
    }
    //建筑资源
    private static string GetBuildingRes(BuildingAttribute ba)
    {
        int age = PlayerModel.Age();
        string res = string.Empty;
        // Regular leveled buildings outside the decoration area use the player's age as the key
        // suffix; all others use 1. For example, id 5 at age 2 gives "5-2", and a decoration gives
        // "5-1".
        int temp = ba.m_type == (int)BUILDING_TYPE.BUILDING && !ba.m_without_level && ba.m_area_type != AREA.DECORATION ? age : 1;
        res = ba.m_id + "-" + temp;

        // At age 3 the iron castle adds the chosen skin id, for example "5-3-7", unless the skin
        // id is 0.
        if (ba.m_id == (int)BUILDING_ID.CASTLE_IRON && age == (int)AGE_TYPE.AGE_3)
        {
            int skinID = CastleSkinModel.GetCurCastleSkinId ();
            if(skinID != 0)
            {
                res = res + "-" + skinID;
            }
        }
        return res;
    }
    /// <summary>
    ///通过id获取建筑属性 
    /// </summary>
    /// <param name="function_type"></param>
    /// <returns></returns>
    public static BuildingAttribute GetBuildingAttrByType(int function_type)
    {
        BuildingAttribute buildingAttr;
        buildingAttr = new BuildingAttribute();

        // Resolves the function type to the table entry available in the current age, then returns
        // that entry's cached attributes.
        GameBaseData.Building b = GetBuildingByType(function_type);

        int buildingID = b.a.a0;
        buildingAttr = GetBuildingAttribute(buildingID);
        return buildingAttr;
    }
    /// <summary>
    /// Returns the highest castle level allowed in the given age. That level is the index of the
    /// first castle level that belongs to the next age. For example, if levels 1 to 10 are age 1
    /// and level 11 is age 2, then age 1 gives 10. Ages from 3 upward allow every level.
    /// </summary>
    public static int GetCastleMaxLevelByAge(int age)
    {
        int maxLevel = int.MaxValue;
        List<GameBaseData.CastleLevel> cl = GameData.GetCastleLevelList();
        if (cl.Count > 0)
        {
            // When no level belongs to the next age, maxLevel stays int.MaxValue.
            int temp = age + 1;
            if (temp > 3)
            {
                maxLevel = cl.Count;
            }
            else
            {
                for (int i = 0; i < cl.Count; i++)
                {
                    int t = cl[i].age;
                    if (t == temp)
                    {
                        maxLevel = i;
                        break;
                    }
                }
            }
        }
        return maxLevel;
    }
    /// <summary>
    /// Levels are 1-based, so level 1 reads entry 0. When the castle table is empty the result is
    /// 0.
    /// </summary>
    public static int GetAgeByCastleLevel(int level)
    {
        int age = 0;
        List<GameBaseData.CastleLevel> cl = GameData.GetCastleLevelList();
        if (cl.Count > 0)
        {
            age = cl[level - 1].age;
        }
        return age;
    }
    //获取非装饰性的建筑
    public static GameBaseData.Building GetBuildingByType(int func_type)
    {
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        int age = PlayerModel.Age();
        // Returns the first entry, in dictionary order, whose function matches and whose age list
        // contains the current age. When none matches, the default value is returned.
        foreach (var pair in game_building_dict)
        {
            GameBaseData.Building b = game_building_dict[pair.Key];
            if (b.a.a5 == func_type && b.a.a16.Count > 0)
            {
                for (int i = 0; i < b.a.a16.Count; i++)
                {
                    int temp = b.a.a16[i];
                    if (temp == age)
                    {
                        return b;
                    }
                }
            }
        }
        return default(GameBaseData.Building);
    }

    public static BuildingDetail UpdateBuildingDetail(BuildingDetail bd)
    {
        // Re-reads the level now stored at the detail's position, so a detail made before an
        // upgrade finished reflects the new level.
        int level = GetLocationLevel(bd.m_pos_id);

        BuildingDetail bd_new = GetBuildingDetail(bd.m_id, level, bd.m_pos_id);
        return bd_new;
    }
    //判断建筑是否满足某等级的前置条件
    public static bool IsMeetPrecondition(int building_id, int level)
    {
        BuildingAttribute attr;
        attr = GetBuildingAttribute(building_id);
        // A building with no levels, or one already at its top level, has no next-level
        // precondition to meet, so the result is false.
        if (attr.m_without_level || level == attr.m_top_level)
        {
            return false;
        }

        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        if (game_building_dict.ContainsKey(building_id))
        {
            GameBaseData.Building b = game_building_dict[building_id];
            bool flag = DataUtil.CheckForceRequire(b.r, level);
            return flag;
        }
        return false;
    }
    /// <summary>
    /// 获得对应的建筑属性并且检查时代数组
    /// </summary>
    /// <returns></returns>
    public static BuildingAttribute GetBuildingAttributeByAge(int function, int age)
    {
        BuildingAttribute b;
        b = new BuildingAttribute();
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();

        if (game_building_dict.Count <= 0)
        {
            return b;
        }

        // Returns the first entry whose function matches and whose age list has the age. With no
        // match, b still holds the last entry scanned, not an empty attribute.
        foreach (var pair in game_building_dict)
        {
            b = BuildingModel.GetBuildingAttribute(pair.Key);
            if (b.m_function_type == function && b.m_age_list.Contains(age))
            {
                return b;
            }
        }
        return b;
    }

    #region 新手引导方式只能过

	/// <summary>
	/// Returns false for every id.
	/// </summary>
	private static bool IsBaseRecommendBuild(int building_id)
	{
		bool result = false;
		return result;
	}

    #endregion

    #region Request Build
    /// <summary>
    /// Builds the building_upgrade request and writes the expected result into local tables under
    /// the request's sequence number. upgrade_type 0 is a timed build and 1 is an instant gem
    /// build. The names of all touched tables go to the clean-up callback, which lets those local
    /// edits be rolled back.
    /// </summary>
    public static MdNetParam RequestBuild(BuildingDetail bd, int upgrade_type, int pos)
    {
        long build_time = 0;
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        // When the id is not in the table, build_time stays 0 and the exp comes from 0.
        if (game_building_dict.ContainsKey(bd.m_id))
        {
            GameBaseData.Building b = game_building_dict[bd.m_id];
            build_time = b.r.r0[bd.m_next_level - 1].a0;
        }
        // Experience is derived from the raw table time for the next level, before any buffs. An
        // id missing from the table gives the experience for a time of 0.
        int exp = DataUtil.BuildingTimeToExp(build_time);
        MdNetParam url = new MdNetParam(Const.s_server_url, "building_upgrade", 0, false, false, false, false, true);
        url.AddParam("key0", upgrade_type);  //改建 坐标 Id 等级
        url.AddParam("key1", pos);
        url.AddParam("key2", bd.m_id);
        url.AddParam("key3", bd.m_next_level);
        // key4 carries the build time for a timed build and the gem cost for an instant one.
        url.AddParam("key4", upgrade_type == 0 ? bd.m_build_time : bd.m_building_gem_cost);
        url.AddParam("key5", exp);
        url.AddParam("key6", 0);

        // One client-side action id is used both in the request and as the key of the local action
        // entry, so the two can be matched.
        string action_json_id = ActionModel.GetClientActionId().ToString();
        url.AddParam("key7", action_json_id);
        List<string> name_list = new List<string>();
        // Instant builds, and timed builds with zero duration, finish at once. The new level is
        // written straight into the city table.
        if (upgrade_type == 1 || bd.m_build_time == 0)
        {
            DataTable dt_city = DataManager.GetLocalTable("svr_city_list", true, 0, url.m_seq_num);
            name_list.Add("svr_city_list");
            name_list.Add("svr_action_list");
            if (dt_city != null && dt_city.m_data != null)
            {
                JSONObject jsonCity = dt_city.m_data;
                // A first level creates the position entry as [id, level]. Higher levels only
                // overwrite element 1, the level.
                if (bd.m_next_level == 1)
                {
                    JSONObject jsonNew = new JSONObject(JSONObject.Type.ARRAY);
                    jsonNew.SetField(0, new JSONObject(bd.m_id));
                    jsonNew.SetField(1, new JSONObject(bd.m_next_level));

                    jsonCity[0]["building"].SetField(pos.ToString(), jsonNew);
                }
                else
                {
                    jsonCity[0]["building"][pos.ToString()].SetField(1, new JSONObject(bd.m_next_level));
                }
                // Requirements of type 3 are resource amounts. They are subtracted from the city's
                // stock and clamped at 0.
                for (int i = 0; i < bd.m_requirement.Count; i++)
                {
                    if (bd.m_requirement[i].m_type == 3)
                    {
                        long new_count = jsonCity[0]["resource"][bd.m_requirement[i].m_id].l - bd.m_requirement[i].m_require;
                        new_count = new_count < 0 ? 0 : new_count;
                        jsonCity[0]["resource"].SetField(bd.m_requirement[i].m_id, new JSONObject(new_count));
                    }
                }
                DataManager.SetLocalTable("svr_city_list", jsonCity, url.m_seq_num, 0);
                DataManager.UpdateTable("svr_action_list");
            }

            // An instant build also deducts its gem cost from the login table's gem count.
            if (upgrade_type == 1)
            {
                DataTable dt_user = DataManager.GetLocalTable("svr_login", true, 0, url.m_seq_num);
                name_list.Add("svr_login");
                if (dt_user != null && dt_user.m_data != null)
                {
                    JSONObject user = dt_user.m_data;
                    int cur_gem = UserData.GetGems();
                    user.SetField("gem", new JSONObject(cur_gem - bd.m_building_gem_cost));
                    DataManager.SetLocalTable("svr_login", user, url.m_seq_num, 0);
                }
            }
        }
        // A timed build subtracts type-3 resources from the city table. This branch has no clamp
        // at 0.
        if (upgrade_type == 0)
        {
            DataTable dt_city = DataManager.GetLocalTable("svr_city_list", true, 0, url.m_seq_num);
            name_list.Add("svr_city_list");
            if (dt_city != null && dt_city.m_data != null)
            {
                JSONObject jsonCity = dt_city.m_data;
                for (int i = 0; i < bd.m_requirement.Count; i++)
                {
                    if (bd.m_requirement[i].m_type == 3)
                    {
                        long new_count = jsonCity[0]["resource"][bd.m_requirement[i].m_id].l - bd.m_requirement[i].m_require;

                        jsonCity[0]["resource"].SetField(bd.m_requirement[i].m_id, new JSONObject(new_count));
                    }
                }
                DataManager.SetLocalTable("svr_city_list", jsonCity, url.m_seq_num, 0);
            }
            name_list.Add("svr_action_list");
            // With a nonzero duration, a local action entry is built from the template JSON. It
            // carries the building id, position and target level, and basic fields for the action
            // id, the user id, the start time (7), the duration (8) and the end time (9).
            if (bd.m_build_time > 0)
            {
                DataTable dt_compute = DataManager.GetLocalTable("svr_compute_res", true, 0, url.m_seq_num);
                name_list.Add("svr_compute_res");
                if (dt_compute != null && dt_compute.m_data != null)
                {
                    JSONObject jsonCompute = dt_compute.m_data;
                    jsonCompute.SetField("new_action_id", new JSONObject(action_json_id));
                    DataManager.SetLocalTable("svr_compute_res", jsonCompute, url.m_seq_num, 0);
                }
                DataTable dt_action = DataManager.GetLocalTable("svr_action_list", true, 1, url.m_seq_num);
                if (dt_action != null && dt_action.m_data != null)
                {
                    string action_str = ActionModel.GetBuildActionJsonStr();
                    // The template uses the literal text "action_id" as a placeholder, and it is
                    // replaced by the real client id before parsing.
                    action_str = action_str.Replace("action_id", action_json_id);
                    JSONObject jsonAction = new JSONObject(action_str);

                    jsonAction[action_json_id]["param"].SetField("id", new JSONObject(bd.m_id));
                    jsonAction[action_json_id]["param"].SetField("pos", new JSONObject(pos));
                    jsonAction[action_json_id]["param"].SetField("target_lv", new JSONObject(bd.m_next_level));

                    jsonAction[action_json_id]["basic"].SetField(0, new JSONObject(action_json_id));
                    jsonAction[action_json_id]["basic"].SetField(1, new JSONObject(UserData.GetUserId()));
                    jsonAction[action_json_id]["basic"].SetField(7, new JSONObject(TimerManager.GameTime()));
                    jsonAction[action_json_id]["basic"].SetField(8, new JSONObject(bd.m_build_time));
                    jsonAction[action_json_id]["basic"].SetField(9, new JSONObject(TimerManager.GameTime() + bd.m_build_time));

                    ActionModel.m_last_seq_self = 0;
                    DataManager.SetLocalTable("svr_action_list", jsonAction, url.m_seq_num, 1);
                }
            }
            else
            {
                DataManager.UpdateTable("svr_action_list");
            }
        }
        // ResetClientActionId is passed for both callbacks, so the client action id is reset
        // however the request ends.
        url.SetCallBack(ActionModel.ResetClientActionId, ActionModel.ResetClientActionId);
        // The listed tables are the ones written above under this sequence number.
        url.SetCleanLocalTableCallBack(name_list);
        return url;
    }
    /// <summary>
    /// Builds the same building_upgrade parameters as RequestBuild (keys 0 to 6) without touching
    /// any local table or setting callbacks.
    /// </summary>
    public static MdNetParam RequestBuildSync(BuildingDetail bd, int upgrade_type, int pos)
    {
        long build_time = 0;
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        if (game_building_dict.Count > bd.m_id)
        {
            GameBaseData.Building b = game_building_dict[bd.m_id];
            build_time = b.r.r0[bd.m_next_level - 1].a0;
        }
        int exp = DataUtil.BuildingTimeToExp(build_time);
        MdNetParam url = new MdNetParam(Const.s_server_url, "building_upgrade");
        url.AddParam("key0", upgrade_type);  //改建 坐标 Id 等级
        url.AddParam("key1", pos);
        url.AddParam("key2", bd.m_id);
        url.AddParam("key3", bd.m_next_level);
        url.AddParam("key4", upgrade_type == 0 ? bd.m_build_time : bd.m_building_gem_cost);
        url.AddParam("key5", exp);
        url.AddParam("key6", 0);

        return url;
    }
    /// <summary>
    /// A decoration request carries only the template id and the position.
    /// </summary>
    public static MdNetParam RequestBuildDecoration(BuildingDetail bd, int pos)
    {
        MdNetParam url = new MdNetParam(Const.s_server_url, "build_decoration");
        url.AddParam("key0", bd.m_id);  
        url.AddParam("key1", pos);
        return url;
    }
    #endregion
    #region Remove Obstacle
    /// <summary>
    /// clear_type 0 sends the clear time in key3, and any other value sends the gem cost.
    /// </summary>
    public static MdNetParam RequestClearObstacle(BuildingDetail bd, int clear_type, int pos)
    {
        long build_time = 0;
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        if (game_building_dict.Count > bd.m_id)
        {
            GameBaseData.Building b = game_building_dict[bd.m_id];
            build_time = b.r.r0[bd.m_next_level - 1].a0;
        }
        int exp = DataUtil.BuildingTimeToExp(build_time);
        MdNetParam url = new MdNetParam(Const.s_server_url, "remove_obstacle");
        url.AddParam("key0", clear_type);
        url.AddParam("key1", pos);
        url.AddParam("key2", bd.m_id);
        url.AddParam("key3", clear_type == 0 ? bd.m_build_time : bd.m_building_gem_cost);
        url.AddParam("key4", 0);
        return url;
    }
    #endregion
    #region Remove Building
    /// <summary>
    /// An upgrade_type of 1 sends the hammer item id in key3. Any other value sends the hammer's
    /// current unit price.
    /// </summary>
    public static MdNetParam RequestRemove(int id, int pos, int upgrade_type, long cost)
    {
        MdNetParam url = new MdNetParam(Const.s_server_url, "building_remove");
        url.AddParam("key0", upgrade_type);
        url.AddParam("key1", pos);
        url.AddParam("key2", cost);
        if (upgrade_type == 1)
        {
            url.AddParam("key3", ItemModel.ITEM_HAMMER);
        }
        else
        {
            int unit_cost = ItemModel.GetItemNowPrice(ItemModel.ITEM_HAMMER);
            url.AddParam("key3", unit_cost);
        }
        return url;
    }
    #endregion

    #region 城堡、车站、坑道、要塞、港口、词汇栏、城墙 接口方法
    /// <summary>
    /// 判断是否有瞭望塔 瞭望塔和检查条件获得特效里程碑
    /// </summary>
    /// <returns></returns>
    public static bool HasWatchTower()
    {
        // True once any placed watch tower has reached level 1.
        return GetMaxLevel((int)BUILDING_ID.WATCH_TOWER) >= 1;
    }
    /// <summary>
    /// Falls back to AREA.BASE when the id is not in the building table.
    /// </summary>
    public static int GetAreaTypeById(int id)
    {
        // AREA.BASE is returned when the id is not in the table.
        int area = AREA.BASE;
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict();
        if (game_building_dict.ContainsKey(id))
        {
            GameBaseData.Building.Attribute attr = game_building_dict[id].a;
            area = attr.a4;
        }
        return area;
    }
    //判断给定建筑功能是否拥有最高等级的功能 检查条件
    public static int GetMaxLevelByFunction(int function_type)
    {
        // Highest placed level among buildings of the given function; 0 when none is placed or the
        // building JSON is invalid.
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int lvlMax = 0;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                BuildingAttribute attr = GetBuildingAttribute(id);
                if (function_type == attr.m_function_type)
                {
                    int lvl = (int)p[1].l;
                    lvlMax = Mathf.Max(lvlMax, lvl);
                }
            }
        }
        return lvlMax;
    }
    //最低等级
    public static int GetMinLevelByFunction(int function_type)
    {
        // Lowest placed level among buildings of the given function. The first match seeds the
        // minimum, and -1 means none was found.
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int minLvl = -1;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                BuildingAttribute attr = GetBuildingAttribute(id);
                if (function_type == attr.m_function_type)
                {
                    int minLv = (int)p[1].l;
                    if (minLvl < 0)
                    {
                        minLvl = minLv;
                    }
                    else
                    {
                        minLvl = Mathf.Min(minLvl, minLv);
                    }
                }
            }
        }
        return minLvl;
    }

    /// <summary>
    /// Top level from the table for the first entry of this function available in the current age,
    /// not the player's level; 0 when none matches.
    /// </summary>
    public static int GetGameMaxLvByFunction(int function_type)
    {
        Dictionary<int, GameBaseData.Building> game_building_dict = GameData.GetBuildingDict ();
        int max_level = 0;
        int age = PlayerModel.Age();

        if (game_building_dict.Count > 0) {
            foreach (var pair in game_building_dict) {
                BuildingAttribute attr = BuildingModel.GetBuildingAttribute(pair.Key);
                if (function_type == attr.m_function_type && attr.m_age_list.Contains(age)) {
                    max_level = attr.m_top_level;
                    return max_level;
                }
            }
        }
        return max_level;
    }
    //判断指定建筑有最高级的位置
    public static int GetMaxLevel(int building_id)
    {
        // Highest placed level for one template id across all positions; 0 when it is not placed.
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int lvlMax = 0;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                if (building_id == id)
                {
                    int lvl = (int)p[1].l;
                    lvlMax = Mathf.Max(lvlMax, lvl);
                }
            }
        }
        return lvlMax;
    }

    //最低等级
    public static int GetMinLevel(int building_id)
    {
        // Lowest placed level for one template id, or -1 when it is not placed.
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int minLvl = -1;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                if (building_id == id)
                {
                    int minLv = (int)p[1].l;
                    if (minLvl < 0)
                    {
                        minLvl = minLv;
                    }
                    else
                    {
                        minLvl = Mathf.Min(minLvl, minLv);
                    }
                }
            }
        }
        return minLvl;
    }

    /// <summary>
    /// One level per position holding this template, in key order, so duplicates are kept.
    /// </summary>
    public static List<int> GetLevelList(int building_id)
    {
        List<int> ret = new List<int>();
        JSONObject jsonBuilding = UserData.GetBuildingJson();

        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                if (building_id == id)
                {
                    ret.Add((int)p[1].l);
                }
            }
        }

        return ret;
    }

    //最高等级的建筑功能 pos
    public static int GetMaxLevelLocation(int funtion_type)
    {
        // Position of the highest-level building of the function, or -1 when none is placed.
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int lvlMax = 0;
        int posMax = -1;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                BuildingAttribute attr = GetBuildingAttribute(id);

                if (funtion_type == attr.m_function_type)
                {
                    int lvl = (int)p[1].l;
                    lvlMax = Mathf.Max(lvlMax, lvl);
                    // The check uses ==, so a later position with the same level replaces an
                    // earlier one, and the last of the tied positions wins.
                    if (lvlMax == lvl)
                    {
                        posMax = int.Parse(keys[i]);
                    }
                }
            }
        }
        return posMax;
    }

    //最高等级的建筑功能 pos
    public static int GetMaxLevelCommonStatusLocation(int function_type)
    {
        // Like GetMaxLevelLocation, but moves off the position taken by the first construct action
        // to the next-best building of the same function. If no other position qualifies, it
        // returns the original position. Only the first construct action in the list is looked at.
        List<ActionDetail> act_list = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_CONSTRUCT, ActionType.ACTION_RELATION_TYPE_SELF);
        ActionDetail ad;
        ad = new ActionDetail();
        ad.m_action_id = ActionDetail.INVALID_ACTION_ID;
        if (act_list.Count > 0)
        {
            ad = act_list[0];
        }
        int posAppeared = GetMaxLevelLocation(function_type);
        if (posAppeared == -1 || ad.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            return posAppeared;
        }
        ActionParamBuild param = (ActionParamBuild)ad.m_param;
        // When the construction is elsewhere, the top building is not under construction and can
        // be returned.
        if (param.m_place_id != posAppeared)
        {
            return posAppeared;
        }
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int lvlMax = 0;
        int posMax = -1;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                BuildingAttribute attr = GetBuildingAttribute(id);

                if (function_type == attr.m_function_type)
                {
                    int tempPos = int.Parse(keys[i]);//建筑位置
                    if (tempPos != posAppeared)
                    {
                        int lvl = (int)p[1].l;
                        // The comparison is strict and starts from 0, so only other positions at
                        // level 1 or higher can replace the fallback.
                        if (lvlMax < lvl)
                        {
                            lvlMax = lvl;
                            posMax = tempPos;
                        }
                    }
                }
            }
        }

        if (posMax == -1)
        {
            return posAppeared;
        }

        return posMax;
    }

    //最低等级的建筑功能 pos
    public static int GetMinLevelCommonStatusLocation(int function_type)
    {
        // Mirror of the max version: avoids the position of the first construct action when that
        // position holds the lowest level.
        List<ActionDetail> act_list = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_CONSTRUCT, ActionType.ACTION_RELATION_TYPE_SELF);
        ActionDetail ad;
        ad = new ActionDetail();
        ad.m_action_id = ActionDetail.INVALID_ACTION_ID;
        if (act_list.Count > 0)
        {
            ad = act_list[0];
        }
        int posAppeared = GetMinLevelLocation(function_type);
        if (posAppeared == -1 || ad.m_action_id == ActionDetail.INVALID_ACTION_ID)
        {
            return posAppeared;
        }
        ActionParamBuild param = (ActionParamBuild)ad.m_param;
        if (param.m_place_id != posAppeared)
        {
            return posAppeared;
        }
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int lvlMin = int.MaxValue;
        int posMin = -1;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                BuildingAttribute attr = GetBuildingAttribute(id);

                if (function_type == attr.m_function_type)
                {
                    int tempPos = int.Parse(keys[i]);//建筑位置
                    if (tempPos != posAppeared)
                    {
                        int lvl = (int)p[1].l;
                        // Only a strictly lower level replaces the candidate, so the first of
                        // several tied positions is kept.
                        if (lvlMin > lvl)
                        {
                            lvlMin = lvl;
                            posMin = tempPos;
                        }
                    }
                }
            }
        }

        if (posMin == -1)
        {
            return posAppeared;
        }
        return posMin;
    }
    //获取低于等级0的开放等级建筑
    public static int GetMiddleLevelCommonStatusLocation(int building_id, int target_level)
    {
        // A target of 0 removes the upper bound, so the search becomes the highest level overall.
        if (target_level == 0)
        {
            target_level = int.MaxValue;
        }

        // Positions with a construct action running are collected to be skipped below.
        List<ActionDetail> act_list = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_CONSTRUCT, ActionType.ACTION_RELATION_TYPE_SELF);
        Dictionary<int, int> cur_obstacle = new Dictionary<int, int>();
        for (int i = 0; i < act_list.Count; i++)
        {
            ActionParamBuild param = (ActionParamBuild)act_list[i].m_param;
            cur_obstacle.Add(param.m_place_id, param.m_place_id);
        }
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int lvlMax = 0;
        int posMax = -1;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int tempPos = int.Parse(keys[i]);//建筑位置
                int id = (int)p[0].l;//模板id
                int lvl = (int)p[1].l;
                // A candidate needs the matching template, a level strictly between the current
                // best (starting at 0) and target_level, and no running construction. For example,
                // levels 2, 5 and 8 with target 6 give the position at level 5.
                if (id == building_id && lvl < target_level && lvl > lvlMax && !cur_obstacle.ContainsKey(tempPos))
                {
                    posMax = tempPos;
                    lvlMax = lvl;
                }
            }
        }

        return posMax;
    }

    //最低等级的建筑功能 pos
    public static int GetMinLevelLocation(int function_type)
    {
        // Position of the lowest-level building of the function, or -1 when none is placed.
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int lvlMin = -1;
        int posMin = -1;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                BuildingAttribute attr = GetBuildingAttribute(id);
                if (function_type == attr.m_function_type)
                {
                    int lvl = (int)p[1].l;
                    if (lvlMin < 0)
                    {
                        lvlMin = lvl;
                    }
                    else
                    {
                        lvlMin = Mathf.Min(lvlMin, lvl);
                    }
                    // Compared after the update, so a later position tied at the lowest level
                    // replaces an earlier one.
                    if (lvlMin == lvl)
                    {
                        posMin = int.Parse(keys[i]);
                    }
                }
            }
        }
        return posMin;
    }
    //获取等级
    private static int GetLocationLevel(int position)
    {
        // Level stored at the position, or 0 when the position is empty or the building JSON is
        // invalid.
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int lvl = 0;
        if (JSONObject.IsValid(jsonBuilding))
        {
            if (jsonBuilding.HasField(position.ToString()))
            {
                lvl = (int)jsonBuilding[position.ToString()][1].l;
            }
        }

        return lvl;
    }

    #endregion
    #region 与建筑特性无关的操作 统计 查询等级 查询数量 异步建造 当前队列等级
    //异启部分 综合统计
    public static int GetTotalCount(int building_id, bool include_creating)
    {
        // Counts placed copies of the template. With include_creating, upgrade actions targeting
        // level 1 are counted too, since a new construction runs as an upgrade to level 1 before
        // it is placed.
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int count = 0;
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                if (building_id == id)
                {
                    count++;
                }
            }
        }

        if (include_creating)
        {
            List<ActionDetail> act_list = ActionModel.GetBuildList();
            for (int i = 0; i < act_list.Count; i++)
            {
                ActionDetail act = act_list[i];
                ActionParamBuild bap = (ActionParamBuild)act.m_param;

                if (act.m_action_type == ACTIONTYPE.BUIDING_UPGRADE && bap.m_target_level == 1)
                {
                    if (bap.m_id == building_id)
                    {
                        count++;
                    }
                }
            }
        }

        return count;
    }

    /// <summary>
    /// 是否有建筑在升级队列中
    /// </summary>
    /// <param name="building_id"></param>
    /// <returns></returns>
    public static bool HasBuildingUpgrading(int building_id)
    {
        // True when any upgrade action of the player's own targets this template id.
        List<ActionDetail> ad_list = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_UPGRADE, ActionType.ACTION_RELATION_TYPE_SELF);
        foreach (ActionDetail act in ad_list)
        {
            ActionParamBuild param = (ActionParamBuild)act.m_param;
            if (param.m_id == building_id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Position of the first upgrade action on this template, or -1.
    /// </summary>
    public static int GetUpgradingBuildingPos(int building_id)
    {
        List<ActionDetail> ad_list = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_UPGRADE, ActionType.ACTION_RELATION_TYPE_SELF);
        foreach (ActionDetail act in ad_list)
        {
            ActionParamBuild param = (ActionParamBuild)act.m_param;
            if (param.m_id == building_id)
            {
                return param.m_place_id;
            }
        }
        return -1;
    }

    /// <summary>
    /// Looks only at upgrade actions with target level 1, which is how a new construction appears.
    /// Returns its position, or -1.
    /// </summary>
    public static int GetConstructBuildingPos(int building_id)
    {
        List<ActionDetail> ad_list = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_UPGRADE, ActionType.ACTION_RELATION_TYPE_SELF);
        foreach (ActionDetail act in ad_list)
        {
            ActionParamBuild param = (ActionParamBuild)act.m_param;
            if (param.m_id == building_id && param.m_target_level == 1)
            {
                return param.m_place_id;
            }
        }
        return -1;
    }

    /// <summary>
    /// Resolves each upgrading template to its function type and stops at the first match.
    /// </summary>
    public static bool HasBuildingUpgradingByFunction(int func_type)
    {
        List<ActionDetail> ad_list = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_UPGRADE, ActionType.ACTION_RELATION_TYPE_SELF);
        foreach (ActionDetail act in ad_list)
        {
            ActionParamBuild param = (ActionParamBuild)act.m_param;
            int building_id = param.m_id;
            int function = GetBuildingAttribute(building_id).m_function_type;
            if (function == func_type)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when the player has any upgrade, construct or clear-obstacle action running.
    /// </summary>
    public static bool HasBuildingAction()
    {
        List<ActionDetail> act_list = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_UPGRADE, ActionType.ACTION_RELATION_TYPE_SELF);
        if (act_list.Count > 0)
        {
            return true;
        }

        act_list = ActionModel.GetActionDetailList(ACTIONTYPE.BUIDING_CONSTRUCT, ActionType.ACTION_RELATION_TYPE_SELF);
        if (act_list.Count > 0)
        {
            return true;
        }

        act_list = ActionModel.GetActionDetailList(ACTIONTYPE.CLEAR_OBSTACLE, ActionType.ACTION_RELATION_TYPE_SELF);
        if (act_list.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// A template counts as owned only at level 1 or more, so a placed copy at level 0 does not
    /// count.
    /// </summary>
    public static bool HasBuilding(int building_id)
    {
        return GetMaxLevel(building_id) > 0;
    }

    /// <summary>
    /// Applies the speed-up buff, given in ten-thousandths, and then the percentage multiplier from
    /// BuffModel, rounding up.
    /// </summary>
    private static long CalcBonusTime(long time)
    {
        int buff_time_reduce = BuffModel.GetTotalBuff((int)BUFF_TYPE.BUILDING_SPEED_UP_PERCENT, true);

        float percent = BuffModel.GetTimeReducePercentBuff((int)BUFF_TYPE.BUILD_TIME_REDUCE_PERCENT);

        // For example, 1000 seconds with a speed-up of 2500 gives 10,000,000 / 12,500 = 800 in
        // integer division. A percent of 0.9 then gives 720.
        return Util.CeilToLong((time * 10000L) / (10000 + buff_time_reduce) * percent);
    }

    /// <summary>
    /// The second queue counts as active while its buff item action exists and has not ended at the
    /// current game time.
    /// </summary>
    public static bool IsSecondQueueActive()
    {
        bool flag = false;
        ActionDetail act_bf_queue_act = ActionModel.GetItemActionByBuffId((int)BUFF_TYPE.SECOND_BUILD);
        if (act_bf_queue_act.m_action_id != ActionDetail.INVALID_ACTION_ID && act_bf_queue_act.m_time_end > TimerManager.GameTime())
        {
            flag = true;
        }
        return flag;
    }
    //获取当前建筑队列等级数=额外购买的队列数(save bill)+(button)*1
    public static int GetBuildSlotNum()
    {
        // Slots are the default queue count plus any extra build queues bought.
        int num = GetExBuildQueueNum() + (int)BUILD_QUEUE.BUILD_QUEUE_DEFAULT;
        return num;
    }

    public static int GetExBuildQueueNum()
    {
        int num = 0;
        JSONObject json = UserData.GetExQueue();
        // Reads the "build" field of the extra-queue JSON; 0 when that JSON is null or is not an
        // object.
        if (json != null && json.type == JSONObject.Type.OBJECT)
        {
            num = json["build"].n1;
        }
        return num;
    }

    /// <summary>
    /// 获取用户建筑列表
    /// </summary>
    /// <param name="type"></param>
    /// <param name="include_building"></param>
    /// <returns></returns>
    private static List<BuildingAttribute> GetUserBuildingAttributeList(int type, bool include_building = true)
    {
        // Lists attributes for the player's placed buildings in an area (2 means every area), then
        // adds new constructions when include_building is set. Obstacles are skipped. In these
        // entries m_top_level is overwritten with the placed or target level, so it no longer
        // holds the table's top level.
        List<BuildingAttribute> list = new List<BuildingAttribute>();

        JSONObject jsonBuilding = UserData.GetBuildingJson();
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id

                BuildingAttribute attr = GetBuildingAttribute(id);

                if (attr.m_type == (int)BUILDING_TYPE.OBSTACLE)
                {//跳过空地
                    continue;
                }

                // Element 1 is the placed level, which replaces the table's top level in the
                // attribute returned here.
                attr.m_top_level = (int)p[1].l;
                if (type == 2)
                {
                    list.Add(attr);
                }
                else if (attr.m_area_type == type)
                {
                    list.Add(attr);
                }
            }
        }
        if (include_building)
        {
            List<ActionDetail> act_list = ActionModel.GetBuildList();
            for (int i = 0; i < act_list.Count; i++)
            {
                ActionDetail act = act_list[i];
                ActionParamBuild bap = (ActionParamBuild)act.m_param;
                
                // Only upgrade actions with target level 1 are new buildings not yet in the
                // building JSON. Other upgrades are already counted through their placed entry.
                if (act.m_action_type != ACTIONTYPE.BUIDING_UPGRADE || bap.m_target_level != 1)
                {
                    continue;
                }
                BuildingAttribute attr = GetBuildingAttribute(bap.m_id);

                attr.m_top_level = bap.m_target_level;
                if (type == 2)
                {
                    list.Add(attr);
                }
                else if (attr.m_area_type == type)
                {
                    list.Add(attr);
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Counts the buildings the player has in an area (2 means every area), plus new constructions
    /// when include_building is set. These are the numbers compared with GetMaxBuildingNum.
    /// </summary>
    public static int GetCurBuildingNum(int type, bool include_building = true)
    {
        int num = 0;
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int id = (int)p[0].l;//模板id
                
                BuildingAttribute attr = GetBuildingAttribute(id);

                if (attr.m_type == (int)BUILDING_TYPE.OBSTACLE || attr.m_type == 2)
                {//跳过空地与地形
                    continue;
                }
                
                attr.m_top_level = (int)p[1].l;
                if (type == 2)
                {
                    num++;
                }
                else if (attr.m_area_type == type)
                {
                    num++;
                }
            }
        }
        if (include_building)
        {
            List<ActionDetail> act_list = ActionModel.GetBuildList();
            for (int i = 0; i < act_list.Count; i++)
            {
                ActionDetail act = act_list[i];
                ActionParamBuild bap = (ActionParamBuild)act.m_param;
                if (act.m_action_type != ACTIONTYPE.BUIDING_UPGRADE || bap.m_target_level != 1)
                {
                    continue;
                }
                BuildingAttribute attr = GetBuildingAttribute(bap.m_id);

                attr.m_top_level = bap.m_target_level;
                if (type == 2)
                {
                    num++;
                }
                else if (attr.m_area_type == type)
                {
                    num++;
                }
            }
        }

        return num;
    }

    /// <summary>
    /// Building cap per area from block buffs. The base and public areas have a floor of 2, and the
    /// all-area sum a floor of 4. Area 3 and the ocean area have no floor, and other values give 0.
    /// </summary>
    public static int GetMaxBuildingNum(int type)
    {
        int ret = 0;
        switch (type)
        {
            case AREA.BASE:
                ret = BuffModel.GetTotalBuff((int)BUFF_TYPE.IN_CITY_BLOCK, true);
                ret = Mathf.Max(ret, 2);
                break;
            case AREA.PUBLIC:
                ret = BuffModel.GetTotalBuff((int)BUFF_TYPE.OUT_CITY_BLOCK, true);
                ret = Mathf.Max(ret, 2);
                break;
            case AREA.ALL:
                ret = BuffModel.GetTotalBuff((int)BUFF_TYPE.OUT_CITY_BLOCK, true) + 
                    BuffModel.GetTotalBuff((int)BUFF_TYPE.IN_CITY_BLOCK, true) +
                    BuffModel.GetTotalBuff((int)BUFF_TYPE.CITY_OTHER_BLOCK, true) +
                    BuffModel.GetTotalBuff((int)BUFF_TYPE.DRAGON_BUILDING_BLOCK, true);
                // The total is the sum of all four area buffs, raised to 4 if lower.
                ret = Mathf.Max(ret, 4);
                break;
            case 3:
                ret = BuffModel.GetTotalBuff((int)BUFF_TYPE.CITY_OTHER_BLOCK, true);
                break;
            case AREA.OCEN:
                ret = BuffModel.GetTotalBuff((int)BUFF_TYPE.DRAGON_BUILDING_BLOCK, true);
                break;
        }
        return ret;
    }
    //返回值如果是0 就没有队列在工作
    /// <summary>
    /// 获取功能靠后建筑队列的结束时间
    /// </summary>
    /// <returns></returns>
    public static long GetSecondBuildingEndTime()
    {
        // 0 means the second queue is not active.
        long endtime = 0;
        if (IsSecondQueueActive())
        {
            endtime = ActionModel.GetItemActionByBuffId((int)BUFF_TYPE.SECOND_BUILD).m_time_end;
        }
        return endtime;
    }

    //获取功能靠后的建筑基本信息
    public static int GetSecondBuildingBuffLastTime()
    {
        // Reads the lasting time of the first second-queue item found. An empty item is used when
        // no such item exists.
        return GetSencondBuildItem().m_function_last_time;
    }

    //是否需要弹出等待时间窗口 靠建筑是否是功能的临界点来判断
    public static bool NeedPopDelayTimeWindow(int build_time)
    {
        // True only while the second queue is active, something is already building, and the new
        // build would end after the second queue expires.
        bool flag = false;
        if (IsSecondQueueActive())
        {
            List<ActionDetail> cur = ActionModel.GetBuildList();
            if (cur.Count > 0 && TimerManager.GameTime() + build_time > GetSecondBuildingEndTime())
            {
                flag = true;
            }
        }
        return flag;
    }

    public static bool NeedPopBuyWorkersWindow()
    {
        // True when the second queue is inactive and a build action is already running.
        bool flag = false;
        if (!IsSecondQueueActive())
        {
            if (ActionModel.GetBuildList().Count > 0)
            {
                flag = true;
            }
        }
        return flag;
    }

    public static Item GetSencondBuildItem()
    {
        // The first item whose function is the second-build buff, or a new empty Item when the
        // lookup returns none.
        Item item = new Item();
        List<Item> item_list = ItemModel.GetItemsByFunction((int)BUFF_TYPE.SECOND_BUILD, false, true, false);
        if (item_list.Count > 0)
        {
            item = item_list[0];
        }

        return item;
    }

    /// <summary>
    /// 是否需要显示窗口定位位警告
    /// 筑同类业务\建筑达到上限并未探索完毕时，不可以建造（但二期，铁器时代可无限建筑）
    /// </summary>
    /// <param name="area_type"></param>
    /// <returns></returns>
    public static bool NeedShowWaringTitle(int area_type)
    {
        // Same test as IsBuildingMaxInArea, except at age 3, where the warning is not shown.
        bool flag = false;
        if (GetCurBuildingNum(area_type) >= GetMaxBuildingNum(area_type) && 
            PlayerModel.Age() != (int)AGE_TYPE.AGE_3)
        {
            flag = true;
        }
        return flag;
    }

    /// <summary>
    /// 是否是二期铁器时代建造上限
    /// </summary>
    /// <param name="area_type"></param>
    /// <returns></returns>
	public static bool IsBuildingMaxInArea(int area_type)
	{
        // Compares the current count, including constructions in progress, with the buff-based
        // cap, without any age exception.
        if (GetCurBuildingNum(area_type) >= GetMaxBuildingNum(area_type))
		{
			return true;
		}

		return false;

	}

    /// <summary>
    /// 获取离传进去的坐标最近的障碍物的位置
    /// </summary>
    /// <param name="camera_pos"></param>
    /// <returns></returns>
    public static int GetNearestObstaclePos(Vector3 camera_pos)
    {
        // Finds the stone obstacle nearest to the camera. It searches rings of growing size around
        // coordinate 0 and stops at the first ring that holds any stone. It returns -1 when the
        // rings leave the map before any stone is found.
        JSONObject jsonBuilding = UserData.GetBuildingJson();
        int ring_id = -1;
        Hashtable obstacle_list = new Hashtable();
        if (JSONObject.IsValid(jsonBuilding))
        {
            BetterList<string> keys = jsonBuilding.keys;
            for (int i = 0, imax = jsonBuilding.keys_count; i < imax; i++)
            {
                JSONObject p = jsonBuilding[keys[i]];
                int place_id = 0;
                // Keys that do not parse as integers are skipped, so only numeric positions are
                // indexed.
                if (int.TryParse(keys[i],out place_id))
                {
                    int id = (int)p[0].l;//模板id
                    BuildingAttribute bs_attr = GetBuildingAttribute(id);
                    // Only stone obstacles are candidates; other obstacle functions are ignored.
                    if (bs_attr.m_type == (int)BUILDING_TYPE.OBSTACLE && bs_attr.m_function_type == (int)BUILDING_FUNCTION_TYPE.STONE)
                    {
                        obstacle_list.Add (place_id, 1);
                    }
                }
            }

            // istantiate freemap max value
            int place_ring_id = 0;
            int place_ring_index = 0;
            List<int> cornerRings = new List<int>();

            // len check
            while (true)
            {
                // Ring sizes grow in steps of 2: 2, 4, 6 and so on.
                place_ring_index += 2;

                bool checkOut = false;
                bool checkInCo = false;
                List<int> borderCoords = FreeMapCreate.GetBorderCoords (0, place_ring_index);
                for (int i= 0; i< borderCoords.Count;i++)
                {
                    place_ring_id = borderCoords[i];
                    // id available check
                    if(!CityModel.GetNodeHash ().ContainsKey (place_ring_id)) {
                        continue;
                    }

                    // obstacle id check
                    if (obstacle_list.ContainsKey (place_ring_id)) {
                        cornerRings.Add (place_ring_id);
                        checkInCo = true;
                    }

                    checkOut = true;
                }

                // A ring with no valid coordinate at all means the search has passed the map edge,
                // so it stops with no result.
                if (!checkOut) {
                    place_ring_id = -1;
                    break;
                }

                // The first ring that holds stones ends the search; cornerRings then holds only
                // that ring's stones.
                if (checkInCo) {
                    break;
                }

            }

            float lenCheck = float.MaxValue;
            for (int i = 0; i < cornerRings.Count;i++ )
            {
                Vector3 pos = FreeMapCreate.IdToPos (cornerRings[i], Const.FREE_MAP_WIDTH, Const.FREE_MAP_HEIGHT);
                // Squared distance in x and y, which is enough for comparison. The nearest stone
                // on that ring wins, and the first found wins on a tie.
                float len = (pos.x - camera_pos.x) * (pos.x - camera_pos.x) + (pos.y - camera_pos.y) * (pos.y - camera_pos.y);
                if (len < lenCheck) {
                    ring_id = cornerRings [i];
                    lenCheck = len;
                }
            }
        }
        
        return ring_id;
    }

	/// <summary>
	/// Icon name built from the cached attribute's icon key, so it follows the age and skin rules
	/// in GetBuildingRes.
	/// </summary>
	public static string GetBuildingIcon(int building_id)
	{
        BuildingAttribute building_attr = GetBuildingAttribute(building_id);
			return DataUtil.GetIconName (ICON_TYPE.BUILDING, building_attr.m_icon_id);
    }

    /// <summary>
    /// Display name from the text table, or an empty string when the id has no entry.
    /// </summary>
    public static string GetBuildingName(int id)
    {
        DocmBaseData.Building docm_building = new DocmBaseData.Building();
        if (DocmData.TryBuildingById(id, ref docm_building))
        {
            return docm_building.name;
        }
        return string.Empty;
    }
    #endregion
}
