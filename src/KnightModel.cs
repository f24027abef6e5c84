/*
 * Builds knight views from the cached knight JSON, where each knight is an array of id, status,
 * position id, total exp and action id. Level, exp within the level, exp to the next level and
 * salary are derived from the knight exp table, whose rows hold cumulative exp thresholds. Names
 * and icons come from document data and the icon helper. In this code a status of 0 marks a knight
 * as unassigned and 2 as assigned. Position views combine the game position table with the knight
 * whose position field matches. The request builders assign a knight to a position, and position 0
 * unassigns it.
 */
using UnityEngine;
using System.Collections.Generic;


public class KnightModel {
	
	public static KnightBrief GetKnightBrief(int id, int level) {
		var brief = new KnightBrief();
		brief.m_id = id;
		brief.m_name = GetKnightName(id);
		if(!Const.IS_RELEASE) {
			// Outside release builds the id is prefixed to the name, so id 12 named "Ava" shows as
			// "12-Ava".
			brief.m_name = brief.m_id + "-" + brief.m_name;
		}
		brief.m_level = level;
		brief.m_icon_name = DataUtil.GetIconName(ICON_TYPE.KNIGHT_ICON_BIG, brief.m_id);
		brief.m_icon_name_small = DataUtil.GetIconName(ICON_TYPE.KNIGHT_ICON_SMALL, brief.m_id);
		return brief;
	}
			
	public static string GetKnightName(int id, int series = 0) {

		var doc_knight = new DocmBaseData.Knight();

		// Document keys combine series and id. Series 1 and id 5 give 1005, and a missing entry
		// returns "1005" as the name.
		int index = series*1000+id;
		if(!DocmData.TryKnightById(index, ref doc_knight)) {
			return index.ToString();
		}
		return doc_knight.name;
	}

	public static int GetKnightNextLevelExp(int hero_level) {
		int nextExp = int.MaxValue;
		var expList = GameData.GetKnightExpList();
		// The table is cumulative, so the step is the difference of adjacent rows. Thresholds 0,
		// 100, 250 give 150 for level 1. At max level, or with an empty table, int.MaxValue is
		// returned, and the table needs a row at index hero_level + 1 for every level below max.
		if(null != expList && expList.Count >0 && hero_level<GetKnightMaxLevel()) {
			nextExp = (int)expList[hero_level + 1].a0 - (int)expList[hero_level].a0;
		}
			return nextExp;
	}

	public static string GetKnightPosName(int id) {
		var pos_list = DocmData.GetKnightPositionDict();
		// Position ids are 1-based here, so id 1 reads index 0. An id outside the list yields an
		// empty string.
		int index = id-1;
		if(index>=0 && index<pos_list.Count) {

			return pos_list[index].name;
		}
		return string.Empty;
	}
	public static List<KnightDetail> GetUnAssignKnightList() {
		var result = new List<KnightDetail>();
		
		var knight_data = UserData.GetKnightJson();
		if (JSONObject.IsValid(knight_data)) {
			for (int i = 0; i < knight_data.list_count; ++i) {
				if((int) knight_data[i][1].l == 0){ //assign field
					result.Add(ParseKnight(knight_data[i]));
				}
			}
		}
		// Highest total exp comes first, and equal exp is ordered by ascending id.
		result.Sort((x,y) =>{
			if(x.m_total_exp == y.m_total_exp) {
				return x.m_id.CompareTo(y.m_id);
			}
			return y.m_total_exp.CompareTo(x.m_total_exp);
		});
		return result;
	}


	public static bool HasUnMarchKnight() {
		var knight_data = UserData.GetKnightJson();
		if (JSONObject.IsValid(knight_data)) {
			for (int i = 0; i < knight_data.list_count; ++i) {
				// True as soon as any knight's status is something other than 1.
				if((int) knight_data[i][1].l != 1){ 
					return true;
				}
			}
		}
		return false;
	}

	public static List<KnightDetail> GetAssignKnightList() {
		var result = new List<KnightDetail>();
		
		var knight_data = UserData.GetKnightJson();
		if (JSONObject.IsValid(knight_data)) {
			for (int i = 0; i < knight_data.list_count; ++i) {
				if((int) knight_data[i][1].l == 2){
					result.Add(ParseKnight(knight_data[i]));
				}
			}
		}
		return result;
	}


	//-1 for no assigned knight
	public static bool IsValidId(int id) {
		return id >= 0;
	}
	
	public static List<KnightDetail> GetKnightList() {
		
		var list = new List<KnightDetail>();
		
		var knight_data = UserData.GetKnightJson();
		if (JSONObject.IsValid(knight_data)) {
			for (int i = 0; i < knight_data.list_count; ++i) {
				list.Add(ParseKnight(knight_data[i]));
			}
		}
		var knight_max_level = GetKnightMaxLevel();
		// The comparer treats a max-level knight as having total exp -1, which puts it at the end
		// of the list. The returned details keep their own values.
		list.Sort((x,y)=>{
			var x_exp = x.m_level>=knight_max_level ? -1 : x.m_total_exp;
			var y_exp = y.m_level>=knight_max_level ? -1 : y.m_total_exp;
			// Knights with equal effective exp are ordered by ascending id. Otherwise higher exp
			// comes first, for example 500 before 300.
			if(y_exp == x_exp) {
				return x.m_id.CompareTo(y.m_id);
			}
			return y_exp.CompareTo(x_exp);
				
				
		});
			return list;
	}
	
	public static KnightDetail GetKnightDetail (int knight_id) {
		var detail = new KnightDetail();
		var knight_data = UserData.GetKnightJson();
		// The knight id is used directly as the array index, and the entry's own id must then
		// equal it. A knight stored at another index is reported as missing, and the fresh detail
		// is returned.
		if (JSONObject.IsValid(knight_data) && knight_data.list_count >= knight_id) {
			var data = knight_data[knight_id];
			if(JSONObject.IsValid(data) && data.keys_count >0 ) {
			if(data[0].n1 == knight_id) {
			 	detail = ParseKnight(knight_data[knight_id]);
				}
				else {
					Debug.LogWarning("dont have knight : " + knight_id);
				}
			}else {
				Debug.LogWarning("dont have knight : " + knight_id);
			}
		}

		return detail;
	}
	
	//rough parse from jsonobject to knightdetail
	private static KnightDetail ParseKnight(JSONObject data) {
		var detail = new KnightDetail();
		// Only array-shaped entries are parsed; anything else returns an unfilled detail. The
		// level must be derived before current exp, next-level exp, salary and march buffs, since
		// all of them take the level as input.
		if (JSONObject.IsValid(data) && data.type == JSONObject.Type.ARRAY) {
				detail.m_id              = (int)data[0].l;
				detail.m_status          = (int)data[1].l;
				detail.m_pos_id          = (int)data[2].l;
				detail.m_total_exp       = (int)data[3].l;
				detail.m_action_id	     = data[4].l;

			//derived information
			detail.m_level        = KnightExpToLevel(detail.m_total_exp);
			detail.m_cur_exp      = GetCurLevelExp(detail.m_total_exp, detail.m_level);
			detail.m_level_up_exp = GetKnightNextLevelExp(detail.m_level);
			detail.m_salary       = GetKnightSalary(detail.m_level);
			detail.m_name = GetKnightName(detail.m_id);
			if(!Const.IS_RELEASE) {
				detail.m_name = detail.m_id + "-" + detail.m_name;
			}
			detail.m_icon_name = DataUtil.GetIconName(ICON_TYPE.KNIGHT_ICON_BIG, detail.m_id);
			detail.m_icon_name_small = DataUtil.GetIconName(ICON_TYPE.KNIGHT_ICON_SMALL, detail.m_id);
			detail.m_march_buff_brief = new List<KnightBuffBrief>();
				var gameknight = new GameBaseData.Knight();
				// Each march buff from the global knight table is scaled by the knight's level in
				// ParseKnightAttackBuff.
				if (GameData.TryGetKnight(ref gameknight) && null != gameknight.b) {
					for (int i = 0; i < gameknight.b.Count; i++) {
						detail.m_march_buff_brief.Add(ParseKnightAttackBuff(gameknight.b[i], detail.m_level));
					}
				}
			
			var max_level = GetKnightMaxLevel();
			detail.m_can_level_up = false;
			if(detail.m_level<max_level) {
				detail.m_can_level_up = true;
			}
			//derived data for fix ui show
			detail.m_is_assigned = false;
			if(detail.m_status == 2) {
				detail.m_is_assigned = true;
			}
		}
			
		return detail;
	}
	
	//derived function
	private static KnightBuffBrief ParseKnightAttackBuff(
		GameBaseData.Buff buff,
		int level) {
		
		var brief = new KnightBuffBrief();
		brief.m_id   = buff.list[0];
		// The base value is multiplied by the level and by one plus the total of buff 201 divided
		// by 10000. For example, base 2 at level 3 with no bonus gives 6, which is then converted
		// with type 1.
		brief.m_num  = buff.list[1] * level * (1 + BuffModel.GetTotalBuff(201,true)/10000);

		brief.m_num	 = DataUtil.GetBuffRewardRealVal(1, (int) brief.m_num);
		return brief;
	}

	public static List<KnightPosition> GetKnightPositionList() {
		var list = new List<KnightPosition>();
		var pos_dict = GameData.GetKnightPosDict();
		// One view is built per key of the position table, and each view scans the knight list
		// again.
		foreach(var pos in pos_dict) {
			int key = pos.Key;
			list.Add(GetKnightPosition(key));
		}
		return list;
	}
	
	public static KnightPosition GetKnightPosition(int id) {
		var gameknight = new GameBaseData.KnightPos();
		var position = new KnightPosition();
		if (GameData.TryGetKnightPosById(id, ref gameknight)) {
			position.m_id = id;
			// The document position table is indexed from 0 while game position ids start at 1.
			int doc_index = id - 1;
			DocmBaseData.KnightPosition docmBaseKnight = new DocmBaseData.KnightPosition();
			if(DocmData.TryKnightPositionById(doc_index, ref docmBaseKnight)) {
				position.m_name = docmBaseKnight.name;
			}

			if(!Const.IS_RELEASE) {
				position.m_name = position.m_id + "-" + position.m_name;
			}
			var doc_str = docmBaseKnight.desc;
			position.m_buff_list = new List<KnightBuffBrief>();
			var assign_knight = GetKnightByPositonId(id);
			// GetKnightByPositonId returns an id of -1 when no knight holds this position.
			if(assign_knight.m_id !=-1) {
				position.m_is_assigned = true;
				position.m_assigned_knight_detail = assign_knight;
				if(assign_knight.m_level > 0) {
					// Buff rows are per level, with level 1 reading row 0. Knights at level 0 get
					// no buffs.
					var buff_list = gameknight.b.b0[assign_knight.m_level - 1];
					for (int i = 0; i < buff_list.list.Count; ++i) {
						position.m_buff_list.Add(ParseKnightBuff(buff_list.list[i]));
					}
				}
			}else {
				position.m_is_assigned = false;
			}
			var first_buff = new GameBaseData.BuffList();
			if (gameknight.b.b0.Count > 0) {
				first_buff = gameknight.b.b0[0];
			}
			if (null != first_buff.list) {
				// The description always uses the first buff of row 0, whoever holds the position.
				// The value is scaled like the other buffs and converted with that buff's type
				// field. Without a row 0 list, the text is filled with "0.5".
				float effect_num = first_buff.list[0].list[1] * (1 + BuffModel.GetTotalBuff(201,true)/10000);
				effect_num = DataUtil.GetBuffRewardRealVal(first_buff.list[0].list[3], (int)effect_num);
				position.m_desc = DocmData.GetEscLabel(doc_str, effect_num.ToString());
			}else{
				position.m_desc = DocmData.GetEscLabel(doc_str, "0.5");
			}
		}
		return position;
	}

	private static KnightBuffBrief ParseKnightBuff(GameBaseData.Buff knight_buff) {
		var buff = new KnightBuffBrief();
		buff.m_id   = knight_buff.list[0];
		// The list fields are read as id, value, time and type, and the scaled value is converted
		// using that type.
		buff.m_num  = knight_buff.list[1] * (1 + BuffModel.GetTotalBuff(201,true)/10000);
		buff.m_time = knight_buff.list[2];
		buff.m_type =  knight_buff.list[3]; 	
		buff.m_num	 = DataUtil.GetBuffRewardRealVal(buff.m_type, (int) buff.m_num);
		return buff;
	}

	private static KnightDetail GetKnightByPositonId(int position) {
		var knight_data = UserData.GetKnightJson();
		if (JSONObject.IsValid(knight_data)) {
			for (int j = 0; j < knight_data.list_count; ++j) {
				// Returns the first knight whose position field equals the requested position.
				if(position == (int)knight_data[j][2].l) {
					return ParseKnight(knight_data[j]);
				}
			}
		}

		return new KnightDetail() {
			m_id = -1//no one fit the position
		};
	}

	//other function such as level up
	public static int KnightExpToLevel(int exp) {
		int level = 0;
		var expList = GameData.GetKnightExpList();
		if(null != expList && expList.Count > 0) {
			// Row 0 is skipped, and the level counts how many later thresholds the exp reaches.
			// With thresholds 0, 100, 250, 450, an exp of 260 passes 100 and 250, stops at 450,
			// and gives level 2. The result is capped at the max level.
			for(int i =1;i<expList.Count;i++) {
				if(exp < (int)expList[i].a0) {
					break;
				}
				level ++;
			}
		}
		if(level > GetKnightMaxLevel()) {
			level = GetKnightMaxLevel();
		}
		return level;
	}
	
	public static int GetCurLevelExp(int exp, int level) {

		var expList = GameData.GetKnightExpList();
		if(level>GetKnightMaxLevel()) {
			level = GetKnightMaxLevel();
		}
		if (null != expList && expList.Count > 0) {
			// Exp within the level is the total minus that level's threshold, so 260 at level 2
			// with threshold 250 gives 10.
			return exp - (int)expList[level].a0;
		}
		return 0;
	}

	private static int GetKnightSalary(int level) {
		var expList = GameData.GetKnightExpList();
			if(level>GetKnightMaxLevel()) {
				level = GetKnightMaxLevel();
			}
		if (null != expList && expList.Count > 0) {
			// Salary is read from the first reward list of the level's exp row, at element 2.
			return (int)expList[level].a2[0].list[2];
		}
		return 0;
	}

	public static List<Item> GetExpItemList(int knight_id, bool is_desc_order) {

		var item_list = new List<Item>();
		// Items come from ItemModel by function id 10014, with the order flag passed through.
		item_list = ItemModel.GetItemsByFunction(
			10014,
			true,
			false,
			is_desc_order
		);
		return item_list;
	}

	//function and service
	public static MdNetParam RequestAssignKnight(int knight_id, int pos) {
		var request_param = new MdNetParam (Const.s_server_url, "knight_assign", 0, false, false, false, false, false);
		request_param.AddParam ("key0", knight_id);
		request_param.AddParam ("key1", pos);
		return request_param;
	}

	public static MdNetParam RequestUnAssignKnight(int knight_id) {

		// Position 0 is sent to remove the knight from its post.
		return RequestAssignKnight(knight_id, 0);
	}

	public static int GetIndexInHeroListById(int id) {
		// Indexes refer to the sorted order of GetKnightList, and the whole list is rebuilt and
		// sorted on every call.
		var knightList = GetKnightList ();
		int knightCount = knightList.Count;
		for (int i = 0; i < knightCount; i++) {
			if (id == knightList [i].m_id) {
				return i;
			}
		}
		return -1;
	}

	public static int GetIndexInPositionList(int pos) {
		var positionList = GetKnightPositionList ();
		int positionCount = positionList.Count;
		for (int i = 0; i < positionCount; i++) {
			if (pos == positionList [i].m_id) {
				return i;
			}
		}
		return -1;
	}
	public static int GetIndexInPositionListByStatus(int position_status) {
		var positionList = GetKnightPositionList ();
		int positionCount = positionList.Count;
		for (int i = 0; i < positionCount; i++) {
			// Returns the first position whose stored occupant detail has the given status.
			if (position_status == positionList [i].m_assigned_knight_detail.m_status) {
				return i;
			}
		}
		return -1;
	}

	public static int GetKnightMaxLevel(){
		// The max level is read from the game's basic factor table on each call.
		return GameData.GetBasicFactor(107);
	}


}
