/*
 * Holds one mail as plain fields with no behavior: ids and time, sender and receiver details, the
 * raw and translated text, the read, star and reward flags, the jump data, and the fields used
 * only by event mails.
 */
using System.Collections.Generic;

/// <summary>
/// One mail of a mail thread, as MailModel parses it from the thread's entries.
/// </summary>
public struct MailDetail
{
    /// <summary>
    /// The id of no mail.
    /// </summary>
    public const long INVALID_MAIL_ID = -1;

    /// <summary>
    /// A default MailDetail has m_id 0, not INVALID_MAIL_ID, so a value meaning no mail must set it
    /// explicitly.
    /// </summary>
    public long m_id;
    public long m_time;
    public int m_send_type;
    public PlayerId m_player_id;
    public long m_receiver_aid;
    public int m_doc_id;
    public int m_display_type;
    public string m_sender_al_nickname;
    public int m_sender_avatar;
    public int m_receiver_avatar;
    public string m_from;
    public string m_to;
    public string m_receiver_al_nickname;
    public int m_sender_kid;
    public int m_receiver_kid;
    public Title m_sender_main_title;
    public Title m_receiver_main_title;
    public string m_title;
    public string m_content;
    public string m_translate_title;
    public string m_translate_content;
    public int m_raw_language;
    public string m_icon_name;
    public bool m_star;
    public bool m_has_read;
    public bool m_has_reward;
    public bool m_has_collect_reward;
    /// <summary>
    /// A copy of the struct shares this list with the original, and a default value holds null
    /// here.
    /// </summary>
    public List<Reward> m_reward_list;
    public bool m_is_available;
    public bool m_is_pick_type;
    public int m_gift_id;
    public bool m_has_al_info;
    public AllianceInfo m_alliance_info;
    public bool m_can_jump;
    public int m_jump_type;
    public string m_jump_result;

    #region event mails
    public long m_event_id;
    public int m_event_type;
    public long m_points;
    public string m_event_title;
    public int m_kindoms;
    public int m_event_ui;
    #endregion
}
