/// <summary>
/// "button_num" of the Error window's open params: how many buttons it shows.
/// </summary>
public enum ERROR_BUTTON_NUM
{
    ONE = 1,
    WITH_TWO_BUTTON = 2,
}
