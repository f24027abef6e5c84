/// <summary>
/// Ids of the labels with "&amp;"-separated parameters (DocmData.GetEscLabel) that the speed-up
/// window shows.
/// </summary>
public class EscLabel
{
    public const int E48005 = 48005;
    public const int E48014 = 48014;
    public const int E48015 = 48015;
    public const int E48016 = 48016;
    public const int E71107 = 71107;
}
