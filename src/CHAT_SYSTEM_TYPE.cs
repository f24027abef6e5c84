/// <summary>
/// AL_MEMBER_JOIN shares 0 with BEGIN, so 0 may print as either name. Later members count up
/// implicitly, which makes END 16, and inserting one shifts all that follow.
/// </summary>
public enum CHAT_SYSTEM_TYPE
{
    INVALID = -1,
    BEGIN = 0,
	AL_MEMBER_JOIN = CHAT_SYSTEM_TYPE.BEGIN,
	AL_MEMBER_LEAVE,
	AL_MEMBER_KICK,        
	MSG_KILL_DRAGON,        // 圣兽被击杀
	SHARE_REPORT,
	THRONE_NOTICE,			// 王位变更提示
	AUCTION_GET,			// 拍卖获得
    BECOME_FRIEND,          // 成为好友
    NOT_FRIEND,             // 不成为好友
    GROUP_JOIN,             // 加入群
    GROUP_LEAVE,            // 离开群
    GROUP_INVITED,          // 邀请进群
    GROUP_KICK,             // 他人被踢出群
    DISMISS_GROUP,          // 解散群
    UNFRIEND,               // 逐出群
    GROUP_KICK_SELF,        // 自己被踢出群
    END
}
