/// <summary>
/// Item constants of the task rewards: ITEM_TYPE is the reward type of an item (REWARD_TYPE.ITEM),
/// ITEM_CATEGORY the item category (Item.m_category) whose items a reward list shows first.
/// </summary>
public class ItemDefine
{
    public enum ITEM_TYPE
    {
        ITEM = (int)REWARD_TYPE.ITEM,
    }

    /// <summary>
    /// Nothing pins the gold category, so it takes the first number.
    /// </summary>
    public class ITEM_CATEGORY
    {
        public const int GOLD = 0;
    }
}
