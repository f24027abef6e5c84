/*
 * Builds request parameters and URLs for the network layer on top of NetParam. The constructor
 * picks a service type and socket use from the host, then hands everything to Init. ToUrl
 * assembles the host, optional path-style router segments, a '?' and the prefix, then the query
 * made by AddBaseParam, AddBasesParam, AddAndroidParam and the request's own params. It encrypts
 * that query only when both the global switch and the per-request flag allow it. Both string
 * builders are static, so all instances share them.
 */
using UnityEngine;
using System.Text;
using System.Collections;

/// <summary>
/// Per-function NetParam handling.
/// </summary>
public class MdNetParam:NetParam
{
	/// <summary>
	/// Request types (the queue, NetParam.m_request_type) of the rally war's requests: they go in
	/// the base queue of the player's own actions, so a success refreshes the action tables that
	/// the rally lists are read from.
	/// </summary>
	public const int OnResult_void = NetPath.NET_SEND_LATER;
	public const int Result_Rally_War_Detail = NetPath.NET_SEND_LATER;
	public const int Result_Rally_War_History = NetPath.NET_SEND_LATER;
	/// <summary>
	/// The queue of the rank pages: a number no other request uses, so a rank page waits only
	/// behind another rank page and its answer refreshes no other table.
	/// </summary>
	public const int Result_Rank = 2;

	/// <summary>
	/// Sent as the rtype query field by AddBaseParam.
	/// </summary>
	public int refresh_type;
	private static StringBuilder m_url_builder=new StringBuilder(Const.GET_PARAM_LENGTH);
	private static StringBuilder m_encry_builder=new StringBuilder(Const.GET_PARAM_LENGTH);

	/// <summary>
	/// 是否需要加密
	/// </summary>
	private bool m_need_encryp = true;

	/// <summary>
	/// The prefix of encryption.
	/// </summary>
	private string m_encryp_prefix="request";

	public MdNetParam(
		string host,
		string command, 
		int request_type = 0,
		bool can_abandon = false,
		bool abandon_other = false,
		bool is_socket = false,
		bool abandon_other_by_command = false,
		bool local_data = false)
	{
		// Every host matched here forces is_socket to true; a host matching none keeps the
		// caller's value and whatever m_service_type already holds.
		if (host == Const.s_server_url) 
		{
			is_socket = true;

			// On the main server only these commands get a service type here, and login_get and
			// operate_log only while the user id is 0.
			if(command == "guide_finish")
			{
				m_service_type = (int)NetProtoType.NETPROTO_SERVERURL;
			}
			else if(UserData.GetUserId() == 0 && command == "login_get")
			{
				m_service_type = (int)NetProtoType.NETPROTO_SERVERURL;
			}
			else if(UserData.GetUserId() == 0 && command == "operate_log")
			{
				m_service_type = (int)NetProtoType.NETPROTO_SERVERURL;
			}
		} 
		else if (host == Const.m_rank_url) 
		{
			is_socket = true;
			m_service_type = (int)NetProtoType.NETPROTO_RANKURL;
		} 
		else if (host == Const.s_chat_url) 
		{
			is_socket = true;
			m_service_type = (int)NetProtoType.NETPROTO_CHAT;
		}
		else if (host == Const.s_static_url) 
		{
			// Only the static data host also sets m_is_pb_data.
			m_is_pb_data = true;
			m_service_type = (int)NetProtoType.NETPROTO_POPDATAURL;
			is_socket = true;
		}
		else if(host == Const.s_iap_url)
		{
			is_socket = true;
		}
		else if (host == Const.s_account_url) { 
			m_service_type = (int)NetProtoType.NETPROTO_ACCOUNT_URL;
			is_socket = true;
		}


		// Init receives is_socket as changed above, not the caller's argument.
		Init(host,command,request_type, can_abandon, abandon_other , is_socket, abandon_other_by_command, local_data);
	}


	public void AddRouterParam(StringBuilder builder)
	{
		// Segments are joined with '/' in path style, e.g.
		// platform=android/vs=1.2/sid=10001/cmd=getdata (values illustrative).
		builder.Append("platform=");
		builder.Append(Util.GetPlatform());	// eg. android ; 词典需要根据该平台请求
		
		builder.Append("/vs=");
		builder.Append(Const.CLIENT_VERSION.ToString("0.0#")); // eg. 1.0 ; 词典需要根据该版本请求

		builder.Append("/sid=");
		if(UserData.GetServerId() == -1){//当开启维护模式时，登陆前是-1，所以做下保护，取内存的sid
			builder.Append(MaintainModel.m_cur_sid);	
		}
		else{
			builder.Append(UserData.GetServerId());		// 根据该ID取正确的多语言
		}

		builder.Append("/cmd=");
		builder.Append(m_command);
	}



	public void AddBaseParam(StringBuilder builder)
	{
		// reqno and sn both carry m_seq_num, and lrct is always 10; the shared fields from
		// AddBasesParam sit between rtype and command.
		builder.Append("lrct=");
		builder.Append(10);
		builder.Append("&reqno=");
		builder.Append(m_seq_num);
		builder.Append("&lg=");
		builder.Append(m_is_login);
		builder.Append("&sn=");
		builder.Append(m_seq_num);
		builder.Append("&pg=");
		builder.Append(m_cur_page);
		builder.Append("&pp=");
		builder.Append(m_per_page);
		builder.Append("&rtype=");
		builder.Append(refresh_type);
		AddBasesParam(builder);
		builder.Append("&command=");
		builder.Append(m_command);
	}

	/// <summary>
	/// Static, so it can be used without an instance; every value is appended unescaped and in a
	/// fixed order, ending with the screen and hardware figures.
	/// </summary>
	public static void AddBasesParam(StringBuilder builder)
	{
		builder.Append("&time=");
		builder.Append(TimerManager.GameTime());
		builder.Append("&vs=");
		builder.Append(Const.CLIENT_VERSION.ToString("0.0#"));
		builder.Append("&sy="); // 保持不变
		builder.Append(Util.GetOS());
		builder.Append("&dt="); // based on the device type
		builder.Append(Util.GetDevice());
		builder.Append("&did=");
		builder.Append("00000000-0000-0000-0000-000000000000");
		builder.Append("&pid=");
		builder.Append(Const.APP_ID);
		builder.Append("&idfa=");
		builder.Append(Util.GetAdvertiseId());
		builder.Append("&sid=");        // eg. "10001"
		if(UserData.GetServerId() == -1){//当开启维护模式时，登陆前是-1，所以做下保护，取内存的sid
			builder.Append(MaintainModel.m_cur_sid);	
		}
		else{
			builder.Append(UserData.GetServerId());
		}
		builder.Append("&ksid=");          // eg. "10002"
		builder.Append(UserData.GetKindomId());	// 服务器分区ID
		builder.Append("&uid=");
		builder.Append(UserData.GetUserId());   //玩家ID
		// gid is present only when Const.WITH_GAME_CENTER is set.
		if (Const.WITH_GAME_CENTER) {
			builder.Append ("&gid=");
			builder.Append (CGameCenter.GetLocalUser ());  //游戏中心id
		}
		builder.Append("&rid=");
		builder.Append(AccountUtil.AccountRid); // rid
		builder.Append("&cidx=");
		builder.Append("0");
		builder.Append("&aid=");
		builder.Append(UserData.GetAllianceId());  // 联盟ID
		builder.Append("&lang=");
		builder.Append(ConfigUtil.GetIntField(ConfigType.LANGUAGE));
		builder.Append("&npc=");
		builder.Append("0");
		builder.Append("&sbox=");
		builder.Append(0);
		builder.Append("&reqcost=");
		builder.Append(NetProtoBase.GetLastNetCost());

		builder.Append("&platform=");
		builder.Append(Util.GetPlatform());
		builder.Append("&loadtime=" + StatModel.GetLoadTotalTime());
		builder.Append("&syslang=" + Application.systemLanguage.ToString());
		builder.Append("&ad_version=" + Const.CLIENT_AD_VERSION);
		builder.Append("&android_id=" + Util.GetAndroidId());
		builder.Append ("&opendid=" + Util.GetOpenDid());
		builder.Append ("&kochava_did=" + KochavaUtil.GetKochavaDid ());
		builder.Append ("&meta_ver=" + OpData.MetaVersion);

		// Appended on every platform, not only Android.
		AddAndroidParam (builder);
	}

	private static void AddAndroidParam(StringBuilder builder)
	{
		// Height comes before width: a height of 1080 and width of 1920, with 2048 MB graphics
		// memory, 8 cores, 4096 MB RAM and 2000 MHz, gives 1080x1920_2048_8_4096_2000.
		builder.Append ("&android_params=");
		builder.Append (Screen.currentResolution.height+"");
		builder.Append ("x" + Screen.currentResolution.width);
		builder.Append ("_" + SystemInfo.graphicsMemorySize );
		builder.Append ("_" + SystemInfo.processorCount );
		builder.Append ("_" + SystemInfo.systemMemorySize );
		builder.Append ("_" + SystemInfo.processorFrequency );
	}

	/// <summary>
	/// false sends the query in plain text even when Const.WITH_ENCRYPT is on.
	/// </summary>
	public void SetNeedEncryp(bool need_encryp){
		m_need_encryp = need_encryp;
	}

	/// <summary>
	/// Sets the encryption prefix. 
	/// </summary>
	/// <param name="prefix">Prefix.</param>
	public void SetEncrypPrefix(string prefix)
	{
		// An empty or null prefix drops the 'prefix=' part, so the query follows the '?' directly.
		m_encryp_prefix = prefix;
	}
	
	public override string ToUrl()
	{
		// An empty host is logged and yields an empty string, with neither builder touched.
		if (m_host == string.Empty) 
		{
			Debuger.LogError(  "[MdNetParam error]: host empty." );
			return string.Empty;
		}
		// Setting Length to 0 empties the shared builder for reuse; the result is copied out by
		// ToString at the end, so one ToUrl must finish before the next starts.
		m_url_builder.Length = 0;
		m_url_builder.Append(m_host);
		if (m_host.Contains (Const.s_route_flag)) {
			AddRouterParam (m_url_builder);
		}
		// Checking the last character avoids a doubled '?' when the host already ends with one;
		// after router segments it normally does not.
		if (m_url_builder [m_url_builder.Length - 1] != '?') {
			m_url_builder.Append('?');
		}
		if(!string.IsNullOrEmpty(m_encryp_prefix)){
			m_url_builder.Append(m_encryp_prefix);
			m_url_builder.Append('=');
		}
		m_encry_builder.Length=0;
		AddBaseParam (m_encry_builder);
		foreach (DictionaryEntry pair in m_params) 
		{
			if(m_command=="super_throne_dub_title"){
				Debug.Log("");
			}
			m_encry_builder.Append('&');
			m_encry_builder.Append(pair.Key);
			m_encry_builder.Append('=');
			m_encry_builder.Append(WWW.EscapeURL(pair.Value.ToString()));
		}
		// Only the query part is encrypted; host, router segments and prefix stay readable.
		if (Const.WITH_ENCRYPT && m_need_encryp) 
		{
			// 加密
			string str=m_encry_builder.ToString();
			Debuger.LogWarning(  "[MdNetParam ToUrl]:"+m_command );
			string encrypted_result=string.Empty;//存儲密文
			ExternalLib.EncryptUrl(str, ref encrypted_result);//爲了js平台用兩個引數
			m_url_builder.Append(encrypted_result);
		} 
		else 
		{
			m_url_builder.Append(m_encry_builder);
		}
		string rt = m_url_builder.ToString ();
		return rt;
	}
}
