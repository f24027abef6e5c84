/*
 * Five menu tabs, numbered 0 to 4 in the order declared.
 */
namespace menuItem
{
    public enum MENU_TYPE
    {
        QUEST = 0,
        ITEM = 1,
        ALLIANCE = 2,
        MAIL = 3,
        MORE = 4,
    }
}
