/*
 * Sends a log string to the server as parameter key0 of "operate_log" with a 15 second timeout,
 * and echoes it in the macOS editor.
 */
using UnityEngine;

public class LogUtil 
{
	public static void OperateLog(string log_content)
	{
		MdNetParam net_param = new MdNetParam(Const.s_server_url, "operate_log", 12, false, false, false, false, false);
		net_param.m_time_out = 15.0f;
		net_param.AddParam("key0", log_content);
		NetProtocol.AsyncRequest(net_param);

		if(Application.platform == RuntimePlatform.OSXEditor)
		{
			Debug.LogError(log_content);
		}
    }
}
