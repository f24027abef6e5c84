/// <summary>
/// WildBase.m_reward_get_way: 0 the tile's reward goes to an alliance.
/// </summary>
public enum ERESOUCEGETWAY
{
	ERESOUCEGETWAY_ALLIANCE = 0,
}
