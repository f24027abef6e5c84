using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using client_netio_protocol;
using Pomelo.DotNetClient;

/// <summary>
/// One request to the server and, once answered, its outcome. Init fills the request; NetProtocol
/// sends it (SocketNet queues it by m_request_type) and NetProtoBase loads the reply's tables into
/// DataManager, sets m_err_code and calls m_suc_callback or m_fail_callback.
/// </summary>
public class NetParam
{
    public string m_host = string.Empty;
    public string m_command = string.Empty;
    /// <summary>
    /// The queue the request waits in (REQUEST_TYPE); one request per type is on its way at a time.
    /// </summary>
    public int m_request_type;
    /// <summary>
    /// May be dropped from its queue by a later request of the same type.
    /// </summary>
    public bool m_can_abandon;
    /// <summary>
    /// Drops every waiting request of its type when queued.
    /// </summary>
    public bool m_abandon_other;
    /// <summary>
    /// Drops the waiting requests of its type with the same command when queued.
    /// </summary>
    public bool m_abandon_by_commond;

    public Callback<NetParam> m_suc_callback;
    public Callback<NetParam> m_fail_callback;
    /// <summary>
    /// Called by SocketNet when the reply is in or the request timed out; NetProtoBase sets it.
    /// </summary>
    public Callback<NetParam> m_over_callback;
    /// <summary>
    /// Called when the request is dropped from its queue before being sent.
    /// </summary>
    public Callback<NetParam> m_abandon_callback;

    /// <summary>
    /// The request as text, as last sent (ToUrl).
    /// </summary>
    public string m_url = string.Empty;
    public bool m_sync;
    public bool m_is_time_out;
    public string m_error;
    /// <summary>
    /// The answer of a request sent over http (m_is_socket false).
    /// </summary>
    public WWW m_result;
    public int m_err_code;
    /// <summary>
    /// Seconds between sending and the reply, in real time.
    /// </summary>
    public float m_time_cost;
    public int m_seq_num;
    public int m_cur_page;
    public int m_per_page;
    public int m_retry_time;
    /// <summary>
    /// TimerManager.GameTime() when the request was queued; with m_time_out it gives the deadline.
    /// </summary>
    public long m_begin_time;
    /// <summary>
    /// Seconds of game time the reply may take.
    /// </summary>
    public float m_time_out = DEFAULT_TIME_OUT;
    /// <summary>
    /// 1 for the requests of the login (SetIsLogin), sent as "lg".
    /// </summary>
    public int m_is_login;
    public Hashtable m_params = new Hashtable();
    /// <summary>
    /// A negative value lets SocketNet pick the mask delay; otherwise the least time the request
    /// takes before its reply is handled.
    /// </summary>
    public float m_wait_time = -1f;
    public bool m_show_mask = true;
    public bool m_is_response_valid;
    public bool m_session_over;
    public bool m_receive_pkg_over;
    /// <summary>
    /// False holds the reply back until SocketNet sets it (see SocketNet.SyncRequest).
    /// </summary>
    public bool m_can_process_pkg = true;
    public List<ClientResponse> m_socket_response_list;
    public bool m_is_socket;
    /// <summary>
    /// The service the request goes to (NetProtoType), sent as the package type.
    /// </summary>
    public int m_service_type = (int)PackageType.CLIENT__COMMAND_REQ;
    public bool m_is_pb_data;
    public bool m_need_retry;
    /// <summary>
    /// The caller wrote local tables for this request (DataManager.GetLocalTable with this seq).
    /// </summary>
    public bool m_need_local_data;
    /// <summary>
    /// The local tables to clear once the request is over.
    /// </summary>
    public List<string> m_local_table;
    /// <summary>
    /// Time.realtimeSinceStartup when NetProtoBase sent the request.
    /// </summary>
    public float m_send_realtime;

    public const float DEFAULT_TIME_OUT = 15f;

    public NetParam()
    {
    }

    /// <summary>
    /// Sets the request up and gives it a new seq number.
    /// </summary>
    public void Init(string host, string command, int request_type, bool can_abandon, bool abandon_other, bool is_socket, bool abandon_by_command, bool local_data)
    {
        m_host = host;
        m_command = command;
        m_request_type = request_type;
        m_can_abandon = can_abandon;
        m_abandon_other = abandon_other;
        m_is_socket = is_socket;
        m_abandon_by_commond = abandon_by_command;
        m_need_local_data = local_data;
        m_seq_num = NetProtoBase.NewSeqNum(this);
    }

    /// <summary>
    /// A later value for the same key replaces the earlier one.
    /// </summary>
    public void AddParam(object key, object value)
    {
        m_params[key] = value;
    }

    public void SetIsLogin()
    {
        m_is_login = 1;
    }

    /// <summary>
    /// How often a timed-out async request is sent again.
    /// </summary>
    public void SetRetryTimes(int retry_times)
    {
        m_retry_time = retry_times;
        m_need_retry = retry_times > 0;
    }

    public void SetTimeOut(int time_out)
    {
        m_time_out = time_out;
    }

    public void SetCallBack(Callback<NetParam> suc_callback, Callback<NetParam> fail_callback)
    {
        m_suc_callback = suc_callback;
        m_fail_callback = fail_callback;
    }

    public void SetCleanLocalTableCallBack(List<string> local_table)
    {
        m_local_table = local_table;
    }

    /// <summary>
    /// The request as text: the host, then the command and the params as a query.
    /// </summary>
    public virtual string ToUrl()
    {
        StringBuilder builder = new StringBuilder(m_host);
        builder.Append(m_host.Contains("?") ? "&" : "?");
        builder.Append("command=");
        builder.Append(m_command);
        builder.Append("&reqno=");
        builder.Append(m_seq_num);
        foreach (DictionaryEntry pair in m_params)
        {
            builder.Append('&');
            builder.Append(pair.Key);
            builder.Append('=');
            builder.Append(WWW.EscapeURL(pair.Value.ToString()));
        }
        return builder.ToString();
    }
}
