/// <summary>
/// The "status" a report window is opened with (0 the reader's own report, 1 a copy shared in the
/// alliance). RESULT_VICTORY is the shared copy: a won battle shown there lists the whole plunder,
/// while the reader's own report lists the reader's part of it.
/// </summary>
public enum BattleVictoryType
{
    RESULT_VICTORY = 1,
}
