/*
 * Computes the amount of each resource type that is protected. Each resource's flat protection
 * buff is scaled by the all-resource percent buff, where 10000 means 100%, and floored.
 */
using UnityEngine;

public class WareHouseModel
{
    public static WareHouseBrief GetWareHouseBrief()
    {
        WareHouseBrief brief = new WareHouseBrief();
        // Example: a gold protection of 5000 with an all-resource percent of 2000 gives floor(5000
        // × 1.2) = 6000.
        brief.m_gold_protect = Mathf.FloorToInt(BuffModel.GetTotalBuff((int)BUFF_TYPE.GOLD_PROTECTION) * (1f + BuffModel.GetTotalBuff((int)BUFF_TYPE.ALL_RESOURCE_PROTECTION_PERCENT) / 10000f));
        brief.m_food_protect = Mathf.FloorToInt(BuffModel.GetTotalBuff((int)BUFF_TYPE.FOOD_PROTECTION) * (1f + BuffModel.GetTotalBuff((int)BUFF_TYPE.ALL_RESOURCE_PROTECTION_PERCENT) / 10000f));
        brief.m_wood_protect = Mathf.FloorToInt(BuffModel.GetTotalBuff((int)BUFF_TYPE.WOOD_PROTECTION) * (1f + BuffModel.GetTotalBuff((int)BUFF_TYPE.ALL_RESOURCE_PROTECTION_PERCENT) / 10000f));
        brief.m_stone_protect = Mathf.FloorToInt(BuffModel.GetTotalBuff((int)BUFF_TYPE.STONE_PROTECTION) * (1f + BuffModel.GetTotalBuff((int)BUFF_TYPE.ALL_RESOURCE_PROTECTION_PERCENT) / 10000f));
        brief.m_ore_protect = Mathf.FloorToInt(BuffModel.GetTotalBuff((int)BUFF_TYPE.ORE_PROTECTION) * (1f + BuffModel.GetTotalBuff((int)BUFF_TYPE.ALL_RESOURCE_PROTECTION_PERCENT) / 10000f));
        return brief;
    }
}
