/// <summary>
/// Pages of the account pop-up ("page_state"): a notice with one button, a choice with two, and the
/// list of devices on the account (page 2 in AccountPopCtl).
/// </summary>
public enum ACCOUNT_POP_TYPE
{
    TIPS_PAGE_TYPE = 0,
    CHOSE_PAGE_TYPE = 1,
    MULTIDEVUCE_PAGE_TYPE = 2,
}
