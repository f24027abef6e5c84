/// <summary>
/// A buff's description text paired with its float amount.
/// </summary>
public struct BuffInfo
{
    public string m_buff_desc;
    public float m_buff_num;
}
