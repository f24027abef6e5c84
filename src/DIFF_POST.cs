/// <summary>
/// BuffReward.m_diff when a selected medicament's buff is compared with the active one's: higher,
/// lower or the same.
/// </summary>
public class DIFF_POST
{
    public const int EQUAL = 0;
    public const int INCREASE = 1;
    public const int DECREASE = 2;
}
