/// <summary>
/// The HUD's long-lasting tips: they take the common tip slot of ActionQueueModule.
/// </summary>
public class ContentTipLongTimeModule
{
    private static ContentTipLongTimeModule s_instance;

    public int indexTip = ActionQueueModule.TipContentType.COMMON_TIP;

    public static ContentTipLongTimeModule Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new ContentTipLongTimeModule();
            }
            return s_instance;
        }
    }
}
