/// <summary>
/// One space inside a building, with that building's id and level.
/// </summary>
public struct BasicSpaceInfo
{
    public int m_id;                    //编号(单个建筑内)
    public int m_building_id;           //建筑id
    public int m_building_level;        //建筑等级
}
