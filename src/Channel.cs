/// <summary>
/// Holds the client-side state of one chat channel, covering its identity, visibility, newest
/// message, read progress and translation status, as public fields that other code reads and writes
/// directly. The only value it computes is the unread count, derived from two sequence numbers.
/// </summary>
public class Channel
{
    //频道 ID
    public string m_channel_id;

    //频道类型
    public int m_channel_type;

    //频道名称
    public string m_channel_name;

    //是否为收藏频道
    public bool m_is_favor;

    //图标名称
    public string m_icon_name;

    //频道人数
    public int m_member_num;

    //频道是否显示
    public bool m_is_channel_show;

    //创建时间
    public long m_create_time;

    //删除时间
    public long m_del_time;

    //频道已读信息
    public long m_read_seq;

    //频道未读数
    public int m_unread_num;

    //频道未读数(临时计算量的)
    public int m_unread_num_tmp;

    //最近一条消息发送者Uid
    public int m_newest_msg_uid;

    //最近一条消息发送者的昵称
    public string m_newest_msg_uname;

    //最近一条消息类型
    public int m_newest_msg_type;

    //最近一条消息的内容
    public string m_newest_msg_content;

    //最近一条消息的发送时间
    public long m_newest_msg_tick_time;

    //最近一条消息的频道内序列号
    public long m_newest_msg_seq;

    //是否为私聊
    public bool m_is_whisper;

    //私聊目标对象名称
    public string m_whisper_target_name;

    //翻译源语言ID
    public int m_origin_lang_id;

    //翻译目的语言ID
    public int m_target_lang_id;

    //翻译后的内容
    public string m_translate_content;

    //是否已经被翻译
    public bool m_is_translated;

    //是否是不一致或者是无效的数据
    public bool m_is_data_inc_error;

    //是否为新的自动添加的频道
    public bool m_is_new_channel;

    /// <summary>
    /// Every string starts empty and every number and flag starts at zero or false, except
    /// m_target_lang_id, which starts at -1. A fresh channel therefore has no read progress and no
    /// unread messages.
    /// </summary>
    public Channel()
    {
        m_channel_id = string.Empty;
        m_channel_type = 0;
        m_channel_name = string.Empty;
        m_icon_name = string.Empty;
        m_member_num = 0;
        m_is_channel_show = false;
        m_is_favor = false;
        m_create_time = 0L;
        m_del_time = 0L;
        m_read_seq = 0L;

        m_unread_num = 0;
        m_unread_num_tmp = 0;
        m_newest_msg_uid = 0;
        m_newest_msg_uname = string.Empty;
        m_newest_msg_type = 0;
        m_newest_msg_content = string.Empty;
        m_newest_msg_tick_time = 0L;
        m_newest_msg_seq = 0L;


        m_is_whisper = false;
        m_whisper_target_name = string.Empty;
        m_origin_lang_id = 0;
        m_target_lang_id = -1;
        m_translate_content = string.Empty;
        m_is_translated = false;
        m_is_data_inc_error = false;

        m_is_new_channel = false;

    }

    //重新计算未读数量
    public int UpdateUnreadNum()
    {
        // The unread count is the gap between the newest in-channel sequence number and the last
        // read one: newest 120 with read 100 gives 20. The result is stored in m_unread_num as
        // well as returned, and m_unread_num_tmp is left untouched.
        m_unread_num = (int)(m_newest_msg_seq - m_read_seq);

        // A read sequence ahead of the newest one, such as read 130 against newest 120, would give
        // -10, so the count is clamped to zero.
        if (m_unread_num < 0)
        {
            m_unread_num = 0;
        }

        return m_unread_num;
    }

    public string ToString()
    {
        // Builds a debug dump with one field per line, covering only some of the fields; the
        // whisper, translation and newest-sender fields are left out.
        return "m_channel_id: " + m_channel_id
             + "\n m_channel_type: " + m_channel_type
             + "\n m_channel_name: " + m_channel_name
             + "\n m_newest_msg_content: " + m_newest_msg_content
             + "\n m_member_num: " + m_member_num
             + "\n m_is_channel_show: " + m_is_channel_show
             + "\n m_is_favor: " + m_is_favor
             + "\n m_create_time: " + m_create_time
             + "\n m_del_time: " + m_del_time
             + "\n m_newest_msg_type: " + m_newest_msg_type
             + "\n m_newest_msg_tick_time: " + m_newest_msg_tick_time
             + "\n m_newest_msg_seq: " + m_newest_msg_seq
             + "\n m_unread_num: " + m_unread_num
             + "\n m_read_seq: " + m_read_seq
             + "\n m_is_data_inc_error: " + m_is_data_inc_error
             ;
    }
}
