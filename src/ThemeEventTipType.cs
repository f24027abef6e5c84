/// <summary>
/// The theme event an event reward tip belongs to (m_theme_event_type).
/// </summary>
public enum ThemeEventTipType
{
    SEVEN_DAYS = 1,
    THEME_ALLIANCE = 2,
}
