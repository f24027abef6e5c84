/*
 * Renders the tip window. Init prepares the single tip_page widget, points the play tween at the
 * window root and registers that page in a tab group. Opening makes the window clickable, plays
 * the tween forward and selects the tip page. Closing turns off clicks and plays the tween
 * backward, or hides the window at once when no tween exists.
 */
using UnityEngine;
using System.Collections;


public class AllianceNewhandQuitTipView : WindowBaseView
{
    /// <summary>
    /// Widget names handed to m_ui_container.Prepare, so they can later be looked up by name, as is
    /// done for tip_page.
    /// </summary>
    private static string[] needAddWidgetObj = new string[]{
        "tip_page",
    };
    private UIPlayTween m_play_tween;
    private TabGroup m_alliance_newhand_quit_tip_tab_group = new TabGroup();

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);

        m_ui_container.Prepare(needAddWidgetObj);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        // The tween targets the window's own game object, so Play(true) and Play(false) animate
        // the whole window in and out.
        m_play_tween.tweenTarget = m_trans.gameObject;
        m_alliance_newhand_quit_tip_tab_group.AddTab(m_ui_container["tip_page"].transform);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);
        int dialog_tpye = 0;
        // dialog_tpye is always 0 and the switch has only a default branch, so every open shows
        // the tip page.
        switch (dialog_tpye)
        {
            default:
                SetTipPage(hash_param);
                break;
        }
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider close_clickable = UiUtil.SetClickable(transform, false);
        if(close_clickable != null)
            close_clickable.enabled = true;

        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            // Without a tween the window is hidden immediately instead of animating out.
            m_ui_container[m_trans].active = false;
        }

        base.CancelInvoke();
        yield break;
    }

    private void SetTipPage(Hashtable hash_param)
    {
        m_alliance_newhand_quit_tip_tab_group.SetTab("tip_page");
    }

}
