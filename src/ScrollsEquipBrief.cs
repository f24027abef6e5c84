/*
 * Groups a scroll brief with its equipment, cost, materials, per-entry forge chances and nested
 * lists of buffs to display.
 */
using System.Collections.Generic;
public struct ScrollsEquipBrief
{

	public ScrollsBrief m_sb;
	public GameEquipment m_ge;
	public EquipCost m_equip_cost;
	public List<Matter> m_mat_list;
	public List<float> m_forge_chance_list;
	public int m_max_chance_index;
	public int m_max_soul_level;
	public bool m_can_forge;
	public List<List<EquipBuffBrief>> m_display_buff_list;

}
