using UnityEngine;

/// <summary>
/// Explicit values 0 to 2. EASY is also what an uninitialised field holds.
/// </summary>
public enum EVENT_DIFFICULTY
{
    /// <summary>
    /// 简单
    /// </summary>
	EASY 	= 0,
    /// <summary>
    /// 普通
    /// </summary>
	NORMAL 	= 1,
    /// <summary>
    /// 困难
    /// </summary>
	HARD 	= 2
};
