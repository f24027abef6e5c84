/// <summary>
/// MapTileBase.m_alliance_building_status of an alliance building by the map's names: the
/// SVR_ALLIANCE_BUILDING_STATUS numbers; while it is being built the alliance's armies are on the
/// way to it.
/// </summary>
public enum GwonderStatus
{
    KINDOM_ARMY_INWAY = (int)SVR_ALLIANCE_BUILDING_STATUS.BUILDING,
}
