/// <summary>
/// Page of the AllianceAssistance window ("page_state"): 0 lists what alliance members ask for,
/// so the player can assist them.
/// </summary>
public enum ASSISTANCE_PAGE
{
    ASSISTANCE_ALLIANCE = 0,
}
