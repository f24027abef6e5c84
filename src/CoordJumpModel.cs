/*
 * Parses a coordinate string into three integers and moves the world map there, or broadcasts an
 * error popup when the text cannot be parsed. Before jumping it closes all windows and asks
 * MdUtil.CheckVaild to accept the numbers.
 */
using UnityEngine;
using System.Collections;
using System.Text.RegularExpressions;

public class CoordJumpModel
{
    /// <summary>
    /// Shared marker for the static fields below; Init puts all four back to it.
    /// </summary>
    public const int invaild = -1;
    static public int m_kindom_k = invaild;
    static public int m_kindom_x = invaild;
    static public int m_kindom_y = invaild;
    static public int m_server_k = invaild;

    static public void Init()
    {
        m_kindom_k = invaild;
        m_kindom_x = invaild;
        m_kindom_y = invaild;
        m_server_k = invaild;
    }

    static public void JumpCoord(string coord, bool open_tip = true)
    {
        // Only runs of digits are taken, so separators, letters and minus signs are ignored; for
        // "K:12 X:340 Y:56" the first three matches give 12, 340 and 56, and any further numbers
        // are dropped.
        string pattern = @"\d+";
        MatchCollection s_str = Regex.Matches(coord, pattern);
        int param1 = 0;
        int param2 = 0;
        int param3 = 0;
        // Fewer than three numbers, or a digit run too long for int so TryParse fails, shows the
        // error popup instead of jumping.
        if (s_str.Count < 3 ||
            !int.TryParse(s_str[0].Value, out param1) ||
            !int.TryParse(s_str[1].Value, out param2) ||
            !int.TryParse(s_str[2].Value, out param3))
        {
            Hashtable ht = new Hashtable();
            ht.Add("status", 0);
            ht.Add("content", DocmData.GetLabel(33230));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), ht);
        }
        else
        {
            // When the check fails the call returns with no message, unlike the parse failure
            // above.
            if (!MdUtil.CheckVaild(param1, param2, param3))
            {
                return;
            }

            MdUtil.CloseAllWindow("");
            MdUtil.SwitchToWorldMap(param1, param2, param3, open_tip, false);
        }
    }
}
