/*
 * Keeps the client's server data as named tables and tells the UI when any of them change. Server
 * replies come in through LoadData (bracketed text with a JSON header, or a protobuf package),
 * LoadDataSocket, LoadPushData or LoadStaticDataPB, and each of these records a DataTableBrief per
 * table. Some paths parse a brief into a DataTable at once through AddTable; others leave that to
 * GetTable, which parses a brief the first time it is read after changing. Changed table names
 * wait in a pending list until DataUpdate turns them into per-table "data" broadcasts, which are
 * held back until LoginOver is set. Local tables, keyed by request sequence number, are layered
 * over the server data inside GetTable, and Init must run before any other call.
 */
using System;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using Pomelo.DotNetClient;
using client_netio_protocol;
using UnityEngine;
using ProtoBuf;

/// <summary>
/// All state is static, so there is one shared data store for the whole client and nothing here is
/// synchronised between threads.
/// </summary>
public class DataManager
{
    /// <summary>
    /// Also sets the size of the two decrypt buffers below, which are built in static field
    /// initialisers. Changing this value after the class has loaded does not resize them, while
    /// LoadDataBytes still passes it as their capacity.
    /// </summary>
    public static int RESPONSE_LENGTH = 102400;//max bytes of socket receive
    /// <summary>
    /// When true, AddTable and SetTable write every stored table as indented JSON to the protocol
    /// path, except for tables that DebugJson loads from local files.
    /// </summary>
    public static bool WRITE_PROTOCOL = true;  //write protocol to data file
    /// <summary>
    /// The shop's plugin name, where its async requests report back.
    /// </summary>
    public const string DIR_SHOP = Const.DIR_SHOP;
    /// <summary>
    /// The table of the reward windows that the server asks the client to show.
    /// </summary>
    public const string DIR_DATA_SVR_REWARD_WINDOW_NEW = "svr_reward_window_new";

    //保证所有数据准备完毕，再让界面更新
    static bool s_login_over = false;   //loadding data
    /// <summary>
    /// Setting true runs DataUpdate, which flushes every table queued while UpdateTable was holding
    /// back broadcasts. The flush happens on every true assignment, even when the flag was already
    /// true; setting false only gates later broadcasts.
    /// </summary>
    public static bool LoginOver
    {
        get
        {
            return s_login_over;
        }

        set
        {
            s_login_over = value;
            if (s_login_over)
            {
                DataUpdate();
            }
        }
    }
    static bool s_has_play_kvk_anim = false;
    public static bool HasPlayKvkEffect
    {
        get
        {
            return s_has_play_kvk_anim;
        }
        set
        {
            s_has_play_kvk_anim = value;
        }
    }
    /// <summary>
    /// Starts as true; the getter and setter here only store and return it.
    /// </summary>
    static bool s_is_playing = true;
    public static bool IsPlaying
    {
        get
        {
            return s_is_playing;
        }
        set
        {
            s_is_playing = value;
        }
    }

    /// <summary>
    /// These negative values come back as plain ints from the Load methods, alongside the server's
    /// own ret_code. LoadDataBytes also returns -1, -4 and -5, which are not in this enum.
    /// </summary>
    public enum SPLIT_ERROR
    {
        NORMAL = 0,
        HEADER_OUT_OF_INDEX = -1,
        DATA_OUT_OF_INDEX = -2,
        FORMAT_ERR = -3
    }

    /// <summary>
    /// Parsed tables by name. GetTable rebuilds an entry whenever its m_seq_num is older than the
    /// brief stored for the same name in s_basic_database.
    /// </summary>
    static Dictionary<string, DataTable> s_database = null;            //数据库
    /// <summary>
    /// Names changed since the last DataUpdate, each kept once. m_net_param_hash holds the NetParam
    /// last recorded for each of these names, and both are cleared together in DataUpdate.
    /// </summary>
    static BetterList<string> s_last_update_datas = null;
    /// <summary>
    /// Per table, a list of local overlay tables, each tagged with m_request_seq_num. AddTable
    /// drops entries once a server reply with an equal or higher request sequence arrives.
    /// </summary>
    static Dictionary<string, List<DataTable>> s_local_database = null;         //本地联合其他数据得到的数据
    /// <summary>
    /// Latest brief per table, with its payload bytes. Its m_seq_num comes from m_data_refresh_seq,
    /// and GetTable compares that number to decide whether to re-parse.
    /// </summary>
    static Dictionary<string, DataTableBrief> s_basic_database = null; //数据库中数据摘要表; 用于与服务器同步数据
    /// <summary>
    /// Briefs for the current communication cycle. Entries added through AddModuleTableBrief carry
    /// only a one-byte placeholder instead of the payload.
    /// </summary>
    static Dictionary<string, DataTableBrief> s_basic_module_database = null; //数据库中数据摘要表; 当前通信周期所更改的数据
    /// <summary>
    /// LoadDataBytes decrypts each encrypted segment into this buffer and parses it from there, so
    /// a second decrypt overwrites the data of the first.
    /// </summary>
    static byte[] s_data_bytes = new byte[RESPONSE_LENGTH];      //socket接收临时数据
    static byte[] s_data_bytes_temp = new byte[RESPONSE_LENGTH]; //socket接收临时数据

    /// <summary>
    /// 刷新包序列
    /// </summary>
    static private long m_data_refresh_seq = 0;
    /// <summary>
    /// 系统内部使用net_param 信息
    /// </summary>
    static private Hashtable m_net_param_hash = new Hashtable();



    /// <summary>
    /// 初始化
    /// </summary>
    public static void Init()
    {
        // Must come before any Load or Get call; until then the dictionaries are null and most
        // methods throw.
        s_database = new Dictionary<string, DataTable>();
        s_last_update_datas = new BetterList<string>();
        s_basic_database = new Dictionary<string, DataTableBrief>();
        s_basic_module_database = new Dictionary<string, DataTableBrief>();

        // Server pushes reach LoadPushData through this listener, which receives the package under
        // the "pkg" key.
        MsgManager.AddListener("data:push_data", LoadPushData);

        s_local_database = new Dictionary<string, List<DataTable>>();
    }
    /// <summary>
    /// 析构
    /// </summary>
    public static void UnInit()
    {
        // Empties the stores but leaves the push listener registered, so Init can run again later.
        s_database.Clear();
        s_last_update_datas.Clear();
        s_basic_database.Clear();
        s_basic_module_database.Clear();

        s_local_database.Clear();
    }

    /// <summary>
    /// 测试用, 加载本地Json
    /// </summary>
    /// <param name="table_name"></param>
    /// <param name="json"></param>
    /// <returns></returns>
    public static bool LoadLocalTable(string table_name, JSONObject json)
    {
        // SetTable stores the JSON directly, and AddLastUpdateData then queues the name with no
        // NetParam. The result is always true.
        SetTable(table_name, json, null);
        AddLastUpdateData(table_name, null);
        if (LoginOver)
        {
            DataUpdate();
        }
        return true;
    }

    /// <summary>
    /// 测试用, 加载本地bytes文件
    /// </summary>
    /// <param name="table_name"></param>
    /// <param name="bytes_data"></param>
    /// <returns></returns>
    public static bool LoadLocalTable(string table_name, byte[] bytes_data)
    {
        // The table keeps the raw bytes as m_byte_data and gets no JSON (data is null), so nothing
        // is written to the protocol file for it.
        SetTable(table_name, null, null, bytes_data);
        AddLastUpdateData(table_name, null);
        if (LoginOver)
        {
            DataUpdate();
        }
        return true;
    }

    /// <summary>
    /// 加载本地表
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static bool LoadLocalTableList(JSONObject json)
    {
        // Each top-level key of json becomes its own table, built from that key's value. All of
        // them are queued first, and one DataUpdate then broadcasts them together.
        BetterList<string> json_keys = json.keys;
        for(int i = 0; i < json.keys_count; i++)
        {
            SetTable(json_keys[i], json[json_keys[i]], null);
            AddLastUpdateData(json_keys[i], null);
        }
        if (LoginOver)
        {
            DataUpdate();
        }
        return true;
    }

    /// <summary>
    /// 加载服务器推送数据
    /// </summary>
    /// <param name="param"></param>
    public static void LoadPushData(Hashtable param)
    {
        // A missing package only logs. The shared stores stay unchanged.
        Package package = (Package)param["pkg"];
        if (package == null)
        {
            Debug.LogError("[push data]Push data is null");
            return;
        }

        // Only the first response decides the outcome. The data is kept when ret_code is 0, or
        // when fresh_code is 1 whatever ret_code says; for example, ret_code 5 with fresh_code 1
        // still goes on to store every table.
        int ret_code = package.m_response_list[0].ret_code;
        Debug.Log("[push data]seq:" + package.m_response_list[0].seq + ", time:" + package.m_response_list[0].game_time);
        //fresh_code有且只有1, 表示更新数据表中所有数据
        int fresh_code = 0;
        fresh_code = package.m_response_list[0].fresh_code;
        if (ret_code != 0 && fresh_code != 1)
        {
            Debug.LogError("[push data]refresh code:"+fresh_code);
            return;
        }

        //添加数据头
        DataTableBrief header_brief = new DataTableBrief();
        // The "res_header" pseudo-table records the game time of this push and takes the next
        // refresh sequence number, in both brief stores.
        header_brief.m_table_name = "res_header";       
        header_brief.m_timestamp = package.m_response_list[0].game_time;
        header_brief.m_seq_num = m_data_refresh_seq++;
        // Dictionary.Add throws on an existing key, so each store first removes the old entry. The
        // same pattern repeats for every brief below.
        if (s_basic_module_database.ContainsKey("res_header"))
        {
            s_basic_module_database.Remove("res_header");
        }
        s_basic_module_database.Add("res_header", header_brief);

        if (s_basic_database.ContainsKey("res_header"))
        {
            s_basic_database.Remove("res_header");
        }
        s_basic_database.Add("res_header", header_brief);

        //添加数据内容
        for (int i = 0; i < package.m_response_list.Count; i++)
        {
            // Sequence numbers are taken in response order and then table order, so a table that
            // appears twice in one package ends with the later brief.
            ClientResponse response = package.m_response_list[i];
            for (int j = 0; j < response.table_dom_data.Count; j++)
            {
                TableDomData table_data = response.table_dom_data[j];
                DataTableBrief brief = new DataTableBrief();
                brief.m_table_name = table_data.table_name;
                brief.m_update_type = table_data.updt_type;
                brief.m_seq_num = table_data.seq;
                brief.m_dom_type = table_data.dom_type;
                brief.m_byte_data = table_data.dom_data;
                brief.m_timestamp = response.game_time;
                brief.m_seq_num = m_data_refresh_seq++;

                // The result is ignored here; the call only logs when the new brief is older than
                // the one stored.
                IsNeedUpdateModuleTable(brief);

                if (s_basic_module_database.ContainsKey(brief.m_table_name))
                {
                    s_basic_module_database.Remove(brief.m_table_name);
                }
                s_basic_module_database.Add(brief.m_table_name, brief);

                //remember data's brief
                if (s_basic_database.ContainsKey(brief.m_table_name))
                {
                    s_basic_database.Remove(brief.m_table_name);
                }
                s_basic_database.Add(brief.m_table_name, brief);

                //store data
                AddTable(brief.m_table_name, brief, -1);
                // Pushes pass -1 to AddTable, so no local overlay tables are dropped, and they
                // record no NetParam for the broadcast.
                AddLastUpdateData(brief.m_table_name, null);
            }
        }

        // Before login the names stay queued, and setting LoginOver later broadcasts them.
        if (LoginOver)
        {
            DataUpdate();
        }
    }

    /// <summary>
    /// 加载socket通信数据
    /// </summary>
    /// <param name="net_param"></param>
    /// <returns></returns>
    public static int LoadDataSocket(NetParam net_param)
    {
        // Returns -1 for a null NetParam. Otherwise the result is the server's ret_code, which can
        // be non-zero even when the data was stored (fresh_code 1).
        if (net_param == null)
        {
            return -1;
        }

        // Reads the first response for the status codes; an empty response list throws here.
        int ret_code = net_param.m_socket_response_list[0].ret_code;
        Debuger.Log("[seq]:" + net_param.m_seq_num + ", time:" + TimerManager.GameTime() + ", ret_code:" + ret_code);
        //fresh_code有且只有1, 表示更新数据表中所有数据
        int fresh_code = 0;
        fresh_code = net_param.m_socket_response_list[0].fresh_code;
        // A non-zero ret_code without fresh_code 1 returns before anything is stored.
        if (ret_code != 0 && fresh_code != 1)
        {
            return ret_code;
        }

        //服务器不合并，直接替换当前的网络数据
        if (net_param.m_service_type == RequestType.SWITCH_SERVER || net_param.m_service_type == RequestType.SWITCH_ACCOUNT_SERVER)
        {
            // For a server switch the new sid from the reply becomes current, and UserData is told
            // before any table is stored.
            MaintainModel.m_cur_sid = net_param.m_socket_response_list[0].sid;
            UserData.SwitchServer(MaintainModel.m_cur_sid);
        }

        //添加数据头
        DataTableBrief header_brief = new DataTableBrief();
        // Unlike a push, this header also carries uid and sid from the first response.
        header_brief.m_table_name = "res_header";
        header_brief.m_timestamp = net_param.m_socket_response_list[0].game_time;
        header_brief.m_seq_num = m_data_refresh_seq++;
        header_brief.m_uid = (int)net_param.m_socket_response_list[0].uid;
        header_brief.m_sid = net_param.m_socket_response_list[0].sid;
        if (s_basic_module_database.ContainsKey("res_header"))
        {
            s_basic_module_database.Remove("res_header");
        }
        s_basic_module_database.Add("res_header", header_brief);

        if (s_basic_database.ContainsKey("res_header"))
        {
            s_basic_database.Remove("res_header");
        }
        s_basic_database.Add("res_header", header_brief);

        //添加数据内容
        for (int i = 0; i < net_param.m_socket_response_list.Count; i++)
        {
            // Every table is parsed into s_database at once through AddTable, and
            // brief.m_byte_data is cleared afterwards.
            ClientResponse response = net_param.m_socket_response_list[i];
            for (int j = 0; j < response.table_dom_data.Count; j++)
            {
                TableDomData table_data = response.table_dom_data[j];
                DataTableBrief brief = new DataTableBrief();
                brief.m_table_name = table_data.table_name;
                brief.m_update_type = table_data.updt_type;
                brief.m_dom_type = table_data.dom_type;
                brief.m_byte_data = table_data.dom_data;
                brief.m_timestamp = response.game_time;
                brief.m_seq_num = m_data_refresh_seq++;

                IsNeedUpdateModuleTable(brief);

                if (s_basic_module_database.ContainsKey(brief.m_table_name))
                {
                    s_basic_module_database.Remove(brief.m_table_name);
                }
                s_basic_module_database.Add(brief.m_table_name, brief);

                //remember data's brief
                if (s_basic_database.ContainsKey(brief.m_table_name))
                {
                    s_basic_database.Remove(brief.m_table_name);
                }
                s_basic_database.Add(brief.m_table_name, brief);

                //store data
                AddTable(brief.m_table_name, brief, net_param.m_seq_num);
                // Passing the request's m_seq_num makes AddTable drop local overlays up to that
                // request. The NetParam is recorded, so the table's broadcast carries it under the
                // table's name.
                AddLastUpdateData(brief.m_table_name, net_param);
            }
        }

        // The responses are no longer needed once their payloads are in the stores.
        net_param.m_socket_response_list = null;
        // In local-JSON debug mode this request type is marked as saved, so StringSplit will not
        // write its protocol files again.
        if (DebugJson.LoadLocalJson(net_param.m_request_type))
        {
            DebugJson.SetReqTypeSave(net_param.m_request_type, true);
        }

        // Broadcast whether or not LoginOver is set, so listeners of the response header hear of
        // every reply.
        Hashtable param = new Hashtable();
        param.Add("net_param", net_param);
        MsgManager.Broadcast(MsgHelper.Action("system", "action_res_header_update"), param);

        // Table broadcasts still wait for LoginOver.
        if (LoginOver)
        {
            DataUpdate();
        }

        return ret_code;
    }

    /// <summary>
    /// 加载登陆数据
    /// </summary>
    /// <param name="net_param"></param>
    private static int LoadDataBytes(NetParam net_param)
    {
        // Parses the text reply: a JSON header in braces, then bracketed table segments that are
        // often encrypted. Return values are -1 (null param or split failure), -2 (empty bytes),
        // -3 (header not found or invalid), -4 (no ret_code), -5 (no ret_time_s), or else
        // ret_code.
        if (net_param == null)
        {
            return -1;
        }
        byte[] bytes = net_param.m_result.bytes;
        if (bytes == null || bytes.Length == 0)
        {
            return (int)DataManager.SPLIT_ERROR.DATA_OUT_OF_INDEX;
        }

        //提取数据头
        int cur_index = 0;
        // The array is only a starting value; GetResHeader replaces it with the bytes it finds.
        byte[] header_data = new byte[10];
        // cur_index comes back one past the header's closing brace, which is where the table
        // segments start.
        if (!GetResHeader(bytes, ref header_data, ref cur_index))
        {
            return (int)DataManager.SPLIT_ERROR.FORMAT_ERR;
        }

        JSONObject header_json = new JSONObject(header_data, false);
        if (!JSONObject.IsValid(header_json))
        {
            return (int)DataManager.SPLIT_ERROR.FORMAT_ERR;
        }

        // Without ret_code the reply is rejected before any state changes.
        if(!header_json.HasField("ret_code"))
        {
            return -4;
        }
        int ret_code = (int)header_json["ret_code"].n;
        LogManager.LocalLog("[seq]:" + net_param.m_seq_num + ", time:" + TimerManager.GameTime() + ", ret_code:" + ret_code);
        //fresh_code有且只有1, 表示更新数据表中所有数据
        int fresh_code = 0;
        // The JSON field is named "refresh_code" and defaults to 0 when absent, so a failed
        // ret_code without it returns here.
        if (ret_code != 0)
		{
        	if (header_json.HasField("refresh_code"))
        	{
				fresh_code = (int)header_json["refresh_code"].n;
			}
			if(fresh_code != 1)
			{
				return ret_code;
			}
		}

		
        // Checked after the ret_code test, so an error reply without a timestamp still returns its
        // ret_code.
        if (!header_json.HasField("ret_time_s"))
        {
            return -5;
        }

        // A reply without "sid" keeps the current server id.
        if (header_json.HasField("sid"))
        {
            MaintainModel.m_cur_sid = header_json["sid"].n1;
        }

        //添加数据头
        DataTableBrief header_brief = new DataTableBrief();
        // In this path the header brief goes only into s_basic_database, not into the module
        // store.
        header_brief.m_table_name = "res_header";
        header_brief.m_timestamp = header_json["ret_time_s"].l;
        header_brief.m_data_len = header_data.Length;
        header_brief.m_byte_data = header_data;
        header_brief.m_md5 = string.Empty;
        header_brief.m_en_flag = 0;
        header_brief.m_seq_num = m_data_refresh_seq++;
        header_brief.m_dom_type = 1;

        //remember data's brief
        if (s_basic_database.ContainsKey("res_header"))
        {
            // Replaced unconditionally, even if splitting the tables fails below and -1 is
            // returned.
            s_basic_database.Remove("res_header");
        }
        // The header brief keeps the raw header JSON bytes with dom type 1.
        s_basic_database.Add("res_header", header_brief);

        //添加数据内容
        Dictionary<string, DataTableBrief> tables_dic = new Dictionary<string, DataTableBrief>();
        // First pass: each outer segment becomes a brief in a fresh dictionary. The scan starts
        // after the header, and on a format error the whole reply is dropped.
        SPLIT_ERROR err = (SPLIT_ERROR)StringSplit(bytes, ref tables_dic, cur_index);
        if (err != SPLIT_ERROR.NORMAL)
        {
            Debug.LogError("string split failed: " + err);
            return -1;
        }
        // Drops the reply bytes; the briefs already hold copies of their segments.
        net_param.m_result = null;
        // Keys are copied into an array first, so the loop reads a fixed list of names.
        string[] keys = new string[tables_dic.Keys.Count];
        tables_dic.Keys.CopyTo(keys, 0);
        string key;
        for (int i = 0; i < keys.Length; i++)
        {
            key = keys[i];
            // Each outer payload is itself a stream of bracketed table segments, which the second
            // StringSplit call below parses.
            DataTableBrief brief = tables_dic[key];
            // IsNeedUpdateModuleTable always returns true, so every brief reaches
            // AddModuleTableBrief.
            if (!IsNeedUpdateModuleTable(brief) && !DebugJson.LoadLocalJson(net_param.m_request_type))
            {
                continue;
            }
            // Records the outer brief without its payload in the module store.
            AddModuleTableBrief(brief);

            //存储数据表
            if (brief.m_en_flag == 1)
            {
                // Decrypts into the shared s_data_bytes buffer, with s_data_bytes_temp as working
                // space and RESPONSE_LENGTH as the capacity of both. A negative result is an
                // error.
                int result = ExternalLib.DecryptContent(brief.m_byte_data, brief.m_byte_data.Length, s_data_bytes, RESPONSE_LENGTH, s_data_bytes_temp, RESPONSE_LENGTH, false);
                // A failed segment is reported through an operate-log broadcast and skipped, and
                // the other segments are still processed.
                if (result < 0)
                {
                    Debug.LogError("decrypt failed: [" + key + "]  " + result);
                    //decrypt error, send error log
                    string log_content = "[decrypt content error], code:" + ret_code + ", refresh_code:" + fresh_code + ", cmd:" + net_param.m_command + ", data_len:" + brief.m_byte_data.Length + ", ret:" + result;
                    Hashtable param = new Hashtable();
                    param.Add("log_content", log_content);
                    MsgManager.Broadcast(MsgHelper.Action("system", "action_send_operate_log"), param);
                    continue;
                }
                else
                {
                    // Second pass over the decrypted bytes. Inner briefs go straight into
                    // s_basic_database stamped with the outer timestamp, and need_save queues them
                    // and records net_param.
                    err = (SPLIT_ERROR)StringSplit(s_data_bytes, ref s_basic_database, 0, true, net_param, brief.m_timestamp);
                    if (err != SPLIT_ERROR.NORMAL)
                    {
                        LogManager.DebugLog("DataManager string split failed: [" + key + "]  " + err);
                        Debug.LogError("DataManager string split failed: [" + key + "]  " + err);
                        continue;
                    }
                }
            }
            else
            {
                // Same second pass over plain bytes. Inner tables are not parsed here; GetTable
                // builds each DataTable when first read, because the new brief carries a newer
                // sequence number.
                err = (SPLIT_ERROR)StringSplit(brief.m_byte_data, ref s_basic_database, 0, true, net_param, brief.m_timestamp);
                if (err != SPLIT_ERROR.NORMAL)
                {
                    LogManager.DebugLog("DataManager string split failed: [" + key + "]  " + err);
                    Debug.LogError("DataManager string split failed: [" + key + "]  " + err);
                    continue;
                }
            }
        }

        // Marks this request type as saved once all segments are handled, so a repeat debug
        // request does not write the files again.
        if (DebugJson.LoadLocalJson(net_param.m_request_type))
        {
            DebugJson.SetReqTypeSave(net_param.m_request_type, true);
        }


        // Broadcast even when some segments failed; failures were only logged.
        Hashtable param2 = new Hashtable();
        param2.Add("net_param", net_param);
        MsgManager.Broadcast(MsgHelper.Action("system", "action_res_header_update"), param2);

        if (LoginOver)
        {
            DataUpdate();
        }

        // The server's code is returned even when some segments were skipped.
        return ret_code;
    }

    /// <summary>
    /// Takes one protobuf ClientResponse and records each of its tables as a brief in both brief
    /// stores. It does not parse them, queue them or broadcast, so GetTable builds each DataTable
    /// on first read. It returns false only when deserialisation throws.
    /// </summary>
    public static bool LoadStaticDataPB(byte[] raw_bytes)
    {
        ClientResponse response = null;
        // The bytes are copied into a stream and rewound so that protobuf-net reads from position
        // 0.
        using (var ms = new MemoryStream())
        {
            ms.Write(raw_bytes, 0, raw_bytes.Length);
            ms.Position = 0;
            try
            {
                // The ProtoBuf Serializer builds the ClientResponse from the stream.
                response = Serializer.Deserialize<ClientResponse>(ms);
                Debuger.Log("unserialize static data suc");
            }
            catch (Exception ex)
            {
                Debuger.Log("unserialize static data failed, " + ex.Message);
                return false;
            }
        }

        //添加数据内容
        for (int j = 0; j < response.table_dom_data.Count; j++)
        {
            // game_time from the response becomes every table's timestamp.
            TableDomData table_data = response.table_dom_data[j];
            DataTableBrief brief = new DataTableBrief();
            brief.m_table_name = table_data.table_name;
            brief.m_update_type = table_data.updt_type;
            brief.m_seq_num = table_data.seq;
            brief.m_dom_type = table_data.dom_type;
            brief.m_byte_data = table_data.dom_data;
            brief.m_timestamp = response.game_time;
            brief.m_seq_num = m_data_refresh_seq++;

            // Each entry replaces any earlier brief of the same name in both stores.
            if (s_basic_module_database.ContainsKey(brief.m_table_name))
            {
                s_basic_module_database.Remove(brief.m_table_name);
            }
            s_basic_module_database.Add(brief.m_table_name, brief);

            //remember data's brief
            if (s_basic_database.ContainsKey(brief.m_table_name))
            {
                s_basic_database.Remove(brief.m_table_name);
            }
            s_basic_database.Add(brief.m_table_name, brief);
        }
        return true;
    }

    /// <summary>
    /// 加载登录数据
    /// </summary>
    /// <param name="net_param"></param>
    /// <returns></returns>
    private static int LoadDataPB(NetParam net_param)
    {
        // Returns -1 for a null param, -2 for empty bytes, otherwise ret_code. Tables are parsed
        // at once through AddTable, as in LoadDataSocket.
        if (net_param == null)
        {
            return -1;
        }
        byte[] raw_bytes = net_param.m_result.bytes;
        if (raw_bytes == null || raw_bytes.Length == 0)
        {
            return (int)DataManager.SPLIT_ERROR.DATA_OUT_OF_INDEX;
        }

        #region 加载数据

        // PackageProtocol.decode turns the raw bytes into a Package; its response list is assumed
        // to have at least one entry.
        Package package = PackageProtocol.decode(raw_bytes);

        // The same ret_code and fresh_code rule as the other loaders decides whether the reply is
        // stored.
        int ret_code = package.m_response_list[0].ret_code;
        //fresh_code有且只有1, 表示更新数据表中所有数据
        int fresh_code = 0;
        fresh_code = package.m_response_list[0].fresh_code;
        if (ret_code != 0 && fresh_code != 1)
        {
            return ret_code;
        }
        // Unlike LoadDataBytes, this path always takes sid from the first response.
        MaintainModel.m_cur_sid = package.m_response_list[0].sid;

        //添加数据头
        DataTableBrief header_brief = new DataTableBrief();
        // Here the header brief goes only into s_basic_module_database and never into
        // s_basic_database.
        header_brief.m_table_name = "res_header";
        header_brief.m_timestamp = package.m_response_list[0].game_time;
        header_brief.m_seq_num = m_data_refresh_seq++;

        //remember data's brief
        if (s_basic_module_database.ContainsKey("res_header"))
        {
            s_basic_module_database.Remove("res_header");
        }
        s_basic_module_database.Add("res_header", header_brief);

        //添加数据内容
        for (int i = 0; i < package.m_response_list.Count; i++)
        {
            // Every table in every response is recorded in both brief stores and parsed into
            // s_database.
            ClientResponse response = package.m_response_list[i];
            for (int j = 0; j < response.table_dom_data.Count; j++)
            {
                TableDomData table_data = response.table_dom_data[j];
                DataTableBrief brief = new DataTableBrief();
                brief.m_table_name = table_data.table_name;
                brief.m_update_type = table_data.updt_type;
                brief.m_seq_num = table_data.seq;
                brief.m_dom_type = table_data.dom_type;
                brief.m_byte_data = table_data.dom_data;
                brief.m_timestamp = response.game_time;
                brief.m_seq_num = m_data_refresh_seq++;

                IsNeedUpdateModuleTable(brief);

                if (s_basic_module_database.ContainsKey(brief.m_table_name))
                {
                    s_basic_module_database.Remove(brief.m_table_name);
                }
                s_basic_module_database.Add(brief.m_table_name, brief);

                //remember data's brief
                if (s_basic_database.ContainsKey(brief.m_table_name))
                {
                    s_basic_database.Remove(brief.m_table_name);
                }
                s_basic_database.Add(brief.m_table_name, brief);

                //store data
                AddTable(brief.m_table_name, brief, net_param.m_seq_num);
                // Each name is queued with this NetParam, so its broadcast carries the request's
                // parameters.
                AddLastUpdateData(brief.m_table_name, net_param);
            }
        }

        #endregion

        package.m_response_list = null;
        // Debug save flag, as in the other loaders.
        if (DebugJson.LoadLocalJson(net_param.m_request_type))
        {
            DebugJson.SetReqTypeSave(net_param.m_request_type, true);
        }


        // Header update broadcast, sent on every stored reply whatever LoginOver is.
        Hashtable param = new Hashtable();
        param.Add("net_param", net_param);
        MsgManager.Broadcast(MsgHelper.Action("system", "action_res_header_update"), param);

        if (LoginOver)
        {
            DataUpdate();
        }

        // A non-zero ret_code reaches here only when fresh_code was 1.
        return ret_code;
    }

    /// <summary>
    /// Picks the parser by the request's m_is_pb_data flag. A null net_param throws here before the
    /// inner null checks can run.
    /// </summary>
    public static int LoadData(NetParam net_param)
    {
        // Protobuf replies go to LoadDataPB; all other replies go to the bracketed-text parser.
        if (net_param.m_is_pb_data)
        {
            return LoadDataPB(net_param);
        }
        return LoadDataBytes(net_param);
    }

    /// <summary>
    /// Broadcasts each queued name through UpdateTable, then clears the queue and the recorded
    /// NetParams. Called before login, it empties the queue without any broadcast, because
    /// UpdateTable is gated on LoginOver.
    /// </summary>
    public static void DataUpdate()
    {

        // s_last_update_datas has no duplicates, so each table is announced once per flush.
        for (int i = 0; i < s_last_update_datas.size; i++)
        {
            string key = s_last_update_datas[i];
            UpdateTable(key);
        }
        // NetParams are cleared only after the loop, so every UpdateTable call can still read its
        // own entry.
        s_last_update_datas.Clear();
        m_net_param_hash.Clear();
    }
    /// <summary>
    /// 获取表
    /// </summary>
    /// <param name="table_name"></param>
    /// <returns></returns>
    public static DataTable GetTable(string table_name)
    {
        // Returns null before Init and for names with no brief, except in local-JSON debug mode,
        // where a table is made up from its protocol file.
        if(s_basic_database == null)
        {
            return null;
        }

        //如果表摘要存在
        if (s_basic_database.ContainsKey(table_name))
        {
            // The brief is the authority: the parsed table is reused only while its sequence
            // number is not older than the brief's.
            DataTableBrief table_brief = s_basic_database[table_name];
            // The server table has to be settled before overlays are applied, because the overlay
            // loop starts from it.
            DataTable temp_table = null;  //表必须要在创建与本地表的关系之前获得

            //先获取当前临时数据
            if (s_database != null)
            {
                //变化：只第一次检查临时数据，以后的数据，都覆盖
                if (s_database.ContainsKey(table_name) && !DebugJson.LoadLocalJson(table_name))
                {
                    // Reuses the parsed table when it is up to date. Example: a parsed table with
                    // m_seq_num 40 and a brief with m_seq_num 52 are rebuilt through AddTable;
                    // with 52 and 52 the table is returned as it is.
                    temp_table = s_database[table_name];
                    if (temp_table != null && table_brief != null)
                    {
                        //检查数据是否需要更新
                        //长时间网络断开会造成时间序号乱序, 掉线，后台等待回来应该全部上传数据
                        if (temp_table.m_seq_num < table_brief.m_seq_num)
                        {
                            // AddTable is called without a request sequence, so it drops no local
                            // tables.
                            temp_table = AddTable(table_name, table_brief);
                        }
                    }
                }
                else
                {
                    // First read after a lazy load, or a debug table: it is always rebuilt from
                    // the brief.
                    temp_table = AddTable(table_name, table_brief);
                }
            }

            //获取与本地表的联合数据, 然后更新当前数据
            List<DataTable> local_table_list = GetLocalTableList(table_name);

            // With overlays the result is the last table in the chain. The server table is
            // returned directly only when the name has no overlay list at all.
            if (local_table_list != null)
            {
                // cur_table tracks the table that the next overlay builds on.
                DataTable cur_table = temp_table;   //第一个是这个
                for (int i = 0; i < local_table_list.Count; i++)
                {
                    if (local_table_list[i] != null)
                    {
                        // An overlay with merge_type 0 takes over outright and hides everything
                        // before it.
                        if(local_table_list[i].m_merge_type == 0)
                        {
                            cur_table = local_table_list[i];
                        }
                        else
                        {
                            // Any other merge type calls AddTotalField on the overlay's own JSON
                            // with the previous table's data and then becomes the current table.
                            // Example: server table S, overlays A (type 1) and B (type 0), gives
                            // B.
                            if (cur_table != null && local_table_list[i] != null && local_table_list[i].m_data != null)
                            {
                                // This changes the stored overlay's JSON in place on every read.
                                local_table_list[i].m_data.AddTotalField(cur_table.m_data);
                                cur_table = local_table_list[i];
                            }
                        }
                    }
                }
                // Can be null if the server table is null and no overlay with merge_type 0 exists.
                return cur_table;
            }
            return temp_table;
        }
        else
        {
            //用于查看协议
            if (DebugJson.LoadLocalJson(table_name))
            {
                DataTableBrief table_brief = new DataTableBrief();
                // The existing comment's point: sequence 100 differs from the server's number, so
                // the table is always rebuilt.
                table_brief.m_seq_num = 100;      //与服务器上的数据不一样，必然引起数据更新
                table_brief.m_timestamp = TimerManager.GameTime();
                // AddTable loads this table from its protocol JSON file, or gives an empty object
                // when the name is rejected as a path.
                DataTable temp_table = AddTable(table_name, table_brief);
                //添加到数据摘要
                if (s_basic_database.ContainsKey(table_name))
                {
                    s_basic_database.Remove(table_name);
                }
                // The brief is stored so that later reads take the normal branch above.
                s_basic_database.Add(table_name, table_brief);
                return temp_table;
            }
            return null;
        }
    }

    /// <summary>
    /// Finds the overlay whose m_request_seq_num equals seq_num, taking the first match in list
    /// order. With force_get and no match, it creates one through InitLocalTable, starting from the
    /// server table's data when s_database has that name.
    /// </summary>
    public static DataTable GetLocalTable(string table_name, bool force_get = false, int merge_type = 0, int seq_num = 0)
    {
        // Throws before Init, since s_local_database is still null.
        if (s_local_database.ContainsKey(table_name))
        {
            for (int i = 0; i < s_local_database[table_name].Count; i++)
            {
                if (s_local_database[table_name][i].m_request_seq_num == seq_num)
                {
                    return s_local_database[table_name][i];
                }
            }
        }

        //没有获取到并且允许强制获取,就直接初始化为一个空的
        if (force_get)
        {
            JSONObject json = null;
            if (s_database.ContainsKey(table_name))
            {
                // Goes through GetTable, so the server table is brought up to date first, with its
                // overlays applied, before it is copied.
                json = GetTable(table_name).m_data;
            }
            // The new overlay is appended to the end of the list, so it is applied last in
            // GetTable.
            return InitLocalTable(table_name, json, merge_type, seq_num);
        }
        return null;
    }

    /// <summary>
    /// Returns the live list, so changes the caller makes to it are seen by GetTable and AddTable.
    /// </summary>
    public static List<DataTable> GetLocalTableList(string table_name)
    {
        if(s_local_database == null)
        {
            return null;
        }
        if (s_local_database.ContainsKey(table_name))
        {
            return s_local_database[table_name];
        }
		return null;
    }

    /// <summary>
    /// For every table name the request listed, removes the first overlay tagged with the request's
    /// m_seq_num, if one exists.
    /// </summary>
    public static void ClearLocalTable(NetParam net_param)
    {
        // Requests that list no local tables leave the overlays untouched.
        if (net_param.m_local_table != null)
        {
            for (int i = 0; i < net_param.m_local_table.Count; i++)
            {
                string table_name = net_param.m_local_table[i];
                if (s_local_database.ContainsKey(table_name))
                {
                    for (int j = 0; j < s_local_database[table_name].Count; j++)
                    {
                        // Only one entry is removed per table, even if several share that sequence
                        // number.
                        if (s_local_database[table_name][j].m_request_seq_num == net_param.m_seq_num)
                        {
                            s_local_database[table_name].RemoveAt(j);
                            break;
                        }
                    }
                    if (s_local_database[table_name].Count == 0)
                    {
                        s_local_database[table_name].Clear();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Used on a failed request: it clears every overlay list, broadcasts an update for each list
    /// that held entries, and opens the error window with the description of m_err_code.
    /// </summary>
    public static void ClearLocalTableTotalList(NetParam net_param)
    {
        // Lists are emptied but keep their keys, so later lookups find an empty list rather than
        // no entry.
        foreach (var entry in s_local_database)
        {
            if (entry.Value.Count > 0)
            {
                entry.Value.Clear();
                string action_sign = "action_" + entry.Key + "_update";
                MsgManager.Broadcast(MsgHelper.Action("data", action_sign), new Hashtable());
			}
        }

        // These names are broadcast again even when they were just announced above. These
        // broadcasts ignore LoginOver.
        for (int i = 0; i < net_param.m_local_table.Count; i++)
        {
            string action_sign = "action_" + net_param.m_local_table[i] + "_update";
            MsgManager.Broadcast(MsgHelper.Action("data", action_sign), new Hashtable());
        }

        // status 0 and the description go to the "Error" open action.
        string content = DocmData.GetErrorDesc(net_param.m_err_code);
        Hashtable param = new Hashtable();
        param.Add("status", 0);
        param.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
    }

    /// <summary>
    /// Empties one table's overlay list without any broadcast; a name with no list is ignored.
    /// </summary>
    public static void ClearLocalTableTotalList(string table_name)
    {
        if (s_local_database.ContainsKey(table_name))
        {
            s_local_database[table_name].Clear();
        }
    }

    /// <summary>
    /// Creates an overlay and appends it to the table's list, creating the list when needed.
    /// merge_type 0 or 2 starts from a deep copy of data, made by serialising it and parsing it
    /// again; other types start empty.
    /// </summary>
    public static DataTable InitLocalTable(string table_name, JSONObject data, int merge_type = 0, long seq_num = 0)
    {
        DataTable temp = new DataTable();
        // Sequence and timestamp are fixed values here; overlays are found by m_request_seq_num,
        // not by these fields.
        temp.m_seq_num = 1;
        temp.m_timestamp = 0;
        temp.m_data_type = 0;
        temp.m_uid = 0;
        temp.m_sid = 0;
        temp.m_merge_type = merge_type;
        temp.m_request_seq_num = seq_num;
        if (data == null)
        {
            temp.m_data = new JSONObject();
        }
        else
        {
            // The copy keeps later edits to the overlay from reaching the server table's JSON.
            if (merge_type == 0 || merge_type == 2)
            {
                string str_data = data.ToString();
                temp.m_data = new JSONObject(str_data);
            }
            else
            {
                temp.m_data = new JSONObject();
            }
            
        }
        // Nothing checks for an existing overlay with the same request sequence, so duplicates are
        // possible.
        if (s_local_database.ContainsKey(table_name))
        {
            s_local_database[table_name].Add(temp);
        }
        else
        {
            List<DataTable> list = new List<DataTable>();
            list.Add(temp);
            s_local_database.Add(table_name, list);
        }
        return temp;
    }

    /// <summary>
    /// Replaces the data of the newest overlay tagged request_seq_num and broadcasts at once, then
    /// returns true. If the table has no list, it creates an overlay and returns false without
    /// broadcasting. If a list exists but nothing matches, it returns false and changes nothing.
    /// </summary>
    public static bool SetLocalTable(string table_name, JSONObject data, long request_seq_num, int merge_type = 0)
    {
        if (s_local_database.ContainsKey(table_name))
        {
            // The loop runs from the end, so the latest overlay for that request wins.
            for (int i = s_local_database[table_name].Count - 1; i > -1; i--)
            {
                if (s_local_database[table_name][i].m_request_seq_num == request_seq_num)
                {
                    // The given object is stored as is, not copied.
                    s_local_database[table_name][i].m_data = data;
                    UpdateTable(table_name);
                    return true;
                }
            }
            return false;
        }
        else
        {
            // This overlay is only seen by later GetTable calls; no update is broadcast for it.
            InitLocalTable(table_name, data, merge_type, request_seq_num);
            return false;
        }
    }

    /// <summary>
    /// 添加表
    /// </summary>
    /// <param name="table_name">表名称</param>
    /// <param name="table_brief">表摘要</param>
    static private DataTable AddTable(string table_name, DataTableBrief table_brief, long request_seq_num = -1)
    {
        // Builds a DataTable from a brief and stores it under the name. The brief's sequence
        // number and timestamp carry over, which is what GetTable compares later.
        DataTable temp_table = new DataTable();
        temp_table.m_seq_num = table_brief.m_seq_num;
        temp_table.m_timestamp = table_brief.m_timestamp;
        temp_table.m_data_type = 0;
        temp_table.m_uid = table_brief.m_uid;
        temp_table.m_sid = table_brief.m_sid;

        //清除与此请求相关的本地数据
        if (request_seq_num != -1)
        {
            // Drops every overlay from this request or earlier. Example: overlays tagged 3, 5 and
            // 8 with request_seq_num 5 leave only 8.
            List<DataTable> list = GetLocalTableList(table_name);
            if (list != null)
            {
                int i = 0;
                while (i < list.Count)
                {
                    // The index advances only when nothing is removed, so RemoveAt does not skip
                    // the next entry.
                    if (list[i].m_request_seq_num <= request_seq_num)
                    {
                        list[i].m_data = null;
                        list.RemoveAt(i);
                    }
                    else
                    {
                        i++;
                    }
                }
            }
        }
        // In debug mode the data comes from the protocol file instead of the brief's bytes.
        if (DebugJson.LoadLocalJson(table_name))
        {
			// A null path means the name resolved outside the protocol directory; the table then
			// gets an empty object.
			string path = GetProtocolFilePath(table_name);
            if (path == null)
            {
                temp_table.m_data = new JSONObject();
            }
            else if (table_brief.m_dom_type == 2)
            {
                // Dom type 2 keeps the file's raw bytes, with an empty JSON object beside them.
                temp_table.m_byte_data = CFileUtil.LoadFileBytes(path);
                temp_table.m_data = new JSONObject();
            }
            else
            {
                // Any other dom type parses the file as JSON.
                temp_table.m_data = new JSONObject(CFileUtil.LoadFile(path));
            }
        }
        else
        {
            //增量更新需要先判断当前有无数据，有则合并
            if (table_brief.m_update_type == (int)(TABLE_UPDATE_TYPE.ALL) || table_brief.m_update_type == (int)(TABLE_UPDATE_TYPE.INIT))
            {
                // A full or initial update replaces the data. JSON types are parsed with the flag
                // the type needs, and any other type keeps the raw bytes with an empty JSON.
                if (table_brief.m_dom_type == (int)(TableDomData.TABLE_DOM_TYPE.JSON_WITH_BR))
                {
					temp_table.m_data = new JSONObject(table_brief.m_byte_data, false);
				}
                else if (table_brief.m_dom_type == (int)(TableDomData.TABLE_DOM_TYPE.JSON))
                {
                    temp_table.m_data = new JSONObject(table_brief.m_byte_data, true);
                }
                else
                {
                    // Raw bytes are kept as is and the JSON is left empty, so callers read
                    // m_byte_data for these tables.
                    temp_table.m_byte_data = table_brief.m_byte_data;
                    temp_table.m_data = new JSONObject();
                }
            }
            else if (s_database.ContainsKey(table_name))
            {
                // Incremental update: the patch is merged into the JSON object the old table
                // already holds, so the old and new DataTable share that object.
                JSONObject json = s_database[table_name].m_data;
                // A failed merge is only logged, and the table is still stored with whatever the
                // merge left.
                if (!json.Merge(table_brief.m_byte_data))
                {
                    Debug.LogError("Merge json Error!!! table_name:" + table_name + ", tim:"+temp_table.m_timestamp + ", seq:"+temp_table.m_seq_num);
                }
                temp_table.m_data = json;
            }
            else
            {
                // An incremental update for a table not yet parsed is read as a full JSON
                // document.
                temp_table.m_data = new JSONObject(table_brief.m_byte_data, true);
            }
        }

        // Replaced by remove and add, so Dictionary.Add does not throw on an existing name.
        if (s_database.ContainsKey(table_name))
        {
            s_database.Remove(table_name);
        }
        s_database.Add(table_name, temp_table);
        // Debug tables are skipped, so files loaded from disk are not written back.
        if (WRITE_PROTOCOL && !DebugJson.LoadLocalJson(table_name))
        {
            string path = GetProtocolFilePath(table_name);
            if (path == null)
            {
                Debug.LogError("invalid table name: " + table_name);
            }
            else if (temp_table.m_data != null)
            {
                // A table with JSON is saved as indented text; one without JSON has its raw bytes
                // saved through SaveObject.
                CFileUtil.SaveFile(path, temp_table.m_data.ToString(true));
            }
            else
            {
                CFileUtil.SaveObject(temp_table.m_byte_data, path);
            }
        }

        // The payload is released once parsed. The brief stays in the stores with null bytes and
        // is used only for its sequence number.
        table_brief.m_byte_data = null;
        return temp_table;
    }

    /// <summary>
    /// Sends the "data" action "action_&lt;table&gt;_update" for one table, with the NetParam
    /// recorded for it under the table's name when there is one. Nothing is sent before login, and
    /// this method does not queue the name for later.
    /// </summary>
    public static void UpdateTable(string table_name)
    {
        string action_sign = "action_" + table_name + "_update";
        if (table_name == ("op_md5"))
        {
            Debuger.Log(string.Empty);
        }

        Hashtable param = new Hashtable();
		// The value may be null for pushes and local loads; the key is added anyway.
		if (m_net_param_hash.ContainsKey(table_name))
        {
            param.Add(table_name, m_net_param_hash[table_name]);
        }
        // Before login the call has no effect.
        if (LoginOver)
        {
            MsgManager.Broadcast(MsgHelper.Action("data", action_sign), param);
        }


    }
    /// <summary>
    /// 用于一些特殊数据如 指引 ，帮助 ，全局设置等直接设置整表
    /// </summary>
    /// <param name="table_name"></param>
    /// <param name="data"></param>
    public static void SetTable(string table_name, JSONObject data, NetParam net_param = null, byte[] bytes_data = null)
    {
        // Stores a whole table from caller data with no parsing. It does not queue or broadcast;
        // callers such as LoadLocalTable do that.
        DataTableBrief brief = new DataTableBrief();
        brief.m_table_name = table_name;
        brief.m_timestamp = TimerManager.GameTime();
        brief.m_seq_num = m_data_refresh_seq++;
        brief.m_data_len = 0;
        // A one-byte placeholder payload, since the data is held directly in the DataTable.
        brief.m_byte_data = new byte[1];
        //remember data's brief
        if (s_basic_database.ContainsKey(table_name))
        {
            s_basic_database.Remove(table_name);
        }
        s_basic_database.Add(table_name, brief);


        //store data
        DataTable temp_table = new DataTable();
        temp_table.m_timestamp = TimerManager.GameTime();
        // The table and the brief share one sequence number, so GetTable's older-than check never
        // sends this table back through AddTable, which would read only the placeholder.
        temp_table.m_seq_num = brief.m_seq_num;
        temp_table.m_data_type = 0;
        temp_table.m_data = data;
        temp_table.m_byte_data = bytes_data;
        if (s_database.ContainsKey(table_name))
        {
            s_database.Remove(table_name);
        }
        // The NetParam is recorded only when one is given, so it can ride along on the next
        // DataUpdate.
        if (net_param != null)
        {
            if (m_net_param_hash.ContainsKey(table_name))
            {
                m_net_param_hash.Remove(table_name);
            }
            m_net_param_hash.Add(table_name, net_param);
        }
        // No local overlays are dropped here, unlike AddTable with a request sequence.
        s_database.Add(table_name, temp_table);
        // Written only when JSON data exists and the name maps to a path inside the protocol
        // directory.
        if (WRITE_PROTOCOL && !DebugJson.LoadLocalJson(table_name))
        {
			string path = GetProtocolFilePath(table_name);
            if (data != null && path != null)
            {
                CFileUtil.SaveFile(path, data.ToString(true));
            }
        }
    }

    //表名对应的协议文件路径, 不在协议目录下时返回null
    private static string GetProtocolFilePath(string table_name)
    {
        // Returns base_dir + table_name + ".json" only when that file resolves into the same
        // directory as the base.
        try
        {
            // The base path is joined directly to the name, so it must end with a directory
            // separator for the comparison to hold.
            string base_dir = Util.GetProtocolPath();
            string path = base_dir + table_name + ".json";
            // ".json" is appended to the base so that GetDirectoryName returns the base directory
            // itself.
            string base_full_dir = Path.GetDirectoryName(Path.GetFullPath(base_dir + ".json"));
            string full_dir = Path.GetDirectoryName(Path.GetFullPath(path));
            // Example: "items" resolves beside the base and is accepted. "sub/items" or "../items"
            // resolve into another directory and give null, as does an exact but case-different
            // match, since the comparison is ordinal.
            if (!string.Equals(base_full_dir, full_dir, StringComparison.Ordinal))
            {
                return null;
            }
            return path;
        }
        catch (Exception)
        {
            // Any failure in path resolution, such as illegal characters, is treated like a
            // rejected name.
            return null;
        }
    }

    //从返回的data中剔除出response_header
    static bool GetResHeader(byte[] data, ref byte[] res_header, ref int cur_index)
    {
        // Finds the response header: the bytes from the last '{' before the first '}' up to and
        // including that '}'. It returns false for null or empty input or when no such pair
        // exists.
        if (data == null || data.Length == 0)
        {
            return false;
        }

        // -1 marks "not found"; the check after the loop needs both indices set and in order.
        int start_index = -1;
        int end_index = -1;
        // The bytes are compared as single-byte characters.
        for (int i = 0; i < data.Length; i++)
        {
            char c = (char)data[i];
            // A '{' at index 0 is never taken as the start. Each later '{' moves the start forward
            // until the first '}' stops the scan.
            if (c == '{' && i != 0)
            {
                start_index = i;
            }
            else if (c == '}')
            {
                end_index = i;
                break;
            }
        }
        // Example: "x{"a":1}[..." gives start 1 and end 7, so the header is the 7 bytes {"a":1}
        // and scanning resumes at index 8.
        if (start_index != -1 && end_index != -1 && start_index < end_index)
        {
            res_header = new byte[end_index - start_index + 1];
            Array.Copy(data, start_index, res_header, 0, end_index - start_index + 1);
            // LoadDataBytes passes this index to StringSplit as the first byte of the table
            // segments.
            cur_index = end_index + 1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Walks a byte stream of segments, each a header "[name:md5:timestamp:en_flag:len]" followed
    /// by a payload, and adds one brief per changed table to tables_dic. It starts at count and
    /// stops at the end, at a zero byte or at the first error. On an error, every key added or
    /// replaced in this call is removed (not restored) and the error is returned as an int.
    /// </summary>
    public static int StringSplit(byte[] charArray, ref Dictionary<string, DataTableBrief> tables_dic, long count = 0, bool need_save = false, NetParam net_param = null, long timestamp = 0)
    {
        // split_keys lists names this call put into tables_dic, for the error rollback.
        // need_save_keys lists names to write out in debug mode.
        List<string> split_keys = new List<string>();
        List<string> need_save_keys = new List<string>();

        SPLIT_ERROR err = SPLIT_ERROR.NORMAL;
        long str_length = 0;
        long start_index = -1;//记录子串的开始位置 

        // Bytes outside a header are skipped one at a time, so data between segments is ignored.
        while (count < charArray.Length)
        {

            //游戏解密错误 c最后一位会成 0 
            if(charArray.Length> count && charArray[count] == (byte)0)
            {
                break;
            }

            char c = (char)charArray[count];

            switch (c)
            {
            //子串开始
            case '[':
                // A later '[' replaces the start, so the header is the text after the last '['
                // before the ']'.
                start_index = count; //记录子串的下标 
                count++;
                break;
            //子串结束
            case ']':
                // A ']' with no open '[' is skipped.
                if (start_index != -1)
                {
                    // Example: '[' at 10 and ']' at 20 gives a header length of 9 (bytes 11 to
                    // 19).
                    str_length = count - start_index - 1; //子串的长度
                    //头信息
                    if (str_length <= 0)  //在子串为时，脚下标后移, 可以发现biginning为-1,end为1
                    {
                        start_index = -1;
                        count++;
                        continue;
                    }

                    // count is the index of the ']' here; the payload is placed relative to it.
                    byte[] byte_concat = new byte[str_length];
                    try
                    {
                        Array.Copy(charArray, start_index + 1, byte_concat, 0, str_length);
                    }
                    catch
                    {
                        err = SPLIT_ERROR.HEADER_OUT_OF_INDEX;
                        break;
                    }

                    // The header is decoded as UTF-8 and split on ':'; fields after the fifth are
                    // ignored.
                    string str_concat = System.Text.Encoding.UTF8.GetString(byte_concat);
                    string[] splitResult = str_concat.Split(':');
                    // Fewer than five fields is a format error that ends the whole split.
                    if (splitResult.Length >= 5)
                    {
                        DataTableBrief brief = new DataTableBrief();

                        try
                        {
                            brief.m_table_name = splitResult[0];
                            brief.m_md5 = splitResult[1];
                            // Any parse failure in timestamp, en_flag or len stops the whole split
                            // with FORMAT_ERR.
                            brief.m_timestamp = long.Parse(splitResult[2]);
                            brief.m_en_flag = int.Parse(splitResult[3]);
                            brief.m_data_len = long.Parse(splitResult[4]);
                            //此处并不能每次为json，比如指引，加载
                            brief.m_dom_type = (int)TableDomData.TABLE_DOM_TYPE.JSON_WITH_BR;

                        }
                        catch (Exception ex)
                        {
                            Debug.LogError("start_idx=" + start_index + ", count=" + count + ", str_tmp=" + str_concat);
                            Debug.LogError(ex);
                            err = SPLIT_ERROR.FORMAT_ERR;
                            break;
                        }
                        // Encrypted segments store two bytes fewer, copied from one byte later,
                        // than plain segments.
                        if (brief.m_en_flag == 1)
                        {	
                            // Example: ']' at 20 and len 12 copies bytes 31 to 40 (10 bytes). A
                            // plain segment of the same length would copy bytes 30 to 41.
                            brief.m_byte_data = new byte[brief.m_data_len - 2];
                            try
                            {
                                // Array.Copy throws when the payload runs past the end of the
                                // array, which becomes DATA_OUT_OF_INDEX.
                                Array.Copy(charArray, count + 10 + 1, brief.m_byte_data, 0, brief.m_data_len - 2);
                            }
                            catch
                            {
                                err = SPLIT_ERROR.DATA_OUT_OF_INDEX;
                                break;
                            }
                        }
                        else
                        {
                            // Plain payload: exactly len bytes starting 10 bytes after the ']'.
                            brief.m_byte_data = new byte[brief.m_data_len];
                            try
                            {
                                Array.Copy(charArray, count + 10, brief.m_byte_data, 0, brief.m_data_len);
                            }
                            catch
                            {
                                err = SPLIT_ERROR.DATA_OUT_OF_INDEX;
                                break;
                            }

                        }
                        // The name is queued even if its md5 matches below and the stored brief is
                        // kept, so an unchanged table is still broadcast.
                        if (need_save)
                        {
                            brief.m_timestamp = timestamp;
                            AddLastUpdateData(brief.m_table_name, net_param);
                            need_save_keys.Add(brief.m_table_name);
                        }

 

                        //1.原来是否存储过当前表
                        if (tables_dic.ContainsKey(brief.m_table_name))
                        {
                            // A table already in the dictionary is replaced only when its md5
                            // changed, or in debug mode. Otherwise the old brief and its older
                            // sequence number stay, and GetTable does not re-parse.
                            DataTableBrief temp_brief = tables_dic[brief.m_table_name];
                            //2.现在的表和原来不同则将数据put到Dictionary<string datatablebrief>&&debug模式下的数据表也删除原来的加载现在的
                            if (temp_brief.m_md5 != brief.m_md5 || DebugJson.LoadLocalJson(brief.m_table_name))
                            {
                                // A fresh sequence number makes GetTable rebuild the parsed table
                                // on the next read.
                                brief.m_seq_num = m_data_refresh_seq++;
                                tables_dic.Remove(brief.m_table_name);
                                tables_dic.Add(brief.m_table_name, brief);

                                split_keys.Add(brief.m_table_name);
                            }
                        }
                        //添加当前请求的分割数据
                        else
                        {
                            // New table names always get a new sequence number.
                            brief.m_seq_num = m_data_refresh_seq++;
                            tables_dic.Add(brief.m_table_name, brief);
                            split_keys.Add(brief.m_table_name);
                        }
                        //++切换到下一个子串 (此处可发现子串开始为下一个数据表：注意下表互换位置)
                        count += 10 + brief.m_data_len;
                        start_index = -1;
                    }
                    else
                    {
                       
                    // 出错时候的信息 需要报错！！
                        Debug.LogError("data header error:<" + str_concat + ">, start_idx=" + start_index + ", count=" + count);
                        // Lists the names parsed so far in the error log.
                        string split_str = string.Empty;
                        foreach (string key in split_keys)
                        {
                            split_str = split_str + key + ",";
                        }
                        Debug.LogError("correct add key list = " + split_str);

                        err = SPLIT_ERROR.FORMAT_ERR;
                        break;
                    }
                }
                else
                {
                    count++;
                }
                break;
            default:
                //分析整个文件
                count++;
                break;
            }



            //查错
            if (err != SPLIT_ERROR.NORMAL)
            {
                // Rollback removes this call's keys; any brief those keys held before the call is
                // not put back.
                for (int i = 0; i < split_keys.Count; i++)
                {
                    tables_dic.Remove(split_keys[i]);
                }
                break;
            }
        }

        if (err == SPLIT_ERROR.NORMAL)
        {
            // Only on success, with saving on, in local-JSON debug mode and for a request type not
            // yet saved: each saved table's payload is written to its protocol file as indented
            // JSON.
            if (need_save && net_param != null && DebugJson.LoadLocalJson(net_param.m_request_type) && !DebugJson.IsSavedReqType(net_param.m_request_type))
            {
                Debug.Log("debug req_type=" + net_param.m_request_type + ", table count=" + need_save_keys.Count);
                for (int i = 0; i < need_save_keys.Count; i++)
                {
                    string table_name = need_save_keys[i];
                    string path = GetProtocolFilePath(table_name);
                    if (tables_dic.ContainsKey(table_name) && path != null)
                    {
                        // Payloads are read as JSON here even when they were stored as other
                        // types.
                        JSONObject json = new JSONObject(tables_dic[table_name].m_byte_data, false);
                        CFileUtil.SaveFile(path, json.ToString(true));
                        DebugJson.AddDebugTable(table_name);
                    }
                }
            }
        }
        // 0 means success; the negative values are those of SPLIT_ERROR.
        return (int)err;
    }

    /// <summary>
    /// Queues a table for the next DataUpdate and records the NetParam to send with it, replacing
    /// any earlier one. Null is recorded too, so a later call without a request clears an earlier
    /// request's parameters.
    /// </summary>
    static private void AddLastUpdateData(string table_name, NetParam net_param)
    {
        //记忆所有更新的数据对应的网络包id
        if (m_net_param_hash.ContainsKey(table_name))
        {
            m_net_param_hash.Remove(table_name);
        }
        // Hashtable accepts a null value, so local and push updates store null here.
        m_net_param_hash.Add(table_name, net_param);
        // Contains keeps the queue free of duplicates, so repeated updates of one table before a
        // flush give one broadcast.
        if (!s_last_update_datas.Contains(table_name))
        {
            s_last_update_datas.Add(table_name);
        }
    }
    ////录入整个Login过程用到的数据的所有biref
    static bool IsNeedUpdateModuleTable(DataTableBrief brief)
    {
        // Always returns true; the only effect is a log line when the stored module brief has a
        // later timestamp than the incoming one.
        if (s_basic_module_database.ContainsKey(brief.m_table_name))
        {
            DataTableBrief old_brief = s_basic_module_database[brief.m_table_name];
            if (old_brief.m_timestamp > brief.m_timestamp)
            {
                LogManager.CBLog(CB_LOG_TYPE.OTHER, "DataManager IsNeedUpdateModuleTable false"
                + ": " + old_brief.m_table_name + " , last: " + old_brief.m_timestamp + ", md5: " + old_brief.m_md5 + " , cur: " + brief.m_timestamp + " , md5: " + brief.m_md5,
                null, false, false);

                Debug.LogError("DataManager IsNeedUpdateModuleTable false"
                + ": " + old_brief.m_table_name + " , last: " + old_brief.m_timestamp + ", md5: " + old_brief.m_md5 + " , cur: " + brief.m_timestamp + " , md5: " + brief.m_md5
                 );

            }
            // Both branches return true, so callers that test the result never skip a brief.
            return true;
        }

        return true;
    }

    /// <summary>
    /// Puts a copy of the brief without its payload into the module store, keeping name, flag,
    /// timestamp, sequence number and md5.
    /// </summary>
    static private void AddModuleTableBrief(DataTableBrief brief)
    {
        DataTableBrief new_brief = new DataTableBrief();
        new_brief.m_table_name = brief.m_table_name;
        new_brief.m_en_flag = brief.m_en_flag;
        new_brief.m_timestamp = brief.m_timestamp;
        new_brief.m_seq_num = brief.m_seq_num;
        new_brief.m_md5 = brief.m_md5;
        // Length 0 and a one-byte placeholder, so the module store does not hold the segment data.
        new_brief.m_data_len = 0;
        new_brief.m_byte_data = new byte[1];
        if (s_basic_module_database.ContainsKey(new_brief.m_table_name))
        {
            s_basic_module_database.Remove(new_brief.m_table_name);
        }
        s_basic_module_database.Add(new_brief.m_table_name, new_brief);
    }


#region 数据表查询
    /// <summary>
    /// 查找表中含有 table_name 的数据, 如id为21的大炮, 则查找 cannon_cabin_21 将返回cannon_cabin_21表中的数据
    /// </summary>
    /// <param name="table_name"></param>
    /// <returns></returns>
    public static DataTable FindTable(ref string table_name)
    {
        // Returns the first parsed table whose name contains table_name as a substring and writes
        // the full name back through the ref argument. Dictionary order is not defined, so with
        // several matches any one may be returned.
        try
        {
            // Only names in s_database are searched; tables that so far exist only as briefs are
            // not found.
            foreach (string t_name in s_database.Keys)
            {
                if (t_name.Contains(table_name))
                {
                    table_name = t_name;
                    return s_database[t_name];
                }
            }
            return null;
        }
        catch
        {
            return null;
        }
        
    }

    /// <summary>
    /// 过滤出名称含有全部 fitler_keys 的表名
    /// </summary>
    /// <param name="fitler_keys"></param>
    /// <returns></returns>
    public static List<string> FitlerTable(List<string> fitler_keys)
    {
        // Returns the names of parsed tables that contain every filter key; an empty filter list
        // returns all of them.
        List<string> result = new List<string>();
        // An exception, such as running before Init or a null key, is swallowed, and whatever was
        // collected up to that point is returned.
        try
        {
            foreach (string t_name in s_database.Keys)
            {
                bool add = true;
                // One missing key is enough to reject a name, and the remaining keys are not
                // checked.
                for (int i = 0; i < fitler_keys.Count; i++)
                {
                    if(!t_name.Contains(fitler_keys[i]))
                    {
                        add = false;
                        break;
                    }
                }
                if (add)
                {
                    result.Add(t_name);
                }
            }
        }
        catch
        {
        }
        return result;
    }
#endregion
}
