/*
 * Holds four display strings for equipment: name, description, icon and quality icon.
 */
using UnityEngine;
public struct EquipmentBasic
{
	public string m_name;
	public string m_desc;
	public string m_icon_name;
	public string m_quality_icon;
}
