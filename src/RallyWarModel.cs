/*
 * Builds the player's lists of active rally wars from cached action data, and derives rally
 * status, reinforcement slots and remaining capacity from those lists. GetRallyWarAttack gathers
 * attack marches of several war kinds and keeps only those whose source is the player's alliance.
 * GetRallyWarDefend gathers defend marches and keeps the unexpired ones started by someone other
 * than the player or the player's alliance. Most other lookups rebuild one or both lists on every
 * call and scan them by action id. GetRallyWarDetail and HasPrivateSlot read the cached rally war
 * info table instead, and the Request methods only build network parameters for rally war server
 * calls.
 */
using System.Collections.Generic;

public class RallyWarModel {
	/// <summary>
	/// Gets the rally war attack.
	/// </summary>
	/// <returns>The rally war attack.</returns>
	public static List<ActionDetail> GetRallyWarAttack() {
		List<ActionDetail> list = new List<ActionDetail>();

		// The first query replaces the empty list created above. The other war kinds are appended
		// after it in a fixed order, and only the final sort by action id decides the order that
		// is returned.
		list = ActionModel.GetActionDetailList(ActionDetail.TYPE_RALLYWAR_MAIN, ActionParamMarch.TYPE_MARCH_ATTACK);

		List<ActionDetail> giantRallyActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_GIANTWAR_MAIN, ActionParamMarch.TYPE_MARCH_ATTACK);
		List<ActionDetail> kingRallyActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_KINGWAR_MAIN, ActionParamMarch.TYPE_MARCH_ATTACK);
		List<ActionDetail> kingdomBattleActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_KINGDOM_BATTLE, ActionParamMarch.TYPE_MARCH_ATTACK);
		List<ActionDetail> occupyActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_OCCUPY_FORT_MAIN, ActionParamMarch.TYPE_MARCH_ATTACK);
		List<ActionDetail> tribeActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_TRIBE_BATTLE, ActionParamMarch.TYPE_MARCH_ATTACK);
		List<ActionDetail> ironThroneActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_IRON_THRONE, ActionParamMarch.TYPE_MARCH_ATTACK);
		List<ActionDetail> capitalActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_CAPITAL, ActionParamMarch.TYPE_MARCH_ATTACK);

		list.AddRange(giantRallyActionList);
		list.AddRange(kingRallyActionList);
		list.AddRange(kingdomBattleActionList);
		list.AddRange(occupyActionList);
		list.AddRange(tribeActionList);
		list.AddRange(ironThroneActionList);
		list.AddRange(capitalActionList);

		int allianceID = UserData.GetAllianceId();
		//filter the rally war which belongs to other alliance, although defence action stops when target alliance changed, these actions may be cached in local list..
		for(int i = (list.Count - 1); i >= 0; --i){
			// The loop runs from the end so that RemoveAt never shifts an unchecked element into
			// an index the loop has already passed. With 5 entries and index 2 removed, old index
			// 3 moves down to 2, which was already visited.
			if(list[i].m_source_alliance_id != allianceID){
				list.RemoveAt(i);
			}
		}

		// Sorts by action id, largest first. For example, ids 101, 205 and 150 come out as 205,
		// 150, 101.
		list.Sort(delegate(ActionDetail x, ActionDetail y) {
			return y.m_action_id.CompareTo(x.m_action_id);
		});

		return list;
	}

	/// <summary>
	/// Gets the rally war defend.
	/// </summary>
	/// <returns>The rally war defend.</returns>
	public static List<ActionDetail> GetRallyWarDefend() {
		List<ActionDetail> list = new List<ActionDetail>();

		// Defend marches of the rally war main type are collected first. mainToRemove holds the
		// same type queried with the plain argument 1, and it is merged in further down only for
		// action ids not already collected.
		list = ActionModel.GetActionDetailList(ActionDetail.TYPE_RALLYWAR_MAIN, ActionParamMarch.TYPE_MARCH_DEFEND);
		List<ActionDetail> mainToRemove = ActionModel.GetActionDetailList(ActionDetail.TYPE_RALLYWAR_MAIN, 1);

		List<ActionDetail> kingDefendActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_KINGWAR_MAIN, ActionParamMarch.TYPE_MARCH_DEFEND);
		list.AddRange(kingDefendActionList);

		// The alliance record is used only to check whether the alliance holds any fortress. The
		// occupy-fortress defend marches are skipped entirely when its fortress list is empty.
		AllianceDetail allliance = AllianceModel.GetSelfAlliance();

		List<ActionDetail> giantDefendActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_GIANTWAR_MAIN, ActionParamMarch.TYPE_MARCH_DEFEND);
		List<ActionDetail> kindomBattleActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_KINGDOM_BATTLE, ActionParamMarch.TYPE_MARCH_DEFEND);
		list.AddRange(giantDefendActionList);
		list.AddRange(kindomBattleActionList);

		if(allliance.m_occupy_fortress_list.Count > 0) {
			List<ActionDetail> occupyDefendActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_OCCUPY_FORT_MAIN, ActionParamMarch.TYPE_MARCH_DEFEND);

			foreach(ActionDetail action in occupyDefendActionList) {
				list.Add(action);
			}
		}

		List<ActionDetail> tribeDefendActionList = ActionModel.GetActionDetailList(ActionDetail.TYPE_TRIBE_BATTLE, ActionParamMarch.TYPE_MARCH_DEFEND);
		foreach(ActionDetail action in tribeDefendActionList) {
			list.Add(action);
		}

		// Iron throne and capital actions come from dedicated ActionModel getters instead of the
		// type and march query used above.
		List<ActionDetail> ironThroneActionList = ActionModel.GetIronThroneRallyWarActionList();
		foreach(ActionDetail action in ironThroneActionList) {
			list.Add(action);
		}

		List<ActionDetail> capitalActionList = ActionModel.GetCapitalRallyWarActionList();
		foreach(ActionDetail action in capitalActionList) {
			list.Add(action);
		}
		// add the remaining rally war main actions that are not in the list yet
		for(int i = 0; i < mainToRemove.Count; ++i) {
			bool add = true;
			// Each candidate is compared with every collected entry, so the merge costs list size
			// times candidate count. An id already present, for instance from the defend query, is
			// not added a second time.
			for(int j = 0; j < list.Count; ++j) {
				if(mainToRemove[i].m_action_id == list[j].m_action_id) {
					add = false;
					break;
				}
			}

			if(add) {
				list.Add(mainToRemove[i]);
			}
		}

		int allianceID = UserData.GetAllianceId();

		list.Sort(delegate(ActionDetail x, ActionDetail y) {
			return y.m_action_id.CompareTo(x.m_action_id);
		});

		List<ActionDetail> ret = new List<ActionDetail>();

		// After sorting, an entry is returned only when its end time is still ahead of
		// TimerManager.GameTime() and its source is neither the player nor the player's alliance.
		// An action ending at 1000 with game time 1000 gives 0 and is dropped.
		for(int i = 0; i < list.Count; i++) {
			bool isSelfAction = UserData.IsSelf((int)list[i].m_source_user_id) ||  AllianceModel.IsSelfAlliance(list[i].m_source_alliance_id);
			if((list[i].m_time_end - TimerManager.GameTime()) > 0 && !isSelfAction) {
				ret.Add(list[i]);
			}
		}
		return ret;
	}

	/* whether the player has sponsored a rally war */
	public static bool HasSponsoredRallywar() {
		// Rebuilds the attack list, which is already limited to the player's alliance. Returns
		// true as soon as one entry's source user is the player; an empty list gives false.
		List<ActionDetail> attack = GetRallyWarAttack();
		for(int i = 0; i < attack.Count; i++) {
			if(attack[i].m_source_user_id == UserData.GetUserId()) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gets the rally status.
	/// </summary>
	/// <returns>The rally status.</returns>
	/// <param name="main_Action_Id">Main Action identifier.</param>
	public static int GetRallyStatus(long main_action_id) {
		int ret = RallyWarDetail.TYPE_ATTACKER_RALLY_WAR;

		// The attack list is checked first, so an id present in both lists reports the attacker
		// side. An id found in neither list also falls back to the attacker value held in ret.
		List<ActionDetail> rallyWarAttackList = GetRallyWarAttack();
		for(int i = 0; i < rallyWarAttackList.Count; i++) {
			if(rallyWarAttackList[i].m_action_id == main_action_id) {
				return RallyWarDetail.TYPE_ATTACKER_RALLY_WAR;
			}
		}

		List<ActionDetail> rallyWarDefendList = GetRallyWarDefend();
		for(int i = 0; i < rallyWarDefendList.Count; i++) {
			if(rallyWarDefendList[i].m_action_id == main_action_id) {
				return RallyWarDetail.TYPE_DEFENDER_RALLY_WAR;
			}
		}

		return ret;
	}
	
	/// <summary>
	/// Gets the rally main action.
	/// </summary>
	/// <returns>The rally main action.</returns>
	/// <param name="main_action_id">Main action identifier.</param>
	public static ActionDetail GetRallyMainAction(long main_action_id, int side) {
		List<ActionDetail> actionList = new List<ActionDetail>();
		// The attacker constant selects the attack list; any other side value selects the defend
		// list. A miss returns the INVALID_ACTION_ID placeholder built below.
		if(side == RallyWarDetail.TYPE_ATTACKER_RALLY_WAR) {
			actionList = GetRallyWarAttack();
		}
		else {
			actionList = GetRallyWarDefend();
		}
		ActionDetail ret = new ActionDetail();
		ret.m_action_id = ActionDetail.INVALID_ACTION_ID;
		
		// If nothing matches, the INVALID_ACTION_ID placeholder is returned.
		for(int i = 0; i < actionList.Count; ++i) {
			if(actionList[i].m_action_id == main_action_id) {
				return actionList[i];
			}
		}
		
		return ret;
	}
	
	/// <summary>
	/// Gets the rally reinforce action.
	/// </summary>
	/// <returns>The rally reinforce action.</returns>
	/// <param name="reinforce_action_id">Reinforce action identifier.</param>
	public static ActionDetail GetRallyReinforceAction(long reinforce_action_id) {
		ActionDetail ret = new ActionDetail();
		ret.m_action_id = ActionDetail.INVALID_ACTION_ID;
		
		// GetRallyWarDetail builds the detail from the cached rally war info table, so this slot
		// lookup only finds reinforcements of the war that table currently describes. Each call
		// also reparses that table, updates the player's own actions and refreshes the action list
		// table.
		RallyWarDetail rallywarDetail = GetRallyWarDetail(reinforce_action_id);
		
		if(rallywarDetail.m_slot_action_hash.ContainsKey(reinforce_action_id)) {
			return rallywarDetail.m_slot_action_hash[reinforce_action_id];
		}
		
		return ret;
	}
	
	/// <summary>
	/// Gets the rally main action for reinforce.
	/// </summary>
	/// <returns>The rally main action for reinforce.</returns>
	/// <param name="reinforce_action_id">Reinforce action identifier.</param>
	public static ActionDetail GetRallyMainActionForReinforce(long reinforce_action_id, int range_type = 0) {
		ActionDetail ret = new ActionDetail();
		ret.m_action_id = ActionDetail.INVALID_ACTION_ID;
		
		List<ActionDetail> actionList = new List<ActionDetail>();
		
		// range_type 0 searches attack wars, 1 searches defend wars, and 2 tries attack first and
		// then defend. Any other value returns the INVALID_ACTION_ID placeholder. The result is
		// the main war action whose slot list holds the reinforcement, not the reinforcement
		// action itself.
		switch(range_type) {
		case 0:
			actionList = GetRallyWarAttack();
			ret = GetRallyReinforce(actionList, reinforce_action_id, RallyWarDetail.TYPE_ATTACKER_RALLY_WAR);
			break;
		case 1:
			actionList = GetRallyWarDefend();
			ret = GetRallyReinforce(actionList, reinforce_action_id, RallyWarDetail.TYPE_DEFENDER_RALLY_WAR);
			break;
		case 2:
			actionList = GetRallyWarAttack();
			ret = GetRallyReinforce(actionList, reinforce_action_id, RallyWarDetail.TYPE_ATTACKER_RALLY_WAR);

			if(ret.m_action_id == ActionDetail.INVALID_ACTION_ID) {
				actionList = GetRallyWarDefend();
				ret = GetRallyReinforce(actionList, reinforce_action_id, RallyWarDetail.TYPE_DEFENDER_RALLY_WAR);
			}
			break;
		}
		
		return ret;
	}
	
	/// <summary>
	/// Gets the rally reinforce.
	/// </summary>
	/// <returns>The rally reinforce.</returns>
	public static ActionDetail GetRallyReinforce(List<ActionDetail> action_list, long reinforce_action_id, int status = 0) {
		ActionDetail ret = new ActionDetail();
		ret.m_action_id = ActionDetail.INVALID_ACTION_ID;
		
		// Every main action's m_param must be an ActionParamMarch. The attacker constant scans
		// attacker slots and any other status scans defender slots. The first main action holding
		// a slot with a matching action id is returned.
		for(int i = 0; i < action_list.Count; ++i) {
			ActionParamMarch param = (ActionParamMarch)action_list[i].m_param;
			if(status == RallyWarDetail.TYPE_ATTACKER_RALLY_WAR) {
				for(int j = 0; j < param.m_attacker.m_slot_list.Count; j++) {
					if(param.m_attacker.m_slot_list[j].m_action_id == reinforce_action_id) {
						return action_list[i];
					}
				}
			}
			else {
				for(int j = 0; j < param.m_defender.m_slot_list.Count; j++) {
					if(param.m_defender.m_slot_list[j].m_action_id == reinforce_action_id) {
						return action_list[i];
					}
				}
			}
		}
		
		return ret;
	}


	/// <summary>
	/// Determines if a rally war can be sped up or not; rally wars are never sped up.
	/// </summary>
	/// <returns>
	/// Boolean value stating if a rally war can be sped up or not
	/// </returns> 
	public static bool CanSpeedRallyWar(ActionDetail action) {
		bool ret = false;
		return ret;
	}

	/// <summary>
	/// Returns the attacker constant when the id is the main action or an attacker slot of any
	/// attack-side war. Otherwise it returns the defender constant when the id fills a defender
	/// slot, and -1 when it is found in neither. Attack wars are checked first.
	/// </summary>
	public static int IsAttackOrDefendReinforce(ActionDetail reinforce_action) {
		int ret = -1;
		
		List<ActionDetail> actionList = new List<ActionDetail>();
		
		actionList = GetRallyWarAttack();
		
		for(int i = 0; i < actionList.Count; ++i) {
			if(HasAction(actionList[i], reinforce_action.m_action_id, RallyWarDetail.TYPE_ATTACKER_RALLY_WAR)) {
				return RallyWarDetail.TYPE_ATTACKER_RALLY_WAR;
			}
		}
		
		actionList = GetRallyWarDefend();
		
		for(int i = 0; i < actionList.Count; ++i) {
			if(HasAction(actionList[i], reinforce_action.m_action_id, RallyWarDetail.TYPE_DEFENDER_RALLY_WAR)) {
				return RallyWarDetail.TYPE_DEFENDER_RALLY_WAR;
			}
		}
		
		return ret;
	}
	
	public static bool HasAction(ActionDetail main_action, long action_id, int status) {
		ActionParamMarch param = (ActionParamMarch)main_action.m_param;
		
		// On the attacker side the main action's own id counts as a match, so the sponsor's march
		// is found too. The defender side matches slot entries only.
		if(status == RallyWarDetail.TYPE_ATTACKER_RALLY_WAR) {
			if(main_action.m_action_id == action_id) {
				return true;
			}

			for(int i = 0; i < param.m_attacker.m_slot_list.Count; i++) {
				if(param.m_attacker.m_slot_list[i].m_action_id == action_id) {
					return true;
				}
			}
		} 
		else {
			for(int i = 0; i < param.m_defender.m_slot_list.Count; i++) {
				if(param.m_defender.m_slot_list[i].m_action_id == action_id) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Returns the free reinforcement capacity of the war with this main action id on the given
	/// side: the troop limit minus the troops already sent. For example, a limit of 500000 with
	/// 320000 sent gives 180000. An id not in the rebuilt list gives 0.
	/// </summary>
	public static long GetRallyReinforceLimit(int side, long action_id) {
		long ret = 0;

		List<ActionDetail> actionList = new List<ActionDetail>();
		if(side == RallyWarDetail.TYPE_ATTACKER_RALLY_WAR) {
			actionList = GetRallyWarAttack();
		}
		else {
			actionList = GetRallyWarDefend();
		}

		for(int i = 0; i < actionList.Count; ++i) {
			ActionDetail actionDetail = actionList[i];

			if(actionDetail.m_action_id == action_id) {
				ActionParamMarch param = (ActionParamMarch)actionDetail.m_param;

				if(side == RallyWarDetail.TYPE_ATTACKER_RALLY_WAR) {
					ret = param.m_attacker.m_reinforce_troop_limit - param.m_attacker.m_reinforce_troop_num;
				}
				else {
					ret = param.m_defender.m_reinforce_troop_limit - param.m_defender.m_reinforce_troop_num;
				}
				break;
			}
		}

		return ret;
	}

	/// <summary>
	/// rally war detail
	/// </summary>
	/// <returns>The rally war detail.</returns>
	public static RallyWarDetail GetRallyWarDetail(long action_id) {
		// When the table is missing, the main action id is set to INVALID_ACTION_ID so that the
		// returned detail reads as empty.
		RallyWarDetail rallyWarDetail = new RallyWarDetail(false);
		DataTable dataTable = DataManager.GetTable(DataTableConst.SVR_RALLY_WAR_INFO);

		if(dataTable == null) {
			Debuger.LogError("GetRallyWarDetail no data.");
			rallyWarDetail.m_main_action.m_action_id = ActionDetail.INVALID_ACTION_ID;
			return rallyWarDetail;
		}

		JSONObject data = dataTable.m_data;

		// The main action is parsed and also passed to ActionModel.UpdateActionDetail, so the
		// shared action cache receives the server's copy.
		rallyWarDetail.m_main_action = ActionModel.ParseActionDetail(data["main_action"]);
		ActionModel.UpdateActionDetail(rallyWarDetail.m_main_action);

		JSONObject JOReinforce = null;

		// Only one side's reinforcement array is used. When both fields exist, the later check
		// leaves reinforce_defender in JOReinforce.
		if(data.HasField("reinforce_attacker")) {
			JOReinforce = data["reinforce_attacker"];
		}

		if(data.HasField("reinforce_defender")) {
			JOReinforce = data["reinforce_defender"];
		}

		if(data.HasField("city_info")) {
			rallyWarDetail.m_defender_city = ParseParamRallyCityInfo(data["city_info"]);
		}


		if(JOReinforce != null) {
			// Every reinforcement is stored under its action id, and Dictionary.Add throws on a
			// repeated id. Only the player's own reinforcements are also passed to
			// UpdateActionDetail. The action list table is refreshed once, after the loop.
			for(int i = 0; i < JOReinforce.list_count; i++) {
				JSONObject item = JOReinforce[i];
				
				ActionDetail reinforceAction = ActionModel.ParseActionDetail(item);

				if(reinforceAction.m_source_user_id == UserData.GetUserId()) {
					Debuger.Log("Update self action: " + reinforceAction.m_action_id);
					ActionModel.UpdateActionDetail(reinforceAction);
				}
				rallyWarDetail.m_slot_action_hash.Add(reinforceAction.m_action_id, reinforceAction);
			}

			DataManager.UpdateTable(DataTableConst.SVR_ACTION_LIST);

			return rallyWarDetail;
		}
		else {
			// Without either reinforcement field, the main action id is overwritten with
			// INVALID_ACTION_ID even though it was parsed above, so the detail reads as empty.
			rallyWarDetail.m_main_action.m_action_id = ActionDetail.INVALID_ACTION_ID;
		}
		
		return rallyWarDetail;
	}

	/// <summary>
	/// rally war history data.
	/// </summary>
	public static List<RallyHistory> GetRallyHistoryList() {
		List<RallyHistory> list = new List<RallyHistory>();
		DataTable dataTable = DataManager.GetTable(DataTableConst.SVR_RALLY_HISTORY);

		if(dataTable == null) {
			Debuger.LogError("GetRallyHistoryList no data.");
			return list;
		}

		RallyHistory data = new RallyHistory();
		
		JSONObject lstHistory = dataTable.m_data;
		
		for(int i = 0; i < lstHistory.list_count; i++) {
			JSONObject item = lstHistory[i];
			
			// Each row holds an attacker array and a defender array. Index 0 is the alliance id, 1
			// the alliance nickname, 2 the user name and 3 the result. Optional entries follow: 4
			// is the wild type, 5 the kingdom id and, on the defender side only, 6 the wild level.
			// A missing wild type becomes -1 and a missing kingdom id becomes the player's own
			// kingdom.
			data.m_source_aid = (int)item["attacker"][0].l;
			data.m_source_al_nick_name = item["attacker"][1].str;
			data.m_source_user_name = item["attacker"][2].str;
			if(item["attacker"].list_count>4)
				data.m_source_wild_type = (int)item["attacker"][4].l;
			else
				data.m_source_wild_type = -1;

			if(item["attacker"].list_count>5)
				data.m_source_kid = (int)item["attacker"][5].l;
			else{
				data.m_source_kid = UserData.GetKindomId();
			}
			
			data.m_target_aid = (int)item["defender"][0].l;
			data.m_target_al_nick_name = item["defender"][1].str;
			data.m_target_user_name = item["defender"][2].str;
			if(item["defender"].list_count>4)
				data.m_target_wild_type = (int)item["defender"][4].l;
			else
				data.m_target_wild_type = -1;
			data.m_reprot_id = item["report"].l;
			
			data.m_time = item["time"].l;
			
			// The result is read from the side the player's alliance was on: index 3 of the
			// attacker array when the attacker alliance is the player's, otherwise index 3 of the
			// defender array.
			if(data.m_source_aid == UserData.GetAllianceId()) {
				data.m_result = (int)item["attacker"][3].l;
			}
			else {
				data.m_result = (int)item["defender"][3].l;
			}

			if(item["defender"].list_count>5){
				data.m_target_kid = (int)item["defender"][5].l;			
			}else{
				data.m_target_kid = UserData.GetKindomId();
			}

			if(item["defender"].list_count>6){
				data.m_target_wild_level = item["defender"][6].n1;			
			}
			list.Add(data);
		}
		
		return list;
	}

	/// <summary>
	/// Parses the param rally city info.
	/// </summary>
	/// <returns>The param rally city info.</returns>
	/// <param name="city_info">City info.</param>
	public static ParamRallyCityInfo ParseParamRallyCityInfo(JSONObject city_info) {
		ParamRallyCityInfo ret = new ParamRallyCityInfo();
		
		// An invalid city_info returns a default ParamRallyCityInfo without reading any field.
		if(!JSONObject.IsValid(city_info)) {
			return ret;
		}

		ret.m_alnick = city_info["alnick"].str;
		ret.m_has_dragon = DataUtil.ParseDragon(ref ret.m_dragon, city_info["dragon"]);

		ret.m_troop_list = DataUtil.ParseTroopList(city_info["troop"]);
		ret.m_troop_force = city_info["troop_force"].l;
		ret.m_troop_num = city_info["troop_num"].l;
		
		ret.m_name = city_info["uname"].str;
		ret.m_uid = (int)city_info["uid"].l;

		// ksid is optional. Without it, the city is taken to be in the player's own kingdom.
		if(JSONObject.IsValid(city_info["ksid"])) {
			ret.m_kid = (int)city_info["ksid"].l;
		}
		else {
			ret.m_kid = PlayerModel.GetSelfPlayerDetail().m_kindom_id;
		}


		// The knight array is [id, level]. A level of 0 means no knight, and an empty KnightBrief
		// is stored. Otherwise the brief is looked up by id and level.
		if(city_info["knight"][1].n1 == 0) {
			ret.m_has_knight = false;
			ret.m_knight = new KnightBrief();
		}
		else {
			int knighId = city_info["knight"][0].n1;
			int knightLevel = city_info["knight"][1].n1;
			ret.m_has_knight = true;

			ret.m_knight = KnightModel.GetKnightBrief(knighId, knightLevel);
		}
		
		return ret;
	}

	/// <summary>
	/// get the current rallywar num 
	/// </summary>
	public static int GetCurWarNum() {
		// Rebuilds both lists on every call. The count is the attack wars of the player's alliance
		// plus the unexpired defend wars started by others.
		int warCount = GetRallyWarAttack().Count + GetRallyWarDefend().Count;
		return warCount;
	}

	public static Item GetPrivateUnLockItem() {
		Item item = new Item();
		item = ItemModel.GetItemById(303);
		return item;
	}

	public static Item GetPublicUnLockItem() {
		Item item = new Item();
		item = ItemModel.GetItemById(304);
		return item;
	}

	public static bool HasPrivateSlot(long main_action_id, int side) {
		DataTable dataTable = DataManager.GetTable(DataTableConst.SVR_RALLY_WAR_INFO);
		
		if(dataTable == null) {
			Debuger.LogError("GetRallyWarDetail no data.");
			return false;
		}
		
		JSONObject data = dataTable.m_data;

		ActionDetail mainAction = ActionModel.ParseActionDetail(data["main_action"]);

		List<RallyWarSlot> slotList = new List<RallyWarSlot>();

		// On the attacker side the sponsor always counts as holding a private slot; on the
		// defender side the target user does. Anyone else needs an entry in that side's slot list
		// carrying their user id. A missing info table gives false.
		if(side == RallyWarDetail.TYPE_ATTACKER_RALLY_WAR) {
			if(mainAction.m_source_user_id == UserData.GetUserId()) {
				return true;
			}

			ActionParamMarch param = (ActionParamMarch)mainAction.m_param;
			slotList = param.m_attacker.m_slot_list;
		}
		else {
			if(mainAction.m_target_user_id == UserData.GetUserId()) {
				return true;
			}

			ActionParamMarch param = (ActionParamMarch)mainAction.m_param;
			slotList = param.m_defender.m_slot_list;
		}

		for(int i = 0; i < slotList.Count; ++i) {
			if(slotList[i].m_uid == UserData.GetUserId()) {
				return true;
			}
		}

		return false;
	}


	/// <summary>
	/// key0 carries the war id and key1 the side. The reply is routed to the
	/// Result_Rally_War_Detail handler.
	/// </summary>
	public static MdNetParam RequestRallyDetail(long rally_war_id, int side) {
		MdNetParam param = new MdNetParam (Const.s_server_url, "rally_war_info", MdNetParam.Result_Rally_War_Detail, false, false, false, false, false);
		param.AddParam ("key0", rally_war_id);
		param.AddParam ("key1", side);
		return param;
	}

	/// <summary>
	/// item_id defaults to -1 and price to 0 when no item or payment is sent. The three values go
	/// out as key0 to key2 in that order.
	/// </summary>
	public static MdNetParam RequestRallyDismiss(long main_action_id, int item_id = -1, int price = 0) {
		MdNetParam param = new MdNetParam (Const.s_server_url, "rally_dismiss", MdNetParam.OnResult_void, false, false, false, false, false);
		param.AddParam ("key0", main_action_id);
		param.AddParam ("key1", item_id);
		param.AddParam ("key2", price);
		return param;
	}

	public static MdNetParam RequestRallyRecall(long reinforce_aciont_id, long main_action_id, int item_id = -1, int price = 0) {
		MdNetParam param = new MdNetParam (Const.s_server_url, "rally_recall", MdNetParam.OnResult_void, false, false, false, false, false);
		param.AddParam ("key0", reinforce_aciont_id);
		param.AddParam ("key1", main_action_id);
		param.AddParam ("key2", item_id);
		param.AddParam ("key3", price);
		return param;
	}

	/// <summary>
	/// All six arguments are sent positionally as key0 to key5, in the order of the parameter list.
	/// </summary>
	public static MdNetParam RequestRallyBuySlot(long main_action_id, int cost_type, long item_id, int gem_num, int is_private, int side) {
		MdNetParam param = new MdNetParam (Const.s_server_url, "rally_buy_slot", MdNetParam.OnResult_void, false, false, false, false, false);
		param.AddParam ("key0", main_action_id);
		param.AddParam ("key1", cost_type);
		param.AddParam ("key2", item_id);
		param.AddParam ("key3", gem_num);
		param.AddParam ("key4", is_private);
		param.AddParam ("key5", side);
		return param;
	}

	public static MdNetParam RequestRallyHistory() {
		MdNetParam param = new MdNetParam (Const.s_server_url, "rally_history", MdNetParam.Result_Rally_War_History, false, false, false, false, false);
		return param;
	}

	/// <summary>
	/// Requests an immediate march for the rally with this id. The reply goes to OnResult_void.
	/// </summary>
	public static MdNetParam RequestRallyAttackImd(long rally_id){
		MdNetParam param = new MdNetParam (Const.s_server_url, "rally_march_now", MdNetParam.OnResult_void, false, false, false, false, false);
		param.AddParam ("key0", rally_id);
		return param;
	}
}
