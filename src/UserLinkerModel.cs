using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// User linker model.
/// </summary>
public class UserLinkerModel
{
	/// <summary>
	/// Last endpoint applied to the socket; NetworkChanged compares new table data against it to
	/// decide whether to reconnect.
	/// </summary>
	private static string s_old_host = string.Empty;
    private static int s_old_port = 0;
	/// <summary>
	/// Index into the link table of the backup server in use; 0 is the primary, so the first
	/// failover moves to entry 1.
	/// </summary>
	private static int s_cur_bak_idx = 0;

	public struct MetaUrlInfo
	{
		public string m_name;
		public string m_url;
		public string m_bak_url;
		public string m_md5;
		public int m_size;
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public static void Init()
	{
		s_old_host = string.Empty;
		s_old_port = 0;
		s_cur_bak_idx = 0;
		// LoadOver listens for link updates only after the first load, so the initial endpoint is
		// recorded before any change can be compared with it.
		MsgManager.AddListener(MsgHelper.Action("system", "load_over"), LoadOver);
	}

	/// <summary>
	/// LoadO the ver.
	/// </summary>
	/// <param name="map">Map.</param>
	public static void LoadOver(Hashtable map)
	{
		// Records the endpoint from loaded data as the baseline, so an unchanged link update later
		// does not force a reconnect.
		GetServerEndPoint(ref s_old_host, ref s_old_port);
		MsgManager.AddListener(MsgHelper.Action("data", "action_svr_user_link_update"), NetworkChanged);
	}

	//// <summary>
	/// Networks the changed.
	/// </summary>
	/// <param name="map">Map.</param>
	public static void NetworkChanged(Hashtable map)
	{
		string with_host = s_old_host;
		int with_port = s_old_port;
		GetServerEndPoint(ref with_host, ref with_port);
		// Only a real change of host or port resets the socket; identical updates, and an empty
		// list, which leaves the end point as it was, are ignored.
		if (with_host != s_old_host || with_port != s_old_port)
		{
			SocketNet.SetHost(with_host, with_port);
			SocketNet.needReconnect = true;
			string info = "----------------------------[Net Change]:" + with_host + ", " + with_port + ", ," + s_old_host + ", " + s_old_port;
			Debuger.Log(info);
			s_old_host = with_host;
			s_old_port = with_port;
			// A new server list restarts failover from the primary entry.
			s_cur_bak_idx = 0;
			UDPSender.sendMessageOnlyDeviceid(info);
		}
	}

	/// <summary>
	/// Gets the server end point.
	/// </summary>
	/// <param name="host">Host.</param>
	/// <param name="port">Port.</param>
	public static void GetServerEndPoint(ref string host, ref int port)
	{
		// Always takes entry 0 as the primary endpoint. If neither table exists, or its list is
		// empty, host and port are left as the caller passed them.
		DataTable link_dt = DataManager.GetTable("svr_user_link");
		// 加入data中缺少这个表, 则直接读OP表1
        if (link_dt == null)
        {
            link_dt = DataManager.GetTable("op_user_link");
        }
        if (link_dt == null)
        {
            return;
        }
        JSONObject link_json = link_dt.m_data;
		if (!JSONObject.IsValid(link_json) || link_json.list_count < 1)
		{
			return;
		}
		JSONObject svr_info = link_json[0];
        host = svr_info["ip"].str;
        port = svr_info["port"].n1;
	}

	/// <summary>
	/// Gets the bak server end point.
	/// </summary>
	/// <param name="host">Host.</param>
	/// <param name="port">Port.</param>
	public static void GetBakServerEndPoint(ref string host, ref int port)
	{
		DataTable link_dt = DataManager.GetTable("svr_user_link");
		// 加入data中缺少这个表, 则直接读OP表1
		if (link_dt == null)
		{
			link_dt = DataManager.GetTable("op_user_link");
		}
		if (link_dt == null)
		{
			return;
		}
		JSONObject link_json = link_dt.m_data;
		if (JSONObject.IsValid(link_json) && link_json.list_count >= 1)
		{
			// Round robin over the link list. With 3 entries and index 0, calls give 1, 2, 0, 1
			// and so on, so repeated failures also wrap back to the primary.
			s_cur_bak_idx = (s_cur_bak_idx + 1) % link_json.list_count;
			JSONObject svr_info = link_json[s_cur_bak_idx];
			host = svr_info["ip"].str;
            port = svr_info["port"].n1;
			string info = "----------------------------[Net Fail]:" + s_cur_bak_idx + ", " + host + ", " + port;
			Debuger.Log(info);
			UDPSender.sendMessageOnlyDeviceid(info);
		}
		else
		{
			// An empty or invalid list leaves host and port unchanged and is only reported.
			BuglyAgent.ReportException("Svr Error", "GetBakServerEndPoint Error", string.Empty);
		}
	}

	/// <summary>
	/// Gets the name of the meat url info by file.
	/// </summary>
	/// <returns>The meat url info by file name.</returns>
	public static MetaUrlInfo GetMetaUrlInfo()
	{
		MetaUrlInfo info = new MetaUrlInfo();

		DataTable viewer_dt = DataManager.GetTable("op_static_file");

		if (viewer_dt == null)
		{
			Debuger.LogError("Get Meta url info failed");
			// On a missing table, all fields stay at their defaults (null strings, size 0).
			return info;
		}

		info.m_name = viewer_dt.m_data["name"].str;
		// Both URLs end in name plus "_" plus the timestamp, for example "name_1700" under url and
		// under url_bak.
		info.m_url = viewer_dt.m_data["url"].str + "/" + info.m_name + "_" + viewer_dt.m_data["ts"].l; 
		info.m_bak_url = viewer_dt.m_data["url_bak"].str + "/" + info.m_name + "_" + viewer_dt.m_data["ts"].l;
		info.m_size = viewer_dt.m_data["size"].n1;
		info.m_md5 = viewer_dt.m_data["md5"].str;
		return info;
	}
}
