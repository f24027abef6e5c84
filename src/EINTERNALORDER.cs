/// <summary>
/// Ids the march checks read: the scouting research (a research id, 62) and the basic factors of
/// the march range (81) and of a capital's reinforcement (65 the troops it takes, then the number
/// of reinforcements).
/// </summary>
public enum EINTERNALORDER
{
	EINTERNALORDER_SCOUTING = 62,
	EINTERNALORDER_REINFORCE_LIMIT = 65,
	EINTERNALORDER_REINFORCECAPACITY = 66,
	EINTERNALORDER_WAYFORSPEED = 81,
}
