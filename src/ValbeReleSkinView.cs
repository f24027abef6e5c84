/*
 * Renders the dragon skin detail window from the DragonSkin that ValbeReleSkinCtl puts in the
 * hash: its icon, its name, a remaining-time tab and up to three buff rows. view_init aims the
 * tween at the window itself, view_open plays it forward and fills the content, and view_close
 * plays it backward.
 */
using UnityEngine;
using System.Collections;

public class ValbeReleSkinView : WindowBaseView
{
    private UIPlayTween m_play_tween;

    //界面上的动态皮肤信息
    private DragonSkin m_dragon_skin = new DragonSkin();

    public override void view_init(Hashtable hash_param)
    {
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        // With the target set to the window's own GameObject, the open and close tweens act on
        // this window.
        m_play_tween.tweenTarget = m_trans.gameObject;
    }

    //开始窗口显示
    public override IEnumerator view_open(Hashtable hash_param)
    {
        // The base open is started but not waited for, so the content is filled in the same frame.
        StartCoroutine(base.view_open(hash_param));

        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        //显示内容
        SetContent(hash_param);

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        //播放进度条收缩动画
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



    public void SetContent(Hashtable hash_param)
    {
        // Needs the "dragon_skin" entry that ValbeReleSkinCtl.action_open adds.
        m_dragon_skin = (DragonSkin)hash_param["dragon_skin"];

        m_ui_container["select_dragon_skin_sp"].icon = m_dragon_skin.m_dragon_icon_name;
        m_ui_container["skin_name_desc"].text = m_dragon_skin.m_name;

        SetTimeRoot();
        SetBuffRoot();
    }

    private void SetTimeRoot()
    {
        // The time tab appears only for an owned skin with time left, formatted by
        // Util.SecToString. A skin that is not owned, or that has a time of 0 or less, gets the
        // no-time tab.
        if (m_dragon_skin.m_is_own && m_dragon_skin.m_last_time > 0)
        {
            m_ui_container["time_tab_group"]["have_time_status"].SetTab();
            m_ui_container["time_tab_group"]["have_time_status"]["time_desc"].text = DocmData.GetEscLabel(68012, Util.SecToString(m_dragon_skin.m_last_time));
            // Fits the background to the width of the time label.
            UiUtil.SetBackgroundWidth(m_ui_container["time_tab_group"]["have_time_status"]["time_desc"].transform, m_ui_container["time_tab_group"]["have_time_status"]["time_bg"].transform, 24, 4f);
        }
        else
        {
            m_ui_container["time_tab_group"]["no_time_status"].SetTab();
        }

    }

    private void SetBuffRoot()
    {
        System.Collections.Generic.List<BuffReward> buff_list_l = m_dragon_skin.m_buff_list;
        if (buff_list_l.Count > 0)
        {
            m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"].SetTab();

            // There are exactly three buff slots. For example, two buffs fill items 0 and 1 and
            // hide item 2, and any buff after the third is not shown.
            for (int i = 0; i < 3; ++i)
            {
                if (i < buff_list_l.Count)
                {
                    m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"]["buff_item_" + i].active = true;

                    m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"]["buff_item_" + i]["name_desc"].text = buff_list_l[i].m_name;
                    // m_val is cast to int, which drops any fraction before formatting.
                    m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"]["buff_item_" + i]["num_desc"].text = DataUtil.GetBuffNumDesc(buff_list_l[i].m_id, buff_list_l[i].m_type, (int)buff_list_l[i].m_val);
                }
                else
                {
                    m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"]["buff_item_" + i].active = false;
                }
            }
        }
        else
        {
            m_ui_container["buff_root"]["buff_tab_group"]["no_buff_status"].SetTab();
        }
    }
}
