/// <summary>
/// The "status" of the Error window for a message: NormalMessage is the plain notice.
/// </summary>
public enum eErrorMessageStatusType
{
    NormalMessage = ERROR_STATUS_TYPE.OTHER,
}
