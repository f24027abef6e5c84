/// <summary>
/// The mask window that covers the screen while something runs ("Mask" plugin).
/// </summary>
public class Mask
{
    /// <summary>
    /// "status" of the mask's open params: BLACK darkens the screen behind a progress bar (the
    /// castle skin download).
    /// </summary>
    public enum STATUS
    {
        BLACK = 0,
    }
}
