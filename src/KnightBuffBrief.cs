/// <summary>
/// One buff a knight gives: the buff id, its value as shown (already turned into its real value,
/// KnightModel), and for a position's buffs also their time and display type.
/// </summary>
public struct KnightBuffBrief
{
    public int m_id;
    public float m_num;
    public int m_time;
    /// <summary>
    /// Display type of the value (DataUtil.GetBuffRewardRealVal).
    /// </summary>
    public int m_type;
}
