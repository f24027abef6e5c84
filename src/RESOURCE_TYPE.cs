/// <summary>
/// Resource ids as ints, for calls that take the id as an int (ResourceModel). POPULATION is the
/// second resource whose upkeep the heal window checks beside food, id 0 as in the same check of
/// TrainTroopsCtl and CitywallHealView.
/// </summary>
public class RESOURCE_TYPE
{
    public const int GOLD = (int)RESOURCE_ID.GOLD;
    public const int FOOD = (int)RESOURCE_ID.FOOD;
    public const int POPULATION = 0;
}
