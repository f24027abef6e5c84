/*
 * Holds one dragon equipment plan: its id, a display name from label 47292 filled with that id,
 * and an initially empty equipment list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DragonPlanBrief
{
    public int m_plan_id;
    public string m_plan_name;
    public List<DragonEquip> m_equip_list;

    public DragonPlanBrief(int plan_id)
    {
        m_plan_id = plan_id;
        m_plan_name = DocmData.GetEscLabel(47292, plan_id.ToString());
        m_equip_list = new List<DragonEquip>();
    }
}
