/*
 * Holds one broadcast message's category, type, label parameters and action data. BroadcastModel
 * builds its title and text from m_type and m_label_params, and NULL is an invalid placeholder
 * with type -1.
 */
using System.Collections;

public struct BroadcastBrief
{
	public int m_category;
	public int m_sub_category;
    public int m_type;
    public string m_label_params;
    public string m_action;
    public Hashtable m_action_params;
    public long m_tick_time;
    public bool m_valid;
    
	public string GetTitle()
    {
        return BroadcastModel.GetBroadcastTitle(m_type, m_label_params);
    }

	public override string ToString() 
    {
        return BroadcastModel.GetBroadcastLabel(m_type, m_label_params);
    }

	public static readonly BroadcastBrief NULL = new BroadcastBrief() { m_valid = false, m_type = -1 };
}
