/// <summary>
/// ActionDetail.m_action_type of the marches the tile popup looks for: reinforcement (9), the
/// camp march (23, stationed on arrival) and the gathering on an alliance resource building (89).
/// </summary>
public enum EACTIONTYPE
{
	ACTIONTYPE_MARCH_REINFORCE = (int)ACTION_TYPE.REINFORCEMENT,
	ACTIONTYPE_MARCH_CAMP = 23,
	ACTIONTYPE_ALLIANCE_GET_RESOURCE = (int)ACTION_TYPE.LOAD_GLORY_RESOURCE,
}
