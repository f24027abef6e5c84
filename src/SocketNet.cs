/*
 * Static request layer over AsynchronousClient: callers queue NetParam requests per request type,
 * and the SocketNetHelper component added in Init drives each frame's cycle of sending, pulling
 * one received package, dispatching packages by service type and expiring timed-out sessions.
 * Sessions are keyed by sequence number in m_session_hash, and each NetParam carries two progress
 * flags: m_receive_pkg_over (a reply arrived or the request expired) and m_session_over (its
 * callback ran or it was ended). SyncRequest and RealCheckParam poll those flags and then set
 * m_can_process_pkg, which decides whether ProcessReceivePkg may consume the reply yet.
 * NetworkChanged records connection state and sets m_need_reconnect, and the helper answers that
 * flag by rerunning Connect at most once every three seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pomelo.DotNetClient;

public class SocketNet : MonoBehaviour 
{ 
	/// <summary>
	/// Creates the client and the helper that every later call relies on, then resets to CLOSED
	/// with no queued requests, sessions or buffered packages, so it must run before any other
	/// member.
	/// </summary>
	public static void Init(string host, int port)
	{
		m_host = host;
		m_port = port;
		m_async_client = AsynchronousClient.Instance();
		m_async_client.ClearAllPackage();
		m_async_client.Init(m_host, m_port, NetworkChanged);
		m_netHelper = Manager.GetManagerObj().AddComponent<SocketNetHelper>();
		
		m_net_state = NetWorkState.CLOSED;
		ClearRequest();
		m_session_hash.Clear();
		m_receive_pkg_list.Clear();
	}

    /// <summary>
    /// Only changes the endpoint that the next argument-less Connect uses; an open connection is
    /// left as it is.
    /// </summary>
    public static void SetHost(string host, int port)
    {
        m_host = host;
        m_port = port;
    }

    public static void GetHost(out string host, out int port)
    {
        host = m_host;
        port = m_port;
    }

	/// <summary>
	/// Coroutine with no yield return, so its whole body runs on the first step; the connection
	/// result arrives later through NetworkChanged.
	/// </summary>
	public static IEnumerator Connect(string host = "", int port = 0, bool show_mask = false)
	{
        Debug.LogError("[SocketNet.Connect] Trying to connect, state: " + m_net_state.ToString());
        // A connect already in progress is left alone, so repeated reconnect attempts from the
        // helper do not restart it.
        if (m_net_state == NetWorkState.CONNECTING)
        {
            Debuger.LogError("[Socket]No need connect, cur state is: " + m_net_state.ToString());
            yield break;
        }
        if (show_mask)
        {
            Hashtable ht = new Hashtable();
            ht.Add("status", 3);
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), ht);
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_mask_change"), null);
        }
		
		Debuger.Log("[SocketNet] connect!!");
		// Both host and port must be given to replace the stored endpoint; with the default
		// arguments the endpoint from Init, SetHost or the backup chosen in NetworkChanged is
		// used.
		if(host != string.Empty && port != 0)
		{
			m_host = host;
			m_port = port;
		}
		m_async_client.Init(m_host, m_port, NetworkChanged);
		
		Debuger.Log("[Socket]: start connect: "+ m_host +":"+ m_port);
		LogManager.CBLog(CB_LOG_TYPE.OTHER, "[Socket]: start connect: " + m_host + ":" + m_port, null, true, false);
		UDPSender.sendMessage("[Socket]: start connect: "+ m_host +":"+ m_port);

		// Open requests are ended as timed out before queues and sessions are wiped, so waiting
		// coroutines and callbacks see m_is_time_out instead of waiting for a reply that will not
		// come on the new connection.
		ForceTimeoutSyncRequest();
		ClearRequest();
		m_session_hash.Clear();
		m_receive_pkg_list.Clear();
		
		m_net_state = NetWorkState.CLOSED;
		
		m_async_client.Reconnect();

        if (show_mask)
        {
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
        }
	}

    /// <summary>
    /// NetworkChanged is called directly with CLOSED, which sets m_need_reconnect, so the helper
    /// starts a reconnect on a later frame unless needReconnect is cleared first.
    /// </summary>
    public static void Disconnect()
    {
        m_async_client.Disconnect();
        NetworkChanged(NetWorkState.CLOSED);
    }
	
	/// <summary>
	/// CONNECTING and CONNECTED clear the reconnect flag, while CLOSED, ERROR, DISCONNECTED and
	/// TIMEOUT set it; any other state leaves it unchanged. CONNECTED also asks SendRequest to
	/// broadcast a full data refresh on its next run.
	/// </summary>
	public static void NetworkChanged(NetWorkState state)
	{
		Debug.LogError("[Socket]State change:"+ state.ToString());
		m_net_state = state;
		if(state == NetWorkState.CONNECTING)
		{
			m_need_reconnect = false;
		}
		else if(state == NetWorkState.CONNECTED)
		{
			m_need_reconnect = false;
			
			m_need_sync_data = true;
		}
		else if(state == NetWorkState.CLOSED 
		        || state == NetWorkState.ERROR 
		        || state == NetWorkState.DISCONNECTED)
        {
			m_need_reconnect = true;
		}
		else if(state == NetWorkState.TIMEOUT)
		{
            m_need_reconnect = true;
		}
		
		if(m_need_reconnect)
		{
			// Whenever a reconnect is pending, the stored endpoint is swapped for the backup one,
			// so the next argument-less Connect goes there.
			UserLinkerModel.GetBakServerEndPoint(ref m_host, ref m_port);
		}
	}
	
	/// <summary>
	/// Queues the request and returns its sequence number without waiting; the caller learns the
	/// outcome through m_over_callback or by polling GetReceivePkgOver.
	/// </summary>
	public static int AsyncRequest(NetParam param)
	{
		AddRequest(param);
		
		// When the caller holds back processing, the helper waits for the reply and for
		// m_wait_time before releasing it to ProcessReceivePkg.
		if(!param.m_can_process_pkg)
		{
			m_netHelper.DelayCheckParam(param);
		}
		
		return param.m_seq_num;
	}
	
	/// <summary>
	/// Yields until the reply is received and processed. For m_sync requests processing is held
	/// back: a negative m_wait_time becomes 0.6 s and only times the mask, while a given
	/// non-negative one also makes the reply wait that long in total. Example: m_wait_time 1.0 and
	/// a reply after 0.3 s gives a further 0.7 s wait before SetCanProcesPkg.
	/// </summary>
	public static IEnumerator SyncRequest(NetParam param)
	{
		bool is_weak = false;
		if (param.m_sync)
		{
			param.m_can_process_pkg = false;
			if (param.m_wait_time < 0f)
			{
				param.m_wait_time = 0.6f;
			}
			else
			{
				is_weak = true;
			}
		}
		
		bool ret = AddRequest(param);
        if (!ret) yield break;
        
        bool has_broadcasted = false;
        float begin_time = Time.realtimeSinceStartup;
		while(!GetReceivePkgOver(param.m_seq_num))
		{
            float curr_time = Time.realtimeSinceStartup;
            // The mask change is broadcast once, only when m_show_mask is set and the reply has
            // taken at least m_wait_time; it is followed by one 0.5 s pause before per-frame
            // polling resumes.
            if (param.m_show_mask && !has_broadcasted && curr_time - begin_time >= param.m_wait_time && param.m_wait_time > 0f)
            {
                has_broadcasted = true;
                MsgManager.Broadcast(MsgHelper.Action("Mask", "action_mask_change"), null);
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
			    yield return null;
            }
		}

		param.m_time_cost = Time.realtimeSinceStartup - begin_time;
		if (is_weak && param.m_wait_time > param.m_time_cost)
		{
			yield return new WaitForSeconds(param.m_wait_time - param.m_time_cost);
		}

        SetCanProcesPkg(param.m_seq_num);

		// After releasing the reply, waits for ProcessReceivePkg to run the callback; a session
		// that has disappeared also counts as finished.
		while(!GetSessionOver(param.m_seq_num))
		{
			yield return null;
		}
	}
	
	private static void HandleReload()
	{
		m_async_client.Disconnect();
	}
	
	/// <summary>
	/// Before enqueueing, the type's queue sheds earlier requests: all of them with
	/// m_abandon_other, those matching the command with m_abandon_by_commond, otherwise the ones
	/// the queue marks abandonable. Shed requests, and this one if the queue refuses it, lose their
	/// session and get m_abandon_callback.
	/// </summary>
	private static bool AddRequest(NetParam param)
	{   
		int type = param.m_request_type;
		// ProcessTimeout later compares this start time plus m_time_out against
		// TimerManager.GameTime().
		param.m_begin_time = TimerManager.GameTime();
		List<NetParam> clear_list = new List<NetParam>();
		
		// 添加一个request
		if(m_type_to_queue_hash.ContainsKey(type))
		{
			if(param.m_abandon_other)
			{
				clear_list = m_type_to_queue_hash[type].ClearAllRequest();
			}
			else if(param.m_abandon_by_commond)
			{
				clear_list = m_type_to_queue_hash[type].ClearAbandonRequestByCommand(param.m_command);
			}
			else
			{
				clear_list = m_type_to_queue_hash[type].ClearCanAbandonRequest();
			}
			
			bool flag = m_type_to_queue_hash[type].AddRequest(param);
			if(flag)
			{
				SetSession(param);
			}
			else
			{
				clear_list.Add(param);
			}
		}
		else
		{
			// The first request of a type creates its queue, so nothing needs abandoning.
			NetQueue queue = new NetQueue();
			queue.AddRequest(param);
			m_type_to_queue_hash.Add(type, queue);
			SetSession(param);
		}
		
		// 请求被抛弃了，会话状态应该改成结束
		for(int i=0; i<clear_list.Count; ++i)
		{
			// Removing the session makes GetReceivePkgOver and GetSessionOver report true, so a
			// SyncRequest waiting on an abandoned request finishes.
			if(m_session_hash.ContainsKey(clear_list[i].m_seq_num))
			{
				m_session_hash.Remove(clear_list[i].m_seq_num);
			}
			
			if(clear_list[i].m_abandon_callback != null)
			{
				clear_list[i].m_abandon_callback(clear_list[i]);
			}
		}
		
		return true;
	}

	/// <summary>
	/// An unknown sequence number counts as over, because sessions are removed once processed,
	/// abandoned, timed out or cleared.
	/// </summary>
	private static bool GetSessionOver(int seq_no)
	{
        if (!m_session_hash.ContainsKey(seq_no))
        {
            return true;
        }
        if (m_session_hash[seq_no].m_session_over)
        {
            return true;
        }

		return false;
	}
	
	/// <summary>
	/// Same missing-session rule as GetSessionOver, so waiters stop once a session has been
	/// dropped.
	/// </summary>
	public static bool GetReceivePkgOver(int seq_no)
	{
        if (!m_session_hash.ContainsKey(seq_no))
        {
            return true;
        }
        if (m_session_hash[seq_no].m_receive_pkg_over)
        {
            return true;
        }
		
		return false;
    }

    private static void SetReceivePkgOver(int seq_no)
    {
        if (m_session_hash.ContainsKey(seq_no))
        {
            m_session_hash[seq_no].m_receive_pkg_over = true;
        }
	}
    
    public static void SetCanProcesPkg(int seq_no)
    {
        if (m_session_hash.ContainsKey(seq_no))
        {
            m_session_hash[seq_no].m_can_process_pkg = true;
        }
    }

	/// <summary>
	/// Packages whose sequence number has no session default to processable and are dispatched at
	/// once.
	/// </summary>
	private static bool GetCanProcessPkg(int seq_no)
	{
        if (m_session_hash.ContainsKey(seq_no))
        {
            return m_session_hash[seq_no].m_can_process_pkg;
        }
        return true;
	}

	/// <summary>
	/// The queues stay registered in m_type_to_queue_hash after Uninit; only the sessions are
	/// removed here.
	/// </summary>
	private static void ClearRequest()
	{
		foreach(KeyValuePair<int, NetQueue> tmp in m_type_to_queue_hash)
		{
			tmp.Value.Uninit();
		}
		m_session_hash.Clear();
	}

	/// <summary>
	/// A reused sequence number replaces the earlier session, since Dictionary.Add throws on a
	/// duplicate key.
	/// </summary>
	private static int SetSession(NetParam param)
	{
		if(m_session_hash.ContainsKey(param.m_seq_num))
		{
			m_session_hash.Remove(param.m_seq_num);
		}
		
		m_session_hash.Add(param.m_seq_num, param);
		
		return 0;
	}
	
	/// <summary>
	/// Signals the type's queue once a request has ended; SendRequest only takes from queues whose
	/// CanRequest is true.
	/// </summary>
	private static void SetCanRequest(NetParam param)
	{
		int type = param.m_request_type;
		if(m_type_to_queue_hash.ContainsKey(type))
		{
			m_type_to_queue_hash[type].SetCanRequest();
		}
	}

	/// <summary>
	/// Takes at most one request per type on each call and hands it to the client's send buffer.
	/// </summary>
	public static void SendRequest()
	{
		foreach(KeyValuePair<int, NetQueue> tmp in m_type_to_queue_hash)
		{
			if(!tmp.Value.CanRequest()) continue;
			
			// 取出tmp, 压入要发送请求的队列
			NetParam param = tmp.Value.GetRequest();
			m_async_client.AddSendPackage(param);
			Debuger.Log("[Socket]send request type:"+ tmp.Key +", cmd:"+ param.m_command);
		}
		
		// The refresh requested by CONNECTED is broadcast only after login; the flag is cleared
		// either way, so a connect before login triggers no refresh later.
		if(m_need_sync_data)
		{
            if (DataManager.LoginOver)
            {
                Hashtable ht = new Hashtable();
                ht.Add("is_all", true);
                MsgManager.Broadcast(MsgHelper.Action("socket", "action_data_need_refresh"), ht);
            }

          	m_need_sync_data = false;
		}
	}

	/// <summary>
	/// Moves at most one package per frame into m_receive_pkg_list and marks the session of its
	/// first response's sequence number as received.
	/// </summary>
	public static void ReceivePkg()
	{
		Package pkg = m_async_client.PopReceivePackage(-1);
		if(pkg != null)
		{
			m_receive_pkg_list.Add(pkg);
			SetReceivePkgOver((int)pkg.m_response_list[0].seq);
		}
	}
	
	/// <summary>
	/// Walks the buffered packages in order: a handled package is removed and i stays, while one
	/// whose session is still held back is skipped and kept, so later packages can overtake it.
	/// Only the first response's seq and service_type decide the routing.
	/// </summary>
	public static void ProcessReceivePkg()
	{
	    Hashtable ht;
		for(int i=0; i < m_receive_pkg_list.Count;)
		{
			Package pkg = m_receive_pkg_list[i];
			if(pkg.m_response_list != null && GetCanProcessPkg((int)pkg.m_response_list[0].seq))
			{
                    // For these service types the reply completes its session: responses are
                    // attached to the NetParam, the callback runs, the type queue is released and
                    // the session ends. A reply whose session is already gone, after a timeout or
                    // abandon, is dropped with no callback.
                    if (pkg.m_response_list[0].service_type == 2004
                         ||  // 通用同步请求
                        pkg.m_response_list[0].service_type == 2013 ||
                        pkg.m_response_list[0].service_type == 34078 ||
                        pkg.m_response_list[0].service_type == 34061 ||
                        pkg.m_response_list[0].service_type == 34080)
                    {
                        if (m_session_hash.ContainsKey((int)pkg.m_response_list[0].seq))
                        {
                            NetParam param = m_session_hash[(int)pkg.m_response_list[0].seq];
                            param.m_socket_response_list = pkg.m_response_list;
                            if(param.m_over_callback != null)
                            {
                                param.m_over_callback(param);
                            }
                            
                            SetCanRequest(param);
                            
                            param.m_session_over = true;
                            m_session_hash.Remove((int)pkg.m_response_list[0].seq);
                        }
                    }
                    else if(pkg.m_response_list[0].service_type == 2008) // PUSH数据
                    {
                        // While a guide is running, pushes are removed below without being
                        // broadcast, not deferred.
                        if (!GuideModel.IsGuideing())
                        {
                            ht = new Hashtable();
                            ht.Add("pkg", pkg);
                            MsgManager.Broadcast(MsgHelper.Action("data",
                                "push_data"), ht);
                        }
                    }
                    else if (pkg.m_response_list[0].service_type == 2015)
                    {
                        ht = new Hashtable();
                        ht.Add("is_all", true);
                        MsgManager.Broadcast(MsgHelper.Action("socket",
                            "action_data_need_refresh"), ht);
                    }
                    else if (pkg.m_response_list[0].service_type == 2014)
                    {
                        ht = new Hashtable();
                        ht.Add("is_all", false);
                        MsgManager.Broadcast(MsgHelper.Action("socket",
                            "action_data_need_refresh"), ht);
                    }
                    //讨论组列表
                    else if (pkg.m_response_list[0].service_type == 2020)
                    {
                        ht = new Hashtable();
                        MsgManager.Broadcast(MsgHelper.Action("user", "action_group_list_need_update"), ht);
                    }
                    //好友列表
                    else if (pkg.m_response_list[0].service_type == 2021)
                    {
                        ht = new Hashtable();
                        MsgManager.Broadcast(MsgHelper.Action("user", "action_friend_list_need_update"), ht);
                    }
                    //邀请好友列表
                    else if (pkg.m_response_list[0].service_type == 2022)
                    {
                        ht = new Hashtable();
                        MsgManager.Broadcast(MsgHelper.Action("user", "action_invite_list_need_update"), ht);
                    }
                    else if (pkg.m_response_list[0].service_type == 2023)
                    {
                        ht = new Hashtable();
                        MsgManager.Broadcast(MsgHelper.Action("socket", "action_event_data_need_refresh"), ht);
                    }

					// A callback may have cleared the list, as Connect and Init do, in which case
					// the loop stops.
					if (m_receive_pkg_list.Count > i)
					{
						m_receive_pkg_list.RemoveAt(i);
					}
					else
					{
						break;
					}
			}
			else
			{
				++i;
			}
		}
	}
	
	/// <summary>
	/// Read by the helper each frame; setting it false drops the pending reconnect.
	/// </summary>
	public static bool needReconnect
	{
		get{return m_need_reconnect;}
		set{m_need_reconnect = value;}
	}
	
	/// <summary>
	/// Ends every open session as timed out before a reconnect: all get m_is_time_out, the
	/// callback, the queue release and m_session_over, and only non-sync ones are also marked
	/// received. Nothing is removed from m_session_hash here; Connect clears it right after.
	/// </summary>
	private static void ForceTimeoutSyncRequest()
	{
		m_delete_seq_list.Clear();
        
        foreach(KeyValuePair<int, NetParam> tmp in m_session_hash)
		{   
			NetParam param = tmp.Value;
			if (param.m_sync)
			{
				param.m_is_time_out = true;
				if(param.m_over_callback != null)
				{
					param.m_over_callback(param);
				}
				
				SetCanRequest(param);
				param.m_session_over = true;

				Debuger.LogError("[Socket]Force Time out before reconnect, "+ param.m_command +" request timeout, now reconnect socket, seq:"+ param.m_seq_num);
			}
			else
			{
				m_delete_seq_list.Add(param);
			}
		}

		for(int i=0; i<m_delete_seq_list.Count; ++i)
		{
			NetParam param = m_delete_seq_list[i];
			param.m_is_time_out = true;
			if(param.m_over_callback != null)
			{
				param.m_over_callback(param);
			}

			SetCanRequest(param);
			param.m_session_over = true;
			param.m_receive_pkg_over = true;
			
			Debuger.LogError("[Socket]Force Time out before reconnect, "+ param.m_command +" request timeout, now reconnect socket, seq:"+ param.m_seq_num);
		}
	}
	
	/// <summary>
	/// Expired sessions are collected first and removed afterwards, since a Dictionary cannot
	/// change while being enumerated. Example: m_begin_time 1000 with m_time_out 5000 expires once
	/// GameTime passes 6000, in TimerManager's units.
	/// </summary>
	public static void ProcessTimeout()
	{
		// 清除会话列表里超时的请求,seq_no是列表里的请求序列号
		m_delete_seq_list.Clear();
		bool need_reconnect = false;
		foreach(KeyValuePair<int, NetParam> tmp in m_session_hash)
		{	
			NetParam param = tmp.Value;
			long exp_time = param.m_begin_time + (long)param.m_time_out;
			if(exp_time < TimerManager.GameTime())
			{
				m_delete_seq_list.Add(param);
				Debuger.LogError("[Socket]"+ param.m_command +" request timeout, now reconnect socket, seq:"+ param.m_seq_num);
				need_reconnect = true;
			}
		}
		
		for(int i=0; i<m_delete_seq_list.Count; ++i)
		{
			NetParam param = m_delete_seq_list[i];
			param.m_is_time_out = true;
			m_async_client.PopReceivePackage(param.m_seq_num);
			
			if(param.m_over_callback != null)
			{
				param.m_over_callback(param);
			}
			
			SetCanRequest(param);
			param.m_receive_pkg_over = true;
			param.m_session_over = true;
			m_session_hash.Remove(m_delete_seq_list[i].m_seq_num);
			
		}
		
		// Only ever sets the flag, so a reconnect requested by NetworkChanged survives a frame
		// with no timeouts.
		if(need_reconnect)
		{
			m_need_reconnect = need_reconnect;
		}
	}

    /// <summary>
    /// One queue per m_request_type value, created on first use.
    /// </summary>
    private static Dictionary<int, NetQueue> m_type_to_queue_hash = new Dictionary<int, NetQueue>();
	/// <summary>
	/// Live sessions by m_seq_num; entries leave when processed, abandoned, timed out or cleared.
	/// </summary>
	private static Dictionary<int, NetParam> m_session_hash = new Dictionary<int, NetParam>();
	/// <summary>
	/// Packages pulled from the client but not yet dispatched, including held-back replies.
	/// </summary>
	private static List<Package> m_receive_pkg_list = new List<Package>();
	private static NetWorkState m_net_state = NetWorkState.CLOSED;
	public static bool m_need_reconnect = false;
	public static bool m_need_sync_data = false;
	private static string m_host = string.Empty;
	private static int m_port = 9090;
	private static AsynchronousClient m_async_client = null;
	public static SocketNetHelper m_netHelper = null;
	/// <summary>
	/// Scratch list reused by ForceTimeoutSyncRequest and ProcessTimeout.
	/// </summary>
	private static List<NetParam> m_delete_seq_list = new List<NetParam>();
}

/// <summary>
/// Per-frame driver: because receiving and processing follow sending in Update, a reply can be
/// dispatched in the frame it arrives, and timeouts are checked after processing so a reply that
/// just arrived ends its session before it can expire.
/// </summary>
public class SocketNetHelper : MonoBehaviour
{
	private float m_last_reconnect_time;
	private void Update()
	{
		SocketNet.SendRequest();
		SocketNet.ReceivePkg();
		SocketNet.ProcessReceivePkg();
		SocketNet.ProcessTimeout();
		// Reconnects start at most once per three seconds of real time; stopping by name first
		// keeps two reconnect coroutines from overlapping.
		if(SocketNet.needReconnect
		   && Time.realtimeSinceStartup - m_last_reconnect_time > 3f)
		{
            Debug.LogError("[SocketNetHelper] reconnect!!");
			m_last_reconnect_time = Time.realtimeSinceStartup;
			StopCoroutine("RealReconnect");
			StartCoroutine("RealReconnect");
		}
	}
	
	private System.Collections.IEnumerator RealReconnect()
	{
        Debug.LogError("[RealReconnect]");
        yield return StartCoroutine(SocketNet.Connect());
	}

    public void DelayCheckParam(NetParam param)
    {
        StartCoroutine("RealCheckParam", param);
    }

    /// <summary>
    /// Holds a reply back until it has arrived and m_wait_time seconds have passed since this check
    /// began. With m_wait_time 0.5 and a reply after 0.2 s it waits 0.3 s more; a reply after 0.8 s
    /// is released at once.
    /// </summary>
    private System.Collections.IEnumerator RealCheckParam(NetParam param)
    {
        float begin_time = Time.realtimeSinceStartup;
        while (!SocketNet.GetReceivePkgOver(param.m_seq_num))
        {
            yield return null;
        }
        
        param.m_time_cost = Time.realtimeSinceStartup - begin_time;
        if (param.m_time_cost < param.m_wait_time)
        {
            yield return new WaitForSeconds(param.m_wait_time - param.m_time_cost);
        }

        SocketNet.SetCanProcesPkg(param.m_seq_num);
    }
}
