/*
 * Copyable value record for one troop entry with its action id.
 */
using UnityEngine;

public struct TroopHealBrief
{
    public int m_id;
    public string m_name;
    public int m_num;
    public long m_action_id;
    public string m_icon_name;
    public int m_category;//原来的，可以无视
    public int action_btn_type; //三种类型的结果
}
