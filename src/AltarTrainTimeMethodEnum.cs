/// <summary>
/// How a revive request is timed (key3 of altar_troop_revive): an instant revive sends 0, a
/// revive that waits in the altar's queue sends Queue.
/// </summary>
public enum AltarTrainTimeMethodEnum
{
    Queue = 1,
}
