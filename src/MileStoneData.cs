/*
 * Plain milestone records: a detail counts as valid only with a nonzero id and a state other than
 * -1, and a points rule is filled from the JSON fields rule_id, target and points.
 */
using UnityEngine;

public struct MileStoneDetail
{
    public long m_id;
    public int m_type;
    public int m_state;
    public long m_forecast;
    public long m_begin;
    public long m_end;
	
	public bool IsValid()
	{
		return m_id != 0 && m_state != -1;
	}
}

public struct MileStonePoints
{
    public int m_rule_id;
    public int m_target;
    public int m_points;
	
	public void Parse(JSONObject json)
	{
		m_rule_id = json["rule_id"].AsInt();
		m_target = json["target"].AsInt();
		m_points = json["points"].AsInt();
	}
}
