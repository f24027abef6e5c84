/*
 * Ranking entry for one user; m_is_accurate is an int, not a bool.
 */
using UnityEngine;

public struct UserResult
{		
	public int m_uid;							
	public int m_aid;
	public string m_uname;
	public int m_rank;
	public int m_is_accurate; 
	public long m_score;
	public int m_sid;							
	public string m_al_name;
	public string m_al_short_name;
}
