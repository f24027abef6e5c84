using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds what the Effect window needs to fly collected rewards from where they were won to the
/// header: a CollectEffectParam from the caller's rewards, and from it one CollectEffectBrief for
/// each reward and buff, with the kind of effect, the icon and how many icons fly.
/// </summary>
public class EffectModel
{
    /// <summary>
    /// Set while a window plays its own reward tween, so that other effects wait for it.
    /// </summary>
    public static bool m_is_playing_tween = false;

    // No more icons than this fly for one reward, however large its amount.
    private const int MAX_COLLECT_COUNT = 5;

    public static void Init()
    {
        m_is_playing_tween = false;
    }

    #region param
    public static CollectEffectParam GetSimpleCollectParam(Vector3 screen_pos_start, List<Reward> reward_list, List<BuffReward> buff_list = null, Vector3 screen_pos_end = default(Vector3), bool play_immediately = true)
    {
        CollectEffectParam param = new CollectEffectParam();
        param.screen_pos_start = screen_pos_start;
        param.screen_pos_start_list = new List<Vector3>();
        param.scale_start = Vector3.one;
        param.screen_pos_end = screen_pos_end;
        param.reward_list = reward_list != null ? reward_list : new List<Reward>();
        param.buff_list = buff_list != null ? buff_list : new List<BuffReward>();
        param.play_immediately = play_immediately;
        param.m_is_lucky_bag = false;
        param.m_end_pos_need_move = false;
        return param;
    }

    /// <summary>
    /// As above, with one start position per reward, in order; the first is also the common start.
    /// </summary>
    public static CollectEffectParam GetSimpleCollectParam(List<Vector3> screen_pos_start_list, List<Reward> reward_list)
    {
        CollectEffectParam param = GetSimpleCollectParam(screen_pos_start_list.Count > 0 ? screen_pos_start_list[0] : Vector3.zero, reward_list);
        param.screen_pos_start_list = screen_pos_start_list;
        return param;
    }

    /// <summary>
    /// The rewards and buffs of a finished research (now at level) fly from the building it was
    /// researched in.
    /// </summary>
    public static CollectEffectParam GetResearchCollectParam(int pos_id, int research_id, int level)
    {
        ResearchDetail research_detail = ResearchModel.GetResearchDetail(research_id);
        return GetSimpleCollectParam(GetBuildingScreenPos(pos_id), research_detail.m_reward_list, research_detail.m_buff_list);
    }

    /// <summary>
    /// The rewards and buffs of a finished building level fly from the building.
    /// </summary>
    public static CollectEffectParam GetBuildingCollectParam(int pos_id)
    {
        BuildingDetail building_detail = BuildingModel.GetBuildingDetailByPos(pos_id);
        return GetSimpleCollectParam(GetBuildingScreenPos(pos_id), building_detail.m_reward_list, building_detail.m_buff_list);
    }

    private static Vector3 GetBuildingScreenPos(int pos_id)
    {
        Vector3 world_pos = FreeMapCreate.IdToPos(pos_id, Const.FREE_MAP_WIDTH, Const.FREE_MAP_HEIGHT);
        Camera camera = Camera.main;
        if (camera == null)
        {
            return world_pos;
        }
        return camera.WorldToScreenPoint(world_pos);
    }
    #endregion

    #region brief
    public static List<CollectEffectBrief> GetCollectEffectBriefList(CollectEffectParam param)
    {
        List<CollectEffectBrief> list = new List<CollectEffectBrief>();
        if (param.reward_list != null)
        {
            for (int i = 0; i < param.reward_list.Count; i++)
            {
                list.Add(ParseRewardBrief(param, param.reward_list[i], param.screen_pos_start));
            }
        }
        if (param.buff_list != null)
        {
            for (int i = 0; i < param.buff_list.Count; i++)
            {
                list.Add(ParseBuffBrief(param, param.buff_list[i], param.screen_pos_start));
            }
        }
        return list;
    }

    /// <summary>
    /// As GetCollectEffectBriefList, but reward i starts from screen_pos_start_list[i] (the last
    /// start for rewards beyond the list, screen_pos_start when the list is empty).
    /// </summary>
    public static List<CollectEffectBrief> GetCollectEffectBriefListWithPosList(CollectEffectParam param)
    {
        List<CollectEffectBrief> list = new List<CollectEffectBrief>();
        List<Vector3> pos_list = param.screen_pos_start_list != null ? param.screen_pos_start_list : new List<Vector3>();
        if (param.reward_list != null)
        {
            for (int i = 0; i < param.reward_list.Count; i++)
            {
                Vector3 start = pos_list.Count == 0 ? param.screen_pos_start : pos_list[Mathf.Min(i, pos_list.Count - 1)];
                list.Add(ParseRewardBrief(param, param.reward_list[i], start));
            }
        }
        return list;
    }

    private static CollectEffectBrief ParseRewardBrief(CollectEffectParam param, Reward reward, Vector3 screen_pos_start)
    {
        CollectEffectBrief brief = new CollectEffectBrief();
        brief.collect_efffect_type = param.m_is_lucky_bag ? (int)COLLECT_EFFECT_TYPE.LUCKY_BAG : GetCollectEffectType(reward);
        brief.screen_pos_start = screen_pos_start;
        brief.scale_start = param.scale_start;
        brief.screen_pos_end = param.screen_pos_end;
        brief.reward = reward;
        brief.icon_name = string.IsNullOrEmpty(reward.m_icon_name) ? DataUtil.GetIconName(ICON_TYPE.REWARD, reward.m_type) : reward.m_icon_name;
        brief.m_prefab_name = GetPrefabName(brief.collect_efffect_type);
        brief.m_collect_count = (int)Mathf.Clamp(reward.m_num, 1, MAX_COLLECT_COUNT);
        brief.play_immediately = param.play_immediately;
        brief.m_end_pos_need_move = param.m_end_pos_need_move;
        return brief;
    }

    private static CollectEffectBrief ParseBuffBrief(CollectEffectParam param, BuffReward buff, Vector3 screen_pos_start)
    {
        CollectEffectBrief brief = new CollectEffectBrief();
        brief.collect_efffect_type = (int)COLLECT_EFFECT_TYPE.OTHER;
        brief.screen_pos_start = screen_pos_start;
        brief.scale_start = param.scale_start;
        brief.screen_pos_end = param.screen_pos_end;
        brief.icon_name = buff.m_icon_name;
        brief.m_prefab_name = GetPrefabName(brief.collect_efffect_type);
        brief.m_collect_count = 1;
        brief.play_immediately = param.play_immediately;
        brief.m_end_pos_need_move = param.m_end_pos_need_move;
        return brief;
    }

    /// <summary>
    /// Resources fly by kind (resource ids 1 to 5: gold, food, wood, stone, iron), gems, exp,
    /// items, crystals and scrolls each have their own effect, and anything else the common one.
    /// </summary>
    private static int GetCollectEffectType(Reward reward)
    {
        switch (reward.m_type)
        {
            case (int)REWARD_TYPE.GEM:
                return (int)COLLECT_EFFECT_TYPE.GEMS;
            case (int)REWARD_TYPE.LORD_EXP:
            case (int)REWARD_TYPE.KNIGHT_EXP:
                return (int)COLLECT_EFFECT_TYPE.HERO_EXP;
            case (int)REWARD_TYPE.ITEM:
                return (int)COLLECT_EFFECT_TYPE.ITEM;
            case (int)REWARD_TYPE.EQUIP_CRYSTAL:
            case (int)REWARD_TYPE.EQUIP_SPECIAL_CRYSTAL:
                return (int)COLLECT_EFFECT_TYPE.CRYSTAL;
            case (int)REWARD_TYPE.EQUIP_MATERIAL:
                return (int)COLLECT_EFFECT_TYPE.SCROLL;
            case (int)REWARD_TYPE.RESOURCE:
                switch (reward.m_id)
                {
                    case 1:
                        return (int)COLLECT_EFFECT_TYPE.RESOURCE_GOLD;
                    case 2:
                        return (int)COLLECT_EFFECT_TYPE.RESOURCE_FOOD;
                    case 3:
                        return (int)COLLECT_EFFECT_TYPE.RESOURCE_WOOD;
                    case 4:
                        return (int)COLLECT_EFFECT_TYPE.RESOURCE_STONE;
                    case 5:
                        return (int)COLLECT_EFFECT_TYPE.RESOURCE_IRON;
                }
                return (int)COLLECT_EFFECT_TYPE.OTHER;
        }
        return (int)COLLECT_EFFECT_TYPE.OTHER;
    }

    private static string GetPrefabName(int collect_effect_type)
    {
        return "collect_effect_" + ((COLLECT_EFFECT_TYPE)collect_effect_type).ToString().ToLower();
    }
    #endregion

    /// <summary>
    /// The age the player reaches next.
    /// </summary>
    public static int GetNextAge()
    {
        return PlayerModel.Age() + 1;
    }
}
