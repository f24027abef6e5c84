/*
 * Result record for a requirement check, carrying a result code, lack classification, time, gem
 * cost cap and the list of requirements.
 */
using System;
using System.Collections.Generic;

public struct CheckRequirement
{
    public int m_check_result;
    public UInt64 m_lack_classify;
    public long m_time;
    public int m_max_gem_cost;
    public List<Requirement> m_require_list;

    /// <summary>
    /// Unlike the default struct value, this constructor allocates an empty m_require_list.
    /// </summary>
    public CheckRequirement(int result = 0)
    {
        m_lack_classify = 0;
        m_check_result = result;
        m_require_list = new List<Requirement>();
        m_time = 0;
        m_max_gem_cost = 0;
    }
}
