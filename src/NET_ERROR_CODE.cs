/// <summary>
/// Error codes (doc error info) that the forge shows for a request it does not send.
/// </summary>
public enum NET_ERROR_CODE
{
    /// <summary>
    /// Cancelling an action that is no longer there: the code of a missing action.
    /// </summary>
    NET_ERR_CANCEL_PROCESS = ERR_CODE.ACTION_TASK_NOT_EXIST,
}
