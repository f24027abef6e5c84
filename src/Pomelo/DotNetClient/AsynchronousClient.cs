using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using client_netio_protocol;

namespace Pomelo.DotNetClient
{
    /// <summary>
    /// The TCP client behind SocketNet (framing in PackageProtocol.cs). One background thread per
    /// connection connects and then reads packages; SocketNet's helper polls from the main thread
    /// every frame (AddSendPackage, PopReceivePackage), and that poll also writes the queued
    /// packages and hands the network state changes to the callback, so the callback and every
    /// package reach SocketNet on the main thread.
    /// </summary>
    public class AsynchronousClient
    {
        /// <summary>Seconds between two heartbeats while connected.</summary>
        public const float HEARTBEAT_INTERVAL = 10f;
        /// <summary>Milliseconds a connect may take before it counts as TIMEOUT.</summary>
        public const int CONNECT_TIMEOUT = 10000;

        private static AsynchronousClient s_instance = null;

        private string m_host = string.Empty;
        private int m_port = 0;
        private Action<NetWorkState> m_state_callback = null;

        private readonly object m_lock = new object();
        private Socket m_socket = null;
        /// <summary>
        /// Raised by every Reconnect and Disconnect; a thread of an older connection posts nothing.
        /// </summary>
        private int m_generation = 0;
        private bool m_connected = false;
        private List<Package> m_receive_list = new List<Package>();
        private Queue<NetWorkState> m_state_queue = new Queue<NetWorkState>();
        private Queue<byte[]> m_send_queue = new Queue<byte[]>();
        private Stopwatch m_heartbeat_watch = new Stopwatch();

        public static AsynchronousClient Instance()
        {
            if (s_instance == null)
            {
                s_instance = new AsynchronousClient();
            }
            return s_instance;
        }

        /// <summary>
        /// Sets the endpoint and the state callback used by the next Reconnect.
        /// </summary>
        public void Init(string host, int port, Action<NetWorkState> state_callback)
        {
            m_host = host;
            m_port = port;
            m_state_callback = state_callback;
        }

        /// <summary>
        /// Closes the current connection and starts a new one to the endpoint given to Init.
        /// CONNECTING is reported at once; CONNECTED, TIMEOUT or ERROR follow from the poll.
        /// </summary>
        public void Reconnect()
        {
            int generation;
            lock (m_lock)
            {
                CloseSocket();
                m_send_queue.Clear();
                m_state_queue.Clear();
                generation = m_generation;
            }
            if (m_state_callback != null)
            {
                m_state_callback(NetWorkState.CONNECTING);
            }

            string host = m_host;
            int port = m_port;
            Thread thread = new Thread(delegate () { Run(host, port, generation); });
            thread.IsBackground = true;
            thread.Name = "AsynchronousClient";
            thread.Start();
        }

        /// <summary>
        /// Closes the connection; the caller reports the state change itself.
        /// </summary>
        public void Disconnect()
        {
            lock (m_lock)
            {
                CloseSocket();
                m_send_queue.Clear();
                m_state_queue.Clear();
            }
        }

        /// <summary>
        /// Drops every package waiting to be written or to be taken.
        /// </summary>
        public void ClearAllPackage()
        {
            lock (m_lock)
            {
                m_send_queue.Clear();
                m_receive_list.Clear();
            }
        }

        /// <summary>
        /// Queues the request of param; it is written at once when connected, else once the
        /// connection is up.
        /// </summary>
        public void AddSendPackage(NetParam param)
        {
            param.m_url = param.ToUrl();
            ClientRequest request = NewRequest(param.m_service_type, param.m_seq_num);
            request.req_url = Encoding.UTF8.GetBytes(param.m_url);
            request.cmd = param.m_command;
            lock (m_lock)
            {
                m_send_queue.Enqueue(PackageProtocol.encode(request));
            }
            Poll();
        }

        /// <summary>
        /// With seq_num -1 takes the oldest package; with a seq number drops the packages that
        /// answer that request and returns the last of them. Null when there is none.
        /// </summary>
        public Package PopReceivePackage(int seq_num)
        {
            Poll();
            Package pkg = null;
            lock (m_lock)
            {
                if (seq_num == -1)
                {
                    if (m_receive_list.Count > 0)
                    {
                        pkg = m_receive_list[0];
                        m_receive_list.RemoveAt(0);
                    }
                }
                else
                {
                    for (int i = m_receive_list.Count - 1; i >= 0; i--)
                    {
                        if ((int)m_receive_list[i].m_response_list[0].seq == seq_num)
                        {
                            if (pkg == null)
                            {
                                pkg = m_receive_list[i];
                            }
                            m_receive_list.RemoveAt(i);
                        }
                    }
                }
            }
            return pkg;
        }

        /// <summary>
        /// Main thread: reports the queued state changes, writes the queued packages and sends the
        /// heartbeat when it is due.
        /// </summary>
        private void Poll()
        {
            while (true)
            {
                NetWorkState state;
                lock (m_lock)
                {
                    if (m_state_queue.Count == 0)
                    {
                        break;
                    }
                    state = m_state_queue.Dequeue();
                }
                if (m_state_callback != null)
                {
                    m_state_callback(state);
                }
            }

            lock (m_lock)
            {
                if (!m_connected)
                {
                    return;
                }
                if (m_heartbeat_watch.Elapsed.TotalSeconds >= HEARTBEAT_INTERVAL)
                {
                    m_send_queue.Enqueue(PackageProtocol.encode(NewRequest((int)PackageType.CLIENT__HEARTBEAT_REQ, 0)));
                }
                try
                {
                    while (m_send_queue.Count > 0)
                    {
                        byte[] bytes = m_send_queue.Peek();
                        m_socket.Send(bytes, 0, bytes.Length, SocketFlags.None);
                        m_send_queue.Dequeue();
                        m_heartbeat_watch.Restart();
                    }
                }
                catch (Exception ex)
                {
                    UnityEngine.Debug.LogError("[AsynchronousClient] send failed: " + ex.Message);
                    CloseSocket();
                    m_state_queue.Enqueue(NetWorkState.ERROR);
                }
            }
        }

        private ClientRequest NewRequest(int service_type, int seq_num)
        {
            ClientRequest request = new ClientRequest();
            request.service_type = service_type;
            request.seq = (uint)seq_num;
            request.time = (uint)TimerManager.GameTime();
            request.uid = (uint)UserData.GetUserId();
            request.sid = UserData.GetServerId();
            request.aid = UserData.GetAllianceId();
            return request;
        }

        /// <summary>
        /// Background thread: connects, then reads one package after another (header, then body)
        /// until the connection ends or a newer one replaces it.
        /// </summary>
        private void Run(string host, int port, int generation)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.NoDelay = true;
            try
            {
                if (!socket.ConnectAsync(host, port).Wait(CONNECT_TIMEOUT))
                {
                    socket.Close();
                    Post(generation, NetWorkState.TIMEOUT);
                    return;
                }
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError("[AsynchronousClient] connect " + host + ":" + port + " failed: " + ex.Message);
                socket.Close();
                Post(generation, NetWorkState.ERROR);
                return;
            }

            lock (m_lock)
            {
                if (generation != m_generation)
                {
                    socket.Close();
                    return;
                }
                m_socket = socket;
                m_connected = true;
                m_heartbeat_watch.Restart();
                m_state_queue.Enqueue(NetWorkState.CONNECTED);
            }

            byte[] header = new byte[PackageProtocol.HEADER_LENGTH];
            SessionState session_state = SessionState.RECIEVING_HEAD;
            PackageType type = PackageType.CLIENT__INVALID;
            int body_length = 0;
            try
            {
                while (true)
                {
                    if (session_state == SessionState.RECIEVING_HEAD)
                    {
                        if (!ReadFully(socket, header, header.Length))
                        {
                            break;
                        }
                        if (!PackageProtocol.decodeHeader(header, out type, out body_length))
                        {
                            throw new System.IO.InvalidDataException("bad package header");
                        }
                        session_state = SessionState.RECIEVING_BODY;
                    }
                    else
                    {
                        byte[] body = new byte[body_length];
                        if (!ReadFully(socket, body, body_length))
                        {
                            break;
                        }
                        session_state = SessionState.RECIEVING_HEAD;
                        Package pkg = PackageProtocol.decodeBody(type, body);
                        if (type == PackageType.CLIENT__HEARTBEAT_RSP || pkg.m_response_list.Count == 0)
                        {
                            continue;
                        }
                        lock (m_lock)
                        {
                            if (generation != m_generation)
                            {
                                return;
                            }
                            m_receive_list.Add(pkg);
                        }
                    }
                }
                Lost(generation, NetWorkState.DISCONNECTED);
            }
            catch (Exception ex)
            {
                // A socket closed by Reconnect or Disconnect ends its read with an error too; only
                // the current connection's failure counts.
                if (Lost(generation, NetWorkState.ERROR))
                {
                    UnityEngine.Debug.LogError("[AsynchronousClient] receive failed: " + ex.Message);
                }
            }
        }

        private static bool ReadFully(Socket socket, byte[] buffer, int length)
        {
            int offset = 0;
            while (offset < length)
            {
                int read = socket.Receive(buffer, offset, length - offset, SocketFlags.None);
                if (read <= 0)
                {
                    return false;
                }
                offset += read;
            }
            return true;
        }

        private void Post(int generation, NetWorkState state)
        {
            lock (m_lock)
            {
                if (generation == m_generation)
                {
                    m_state_queue.Enqueue(state);
                }
            }
        }

        /// <summary>
        /// The connection of this generation ended without being asked to; false when a newer
        /// connection has replaced it.
        /// </summary>
        private bool Lost(int generation, NetWorkState state)
        {
            lock (m_lock)
            {
                if (generation != m_generation)
                {
                    return false;
                }
                CloseSocket();
                m_state_queue.Enqueue(state);
                return true;
            }
        }

        /// <summary>
        /// Caller holds m_lock. Ends the current generation.
        /// </summary>
        private void CloseSocket()
        {
            m_generation++;
            m_connected = false;
            if (m_socket != null)
            {
                try
                {
                    m_socket.Close();
                }
                catch (Exception)
                {
                }
                m_socket = null;
            }
        }
    }
}
