/// <summary>
/// Page of the Jail window ("page_status"): the list of captured dragons or one dragon's detail.
/// </summary>
public enum JAIL_PAGE_STATUS
{
    PAGE_JAILVIEW = 0,
    PAGE_JAILDETAILVIEW = 1,
}
