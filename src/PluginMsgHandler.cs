using System.Collections;
using UnityEngine;

/// <summary>
/// Receives what the native side of the third-party plugins sends to the manager object (the
/// engine delivers a plugin's message to a method of this component by name, with one string) and
/// hands it on as a game message. The string is a game message name ("Plugin:action"), optionally
/// followed by '|' and the plugin's data, which the message carries as "param".
/// </summary>
public class PluginMsgHandler : MonoBehaviour
{
    public void OnPluginMsg(string msg)
    {
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        Hashtable hash_param = new Hashtable();
        string msg_name = msg;
        int split_index = msg.IndexOf('|');
        if (split_index >= 0)
        {
            msg_name = msg.Substring(0, split_index);
            hash_param.Add("param", msg.Substring(split_index + 1));
        }
        MsgManager.Broadcast(msg_name, hash_param);
    }
}
