/*
 * View for the reward list window, drawing one instantiated row per reward in a vertical list.
 * view_init binds SetRewardItem as the row filler of the InstantianObjList. view_open stores the
 * reward list and the number flag from the parameters. SetRewardListRoot then passes the reward
 * count to the list, and each row is filled by its index.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NestRewardView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    private bool m_show_reward_num = false;
    private InstantianObjList m_reward_list_panel_inst = new InstantianObjList();
    private List<Reward> m_reward_list = new List<Reward>();

    public NestRewardView()
    {
    }

    public override void view_init(Hashtable hash_param)
    {
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;
        m_reward_list_panel_inst.Init(m_ui_container["reward_list_panel"].transform, m_ui_container["reward_list_root"].transform, null, 0, 0, 1, InstantianObjList.ScrollDirection.Vertical, false);
        m_reward_list_panel_inst.SetDynamic(SetRewardItem);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        StartCoroutine(base.view_open(hash_param));
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        m_reward_list = (List<Reward>)hash_param["reward_list"];
        m_show_reward_num = (bool)hash_param["show_reward_num"];

        SetRewardListRoot();

        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        if(m_play_tween != null)
            m_play_tween.Play(false);
        else
            m_ui_container[m_trans].active = false;
        yield break;
    }

    void SetRewardListRoot()
    {
        int max_items = m_reward_list.Count;
        m_reward_list_panel_inst.SetDyItemSize();

        // The reward count is given to the list as its item total, and SetRewardItem later indexes
        // m_reward_list with each row index it receives.
        m_reward_list_panel_inst.SetLayerMaxIdx(max_items, true, false);
    }

   void SetRewardItem(Transform trans, int index)
   {
       // The index comes from the list component and must stay below m_reward_list.Count.
       Reward temp_reward = m_reward_list[index];

       m_ui_container[trans]["item_name"].text = temp_reward.m_name;
       // Counts are shown with comma grouping through Util.LongValueToCommaString only when the
       // controller set show_reward_num; otherwise the count label is hidden.
       if (m_show_reward_num)
       {
           m_ui_container[trans]["item_num"].active = true;
           m_ui_container[trans]["item_num"].text = Util.LongValueToCommaString(temp_reward.m_num);
       }
       else
           m_ui_container[trans]["item_num"].active = false;
       RewardUtil.SetReward(m_ui_container[trans]["item_icon"].transform, temp_reward, true, false, true);
   }
}
