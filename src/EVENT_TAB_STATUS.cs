using UnityEngine;

public enum EVENT_TAB_STATUS
{
    EVENT_DETAIL_TAB = 0,
	EVENT_HISTORY_TAB = 1,
	/// <summary>
	/// The goals and the rank-and-reward tabs of the detail page, after the two above.
	/// </summary>
	EVENT_GOAL_TAB = 2,
	EVENT_RANK_AND_REWARD = 3,
}
