using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Equipment brief1.
/// </summary>
public struct EquipmentBrief1
{
	/// <summary>
	/// 装备基本信息
	/// </summary>
	public GameEquipment m_ge;

	/// <summary>
	/// 锻造消耗
	/// </summary>
	public EquipCost m_equip_cost;

	/// <summary>
	/// 此装备能锻造所需材料
	/// </summary>
	public List<Matter> m_mat_list;

	/// <summary>
	/// 神秘材料包含的信息
	/// </summary>
	public List<Matter> m_mystery_mat_list;

	/// <summary>
	/// 属性分布几率
	/// </summary>
	public List<float> m_forge_chance_list;


	/// <summary>
	/// 最大几率索引
	/// </summary>
	public int m_max_chance_index;


	/// <summary>
	/// 装备的全部属性 组合 int为type 
	/// </summary>
	public Dictionary<int, List<EquipBuffBrief>> m_buff_dic;
}
