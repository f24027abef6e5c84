/*
 * Suit record whose m_suit_dic maps an integer key to SuitInfo entries.
 */
using System.Collections.Generic;
public struct SuitBrief
{

	public int m_id;
	public string m_name;
	public int m_cateory;
	public int m_suit_type;
	public Dictionary<int, SuitInfo> m_suit_dic;

}
