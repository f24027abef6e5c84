/*
 * Splits scroll briefs into a forged list and an unforged list.
 */
using System.Collections.Generic;
public struct SrollsBagBrief
{

	public List<ScrollsBrief> m_forge_srolls_list;
	public List<ScrollsBrief> m_unforge_srolls_list;

}
