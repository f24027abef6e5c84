/*
 * Numbers four reward views: solo or alliance, each as one or all.
 */
using UnityEngine;

public enum EVENT_REWARD_PAGE_STATUS
{
	SOLO_ONE							= 0,
	SOLO_ALL							= 1,
	ALLIANCE_ONE						= 2,	
	ALLIANCE_ALL						= 3,
};
