/*
 * Tracks in-flight asynchronous network requests so the window and button that sent each one can
 * be reset and told the result. AsyncRequest records a SeqType under the request's sequence number
 * and routes every NetParam callback to ReceiveCallBack. ReceiveCallBack removes the entry and
 * broadcasts the button reset, then the caller's success or failure message, then a system-wide
 * result message. AsyReceiveHelper, attached by Init, calls ProcessReqTimeOut on every Update to
 * fail requests that have waited too long. m_waiting_dic is the state all of these share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Per-request context. Being a struct, it is copied on every read from m_waiting_dic, so changes
/// to a copy are not seen in the dictionary. Its Hashtable and Transform fields are references and
/// stay shared between copies.
/// </summary>
public struct SeqType
{
    /// <summary>
    /// The tabs of the quest window (QuestCtl's "status"): the empire quests, and the time quests
    /// by their server type (ETIMEQUESTTYPE, QuestModel.GetTimeQuest).
    /// </summary>
    public const int NORMAL_QUEST = (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_BEGIN;
    public const int TIME_QUEST_DAILY = (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_DAILY;
    public const int TIME_QUEST_ALLIANCE = (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_ALLIANCE;
    public const int TIME_QUEST_VIP = (int)ETIMEQUESTTYPE.EN_TIME_QUEST_TYPE_VIP;

    public string m_window_name;                    //通知窗口名
    public BUTTON_TYPE m_type;                      //按钮type
    public Transform m_btn;                         //按钮trans
    public int m_return_code;                       //错误码
    public string m_suc_callback;                   //成功回调
    public string m_fail_callback;                  //失败回调
    public Hashtable m_suc_callback_param;          //成功回调的额外参数
    public Hashtable m_fail_callback_param;         //失败回调的额外参数
    public long m_begin_time;                       //开始时间
    public NetParam m_param;

    /// <summary>
    /// Sets empty callback names and empty parameter tables, so AsyncRequest only replaces them
    /// when the caller supplies values.
    /// </summary>
    public void Init()
    {
        m_suc_callback = string.Empty;
        m_fail_callback = string.Empty;
        m_suc_callback_param = new Hashtable();
        m_fail_callback_param = new Hashtable();
    }
}

public class NetParamCtlModel : MonoBehaviour
{
    /// <summary>
    /// seq_num, seq_data
    /// </summary>
    static Dictionary<int, SeqType> m_waiting_dic = new Dictionary<int, SeqType>();


    public static AsyReceiveHelper m_netHelper;

    /// <summary>
    /// Replaces the waiting table, dropping any pending entries, and adds an AsyReceiveHelper to
    /// the manager object. Each call adds another helper, and each helper runs the timeout check.
    /// </summary>
    public static void Init()
    {
        m_waiting_dic = new Dictionary<int, SeqType>();
        m_netHelper = Manager.GetManagerObj().AddComponent<AsyReceiveHelper>(); ;
    }

    public static void ReceiveCallBack(NetParam param)
    {
        int seq_num = param.m_seq_num;
        // A sequence number that is not waiting is ignored, for example a late reply after a
        // timeout has already handled it.
        if (m_waiting_dic.ContainsKey(seq_num))
        {
            SeqType seq = m_waiting_dic[seq_num];

            int return_code = param.m_err_code;
            // This sets the code on a local copy of the struct. That copy, carrying the code, is
            // what goes into result_table under "type".
            seq.m_return_code = return_code;

            Hashtable result_table = new Hashtable();
            result_table.Add("type", seq);

            //恢复btn和去掉加载动画
            m_waiting_dic.Remove(seq_num);

            // The entry was removed before these broadcasts, so handlers that call IsWaitingForReq
            // for this button type already see it as free.
            MsgManager.Broadcast(MsgHelper.Action(Const.ASY_REQ_PREFIX + seq.m_window_name,"action_reset_btn"), result_table);

            // The caller's message is broadcast with its own parameter table. When no callback
            // name was given, the message name is just Const.ASY_REQ_PREFIX.
            if (return_code == NetProtoBase.ERROR_NONE)
            {
                MsgManager.Broadcast(Const.ASY_REQ_PREFIX + seq.m_suc_callback, seq.m_suc_callback_param);
            }
            else
            {
                MsgManager.Broadcast(Const.ASY_REQ_PREFIX + seq.m_fail_callback, seq.m_fail_callback_param);
            }


            // After the caller-specific messages, the error code is recorded with NetProtoBase and
            // a system message follows. The error action carries the code as well as the param;
            // the success action carries only the param.
            NetProtoBase.SetErrCode(param.m_seq_num, return_code);
            if (return_code != NetProtoBase.ERROR_NONE)
            {
                Hashtable ht = new Hashtable();
                ht.Add("net_param", param);
                ht.Add("err_code", return_code);
                MsgManager.Broadcast(MsgHelper.Action("system", NetProtoBase.m_sync_err_action), ht);
            }
            else
            {
                Hashtable ht = new Hashtable();
                ht.Add("net_param", param);
                MsgManager.Broadcast(MsgHelper.Action("system", NetProtoBase.m_sync_suc_action), ht);
            }
        }
    }

    /// <summary>
    /// A sequence number already present is overwritten, so there is at most one entry per number.
    /// </summary>
    public static void AddWaitReq(int seq_num, SeqType type)
    {
        if (m_waiting_dic.ContainsKey(seq_num))
        {
            m_waiting_dic.Remove(seq_num);
        }
        m_waiting_dic.Add(seq_num, type);
    }

    /// <summary>
    /// Linear scan that returns true if any pending request came from a button of this type.
    /// </summary>
    public static bool IsWaitingForReq(BUTTON_TYPE type)
    {
        foreach (KeyValuePair<int, SeqType> pair in m_waiting_dic)
        {
            if (pair.Value.m_type == type)
                return true;
        }
        return false;
    }

    /// <summary>
    /// 异步请求
    /// </summary>
    /// <param name="net_param">net_param</param>
    /// <param name="window_name">发出请求的窗口名字</param>
    /// <param name="btn_type">发出请求的按钮type</param>
    /// <param name="btn">发出请求的按钮trans</param>
    public static void AsyncRequest(NetParam net_param, string window_name, BUTTON_TYPE btn_type, Transform btn,
        string suc_callback = "", Hashtable suc_param = null, string fail_callback = "", Hashtable fail_param = null)
    {
        SeqType seq;
        seq = new SeqType();
        seq.Init();
        seq.m_window_name = window_name;
        seq.m_type = btn_type;
        seq.m_btn = btn;
        seq.m_suc_callback = suc_callback;
        seq.m_begin_time = TimerManager.GameTime();
        if (suc_param != null)
        {
            seq.m_suc_callback_param = suc_param;
        }
        seq.m_fail_callback = fail_callback;
        if (fail_param != null)
        {
            seq.m_fail_callback_param = fail_param;
        }
        // Success, failure and abandon all go through ReceiveCallBack, so each of them clears the
        // entry and resets the button.
        net_param.m_suc_callback = ReceiveCallBack;
        net_param.m_fail_callback = ReceiveCallBack;
        net_param.m_abandon_callback = ReceiveCallBack;
        net_param.m_can_process_pkg = false;
        seq.m_param = net_param;
        // The entry is registered before NetProtocol.AsyncRequest is called, so even a reply
        // delivered during that call finds it.
        AddWaitReq(net_param.m_seq_num, seq);
        NetProtocol.AsyncRequest(net_param);
    }


    /// <summary>
    /// When type compares unequal to 0, only that button's loading object is destroyed and removed.
    /// Otherwise every object is destroyed and the dictionary is cleared after the loop, since
    /// removing entries while enumerating would throw.
    /// </summary>
    public static void CleanLoadAnim(Dictionary<BUTTON_TYPE, GameObject> m_load_list, BUTTON_TYPE type = BUTTON_TYPE.NONE)
    {
        if (type != 0)
        {
            if (m_load_list.ContainsKey(type))
            {
                if (m_load_list[type] != null)
                {
                    GameObject.DestroyImmediate(m_load_list[type]);
                }
                m_load_list.Remove(type);
            }
        }
        else
        {
            foreach (KeyValuePair<BUTTON_TYPE, GameObject> pair in m_load_list)
            {
                if (pair.Value != null)
                {
                    GameObject.DestroyImmediate(pair.Value);
                }
            }
            m_load_list.Clear();
        }
    }

    #region check time out
    /// <summary>
    /// Reused on every call and cleared at the start of each one.
    /// </summary>
    static List<SeqType> time_out_list = new List<SeqType>();

    public static void ProcessReqTimeOut()
    {
        time_out_list.Clear();
        foreach (KeyValuePair<int, SeqType> pair in m_waiting_dic)
        {
            SeqType sqt = pair.Value;
            NetParam task = sqt.m_param;
            // The deadline is the start time plus the request's m_time_out plus 5. Starting at
            // 1000 with m_time_out 10 gives 1015, so the request times out once the game time
            // exceeds 1015.
            long max_delay = sqt.m_begin_time + (long)task.m_time_out + 5;
            if (max_delay < TimerManager.GameTime())
            {
                time_out_list.Add(sqt);
            }
        }
        // Timed-out entries are collected first because the fail callback, ReceiveCallBack,
        // removes them from m_waiting_dic, which must not change during the foreach above. Setting
        // NET_ERROR sends ReceiveCallBack down its failure path.
        for (int i = 0; i < time_out_list.Count; i++)
        {
            NetParam task = time_out_list[i].m_param;
            task.m_err_code = NetProtoBase.NET_ERROR;
            if (task.m_fail_callback != null)
            {
                task.m_fail_callback(task);
            }
        }
    }
    #endregion
}

public class AsyReceiveHelper : MonoBehaviour
{
    /// <summary>
    /// Runs the timeout check once per frame.
    /// </summary>
    private void Update()
    {
        NetParamCtlModel.ProcessReqTimeOut();

    }
}
