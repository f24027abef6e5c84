/// <summary>
/// Action types (ActionDetail.m_action_type) the map looks for: 35 an alliance assistance, the
/// transport of resources to an alliance building (loading them on arrival, as a transport).
/// </summary>
public enum Enum_Action
{
    assistance = 35,
}
