/// <summary>
/// Page of the JailExecutePop window ("page_state"): the execute-with-item page or the generic
/// confirm page.
/// </summary>
public enum JAIL_EXECUTE_PAGE_STATE
{
    JAIL_EXECUTE_PAGE = 0,
    JAIL_OTHER_PAGE = 1,
}
