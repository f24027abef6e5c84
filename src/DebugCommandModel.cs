/*
 * Serves debug server tables from local JSON files and answers some network requests locally
 * instead of from a server. Init copies a default table from Resources for each debug table whose
 * JSON file does not exist yet. HandleRequest dispatches on the command name, sets the sequence's
 * error code and then calls the request's success or failure callback. The one handled command
 * lowers a stored item count in the "svr_bag" table, pushes the change to DataManager and writes
 * it back to the JSON file.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DebugCommandModel
{
    public DebugCommandModel()
    {
    }

    public static void Init()
    {
        // json ファイルが無いと、Debug メニューから操作できないので、
        // 初期化時にデフォルト値を用意してあげる
        CreateDefaultTableFile();
    }

    // ------------------------------------------------------
	// json 関連
    private static void CreateDefaultTableFile()
    {
        List<string> table_list = DebugJson.GetDebugTableList();
        foreach (string table_name in table_list)
        {
            // Only missing files are created, so edits already saved to an existing table file
            // survive later Init calls.
            if (!ExistTabelFile(table_name))
            {
                SetDefaultTableFile(table_name);
            }
        }
    }
    
    private static void SetDefaultTableFile(string table_name)
    {
        TextAsset res_text = (TextAsset)Resources.Load("SvrDataDefault/" + table_name);
        // If the asset is missing, the error is logged and no file is written, so the table is
        // tried again on the next Init.
        if (res_text == null)
        {
            UnityEngine.Debug.LogError("SetDefaultTableFile Error! SvrDataDefault/" + table_name);
            return;
        }
        SaveTableFile(table_name, new JSONObject(res_text.text));
    }

    // ------------------------------------------------------
    // リクエストされたデータをデバッグ用のデータとして使用する
    public static bool HandleRequest(NetParam param)
    {
        bool ret = true;
        MdNetParam net_param = (MdNetParam)param;
        // Only "item_use" is handled; any other command counts as a failure and gets error code
        // -1.
        switch (net_param.m_command)
        {
            case "item_use":
                HandleUseItem(net_param);
                break;
            default:
                ret = false;
                break;
        }

        if (ret)
        {
            NetProtoBase.SetErrCode(net_param.m_seq_num, 0);
        }
        else
        {
            UnityEngine.Debug.LogError("DebugCommandModel.HandleRequest Error! " + net_param.m_command);
            NetProtoBase.SetErrCode(net_param.m_seq_num, -1);
        }

        // The error code is set before this call because the callback chosen depends on
        // param.m_err_code.
        NetOverCallBack(param);

        return ret;
    }
	
    private static void NetOverCallBack(NetParam param)
    {
        // Zero means success; any other value goes to the failure callback. A missing callback is
        // skipped without error.
        if (param.m_err_code == 0)
        {
            Hashtable ht = new Hashtable();
            ht.Add("net_param", param);
            if (param.m_suc_callback != null)
            {
                param.m_suc_callback(param);
            }
        }
        else
        {
            Hashtable ht = new Hashtable();
            ht.Add("net_param", param);
            if (param.m_fail_callback != null)
            {
                param.m_fail_callback(param);
            }
        }
    }

    private static void HandleUseItem(MdNetParam param)
    {
        int item_id = (int)param.m_params["key0"];
        long use_num = (long)param.m_params["key1"];
        Item item = ItemModel.GetItemById(item_id);
        int item_type = item.m_function_type;
        DescItem(item_id, 1);
    }
    // パラメータの数値を減らす処理
    private static void DescItem(int item_id, int num = 1)
    {
        JSONObject obj = DataManager.GetTable("svr_bag").m_data;
        // The stored count is read as a long, cast to int, and num is subtracted from it. For
        // example, a stored 5 with num 1 gives 4.
        num = (int)(obj["item_list"][item_id.ToString()].l) - num;
        JSONObject item_obj = obj["item_list"];
        item_obj.SetField(item_id.ToString(), new JSONObject((long)num));
        obj.SetField("item_list", item_obj);
        // The table is updated in DataManager first and saved to disk last, so the running game
        // and the JSON file on disk end with the same count.
        DataManager.SetTable("svr_bag", obj, null, null);
        DataManager.UpdateTable("svr_bag");
        SaveTableFile("svr_bag", obj);
    }

    // json ファイルを保存
    private static void SaveTableFile(string table_name, JSONObject data_json)
    {
        // Uses the same path as ExistTabelFile, so a saved table counts as existing on later
        // checks.
        string path = Util.GetProtocolPath() + table_name + ".json";
        if (data_json != null)
        {
            CFileUtil.SaveFile(path, data_json.ToString(true));
        }
        else
        {
            UnityEngine.Debug.LogError("SaveTableFile Error! " + table_name);
        }
    }

    // json ファイルがあるか
    private static bool ExistTabelFile(string table_name)
    {
        string path = Util.GetProtocolPath() + table_name + ".json";
        bool flag = System.IO.File.Exists(path);
        return flag;
    }
}
