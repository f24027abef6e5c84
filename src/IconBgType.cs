/// <summary>
/// Backgrounds of the ICON_BG group: 32 is the brown frame behind a name box.
/// </summary>
public class IconBgType
{
    public enum ICON_BACKGROUND
    {
        ICON_BACKGROUND_BROWN = 32,
    }
}
