/*
 * Numbers the three pages of an event's detail view, 0 to 2.
 */
using UnityEngine;

public enum EVENT_DETAIL_PAGE
{
	EVENT_STATUS = 0,
	GOALS_STATUS = 1,
	RANK_STATUS = 2
}
