/*
 * Value record for one troop kind with its owned count, category icon, tier and ethnicity.
 */
using UnityEngine;

public struct TroopWoundedBrief
{
    public int m_id;
    public string m_name;
    public string m_desc;
    public int m_own;
    public int m_category;
    public string m_icon_name;
    public string m_category_icon_name;
    public int m_tier;
    public int m_ethnicity;
}
