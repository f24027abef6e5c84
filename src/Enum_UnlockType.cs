/// <summary>
/// The "status" the OpenItem window opens with for an unlocked reward (OpenItemCtl: 4 opens the
/// head image page with the reward brief). An int, as the window reads it back.
/// </summary>
public class Enum_UnlockType
{
    public const int HERO_HEADPORTRAIT = 4;
}
