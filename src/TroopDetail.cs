/*
 * One troop's training data: time cost, max train and population counts, max train time,
 * requirements and their status, attributes, dead count and base gems.
 */
using System.Collections.Generic;
public struct TroopDetail
{

	public int m_id;
	public string m_name;
	public string m_desc;
	public int m_own;
	public long m_time_cost;
	public int m_max_train_num;
	public int m_max_population_num;
	public long m_max_train_time;
	public List< Requirement> m_requirement;
	public TroopAttribute m_attribute;
	public int m_requirement_status;
	public string m_icon_name;
	public int m_dead_num;
	public int m_gem_basic;

}
