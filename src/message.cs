using System.Collections;

/// <summary>
/// A message for MessageCenter: the message key ("plugin:action") and the table handed to its
/// listeners.
/// </summary>
public class message
{
    public string m_name;
    public Hashtable m_args;

    public message(string name)
    {
        m_name = name;
        m_args = new Hashtable();
    }
}
