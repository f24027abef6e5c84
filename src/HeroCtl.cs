/*
 * Drives the hero window: each action_* coroutine, reached by a MsgManager broadcast or a button
 * click, reads dragon detail, equipment, plan, skin and skill data from the model classes, keeps
 * it in fields and hands it to RenderView through the param table, or broadcasts to open another
 * window. Init must register its listeners before name, icon, experience, equipment, player, skin
 * and resource changes can reach the refresh actions. action_open runs first and sets the mode,
 * the hero shown (possibly another player's) and m_cur_plan_id, which decides whether later skill
 * actions read base data or plan data. action_hero_page renders only from the cached fields and
 * loads m_item, so paths that broadcast it reload those fields first, and the revive actions rely
 * on it having run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroCtl : WindowBaseCtl
{
    /// <summary>
    /// View mode taken from the "status" param on open, 0 when absent; only mode 0 reloads the hero
    /// detail, and action_hero_skill_tree_page sets it to 3.
    /// </summary>
    private int m_status;

	/// <summary>
	/// Plan whose skills are shown; 0 makes the skill actions read HeroSkillModel, and any other
	/// value makes them read that plan's data from CombatModeModel.
	/// </summary>
	private int m_cur_plan_id;
	/// <summary>
	/// Set only when a status 3 open carries a plan_id; the skill tree back button then closes this
	/// window instead of returning to the hero page.
	/// </summary>
	private bool m_tree_window_close;
	/// <summary>
	/// Loaded with item 1024 by action_hero_page; both revive actions read it, so it is null until
	/// the hero page has been shown once.
	/// </summary>
	private Item m_item;
	
	/// <summary>
	/// Starts as an empty DragonDetail so the plan id read in action_open and the user id checks
	/// have an object to read before any detail is loaded.
	/// </summary>
	private DragonDetail m_dragon_detail = new DragonDetail();
    private List<DragonEquip> m_dragon_equip_list = new List<DragonEquip>();
	private DragonPlanDetail m_dragon_plan_detail = new DragonPlanDetail();
	private DragonSkin m_dragon_skin = new DragonSkin();

    /// <summary>
    /// Chosen automatically when the skill tree opens and changed by the tab actions;
    /// action__d_tech_item and action_reset_skill_btn pass it on as skill_type.
    /// </summary>
    private int m_skill_tree_tab = 2; //1:怪物技能 2:英雄技能
	/// <summary>
	/// -1 means no switch is pending; action__d_plan_list_item stores the clicked plan here before
	/// confirmation, and action_confirm_switch_hero_plan does nothing while it is -1. It is not
	/// reset after a switch.
	/// </summary>
	private int m_switch_plan_id = -1;
	
	/// <summary>
	/// Static registration mapping refresh, system, data and resource messages to the matching Hero
	/// actions; without it those changes never reach this window.
	/// </summary>
	public static void Init ()
	{
		MsgManager.AddListener (MsgHelper.Action ("refresh", "hero_name_changed"), MsgHelper.Action ("Hero", "action_refresh_hero_name"), false);
		MsgManager.AddListener (MsgHelper.Action ("refresh", "hero_icon_changed"), MsgHelper.Action ("Hero", "action_refresh_hero_icon"), false);
		MsgManager.AddListener (MsgHelper.Action ("refresh", "action_hero_exp_update"), MsgHelper.Action ("Hero", "action_refresh_exp_progress"), false);
		
		MsgManager.AddListener (MsgHelper.Action ("system", "equipment_pacakge_changed"), MsgHelper.Action ("Hero", "action_refresh_hero_equips"), false);
		MsgManager.AddListener (MsgHelper.Action ("data", "action_svr_player_update"), MsgHelper.Action ("Hero", "action_refresh_hero_status"), false);

		MsgManager.AddListener(MsgHelper.Action ("data", "action_svr_dragon_image_update"), MsgHelper.Action ("Hero", "action_refresh_dragon_skin"), false);
		
		// This key is Const.ASY_REQ_PREFIX joined to the Resource refresh action, so it differs
		// from the plain action strings used by the other listeners.
		MsgManager.AddListener (Const.ASY_REQ_PREFIX + MsgHelper.Action ("Resource", "action_refresh"), MsgHelper.Action ("Hero", "action_refresh_ransom_status"), false);

	}

	/// <summary>
	/// Runs the base open, makes the object active, then resets the mode flags and loads data by
	/// status: 0 reloads the hero detail, its equipment and the plan detail; 1 to 3 only pass
	/// positional values through; 3 with a plan_id also fixes the plan shown. The skin is reloaded
	/// in every mode before rendering.
	/// </summary>
	public override IEnumerator action_open (Hashtable hash_param)
	{
		
		yield return StartCoroutine(base.action_open(hash_param));
		
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // These defaults give the hero page mode and a skill tree back button that returns to the
        // hero page when the caller sets neither.
        m_status = 0;
		m_tree_window_close = false;

		// This takes the plan id from the detail held since the last open. For status 0, the
		// branch below takes it again from the freshly loaded detail.
		m_cur_plan_id = m_dragon_detail.m_plan_id;

		if (hash_param.ContainsKey ("status")) {
			m_status = (int)hash_param["status"];
		}
		
		if (m_status == 0) {
            // Passing hero_detail shows another player's hero; the equipment and status guards
            // later compare its m_user_id with the current user.
            if (hash_param.ContainsKey("hero_detail"))
            {
                m_dragon_detail = (DragonDetail)hash_param["hero_detail"];
            }
            else
            {
                m_dragon_detail = DragonModel.GetSelfDragonDetail();
            }

            m_dragon_equip_list = DragonModel.GetDragonEquipList(m_dragon_detail);
            m_cur_plan_id = m_dragon_detail.m_plan_id;

			m_dragon_plan_detail = CombatModeModel.GetDragonPlanDetail();
			
		} else if (m_status == 1) {

			if(hash_param.ContainsKey("pos"))
			{
				int pos = (int)hash_param["pos"];

				AddParam(hash_param, "pos", pos);
			}
			
		} else if (m_status == 2) {

			if(hash_param.ContainsKey("re_pos"))
			{
				bool re_pos = (bool)hash_param["re_pos"];
				
				AddParam(hash_param, "re_pos", re_pos);
			}

			
		} else if (m_status == 3) {

			if (hash_param.ContainsKey ("re_pos")) {
				bool re_pos = (bool)hash_param ["re_pos"];
				
				AddParam (hash_param, "re_pos", re_pos);
			}

			// For example, opening with status 3 and plan_id 2 makes every skill action read plan
			// 2 through CombatModeModel and makes the back button close the whole window.
			if(hash_param.ContainsKey("plan_id"))
			{
				m_cur_plan_id = (int)hash_param["plan_id"];
				m_tree_window_close = true;
			}
			
		}

		// The final mode is written back in every case, including the default 0.
		AddParam (hash_param, "status", m_status);

		 m_dragon_skin = DragonSkinModel.GetCurrDragonSkin();

		RenderView (hash_param);
	}
	
	/// <summary>
	/// ClearParam runs before RenderView, so whatever it removes is not seen by the close render.
	/// </summary>
	public override IEnumerator action_close (Hashtable hash_param)
	{
		ClearParam(hash_param);

		RenderView (hash_param);
		yield break;
	}

    /// <summary>
    /// Leaves this window by clearing the table and switching to the main scene.
    /// </summary>
    IEnumerator action_back_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        MdUtil.SwitchToMainScene();
        yield break;
    }

	/// <summary>
	/// Builds the main hero page purely from cached fields, so callers that broadcast it with an
	/// empty table must refresh those fields first, as the back buttons, revive and plan switch do.
	/// It also loads item 1024 into m_item for the revive actions.
	/// </summary>
	IEnumerator action_hero_page (Hashtable hash_param)
	{
		AddParam (hash_param, "hero_detail", m_dragon_detail);
		AddParam (hash_param, "hero_equip_list", m_dragon_equip_list);
		AddParam (hash_param, "hero_plan_detail", m_dragon_plan_detail);
		AddParam (hash_param, "curr_skin", m_dragon_skin);
		m_item = ItemModel.GetItemById(1024);
		AddParam(hash_param, "item", m_item);//外观复活道具
		
		RenderView (hash_param);
		
		yield break;

	}

    IEnumerator action_iap_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("IapPromote", "action_open"), null);
        yield break;

    }

	/// <summary>
	/// Only the player's own hero may change equipment; for another player's hero this returns
	/// without rendering.
	/// </summary>
	IEnumerator action_hero_select_equipment_page (Hashtable hash_param)
	{
		if(m_dragon_detail.m_user_id != UserData.GetUserId())
		{
			yield break;
		}
		
		RenderView (hash_param);

		yield break;
	}

	/// <summary>
	/// Handles a click on an equipment slot. The slot is 1-based: pos 3 reads
	/// m_dragon_equip_list[2]. Checks run in order: an empty list, hero status 2 (error 10204) or 3
	/// to 5 (error 10203), then no building with function 8 above level 0 (error 10145); only after
	/// all pass is the slot's own status read.
	/// </summary>
	IEnumerator action__d_equipment_item (Hashtable hash_param)
	{
		int pos = 0;

		if(hash_param.ContainsKey("pos"))
		{
			pos = (int)hash_param["pos"];
		}
		else
		{
			Transform clicked_button = (Transform)hash_param ["button"];
			// The first entry from Util.GetParamList must be an integer string, or int.Parse
			// throws a FormatException.
			pos = int.Parse (Util.GetParamList (clicked_button.transform.name) [0]);
		}

		if (m_dragon_equip_list.Count == 0) {
			yield break;
		}

		if (m_dragon_detail.m_status == 4 || m_dragon_detail.m_status == 5 || m_dragon_detail.m_status == 2 || m_dragon_detail.m_status == 3){
			if(m_dragon_detail.m_status == 2)
			{
				SetErrorWindow (DocmData.GetErrorDesc (10204));
			}
			else
			{
				SetErrorWindow (DocmData.GetErrorDesc (10203));
			}
			
			yield break;
		}

		if(BuildingModel.GetMaxLevelByFunction(8) <= 0)
		{
			SetErrorWindow (DocmData.GetErrorDesc (10145));
			yield break;
		}
		
		// pos must lie between 1 and the list count; 0 or a larger value throws
		// ArgumentOutOfRangeException.
		DragonEquip de = m_dragon_equip_list [pos - 1];
		
		// Slot status 2 shows a prompt whose OK button reopens this plugin; 0 and 1 look up
		// package equipment for this position; any other status does nothing.
		switch (de.m_equip_pos.m_status) {
		case 2:

            Hashtable map = new Hashtable();
            map.Add("prompt_type", 1);
            map.Add("title", DocmData.GetLabel(49291));
            map.Add("content", DocmData.GetErrorDesc(10125));
            map.Add("center_btn_lb", DocmData.GetLabel(16));
            map.Add("ok_callback", MsgHelper.Action(m_cur_plugin, "action_open"));
            MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), map);

			break;
			
		case 0:
		case 1:
				List<SvrEquipment> equip_list = EquipmentModel.GetEquipPackageList (pos);
				// With nothing in the package for this position, a two-button prompt offers
				// action_ok_forge; otherwise the equipment picker opens with
				// action_refresh_hero_equips as its callback.
				if (equip_list.Count <= 0) {

					Hashtable map22 = new Hashtable ();
					map22.Add ("prompt_type", 3);
					map22.Add ("title", DocmData.GetLabel (49291));
					map22.Add ("content", DocmData.GetErrorDesc (10182));
					map22.Add ("left_btn_lb", DocmData.GetLabel (17));
					map22.Add ("right_btn_lb", DocmData.GetLabel (49293));
					map22.Add ("right_callback", MsgHelper.Action (m_cur_plugin, "action_ok_forge"));
					
					MsgManager.Broadcast (MsgHelper.Action ("PromptInfo", "action_open"), map22);

				} else {

					Hashtable map2 = new Hashtable ();
					map2.Add ("pos", pos);
					map2.Add ("callback", MsgHelper.Action (m_cur_plugin, "action_refresh_hero_equips"));
					
					MsgManager.Broadcast (MsgHelper.Action ("HeroSelectEquip", "action_open"), map2);

				}

			break;
		}
		
		yield break;
	}

	/// <summary>
	/// Opens quest guide type 147, then closes this window by broadcasting its own action_close.
	/// </summary>
	IEnumerator action_ok_forge (Hashtable hash_param)
	{
		Hashtable map = new Hashtable ();
		map.Add ("quest_guide_type", 147);
		MsgManager.Broadcast (MsgHelper.Action ("QuestGuide", "action_open"), map);

		MsgManager.Broadcast (MsgHelper.Action(m_cur_plugin, "action_close"), null);
		yield break;
	}

	/// <summary>
	/// Reloads the player's own detail, replacing any other player's detail loaded on open, and
	/// renders it with the experience item list fetched with false.
	/// </summary>
	IEnumerator action_hero_buy_experience_page (Hashtable hash_param)
	{
        List<Item> change_skin_product_item_list = DragonModel.GetDragonExpItemList(false);

        m_dragon_detail = DragonModel.GetSelfDragonDetail();

        if (hash_param.ContainsKey("re_pos"))
        {
            bool re_pos = (bool)hash_param["re_pos"];

            AddParam(hash_param, "re_pos", re_pos);
        }

        AddParam(hash_param, "item_list", change_skin_product_item_list);
        AddParam(hash_param, "hero_detail", m_dragon_detail);
		
		RenderView (hash_param);
		
		yield break;
	}

	/// <summary>
	/// Switches to mode 3 and fetches hero and monster skill briefs, base ones when m_cur_plan_id
	/// is 0, otherwise the plan's.
	/// </summary>
	IEnumerator action_hero_skill_tree_page (Hashtable hash_param)
	{
        List<HeroSkillBrief> dragon_skill_brief_list;
        List<HeroSkillBrief> monster_skill_brief_list;
        m_status = 3;

        if (m_cur_plan_id == 0)
        {
            dragon_skill_brief_list = HeroSkillModel.GetDragonSkillBriefList();
            monster_skill_brief_list = HeroSkillModel.GetMonsterSkillBriefList();
        }
        else
        {
            dragon_skill_brief_list = CombatModeModel.GetDragonSkillBriefListByPlanId(m_cur_plan_id);
            monster_skill_brief_list = CombatModeModel.GetMonsterSkillBriefListByPlanId(m_cur_plan_id);
        }
		
		

		ClearParam (hash_param);

        // An explicit tab_status wins; otherwise tab 2 is picked if the first hero brief has
        // remaining points, then tab 1 if the first monster brief does, else 2. Example: hero
        // remain 0 and monster remain 3 gives tab 1.
        if(hash_param.ContainsKey("tab_status"))
        {
            m_skill_tree_tab = (int)hash_param["tab_status"];
        }
        else
        {
            if (dragon_skill_brief_list.Count > 0 && dragon_skill_brief_list[0].m_remain_point > 0)
            {
                m_skill_tree_tab = 2;
            }
            else if (monster_skill_brief_list.Count > 0 && monster_skill_brief_list[0].m_remain_point > 0)
            {
                m_skill_tree_tab = 1;
            }
            else
            {
                m_skill_tree_tab = 2;
            }
        }
		
		

		AddParam (hash_param, "tab_status", m_skill_tree_tab);

		// Remaining points come from the first brief only and are left out when the list is empty.
		if(dragon_skill_brief_list.Count > 0)
		{
			AddParam (hash_param, "skill_remain_point", dragon_skill_brief_list [0].m_remain_point);
		}

        if (hash_param.ContainsKey("re_pos"))
        {
            AddParam(hash_param, "re_pos", (bool)hash_param["re_pos"]);
        }
		
		if(monster_skill_brief_list.Count > 0)
		{
            AddParam(hash_param, "monster_remain_point", monster_skill_brief_list[0].m_remain_point);
		}

		

		RenderView (hash_param);
		
		yield break;

	}

	/// <summary>
	/// Shows the hero tab: sets m_skill_tree_tab to 2 so later skill clicks and resets use hero
	/// skills, and passes the briefs for m_cur_plan_id as hero_skill_brief.
	/// </summary>
	IEnumerator action_skill_tab_btn (Hashtable hash_param)
	{
		List<HeroSkillBrief> dragon_skill_brief_list;
		
		if (m_cur_plan_id == 0)
		{
			dragon_skill_brief_list = HeroSkillModel.GetDragonSkillBriefList();
		}
		else
		{
			dragon_skill_brief_list = CombatModeModel.GetDragonSkillBriefListByPlanId(m_cur_plan_id);
		}
		m_skill_tree_tab = 2;

        if (hash_param.ContainsKey("re_pos"))
        {
            bool re_pos = (bool)hash_param["re_pos"];

            AddParam(hash_param, "re_pos", re_pos);
        }

		AddParam (hash_param, "hero_skill_brief", dragon_skill_brief_list);
        
		RenderView (hash_param);
		
		yield break;
	}

	/// <summary>
	/// Mirrors action_skill_tab_btn with tab 1 and monster briefs, under the same hero_skill_brief
	/// key.
	/// </summary>
	IEnumerator action_monster_skill_tab_btn (Hashtable hash_param)
	{
		List<HeroSkillBrief> monster_skill_brief_list;
		
		if (m_cur_plan_id == 0)
		{
			monster_skill_brief_list = HeroSkillModel.GetMonsterSkillBriefList();
		}
		else
		{
			monster_skill_brief_list = CombatModeModel.GetMonsterSkillBriefListByPlanId(m_cur_plan_id);
		}
		m_skill_tree_tab = 1;

        if (hash_param.ContainsKey("re_pos"))
        {
            bool re_pos = (bool)hash_param["re_pos"];

            AddParam(hash_param, "re_pos", re_pos);
        }

		AddParam (hash_param, "hero_skill_brief", monster_skill_brief_list);

		RenderView (hash_param);
		
		yield break;
	}

	IEnumerator action_skill_point_btn (Hashtable hash_param)
	{
		MsgManager.Broadcast (MsgHelper.Action ("DragonSkill", "action_open"), null);
		
		yield break;
	}

	/// <summary>
	/// Opens the skill add window for the clicked skill, whose id comes from the button name. Tab 2
	/// reads a hero skill and any other tab a monster skill, each from the base model when
	/// m_cur_plan_id is 0 and from the plan otherwise; tab and plan id are sent with the detail.
	/// </summary>
	IEnumerator action__d_tech_item (Hashtable hash_param)
	{
		Transform clicked_button = (Transform)hash_param ["button"];
		int skill_id = int.Parse (Util.GetParamList (clicked_button.transform.name) [0]);

		HeroSkillDetail brief;
		brief = new HeroSkillDetail ();
		if (m_skill_tree_tab == 2)
		{
			
			if(m_cur_plan_id == 0)
			{
				brief = HeroSkillModel.GetDragonSkillDetail(skill_id);
			}
			else
			{
				brief = CombatModeModel.GetPlanDragonSkillDetail(m_cur_plan_id, skill_id);
			}
		} 
		else 
		{
			if(m_cur_plan_id == 0)
			{
				brief = HeroSkillModel.GetMonsterSkillDetail(skill_id);
			}
			else
			{
				brief = CombatModeModel.GetPlanMonsterSkillDetail(m_cur_plan_id, skill_id);
			}
		}
		
		Hashtable map = new Hashtable ();
		map.Add ("skill_type", m_skill_tree_tab);
		map.Add ("skill_detail", brief);
		map.Add ("plan_id", m_cur_plan_id);
		
		MsgManager.Broadcast (MsgHelper.Action ("HeroSkillAdd", "action_open"), map);
		yield break;
	}

	/// <summary>
	/// Sends the current tab and plan id, so the reset window receives the same skill set the tree
	/// is showing.
	/// </summary>
	IEnumerator action_reset_skill_btn (Hashtable hash_param)
	{
		Hashtable map = new Hashtable ();
		map.Add ("skill_type", m_skill_tree_tab);
		map.Add ("plan_id", m_cur_plan_id);

		MsgManager.Broadcast (MsgHelper.Action ("HeroResetSkill", "action_open"), map);

		yield break;
	}

	/// <summary>
	/// When the window was opened straight into a plan's skill tree, back closes it. Otherwise it
	/// reloads the player's own detail, equipment and plan detail and broadcasts action_hero_page
	/// with an empty table; the page is built from those fields, so the reload must come before the
	/// broadcast.
	/// </summary>
	IEnumerator action_skill_tree_back_btn (Hashtable hash_param)
    {
        
        if (m_tree_window_close)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
            yield break;
        }
		Hashtable map = new Hashtable ();

		m_dragon_detail = DragonModel.GetSelfDragonDetail();
		m_dragon_equip_list = DragonModel.GetDragonEquipList (m_dragon_detail);
		m_dragon_plan_detail = CombatModeModel.GetDragonPlanDetail();

		AddParam (hash_param, "hero_detail", m_dragon_detail);

		MsgManager.Broadcast(MsgHelper.Action("Hero", "action_hero_page"), map);
		yield break;
	}

	/// <summary>
	/// Same return path as the skill tree back button, without reloading the plan detail.
	/// </summary>
	IEnumerator action_buy_exp_back_btn (Hashtable hash_param)
	{
		Hashtable map = new Hashtable ();

		m_dragon_detail = DragonModel.GetSelfDragonDetail();
		m_dragon_equip_list = DragonModel.GetDragonEquipList (m_dragon_detail);
		
		AddParam (hash_param, "hero_detail", m_dragon_detail);

		MsgManager.Broadcast (MsgHelper.Action ("Hero", "action_hero_page"), map);
		yield break;
	}

	/// <summary>
	/// Returns to the hero page without reloading, so the cached fields are shown as they are.
	/// </summary>
	IEnumerator action_select_equip_back_btn (Hashtable hash_param)
	{
		Hashtable map = new Hashtable ();

		MsgManager.Broadcast (MsgHelper.Action ("Hero", "action_hero_page"), map);
		yield break;
	}

	IEnumerator action_hero_buff_info_btn (Hashtable hash_param)
	{
		MsgManager.Broadcast (MsgHelper.Action ("HeroBuff", "action_open"), null);
		yield break;
	}

	/// <summary>
	/// Reads m_item, so action_hero_page must have run. When the item's price reaches
	/// DataUtil.GetConsumeRemind(), a consume reminder is shown with
	/// action_instant_revive_btn_callback as its callback; below it the callback is broadcast at
	/// once. Example: price 50 with threshold 50 asks first, price 49 goes straight through.
	/// </summary>
	public IEnumerator action_instant_revive_btn(Hashtable hash_param)
    {
        int item_id = m_item.m_id;

        if (ItemModel.GetItemNowPrice(item_id) >= DataUtil.GetConsumeRemind())
        {
			string call_back = MsgHelper.Action(m_cur_plugin, "action_instant_revive_btn_callback");
			string content = DocmData.GetLabel(16023);
			Hashtable map = new Hashtable();
			map.Add("item_id", item_id);

			MdUtil.ConsumeRemind(call_back, content , map, string.Empty, string.Empty, string.Empty);
			yield return false;
        }
        else
        {
			Hashtable map = new Hashtable ();
			map.Add("item_id", item_id);
			MsgManager.Broadcast (MsgHelper.Action(m_cur_plugin, "action_instant_revive_btn_callback"), map);
        }

		yield break;
		
	}

	/// <summary>
	/// Sends the revive request for m_item and waits; a nonzero error code ends here, otherwise the
	/// fields are reloaded before the hero page is broadcast with an empty table.
	/// </summary>
	public IEnumerator action_instant_revive_btn_callback(Hashtable hash_param)
	{
		MdNetParam mdnp = DragonModel.RequestReviveSelfDragon(m_item);
		yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));
		
		int err_code = NetProtocol.GetErrCode (mdnp, true);
		
		if (err_code != 0) {
			yield break;
		}

		refreshHeroStatus ();
		
		MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_hero_page"), new Hashtable ());

        yield break;
	}

    /// <summary>
    /// Opens the alliance store only for a player in an alliance; others get error 10139.
    /// </summary>
    public IEnumerator action_alliance_store_btn(Hashtable map)
    {
        bool has_join = AllianceModel.HasJoin();
        if (has_join)
        {
			MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_open"), new Hashtable());
        }
        else
        {
            Hashtable param = new Hashtable();

			param.Add("content", DocmData.GetErrorDesc(10139));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), param);
        }
        yield break;
    }
	
	public IEnumerator action_hero_btn(Hashtable has_param)
	{
		MsgManager.Broadcast (MsgHelper.Action ("HeroBuff", "action_open"), null);
		yield break;
	}

	private IEnumerator action_add_exp_btn (Hashtable hash_param)
	{
		MsgManager.Broadcast (MsgHelper.Action ("DragonAddExp", "action_open"), null);
		yield break;
	}
	
	/// <summary>
	/// Target of the equipment package listener and of the equipment picker's callback; reloads the
	/// player's own detail, equipment and plan detail and renders detail and list.
	/// </summary>
	IEnumerator action_refresh_hero_equips (Hashtable hash_param)
	{
		m_dragon_detail = DragonModel.GetSelfDragonDetail();
		m_dragon_equip_list = DragonModel.GetDragonEquipList (m_dragon_detail);
		m_dragon_plan_detail = CombatModeModel.GetDragonPlanDetail();
		
		AddParam (hash_param, "hero_detail", m_dragon_detail);
		AddParam (hash_param, "hero_equip_list", m_dragon_equip_list);
		
		RenderView (hash_param);
		
		yield break;
	}
	
	/// <summary>
	/// Handles experience updates; the equipment list is reloaded too, but only the detail goes
	/// into the table.
	/// </summary>
	IEnumerator action_refresh_exp_progress (Hashtable hash_param)
	{
		m_dragon_detail = DragonModel.GetSelfDragonDetail();
		m_dragon_equip_list = DragonModel.GetDragonEquipList (m_dragon_detail);
		
		AddParam (hash_param, "hero_detail", m_dragon_detail);
		
		RenderView (hash_param);
		
		yield break;
	}
	
	/// <summary>
	/// Reloads the fields and rebuilds the whole hero page by broadcast instead of rendering this
	/// table.
	/// </summary>
	IEnumerator action_refresh_skill_point (Hashtable hash_param)
	{
		Hashtable map = new Hashtable();

		m_dragon_detail = DragonModel.GetSelfDragonDetail();
		m_dragon_equip_list = DragonModel.GetDragonEquipList (m_dragon_detail);
		
		AddParam (hash_param, "hero_detail", m_dragon_detail);
		
		MsgManager.Broadcast (MsgHelper.Action ("Hero", "action_hero_page"), map);
		
		yield break;
	}

	IEnumerator action_refresh_hero_name (Hashtable hash_param)
	{
		m_dragon_detail = DragonModel.GetSelfDragonDetail();
		m_dragon_equip_list = DragonModel.GetDragonEquipList (m_dragon_detail);
		
		
		AddParam (hash_param, "hero_detail", m_dragon_detail);
		
		RenderView (hash_param);
		
		yield break;
	}

	/// <summary>
	/// When the cached detail belongs to another user it is kept and rendered; otherwise the fresh
	/// detail is rendered without being stored in m_dragon_detail.
	/// </summary>
	IEnumerator action_refresh_hero_icon (Hashtable hash_param)
	{
		DragonDetail dragon_detail = DragonModel.GetSelfDragonDetail();
        if(m_dragon_detail.m_user_id != dragon_detail.m_user_id) {
			AddParam (hash_param, "hero_detail", m_dragon_detail);	
		} else {
			AddParam (hash_param, "hero_detail", dragon_detail);
		}
		
		m_dragon_equip_list = DragonModel.GetDragonEquipList (m_dragon_detail);
		
		RenderView (hash_param);
		
		yield break;
	}

	/// <summary>
	/// Player updates are ignored while another player's hero is shown, so that view is not
	/// replaced by the player's own data.
	/// </summary>
	IEnumerator action_refresh_hero_status (Hashtable hash_param)
	{
        if (m_dragon_detail.m_user_id != UserData.GetUserId())
        {
            yield break;
        }

		refreshHeroStatus ();

		RenderView (hash_param);
		
		yield break;
	}

	IEnumerator action_refresh_dragon_skin (Hashtable hash_param)
	{
		m_dragon_skin = DragonSkinModel.GetCurrDragonSkin();

		RenderView (hash_param);

		yield break;
	}

    IEnumerator action_setting_btn(Hashtable hash_param) 
    {
        MsgManager.Broadcast (MsgHelper.Action ("PlayerInfo", "action_open"), null);
        yield return true;            
    }

    IEnumerator action_question_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("src_type", 44);

        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), map);
        yield break;
    }

    IEnumerator action_help_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("src_type", 11);

        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), map);
        yield break;
    }

    IEnumerator action_gem_btn(Hashtable hash_param)
    {
        MsgManager.Broadcast (MsgHelper.Action ("Iap", "action_open"), null);
        yield break;
        
    }

	/// <summary>
	/// Opens the Error window with the given content and a status that defaults to 0.
	/// </summary>
	private void SetErrorWindow(string content, int status = 0)
    {
        
        Hashtable map = new Hashtable();
        map.Add("status", status);
        map.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
    }

    /// <summary>
    /// The energy window receives action_hero_page as its call_back.
    /// </summary>
    public IEnumerator action_add_energy_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("call_back", MsgHelper.Action("Hero", "action_hero_page"));

        MsgManager.Broadcast(MsgHelper.Action("HeroAddEnergy", "action_open"), map);

        yield break;
    }

	/// <summary>
	/// Checks the player's own hero status, not the cached detail: 0 opens the skin window, 1 shows
	/// error 10272, 2 shows 10273, 3 to 5 show 10274, and any other value does nothing.
	/// </summary>
	public IEnumerator action_change_skin_btn(Hashtable hash_param)
	{
		int status = DragonModel.GetSelfDragonStatus();
		
		if(status == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action("DragonChangeSkin", "action_open"), null);

			yield break;
		}

		if(status == 1)
		{
			Hashtable map1 = new Hashtable ();
			map1.Add("status", 0);
			map1.Add("content", DocmData.GetErrorDesc(10272));
			MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), map1);

			yield break;

		}

		if(status == 2)
		{
			Hashtable map1 = new Hashtable ();
			map1.Add("status", 0);
			map1.Add("content", DocmData.GetErrorDesc(10273));
			MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), map1);

			yield break;
			
		}

		switch(status)
        {
			case 3:
			case 4:
			case 5:

				Hashtable map = new Hashtable ();
				map.Add("status", 0);
				map.Add("content", DocmData.GetErrorDesc(10274));
				MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), map);

				yield break;
        }

		yield break;
	}

    /// <summary>
    /// Only for cached status 1: converts m_target_pos_id to map coordinates, closes all windows
    /// and jumps there on server m_target_sid.
    /// </summary>
    public IEnumerator action_march_target_desc(Hashtable hash_param)
    {
        if (m_dragon_detail.m_status == 1)
        {
            int svr_id = UserData.GetServerId();
        
            Coord coord = CityModel.IdToCoord(m_dragon_detail.m_target_pos_id);
            
			MdUtil.CloseAllWindow(string.Empty);

			MdUtil.SwitchToWorldMap(m_dragon_detail.m_target_sid, coord.m_x, coord.m_y, false, false);

        }

        yield break;
    }

    /// <summary>
    /// For statuses 3 to 5 it jumps to the captor's position and server, taken from
    /// m_hero_captor_brief.
    /// </summary>
    public IEnumerator action_captured_by_position_desc(Hashtable hash_param)
    {
        if (m_dragon_detail.m_status == 3 ||
			m_dragon_detail.m_status == 4 ||
			m_dragon_detail.m_status == 5)
        {
            Coord coord = CityModel.IdToCoord(m_dragon_detail.m_hero_captor_brief.m_pos_id);

			MdUtil.CloseAllWindow(string.Empty);

			MdUtil.SwitchToWorldMap(m_dragon_detail.m_hero_captor_brief.m_sid, coord.m_x, coord.m_y, false, false);
        }

        yield break;
    }

    /// <summary>
    /// Statuses 4 and 5 render with this table; any other status shows prompt 10263.
    /// </summary>
    public IEnumerator action_pay_ransom_btn(Hashtable hash_param)
    {
		if (m_dragon_detail.m_status == 4 || m_dragon_detail.m_status == 5)  {
        	RenderView(hash_param);
        }else{
			Hashtable map = new Hashtable ();
			
			map.Add ("prompt_type", 1);
			map.Add ("content", DocmData.GetErrorDesc (10263));
			
			MsgManager.Broadcast (MsgHelper.Action ("PromptInfo", "action_open"), map);
        }

        yield break;

    }

    /// <summary>
    /// If the player holds any item with function 264 the potion list opens; otherwise the IAP from
    /// GameData.GetDragonSuicideIAP is loaded.
    /// </summary>
    public IEnumerator action_kill_dragon_btn(Hashtable hash_param)
    {
		List<Item> item_list = ItemModel.GetItemsByFunction(264);
		
		if (item_list.Count > 0) {
			MsgManager.Broadcast (MsgHelper.Action ("DragonSuicidePotionList", "action_open"), new Hashtable ());
		} else {
			UiUtil.LoadIAP (GameData.GetDragonSuicideIAP ());
		}

        yield break;

    }

    /// <summary>
    /// Opens the captor's player info; m_hero_captor_brief must be set, and m_uid is cast to int.
    /// </summary>
    public IEnumerator action_player_icon(Hashtable hash_param)
    {
		Hashtable map = new Hashtable ();
		map.Add ("player_id", (int)m_dragon_detail.m_hero_captor_brief.m_uid);
		MsgManager.Broadcast (MsgHelper.Action ("PlayerInfo", "action_open"), map);
        yield break;

    }

    /// <summary>
    /// This and the following ransom actions only call RenderView with the incoming table.
    /// </summary>
    public IEnumerator action_pay_btn(Hashtable hash_param)
    {
        RenderView(hash_param);

        yield break;

    }

	public IEnumerator action_ransom_help_btn(Hashtable hash_param)
	{
		Hashtable map = new Hashtable();
		map.Add("src_type", 70);
		
		MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), map);
		yield break;
	}
	
	public IEnumerator action_ransom_back_btn(Hashtable hash_param)
	{
		RenderView(hash_param);
		
		yield break;
		
	}

    public IEnumerator action_pay_ransom_callback(Hashtable hash_param)
    {
        RenderView(hash_param);
        
        yield break;
        
    }

    public IEnumerator action_gold_own_btn(Hashtable hash_param)
    {
        RenderView(hash_param);
        
        yield break;
        
    }

    public IEnumerator action_ok_add_resource(Hashtable hash_param)
    {
        RenderView(hash_param);
        
        yield break;
        
    }

    /// <summary>
    /// Reached through the Resource refresh listener registered in Init.
    /// </summary>
    public IEnumerator action_refresh_ransom_status(Hashtable hash_param)
    {
        RenderView(hash_param);

        yield break;

    }

	/// <summary>
	/// Same request path as action_instant_revive_btn_callback, without the price check.
	/// </summary>
	public IEnumerator action_revive_btn(Hashtable hash_param)
	{
		MdNetParam mdnp = DragonModel.RequestReviveSelfDragon(m_item);
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

		int err_code = NetProtocol.GetErrCode(mdnp, true);
		
		if (err_code != 0)
		{
			yield break;
		}

		refreshHeroStatus();

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_hero_page"), new Hashtable ());

		yield break;
		
	}

	/// <summary>
	/// Reloads the plan detail, then the player's own detail, then the equipment built from that
	/// detail, which must come after it. Calling it replaces any other player's detail loaded on
	/// open.
	/// </summary>
	void refreshHeroStatus()
	{
		m_dragon_plan_detail = CombatModeModel.GetDragonPlanDetail();

		m_dragon_detail = DragonModel.GetSelfDragonDetail();

		m_dragon_equip_list = DragonModel.GetDragonEquipList (m_dragon_detail);
	}

	/// <summary>
	/// Display and hide play the same sound and render; what differs comes only from the table
	/// passed in.
	/// </summary>
	public IEnumerator action_display_equip_btn(Hashtable has_param)
	{
		MusicManager.Play (Enum_Music.dragon_equip_dakai.ToString ());
		
		RenderView (has_param);
		
		yield break;
	}

	public IEnumerator action_hide_equip_btn(Hashtable has_param)
	{
		MusicManager.Play (Enum_Music.dragon_equip_dakai.ToString ());
		
		RenderView (has_param);
		
		yield break;
	}

	IEnumerator action_list_expand_bottom_btn(Hashtable hash_param)
	{
		
		RenderView (hash_param);
		
		yield break;
	}

	/// <summary>
	/// Unlike the expand action, adds re_pos true before rendering.
	/// </summary>
	IEnumerator action_list_collapse_bottom_btn(Hashtable hash_param)
	{
		AddParam(hash_param, "re_pos", true);
		RenderView (hash_param);
		
		yield break;
	}

	IEnumerator action_list_head_btn(Hashtable hash_param)
	{
		

		MsgManager.Broadcast (MsgHelper.Action ("CombatMode", "action_open"), null);

		
		yield break;
	}

	/// <summary>
	/// Handles a click on a plan. Clicking the current plan does nothing. An id up to the number of
	/// plan briefs is stored in m_switch_plan_id; if the plan has useful soul equipment, an Error
	/// window asks first and its left button confirms, otherwise the switch is confirmed at once.
	/// Example: with 3 briefs, id 3 proceeds and id 4 gets the prompt.
	/// </summary>
	IEnumerator action__d_plan_list_item(Hashtable hash_param)
	{
		
		Transform clicked_button = (Transform)hash_param ["button"];
		int plan_id = int.Parse (Util.GetParamList (clicked_button.transform.name) [0]);

		if (plan_id == m_dragon_plan_detail.m_cur_plan_id)
		{
			yield break;
		}

		if (plan_id <= m_dragon_plan_detail.m_plan_brief_list.Count)
		{
			m_switch_plan_id = plan_id;

			if ( CombatModeModel.IsPlanHasUsefulSoulEquip(plan_id) )
			{
				Hashtable map = new Hashtable();
				map.Add("status", 0);
				map.Add("title", DocmData.GetLabel(47307));
				map.Add("content", DocmData.GetLabel(47308));
				map.Add("button_num", 2);
				map.Add("left_btn_lb", DocmData.GetLabel(47310));
				map.Add("right_btn_lb", DocmData.GetLabel(47309));

				map.Add("left_callback", MsgHelper.Action(m_cur_plugin, "action_confirm_switch_hero_plan"));

				MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
			}
			else
			{
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_confirm_switch_hero_plan"), null);
			}

			
		}
		else
		{
			Hashtable map = new Hashtable();
			map.Add("prompt_type", 1);
			map.Add("title", DocmData.GetLabel(47305));
			map.Add("content", DocmData.GetLabel(47306));
			map.Add("center_btn_lb", DocmData.GetLabel(16));
			MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), map);
		}
		
		yield break;
	}

	/// <summary>
	/// Requests the plan change and waits; only with error code 0 does it set m_cur_plan_id so
	/// skill views read the new plan, reload the fields and broadcast the hero page.
	/// </summary>
	IEnumerator action_confirm_switch_hero_plan(Hashtable hash_param)
	{
		if (m_switch_plan_id != -1)
		{
			MdNetParam mdnp = CombatModeModel.RequestChangeDragonPlan(m_switch_plan_id);
			yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
			
			int err_code = NetProtocol.GetErrCode(mdnp, true);
			
			if (err_code != 0)
			{
				yield break;
			}
			
			m_cur_plan_id = m_switch_plan_id;
			
			refreshHeroStatus();
			
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_hero_page"), new Hashtable());
		}
		
		yield break;
	}
	
     
}
