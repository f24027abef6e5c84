/// <summary>
/// MapTileBase.m_status of an idol tile (server type 11), as MAP_IDOL_STATUS numbers it: the
/// conquest running (3), the idol held and giving its buff (1), the peace after it (4); each adds
/// its layer to the idol's art.
/// </summary>
public enum IdolStatus
{
    Completed = (int)MAP_IDOL_STATUS.BUFF_PERIOD,
    Doing = (int)MAP_IDOL_STATUS.CONQEST_PERIOD,
    DoingWithImp = (int)MAP_IDOL_STATUS.PEACE_TIME,
}
