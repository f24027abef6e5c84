using System.Collections;

/// <summary>
/// A survey the server pushes ("survey"): the HUD puts the window it names (the help web page
/// when it names none) at the head of its queue.
/// </summary>
public class SurveyPushModule
{
    private const string KEY_SURVEY = "survey";
    private const string DEFAULT_WINDOW = "WebPageHelp";

    private string m_window_name = DEFAULT_WINDOW;

    public bool canPush(Hashtable data)
    {
        if (data == null || !data.ContainsKey(KEY_SURVEY))
        {
            return false;
        }
        Hashtable survey = data[KEY_SURVEY] as Hashtable;
        m_window_name = DEFAULT_WINDOW;
        if (survey != null && survey.ContainsKey("window") && survey["window"] != null)
        {
            m_window_name = survey["window"].ToString();
        }
        return true;
    }

    public ActionQueueItem getActionData()
    {
        ActionQueueItem item = new ActionQueueItem();
        item.m_type = ActionQueueType.POP_WINDOW;
        item.m_popwindow_name = m_window_name;
        return item;
    }
}
