using System.Collections;
using UnityEngine;

/// <summary>
/// View of the main window over the town (the "Main" plugin): the player's head (icon, name,
/// level and power) and the gems. Each view_ handler draws the Hashtable that MainCtl's action of
/// the same suffix builds; MainCtl's other actions have no handler here and draw nothing.
/// </summary>
public class MainView : WindowBaseView
{
    /// <summary>
    /// action_update_user_info: "user" is the player's PlayerDetail, "has_remain_point" whether
    /// skill points wait to be spent (the tip on the head).
    /// </summary>
    public IEnumerator view_update_user_info(Hashtable map)
    {
        PlayerDetail user = (PlayerDetail)map["user"];
        m_ui_container["hero_btn"]["player_icon"].icon = user.m_player_icon_name;
        m_ui_container["hero_btn"]["remain_point_tip"].active = (bool)map["has_remain_point"];
        m_ui_container["player_name_lb"].text = user.m_user_name;
        m_ui_container["player_level_lb"].text = user.m_level.ToString();
        m_ui_container["player_power_lb"].text = Util.LongValueToCommaString(user.m_force);
        yield break;
    }

    /// <summary>
    /// action_update_gems: "gems" is the player's gem count.
    /// </summary>
    public IEnumerator view_update_gems(Hashtable map)
    {
        m_ui_container["gems_lb"].text = Util.LongValueToCommaString((int)map["gems"]);
        yield break;
    }
}
