/*
 * Mail to send: a send type, recipient user names, an alliance name and content.
 */
using System.Collections.Generic;
public struct SendMail
{

	public int m_send_type;
	public List<string> m_user_list;
	public string m_alliance_name;
	public string m_content;

}
