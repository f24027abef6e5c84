/// <summary>
/// The player's VIP state for requests that send it.
/// </summary>
public class VipData
{
    private static VipData s_instance;

    public static VipData Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new VipData();
            }
            return s_instance;
        }
    }

    public int m_cur_level
    {
        get { return VipModel.GetSelfVIPLevel(); }
    }
}
