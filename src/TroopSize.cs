/*
 * Value record for one troop kind; its int codes follow the tables named in the field comments.
 */
using UnityEngine;

public struct TroopSize
{
    public int m_id;
    public string m_name;
    public int m_num;
    public int m_force;
    public string m_icon_name;
    public int m_display_order;
    public int m_troop_type;//对应BattleHelper.TROOP_TYPE
    public int m_category;//对应BattleHelper.UNIT_CATE
    public int m_tier;//对应archive的 Tier字段
    public int m_ethnicity;//对应archive的 Ethnicity字段
}
