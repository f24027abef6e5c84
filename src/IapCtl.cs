/*
 * Controls the in-app purchase window. On open it makes sure the purchase service is ready, logs
 * which promotion projects are on offer, then gathers product and promotion lists into the render
 * parameters. Button handlers find the pressed item by walking up the transform tree to an item
 * whose name carries its ids, run a purchase coroutine, and pass the resulting error code to
 * HandleErrCode, which opens an error dialog or refreshes the window. m_type, m_product_id and
 * m_ipb remember the last purchase so action_retry can repeat it, and m_is_buying blocks the close
 * logging and render while a purchase runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


public class IapCtl : WindowBaseCtl
{
	/// <summary>
	/// Records which kind of purchase ran last, so action_retry and HandleErrCode know whether
	/// m_product_id or m_ipb describes it.
	/// </summary>
	private enum PURCHASE_TYPE
	{
		IAP = 0,
		IAP_PROMOTE = 1,
	}

	private string m_product_id = null;
	private IapPromoteBrief m_ipb = null;
	private int m_type;
	private bool m_is_buying = false;
	private long m_open_time;
	/// <summary>
	/// Sorted project ids of the last seen promotion under key 1, compared by CheckIapHasChanged to
	/// decide whether the list should be repositioned.
	/// </summary>
	private List<long> m_theme_iap_project_list = new List<long>();//存储商品项目信息

	//用于初始化，在游戏开始的时候第一行调用，确保放在最前面
	public static void Init ()
	{
		// Successful purchase callbacks from the data layer are routed to action_refresh_window of
		// the Iap plugin.
		MsgManager.AddListener (MsgHelper.Action ("data", "action_buy_iap_suc_callback"), MsgHelper.Action ("Iap", "action_refresh_window"), false);
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));

		m_is_buying = false;

		//iap没有任何问题
		if (!IapPurchase.CanPurchase())
		{
			// If purchasing is not ready, the service is initialised once and checked again below;
			// a second failure shows an error dialog instead of the shop.
			yield return StartCoroutine(IapPurchase.InitIapUtil());
		}

		if(IapPurchase.CanPurchase())
		{
            	 IapPromoteBrief ipb=IapPromoteModel.GetTopIapPromote();
			Dictionary<string, JSONObject> cb_data = AddCBLogTail();
			LogManager.CBLog(CB_LOG_TYPE.IAP, "iap_main_scene_open", cb_data);
			m_open_time = TimerManager.GameTime();
			GetIapInfo(hash_param);
		}
		else
		{
			Hashtable hash = new Hashtable();
			hash.Add("content", DocmData.GetErrorDesc(10037));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
		}
		yield break;
	}

	private IEnumerator action_refresh_window(Hashtable hash_param)
	{
		bool re_pos = true;
		if(hash_param.ContainsKey("re_pos"))
		{
			// Callers may pass "re_pos"; without it the window is repositioned by default.
			re_pos = (bool)hash_param["re_pos"];
		}
		GetIapInfo(hash_param, re_pos);
		yield break;
	}

	// 因为之后还要带数据去iap_package，iap中显示数据
	private void GetIapInfo(Hashtable hash_param, bool re_pos = true)
	{
		//商品列表
		List<IapBrief> ib_list = IapModel.GetIapBriefList();

		//折扣列表
		Dictionary<int, IapPromoteDetail> ipd_dict = IapPromoteModel.GetAllIapPromoteDetail();
		bool is_changed = CheckIapHasChanged(ipd_dict);
		// An explicit true always repositions, while false is overridden when the promotion set
		// changed. For example, after a successful purchase re_pos is false, so the list keeps its
		// place unless the promoted projects differ. CheckIapHasChanged runs either way, so the
		// stored project list stays current.
		if (!re_pos) re_pos = is_changed;

		// 数据>表现>视图，所以数据先准备好，然后传入隔离数据和表现
		AddParam(hash_param, "re_pos", re_pos);
		AddParam(hash_param, "ipd_dict", ipd_dict);
		AddParam(hash_param, "ib_list", ib_list);
		RenderView(hash_param);
	}


	private bool CheckIapHasChanged(Dictionary<int, IapPromoteDetail> ipd_dict)
	{
		// Only the promotion under key 1 is compared, and the dictionary indexer requires that key
		// to exist.
		IapPromoteDetail normal_ipd=ipd_dict[1];
		if(!normal_ipd.m_is_available)
		{
			// When the promotion is unavailable, a change is reported only if ids were stored from
			// an earlier visible promotion.
			if (m_theme_iap_project_list.Count == 0)//无折扣
				return false;//无折扣
			m_theme_iap_project_list.Clear();//折扣过期 清理旧数据
			return true;//或者前一次有优惠，这一次没有
		}


		//先判断两次数量是否相等，然后才判断里面每一项是否相等
		if(normal_ipd.m_ipb_list.Count != m_theme_iap_project_list.Count)
		{
			// A different count is already a change, so the stored list is rebuilt from the new
			// ids, sorted, and true is returned without comparing items.
			m_theme_iap_project_list.Clear ();
			for(int i=0;i<normal_ipd.m_ipb_list.Count;i++)
			{
				m_theme_iap_project_list.Add(normal_ipd.m_ipb_list[i].m_project_id);
			}
			m_theme_iap_project_list.Sort ();
			return true;
		}

		List<long> project_list = new List<long> ();
		for(int i=0;i<normal_ipd.m_ipb_list.Count;i++)
		{
			project_list.Add(normal_ipd.m_ipb_list[i].m_project_id);
		}
		// Both lists are sorted so arrival order does not matter: stored [3, 5] against new ids
		// [5, 3] gives no change, while new ids [3, 7] differ at index 1 and replace the stored
		// list.
		project_list.Sort ();
		
		for(int i=0;i<project_list.Count;i++)
		{
			if(project_list[i] != m_theme_iap_project_list[i])
			{
				m_theme_iap_project_list.Clear ();
				for(int j=0;j<normal_ipd.m_ipb_list.Count;j++)
				{
					m_theme_iap_project_list.Add(normal_ipd.m_ipb_list[j].m_project_id);
				}
				m_theme_iap_project_list.Sort ();
				return true;
			}
		}
		return false;
	}

	public override IEnumerator action_close(Hashtable map)
	{
		// 没有关闭时浏览魔石界面，等回调后再登出埋点
		if(!m_is_buying)
		{
			// While m_is_buying is set, both the close log and the render are skipped.
			LogManager.CBLog(CB_LOG_TYPE.IAP, "iap_main_scene_close");
			RenderView(map);
		}

		if (EventModel.RechargeEventIsGoing())
		{
			// If a recharge event is running, all event info is re-requested without waiting for
			// the reply.
			MdNetParam mdnp = EventModel.RequestAllEventInfo();
			NetProtocol.AsyncRequest(mdnp);
		}

		yield break;
	}

	private IEnumerator action_topright_button(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), map );
		yield break;
	}

	
	private IEnumerator action_more_btn (Hashtable map)
	{
		Transform trans = (Transform)map["button"];
		//判断点击的是打折界面中的商品还是商城页面中的商品
		while(!IsNameMeet(trans.name))
		{
			// Walks up from the pressed button until an ancestor whose name ends in normal_item or
			// theme_item is found; the button must sit under such an item.
			trans = trans.parent;
		}
		List<string> str_list = Util.GetParamList(trans.name);
		long instant_id;
		// The item name carries the instant id first and the project id second; a part that does
		// not parse leaves its id at 0.
		long.TryParse(str_list[0], out instant_id);
		long project_id;
		long.TryParse(str_list[1], out project_id);
		Hashtable hash = new Hashtable ();
		hash.Add("project_id", project_id);
		hash.Add("instant_id", instant_id);
		MsgManager.Broadcast(MsgHelper.Action("IapMoreInformation", "action_open"), hash);
		yield break;
	}

	//处理打折商品的购买
	private IEnumerator action_promote_buy_btn(Hashtable hash_param)
	{
		long expire_time=IapPromoteModel.GetSubscribeBrief().subscribe_expire_time;
		ClearParam (hash_param);

		long click_btn_time = TimerManager.GameTime ();
		Transform trans = (Transform)hash_param["button"];
		while (!IsNameMeet(trans.name))
		{
			trans = trans.parent;
		}
		List<string> str_list=Util.GetParamList(trans.name);
		long instant_id;
		long.TryParse (str_list [0], out instant_id);
		long project_id;
		long.TryParse (str_list [1], out project_id);

		// m_ipb is kept for action_retry and for the success dialog in HandleErrCode.
		m_ipb = IapPromoteModel.GetIapPromoteById(instant_id, project_id);
		JSONObject pid=new JSONObject (project_id);
		Dictionary<string, JSONObject> param_dic=new Dictionary<string,JSONObject>();
		param_dic.Add ("project_id",pid);
		LogManager.CBLog(CB_LOG_TYPE.IAP, "iap_buy", param_dic);
		// An unavailable promotion is not bought; the window is refreshed with an empty map, so
		// re_pos defaults to true.
		if(!m_ipb.m_is_available)
		{
			Debug.LogError("promote  is  not  available!");
			MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_window"), new Hashtable());
			yield break;
		}

		// 之所以阻断，防止花了钱又弹window
		m_is_buying = true;
		// The false argument marks a first attempt, and action_retry passes true. The last
		// argument is the promotion's gem count, while plain products pass -1.
		yield return StartCoroutine(IapPurchase.Purchase(m_ipb.m_product_id, instant_id, project_id, false, m_ipb.m_gems));
		m_is_buying = false;
		int err_code = IapPurchase.GetLastErrorCode();
		m_type = (int)PURCHASE_TYPE.IAP_PROMOTE;//打折
		HandleErrCode(err_code);

		// 埋点
		if (err_code == (int)IapPurchase.ERROR_CODE.SUCCESS)
		{
			// The success log joins the tag, the game time elapsed since the click, -1 and the
			// project id with pipes.
			string cb_str = "iap_shop|buy_suc|" +
					(TimerManager.GameTime() - click_btn_time).ToString ();
			cb_str+="|-1|"+project_id;
			LogManager.CBLog (CB_LOG_TYPE.OTHER,cb_str);
		}
	}

	private bool IsNameMeet(string name)
	{
		return name.EndsWith("normal_item") || name.EndsWith("theme_item");
	}

	private IEnumerator action_iap_buy_btn(Hashtable hash_param)
	{
		ClearParam (hash_param);

		Transform trans = (Transform)hash_param["button"];

		// Plain products sit under an item whose name ends in iap_item, and the first name
		// parameter is the product id.
		while(!trans.name.EndsWith("iap_item"))
		{
			trans = trans.parent;
		}

		List<string> str_list=Util.GetParamList(trans.name);
		m_product_id = str_list [0];

		// 之所以阻断，防止花了钱又弹window
		m_is_buying = true;
		yield return StartCoroutine(IapPurchase.Purchase(m_product_id, 0, 0, false, -1));
		m_is_buying = false;
		int err_code = IapPurchase.GetLastErrorCode();
		m_type = (int)PURCHASE_TYPE.IAP;
		HandleErrCode(err_code);
	}

	//用于处理隐私条款中的事件
	public IEnumerator action_police_url_btn (Hashtable hash_param)
	{
		if(!string.IsNullOrEmpty (Const.PrivacyPolicyUrl))
		{
			Application.OpenURL (Const.PrivacyPolicyUrl);
		}
		yield break;
	}


	//用于处理使用者协议中的事件
	public IEnumerator action_rule_url_btn (Hashtable hash_param)
	{
		if (! string.IsNullOrEmpty (Const.TermsOfServiceUrl))
		{
			Application.OpenURL (Const.TermsOfServiceUrl);
		}
		yield break;
	}

	private IEnumerator action_go_to_event_btn(Hashtable hash_param)
	{
		Hashtable param = new Hashtable();
		MdNetParam mdnp = EventModel.RequestAllEventInfo();

		// Event info is fetched and waited on first; on any error the handler stops and the shop
		// stays open.
		yield return StartCoroutine (NetProtocol.SyncRequest (mdnp));

		int err_code = NetProtocol.GetErrCode(mdnp, true);

		if (err_code != (int)Global.ERROR_CODE.SUCCESS)
		{
			yield break;
		}

		// The recharge event window is opened with this plugin's open action under "call_back",
		// then the shop closes with the same map.
		param.Add("call_back", MsgHelper.Action(m_cur_plugin, "action_open"));
		MsgManager.Broadcast(MsgHelper.Action("RechargeEvent", "action_open"), param);
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), param);
	}

	// 从 RechargeEvent 点跳转
	private IEnumerator action_recharge_event_item(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_go_to_event_btn"), hash_param);
		yield break;
	}

	// 网络异常的弹框的按钮 点击后变成可点状态后再执行
	// 需要保证一次跳出弹框只有可能下面的一个按钮有效，否则重复调用，需要修改
	private IEnumerator action_retry(Hashtable hash_param)
	{
		ClearParam(hash_param);

		// The repeat attempt passes true as the retry flag and reuses the product or promotion
		// stored by the last buy, chosen by m_type.
		if (m_type == (int)PURCHASE_TYPE.IAP)
		{
			// 之所以阻断，防止花了钱又弹window
			m_is_buying = true;
			yield return StartCoroutine(IapPurchase.Purchase(m_product_id, 0, 0, true, -1));
			m_is_buying = false;
		}
		else
		{
			// 之所以阻断，防止花了钱又弹window
			m_is_buying = true;
			yield return StartCoroutine(IapPurchase.Purchase(m_ipb.m_product_id, m_ipb.m_instant_id, m_ipb.m_project_id, true, m_ipb.m_gems));
			m_is_buying = false;
		}

		int err_code = IapPurchase.GetLastErrorCode();
		HandleErrCode(err_code);
	}

	private IEnumerator action_mail(Hashtable hash_param)
	{
		MdUtil.IapMail();
		yield break;
	}

	// 可以转移至外部
	// 处理并没有在Plugin里面执行MdReset，需要保证在调用函数之前调用MdReset
	//expire_time 是期待的promote的expire_time；当expire_time 大于某个值的时候我们知道已经购买成功
	private void HandleErrCode(int err_code,long expire_time=-1)
	{
		Hashtable hash = new Hashtable();
		// Codes not handled below, including unknown ones, do nothing.
		switch (err_code)
		{
			case (int)IapPurchase.ERROR_CODE.TIME_OUT:
			case (int)IapPurchase.ERROR_CODE.NETWORK_ERR:
				hash.Add("content", DocmData.GetErrorDesc(10038));	// 10038 网络超时
				MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
				break;
			case (int)IapPurchase.ERROR_CODE.IAP_ERR:
				int iap_err_code = IapPurchase.GetFailedErrorCode();
				// Failure codes in the IAP or game-server IAP ranges get a non-clickable dialog
				// offering only mail; any other failure code also offers action_retry.
				if (iap_err_code >= (int)Global.ERROR_CODE.IAP_BEGIN && iap_err_code <= (int)Global.ERROR_CODE.IAP_END) 
				{
					hash.Add("content", DocmData.GetErrorDesc(10014));	// 10014 礼包购买失败
					hash.Add("status", (int)ErrorCtl.STATUS.INVALID);	// 弹出框需要不可点击，后续Off非法
					hash.Add("mail", MsgHelper.Action("Iap", "action_mail"));	// 邮件，后续Off非法
					MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
				} 
				else if ((iap_err_code >= (int)Global.ERROR_CODE.GAME_SERVER_IAP_BEGIN && iap_err_code <= (int)Global.ERROR_CODE.GAME_SERVER_IAP_END)) 
				{
					hash.Add("content", DocmData.GetErrorDesc(10014));	// 10014 礼包购买失败
					hash.Add("status", (int)ErrorCtl.STATUS.INVALID);	// 弹出框需要不可点击，后续Off非法
					hash.Add("mail", MsgHelper.Action("Iap", "action_mail"));	// 邮件，后续Off非法
					MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
				}
				else
				{
					hash.Add("content", DocmData.GetErrorDesc(10014));	// 10014 礼包购买失败
					hash.Add("status", (int)ErrorCtl.STATUS.VALID);	// 弹出框需要可点击
					hash.Add("retry", MsgHelper.Action("Iap", "action_retry"));	// 重试
					hash.Add("mail", MsgHelper.Action("Iap", "action_mail"));	// 邮件
					MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
				}
				break;
			case (int)IapPurchase.ERROR_CODE.SUCCESS:
				Hashtable param = new Hashtable();
				param.Add("re_pos", false);
				// On success the window refreshes without repositioning, and for promotions the
				// success dialog is opened with the bought brief.
				MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh_window"), param);
				if (m_type == (int)PURCHASE_TYPE.IAP_PROMOTE)
				{
					//当m_ipb.m_iap_type == (int)PURCHASE_TYPE.IAP_PROMOTE为模拟当商品为IAP_PROMOTE时，修改iap_body中Purchase逻辑
					long expire_time_tem=IapPromoteModel.GetSubscribeBrief().subscribe_expire_time;
					// The success dialog is skipped only for a promotion of type IAP_PROMOTE whose
					// expire_time equals the current subscription expiry; this early return also
					// skips the system broadcast below.
					if((m_ipb.m_iap_type == (int)IapPromoteBrief.PRODUCT_TYPE.IAP_PROMOTE)&&(expire_time==expire_time_tem))
					{
						return;
					}

					hash = new Hashtable();
					hash.Add("ipb", m_ipb);
					hash.Add("re_pos", true);
					MsgManager.Broadcast(MsgHelper.Action("IapPurchaseSuccess", "action_open"), hash);
				}

				// 打底！强制激活一次事件列表
				MsgManager.Broadcast(MsgHelper.Action("system", "action_iap_purchase_success"), new Hashtable());
				break;
		}
	}

	/// <summary>
	/// Builds the log tail: for the theme and normal promotion boxes, the ids of available items
	/// are collected as JSON numbers, and an unavailable box yields an empty array.
	/// </summary>
	private Dictionary<string, JSONObject> AddCBLogTail()
	{
		Dictionary<string, JSONObject> dic = new Dictionary<string, JSONObject>();
		JSONObject json_theme = new JSONObject(JSONObject.Type.ARRAY);

		IapPromoteDetail ipd_theme = IapPromoteModel.GetIapPromoteDetail((int)IapPromoteModel.FLOAT_BOX_TYPE.THEME);
		if (ipd_theme.m_is_available)
		{
			for (int i = 0; i < ipd_theme.m_ipb_list.Count; i++)
			{
				if (ipd_theme.m_ipb_list[i].m_is_available)
				{
					json_theme.AddField((double)ipd_theme.m_ipb_list[i].m_project_id);
				}
			}
		}
		dic.Add("theme_project_list", json_theme);

		JSONObject json_normal = new JSONObject(JSONObject.Type.ARRAY);
		IapPromoteDetail ipd_normal = IapPromoteModel.GetIapPromoteDetail((int)IapPromoteModel.FLOAT_BOX_TYPE.NORMAL);
		if (ipd_normal.m_is_available)
		{
			for (int i = 0; i < ipd_normal.m_ipb_list.Count; i++)
			{
				if (ipd_normal.m_ipb_list[i].m_is_available)
				{
					json_normal.AddField((double)ipd_normal.m_ipb_list[i].m_project_id);
				}
			}
		}
		dic.Add("normal_project_list", json_normal);
		return dic;
	}
}
