/// <summary>
/// Holds one static flag, m_is_weak_mask, which Init resets to false.
/// </summary>
public static class MaskModel
{

    private static bool m_is_weak_mask = false;

    public static void Init()
    {
        m_is_weak_mask = false;
    }

}
