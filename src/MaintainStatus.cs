/// <summary>
/// MaintainInfo.m_status values at which NetProtocol holds requests back: CLOSE while the servers
/// are maintained (nothing goes out), TradeCloseExclude while a forced update is pending (only the
/// data requests "update" and "getdata" go out).
/// </summary>
public enum MaintainStatus
{
    CLOSE = MAINTAIN_STATUS.MAINTAINING,
    TradeCloseExclude = MAINTAIN_STATUS.FORCE_UPDATE,
}
