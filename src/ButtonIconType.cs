/// <summary>
/// Icon groups (ICON_TYPE) of the market's buttons and frames.
/// </summary>
public class ButtonIconType
{
    public enum ICON_CATEGORY
    {
        ICON_CATEGORY_BG = ICON_TYPE.ICON_BG,
        ICON_CATEGORY_ITEM = ICON_TYPE.ITEM,
    }
}
