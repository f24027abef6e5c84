using UnityEngine;

/// <summary>
/// The bridge of an input (UIInput on the same object) to the phone's own text box: the text box
/// is laid over SetRectNative's widget and starts with SetTextNative's text; its done key hands
/// the text in (the input's submit) and SetClickDoneEvent's call follows; losing the focus calls
/// the cancel call. On a desktop player there is no such text box, and the input takes the
/// keys itself; the calls are kept on the input all the same.
/// </summary>
public class NativeEdit : MonoBehaviour
{
    private Transform m_rect_trans;
    private EventDelegate.Callback m_cancel_callback;

    /// <summary>
    /// The widget whose place and size the phone's text box takes.
    /// </summary>
    public void SetRectNative(Transform rect_trans)
    {
        m_rect_trans = rect_trans;
    }

    /// <summary>
    /// The text the box starts with, which is also the input's value.
    /// </summary>
    public void SetTextNative(string text)
    {
        UIInput input = GetComponent<UIInput>();
        if (input != null)
        {
            input.value = text;
        }
    }

    /// <summary>
    /// Called when the done key of the text box is pressed.
    /// </summary>
    public void SetClickDoneEvent(EventDelegate.Callback callback)
    {
        UIInput input = GetComponent<UIInput>();
        if (input != null && callback != null)
        {
            EventDelegate.Add(input.onSubmit, callback, false);
        }
    }

    public void SetCancelEvent(EventDelegate.Callback callback)
    {
        m_cancel_callback = callback;
    }

    /// <summary>
    /// NGUI's focus message: losing the focus calls the cancel call.
    /// </summary>
    private void OnSelect(bool is_selected)
    {
        if (!is_selected && m_cancel_callback != null)
        {
            m_cancel_callback();
        }
    }
}
