/*
 * Reads the local player's and a viewed player's profile, titles, level progress and reward info
 * from server data tables and user JSON, and builds the parameters for related server requests.
 * The own profile and age are cached in static fields and reparsed only when the svr_player
 * table's sequence number moves past the cached one; Clear resets those caches. Titles are keyed
 * by a packed long: id in the low 16 bits and sid from bit 32, or, for title types 8 and 9, an
 * 8-bit sid at bit 32 and pos_id from bit 40. The title methods unpack or rebuild that key before
 * ParseTitle fills in table data. Viewed-player methods read the first entry of
 * svr_player_info_list, and s_hlep_bubble_status drives the help bubble and retries the clear
 * request after failures.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerModel{
	/// <summary>
	/// Sequence number of the svr_player table that m_user_update was parsed from;
	/// GetSelfPlayerDetail reparses only when the table's m_seq_num is greater than this.
	/// </summary>
	public static long m_user_update_seq = 0;        //无需再服务器存档
	/// <summary>
	/// Last parsed own profile, returned unchanged while the table sequence has not advanced.
	/// </summary>
	private static PlayerDetail m_user_update;

	/// <summary>
	/// Compared against the svr_player sequence in Age; Clear sets it back to 0.
	/// </summary>
	private static int m_age_update_seq = 0;          //无需再服务器存档
	private static int m_age = 0;

	//Interface Tip
	private static int s_hlep_bubble_status = 0;      //0:未知 1:未读 2:已读

	/// <summary>
	/// Resets the caches so the next GetSelfPlayerDetail reparses svr_player whenever that table's
	/// m_seq_num is above 0.
	/// </summary>
	public static void Clear(){
		m_user_update_seq		= 0;
		m_age_update_seq		= 0;
		m_age					= 0;
		m_upgrade_showing		= false;

		m_user_update	= 		default(PlayerDetail);
	}


	// 获取自己玩家资料
	public static PlayerDetail GetSelfPlayerDetail(){
		DataTable table	= DataManager.GetTable("svr_player");
		// Example: cached seq 4, table seq 5 means the table is reparsed and 5 is stored; table
		// seq 4 returns the cache. A missing table returns whatever is cached, which after Clear
		// is default(PlayerDetail).
		if(table == null || m_user_update_seq >= table.m_seq_num){
			return m_user_update;
		}
		
		m_user_update	= ParsePlayerDetail(table.m_data);
		m_user_update_seq	= table.m_seq_num;
		return m_user_update;
	}

	// get title
	public static bool CanGetRenameTitle(){
		return UserData.CanGetRedname();
	}

	/// <summary>
	/// Returns 0 when the title table is null or lacks the id; the title lookups treat type 0 as no
	/// usable title.
	/// </summary>
	public static int GetTitleTypeByTitleId(int title_id) 
	{
		var title_dict = GameData.GetTitleDict();
		if(title_dict != null && title_dict.ContainsKey(title_id))   
			return title_dict[title_id].type;
		return 0;
	}

	//获取自己的主称号
	public static List<Title> GetSelfMainTitleList(){
		// The list holds the positive title first, then the negative one, and skips either when
		// its m_id is 0.
		Title postive 	= GetSelfMainPositiveTitle();
		Title negative 	= GeSelfMainNegativeTitle();
		List<Title> list 	= new List<Title>();
		if(postive.m_id != 0){
			list.Add(postive);
		}
		if(negative.m_id != 0){
			list.Add(negative);
		}
		return list;
	}

	/// <summary>
	/// Unpacks the "positive" value of the main-title JSON and resolves it either through
	/// ManorModel (types 1, 4, 8, 9, which also need pos_id) or through the own title JSON. An
	/// unknown id gives type 0 and an empty Title.
	/// </summary>
	public static Title GetSelfMainPositiveTitle(){
		JSONObject main_json = UserData.GetMainTitleJson();
		Title t 	= new Title();
		if(JSONObject.IsValid(main_json) && main_json.HasField("positive")){
			//给positive称号赋值
			long positive = main_json["positive"].l;
			if(positive != -1){
				// Only the low 16 bits hold the id; bits 16 to 31 are ignored. Example: 8589934637
				// is (2 << 32) + 45, giving id 45 and sid 2.
				int id = (int)(positive & 0xFFFF);
				int type = GetTitleTypeByTitleId(id);

				int sid		= 0;		
				int pos_id	= 0;
				// Types 8 and 9 split the high part into an 8-bit sid and pos_id above bit 40.
				// Example: 3320009719928 is (3 << 40) + (5 << 32) + 120, giving id 120, sid 5,
				// pos_id 3.
				if(type == 8 || type == 9){
					sid		= (int)((positive >> 32) & 0x00FF);
					pos_id	= (int)(positive >> 40);
				}
				else{
					sid		= (int)(positive >> 32);
				}

				if(type == 0){
					return t;
				}else if(type == 1 || type == 4 || type == 8 || type == 9){
					t	= ManorModel.GetUserOwnTitleById(GetSelfPlayerDetail().m_user_id, id, sid, pos_id);
				}else{
					t	= GetSelfTitleById(id, sid);
				}
			}

			// When positive is -1, t is still the empty Title built above and goes through this
			// check as well.
			if(TitleIsExpire(t)){
				return default(Title);
			}
		}

		return t;
	}

	/// <summary>
	/// Same resolution as the positive title, but the key is unpacked before the -1 test, so type
	/// lookup runs even for -1.
	/// </summary>
	public static Title GeSelfMainNegativeTitle(){
		JSONObject main_json = UserData.GetMainTitleJson();
		Title t = new Title();
		if(JSONObject.IsValid(main_json) && main_json.HasField("negative")){
			long negative = main_json["negative"].l;
			int id = (int)(negative & 0xFFFF);
			int type = GetTitleTypeByTitleId(id);
			int sid		= 0;		
			int pos_id	= 0;

			if(type == 8 || type == 9){
				sid		= (int)((negative >> 32) & 0x00FF);
				pos_id	= (int)(negative >> 40);
			}
			else{
				sid		= (int)(negative >> 32);
			}

			if(negative != -1){
				if(type == 0){
					return t;
				}else if(type == 1 || type == 4 || type == 8 || type == 9){
					t	= ManorModel.GetUserOwnTitleById(GetSelfPlayerDetail().m_user_id, id, sid, pos_id);
				}else{
					t	= GetSelfTitleById(id, sid);
				}
			}

			if(TitleIsExpire(t)){
				return default(Title);
			}
		}

	 	return t;
	}

	/// <summary>
	/// Rebuilds the packed key from id, sid and pos_id, then scans the own title JSON keys for an
	/// exact match. Without a match the result is an empty Title with m_id 0; an expired match
	/// gives default(Title).
	/// </summary>
	public static Title GetSelfTitleById(int id, int sid = 0, int pos_id = 0){
		int type = GetTitleTypeByTitleId(id);
		
		JSONObject all_title_json = UserData.GetAllSelfTitleJson();
		Title title = new Title();
		if(JSONObject.IsValid(all_title_json)){
			for(int i=0; i<all_title_json.keys.Count; i++){
				long tid = 0;
				if(type == 8 || type == 9)
				{
					// Example for type 8: id 120, sid 5, pos_id 3 rebuilds to 3320009719928, which
					// must equal the parsed JSON key.
					tid	= ((long)pos_id << 40) + ((long)sid << 32) + id;
				}
				else
				{
					tid	= ((long)sid << 32) + id;
				}

				// Keys are decimal strings of the packed long, so each one is parsed with
				// long.Parse before the comparison.
				if(tid == long.Parse(all_title_json.keys[i])){
					long end_time	= all_title_json[all_title_json.keys[i]]["etime"].l;
					int buff_multi	= all_title_json[all_title_json.keys[i]]["multiple"].n1;
					title	= ParseTitle(id, end_time, sid, buff_multi);

					if(TitleIsExpire(title)){
						return default(Title);
					}
				}
			}
		}

		return title;
	}

	/// <summary>
	/// Builds a title from table data only: end time 0, sid 0 and a multiplier of 1, so m_is_bouns
	/// stays false.
	/// </summary>
	public static Title GetTitleById(int id){
		Title title = ParseTitle(id, 0, 0);
		return title;
	}

	// 获得玩家的称号列表
	public static List<Title> GetAllSelfTitle(){
		// ManorModel titles come first and unexpired titles from the own title JSON are appended
		// after them; nothing here removes duplicates between the two sources.
		List<Title> title_list 		= ManorModel.GetUserOwnTitle(UserData.GetUserId(), false);
		JSONObject all_title_json = UserData.GetAllSelfTitleJson();
		List<Title> self_title_list = new List<Title>();
		
		if(JSONObject.IsValid(all_title_json)){
			for (int i =0;i<all_title_json.keys.Count;i++)
			{
				// Same packed-key layout as in GetSelfMainPositiveTitle, unpacked per type.
				long tid				= long.Parse(all_title_json.keys[i]);
				int id 					= (int)(tid & 0xFFFF);
				int type 				= GetTitleTypeByTitleId(id);
				int sid = 0;
				int pos_id = 0;
				if(type == 8 || type == 9)
				{
					sid	= (int)((tid >> 32) & 0xFF);
					pos_id	= (int)(tid >> 40);
				}
				else
				{
					sid	= (int)(tid >> 32);
				}
				long end_time			= all_title_json[all_title_json.keys[i]]["etime"].l;

				int buff_multi			= all_title_json[all_title_json.keys[i]]["multiple"].n1;
				
				Title t					= ParseTitle(id, end_time, sid, buff_multi);
				// Expired titles are dropped and logged with their id and name.
				if (TitleIsExpire(t) == false){
					self_title_list.Add(t);	
				}else{
					Debug.LogError("[PlayerModel Title Expired] ["+t.m_id+"] "+ t.m_name);
				}
			}
		}
		title_list.AddRange(self_title_list);
		
		return title_list;
	}

	/// <summary>
	/// Returns the own titles minus the current main titles, sorted by display_order. A title
	/// counts as main only when id, sid and pos_id all match.
	/// </summary>
	public static List<Title> GetSelfOtherTitle(){
		List<Title> all_title_list = GetAllSelfTitle();
		List<Title> main_title_list = GetSelfMainTitleList();
		
		// Iterating from the end keeps the remaining indices valid after a Remove.
		for(int i=all_title_list.Count - 1; i >= 0; i--){
			for(int j=0; j<main_title_list.Count; j++){
				if(all_title_list[i].m_id == main_title_list[j].m_id){
					if(all_title_list[i].m_title_sid == main_title_list[j].m_title_sid){
						if(all_title_list[i].m_source_pos_id == main_title_list[j].m_source_pos_id){
							all_title_list.Remove(all_title_list[i]);
							break;
						}
					}
				}
			}
		}


		all_title_list.Sort(delegate(Title title_x, Title title_y){
			return title_x.display_order.CompareTo(title_y.display_order);
		});

		return all_title_list;
	}

	/// <summary>
	/// Keeps only titles whose m_effect is 1, sorted by display_order.
	/// </summary>
	public static List<Title> GetSelfCanSetTitle(){
		List<Title> all_title_list = GetAllSelfTitle();
		for(int i=all_title_list.Count - 1; i >= 0; i--){
			if(all_title_list[i].m_effect != 1){
				all_title_list.Remove(all_title_list[i]);
			}
		}

		all_title_list.Sort(delegate(Title left, Title right){
			return left.display_order.CompareTo(right.display_order);
		});
		return all_title_list;
	}

	// 其他玩家的称号
	public static List<Title> GetOthersMainTitleList(int uid){
		Title postive 	= GetOthersMainPositiveTitle(uid);
		Title negative 	= GetOthersMainNegativeTitle(uid);
		List<Title> list 	= new List<Title>();
		if(postive.m_id != 0){
			list.Add(postive);
		}
		if(negative.m_id != 0){
			list.Add(negative);
		}
		return list;
	}

	/// <summary>
	/// The main-title JSON comes from the first entry of svr_player_info_list; uid is passed only
	/// to ManorModel for types 1, 4, 8 and 9.
	/// </summary>
	public static Title GetOthersMainPositiveTitle(int uid) {
		JSONObject main_json = GetOtherPlayerJson()["main_title"];
		Title t 	= new Title();
		if(JSONObject.IsValid(main_json) && main_json.HasField("positive")){
			//给positive称号赋值
			long positive = main_json["positive"].l;
			int id = (int)(positive & 0xFFFF);
			int type = GetTitleTypeByTitleId(id);
			
			int sid		= 0;		
			int pos_id	= 0;
			if(type == 8 || type == 9){
				sid		= (int)((positive >> 32) & 0x00FF);
				pos_id	= (int)(positive >> 40);
			}
			else{
				sid		= (int)(positive >> 32);
			}

			if(positive != -1){
				if(type == 0){
					return t;
				}else if(type == 1 || type == 4 || type == 8 || type == 9){
					t	= ManorModel.GetUserOwnTitleById(uid, id, sid, pos_id);
				}else{
					t	= GetOthersTitleById(id, sid);
				}
			}

			if(TitleIsExpire(t)){
				return default(Title);
			}
		}

		return t;
	}

	/// <summary>
	/// Mirrors GetOthersMainPositiveTitle for the "negative" field, with the key unpacked before
	/// the -1 test.
	/// </summary>
	public static Title GetOthersMainNegativeTitle(int uid) {
		JSONObject main_json = GetOtherPlayerJson()["main_title"];
		Title t = new Title();
		if(JSONObject.IsValid(main_json) && main_json.HasField("negative")){
			long negative = main_json["negative"].l;
			int id = (int)(negative & 0xFFFF);
			int type = GetTitleTypeByTitleId(id);
			int sid		= 0;		
			int pos_id	= 0;
			
			if(type == 8 || type == 9){
				sid		= (int)((negative >> 32) & 0x00FF);
				pos_id	= (int)(negative >> 40);
			}
			else{
				sid		= (int)(negative >> 32);
			}
			
			if(negative != -1){
				if(type == 0){
					return t;
				}else if(type == 1 || type == 4 || type == 8 || type == 9){
					t	= ManorModel.GetUserOwnTitleById(uid, id, sid, pos_id);
				}else{
					t	= GetOthersTitleById(id, sid);
				}
			}
			
			if(TitleIsExpire(t)){
				return default(Title);
			}
		}
		
		return t;
	}

	/// <summary>
	/// Same key rebuild and scan as GetSelfTitleById, but against the viewed player's
	/// self_title_new JSON.
	/// </summary>
	public static Title GetOthersTitleById(int id, int sid = 0, int pos_id = 0){
		int type = GetTitleTypeByTitleId(id);
		
		JSONObject all_title_json = GetOtherPlayerJson()["self_title_new"];
		Title title = new Title();
		if(JSONObject.IsValid(all_title_json)){
			for(int i=0; i<all_title_json.keys.Count; i++){
				 long tid = 0;
				if(type == 8 || type == 9)
				{
					tid	= ((long)pos_id << 40) + ((long)sid << 32) + id;
				}
				else
				{
					tid	= ((long)sid << 32) + id;
				}
				if(tid == long.Parse(all_title_json.keys[i])){
					long end_time	= all_title_json[all_title_json.keys[i]]["etime"].l;
					int buff_multi	= all_title_json[all_title_json.keys[i]]["multiple"].n1;
					title	= ParseTitle(id, end_time, sid, buff_multi);
					
					if(TitleIsExpire(title)){
						return default(Title);
					}
				}
			}
		}
		
		return title;
	}
	
	/// <summary>
	/// Like GetAllSelfTitle for the viewed player's self_title_new JSON; expired titles are dropped
	/// without logging.
	/// </summary>
	public static List<Title> GetAllOthersTitle(int uid){
		List<Title> title_list 		= ManorModel.GetUserOwnTitle(uid, false);
		JSONObject all_title_json = GetOtherPlayerJson()["self_title_new"];
		List<Title> self_title_list = new List<Title>();
		
		if(JSONObject.IsValid(all_title_json)){
			for (int i =0;i<all_title_json.keys.Count;i++)
			{
				long tid				= long.Parse(all_title_json.keys[i]);
				int id 					= (int)(tid & 0xFFFF);
				int type 				= GetTitleTypeByTitleId(id);
				int sid = 0;
				int pos_id = 0;
				if(type == 8 || type == 9)
				{
					sid	= (int)((tid >> 32) & 0xFF);
					pos_id	= (int)(tid >> 40);
				}
				else
				{
					sid	= (int)(tid >> 32);
				}
				long end_time			= all_title_json[all_title_json.keys[i]]["etime"].l;
				int buff_multi			= all_title_json[all_title_json.keys[i]]["multiple"].n1;
				
				Title t					= ParseTitle(id, end_time, sid, buff_multi);
				if (TitleIsExpire(t) == false){
					self_title_list.Add(t);	
				}
			}
		}
		title_list.AddRange(self_title_list);
		
		return title_list;
	}
	
	/// <summary>
	/// Unlike GetSelfOtherTitle, a title is removed here when only its id and sid match a main
	/// title; pos_id is not compared.
	/// </summary>
	public static List<Title> GetOthersOtherTitle(int uid){
		List<Title> all_title_list = GetAllOthersTitle(uid);
		List<Title> main_title_list = GetOthersMainTitleList(uid);
		
		for(int i=all_title_list.Count - 1; i >= 0; i--){
			for(int j=0; j<main_title_list.Count; j++){
				if(all_title_list[i].m_id == main_title_list[j].m_id){
					if(all_title_list[i].m_title_sid == main_title_list[j].m_title_sid){
						all_title_list.Remove(all_title_list[i]);
						break;
					}
				}
			}
		}
		
		
		all_title_list.Sort(delegate(Title title_x, Title title_y){
			return title_x.display_order.CompareTo(title_y.display_order);
		});
		
		return all_title_list;
	}

	// 称号是否到期
	public static bool TitleIsExpire(Title title){
		// A duration of -1 marks a permanent title. Otherwise an end time at or before game time
		// counts as expired: end 1000 at game time 1000 is expired, at 999 it is not.
		return  (title.m_end_time - TimerManager.GameTime() <= 0 && title.m_duration_time != -1);
	}

	/// <summary>
	/// Scans the own title keys and returns true as soon as one has 601 in its low 16 bits.
	/// </summary>
	public static bool HasRename(){
		JSONObject titles = UserData.GetAllSelfTitleJson();
		if(JSONObject.IsValid(titles)){
			for (int i =0;i<titles.keys.Count;i++){
				long tid			= long.Parse(titles.keys[i]);
				int id 				= (int)(tid & 0xFFFF);
				if(id == 601  )
					return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Fills a Title from the title table, the description data and the icon helpers. m_id stays 0
	/// when the table is null or the id is unknown, and callers use that as "no title"; sid and
	/// buff_multi are set either way.
	/// </summary>
	public static Title ParseTitle(int id, long end_time, int sid = 0, int buff_multi = 1){
		Title t = new Title();
		t.m_id 		= 0;
		t.m_title_sid = sid;
		t.m_buff_multi = buff_multi;

		var title_dict = GameData.GetTitleDict();
		if(title_dict == null)
			return t;

		if(title_dict.ContainsKey(id)){
			t.m_id 			= id;
			t.m_type 		= title_dict[id].type;
			t.m_end_time 	= end_time;
			t.m_is_bouns 	= false;
			// m_is_bouns is true only while end_time is still in the future relative to game time.
			if(t.m_end_time - TimerManager.GameTime() > 0){
				t.m_is_bouns 	= true;
			}
			
			//默认称号没有名字
			int desc_id 		= id;
			DocmBaseData.TitleDesc title_desc = new DocmBaseData.TitleDesc();
			// Without a description entry the name falls back to the id as text, and desc and
			// buff_desc keep the defaults of a new TitleDesc.
			if(DocmData.TryGetTitleDescById(desc_id, ref title_desc) == false){
				title_desc.name = id.ToString();
			}
			t.m_name 		= title_desc.name;
			t.m_desc 		= title_desc.desc;
			t.m_buff_desc 	= title_desc.buff_desc;
			t.m_no_bg_icon_name = DataUtil.GetIconName(ICON_TYPE.BUFF_HONOR_TITLE, desc_id);
			t.m_icon_name 		= DataUtil.GetIconName(ICON_TYPE.HONOR_TITLE, desc_id);

			// 称号的排序
			t.display_order = title_dict[id].order * 10;
			
			// The table duration is scaled by the buff multiplier. Example: time 3600 with
			// multiple 2 gives 7200. A permanent -1 stays -1, since TitleIsExpire only treats
			// exactly -1 as permanent.
			t.m_duration_time = title_dict[id].time == -1 ? -1 : title_dict[id].time * buff_multi;
			// Type 5 titles whose table duration works out to 0 take their duration from ItemModel
			// instead.
			if(t.m_duration_time == 0 && t.m_type == 5){
				t.m_duration_time = ItemModel.GetEventTitleDuringTimeByTitleId(t.m_id);
			}

			t.m_effect = title_dict[id].effect;
			t.m_buff_list = new List<BuffInfoBrief>();
			Dictionary<int, GameBaseData.Buff> dict = title_dict[id].buff;
			// Each buff bonus is scaled by the title multiplier: a bonus of 10 with multiple 2
			// becomes 20.
			foreach(KeyValuePair<int, GameBaseData.Buff> kvp in dict){
				BuffInfoBrief info = ManorModel.ParseBuffInfo(kvp.Value);
				info.m_bonus = info.m_bonus * t.m_buff_multi;
				t.m_buff_list.Add(info);
			}
		}

		return t;

	}	

	//------------------------------------------------------------
	// age
	public static int Age(){
		// Returns the cached age when svr_player is missing or its sequence is not above
		// m_age_update_seq; otherwise reads "age" from the table.
		DataTable table	= DataManager.GetTable("svr_player");
		if(table == null || m_age_update_seq >= table.m_seq_num){
			return m_age;
		}

		// Without an "age" field the previous cached value is returned.
		if(table.m_data.HasField("age")){
			m_age 		= (int)table.m_data["age"].n;
		}

		return m_age;
	}

	// gender (sex) 0:未确定， 1：male， 2：female
	public static int Gender(){
		// Reads "sex" straight from the svr_player table on each call; 0 is returned when the
		// field is absent.
		int gender 	= 0;			
		DataTable table = DataManager.GetTable("svr_player");
		if(table.m_data.HasField("sex")){
			gender	= table.m_data["sex"].n1;
		}
		return gender;
	}

	public static string GetGenderDesc(){
		int gender = Gender();
		// Gender 2 picks label 63052; any other value, including 0, picks label 63051.
		string gender_label = gender == 2 ? DocmData.GetLabel(63052) : DocmData.GetLabel(63051);
		return gender_label;
	}

	public static bool CanChangeGender(){
		bool can_change = (Gender() == 0);
		return can_change;
	}

	/// <summary>
	/// Returns 0 when the player JSON or its castle_level field is invalid.
	/// </summary>
	public static int GetCastleLevel(){
		int castle_level 		= 0;
		JSONObject player_json 	= UserData.GetPlayerJson();
		if(JSONObject.IsValid(player_json) && JSONObject.IsValid(player_json["castle_level"])){
			castle_level 		= player_json["castle_level"].n1;
		}
		return castle_level;
	}

	//------------------------
	//	获取查看玩家信息
	public static PlayerDetail GetOtherPlayerDetail(){
		// Returns a new, empty PlayerDetail when the table is missing or holds no entries.
		var player 		= new PlayerDetail();
		var table		= DataManager.GetTable("svr_player_info_list");
		if(table != null){
			var data		= table.m_data;
			if(data.list_count > 0){
				player	= ParsePlayerDetail(data[0]);
			}
		}
		return player;
	}

	public static JSONObject GetOtherPlayerJson(){
		// Returns an empty JSONObject when nothing is loaded, so callers indexing into it get
		// entries that fail JSONObject.IsValid.
		JSONObject data 	= new JSONObject();
		var table		= DataManager.GetTable("svr_player_info_list");
		if(table != null){
			var data_list	= table.m_data;
			if(data_list.list_count > 0){
				data	= data_list[0];
			}
		}
		return data;
	}

	//-------------------------
	// 请求玩家信息
	public static MdNetParam RequestPlayerDetail(int user_id){
		// Only builds the request with user_id as key0; sending it is left to the caller.
		MdNetParam param	= new MdNetParam(Const.s_server_url, "player_info_get", 23, false, false, false, false, false);
		param.AddParam("key0", user_id);

		return param;
	}

	// 是否能升级
	public static bool CanLevelUp(){
		// First checks the last row of the lord exp list: if exp reaches its a0, levelling is
		// allowed only below Count - 1. Otherwise exp is compared with m_level_up_exp, and level 0
		// never qualifies.
		PlayerDetail detail = GetSelfPlayerDetail();
		List<GameBaseData.LordExp> exp_list = GameData.GetLordExpList();
		if(exp_list.Count > 0){
			// Example: 31 rows and exp at or above row 30's a0 returns true for level 29 and false
			// for level 30.
			if(detail.m_exp >= exp_list[exp_list.Count-1].a0){
				return detail.m_level < exp_list.Count-1;
			}
		}

		if(detail.m_exp >= detail.m_level_up_exp && detail.m_level > 0){
			return true;					
		}

		return false;
	}

	public static bool CanLevelUpMoreTimes(){
		if(CanLevelUp()){
			PlayerDetail detail = GetSelfPlayerDetail();
			GameBaseData.LordExp next_level_up_exp 	= new GameBaseData.LordExp();
			// Requires exp to reach the a0 of entry level + 2 as well. Example: at level 10, exp
			// must reach entry 12's a0.
			if(GameData.TryGetLordExpById(detail.m_level + 2, ref next_level_up_exp)){
				if(detail.m_exp >= next_level_up_exp.a0){
					return true;
				}
			}
		}
		
		return false;
	}

	// 获取当前经验可以升级到的最大等级
	public static int GetAvailableMaxLevel(){
		PlayerDetail detail 	= GetSelfPlayerDetail();
		long exp 				= detail.m_exp;
		int cur_level			= detail.m_level;
		// Example: level 5, exp 900, with a0 of 500, 800 and 1200 for entries 6, 7 and 8 stops at
		// level 7.
		while(CanLevelUpFromLvWithExp(cur_level, exp)){
			++cur_level;
		}

		// The reached level is capped at m_top_level, the last index of the lord exp list.
		cur_level = (int)Util.Min(cur_level, detail.m_top_level);
		return cur_level;
	}
	
	
	/// <summary>
	/// True when entry level + 1 exists and exp reaches its a0; a missing entry ends the loop in
	/// GetAvailableMaxLevel.
	/// </summary>
	private static bool CanLevelUpFromLvWithExp(int level, long exp ){
		GameBaseData.LordExp info 	= new GameBaseData.LordExp();
		if(GameData.TryGetLordExpById(level + 1, ref info) ){
			if(exp >= info.a0){
				return true;
			}
		}
		return false;
	}

	//------------------------
	// 获取当前等级升级的等级奖励
	public static List<Reward> GetLevelUpReward(){
		// Returns the reward list of the level-up quest for the current level, or null after
		// logging when that quest has no reward list.
		int level   		= GetSelfPlayerDetail().m_level;
		QuestDetail detail 	= QuestModel.GetLevelUpQuestDetail(level);

		if(detail.m_reward_list == null){
			Debuger.LogError("level up quest not exist: "+ level);
			return null;
		}
		return detail.m_reward_list;
	}

	//------------------------
	//	获取当前level到目标level升级之后获得的总奖励
	public static List<Reward> GetLevelUpToTargetLevelReward(int target_level){
		int cur_level   = GetSelfPlayerDetail().m_level;
		List<Reward> merge_reward_list = new List<Reward>();
		Dictionary<long, Reward> merge_map = new Dictionary<long, Reward>();
		// Covers levels from cur_level up to target_level - 1; a target at or below the current
		// level yields an empty list.
		for(int i = cur_level; i < target_level; ++i){
			QuestDetail detail 	= QuestModel.GetLevelUpQuestDetail(i);

			if(detail.m_reward_list == null){
				Debuger.LogError("level up quest not exist: "+ i);
				// One missing reward list makes the whole result null, not a partial sum.
				return null;
			}

			List<Reward> reward_list = detail.m_reward_list;
			foreach(Reward reward in reward_list){
				// Rewards with the same id are merged by adding counts: id 100 with 2 at level 3
				// and 3 at level 4 gives one entry of 5. The entry is taken out, raised and added
				// back under the same key.
				if(merge_map.ContainsKey(reward.m_id)){
					Reward target = merge_map[reward.m_id];
					merge_map.Remove(reward.m_id);
					target.m_num += reward.m_num;
					merge_map.Add(reward.m_id, target);
				}
				else{
					merge_map.Add(reward.m_id, reward);
				}
			}
		}

		foreach(KeyValuePair<long, Reward> kvp in merge_map){
			Reward reward = kvp.Value;
			merge_reward_list.Add(reward);
		}

		// The merged rewards come back ordered by ascending reward id.
		merge_reward_list.Sort(delegate(Reward left, Reward right){
			return left.m_id.CompareTo(right.m_id);
		});

		return merge_reward_list;
	}

	//------------------------------------------------------------
	// 获取玩家头像表
	public static List<SelectIconItem> GetPlayerIconList(){
		// Both bounds stay 0 when basic range 5 is not found.
		int min_icon_index = 0;
		int max_icon_index = 0;
		GameBaseData.BasicRange range = new GameBaseData.BasicRange();
		if(GameData.TryGetBasicRangeById(5, ref range)){
			min_icon_index = range.list[0];
			max_icon_index = range.list[1];
		}

		List<SelectIconItem> icon_list 	= new List<SelectIconItem>();
		// Base icons of type 41 within the range come first, followed by unlocked images.
		icon_list.AddRange(DataUtil.GetIconListByType(41, min_icon_index, max_icon_index));

		JSONObject unlock_iamge_json 		= UserData.GetUnlockLordImage();
		List<SelectIconItem>  unlock_icons 	= ParseUnlockLordIamge(unlock_iamge_json);
		icon_list.AddRange(unlock_icons);
		return icon_list;
	}

	public static List<SelectIconItem> ParseUnlockLordIamge(JSONObject unlock_lord_image_json){
		List<SelectIconItem> list 	= new List<SelectIconItem>();
		var item					= new SelectIconItem();

		if(JSONObject.IsValid(unlock_lord_image_json)){
			for(int i = 0, size = unlock_lord_image_json.list_count; i < size; ++i){
				JSONObject data = unlock_lord_image_json[i];

				// Entries without an id field still add an item, without updating its m_id or icon
				// name.
				if(data.HasField("id")){
					item.m_id	= (int)data["id"].l;
					item.m_icon_name 	= DataUtil.GetIconName(ICON_TYPE.PLAYER, item.m_id);
				}

				list.Add(item);
			}
		}
		return list;
	}

	public static MdNetParam RequestCollectLevelUpReward(int target_lv){
		// Builds the request with the target level as key0.
		MdNetParam param = new MdNetParam(Const.s_server_url, "lord_level_up_multiple", 0, false, false, false, false, false);
		param.AddParam("key0", target_lv);
		return param;
	}

	//------------------------------------------------------------
	// 玩家属性解析
	public static PlayerDetail ParsePlayerDetail(JSONObject data){
		// Copies the server fields into a PlayerDetail and derives online state, capped VIP level,
		// captor info, level progress and stat data. Invalid input returns an empty PlayerDetail.
		PlayerDetail detail = new PlayerDetail();
		if(JSONObject.IsValid(data)){
			detail.m_svr_id 					= (int)data["sid"].l;
			detail.m_user_id 					= (int)data["uid"].l;
			detail.m_kindom_id 					= (int)data["ksid"].l;
			detail.m_csid 						= (int)data["csid"].l;
			detail.m_user_name 					= data["uname"].str;
			detail.m_alliance_name 				= data["alname"].str;
			detail.m_alliance_nick_name 		= data["al_nick_name"].str;
			detail.m_alliance_id 				= (int)data["aid"].l;
			detail.m_alliance_position_id 		= (int)data["alpos"].l;				//联盟权限表中定义的position
			detail.m_last_online_time			= data["utime"].l;
			// Online means last update within 300 seconds: utime 1000 is online at game time 1250
			// but not at 1300.
			detail.m_is_on_line 				= detail.m_last_online_time + 5 * 60 > TimerManager.GameTime();
			detail.m_status 					= (int)data["status"].l;

			detail.m_exp 						= data["exp"].l;
			detail.m_level 						= (int)data["level"].l;
			
			detail.m_level_up_exp 				= 0;
			GameBaseData.LordExp info = new GameBaseData.LordExp();
			// m_level_up_exp is the a0 of the next entry, or 0 when that entry is missing.
			if(GameData.TryGetLordExpById(detail.m_level + 1, ref info)){
				detail.m_level_up_exp 			= info.a0;					//当前等级升级需要的经验
			}
			detail.m_force 						= data["force"].l;
			detail.m_force_got 					= data["force_got"].l;
			detail.m_force_kill					= data["force_kill"].l;
			detail.m_beg_alliance_id 			= (int)data["req_al"].l;

			// The daily loyalty limit comes from basic factor 3, not from the server data.
			detail.m_daily_loyalty				= GameData.GetBasicFactor(3);	// 默认为最大的每日忠诚度限定
			// Indices 1 to 4 of al_stat are read here; index 0 is not used.
			detail.m_today_loyalty 				= data["al_stat"][1].l;												// 今日忠诚度
			detail.m_cur_loyalty 				= data["al_stat"][2].l;												// 当前忠诚度
			detail.m_total_loyalty 				= data["al_stat"][3].l;												// 忠诚度总额
			detail.m_cost_loyalty 				= data["al_stat"][4].l;												// 已花忠诚度

			detail.m_vip_point					= (int)data["vip_point"].l;
			detail.m_real_vip_level				= (int)data["vip_level"].l;
			detail.m_vip_stage					= (int)data["vip_stage"].l;

			int level 	= VipModel.GetStageMaxLevel(detail.m_vip_stage);
			// The shown VIP level is the smaller of the real level and the stage maximum: real 8
			// with stage maximum 6 gives 6.
			detail.m_vip_level					= level > detail.m_real_vip_level ? detail.m_real_vip_level : level;
			
			detail.m_vip_end_time				= data["vip_etime"].l;
			detail.m_player_icon_id 			= (int)data["avatar"].l;
			detail.m_player_icon_name 			= DataUtil.GetIconName(ICON_TYPE.PLAYER, detail.m_player_icon_id);
			detail.m_city_pos					= (int)data["city_pos"].l;
			detail.m_age 						= (int)data["age"].n;
			if(data.HasField("birthday")){
				detail.m_birthday 				= data["birthday"].n1;
			}

			// reinforce
			if(data.HasField("reinforce")){
				detail.m_reinforce_queue_num 	= data["reinforce"][0].n1;
				detail.m_reinforce_queue_limit	= data["reinforce"][1].n1;
				detail.m_reinfoce_num			= data["reinforce"][2].n1;
				detail.m_reinforce_limit		= data["reinforce"][3].n1;
			}

			detail.m_purple_coin_num			= (int)data["doubloon"].l;

			// 是否能被邀请进联盟
			detail.m_can_invite					= (int)data["can_invite"].l == 1;
			
			// dragon
			detail.m_hero_captor_brief 			= default(HeroCaptorBrief);
			// m_has_dragon is false when has_dragon is absent or not 1.
			detail.m_has_dragon 				= data.HasField("has_dragon") ? (int)data["has_dragon"].l == 1 : false;
			if(data.HasField("has_dragon") && (int)data["has_dragon"].l == 1 						   // 没有dragon
			   && data.HasField("has_dragon") && JSONObject.IsValid(data["dragon"])){				   // 只有自己有dragon的属性(dragon, capture_info, ransom)
				JSONObject dragon 						= data["dragon"];
				detail.m_hero_name 						= dragon["name"].str;
				detail.m_hero_lv 						= (int)dragon["lv"].l;
				detail.m_hero_icon_id 					= dragon["avatar"].n1;
				detail.m_hero_skin_id 					= dragon["dragon_image"].n1;
				detail.m_hero_status					= (int)dragon["status"].l;
				detail.m_hero_icon_name 				= DataUtil.GetIconName(ICON_TYPE.DRAGON_SMALL, detail.m_hero_skin_id);
				detail.m_hero_icon_name_big				= DataUtil.GetIconName(ICON_TYPE.DRAGON_BIG, detail.m_hero_icon_id);
				detail.m_equip_json 					= dragon["equip"];

				// Captor info is read only for hero statuses 3, 4 and 5 and only when capture_info
				// holds entries.
				if(detail.m_hero_status == 3 || detail.m_hero_status == 4 || detail.m_hero_status == 5){
					if(dragon.HasField("capture_info") && JSONObject.IsValid(dragon["capture_info"]) && dragon["capture_info"].list_count > 0){
						detail.m_hero_captor_brief.m_uid 					= dragon["capture_info"]["uid"].l;
						detail.m_hero_captor_brief.m_alliance_nickname		= dragon["capture_info"]["al_nick"].str;
						detail.m_hero_captor_brief.m_playr_name 			= dragon["capture_info"]["uname"].str;
						detail.m_hero_captor_brief.m_join_time				= dragon["capture_info"]["join_time"].l;
						detail.m_hero_captor_brief.m_can_kill_time			= dragon["capture_info"]["can_kill_time"].l;
						detail.m_hero_captor_brief.m_auto_release_time 		= dragon["capture_info"]["auto_release_time"].l;
						detail.m_hero_captor_brief.m_pos_id					= (int)dragon["capture_info"]["pos"].l;
						if(dragon["capture_info"].HasField("sid")){
							detail.m_hero_captor_brief.m_sid				= (int)dragon["capture_info"]["sid"].l;
						}
						else{
							// Without a sid in the capture info, the captor is taken to be on the
							// local user's server.
							detail.m_hero_captor_brief.m_sid				= UserData.GetServerId();
						}

						// m_can_kill is set when the server's can_kill value is 0.
						detail.m_hero_captor_brief.m_can_kill = (int)dragon["capture_info"]["can_kill"].l == 0;
						// For status 5 without m_can_kill, the kill time is replaced by the join
						// time.
						if((int)detail.m_hero_status == 5 && !detail.m_hero_captor_brief.m_can_kill){
							detail.m_hero_captor_brief.m_can_kill_time = detail.m_hero_captor_brief.m_join_time;
						}
						
						if(dragon["capture_info"].HasField("ransom")){
							detail.m_hero_captor_brief.m_ransom = dragon["capture_info"]["ransom"].l;
						}
						if(dragon["capture_info"].HasField("capturer_avatar")){							
							int captor_avatar_id = dragon["capture_info"]["capturer_avatar"].n1;
							detail.m_hero_captor_brief.m_captor_avatar = DataUtil.GetIconName(ICON_TYPE.PLAYER, captor_avatar_id);
						}
					}
				}
			}

			List<GameBaseData.LordExp> exp_list = new List<GameBaseData.LordExp>();
			exp_list					= GameData.GetLordExpList();
			// m_top_level is the last index of the lord exp list, -1 when the list is empty.
			detail.m_top_level			= exp_list.Count - 1;
			detail.m_total_point		= 0;								//从0级到当前等级一共获取的点数

			GameBaseData.LordExp total_point = new GameBaseData.LordExp();
			// m_total_point is a1 of the current level's entry, or 0 when it is missing.
			if(GameData.TryGetLordExpById(detail.m_level, ref total_point)){
				detail.m_total_point 	= total_point.a1;
			}
			
			detail.m_remain_point		= UserData.GetLordRemainPoint();			//剩余点数

			// Level 0 is logged and leaves m_next_level_exp and m_cur_level_exp unset.
			if(detail.m_level == 0){
				Debuger.LogError("GetSelfHeroDetail: error hero level");
			}
			else if(detail.m_level < detail.m_top_level){
				GameBaseData.LordExp next_level_up_exp 	= new GameBaseData.LordExp();
				GameBaseData.LordExp cur_exp 			= new GameBaseData.LordExp();
				if(GameData.TryGetLordExpById(detail.m_level+1, ref next_level_up_exp) && GameData.TryGetLordExpById(detail.m_level, ref cur_exp)){
					// Example: a0 1000 at level 10 and 1500 at level 11 with exp 1200 gives
					// m_next_level_exp 500 and m_cur_level_exp 200.
					detail.m_next_level_exp	= next_level_up_exp.a0 - cur_exp.a0;//升级所需经验
					detail.m_cur_level_exp	= detail.m_exp - cur_exp.a0;		//当前等级所拥有的经验
				}
			}
			else if(exp_list.Count > 0){//已经到了最大等级
				// At the top level both values are the last row's a0, so progress reads as full.
				detail.m_next_level_exp	= exp_list[exp_list.Count-1].a0;						//升级到下一级所需经验
				detail.m_cur_level_exp	= exp_list[exp_list.Count-1].a0;						//当前等级所拥有的经验
			}

			//stat-data
			JSONObject key_json = new JSONObject();
			Dictionary<int, List<long>> key_dict = new Dictionary<int, List<long>>();
			if(data.HasField("key") && JSONObject.IsValid(data["key"])){
				key_json = data["key"];

				// m_stat_data is keyed by each field's position in "key" and holds that field's
				// values as longs.
				for(int i = 0, size = key_json.keys_count; i < size; ++i){
					JSONObject val = key_json[i];
					List<long> val_list = new List<long>();
					for(int j = 0; j < val.list_count; ++j ){
						val_list.Add(val[j].l);
					}
					
					key_dict.Add(i, val_list);
				}
			}
			detail.m_stat_data = key_dict;

			// super kingdom
			if(data.HasField("is_sking")){
				detail.m_is_super_king = (data["is_sking"].n1 == 1);
			}

			// sk_score
			if(data.HasField("sk_score")){
				detail.m_sk_score = new SuperKingdomScore()
				{
					m_end_time      	= data["sk_score"]["end_time"].l,
					m_total_time        = data["sk_score"]["score"].l,
					m_start_time        = data["sk_score"]["start_time"].l,
				};
			}

			// city name
			if(data.HasField("city_name")){
				detail.m_city_name = data["city_name"].str;
			}
			
			// castle level
			if(data.HasField("castle_level")){
				detail.m_castle_level = data["castle_level"].n1;
			}

			detail.m_is_overlord					= false;
			detail.m_iron_throne_pos_id				= 0;
			detail.m_iron_throne_overlord_score     = default(IronThroneOverlordScore);
			if(data.HasField("is_overlord")){
				// A positive is_overlord value is both the throne position id and the overlord
				// flag.
				detail.m_iron_throne_pos_id			= data["is_overlord"].n1;
				detail.m_is_overlord				= detail.m_iron_throne_pos_id > 0;
			}
			if(data.HasField("overlord_score")){
				detail.m_iron_throne_overlord_score.m_start_time    = data["overlord_score"]["start_time"].l;
				detail.m_iron_throne_overlord_score.m_end_time      = data["overlord_score"]["end_time"].l;
				detail.m_iron_throne_overlord_score.m_score     	= data["overlord_score"]["score"].l;
			}
		}

		return detail;
	}

	public static bool HasRemainPoint(){
		return UserData.GetLordRemainPoint() > 0;
	}

	//dragon 状态时间刷新
	public static long GetDragonStatusUpdateTime(){
		// Returns the earliest pending time among the dragon timer (status 4 or 5) and the energy
		// recovery time, or -1 when none applies.
		long time = -1;
		PlayerDetail detail 		= GetSelfPlayerDetail();
		if(detail.m_hero_status == 4){// DRAGON_STATUS_WAIT_KILL
			time	= detail.m_hero_captor_brief.m_can_kill_time;
		}
		else if(detail.m_hero_status == 5){// DRAGON_STATUS_AUTO_RELEASE
			time	= detail.m_hero_captor_brief.m_auto_release_time;
		}

		long ecovery_time	= UserData.GetEnergyRecoveryTime();		//体力在x时间量化之后将多余体力转换为金钱
		if(ecovery_time > 0){
			// Example: can_kill_time 500 and recovery time 300 give 300; with no dragon timer, 300
			// is used directly.
			if(time == -1 || time > ecovery_time){
				time	= ecovery_time;
			}
		}

		return time;
	}

	/// <summary>
	/// At status 2 it returns false without reading svr_stat. Otherwise it stores has_help_bubble
	/// as the new status and returns true only when that value is 1.
	/// </summary>
	public static bool HasHelpBubble(){
		//已读的时候不取服务器数据
		if(s_hlep_bubble_status == 2){
			return false;
		}

		DataTable table = DataManager.GetTable("svr_stat");
		JSONObject data = table != null ? table.m_data : null;
		if(table != null && JSONObject.IsValid(data) && data.HasField("has_help_bubble")){
			s_hlep_bubble_status = data["has_help_bubble"].n1;
			bool has = s_hlep_bubble_status == 1;
			
			return has;
		}
		return false;
	}

	/// <summary>
	/// Only an unread bubble (status 1) is cleared: the status becomes 2, listeners are notified
	/// and the server request starts.
	/// </summary>
	public static void ClearHelpBubble(){
		//防止重复清除
		if(s_hlep_bubble_status == 1){
			s_hlep_bubble_status = 2;
			MsgManager.Broadcast(MsgHelper.Action("data", "action_svr_city_list_update"));

			ClearHelpBubbleCallback();
		}
	}

	/// <summary>
	/// Sends the clear request only while the status is 2. Success sets it to 0, so the next
	/// HasHelpBubble reads svr_stat again.
	/// </summary>
	private static void ClearHelpBubbleCallback(){
		if(s_hlep_bubble_status != 2){
			return;
		}

		MdNetParam param 	= new MdNetParam(Const.s_server_url, "clear_help_bubble", 0, false, false, false, false, false);
		param.m_suc_callback = delegate(NetParam arg1) {
			s_hlep_bubble_status = 0;
		};
		// A failure schedules another attempt 3 seconds of game time later, and that attempt goes
		// ahead only if the status is still 2.
		param.m_fail_callback = delegate(NetParam arg1) {
			TimerManager.AddTimer(new TimerInfo(TimerManager.GameTime() + 3, null, -1, null){
				m_call_back = delegate(Hashtable arg) {
					ClearHelpBubbleCallback();
				}
		});
		};
		NetProtocol.AsyncRequest(param);
	}

	/// <summary>
	/// Plain static flag behind UpgradeShowing; Clear resets it to false.
	/// </summary>
	static bool m_upgrade_showing = false;
	public static bool UpgradeShowing{
		get { return m_upgrade_showing;}
		set { m_upgrade_showing = value;}
	}
	//------------------------------------------------------------
	// 终身卡
	public static TimeRewardInfo GetIapCardInfo(){
		// Empty info is returned when the card JSON is invalid; otherwise reward type 0 is set and
		// the rewards are sorted with type 1 first.
		TimeRewardInfo info = new TimeRewardInfo();

		JSONObject iap_card_json = UserData.GetIapCardJson();
		if(JSONObject.IsValid(iap_card_json)){
			info.m_time_reward_type = 0;
			info.m_iap_type 		= iap_card_json["type"].n1;
			info.m_end_time			= iap_card_json["end_time"].l;
			info.m_can_collect  	= (iap_card_json["can_collect"].n1 > 0);
			info.m_reward_list 		= DataUtil.ParseRewardList(iap_card_json["reward"]);
			// This comparer puts type 1 rewards first; List.Sort is not stable, so the order of
			// other items is not fixed.
			info.m_reward_list.Sort(delegate(Reward x, Reward y) {
				if(x.m_type == 1 ){
					return y.m_type == 1 ? 0 : -1;
				}
				else{
					return y.m_type == 1 ? 1 : 0;
				}

			});
		}
		return info;
	}

	/// <summary>
	/// When the collect flag is not above 0, the info comes back with m_can_collect false and no
	/// reward list.
	/// </summary>
	public static TimeRewardInfo GetRegistRewardInfo(){
		TimeRewardInfo info = new TimeRewardInfo();

		JSONObject regist_reward_json = UserData.GetRegistRewardJson();
		if(JSONObject.IsValid(regist_reward_json) && JSONObject.IsValid(regist_reward_json["register_reward"])){
			info.m_can_collect  		= regist_reward_json["register_reward"]["has_register_reward_flag"].n1 > 0;
			if(info.m_can_collect == false){
				return info;
			}
			info.m_time_reward_type = 1;
			info.m_register_days 	= regist_reward_json["register_reward"]["register_day"].n1;
			info.m_reward_list 		= DataUtil.ParseRewardList(regist_reward_json["register_reward"]["rewards"]);
			// Same comparator as the card rewards: type 1 rewards are moved ahead of the others.
			info.m_reward_list.Sort(delegate(Reward x, Reward y) {
				if(x.m_type == 1 ){
					return y.m_type == 1 ? 0 : -1;
				}
				else{
					return y.m_type == 1 ? 1 : 0;
				}
				
			});
		}
		return info;
	}
	//-------------
	public static MdNetParam RequestCollectIapCard(){
		// Builds the card reward request without parameters; the caller sends it.
		MdNetParam param = new MdNetParam(Const.s_server_url, "iap_card_reward_collect", 0, false, false, false, false, false);
		return param;
	}

	public static MdNetParam RequestCollectRegistReward(int regist_days){
		MdNetParam param = new MdNetParam(Const.s_server_url, "register_reward_collect", 0, false, false, false, false, false);
		// The registration day count is sent as key0.
		param.AddParam("key0", regist_days);
		return param;
	}
	//------------------------------------------------------------
	// active ex queue (time not to use)
	public static MdNetParam RequestAcitveExQueue(int type, int item_id){
		// params - type: 1/2(citizen / soldier)
		MdNetParam param = new MdNetParam(Const.s_server_url, "add_queue_num", 0, false, false, false, false, false);
		// key0 is the queue type and key1 the item id used to open the extra queue.
		param.AddParam("key0", type);
		param.AddParam("key1", item_id);
		return param;
	}

	//--------------------------
	// 搜索玩家
	public static MdNetParam RequestSearchPlayer(string search_name){
		MdNetParam param = new MdNetParam(Const.s_server_url, "search_player_by_name", 0, false, false, false, false, false);
		// The search name is sent as key0 exactly as given.
		param.AddParam("key0", search_name);
		return param;
	}
}
