using System.Collections.Generic;

/// <summary>
/// Figures of the house window: what a house of the given level gives by itself (from the house
/// building's bonus table of the current age) next to what the player's buffs give altogether.
/// </summary>
public class HouseModel
{
    public static HouseBrief GetHouseBrief(int level)
    {
        HouseBrief brief = new HouseBrief();
        GameBaseData.Building building = BuildingModel.GetBuildingByType((int)BUILDING_FUNCTION_TYPE.HOUSE);

        // Gold is what the houses hand out; its total production and capacity are the city's.
        brief.m_self_bouns = GetLevelBuff(building, level, (int)BUFF_TYPE.GOLD_PRODUCTION);
        brief.m_total_bouns = BuffModel.GetTotalBuff((int)BUFF_TYPE.GOLD_PRODUCTION, true);
        brief.m_total_capacity = (int)ResourceModel.GetTotalCapacity((int)RESOURCE_ID.GOLD);

        // Percent buffs are kept in ten-thousandths.
        brief.m_self_train_speed = GetLevelBuff(building, level, (int)BUFF_TYPE.ALL_TROOP_TRAIN_SPEED) / 100f;
        brief.m_total_train_speed = BuffModel.GetTotalBuff((int)BUFF_TYPE.ALL_TROOP_TRAIN_SPEED, true) / 100f;
        brief.m_cur_troop_attack = BuffModel.GetTotalBuff((int)BUFF_TYPE.ALL_TROOP_ATTACK, true) / 100f;

        return brief;
    }

    /// <summary>
    /// The value of one buff of the building at that level (its bonus table is indexed by level - 1),
    /// 0 when the level or the buff is not in the table.
    /// </summary>
    private static int GetLevelBuff(GameBaseData.Building building, int level, int buff_id)
    {
        List<GameBaseData.BuffDict> level_list = building.b.b0;
        if (level <= 0 || level_list == null || level > level_list.Count)
        {
            return 0;
        }
        Dictionary<int, GameBaseData.Buff> dict = level_list[level - 1].dict;
        if (dict == null || !dict.ContainsKey(buff_id))
        {
            return 0;
        }
        List<int> values = dict[buff_id].list;
        return values != null && values.Count > 1 ? values[1] : 0;
    }
}
