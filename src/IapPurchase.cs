/*
 * Drives an in-app gem or subscription purchase in two stages: the store plugin charges the
 * player, then the game server is told of the purchase and credits it. Purchase, run as a
 * coroutine through IOSPurchaseHelper, puts delegates into IapUtil and polls local result flags
 * each frame until a callback sets them or a real-time deadline passes. Its outcome goes into
 * static fields that GetLastErrorCode and GetFailedErrorCode read. An encrypted JSON file keyed by
 * transaction id holds purchase records, and DelayServerPuchase resends the first one. All state
 * is static and shared, so a second Purchase started before the first ends replaces its callbacks
 * and transaction.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class IapPurchase {
	/// <summary>
	/// What GetLastErrorCode tells after a purchase: SUCCESS once the server has accepted it;
	/// TIME_OUT when the store gave no answer (its product list not there, or no reply to the
	/// purchase); NETWORK_ERR when the store could not be set up; IAP_ERR when the server did not
	/// accept the purchase (GetFailedErrorCode holds its code). A failed or cancelled store
	/// purchase (APPLE_PURCHASE_FAIL, APPLE_PURCHASE_CANCEL) needs no message.
	/// </summary>
	public enum ERROR_CODE {
		SUCCESS = eIapCode.S_OK,
		TIME_OUT = ERR_CODE.APPLE_NOT_INIT,
		NETWORK_ERR = ERR_CODE.APPLE_INIT_FAIL,
		IAP_ERR = ERR_CODE.SERVER_PURCHASE_FAIL,
	};

	/// <summary>
	/// Progress of a purchase, stored as an int in each local record; DelayServerPuchase resends
	/// only records whose step is SEND_SERVER_BEGIN.
	/// </summary>
	public enum IAP_PURCHASE_STEP {
		SEND_APPLE_BEGIN = 0,
		SEND_APPLE_END = 1,
		SEND_SERVER_BEGIN = 2,
		SEND_SERVER_END = 3
	};

	/// <summary>
	/// One purchase as sent to the server, and as written by GetJsonFromIapLocal and read back by
	/// ParseIapLocal; m_transaction_id is the file key, so two records with the same id overwrite
	/// each other.
	/// </summary>
	public struct IapLocalBrief {
		public long m_time;	//记录时间
		public int user_id;
		public long m_seq_no;	//全局交易序列号
		public int m_gem_num; //充值量
		public string m_product_id;	//充值种类
		public string m_transaction_id;	//交易流水号
		public string m_receipt;
		public long m_promotion_id;
		public long m_project_id;
		public bool m_is_retry;
		public int m_error_code;
		public int m_step;
		public string m_amount;//计费相关数据
		public int m_sand_box;
		public string m_purchase_token;
		public string m_package_name;
		public bool m_is_subscript;
	};

	/// <summary>
	/// True from the server request in Purchase until its reply or its 120-second timeout;
	/// CheckExceptionPurchase skips its resend while it is set.
	/// </summary>
	static bool m_is_regular_sending;
	public static bool IsRegularSending {
		get { return m_is_regular_sending; }
		set { m_is_regular_sending = value; }
	}

	/// <summary>
	/// m_error_code holds the result of the latest setup or purchase; m_failed_error_code keeps the
	/// server code of the last failed request and starts at 10105 until a server failure replaces
	/// it.
	/// </summary>
	static int m_error_code;
	static int m_failed_error_code = 10105;
	public static int GetLastErrorCode() {
		return m_error_code;
	}

	public static int GetFailedErrorCode() {
		return m_failed_error_code;
	}

	public static bool CanPurchase() {
		return IapUtil.IsProductListValid();
	}

	private static IAP_PURCHASE_STEP m_purchase_step;
	/// <summary>
	/// The transaction from the store's success callback, or one built from an empty dictionary in
	/// the editor; the server stage reads its token, product id, package name and order id, and a
	/// retry reuses whatever it holds from before.
	/// </summary>
	private static GooglePurchase m_cur_transaction;
	public static bool m_init_over;
	public static bool m_last_purchase_over;

	/// <summary>
	/// Finds or adds the helper on the manager object; the exception-check coroutine starts only
	/// when this call adds the component, so repeated calls do not start more checks.
	/// </summary>
	public static void AsyncInitIapUtil() {
		IOSPurchaseHelper ios_iap = Manager.GetManagerObj().GetComponent<IOSPurchaseHelper>();
		if( null == ios_iap ) {
			ios_iap = Manager.GetManagerObj().AddComponent<IOSPurchaseHelper>();
			ios_iap.StartCoroutine( ios_iap.CheckExceptionPurchase() );
		}

		ios_iap.InitIapUtil();
	}

	public static bool GetInitOver() {
		return m_init_over;
	}

	/// <summary>
	/// Returns at once when IapUtil already holds a valid product list; otherwise it sets both
	/// callbacks, starts IapUtil and waits for one of them.
	/// </summary>
	public static IEnumerator InitIapUtil() {
		m_error_code = eIapCode.S_OK;
		if(!IapUtil.IsProductListValid()) {  // 已经初始化直接返回
			int has_init_finish = 0; // 0 初始化中；1 成功；-1 失败


			IapUtil.receivedEventCallBack = delegate(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
				Debug.Log("[purchases:]" + skus.ToString());
				has_init_finish = 1;

				// Every purchase the inventory reports is consumed by its product id.
				foreach(GooglePurchase purchase in purchases) {
					GoogleIAB.consumeProduct(purchase.productId);
				}
			};

			IapUtil.receivedFailEventCallBack = delegate(string error) {
				has_init_finish = -1;
			};

			IapUtil.Initialize();

			// Time.realtimeSinceStartup is not scaled by Time.timeScale, so the 15-second limit
			// runs even while the game is paused.
			float apple_end_time = Time.realtimeSinceStartup + 15.0f;
			while(Time.realtimeSinceStartup < apple_end_time && has_init_finish == 0) {
				yield return null;
			}

			if(has_init_finish == -1) {  // 初始化失败
				yield break;
			}

			m_error_code = eIapCode.S_OK;
		}
	}

	public static void AsyncPurchase(string product_id, long instant_id = 0, long project_id = 0, bool retry = false, int gem_num = -1) {
		IOSPurchaseHelper ios_iap = Manager.GetManagerObj().GetComponent<IOSPurchaseHelper>();
		if( null == ios_iap ) {
			ios_iap = Manager.GetManagerObj().AddComponent<IOSPurchaseHelper>();
		}
		ios_iap.Purchase(product_id, instant_id, project_id, retry, gem_num);
	}

	public static bool GetLastPurchaseStatus() {
		return m_last_purchase_over;
	}

	/// <summary>
	/// Sets m_error_code to 10102 first, so leaving early because there is no product list, or
	/// after a store timeout, leaves that code; with retry set the store stage is skipped and only
	/// the server stage runs.
	/// </summary>
	public static IEnumerator Purchase(string product_id, long instant_id = 0, long project_id = 0 , bool retry = false, int gem_num = -1) {
		LogUtil.OperateLog("[IAP_TRACK]buy item:" + product_id + ", instant_id:" + instant_id + ", project_id:" + project_id);

		FlurryStat.TrackFacebookEvent("fb_mobile_initiated_checkout");//track need

		Debug.LogError("[IAP]Purchase id" + product_id + "instant_id" + instant_id + "project_id" + project_id);
		m_error_code = 10102;

		if(!IapUtil.IsProductListValid()) {
			yield break;
		}

		Hashtable param = new Hashtable();
		// Opens the "Mask" view; each path after this point closes it again before the coroutine
		// ends.
		MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), param);

		if(!retry) {
			//如果是编辑器运行, 2s自动返回成功
			if(Application.platform == RuntimePlatform.OSXEditor) {  // 编辑器下假装成功只是为了测试功能
				// In the macOS editor the store is not called: after a 2-second wait the server
				// stage runs with a transaction built from an empty dictionary.
				m_purchase_step = IAP_PURCHASE_STEP.SEND_APPLE_END;
				Dictionary<string, object> dic = new Dictionary<string, object>();
				m_cur_transaction = new GooglePurchase(dic);
				yield return new WaitForSeconds(2.0f);
			}
			else {
				int apple_result = 0; // 0 计费中；1 成功；-1 失败
				m_purchase_step = IAP_PURCHASE_STEP.SEND_APPLE_BEGIN;
				// Both callbacks write the local apple_result that the loop below polls; they stay
				// installed in IapUtil until a later purchase replaces them.
				IapUtil.consumeFailedCallBack = delegate(string error) {
					Debug.LogError("[IAP_TRACK]error:" + error);
					// An "Item Already Owned" error also queries the inventory again for the
					// product list.
					if(error.Contains("Item Already Owned")) {
						GoogleIAB.queryInventory(IapUtil.m_real_product_id);
					}
					m_error_code = 10104;
					apple_result = -1;

					// A cancel is told apart only by its message text, and its code 10110 replaces
					// 10104.
					if(error.Contains("User canceled")) {
						m_error_code = 10110;
					}

					LogUtil.OperateLog("[IAP_TRACK]purchaseFailedCallBack:" + error);
					LogUtil.OperateLog("[IAP_TRACK]PURCHASE_APPLE_ERROR:" + product_id);
					FlurryStat.TrackFacebookEvent(MATEvent.PurchaseCancelled.ToString());

					LogManager.CBLog(CB_LOG_TYPE.IAP, "[IAP_TRACK]purchaseFailedCallBack:" + error);
					UDPSender.sendMessage("[IAP_TRACK]purchaseFailedCallBack:" + error);
				};

				IapUtil.consumeSuccessCallBack = delegate(GooglePurchase transaction) {
					Debug.LogError("[IAP_TRACK]consumeSuccessCallBack2");
					m_purchase_step = IAP_PURCHASE_STEP.SEND_APPLE_END;
					m_cur_transaction = transaction;
					apple_result = 1;

					LogUtil.OperateLog("[IAP_TRACK]purchaseSuccessCallBack:" + transaction.productId);
					LogManager.CBLog(CB_LOG_TYPE.IAP, "[IAP_TRACK]purchaseSuccessCallBack:" + transaction.productId);
					UDPSender.sendMessage("[IAP_TRACK]purchaseSuccessCallBack:" + transaction.productId);
				};
				// The second argument joins both ids with an underscore, e.g. instant_id 12 and
				// project_id 3 give "12_3".
				IapUtil.Purchase(product_id, instant_id.ToString() + "_" + project_id.ToString());

				// Waits up to 600 real-time seconds; on timeout apple_result stays 0 and the
				// purchase ends as a failure with m_error_code still 10102.
				float apple_end_time = Time.realtimeSinceStartup + 600.0f;
				while(Time.realtimeSinceStartup < apple_end_time && apple_result == 0) {
					Debug.LogError("[IAP_TRACK]apple_result =" + apple_result);
					yield return null;
				}

				if(apple_result != 1) {
					Debug.LogError("[IAP_TRACK]apple_result =" + apple_result);
					MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
					yield break;
				}
			}
		}

		Debug.LogError("[IAP_TRACK]send to service");
		int server_result = 0; // 0 服务器计费中；1 服务器ok；-1 服务器出错
		m_purchase_step = IAP_PURCHASE_STEP.SEND_SERVER_BEGIN;
		IapLocalBrief ilb = new IapLocalBrief();
		ilb.user_id = UserData.GetUserId();
		ilb.m_promotion_id = instant_id;
		ilb.m_project_id = project_id;
		ilb.m_transaction_id = m_cur_transaction.purchaseToken;
		// A gem_num above 0 wins; the default -1, or 0, looks up the gem count by product id, e.g.
		// gem_num 500 is sent as 500 whatever the product.
		ilb.m_gem_num = gem_num > 0 ? gem_num : IapUtil.GetGemByProductId(m_cur_transaction.productId);
		ilb.m_product_id = m_cur_transaction.productId;
		ilb.m_receipt = m_cur_transaction.purchaseToken;
		m_error_code = 10105;
		ilb.m_error_code = m_error_code;
		ilb.m_step = (int)m_purchase_step;
		ilb.m_is_retry = retry;
		ilb.m_is_subscript = IapUtil.IsSubScriptProduct(ilb.m_product_id);
		// The purchase token fills the transaction id, receipt and token fields alike, so it is
		// also the key DeleteLocalData matches.
		ilb.m_purchase_token = m_cur_transaction.purchaseToken;

		ilb.m_package_name = m_cur_transaction.packageName;
		// A null or empty order id sets the sandbox flag to 1, any other order id to 0.
		ilb.m_sand_box = String.IsNullOrEmpty(m_cur_transaction.orderId) ? 1 : 0;

		m_is_regular_sending = true;
		MdNetParam mdnp = ServerPurchase(ilb);
		// On server success the record under this transaction id is removed from the file, the
		// code becomes S_OK, and tracking events plus a USD purchase log with the gem count are
		// sent.
		mdnp.m_suc_callback = delegate(NetParam arg1) {
			m_purchase_step = IAP_PURCHASE_STEP.SEND_SERVER_END;
			ilb.m_step = (int)m_purchase_step;
			DeleteLocalData(ilb);
			m_error_code = eIapCode.S_OK;
			server_result = 1;

			trackPurchase(ilb.m_gem_num);

			LogUtil.OperateLog("[IAP_TRACK]PURCHASE_SUCCESS:" + ilb.m_product_id);
			LogManager.CBLog(CB_LOG_TYPE.IAP, "[IAP_TRACK]PURCHASE_SUCCESS:" + ilb.m_product_id);
			UDPSender.sendMessage("[IAP_TRACK]PURCHASE_SUCCESS:" + ilb.m_product_id);

			Dictionary<string, object> parameter = new Dictionary<string, object> ();
			parameter.Add ("gems", ilb.m_gem_num);
			string currency = "USD";
			float realPrice = IapUtil.RealGemsToPrice(ilb.m_gem_num);
			FlurryStat.LogPurchase (realPrice, currency, parameter);
		};
		// On failure the server's code is kept for GetFailedErrorCode, while m_error_code stays at
		// 10105.
		mdnp.m_fail_callback = delegate(NetParam arg1) {
			server_result = -1;
			m_failed_error_code = mdnp.m_err_code;
			LogUtil.OperateLog("[IAP_TRACK]PURCHASE_SERVER_ERROR:" + ilb.m_product_id + ", error_code : " + m_failed_error_code);
			LogManager.CBLog(CB_LOG_TYPE.IAP, "[IAP_TRACK]PURCHASE_SERVER_ERROR:" + ilb.m_product_id + ", error_code : " + m_failed_error_code);
			UDPSender.sendMessage("[IAP_TRACK]PURCHASE_SERVER_ERROR:" + ilb.m_product_id + ", error_code : " + m_failed_error_code);
		};
		NetProtocol.AsyncRequest(mdnp);

		// Waits up to 120 real-time seconds; a timeout is only logged, and on every outcome the
		// promotion request is sent and the Mask closed.
		float server_end_time = Time.realtimeSinceStartup + 120.0f;
		while(Time.realtimeSinceStartup < server_end_time && server_result == 0) {
			yield return null;
		}
		m_is_regular_sending = false;
		if(server_result == 0) {  // 发送充值协议没有返回
			LogUtil.OperateLog("[IAP_TRACK]purchase svr timeout");
			LogManager.CBLog(CB_LOG_TYPE.IAP, "[IAP_TRACK]purchase svr timeout");
			UDPSender.sendMessage("[IAP_TRACK]purchase svr timeout");
		}
		mdnp = IapPromoteModel.RequestIapPromote();
		MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), new Hashtable());
	}

	/// <summary>
	/// Builds the resend request: gem recharges go to the "operate_gem_recharge" action with the
	/// FillNetParam fields, and subscriptions to "iap_subscription" with the same parameters
	/// ServerPurchase sends.
	/// </summary>
	private static MdNetParam PostPurchase(IapLocalBrief ilb){
		if(!ilb.m_is_subscript) {
			MdNetParam mdnp = new MdNetParam(Const.s_iap_url, "operate_gem_recharge"); //正常充值
			FillNetParam(ref mdnp, ilb);
			return mdnp;
		}else{
			MdNetParam mdnp = new MdNetParam(Const.s_iap_url, "iap_subscription");  //月度充值

			mdnp.AddParam("key0", ilb.m_gem_num.ToString());
			mdnp.AddParam("key1", ilb.m_project_id.ToString());
			mdnp.AddParam("purchase_token",ilb.m_purchase_token);
			mdnp.AddParam("package_name",ilb.m_package_name);
			mdnp.AddParam("subscription_id",ilb.m_product_id);
			int has_idfa_ad = OpData.HasIdfaAd() ? 1 : 0;
			mdnp.AddParam("has_ad", has_idfa_ad);
			return mdnp;
		}

	}

	// '登录前'检查以前是否已经购买但未顺利结束购买，有的话则（自动）向服务器发送购买请求
	public static IEnumerator DelayServerPuchase() {
		string file_path = GetLocalDataPath();
		if (File.Exists(file_path)) {
			// A file that fails to load, decrypt or parse leaves iap_json null, so the check below
			// deletes the file and nothing is sent.
			JSONObject iap_json = null;
			try { //动态解析Json本来就可能出错
				string file_text = CFileUtil.LoadFile(file_path);
				file_text = DecryptUserInfo(file_text);
				iap_json = new JSONObject(file_text);
			} catch(System.Exception e) {
				if(e != null && e.StackTrace != null) {
					Debug.LogError(e.StackTrace);
				}else {
					Debug.LogError("Unknow Exception!");
				}
			}

			if(!JSONObject.IsObject(iap_json)) {
				CFileUtil.DeleteFile(file_path);
				iap_json = new JSONObject(JSONObject.Type.OBJECT);
			}else{
				// 只取时间最早的一次充值
				LogManager.DebugLog("delay server purchase valid json. count = " + iap_json.keys_count);
				if (iap_json.keys_count > 0) {
					// Only one record is tried per call; later records are reached only once this
					// one has been deleted.
					string key = iap_json.keys[0];
					IapLocalBrief ilb = new IapLocalBrief();
					if(ParseIapLocal(iap_json[key], ref ilb)) {
						LogManager.DebugLog("purchase " + key + " ; json: " + iap_json[key].ToString());
						if(ilb.m_step != (int)IAP_PURCHASE_STEP.SEND_SERVER_BEGIN) {  // 如果有苹果支付记录但没有发送服务器则略过；暂订为不再重发
							yield break;
						}
						// One past the player's current gem sequence, e.g. 41 when GetGemSeq
						// returns 40.
						ilb.m_seq_no = UserData.GetGemSeq() + 1;
						MdNetParam mdnp = PostPurchase(ilb);
						int server_result = 0;
						mdnp.m_suc_callback = delegate(NetParam arg1) {
							server_result = 1;
						};
						mdnp.m_fail_callback = delegate(NetParam arg1) {
							server_result = -1;
							m_failed_error_code = mdnp.m_err_code;
						};
						NetProtocol.AsyncRequest(mdnp);

						// Waits up to 15 real-time seconds; a timeout, or a failure code outside
						// the two ranges below, keeps the record for the next check.
						float server_end_time = Time.realtimeSinceStartup + 15.0f;
						while(Time.realtimeSinceStartup < server_end_time && server_result == 0) {
							yield return null;
						}

						if(server_result == -1) {
							LogManager.DebugLog("iap delay purchase failed:" + mdnp.m_err_code);
							// 服务器错误码的371XX、372XX 服务器对包错误的回应，说明这个包有问题了，应该删掉
							if((mdnp.m_err_code >= 37200 && mdnp.m_err_code <= 37299) || (mdnp.m_err_code >= 37100 && mdnp.m_err_code <= 37199)) {
								DeleteLocalData(ilb); // 由于苹果已经顺利完成支付，防止反复发送服务器重复过审所以本地数据也应该删掉
								yield break;
							}
						}else if(server_result == 1) {
							LogManager.DebugLog("iap delay purchase successfully");
							// The notice shows only outside the guide and when the record belongs
							// to the logged-in user; the record is deleted either way.
							if(!GuideModel.IsGuideing() && ilb.user_id == UserData.GetUserId()) {
								LogManager.DebugLog("iap delay purchase successfully before open");
								Hashtable msg = new Hashtable();
								msg.Add("status", eErrorMessageStatusType.NormalMessage);
								msg.Add("content", DocmData.GetEscLabel(37030, ilb.m_gem_num.ToString()));
								MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), msg);
							}
							DeleteLocalData(ilb);
							yield break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Builds the first-time server request: gem recharges go to "gem_recharge" through
	/// FillNetParam, subscriptions to "iap_subscription" with gem count, project id, token, package
	/// name, product id and the ad flag.
	/// </summary>
	private static MdNetParam ServerPurchase(IapLocalBrief ilb){
		if(!ilb.m_is_subscript) {
			Debug.LogError("[IAP_TRACK]ServerPurchase");
			MdNetParam mdnp = new MdNetParam(Const.s_iap_url, "gem_recharge");
			FillNetParam(ref mdnp, ilb);
			Debug.LogError("[IAP_TRACK]]" + mdnp.ToString());
			return mdnp;
		}else{
			MdNetParam mdnp = new MdNetParam(Const.s_iap_url, "iap_subscription");

			mdnp.AddParam("key0", ilb.m_gem_num.ToString());
			mdnp.AddParam("key1", ilb.m_project_id.ToString());
			mdnp.AddParam("purchase_token",ilb.m_purchase_token);
			mdnp.AddParam("package_name",ilb.m_package_name);
			mdnp.AddParam("subscription_id",ilb.m_product_id);
			int has_idfa_ad = OpData.HasIdfaAd() ? 1 : 0;
			mdnp.AddParam("has_ad", has_idfa_ad);
			return mdnp;
		}
	}

	/// <summary>
	/// key2 is always 0; has_ad is 1 when OpData reports an IDFA ad and 0 otherwise.
	/// </summary>
	private static void FillNetParam(ref MdNetParam mdnp, IapLocalBrief ilb) {
		mdnp.AddParam("key0", ilb.m_gem_num);
		mdnp.AddParam("key1", ilb.m_seq_no);
		mdnp.AddParam("key2", 0);
		mdnp.AddParam("key3", ilb.m_transaction_id);
		mdnp.AddParam("key4", ilb.m_promotion_id);
		mdnp.AddParam("key5", ilb.m_project_id);
		mdnp.AddParam("purchase_token",ilb.m_purchase_token);
		mdnp.AddParam("item_id",ilb.m_product_id);
		mdnp.AddParam("user_id",ilb.user_id);
		mdnp.AddParam("package_name",ilb.m_package_name);
		mdnp.AddParam("is_sand_box",ilb.m_sand_box);

		int has_idfa_ad = OpData.HasIdfaAd() ? 1 : 0;
		mdnp.AddParam("has_ad", has_idfa_ad);
	}

	/// <summary>
	/// Every write of the local file goes through EncryptUserInfo and every read through
	/// DecryptUserInfo, so the file holds only the encrypted JSON text.
	/// </summary>
	private static string EncryptUserInfo(string en_user_info) {
		return ExternalLib.EncryptString(en_user_info);
	}

	private static string DecryptUserInfo(string de_user_info) {
		return ExternalLib.DecryptString(de_user_info);
	}

	/// <summary>
	/// Rewrites the file with every record except the one keyed by this transaction id; with no
	/// file, or content that is not a JSON object, an empty object is written. Exceptions are
	/// logged and swallowed, so the caller never learns of a failed write.
	/// </summary>
	private static void DeleteLocalData(IapLocalBrief ilb) { // ilb.time本地记录时间, 记录充值数量, 记录充值种类, 记录消费，记录流水，标记是否应该删除
		try {
			string file_path = GetLocalDataPath();

			JSONObject iap_json = new JSONObject(JSONObject.Type.OBJECT);
			if (File.Exists(file_path)) {
				string file_text = string.Empty;
				file_text = CFileUtil.LoadFile(file_path);
				file_text = DecryptUserInfo(file_text);

				JSONObject json = new JSONObject(file_text);
				if(!JSONObject.IsObject(json)) {
					CFileUtil.DeleteFile(file_path);
					json = new JSONObject(JSONObject.Type.OBJECT);
				}else {
					for(int index = 0, count = json.keys_count; index < count; ++ index) {
						string key = json.keys[index];
						if(ilb.m_transaction_id != key) {
							iap_json.SetField(key, json[key]);
						}
					}
				}
			}

			string en_user_info = EncryptUserInfo(iap_json.ToString());
			CFileUtil.SaveFile(file_path, en_user_info);
			if(!File.Exists(file_path)) {
				CFileUtil.SaveFile(file_path, en_user_info);
			}
		} catch (Exception e) {
			if(e != null && e.StackTrace != null) {
				Debug.LogError(e.StackTrace);
			}else {
				Debug.LogError("Unknow Exception!");
			}
		}
	}

	/// <summary>
	/// Adds or replaces the record under its transaction id and keeps all others; content that is
	/// not a JSON object is dropped and a new object started. Exceptions are logged and swallowed.
	/// </summary>
	public static void RecordLocalData(IapLocalBrief ilb) { // ilb.time本地记录时间, 记录充值数量, 记录充值种类, 记录消费，记录流水，标记是否应该删除
		try {
			string file_path = GetLocalDataPath();
			string file_text = string.Empty;
			if (File.Exists(file_path)) {
				file_text = CFileUtil.LoadFile(file_path);
				file_text = DecryptUserInfo(file_text);
			}

			JSONObject iap_json = new JSONObject(file_text);
			if (!JSONObject.IsObject(iap_json)) {
				CFileUtil.DeleteFile(file_path);
				iap_json = new JSONObject(JSONObject.Type.OBJECT);
			}

			JSONObject user_info_item = GetJsonFromIapLocal(ilb);
			iap_json.SetField(ilb.m_transaction_id, user_info_item);
			string en_user_info = EncryptUserInfo(iap_json.ToString());
			CFileUtil.SaveFile(file_path, en_user_info);
			if(!File.Exists(file_path)) {
				CFileUtil.SaveFile(file_path, en_user_info);
			}

			LogManager.DebugLog("record iap record : " + file_path);
			LogManager.DebugLog("record iap json : " + iap_json.ToString());
		} catch (Exception e) {
			if(e != null && e.StackTrace != null) {
				Debug.LogError(e.StackTrace);
			}else {
				Debug.LogError("Unknow Exception!");
			}
		}
	}

	/// <summary>
	/// Returns the record under the last key, encrypted again, or an empty string when there is no
	/// file, no record, or an error.
	/// </summary>
	public static string GetRecentLocalIap() {
		string en_user_info = string.Empty;
		try {
			string file_path = GetLocalDataPath();
			if (File.Exists(file_path)) {
				string file_text = String.Empty;
				file_text = CFileUtil.LoadFile(file_path);
				file_text = DecryptUserInfo(file_text);

				JSONObject json = new JSONObject(file_text);
				if(JSONObject.IsObject(json) && json.keys_count > 0) {
					JSONObject json_child = json[json.keys[json.keys_count - 1]];
					en_user_info = EncryptUserInfo(json_child.ToString());
				}
			}
		} catch(Exception e) {
			if(e != null && e.StackTrace != null) {
				Debug.LogError(e.StackTrace);
			}else {
				Debug.LogError("Unknow Exception!");
			}
		}
		return en_user_info;
	}

	/// <summary>
	/// game_time is stamped now from TimerManager, not taken from m_time; these keys must stay in
	/// step with the ones ParseIapLocal reads.
	/// </summary>
	private static JSONObject GetJsonFromIapLocal(IapLocalBrief ilb) { // ilb.time本地记录时间, 记录充值数量, 记录充值种类, 记录消费，记录流水，标记是否应该删除
		JSONObject iap_json = new JSONObject(JSONObject.Type.OBJECT);
		iap_json.SetField("game_time", new JSONObject(TimerManager.GameTime()));
		iap_json.SetField("user_id", new JSONObject(ilb.user_id));
		iap_json.SetField("seq_no", new JSONObject(ilb.m_seq_no));
		iap_json.SetField("gem_num", new JSONObject(ilb.m_gem_num));
		iap_json.SetField("product_id", JSONObject.StringJson(ilb.m_product_id));
		iap_json.SetField("transaction_id", JSONObject.StringJson(ilb.m_transaction_id));
		iap_json.SetField("receipt", JSONObject.StringJson(ilb.m_receipt));
		iap_json.SetField("promotion_id", new JSONObject(ilb.m_promotion_id));
		iap_json.SetField("project_id", new JSONObject(ilb.m_project_id));
		iap_json.SetField("error_code", new JSONObject(ilb.m_error_code));
		iap_json.SetField("step", new JSONObject(ilb.m_step));
		iap_json.SetField("retry", new JSONObject(ilb.m_is_retry));
		iap_json.SetField("package_name", new JSONObject(ilb.m_package_name));
		iap_json.SetField("purchase_token", new JSONObject(ilb.m_purchase_token));
		iap_json.SetField("sand_box", new JSONObject(ilb.m_sand_box));
		iap_json.SetField("is_subscript", new JSONObject(ilb.m_is_subscript));
		return iap_json;
	}

	/// <summary>
	/// Returns false for an invalid node or when reading any required field throws. sand_box and
	/// is_subscript are optional, so records written without them still parse: sand_box keeps the
	/// struct's existing value and is_subscript becomes false.
	/// </summary>
	private static bool ParseIapLocal(JSONObject json, ref IapLocalBrief ilb) { // ilb.time本地记录时间, 记录充值数量, 记录充值种类, 记录消费，记录流水，标记是否应该删除
		if(JSONObject.IsValid(json)) {
			try {
				ilb.m_time = json["game_time"].l;
				ilb.user_id = (int)json["user_id"].l;
				ilb.m_seq_no = json["seq_no"].l;
				ilb.m_gem_num = (int)json["gem_num"].l;
				ilb.m_product_id = json["product_id"].str;
				ilb.m_transaction_id = json["transaction_id"].str;
				ilb.m_receipt = json["receipt"].str;
				ilb.m_promotion_id = json["promotion_id"].l;
				ilb.m_project_id = json["project_id"].l;
				ilb.m_error_code = (int)json["error_code"].l;
				ilb.m_step = (int)json["step"].l;
				ilb.m_is_retry = json["retry"].b;
				ilb.m_package_name = json["package_name"].str;
				ilb.m_purchase_token = json["purchase_token"].str;
				if(json.HasField("sand_box")){
					ilb.m_sand_box = json["sand_box"].n1;
				}

				ilb.m_is_subscript = false;
				if(json.HasField("is_subscript")){
					ilb.m_is_subscript = json["is_subscript"].b;
				}
				return true;
			} catch(System.Exception ae) {
				Debuger.LogError("Parse Error!");
				LogManager.DebugLog("Parse Iap Local Exception: " + ae.Message);
				return false;
			}
		} else {
			LogManager.DebugLog("Parse Iap Local Not Valid ");
			return false;
		}
	}

	private static string GetLocalDataPath() {
		return Util.GetPersistentDataPath() + "iap_info.txt";
	}

	/// <summary>
	/// Maps the credited gem amount to one event and sends it to the trackers, e.g. 1100 gems send
	/// BUY_100_GEMS; any amount other than the seven listed falls back to BUY_10_GEMS.
	/// </summary>
	public static void trackPurchase (int currentBuyGemsNum)
	{	Debug.LogError("[trackPurchase currentBuyGemsNum]" + currentBuyGemsNum);
		switch (currentBuyGemsNum) {
		case 100:
			AppsFlyer.TrackAction (MATEvent.BUY_10_GEMS);
			KochavaUtil.TrackAction (MATEvent.BUY_10_GEMS);
			GoogleConversionTracking.TrackAction (MATEvent.BUY_10_GEMS);
			FlurryStat.TrackFacebookEvent (MATEvent.BUY_10_GEMS.ToString());
			MATStat.TrackAction (MATEvent.BUY_10_GEMS);
			break;
		case 500:
			AppsFlyer.TrackAction (MATEvent.BUY_50_GEMS);
			KochavaUtil.TrackAction (MATEvent.BUY_50_GEMS);
			GoogleConversionTracking.TrackAction (MATEvent.BUY_50_GEMS);
			FlurryStat.TrackFacebookEvent (MATEvent.BUY_50_GEMS.ToString());
			MATStat.TrackAction (MATEvent.BUY_50_GEMS);
			break;
		case 1100:
			AppsFlyer.TrackAction (MATEvent.BUY_100_GEMS);
			KochavaUtil.TrackAction (MATEvent.BUY_100_GEMS);
			GoogleConversionTracking.TrackAction (MATEvent.BUY_100_GEMS);
			FlurryStat.TrackFacebookEvent (MATEvent.BUY_100_GEMS.ToString());
			MATStat.TrackAction (MATEvent.BUY_100_GEMS);
			break;
		case 2500:
			AppsFlyer.TrackAction (MATEvent.BUY_240_GEMS);
			KochavaUtil.TrackAction (MATEvent.BUY_240_GEMS);
			GoogleConversionTracking.TrackAction (MATEvent.BUY_240_GEMS);
			FlurryStat.TrackFacebookEvent (MATEvent.BUY_240_GEMS.ToString());
			MATStat.TrackAction (MATEvent.BUY_240_GEMS);
			break;
		case 3750:
			AppsFlyer.TrackAction (MATEvent.BUY_375_GEMS);
			KochavaUtil.TrackAction (MATEvent.BUY_375_GEMS);
			FlurryStat.TrackFacebookEvent (MATEvent.BUY_375_GEMS.ToString());
			MATStat.TrackAction (MATEvent.BUY_375_GEMS);
			break;
		case 7500:
			AppsFlyer.TrackAction (MATEvent.BUY_665_GEMS);
			KochavaUtil.TrackAction (MATEvent.BUY_665_GEMS);
			GoogleConversionTracking.TrackAction (MATEvent.BUY_665_GEMS);
			FlurryStat.TrackFacebookEvent (MATEvent.BUY_665_GEMS.ToString());
			MATStat.TrackAction (MATEvent.BUY_665_GEMS);
			break;
		case 18000:
			AppsFlyer.TrackAction (MATEvent.BUY_1600_GEMS);
			KochavaUtil.TrackAction (MATEvent.BUY_1600_GEMS);
			GoogleConversionTracking.TrackAction (MATEvent.BUY_1600_GEMS);
			FlurryStat.TrackFacebookEvent (MATEvent.BUY_1600_GEMS.ToString());
			MATStat.TrackAction (MATEvent.BUY_1600_GEMS);
			break;
		default:
			AppsFlyer.TrackAction (MATEvent.BUY_10_GEMS);
			KochavaUtil.TrackAction (MATEvent.BUY_10_GEMS);
			GoogleConversionTracking.TrackAction (MATEvent.BUY_10_GEMS);
			FlurryStat.TrackFacebookEvent (MATEvent.BUY_10_GEMS.ToString());
			MATStat.TrackAction (MATEvent.BUY_10_GEMS);
			break;
		}
	}
}
