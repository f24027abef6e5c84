using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sends a NetParam (over the socket, or over http when m_is_socket is false) and ends it: the
/// reply's tables go into DataManager, the error code is recorded by seq number, the system
/// listeners hear of success or failure and the param's callbacks run.
/// </summary>
public class NetProtoBase
{
    public const int ERROR_NONE = (int)ERR_CODE.SUCCESS;
    public const int NET_ERROR = (int)ERR_CODE.NET_ERROR;

    /// <summary>
    /// "system:" actions broadcast with the param ("net_param") when a request fails or succeeds.
    /// </summary>
    public static string m_sync_err_action = "action_request_err";
    public static string m_sync_suc_action = "action_sync_request_suc";

    private static int s_seq_num = 0;
    /// <summary>
    /// The params by seq number, from Init until their error code is read or their callbacks ran.
    /// </summary>
    private static Dictionary<int, NetParam> s_param_hash = new Dictionary<int, NetParam>();
    private static int s_last_net_cost = 0;
    private static NetProtocolHelper s_net_protocol_helper = null;

    /// <summary>
    /// Runs the coroutines of the requests.
    /// </summary>
    public static NetProtocolHelper netProtocolHelper
    {
        get
        {
            if (s_net_protocol_helper == null)
            {
                s_net_protocol_helper = Manager.GetManagerObj().AddComponent<NetProtocolHelper>();
            }
            return s_net_protocol_helper;
        }
    }

    public static int NewSeqNum(NetParam param)
    {
        if (s_param_hash.ContainsKey(param.m_seq_num) && s_param_hash[param.m_seq_num] == param)
        {
            s_param_hash.Remove(param.m_seq_num);
        }
        ++s_seq_num;
        s_param_hash[s_seq_num] = param;
        return s_seq_num;
    }

    /// <summary>
    /// Sends the request and returns its seq number; the callbacks run when it is over.
    /// </summary>
    public static int AsyncRequest(NetParam param)
    {
        param.m_sync = false;
        BeginRequest(param);
        if (param.m_is_socket)
        {
            return SocketNet.AsyncRequest(param);
        }
        netProtocolHelper.StartCoroutine(HttpRequest(param));
        return param.m_seq_num;
    }

    /// <summary>
    /// Sends the request and ends when it is over; close_mask closes the mask that NetProtocol
    /// opened for it.
    /// </summary>
    public static IEnumerator SyncRequest(NetParam param, bool close_mask)
    {
        param.m_sync = true;
        BeginRequest(param);
        if (param.m_is_socket)
        {
            yield return netProtocolHelper.StartCoroutine(SocketNet.SyncRequest(param));
            // A request that SocketNet dropped from its queue (abandoned) never met its over
            // callback; it ends as failed.
            if (!param.m_session_over)
            {
                param.m_error = "abandoned";
                param.m_err_code = NET_ERROR;
            }
        }
        else
        {
            yield return netProtocolHelper.StartCoroutine(HttpRequest(param));
        }

        if (close_mask && param.m_show_mask)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
        }
    }

    /// <summary>
    /// 0 while the request waits for its reply, 1 once the reply is in.
    /// </summary>
    public static float GetProgress(int seq_num)
    {
        NetParam param;
        if (!s_param_hash.TryGetValue(seq_num, out param))
        {
            return 1f;
        }
        if (param.m_result != null)
        {
            return param.m_result.isDone ? 1f : 0f;
        }
        return (param.m_receive_pkg_over || param.m_session_over) ? 1f : 0f;
    }

    /// <summary>
    /// The error code of the request; clear forgets it afterwards.
    /// </summary>
    public static int GetErrCode(NetParam param, bool clear)
    {
        int err_code = param.m_err_code;
        if (clear && s_param_hash.ContainsKey(param.m_seq_num) && s_param_hash[param.m_seq_num] == param)
        {
            s_param_hash.Remove(param.m_seq_num);
        }
        return err_code;
    }

    /// <summary>
    /// Records the error code of the request with this seq number (for a request answered without
    /// the server, such as those of the guide).
    /// </summary>
    public static void SetErrCode(int seq_num, int err_code)
    {
        NetParam param;
        if (s_param_hash.TryGetValue(seq_num, out param))
        {
            param.m_err_code = err_code;
        }
    }

    /// <summary>
    /// Milliseconds the last answered request took.
    /// </summary>
    public static int GetLastNetCost()
    {
        return s_last_net_cost;
    }

    private static void BeginRequest(NetParam param)
    {
        if (!s_param_hash.ContainsKey(param.m_seq_num))
        {
            s_param_hash.Add(param.m_seq_num, param);
        }
        param.m_err_code = ERROR_NONE;
        param.m_error = null;
        param.m_is_time_out = false;
        param.m_is_response_valid = false;
        param.m_session_over = false;
        param.m_receive_pkg_over = false;
        param.m_socket_response_list = null;
        param.m_result = null;
        param.m_time_cost = 0f;
        param.m_send_realtime = Time.realtimeSinceStartup;
        param.m_over_callback = OnRequestOver;
    }

    private static IEnumerator HttpRequest(NetParam param)
    {
        param.m_url = param.ToUrl();
        param.m_begin_time = TimerManager.GameTime();
        WWW www = new WWW(param.m_url);
        param.m_result = www;
        while (!www.isDone)
        {
            if (Time.realtimeSinceStartup - param.m_send_realtime > param.m_time_out)
            {
                param.m_is_time_out = true;
                break;
            }
            yield return null;
        }
        param.m_receive_pkg_over = true;
        OnRequestOver(param);
        param.m_session_over = true;
    }

    /// <summary>
    /// The over callback of every request: loads the reply, records the outcome and calls back.
    /// </summary>
    private static void OnRequestOver(NetParam param)
    {
        if (param.m_time_cost <= 0f)
        {
            param.m_time_cost = Time.realtimeSinceStartup - param.m_send_realtime;
        }

        int err_code;
        if (param.m_is_time_out)
        {
            // An async request with retries left goes out again instead of failing.
            if (!param.m_sync && param.m_need_retry && param.m_retry_time > 0)
            {
                param.m_retry_time--;
                netProtocolHelper.StartCoroutine(Resend(param));
                return;
            }
            param.m_error = "time out";
            err_code = NET_ERROR;
        }
        else if (param.m_is_socket)
        {
            if (param.m_socket_response_list == null || param.m_socket_response_list.Count == 0)
            {
                err_code = NET_ERROR;
            }
            else
            {
                s_last_net_cost = (int)(param.m_time_cost * 1000f);
                err_code = DataManager.LoadDataSocket(param);
            }
        }
        else if (!string.IsNullOrEmpty(param.m_result.error))
        {
            param.m_error = param.m_result.error;
            err_code = NET_ERROR;
        }
        else
        {
            s_last_net_cost = (int)(param.m_time_cost * 1000f);
            err_code = DataManager.LoadData(param);
        }

        param.m_err_code = err_code;
        param.m_is_response_valid = err_code == ERROR_NONE;

        if (param.m_local_table != null)
        {
            if (err_code == ERROR_NONE)
            {
                DataManager.ClearLocalTable(param);
            }
            else if (param.m_need_local_data)
            {
                DataManager.ClearLocalTableTotalList(param);
            }
        }

        if (err_code == ERROR_NONE)
        {
            if (param.m_suc_callback != null)
            {
                param.m_suc_callback(param);
            }
            else
            {
                Hashtable ht = new Hashtable();
                ht.Add("net_param", param);
                MsgManager.Broadcast(MsgHelper.Action("system", m_sync_suc_action), ht);
            }
        }
        else
        {
            Debuger.LogError("[NetProtoBase] " + param.m_command + " failed, seq:" + param.m_seq_num + ", err:" + err_code);
            if (param.m_fail_callback != null)
            {
                param.m_fail_callback(param);
            }
            else
            {
                Hashtable ht = new Hashtable();
                ht.Add("net_param", param);
                ht.Add("err_code", err_code);
                MsgManager.Broadcast(MsgHelper.Action("system", m_sync_err_action), ht);
            }
        }

        // An async request is forgotten here; a sync one when its caller reads the error code.
        if (!param.m_sync && s_param_hash.ContainsKey(param.m_seq_num) && s_param_hash[param.m_seq_num] == param)
        {
            s_param_hash.Remove(param.m_seq_num);
        }
    }

    /// <summary>
    /// Sends a timed-out request again once SocketNet has closed its session.
    /// </summary>
    private static IEnumerator Resend(NetParam param)
    {
        yield return null;
        AsyncRequest(param);
    }
}

/// <summary>
/// The component that runs NetProtoBase's coroutines.
/// </summary>
public class NetProtocolHelper : MonoBehaviour
{
}
