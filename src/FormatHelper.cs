/// <summary>
/// Turns the parameters the server sends with a text into what is shown: a text key is looked up
/// (Datas.getArString, which gives back anything that is not a key), and a list is a format
/// followed by its arguments ("{0}", "{1}", ...).
/// </summary>
public class FormatHelper
{
    public static string FormatContent(string content)
    {
        if (string.IsNullOrEmpty(content))
        {
            return string.Empty;
        }
        return Datas.getArString(content);
    }

    /// <summary>
    /// Throws FormatException when the format asks for more arguments than the list holds.
    /// </summary>
    public static string FormatContent(string[] content_list)
    {
        if (content_list == null || content_list.Length == 0)
        {
            return string.Empty;
        }
        string format = FormatContent(content_list[0]);
        object[] args = new object[content_list.Length - 1];
        for (int i = 1; i < content_list.Length; i++)
        {
            args[i - 1] = FormatContent(content_list[i]);
        }
        return string.Format(format, args);
    }
}
