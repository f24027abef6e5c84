/// <summary>
/// Chat channels; here INVALID takes 0, unlike in CHAT_CATEGORY, so KINGDOM starts at 1.
/// </summary>
public enum CHAT_CHANNEL
{
	INVALID,
	KINGDOM,
	ALLIANCE,
	FRIEND,
    GROUP, // 群组
	SP_SYSTEM  //消息type无法解析。使用此字段做为系统消息
};
