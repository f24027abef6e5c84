/// <summary>
/// The names of the Error window (the message box that every part opens with "Error:action_open"):
/// its plugin name and the "status" of its open params. VALID is the plain box whose buttons work;
/// INVALID a box whose retry is of no use, which offers only the mail to support. The window itself
/// runs on the framework's default controller.
/// </summary>
public class ErrorCtl
{
    public const string plugin_name = Const.DIR_ERROR;

    public enum STATUS
    {
        VALID = ERROR_STATUS_TYPE.OTHER,
        INVALID = 2,
    }
}
