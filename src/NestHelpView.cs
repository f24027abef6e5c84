/*
 * View for the nest help window, showing a prompt that names the map tile, an optional line naming
 * the tile's first wild reward, and up to six equipment reward slots. view_init prepares the
 * reward_detail_page widget and caches the slot transforms once. view_open makes the window
 * clickable and visible, plays the open tween, and fills the page from the map_tile_base and
 * equip_reward_list parameters the controller adds. Closing plays the tween backward when one
 * exists and otherwise just hides the window.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class NestHelpView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    
    static string[] needAddWidgetObj = new string[] 
    {
        "reward_detail_page"
    };

    private TabGroup m_world_pve_reward_tab_group = new TabGroup();

    /// <summary>
    /// Number of reward slots cached in view_init. Rewards past this count are not shown, and slots
    /// past the reward count are hidden.
    /// </summary>
    private int reward_trans_count = 6;
    List<Transform> m_reward_trans_list = new List<Transform>();

    public NestHelpView()
    {
    }

    public override void view_init(Hashtable hash_param)
    {
        base.view_init(hash_param);
        m_ui_container.Prepare(needAddWidgetObj);

        m_play_tween = m_trans.GetComponent<UIPlayTween>();
        m_play_tween.tweenTarget = m_trans.gameObject;

        m_world_pve_reward_tab_group.AddTab(m_ui_container["reward_detail_page"].transform);
        for(int i = 0 ; i < reward_trans_count ; i++)
        {
            // Each slot child is found by a name built from its index through Util.AddParam
            // followed by reward_item. The prefab must therefore hold one such child for each
            // index from 0 to 5.
            m_reward_trans_list.Add(m_ui_container["reward_detail_page"]["reward_list_info"][Util.AddParam(i) + "reward_item"].transform);
        }
    }

    public override IEnumerator view_open(Hashtable hash_param)
    {
        UiUtil.SetClickable(m_trans, true);
        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        SetRewardDetailPage(hash_param);
        yield break;
    }

    public override IEnumerator view_close(Hashtable hash_param)
    {
        BoxCollider bc = UiUtil.SetClickable(this.transform, false);
        if (bc != null)
            bc.enabled = true;

        if (m_play_tween != null)
            m_play_tween.Play(false);
        else
            m_ui_container[m_trans].active = false;
        yield break; 
    }

    void SetRewardDetailPage(Hashtable hash_param)
    {
        m_world_pve_reward_tab_group.SetTab("reward_detail_page");

        MapTileBase mtb = (MapTileBase)hash_param["map_tile_base"];
        // Refreshes the tile's name and description through a ref parameter before m_tile_name is
        // used in both labels below.
        MapModel.UpdateTileNameDesc(ref mtb);
        m_ui_container["detail_info"]["prompt_desc"].text = DocmData.GetEscLabel(61002, mtb.m_tile_name);

        List<Reward> equip_reward_list = (List<Reward>)hash_param["equip_reward_list"];

        // The reward line quotes only the first entry of the wild base reward list, joined to the
        // tile name with an ampersand to form label 61001's argument. With an empty list the line
        // is hidden.
        if(mtb.m_wild_base.m_reward_list.Count > 0)
        {
            m_ui_container["detail_info"]["reward_desc"].active = true;
            m_ui_container["detail_info"]["reward_desc"].text = DocmData.GetEscLabel(61001, mtb.m_tile_name + "&" + mtb.m_wild_base.m_reward_list[0].m_name );
        }
        else
        {
            m_ui_container["detail_info"]["reward_desc"].active = false;
        }
        
        SetRewardDetailInfo(m_reward_trans_list, equip_reward_list );
    }

    void SetRewardDetailInfo(List<Transform> trans_list , List<Reward> reward_list)
    {
        for(int i = 0 ; i < trans_list.Count ; i++)
        {
            Transform trans = trans_list[i];
            if(i < reward_list.Count)
            {
                Reward temp_reward = reward_list[i];
                m_ui_container[trans].active = true;
                m_ui_container[trans]["reward_item_name_desc"].text = temp_reward.m_name;

                // Equipment rewards set their icon through RewardUtil.SetReward, while other
                // reward kinds assign the reward to the icon widget directly.
                if (temp_reward.m_type == (int)RewardType.TYPE_EQUIP)
                {
                    RewardUtil.SetReward(m_ui_container[trans]["reward_item_icon"].transform, temp_reward, true, true, false);
                }
                else
                {
                    m_ui_container[trans]["reward_item_icon"].reward = temp_reward;
                }
            }
            else
            {
                m_ui_container[trans].active = false;
            }
        }
    }

    void UpdateRewardDetailPage()
    {
        // Cancels the repeating invoke of this method once the reward page is no longer active.
        if(!m_ui_container["reward_detail_page"].active)
        {
            CancelInvoke("UpdateRewardDetailPage");
            return;
        }
    }

    public void view_close_btn(Hashtable hash_param)
    {
    }

    public void view_back_btn(Hashtable hash_param)
    {

    }

    public void view_get_crystal_material_btn(Hashtable hash_param)
    {

    }
}
