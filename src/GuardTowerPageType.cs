/// <summary>
/// Page the watchtower window shows ("status"/"page_status"): incoming attacks, the page it opens
/// on by default, or friendly reinforcements and transports.
/// </summary>
public enum GuardTowerPageType
{
    TYPE_INCOMING_ATTACK_PAGE = 0,
    TYPE_REINFORCE_TRANSPORT_PAGE = 1,
}
