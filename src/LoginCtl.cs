/*
 * Runs the loading screen from game start to the main scene. Init maps a game-load message onto
 * this controller's action_open, a long coroutine that moves through these steps in order: an
 * optional game-center login, waiting for URL replacement, loading the local base meta, the init
 * request, a maintenance check, three download phases, static data, the user-linker connection,
 * model setup, and opening the FreeMap, Main and Effect plugins. Each step pushes loading-bar
 * values into the message map and calls PreRenderView. A failure goes through SetErrorWindow,
 * which either starts account replacement or shows an error window whose OK button re-opens the
 * current plugin through action_error_commit. The m_waiting_plugin table links AddWaitPlugin,
 * PluginInitCallBack and the final wait loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoginCtl : WindowBaseCtl
{
	/// <summary>
	/// Maps each plugin name to a bool that turns true once that plugin broadcasts
	/// "&lt;name&gt;:action_open:end". action_open polls it until every value is true.
	/// </summary>
	private Hashtable m_waiting_plugin;
	/// <summary>
	/// Set by DownloadData only when a download ends with no error and no timeout; a failed
	/// download leaves the previous value in place.
	/// </summary>
	private WWW m_down_result;
	/// <summary>
	/// Start-music volume that SetBGMVolume raises in steps of 0.1, capped at 1.
	/// </summary>
	private float m_bgm_volume;

	public static void Init()
	{
		// Strips "Ctl" from the type name, so "LoginCtl" gives "Login", the plugin name used
		// elsewhere in this file, as in MsgHelper.Action("Login", ...).
		string text = typeof(LoginCtl).ToString().Replace("Ctl", string.Empty);
		MsgManager.AddListener("system:game_load", MsgHelper.Action(text, "action_open"), true);
		// A maintenance-over message re-opens the current plugin. This is how loading resumes
		// after action_open stops on a maintenance status.
		MsgManager.AddListener(MsgHelper.Action("system", "action_maintain_over"), MsgHelper.Action(text, "action_maintain_over"), false);
	}

	public override IEnumerator action_init(Hashtable map)
	{
		// The base init is started as its own coroutine and is not awaited.
		base.StartCoroutine(base.action_init(map));
		ThreePartModel.Instance.Init();
		AudioModel.InitMusicData();
		yield return false;
		yield break;
	}

	public override IEnumerator action_open(Hashtable map)
	{
		// Attaches context to crash reports; the build time is added only in non-release builds.
		BuglyAgent.AddSceneData("Advertise Id", Util.GetAdvertiseId());
		if (!Const.IS_RELEASE)
		{
			BuglyAgent.AddSceneData("Build Time", Util.SecToYMDHMS(Const.BUILD_VERSION_TIME));
		}
		TitleManager.UnInit();
		DataManager.UnInit();
		ManorModel.UnInit();
		GameData.Init();
		EquipData.Init();
		DocmData.Init();
		GuideModel.Init();
		DebugCommandModel.Init();
		MusicManager.Play(Enum_Music.start_music.ToString(), false, 1f, true);
		// Hashtable.Add throws if the map already holds "close_sound", so callers must pass a map
		// without that key.
		map.Add("close_sound", true);
		yield return base.StartCoroutine(base.action_open(map));
		// Created here so the table exists before any later step reads it. It is created again
		// just before plugins are registered.
		this.m_waiting_plugin = new Hashtable();
		this.ClearParam(map);
		// Loading-bar state travels to PreRenderView through the map; this first phase runs from 0
		// up to a cap of 0.2.
		int total_step = 5;
		this.AddParam(map, "step", total_step);
		this.AddParam(map, "rate", 0.04f);
		this.AddParam(map, "net", false);
		this.AddParam(map, "progress", 0f);
		this.AddParam(map, "max_progress", 0.2f);
		this.PreRenderView(map);
		LogManager.CBLog(CB_LOG_TYPE.LOADING, "loading_open", null, true, true);
		if (Const.WITH_GAME_CENTER)
		{
			CGameCenter.LogIn();
			// Polls every 0.1 s until the game-center login reports done, with no time limit.
			while (!CGameCenter.IsLogInDone())
			{
				yield return new WaitForSeconds(0.1f);
			}
			CGameCenter.SetLastUser();
		}
		UrlReplaceModel.StartReplaceUrl();
		// Waits, again with no time limit, until URL replacement sets its finished flag.
		while (!UrlReplaceModel.m_url_replace_over)
		{
			yield return new WaitForSeconds(0.05f);
		}
		LogManager.CBLog(CB_LOG_TYPE.LOADING, "check_account", null, true, true);
		// When an account replacement is pending, loading is handed to CheckSymeraAccountReplace
		// and this coroutine ends. The loader restarts only when that coroutine broadcasts
		// action_error_commit.
		if (AccountUtil.IsAccountReplace)
		{
			base.StartCoroutine(this.CheckSymeraAccountReplace());
			yield break;
		}
		// A missing meta file or invalid JSON shows error 40001 with the default text.
		if (!this.LoadLocalBaseMeta())
		{
			this.SetErrorWindow(40001, true);
			yield break;
		}
		// Waits for the connection to the init host; the connection result is not checked here.
		yield return base.StartCoroutine(SocketNet.Connect(Const.s_init_host, Const.s_init_port, false));
		// Resets the game clock and sets the server and kingdom selection to -1 before the init
		// request.
		TimerManager.SetGameTime(0L);
		TimerManager.HasInitGameTime = false;
		MaintainModel.m_cur_sid = -1;
		UserData.SwitchServer(-1);
		UserData.SwitchKindom(-1);
		MdNetParam param = new MdNetParam(Const.s_static_url, "init", 1, false, false, false, false, false);
		param.SetIsLogin();
		param.SetTimeOut(30);
		// key0 to key2 carry the account id, mail and password. key3 is always empty. key4 is "1"
		// only when AccountNewGame is set.
		param.AddParam("key0", AccountUtil.AccountRid);
		param.AddParam("key1", AccountUtil.AccountMail);
		param.AddParam("key2", AccountUtil.AccountPassword);
		param.AddParam("key3", string.Empty);
		param.AddParam("key4", AccountModel.AccountNewGame ? "1" : string.Empty);
		// The second bar phase spans 0.2 to 0.8 while the init request is in flight.
		this.AddParam(map, "progress", 0.2f);
		this.AddParam(map, "max_progress", 0.8f);
		this.AddParam(map, "net", false);
		this.PreRenderView(map);
		LogManager.CBLog(CB_LOG_TYPE.LOADING, "send_init_request", null, true, true);
		yield return base.StartCoroutine(NetProtocol.SyncRequest(param));
		int ret = NetProtocol.GetErrCode(param, true);
		// The request also fails if an account replacement started during it. ret is then 0, and
		// SetErrorWindow still takes its replacement branch because IsAccountReplace is true.
		if (ret != 0 || AccountUtil.IsAccountReplace)
		{
			if (ret != 0)
			{
				UDPSender.sendMessage("[LoadingTrack]Load Init error:" + ret);
			}
			this.SetErrorWindow(ret, true);
			yield break;
		}

		int user_id = UserData.GetUserId();
		// The crash-report user id is set only for a positive id.
		if (user_id > 0)
		{
			BuglyAgent.SetUserId(user_id.ToString());
		}
		BuglyAgent.AddSceneData("Server Id", UserData.GetServerId().ToString());
		BuglyAgent.AddSceneData("Alliance Id", UserData.GetAllianceId().ToString());
		BuglyAgent.AddSceneData("Castle Level", BuildingModel.GetMaxLevel(3).ToString());
		UDPSender.sendMessage("[LoadingTrack]Load Init suc, " + Time.realtimeSinceStartup);
		LogManager.CBLog(CB_LOG_TYPE.LOADING, "check_maintain", null, true, true);
		MaintainInfo maintain = MaintainModel.GetMaintain();
		// Status 3 or 2 broadcasts a maintenance update and stops loading. The
		// action_maintain_over listener registered in Init restarts it later.
		if (maintain.m_status == 3 || maintain.m_status == 2)
		{
			MsgManager.Broadcast(MsgHelper.Action("data", "action_op_new_maintain_update"), new Hashtable());
			yield break;
		}
		// The attribution flag is on only when the server flag equals 1.
		Const.WITH_APPSFLYER = ((UserData.GetAppflyerFlag() != 1) ? false : true);
		if (Const.WITH_APPSFLYER)
		{
			AppsFlyer.AppLaunch();
		}
		OpData.UpdateMeta(new Hashtable());
		AssetUpdateManager.LoadMeta();
		// First download phase, mapped onto the bar band 0.2 to 0.35. The loop is skipped entirely
		// if the base update is already finished.
		if (!AssetUpdateManager.IsFinishedBaseUpdate())
		{
			float cur_min_progress = 0.2f;
			float cur_max_progress = 0.35f;
			int loaded_size = 0;
			int loaded_size_new = 0;
			int total_size = 0;
			while (true)
			{
				AssetUpdateManager.GetUpdateProgress(ref loaded_size_new, ref total_size);
				// Keeps the largest reported size, so a smaller report never moves the bar
				// backward.
				if (loaded_size_new >= loaded_size)
				{
					loaded_size = loaded_size_new;
				}
				this.AddParam(map, "loaded_size", loaded_size);
				this.AddParam(map, "total_size", total_size);
				// Linear position inside the band. For example, with a 10 MB total and 4 MB
				// loaded: 0.2 + 0.15 / 10 * 4 = 0.26.
				float cur_load_progress = cur_min_progress + (cur_max_progress - cur_min_progress) / (float)total_size * (float)loaded_size;
				this.AddParam(map, "progress", cur_min_progress);
				this.AddParam(map, "rate", 0.001f);
				this.AddParam(map, "max_progress", cur_load_progress);
				this.AddParam(map, "net", false);
				// Divides by 1024 twice and prints two decimals; 5242880 loaded gives "5.00MB".
				this.AddParam(map, "extra_info", "   " + ((float)loaded_size / 1024f / 1024f).ToString("f2") + "MB/" + ((float)total_size / 1024f / 1024f).ToString("f2") + "MB");
				this.PreRenderView(map);
				// Exits only once the update reports finished, after one last 0.05 s wait;
				// otherwise it redraws every 0.05 s.
				if (AssetUpdateManager.IsFinishedBaseUpdate())
				{
					yield return new WaitForSeconds(0.05f);
					break;
				}
				yield return new WaitForSeconds(0.05f);
			}
		}
		AssetUpdateManager.InitDownLoadSize();
		AssetUpdateManager.UpdatePkgVersion();
		List<string> static_file_name_list = new List<string>();
		// Second phase (band 0.35 to 0.6) checks the current doc, lake and sub-doc files under the
		// "static_files" group. LoadStaticFiles reads these files later.
		static_file_name_list.Add(LoginModel.GetCurDocName());
		static_file_name_list.Add(LoginModel.GetLakeName());
		static_file_name_list.Add(LoginModel.GetCurSubDocName());
		Dictionary<string, List<string>> asset_key_dic = new Dictionary<string, List<string>>();
		asset_key_dic.Add("static_files", static_file_name_list);
		AssetUpdateManager.CheckBaseFile(asset_key_dic);
		if (!AssetUpdateManager.IsFinishedBaseUpdate())
		{
			float cur_min_progress = 0.35f;
			float cur_max_progress = 0.6f;
			int loaded_size = 0;
			int loaded_size_new = 0;
			int total_size = 0;
			while (true)
			{
				AssetUpdateManager.GetUpdateProgress(ref loaded_size_new, ref total_size);
				if (loaded_size_new >= loaded_size)
				{
					loaded_size = loaded_size_new;
				}
				this.AddParam(map, "loaded_size", loaded_size);
				this.AddParam(map, "total_size", total_size);
				float cur_load_progress = cur_min_progress + (cur_max_progress - cur_min_progress) / (float)total_size * (float)loaded_size;
				this.AddParam(map, "progress", cur_min_progress);
				this.AddParam(map, "rate", 0.001f);
				this.AddParam(map, "max_progress", cur_load_progress);
				this.AddParam(map, "net", false);
				this.AddParam(map, "extra_info", "   " + ((float)loaded_size / 1024f / 1024f).ToString("f2") + "MB/" + ((float)total_size / 1024f / 1024f).ToString("f2") + "MB");
				this.PreRenderView(map);
				if (AssetUpdateManager.IsFinishedBaseUpdate())
				{
					yield return new WaitForSeconds(0.05f);
					break;
				}
				yield return new WaitForSeconds(0.05f);
			}
		}
		AssetUpdateManager.InitDownLoadSize();
		// Third phase (band 0.6 to 0.8) has content only for a returning player whose Age() is 3.
		// Otherwise CheckBaseFile gets an empty dictionary.
		asset_key_dic = new Dictionary<string, List<string>>();
		if (!GuideModel.IsNewUser() && PlayerModel.Age() == 3)
		{
			using (Dictionary<string, List<string>>.Enumerator enumerator = PreAssetDownLoadModel.GetSceneResource("FreeMap").GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, List<string>> k = enumerator.Current;
					// A new key stores the source list by reference. An existing key appends to
					// the list already stored, which changes that list object in place.
					if (!asset_key_dic.ContainsKey(k.Key))
					{
						asset_key_dic.Add(k.Key, k.Value);
					}
					else
					{
						List<string> l = asset_key_dic[k.Key];
						l.AddRange(k.Value);
						asset_key_dic[k.Key] = l;
					}
				}
			}
			this.AddPreDownloadRes(ref asset_key_dic);
		}
		AssetUpdateManager.CheckBaseFile(asset_key_dic);
		if (!AssetUpdateManager.IsFinishedBaseUpdate())
		{
			float cur_min_progress = 0.6f;
			float cur_max_progress = 0.8f;
			int loaded_size = 0;
			int loaded_size_new = 0;
			int total_size = 0;
			while (true)
			{
				AssetUpdateManager.GetUpdateProgress(ref loaded_size_new, ref total_size);
				if (loaded_size_new >= loaded_size)
				{
					loaded_size = loaded_size_new;
				}
				this.AddParam(map, "loaded_size", loaded_size);
				this.AddParam(map, "total_size", total_size);
				float cur_load_progress = cur_min_progress + (cur_max_progress - cur_min_progress) / (float)total_size * (float)loaded_size;
				this.AddParam(map, "progress", cur_min_progress);
				this.AddParam(map, "rate", 0.001f);
				this.AddParam(map, "max_progress", cur_load_progress);
				this.AddParam(map, "net", false);
				this.AddParam(map, "extra_info", "   " + ((float)loaded_size / 1024f / 1024f).ToString("f2") + "MB/" + ((float)total_size / 1024f / 1024f).ToString("f2") + "MB");
				this.PreRenderView(map);
				if (AssetUpdateManager.IsFinishedBaseUpdate())
				{
					yield return new WaitForSeconds(0.05f);
					break;
				}
				yield return new WaitForSeconds(0.05f);
			}
		}
		LogManager.CBLog(CB_LOG_TYPE.LOADING, "download_resource", null, true, true);
		UDPSender.sendMessage("[LoadingTrack]Downlaod package suc, " + Time.realtimeSinceStartup);
		// Unity's overloaded equality makes this true when the component was destroyed during the
		// awaited downloads.
		if (this == null)
		{
			Debug.LogError("reloading");
			yield break;
		}
		// Expects a GameObject named "Game" and adds a LuaManager to it if none exists, before
		// static data is loaded.
		GameObject game = GameObject.Find("Game");
		LuaManager luaManager = game.GetComponent<LuaManager>();
		if (luaManager == null)
		{
			game.AddComponent<LuaManager>();
		}
		// Failing to load any required static table shows error 40001.
		if (!this.LoadStaticFiles())
		{
			this.SetErrorWindow(40001, true);
			yield break;
		}
		LogManager.CBLog(CB_LOG_TYPE.LOADING, "load_config", null, true, true);
		string host = string.Empty;
		int port = 0;
		// Gets the user-linker host and port. New users skip the connection here and are
		// disconnected a few steps below.
		UserLinkerModel.GetServerEndPoint(ref host, ref port);
		Debuger.Log("[Connect user linker]:" + host + ":" + port);
		SocketNet.SetHost(host, port);
		if (!GuideModel.IsNewUser())
		{
			yield return base.StartCoroutine(SocketNet.Connect(string.Empty, 0, false));
		}
		// Switches to the server and kingdom taken from the player detail, replacing the -1 values
		// set before the init request.
		UserData.SwitchServer(PlayerModel.GetSelfPlayerDetail().m_svr_id);
		UserData.SwitchKindom(PlayerModel.GetSelfPlayerDetail().m_kindom_id);
		this.AddParam(map, "progress", 0.8f);
		this.AddParam(map, "max_progress", 0.99f);
		this.AddParam(map, "net", false);
		this.PreRenderView(map);
		// Routes localized label lookups to DocmData before any model initializes.
		BaseLocalize.SetGet(new BaseLocalize.GetFunc(DocmData.GetLabel));
		this.ModelInit();
		MdUtil.RequestUpdate();
		MATStat.TrackDailyFirstOpen();
		// Recreated so only this pass's plugins are tracked. FreeMap is the only one awaited; Main
		// and Effect are opened but not waited for.
		this.m_waiting_plugin = new Hashtable();
		this.AddWaitPlugin("FreeMap");
		// New users stop background downloads, reset the main-scene task config and close the
		// socket. Returning users let downloads continue.
		if (GuideModel.IsNewUser())
		{
			AssetUpdateManager.SetStopDownload(true);
			ConfigUtil.ModifyField(ConfigType.MAIN_SCENE_TASK, new JSONObject(true));
			SocketNet.Disconnect();
		}
		else
		{
			AssetUpdateManager.SetStopDownload(false);
		}
		ConfigUtil.ResetUserConfig();
		UserData.ShowKvkEvent = ConfigUtil.GetBoolField(ConfigType.KVK_EVNT_ANIM_OPEN);
		AIHelpUtil.InitAIHelp();
		Hashtable hash = new Hashtable();
		// All three open broadcasts receive "login" = true.
		hash.Add("login", true);
		LogManager.CBLog(CB_LOG_TYPE.LOADING, "init_main_scene", null, true, true);
		MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_open"), hash);
		MsgManager.Broadcast(MsgHelper.Action("Main", "action_open"), hash);
		MsgManager.Broadcast(MsgHelper.Action("Effect", "action_open"), hash);
		// Polls every 0.05 s until PluginInitCallBack marks every tracked plugin done. There is no
		// time limit.
		while (true)
		{
			bool all_over = true;
			foreach (DictionaryEntry k2 in this.m_waiting_plugin)
			{
				bool is_over = (bool)k2.Value;
				if (!is_over)
				{
					all_over = false;
				}
			}

			if (all_over)
			{
				break;
			}
			yield return new WaitForSeconds(0.05f);
		}
		UDPSender.sendMessage("[LoadingTrack]login over, " + Time.realtimeSinceStartup);
		// Setting LoginOver also makes the next SetBGMVolume call cancel its pending invokes.
		DataManager.LoginOver = true;
		yield return new WaitForSeconds(0.05f);
		LogManager.CBLog(CB_LOG_TYPE.LOADING, "loading_close", null, true, true);
		MsgManager.Broadcast(MsgHelper.Action("system", "load_over"), new Hashtable());
		MsgManager.Broadcast(MsgHelper.Action("system", "action_get_title_info"), new Hashtable());
		// Closes the current plugin only after load_over and the title-info request have been
		// broadcast.
		MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_close"), new Hashtable());
		MdUtil.RequestUpdate();
		yield return false;
		yield break;
	}

	/// <summary>
	/// Parses the static tables in a fixed order. game, doc, equip, wild and lake are required and
	/// return false on failure; sub_game and sub_doc only log. Each byte array is set to null after
	/// parsing, and GC.Collect runs once everything succeeds.
	/// </summary>
	private bool LoadStaticFiles()
	{
		Load asset_load_static = new Load("static_files", "game.bytes.txt");
		if (asset_load_static.bytes == null || !DataManager.LoadStaticDataPB(asset_load_static.bytes))
		{
			LogManager.CBLog(CB_LOG_TYPE.OTHER, "[LoadingTrack]Load game error, " + Time.realtimeSinceStartup, null, true, false);
			UDPSender.sendMessage("[LoadingTrack]Load game error, " + Time.realtimeSinceStartup);
			Debuger.LogError("[init]Load game data failed");
			return false;
		}
		asset_load_static.bytes = null;
		Load sub_asset_load_static = new Load("static_files", "sub_game.bytes.txt");
		if (sub_asset_load_static.bytes == null || !DataManager.LoadStaticDataPB(sub_asset_load_static.bytes))
		{
			Debuger.LogError("[init]Load sub_game data failed");
		}
		sub_asset_load_static.bytes = null;
		string docName = LoginModel.GetCurDocName();
		Load asset_load_doc = new Load("static_files", docName);
		if (asset_load_doc.bytes == null || !DataManager.LoadStaticDataPB(asset_load_doc.bytes))
		{
			LogManager.CBLog(CB_LOG_TYPE.OTHER, "[LoadingTrack]Load doc error, " + docName + ", " + Time.realtimeSinceStartup, null, true, false);
			UDPSender.sendMessage("[LoadingTrack]Load doc error, " + docName + ", " + Time.realtimeSinceStartup);
			Debuger.LogError("[init]Load doc data failed");
			return false;
		}
		asset_load_doc.bytes = null;
		string subDocName = LoginModel.GetCurSubDocName();
		Load sub_asset_load_doc = new Load("static_files", subDocName);
		if (sub_asset_load_doc.bytes == null || !DataManager.LoadStaticDataPB(sub_asset_load_doc.bytes))
		{
			Debuger.LogError("[init]Load sub_doc data failed");
		}
		sub_asset_load_doc.bytes = null;
		Load asset_load_equip = new Load("static_files", "equip.bytes.txt");
		if (asset_load_equip.bytes == null || !DataManager.LoadStaticDataPB(asset_load_equip.bytes))
		{
			LogManager.CBLog(CB_LOG_TYPE.OTHER, "[LoadingTrack]Load equip error, " + Time.realtimeSinceStartup, null, true, false);
			UDPSender.sendMessage("[LoadingTrack]Load equip error, " + Time.realtimeSinceStartup);
			Debuger.LogError("[init]Load euip data failed");
			return false;
		}
		asset_load_equip.bytes = null;
		Load asset_load_wild = new Load("static_files", "wild.bytes.txt");
		if (asset_load_wild.bytes == null || !DataManager.LoadStaticDataPB(asset_load_wild.bytes))
		{
			LogManager.CBLog(CB_LOG_TYPE.OTHER, "[LoadingTrack]Load wild error, " + Time.realtimeSinceStartup, null, true, false);
			UDPSender.sendMessage("[LoadingTrack]Load wild error, " + Time.realtimeSinceStartup);
			Debuger.LogError("[init]Load wild data failed");
			return false;
		}
		asset_load_wild.bytes = null;
		string lake_name = LoginModel.GetLakeName();
		Load asset_load_lake = new Load("static_files", lake_name);
		if (asset_load_lake.bytes != null)
		{
			// The lake table is stored raw under a key built from the server id; server 12 gives
			// "op_12_all_lake".
			DataManager.LoadLocalTable("op_" + PlayerModel.GetSelfPlayerDetail().m_svr_id + "_all_lake", asset_load_lake.bytes);
		}
		else
		{
			LogManager.CBLog(CB_LOG_TYPE.OTHER, "[LoadingTrack]Load lake error, " + lake_name + ", " + Time.realtimeSinceStartup, null, true, false);
			UDPSender.sendMessage("[LoadingTrack]Load lake error, " + lake_name + ", " + Time.realtimeSinceStartup);
			Debuger.LogError("[init]Load lake data failed");
			return false;
		}
		GC.Collect();
		return true;
	}

	/// <summary>
	/// Downloads a URL one frame at a time, measuring a 20 s limit with realtimeSinceStartup. A
	/// null or empty URL does nothing. An error or timeout only logs, and success stores the WWW
	/// and waits 0.01 s.
	/// </summary>
	private IEnumerator DownloadData(string url)
	{
		WWW www = null;
		float begin_time = Time.realtimeSinceStartup;
		float curr_time = begin_time;
		bool is_time_out = false;
		if (!string.IsNullOrEmpty(url))
		{
			www = new WWW(url);
			while (!www.isDone && !is_time_out)
			{
				curr_time = Time.realtimeSinceStartup;
				if (curr_time - begin_time > 20f)
				{
					Debuger.LogError("[download time out]cost: " + (curr_time - begin_time) + ", url:" + url);
					is_time_out = true;
				}
				yield return null;
			}
			if (www.error != null || is_time_out)
			{
				Debuger.LogError(string.Concat(new object[]
				{
					Time.realtimeSinceStartup,
					":[download error]: ",
					url,
					" , err= ",
					www.error,
					" , time_out= ",
					is_time_out
				}));
			}
			else
			{
				this.m_down_result = www;
				Debuger.Log(string.Concat(new object[]
				{
					Time.realtimeSinceStartup,
					":[download suc]: ",
					url,
					" , len= ",
					www.text.Length
				}));
				yield return new WaitForSeconds(0.01f);
			}
		}
		yield break;
	}

	private bool LoadLocalBaseMeta()
	{
		// Non-release builds read "base_meta_<enum member name>.json.txt" for the selected
		// backstage; release builds always read "base_meta.json.txt".
		string base_meta_file_name = "base_meta_" + ((BACKSTAGE_SELECT_TYPE)Const.BACKSTAGE_SELECT) + ".json.txt";
		if (Const.IS_RELEASE)
		{
			base_meta_file_name = "base_meta.json.txt";
		}
		string meta_path = AssetUpdateManager.ASSETS_RELEASE_PATH + base_meta_file_name;
		// The file is decrypted, parsed as JSON, validated, and stored as the "op_new_meta" table.
		string decrypt_content = CFileUtil.LoadDecryptString(meta_path);
		JSONObject value_json = new JSONObject(decrypt_content);
		if (!JSONObject.IsValid(value_json))
		{
			Debug.LogError("Load meta failed:" + meta_path);
			return false;
		}
		DataManager.LoadLocalTable("op_new_meta", value_json);
		return true;
	}

	/// <summary>
	/// Meant to be invoked repeatedly by name. The call that cancels the invokes still raises and
	/// applies the volume once. For example, 0.95 plus 0.1 gives 1.05, which is clamped to 1.
	/// </summary>
	public void SetBGMVolume()
	{
		if (this.m_bgm_volume >= 1f || DataManager.LoginOver)
		{
			base.CancelInvoke("SetBGMVolume");
		}
		this.m_bgm_volume += 0.1f;
		if (this.m_bgm_volume >= 1f)
		{
			this.m_bgm_volume = 1f;
		}
		MusicManager.SetMusicVolume(Enum_Music.start_music.ToString(), this.m_bgm_volume);
	}

	/// <summary>
	/// Calls each model's setup step; MapModel gets its server id right after its Init.
	/// GuideModel.Init runs here again after the earlier call in action_open.
	/// </summary>
	private void ModelInit()
	{
		AudioModel.Init();
		IapUtil.Initialize();
		CityModel.Init();
		MapModel.Init();
		MapModel.SetMapSvrId(UserData.GetServerId());
		TaskModel.Init();
		EquipmentModel.Init();
		ReportModel.Init();
		PlayerModel.Clear();
		ActionModel.Clear();
		MailModel.Init();
		TipModel.Init();
		DragonModel.Init();
		MainModel.Init();
		EventModel.Initialize();
		AllianceModel.Initialize();
		ChatModel.Initialize();
		ContactsModel.Initialize();
		ChatChannelModel.Init();
		EditModel.Init();
		Md5Model.Init();
		BuildingModel.Init();
		ServerModel.Init();
		EffectModel.Init();
		AccountModel.Init();
		ResearchModel.Init();
		BroadcastModel.Init();
		GuideModel.Init();
		MarchSelectModel.Init();
		BlackListModel.Init();
		SpecialGuideModel.Init();
		PopWindowModel.Init();
		MaskModel.Init();
		PopQueueModel.Init();
		MainSceneModel.Init();
		CoordJumpModel.Init();
		DragonTrialModel.Init();
		NetParamCtlModel.Init();
		PreAssetDownLoadModel.Init();
		UserLinkerModel.Init();
		ThemeEventModel.Init();
		BlackMarketModel.Init();
		DragonSkinModel.Init();
		CastleSkinModel.Init();
	}

	/// <summary>
	/// Opens the account-input window on its change page and checks every end of frame until the
	/// replacement flag clears. It then broadcasts Login's action_error_commit with a null map.
	/// </summary>
	public IEnumerator CheckSymeraAccountReplace()
	{
		if (AccountUtil.IsAccountReplace)
		{
			Hashtable account_param = new Hashtable();
			account_param.Add("page_state", ACCOUNT_INPUT_TYPE.CHANGE_PAGE_TYPE);
			MsgManager.Broadcast(MsgHelper.Action("AccountInput", "action_open"), account_param);
			while (AccountUtil.IsAccountReplace)
			{
				yield return new WaitForEndOfFrame();
			}
			MsgManager.Broadcast(MsgHelper.Action("Login", "action_error_commit"), null);
		}
		yield break;
	}

	public override IEnumerator action_close(Hashtable map)
	{
		// Stops the start music in FreeMap before rendering the closed view.
		MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_stop_start_music"), null);
		this.RenderView(map);
		yield break;
	}

	/// <summary>
	/// The OK callback of every error window opened here, and the end of account replacement, both
	/// arrive here to re-open the current plugin.
	/// </summary>
	public IEnumerator action_error_commit(Hashtable map)
	{
		Debuger.LogWarning("action_error_commit --");
		MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_open"), new Hashtable());
		yield return false;
		yield break;
	}

	private void SetErrorWindow(int ret, bool use_default)
	{
		// Codes 42004 to 42007, or a pending replacement, start account replacement instead of
		// showing an error window.
		if (ret == 42004 || ret == 42005 || ret == 42006 || ret == 42007 || AccountUtil.IsAccountReplace)
		{
			AccountUtil.ReplaceAccount();
			base.StartCoroutine(this.CheckSymeraAccountReplace());
		}
		else
		{
			Hashtable error_param = new Hashtable();
			string error_label = DocmData.GetErrorDesc(ret);
			// With use_default, the generic label replaces the code-specific description and a
			// title is added. Every caller in this file passes true.
			if (use_default)
			{
				error_label = LoginModel.GetAccountErrLabel(10000);
				string title = LoginModel.GetAccountErrLabel(124);
				error_param.Add("err_title", title);
			}
			error_param.Add("status", 0);
			error_param.Add("content", error_label);
			error_param.Add("ok_callback", MsgHelper.Action("Login", "action_error_commit"));
			MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), error_param);
		}
	}

	/// <summary>
	/// Hashtable.Add throws on a duplicate name, so each plugin may be added only once per table.
	/// action_open recreates the table just before calling this.
	/// </summary>
	private void AddWaitPlugin(string plugin)
	{
		this.m_waiting_plugin.Add(plugin, false);
		MsgManager.AddListener(plugin + ":action_open:end", new Callback<Hashtable>(this.PluginInitCallBack));
	}

	/// <summary>
	/// Expects map["plugin"] and ignores names that are not tracked. Remove followed by Add flips
	/// the value to true. The new Callback equals the one registered because both wrap the same
	/// method on this instance.
	/// </summary>
	private void PluginInitCallBack(Hashtable map)
	{
		string plugin = (string)map["plugin"];
		if (this.m_waiting_plugin.ContainsKey(plugin))
		{
			this.m_waiting_plugin.Remove(plugin);
			this.m_waiting_plugin.Add(plugin, true);
			MsgManager.RemoveListener(plugin + ":action_open:end", new Callback<Hashtable>(this.PluginInitCallBack));
		}
	}

	public void action_maintain_over(Hashtable map)
	{
		MsgManager.Broadcast(MsgHelper.Action(this.m_cur_plugin, "action_open"), new Hashtable());
	}

	/// <summary>
	/// Always merges the current castle skin's resources; dragon skin resources are merged only for
	/// a nonzero index. Merging follows the same rule as in action_open, where an existing key's
	/// list is extended in place.
	/// </summary>
	private void AddPreDownloadRes(ref Dictionary<string, List<string>> asset_key_dic)
	{
		int index = CastleSkinModel.GetCurCastleSkinIdx();
		Dictionary<string, List<string>> skin_res_dict = CastleSkinModel.GetSkinResource(index);
		using (Dictionary<string, List<string>>.Enumerator enumerator = skin_res_dict.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, List<string>> k = enumerator.Current;
				if (!asset_key_dic.ContainsKey(k.Key))
				{
					asset_key_dic.Add(k.Key, k.Value);
				}
				else
				{
					List<string> l = asset_key_dic[k.Key];
					l.AddRange(k.Value);
					asset_key_dic[k.Key] = l;
				}
			}
		}
		int dragon_index = DragonSkinModel.GetCurrDragonSkinIdx();
		if (dragon_index != 0)
		{
			Dictionary<string, List<string>> dragon_res_dict = DragonSkinModel.GetSkinResource(dragon_index);
			using (Dictionary<string, List<string>>.Enumerator enumerator2 = dragon_res_dict.GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					KeyValuePair<string, List<string>> k2 = enumerator2.Current;
					if (!asset_key_dic.ContainsKey(k2.Key))
					{
						asset_key_dic.Add(k2.Key, k2.Value);
					}
					else
					{
						List<string> l2 = asset_key_dic[k2.Key];
						l2.AddRange(k2.Value);
						asset_key_dic[k2.Key] = l2;
					}
				}
			}
		}
	}
}
