/// <summary>
/// Requirement.m_type of the kinds a troop spends per unit trained, numbered as the reward types
/// of the data (REWARD_TYPE): items owned and training resources. TrainModel caps the trainable
/// number by these, as CityWallModel does with types 0 and 3.
/// </summary>
public enum REQUIREMENT_TYPE
{
    OWN = (int)REWARD_TYPE.ITEM,
    TRAIN_RESOURCE = (int)REWARD_TYPE.RESOURCE,
}
