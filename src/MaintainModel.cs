/*
 * Derives maintenance and update notices from the op_new_maintain table and per-server maintenance
 * windows from svr_maintain_time. GetMaintain merges the table's global block with the svrList
 * entry for m_cur_sid, which GetMaintainBySid finds, fills the shared static m_info and fills
 * placeholders in the notice text. IsCurSvrInMaintain uses the same per-server lookup and checks
 * it against game time. m_info is written in place, so any field a call leaves unset keeps the
 * value from an earlier call.
 */
using UnityEngine;

public class MaintainModel {

    private static MaintainInfo m_info = new MaintainInfo();

    /// <summary>
    /// Server id used by GetMaintain; at -1 only an svrList entry whose sid is "-1" matches.
    /// </summary>
    public static int m_cur_sid = -1;

    private static long m_last_update_seq = 0;

    public static MaintainInfo GetMaintain()
    {
        DataTable data_table = DataManager.GetTable("op_new_maintain");
        // A missing table yields a fresh MaintainInfo rather than m_info.
        if (data_table == null)
            return new MaintainInfo();

        int cur_sid = m_cur_sid;
        MaintainInfo op_maintain = GetMaintainBySid(cur_sid);

        m_last_update_seq = data_table.m_seq_num;

        JSONObject root_data = data_table.m_data;
        // Without a usable global block, only a per-server status of 2 or 1 and its times are
        // copied. m_maintain_info and m_app_url stay as before, and status 0 returns m_info
        // unchanged.
        if (!root_data.HasField("global") || !JSONObject.IsValid(root_data["global"]) || root_data["global"].type == JSONObject.Type.NULL)
        {
            //region ban
            if (op_maintain.m_status == 2)
            {
                m_info.m_status = 2;
                m_info.m_begin_time = op_maintain.m_begin_time;
                m_info.m_end_time = op_maintain.m_end_time;
                return m_info;
            }
            else if (op_maintain.m_status == 1)
            {
                m_info.m_status = 1;
                m_info.m_begin_time = op_maintain.m_begin_time;
                m_info.m_end_time = op_maintain.m_end_time;
                return m_info;
            }

            return m_info;
        }
        int cur_status = (int)root_data["global"]["status"].n;
        m_info.m_begin_time = root_data["global"]["begin"].l;
        m_info.m_end_time = root_data["global"]["end"].l;
        //data info
        int new_maintain_costtime = (int)((m_info.m_end_time - m_info.m_begin_time) / 60);

        // Branch order sets precedence: global 3, global 2, per-server 2, global 1, per-server 1,
        // global 4, else 0. So a global status 3 outranks a per-server ban, and a per-server ban
        // outranks a global warning.
        if (cur_status == 3)
        {
            m_info.m_status = 3;
            m_info.m_maintain_info = root_data["base"]["update_info"].str;
        }
        else if (cur_status == 2)
        {
            m_info.m_status = 2;
            m_info.m_maintain_info = root_data["base"]["maintain_info"].str;
            // Each placeholder present is replaced with formatted end or begin times or the cost
            // value; text without them is kept as is.
            if (m_info.m_maintain_info.Contains("$MAINTAIN_END$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_END$", Util.GetMonthDayTimeTelve(m_info.m_end_time));
            }
            if (m_info.m_maintain_info.Contains("$MAINTAIN_BEGIN$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_BEGIN$", Util.GetMonthDayTimeTelve(m_info.m_begin_time));
            }
            if (m_info.m_maintain_info.Contains("$MAINTAIN_COST$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_COST$", new_maintain_costtime + "");
            }
        }
        //region ban
        else if (op_maintain.m_status == 2)
        {
            m_info.m_status = 2;
            m_info.m_begin_time = op_maintain.m_begin_time;
            m_info.m_end_time = op_maintain.m_end_time;
            new_maintain_costtime = (int)((m_info.m_end_time - m_info.m_begin_time) / 60);

            m_info.m_maintain_info = root_data["base"]["maintain_info"].str;
            if (m_info.m_maintain_info.Contains("$MAINTAIN_END$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_END$", Util.GetMonthDayTimeTelve(m_info.m_end_time));
            }
            if (m_info.m_maintain_info.Contains("$MAINTAIN_BEGIN$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_BEGIN$", Util.GetMonthDayTimeTelve(m_info.m_begin_time));
            }
            if (m_info.m_maintain_info.Contains("$MAINTAIN_COST$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_COST$", new_maintain_costtime + "");
            }
        }
        else if (cur_status == 1)
        {
            m_info.m_status = 1;
            m_info.m_maintain_info = root_data["base"]["to_maintain"].str;

            if (m_info.m_maintain_info.Contains("$MAINTAIN_END$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_END$", Util.GetMonthDayTimeTelve(m_info.m_end_time));
            }
            if (m_info.m_maintain_info.Contains("$MAINTAIN_BEGIN$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_BEGIN$", Util.GetMonthDayTimeTelve(m_info.m_begin_time));
            }
            if (m_info.m_maintain_info.Contains("$MAINTAIN_COST$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_COST$", new_maintain_costtime + "");
            }
        }
        //region warning
        else if (op_maintain.m_status == 1)
        {
            m_info.m_status = 1;
            m_info.m_begin_time = op_maintain.m_begin_time;
            m_info.m_end_time = op_maintain.m_end_time;
            new_maintain_costtime = (int)((m_info.m_end_time - m_info.m_begin_time) / 60);

            m_info.m_maintain_info = root_data["base"]["to_maintain"].str;

            if (m_info.m_maintain_info.Contains("$MAINTAIN_END$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_END$", Util.GetMonthDayTimeTelve(m_info.m_end_time));
            }
            if (m_info.m_maintain_info.Contains("$MAINTAIN_BEGIN$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_BEGIN$", Util.GetMonthDayTimeTelve(m_info.m_begin_time));
            }
            if (m_info.m_maintain_info.Contains("$MAINTAIN_COST$"))
            {
                m_info.m_maintain_info = m_info.m_maintain_info.Replace("$MAINTAIN_COST$", new_maintain_costtime + "");
            }
        }
        else if (cur_status == 4)
        {
            m_info.m_status = 4;
            m_info.m_maintain_info = root_data["base"]["update_info"].str;
        }
        else
        {
            // Status 0 leaves m_maintain_info from any earlier call.
            m_info.m_status = 0;
        }

        // Set on every path that had a global block.
        m_info.m_app_url = root_data["global"]["url"].str;

        return m_info;
    }

    /// <summary>
    /// Status 1 and 2 pass through and any other value becomes 0. With no table, no valid svrList
    /// or no matching sid, the result is status 0 with default times.
    /// </summary>
    public static MaintainInfo GetMaintainBySid(int sid)
    {
        DataTable data_table = DataManager.GetTable("op_new_maintain");
        MaintainInfo to_return = new MaintainInfo();
        if (data_table == null)
            return to_return;
        JSONObject root_data = data_table.m_data;

        if (!JSONObject.IsValid(root_data["svrList"]))
            return to_return;

        JSONObject data = null;
        // No break, so when several entries share the sid the last one wins; sids are compared as
        // strings.
        for (int i = 0; i < root_data["svrList"].list_count; i++)
        {
            if (root_data["svrList"][i]["sid"].str == sid.ToString())
            {
                data = root_data["svrList"][i];
            }
        }
        if (data == null)
            return to_return;

        int cur_status = data["status"].n1;
        to_return.m_begin_time = data["sb"].l;
        to_return.m_end_time = data["se"].l;

        if (cur_status == 2)
        {
            to_return.m_status = 2;
        }
        else if (cur_status == 1)
        {
            to_return.m_status = 1;
        }
        else
        {
            to_return.m_status = 0;
        }

        return to_return;
    }

    /// <summary>
    /// True for MAINTAINING status or game time in [begin, end), since &amp;&amp; binds tighter
    /// than ||. With begin 100 and end 200, time 150 gives true and time 200 gives false.
    /// </summary>
    public static bool IsCurSvrInMaintain(int sid)
    {
        MaintainInfo maintain_info = GetMaintainBySid(sid);
        if (maintain_info.m_status == (int)MAINTAIN_STATUS.MAINTAINING ||
            maintain_info.m_begin_time <= TimerManager.GameTime() && maintain_info.m_end_time > TimerManager.GameTime())
            return true;

        return false;
    }

    /// <summary>
    /// Compares Const.CLIENT_VERSION with min_ver and max_ver as floats: below min gives 3, else
    /// below max gives 4, else 0. With min 1.2, max 1.5 and client 1.3 it returns 4. Codes 3 and 4
    /// are the statuses GetMaintain pairs with update_info text.
    /// </summary>
    private static int UpdateStatus()
    {
        DataTable data_table = DataManager.GetTable("op_new_maintain");
        if (data_table == null)
            return 0;

        JSONObject data = data_table.m_data;
        float current_max_ver = (float)data["global"]["max_ver"].n;
        float current_min_ver = (float)data["global"]["min_ver"].n;

        float current_client_ver = Const.CLIENT_VERSION;
        if (current_client_ver < current_min_ver)
        {
            return 3;
        }
        else if(current_client_ver < current_max_ver)
        {
            return 4;
        }
        return 0;
    }

    /// <summary>
    /// Takes the first key equal to the sid and falls back to the "-1" entry. With neither, or with
    /// no table or invalid data, all four times keep their defaults.
    /// </summary>
    public static SvrMaintainTime GetSvrMaintainTime(int sid)
    {
        SvrMaintainTime ret = new SvrMaintainTime();
        DataTable data_table = DataManager.GetTable("svr_maintain_time");
        if (data_table == null)
            return ret;

        JSONObject data = data_table.m_data;
        if (JSONObject.IsValid(data))
        {
            bool flag = false;
            BetterList<string> ids = data.keys;
            for (int i = 0, imax = data.keys_count; i < imax; i++)
            {
                if (ids[i] == sid.ToString())
                {
                    ret.m_maintain_begin_time = data[ids[i]]["begin_time"].l;
                    ret.m_maintain_end_time = data[ids[i]]["end_time"].l;
                    ret.m_protect_begin_time = data[ids[i]]["protect_start"].l;
                    ret.m_protect_end_time = data[ids[i]]["protect_end"].l;
                    flag = true;
                    break;
                }
            }

            if (!flag && data.HasField("-1"))
            {
                ret.m_maintain_begin_time = data["-1"]["begin_time"].l;
                ret.m_maintain_end_time = data["-1"]["end_time"].l;
                ret.m_protect_begin_time = data["-1"]["protect_start"].l;
                ret.m_protect_end_time = data["-1"]["protect_end"].l;
            }
        }
        
        return ret;
    }
}
