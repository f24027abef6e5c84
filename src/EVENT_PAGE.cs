/*
 * Numbers the event screen's pages 0 to 2, with -1 for none.
 */
using UnityEngine;

public enum EVENT_PAGE
{
	INVALID_PAGE				    = -1,
	EVENT_LIST_PAGE 				= 0,
	EVENT_DETAIL_PAGE				= 1,
	ALLI_MEMBER_PAGE				= 2
};
