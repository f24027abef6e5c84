/*
 * Builds the lists behind the watch tower view. GetUnfriendlyList returns an empty list without a
 * watch tower. Otherwise it gathers in-progress occupy and random actions from other alliances in
 * the OTHER relation list, and prunes the OTHER_ALLIANCE list of actions sent by the player's side
 * or aimed at targets the player does not hold. It then uses the pruned list to drop matching
 * action ids and re-add only actions on held targets. RANDOM_RETURN actions matching the player's
 * own RANDOM_OUT targets are also added. GetFriendlyList keeps in-progress reinforcements from the
 * player's alliance.
 */
using System.Collections.Generic;
using UnityEngine;

public class WatchTowerModel
{
    public static List<ActionDetail> GetUnfriendlyList()
    {
        List<ActionDetail> info_list = new List<ActionDetail>();
        if (!BuildingModel.HasWatchTower())
        {
            return info_list;
        }

        // 所有action
        List<ActionDetail> all_action_list = ActionModel.GetActionDetailListByRelation(ActionType.ACTION_RELATION_TYPE_OTHER);
        // 所有的城内action
        List<ActionDetail> all_city_detail_list = ActionModel.GetActionDetailListByRelation(ActionType.ACTION_RELATION_TYPE_SELF_ALLIANCE);

        // 遍历所有的大地图action
        List<ActionDetail> all_action_on_map_list = ActionModel.GetActionDetailListByRelation(ActionType.ACTION_RELATION_TYPE_OTHER_ALLIANCE);

        //移除无效数据
        for (int i = all_action_on_map_list.Count - 1; i >= 0; i--)
        {
            // The loop runs backwards so RemoveAt is safe. The king-civil and ruler-capital
            // branches continue after removing, so no later test reads a shifted index; the
            // remaining tests form one if/else chain.
            ActionDetail detail = all_action_on_map_list[i];
            int detail_type = detail.m_action_type;
            bool is_occupy_king_civil_action = detail_type == (int)ACTION_TYPE.OCCUPY_KING_CIVIL || detail_type == (int)ACTION_TYPE.OCCUPY_KING_CIVIL_BACK;
            bool is_occupy_ruler_capital_action = detail_type == (int)ACTION_TYPE.OCCUPY_RULER_CAPITAL || detail_type == (int)ACTION_TYPE.OCCUPY_RULER_CAPITAL_BACK;
            bool is_occupy_iron_throne_action = detail_type == (int)ACTION_TYPE.OCCUPY_IRON_THRONE || detail_type == (int)ACTION_TYPE.OCCUPY_IRON_THRONE_BACK;
            bool is_occupy_capital_action = detail_type == (int)ACTION_TYPE.OCCUPY_CAPITAL || detail_type == (int)ACTION_TYPE.OCCUPY_CAPITAL_BACK;
            bool is_occupy_alliance_building = detail_type == (int)ACTION_TYPE.OCCUPY_ALLIANCE_BUILDING || detail_type == (int)ACTION_TYPE.OCCUPY_ALLIANCE_BUILDING_BACK;
            bool is_occupy_fortress = detail_type == (int)ACTION_TYPE.OCCUPY_FORTRESS || detail_type == (int)ACTION_TYPE.OCCUPY_FORTRESS_BACK;
            // is_occupy_king is true when ManorModel.IsAllianceOccupyThrone returns false for the
            // target server; king-civil actions are dropped in that case.
            bool is_occupy_king = !ManorModel.IsAllianceOccupyThrone(detail.m_target_sid);
            // For every type pruned below, an action sent by the player or by the player's
            // alliance is dropped.
            bool is_self_or_alliance_send = UserData.IsSelf((int)detail.m_source_user_id) || AllianceModel.IsSelfAlliance(detail.m_source_alliance_id);
            if (is_occupy_king_civil_action)
            {
                if (is_occupy_king || is_self_or_alliance_send)
                {
                    all_action_on_map_list.RemoveAt(i);
                    continue;
                }
            }
            if (is_occupy_ruler_capital_action)
            {
                // Ruler-capital actions survive only while the player is the super king.
                bool king_ruler_capital = SuperManorModel.IsSuperKing();
                if (!king_ruler_capital || is_self_or_alliance_send)
                {
                    all_action_on_map_list.RemoveAt(i);
                    continue;
                }
            }
            if (is_occupy_iron_throne_action)
            {
                // Iron-throne actions survive only when the player's side occupies the target
                // coordinate.
                bool own_iron_throne = IronThroneModel.IsIronThroneOccupier(Util.CoordToInt(detail.m_target_crood));
                if (!own_iron_throne || is_self_or_alliance_send)
                {
                    all_action_on_map_list.RemoveAt(i);
                }
            }
            else if (is_occupy_capital_action)
            {
                bool own_capital = CapitalModel.IsCapitalOccupier(Util.CoordToInt(detail.m_target_crood), detail.m_target_sid);
                if (!own_capital || is_self_or_alliance_send)
                {
                    Debug.LogError(" own_capital " + own_capital + " is_self_or_alliance_send " + is_self_or_alliance_send + "action.m_target_sid " + detail.m_target_sid);
                    all_action_on_map_list.RemoveAt(i);
                }
            }
            else if (is_occupy_fortress)
            {
                FortressBasic fortress_basic = new FortressBasic();
                // Fortress actions survive only when GetOccupyFortress reports the player's side
                // holding the target; the out value is not used afterwards.
                bool own_fortress = FortressModel.GetOccupyFortress(detail.m_target_sid, Util.CoordToInt(detail.m_target_crood), out fortress_basic);
                if (!own_fortress || is_self_or_alliance_send)
                {
                    all_action_on_map_list.RemoveAt(i);
                }
            }
        }

        // First pass: any in-progress action of a listed type whose source alliance is not the
        // player's own is collected.
        for (int i = 0; i < all_action_list.Count; i++)
        {
            if (all_action_list[i].m_action_status == (int)ACTION_STATUS.INPROGRESS)
            {
                if (all_action_list[i].m_action_type == (int)ACTION_TYPE.RANDOM_RETURN ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.RANDOM_RUN ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.RANDOM_RUN_BACK ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_KING_CIVIL ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_KING_CIVIL_BACK ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_FORTRESS ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_FORTRESS_BACK ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_IRON_THRONE ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_IRON_THRONE_BACK ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_CAPITAL ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_CAPITAL_BACK||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_ALLIANCE_BUILDING ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_ALLIANCE_BUILDING_BACK ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_RULER_CAPITAL ||
                    all_action_list[i].m_action_type == (int)ACTION_TYPE.OCCUPY_RULER_CAPITAL_BACK)
                {
                    if (!AllianceModel.IsSelfAlliance(all_action_list[i].m_source_alliance_id)) // 不是自己联盟是敌人
                    {
                        info_list.Add(all_action_list[i]);
                    }
                }
            }
        }

        // 是否是国王
        bool is_king = SuperManorModel.IsSuperKing();

        // 处理 人去国空 的action
        for (int i = 0; i < all_action_on_map_list.Count; i++)
        {
            ActionDetail action = all_action_on_map_list[i];

            bool own_iron_throne = IronThroneModel.IsIronThroneOccupier(Util.CoordToInt(action.m_target_crood));

            bool own_capital = CapitalModel.IsCapitalOccupier(Util.CoordToInt(action.m_target_crood), action.m_svr_id);

            int action_type = action.m_action_type;

            if (action.m_action_status == (int)ACTION_STATUS.INPROGRESS
                && (action_type == (int)ACTION_TYPE.OCCUPY_KING_CIVIL
                    || action_type == (int)ACTION_TYPE.OCCUPY_KING_CIVIL_BACK
                    || action_type == (int)ACTION_TYPE.OCCUPY_IRON_THRONE
                    || action_type == (int)ACTION_TYPE.OCCUPY_IRON_THRONE_BACK
                    || action_type == (int)ACTION_TYPE.OCCUPY_CAPITAL
                    || action_type == (int)ACTION_TYPE.OCCUPY_CAPITAL_BACK
                    || action_type == (int)ACTION_TYPE.OCCUPY_FORTRESS
                    || action_type == (int)ACTION_TYPE.OCCUPY_FORTRESS_BACK
                    || action_type == (int)ACTION_TYPE.OCCUPY_ALLIANCE_BUILDING
                    || action_type == (int)ACTION_TYPE.OCCUPY_ALLIANCE_BUILDING_BACK
                    || action_type == (int)ACTION_TYPE.OCCUPY_RULER_CAPITAL
                    || action_type == (int)ACTION_TYPE.OCCUPY_RULER_CAPITAL_BACK))
            {
                // The action's id is first removed from info_list, so an action found in both
                // lists appears at most once. Example: a capital action added in the first pass is
                // dropped again here when own_capital is false.
                for (int j = info_list.Count - 1; j >= 0; j--)
                {
                    if (info_list[j].m_action_id == action.m_action_id)
                    {
                        info_list.RemoveAt(j);
                        break;
                    }
                }

                if (action_type == (int)ACTION_TYPE.OCCUPY_KING_CIVIL || action_type == (int)ACTION_TYPE.OCCUPY_KING_CIVIL_BACK)
                {
                    // King-civil actions return only when the player is king of the target server.
                    bool own_manor = ManorModel.IsKing(UserData.GetUserId(), action.m_target_sid);

                    if (own_manor)
                    {
                        info_list.Add(action);
                    }
                }
                else if (action_type == (int)ACTION_TYPE.OCCUPY_RULER_CAPITAL || action_type == (int)ACTION_TYPE.OCCUPY_RULER_CAPITAL_BACK)
                {
                    if (is_king)
                    {
                        info_list.Add(action);
                    }
                }
                else if (action_type == (int)ACTION_TYPE.OCCUPY_IRON_THRONE || action_type == (int)ACTION_TYPE.OCCUPY_IRON_THRONE_BACK)
                {
                    if (own_iron_throne)
                    {
                        info_list.Add(action);
                    }
                }
                else if (action_type == (int)ACTION_TYPE.OCCUPY_ALLIANCE_BUILDING || action_type == (int)ACTION_TYPE.OCCUPY_ALLIANCE_BUILDING_BACK)
                {
                    // Alliance-building actions return only when the building at the target
                    // coordinate belongs to the player.
                    int target_user_id = AllianceBuildingModel.GetBuildUserIdByPos(Util.CoordToInt(action.m_target_crood));
                    bool is_self_building = UserData.IsSelf(target_user_id);
                    if (is_self_building)
                    {
                        info_list.Add(action);
                    }
                }
                else if (action_type == (int)ACTION_TYPE.OCCUPY_CAPITAL || action_type == (int)ACTION_TYPE.OCCUPY_CAPITAL_BACK)
                {
                    if (own_capital)
                    {
                        info_list.Add(action);
                    }
                }
                else if (action_type == (int)ACTION_TYPE.OCCUPY_FORTRESS || action_type == (int)ACTION_TYPE.OCCUPY_FORTRESS_BACK)
                {
                    bool is_fortress_king = FortressModel.IsFortressKing(action.m_target_sid, Util.CoordToInt(action.m_target_crood));
                    if (is_fortress_king)
                    {
                        info_list.Add(action);
                    }
                }
            }
            else if (action.m_action_status == (int)ACTION_STATUS.INPROGRESS && action_type == (int)ACTION_TYPE.RANDOM_RETURN)
            { 
                //随机攻击城识别也放在这里

                for (int j = 0; j < all_city_detail_list.Count; j++)
                {
                    if (all_city_detail_list[j].m_action_type == (int)ACTION_TYPE.RANDOM_OUT)
                    {
                        if (action.m_target_city_id == all_city_detail_list[j].m_target_city_id)
                        {
                            for (int k = info_list.Count - 1; k >= 0; k--)
                            {
                                if (info_list[k].m_action_id == action.m_action_id)
                                {
                                    info_list.RemoveAt(k);
                                    break;
                                }
                            }
                            info_list.Add(action);
                        }
                    }
                }

            }
        }

        return info_list;
    }

    /// <summary>
    /// Unlike GetUnfriendlyList, this does not check for a watch tower.
    /// </summary>
    public static List<ActionDetail> GetFriendlyList()
    {
        // 所有action
        List<ActionDetail> all_action_list = ActionModel.GetActionDetailListByRelation(ActionType.ACTION_RELATION_TYPE_OTHER);

        List<ActionDetail> info_list = new List<ActionDetail>();

        // 获取所有自己联盟Action
        for (int i = 0; i < all_action_list.Count; i++)
        {
            if (all_action_list[i].m_action_status == (int)ACTION_STATUS.INPROGRESS)
            {
                if (IsFriendlyActionType(all_action_list[i]))
                {
                    info_list.Add(all_action_list[i]);
                }
            }
        }

        // 筛选掉非本联盟的Action
        for (int i = info_list.Count - 1; i >= 0; i--)
        {
            if (!AllianceModel.IsSelfAlliance(info_list[i].m_source_alliance_id))
            {
                info_list.RemoveAt(i);
            }
        }

        return info_list;
    }

    private static bool IsFriendlyActionType(ActionDetail action)
    {
        return action.m_action_type == (int)ACTION_TYPE.REINFORCEMENT || action.m_action_type == (int)ACTION_TYPE.REINFORCEMENT_BACK;
    }
}
