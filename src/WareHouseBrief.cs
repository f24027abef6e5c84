/// <summary>
/// Protected amounts for five resources, one int each.
/// </summary>
public struct WareHouseBrief
{
    public int m_gold_protect;
    public int m_food_protect;
    public int m_wood_protect;
    public int m_stone_protect;
    public int m_ore_protect;
}
