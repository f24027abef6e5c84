/// <summary>
/// Values shared by the windows. ENUM_FUNC_TYPE holds building functions
/// (BUILDING_FUNCTION_TYPE) by what windows use them for: the march list's header tells the player
/// to upgrade the tavern (the hotel) while it is below its top level.
/// </summary>
public class Globals
{
    public static class ENUM_FUNC_TYPE
    {
        public const int UPGRADEABLE_TAVERN = (int)BUILDING_FUNCTION_TYPE.HOTEL;
    }
}
