/// <summary>
/// What MailModel does to a mail or a thread (OperateMail, OperateMailList, OperateMailInTotalList);
/// numbered like MAIL_OPERATE_TYPE, the numbers its callers pass (0 read, 1 delete, 2 star,
/// 3 unstar).
/// </summary>
public static class OperateScope
{
    public const int OP_READ = (int)MAIL_OPERATE_TYPE.MARK_READ;
    public const int OP_DELETE = (int)MAIL_OPERATE_TYPE.DELETE;
    public const int OP_STAR = (int)MAIL_OPERATE_TYPE.STAR;
    public const int OP_UNSTAR = (int)MAIL_OPERATE_TYPE.UNSTAR;
    public const int OP_REWARD = (int)MAIL_OPERATE_TYPE.COLLECT_REWARD;
    // An alliance invitation that can no longer be accepted.
    public const int OP_AVAILABLE = (int)MAIL_OPERATE_TYPE.ACCEPT_INVITE;
}
