/// <summary>
/// VIP screen pages; INVALID_PAGE at -1 marks that no page is chosen.
/// </summary>
public enum VIP_PAGE {
    INVALID_PAGE = -1,
    VIP_MAIN_PAGE = 0,			
    VIP_DETAIL_PAGE = 1,
    ACTIVE_PAGE = 2,
    ADD_POINT_PAGE = 3
}
