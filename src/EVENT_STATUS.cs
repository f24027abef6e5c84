using UnityEngine;

/// <summary>
/// INVALID is -1, which keeps it apart from default(EVENT_STATUS), and that default is PREVIEW (0).
/// </summary>
public enum EVENT_STATUS
{
    INVALID 	= -1,
    PREVIEW 	= 0,
    GOING 		= 1,
    END 		= 2,
    /// <summary>
    /// The names the event list and detail pages use: EMPTY is an event that does not exist
    /// (INVALID), NORMAL one that is running (GOING).
    /// </summary>
    EMPTY 		= INVALID,
    NORMAL 		= GOING,
};
