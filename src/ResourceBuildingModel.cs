/*
 * Fills the info panel of a resource building by mapping its function type to a resource id,
 * copying that resource's city totals from ResourceModel, and computing the building's own output
 * at the given level with research buffs applied. Function types 15 to 18 map to resources 1 to 4,
 * and any other type or invalid base data returns the brief with its defaults.
 */
using UnityEngine;

public class ResourceBuildingModel
{
    public ResourceBuildingModel()
    {
    }

    public static ResourceBuildingBrief GetResourceBuildingBrief(int function_type, int level)
    {
        ResourceBuildingBrief brief = new ResourceBuildingBrief();
        JSONObject base_data = UserData.GetBaseJson();
        GameBaseData.Building m_building = BuildingModel.GetBuildingByType(function_type);
        
        if (JSONObject.IsValid(base_data))
        {
            int m_res_id = -1;
            switch (function_type)
            {
                case 15://coal
                    m_res_id = 1;
                    break;
                case 16://water
                    m_res_id = 2;
                    break;
                case 17://ore
                    m_res_id = 3;
                    break;
                case 18://silicon
                    m_res_id = 4;
                    break;
                default:
                    break;
            }
            if (m_res_id > 0)
            {
                brief.m_id = m_res_id;
                brief.m_total_production = ResourceModel.GetTotalProduction(m_res_id);
                brief.m_upkeep = ResourceModel.GetTotalUpkeep(m_res_id);
                brief.m_is_upkeep = brief.m_id == 1;
                brief.m_total_capacity = ResourceModel.GetTotalCapacity(m_res_id);
                // Each resource selects three values: a research buff added to the shared buff 36,
                // the key of its output in the building's per-level buff dict, and a buff whose
                // total divided by 100 becomes the bonus.
                int research_type = 2;
                int buffdict_key = 87;
                int resource_buff_id = 49;
                switch (m_res_id)
                {
                    case 1://coal
                        research_type = 2;//1粮食 cate;2 coal
                        buffdict_key = 87;//buffkey
                        resource_buff_id = 49;
                        break;
                    case 2://water
                        research_type = 3;
                        buffdict_key = 88;
                        resource_buff_id = 50;
                        break;
                    case 3://ore
                        research_type = 4;
                        buffdict_key = 89;
                        resource_buff_id = 51;
                        break;
                    case 4://silicon
                        research_type = 5;
                        buffdict_key = 90;
                        resource_buff_id = 52;
                        break;
                    case 0://food
                        research_type = 1;
                        buffdict_key = 86;
                        resource_buff_id = 53;
                        break;
                    default:
                        break;
                }
                brief.m_self_production = 0;
                if (level > 0)
                {
                    // Base output is index 1 of the key's entry in the level's buff dict, with
                    // level L at index L-1; level 0 yields 0.
                    brief.m_self_production = m_building.b.b0[level - 1].dict[buffdict_key].list[1];
                }
                //科技增幅产量 
                int total_bufval = (BuffModel.GetTotalBuff(research_type, true) + BuffModel.GetTotalBuff(36, true));
                // Buffs are in units of 1/10000: base 1000 with buffs totalling 1500 adds 150,
                // giving 1150, and the added part is truncated.
                brief.m_self_production += (int)(brief.m_self_production * (total_bufval / 10000.0d));

                //增产比
                brief.m_total_bonus = BuffModel.GetTotalBuff(resource_buff_id, true) / 100f;
            }
        }
        
        return brief;

    }
}
