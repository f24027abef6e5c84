/*
 * Pairs a suit brief with a list of equipment briefs.
 */
using System.Collections.Generic;
public struct SuitDetail
{

	public SuitBrief m_sb;
	public List<EquipmentBrief1> m_eb_list;

}
