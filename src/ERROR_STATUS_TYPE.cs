/// <summary>
/// "status" of the Error window's open params. OTHER is the plain notice every caller passes by
/// default.
/// </summary>
public enum ERROR_STATUS_TYPE
{
    OTHER = 0,
    /// <summary>
    /// A question with OK and Cancel; OK broadcasts the "confirm" message.
    /// </summary>
    CONFIRM_OK_OR_CANCEL = 1,
}
