using System.Collections.Generic;

/// <summary>
/// Second level mail list: the mails of one thread (a player conversation, one display type, or
/// one encourage mail), page by page as the server sends them.
/// </summary>
public struct DetailMailList
{
	public List<MailDetail>		m_mail_detail_list;                       // 邮件列表
	public int					m_mail_sum;                               // 线程邮件总数
	public int					m_unread_num;                             // 未读邮件数量
	public int					m_cur_page;                               // 当前页码
	public string				m_title_name;                             // 2级列表标题
	public long					m_update_time;                            // 最后更新时间 (0: 未拉取)

	/// <summary>
	/// new DetailMailList() gives an empty list that can be read at once (MailModel scans a thread
	/// that is not cached as an empty one); default(DetailMailList) leaves the list null.
	/// </summary>
	public DetailMailList()
	{
		Init();
	}

	public void Init()
	{
		m_mail_detail_list = new List<MailDetail> ();
		m_mail_sum = 0;
		m_unread_num = 0;
		m_cur_page = 0;
		m_title_name = string.Empty;
		m_update_time = 0;
	}

	public void Clear()
	{
		m_mail_detail_list.Clear();
		m_mail_sum = 0;
		m_unread_num = 0;
		m_cur_page = 0;
		m_update_time = 0;
	}
}
