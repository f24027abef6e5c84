using System.Collections.Generic;

/// <summary>
/// A one-click upgrade item as the client reads it from game_item_update
/// (ItemModel.GetInstantUpgradeItemById): what it upgrades (ITEM_FUNCTION.ONE_CLICK_UPGRADE_BUILDING
/// or ONE_CLICK_UPGRADE_RESEARCH), to which level, the buildings or researches it may target and
/// what using it requires. m_id is -1 when the table entry could not be read.
/// </summary>
public struct InstantUpgradeItem
{
    public int m_id;
    public int m_item_function;
    public int m_target_level;
    public List<int> m_target_id_list;
    public List<Requirement> m_require_list;
}
