/// <summary>
/// The kind of effect asked about in DataUtil.GetItemRewardNum: BONUS is what using the item gives.
/// </summary>
public class ITEM_EFFECT_TYPE
{
    public const int BONUS = 0;
}
