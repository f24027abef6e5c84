using System.Collections.Generic;

/// <summary>
/// One past KVK event of "svr_kvk_event_history_list": its brief and the kingdoms' final ranks,
/// each named after its server.
/// </summary>
public class KVKHistoryDetail
{
    public ThemeBasicEventBrief m_history_brief;    // 活动基础信息
    public List<KindomResult> m_result;             // 王国排行结果
}
