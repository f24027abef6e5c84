/// <summary>
/// Constants of the task conditions. FUNCTION_TYPE names, by building function
/// (BUILDING_FUNCTION_TYPE, as BuildingModel.GetBuildingAttrByType takes it), the buildings whose
/// icon a task shows: the art factory is the alchemy building, the armor factory the blacksmith,
/// the miner center the mine and the stable the knight hall.
/// </summary>
public class CONSTANT
{
    public enum FUNCTION_TYPE
    {
        CASTLE = (int)BUILDING_FUNCTION_TYPE.CASTLE,
        HOSPITAL = (int)BUILDING_FUNCTION_TYPE.HOSPITAL,
        ART_FACTORY = (int)BUILDING_FUNCTION_TYPE.ALCHEMY,
        ARMOR_FACTORY = (int)BUILDING_FUNCTION_TYPE.BLACKSMITH,
        MINER_CENTER = (int)BUILDING_FUNCTION_TYPE.MINE,
        STABLE = (int)BUILDING_FUNCTION_TYPE.KNIGHT_HALL,
    }
}
