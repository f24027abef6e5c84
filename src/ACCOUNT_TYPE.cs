/// <summary>
/// Pages of the account window ("page_state"): the logged-in account's page or the page that offers
/// to make or bind an account.
/// </summary>
public enum ACCOUNT_TYPE
{
    LOGIN_PAGE_TYPE = 0,
    ACCOUNT_PAGE_TYPE = 1,
}
