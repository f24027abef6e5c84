/// <summary>
/// Indexes into the basic factor table (GameData.GetBasicFactor).
/// </summary>
public class BasicFactor
{
    /// <summary>
    /// Number of reinforcement slots of a rally war.
    /// </summary>
    public const int TYPE_RALLY_WAR_SLOT_MAX = 0;
}
