/// <summary>
/// Page of the Citywall window ("citywall_status"): 0 is the training page (1 the repair page).
/// </summary>
public enum Enum_Citywall
{
    TIAN_QI = 0,
}
