/*
 * Drives a resource building's panel. On open it gathers the building's production brief, a
 * resource name and help info into the map and renders them. A city list update later triggers
 * action_refresh_data, which renders a new brief. action_init must run first, because it registers
 * the listener for those updates.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;

public class ResourceBuildCtl : BuildingBaseCtl
{
	private ResourceBuildingBrief resource_build_brief;

	public override IEnumerator action_init(Hashtable map)
	{
		yield return base.StartCoroutine(base.action_init(map));
		// Each city list update is routed to action_refresh_data on the ResourceBuild plugin, once
		// base initialization has finished.
		MsgManager.AddListener("data:action_svr_city_list_update", MsgHelper.Action("ResourceBuild", "action_refresh_data"), false);
	}

	public override IEnumerator action_open(Hashtable map)
	{
		yield return base.StartCoroutine(base.action_open(map));
		BuildingAttribute ba = BuildingModel.GetBuildingAttribute(this.m_building_detail.m_id);
		this.resource_build_brief = ResourceBuildingModel.GetResourceBuildingBrief(ba.m_function_type, this.m_building_detail.m_level);
		string resource_name = string.Empty;
		DocmBaseData.Resource docm_resource = default(DocmBaseData.Resource);
		int record = 0;
		// Function types 15 to 18 map to record ids 1 to 4. Any other type leaves record at 0, so
		// the lookup below runs with id 0.
		switch (this.m_building_detail.m_function_type)
		{
		case 15:
			record = 1;
			break;
		case 16:
			record = 2;
			break;
		case 17:
			record = 3;
			break;
		case 18:
			record = 4;
			break;
		}
		// When no record is found, the id itself becomes the name. For example, type 16 with no
		// record gives the name "2".
		if (!DocmData.TryGetResourceById(record, ref docm_resource))
		{
			docm_resource.name = record.ToString();
		}
		resource_name = docm_resource.name;
		// The view's open step casts help_info, resource_name, resource_build_brief and
		// function_type out of this map, so all four must be added after clearing.
		this.ClearParam(map);
		this.AddParam(map, "resource_name", resource_name);
		this.AddParam(map, "function_type", this.m_building_detail.m_function_type);
		this.AddParam(map, "resource_build_brief", this.resource_build_brief);
		LevelHelpInfo help_info = HelpModel.GetHelpInfo(0x3E8, this.m_building_detail.m_id, this.m_building_detail.m_level, string.Empty);
		this.AddParam(map, "help_info", help_info);
		this.RenderView(map);
		yield break;
	}

	public override IEnumerator action_close(Hashtable map)
	{
		yield return base.StartCoroutine(base.action_close(map));
		this.ClearParam(map);
		this.RenderView(map);
		yield return false;
	}

	public IEnumerator action_refresh_data(Hashtable hash_param)
	{
		// The building detail is updated before its attribute and level are read, so a level
		// change shows in the new brief.
		BuildingDetail building_detail = BuildingModel.UpdateBuildingDetail(this.m_building_detail);
		BuildingAttribute ba = BuildingModel.GetBuildingAttribute(building_detail.m_id);
		this.resource_build_brief = ResourceBuildingModel.GetResourceBuildingBrief(ba.m_function_type, building_detail.m_level);
		// Only resource_build_brief is added here, without clearing the map first.
		this.AddParam(hash_param, "resource_build_brief", this.resource_build_brief);
		this.RenderView(hash_param);
		yield break;
	}

	public IEnumerator action_back_btn(Hashtable map)
	{
		this.ClearParam(map);
		yield return MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), null);
		yield break;
	}

	public IEnumerator action_upkeep_btn(Hashtable map)
	{
		Hashtable param = new Hashtable();
		param.Add("type", UPKEEP_ENTRY_TYPE.FARM);
		yield return MsgManager.Broadcast(MsgHelper.Action("UpkeepInfo", "action_open"), param);
		yield break;
	}
}
