/*
 * Pairs the base data of a speed-up with a list of items.
 */
using System.Collections.Generic;
public struct SpeedUp
{

	public SpeedUpBase m_speedup_base;
	public List<Item> m_item_list;

}
