using UnityEngine;
/// <summary>
/// 事件类型
/// 注意这个枚举和GS中编辑器中的对应
/// </summary>
public enum EVENT_TYPE
{
    /// <summary>
    /// Values match the server's editor per the type comment. Theme types start at 999, well clear
    /// of the plain types 0 to 4.
    /// </summary>
    INVALID                 = -1,
    ALLIANCE                = 0,
    HARD_PERSONAL           = 1,
    PERSONAL                = 2,
    MILE_STONE              = 3,
    RECHARGE                = 4,
    THEME                   = 999,
	ALLIANCE_THEME			= 1000,
	KVK_THEME				= 1001,
	SKVK_THEME				= 1002,
	AVA_THEME				= 1003,
	IRON_THRONE_THEME		= 1004,
	MILESTONE_EVENT			= 1005,
	/// <summary>
	/// The kinds whose reward notices get a title of their own (EventModel.GetEventTypeTitle);
	/// nothing pins their numbers, so they follow MILESTONE_EVENT in the order they are named.
	/// </summary>
	AVA						= 1006,
	SVR_THEME_ACTIVITY		= 1007,
	CORP_RESOURCE_ACTIVITY	= 1008,
	ALLIANCE_WAR			= 1009,
	SCIENTIST_CHALLENGE		= 1010,
	ALLIANCE_RESOURCES_RECOVERY = 1011,
	RECHARGE_ACTIVITY		= 1012,
};
