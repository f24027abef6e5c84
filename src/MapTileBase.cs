using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A value type: assignment copies the scalar fields, but the List fields still point at the same
/// lists.
/// </summary>
public struct MapTileBase
{
	/// <summary>
	/// Tile types (m_tile_type) of the manors that can be occupied: the province city and the
	/// throne and fortress keep their server types' numbers; on a capital server tile (server
	/// type 18) 24 is the capital and 25 the iron throne, as the map views read them.
	/// </summary>
	public static class TYPE
	{
		public const int OCCUPY_MAIN_CITY = (int)SVR_WILD_TYPE.PROVINCE;
		public const int THRONE = (int)SVR_WILD_TYPE.THRONE;
		public const int FORTRESS = (int)SVR_WILD_TYPE.FORTRESS;
		public const int CAPITAL = 24;
		public const int IRON_THRONE = 25;
		public const int SUPER_THRONE_TILE = 26;
	}

	//格子id
	public int m_tile_id;
	//城区id
	public int m_block_id;
	//类型1
	public int m_server_type;
	//类型2
	public int m_tile_type;
	//坐标
	public Coord m_tile_coord;
	//等级
	public int m_tile_level;
	//格子状态
	public int m_status;
	//玩家头像icon
	public string m_player_icon_name;
	//格子名字
	public string m_tile_name;
	//描述
	public string m_tile_desc;
	//同盟权力
	public long m_force;
	//格子归属者id
	public int m_owner_id;
	//格子归属者等级
	public int m_owner_level;
	//格子归属人名字
	public string m_owner_name;
	//格子归属人Vip等级
	public int m_manor_owner_vip_level;
	//格子归属人Vip等级
	public int m_owner_vip_level;
	//格子归属人Vip结束时间
	public long m_owner_vip_end_time;
	//格子归属人的主城地形
	public int m_owner_alliance_pos;
	//格子归属人的主城城区下标
	public int m_owner_city_idx;
	//格子保护结束时间
	public int m_protect_end_time;
	//格子占领的联盟id
	public int m_alliance_id;
	//格子占领的联盟名
	public string m_alliance_name;
	//格子占领的联盟标记
	public string m_alliance_nick_name;
	//和玩家联盟的关系
	public int m_alliance_relation;
	//省份id
	public int m_province_id;
	//归属评影响的buff类别，包括个人，联盟，国家
	public int m_belong_type;
	//格子建造时间
	public long m_occupy_time;
	//剩余补给车数
	public int m_supply_left_num;
	//已经采集的进度
	public long m_supply_left_rate;
	//格子强制过时间
	public long m_end_time;
	//格子数据的计算时间
	public long m_compute_time;
	//推算采集速度
	public float m_draw_speed;
	//状态
	public int m_action_status;
	//野地
	public WildBase m_wild_base;

	//英雄龙限制
	public MarchSelectLimit m_dragon_limit;
	//英雄骑士限制
	public MarchSelectLimit m_knight_limit;
	//普通出征限制
	public MarchSelectLimit m_troop_limit;
	//sid
	public int m_server_id;
	//kingdomid
	public int m_kindom_id;
	//占领怪需要的起始能量
	public int m_hero_energy_def_cost;
	//每次来怪消耗的能量
	public int m_hero_energy_cost;
	//怪的最大能量消耗值
	public int m_hero_energy_max_cost;

	/// <summary>
	/// Level the player needs before attacking the monster on this tile.
	/// </summary>
	public int m_monster_request_level;

	//野地怪血量
	public int m_monster_cur_hp;
	//野地怪总血量
	public int m_monster_total_hp;

	//战地连斩信息
	public int m_combo_level;
	/// <summary>
	/// Time when the combo kill streak on this tile ends.
	/// </summary>
	public long m_combo_end_time;
	//视野驻扎部队
	public List<TroopBrief> m_troop_list;

	//是否有效的格子
	public bool m_is_valid;

	//跳转用的服务器格子类型
	public int m_city_heart_type;

	//占地面积
	public int m_block_size;
	//城格id
	public int m_city_tile_id;
	//烟
	public long m_war_smoke_end_time;
	//火
	public long m_war_fire_end_time;
	/// <summary>
	/// Time when this tile's own state ends.
	/// </summary>
	public long m_tile_end_time;
	/// <summary>
	/// Whether a captured dragon is on this tile.
	/// </summary>
	public bool m_has_capture_dragon;
	/// <summary>
	/// Research ids this tile depends on.
	/// </summary>
	public List<int> m_depend_research_id_list;
	/// <summary>
	/// Whether this tile is a city that is moving.
	/// </summary>
	public bool m_is_move_city;
	//行营队列数量
	public int m_reinforce_queue_limit;
	//时代
	public int m_age;

	//击杀双倍奖励，以后拓展时使用
	public long m_force_kill;

	//同盟连斩个数
	public int m_alli_combo_num;
	//同盟连斩buff
	public float m_alli_combo_buff;
	//同盟连斩结束时间
	public long m_alli_combo_end_time;

	//矮人要塞子类别
	public int m_sub_series;
	//巢穴类型
	public int m_nest_type;
	//是否允许集结
	public bool m_can_rally;
	//点火聚集人数
	public int m_gathering_player_num;

	//采集总进度
	public float m_all_load_rate;
	//每批次采集进度数组
	public List<float> m_all_load_rate_list;
	//每批次采集时间数组
	public List<long> m_all_load_time;

	//血池总采集量
	public long m_has_load_num;
	//是否显示火
	public int m_need_show_fire;

	//城市皮肤id
	public int m_city_skin_id;

	//玩家最后一次登录的时间
	public long m_last_login_time;

	//每个城市的头衔列表
	public List<Title> m_main_title_list;
	/// <summary>
	/// Whether a dragon ransom is pending on this tile.
	/// </summary>
	public bool m_has_dragon_ransom;
	//火晶是否被联盟占领
	public bool m_is_occupy;
	//火晶占领联盟的id
	public int m_occupy_aid;
	//火晶占领联盟的标记
	public string m_occupy_al_nick_name;
	//火晶占领联盟的名字
	public string m_occupy_al_name;
	//火晶占领联盟的超域id
	public int m_occupy_kid;
	//火晶占领联盟的盟主名字
	public string m_occupy_uname;
	//火晶剩余数量
	public long m_magic_crystal_num_left;
	//火晶占领联盟每秒火晶提供的战斗力
	public long m_magic_crystal_update_rate;
	//火晶占领联盟上次刷新火晶战斗力的时间
	public long m_magic_crystal_last_update_time;
	//据点修建联盟的id
	public int m_fortress_build_aid;
	//据点修建联盟的标记
	public string m_fortress_build_al_nick_name;
	//据点修建联盟的名字
	public string m_fortress_build_al_name;
	//据点修建联盟的超域id
	public int m_fortress_build_kid;
	//火晶耐久
	public long m_durability_num;
	//火晶耐久计算时间
	public long m_durability_calculate_time;
	//联盟建筑id
	public long m_alliance_building_id;
	//联盟建筑状态
	public long m_alliance_building_status;
	//联盟据点耐久status
	public long m_building_durability_status;

	public void Log ()
	{
		// The server type and status are cast to their enums so the log shows names instead of raw
		// numbers.
		Debuger.Log (m_tile_id + " , " + (SVR_WILD_TYPE)m_server_type + "  , " + m_tile_type + " , " + (WILD_STATE)m_status + " , " + m_tile_name + " , " + m_owner_id + " , " + m_owner_name + " , " + m_owner_city_idx + " , " + m_alliance_id + " , " + m_alliance_name + " , ");
	}

	/// <summary>
	/// MemberwiseClone is shallow: the lists, such as m_troop_list and m_main_title_list, stay
	/// shared with the source tile, so changing a list through the clone also changes the original.
	/// </summary>
	public MapTileBase GetClone ()
	{
		return (MapTileBase)MemberwiseClone ();
	}

}
