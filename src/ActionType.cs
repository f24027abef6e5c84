/// <summary>
/// Action numbers (ActionDetail.m_action_type) as the server sends them, and the relations that
/// ActionModel keeps its action lists by. The relations index ActionModel's lists (0 to
/// ACTION_RELATION_TYPE_COUNT - 1); ALL, the first number past them (callers such as TrainView and
/// SpeedUpCtl pass it as 4), searches them in that order. Plain int constants, since
/// callers compare them with m_action_type and use the relations as case labels and defaults.
/// </summary>
public class ActionType
{
    #region relation
    public const int ACTION_RELATION_TYPE_ALL = 4;
    public const int ACTION_RELATION_TYPE_SELF = 0;
    public const int ACTION_RELATION_TYPE_OTHER = 1;
    public const int ACTION_RELATION_TYPE_SELF_ALLIANCE = 2;
    public const int ACTION_RELATION_TYPE_OTHER_ALLIANCE = 3;
    public const int ACTION_RELATION_TYPE_COUNT = 4;
    /// <summary>
    /// Any relation: a march seen from the watch tower may be anyone's.
    /// </summary>
    public const int TYPE_ACTION = ACTION_RELATION_TYPE_ALL;
    /// <summary>
    /// The player's own marches.
    /// </summary>
    public const int ACTION_MARCHING_BASE = ACTION_RELATION_TYPE_SELF;
    #endregion

    #region city
    public const int BUILD = 1;
    public const int BUILD_DEMOLITION = 2;
    /// <summary>
    /// AllianceView's branch for it reads a building's params, which ActionModel gives only to
    /// BUILD and BUILD_DEMOLITION: no action has this number.
    /// </summary>
    public const int RESEARCH_UPGRADE = -1;
    /// <summary>
    /// Research: AllianceView's branch for it reads the research params that ActionModel gives 3.
    /// </summary>
    public const int TRAIN = 3;
    public const int TRAN_TROOP = 4;
    public const int CITYWALL_TRAIN = 5;
    public const int DEFEN = 5;
    public const int CURE_TROOP = 6;
    public const int EQUIPMENT = 18;
    public const int CURE_CITYWALL = 19;
    public const int EQUIP_ENHANCE = 27;
    public const int SUIT_EQUIP = 64;
    /// <summary>
    /// The forge's equipment forging, which ForgeView names and icons by its equipment.
    /// </summary>
    public const int EQUIP_UPSTAR = EQUIPMENT;
    #endregion

    #region march
    public const int GENERAL_ATTACK = 12;
    public const int RALLY_ATTACK = 24;
    public const int ATTACK_MANOR = 39;
    public const int ATTACK_MANOR_RALLY = 40;
    public const int ATTACK_SUPER_MANOR = 51;
    public const int ATTACK_SUPER_MANOR_RALLY = 52;
    public const int ALLIANCE_BUILD_ACT = 85;
    public const int ALLIANCE_BUILD_RALLY_ACT = 65;
    public const int ATTACK_IRON_THRNOE = 68;
    public const int ATTACK_IRON_THRNOE_RALLY = 69;
    public const int ATTACK_CAPITAL = 74;
    public const int ATTACK_CAPITAL_RALLY = 75;
    public const int ATTACK_BARRACKS = 79;
    public const int NPC_BARRACKS_ATTACK_RALLY = 80;
    public const int MONSTER_RALLY = 86;
    #endregion

    #region marches seen on the city map (the attack animations of FreeMapCtl)
    // The rally group and the attack group that WorldMapView.CheckMusic compares as numbers, in
    // its order: the same check on the world map.
    public const int rally_war_attack_friend = RALLY_ATTACK;
    public const int rally_war_attack_unfriend = ATTACK_MANOR_RALLY;
    public const int rally_war_start = ATTACK_SUPER_MANOR_RALLY;
    public const int rally_war_back = ALLIANCE_BUILD_RALLY_ACT;
    public const int rally_war_defend = ATTACK_IRON_THRNOE_RALLY;
    public const int rally_war_wait = NPC_BARRACKS_ATTACK_RALLY;
    public const int rally_war_occupy = ATTACK_CAPITAL_RALLY;
    public const int rally_war_be_occupy_unfriend = MONSTER_RALLY;
    public const int attack_movecity = GENERAL_ATTACK;
    public const int attack_havecontact_attack = ATTACK_MANOR;
    public const int mass_be_occupy_unfriend = ATTACK_SUPER_MANOR;
    public const int speed_be_occupy_unfriend = ATTACK_IRON_THRNOE;
    public const int occupy_be_occupy = ATTACK_BARRACKS;
    public const int shadow_be_occupy_unfriend = ATTACK_CAPITAL;
    public const int hit_relic_by_spy = ALLIANCE_BUILD_ACT;
    #endregion
}
