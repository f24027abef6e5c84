/// <summary>
/// Summary of one server and the map tile it sits on: tile id and coordinate, name, language, open
/// time, status and protection, ruling alliance and king, level range, several type fields, and
/// flags such as current, created, valid and movable.
/// </summary>
public struct ServerBrief
{

	public int m_tile_id;
	public Coord m_tile_coord;
	public int m_id;
	public string m_name;
	public string m_language;
	public bool m_is_current;
	public bool m_has_created;
	public long m_open_time;
	public int m_server_status;
	public bool m_is_protected;
	public string m_main_asset;
	public string m_alliance;
	public string m_alliance_short;
	public string m_king;
	public int m_min_lv;
	public int m_max_lv;
	public int m_type;
	public int m_city_heart_type;
	public int m_block_size;
	public int m_alliance_flag_id;
	public int m_monor_res_id;
	public bool m_is_valid;
	public bool m_can_move;
	public int m_owner_sid;
	public int m_svr_type;
	public bool m_is_event_server;
	public int m_show_flag;
	public string m_svr_theme;
	public int m_event_type;

}
