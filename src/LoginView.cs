using System.Collections;
using UnityEngine;

/// <summary>
/// View of the Login window, shown while the game loads. LoginCtl hands each stage to view_open:
/// "progress" where the stage starts the bar, "max_progress" how far it may go, "rate" how far it
/// goes a frame, and in the download stages "extra_info", the sizes loaded and to load. The bar's
/// percentage and the sizes show in progress_lb, a tip of Config/loading_*.json (LoginModel) in
/// loading_desc_lb. A loading error is the Error window's box, whose OK LoginCtl's
/// action_error_commit answers by loading again.
/// </summary>
public class LoginView : WindowBaseView
{
    private float m_progress;
    private float m_max_progress;
    private float m_rate;
    /// <summary>
    /// Where the last stage started the bar; the first stage starts below it.
    /// </summary>
    private float m_stage_progress = 1f;
    private string m_extra_info = string.Empty;

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_ui_container.Prepare(new string[] { "progress_bar", "progress_lb", "loading_desc_lb" });
    }

    public override IEnumerator view_open(Hashtable map)
    {
        m_ui_container[m_trans].active = true;
        float progress = (float)map["progress"];
        // A stage that starts below the last one begins a loading (the first, or the one after the
        // error box's OK): the bar starts again, with a new tip. Otherwise the bar never goes back.
        if (progress < m_stage_progress)
        {
            m_progress = progress;
            m_ui_container["loading_desc_lb"].text = LoginModel.GetRandomLoginLoadingDesc();
        }
        m_stage_progress = progress;
        m_progress = Mathf.Max(m_progress, progress);
        m_max_progress = (float)map["max_progress"];
        m_rate = (float)map["rate"];
        m_extra_info = map.ContainsKey("extra_info") ? (string)map["extra_info"] : string.Empty;
        ShowProgress();
        yield break;
    }

    private void Update()
    {
        if (m_progress < m_max_progress)
        {
            m_progress = Mathf.Min(m_progress + m_rate, m_max_progress);
            ShowProgress();
        }
    }

    private void ShowProgress()
    {
        m_ui_container["progress_bar"].sliderValue = m_progress;
        m_ui_container["progress_lb"].text = Mathf.RoundToInt(m_progress * 100f) + "%" + m_extra_info;
    }
}
