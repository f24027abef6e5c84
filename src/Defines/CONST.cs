/// <summary>
/// Command names and parameter keys of the requests that the altar hospital and the alliance
/// research send. The names follow the server's noun-then-verb style of the literal commands
/// beside them (al_building_active, dead_fort_abandon, fort_heal_cancel), and the keys are the
/// positional "keyN" parameters that every command reads in order.
/// </summary>
public class CONST
{
    public const string CIP_CK_KEY_0 = "key0";
    public const string CIP_CK_KEY_1 = "key1";
    public const string CIP_CK_KEY_2 = "key2";
    public const string CIP_CK_KEY_3 = "key3";
    public const string CIP_CK_KEY_4 = "key4";
    public const string CIP_CK_KEY_5 = "key5";
    public const string CIP_CK_KEY_6 = "key6";

    public const string CIP_ALTAR_REVIVE_TROOP = "altar_troop_revive";
    public const string CIP_ALTAR_REVIVE_TROOP_CANCEL = "altar_troop_revive_cancel";
    public const string CIP_ALTAR_DEAD_TROOP_ABANDON = "altar_dead_troop_abandon";

    public const string CIP_AL_RESEARCH_ACTIVE = "al_research_active";
    public const string CIP_AL_RESEARCH_DONATE = "al_research_donate";
    public const string CIP_AL_RESEARCH_DONATE_CANCEL = "al_research_donate_cancel";
    public const string CIP_AL_RESEARCH_START = "al_research_start";
    public const string CIP_AL_RESEARCH_ACTION_CANCEL = "al_research_action_cancel";
}
