using System.Text;

/// <summary>
/// Text formatting that only replaces the "{0}", "{1}", ... of its arguments and leaves every other
/// brace as written, so "{par{0}}" with 2 gives "{par2}".
/// </summary>
public class CString
{
    public static string Format(string format, params object[] args)
    {
        if (string.IsNullOrEmpty(format) || args == null || args.Length == 0)
        {
            return format;
        }
        StringBuilder builder = new StringBuilder(format);
        for (int i = 0; i < args.Length; i++)
        {
            builder.Replace("{" + i + "}", args[i] != null ? args[i].ToString() : string.Empty);
        }
        return builder.ToString();
    }
}
