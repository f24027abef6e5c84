// 裝備製作所需要的消耗資源
public struct EquipCost
{
    public long m_cost_time;        // 消耗的時間.
    public long m_cost_gold;        // 消耗的金幣.
    public int m_cost_gem;       // 消耗的鑽石.
    public bool m_is_gold_meeted;   // 金幣是否已經足夠.

    /// <summary>
    /// Every field starts at zero, with the gold flag false, the same values default(EquipCost)
    /// would hold.
    /// </summary>
    public EquipCost(bool reset = true)
    {
        m_cost_time = 0;
        m_cost_gold = 0;
        m_cost_gem = 0;
        m_is_gold_meeted = false;
    }
}
