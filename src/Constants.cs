/// <summary>
/// Numbers of the castle skin window: the classic skin and the priorities that its downloads use.
/// </summary>
public class Constants
{
    /// <summary>
    /// Castle skins by their index in the player's skins (CastleSkin.m_idx); the classic skin is the
    /// default one, index 0.
    /// </summary>
    public enum CASTLE_SKIN_TYPE
    {
        ClASSIC = 0,
    }

    /// <summary>
    /// Download priority of an asset (AssetUpdateManager): WARNING the ordinary priority of a check,
    /// LIGHT the higher one of a download the player asked for (as CloudView and DragonTrialView
    /// give theirs).
    /// </summary>
    public enum RES_POOL_TYPE
    {
        WARNING = 10,
        LIGHT = 11,
    }
}
