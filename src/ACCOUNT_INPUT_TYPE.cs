/// <summary>
/// Pages of the account input window ("page_state"), numbered as AccountInputView reads them (0
/// register, 1 forget password, 2 login, 3 change account, 4 binding).
/// </summary>
public enum ACCOUNT_INPUT_TYPE
{
    REGIST_PAGE_TYPE = 0,
    LOGIN_PAGE_TYPE = 2,
    CHANGE_PAGE_TYPE = 3,
    BINGDING_PAGE_TYPE = 4,
}
