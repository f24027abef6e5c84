/// <summary>
/// Whether a button is shown grayed out (nothing left to spend) or in its normal colours.
/// </summary>
public enum UIGray
{
    Gray = 0,
    White = 1,
}
