/// <summary>
/// The message box that the Error window shows.
/// </summary>
public class MessageBox
{
    /// <summary>
    /// "status" of the Error window's open params: WARNING a content the player must confirm, with
    /// callbacks on its buttons (the same status 1 as MESSAGEBOX_STATUS.LESS_MATERIAL).
    /// </summary>
    public enum STATUS
    {
        WARNING = (int)MESSAGEBOX_STATUS.LESS_MATERIAL,
    }
}
