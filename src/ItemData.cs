/// <summary>
/// Items (game_item ids) that the equipment code names. ADD_EQUIP_GRID is the id the pack's
/// unlock cell counts (ForgePackView); the others are numbered in the order the code first uses
/// them, after the highest item id the code writes out (1024).
/// </summary>
public class ItemData
{
    public enum ITEM_ID
    {
        /// <summary>
        /// Unlocks one group of equipment grids.
        /// </summary>
        ADD_EQUIP_GRID = 217,
        /// <summary>
        /// Takes a crystal of level 1 to 3 out of its slot.
        /// </summary>
        CRYSTAL_TO_GREEN = 1026,
        /// <summary>
        /// Takes a level 4 crystal out of its slot.
        /// </summary>
        CRYSTAL_TO_BLUE = 1027,
        /// <summary>
        /// Takes a level 5 crystal out of its slot.
        /// </summary>
        CRYSTAL_TO_PURPLE = 1028,
        /// <summary>
        /// Takes a level 6 crystal out of its slot.
        /// </summary>
        CRYSTAL_TO_RED = 1029,
    }
}
