/// <summary>
/// Status of a knight (KnightDetail.m_status, field 1 of the knight array): RETREAT out with a
/// march (the status KnightModel.HasUnMarchKnight looks for), OVERTIME holding a position (the
/// assigned knights of KnightModel.GetAssignKnightList).
/// </summary>
public enum BattleArmyStatus
{
    RETREAT = 1,
    OVERTIME = 2,
}
