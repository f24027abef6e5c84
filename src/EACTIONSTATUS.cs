/// <summary>
/// ActionDetail.m_action_status by the tile popup's names: 4 gathering at the target (the tile
/// views draw the gathering progress for it), 5 on the way back (ACTION_STATUS.BACK).
/// </summary>
public enum EACTIONSTATUS
{
	ACTIONSTATUS_RESOURCE = (int)ACTION_STATUS.STAY,
	ACTIONSTATUS_RETREAT = (int)ACTION_STATUS.BACK,
}
