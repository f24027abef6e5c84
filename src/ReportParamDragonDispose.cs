/// <summary>
/// Holds two player dragon records, captor dragon entries keyed by int, a captor flag and two long
/// ransom figures in one value type.
/// </summary>
public struct ReportParamDragonDispose
{
    public ReportParamPlayerDragon 		     	m_captor;
    public ReportParamPlayerDragon       		m_rescue;
    /// <summary>
    /// Copies of this struct share one dictionary, because copying a struct copies only the
    /// reference.
    /// </summary>
    public System.Collections.Generic.Dictionary<int, ReportParamCaptorDragon>          m_dragon_hash;
    public bool                                 m_is_captor;
    public long                                 m_total_ransom;
    public long                                 m_ransom_tax_rate;
    
    /// <summary>
    /// The init argument is never read; calling this constructor is how m_dragon_hash gets an empty
    /// dictionary instead of the null that default leaves.
    /// </summary>
    public ReportParamDragonDispose(bool init)
    {
        m_captor          = default(ReportParamPlayerDragon);
        m_rescue   		  = default(ReportParamPlayerDragon);
        m_dragon_hash     = new System.Collections.Generic.Dictionary<int, ReportParamCaptorDragon>();
        m_is_captor       = false;
        m_total_ransom		= 0;
        m_ransom_tax_rate   = 0;
    }
};
