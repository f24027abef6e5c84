/// <summary>
/// The theme event kinds as the theme event model switches on them (event_type): the theme
/// numbers of EVENT_TYPE, from the solo theme event (999) to the iron throne (1004).
/// </summary>
public class ThemeEventConst
{
    public const int THEME_COMA_EVENT_TYPE = (int)EVENT_TYPE.THEME;
    public const int ALLIANCE_THEME_EVENT_TYPE = (int)EVENT_TYPE.ALLIANCE_THEME;
    public const int KINGDOM_EVENT_TYPE = (int)EVENT_TYPE.KVK_THEME;
    public const int SKVK_EVENT_TYPE = (int)EVENT_TYPE.SKVK_THEME;
    public const int AVA_EVENT_TYPE = (int)EVENT_TYPE.AVA_THEME;
    public const int IRON_THRONE_EVETN_TYPE = (int)EVENT_TYPE.IRON_THRONE_THEME;
}
