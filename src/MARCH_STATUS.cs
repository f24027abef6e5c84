/// <summary>
/// March states (ActionDetail.m_action_status) that the march list shows besides 0 (on the way
/// out), 2 (on the way back), 3 (stationed) and 8. ATTACKING is the fight at the target (1),
/// MARCH the stay of a reinforcement that has arrived (5), OCCUPY the stay at an occupied tile
/// (6) and RETURN a transport that has unloaded (7), as ActionModel moves marches whose time is
/// up; WILD_LOADING is the gathering at a wild tile (4), whose bar shows the load. PENDING (100)
/// is a stay whose time is up before the server has answered. The others follow on.
/// </summary>
public enum MARCH_STATUS
{
    ATTACKING = 1,
    WILD_LOADING = 4,
    MARCH = 5,
    OCCUPY = 6,
    RETURN = 7,
    QUERYING = 9,
    MIDING = 10,
    RECONING = 11,
    PENDING = 100,
}
