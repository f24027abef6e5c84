/// <summary>
/// Values are implicit 0–3 in declaration order, so add new members at the end.
/// </summary>
public enum CHAT_SELECT_TYPE
{
    FRIEND,
    GROUP,
    FRIEND_AND_GROUP, //分享选择好友和群组
    SHARE  //分享举报联盟
}
