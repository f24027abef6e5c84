/*
 * Builds the body and footer of a battle or scout report window from report data already held on
 * the view. The Set...Detail methods are the entry points for each report kind. Each one writes
 * the title label, calls SetTitleContent and a chosen set of section builders, then picks the
 * footer tab from status and the report's type or result. Each section builder takes a named
 * template from m_item_pool, adds it to m_need_trans_list, activates it, fills its widgets through
 * m_ui_container, and ends with CalChildTransPos on that item. Repeated rows such as troops,
 * knights, buffs and rewards are cloned with ObjInstantian, then named, rescaled to one and filled
 * by index.
 */
using UnityEngine;
using System.Collections.Generic;


public partial class ReportView : WindowBaseView
{
    /// <summary>
    /// 侦查发起方需要回援详情页
    /// </summary>
    private void SetScoutReinforceInfoItem()
    {
        // Builds the reinforcement-troop section of a scout report. The rows come from
        // m_report_param_scout.m_reinforce_troop_list, and the report type picks one of two title
        // labels.
        Transform item = null;
        item = m_item_pool.AddItem("army_list_info_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        // Types 16, 35, 43, 48 and 54 in this list are the same types that SetScoutOtherDetail
        // treats specially when there is no target user.
        if (m_report_detail.m_type == 16
            || m_report_detail.m_type == 29
            || m_report_detail.m_type == 31
            || m_report_detail.m_type == 35
            || m_report_detail.m_type == 40
            || m_report_detail.m_type == 43
            || m_report_detail.m_type == 48
            || m_report_detail.m_type == 54)
        {
            m_ui_container[item]["army_list_troops_title_lb"].text = DocmData.GetLabel(38011);
        }
        else
        {
            m_ui_container[item]["army_list_troops_title_lb"].text = DocmData.GetLabel(38232);
        }

        Transform container = m_ui_container[item]["army_list_troops_info"].transform;
        float item_width = 220;
        float item_height = 160;

        ObjInstantian obj = new ObjInstantian();
        List<Transform> item_list = new List<Transform>();
        obj.Init(m_ui_container[item]["arm_troops_list_item"].transform, item_width, item_height, 4);
        // One row is cloned per reinforcement entry before the empty check, so an empty list
        // produces no rows.
        obj.Instantiate(m_report_param_scout.m_reinforce_troop_list.Count, ref item_list);


        List<TroopSize> troops = m_report_param_scout.m_target_troop_list;

        // An empty list switches to the no-troop state with label 38304, and the background and
        // spacing updates at the end of the else branch are skipped.
        if (m_report_param_scout.m_reinforce_troop_list.Count <= 0)
        {
            m_ui_container[item]["no_troop_status"].active = true;
            m_ui_container[item]["have_troop_status"].active = false;
            m_ui_container[item]["no_troop_desc"].text = DocmData.GetLabel(38304);

        }
        else
        {
            m_ui_container[item]["no_troop_status"].active = false;
            m_ui_container[item]["have_troop_status"].active = true;

            // The list is sorted in place through ref, so the list held in m_report_param_scout
            // keeps the new order after this call. The count does not change, so the rows cloned
            // above still match the entries one to one.
            DataUtil.SortTroop(ref m_report_param_scout.m_reinforce_troop_list);

            for (int i = 0; i < m_report_param_scout.m_reinforce_troop_list.Count; i++)
            {
                // Row names carry the index; the third row, for example, becomes
                // defend_list_troops_info2.
                item_list[i].name = "defend_list_troops_info" + i;
                item_list[i].localScale = Vector3.one;
                Transform tf = item_list[i];
                m_ui_container[tf]["troop_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 64);
                m_ui_container[tf]["troop_icon"].icon = m_report_param_scout.m_reinforce_troop_list[i].m_icon_name;
                // Troop category and tier decide the type icon, and gem_root is passed along as an
                // extra transform to UiUtil.SetTroopType.
                UiUtil.SetTroopType(m_ui_container[tf]["troop_type_icon"], m_report_param_scout.m_reinforce_troop_list[i].m_category, m_report_param_scout.m_reinforce_troop_list[i].m_tier, m_ui_container[tf]["gem_root"].transform);
                // m_show_reinforce_troop picks how the count is shown: 1 blanks it, 2 uses
                // DataUtil.GetTroopNumDesc, 3 passes the raw number to
                // Util.LongValueToCommaString, and any other value leaves the template text.
                // SetScoutOtherDetail calls this method only when the value is above 1, so case 1
                // is not reached from there.
                switch (m_report_param_scout.m_show_reinforce_troop)
                {
                    case 1:
                        m_ui_container[tf]["item_num_desc"].text = string.Empty;
                        break;
                    case 2:
                        m_ui_container[tf]["item_num_desc"].text = DataUtil.GetTroopNumDesc(m_report_param_scout.m_reinforce_troop_list[i].m_num);
                        break;
                    case 3:
                        m_ui_container[tf]["item_num_desc"].text = Util.LongValueToCommaString(m_report_param_scout.m_reinforce_troop_list[i].m_num);
                        break;
                    default:
                        break;
                }
            }
            // Background height and the title-to-content spacing are recomputed only when rows
            // exist, and only after every row is filled.
            UiUtil.SetBackgroundHeight(m_ui_container[item]["arm_troops_list_item"].transform, m_ui_container[item]["bg_top"].transform, 20, 0, true);
            UiUtil.SetWidgetUpDown(m_ui_container[item]["scout_title_info"].transform, m_ui_container[item]["info_root"].transform, 12, true);
        }

        CalChildTransPos(item);
    }

    /// <summary>
    /// 骑士增援侦查邮件
    /// </summary>
    private void SetKnightScoutItem()
    {
        // Builds the knight section of a scout report from m_report_param_scout.m_knight.
        // SetScoutOtherDetail uses it only for report type 1.
        Transform item = null;
        item = m_item_pool.AddItem("scout_knight_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        // Types 21, 29, 31 and 40 get title label 38413 and others get 38062. The same four types
        // also switch the title in SetScoutHeroStatus and hide the mail button in
        // SetScoutOtherDetail.
        if (m_report_detail.m_type == 21
            || m_report_detail.m_type == 29
            || m_report_detail.m_type == 31
            || m_report_detail.m_type == 40)
        {
            m_ui_container[item]["hero_knight_title_lb"].text = DocmData.GetLabel(38413);

        }
        else
        {
            m_ui_container[item]["hero_knight_title_lb"].text = DocmData.GetLabel(38062);
        }

        float item_width = 200;
        int count = m_report_param_scout.m_knight.Count;
        ObjInstantian obj = new ObjInstantian();
        List<Transform> item_list = new List<Transform>();
        Transform item_template = m_ui_container[item]["knight_item"].transform;
        Transform container = m_ui_container[item]["scout_tab_list"].transform;

        // Knight cells are 200 by 188, with 4 as the last Init argument, the same value used for
        // the reinforcement troop grid.
        obj.Init(container, item_width, 188, 4);
        obj.Instantiate(count, ref item_list);

        // With no knights only the empty state shows. The SetWidgetUpDown call after the if/else
        // still runs in both cases.
        if (count <= 0)
        {
            m_ui_container[item]["no_knight_status"].active = true;
            m_ui_container[item]["have_knight_status"].active = false;
        }
        else
        {
            m_ui_container[item]["have_knight_status"].active = true;
            m_ui_container[item]["no_knight_status"].active = false;

            for (int i = 0; i < count; i++)
            {
                item_list[i].name = "knight_item" + i;
                item_list[i].localScale = Vector3.one;
                var tf = item_list[i];
                m_ui_container[tf]["knight_icon"].icon = m_report_param_scout.m_knight[i].m_icon_name;
                m_ui_container[tf]["knight_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE, 41);
                m_ui_container[tf]["hero_knight_name_lb"].text = m_report_param_scout.m_knight[i].m_name;
                // The knight level is passed as the argument of label 38194.
                m_ui_container[tf]["hero_knight_lv_desc"].text = DocmData.GetEscLabel(38194, m_report_param_scout.m_knight[i].m_level.ToString());
            }
        }
        // Runs whether or not knights exist, placing have_knight_status relative to title_info
        // with a spacing of 2.
        UiUtil.SetWidgetUpDown(m_ui_container[item]["title_info"].transform, m_ui_container[item]["have_knight_status"].transform, 2, true);
        CalChildTransPos(item);
    }

    /// <summary>
    /// 侦查/回援增益buff侦查邮件
    /// </summary>
    private void SetScoutHeroSkillBuff()
    {
        // Reuses the scout_building_item template to hold the buff list, under title label 38063.
        Transform item = null;
        item = m_item_pool.AddItem("scout_building_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        m_ui_container[item]["building_lv_title_lb"].text = DocmData.GetLabel(38063);


        float item_height = 36;
        int count = m_report_param_scout.m_buff_list.Count;
        // An empty buff list shows label 38305 and hides the list container; no rows are cloned in
        // that case.
        if (count <= 0)
        {
            m_ui_container[item]["no_building_desc"].text = DocmData.GetLabel(38305);
            m_ui_container[item]["scout_item_list"].active = false;
        }
        else
        {
            m_ui_container[item]["no_building_desc"].active = false;
            ObjInstantian obj = new ObjInstantian();
            List<Transform> item_list = new List<Transform>();
            Transform item_template = m_ui_container[item]["scout_item"].transform;
            Transform container = m_ui_container[item]["scout_item_list"].transform;
            // Buff rows use a 36-unit cell with 1, 1 as the remaining Init arguments, the same
            // shape used for reward rows.
            obj.Init(container, item_height, 1, 1);
            obj.Instantiate(count, ref item_list);

            for (int i = 0; i < m_report_param_scout.m_buff_list.Count; i++)
            {
                item_list[i].name = "Hero_item_info" + i;
                item_list[i].localScale = Vector3.one;
                Transform tf = item_list[i];
                if (m_report_param_scout.m_show_dragon_type == 2)
                {
                    m_ui_container[tf]["info_desc_lb"].text = m_report_param_scout.m_buff_list[i].m_name ;
                }
                else
                {
                    m_ui_container[tf]["info_desc_lb"].text = m_report_param_scout.m_buff_list[i].m_name ;
                }
            }
            // Background and spacing are resized only in the non-empty branch, after all rows are
            // filled.
            UiUtil.SetBackgroundHeight(m_ui_container[item]["scout_item_list"].transform, m_ui_container[item]["bg_top"].transform, 20, 0, true);
            UiUtil.SetWidgetUpDown(m_ui_container[item]["title_info"].transform, m_ui_container[item]["info_root"].transform, 17, true);
        }
        CalChildTransPos(item);
    }

    /// <summary>
    /// 侦查邮件内英雄信息
    /// </summary>
    private void SetScoutHeroStatus()
    {
        // Shows the dragon from m_report_param_scout.m_dragon, or an empty state when m_has_dragon
        // is false.
        Transform item = null;
        item = m_item_pool.AddItem("hero_info_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        if (m_report_detail.m_type == 21
            || m_report_detail.m_type == 29
            || m_report_detail.m_type == 31
            || m_report_detail.m_type == 40)
        {
            m_ui_container[item]["army_list_troops_title_lb"].text = DocmData.GetLabel(38417);
        }
        else
        {
            m_ui_container[item]["army_list_troops_title_lb"].text = DocmData.GetLabel(38300);
        }

        // With a dragon, no_hero_desc is hidden and the icon, name and level (through label 28139)
        // are filled. Without one, hero_item is hidden and label 38301 is shown.
        if (m_report_param_scout.m_dragon.m_has_dragon)
        {
            m_ui_container[item]["item_icon"].icon = m_report_param_scout.m_dragon.m_icon_name;
            m_ui_container[item]["item_num_desc"].text = m_report_param_scout.m_dragon.m_name;
            m_ui_container[item]["dragon_lv_desc"].text = DocmData.GetEscLabel(28139, m_report_param_scout.m_dragon.m_level.ToString());
            m_ui_container[item]["no_hero_desc"].active = false;
        }
        else
        {
            m_ui_container[item]["no_hero_desc"].text = DocmData.GetLabel(38301);
            m_ui_container[item]["no_hero_desc"].active = true;
            m_ui_container[item]["hero_item"].active = false;
        }

        CalChildTransPos(item);
    }

    /// <summary>
    /// 英雄攻击土团/城墙战斗汇报(服务器攻击土团产生战斗汇报前计算)
    /// </summary>
    private void SetHeroRewardInfo()
    {
        // Lists the rewards of a hero attack, dispatch or tribe battle report in one section.
        Transform item = null;
        item = m_item_pool.AddItem("tribe_battle_reward_info_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        m_ui_container[item]["tribe_battle_title_lb"].text = DocmData.GetLabel(38215);

        float item_cell = 94f;
        List<Reward> rl = new List<Reward>();
        // The first non-null reward list wins, checked in the order hero attack, dispatch, tribe
        // battle. If all three are null, rl stays an empty list, so count is 0 and no rows are
        // built.
        if (m_report_param_hero_attack.m_reward_list != null)
        {
            rl = m_report_param_hero_attack.m_reward_list;
        }
        else if (m_report_param_dispatch.m_reward_list != null)
        {
            rl = m_report_param_dispatch.m_reward_list;
        }
        else if (m_report_param_tribe_battle.m_reward_list != null)
        {
            rl = m_report_param_tribe_battle.m_reward_list;
        }

        int count = rl.Count;
        ObjInstantian obj = new ObjInstantian();
        List<Transform> item_list = new List<Transform>();
        Transform item_template = m_ui_container[item]["reward_item"].transform;
        Transform container = m_ui_container[item]["reward_item_list"].transform;
        // Reward rows use a 94-unit cell.
        obj.Init(container, item_cell, 1, 1);
        obj.Instantiate(count, ref item_list);

        for (int i = 0; i < rl.Count; i++)
        {
            item_list[i].localScale = Vector3.one;
            // UITransform wraps the row so its labels can be reached by name, while the icon is
            // reached through m_ui_container on the same row.
            UITransform tf = new UITransform(item_list[i]);
            // Draws the reward icon into the nested reward transform under reward_item_icon.
            RewardUtil.SetReward(m_ui_container[item_list[i]]["reward_item_icon"]["reward"].transform, rl[i], true, false, true);
            tf["reward_name_desc"].text = rl[i].m_name;
            // The reward amount is passed as the argument of label 48.
            tf["reward_num_desc"].text = DocmData.GetEscLabel(48, rl[i].m_num.ToString());
        }

        CalChildTransPos(item);
    }

    /// <summary>
    /// 英雄战斗对比信息
    /// </summary>
    private void SetHeroFightContrastInfo()
    {
        // Builds the hero-versus-monster comparison for a hero attack report from
        // m_report_param_hero_attack.
        Transform item = null;
        item = m_item_pool.AddItem("hero_contrast_info_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        // Label 43 takes level and name as one '&'-joined argument string; a level 12 dragon, for
        // example, gives "12&" followed by its name.
        m_ui_container[item]["hero_info"]["title_info"]["attacker_hero_info_lb"].text = DocmData.GetEscLabel(43, m_report_param_hero_attack.m_dragon.m_level + "&" + m_report_param_hero_attack.m_dragon.m_name);
        m_ui_container[item]["hero_info"]["attacker_hero_icon"].icon = m_report_param_hero_attack.m_dragon.m_icon_name;
        // The hero icon and the monster icon both use a texture size limit of 220.
        m_ui_container[item]["hero_info"]["attacker_hero_icon"].limit_tex_size = 220f;
        // At max level only the max-level state shows. Otherwise the normal state shows, with the
        // gained experience passed through Util.LongValueToCommaString into label 60.
        if (m_report_param_hero_attack.m_show_dragon_maxlevel)
        {

            m_ui_container[item]["hero_info"]["hero_max_level_status"].active = true;
            m_ui_container[item]["hero_info"]["hero_normal_status"].active = false;
        }
        else
        {

            m_ui_container[item]["hero_info"]["hero_max_level_status"].active = false;
            m_ui_container[item]["hero_info"]["hero_normal_status"].active = true;
            m_ui_container[item]["hero_info"]["hero_normal_status"]["attacker_hero_normal_level_desc"].text = DocmData.GetEscLabel(60, Util.LongValueToCommaString(m_report_param_hero_attack.m_dragon.m_add_exp));

        }
        m_ui_container[item]["hero_info"]["normal_attack_effect"].text = DocmData.GetEscLabel(38178, m_report_param_hero_attack.m_dragon_attack_info.m_normal_attack_num.ToString());
        // The crit line is filled only when the attack was a crit; otherwise the label is hidden.
        if (m_report_param_hero_attack.m_dragon_attack_info.m_is_crit)
        {

            m_ui_container[item]["hero_info"]["special_attack_effect"].text = DocmData.GetEscLabel(38187, m_report_param_hero_attack.m_dragon_attack_info.m_crit_attack_num.ToString());
        }
        else
        {
            m_ui_container[item]["hero_info"]["special_attack_effect"].active = false;
        }

        // The monster side pairs the monster level with the report's target user name in the same
        // '&' form as the hero title.
        m_ui_container[item]["monster_info"]["title_info"]["defender_hero_info_lb"].text = DocmData.GetEscLabel(43, m_report_param_hero_attack.m_monster.m_level + "&" + m_report_detail.m_target_user_name);
        m_ui_container[item]["monster_info"]["defender_monster_icon"].icon = m_report_param_hero_attack.m_monster.m_icon_name;
        // A monster at zero or negative current HP is tinted gray (127/255, about 0.5 on each
        // channel); otherwise it is drawn at full white.
        if (m_report_param_hero_attack.m_monster.m_current_hp <= 0)
        {
            m_ui_container[item]["monster_info"]["defender_monster_icon"].color = new Color(127 / 255f, 127 / 255f, 127 / 255f);
        }
        else
        {
            m_ui_container[item]["monster_info"]["defender_monster_icon"].color = new Color(1, 1, 1);
        }

        m_ui_container[item]["monster_info"]["defender_monster_icon"].limit_tex_size = 220f;


        // Computes lost HP as a percentage of total HP; 1 lost out of 3, for example, gives
        // 33.333….
        float percent = m_report_param_hero_attack.m_monster.m_loss_hp * 100f / (float)m_report_param_hero_attack.m_monster.m_total_hp;
        // Multiplying by 100, casting to int and dividing back truncates to two decimals: 33.333…
        // becomes 3333 and then 33.33. F2 on the next line therefore prints 33.33 without rounding
        // up.
        percent = (int)(percent * 100) / 100f;
        m_ui_container[item]["monster_info"]["lose_hp_desc"].text = DocmData.GetEscLabel(29, percent.ToString("F2"));
        // The bar takes m_loss_hp_percent from the report as is, not the percentage computed
        // above.
        m_ui_container[item]["monster_info"]["defender_hp_progress_bar"].sliderValue = m_report_param_hero_attack.m_monster.m_loss_hp_percent;
        // The current HP percent is not truncated, so F2 rounds it; 66.666…, for example, prints
        // as 66.67.
        float percent_cur_hp = m_report_param_hero_attack.m_monster.m_current_hp * 100f / (float)m_report_param_hero_attack.m_monster.m_total_hp;
        m_ui_container[item]["monster_info"]["defender_hp_progress_bar"]["desc"].text = DocmData.GetEscLabel(5, percent_cur_hp.ToString("F2"));
        CalChildTransPos(item);
    }

    /// <summary>
    /// 部落战斗 攻击详细信息
    /// </summary>
    private void SetTribeBattleFightContrastInfo()
    {
        // Builds the attacker-versus-defender comparison for a tribe battle report from
        // m_report_detail and m_report_param_tribe_battle.
        Transform item = null;
        item = m_item_pool.AddItem("tribe_battle_contrast_info_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        // Result 0 shows the attacker as winner and the defender as loser; any other result swaps
        // the two.
        if (m_report_detail.m_result == 0)
        {
            m_ui_container[item]["attacker_win_tab"].active = true;
            m_ui_container[item]["attacker_lose_tab"].active = false;

            m_ui_container[item]["defender_win_tab"].active = false;
            m_ui_container[item]["defender_lose_tab"].active = true;
        }
        else
        {
            m_ui_container[item]["attacker_win_tab"].active = false;
            m_ui_container[item]["attacker_lose_tab"].active = true;

            m_ui_container[item]["defender_win_tab"].active = true;
            m_ui_container[item]["defender_lose_tab"].active = false;
        }
        // Player names pass through UiUtil.ConstrainStringSafe with 15 as the limit.
        m_ui_container[item]["top_info"]["attacker_name_lb"].text = UiUtil.ConstrainStringSafe(m_report_detail.m_source_user_name, 15);
        // Server id, x and y go to label 86 as one '&'-joined string; server 5 at (100, 200), for
        // example, gives "5&100&200".
        m_ui_container[item]["top_info"]["attacker_num_desc"].text = DocmData.GetEscLabel(86, m_report_detail.m_source_sever_id + "&" + m_report_detail.m_source_coord.m_x + "&" + m_report_detail.m_source_coord.m_y);
        // The sent, survived and died counts each pass through Util.LongValueToCommaString before
        // going into labels 38021, 38023 and 38024.
        m_ui_container[item]["troops_info"]["attacker_fouget_lb"].text = DocmData.GetEscLabel(38021, Util.LongValueToCommaString(m_report_param_tribe_battle.m_source_troop_result.m_raw_num));
        m_ui_container[item]["troops_info"]["attacker_survived_lb"].text = DocmData.GetEscLabel(38023, Util.LongValueToCommaString(m_report_param_tribe_battle.m_source_troop_result.m_survive_num));
        m_ui_container[item]["troops_info"]["attacker_killed_lb"].text = DocmData.GetEscLabel(38024, Util.LongValueToCommaString(m_report_param_tribe_battle.m_source_troop_result.m_died_num));
        m_ui_container[item]["hero_info"]["attacker_hero_name_lb"].text = m_report_param_tribe_battle.m_source_knight.m_name;
        m_ui_container[item]["hero_info"]["attacker_hero_level_lb"].text = DocmData.GetEscLabel(6, m_report_param_tribe_battle.m_source_knight.m_level.ToString());
        m_ui_container[item]["hero_info"]["attacker_hero_icon"].icon = m_report_param_tribe_battle.m_source_knight.m_icon_name;
        // For a max-level knight, the level and exp labels under attack_level_status_root are
        // hidden. Otherwise the max-level label there is hidden, and level (label 6) and gained
        // exp (label 38056) are filled.
        if (m_report_param_tribe_battle.m_source_knight.m_max_level)
        {
            m_ui_container[item]["hero_info"]["attack_level_status_root"]["attacker_hero_level_lb"].active = false;
            m_ui_container[item]["hero_info"]["attack_level_status_root"]["attacker_hero_exp_lb"].active = false;
        }
        else
        {
            m_ui_container[item]["hero_info"]["attack_level_status_root"]["attacker_hero_max_level_lb"].active = false;
            m_ui_container[item]["hero_info"]["attack_level_status_root"]["attacker_hero_level_lb"].text = DocmData.GetEscLabel(6, m_report_param_tribe_battle.m_source_knight.m_level.ToString());
            m_ui_container[item]["hero_info"]["attack_level_status_root"]["attacker_hero_exp_lb"].text = DocmData.GetEscLabel(38056, m_report_param_tribe_battle.m_source_knight.m_add_exp.ToString());
        }


        // The defender side mirrors the attacker block from the target fields, with no knight
        // block.
        m_ui_container[item]["defender_info"]["top_info"]["defender_name_lb"].text = UiUtil.ConstrainStringSafe(m_report_detail.m_target_user_name, 15);
        m_ui_container[item]["defender_info"]["top_info"]["defender_num_desc"].text = DocmData.GetEscLabel(86, m_report_detail.m_target_server_id + "&" + m_report_detail.m_target_coord.m_x + "&" + m_report_detail.m_target_coord.m_y);
        m_ui_container[item]["defender_info"]["troops_info"]["defender_fouget_lb"].text = DocmData.GetEscLabel(38021, Util.LongValueToCommaString(m_report_param_tribe_battle.m_defender_troop_result.m_raw_num));
        m_ui_container[item]["defender_info"]["troops_info"]["defender_survived_lb"].text = DocmData.GetEscLabel(38023, Util.LongValueToCommaString(m_report_param_tribe_battle.m_defender_troop_result.m_survive_num));
        m_ui_container[item]["defender_info"]["troops_info"]["defender_killed_lb"].text = DocmData.GetEscLabel(38024, Util.LongValueToCommaString(m_report_param_tribe_battle.m_defender_troop_result.m_died_num));
        CalChildTransPos(item);
    }

    /// <summary>
    /// 英雄攻击效果
    /// </summary>
    private void SetHeroAttackEffect()
    {
        // Builds the combo and bonus breakdown of a hero attack from m_dragon_attack_info.
        Transform item = null;
        item = m_item_pool.AddItem("hero_attack_effect_item");
        m_need_trans_list.Add(item);
        NGUITools.SetActive(item.gameObject, true);

        m_ui_container[item]["hero_attack_title_lb"].text = DocmData.GetLabel(38181);

        // Combo level and max combo count form one '&'-joined argument for label 38316.
        m_ui_container[item]["combo_desc"].text = DocmData.GetEscLabel(38316, m_report_param_hero_attack.m_dragon_attack_info.m_combo_level.ToString() + "&" + m_report_param_hero_attack.m_dragon_attack_info.m_max_combo_num);

        // Both branches call SetTab on live_status and fill the same attack, crit, combo and bonus
        // labels. Only when m_show_next_bonus is true is next_bonus filled; otherwise it is
        // hidden.
        if (m_report_param_hero_attack.m_show_next_bonus)
        {

            m_ui_container[item]["live_status"].SetTab();
            // Percent values reach label 5 as plain ToString output, with no fixed decimal format.
            m_ui_container[item]["live_status"]["cur_bonus"]["info_desc"].text = DocmData.GetEscLabel(5, m_report_param_hero_attack.m_dragon_attack_info.m_cur_combo_attack_percent.ToString());
            m_ui_container[item]["live_status"]["next_bonus"]["info_desc"].text = DocmData.GetEscLabel(5, m_report_param_hero_attack.m_dragon_attack_info.m_next_combo_attack_percent.ToString());
            m_ui_container[item]["live_status"]["normal_attack_num"]["info_lb"].text = DocmData.GetEscLabel(38360, m_report_param_hero_attack.m_dragon_attack_info.m_normal_attack_num.ToString());
            m_ui_container[item]["live_status"]["crits_attack_num"]["info_lb"].text = DocmData.GetEscLabel(38361, m_report_param_hero_attack.m_dragon_attack_info.m_crit_attack_num.ToString());
            m_ui_container[item]["live_status"]["cur_combo_num"]["info_lb"].text = DocmData.GetEscLabel(38362, m_report_param_hero_attack.m_dragon_attack_info.m_cur_combo_num.ToString());
            m_ui_container[item]["live_status"]["max_combo_num"]["info_lb"].text = DocmData.GetEscLabel(38363, m_report_param_hero_attack.m_dragon_attack_info.m_max_combo_num.ToString());
            m_ui_container[item]["live_status"]["cur_al_bonus"]["info_desc"].text = DocmData.GetEscLabel(5, m_report_param_hero_attack.m_dragon_attack_info.m_cur_al_combo_attack_percent.ToString());
        }
        else
        {
            m_ui_container[item]["live_status"].SetTab();
            m_ui_container[item]["live_status"]["next_bonus"].active = false;
            m_ui_container[item]["live_status"]["cur_bonus"]["info_desc"].text = DocmData.GetEscLabel(5, m_report_param_hero_attack.m_dragon_attack_info.m_cur_combo_attack_percent.ToString());
            m_ui_container[item]["live_status"]["normal_attack_num"]["info_lb"].text = DocmData.GetEscLabel(38360, m_report_param_hero_attack.m_dragon_attack_info.m_normal_attack_num.ToString());
            m_ui_container[item]["live_status"]["crits_attack_num"]["info_lb"].text = DocmData.GetEscLabel(38361, m_report_param_hero_attack.m_dragon_attack_info.m_crit_attack_num.ToString());
            m_ui_container[item]["live_status"]["cur_combo_num"]["info_lb"].text = DocmData.GetEscLabel(38362, m_report_param_hero_attack.m_dragon_attack_info.m_cur_combo_num.ToString());
            m_ui_container[item]["live_status"]["max_combo_num"]["info_lb"].text = DocmData.GetEscLabel(38363, m_report_param_hero_attack.m_dragon_attack_info.m_max_combo_num.ToString());
            m_ui_container[item]["live_status"]["cur_al_bonus"]["info_desc"].text = DocmData.GetEscLabel(5, m_report_param_hero_attack.m_dragon_attack_info.m_cur_al_combo_attack_percent.ToString());
        }

        CalChildTransPos(item);
    }

    /// <summary>
    /// 攻击成功
    /// </summary>
    private void SetAttackSuccessDetail()
    {
        // Entry point for a successful attack report. The title, resource, fight comparison,
        // reward and reward-collection sections are built in that order before the footer is
        // chosen.
        m_ui_container["report_title_name"].text = m_report_detail.m_title;

        SetTitleContent();
        SetResourceInfoItem();
        SetFightContrastInfoItem();
        SetRewardsInfoItem();
        SetRewardsCollectItem();
        // The footer depends on status; any status other than 0 or 1 leaves the footer tab
        // untouched.
        if (status == 0 )   // 有阅读权限个人邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["report_attack_tab"].transform);
            SetFooterMailBtnShow("report_attack_tab");

            //战败模式下隐藏继续按钮
            if (m_report_param_aggression.m_attacker_troop_result.m_survive_num <= 0 && m_is_active)
            {
                // Defeat here means zero or fewer surviving attacker troops, and it only counts
                // while m_is_active is set.
                m_ui_container["footer"]["report_attack_tab"]["battle_btn"].active = false;
            }
        }
        else if (status == 1) // 无阅读权限阶段分享邮件
        {
            // The shared view starts on alliance_attack_tab. Either check that follows switches it
            // to alliance_report_tab, and both can apply.
            m_report_footer_tab.SetTab(m_ui_container["alliance_attack_tab"].transform);

            //战败模式下隐藏继续按钮
            if (m_report_param_aggression.m_attacker_troop_result.m_survive_num <= 0 && m_is_active)
            {
                m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
            }

            // A target user id of 0 or below also switches the shared view to alliance_report_tab.
            if (m_report_detail.m_target_user_id<=0)
            {
                m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
            }

        }
    }

    /// <summary>
    /// 攻击雕像成功
    /// </summary>
    private void SetAttackIdolSuccessDetail()
    {
        // Follows the same footer flow as SetAttackSuccessDetail, but with no target-id check, and
        // in the personal view mail_btn is hidden every time.
        m_ui_container["report_title_name"].text = m_report_detail.m_title;

        SetTitleContent();
        // Types 41 and 42 use the tomb reward section and every other type uses the dark-force
        // reward section; SetAttackIdolItem runs after either one.
        if (m_report_detail.m_type == 41 || m_report_detail.m_type == 42)
        {
            SetTombRewardItem();
        }
        else
        {
            SetDarkForceRewardItem();
        }
        SetAttackIdolItem();
        if (status == 0)   // 有阅读权限个人邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["report_attack_tab"].transform);
            SetFooterMailBtnShow("report_attack_tab");

            //战败模式下隐藏继续按钮
            if (m_report_param_aggression.m_attacker_troop_result.m_survive_num <= 0 && m_is_active)
            {
                m_ui_container["footer"]["report_attack_tab"]["battle_btn"].active = false;
            }
            m_ui_container["footer"]["report_attack_tab"]["mail_btn"].active = false;
        }
        else if (status == 1) // 无阅读权限阶段分享邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["alliance_attack_tab"].transform);

            //战败模式下隐藏继续按钮
            if (m_report_param_aggression.m_attacker_troop_result.m_survive_num <= 0 && m_is_active)
            {
                m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
            }
        }
    }

    /// <summary>
    /// 侦查成功
    /// </summary>
    private void SetScoutOtherDetail()
    {
        // Entry point for scout reports. Which sections appear is driven by flags in
        // m_report_param_scout.
        m_ui_container["report_title_name"].text = m_report_detail.m_title;
        SetTitleContent();

        // For types 16, 35, 43, 48 and 54 with no target user (id 0 or below), only the
        // description section is built. Otherwise each section depends on its own flag and is
        // added in the fixed order written below.
        if ((m_report_detail.m_type == 16
            || m_report_detail.m_type == 35
            || m_report_detail.m_type == 43
            || m_report_detail.m_type == 48
            || m_report_detail.m_type == 54)
            && m_report_detail.m_target_user_id <= 0)
        {
            SetScoutDescItem();
        }
        else
        {
            if (m_report_param_scout.m_show_scout_desc)
            {
                SetScoutDescItem();
            }

            if (m_report_param_scout.m_show_resource)
            {
                SetScoutResourceInfoItem();
            }
            if (m_report_param_scout.m_show_building)
            {
                SetScoutBuildingInfoItem();
            }
            // The troop, wall and reinforcement flags share one rule: 0 or below skips the
            // section, 1 builds the rough version, and any higher value builds the detailed one.
            if (m_report_param_scout.m_show_troop_type > 0)
            {
                if (m_report_param_scout.m_show_troop_type == 1)
                {
                    SetScoutArmyRough();
                }
                else
                {
                    SetScoutArmyInfoItemContent();
                }
            }

            if (m_report_param_scout.m_show_citywall_type > 0)
            {
                if (m_report_param_scout.m_show_citywall_type == 1)
                {
                    SetScoutDefendsRough();
                }
                else
                {
                    SetScoutDefendsInfoItem();
                }
            }

            if (m_report_param_scout.m_show_reinforce_troop > 0)
            {
                if (m_report_param_scout.m_show_reinforce_troop == 1)
                {
                    SetScoutReinforceRough();

                }
                else
                {
                    SetScoutReinforceInfoItem();

                }
            }
            if (m_report_param_scout.m_show_dragon)
            {
                SetScoutHeroStatus();
            }
            if (m_report_param_scout.m_show_research)
            {
                SetScoutResearchInfoItem();
            }

            // Type 1 uses SetKnightScoutItem for knights and every other type uses
            // SetScoutOtherKnightInfoItem; both still require m_show_knight.
            if (m_report_detail.m_type == 1)
            {
                if (m_report_param_scout.m_show_knight)
                {
                    SetKnightScoutItem();
                }
            }
            else
            {
                if (m_report_param_scout.m_show_knight)
                {
                    SetScoutOtherKnightInfoItem();
                }
            }
            // The buff list appears whenever m_show_dragon_type is above 0.
            if (m_report_param_scout.m_show_dragon_type > 0)
            {
                SetScoutHeroSkillBuff();
            }
        }

        if (status == 0)   // 有阅读权限个人邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["report_scout_tab"].transform);
            // mail_btn is hidden for types 21, 29, 31 and 40. For types 16, 35, 43, 48 and 54 it
            // is hidden only when there is no target user. Other types leave it as the tab has it.
            if (m_report_detail.m_type == 21
                || m_report_detail.m_type == 29
                || m_report_detail.m_type == 31
                || m_report_detail.m_type == 40)
            {
                m_ui_container["report_scout_tab"]["mail_btn"].active = false;

            }
            else if (m_report_detail.m_type == 16
                || m_report_detail.m_type == 35
                || m_report_detail.m_type == 43
                || m_report_detail.m_type == 48
                || m_report_detail.m_type == 54)
            {
                if (m_report_detail.m_target_user_id <= 0)
                {
                    m_ui_container["report_scout_tab"]["mail_btn"].active = false;
                }
            }
            // recommend_btn shows only for type 40 with m_target_wild_level from 1 to 3 inclusive;
            // level 3, for example, shows it and level 4 hides it.
            if (m_report_detail.m_type == 40
                && m_report_detail.m_target_wild_level >= 1
                && m_report_detail.m_target_wild_level <= 3)
            {
                m_ui_container["report_scout_tab"]["recommend_btn"].active = true;
            }
            else
            {
                m_ui_container["report_scout_tab"]["recommend_btn"].active = false;
            }
        }
        else if (status == 1) // 无阅读权限阶段分享邮件
        {
            // Shared scout views all use alliance_report_tab, whatever the type.
            m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
        }
    }

    /// <summary>
    /// 被侦查试用邮件显示
    /// </summary>
    private void SetScoutedDetail()
    {
        // Builds only the title and title content, with no body sections. The personal view hides
        // recommend_btn on the scout tab.
        m_ui_container["report_title_name"].text = m_report_detail.m_title;
        SetTitleContent();


        if (status == 0)   // 有阅读权限个人邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["report_scout_tab"].transform);
            m_ui_container["report_scout_tab"]["recommend_btn"].active = false;
        }
        else if (status == 1) // 无阅读权限阶段分享邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
        }
    }

    /// <summary>
    /// 被反侦察详情显示
    /// </summary>
    private void SetAntiScoutedDetail()
    {
        // Touches the same widgets as SetScoutedDetail, with the same footer choice for each
        // status.
        m_ui_container["report_title_name"].text = m_report_detail.m_title;
        SetTitleContent();
        if (status == 0)   // 有阅读权限个人邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["report_scout_tab"].transform);
            m_ui_container["report_scout_tab"]["recommend_btn"].active = false;
        }
        else if (status == 1) // 无阅读权限阶段分享邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
        }
    }

    /// <summary>
    /// 军团占领详情显示
    /// </summary>
    private void SetOccupyDetail()
    {
        // Builds the resource, reward and reward-collection sections; the personal view uses
        // report_occupy_tab.
        m_ui_container["report_title_name"].text = m_report_detail.m_title;

        SetTitleContent();
        SetResourceInfoItem();
        SetRewardsInfoItem();
        SetRewardsCollectItem();
        if (status == 0)   // 有阅读权限个人邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["report_occupy_tab"].transform);

        }
        else if (status == 1) // 无阅读权限阶段分享邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
        }
    }

    /// <summary>
    /// 王城增援成功
    /// </summary>
    private void SetThroneReinforceDetail()
    {
        // The order of the footer checks matters. Status 0 first selects invalid_report_tab, and
        // the result 12 check selects it again. Status 1 selects alliance_report_tab only when the
        // result is not 12.
        m_ui_container["report_title_name"].text = m_report_detail.m_title;

        SetTitleContent();
        SetArmyInfoItemContent();

        SetRewardsInfoItem();
        SetRewardsCollectItem();
        if (status == 0 )   // 有阅读权限个人邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["invalid_report_tab"].transform);
        }
        // Result 12 takes invalid_report_tab for any status, so a shared report with result 12
        // does not get alliance_report_tab.
        if (m_report_detail.m_result == 12)
        {
            m_report_footer_tab.SetTab(m_ui_container["invalid_report_tab"].transform);
        }
        else if (status == 1) // 无阅读权限阶段分享邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
        }
    }

    /// <summary>
    /// 增援成功
    /// </summary>
    private void SetReinforceDetail()
    {
        // Builds the army list plus rewards for a reinforcement report.
        m_ui_container["report_title_name"].text = m_report_detail.m_title;

        SetTitleContent();

        SetArmyInfoItemContent();


        SetRewardsInfoItem();
        SetRewardsCollectItem();
        if (status == 0)   // 有阅读权限个人邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["other_report_tab"].transform);
        }

        // This check runs after the status 0 branch, so result 12 replaces other_report_tab with
        // invalid_report_tab. Status 1 gets alliance_report_tab only when the result is not 12.
        if (m_report_detail.m_result == 12)
        {
            m_report_footer_tab.SetTab(m_ui_container["invalid_report_tab"].transform);
        }
 
        else if (status == 1) // 无阅读权限阶段分享邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
        }
    }

    /// <summary>
    /// 集结部队
    /// </summary>
    private void SetRallyReinforceDetail()
    {
        // Unlike the other entry points, sets neither report_title_name nor a footer tab; only the
        // title content and the army list are built.
        SetTitleContent();

        SetArmyInfoItemContent();

    }

    /// <summary>
    /// 运输详情显示
    /// </summary>
    private void SetTransportDetail()
    {
        // Builds the same sections as SetOccupyDetail, but the personal view uses
        // other_report_tab.
        m_ui_container["report_title_name"].text = m_report_detail.m_title;

        SetTitleContent();
       
        SetResourceInfoItem();

        SetRewardsInfoItem();
        SetRewardsCollectItem();
        if (status == 0)   // 有阅读权限个人邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["other_report_tab"].transform);
        }
        else if (status == 1) // 无阅读权限阶段分享邮件
        {
            m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
        }
    }    
}
