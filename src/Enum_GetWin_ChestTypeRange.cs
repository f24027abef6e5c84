/// <summary>
/// Which chests the Get window lists ("chest_type_status"); CUSTOM lists those of
/// "chest_type_list". 0 is the window's own default, the single "chest_type".
/// </summary>
public enum Enum_GetWin_ChestTypeRange
{
    CUSTOM = 1,
}
