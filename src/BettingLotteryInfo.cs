/// <summary>
/// One betting option, with its text, its icon and its payout odds as a double.
/// </summary>
public struct BettingLotteryInfo
{
    public string m_content;                    //投注选项内容
    public string m_icon_name;                  //投注图标
    public double m_odds;                      //赔率
}
