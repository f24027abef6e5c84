/*
 * Runs the castle panel through message-bound coroutines named action_*. Each handler gathers
 * figures from CastleModel, BuildingModel, BuffModel or UserData, stores them under string keys
 * with AddParam, then calls RenderView; overview tabs call ClearParam before adding their data.
 * Back buttons do not render the overview themselves but broadcast to action_overview_group_btn
 * with re_position false. List item buttons carry an id in their Transform name, open a detail
 * panel, and get control back through action_dismiss_callback. Coordinate buttons jump to the
 * world map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CastleCtl : BuildingBaseCtl
{
    int level;

	 public static void Init(){
		// Subscribes Castle's action_refresh_city_name to the refresh/city_name_change action,
		// which action_edit_name_btn hands to the name editor as its callback, so a rename
		// re-renders this panel.
		MsgManager.AddListener(MsgHelper.Action("refresh","city_name_change"),MsgHelper.Action("Castle","action_refresh_city_name"),false);
	}
	public override IEnumerator action_open(Hashtable hash_param){
		// Openers that give no building_pos get the position of the main-type building filled in
		// before the base open receives the same table.
		if(!hash_param.ContainsKey("building_pos")){
			int pos = BuildingModel.GetPosByType((int)BuildingConstants.type.main);
			hash_param.Add("building_pos",pos);
		}
		// The base open finishes first; the overview data is built and rendered only after it.
		yield return StartCoroutine(base.action_open ( hash_param));
		GetOverviewList(hash_param);
		RenderView(hash_param);
	}
	
	public override IEnumerator action_close(Hashtable hash_param)
	{
        yield return StartCoroutine(base.action_close(hash_param));
        // After the base close, parameters are cleared before the final render.
        ClearParam(hash_param);
        RenderView(hash_param);
    }
    
    IEnumerator action_overview_group_btn(Hashtable hash_param)
    {
		ClearParam(hash_param);
		// re_position from the incoming message is re-added after the clear, so the back buttons'
		// false value reaches the render.
		if(hash_param.Contains("re_position"))
		{
			AddParam(hash_param,"re_position",hash_param["re_position"]);	
		}
		GetOverviewList(hash_param);
		RenderView(hash_param);
		yield break;
	}

     IEnumerator action__d_production_detail(Hashtable hash_param){
        Transform button = (Transform)hash_param["button"];
        // The resource id is the first parameter in the button's name; if it is not an integer, an
        // error is logged and nothing is rendered.
        List<string> param_list = Util.GetParamList(button.name);
		int  param0 = 0;
		if(!int.TryParse(param_list[0],out param0)){
			Debug.LogError("param error");
		}
		else
		{
	        ResourceBonusDetail detail = CastleModel.GetResourceBonusDetailById(param0, -1);
	      
	        AddParam(hash_param,"res_bonus", detail);
	     
	        RenderView(hash_param);
		}
		yield break;
    }


	 IEnumerator action__d_troop_list_item(Hashtable hash_param){

		Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.name);
		// int.Parse throws on a non-numeric name, unlike the TryParse used for production detail.
		int param0 = int.Parse(param_list[0]);
		Hashtable map = new Hashtable();
		map.Add("troop_id",param0);
		// m_cur_plugin points the callback at this controller's action_dismiss_callback, so
		// closing the detail refreshes the troop tab here.
		map.Add("dismiss_callback", MsgHelper.Action(m_cur_plugin , "action_dismiss_callback"));
		MsgManager.Broadcast(MsgHelper.Action("TroopDetail","action_open") , map);
		yield break;
    }


     IEnumerator action__d_fort_list_item(Hashtable hash_param){

		Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.name);
		int param0 = int.Parse(param_list[0]);
		Hashtable map = new Hashtable();
		map.Add("troop_id",param0);
		map.Add("dismiss_callback", MsgHelper.Action(m_cur_plugin , "action_dismiss_callback"));
		// Fort items open CitywallTroopDetail, while troop and defend-troop items open TroopDetail
		// with the same troop_id key.
		MsgManager.Broadcast(MsgHelper.Action("CitywallTroopDetail","action_open") , map);
		yield break;
    }



	IEnumerator action__d_defend_troops_list_item(Hashtable hash_param){

		Transform button = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(button.name);
		int param0 = int.Parse(param_list[0]);
		Hashtable map = new Hashtable();
		map.Add("troop_id",param0);
		map.Add("dismiss_callback", MsgHelper.Action(m_cur_plugin , "action_dismiss_callback"));
		MsgManager.Broadcast(MsgHelper.Action("TroopDetail","action_open") , map);
		yield break;

	}


	IEnumerator action_dismiss_callback(Hashtable hash_param){
		Hashtable map = new Hashtable();
		// Sends re_pos false so the troop tab renders with that flag instead of its default true.
		map.Add("re_pos",false);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin , "action_overview_troops_item"), map);


		yield break;
	}


	IEnumerator action_edit_name_btn(Hashtable hash_param){


		Hashtable map = new Hashtable();
		// The callback action is the one Init subscribed, so saving a new name triggers
		// action_refresh_city_name.
		map.Add("callback", MsgHelper.Action("refresh","city_name_change"));
		Hashtable param = new Hashtable();
		map.Add("callback_param", param);
		map.Add("status", 1);
		MsgManager.Broadcast(MsgHelper.Action("EditName","action_open") , map);

		yield break;
	}



	IEnumerator action_refresh_city_name(Hashtable hash_param){
	
		ClearParam(hash_param);
		RenderView(hash_param);
		yield break;
	}


	IEnumerator action_overview_city_item(Hashtable hash_param){
		
		yield break;
    }


    IEnumerator action_overview_troops_item(Hashtable hash_param){
		ClearParam(hash_param);
		long troops_num = CastleModel.GetTotalTroopNum();
		List<TroopBrief> brief_list = CastleModel.GetToopList();


		long fort_num = CastleModel.GetTotalFortNum();
		List<CityWallBrief> fort_brief_list = CastleModel.GetFortList();
		// re_pos defaults to true when the caller sends none, as on a direct tab press; the
		// dismiss callback sends false.
		bool re_pos=true;
		if(hash_param.ContainsKey("re_pos"))
		{
			re_pos = (bool)hash_param["re_pos"];
		}



		AddParam(hash_param, "re_pos", re_pos);
		AddParam(hash_param, "total_troops_num", troops_num);
		AddParam(hash_param, "total_troop_brief_list", brief_list);


		AddParam(hash_param, "total_fort_num", fort_num);
		AddParam(hash_param, "total_fort_brief_list", fort_brief_list);


        RenderView(hash_param);

		yield break;
    }

	IEnumerator action_overview_building_item(Hashtable map){
		
		// Key prefixes differ from type names: dragon keys hold special-type buildings, special
		// keys defense-type, economic keys outside-type and civil keys livable-type; each group
		// gets a list, a current count and a maximum.
		AddParam(map,"dragon_list",BuildingModel.GetBuildingAboutList((int)BuildingConstants.type.special,true));
		AddParam(map, "dragon_cur_num", BuildingModel.GetCurBuildingNum((int)BuildingConstants.type.special,true));
		AddParam(map, "dragon_max_num", BuildingModel.GetMaxBuildingNum((int)BuildingConstants.type.special));

		AddParam(map,"special_list",BuildingModel.GetBuildingAboutList((int)BuildingConstants.type.defense,true));
		AddParam(map, "special_cur_num", BuildingModel.GetCurBuildingNum((int)BuildingConstants.type.defense,true));
		AddParam(map, "special_max_num", BuildingModel.GetMaxBuildingNum((int)BuildingConstants.type.defense));
		
		AddParam(map,"economic_list",BuildingModel.GetBuildingAboutList((int)BuildingConstants.type.outside,true));
		AddParam(map, "economic_cur_num", BuildingModel.GetCurBuildingNum((int)BuildingConstants.type.outside,true));
		AddParam(map, "economic_max_num", BuildingModel.GetMaxBuildingNum((int)BuildingConstants.type.outside));
		
		AddParam(map,"civil_list",BuildingModel.GetBuildingAboutList((int)BuildingConstants.type.livable,true));
		AddParam(map, "civil_cur_num", BuildingModel.GetCurBuildingNum((int)BuildingConstants.type.livable,true));
		AddParam(map, "civil_max_num", BuildingModel.GetMaxBuildingNum((int)BuildingConstants.type.livable));
		
		RenderView(map);
		yield break;

	}
	
	IEnumerator action_overview_list_item(Hashtable map){
		yield break;
	}

	IEnumerator action_castle_detail_page_back_btn (Hashtable hash_param){
		MsgManager.Broadcast(MsgHelper.Action("Castle","action_close"),new Hashtable());
		yield break;
	}

	IEnumerator action_building_list_back_btn (Hashtable hash_param){
		// The current parameters are rendered before the overview is rebuilt through the
		// broadcast.
		RenderView(hash_param);
		Hashtable map = new Hashtable();
		map.Add("re_position",false);
		MsgManager.Broadcast(MsgHelper.Action("Castle","action_overview_group_btn"),map);
		yield break;
	}




	IEnumerator action_troops_page_back_btn (Hashtable hash_param){
		Hashtable map = new Hashtable();
		map.Add("re_position",false);
		MsgManager.Broadcast(MsgHelper.Action("Castle","action_overview_group_btn"),map);
		yield break;
	}


	IEnumerator action_production_page_back_btn (Hashtable hash_param){
		Hashtable map = new Hashtable();
		map.Add("re_position",false);
		MsgManager.Broadcast(MsgHelper.Action("Castle","action_overview_group_btn"),map);
		yield break;
	}	


	IEnumerator action_go_btn(Hashtable hash_param){
		Transform button = (Transform)hash_param["button"];
		// The city id sits in the parent's name, not the button's, and is parsed as a long before
		// CityModel.IdToCoord turns it into a coordinate.
		List<string> param_list = Util.GetParamList(button.parent.name);
		long param0 = 0;
		if(!long.TryParse(param_list[0],out param0)){
			Debug.LogError("param error");
		}
		else
		{
			Coord coord = CityModel.IdToCoord(param0);
			SwitchToWorldMap(coord);
		}
		yield break;
	}



	void GetOverviewList(Hashtable hash_param)
	{
		List<TroopBrief> defend_list = CastleModel.GetDefendTroopList();
		int cur_defend_num = 0;
		// Adds up m_own over the defend troops; for entries owning 30 and 20 the current defend
		// number is 50, and an empty list gives 0.
		for (int i = 0; i < defend_list.Count; i++)
		{
			cur_defend_num += defend_list[i].m_own;

		}
		CastleListBrief castle_list_brief ;
		castle_list_brief = new CastleListBrief();
		castle_list_brief.troops_num = CastleModel.GetTotalTroopNum();
		castle_list_brief.fort_num = CastleModel.GetTotalFortNum();
		// The maximum comes from CastleModel.GetDefendTroopNum, separate from the summed current
		// value.
		castle_list_brief.max_defend_num = CastleModel.GetDefendTroopNum();
		castle_list_brief.cur_defend_num = cur_defend_num;
		castle_list_brief.resource_list_brief =CastleModel.GetResourceBrief();

		// Inside slots count livable-type buildings, outside slots outside-type, and special slots
		// defense-type.
		castle_list_brief.cur_can_building_inside = BuildingModel.GetCurBuildingNum((int)BuildingConstants.type.livable,true);
		castle_list_brief.max_can_building_inside = BuildingModel.GetMaxBuildingNum((int)BuildingConstants.type.livable);

		castle_list_brief.cur_can_building_outside = BuildingModel.GetCurBuildingNum((int)BuildingConstants.type.outside,true);
		castle_list_brief.max_can_building_outside = BuildingModel.GetMaxBuildingNum((int)BuildingConstants.type.outside);

		castle_list_brief.cur_can_building_special = BuildingModel.GetCurBuildingNum((int)BuildingConstants.type.defense,true);
		castle_list_brief.max_can_building_special = BuildingModel.GetMaxBuildingNum((int)BuildingConstants.type.defense);

		// The unlocked count comes from the user's base data; its limit is the total
		// UNLOCK_BLOCK_LIMIT buff.
		castle_list_brief.cur_can_unlock_space = UserData.GetBaseBasic().m_unlock_block;
		castle_list_brief.max_can_unlock_space =BuffModel.GetTotalBuff((int)BUFF_TYPE.UNLOCK_BLOCK_LIMIT,true);
		
		AddParam(hash_param, "castle_list_brief", castle_list_brief);
		
	}	


	public IEnumerator action_common_pos(Hashtable hash_param){
		
		// common_pos must be a string; the cast throws otherwise, and Util.StringToCrood parses
		// it.
		string pos = (string)hash_param["common_pos"];
		Coord coord;
		coord = new Coord();
		coord = Util.StringToCrood(pos);
		SwitchToWorldMap(coord);
		
		yield break;
		
	}
	IEnumerator action_position_desc(Hashtable hash_param){
		Transform button = (Transform)hash_param["button"];
		// The coordinate text is read from the UILabel on the pressed button itself.
		string pos = button.GetComponent<UILabel>().text;
		Coord coord;
		coord = new Coord();
		coord = Util.StringToCrood(pos);
		SwitchToWorldMap(coord);
		yield break;
	}

	void SwitchToWorldMap(Coord coord){
		
		// Only the x and y of the coordinate are passed, with fixed flags true, false, false.
		MdUtil.SwitchToWorldMap(coord.m_x, coord.m_y ,true, false, false);

	}
}
