/// <summary>
/// Sends HUD messages to their listeners through MsgManager.
/// </summary>
public class MessageCenter
{
    private static MessageCenter s_instance;

    public static MessageCenter Instance()
    {
        if (s_instance == null)
        {
            s_instance = new MessageCenter();
        }
        return s_instance;
    }

    public void sendMessage(message msg)
    {
        MsgManager.Broadcast(msg.m_name, msg.m_args);
    }
}
