/// <summary>
/// Figures of the travel building's window: the speed bonuses the player's buffs give to marches
/// (the transport speed buff) and to reinforcements, in percent.
/// </summary>
public class HoteldModel
{
    public static HotelBrief GetHotelBrief()
    {
        HotelBrief brief = new HotelBrief();
        // Buff values are kept in ten-thousandths, so 2500 is 25%.
        brief.m_march_speed_rate = BuffModel.GetTotalBuff((int)BUFF_TYPE.TRANSPORT_SPEED, true) / 100f;
        brief.m_reinforce_speed_rate = BuffModel.GetTotalBuff((int)BUFF_TYPE.REINFORCE_SPEED_UP_PERCENT, true) / 100f;
        return brief;
    }
}
