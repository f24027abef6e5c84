/// <summary>
/// Action types (ActionDetail.m_action_type) that the main screen's queues look at. Marches keep
/// the server's numbers that ActionModel maps to MARCH_TYPE (9 reinforce, 13 occupy, 25 joining a
/// friend's rally) and 63 is the altar revive that ActionModel reads as ActionParamAltarRevive.
/// The others are the timed city actions ActionModel gives a speed-up or help button: research 3,
/// troop training 4, wall training 5, healing 6 and 19, obstacle clearing 20, the book action 36.
/// </summary>
public enum ACTION_ACT_TYPE
{
    CREATE_OBJECT_SINGLE = (int)ACTION_TYPE.RESEARCH,
    DRILL = (int)ACTION_TYPE.TROOP_TRAIN,
    CREATE_OBJECT_QUEUE = 5,
    PLAYER_TRANSMIT = 6,
    REINFORCE = (int)ACTION_TYPE.REINFORCEMENT,
    OCCUPY = (int)ACTION_TYPE.OCCUPY,
    EMPIRE_TRANSMIT = 19,
    DROP = (int)ACTION_TYPE.REMOVE_OBSTACLE,
    RALLY_FRIENDLY_ATTACK = 25,
    OBJECT_MAKE = 36,
    ALTAR_REVIVE_ARMY = 63,
    ARRIVE = 94,
    RECALL = 95,
    RECALL_BACK = 96,
}
