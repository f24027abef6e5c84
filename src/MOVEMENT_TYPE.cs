/// <summary>
/// Action types (ActionDetail.m_action_type) that TrainModel lists by kind: 4 is troop training in
/// a camp (ActionModel parses it as ActionParamTroop).
/// </summary>
public enum MOVEMENT_TYPE
{
    CAMP = 4,
}
