/// <summary>
/// Troop categories (TROOP_CATEGORY numbers) as UiUtil.SetTroopType takes them: the wall's
/// defences are the fort category.
/// </summary>
public static class TroopType
{
    public const int CATEGORY_DEFENSIVE = (int)TROOP_CATEGORY.FORT;
}
