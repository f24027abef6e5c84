/// <summary>
/// What the house window shows for its rows: Type holds the label ids of the value formats, and
/// ResidenceItem the icons of the rows, which are those of the buffs the houses give.
/// </summary>
public class PropertyModification
{
    public enum Type
    {
        RESIDENCE_RESOURCE_ADD_ALL = Label.RESIDENCE_RESOURCE_ADD_ALL,
        TRAIN_TIME = Label.RESIDENCE_TRAIN_TIME,
    }

    public enum ResidenceItem
    {
        RESIDENCE_RESOURCE_ADD_ALL = (int)BUFF_TYPE.ALL_RESOURCE_PRODUCTION_PERCENT,
        RESIDENCE_CITY_RESOURCE_STORAGE = (int)BUFF_TYPE.ALL_RESOURCE_CAPACITY,
        TRAIN_SPEED = (int)BUFF_TYPE.ALL_TROOP_TRAIN_SPEED,
    }
}
