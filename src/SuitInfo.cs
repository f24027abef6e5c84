/*
 * Pairs a list of equipment types with a list of equipment buffs.
 */
using System.Collections.Generic;
public struct SuitInfo
{
	
	public List<int> m_equip_type_list;
	public List<EquipBuffBrief> m_ebb_list;

}
