/*
 * Renders the prison window. view_init prepares widgets, registers the single prison page tab and
 * sets up the list that instantiates hero items. Opening selects the page, sets the title, fills
 * the owner description, one list item per JailBrief and the total ransom. It then starts a
 * once-per-second check that only cancels itself when the page goes inactive. Closing plays the
 * tween backwards or hides the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrisonView : WindowBaseView
{
    private static string[] needAddWidgetObj = new string[]
    {
        "prison_page",
    };

    UIPlayTween m_play_tween;

    /// <summary>
    /// Holds only prison_page; SetPrisonPage selects it by name.
    /// </summary>
    TabGroup m_prison_tab_group = new TabGroup();

    /// <summary>
    /// Instantiates hero_brief_list_panel items under hero_brief_list_root.
    /// </summary>
    InstantianObjList m_hero_brief_list_panel_inst = new InstantianObjList();

    /// <summary>
    /// Set from the params on every open and read by SetHeroBriefListItem by index.
    /// </summary>
    List<JailBrief> m_jail_brief_list;

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);

        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;
        m_prison_tab_group.AddTab(m_ui_container["prison_page"].transform);
        m_hero_brief_list_panel_inst.Init(m_ui_container["hero_brief_list_panel"].transform, m_ui_container["hero_brief_list_root"].transform);
    }

    // open
    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        int request_result = 0;
        if (request_result != 0)
        {
            yield break;
        }
        else
        {
            SetPrisonPage(hash_param);
        }
    }

    // close
    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider box = UiUtil.SetClickable(transform, false);
        if (box != null)
        {
            box.enabled = true;
        }

        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    // set prison page
    void SetPrisonPage(Hashtable hash_param)
    {
        // Cancels before re-arming, so opening again does not stack repeating invokes.
        CancelInvoke("UpdatePrisonPage");
        m_prison_tab_group.SetTab("prison_page");
        m_ui_container["pop_window_frame"]["window_title_desc"].text = DocmData.GetLabel(33131);
        SetPrisonInfoRoot(hash_param);
        // First runs after 1 s, then every 1 s, until UpdatePrisonPage sees the page inactive.
        InvokeRepeating("UpdatePrisonPage", 1.0f, 1.0f);
    }

    /// <summary>
    /// Does nothing but stop the repeat once prison_page is inactive.
    /// </summary>
    void UpdatePrisonPage()
    {
        if (!m_ui_container["prison_page"].active)
        {
            CancelInvoke("UpdatePrisonPage");
            return;
        }
    }
    //========================
    public void view_close_btn(Hashtable hash_param)
    {
    }

    void SetPrisonInfoRoot(Hashtable hash_param)
    {
        m_jail_brief_list = (List<JailBrief>)hash_param["jail_brief_list"];

        MapTileBase map_tile_base = (MapTileBase)hash_param["map_tile_base"];
        string owner_desc = string.Empty;
        // The alliance is shown only when the id is positive and the nickname is non-empty. Label
        // 76 then receives "nickname&owner" as &-separated arguments; otherwise only the owner
        // name is used.
        if (map_tile_base.m_alliance_id > 0 && !string.IsNullOrEmpty(map_tile_base.m_alliance_nick_name))
        {
            owner_desc = DocmData.GetEscLabel(76, map_tile_base.m_alliance_nick_name + "&" + map_tile_base.m_owner_name);
        }
        else
        {
            owner_desc = map_tile_base.m_owner_name;
        }

        /// 处理列表信息
        List<Transform> list_item_trans = new List<Transform>();
        // Creates one item per brief. list_item_trans is filled by ref, so list_item_trans[i]
        // pairs with m_jail_brief_list[i].
        m_hero_brief_list_panel_inst.GopInstantiate(m_jail_brief_list.Count, ref list_item_trans, true, false, null);
        long total_ransom = 0;
        for (int i = 0; i < m_jail_brief_list.Count; i++)
        {
            SetHeroBriefListItem(list_item_trans[i], i);
            // Summed in a long; an empty list gives a total of 0.
            total_ransom += m_jail_brief_list[i].m_ransom;
        }

        /// 处理监狱描述信息
        float ransom_factor = GameData.GetBasicFactor(176) / 100f;
        m_ui_container["prison_info_root"]["prison_tips_desc"].text = DocmData.GetEscLabel(47317, owner_desc + "&" + Util.LongValueToCommaString(total_ransom) + "&" + ransom_factor);
        // Places hero_brief_root 10 units below the description, so its position follows the
        // text's height.
        UiUtil.SetWidgetUpDown(m_ui_container["prison_info_root"]["prison_tips_desc"].transform, m_ui_container["prison_info_root"]["hero_brief_root"].transform, 10);
        // The same total appears twice: comma-formatted in the description, and through
        // LongValueToString with 2 here.
        m_ui_container["hero_brief_list_title_root"]["total_ransom_lb"].text = Util.LongValueToString(total_ransom, 2);
    }

    void SetHeroBriefListItem(Transform trans, int index)
    {
        JailBrief jail_brief = m_jail_brief_list[index];

        /// icon
        m_ui_container[trans]["hero_icon"].icon = jail_brief.m_dragon_small_icon_name;

        Transform tab_status_trans;
        /// 有赎金或者没有赎金的状态
        if (jail_brief.m_ransom > 0)
        {
            m_ui_container[trans]["has_ransom_status"].SetTab();
            m_ui_container[trans]["has_ransom_status"]["ransom_lb"].text = Util.LongValueToCommaString(jail_brief.m_ransom);
            // Chains ransom_desc, gold_icon and ransom_lb left to right in that order.
            UiUtil.SetWidgetLeftRight(m_ui_container[trans]["has_ransom_status"]["ransom_desc"].transform, m_ui_container[trans]["has_ransom_status"]["gold_icon"].transform, 0, true);
            UiUtil.SetWidgetLeftRight(m_ui_container[trans]["has_ransom_status"]["gold_icon"].transform, m_ui_container[trans]["has_ransom_status"]["ransom_lb"].transform, 0, true);
            tab_status_trans = m_ui_container[trans]["has_ransom_status"].transform;
        }
        else
        {
            m_ui_container[trans]["no_ransom_status"].SetTab();
            // tab_status_trans lets the name and owner lines below be written into whichever
            // status tab was chosen.
            tab_status_trans = m_ui_container[trans]["no_ransom_status"].transform; 
        }

        /// 处理名字等级
        m_ui_container[tab_status_trans]["hero_name_level_desc"].text = DocmData.GetEscLabel(3, jail_brief.m_dragon_name + "&" + jail_brief.m_dragon_level);

        /// 处理监狱抓获人描述信息
        string trainer_desc = DataUtil.GetFullUserName(jail_brief.m_playr_name, jail_brief.m_kid, jail_brief.m_alliance_nickname, !string.IsNullOrEmpty(jail_brief.m_alliance_nickname));
        m_ui_container[tab_status_trans]["owner_desc"].text = DocmData.GetEscLabel(47358, trainer_desc);
    }
}
