/// <summary>
/// Buff ids that requests send as a key. CK_FORTRESS_MOVE_COST_V is the buff whose value lowers
/// the cost of building or moving an alliance fortress.
/// </summary>
public class buff
{
    public enum Buffs
    {
        CK_FORTRESS_MOVE_COST_V = 0,
    }
}
