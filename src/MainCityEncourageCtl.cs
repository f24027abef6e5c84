/// <summary>
/// Holds the page states of the encourage page that the BountyReward window shows after a bounty
/// goal or a main quest reward. BountyRewardCtl reads "page_state" as an int: 0 is the goal reward
/// page and 1 the bounty reward page.
/// </summary>
public class MainCityEncourageCtl
{
    public enum PageState
    {
        STATE_IN_COLUMN = 0,
        STATE_IN_HAPPY_PINGUIN_TASK = 1,
    }
}
