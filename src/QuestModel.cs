/*
 * Assembles quest data for the UI from static quest tables, localized text tables and per-user
 * server JSON, and builds request parameters for quest actions without sending them. For main
 * quests, GetQuestList reads the user's list of quests to claim, keeps those whose prerequisite
 * has been claimed, then sorts and trims the result. Claim state comes from IsClaimed, which
 * rebuilds a static set of claimed ids only when the "svr_quest" table's sequence number moves
 * ahead. CalcStatus layers IsAvailable, IsClaimed and IsFinish into a single status code for the
 * detail views. Time quests (types 1, 2 and 6, commented daily, alliance and vip) read a per-type
 * brief JSON and sort its entries into status buckets.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class QuestModel
{
    /// <summary>
    /// Sequence number of the "svr_quest" table when m_claimed_hash was last rebuilt. It starts at
    /// -1, so the first IsClaimed call against any table whose sequence number is above -1 rebuilds
    /// the set.
    /// </summary>
    private static float m_claimed_quest_seq = -1;
    /// <summary>
    /// Claimed quest ids used as keys, with every value true. IsClaimed rebuilds it when the table
    /// sequence number advances and clears it when the table or its "top_quest_list" field is
    /// missing.
    /// </summary>
    private static Hashtable m_claimed_hash = new Hashtable();

    // ------------------------------------------
    // Quest
    // ------------------------------------------

    public QuestModel() { }

    /// <summary>
    /// Only m_finish_list is filled here. Each entry gets status 2 and comes from the user's
    /// to-claim list, provided its prerequisite is claimed and its recommend order is not -1.
    /// </summary>
    public static QuestList GetQuestList()
    {
        QuestList quest_list = new QuestList();
        // The loop below calls Add on m_finish_list, so the list fields have to exist before it
        // runs.
        quest_list.NewList();

        //Server-side top quest
        Dictionary<int, GameBaseData.Quest> quest_dict = GameData.GetQuestDict();
        // Each element of the to-claim list carries the quest id in its n1 field.
        JSONObject top_quest_list = UserData.GetTopQuestListToClaim();
        if (JSONObject.IsValid(top_quest_list))
        {
            for (int i = 0; i < top_quest_list.list_count; ++i)
            {
                Quest quest = new Quest();
                int quest_id = (int)top_quest_list[i].n1;
                // An id missing from the game quest table is logged and skipped, so it never
                // reaches the list.
                if (!quest_dict.ContainsKey(quest_id))
                {
                    UnityEngine.Debug.LogError("finish quest not valid: " + quest_id);
                    continue;
                }
                GameBaseData.Quest client_quest = quest_dict[quest_id];
                quest.m_id = quest_id;
                int factor_id = client_quest.a.a3;
                DocmBaseData.Quest dc_quest = new DocmBaseData.Quest();
                // When the text table has no row for the id, the name falls back to an empty
                // string.
                if (DocmData.TryGetQuestById(quest_id, ref dc_quest))
                {
                    quest.m_name = dc_quest.name;
                }
                else
                {
                    quest.m_name = string.Empty;
                }

                //finish
                quest.m_status = 2;
                // The static row's a.a0 is the sort key used by GetTop5Items. A value of -1 keeps
                // the quest out of the list.
                quest.m_recommend_order = client_quest.a.a0;
                quest.m_icon_name = GetIconName(client_quest.o.a0, client_quest.o.a1);
                //only collect if its pre-quest has been claimed
                if (IsClaimedPreQuest(quest.m_id) && quest.m_recommend_order != -1)
                {
                    // The prerequisite id comes from the quest's a.a1. An id of -1 counts as
                    // claimed, so a quest with no prerequisite and order 3 is added. A quest whose
                    // prerequisite is only finished but not yet claimed is left out.
                    quest_list.m_finish_list.Add(quest);
                }
            }
        }
        // The trimmed list replaces the field. It may be the same list instance that was just
        // filled.
        quest_list.m_finish_list = GetTop5Items(quest_list.m_finish_list);
        return quest_list;
    }

    /// <summary>
    /// Sorts the given list in place by ascending m_recommend_order and returns at most its first
    /// eight entries. For orders [5, 1, 3] the result is [1, 3, 5]. With ten quests, the eight
    /// lowest orders come back. List.Sort is not stable, so quests with equal orders can come out
    /// in any relative order.
    /// </summary>
    static List<Quest> GetTop5Items(List<Quest> quest_list)
    {
        List<Quest> list = new List<Quest>();
        // The cap applied to the sorted list. Lists no longer than this are returned whole.
        int max_num = 8;

        //sort by manually set order 
        quest_list.Sort((Quest x, Quest y) => { return x.m_recommend_order.CompareTo(y.m_recommend_order); });

        if (quest_list.Count <= max_num)
        {
            // The input list itself is returned here, not a copy, so callers share the sorted
            // instance.
            list = quest_list;
        }
        else
        {
            for (int i = 0; i < max_num; i++)
            {
                list.Add(quest_list[i]);
            }
        }
        return list;
    }


    /// <summary>
    /// Finds the quest with the lowest m_recommend_order across the army, economy, research, war
    /// and other lists, in that order. Because the comparison is strict less-than, the earliest
    /// list wins a tie. The winner is stored in m_recommended and removed from its source list, and
    /// the method returns true. It returns false when all lists are empty.
    /// </summary>
    static bool SelectRecommend(ref QuestList quest_list)
    {
        // A sentinel start value. A quest whose order equals int.MaxValue can never be picked, and
        // the check after the loops treats that case as "nothing found".
        int recommend_order = int.MaxValue;
        Quest recommend = new Quest();
        // Records which list the current best came from (1 army through 5 other), so the switch
        // below removes the quest from the right list.
        int recommend_type = 0;

        Quest quest;
        for (int i = 0; i < quest_list.m_army_list.Count; ++i)
        {
            quest = quest_list.m_army_list[i];
            if (quest.m_recommend_order < recommend_order)
            {
                recommend_order = quest.m_recommend_order;
                recommend = quest;
                recommend_type = 1;
            }
        }

        for (int i = 0; i < quest_list.m_economy_list.Count; ++i)
        {
            quest = quest_list.m_economy_list[i];
            if (quest.m_recommend_order < recommend_order)
            {
                recommend_order = quest.m_recommend_order;
                recommend = quest;
                recommend_type = 2;
            }
        }

        for (int i = 0; i < quest_list.m_research_list.Count; ++i)
        {
            quest = quest_list.m_research_list[i];
            if (quest.m_recommend_order < recommend_order)
            {
                recommend_order = quest.m_recommend_order;
                recommend = quest;
                recommend_type = 3;
            }
        }

        for (int i = 0; i < quest_list.m_war_list.Count; ++i)
        {
            quest = quest_list.m_war_list[i];
            if (quest.m_recommend_order < recommend_order)
            {
                recommend_order = quest.m_recommend_order;
                recommend = quest;
                recommend_type = 4;
            }
        }

        for (int i = 0; i < quest_list.m_other_list.Count; ++i)
        {
            quest = quest_list.m_other_list[i];
            if (quest.m_recommend_order < recommend_order)
            {
                recommend_order = quest.m_recommend_order;
                recommend = quest;
                recommend_type = 5;
            }
        }

        // The order only drops below the sentinel when at least one quest was seen with a smaller
        // order.
        if (recommend_order != int.MaxValue)
        {
            // The chosen quest is then removed from its source list, so it is held only in
            // m_recommended.
            quest_list.m_recommended = recommend;
            switch (recommend_type)
            {
                case 1:
                    quest_list.m_army_list.Remove(recommend);
                    break;
                case 2:
                    quest_list.m_economy_list.Remove(recommend);
                    break;
                case 3:
                    quest_list.m_research_list.Remove(recommend);
                    break;
                case 4:
                    quest_list.m_war_list.Remove(recommend);
                    break;
                case 5:
                    quest_list.m_other_list.Remove(recommend);
                    break;
                default:
                    break;
            }
            return true;
        }

        return false;
    }


    /// <summary>
    /// Returns 0 locked, 1 doing, 2 finish or 3 claimed, and the order of the checks decides
    /// overlaps. An unavailable quest reports 0 even if it is claimed. A quest that is both claimed
    /// and in the to-claim list reports 3, not 2.
    /// </summary>
    static int CalcStatus(int id)
    {
        if (!IsAvailable(id))
        {
            //locked
            return 0;
        }
        else if (IsClaimed(id))
        {
            //claimed
            return 3;
        }
        else if (IsFinish(id))
        {
            //finish
            return 2;
        }
        else
        {
            //doing
            return 1;
        }
    }

    /// <summary>
    /// 判断任务是否完成
    /// </summary>
    /// <param name="quest_id">任务id</param>
    /// <returns>true-任务完成 false-任务未完成</returns>
    public static bool IsFinish(int quest_id)
    {
        // Scans the user's to-claim list and compares each entry's l field with the id. Any match
        // means finished.
        JSONObject top_quest_list = UserData.GetTopQuestListToClaim();
        if (JSONObject.IsValid(top_quest_list))
        {
            for (int i = 0; i < top_quest_list.list_count; ++i)
            {
                if ((int)top_quest_list[i].l == quest_id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// An id not in the game quest table is unavailable. Otherwise the quest is available once its
    /// prerequisite (a.a1) is claimed or finished. A prerequisite of -1 passes through IsClaimed,
    /// which returns true for it.
    /// </summary>
    static bool IsAvailable(int quest_id)
    {
        GameBaseData.Quest gameQuest = new GameBaseData.Quest();
        if (!GameData.TryGetQuestById(quest_id, ref gameQuest))
        {
            return false;
        }
        int pretq_id = gameQuest.a.a1;
        if (IsClaimed(pretq_id) || IsFinish(pretq_id))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Stricter than IsAvailable: the prerequisite must be claimed, not merely finished. An unknown
    /// quest id gives false.
    /// </summary>
    static bool IsClaimedPreQuest(int quest_id)
    {
        GameBaseData.Quest gameQuest = new GameBaseData.Quest();
        if (!GameData.TryGetQuestById(quest_id, ref gameQuest))
        {
            return false;
        }
        int pretq_id = gameQuest.a.a1;
        return IsClaimed(pretq_id);
    }

    /// <summary>
    /// Answers from the cached m_claimed_hash, rebuilding it first when the "svr_quest" table has a
    /// newer sequence number than the one stored in m_claimed_quest_seq.
    /// </summary>
    public static bool IsClaimed(int id)
    {
        // -1 stands for "no quest" and always counts as claimed, which is what lets quests without
        // a prerequisite count as available.
        if (id == -1)
        {
            return true;
        }
        DataTable cache_table = DataManager.GetTable("svr_quest");
        if (cache_table != null && cache_table.m_data.HasField("top_quest_list"))
        {
            // With cached seq 4 and table seq 5, the set is rebuilt and 5 is stored. A later call
            // while the table is still at seq 5 reuses the set without reparsing.
            if (m_claimed_quest_seq < cache_table.m_seq_num)
            {
                m_claimed_hash.Clear();
                JSONObject claimed_list = cache_table.m_data["top_quest_list"];
                for (int i = 0; i < claimed_list.list_count; ++i)
                {
                    // Hashtable.Add throws ArgumentException if the same id appears twice in the
                    // claimed list.
                    m_claimed_hash.Add((int)claimed_list[i].n1, true);
                }
                m_claimed_quest_seq = cache_table.m_seq_num;
            }

        }
        else
        {
            // With no table or no claimed list, the cache is emptied and every id except -1
            // reports unclaimed.
            m_claimed_hash.Clear();
            return false;
        }

        if (m_claimed_hash.Contains(id))
        {
            return true;
        }
        return false;
    }




    /// <summary>
    /// 根据任务Id获得该任务信息
    /// </summary>
    /// <param name="quest_id">任务Id</param>
    /// <returns>包含任务信息的对象</returns>
    public static QuestDetail GetQuestDetailById(int quest_id)
    {
        // The reward list is set up first, so an unknown id still returns a detail with an empty,
        // non-null reward list and default values for all other fields.
        QuestDetail detail = new QuestDetail();
        detail.m_reward_list = new List<Reward>();

        GameBaseData.Quest quest = new GameBaseData.Quest();
        if (!GameData.TryGetQuestById(quest_id, ref quest))
        {
            //back to list
            return detail;
        }
        detail.m_id = quest_id;
        int factor_id = quest.a.a3;

        DocmBaseData.Quest dc_quest = new DocmBaseData.Quest();
        if (DocmData.TryGetQuestById(quest_id, ref dc_quest))
        {
            detail.m_short_desc = dc_quest.short_desc;
            detail.m_desc = dc_quest.desc;
            detail.m_name = dc_quest.name;
            // int.TryParse writes 0 to m_character_id when the text is not a valid integer.
            int.TryParse(dc_quest.character, out detail.m_character_id);
        }
        int relate_type = quest.o.a0;
        detail.m_relate_type = relate_type;
        detail.m_relate_id = quest.o.a1;
        detail.m_icon_name = GetIconName(detail.m_relate_type, detail.m_relate_id);
        detail.m_objective_value = quest.o.a2;
        // CalcStatus is passed this quest id and resolves the prerequisite chain through the same
        // static table.
        detail.m_status = CalcStatus(detail.m_id);
        detail.m_reward_get_type = quest.r.a0;
        // The reward list is parsed from the static row's r.a1. Its r.a0 is copied alongside as
        // the reward get type.
        detail.m_reward_list = DataUtil.ParseRewardList(quest.r.a1);
        return detail;
    }


    /// <summary>
    /// Builds the same detail shape as GetQuestDetailById, but takes the static row from the lord
    /// level-up table. The level number is also used as the text-table id and as the id passed to
    /// CalcStatus, which looks it up in the regular quest table.
    /// </summary>
    public static QuestDetail GetLevelUpQuestDetail(int level)
    {
        QuestDetail detail = new QuestDetail();
        detail.m_reward_list = new List<Reward>();

        GameBaseData.Quest quest = new GameBaseData.Quest();
        if (!GameData.TryGetLordLevelUpById(level, ref quest))
        {
            //back to list
            return detail;
        }
        detail.m_id = level;
        int factor_id = quest.a.a3;

        DocmBaseData.Quest dc_quest = new DocmBaseData.Quest();
        if (DocmData.TryGetQuestById(level, ref dc_quest))
        {
            detail.m_short_desc = dc_quest.short_desc;
            detail.m_desc = dc_quest.desc;
            detail.m_name = dc_quest.name;
            int.TryParse(dc_quest.character, out detail.m_character_id);
        }
        int relate_type = quest.o.a0;
        detail.m_relate_type = relate_type;
        detail.m_relate_id = quest.o.a1;
        detail.m_icon_name = GetIconName(detail.m_relate_type, detail.m_relate_id);
        detail.m_objective_value = quest.o.a2;
        detail.m_status = CalcStatus(detail.m_id);
        detail.m_reward_get_type = quest.r.a0;
        detail.m_reward_list = DataUtil.ParseRewardList(quest.r.a1);
        return detail;
    }


    /// <summary>
    /// The dragon level-up counterpart of GetLevelUpQuestDetail. Only the static row comes from a
    /// different table; text, status and icon are resolved with the level number in the same way.
    /// </summary>
    public static QuestDetail GetDragonLevelUpQuestDetail(int level)
    {
        QuestDetail detail = new QuestDetail();
        detail.m_reward_list = new List<Reward>();

        GameBaseData.Quest quest = new GameBaseData.Quest();
        if (!GameData.TryGetDragpnLevelUpById(level, ref quest))
        {
            //back to list
            return detail;
        }
        detail.m_id = level;
        int factor_id = quest.a.a3;

        DocmBaseData.Quest dc_quest = new DocmBaseData.Quest();
        if (DocmData.TryGetQuestById(level, ref dc_quest))
        {
            detail.m_short_desc = dc_quest.short_desc;
            detail.m_desc = dc_quest.desc;
            detail.m_name = dc_quest.name;
            int.TryParse(dc_quest.character, out detail.m_character_id);
        }
        int relate_type = quest.o.a0;
        detail.m_relate_type = relate_type;
        detail.m_relate_id = quest.o.a1;
        detail.m_icon_name = GetIconName(detail.m_relate_type, detail.m_relate_id);
        detail.m_objective_value = quest.o.a2;
        detail.m_status = CalcStatus(detail.m_id);
        detail.m_reward_get_type = quest.r.a0;
        detail.m_reward_list = DataUtil.ParseRewardList(quest.r.a1);
        return detail;
    }


    /// <summary>
    /// Maps a relate type to an icon category and name, with the name defaulting to relate_id as
    /// text. Types 0 and 1 use the building's icon id. Types 2, 3, 5 and 15 keep the id. Type 8
    /// uses "4". Any other type uses relate_id % 3: id 7 gives "1", and id -7 gives "-1", because
    /// C# keeps the sign of the dividend.
    /// </summary>
    static string GetIconName(int relate_type, int relate_id)
    {
        ICON_TYPE iconType = ICON_TYPE.ICON_MISSING;
        string icon_name = relate_id + string.Empty;
        switch (relate_type)
        {
            //building
            case 0:
            case 1:
                iconType = ICON_TYPE.BUILDING;
                icon_name = BuildingModel.GetBuildingAttribute(relate_id).m_icon_id;
                break;
            case 2:
                iconType = ICON_TYPE.RESEARCH;
                break;
            case 3:
                iconType = ICON_TYPE.RESOURCE;
                break;
            case 5:
                iconType = ICON_TYPE.TROOP;
                break;
            case 15:
                iconType = ICON_TYPE.CITY_WALL;
                break;
            case 8:
                iconType = ICON_TYPE.QUEST_DEFAULT;
                icon_name = 4 + string.Empty;
                break;
            default:
                iconType = ICON_TYPE.QUEST_DEFAULT;
                icon_name = (relate_id % 3) + string.Empty;
                break;
        }
        return DataUtil.GetIconName(iconType, icon_name);
    }

    /// <summary>
    /// Builds the full quest list and returns the recommended quest's short description. It returns
    /// an empty string when there is no recommendation or the text table lacks that id.
    /// </summary>
    public static string GetRecommendDesc()
    {
        string recommend_description = string.Empty;
        QuestList quest_list = GetQuestList();
        if (quest_list.m_has_recommend)
        {
            DocmBaseData.Quest quest = new DocmBaseData.Quest();
            if (DocmData.TryGetQuestById(quest_list.m_recommended.m_id, ref quest))
            {
                return quest.short_desc;
            }
        }
        return recommend_description;
    }


    public static int GetRecommendedBuildingPos()
    {
        return -1;
    }


    // ------------------------------------------
    // Time Quest
    // ------------------------------------------
    public static long GetTimeQuestRunningEndTime(int time_quest_type)
    {
        // The "end_time" array is read by position: 0 daily, 1 alliance, 2 vip. A null index, a
        // missing field or any other type returns 0.
        long max_end_time = long.MaxValue;

        JSONObject json = UserData.GetTimeQuestIdx();
        if(json == null || !json.HasField("end_time"))
            return 0L;
        switch (time_quest_type)
        {
            //daily
            case 1:
                    return json["end_time"][0].l;
            
            //alliance
            case 2:
                    return json["end_time"][1].l;
            
            //vip
            case 6:
                    return json["end_time"][2].l;

            default:
                return 0L;
        }
    }

    /// <summary>
    /// Picks the brief JSON for the type, then turns each entry of its "quest_list" into a
    /// TimeQuestBrief filed by status. An unknown type, or a brief without "refresh_time", yields
    /// the freshly initialized TimeQuest with empty lists.
    /// </summary>
    public static TimeQuest GetTimeQuest(int time_quest_type)
    {

        JSONObject time_quest_brief = new JSONObject();
        TimeQuest time_quest = new TimeQuest();
        time_quest.Init();

        if (time_quest_type == 1)
        {
            time_quest_brief = UserData.GetDailyQuestBrief();
        }
        else if (time_quest_type == 2)
        {
            time_quest_brief = UserData.GetAllianceQuestBrief();
        }
        else if (time_quest_type == 6)
        {
            time_quest_brief = UserData.GetVipQuestBrief();
        }
        else
        {
            time_quest_brief = null;
        }
        // "refresh_time" gates the whole parse, so a brief lacking it produces no entries even if
        // it has a "quest_list".
        if (time_quest_brief != null && time_quest_brief.HasField("refresh_time"))
        {
            time_quest.m_refresh_time = time_quest_brief["refresh_time"].l;
            JSONObject quest_list = time_quest_brief["quest_list"];
            if (JSONObject.IsValid(quest_list))
            {
                TimeQuestBrief quest_brief = new TimeQuestBrief();
                for (int i = 0; i < quest_list.list_count; ++i)
                {
                    // Each entry is a positional array: [0] begin time, [1] cost, [2] end time,
                    // [3] status, [4] level. GetTimeQuestDetailByIdx reads the same layout plus
                    // [5] rewards.
                    JSONObject data = quest_list[i];

                    quest_brief.m_idx = i;
                    quest_brief.m_cost = (int)data[1].l;
                    quest_brief.m_end_time = (int)data[2].l;
                    quest_brief.m_status = (int)data[3].l;
                    quest_brief.m_level = (int)data[4].l;
                    // The reward text comes from GetTimeQuestDetailByIdx, which fetches the brief
                    // again and parses entry i's rewards. Each entry therefore costs one more
                    // lookup and parse.
                    quest_brief.m_reward_str = GetTimeQuestDetailByIdx(time_quest_type, i).m_reward_str;

                    // The level is also the id in the type's text table. When the lookup fails,
                    // the level number as text fills the name and both descriptions.
                    if (time_quest_type == 1)
                    {
                        DocmBaseData.DailyQuest q = new DocmBaseData.DailyQuest();
                        if (DocmData.TryDailyQuestById(quest_brief.m_level, ref q))
                        {
                            quest_brief.m_name = q.name;
                            quest_brief.m_short_desc = q.short_desc;
                            quest_brief.m_desc = q.desc;
                        }
                        else
                        {
                            string level_str = quest_brief.m_level.ToString();
                            quest_brief.m_name = level_str;
                            quest_brief.m_short_desc = level_str;
                            quest_brief.m_desc = level_str;
                        }
                    }
                    else if (time_quest_type == 2)
                    {
                        DocmBaseData.AllianceQuest q = new DocmBaseData.AllianceQuest();
                        if (DocmData.TryAllianceQuestById(quest_brief.m_level, ref q))
                        {
                            quest_brief.m_name = q.name;
                            quest_brief.m_short_desc = q.short_desc;
                            quest_brief.m_desc = q.desc;
                        }
                        else
                        {
                            string level_str = quest_brief.m_level.ToString();
                            quest_brief.m_name = level_str;
                            quest_brief.m_short_desc = level_str;
                            quest_brief.m_desc = level_str;
                        }
                    }
                    else if (time_quest_type == 6)
                    {
                        DocmBaseData.VipQuest q = new DocmBaseData.VipQuest();
                        if (DocmData.TryGetVipQuestById(quest_brief.m_level, ref q))
                        {
                            quest_brief.m_name = q.name;
                            quest_brief.m_short_desc = q.short_desc;
                            quest_brief.m_desc = q.desc;
                        }
                        else
                        {
                            string level_str = quest_brief.m_level.ToString();
                            quest_brief.m_name = level_str;
                            quest_brief.m_short_desc = level_str;
                            quest_brief.m_desc = level_str;
                        }
                    }

                    // The icon index is level minus one, so level 3 maps to index 2.
                    quest_brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.QUEST_DEFAULT, (quest_brief.m_level - 1));

                    quest_brief.m_begin_time = data[0].l;
                    // Status 0–3 map to the unknown, wait-start, running and finish lists. Status
                    // 5 is rewritten to 1 and flagged auto-finish before joining wait-start. Any
                    // other status, such as 4, is dropped.
                    switch (quest_brief.m_status)
                    {
                        //unknown
                        case 0:
                            quest_brief.m_is_auto_finish = false;
                            time_quest.m_time_quest_list.m_unknow_list.Add(quest_brief);
                            break;
                        //wait start
                        case 1:
                            quest_brief.m_is_auto_finish = false;
                            time_quest.m_time_quest_list.m_waitstart_list.Add(quest_brief);
                            break;
                        //running
                        case 2:
                            quest_brief.m_is_auto_finish = false;
                            time_quest.m_time_quest_list.m_running_list.Add(quest_brief);
                            break;
                        //finish
                        case 3:
                            quest_brief.m_is_auto_finish = false;
                            time_quest.m_time_quest_list.m_finish_list.Add(quest_brief);
                            break;
                        //auto finish
                        case 5:
                            
                            quest_brief.m_status = 1;
                            quest_brief.m_is_auto_finish = true;
                            time_quest.m_time_quest_list.m_waitstart_list.Add(quest_brief);
                            break;
                        default: break;
                    }
                }
            }
        }
        // Only the wait-start list is reordered, so auto-finish entries come first.
        if (time_quest.m_time_quest_list.m_waitstart_list.Count > 0)
        {
            time_quest.m_time_quest_list.m_waitstart_list.Sort(new Comparison<TimeQuestBrief>(SortFunc));
        }
        return time_quest;
    }

    /// <summary>
    /// Auto-finish entries sort first because b is compared with a and true sorts above false. If a
    /// is false and b is true, true.CompareTo(false) is 1, so a goes after b. Ties then fall back
    /// to ascending index.
    /// </summary>
    public static int SortFunc(TimeQuestBrief a, TimeQuestBrief b)
    {
        if (b.m_is_auto_finish != a.m_is_auto_finish)
        {
            return b.m_is_auto_finish.CompareTo(a.m_is_auto_finish);
        }
        return a.m_idx.CompareTo(b.m_idx);
    }

    /// <summary>
    /// Reads entry idx of the type's brief using the layout GetTimeQuest uses, adding [5] as the
    /// reward list and its string form. For a type other than 1, 2 or 6, the newly created
    /// JSONObject stays in place of a brief.
    /// </summary>
    public static TimeQuestDetail GetTimeQuestDetailByIdx(int time_quest_type, int idx)
    {
        JSONObject quest_brief = new JSONObject();
        TimeQuestDetail detail = new TimeQuestDetail();
        detail.m_is_auto_finish = false;
        if (time_quest_type == 1)
        {
            quest_brief = UserData.GetDailyQuestBrief();
        }
        else if (time_quest_type == 2)
        {
            quest_brief = UserData.GetAllianceQuestBrief();
        }
        else if (time_quest_type == 6)
        {
            quest_brief = UserData.GetVipQuestBrief();
        }
        if (quest_brief != null && quest_brief.HasField("quest_list"))
        {
            JSONObject data = quest_brief["quest_list"][idx];
            detail.m_idx = idx;
            detail.m_cost = (int)data[1].l;
            detail.m_end_time = (int)data[2].l;
            detail.m_status = (int)data[3].l;
            detail.m_level = (int)data[4].l;

            if (time_quest_type == 1)
            {
                DocmBaseData.DailyQuest q = new DocmBaseData.DailyQuest();
                if (DocmData.TryDailyQuestById(detail.m_level, ref q))
                {
                    detail.m_name = q.name;
                    detail.m_short_desc = q.short_desc;
                    detail.m_desc = q.desc;
                }
                else
                {
                    string level_str = detail.m_level.ToString();
                    detail.m_name = level_str;
                    detail.m_short_desc = level_str;
                    detail.m_desc = level_str;
                }
            }
            else if (time_quest_type == 2)
            {
                DocmBaseData.AllianceQuest q = new DocmBaseData.AllianceQuest();
                if (DocmData.TryAllianceQuestById(detail.m_level, ref q))
                {
                    detail.m_name = q.name;
                    detail.m_short_desc = q.short_desc;
                    detail.m_desc = q.desc;
                }
                else
                {
                    string level_str = detail.m_level.ToString();
                    detail.m_name = level_str;
                    detail.m_short_desc = level_str;
                    detail.m_desc = level_str;
                }
            }
            else if (time_quest_type == 6)
            {
                DocmBaseData.VipQuest q = new DocmBaseData.VipQuest();
                if (DocmData.TryGetVipQuestById(detail.m_level, ref q))
                {
                    detail.m_name = q.name;
                    detail.m_short_desc = q.short_desc;
                    detail.m_desc = q.desc;
                }
                else
                {
                    string level_str = detail.m_level.ToString();
                    detail.m_name = level_str;
                    detail.m_short_desc = level_str;
                    detail.m_desc = level_str;
                }
            }

            detail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.QUEST_DEFAULT, (detail.m_level-1));
            detail.m_begin_time = data[0].l;
            // Element [5] holds the entry's rewards. RewardListToString then derives the text
            // GetTimeQuest shows.
            detail.m_reward_list = DataUtil.ParseRewardList(data[5]);
            detail.m_reward_str = DataUtil.RewardListToString(detail.m_reward_list);
        }
        else
        {
            // An idx of -1 marks "no data". The reward list is still set, so callers get an empty,
            // non-null list.
            detail.m_idx = -1;
            detail.m_reward_list = new List<Reward>();
        }
        // This mirrors GetTimeQuest: the server's status 5 is presented as wait-start (1) with the
        // auto-finish flag set.
        if (detail.m_status == 5)
        {
            detail.m_status = 1;
            detail.m_is_auto_finish = true;
        }
        return detail;
    }

    /// <summary>
    /// Adds corn_mark[0], then [1] only while the user is in an alliance, then [2] only while VIP
    /// is active. For [2, 1, 3] in an alliance without VIP, the result is 3. A missing or non-array
    /// field logs an error and returns 0.
    /// </summary>
    public static int GetCanStartQuestCount()
    {
        int can_start_quest_count = 0;
        JSONObject time_quest_idx = UserData.GetTimeQuestIdx();

        if (time_quest_idx == null || !time_quest_idx.HasField("corn_mark") || !time_quest_idx["corn_mark"].IsArray())
        {
            UnityEngine.Debug.LogError("[GetCanStartQuestCount] Error");
            return can_start_quest_count;
        }

        can_start_quest_count += (int)time_quest_idx["corn_mark"][0].n1;
        if (UserData.GetAllianceId() > 0)
        {
            can_start_quest_count += (int)time_quest_idx["corn_mark"][1].n1;
        }
        if (VipModel.IsSelfVipActive())
        {
            can_start_quest_count += (int)time_quest_idx["corn_mark"][2].n1;
        }
        return can_start_quest_count;
    }

    static Comparison<Quest> m_recommend_comparison = null;
    static Comparison<TimeQuestBrief> m_timequestbrief_comparison = null;

    /// <summary>
    /// Gives the same answer as HasClaimQuest.
    /// </summary>
    public static bool HasCollectQuest()
    {
        return HasClaimQuest();
    }



    /// <summary>
    /// True if the daily collect flag is 1, the alliance flag is 1 while in an alliance, the vip
    /// flag is 1 while VIP is active, or the main quest list has finished entries. A missing time
    /// quest index returns false before the main list is checked.
    /// </summary>
    public static bool HasClaimQuest()
    {
        JSONObject time_quest_idx = UserData.GetTimeQuestIdx();

        if (time_quest_idx == null || !time_quest_idx.HasField("can_collect")) return false;

        if (time_quest_idx["can_collect"][0].n1 == 1)
        {
            return true;
        }
        if (time_quest_idx["can_collect"][1].n1 == 1 && UserData.GetAllianceId() > 0)
        {
            return true;
        }
        if (time_quest_idx["can_collect"][2].n1 == 1 && VipModel.IsSelfVipActive())
        {
            return true;
        }
        // This builds the whole main quest list, including table lookups and sorting, just to test
        // whether it is empty.
        if (GetQuestList().m_finish_list.Count > 0)
        {
            return true;
        }
        return false;
    }

    public static MdNetParam StartTimeQuest(int time_quest_type, int idx)
    {
        // Each builder only packs the parameters into an MdNetParam for the "quest_start" action.
        // Sending the request is left to the caller. The server reads the values by position as
        // key0, key1 and so on.
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "quest_start", 0, false, false, false, false, false);
        net_param.AddParam("key0", time_quest_type);
        net_param.AddParam("key1", idx);
        return net_param;
    }

    public static MdNetParam CollectTimeQuest(int time_quest_type, int idx)
    {
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "quest_reward_collect", 0, false, false, false, false, false);
        net_param.AddParam("key0", time_quest_type);
        net_param.AddParam("key1", idx);
        return net_param;
    }


    /// <summary>
    /// The gem amount and item id travel as key1 and key2 after the quest type.
    /// </summary>
    public static MdNetParam RefreshTimeQuest(int time_quest_type, int gems, int item_id)
    {
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "refresh_time_quest", 0, false, false, false, false, false);
        net_param.AddParam("key0", time_quest_type);
        net_param.AddParam("key1", gems);
        net_param.AddParam("key2", item_id);
        return net_param;
    }

    /// <summary>
    /// 请求完成某个在线任务
    /// </summary>
    /// <param name="id">任务Id</param>
    public static MdNetParam TopQuestToClaim(int id)
    {
        // The quest id goes in key0. The same ids appear in the user's to-claim list that
        // GetQuestList reads.
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "quest_claim", 0, false, false, false, false, false);
        net_param.AddParam("key0", id);
        return net_param;
    }

    public static MdNetParam CollectAllTimeQuest(int time_quest_type)
    {
        // Only the type is sent, with no index, so the request covers every collectable entry of
        // that type.
        MdNetParam net_param = new MdNetParam(Const.s_server_url, "batch_quest_reward_collect", 0, false, false, false, false, false);
        net_param.AddParam("key0", time_quest_type);
        return net_param;
    }

    /// <summary>
    /// 任务引导开关（2.7改版）
    /// </summary>

    public static bool ShowQuestGuide()
    {
        // Any nonzero value of basic factor 32 turns the guide on, and zero turns it off.
        if (GameData.GetBasicFactor(32) != 0) return true;
        else return false;
    }

    /// <summary>
    /// 任务引导按钮开关（2.7背包丰收粮箱改版）
    /// </summary>
    public static bool ShowGuideBtn()
    {
        // Same pattern as ShowQuestGuide, but driven by basic factor 31.
        if (GameData.GetBasicFactor(31) != 0) return true;
        else return false;
    }

    public static bool IsAutoFinishDailyQuest()
    {
        // True only when the total of buff 96 is exactly 1 and VIP is active, so a total of 2
        // gives false.
        int add_dayly_quest_buff = BuffModel.GetTotalBuff(96, true);
        return add_dayly_quest_buff == 1 && VipModel.IsSelfVipActive();
    }
    public static bool IsAutoFinishAllianceQuest()
    {
        // Same rule as the daily check, applied to buff 97.
        int add_alliance_quest_buff = BuffModel.GetTotalBuff(97, true);
        return add_alliance_quest_buff == 1 && VipModel.IsSelfVipActive();
    }
}
