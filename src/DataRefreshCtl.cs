/*
 * Keeps client data in step with the server by listening for data, socket and system messages,
 * reacting to each refreshed table, and scheduling the next poll for each data kind on keyed
 * timers. Periodic pulls run through the Refresh* methods: each first re-arms its own timer with
 * ForceSetTimer and then sends a request, and the response handler later pulls that timer earlier
 * with SetNearestTimer when a server-side deadline comes sooner. CheckCanRequest is attached to
 * these timers as their request check so polling respects maintenance and login state. Static
 * fields carry the previously seen values that decide when one-off popups and change broadcasts
 * fire, and Init must run before any message arrives because it installs every listener and resets
 * that state.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 数据刷新控制.
/// </summary>
public class DataRefreshCtl
{
	/// <summary>
	/// Round-trip cost threshold: a response header only resets game time when its request's
	/// m_time_cost is below this, so slow replies cannot drag the clock.
	/// </summary>
	private static float	s_sync_time			= 1.5f;
	/// <summary>
	/// Last force value reported to Game Center; a report is sent only when the value changes.
	/// </summary>
	private static long		s_score				= 0;
	
	/// <summary>
	/// Player age seen on the previous login update; -1 means none seen yet, so the first update
	/// never plays the age effect.
	/// </summary>
	private static int		m_last_age			= -1;
	/// <summary>
	/// Gem count from the previous login update; because it starts at 0, the first update can never
	/// count as spending.
	/// </summary>
	private static int		m_last_gem_num		= 0;
	private static int		m_last_castle_level = -1;

	/// <summary>
	/// Alliance id seen on the previous player update; -1 marks the first observation, which only
	/// records the id.
	/// </summary>
	public static int		m_cache_aid			= -1;

	/// <summary>
	/// Previous result of TradeFairModel.IsMyTradeUpdated, used to broadcast only when that result
	/// flips.
	/// </summary>
	private static bool		m_trade_fair_flag	= false;

	/// <summary>
	/// Delay added to game time before retrying a failed request type.
	/// </summary>
	public static int		m_err_interval		= 4;

	/// <summary>
	/// Baseline title list, replaced on a full title update and merged into by UpdateBlock on
	/// increments.
	/// </summary>
	private static List<Title>	m_title_list	= null;

    /// <summary>
    /// Keeps the IAP promotion popup to one opening until Init resets it.
    /// </summary>
    public static bool m_has_iap_poped      = false;

	private static Dictionary<int, Callback<Hashtable>> m_check_time_table = null;

	/// <summary>
	/// True while an age-change confirmation is pending, so the prompt opens once per change
	/// instead of on every login update.
	/// </summary>
	private static bool		m_is_changing		= false;
	
	/// <summary>
	/// Previous event flags and alliance id; Init does not reset these, so they persist across
	/// re-initialisation.
	/// </summary>
	private static bool		m_last_kvk_status	= false;
	private static bool		m_last_skvk_status	= false;
	private static bool		m_last_ava_status	= false;
	private static int		m_last_aid			= 0;

    /// <summary>
    /// 初始化.
    /// </summary>
    public static void Init()
    {
        // Some messages get more than one handler here, for example the theme event list update
        // also drives the server list, event main update and dark force status, and the kvk and
        // ava lists also drive action_event_update.
        MsgManager.AddListener("system:action_res_header_update",               action_res_header_update);              // 资源头数据刷新.
        MsgManager.AddListener("data:action_svr_login_update", 					action_svr_login_update); 				// 刷新登录数据.
        MsgManager.AddListener("data:action_svr_action_list_update", 			action_svr_action_list_update);		 	// 刷新行军数据.
		MsgManager.AddListener("data:action_svr_p_action_list_update", 			action_svr_p_action_list_update);		// 刷新预警数据.
		MsgManager.AddListener("data:action_svr_map_new_update", 				action_svr_map_update);					// 刷新对应块数据.
        MsgManager.AddListener("data:action_svr_map_inc_new_update", 			action_svr_map_inc_update);				// 刷新对应块数据 inc
        MsgManager.AddListener("data:action_svr_list_new_update", 				action_svr_list_update);				// 刷新Svrlist数据.
		MsgManager.AddListener("data:action_svr_theme_event_list_update", 			action_svr_list_update);				// 刷新Svrlist数据.
        MsgManager.AddListener(MsgHelper.Action("system", "action_request_err"),action_request_err);					// 请求出错.
        MsgManager.AddListener("data:action_op_iap_promote_update", 			action_iap_promote_update);
        MsgManager.AddListener("data:action_svr_channel_list_update", 			action_chat_update);
        MsgManager.AddListener("data:action_svr_event_list_update", 			action_event_update);
        MsgManager.AddListener("data:action_svr_theme_event_list_update", 		action_event_update);
        MsgManager.AddListener("data:action_svr_theme_al_event_list_update", 	action_event_update);
        MsgManager.AddListener("data:action_svr_kvk_event_list_update", 		action_event_update);
        MsgManager.AddListener("data:action_svr_ava_event_list_update", 		action_event_update);
		MsgManager.AddListener("data:action_svr_reward_window_new_update",		action_svr_reward_window_new_update);
        MsgManager.AddListener(MsgHelper.Action("AssetUpdateManager", "action_send_net_log"), action_send_net_log);
        MsgManager.AddListener(MsgHelper.Action("data","action_op_md5_update"), action_op_md5_update);
        MsgManager.AddListener(MsgHelper.Action("data","action_op_new_maintain_update"), action_op_maintain_update);	// 维护信息刷新.
		MsgManager.AddListener("data:action_svr_broadcast_new_update",  		action_svr_broadcast_update);
		MsgManager.AddListener("data:action_svr_player_update",  				action_mail_update);
		MsgManager.AddListener("data:action_doc_language_update",  				action_language_update);
		MsgManager.AddListener(MsgHelper.Action("socket","action_data_updated"),  		action_socket_data_updated);
        MsgManager.AddListener(MsgHelper.Action("socket","action_data_need_refresh"),  		  action_refresh);
        MsgManager.AddListener(MsgHelper.Action("socket","action_event_data_need_refresh"), action_refresh_all_event);
		MsgManager.AddListener(MsgHelper.Action("system","load_over"),  		action_load_over_request);
        MsgManager.AddListener("data:action_svr_all_title_info_update",			action_title_new_update);
        MsgManager.AddListener("data:action_svr_all_title_info_inc_update",		action_title_inc_update);
        MsgManager.AddListener("data:action_svr_all_kingdom_title_info_update", action_kingdom_title_new_update);
		MsgManager.AddListener(MsgHelper.Action("ServerMap","action_open"),  		action_get_kingdom_title_info);
        MsgManager.AddListener(MsgHelper.Action("WorldMap", "action_open"), 	action_get_title_info);
        MsgManager.AddListener(MsgHelper.Action("data", "city_moved"), 			action_get_title_info);
		MsgManager.AddListener(MsgHelper.Action("data","action_event_update"),  			action_refresh_event);
        MsgManager.AddListener("data:action_svr_kvk_event_list_update", 					action_kvk_event_refresh);
        MsgManager.AddListener("data:action_svr_super_throne_event_list_update", 			action_skvk_event_refresh);
        MsgManager.AddListener("data:action_svr_ava_event_list_update", 					action_ava_event_refresh);
		MsgManager.AddListener("data:action_svr_theme_event_list_update", 					action_dark_force_event_refresh);
		MsgManager.AddListener("data:action_svr_self_title_update", 						action_get_rename_pop);
		MsgManager.AddListener("data:action_svr_market_status_update", 						action_get_trade_fair_flag);
		MsgManager.AddListener("data:action_svr_user_gift_list_update", 					action_svr_user_gift_list_update);
		MsgManager.AddListener("data:action_svr_research_update", 							action_svr_research_update);

		MsgManager.AddListener(MsgHelper.Action("user", "action_friend_list_need_update"), 	action_friend_list_need_update);
		MsgManager.AddListener(MsgHelper.Action("user", "action_group_list_need_update"), 	action_group_list_need_update);
		MsgManager.AddListener(MsgHelper.Action("user", "action_invite_list_need_update"), 	action_invite_list_need_update);

		MsgManager.AddListener(MsgHelper.Action("data", "action_svr_auction_flag_update"), CheckHotelShouldBubble);

		
		MsgManager.AddListener("data:action_svr_fortress_pos_list_update", 			action_svr_fortress_pos_list_update);
		MsgManager.AddListener("data:action_svr_fortress_pos_list_inc_update", 		action_svr_fortress_pos_list_inc_update);
        // State is reset after the listeners are added; the title list becomes empty rather than
        // null so UpdateBlock can merge into it.
        m_last_age          = -1;
        m_last_gem_num      = 0;
		s_score 			= 0;
		m_is_changing		= false;
        m_cache_aid         = -1;
		m_title_list		= new List<Title>();
        m_has_iap_poped     = false;
		m_last_castle_level = -1;
		m_trade_fair_flag	= false;
    }

	/// <summary>
	/// 动态数据请求出错，恢复常规定时请求.
	/// </summary>
	private static void action_request_err(Hashtable map)
	{
        // Error codes from 50000 up to but not including 60000 open an error dialog whose OK
        // action reloads, and return before any retry timer is scheduled.
        NetParam param = (NetParam)map["net_param"];
        int err_code = param.m_err_code;
        if (err_code >= 50000 && err_code < 60000)
        {
            Hashtable klv = new Hashtable();
            klv.Add("content", DocmData.GetErrorDesc(err_code));
            klv.Add("ok_callback", MsgHelper.Action("Error", "action_err_reload"));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), klv);
            return;
        }
        // Each known request type gets its periodic timer pulled to m_err_interval from now;
        // because SetNearestTimer only moves a timer earlier, a retry never postpones a poll that
        // was already due sooner.
        if (param != null)
        {
            switch (param.m_request_type)
            {
                case 0:
                    SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_BASE, TimerManager.GameTime() + m_err_interval, RefreshBase, null, CheckCanRequest);
                    break;
                case 6:
                    SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_UPDATE, TimerManager.GameTime() + m_err_interval, RefreshUpdate, null, CheckCanRequest);
                    break;
                case 7:
                    SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_IAP_PROMOTE, TimerManager.GameTime() + m_err_interval, RefreshIapPromote, null, CheckCanRequest);
                    break;
                case 8:
                    SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_CHAT, TimerManager.GameTime() + m_err_interval, RefreshChat, null, CheckCanRequest);
                    break;
                case 10:
                    SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_EVENT, TimerManager.GameTime() + m_err_interval, RefreshEvent, null, CheckCanRequest);
                    break;
                case 16:
                    {
                        // Only asynchronous type-16 requests are retried; the whole message map is
                        // stored as the timer parameter so RetryRequestGetData can resend the same
                        // NetParam.
                        if (!param.m_sync)
                        {
                            SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_RETRY_GET_DATA, TimerManager.GameTime() + m_err_interval, RetryRequestGetData, map);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
	}

	/// <summary>
	/// After loading finishes, requests the full title table and then a login data pull tagged with
	/// the timer refresh type.
	/// </summary>
	private static void action_load_over_request(Hashtable map)
	{
		MdNetParam mdNetParam = ManorModel.RequestAllTitleInfo();
		NetProtocol.AsyncRequest(mdNetParam);

		mdNetParam = LoginModel.RequestLoginGet("login over", false);
		mdNetParam.refresh_type = ((int)MD_REFRESH_TYPE.MD_REFRESH_TYPE_TIMER);
		NetProtocol.AsyncRequest(mdNetParam);
	}

	/// <summary>
	/// 获取头衔表.
	/// </summary>
	private static void action_get_title_info(Hashtable map)
	{
		MdNetParam request = TitleManager.GetRequestPlayerTitleTabelParam();
		NetProtocol.AsyncRequest(request);
	}

	private static void action_svr_user_gift_list_update(Hashtable map)
	{
		AllianceModel.UpdateAllianceMemberGiftList();
	}

	/// <summary>
	/// 获取国王区头衔数据.
	/// </summary>
	private static void action_get_kingdom_title_info(Hashtable map)
	{
		MdNetParam request = TitleManager.GetRequestServerTitleTabelParam((int)TITLE_RANGE.ALL);
		NetProtocol.AsyncRequest(request);
	}

	private static void action_svr_research_update(Hashtable map)
	{
		ResearchModel.ResetUserResearchLevelSum();
	}

	/// <summary>
	/// 动态数据请求成功，恢复常规定时请求.
	/// </summary>
	private static void action_request_suc(Hashtable map)
	{
        NetParam param = (NetParam)map["net_param"];
        if (param != null)
        {
            switch (param.m_request_type)
            {
                case 0:
					action_svr_login_update(map);
					action_svr_action_list_update(map);
                    break;
            }
        }
	}

    /// <summary>
    /// Checks can request
    /// </summary>
    /// <param name="timerinfo">Timerinfo.</param>
    private static bool CheckCanRequest(TimerInfo timerinfo)
    {
        MaintainInfo maintain = MaintainModel.GetMaintain();
        // 正在维护，维护后还有下次维护
        if (maintain.m_status == (int)MAINTAIN_STATUS.MAINTAINING)
        {
            return false;
        }
        // 是上次维护 还未维护
        if(maintain.m_status == (int)MAINTAIN_STATUS.TO_MAINTAIN)
        {
            if (timerinfo.m_type == (int)TIMER_TYPE.TIMER_TYPE_UPDATE)
            {
                return true;
            }
                
            return false;
        }

        if (DataManager.LoginOver == false)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 刷新基础数据.
    /// </summary>
    private static void RefreshBase(Hashtable type)
    {
		ForceSetTimer((int)TIMER_TYPE.TIMER_TYPE_BASE, TimerManager.GameTime() + Const.REQUEST_BASE_INTERVAL, RefreshBase, null, CheckCanRequest);

		MdNetParam mdNetParam = LoginModel.RequestLoginGet("datarefresh 213", true);
		NetProtocol.AsyncRequest(mdNetParam);
    }
    /// <summary>
    /// 刷新按钮数据.
    /// </summary>
    private static void RefreshUpdate(Hashtable type)
    {
        ForceSetTimer((int)TIMER_TYPE.TIMER_TYPE_UPDATE, TimerManager.GameTime() + Const.REQUEST_UPDATE_INTERVAL, RefreshUpdate, null, CheckCanRequest);

		// The update request goes to the static URL and is the one request type still allowed
		// while maintenance is pending.
		MdNetParam mdNetParam = new MdNetParam(Const.s_static_url, "update", (int)REQUEST_TYPE.UPDATE);
        NetProtocol.AsyncRequest(mdNetParam);
    }

    private static void RefreshIapPromote(Hashtable type)
    {
        ForceSetTimer((int)TIMER_TYPE.TIMER_TYPE_IAP_PROMOTE, TimerManager.GameTime() + Const.REQUEST_IAP_PROMOTE_INTERVAL, RefreshIapPromote, null, CheckCanRequest);

		MdNetParam mdNetParam = IapPromoteModel.RequestIapPromote();
        NetProtocol.AsyncRequest(mdNetParam);
    }

    private static void RefreshChat(Hashtable type)
    {
        ForceSetTimer((int)TIMER_TYPE.TIMER_TYPE_CHAT, TimerManager.GameTime() + Const.REQUEST_CHAT_GET_INTERVAL, RefreshChat, null, CheckCanRequest);

		MdNetParam mdNetParam = ChatModel.RequestChatGet();
        NetProtocol.AsyncRequest(mdNetParam);
    }

    private static void RefreshEvent(Hashtable type)
    {
        ForceSetTimer((int)TIMER_TYPE.TIMER_TYPE_EVENT, TimerManager.GameTime() + Const.REQUEST_EVENT_UPDATE_INTERVAL, RefreshEvent, null, CheckCanRequest);

		MdNetParam mdNetParam = EventModel.RequestAllEventInfo();
        NetProtocol.AsyncRequest(mdNetParam);
    }

    private static void RefreshMeta(Hashtable type)
    {
    }

    private static void RefreshMd5(Hashtable type)
    {
		// Same update request as RefreshUpdate but with two extra false flags and without
		// re-arming any timer.
		MdNetParam mdNetParam = new MdNetParam(Const.s_static_url, "update", (int)REQUEST_TYPE.UPDATE, false, false);
        NetProtocol.AsyncRequest(mdNetParam);
    }
	
	/// <summary>
	/// 资源头数据刷新，主要用于同步服务器时间.
	/// </summary>
	public static void action_res_header_update(Hashtable map)
	{
		DataTable header = DataManager.GetTable("res_header");
		if(header != null)
		{
			// The NetParam is read only when the header table exists; the else branch logs a
			// missing header.
			NetParam param = (NetParam)map["net_param"];
			
			if (!TimerManager.HasInitGameTime)
			{
				TimerManager.SetGameTime(header.m_timestamp);
                TimerManager.HasInitGameTime = true;
			}
			else if (param.m_time_cost < s_sync_time)
			{
				TimerManager.SetGameTime(header.m_timestamp);
				// After resetting, a gap above 1.0 between the header timestamp and game time is
				// logged to both the remote log and the console with request type and sequence
				// number.
				if(Mathf.Abs(header.m_timestamp - TimerManager.GameTime()) > 1.0f)
				{
					LogManager.CBLog(CB_LOG_TYPE.OTHER, "DataRefreshCtl Time Sync Error! : game - svr = " + (TimerManager.GameTime() - header.m_timestamp) + ", request type = " + param.m_request_type + ", seq_num = " + param.m_seq_num);
					Debug.LogError("DataRefreshCtl Time Sync Error! : game - svr = " + (TimerManager.GameTime() - header.m_timestamp) + ", request type = " + param.m_request_type + ", seq_num = " + param.m_seq_num);
				}
			}
		}
		else
		{
			Debuger.LogError("[action_res_header_update]: error. header not exist.");
		}
	}
	
	/// <summary>
	/// 登录数据刷新.
	/// </summary>
	public static void action_svr_login_update(Hashtable map)
	{
        // The current run time is read before the timer is removed so it can still take part in
        // the minimum below; the new time is never later than the old schedule.
        long next_time = TimerManager.GetNextRunTime((int)TIMER_TYPE.TIMER_TYPE_BASE);

		UserData.SwitchServer(PlayerModel.GetSelfPlayerDetail().m_svr_id);
        UserData.SwitchKindom(PlayerModel.GetSelfPlayerDetail().m_kindom_id);

        TimerManager.RemoveTimer((int)TIMER_TYPE.TIMER_TYPE_BASE);
        // Starts from now plus the base interval and lowers it to each later positive deadline;
        // zero or negative values mean no deadline. Example: now 1000, interval 60 gives 1060, a
        // prior run at 1030 lowers it to 1030, and a gem mine ending at 1020 lowers it to 1020.
        long timer_time     = TimerManager.GameTime() + Const.REQUEST_BASE_INTERVAL;
        if (timer_time > next_time)
        {
            timer_time = next_time;
        }

        long nearest_time = GemMineModel.GetNearestEndTime();
        if (nearest_time > 0 && nearest_time < timer_time)
        {
            timer_time = nearest_time;
        }

        nearest_time = JailModel.GetNearestEndTime();
        if (nearest_time > 0 && nearest_time < timer_time)
        {
            timer_time = nearest_time;
        }

		nearest_time = EquipmentModel.GetNearestUpdateTime();
        if (nearest_time > 0 && nearest_time < timer_time)
        {
            timer_time = nearest_time;
        }

        nearest_time = BountyModel.GetNextRefreshTime();
        if (nearest_time > 0 && nearest_time < timer_time)
        {
            timer_time = nearest_time;
        }

        nearest_time = QuestModel.GetTimeQuestRunningEndTime(1);
        if (nearest_time > 0 && nearest_time < timer_time)
        {
            timer_time = nearest_time;
        }

        nearest_time = QuestModel.GetTimeQuestRunningEndTime(2);
        if (nearest_time > 0 && nearest_time < timer_time)
        {
            timer_time = nearest_time;
        }

        nearest_time = QuestModel.GetTimeQuestRunningEndTime(6);
        if (nearest_time > 0 && nearest_time < timer_time)
        {
            timer_time = nearest_time;
        }

		nearest_time = PlayerModel.GetDragonStatusUpdateTime();
        if (nearest_time > 0 && nearest_time < timer_time)
        {
            timer_time = nearest_time;
        }

		nearest_time = DragonTrialModel.GetNearestUpdateTime();
        if (nearest_time > 0 && nearest_time < timer_time)
        {
            timer_time = nearest_time;
        }

		nearest_time = DragonTrialModel.GetRegularGiftData().m_vanish_time;
		if (nearest_time > 0 && nearest_time < timer_time)
		{
			timer_time = nearest_time;
		}

		nearest_time = DragonSkinModel.GetCurrDragonSkinExpireTime();
		if (nearest_time > 0 && nearest_time < timer_time)
		{
			timer_time = nearest_time;
		}

		// The earliest march end time is considered too; outside the guide it is pushed back by
		// FORCE_FRESH_ACTION_DELAY_TIME before competing with the other deadlines.
		List<ActionDetail> actionList = ActionModel.GetAllActionDetail();
		if (actionList.Count > 0)
		{
			long nearestActionTime = Int64.MaxValue;
			for(int index = 0; index < actionList.Count; index ++)
			{
				if (actionList[index].m_time_end < nearestActionTime)
				{
					nearestActionTime = actionList[index].m_time_end;
				}
			}
			if (nearestActionTime != Int64.MaxValue  && !GuideModel.IsGuideing())
			{
				nearestActionTime = nearestActionTime + Const.FORCE_FRESH_ACTION_DELAY_TIME;
			}

			if (nearestActionTime < timer_time)
			{
				timer_time = nearestActionTime;
			}
		}

        SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_BASE, timer_time, RefreshBase, null, CheckCanRequest);

		// The age-change confirmation opens once while the city reports a change in progress;
		// m_is_changing resets when the change ends so the next change prompts again.
		if (CityModel.IsAgeChanging() == true)
		{
			if (m_is_changing == false)
			{
				m_is_changing		= true;

				Hashtable param		= new Hashtable();
				int age				= PlayerModel.Age();
				string str			= "";
				DocmBaseData.Age age_data = new DocmBaseData.Age();
				DocmBaseData.Age age_data_next = new DocmBaseData.Age();
				// If either the current or next age record is missing, the prompt text stays empty
				// but the prompt still opens.
				if(DocmData.TryAgeById(age, ref age_data) && DocmData.TryAgeById(age + 1, ref age_data_next))
				{
					str             = DocmData.GetErrorDesc((int)ERR_CODE.AGE_CHANGE_CONFIRM, age_data.name + "&" + age_data_next.name);
				}
				param.Add("layer",		true);
				param.Add("text",		str);
				param.Add("call_back",	MsgHelper.Action("FreeMap", "action_age_change"));
				MsgManager.Broadcast(MsgHelper.Action("GuideWarning", "action_open"), param);
			}
		}
		else
		{
			m_is_changing = false;
		}

		// The age effect plays only when a real previous age exists and differs from the current
		// one.
		if (m_last_age != -1 && m_last_age != PlayerModel.Age())
		{
			BuildingModel.UpdateCacheBuildingRes();
			MsgManager.Broadcast(MsgHelper.Action("Effect", "action_age_effect"), new Hashtable());
		}
		m_last_age = PlayerModel.Age();

		if (Const.WITH_GAME_CENTER)
		{
			long score = PlayerModel.GetSelfPlayerDetail().m_force;
			if (score != s_score)
			{
				s_score = score;
				CGameCenter.ReportScore(score);
			}
		}

		// A drop in gems between two login updates is tracked as spending; increases and equal
		// values are not.
		int new_gem = UserData.GetGems();
		if (new_gem < m_last_gem_num)
		{
			FlurryStat.TrackFacebookEvent ("fb_mobile_spent_credits");
		}
		m_last_gem_num = new_gem;
    }
    
    /// <summary>
    /// 预警数据刷新.
    /// </summary>
    public static void action_svr_p_action_list_update(Hashtable map)
    {
		MsgManager.Broadcast(MsgHelper.Action("system","action_attack_warning_update"), null);
    }

	/// <summary>
	/// 行军数据刷新.
	/// </summary>
	public static void action_svr_action_list_update(Hashtable map)
	{
		List<ActionDetail> actions = ActionModel.GetAllActionDetail();
		MsgManager.Broadcast("data:action_svr_map_action_update", new Hashtable());
		MsgManager.Broadcast(MsgHelper.Action("system","action_attack_warning_update"), null);

		ActionModel.CheckActionChanged(actions);
	}

    /// <summary>
    /// Sets the nearest timer.
    /// </summary>
	public static void SetNearestTimer(int type, long sync_time, Callback<Hashtable> callback, Hashtable param = null, Callback2<bool, TimerInfo> check_can_request = null)
    {
        TimerInfo timer  = TimerManager.GetTimer(type);
        if (timer == null)
        {
            timer = new TimerInfo(long.MaxValue, null, -1);
        }
        if (sync_time > timer.m_run_time)
        {
            return;
        }
        timer.m_run_time            = sync_time;
        timer.m_type                = type;
        timer.m_call_back           = callback;
        timer.m_check_can_request   = check_can_request;
		// A null param keeps any parameter the timer already held instead of clearing it.
		if(param != null)
		{
			timer.m_param			= param;
		}
        TimerManager.AddTimer(timer);
    }
    /// <summary>
    /// Forces the set timer.
    /// </summary>
	private static void ForceSetTimer(int type, long sync_time, Callback<Hashtable> callback, Hashtable param = null, Callback2<bool, TimerInfo> check_can_request = null)
    {
        TimerInfo timer             = TimerManager.GetTimer(type);
        if (timer == null)
        {
            timer = new TimerInfo(long.MaxValue, null, -1);
        }
        timer.m_run_time            = sync_time;
        timer.m_type                = type;
        timer.m_call_back           = callback;
        timer.m_check_can_request   = check_can_request;
		if(param != null)
		{
			timer.m_param			= param;
		}
        TimerManager.AddTimer(timer);
    }

    /// <summary>
    /// 刷新地图块数据.
    /// </summary>
    private static void action_svr_map_update(Hashtable map)
    {
        DataTable table = DataManager.GetTable("svr_map_new");
        if (table != null)
        {
            if (map.ContainsKey("svr_map_new"))
            {
                NetParam cache = (NetParam)map["svr_map_new"];
                MapModel.Save(cache, table.m_data);
                MsgManager.Broadcast("data:action_svr_map_tip_update", new Hashtable());
                MsgManager.Broadcast("data:action_svr_map_action_update", new Hashtable());
                MsgManager.Broadcast("data:action_svr_map_load_done", new Hashtable());
            }
            else
            {
                Debug.LogError("the svr_map hashtable is null");
            }
        }
        else
        {
            Debug.LogError("the svr_map table is null");
        }
    }

    /// <summary>
    /// Merges an incremental map block and sends the same three broadcasts as the full update.
    /// </summary>
    private static void action_svr_map_inc_update(Hashtable map)
    {
        DataTable table = DataManager.GetTable("svr_map_inc_new");
        if (table != null)
        {
            MapModel.Merge(table.m_data);
            MsgManager.Broadcast("data:action_svr_map_tip_update", new Hashtable());
            MsgManager.Broadcast("data:action_svr_map_action_update", new Hashtable());
            MsgManager.Broadcast("data:action_svr_map_load_done", new Hashtable());
        }
        else
        {
            Debug.LogError("the svr_map table is null");
        }
    }

    private static void action_svr_list_update(Hashtable map)
    {
		ServerModel.Save();
		MsgManager.Broadcast("data:action_svr_list_load_done", new Hashtable());
    }

    /// <summary>
    /// Schedules the next update poll, clamped to a future maintenance start or end that falls
    /// before it. Example: now 100, interval 60 gives 160; begin at 130 lowers it to 130; an end at
    /// 150 is not earlier, so 130 stays.
    /// </summary>
    private static void action_op_maintain_update(Hashtable map)
    {
		long timer_time     = TimerManager.GameTime() + Const.REQUEST_UPDATE_INTERVAL;
		MaintainInfo inMaintain = MaintainModel.GetMaintain();
		if (TimerManager.GameTime() < inMaintain.m_begin_time && timer_time > inMaintain.m_begin_time)
		{
			timer_time = inMaintain.m_begin_time;
		}
		if (TimerManager.GameTime() < inMaintain.m_end_time && timer_time > inMaintain.m_end_time)
		{
			timer_time = inMaintain.m_end_time;
		}

        SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_UPDATE, timer_time, RefreshUpdate, null, CheckCanRequest);
    }

    /// <summary>
    /// Schedules the next promotion poll at the earliest end time among available promotions,
    /// capped at one normal interval.
    /// </summary>
    private static void action_iap_promote_update(Hashtable map)
    {
        long timer_time = TimerManager.GameTime() + Const.REQUEST_IAP_PROMOTE_INTERVAL;
        if (IapPromoteModel.HasIapPromote())
        {
            Dictionary<int, IapPromoteDetail> detailDict = IapPromoteModel.GetAllIapPromoteDetail();
            foreach (KeyValuePair<int, IapPromoteDetail> pairs in detailDict)
            {
                if (pairs.Value.m_is_available && pairs.Value.m_end_time < timer_time)
                {
                    timer_time = pairs.Value.m_end_time;
                }
            }
            IapPromoteModel.CheckIapHasDownload();
            // The promotion window opens only on the first update that has promotions, until Init
            // clears the flag.
            if (!m_has_iap_poped)
            {
                MsgManager.Broadcast("iap:action_iap_promote_open", new Hashtable());
                m_has_iap_poped = true;
                // 按戦略进出游戏不再有弹框
            }
        }
        else
        {
            // With no promotions, polls again 2 units later instead of waiting a full interval.
            timer_time = TimerManager.GameTime() + 2;
        }
        SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_IAP_PROMOTE, timer_time, RefreshIapPromote, null, CheckCanRequest);
    }

	/// <summary>
	/// Re-arms the chat poll; on the first update while chat status is false it marks chat active
	/// and fetches the kingdom channel, plus the alliance channel when the player has joined one,
	/// using the same range arguments for both.
	/// </summary>
	private static void action_chat_update(Hashtable map)
	{
		long timer_time     = TimerManager.GameTime() + Const.REQUEST_CHAT_GET_INTERVAL;
		SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_CHAT, timer_time, RefreshChat, null, CheckCanRequest);

		if (ChatModel.GetChatStatus() == false)
		{
			ChatModel.SetChatStatus(true);

			MdNetParam mdNetParam = ChatModel.RequestGetMessageRange(ChatModel.GetKingdomChannelId(), 0, 0, 40);
			NetProtocol.AsyncRequest(mdNetParam);

			if (AllianceModel.HasJoin())
			{
				mdNetParam = ChatModel.RequestGetMessageRange(ChatModel.GetAllianceChannelId(), 0, 0, 40);
				NetProtocol.AsyncRequest(mdNetParam);
			}

			MsgManager.Broadcast("data:action_chat_main_update", new Hashtable());
		}
	}

	/// <summary>
	/// The event poll interval comes from EventModel rather than a constant, so the event data
	/// itself controls how often it is refreshed.
	/// </summary>
	private static void action_event_update(Hashtable map)
	{
		List<EventBrief> eventList = EventModel.GetEventBriefList();
		long timer_time = TimerManager.GameTime() + EventModel.GetIntervalTime();
		SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_EVENT, timer_time, RefreshEvent, null, CheckCanRequest);

		MsgManager.Broadcast("data:action_event_main_update", new Hashtable());
	}

	private static void action_refresh_event()
	{
		MdNetParam mdNetParam = EventModel.RequestAllEventInfo();
		NetProtocol.AsyncRequest(mdNetParam);
	}

	private static void action_svr_reward_window_new_update(Hashtable map)
	{

	}

	/// <summary>
	/// Schedules the meta timer, whose callback RefreshMeta has an empty body.
	/// </summary>
	private static void action_meta_update(Hashtable map)
	{
		long timer_time     = TimerManager.GameTime() + Const.REQUEST_ASSET_INTERVAL;
		SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_META, timer_time, RefreshMeta, null, CheckCanRequest);
	}

	private static void action_send_net_log(Hashtable map)
	{
		string log_content = (string)map["log_content"];
		LogUtil.OperateLog(log_content);
	}

	/// <summary>
	/// The first md5 update only loads the local md5 list; later updates compare it and either
	/// reload the game or fetch changed modules.
	/// </summary>
	private static void action_op_md5_update(Hashtable map)
	{
        // in new md5 process,we have too init md5 list from the local,so if the init is fail,we need to 
        // reinit the md5 list;
        if (!Md5Model.IsInitModuleMd5())
        {
            Md5Model.InitModuleMd5List();
        }
        else
        {
            List<string> module_list = new List<string>();
            bool need_reload = false;
            Md5Model.CheckAndUpdateMd5(ref need_reload, ref module_list);
            // if need reload the reload the game
            if (need_reload)
            {
                // A reload returns before the update timer is rescheduled.
                MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
                return;
            }
            else
            {
                // get some module data from net to update
                for (int i = 0; i < module_list.Count; i++)
                {
                    SendGetDataRequest(module_list[i]);
                }
            }
        }

		// Same maintenance clamp as action_op_maintain_update, so the update poll lands no later
		// than a coming maintenance boundary.
		long timer_time = TimerManager.GameTime() + Const.REQUEST_UPDATE_INTERVAL;
		MaintainInfo inMaintain = MaintainModel.GetMaintain();
		if (TimerManager.GameTime() < inMaintain.m_begin_time && timer_time > inMaintain.m_begin_time)
		{
			timer_time = inMaintain.m_begin_time;
		}
		if (TimerManager.GameTime() < inMaintain.m_end_time && timer_time > inMaintain.m_end_time)
		{
			timer_time = inMaintain.m_end_time;
		}
        SetNearestTimer((int)TIMER_TYPE.TIMER_TYPE_UPDATE, timer_time, RefreshUpdate, null, CheckCanRequest);
	}

    /// <summary>
    /// Only the new_maintain module is fetched here; any other module name is ignored.
    /// </summary>
    private static void SendGetDataRequest(string module_name)
    {
        if (module_name == "new_maintain")
        {
            MdNetParam mdNetParam = Md5Model.RequestGetData(module_name);
            NetProtocol.AsyncRequest(mdNetParam);
        }
    }

    /// <summary>
    /// Resends the NetParam stored in the timer parameter by action_request_err.
    /// </summary>
    private static void RetryRequestGetData(Hashtable hash_param)
    {
        NetParam param = (NetParam)hash_param["net_param"];
        NetProtocol.AsyncRequest(param);
    }

	public static void action_svr_broadcast_update(Hashtable map)
	{
		BroadcastModel.UpdateBroadcast();
		MsgManager.Broadcast("data:action_broadcast_update", new Hashtable());
	}

	/// <summary>
	/// 邮件数据
	/// </summary>
	/// <param name="hash_param">Hash_param.</param>
	private static void action_mail_update(Hashtable hash_param)
	{
		JSONObject playerJson = UserData.GetPlayerJson();
		if (JSONObject.IsValid(playerJson))
		{
			int aid = (int)playerJson["aid"].l;
			if (aid != m_cache_aid)
			{
				// The first observation after Init only stores the id, so an existing membership
				// at login is not treated as a fresh join.
				if (m_cache_aid != -1)
				{
					if (m_cache_aid == 0 && aid > 0 || m_cache_aid > 0 && aid > 0)
					{
						MailModel.UpdateInviteMail((int)MailType.TYPE_MY_ALLIANCE);
					}

					if (m_cache_aid == 0 && aid > 0)
					{
						// 重新拉取一下用户的联盟频道
						string channelId = ChatModel.GetAllianceChannelId();
						ChatChannelModel.UpdateInfoWhenJoin(channelId);
						MsgManager.Broadcast(MsgHelper.Action("system", "action_join_alliance"), null);
					}
				}
				m_cache_aid = aid;
			}
		}
	}

	/// <summary>
	/// If the stored language id resolves to a different language item, the stored setting is
	/// rewritten to that item's id.
	/// </summary>
	private static void action_language_update(Hashtable param)
	{
		int local_id                = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
        PlayerLanguageItem item     = SettingModel.GetPlayerLanguageById(local_id);
        if (item.m_id != local_id)
        {
            ConfigUtil.ModifyField(ConfigType.LANGUAGE, new JSONObject(item.m_id));
        }
	}

	private static void action_socket_data_updated(Hashtable param)
	{

	}

	/// <summary>
	/// A full title update replaces the baseline m_title_list that later incremental updates merge
	/// into.
	/// </summary>
	private static void action_title_new_update(Hashtable param)
	{
		ManorModel.UpdateAllTitleInfo();
		m_title_list = ManorModel.ParseTitleOwner();
		TitleManager.UpdateAllPlayerTitle();
	}

	private static void action_kingdom_title_new_update(Hashtable param)
	{
		SuperManorModel.UpdateTitleList();
		IronThroneModel.UpdateServerTitleList();
		TitleManager.UpdateAllKingdomTitle();
	}	

	/// <summary>
	/// An incremental title update merges changed owners into the baseline and redraws their map
	/// blocks before updating player titles.
	/// </summary>
	private static void action_title_inc_update(Hashtable param)
	{
		ManorModel.UpdateAllTitleIncInfo();
		List<Title> title_list = ManorModel.UpdateTitleOwner();
		UpdateBlock(title_list);
		TitleManager.UpdateAllPlayerTitle_Inc();
	}

	/// <summary>
	/// Merges incoming titles into m_title_list and collects city ids whose blocks need redrawing.
	/// A title matches on both m_id and m_title_sid; an unchanged occupant and server leaves it
	/// alone, otherwise the new owner on the current map server and the old owner are both queued
	/// and the entry is replaced.
	/// </summary>
	private static void UpdateBlock(List<Title> title_list)
	{
		if (m_title_list == null)
		{
			return;
		}
		bool is_changed = false;
		List<int> update_cid_list = new List<int>();
		for (int i = 0; i < title_list.Count; i++)
		{
			bool is_exist = false;
			for (int j = 0; j < m_title_list.Count; j++)
			{
				if (title_list[i].m_id == m_title_list[j].m_id)
				{
					if (title_list[i].m_title_sid == m_title_list[j].m_title_sid)
					{
						if (title_list[i].m_occupy_player_id == m_title_list[j].m_occupy_player_id
							&& title_list[i].m_sid == m_title_list[j].m_sid)
						{
							is_exist = true;
							break;
						}
						if (title_list[i].m_owner_cid != 0
						    && title_list[i].m_sid == MapModel.GetMapSvrId())
						{
							update_cid_list.Add(title_list[i].m_owner_cid);
						}
						if (m_title_list[j].m_owner_cid != 0)
						{
							update_cid_list.Add(m_title_list[j].m_owner_cid);
						}
						is_exist = true;
						m_title_list[j] = title_list[i];
						break;
					}
				}
			}
			// Titles with no match are appended, and their owner is queued only when it sits on
			// the current map server.
			if (!is_exist)
			{
				m_title_list.Add(title_list[i]);
				if (title_list[i].m_owner_cid != 0
				    && title_list[i].m_sid == MapModel.GetMapSvrId())
				{
					update_cid_list.Add(title_list[i].m_owner_cid);
				}
			}
		}

		// The redraw broadcast is sent on every call, with force_update set, even when no city id
		// was collected.
		is_changed = true;
		if (is_changed)
		{
			Hashtable map = new Hashtable();
			map.Add("cid_list", update_cid_list);
			map.Add("force_update", true);
			MsgManager.Broadcast("data:action_update_block_list", map);
		}
	}
	/// <summary>
	/// Pushes the base timer a full interval out and requests login data at once; the message must
	/// carry a bool under is_all, which selects the timer refresh type.
	/// </summary>
	private static void action_refresh(Hashtable param)
	{
        ForceSetTimer((int)TIMER_TYPE.TIMER_TYPE_BASE, TimerManager.GameTime() + Const.REQUEST_BASE_INTERVAL, RefreshBase, null, CheckCanRequest);
		bool is_all 	= (bool)param["is_all"];
		RquestLoginGet(is_all);
	}

	private static void RquestLoginGet(bool is_all)
	{
		MdNetParam mdNetParam = LoginModel.RequestLoginGet("datarefresh 941", false);
		if(is_all)
		{
			mdNetParam.refresh_type = ((int)MD_REFRESH_TYPE.MD_REFRESH_TYPE_TIMER);
		}
		NetProtocol.AsyncRequest(mdNetParam);
	}

	/// <summary>
	/// Each event refresher updates ThemeEventModel and broadcasts only when the has-event flag
	/// differs from the previous call.
	/// </summary>
	private static void action_kvk_event_refresh(Hashtable param)
	{
		ThemeEventModel.SetKvkStatus(param);
		ThemeEventModel.SetKvkKindomIdList();
		if (m_last_kvk_status != ThemeEventModel.HasKvkEvent())
		{
			MsgManager.Broadcast("data:kvk_event_update", new Hashtable());
		}
		m_last_kvk_status = ThemeEventModel.HasKvkEvent();
	}

	private static void action_skvk_event_refresh(Hashtable param)
	{
		ThemeEventModel.SetSKvkStatus();
		ThemeEventModel.SetIronThroneEventStatus();
		ThemeEventModel.SetSKvkKindomIdList();
		if (m_last_skvk_status != ThemeEventModel.HasSKvkEvent())
		{
			MsgManager.Broadcast("data:skvk_event_update", new Hashtable());
		}
		m_last_skvk_status = ThemeEventModel.HasSKvkEvent();
	}

	private static void action_ava_event_refresh(Hashtable param)
	{
		ThemeEventModel.SetAvaStatus();
		ThemeEventModel.SetAvaSidAndAidList();
		// The ava broadcast also fires when the player's alliance id changed since the last call.
		if (m_last_ava_status != ThemeEventModel.HasAvaEvent() || m_last_aid != AllianceModel.AllianceId())
		{
			MsgManager.Broadcast("data:ava_event_update", new Hashtable());
		}
		m_last_ava_status = ThemeEventModel.HasAvaEvent();
		m_last_aid = AllianceModel.AllianceId();
	}

	private static void action_dark_force_event_refresh(Hashtable param)
	{
		ThemeEventModel.SetDarkForceEventStatus();
	}

	/// <summary>
	/// Shows a one-button notice only when the title's remaining time is within 2 of its full
	/// duration, meaning it was just granted. Example: duration 3600 and 3599 left gives 3599 &gt;=
	/// 3598, so it shows.
	/// </summary>
	private static void action_get_rename_pop(Hashtable param)
	{
		Title title = PlayerModel.GetSelfTitleById(601);
		long time = title.m_end_time - TimerManager.GameTime();
		if (time >= title.m_duration_time - 2)
		{
			Hashtable confirm_param = new Hashtable();
			confirm_param.Add("status", (int)ERROR_STATUS_TYPE.OTHER);
			confirm_param.Add("content", DocmData.GetErrorDesc((int)ERR_CODE.HAS_GOT_RENAME_TITLE));
			confirm_param.Add("button_num", (int)ERROR_BUTTON_NUM.ONE);
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), confirm_param);
		}
	}

	/// <summary>
	/// Asks the free map buildings to refresh only when the trade result differs from the last one
	/// seen.
	/// </summary>
	private static void action_get_trade_fair_flag(Hashtable param)
	{
		bool has_my_trade = TradeFairModel.IsMyTradeUpdated();
		if (has_my_trade != m_trade_fair_flag)
		{
			MsgManager.Broadcast(MsgHelper.Action("user", "refresh_free_map_building"), null); 
		}
		m_trade_fair_flag = has_my_trade;
	}

	private static void action_friend_list_need_update(Hashtable param)
	{
		MdNetParam mdNetParam = ContactsModel.RequestFriendList();
		NetProtocol.AsyncRequest(mdNetParam);
	}

	private static void action_group_list_need_update(Hashtable param)
	{
		MdNetParam mdNetParam = ContactsModel.RequestChatGroupList();
		NetProtocol.AsyncRequest(mdNetParam);
	}

	private static void action_invite_list_need_update(Hashtable param)
	{
		MdNetParam mdNetParam = ContactsModel.RequestInviteList();
		NetProtocol.AsyncRequest(mdNetParam);
	}

	/// <summary>
	/// A full fortress list clears the existing buff areas before applying; the incremental list
	/// applies on top and then broadcasts its own update.
	/// </summary>
	private static void action_svr_fortress_pos_list_update(Hashtable param)
	{
		DataTable fortress_data = DataManager.GetTable("svr_fortress_pos_list");

		MapModel.RemoveFortressBuffArea();

		UpdateFortressPos(fortress_data);
	}

	private static void action_svr_fortress_pos_list_inc_update(Hashtable param)
	{
		DataTable fortress_data = DataManager.GetTable("svr_fortress_pos_list_inc");

		UpdateFortressPos(fortress_data);

		MsgManager.Broadcast(MsgHelper.Action("system","action_svr_fortress_pos_inc_list_update"), new Hashtable());
	}

	/// <summary>
	/// Waits 3 units of game time before requesting all event info, using a one-shot timer of type
	/// -1.
	/// </summary>
	private static void action_refresh_all_event(Hashtable param)
	{

        TimerManager.AddTimer(new TimerInfo(TimerManager.GameTime() + 3, new Callback<Hashtable>(
            (hash_param) => 
            {
                MdNetParam mdNetParam = EventModel.RequestAllEventInfo();
                NetProtocol.AsyncRequest(mdNetParam);
            }),-1));
	}

	/// <summary>
	/// Converts fortress table entries keyed by map position into colour nodes; a null table or
	/// invalid data leaves the buff areas untouched.
	/// </summary>
	private static void UpdateFortressPos(DataTable fortress_data)
	{
		List<Color_master.AidColorNode> pos_list = new List<Color_master.AidColorNode>();
		if (fortress_data != null && JSONObject.IsValid(fortress_data.m_data))
		{
			JSONObject objs = fortress_data.m_data;
			JSONObject.JsonBetterList<string> keys = objs.keys;
			foreach (string key in keys)
			{
				JSONObject data = objs[key];
				if (JSONObject.IsValid(data))
				{
					Color_master.AidColorNode node = new Color_master.AidColorNode();
					// Keys must be integer positions, since int.Parse throws on anything else.
					node.pos = int.Parse(key);

					MapModel.CheckChangedFortressBuffAreaTile(node);

					// Entries with more than two values supply alliance, owner and building state;
					// an alliance id of 0 or a shorter entry marks the node inactive with status
					// -1.
					if(data.list_count > 2)
					{
						node.aid 			= (int)data[0].n1;
						node.own_aid		= (int)data[1].l;
						node.building_state	= (int)data[2].l;
						int relation = AllianceModel.GetAVAEventRelation(node.aid);
						node.status = 1;
						if (node.aid == 0) 
						{
							node.status = -1;
						}
						// The alliance relation value is cast straight to the colour enum, so
						// relation codes and COLOR_TYPE values must stay aligned.
						node.color	= (Color_master.COLOR_TYPE)relation;
					}
					else
					{
						node.status = -1;
					}
					pos_list.Add(node);
				}
			}
			MapModel.UpdateFortressBuffArea(pos_list);
			MapModel.UpdateFortressBuffAreaCache();
		}
	}

	/// <summary>
	/// Tracks the hotel auction: once the auction has ended the current id is cleared; while it
	/// runs, a new id updates both current and last ids, and an unchanged id leaves the current id
	/// as it was.
	/// </summary>
	private static void CheckHotelShouldBubble(Hashtable param)
	{
		long newId = BlackMarketModel.GetHotelAuctionId();
		long endTime = BlackMarketModel.GetAuctionEndTime();
		if (TimerManager.GameTime() >= endTime)
		{
			BlackMarketModel.CurHotelAuctionId = 0;
			return;
		}
		if ( newId != BlackMarketModel.LastHotelAuctionId)
		{
			BlackMarketModel.CurHotelAuctionId = newId;
			BlackMarketModel.LastHotelAuctionId = newId;
		}
	}
}
