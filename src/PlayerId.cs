/// <summary>
/// The two ends of a mail: who sent it and who received it. Player mail threads are keyed by the
/// end that is not this user (MailModel.GetOtherPlayerId).
/// </summary>
public struct PlayerId
{
    public long m_sender_id;        // 发送者id
    public long m_receiver_id;      // 接收者id

    public void Init()
    {
        m_sender_id = 0;
        m_receiver_id = 0;
    }
}
