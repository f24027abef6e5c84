/// <summary>
/// 定时任务状态.
/// </summary>
public enum ETIME_QUEST_STSTUS
{
    /// <summary>
    /// Values are explicit and skip 4, so a stored 4 matches no member.
    /// </summary>
    EN_TIME_QUEST_STATUS_UNKOWN = 0,
    EN_TIME_QUEST_STATUS_WAIT_START = 1, //未开始
    EN_TIME_QUEST_STATUS_RUNNING = 2, //进行
    EN_TIME_QUEST_STATUS_FINISH = 3,
    EN_TIME_QUEST_STATUS_AUTO_FINISH = 5,
}

public enum ETIMEQUESTTYPE
{
    EN_TIME_QUEST_TYPE_BEGIN = 0,
    EN_TIME_QUEST_TYPE_DAILY = 1, //每日事件
    EN_TIME_QUEST_TYPE_ALLIANCE = 2, //联盟事件的枚举值
    EN_TIME_QUEST_TYPE_VIP = 6,
    /// <summary>
    /// Implicit value 7, one past VIP's 6; it follows the listed types.
    /// </summary>
    EN_TIME_QUEST_TYPE_END,
}
