using System.Collections.Generic;

/// <summary>
/// m_lottery_list is a reference, so every copy of this struct shares one list. A default instance
/// holds null here, so guard before iterating.
/// </summary>
public struct BettingThemeInfo
{
    /// <summary>
    /// Where a theme stands (m_status). The list sorts by status, so the open themes come first,
    /// then those waiting for their result, then the closed ones; BetInvalid is also the winner
    /// of a theme whose result is not out yet.
    /// </summary>
    public enum BettingStatus
    {
        BetInvalid = 0,
        BetNow = 1,
        BetWaitingResult = 2,
        BetClose = 3,
        BetTomorrow = 4,
    }

    public long m_id;                      //竞猜id
    public string m_icon_name;              //竞猜图标
    public string m_title;                 //竞猜标题
    public string m_content;               //竞猜内容
    public int m_winner;                   //获胜方
    public long m_bet_begin_time;          //投注开始时间
    public long m_bet_end_time;            //投注结束时间
    public int m_status;                   //状态
    public long m_order;                   //优先级
    public List<BettingLotteryInfo> m_lottery_list;

    public bool m_has_bet;                 //是否已经下注
    public int m_bet_lottery_id;           //下注选项
    public long m_bet_min;                 //下注最小金额
    public long m_bet_max;                 //下注最大金额
    public long m_bet_num;                //下注数量
}
