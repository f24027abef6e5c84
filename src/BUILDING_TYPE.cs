/// <summary>
/// BUILDING is 0, so an unset field reads as BUILDING.
/// </summary>
public enum BUILDING_TYPE
{
    BUILDING = 0,
    OBSTACLE = 1,
    DECORATION = 2,
    /// <summary>
    /// The rally field by its function (BuildingModel.GetPosByType), and the building that keeps
    /// the monster cores a tomb rally hands out by its template id (BuildingModel.HasBuilding).
    /// </summary>
    RALLYFIELD = (int)BUILDING_FUNCTION_TYPE.RALLY_FIELD,
    MONSTER_TOMB = (int)BUILDING_ID.ALCHEMY,
    /// <summary>
    /// The buildings the bounty goals name, by their function (BuildingModel.GetBuildingAttrByType):
    /// the embassy is the consulate, the academy the research building, the soldier grounds the
    /// military camp, the tower of stalwart the fort and the exploitation camp the mine.
    /// </summary>
    CASTLE = (int)BUILDING_FUNCTION_TYPE.CASTLE,
    EMBASSY = (int)BUILDING_FUNCTION_TYPE.CONSULATE,
    ACADEMY = (int)BUILDING_FUNCTION_TYPE.RESEARCH,
    HOSPITAL = (int)BUILDING_FUNCTION_TYPE.HOSPITAL,
    WINTER_SOLDIER_GROUNDS = (int)BUILDING_FUNCTION_TYPE.MILITARY_CAMP,
    TOWER_OF_STALWART = (int)BUILDING_FUNCTION_TYPE.FORT,
    EXPLOITATION_CAMP = (int)BUILDING_FUNCTION_TYPE.MINE,
}
