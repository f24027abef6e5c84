/// <summary>
/// "page_status" handed to the Alliance window's action_open. 0 is the hall not being opened, so
/// the open runs (1, an open under way, would make it return at once).
/// </summary>
public enum AllianceStatus
{
    ST_ALLIANCE_HALL = 0,
}
