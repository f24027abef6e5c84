/*
 * Holds one equipment suit's display text, icons, buffs and slot list; the constructor fills
 * id-based placeholder text and creates empty collections.
 */
using System.Collections.Generic;

public struct EquipSuit
{
    public int m_id;
    public string m_name;               // 套装名
    public string m_desc;               // 套装概述.
    public string m_icon_name;          // 套装 icon.
    public string m_quality_icon;       // 套装裝備品質 icon. (綠 藍 紫 橘 七階)

    public List<EquipSuitBuff> m_suit_buff_list;
    public EquipSuitTopBuff m_top_buff;
    public List<SuitEquipPosInfo> m_equip_list;

    // New.
    public EquipSuit(int id)
    {
        m_id = id;
        // For id 12 the placeholder name reads "suit name not exist:12".
        m_name = "suit name not exist:" + id;
        m_desc = "suit desc not exist:" + id;
        m_icon_name = string.Empty;
        m_quality_icon = string.Empty;

        // These start empty but not null, unlike default(EquipSuit), where they are null.
        m_suit_buff_list = new List<EquipSuitBuff>();
        m_top_buff = new EquipSuitTopBuff();
        m_equip_list = new List<SuitEquipPosInfo>();
    }
}
