/*
 * Current tax as an int, with a float list of tax levels.
 */
using System.Collections.Generic;
public struct TaxData
{

	public int m_cur_tax;
	public List<float> m_tax_level_list;

}
