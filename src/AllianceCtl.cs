/*
 * Drives the alliance window: each action_ coroutine handles a button or bus message, reads its
 * arguments from a Hashtable, may call the server through NetProtocol, and hands results to the
 * view with AddParam and RenderView. action_init subscribes the gift callbacks and data-update
 * listeners, and action_open then renders twice, first from cached model data and again after
 * fetching alliance info. Three fields shape behaviour across calls: m_page_status guards re-entry
 * into action_open, m_status changes how the help page's buttons end, and m_cur_btn_type decides
 * whether the gift refresh handlers act. The apply page keeps its own selection in
 * m_select_member_id_list, m_is_all_select and amd_list, reset on each reload of that page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window controller whose actions are reached by name through MsgManager; RenderView, AddParam,
/// ClearParam, PreRenderView and m_cur_plugin are not declared here and come from WindowBaseCtl.
/// </summary>
public class AllianceCtl : WindowBaseCtl
{    
	/// <summary>
	/// Name this window is registered under (GamePlugin).
	/// </summary>
	public const string plugin_name = "Alliance";

	//两页面状态，主页面0，成员管理页面1
	private int m_status;
	//隐藏与显示的状态，显示2,隐藏0
	private int m_page_status;
	//申请加入成员
	private List<int> m_select_member_id_list = new List<int>();
	/// <summary>
	/// Set to ALLIANCE_GIFT only by action_gift_btn and back to NONE by every action_open. Both
	/// gift refresh handlers return at once unless it is ALLIANCE_GIFT, and it is passed along with
	/// each single-item gift request to NetParamCtlModel.AsyncRequest.
	/// </summary>
	private BUTTON_TYPE m_cur_btn_type = BUTTON_TYPE.NONE;
	/// <summary>
	/// Select-all flag of the apply page: flipped by action_all_click_under_btn, recomputed by each
	/// applicant toggle, and set back to false every time action_alliance_request_btn reloads the
	/// list.
	/// </summary>
	private bool m_is_all_select = false;

	private EventDetail m_mission_detail = new EventDetail();

	/// <summary>
	/// Applicant list from the last load in action_alliance_request_btn; select-all copies every
	/// m_user_id from it and the item toggle compares its count with the selection. It stays empty
	/// until that page has loaded once.
	/// </summary>
	List<PlayerBrief> amd_list = new List<PlayerBrief>();
	#region Init & Open & Close
    /// <summary>
    /// Base initialisation is awaited first, then the listeners are added. Three of the four
    /// ASY_REQ_PREFIX keys are the same action names this class passes as callbacks to
    /// NetParamCtlModel.AsyncRequest; the fourth is action_reset_btn.
    /// </summary>
    private IEnumerator action_init(Hashtable hash_param)
    {
		yield return StartCoroutine (base.action_init (hash_param));

        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Alliance", "action_refresh_alliance_gift_page"), MsgHelper.Action("Alliance", "action_refresh_alliance_gift_page"));
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Alliance", "action_member_gift_clear_success"), MsgHelper.Action("Alliance", "action_member_gift_clear_success"));
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Alliance", "action_member_gift_open_success"), MsgHelper.Action("Alliance", "action_member_gift_open_success"));
        MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("Alliance", "action_reset_btn"), MsgHelper.Action("Alliance", "action_reset_btn"));

        // Alliance updates and alliance building updates from the data package both go to
        // action_refresh_alliance_main_page, which also closes the window once the player has no
        // alliance.
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_alliance_update"), MsgHelper.Action("Alliance", "action_refresh_alliance_main_page"));
        MsgManager.AddListener(MsgHelper.Action("data", "action_svr_al_building_update"), MsgHelper.Action("Alliance", "action_refresh_alliance_main_page"));


		yield break;
    }

    /// <summary>
    /// Opening runs in two passes: render at once from cached model data with need_anim true, then
    /// fetch alliance info and render again with need_anim false. Without an alliance the recommend
    /// window opens instead and this window never renders; on a failed fetch the window closes
    /// itself and the second render and guide check are skipped.
    /// </summary>
    public override IEnumerator action_open (Hashtable map) // optional
    {
		yield return StartCoroutine (base.action_open (map));
		// Leaving gift mode here means gift refresh callbacks that arrive later are ignored until
		// action_gift_btn runs again.
		m_cur_btn_type = BUTTON_TYPE.NONE;

        Hashtable hash_param = new Hashtable();
        hash_param.Add("btn_type", 2);
        MsgManager.Broadcast(MsgHelper.Action("refresh", "action_menu_window_open"), hash_param);

        // A caller may preset page_status; passing 1 makes this open return at the guard below as
        // if an open were already running.
        if (map.ContainsKey("page_status"))
        {
            m_page_status = (int)map["page_status"];
        }
        // Re-entry guard: the status stays 1 from here until action_close, the no-alliance branch
        // or a sub-page action changes it. Sub-pages set 2 so that their back buttons, which
        // broadcast action_open, get past this check; a second open arriving while the first still
        // waits on the network or the 0.6 s delay returns here.
        if (m_page_status == 1)
        {//正在打开过程中返回
            yield break;
        }
        m_page_status = 1;//打开状态

        // m_status defaults to 0; passing status 1 adds the help list to both renders and makes
        // the help page's back and help-all buttons close the window instead of returning to the
        // main page.
        m_status = 0;
        bool has_net_error = false;
		bool need_open = true;
        if (map.ContainsKey("status"))
        {
            m_status = (int)map["status"];
        }
        // re_pos defaults to true when the caller does not supply it.
        bool re_pos = true;
        if (map.Contains("re_pos"))
        {
            re_pos = (bool)map["re_pos"];
        }

		// No alliance: the guard is reset to 0 so a later open is not blocked, control passes to
		// the recommend window, and need_open false suppresses the final render.
		if (!AllianceModel.HasJoin())
        {
			m_page_status = 0;
			HandleHasNotJoinAlliance(map);

            need_open = false;
        }
		else
		{
			// First pass, drawn from cached data before waiting on the server.
			AddParam(map, "re_pos", re_pos);
			AddParam(map, "status", m_status);
			AddParam(map, "need_open", need_open);
			AddParam(map, "need_anim", true);
			if (m_status == 1)
			{
				List<ActionDetail> help_list = AllianceModel.GetAcitonDetailHelpList ();
				AddParam (map, "help_list", help_list);
			}
			RenderView (map);

			// Refresh alliance info; any error code closes this window through the bus and ends
			// the open here.
			MdNetParam mdnp = LoginModel.RequestLoginGet ("alliance info", false);
			yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));
			int ret = NetProtocol.GetErrCode (mdnp);
			if (ret != (int)ERR_CODE.OK) {
				MsgManager.Broadcast (MsgHelper.Action (m_cur_plugin, "action_close"), null);
				yield break;
			}

			// Membership is checked again because the fetched data may show the player is no
			// longer in an alliance, in which case the second render is skipped; for status 1 the
			// help list is read again after the fetch.
			if (AllianceModel.HasJoin ()) {
				if (m_status == 1) {
					ClearParam (map);
					List<ActionDetail> help_list = AllianceModel.GetAcitonDetailHelpList ();
					AddParam (map, "help_list", help_list);
				}
			} else {
				need_open = false;
			}
		}


		// Second-pass parameters; need_anim is false here, unlike the first pass.
		AddParam (map, "re_pos", re_pos);
		AddParam (map, "status", m_status);
		AddParam (map, "need_open", !has_net_error && need_open);
		AddParam (map, "need_anim", false);
		if (need_open) {
			RenderView (map);
		}

		// Delay before the guide check; the special guide starts only if the player is still in an
		// alliance and the current scene is FreeMap.
		yield return new WaitForSeconds(0.6f);

		//引导被联盟中断
		if (AllianceModel.HasJoin () && SceneManager.GetCurScene () == "FreeMap") {
			SpecialGuideModel.StartSpecialGuide (7);
		}
    }

    /// <summary>
    /// Converts this window's open arguments into AllianceRecommend's: open_al_join defaults to
    /// true and pageRecommand_status is passed on under the key page_status. Example:
    /// {pageRecommand_status: 2} becomes {open_al_join: true, page_status: 2}.
    /// </summary>
    void HandleHasNotJoinAlliance(Hashtable map)
    {
        //申请加入页面
        bool open_al_join = true;
        if (map.Contains("open_al_join"))
        {
            open_al_join = (bool)map["open_al_join"];
        }

        Hashtable map1 = new Hashtable();
        map1.Add("open_al_join", open_al_join);
        if (map.ContainsKey("pageRecommand_status"))
        {
            map1.Add("page_status", (int)map["pageRecommand_status"]);
        }
        MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_open"), map1);
    }

	/// <summary>
	/// The guard goes back to 0 first so the next action_open is accepted; the view is rendered
	/// with the caller's map, and the menu close notice is sent only while AllianceRecommend is not
	/// active.
	/// </summary>
	public override IEnumerator action_close (Hashtable map) // optional
    {
        m_page_status = 0;

        //老data包联盟状态红点
        MsgManager.Broadcast(MsgHelper.Action("data", "action_alliance_statue_update"), new Hashtable());

        RenderView(map);

        if (!WindowManager.GetActive("AllianceRecommend"))
        {
            Hashtable map1 = new Hashtable();
            map1.Add("btn_type", (int)BUTTON_TYPE.BUTTON_NOTICE);
            MsgManager.Broadcast(MsgHelper.Action("refresh", "action_menu_window_closed"), map1);
        }

		yield break;
    }
	#endregion

	#region 对应动作
	//点击返回
    public IEnumerator action_alliance_main_page_back_btn(Hashtable map)
    {
        // Closes through the bus rather than calling action_close directly, passing the button map
        // along.
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), map);
		yield break;
    }

	//单个领取背包设施产出
	public IEnumerator action_member_gift_clear_btn(Hashtable map)
    {
        // The item id sits in the name of the button's third ancestor, so this depends on the list
        // item hierarchy; element 0 of Util.GetParamList on that name is parsed as the id, and a
        // failed parse leaves 0.
        Transform button = (Transform)map["button"];
        string name = button.parent.parent.parent.name;

		List<string> param_list = Util.GetParamList (name);
		long last_select_id = 0;
		long.TryParse (param_list[0], out last_select_id);

		// The single-item call passes 0 and the id as a string; action_member_gift_clear_all_btn
		// passes 1 and string.Empty.
		MdNetParam mnp = GiftModel.RequestUserGiftClear (0, last_select_id+string.Empty);

		// Renders with the button and id before the request is sent, so the view reacts before the
		// server answers.
		AddParam (map, "button", button);
		AddParam (map, "last_select_id", last_select_id);
		RenderView (map);

		// 0.9 s wait time, the same value every single-item gift action here sets.
		mnp.m_wait_time = 0.9f;
		// Callback arguments: id lets action_member_gift_clear_success find the gift, and
		// re_position and need_request false make the member gift tab redraw from cache without
		// fetching or repositioning.
		Hashtable hash = new Hashtable ();
		hash.Add ("id", last_select_id);
		hash.Add ("re_position", false);
		hash.Add ("need_request", false);

		// Removed from the model before the request goes out; action_member_gift_clear_success
		// repeats the same removal with the id it gets back.
		AllianceModel.CleanMemberGiftById (last_select_id);
		NetParamCtlModel.AsyncRequest (mnp, "Alliance", m_cur_btn_type, button, MsgHelper.Action ("Alliance", "action_member_gift_clear_success"), hash);

		yield break;
    }

	//单个领取背包设施产出
	public IEnumerator action_member_gift_clear_success(Hashtable map)
	{
		// The unboxing cast needs the long stored under id by action_member_gift_clear_btn; a
		// boxed int there would throw InvalidCastException.
		long last_select_id = (long)map ["id"];
		AllianceModel.CleanMemberGiftById (last_select_id);

		// The refresh reaches the member gift tab only while m_cur_btn_type is ALLIANCE_GIFT.
		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_refresh_member_gift_page"), map);

		yield break;
	}

	//刷新整个局面
	public IEnumerator action_refresh_alliance_main_page(Hashtable map)
    {
        // When membership is gone the close is broadcast, and RenderView still runs below with the
        // same map.
        if (!AllianceModel.HasJoin())
        {
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), map);
        }

        RenderView(map);

		yield break;
    }

	public IEnumerator action_alliance_main_page_help_btn(Hashtable map)
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("src_type", 0);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hash_param);

		yield break;
    }

	public IEnumerator action_mail_btn(Hashtable map)
    {
        List<string> ListReceiver = new List<string>();

        // The single receiver entry is DocmData.GetEscLabel(76, …) applied to the nick name and
        // name joined by '&'; the mail goes to the alliance id with address editing disabled.
        AllianceDetail alDetail = AllianceModel.GetSelfAlliance();
        ListReceiver.Add(DocmData.GetEscLabel(76, alDetail.m_nick_name + "&" + alDetail.m_name));

        Hashtable hashOpenMail = new Hashtable();
        bool bCanRemove = false;
        hashOpenMail.Add("can_addr_edit", bCanRemove);
        hashOpenMail.Add("uid", alDetail.m_id); //联盟id
        hashOpenMail.Add("address_list", ListReceiver);
        hashOpenMail.Add("type", MAIL_SEND_TYPE.PLAYER_TO_ALLIANCE);
        MsgManager.Broadcast(MsgHelper.Action("MailWrite", "action_open"), hashOpenMail);

		yield break;
    }

	//进入礼物页面
	public IEnumerator action_gift_btn(Hashtable map)
    {
        // Enters gift mode: only while the button type is ALLIANCE_GIFT do the gift refresh
        // handlers forward to the tab actions, and page status 2 lets the gift back button's
        // action_open get past the open guard.
        m_cur_btn_type = BUTTON_TYPE.ALLIANCE_GIFT;
        m_page_status = 2;
        RenderView(map);
		yield break;
    }

	/// <summary>
	/// Loads the alliance gift tab. need_request defaults to true: clear the cached gift
	/// dictionary, fetch, and on error return without rendering. Callers that already updated the
	/// model, such as clear-all and the single-claim refresh, pass need_request false to render the
	/// cached data only.
	/// </summary>
	public IEnumerator action_alliance_gift_tab_btn(Hashtable map)
    {
        bool re_position = true;
        if (map.ContainsKey("re_position"))
        {
            re_position = (bool)map["re_position"];
        }

        bool need_request = true;
        if (map.ContainsKey("need_request"))
        {
            need_request = (bool)map["need_request"];
        }

        if (need_request)
        {
            // The cache is cleared before the fetch, so after a failed request the dictionary
            // stays empty and nothing is rendered.
            AllianceModel.CleanGiftDic();
            MdNetParam mdnp = AllianceModel.RequestGetAlGift();
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int ret = NetProtocol.GetErrCode(mdnp);
            if (ret != (int)ERR_CODE.OK)
            {
                yield break;
            }
        }

        yield return new WaitForEndOfFrame();

        AddParam(map, "alliance_detail", AllianceModel.GetSelfAlliance());
        AddParam(map, "re_position", re_position);
        RenderView(map);

		yield break;
    }

	/// <summary>
	/// Same flow as the alliance gift tab but for member gifts through GiftModel, with no cache
	/// cleared first and no alliance_detail passed to the view.
	/// </summary>
	public IEnumerator action_member_gift_tab_btn(Hashtable map)
    {
        bool re_position = true;
        if (map.ContainsKey("re_position"))
        {
            re_position = (bool)map["re_position"];
        }

        bool need_request = true;
        if (map.ContainsKey("need_request"))
        {
            need_request = (bool)map["need_request"];
        }

        if (need_request)
        {
            MdNetParam mdnp = GiftModel.RequestUserGiftGet();
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int ret = NetProtocol.GetErrCode(mdnp);
            if (ret != (int)ERR_CODE.OK)
            {
                yield break;
            }
        }

        yield return new WaitForEndOfFrame();

        AddParam(map, "re_position", re_position);
        RenderView(map);

		yield break;
    }

	/// <summary>
	/// The edit and read buttons open the same AllianceNoticeBoard with empty parameters.
	/// </summary>
	public IEnumerator action_edit_notice_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("AllianceNoticeBoard", "action_open"), new Hashtable());
		yield break;
    }

	public IEnumerator action_read_notice_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("AllianceNoticeBoard", "action_open"), new Hashtable());
		yield break;
    }

	/// <summary>
	/// This and the following list items each open another window with empty parameters and leave
	/// this window's fields unchanged.
	/// </summary>
	public IEnumerator action_alliance_store_list_item(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("AllianceStore", "action_open"), new Hashtable());
		yield break;
    }

	public IEnumerator action_alliance_research_list_item(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("AllianceResearchMain", "action_open"), new Hashtable());
		yield break;
    }

	public IEnumerator action_alliance_building_list_item(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("AllianceBuildingMain", "action_open"), new Hashtable());
		yield break;
    }

	public IEnumerator action_alliance_mission_list_item(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("AllianceMission", "action_open"), new Hashtable());
		yield break;
    }

	/// <summary>
	/// Sets page status 2 before opening AllianceAssistance; action_alliance_assistance_list_item
	/// opens the same window with status 0 and leaves the page status alone.
	/// </summary>
	public IEnumerator action_alliance_request_list_item(Hashtable map)
    {
        m_page_status = 2;
        MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_open"), new Hashtable());
		yield break;
    }

	/// <summary>
	/// Pre-renders, fetches the message wall and renders again; on a fetch error wall_msg_list is
	/// not added, so the second render has no list.
	/// </summary>
	public IEnumerator action_alliance_comment_list_item(Hashtable map)
    {
        m_page_status = 2;

        PreRenderView(map);

        MdNetParam mdnp = AllianceModel.RequestMessageWallGet();
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int ret = NetProtocol.GetErrCode(mdnp);
        if (ret == (int)ERR_CODE.OK)
        {
            AddParam(map, "wall_msg_list", AllianceModel.GetWallMsgList());
        }
        RenderView(map);

		yield break;
    }

	public IEnumerator action_alliance_assistance_list_item(Hashtable map)
    {
        Hashtable hashOpenHelp = new Hashtable();
        hashOpenHelp.Add("status", 0);
        MsgManager.Broadcast(MsgHelper.Action("AllianceAssistance", "action_open"), hashOpenHelp);

		yield break;
    }

    /// <summary>
    /// The help page is drawn by this window; status 2 lets its back button reopen the main page
    /// through action_open when m_status is not 1.
    /// </summary>
    public IEnumerator action_alliance_help_list_item(Hashtable map)
    {
        m_page_status = 2;

        List<ActionDetail> help_list = AllianceModel.GetAcitonDetailHelpList();
        ClearParam(map);
        AddParam(map, "help_list", help_list);
        RenderView(map);

		yield break;
    }

	/// <summary>
	/// AllianceMember gets the alliance id, the m_for_newhand flag and a callback naming this
	/// window's action_open.
	/// </summary>
	public IEnumerator action_member_btn(Hashtable map)
    {
        AllianceDetail alliance = AllianceModel.GetSelfAlliance();
		var data = new Hashtable ();
		data.Add ("aid", alliance.m_id);
		data.Add ("newhand_alliance", alliance.m_for_newhand);
		data.Add ("callback", MsgHelper.Action ("Alliance", "action_open"));
		
        MsgManager.Broadcast(MsgHelper.Action ("AllianceMember", "action_open"), data);
		yield break;
    }

	public IEnumerator action_al_list_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("AllianceListInfo", "action_open"), new Hashtable());
		yield break;
    }

	public IEnumerator action_alliance_report_list_item(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action ("AllianceReports", "action_open"), new Hashtable ());
		yield break;
    }

	//联盟管理页面
	public IEnumerator action_manage_btn(Hashtable map)
	{
        m_page_status = 2;
        bool repos = true;
        if (map.Contains("repos"))
        {
            repos = (bool)map["repos"];
        }

        AllianceDetail alliance = AllianceModel.GetSelfAlliance();
        int language_id = alliance.m_language_id;
        ClearParam(map);
        AddParam(map, "repos", repos);
        AddParam(map, "language_id", language_id);
        RenderView(map);

		yield break;
	}

	/// <summary>
	/// RallyWar opens with status 1 when at least one rally-war defend entry exists and 0
	/// otherwise; page_state 0 and open_al true are always sent.
	/// </summary>
	private IEnumerator action_normal_tab(Hashtable map)
	{
        int status = 0;
        if (RallyWarModel.GetRallyWarDefend().Count > 0)
        {
            status = 1;
        }

        Hashtable hash = new Hashtable();
        hash.Add("page_state", 0);
        hash.Add("status", status);
        hash.Add("open_al", true);
        MsgManager.Broadcast(MsgHelper.Action("RallyWar", "action_open"), hash);

		yield break;
	}

	/// <summary>
	/// action_normal_tab runs as its own coroutine and is not awaited; it never yields before
	/// finishing, so it completes during this call.
	/// </summary>
	private IEnumerator action_ikon_tab(Hashtable map)
	{
        m_page_status = 2;
        StartCoroutine(action_normal_tab(map));
		yield break;
	}

	private IEnumerator action_hive_pos_btn(Hashtable map)
	{
		// The window closes before the map switch; m_hive_pos is a tile id turned into x and y by
		// CityModel.IdToCoord, and the server is m_hive_svr.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

		AllianceDetail alliance = AllianceModel.GetSelfAlliance();
		int x = CityModel.IdToCoord(alliance.m_hive_pos).m_x;
		int y = CityModel.IdToCoord(alliance.m_hive_pos).m_y;
		int sid = alliance.m_hive_svr;
		MdUtil.SwitchToWorldMap(sid, x, y, false);

		yield break;
	}

	/// <summary>
	/// Same jump as the hive button but to the throne tile on the alliance's throne server.
	/// </summary>
	private IEnumerator action_manor_pos_btn(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		AllianceDetail alliance = AllianceModel.GetSelfAlliance();
		int x = CityModel.IdToCoord(alliance.m_throne_pos).m_x;
		int y = CityModel.IdToCoord(alliance.m_throne_pos).m_y;
		MdUtil.SwitchToWorldMap(alliance.m_throne_sid, x, y, false);

		yield break;
	}

	/// <summary>
	/// Uses the alliance's throne tile but the fixed Const.SUPER_THRONE_SVR_ID instead of
	/// m_throne_sid.
	/// </summary>
	private IEnumerator action_super_manor_pos_btn(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
		AllianceDetail alliance = AllianceModel.GetSelfAlliance();
		int x = CityModel.IdToCoord(alliance.m_throne_pos).m_x;
		int y = CityModel.IdToCoord(alliance.m_throne_pos).m_y;
		MdUtil.SwitchToWorldMap(Const.SUPER_THRONE_SVR_ID, x, y, false);
		yield break;
	}

	/// <summary>
	/// A throne position of 0 means no throne: the Alliance window's action_open is broadcast
	/// instead of ManorMain.
	/// </summary>
	private IEnumerator action_alliance_manor_item(Hashtable map)
	{
		AllianceDetail alliance = AllianceModel.GetSelfAlliance();
		if (alliance.m_throne_pos == 0)
		{
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), null);
		}
		else 
        {
            Hashtable mappa = new Hashtable();
            mappa.Add("tile_id", alliance.m_throne_pos);
            mappa.Add("sid", alliance.m_throne_sid);
            MsgManager.Broadcast(MsgHelper.Action("ManorMain", "action_open"), mappa);
		}
		yield break;
	}

	/// <summary>
	/// Opens ManorMain with the throne tile and the super throne server id; unlike the manor item,
	/// there is no check for position 0.
	/// </summary>
	private IEnumerator action_alliance_super_manor_item(Hashtable map)
	{
		AllianceDetail alliance = AllianceModel.GetSelfAlliance();

        Hashtable mappa = new Hashtable();
        mappa.Add("tile_id", alliance.m_throne_pos);
        mappa.Add("sid", Const.SUPER_THRONE_SVR_ID);
        MsgManager.Broadcast(MsgHelper.Action("ManorMain", "action_open"), mappa);
		yield break;
	}

	/// <summary>
	/// The button's own name carries server id and position as params 0 and 1, and int.Parse throws
	/// on a malformed name; only the position is sent to IronThroneMain.
	/// </summary>
	private IEnumerator action__d__d_iron_throne_item(Hashtable map)
	{
		Transform button = (Transform)map["button"];
		List<string> param = Util.GetParamList(button.name);
		int sid = int.Parse(param[0]);
		int pos = int.Parse(param[1]);

        Hashtable hash = new Hashtable();
        hash.Add("pos", pos);
        MsgManager.Broadcast(MsgHelper.Action("IronThroneMain", "action_open"), hash);

        yield break;
	}

	/// <summary>
	/// Server id and position come from the button's parent name; the window closes and the world
	/// map moves to that tile on that server.
	/// </summary>
	private IEnumerator action_iron_throne_pos_btn(Hashtable map)
	{
		Transform button = (Transform)map["button"];
		List<string> param = Util.GetParamList(button.parent.name);

		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());

		AllianceDetail alliance = AllianceModel.GetSelfAlliance();

		int sid = int.Parse(param[0]);
		int pos = int.Parse(param[1]);

		Coord coord = CityModel.IdToCoord (pos);
		MdUtil.SwitchToWorldMap(sid, coord.m_x, coord.m_y, false);

		yield break;
	}

	/// <summary>
	/// Opens the Error window with the given content and status, 0 by default; used by
	/// action_member_gift_icon.
	/// </summary>
	void SetErrorWindow(string content, int status = 0)
	{
		Hashtable map = new Hashtable();
		map.Add("status", status);
		map.Add("content", content);
		MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
	}
    //点击联盟图标
    public IEnumerator action_alliance_change_icon_btn(Hashtable map)
    {
        // The callback names this window's action_open.
        Hashtable hash = new Hashtable();
        hash.Add("callback", MsgHelper.Action("Alliance", "action_open"));
        MsgManager.Broadcast(MsgHelper.Action("AllianceChangeFlag", "action_open"), hash);
		yield break;
    }
    public IEnumerator action_alliance_icon(Hashtable map)
    {
        Hashtable hash = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("AllianceChangeFlag", "action_open"), hash);
		yield break;
    }

    public IEnumerator action_banner_change_btn(Hashtable map)
    {
        // Goes through the bus to action_alliance_flag_change, which opens AllianceChangeFlag with
        // can_edit true; action_alliance_icon_not_edit sends false and action_alliance_icon sends
        // no can_edit key.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_alliance_flag_change"), new Hashtable());
		yield break;
    }

    public IEnumerator action_alliance_flag_change(Hashtable map)
    {
        Hashtable hashParam = new Hashtable();
        hashParam.Add("can_edit", true);
        MsgManager.Broadcast(MsgHelper.Action("AllianceChangeFlag", "action_open"), hashParam);

		yield break;
    }
	public IEnumerator action_alliance_icon_not_edit (Hashtable map)
	{
        Hashtable hash = new Hashtable();
        hash.Add("can_edit", false);
        MsgManager.Broadcast(MsgHelper.Action("AllianceChangeFlag", "action_open"), hash);
		yield break;
	}

	/// <summary>
	/// One of the ASY_REQ_PREFIX listeners from action_init; re-renders with the SeqType from the
	/// map. A missing type key makes the indexer return null and the cast throw.
	/// </summary>
	private IEnumerator action_reset_btn(Hashtable map)
	{
		SeqType type = (SeqType)map ["type"];
		AddParam (map, "type", type);
		RenderView (map);
		yield break;
	}

	//点击要塞图标跳转到要塞
	private IEnumerator action__d__d__d_fortress_item(Hashtable hash_param)
	{
        // The button name must give at least three params, server id, tile position and owner
        // alliance id, or nothing happens; parts that fail to parse stay 0.
        Transform button = (Transform)hash_param["button"];
        List<string> param = Util.GetParamList(button.name);
        if (param.Count > 2)
        {
            int sid = 0;
            int pos = 0;
            int fortress_owner_alliance_id = 0;
            int.TryParse(param[0], out sid);
            int.TryParse(param[1], out pos);
            int.TryParse(param[2], out fortress_owner_alliance_id);

            bool has_built = FortressModel.HasBuiltFortress();
            int alliance_id = UserData.GetAllianceId();
            // Own alliance without a built fortress opens BuildFortress. Otherwise the fortress
            // must be owned or occupied by the player's alliance: owner 7, occupant 5, own
            // alliance 5 opens the building detail, while owner 7, occupant 9 shows an error and
            // refreshes the main page.
            if (fortress_owner_alliance_id == alliance_id && has_built == false) { //自己联盟的的帐篷
                MsgManager.Broadcast(MsgHelper.Action("BuildFortress", "action_open"), null);
            }else{
                FortressBasic fBasic = FortressModel.GetFortressBasicByAllianceId(fortress_owner_alliance_id);
                
                if (fBasic.m_owner_aid != alliance_id && fBasic.m_occupant_aid != alliance_id) {
        
                    MsgUtil.OpenErrorWindow(ERR_CODE.FORTRESS_NOT_OCCUPIED_BY_SELF);
                    MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_alliance_main_page"), null);
                } else {
                    Hashtable hash_tbale = new Hashtable();
                    hash_tbale.Add("pos", pos);
                    hash_tbale.Add("sid", sid);
                    // 1L keeps the boxed value a long, so a receiver that unboxes it as long does
                    // not throw.
                    hash_tbale.Add("building_id", 1L);
                    MsgManager.Broadcast(MsgHelper.Action("AllianceBuildingDetail", "action_open"),hash_tbale);
                }
            }
        }

		yield break;
	}

	private IEnumerator action_fortress_pos_btn(Hashtable hash_param)
	{
        // Same three-part layout as the fortress item, read from the button's parent; all windows
        // close before the switch to that tile on that server.
        Transform button = (Transform)hash_param["button"];
        List<string> param = Util.GetParamList(button.parent.name);
        if (param.Count > 2)
        {
            int sid = 0;
            int pos = 0;
            int fortress_owner_alliance_id = 0;
            int.TryParse(param[0], out sid);
            int.TryParse(param[1], out pos);
            int.TryParse(param[2], out fortress_owner_alliance_id);

            int x = CityModel.IdToCoord(pos).m_x;
            int y = CityModel.IdToCoord(pos).m_y;

            MdUtil.CloseAllWindow();
            MdUtil.SwitchToWorldMap(sid, x, y);
        }
		yield break;
	}
	#endregion

	#region help
	public IEnumerator action_alliance_help_page_back_btn(Hashtable map)
    {
        // With m_status 1 back closes the whole window; otherwise it reopens the main page through
        // action_open.
        if (m_status == 1)
        {
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), map);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), map);
        }
		yield break;
    }

	public IEnumerator action_alliance_item_help_btn(Hashtable map)
    {
        // A failed parse is only logged and the request still goes out with id 0. A 0.25 s mask is
        // shown first; the request is sent without waiting, so the help list rendered afterwards
        // is whatever the model holds at that moment.
        Transform button = (Transform)map["button"];
        List<string> param = Util.GetParamList(button.parent.parent.parent.name);
        long action_id = 0;
        if (!long.TryParse(param[0], out action_id))
        {
            Debuger.LogError("parse error: id" + param[0]);
        }
        Hashtable hash_param = new Hashtable();
        hash_param.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), hash_param);

        yield return new WaitForSeconds(0.25f);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), hash_param);

        MdNetParam mdnp = AllianceModel.RequestHelpFriend(action_id);
        NetProtocol.AsyncRequest(mdnp);

        List<ActionDetail> action_list = AllianceModel.GetAcitonDetailHelpList();
        AddParam(map, "help_list", action_list);
        RenderView(map);
		yield break;
    }

	public IEnumerator action_Help_all_btn(Hashtable map)
    {
        // Same mask and fire-and-forget request as the single help button; with m_status 1 the
        // window closes, otherwise the help list is rendered again.
        Hashtable hash_param = new Hashtable();
        hash_param.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), hash_param);

        yield return new WaitForSeconds(0.25f);
        MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), hash_param);

        MdNetParam mdnp = AllianceModel.RequestHelpAllFriend();
        NetProtocol.AsyncRequest(mdnp);

        if (m_status == 1)
        {
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_close"), null);
        }
        else
        {
            List<ActionDetail> action_list = AllianceModel.GetAcitonDetailHelpList();
            AddParam(map, "help_list", action_list);
            RenderView(map);
        }

		yield break;
    }

	public IEnumerator action_alliance_help_page_help_btn(Hashtable map)
    {
        Hashtable hash_param = new Hashtable();
        hash_param.Add("src_type", 4);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hash_param);
		yield break;
    }
	#endregion

	#region gift
	public IEnumerator action_alliance_gift_page_back_btn(Hashtable map)
    {
        // Reopens the main page through the bus, then renders with the same map.
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), map);

        RenderView(map);

		yield break;
    }

	//单个领取联盟礼物
	private IEnumerator action_alliance_gift_clear_btn(Hashtable map)
	{
        // The alliance gift id is in the name of the button's third ancestor; the expired and open
        // buttons sit two levels deeper and read the fifth ancestor instead.
        Transform button = (Transform)map["button"];
		string name = button.parent.parent.parent.name;

		List<string> param_list = Util.GetParamList (name);
		long last_select_id = 0;
		long.TryParse (param_list[0], out last_select_id);

		MdNetParam mnp = AllianceModel.RequestClearGift(last_select_id);

		AddParam (map, "button", button);
		AddParam (map, "last_select_id", last_select_id);
		RenderView (map);

		mnp.m_wait_time = 0.9f;
		Hashtable hash = new Hashtable ();
		hash.Add ("re_position", false);
		hash.Add ("need_request", false);

		// When done, action_refresh_alliance_gift_page gets re_position and need_request false,
		// redrawing cached gifts without fetching, but only while in gift mode.
		NetParamCtlModel.AsyncRequest (mnp, "Alliance", m_cur_btn_type, button, MsgHelper.Action ("Alliance", "action_refresh_alliance_gift_page"), hash);

		yield break;
	}

	//单个领取过期物资
	private IEnumerator action_gift_expired_btn(Hashtable map)
	{
        // Expired items keep their id in the fifth ancestor's name; the rest matches the single
        // alliance gift claim, including the clear request.
        Transform button = (Transform)map["button"];
		string name = button.parent.parent.parent.parent.parent.name;

		List<string> param_list = Util.GetParamList (name);
		long last_select_id = 0;
		long.TryParse (param_list[0], out last_select_id);

		MdNetParam mnp = AllianceModel.RequestClearGift(last_select_id);

		AddParam (map, "button", button);
		AddParam (map, "last_select_id", last_select_id);
		RenderView (map);

		mnp.m_wait_time = 0.9f;
		Hashtable hash = new Hashtable ();
		hash.Add ("re_position", false);
		hash.Add ("need_request", false);

		NetParamCtlModel.AsyncRequest (mnp, "Alliance", m_cur_btn_type, button, MsgHelper.Action ("Alliance", "action_refresh_alliance_gift_page"), hash);

		yield break;
	}

	//领取联盟礼物
	private IEnumerator action_alliance_gift_clear_all_btn(Hashtable map)
	{
		// The tab is re-rendered from cache with need_request false whatever error code the
		// request returned.
		MdNetParam mdnp = AllianceModel.RequestClearAllGift();
		yield return StartCoroutine(NetProtocol.SyncRequest (mdnp));

		Hashtable hash = new Hashtable ();
		hash.Add ("need_request", false);
		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_alliance_gift_tab_btn"), hash);

		yield break;
	}

	//全部领取背包设施产出
	private IEnumerator action_member_gift_clear_all_btn(Hashtable map)
	{
		// Type 1 with an empty id; only when the error code is OK does the clear-all success
		// action run, which drops collected gifts from the model and redraws the member tab from
		// cache.
		Hashtable hash = new Hashtable ();
		MdNetParam mdnp = GiftModel.RequestUserGiftClear (1, string.Empty);

		yield return StartCoroutine(NetProtocol.SyncRequest (mdnp));

		if (mdnp.m_err_code == (int)ERR_CODE.OK) {
			MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_member_gift_clear_all_success"), hash);

		}
		yield break;
	}

	//全部领取背包设施产出
	private IEnumerator action_member_gift_clear_all_success(Hashtable map)
	{
		AllianceModel.CleanAllCollectedMemberGift ();
		Hashtable hash = new Hashtable ();
		hash.Add ("need_request", false);
		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_member_gift_tab_btn"), hash);

		yield break;
	}

	//单个打开联盟礼物
	private IEnumerator action_alliance_gift_open_btn(Hashtable map)
	{
        // Sends a collect request rather than a clear; the render, wait time and refresh callback
        // match the single claim.
        Transform button = (Transform)map["button"];
        string name = button.parent.parent.parent.parent.parent.name;

		List<string> param_list = Util.GetParamList (name);
		long last_select_id = 0;
		long.TryParse (param_list[0], out last_select_id);

		MdNetParam mnp = AllianceModel.RequestCollectGift(last_select_id);

		AddParam (map, "button", button);
		AddParam (map, "last_select_id", last_select_id);
		RenderView (map);

		mnp.m_wait_time = 0.9f;
		Hashtable hash = new Hashtable ();
		hash.Add ("re_position", false);
		hash.Add ("need_request", false);

		NetParamCtlModel.AsyncRequest (mnp, "Alliance", m_cur_btn_type, button, MsgHelper.Action ("Alliance", "action_refresh_alliance_gift_page"), hash);

		yield break;
	}

	//单个打开背包设施产出
	private IEnumerator action_member_gift_open_btn(Hashtable map)
    {
        Transform button = (Transform)map["button"];
        string name = button.parent.parent.parent.name;

		List<string> param_list = Util.GetParamList (name);
		long last_select_id = 0;
		long.TryParse (param_list[0], out last_select_id);

		// The gift must already be in the model for this id, because its m_id, gift id and count
		// form the open request.
		AllianceMemberGift gift = AllianceModel.GetAllianceMemberGiftById (last_select_id);
		MdNetParam mnp = GiftModel.RequestUserGiftOpen (gift.m_id, gift.m_gift_id, gift.m_gift_num);

		AddParam (map, "button", button);
		AddParam (map, "last_select_id", last_select_id);
		RenderView (map);

		mnp.m_wait_time = 0.9f;
		Hashtable hash = new Hashtable ();
		hash.Add ("re_position", false);
		hash.Add ("id", last_select_id);
		hash.Add ("need_request", false);

		NetParamCtlModel.AsyncRequest (mnp, "Alliance", m_cur_btn_type, button, MsgHelper.Action ("Alliance", "action_member_gift_open_success"), hash);

		yield break;
	}

	public IEnumerator action_member_gift_open_success(Hashtable map)
	{
		// UpdateMemberGiftById supplies the gift shown by GiftOpenSuc. Hashtable.Add throws
		// ArgumentException if the callback map already holds open_from, gift_num or member_gift,
		// and the member page refresh is skipped once the alliance id is not above 0.
		long last_select_id = (long)map ["id"];
		AllianceMemberGift gift = AllianceModel.UpdateMemberGiftById (last_select_id);

		map.Add ("open_from", 1);
		map.Add ("gift_num", gift.m_gift_num);
		map.Add ("member_gift", gift);
		MsgManager.Broadcast (MsgHelper.Action("GiftOpenSuc", "action_open"), map);

		if (AllianceModel.AllianceId() > 0) {
			MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_refresh_member_gift_page"), map);
		}

		yield break;
	}

	public IEnumerator action_member_gift_icon(Hashtable map)
	{
		Transform tran = (Transform)map ["button"];
		string item_name = tran.parent.parent.parent.name;
		List<string> param_list = Util.GetParamList (item_name);
		long id = 0;
		long.TryParse (param_list[0], out id);

		// The detail request is built before the cached gift is looked up; after a successful
		// fetch the gift is read again through UpdateMemberGiftById.
		MdNetParam mdnp = GiftModel.RequestUserGiftDetailGet (id);
		AllianceMemberGift gift = AllianceModel.GetAllianceMemberGiftById (id);

		yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));
		if (mdnp.m_err_code == (int)ERR_CODE.OK) {
				
			gift = AllianceModel.UpdateMemberGiftById (id);

			map.Add ("open_from", 1);
			map.Add ("member_gift", gift);
			map.Add ("gift_num", gift.m_gift_num);
			// A null reward list means nothing was received: an error window opens and GiftOpenSuc
			// is not shown.
			if (gift.m_reward_list == null) {//没领到
				SetErrorWindow( DocmData.GetErrorDesc((int)ERR_CODE.ALLY_HAS_NOT_RECEIVED_ASSIGNED_SUPPORT), 0);
				yield break;
			}
			MsgManager.Broadcast (MsgHelper.Action("GiftOpenSuc", "action_open"), map);
		}
		yield break;
	}

	private IEnumerator action_alliance_gift_open_muti_btn(Hashtable map)
	{
		// Only re-renders with the button map; no request is made.
		RenderView (map);
		yield break;
	}

	private IEnumerator action_gift_help_info_button(Hashtable map)
	{
		Hashtable hash_param = new Hashtable();
		hash_param.Add("src_type", 3);
		MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), hash_param);
		yield break;
	}

	private IEnumerator action_mission_gift_title_lb(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("AllianceMission", "action_open"), new Hashtable());
		yield break;
	}

	public IEnumerator action_refresh_alliance_gift_page(Hashtable map)
	{
		// Outside gift mode this does nothing; otherwise the whole map is forwarded, so its
		// re_position and need_request values decide how the tab reloads.
		if (m_cur_btn_type != BUTTON_TYPE.ALLIANCE_GIFT) {
			yield break;
		}

		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_alliance_gift_tab_btn"), map);
	}

	public IEnumerator action_refresh_member_gift_page(Hashtable map)
	{
		// Same gate as the alliance gift refresh, forwarding to the member gift tab.
		if (m_cur_btn_type != BUTTON_TYPE.ALLIANCE_GIFT) {
			yield break;
		}

		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_member_gift_tab_btn"), map);
	}
	#endregion

	/* 回复页面返回 */
	public IEnumerator action_alliance_comment_page_back_btn(Hashtable map) {
        // Reopens the main page, starts an alliance info refresh that is not awaited, then
        // renders.
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), map);

		MdNetParam mdnp = LoginModel.RequestLoginGet("alliance info");
		NetProtocol.AsyncRequest (mdnp);

        RenderView(map);

		yield break;
    }

	//公共威望置顶按钮
	private IEnumerator action_top_btn(Hashtable map)
	{
		// Pinning is refused once the cached pinned count reaches the limit from
		// GameData.GetBasicFactor(106); the check happens before any request.
		if (AllianceModel.GetWallMsgTopNum () >= GameData.GetBasicFactor(106)) {
			Hashtable data = new Hashtable ();
			data.Add ("content", DocmData.GetErrorDesc((int)ERR_CODE.ALLY_PRESTIGE_NOTICE_QUANTITY_EXCEEDED_LIMIT));
			MsgManager.Broadcast (MsgHelper.Action ("Error", "action_open"), data);
			yield break;
		}
		Transform tran = (Transform)map ["button"];
		// Climbs parents until a name contains alliance_comment_item, whose param 0 is the message
		// id; if no ancestor matches, tran becomes null and reading its name throws.
		while (!tran.name.Contains ("alliance_comment_item")) {
			tran = tran.parent;
		}
        string item_name = tran.name;
		List<string> param_list = Util.GetParamList (item_name);
		long msg_id = 0;
		long.TryParse (param_list [0], out msg_id);

		MdNetParam mdnp = AllianceModel.RequestMessageWallTop (msg_id);

		yield return StartCoroutine(NetProtocol.SyncRequest (mdnp));

		// The list is redrawn from the model whether or not the pin succeeded.
		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_refresh_comment_list"), map);

		yield break;
	}

	//取消置顶
	private IEnumerator action_untop_btn(Hashtable map)
	{
		// Same ancestor walk as pinning, without the limit check.
		Transform tran = (Transform)map ["button"];
		while (!tran.name.Contains ("alliance_comment_item")) {
			tran = tran.parent;
		}
        string item_name = tran.name;
		List<string> param_list = Util.GetParamList (item_name);
		long msg_id = 0;
		long.TryParse (param_list [0], out msg_id);

		MdNetParam mdnp = AllianceModel.RequestMessageWallUntop (msg_id);

		yield return StartCoroutine(NetProtocol.SyncRequest (mdnp));

		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_refresh_comment_list"), map);

		yield break;
	}

	private IEnumerator action_comment_send_btn(Hashtable map)
	{
        MsgManager.Broadcast(MsgHelper.Action("PostNotice", "action_open"), null);
		yield break;
	}

	/// <summary>
	/// Shared redraw for pin, unpin and delete: re_pos defaults to true and the wall list is read
	/// from the model, not fetched.
	/// </summary>
	private IEnumerator action_refresh_comment_list(Hashtable map)
	{
		bool re_pos = true;//更新滚动列表是否重新定位
		if (map.ContainsKey ("re_pos")) {
			re_pos = (bool)map ["re_pos"];
		}
		AddParam (map, "re_pos", re_pos);
		AddParam (map, "wall_msg_list", AllianceModel.GetWallMsgList());
		RenderView (map);

		yield break;
	}

	/* 联盟宣言和公告删除 */
	/* btn_up */
	public IEnumerator action_alliance_comment_delete_btn(Hashtable map)
	{
        // Same ancestor walk as pin and unpin; after the delete request the list is redrawn
        // whatever the result.
        Transform tran_button = (Transform)map["button"];
        while (!tran_button.name.Contains("alliance_comment_item")) {
            tran_button = tran_button.parent;
        }

        List<string> param_list = Util.GetParamList(tran_button.name);

		long msg_id = 0;
		long.TryParse (param_list [0], out msg_id);

		MdNetParam mdnp = AllianceModel.RequestMessageWallDelete (msg_id);

		yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));

		MsgManager.Broadcast (MsgHelper.Action ("Alliance", "action_refresh_comment_list"), map);

		yield break;
	}

	#region manage
	/* 联盟管理页面返回 */
	public IEnumerator action_alliance_management_page_back_btn(Hashtable map)
	{
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), map);

		yield break;
	}

	/* 设施，金矿，熔炉 - 迁城 */
	private IEnumerator action_hive_change_btn(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action("AllianceHive", "action_open"), null);

		yield break;
	}

	/* 设施 - 离开 */
	private IEnumerator action_leave_alliance_btn(Hashtable map)
	{
        // The first matching condition picks the prompt chain. Manor or super king titles lead to
        // a reminder, then confirmation, then the leave callback. Iron thrones, a capital, or the
        // final else go straight to confirmation. When IsAllianceChampions is false, the first
        // prompt already leads to the leave callback.
        Hashtable hash_data = new Hashtable();
		hash_data.Add("title", DocmData.GetLabel(28007));

        if (ManorModel.GetKingList(UserData.GetUserId()).Count > 0) {
			hash_data.Add ("prompt_type",(int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
			hash_data.Add ("content",DocmData.GetLabel(60217));
			hash_data.Add ("left_btn_lb", DocmData.GetLabel(17));
			hash_data.Add ("right_btn_lb", DocmData.GetLabel(16));
			hash_data.Add ("right_callback",MsgHelper.Action (m_cur_plugin, "action_leave_alliance_remind"));
            MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), hash_data);
        } else if (ManorModel.GetSuperKingList(UserData.GetUserId()).Count > 0) {
			hash_data.Add ("prompt_type",(int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
			hash_data.Add ("content",DocmData.GetLabel(59037));
			hash_data.Add ("left_btn_lb", DocmData.GetLabel(17));
			hash_data.Add ("right_btn_lb", DocmData.GetLabel(16));
			hash_data.Add ("right_callback",MsgHelper.Action (m_cur_plugin, "action_leave_alliance_remind"));
			MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), hash_data);
		} else if (IronThroneModel.GetSelfIronThroneOccupiedCount() > 0) {
			hash_data.Add ("prompt_type",(int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
			hash_data.Add ("content",DocmData.GetLabel(69075));
			hash_data.Add ("left_btn_lb", DocmData.GetLabel(17));
			hash_data.Add ("right_btn_lb", DocmData.GetLabel(149));
			hash_data.Add ("right_callback",MsgHelper.Action (m_cur_plugin, "action_leave_alliance_confirm"));
			MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), hash_data);
		}else if(CapitalModel.HasOccupyOneCapital()){
			hash_data.Add ("prompt_type",(int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
			hash_data.Add ("content",DocmData.GetLabel(69076));
			hash_data.Add ("left_btn_lb", DocmData.GetLabel(17));
			hash_data.Add ("right_btn_lb", DocmData.GetLabel(149));
			hash_data.Add ("right_callback",MsgHelper.Action (m_cur_plugin, "action_leave_alliance_confirm"));
			MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), hash_data);
		}else if(!AllianceModel.IsAllianceChampions()){
			hash_data.Add ("prompt_type",(int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
			hash_data.Add ("content",DocmData.GetLabel(28008));
			hash_data.Add ("left_btn_lb", DocmData.GetLabel(17));
			hash_data.Add ("right_btn_lb", DocmData.GetLabel(149));
			hash_data.Add ("right_callback",MsgHelper.Action (m_cur_plugin, "action_leave_alliance_callback"));
			MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), hash_data);
		}
        else {
			hash_data.Add ("prompt_type",(int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
			hash_data.Add ("content",DocmData.GetLabel(28008));
			hash_data.Add ("left_btn_lb", DocmData.GetLabel(17));
			hash_data.Add ("right_btn_lb", DocmData.GetLabel(149));
			hash_data.Add ("right_callback",MsgHelper.Action (m_cur_plugin, "action_leave_alliance_confirm"));
			MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), hash_data);
		}

		yield break;
	}

	/// <summary>
	/// Second step of the king paths; its right button leads to action_leave_alliance_confirm.
	/// </summary>
	private IEnumerator action_leave_alliance_remind(Hashtable map)
	{
        Hashtable hash_data = new Hashtable();
		hash_data.Add ("prompt_type",(int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
		hash_data.Add ("title", DocmData.GetLabel(28007));
		hash_data.Add ("content",DocmData.GetLabel(28008));
		hash_data.Add ("left_btn_lb", DocmData.GetLabel(17));
		hash_data.Add ("right_btn_lb", DocmData.GetLabel(149));
		hash_data.Add ("right_callback",MsgHelper.Action (m_cur_plugin, "action_leave_alliance_confirm"));
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), hash_data);
		
		yield break;
	}

	/// <summary>
	/// Last prompt before leaving; its right button runs action_leave_alliance_callback.
	/// </summary>
	private IEnumerator action_leave_alliance_confirm(Hashtable map)
	{
        Hashtable hash_data = new Hashtable();
		hash_data.Add ("prompt_type",(int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
		hash_data.Add ("title", DocmData.GetLabel(28007));
		hash_data.Add ("content",DocmData.GetLabel(28178));
		hash_data.Add ("left_btn_lb", DocmData.GetLabel(17));
		hash_data.Add ("right_btn_lb", DocmData.GetLabel(149));
		hash_data.Add ("right_callback",MsgHelper.Action (m_cur_plugin, "action_leave_alliance_callback"));
        MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), hash_data);
		
		yield break;
	}

	private IEnumerator action_leave_alliance_callback(Hashtable map)
	{
		// Manor king titles are abandoned first, one synchronous request at a time; any failure
		// closes the window and stops before the leave request is sent.
		if (ManorModel.GetKingList(UserData.GetUserId()).Count > 0) {
			List<Title> title_list = ManorModel.GetKingList(UserData.GetUserId());
			for (int i = 0; i < title_list.Count; i++) {
				MdNetParam mdnp = ManorModel.ReqeustAbandonManor(2500600, title_list[i].m_title_sid);
				
				yield return StartCoroutine(NetProtocol.SyncRequest (mdnp));
				
				if (NetProtocol.GetErrCode (mdnp) != (int)ERR_CODE.OK) {
					MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
					yield break;
				}
			}
		}
		
		MdNetParam kick_mdnp = AllianceModel.RequestLeave ();
		yield return StartCoroutine(NetProtocol.SyncRequest (kick_mdnp));
		// On a successful leave the window closes, system is told of the leave, the map cache is
		// cleared and the map is requested again.
		if (NetProtocol.GetErrCode (kick_mdnp) == (int)ERR_CODE.OK) {
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
			MsgManager.Broadcast(MsgHelper.Action("system", "action_alliance_leave"),new Hashtable());
			
			
			MapModel.ClearCache();
			MsgManager.Broadcast ("system:action_logic_get_map", new Hashtable());
			
			yield break;
		}
		
		
	}
    //点击联盟名称
    private IEnumerator action_name_change_btn(Hashtable map)
    {
        PlayerDetail player = PlayerModel.GetSelfPlayerDetail();
        Hashtable hash = new Hashtable();
        MsgManager.Broadcast(MsgHelper.Action("AllianceChangeName", "action_open"), hash);
        
		yield break;
    }

    private IEnumerator action_nickname_change_btn(Hashtable map)
    {
        // Differs from action_name_change_btn only in passing status 1 to AllianceChangeName.
        PlayerDetail player = PlayerModel.GetSelfPlayerDetail();
        Hashtable hash = new Hashtable();
        hash.Add("status", 1);
        MsgManager.Broadcast(MsgHelper.Action("AllianceChangeName", "action_open"), hash);
      
		yield break;
    }
	#endregion

	#region description
    private IEnumerator action_alliance_description_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("AllianceDescription", "action_open"), new Hashtable ());
		yield break;
    }
	#endregion

	#region request
	/* 申请加入页面 */
	private IEnumerator action_alliance_request_btn(Hashtable map)
	{
        // Two renders: one with init true before the fetch, one after it with the new applicant
        // list. Selection and select-all are reset after the fetch whatever its result, so ids
        // from an earlier list never carry over, and amd_list is replaced here.
        m_page_status = 2;

		AddParam (map, "init", true);
		RenderView (map);

		MdNetParam mdnp = AllianceModel.RequestGetApply ();
		yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));

		m_select_member_id_list.Clear ();
		m_is_all_select = false;
		bool re_pos = true;//更新滚动列表是否重新定位
		if (map.Contains("re_pos"))
		{
			re_pos = (bool) map["re_pos"];
		}

		amd_list = AllianceModel.GetAllianceApplyList ();
		ClearParam (map);
		AddParam (map, "init", false);
		AddParam (map, "apply_list", amd_list);
		AddParam (map, "is_all_select", m_is_all_select);
		AddParam (map, "re_pos", re_pos);
		RenderView (map);

		yield break;
	}

	/* 申请者设置 */
	/* 设施管理 - 自动批准 */
	private IEnumerator action_auto_approve_btn(Hashtable map)
	{
		// Sends the negated cached need_verify flag, and only on success is the new value passed
		// to the view; the render runs either way.
		bool need_verify = AllianceModel.GetSelfAlliance ().m_need_verify;

		MdNetParam mdnp = AllianceModel.RequestChangeJoinPolicy (!need_verify);
		yield return StartCoroutine(NetProtocol.SyncRequest (mdnp));
		int ret = NetProtocol.GetErrCode (mdnp);
		if (ret == (int)ERR_CODE.OK) {
			AddParam (map, "need_verify", !need_verify);
		}
		RenderView (map);
		yield break;
	}

	/* 设施/申请 - 联盟语言 */
	private IEnumerator action_langauge_select_btn(Hashtable map)
	{
		// Opens the language picker with the alliance's current language id preselected.
		AllianceDetail alianceInfo = AllianceModel.GetSelfAlliance ();
		int language_id = alianceInfo.m_language_id;

		Hashtable hash_row = new Hashtable();
		hash_row.Add("select_id", language_id);
		MsgManager.Broadcast(MsgHelper.Action("AllianceSelectLanguage", "action_open"), hash_row);
		yield break;
    }

    /* 返回 */
    public IEnumerator action_request_page_back_btn(Hashtable map)
    {
        // The selection is dropped before going back to the manage page.
        m_select_member_id_list.Clear();
        MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_manage_btn"), map);
		yield break;
    }

	/* 设施/申请 - 全选按键 */
	private IEnumerator action_all_click_under_btn(Hashtable map)
	{
		// Example: 3 applicants with the flag false, one press sets it true and fills the list
		// with all 3 user ids; pressing again empties it.
		m_is_all_select = !m_is_all_select;
		m_select_member_id_list.Clear ();
		if (m_is_all_select) {
			foreach (PlayerBrief member in amd_list) {
				m_select_member_id_list.Add (member.m_user_id);
			}
		}

        AddParam(map, "is_all_select", m_is_all_select);
		RenderView (map);
		yield break;
	}

	/* 申请者邮件 */
	private IEnumerator action_apply_mail_btn(Hashtable map)
	{
        Transform button = (Transform)map["button"];
        List<string> param = Util.GetParamList(button.parent.name);
        // int.Parse throws on a malformed parent name; the applicant's id opens PlayerInfo.
        int player_id = int.Parse(param[0]);

		Hashtable hashOpenWrite = new Hashtable();
		hashOpenWrite.Add("player_id", player_id);
		MsgManager.Broadcast(MsgHelper.Action("PlayerInfo", "action_open"), hashOpenWrite);
        
		yield break;
	}

	/* 设施/申请 - 批准 */
	private IEnumerator action_approve_btn(Hashtable map)
	{
        yield return StartCoroutine(HandleApplyReject(true));
	}

	/* 设施/申请 - 拒绝 */
	private IEnumerator action_reject_btn(Hashtable map)
	{
        yield return StartCoroutine(HandleApplyReject(false));
	}

    /// <summary>
    /// An empty selection does nothing. Otherwise all selected ids go in one accept or reject
    /// request, then the apply page reloads, which clears the selection, and alliance info
    /// refreshes without waiting; the error code is read but the reload happens either way.
    /// </summary>
    IEnumerator HandleApplyReject(bool apply)
    {
        if (m_select_member_id_list.Count > 0)
        {
            MdNetParam mdnp = null;
            if (apply) { mdnp = AllianceModel.RequestAcceptJoin(m_select_member_id_list); }
            else { mdnp = AllianceModel.RequestRejectJoin(m_select_member_id_list); }

            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int ret = NetProtocol.GetErrCode(mdnp);
            MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_alliance_request_btn"), new Hashtable());

			MdNetParam md = LoginModel.RequestLoginGet ("alliance info");
			NetProtocol.AsyncRequest (md);
        }
    }

	/* 申请者选择 */
	private IEnumerator action__d__d_alliance_apply_item(Hashtable map)
	{
        Transform button = (Transform)map["button"];
        List<string> param = Util.GetParamList(button.name);
        // int.TryParse writes 0 on failure, so the -1 start value never survives a failed parse.
        int id = -1;
        int.TryParse(param[0], out id);

		if (m_select_member_id_list.Contains (id)) {
			m_select_member_id_list.Remove (id);
		} else {
			m_select_member_id_list.Add (id);
		}

		// Select-all is true only when the selection size equals the list size and the list is not
		// empty: 2 of 2 gives true, 0 of 0 gives false.
		if (amd_list.Count == m_select_member_id_list.Count && amd_list.Count > 0) {
			m_is_all_select = true;
		} else {
			m_is_all_select = false;
		}

        AddParam(map, "is_all_select", m_is_all_select);
        AddParam(map, "trans", button);
        RenderView(map);
        
		yield break;
	}

	/* 翻译按键 */
	private IEnumerator action_translate_btn(Hashtable map)
	{
        // Walks up to the comment item and passes its message id to the view; no request is made
        // here.
        Transform button = (Transform)map["button"];
		while (!button.name.Contains ("alliance_comment_item")) {
			button = button.parent;
		}
        List<string> param_list = Util.GetParamList(button.name);

		long msg_id = 0;
		long.TryParse (param_list[0], out msg_id);

		AddParam (map, "msg_id", msg_id);
		RenderView (map);
		yield break;
	}
	#endregion
}
