/// <summary>
/// The HUD's second queue, for the steps that run beside the main one (ActionQueueItem with
/// m_need_parallel); its tips go to the HUD's tip slot of their kind.
/// </summary>
public class OrderedHudModule : ActionQueueModule
{
    public void showTips(string tip_content, int tip_content_type)
    {
        addContentToQuqueOne(tip_content_type, tip_content);
    }
}
