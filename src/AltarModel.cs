/*
 * Builds the altar view data from the user's altar kill-buff JSON and kill-history JSON.
 * GetAltarDetail reads the begin and end times and the dragon fields. It then lists the buffs
 * configured for building 42 at its top level, passing each through ParseAltarBuffBrief and
 * AddExtraAltarBuff. Last, it overwrites the bonus of any buff named in the JSON detail array.
 * IsExecuteActive rebuilds that detail on every call only to compare its end time with game time,
 * and the two history lists turn the kill and killed arrays into AltarExecuteHistory entries.
 */
using static GameBaseData;
using System.Collections.Generic;

public class AltarModel
{
    public AltarModel()
    {

    }
    /// <summary>
    /// Returns a fresh AltarDetail on every call; when the kill-buff JSON is not valid nothing is
    /// filled in and the object keeps whatever its constructor sets.
    /// </summary>
    public static AltarDetail GetAltarDetail()
    {
        AltarDetail altar_detail = new AltarDetail();
        JSONObject altar_kill_buff_json = UserData.GetAltarKillBuffJson();
        if (JSONObject.IsValid(altar_kill_buff_json))
        {
            altar_detail.m_start_time = (int)altar_kill_buff_json["begintime"].l;
            altar_detail.m_end_time = (int)altar_kill_buff_json["endtime"].l;
            // The duration is derived, not read: begintime 1000 and endtime 4600 give m_cost_time
            // 3600.
            altar_detail.m_cost_time = altar_detail.m_end_time - altar_detail.m_start_time;

            //恶龙等级参数
            altar_detail.m_dragon_level_coefficient = GameData.GetBasicFactor(140) / 100f;

            // Level and name are set only when both fields are present, so a half-filled pair
            // leaves both at their defaults.
            if (altar_kill_buff_json.HasField("dragon_lv") && altar_kill_buff_json.HasField("dragon_name"))
            {
                altar_detail.m_dragon_level = (int)altar_kill_buff_json["dragon_lv"].l;
                altar_detail.m_dragon_name = altar_kill_buff_json["dragon_name"].str;
            }

            //冥河等级对应的buff
            Building altar_building_info = new Building();
            // The buff briefs and the detail overrides below run only when the building config is
            // found; otherwise buff_brief_list is never assigned here.
            if (GameData.TryGetBuildingById(42, ref altar_building_info))
            {
                //减1是因为数据表其实是从1开始计算的
                int max_level = BuildingModel.GetMaxLevel(42) - 1;
                // Clamps the index so that a max level of 0 still reads row 0 of b3 instead of -1.
                if (max_level < 0)
                {
                    max_level = 0;
                }
                BuffDict buff_dict = altar_building_info.b.b3[max_level];
                altar_detail.buff_brief_list = new List<AltarBuffBrief>();
                foreach (KeyValuePair<int, Buff> pair in buff_dict.dict)
                {
                    AltarBuffBrief brief = ParseAltarBuffBrief(pair.Value);
                    altar_detail.buff_brief_list.Add(brief);
                }
                //以上是冥河buff的属性信息，下面是偷钱表格的属性信息，为了方便直接附加在已有的结构体中
                JSONObject detail_json = altar_kill_buff_json["detail"];
                for (int i = 0; i < detail_json.list_count; i++)
                {
                    // Each detail entry is an array whose element 0 is a buff id and whose element
                    // 1 is a value scaled by 100.
                    int idx = (int)detail_json[i][0].l;
                    for (int j = 0; j < altar_detail.buff_brief_list.Count; j++)
                    {
                        AltarBuffBrief brief = altar_detail.buff_brief_list[j];
                        if (brief.m_id == idx)
                        {
                            // The JSON value replaces the bonus from ParseAltarBuffBrief rather
                            // than adding to it, so 2500 becomes 25. The inner loop has no break,
                            // so every brief with that id gets the value.
                            brief.m_bonus = (int)detail_json[i][1].l / 100f;
                            // Removing and reinserting at j writes the changed brief back into the
                            // same slot, which keeps the list order and the loop index valid.
                            altar_detail.buff_brief_list.RemoveAt(j);
                            altar_detail.buff_brief_list.Insert(j, brief);
                        }
                    }
                }

            }
        }

        return altar_detail;
    }
    /// <summary>
    /// True only while the detail's end time is still later than TimerManager.GameTime(); an end
    /// time equal to game time counts as finished.
    /// </summary>
    public static bool IsExecuteActive()
    {
        AltarDetail altar_detail = GetAltarDetail();

        long lest_time = altar_detail.m_end_time - TimerManager.GameTime();
        if (lest_time > 0)
        {
            return true;
        }
        return false;
    }
    static AltarBuffBrief ParseAltarBuffBrief(Buff buff_json)
    {
        AltarBuffBrief altar_brief = new AltarBuffBrief();

        // Reads list positions 0, 1 and 3 of the buff config; position 2 is not used here.
        altar_brief.m_id = buff_json.list[0];
        altar_brief.m_bonus = buff_json.list[1];
        altar_brief.m_bound_type = buff_json.list[3];
        // The extra buff is added before the bound-type scaling, so it is divided by 100 too:
        // bonus 500 plus extra 100 with bound type 1 gives 6.
        altar_brief = AddExtraAltarBuff(altar_brief);
        if (altar_brief.m_bound_type == 1)
        {
            altar_brief.m_bonus = (float)altar_brief.m_bonus / 100f;
        }
        altar_brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_INFO, altar_brief.m_id);
        altar_brief.m_name = BuffInfoModel.GetBuffName(altar_brief.m_id);

        return altar_brief;
    }
    /// <summary>
    /// Adds the player's current total of a linked buff to the bonus for buff ids 41, 62 and 42;
    /// any other id gets 0 added.
    /// </summary>
    static AltarBuffBrief AddExtraAltarBuff(AltarBuffBrief brief)
    {
        float score = 0f;
        switch (brief.m_id)
        {
            case 41:
                score = BuffModel.GetTotalBuff(291, true);
                break;
            case 62:
                score = BuffModel.GetTotalBuff(292, true);
                break;
            case 42:
                score = BuffModel.GetTotalBuff(293, true);
                break;
        }
        brief.m_bonus = brief.m_bonus + score;
        return brief;
    }

    /// <summary>
    /// Returns an empty list when either the history JSON or its kill array is invalid.
    /// </summary>
    public static List<AltarExecuteHistory> GetAltarExecuteHistoryList()
    {
        List<AltarExecuteHistory> execute_history_list = new List<AltarExecuteHistory>();
        JSONObject history_json = UserData.GetAltarKillHistoryJson();
        if (JSONObject.IsValid(history_json))
        {
            JSONObject kill_json = history_json["kill"];
            if (JSONObject.IsValid(kill_json))
            {
                for (int i = 0; i < kill_json.list_count; i++)
                {
                    AltarExecuteHistory history = ParseAltarExecuteHistory(kill_json[i]);
                    execute_history_list.Add(history);
                }
            }
        }
        return execute_history_list;
    }

    public static List<AltarExecuteHistory> GetAltarBeExecuteHistoryList()
    {
        List<AltarExecuteHistory> execute_history_list = new List<AltarExecuteHistory>();
        JSONObject history_json = UserData.GetAltarKillHistoryJson();
        if (JSONObject.IsValid(history_json))
        {
            JSONObject kill_json = history_json["killed"];
            if (JSONObject.IsValid(kill_json))
            {
                for (int i = 0; i < kill_json.list_count; i++)
                {
                    AltarExecuteHistory history = ParseAltarBeExecuteHistory(kill_json[i]);
                    execute_history_list.Add(history);
                }
            }
        }
        return execute_history_list;
    }

    /// <summary>
    /// Parses one kill entry. owner is an array of uid, alliance nickname, player name and an
    /// optional kingdom id; bekilled_dragon is an array of big-icon id, name, level and an optional
    /// small-icon id; kill_time becomes m_execute_time.
    /// </summary>
    public static AltarExecuteHistory ParseAltarExecuteHistory(JSONObject kill_json)
    {
        AltarExecuteHistory history = new AltarExecuteHistory();

        JSONObject owner_json = kill_json["owner"];
        history.m_uid = owner_json[0].l;
        history.m_alliance_nickname = owner_json[1].str;
        history.m_player_name = owner_json[2].str;
        // An owner array with only three elements falls back to the local player's kingdom id.
        if (owner_json.list_count > 3)
        {
            history.m_kid = owner_json[3].n1;
        }
        else
        {
            history.m_kid = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
        }

        JSONObject dragon_json = kill_json["bekilled_dragon"];
        history.m_dragon_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, (int)dragon_json[0].l);
        int frame_id = 0;
        // A dragon array shorter than four elements leaves the small icon at id 0.
        if (dragon_json.list_count >= 4)
        {
            frame_id = dragon_json[3].n1;
        }
        history.m_dragon_small_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL, frame_id);
        history.m_dragon_name = dragon_json[1].str;
        history.m_dragon_level = (int)dragon_json[2].l;
        history.m_execute_time = (int)kill_json["kill_time"].l;

        return history;
    }

    /// <summary>
    /// Uses the same layout as ParseAltarExecuteHistory but reads the other player from killer
    /// instead of owner; it parses the killed array.
    /// </summary>
    public static AltarExecuteHistory ParseAltarBeExecuteHistory(JSONObject kill_json)
    {
        AltarExecuteHistory history = new AltarExecuteHistory();

        JSONObject owner_json = kill_json["killer"];
        history.m_uid = owner_json[0].l;
        history.m_alliance_nickname = owner_json[1].str;
        history.m_player_name = owner_json[2].str;
        if (owner_json.list_count > 3)
        {
            history.m_kid = owner_json[3].n1;
        }
        else
        {
            history.m_kid = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
        }

        JSONObject dragon_json = kill_json["bekilled_dragon"];
        history.m_dragon_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, (int)dragon_json[0].l);
        int frame_id = 0;
        if (dragon_json.list_count >= 4)
        {
            frame_id = dragon_json[3].n1;
        }
        history.m_dragon_small_icon_name = DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL, frame_id);
        history.m_dragon_name = dragon_json[1].str;
        history.m_dragon_level = (int)dragon_json[2].l;
        history.m_execute_time = (int)kill_json["kill_time"].l;

        return history;
    }
}
