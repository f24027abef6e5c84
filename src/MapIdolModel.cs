/*
 * Reads cached map idol data from UserData and turns it into view objects: idol briefs,
 * participant and rank lists, buff rewards, and active title buffs for the player's alliance.
 * Per-position lookups go through GetIdolJson, which indexes the detail JSON by the position as a
 * string key, and MapPosToIdolId, which turns the position into an idol id. Name, description and
 * icon lookups add 100 to the id when the server id equals Const.SUPER_THRONE_SVR_ID, the same
 * offset GetIdolMainAssetId applies to a tile. RequestIdolInfo only builds the parameters for a
 * "get_idol_info" request and does not send it.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapIdolModel
{

	public MapIdolModel ()
	{

	}

	/// <summary>
	/// The function counts as open only when the idol list JSON is valid and holds at least one
	/// entry.
	/// </summary>
	public static bool IsIdolFunctionOpen ()
	{
		JSONObject map_idol = UserData.GetMapIdolJson ();
		if (JSONObject.IsValid (map_idol) && map_idol.list_count > 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// The idol id is the index of map_pos in Const.MAP_IDOL_POS_LIST, so a position at index 2
	/// gives id 2. A position missing from the list also returns 0, which is the id of the first
	/// entry.
	/// </summary>
	public static int MapPosToIdolId (int map_pos)
	{
		for (int i = 0, count = Const.MAP_IDOL_POS_LIST.Count; i < count; i++) {
			if (Const.MAP_IDOL_POS_LIST [i] == map_pos) {
				return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// With no detail JSON for the position, the result is a MapIdolBiref with all fields left at
	/// their defaults. Otherwise the owner fields are read from the nested "alliance" object.
	/// </summary>
	public static MapIdolBiref GetMapIdolBiref (int map_pos)
	{
		MapIdolBiref biref = new MapIdolBiref ();
		JSONObject idol_json = GetIdolJson (map_pos);
		if (JSONObject.IsValid (idol_json)) {
			biref.m_id = MapPosToIdolId (map_pos);
			biref.m_name = GetIdolName (biref.m_id);
			biref.m_status = idol_json ["status"].n1;
			biref.m_end_time = idol_json ["end_time"].l;
			biref.m_owner_alliance_id = idol_json ["alliance"] ["alid"].n1;
			biref.m_owner_alliance_nick_name = idol_json ["alliance"] ["al_nick"].str;
			biref.m_owner_alliance_name = idol_json ["alliance"] ["al_name"].str;
			biref.m_owner_kid = idol_json ["alliance"] ["ksid"].n1;
		}
		return biref;
	}

	/// <summary>
	/// Each buff's list supplies two values to BuffInfoModel.GetBuffRewardInfo. An id missing from
	/// the guardian table gives an empty list. Results are sorted by m_display_order, ascending.
	/// </summary>
	public static List<BuffReward> GetMapIdolBuffRewardList (int id)
	{
		List<BuffReward> list = new List<BuffReward> ();
		Dictionary<int, GameBaseData.Guardian> guardian_dic = GameData.GetGuardianDict ();
		if (guardian_dic.ContainsKey (id)) {
			Dictionary<int, GameBaseData.Buff> buff_dic = guardian_dic [id].b;
			foreach (KeyValuePair<int, GameBaseData.Buff> kvp in buff_dic) {
				GameBaseData.Buff the_buff = kvp.Value;
				BuffReward reward = BuffInfoModel.GetBuffRewardInfo (the_buff.list [0], the_buff.list [1]);
				reward.m_icon_name = DataUtil.GetIconName (ICON_TYPE.BUFF_SMALL_ICON, reward.m_id);
				list.Add (reward);
			}
		}
		list.Sort ((BuffReward x, BuffReward y) => {
			return x.m_display_order.CompareTo (y.m_display_order);
		});
		return list;
	}

	/// <summary>
	/// The player's own rank always comes first. Ranked entries whose alliance id equals the
	/// player's alliance id are skipped, so that alliance appears only as the first element.
	/// </summary>
	public static List<MapIdolRank> GetParticipantsList (int map_pos)
	{
		List<MapIdolRank> list = new List<MapIdolRank> ();
		JSONObject idol_json = GetIdolJson (map_pos);
		if (JSONObject.IsValid (idol_json)) {
			JSONObject rank_json = idol_json ["self_rank"];
			MapIdolRank self_rank = ParseIdolRank (rank_json);
			list.Add (self_rank);

			JSONObject part_list_json = idol_json ["rank"];
			for (int i = 0, count = part_list_json.list_count; i < count; i++) {
				JSONObject part_json = part_list_json [i];
				MapIdolRank part = ParseIdolRank (part_json);
				if (UserData.GetAllianceId () != part.m_alliance_id)
					list.Add (part);
			}
		}
		return list;
	}

	/// <summary>
	/// Invalid or missing JSON yields a MapIdolRank with default values rather than null, so
	/// callers always add an object.
	/// </summary>
	static MapIdolRank ParseIdolRank (JSONObject rank_json)
	{
		MapIdolRank rank = new MapIdolRank ();
		if (JSONObject.IsValid (rank_json)) {
			rank.m_rank = rank_json ["rank"].n1;
			rank.m_alliance_id = rank_json ["alid"].n1;
			rank.m_point = rank_json ["point"].n1;
			rank.m_alliance_nick_name = rank_json ["al_nick"].str;
			rank.m_alliance_name = rank_json ["al_name"].str;
			rank.m_ksid = rank_json ["ksid"].n1;
		}
		return rank;
	}

	/// <summary>
	/// Unlike GetParticipantsList, this keeps every ranked entry, including one for the player's
	/// alliance, after the self rank.
	/// </summary>
	public static List<MapIdolRank> GetRankResultList (int map_pos)
	{
		List<MapIdolRank> list = new List<MapIdolRank> ();
		JSONObject idol_json = GetIdolJson (map_pos);
		if (JSONObject.IsValid (idol_json)) {
			JSONObject rank_json = idol_json ["self_rank"];
			MapIdolRank self_rank = ParseIdolRank (rank_json);
			list.Add (self_rank);

			JSONObject part_list_json = idol_json ["rank"];
			for (int i = 0, count = part_list_json.list_count; i < count; i++) {
				JSONObject part_json = part_list_json [i];
				MapIdolRank part = ParseIdolRank (part_json);
				list.Add (part);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns null when there is no valid detail data or no field keyed by the position; callers
	/// check the result with JSONObject.IsValid.
	/// </summary>
	static JSONObject GetIdolJson (int map_pos)
	{
		JSONObject data_json = UserData.GetMapIdolDetailJson ();
		if (JSONObject.IsValid (data_json) && data_json.HasField (map_pos.ToString ())) {
			return data_json [map_pos.ToString ()];
		}
		return null;
	}

	/// <summary>
	/// A buff is built for each idol entry whose "alid" matches the current alliance id, with the
	/// idol id taken from its "pos". Buffs whose end time is not later than TimerManager.GameTime()
	/// are dropped.
	/// </summary>
	public static List<BuffInfoBrief> GetIdolTitleBuff ()
	{
		List<BuffInfoBrief> list = new List<BuffInfoBrief> ();
		JSONObject idol_list_json = UserData.GetMapIdolJson ();
		int alliance_id = AllianceModel.AllianceId ();
		if (JSONObject.IsValid (idol_list_json)) {
			for (int i = 0, count = idol_list_json.list_count; i < count; i++) {
				if (idol_list_json [i] ["alid"].n1 == alliance_id) {
					int id = MapPosToIdolId (idol_list_json [i] ["pos"].n1);

					BuffInfoBrief title_buff = new BuffInfoBrief ();
					int sid = UserData.GetServerId ();
					title_buff.m_name = DocmData.GetEscLabel (13016, GetIdolName (id, sid));
					title_buff.m_desc = GetIdolBuffDesc (id, sid);
					title_buff.m_icon_name = GetIconName (id, sid);
					title_buff.m_brief_type = 3;
					title_buff.m_id = id;
					title_buff.m_time_total = idol_list_json [i] ["buff_total_time"].l;
					title_buff.m_end_time = idol_list_json [i] ["buff_end_time"].l;
					title_buff.m_in_bonus = true;
					title_buff.m_show_detail = true;
					title_buff.m_title_sid = sid;

					if (title_buff.m_end_time > TimerManager.GameTime ()) {
						list.Add (title_buff);
					}
				}
			}
		}
		return list;
	}

	/// <summary>
	/// key0 carries the map position and key1 the current map server id.
	/// </summary>
	public static MdNetParam RequestIdolInfo (int map_pos)
	{
		MdNetParam param = new MdNetParam (
			                   Const.s_server_url,
			                   "get_idol_info",
			                   0,
			                   false,
			                   false,
			                   false,
			                   false,
			                   false);
		param.AddParam ("key0", map_pos);
		param.AddParam ("key1", MapModel.GetMapSvrId ());
		return param;
	}

	/// <summary>
	/// An sid of -1 means the current map server. For example, id 3 on the super throne server
	/// looks up guardian 103; if that guardian is missing, the result is the text "name:103".
	/// </summary>
	public static string GetIdolName (int id, int sid = -1)
	{
		sid = (sid == -1) ? MapModel.GetMapSvrId () : sid;
		int acrossSvrCondition = 0;
		if (sid == Const.SUPER_THRONE_SVR_ID) {
			acrossSvrCondition = 100;
		}
		id = acrossSvrCondition + id;
		DocmBaseData.Guardian guardian = new DocmBaseData.Guardian ();
		if (DocmData.TryGuardianById (id, ref guardian)) {
			return guardian.name;
		} else {
			return "name:" + id.ToString ();
		}
	}

	/// <summary>
	/// The server and id offset follow GetIdolName; a missing guardian gives "buff+desc:" followed
	/// by the offset id.
	/// </summary>
	public static string GetIdolBuffDesc (int id, int sid = -1)
	{
		sid = (sid == -1) ? MapModel.GetMapSvrId () : sid;
		int acrossSvrCondition = 0;
		if (sid == Const.SUPER_THRONE_SVR_ID) {
			acrossSvrCondition = 100;
		}
		id = acrossSvrCondition + id;
		DocmBaseData.Guardian guardian = new DocmBaseData.Guardian ();
		if (DocmData.TryGuardianById (id, ref guardian)) {
			return guardian.buff_desc;
		} else {
			return "buff+desc:" + id.ToString ();
		}
	}

	public static string GetIconName (int id, int sid = -1)
	{
		sid = (sid == -1) ? MapModel.GetMapSvrId () : sid;
		int acrossSvrCondition = 0;
		if (sid == Const.SUPER_THRONE_SVR_ID) {
			acrossSvrCondition = 100;
		}
		id = acrossSvrCondition + id;
		return DataUtil.GetIconName (ICON_TYPE.MAP_IDOL, id);
	}

	/// <summary>
	/// The tile id is treated as a map position. On the super throne server, a position at index 1
	/// gives asset id 101.
	/// </summary>
	public static int GetIdolMainAssetId (MapTileBase tile)
	{
		int assetId = MapIdolModel.MapPosToIdolId (tile.m_tile_id);
		if (tile.m_server_id == Const.SUPER_THRONE_SVR_ID) {
			assetId += 100;
		}
		return assetId;
	}


}
