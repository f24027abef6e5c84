using UnityEngine;
/// <summary>
/// 事件次级类型
/// 请参考GS中的宏
/// </summary>
public enum EVENT_SUB_TYPE
{
    /// <summary>
    /// Per the type comment these values mirror server-side definitions, so they must not be
    /// renumbered.
    /// </summary>
    NORMAL 			= 0,
    FORTH_KINGDOM 	= 1,
    DARK_FORCE		= 2
};
