using System.Collections.Generic;

public struct ActionDetail
{
    /// <summary>
    /// Marks an action with no valid id; it is static, so changing it affects every use.
    /// </summary>
    public static long INVALID_ACTION_ID = -1;

    // Action types (m_action_type) that the speed-up window tells apart, as ActionModel parses and
    // describes them: 1 building, 20 clearing, 3 research, 4 troop training, 18 equipment forging,
    // 64 suit forging, 73 suit extras.
    public const int ACTION_BUILD = 1;
    public const int ACTION_DESTORY = 20;
    public const int ACTION_RESEARCH = 3;
    public const int ACTION_PRODUCE_ARMY = 4;
    public const int ACTION_FORGE_ACCESSORY = 18;
    public const int ACTION_PRODUCE_DRAGON = 64;
    public const int ACTION_PRODUCE_MATERIAL = 73;
    // Reinforcements and stationed knights or dragons of other players' places (the recall and
    // speed-up requests of ActionModel and SpeedUpCtl): the rally war's, the iron throne's, the
    // capital's, an alliance building's and a fortress's.
    public const int ACTION_RALLY_REINFORCE = 25;
    public const int ACTION_RALLY_WAIT = 66;
    public const int ACTION_IRON_THRONE_REINFORCE = 81;
    public const int ACTION_IRON_THRONE_ASSIGN = 82;
    public const int ACTION_CAPITAL_REINFORCE = 76;
    public const int ACTION_CAPITAL_ASSIGN = 77;
    public const int ACTION_REINFORCE_ALLIANCE_BUILDING = 87;
    public const int ACTION_ALLIANCE_BUILDING_ASSIGN = 88;
    public const int ACTION_REINFORCE_FORTRESS = 70;
    public const int ACTION_FORTRESS_ASSIGN = 71;

    // Kinds of march the march windows send (MarchSelectParam.m_march_type): the MARCH_TYPE
    // numbers that ActionModel also gives a parsed march (m_march_type). MarchSelectModel turns
    // each into its request: GIVEN_DRAGON_RESOURCE is "march_dragon_attack", GIVEN_TROOP_RESOURCE
    // "march_dragon_occupy", DISPATCH sends the dragon to hold a place, CHALLENGE is the rally
    // on a throne (it gets the rally size and speed buffs like RALLY_WAR).
    public const int ACTION_TYPE_ATTACK = (int)MARCH_TYPE.ATTACK;
    public const int ACTION_TYPE_SCOUT = (int)MARCH_TYPE.SCOUT;
    public const int ACTION_TYPE_SEND_MATERIAL = (int)MARCH_TYPE.TRANSPORT;
    public const int ACTION_TYPE_REINFORCE = (int)MARCH_TYPE.REINFORCE;
    public const int ACTION_TYPE_OCCUPY = (int)MARCH_TYPE.OCCUPY;
    public const int ACTION_TYPE_GIVEN_DRAGON_RESOURCE = (int)MARCH_TYPE.DRAGON_ATTACK;
    public const int ACTION_TYPE_GIVEN_TROOP_RESOURCE = (int)MARCH_TYPE.DRAGON_OCCUPY;
    public const int ACTION_TYPE_RALLY_WAR = (int)MARCH_TYPE.RALLY_WAR;
    public const int ACTION_TYPE_RALLY_REINFOCE = (int)MARCH_TYPE.RALLY_REINFORCE;
    public const int ACTION_TYPE_DISPATCH = (int)MARCH_TYPE.HERO_ASSIGN;
    public const int ACTION_TYPE_CAMP = (int)MARCH_TYPE.CAMP;
    public const int ACTION_TYPE_CHALLENGE = (int)MARCH_TYPE.RALLY_WAR_THRONE;
    public const int ACTION_TYPE_THRONE_REINFORCE = (int)MARCH_TYPE.REINFORCE_THRONE;

    // m_action_status of a march: 0 on the way out, 1 fighting at the target (ActionModel moves
    // an arrived attack to 1), 2 on the way back; speed-up works only on the way out or back.
    public const int ACTION_STATUS_MARSHING = 0;
    public const int ACTION_STATUS_IN_BATTLE = 1;
    public const int ACTION_STATUS_RETURNING = 2;

    // The main actions of a rally war (m_action_type), one per kind of target: the types that
    // ActionModel parses with a rally attacker and maps to MARCH_TYPE.RALLY_WAR. 75 and 80 are
    // the capital's and the iron throne's (ActionModel.GetCapitalRallyWarActionList and
    // GetIronThroneRallyWarActionList).
    public const int TYPE_RALLYWAR_MAIN = 24;
    public const int TYPE_KINGWAR_MAIN = 40;
    public const int TYPE_KINGDOM_BATTLE = 52;
    public const int TYPE_OCCUPY_FORT_MAIN = 65;
    public const int TYPE_TRIBE_BATTLE = 69;
    public const int TYPE_CAPITAL = 75;
    public const int TYPE_IRON_THRONE = 80;
    public const int TYPE_GIANTWAR_MAIN = 86;
    // The same eight as the march list names them: a player leading one of these recalls it by
    // dismissing the whole rally (RallyWarModel.RequestRallyDismiss).
    public const int RALLY_WAR_INITIATE = TYPE_RALLYWAR_MAIN;
    public const int RALLY_WAR_DEFEND = TYPE_KINGWAR_MAIN;
    public const int RALLY_WAR_PROXY_INITIATE = TYPE_KINGDOM_BATTLE;
    public const int RALLY_WAR_ANCIENT = TYPE_TRIBE_BATTLE;
    public const int RALLY_WAR_BOSS = TYPE_GIANTWAR_MAIN;
    public const int CAPITAL_RALLY_INITIATE = TYPE_CAPITAL;
    public const int CAPITAL_RALLY_DEFEND = TYPE_IRON_THRONE;
    public const int CAPITAL_RALLY_PROXY_INITIATE = TYPE_OCCUPY_FORT_MAIN;
    // Marches that joined a rally (MARCH_TYPE.RALLY_REINFORCE): they are recalled through the
    // rally's main action (RallyWarModel.RequestRallyRecall).
    public const int RALLY_WAR_REAINFORCE = ACTION_RALLY_REINFORCE;
    public const int RALLY_WAR_MERGE = ACTION_RALLY_WAIT;

    // Dragons dispatched to hold a place (MARCH_TYPE.HERO_ASSIGN), each the number after its
    // place's troop reinforcement: the throne 42 and the super throne 54 (as SpeedUpModel looks
    // them up), the fortress, the iron throne, the capital, and 88, the second iron throne pair
    // that is recalled with the same requests (MDActionType).
    public const int MANOR_DRAGON = 42;
    public const int SUPER_MANOR_DRAGON = 54;
    public const int FORTRESS_DRAGON = ACTION_FORTRESS_ASSIGN;
    public const int IRON_THRONE_DRAGON = ACTION_IRON_THRONE_ASSIGN;
    public const int CAPITAL_DRAGON = ACTION_CAPITAL_ASSIGN;
    public const int IRONTHRONE_DRAGON = ACTION_ALLIANCE_BUILDING_ASSIGN;
    public const int CAPITAL_REINFORCE = ACTION_CAPITAL_REINFORCE;

    public long m_action_id;

    public long m_source_user_id;
    public int m_source_city_id;
    public Coord m_source_crood;
    public int m_source_alliance_id;

    public long m_target_user_id;
    public int m_target_city_id;
    public Coord m_target_crood;
    public string m_target_user_name;
    public string m_target_city_name;
    public string m_target_alliance_name;
    public int m_target_alliance_id;

    public string m_source_user_name;
    public string m_source_city_name;
    public string m_source_alliance_name;

    public long m_time_begin;
    public long m_time_cost;
    public long m_time_end;

    public int m_action_type;
    public int m_march_type;
    public int m_action_status;
    public int m_action_category;
    public int m_total_can_help;
    public int m_cur_get_help;
    public object m_param;
    public int m_display_order;
    public int m_load_total_num;

    public string m_source_alliance_nickname;
    public string m_target_alliance_nickname;

    public int m_main_class;
    public int m_second_class;

    public int m_source_city_size;
    public int m_target_city_size;
	public string m_source_player_icon_name;
    public int m_svr_id;
    public bool m_can_recall;
    /// <summary>
    /// Several int fields are declared on one line and default to zero like the rest of the struct.
    /// </summary>
    public int m_source_sid, m_target_sid, m_source_kid, m_target_kid;
};

/// <summary>
/// The default constructor leaves both lists null, so build it with the bool constructor before
/// adding slots or troops.
/// </summary>
public struct ParamRallyWar
{
    /// <summary>
    /// The flag is ignored; it only selects this constructor so the lists are created and the
    /// counters zeroed.
    /// </summary>
    public ParamRallyWar(bool init)
    {
        m_slot_list = new List<RallyWarSlot>();
        m_troop_list = new List<TroopSize>();
        m_reinforce_troop_num = 0;
        m_reinforce_troop_force = 0;
        m_total_troop_num = 0;
        m_total_troop_force = 0;
        m_reinforce_troop_limit = 0;
        camp_id = 0;
        side_code = 0;
    }

    public List<RallyWarSlot> m_slot_list;
    public long m_reinforce_troop_num;
    public long m_reinforce_troop_force;
    public long m_total_troop_num;
    public long m_total_troop_force;
    public long m_reinforce_troop_limit;
    public List<TroopSize> m_troop_list;
    /// <summary>
    /// The side's camp and side code that a march attack sends with its attacker and defender
    /// (ActionParamFactory.CreateParamMarchAttackBasic); 0 when the side has none.
    /// </summary>
    public int camp_id;
    public int side_code;
}
