/*
 * Describes one requirement: its type and id, the amount needed and owned, display text, met and
 * limit flags, and resource and gem reductions.
 */
using UnityEngine;

public struct Requirement
{
    public int m_type;
    public string m_name;
    public int m_id;
    public long m_require;
    public long m_throne_research_resource_require;
    public long m_own;
    public string m_desc;
    public string m_icon_name;
    public bool m_meeted;
    public bool m_is_the_limit;
    // 减免
    public float m_reduce_resource;
    public float m_reduce_gem;

    /// <summary>
    /// Sets ids and amounts to -1 markers, strings to empty and reductions to zero; the
    /// parameterless default leaves these zero or null instead.
    /// </summary>
    public Requirement(bool m_is_limit = false)
    {
        m_type = -1;
        m_name = string.Empty;
        m_id = -1;
        m_require = -1;
        m_own = -1;
        m_icon_name = string.Empty;
        m_meeted = false;
        m_is_the_limit = m_is_limit;
        m_desc = string.Empty;
        m_throne_research_resource_require = -1; // 用于记录王座研究对资源消耗的减免
        m_reduce_resource = 0;
        m_reduce_gem = 0;
    }
}
