/// <summary>
/// Mail list kinds. TYPE_MY_ALLIANCE is the list whose invitations MailModel.UpdateInviteMail
/// refreshes once the player is in an alliance (the same 5 that CacheAcceptAllianceInvite passes).
/// </summary>
public enum MailType
{
    MAIL_SYS_NORNAL = 0,
    TYPE_MY_ALLIANCE = 5,
}
