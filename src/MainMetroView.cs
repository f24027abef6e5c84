using System.Collections;
using UnityEngine;

/// <summary>
/// View of the main bar at the bottom of the town and the maps (the "MainMetro" plugin): the menu
/// buttons (quests, items, alliance, mail, more), each with the count of what waits there, the one
/// whose window is open marked as selected. Each view_ handler draws the Hashtable that
/// MainMetroCtl's action of the same suffix builds.
/// </summary>
public class MainMetroView : WindowBaseView
{
    /// <summary>
    /// The menu buttons, in the order of menuItem.MENU_TYPE.
    /// </summary>
    private static readonly string[] s_menu_btn_names = { "main_quests_btn", "main_items_btn", "main_alliance_btn", "main_mail_btn", "main_more_btn" };

    /// <summary>
    /// Shows the bar and asks for its counts at once (the data's own updates refresh them later).
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        m_ui_container[m_trans].active = true;
        Hashtable param = new Hashtable();
        param.Add("need_wait", false);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_update_icon_status"), param);
        yield break;
    }

    /// <summary>
    /// action_update_icon_status: "can_start_quest" the quests that can start, "has_claimd_quest"
    /// whether one waits to be claimed (its tip shows without a number then), "item_count" the
    /// chests in the bag.
    /// </summary>
    public void view_update_icon_status(Hashtable map)
    {
        int quest_count = (int)map["can_start_quest"];
        SetCount("main_quests_btn", quest_count, quest_count > 0 || (bool)map["has_claimd_quest"]);
        int item_count = (int)map["item_count"];
        SetCount("main_items_btn", item_count, item_count > 0);
    }

    /// <summary>
    /// action_refresh_mail_count: "mail_count" the unread mails and reports.
    /// </summary>
    public void view_refresh_mail_count(Hashtable map)
    {
        int mail_count = (int)map["mail_count"];
        SetCount("main_mail_btn", mail_count, mail_count > 0);
    }

    /// <summary>
    /// action_refresh_alliance_count: "has_join_al" whether the player is in an alliance, then
    /// "al_count" what waits for him there (helps, gifts, applicants, donations ...).
    /// </summary>
    public void view_refresh_alliance_count(Hashtable map)
    {
        long al_count = (bool)map["has_join_al"] ? (long)map["al_count"] : 0L;
        SetCount("main_alliance_btn", al_count, al_count > 0);
    }

    /// <summary>
    /// action_menu_btn_selected: "btn_type" the menu button whose window opened.
    /// </summary>
    public void view_menu_btn_selected(Hashtable map)
    {
        int btn_type = (int)(menuItem.MENU_TYPE)map["btn_type"];
        for (int i = 0; i < s_menu_btn_names.Length; i++)
        {
            m_ui_container[s_menu_btn_names[i]]["selected_bg"].active = i == btn_type;
        }
    }

    /// <summary>
    /// action_menu_btn_unselected: "btn_type" the menu button whose window closed.
    /// </summary>
    public void view_menu_btn_unselected(Hashtable map)
    {
        int btn_type = (int)(menuItem.MENU_TYPE)map["btn_type"];
        if (btn_type >= 0 && btn_type < s_menu_btn_names.Length)
        {
            m_ui_container[s_menu_btn_names[btn_type]]["selected_bg"].active = false;
        }
    }

    /// <summary>
    /// The tip over a menu button with its number (none for 0).
    /// </summary>
    private void SetCount(string btn_name, long count, bool show_tip)
    {
        m_ui_container[btn_name]["num_tip"].active = show_tip;
        m_ui_container[btn_name]["num_tip"]["num_lb"].text = count > 0 ? Util.LongValueToCommaString(count) : string.Empty;
    }
}
