/// <summary>
/// March states (ActionDetail.m_action_status) that the world map draws an arrow for, as
/// WorldMapArrow draws them: 0 on the way, 1 fighting at the target, 2 on the way back, and the
/// states that keep the line to the target (4 gathering, 6 stationed, 12 waiting to set out).
/// </summary>
public enum Enum_Task_State
{
	ActStatus_march = 0,
	ActStatus_activity = 1,
	ActStatus_back = 2,
	ActStatus_start = 4,
	ActStatus_garrison = 6,
	ActStatus_not_start = 12,
}
