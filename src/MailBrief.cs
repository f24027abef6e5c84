/// <summary>
/// One row of the main mail list: the head mail of a thread as MailModel parses it from
/// svr_mail_total_list, with the thread's unread and total counts.
/// </summary>
public struct MailBrief
{
    public long         m_id;                   // 邮件id (线程第一封)
    public long         m_time;                 // 发送时间
    public int          m_send_type;            // MAIL_SEND_TYPE
    public int          m_display_type;         // MAIL_DISPLAY_TYPE
    public PlayerId     m_player_id;            // 发送者/接收者
    public int          m_sender_kid;           // 发送者王国
    public int          m_receiver_kid;         // 接收者王国
    public Title        m_sender_main_title;
    public Title        m_receiver_main_title;
    public string       m_mail_title;           // 列表标题
    public string       m_mail_content;         // 列表简要内容
    public string       m_translate_title;
    public string       m_translate_content;
    public int          m_raw_language;
    public string       m_icon_name;
    public string       m_reward_icon_name;     // 第一项奖励的icon
    public bool         m_has_reward;           // 有未领取的奖励
    public bool         m_has_read;
    public bool         m_star;
    public int          m_unread_num;           // 线程未读数量
    public int          m_total_num;            // 线程邮件总数
}
