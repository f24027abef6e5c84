/// <summary>
/// Whether a mail operation touches one mail or the whole thread; numbered like MAIL_OP_TYPE and
/// MailParam.m_op_type (0 one mail, 1 the thread).
/// </summary>
public static class OperatType
{
    public const int OP_ONE = (int)MAIL_OP_TYPE.SINGLE;
}
