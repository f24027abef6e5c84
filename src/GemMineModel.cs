/*
 * Builds the gem mine's option list and dig state for the UI from two sources. The first is the
 * per-level static tables, looked up by the mine building's highest level. The second is the
 * user's single mine record from UserData, which holds at most one dig, identified by its option
 * index. GetGemMineDetailList reads the tables and hands each row to ParseGemMineDetal, which adds
 * live timing, worker and rate data only to the row whose index matches the record. Status is
 * worked out again on every call by comparing the record's end time with game time. The remaining
 * members build start, interrupt and collect server requests and broadcast confirmation prompts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One mine option as shown to the player; the timing, worker, level and status fields stay zero
/// unless this option is the one in the user's mine record.
/// </summary>
public class GemMineDetail {

    public int m_id;
    public int m_rate;
    public int m_speedup_rate;
    public int m_min_workers;
    public int m_max_workers;
    public string m_icon_name;
    public string m_name;
    public int m_total_time;
    public long m_start_time;
    public long m_end_time;
    public int m_digging_wokers;
    public int m_level;
    public int m_day;
    public int m_status; // 0=不在挖, 1=在挖正在采集, 2=采集完了
    

}

public class GemMineModel {

    // GetDiggingStatus values: no dig running (the last one has come to an end and been
    // collected), digging, and done but not yet collected.
    public const int DIGGING_COME_TO_END = 0;
    public const int DIGGING_GOING = 1;
    public const int DIGGING_DONE_UNRECEIVE = 2;

    /// <summary>
    /// An end time of 0 means the record is missing or holds no dig. Otherwise a future end time
    /// counts as running, and a past or equal one as finished but not yet collected. The literal
    /// results match the constants above.
    /// </summary>
    public static int GetDiggingStatus()
    {
        long end_time = GetEndTime();
        if (end_time == 0)
             return 0;

        if (end_time > TimerManager.GameTime())
            return 1;
        else
            return 2;

    }

    /// <summary>
    /// Returns long.MaxValue instead of 0 when nothing is running, so the value loses to any real
    /// end time when the earliest of several times is taken.
    /// </summary>
    public static long GetNearestEndTime()
    {
        long end_time = GetEndTime();
        int status = GetDiggingStatus();
        if (status == 1 && end_time > TimerManager.GameTime())
            return end_time;
        else
            return long.MaxValue;
    }

    /// <summary>
    /// Reads end_time from the record and falls back to 0 when the record is not valid, which
    /// GetDiggingStatus treats as no dig.
    /// </summary>
    public static long GetEndTime()
    {
        JSONObject gem_mine = UserData.GetGemMine();
        long end_time = 0;
        if (JSONObject.IsValid(gem_mine))
            end_time = gem_mine["end_time"].l;
        return end_time;
    }

    public static List<GemMineDetail> GetGemMineDetailList()
    {
        List<GemMineDetail> result = new List<GemMineDetail>();
        int level = BuildingModel.GetMaxLevel((int)BUILDING_ID.GEMS_MINE);
        GameBaseData.GemMine gem_mine_background_data = new GameBaseData.GemMine();
        DocmBaseData.GemFactory gem_mine_docm_data = new DocmBaseData.GemFactory();
        // Both tables must have an entry for this level; if either lookup fails, the error is
        // logged and an empty list is returned.
        if (GameData.TryGetGemMineById(level, ref gem_mine_background_data))
        {
            if (DocmData.TryGetGemFactoryDictById(level, ref gem_mine_docm_data))
            {
                // Row i of the static list is paired with name i, so name_list must be at least as
                // long as list, and i becomes the option's id.
                for (int i = 0; i < gem_mine_background_data.list.Count; i++)
                    result.Add(ParseGemMineDetal(gem_mine_background_data.list[i], gem_mine_docm_data.name_list[i], i));
            }
            else
                Debug.LogError("Can't get level " + level + " Gem Mine's name");
        }
        else
            Debug.LogError("Can't get level " + level + " Gem Mine's data");
        return result;
    }

    /// <summary>
    /// Rebuilds the whole list on each call. An unknown id yields a fresh GemMineDetail with zero
    /// fields and null strings rather than null.
    /// </summary>
    public static GemMineDetail GetGemMineDetailById(int id)
    {
        GemMineDetail result = new GemMineDetail();
        List<GemMineDetail> digging_info = GetGemMineDetailList();
        for (int i = 0; i < digging_info.Count; i++)
        {
            if (digging_info[i].m_id == id)
            {
                result = digging_info[i];
                return result;
            }
        }
        return result;
    }

    public static int GetDiggingId()
    {
        JSONObject gem_mine = UserData.GetGemMine();
        // -1 stands for no valid record, which can never equal an option index because those start
        // at 0.
        int id = -1;
        if (JSONObject.IsValid(gem_mine))
            id = gem_mine["id"].n1;
        return id;
    }

    public static GemMineDetail ParseGemMineDetal(GameBaseData.GemMineBrief data, string name, int id)
    {
        GemMineDetail result = new GemMineDetail();
        result.m_id = id;
        result.m_rate = data.r;
        result.m_speedup_rate = data.r2;
        result.m_min_workers = data.g1;
        result.m_max_workers = data.g2;
        result.m_icon_name = DataUtil.GetIconName(ICON_TYPE.GEM_FACTORY_FRONT, result.m_id);
        result.m_name = name;
        result.m_total_time = data.t;
        // Whole days, truncated by SecondToDay.
        result.m_day = SecondToDay(result.m_total_time);

        JSONObject gem_mine = UserData.GetGemMine();
        // Only the option whose index equals the record's id gets live state; every other option
        // is reset to idle.
        if (id == gem_mine["id"].n1)
        {
            result.m_start_time = gem_mine["start_time"].l;
            result.m_end_time = gem_mine["end_time"].l;
            result.m_digging_wokers = gem_mine["worker_num"].n1;
            result.m_level = gem_mine["lv"].n1;
            result.m_status = GetDiggingStatus();
            // Once a dig is running or waiting to be collected, the rates stored in the record
            // replace the table rates, so the row shows the rates of that dig.
            if (result.m_status != 0)
            {
                result.m_rate = gem_mine["rate"].n1;
                result.m_speedup_rate = gem_mine["item_rate"].n1;
            }
        }
        else
        {
            result.m_start_time = 0;
            result.m_end_time = 0;
            result.m_digging_wokers = 0;
            result.m_level = 0;
            result.m_status = 0;
        }
        return result;
    }

    public static int SecondToDay(long second)
    {
        // Integer division by 86400 truncates: 172799 seconds gives 1, and 172800 gives 2.
        return (int)(second/ (24 * 60 * 60));
    }

    public static string SetDecimal(float my_decimal, int decimal_places) {

        // Fixed-point format string using the current culture's decimal separator, e.g. 2.5f with
        // 2 places gives "2.50".
        return my_decimal.ToString("F" + decimal_places);

    }

    /// <summary>
    /// Keys are positional: key0 is the worker count, key1 the total time, key2 the option index
    /// and key3 the level.
    /// </summary>
    public static MdNetParam RequestGemMineStartDig(int worker_num, int total_time, int id, int level)
    {
        MdNetParam md_net_param = new MdNetParam(Const.s_server_url, "start_mining", 0, false, false, false, false, false);
        md_net_param.AddParam("key0", worker_num);
        md_net_param.AddParam("key1", total_time);
        md_net_param.AddParam("key2", id);
        md_net_param.AddParam("key3", level);
        return md_net_param;
    }

    public static MdNetParam RequestGemMineEndDig()
    {
        MdNetParam md_net_param = new MdNetParam(Const.s_server_url, "interrupt_mining", 0, false, false, false, false, false);
        return md_net_param;
    }

    public static MdNetParam RequestGemMineCollect(long reward_num)
    {
        MdNetParam md_net_param = new MdNetParam(Const.s_server_url, "collect_mining_result", 0, false, false, false, false, false);
        md_net_param.AddParam("reward_num", reward_num);
        return md_net_param;
    }

    /// <summary>
    /// An empty title falls back to label 124, and a null parameter table becomes an empty one;
    /// empty button labels pass through unchanged. call_back names the handler run by the right
    /// button.
    /// </summary>
    public static void GemMineRemind(string call_back, string content, Hashtable call_back_param = null, string title = "", string right_lb = "", string left_lb = "")
    {
        if (title == string.Empty)
            title = DocmData.GetLabel(124);
        if (call_back_param == null)
            call_back_param = new Hashtable();
        Hashtable table = new Hashtable();
        table.Add("prompt_type", (int)PROMPT_TYPE.TWO_BTN);
        table.Add("title", title);
        table.Add("content", content);
        table.Add("right_callback", call_back);
        table.Add("call_back_param", call_back_param);
        table.Add("left_btn_lb", left_lb);
        table.Add("right_btn_lb", right_lb);
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), table);
    }

    /// <summary>
    /// Single-button notice whose text comes entirely from fixed label and error-description
    /// entries.
    /// </summary>
    public static void DiggingRemind()
    {
        string title = DocmData.GetLabel(124);
        string right_lb = DocmData.GetLabel(67023);
        string content = DocmData.GetErrorDesc(10254);
        Hashtable table = new Hashtable();
        table.Add("prompt_type", (int)PROMPT_TYPE.ONE_BTN);
        table.Add("title", title);
        table.Add("content", content);
        table.Add("center_btn_lb", right_lb);
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), table);
    }

}
