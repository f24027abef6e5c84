/*
 * Reads cached ranking JSON for players and alliances and turns it into Rank, RankBrief,
 * RankDetail and RankPlayerInfo values; it also builds the request for one ranking page.
 * GetRrankClass splits rank types at RankConst.RANK_TYPE_MIN_ALLIANCE. Each getter uses that class
 * to choose between the player JSON and the alliance JSON from UserData, then parses entries with
 * ParseRank. Missing or invalid JSON yields empty results instead of errors.
 */
using System.Collections.Generic;

public class RankModel {
	public static List<RankBrief> GetChampionRankList(int rank_type) {
		int rankClass = GetRrankClass(rank_type);
		List<RankBrief> rankList = new List<RankBrief>();
		JSONObject jo = null;
		Dictionary<int, DocmBaseData.Rank> rankDict = DocmData.GetRankDict();

		if(rankClass == 0) { // player
			jo = UserData.GetPlayerChampionRank();
		} 
		else { //alliance
			jo = UserData.GetAllianceChampionRank();
		}
		
		// Every champion entry gets the same refresh time, read once from compute_time. The type
		// name is filled only when the rank table knows the entry's type.
		if(JSONObject.IsValid(jo) && jo.HasField("rank_list")) {
			long lastRefreshTime = jo["compute_time"].l;
			for(int i = 0; i < jo["rank_list"].list_count; i++) {
				RankBrief rankBrief = new RankBrief();
				rankBrief.m_Champion = ParseRank(jo["rank_list"][i]);
				if(rankDict.ContainsKey(rankBrief.m_Champion.m_type)) {
					rankBrief.m_rank_type_name = rankDict[rankBrief.m_Champion.m_type].name;
				}
				rankBrief.m_last_refresh_time = lastRefreshTime;
				rankList.Add(rankBrief);
			}
		}
		return rankList;
	}
	
	public static RankDetail GetRankDetail(int rank_type) {
		int rankClass = GetRrankClass(rank_type);
		RankDetail detail = new RankDetail();
		detail.m_rank_list = new List<Rank>();
		JSONObject jo = null;
		Dictionary<int, DocmBaseData.Rank> rankDict = DocmData.GetRankDict();
		if(rankClass == 0) { // player
			jo = UserData.GetPlayerRankJson();
		} 
		else { //alliance
			jo = UserData.GetAllianceRankJson();
		}
		
		if(JSONObject.IsValid(jo) && jo.HasField("rank_list")) {
			detail.m_last_refresh_time = jo["compute_time"].l;

			// Without self_rank the user rank is an empty Rank. total_num is stored in
			// m_total_page_num exactly as received. desc and name come from the rank table entry
			// for the requested type, when that entry exists.
			if(jo.HasField("self_rank"))
				detail.m_user_rank = ParseRank(jo["self_rank"]);
			else
				detail.m_user_rank = new Rank();
			
			detail.m_rank_list = ParseRankList(jo["rank_list"]);
			detail.m_total_page_num = (int)jo["total_num"].l;
			if(rankDict.ContainsKey(rank_type)) {
				detail.m_desc = rankDict[rank_type].desc;
				detail.m_rank_type_name = rankDict[rank_type].name;
			}
		}
		
		return detail;
	}

	public static Rank GetSelfRank(int rank_class = 0) {
		Rank self_rank = new Rank();

		JSONObject jo = null;

		if(rank_class == 0) { // player
			jo = UserData.GetPlayerRankJson();
		} 
		else { //alliance
			jo = UserData.GetAllianceRankJson();
		}
		
		if(JSONObject.IsValid(jo) && jo.HasField("self_rank")) {
			self_rank = ParseRank(jo["self_rank"]);
		}

		return self_rank;
	}

	public static List<Rank> GetSelfRankList(int id) {
		List<Rank> selfRank = new List<Rank>();
		Rank self_rank = new Rank();

		JSONObject jo = null;

		// The player's own id reads the self rank JSON directly. Any other id reads the
		// other-player JSON and uses its first element. Each self_rank item holds only type, rank
		// and value, so ParseSelfRankList skips extra_info.
		if(id == UserData.GetUserId()) { // player
			jo = UserData.GetSelfRankListJson();
		} 
		else { // other player
			jo = UserData.GetPlayerRankListJson();
			if(JSONObject.IsValid(jo)) {
				jo = jo[0];
			}
		}

		if(JSONObject.IsValid(jo) && jo.HasField("self_rank")) {
			for(int i = 0; i < jo["self_rank"].list_count; i ++) {
				self_rank = ParseSelfRankList(jo["self_rank"][i]);
				selfRank.Add(self_rank);
			}
		}

		return selfRank;
	}

	private static Rank ParseSelfRankList(JSONObject data) {
		Rank rank = new Rank();
		if(JSONObject.IsValid(data)) {
			rank.m_type = (int)data["type"].l;
			rank.m_rank = (int)data["rank"].l;
			rank.m_might = data["value"].l;
		}
		return rank;
	}

	public static string GetRankTypeName(int rank_type) {
		string ret = string.Empty;
		DocmBaseData.Rank rankDocm = new DocmBaseData.Rank();
		if(DocmData.TryGetRankById(rank_type, ref rankDocm)) {
			ret = rankDocm.name;
		}
		else {
			// An unknown type gives an empty string in release builds and a marker naming the type
			// in other builds.
			if(Const.IS_RELEASE == false) {
				ret = "Missing Docm(rank_type = " + rank_type.ToString() + ")";
			}
		}
		return ret;
	}

	public static MdNetParam Request(int rank_type, int page_no, string search_name = "") {
		MdNetParam param = new MdNetParam (Const.m_rank_url, "rank", MdNetParam.Result_Rank, false, false, false, false, false);
		param.m_cur_page = page_no;
		param.AddParam("key0", rank_type);
		// key1 is sent only when a search name is given, so an empty or null name requests the
		// plain page.
		if(!string.IsNullOrEmpty(search_name)) {
			param.AddParam("key1", search_name);
		}
		return param;
	}

	private static Rank ParseRank(JSONObject data) {
		Rank rank = new Rank();
		if(JSONObject.IsValid(data)) {
			rank.m_type = (int)data["type"].l;
			rank.m_rank = (int)data["rank"].l;
			rank.m_might = data["value"].l;
			// From here on, data points at extra_info. uid, uname and ulevel are optional, while
			// aid, alname and al_nick_name are read unconditionally. A user id of 0 or less shows
			// a fixed label instead of the server's name.
			data = data["extra_info"];
			if(data.HasField("uid")) {
				rank.m_user_id = (int)data["uid"].l;
			}
			
			if(data.HasField("uname")) {
				if(rank.m_user_id > 0) {
					rank.m_user_name = data["uname"].str;
				}
				else {
					rank.m_user_name = DocmData.GetLabel(Label.TYPE_HEX_ID); //cannot display tutorial user name
				}
			}
			
			if(data.HasField("ulevel")) {	
				rank.m_user_level = (int)data["ulevel"].l;
			}
			
			rank.m_user_aid = (int)data["aid"].l;
			rank.m_user_alliance = data["alname"].str;
			rank.m_user_al_nick_name = data["al_nick_name"].str;
		}
		return rank;
	}
	
	private static List<Rank> ParseRankList(JSONObject data) {
		List<Rank> list = new List<Rank>();
		if(JSONObject.IsValid(data)) {
			for(int i = 0; i < data.list_count; i++) {
				list.Add(ParseRank(data[i]));
			}
		}
		return list;
	}
	
	public static int GetRrankClass(int rank_type) {
		int ret = RankConst.RANK_CLASS_PLAYER;
		// Types at or above RANK_TYPE_MIN_ALLIANCE are alliance ranks. For example, with that
		// bound at 100, type 99 is a player rank and type 100 an alliance rank.
		if(rank_type >= RankConst.RANK_TYPE_MIN_ALLIANCE) {
			ret = RankConst.RANK_CLASS_ALLIANCE;
		}
		return ret;
	}

	public static RankPlayerInfo GetRankPlayerInfo(int rank_type, int uid) {
		RankPlayerInfo playerInfo = new RankPlayerInfo();
		int rankClass = GetRrankClass(rank_type);		
		JSONObject jo = null;
		if(rankClass == 0) { // player
			jo = UserData.GetPlayerRankJson();
		} 
		else { //alliance
			jo = UserData.GetAllianceRankJson();
		}

		if(JSONObject.IsValid(jo) && jo.HasField("rank_list")) {
			JSONObject rank_list = jo["rank_list"];
			// Searches the cached rank page linearly for the uid. The first match fills every
			// field; an absent uid returns an empty RankPlayerInfo.
			for(int i = 0; i < rank_list.list_count; ++i) {
				JSONObject extra_info = rank_list[i]["extra_info"];

				if((int)extra_info["uid"].l == uid) {
					playerInfo.m_uid = (int)extra_info["uid"].l;
					playerInfo.m_user_name = extra_info["uname"].str;
					playerInfo.m_level = (int)extra_info["ulevel"].l;
					playerInfo.m_alliance_name = extra_info["alname"].str;
					playerInfo.m_alliance_nick_name = extra_info["al_nick_name"].str;
					playerInfo.m_position = (int)extra_info["alposition"].l;
					playerInfo.m_force = (int)extra_info["force"].l;
					playerInfo.m_aid = (int)extra_info["aid"].l;
					break;
				}
			}
		}
		return playerInfo;
	}
	
	/// <summary>
	/// These three getters return tuning values read from the GameData basic factors.
	/// </summary>
	public static int GetRankShowMaxNum() {
		return GameData.GetBasicFactor(BasicFactor.TYPE_RANK_SHOW_MAX_NUM);
	}
	
	public static int GetRankRequestNum() {
		return GameData.GetBasicFactor(BasicFactor.TYPE_RANK_REQUEST_NUM);
	}
	
	public static int GetRankDragShowNum() {
		return GameData.GetBasicFactor(BasicFactor.TYPE_RANK_DRAG_SHOW_NUM);
	}
}
