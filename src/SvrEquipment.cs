/*
 * One owned equipment instance: a long server id kept apart from the int m_id, its basics,
 * position and plan position, times, status, level, crystals and three buff lists.
 */
using System.Collections.Generic;
public struct SvrEquipment
{

	public long m_svr_equip_id;
	public int m_id;
	public EquipmentBasic m_baisc;
	public int m_pos;
	public long m_end_time;
	public long m_get_time;
	public long m_up_effect_time;
	public int m_status;
	public List<Matter> m_crystal_list;
	public List<EquipBuffBrief> m_buff_list;
	public List<EquipBuffBrief> m_base_buff_list;
	public List<EquipBuffBrief> m_mystery_buff_list;
	public GameEquipment m_ge;
	public bool m_can_reslove;
	public int m_level;
	public int m_plan_pos;

}
