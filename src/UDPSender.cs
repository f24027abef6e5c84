/*
 * Fire-and-forget UDP logging: messages get device and session fields appended and are buffered
 * under a lock, and UDPSenderHelper's Update sends at most one per frame once Init's asynchronous
 * DNS lookup has created the client. m_is_sending keeps a single send in flight, and SendCallback
 * clears it when the send completes or fails.
 */
using UnityEngine;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;

public class UDPSender : MonoBehaviour
{
	private static string m_ip = "203.0.113.10";
	private static int m_port = 28001;
	private static IPEndPoint m_remoteEndPoint;
	private static UdpClient m_client;
	private static List<string> m_msg_list = new List<string>();
	private static bool m_is_sending = false;
	private static string m_did = Util.GetDeviceId();
	private static object m_msg_list_lock = new object();
    private static bool m_is_init_suc = false;

	public static void Init()
	{
        m_ip = "203.0.113.20";
		m_port = 28001;
		Debug.Log("[UDPSender]init, ip:"+ m_ip +", port:"+ m_port);
        IPAddress destination = null;
        // Resolution finishes in a callback; until it succeeds messages only accumulate, because
        // RealSendMessage waits for m_is_init_suc.
        Dns.BeginGetHostEntry(m_ip, new System.AsyncCallback((System.IAsyncResult result_addr) =>
        {
            try
            {
                IPHostEntry result = Dns.EndGetHostEntry(result_addr);
                foreach (var ipAddr in result.AddressList)
                {
                    // The first IPv4 or IPv6 address found is used, and the UdpClient is created
                    // for that address family.
                    if (ipAddr.AddressFamily == AddressFamily.InterNetwork || ipAddr.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        destination = ipAddr;
                        break;
                    }
                }
                Debug.Log("[UDPSender]host suc, ip:" + destination.ToString());

                if (destination != null)
                {
                    m_remoteEndPoint = new IPEndPoint(destination, m_port);
                    m_client = new UdpClient(destination.AddressFamily);
                    m_is_init_suc = true;
                }
            }
            catch (System.Exception e)
            {
                Debuger.Log("[Socket]udp get host:" + e.Message);
            }
        }), new object());

		m_is_sending = false;
		m_did = Util.GetDeviceId();
		Manager.GetManagerObj().AddComponent<UDPSenderHelper>();
	}
	
	/// <summary>
	/// Only appends to the buffer under the lock; the appended fields are read when the message is
	/// queued, not when it is sent.
	/// </summary>
	public static void sendMessage(string message)
	{
		message = message
				  +"|did="+ m_did
		          +"|ts="+ TimerManager.GameTime()
		          +"|uid="+ UserData.GetUserId()
		          +"|platform="+ Util.GetPlatform()
		          +"|advs="+ Const.CLIENT_AD_VERSION;

		lock(m_msg_list_lock)
		{
			m_msg_list.Add(message);
		}
	}
	
	public static void sendMessageOnlyDeviceid(string message)
	{
		message = message +"|did="+ m_did;

		lock(m_msg_list_lock)
		{
			m_msg_list.Add(message);
		}
	}

	public static void RealSendMessage()
	{
		// Returns while a send is in flight, so at most one datagram is outstanding and messages
		// leave in the order they were queued.
		if(m_msg_list.Count == 0 || m_is_sending || !m_is_init_suc) return;
		m_is_sending = true;
		string msg = string.Empty;
		lock(m_msg_list_lock)
		{
			msg = m_msg_list[0];
			m_msg_list.RemoveAt(0);
		}
		
		try
		{
			// An empty message clears the busy flag at once, since no send callback will follow.
			if(msg != string.Empty)
			{
				Debuger.Log("[UDPSender]sending:"+ msg);
				byte[] send_buffer = Encoding.UTF8.GetBytes(msg);
				m_client.BeginSend(send_buffer, send_buffer.Length, m_remoteEndPoint, new System.AsyncCallback(SendCallback), m_client);
			}
			else
			{
				m_is_sending = false;
			}
		}
		catch(System.Exception e)
		{
			Debuger.Log("[UDPSender]err:"+ e.Message.ToString());
			m_is_sending = false;
		}
	}
	
	/// <summary>
	/// May run off the main thread when the send finishes; both branches clear m_is_sending so the
	/// next frame can send the following message.
	/// </summary>
	private static void SendCallback(System.IAsyncResult ar)
	{
		try
		{
			UdpClient u = (UdpClient)ar.AsyncState;
			Debuger.Log("[UDPSender]number of bytes sent:"+ u.EndSend(ar));
			m_is_sending = false;
		}
		catch(System.Exception e)
		{
			Debuger.Log("[Socket]udp send call back, "+ e.Message);
			m_is_sending = false;
		}
	}
}

/// <summary>
/// Drains the buffer at one message per frame.
/// </summary>
public class UDPSenderHelper : MonoBehaviour
{
	private void Update()
	{
		UDPSender.RealSendMessage();
	}
}
