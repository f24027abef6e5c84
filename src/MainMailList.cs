using System.Collections.Generic;

/// <summary>
/// Main mail list, only include the mail brief (one per thread), page by page as the server sends
/// them.
/// </summary>
public struct MainMailList
{
	public List<MailBrief>		m_mail_brief_list;                        // 邮件列表
	public int					m_mail_sum;                               // 全部邮件总数
	public int					m_unread_num;                             // 未读邮件数量
	public int					m_cur_page;                               // 当前页码
	public string				m_title_name;                             // 标题
	public long					m_update_time;                            // 最后更新时间

	public void Init()
	{
		m_mail_brief_list = new List<MailBrief> ();
		m_mail_sum = 0;
		m_unread_num = 0;
		m_cur_page = 0;
		m_title_name = string.Empty;
		m_update_time = 0;
	}

	public void Clear()
	{
		// Clear requires Init to have run first; on a default struct the list is null.
		m_mail_brief_list.Clear();
		m_mail_sum = 0;
		m_unread_num = 0;
		m_cur_page = 0;
		m_title_name = string.Empty;
		m_update_time = 0;
	}
}
