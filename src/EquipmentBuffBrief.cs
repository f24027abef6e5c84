/// <summary>
/// 装备buff 属性信息精简
/// </summary>
public struct EquipBuffBrief
{
	/// <summary>
	/// id
	/// </summary>
	public int m_id;


	/// <summary>
	/// 属性名称
	/// </summary>
	public string m_name;

	/// <summary>
	/// 数量下线
	/// </summary>
	public int m_min_num;

	/// <summary>
	/// 数量上限
	/// </summary>
	public int m_max_num;

	/// <summary>
	/// 时间上限
	/// </summary>
	public long m_time;

	/// <summary>
	/// 类型
	/// </summary>
	public int m_type;

	/// <summary>
	/// 属性对应职业
	/// </summary>
	public int m_buff_equip_attr;

	/// <summary>
	/// buff的相对重要性 数值越小越优先
	/// </summary>
	public int m_buff_equip_attr_order;
	/// <summary>
	/// 比较特殊的状态
	/// </summary>
	public int m_cmp_status;

	/// <summary>
	/// 展示分类
	/// </summary>
	public int m_display_category;
}

/// <summary>
/// Equip small brief. for combined/shadow
/// </summary>
public struct EquipSmallBrief
{
	/// <summary>
	/// 装备id
	/// </summary>
	public long m_id;
	/// <summary>
	/// 装备等级
	/// </summary>
	public int m_level;

	/// <summary>
	/// 图标名称
	/// </summary>
	public string m_icon_name;

	/// <summary>
	/// 本地装备数量
	/// </summary>
	public int m_num;

	/// <summary>
	/// 装备位置
	/// </summary>
	public int m_pos;

	/// <summary>
	/// 本地装备最高等级
	/// </summary>
	public int m_own_max_lv;
}


/// <summary>
/// Each m_is_*_meet flag is paired with the field holding its requirement, so the UI can show what
/// is missing even when the flag is false.
/// </summary>
public struct EquipForgeCondition
{
	/// <summary>
	/// The m_equip identifier.
	/// </summary>
	public int m_equip_id;

	/// <summary>
	/// 卷轴是否满足
	/// </summary>
	public bool m_is_scroll_meet;

	/// <summary>
	/// 卷轴详细信息
	/// </summary>
	public ScrollsBrief m_scroll_brief;

	/// <summary>
	/// 龙是否满足
	/// </summary>
	public bool m_is_dragon_level_meet;

	/// <summary>
	/// 需要龙的等级
	/// </summary>
	public int m_need_dragon_level;

	/// <summary>
	/// 研究是否满足
	/// </summary>
	public bool m_is_research_meet;


	/// <summary>
	/// 神秘材料是否满足
	/// </summary>
	public bool m_is_soul_meet;

	/// <summary>
	/// 神秘材料的详细信息
	/// </summary>
	public Matter m_soul_brief;
	/// <summary>
	/// 基础时间
	/// </summary>
	public long m_base_time;

	/// <summary>
	/// 消耗祈愿
	/// </summary>
	public int m_cost_gold;
	/// <summary>
	/// 锻造消耗铁
	/// </summary>
	public int m_forge_cold_resource;
}
