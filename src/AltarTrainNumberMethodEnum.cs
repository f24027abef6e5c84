/// <summary>
/// How a revive request counts its troops (key6 of altar_troop_revive): the troops revived are
/// kept with the player's troops.
/// </summary>
public enum AltarTrainNumberMethodEnum
{
    MarchKeepingTroop,
}
