using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the chest-opening window (OpenItemCtl): the choice page of a chest that its key opens
/// in a batch (the chest and how many are owned, the key, and how many chests one batch opens), and
/// the reward page that the one-chest and batch opens show (the reward_brief of
/// svr_reward_window_new).
/// </summary>
public class OpenItemView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    private TabGroup m_page_tab_group = new TabGroup();
    private ObjInstantian m_reward_list = new ObjInstantian();

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(new string[] { "select_page", "reward_page", "reward_list_root" });
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_page_tab_group.AddTab(m_ui_container["select_page"].transform);
        m_page_tab_group.AddTab(m_ui_container["reward_page"].transform);
        m_reward_list.Init(m_ui_container["reward_list_root"].transform);
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        m_ui_container[m_trans].active = true;
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }
        m_page_tab_group.SetTab(m_ui_container["select_page"].transform);

        // The key is the first of the chest's keys that the player owns, as the controller picks
        // it; its other reward tells how many chests one batch opens.
        Chest chest = ItemModel.GetChestById((int)hash_param["chest_id"]);
        Item key = new Item();
        for (int i = 0; i < chest.m_open_item_list.Count; i++)
        {
            key = ItemModel.GetItemById(chest.m_open_item_list[i]);
            if (key.m_own > 0)
            {
                break;
            }
        }
        long open_num = System.Math.Min(chest.m_own, ItemModel.GetOtherReward(key).m_num);

        m_ui_container["select_page"]["chest_name_lb"].text = chest.m_name;
        m_ui_container["select_page"]["own_num_lb"].text = DocmData.GetEscLabel(12049, chest.m_own.ToString());
        m_ui_container["select_page"]["key_name_lb"].text = key.m_name;
        m_ui_container["select_page"]["key_own_lb"].text = DocmData.GetEscLabel(12049, key.m_own.ToString());
        m_ui_container["select_page"]["open_all_btn"]["desc"].text = DocmData.GetEscLabel(12028, open_num.ToString());
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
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

    public IEnumerator view_open_oneitem_page(Hashtable hash_param)
    {
        SetRewardPage((RewardShowBrief)hash_param["reward_brief"]);
        yield break;
    }

    public IEnumerator view_open_moreitem_page(Hashtable hash_param)
    {
        SetRewardPage((RewardShowBrief)hash_param["reward_brief"]);
        yield break;
    }

    /// <summary>
    /// The opened chest and its rewards, one row a reward: icon, name and count.
    /// </summary>
    private void SetRewardPage(RewardShowBrief brief)
    {
        m_ui_container[m_trans].active = true;
        m_page_tab_group.SetTab(m_ui_container["reward_page"].transform);
        List<Reward> reward_list = brief.m_reward_list ?? new List<Reward>();
        m_ui_container["reward_page"]["chest_name_lb"].text = brief.m_chest.m_name;

        List<Transform> row_list = new List<Transform>();
        m_reward_list.Instantiate(reward_list.Count, ref row_list);
        for (int i = 0; i < reward_list.Count; i++)
        {
            Transform row = row_list[i];
            row.name = Util.AddParam(i) + "reward_item";
            RewardUtil.SetReward(m_ui_container[row]["reward_icon"].transform, reward_list[i], true);
            m_ui_container[row]["reward_name_lb"].text = reward_list[i].m_name;
            m_ui_container[row]["reward_num_lb"].text = DocmData.GetEscLabel(48, Util.LongValueToCommaString(reward_list[i].m_num));
        }
    }
}
