using UnityEngine;

public enum EVENT_TAB_STATUS
{
    EVENT_DETAIL_TAB = 0,
	EVENT_HISTORY_TAB = 1
}
