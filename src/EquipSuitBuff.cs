using System.Collections.Generic;

/// <summary>
/// 当前职业套装已有数量
/// </summary>
public struct EquipSuitBuff
{
	/// <summary>
	/// 穿戴的部件数量
	/// </summary>
	public int m_equip_num;

	/// <summary>
	/// 装备id列表
	/// </summary>
	public List<int> m_equip_id_list;

	/// <summary>
	/// 套装 buff
	/// </summary>
	public List<BuffReward> m_buff_list;

	/// <summary>
	/// 是否已经激活
	/// </summary>
	public bool m_is_activate;
	/// <summary>
	/// 相同等级数量
	/// </summary>
	public int m_equip_meeted_num;

	/// <summary>
	/// 最低装备等级
	/// </summary>
	public int m_min_equip_level;

	/// <summary>
	/// 已经穿戴在英雄身上的数量
	/// </summary>
	public int m_on_hero_num;
}

/// <summary>
/// default(EquipSuitTopBuff) has m_status ACTIVATE, since that member is 0, and a null m_buff_list.
/// </summary>
public struct EquipSuitTopBuff
{
	/// <summary>
	/// 激活情况
	/// </summary>
	public TOP_BUFF_STATUS m_status;
	/// <summary>
	/// List is a reference type, so copies of this struct share one list and changes made through
	/// one copy show in every other.
	/// </summary>
	public List<BuffReward> m_buff_list;
}

// A second TOP_BUFF_STATUS; TOP_BUFF_STATUS.cs holds the members the callers name and stays in.
#if REPEATED_DEFINITION
/// <summary>
/// Values are implicit: ACTIVATE 0, PROGRESS 1, UNACTIVE 2. Reordering the members changes the
/// stored numbers.
/// </summary>
public enum TOP_BUFF_STATUS
{
	ACTIVATE,
	PROGRESS,
	UNACTIVE,
}
#endif
