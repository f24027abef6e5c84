/// <summary>
/// Kind of mail the MailWrite window writes ("type"): 0 is a private mail to players (MailWriteView:
/// 0 to alliance members, 1 to the alliance's officers, 4 a system mail).
/// </summary>
public enum MAIL_WRITE_TYPE
{
    DEFAULT = 0,
}
