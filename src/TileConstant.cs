/// <summary>
/// Requirement.m_type of the costs that the altar spends per troop revived, numbered as the reward
/// types of the data (REWARD_TYPE), as TrainModel and CityWallModel cap by resources (3) and owned
/// items (0).
/// </summary>
public class TileConstant
{
    public const int RESOURCE_TYPE_FOOD = (int)REWARD_TYPE.RESOURCE;
    public const int RESOURCE_TYPE_MONEY = (int)REWARD_TYPE.ITEM;
}
