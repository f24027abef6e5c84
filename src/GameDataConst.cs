/// <summary>
/// Indexes into game_basic (GameData.GetBasicFactor) that the equipment code names. Numbered in
/// the order the code first uses them, after the highest index the code writes out (195).
/// </summary>
public class GameDataConst
{
    /// <summary>
    /// The lowest equipment level that counts towards a suit.
    /// </summary>
    public const int BASIC_TYPE_SUIT_ACTIVE_LVL = 196;

    public enum BASIC_TYPE
    {
        /// <summary>
        /// Growth of the grid unlock price per group already bought, in 1/10000.
        /// </summary>
        ADD_GRIDE_PRICE = 197,
    }
}
