/// <summary>
/// Builds a MarketplaceBrief from BuffModel totals. The tax rate is buff 83 minus buff 285; like
/// the troop load, it is divided by 100, so a total of 15 becomes 0.15.
/// </summary>
public class MarketplaceModel
{
    public static MarketplaceBrief GetMarketplaceBrief()
    {
        return new MarketplaceBrief()
        {
            m_transport_limit = BuffModel.GetTotalBuff(105, true),
            m_cur_tax_rate = (BuffModel.GetTotalBuff(83, true) - BuffModel.GetTotalBuff(285, true)) / 100f,
            m_request_capacity = BuffModel.GetTotalBuff(176, true),
            m_transport_queue_num = BuffModel.GetTotalBuff(186, true),
            m_troop_load_percent = BuffModel.GetTotalBuff(34, true) / 100f
        };
    }
}
