/// <summary>
/// Layout of one block of scroll items: first index, item count, spacing, size and alignment.
/// </summary>
public struct BlockParam 
{
    public int m_start_item_idx;
    public int m_item_num;
    public float m_interval;
    public float m_size;
    public ScrollBlockAllignment m_allignment;
}
