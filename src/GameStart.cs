/*
 * Boots the game on a single MonoBehaviour and handles its lifecycle events. Start caps the frame
 * rate, routes log messages to HandleLog and launches the StartNow coroutine. StartNow sets up
 * tweening, crash reporting, fonts, log switches, server URLs, asset lists, managers and message
 * listeners. It then waits for URL replacement to finish, connects the socket and starts a
 * once-per-second account-change poll. On return from the background, OnApplicationPause uses the
 * time spent away to choose between a full reload, a socket reconnect or a data refresh. Reload is
 * reached through the "system"/"reload" message; it shuts the managers down and calls Start again
 * on this same object.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

using Prime31;


public class GameStart : MonoBehaviour 
{
    /// <summary>
    /// Unix time from TimerManager.UnixTime recorded when the app pauses; on resume it is
    /// subtracted from the current time to get how long the app was in the background.
    /// </summary>
    private long m_pause_time;
    /// <summary>
    /// Text of the language's loading characters, read from Resources on the first SetFontTexture
    /// call and kept for later calls.
    /// </summary>
    private string m_font_texture_str = null;
    /// <summary>
    /// SetFontTexture reads the material of each entry, so every slot needs a font assigned.
    /// </summary>
    public Font[] m_base_font;              //效果需要的字体

    private void Awake()
    {
    }

        // Use this for initialization
        void Start()
        {
            Application.targetFrameRate = 30;

            // Every log message reaches HandleLog, but only exceptions are acted on there.
            Application.logMessageReceived += HandleLog;

            // The same two statistics calls are made in Reload, so each load, first or repeated,
            // gets a fresh start time.
            StatModel.SetValidLoad(true);
            StatModel.SetLoadBeginTime(Time.realtimeSinceStartup);

			// Stopping by name before starting keeps a single StartNow running when Start is
			// called again from Reload.
			StopCoroutine("StartNow");
			StartCoroutine("StartNow");
        }

        void HandleLog(string logString, string stackTrace, LogType type)
        {
            if (type == LogType.Exception)
            {
                LogManager.CBLog(CB_LOG_TYPE.OTHER,logString, null, true, true);

                // The message and stack are joined with "~~" and newlines become "~~", so the
                // report is one line; a 3500-character result is cut to its first 2000 characters.
                string msg = logString +"~~" + stackTrace;
                msg = msg.Replace("\n", "~~");
                int len =msg.Length > 2000 ? 2000 : msg.Length;
                msg = msg.Substring(0, len);

                UDPSender.sendMessageOnlyDeviceid(msg);
            }
        }

        private System.Collections.IEnumerator StartNow()
        {
            DOTween.Init(false, true, null);
            // Clears tweens still alive from an earlier run, which matters when Reload reruns this
            // coroutine.
            DOTween.Clear(true);

            yield return new WaitForEndOfFrame();

            // Runs before every step below that reads Const values.
            Const.SetContent();

            // Debug mode is on only in non-release builds; the configuration calls come before
            // InitWithAppId and EnableExceptionHandler.
            BuglyAgent.ConfigDebugMode(!Const.IS_RELEASE);
            BuglyAgent.ConfigDefault("Bugly", (Const.CLIENT_AD_VERSION).ToString(), Util.GetDeviceId(), 0);
            // Only exceptions are reported automatically.
            BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogException);
            BuglyAgent.InitWithAppId(Const.BUGLY_APP_ID);
            BuglyAgent.EnableExceptionHandler();
            FlurryStat.InitFacebook();

            LogManager.CBLog(CB_LOG_TYPE.LOADING, "sdk_init", null, true, true);

            // 替换字体纹理
            SetFontTexture();

            Debuger.LogWarning("[Game Start].");
			Debuger.s_log_console = true;

            // All three log switches follow the single Const.LOG_CLOSE value.
            Debuger.s_log_close = Const.LOG_CLOSE;
            Debuger.s_logerror_close = Const.LOG_CLOSE;
            Debuger.s_logwarning_close = Const.LOG_CLOSE;

            // These editor overrides must come before SetHost, because WITH_ENCRYPT decides which
            // URL set SetHost picks there.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                Const.WITH_GAME_CENTER = false;               
			}

			if (Application.platform == RuntimePlatform.OSXEditor)
			{
                Const.WITH_ENCRYPT = false;                
			}

            SetHost();

            DataManager.WRITE_PROTOCOL = Const.WRITE_PROTOCOL;

            // The asset lists (what is shipped, what was downloaded) must be read before the first
            // window loads anything.
            AssetUpdateManager.Init();

			// Plugins are registered before the managers are initialised.
			GamePlugin.PluginRegister();
            Manager.ManagerInit();
            // Any broadcast of the "system"/"reload" action, such as the ones in
            // OnApplicationPause and CheckIsUserChange, runs Reload.
            MsgManager.AddListener(MsgHelper.Action("system", "reload"), Reload);
			// Removes the login window once its close has finished.
			MsgManager.AddListener("Login_uiwindow:action_close:end", DestroyLogin);

            // The endpoint of the settings file (Const.SetContent), which Connect falls back to.
            SocketNet.Init(Const.s_init_host, Const.s_init_port);
            // 替换域名
            UrlReplaceModel.Init();
            // Polls every 0.05 s; the socket connection below starts only once UrlReplaceModel
            // sets its done flag.
            UrlReplaceModel.StartReplaceUrl();
            while (!UrlReplaceModel.m_url_replace_over)
            {
                yield return new WaitForSeconds(0.05f);
            }

            // Waiting on the nested coroutine means the account-change poll starts only after
            // Connect finishes.
            yield return StartCoroutine(SocketNet.Connect(Const.s_init_host, Const.s_init_port, false));
            StopCoroutine("CheckIsUserChange");
            StartCoroutine("CheckIsUserChange");
        }

        /// <summary>
        /// Picks the server URLs from IS_RELEASE, WITH_ENCRYPT and, for encrypted non-release
        /// builds, the URL_TYPE config field. A release build without encryption sets only the
        /// static URL among the first group, leaving the others as they were. URL_TYPE 1 sets no
        /// account URL, and a URL_TYPE other than 0 or 1 sets none of that group.
        /// </summary>
        private void SetHost()
        {

            // is_release
            if (Const.IS_RELEASE)
            {
                if (Const.WITH_ENCRYPT)
                {
                    Const.s_server_url = "http://api.game.example/module=bob_hu/";
                    Const.m_rank_url = "http://api.game.example/module=bob_rank/";
                    Const.s_static_url = "http://pro.game.example/pro_sys/index_android_en.php?";
                    Const.s_iap_url = "http://api.game.example/module=bob_purchase_check/";
                    Const.s_chat_url = "http://api.game.example/module=bob_chat_svr/";
                    Const.s_account_url = "http://account.game.example/account/index_en.php?";
                }
                else
                {
                    Const.s_static_url = "http://pro.game.example/pro_sys/index_android_de.php?";
                }

                Const.s_help_url = "https://help.game.example/blazeofbattle?";
                Const.s_socket_url = "203.0.113.10:27000";
                Const.s_blog_url = "https://blog.game.example?";
            }
            else
            {
                // 测试服写协议
                DataManager.WRITE_PROTOCOL = true;

                if (Const.WITH_ENCRYPT)
                {
                    if (ConfigUtil.GetIntField(ConfigType.URL_TYPE) == 0)
                    {
                        Const.s_server_url = "http://dev.game.example:9090/module=bob_dev_group_hu/";
                        Const.m_rank_url = "http://dev.game.example:9090/module=bob_dev_group_rank/";
                        Const.s_static_url = "http://devpro.game.example:9090/op.game.example/bob_dev_group_op_sys/pro_sys/index_android_en.php?";
                        Const.s_iap_url = "http://dev.game.example:9090/module=bob_dev_group_purchase_check/";
                        Const.s_chat_url = "http://dev.game.example:9090/module=bob_dev_group_chat_svr/";
                        Const.s_account_url = "http://devaccount.game.example:9090/op.game.example/bob_dev_group_account_sys/account/index_en.php?";
                    }
                    else if (ConfigUtil.GetIntField(ConfigType.URL_TYPE) == 1)
                    {
                        Const.s_server_url = "http://203.0.113.20:12500/data1/wa_data_hu?";
                        Const.m_rank_url = "http://test.game.example:14500?";
                        Const.s_static_url = "http://test.game.example:9090/op.game.example/gt_test_op_sys/pro_sys/index_android_en.php?";
                        Const.s_iap_url = "http://test.game.example:1818/gt_iap_check?";
                        Const.s_chat_url = "http://test.game.example:9090/op.game.example/account_sys/account/index_en.php?";
                    }
                }
                else
                {
                    Const.s_server_url = "http://dev.game.example:9090/module=bob_dev_group_hu_op/";
                    Const.m_rank_url = "http://dev.game.example:9090/module=bob_dev_group_rank/";
                    Const.s_static_url = "http://devpro.game.example:9090/op.game.example/bob_dev_group_op_sys/pro_sys/index_android_de.php?";
                    Const.s_iap_url = "http://dev.game.example:9090/module=bob_dev_group_purchase_check/";
                    Const.s_chat_url = "http://dev.game.example:9090/module=bob_dev_group_chat_svr/";
                    Const.s_account_url = "http://devaccount.game.example:9090/op.game.example/bob_dev_group_account_sys/account/index_de.php?";
                }

                Const.s_help_url = "https://testaccount.game.example:9100/blazeofbattle/?";
                Const.s_blog_url = "http://203.0.113.30:9090/blogtest.game.example/?";

                // Applied last, so in non-release builds these values replace whichever set was
                // chosen above.
                if(Meau.USE_MEAU_PARAM)
                {
                    Const.s_server_url = Meau.s_server_url;
                    Const.m_rank_url = Meau.m_rank_url;
                    Const.s_static_url = Meau.s_static_url;
                    Const.s_iap_url = Meau.s_iap_url;
                    Const.s_chat_url = Meau.s_chat_url;
                    Const.s_account_url = Meau.s_account_url;
                }
            }
        }

        /// <summary>
        /// On pause it records the time and announces the background; on resume it announces the
        /// return and reacts to how long the app was away.
        /// </summary>
        void OnApplicationPause(bool pause)
        {

            if (pause)
            {
                m_pause_time = TimerManager.UnixTime();

                if (DataManager.LoginOver)
                {
                    LogManager.CBLog(CB_LOG_TYPE.OTHER, "game_background:" + Time.realtimeSinceStartup, null , true,false);
                }

                BuglyAgent.PrintLog(LogSeverity.LogError, "game_background:{0}, {1}", TimerManager.GameTime(), Time.realtimeSinceStartup);

                MsgManager.Broadcast("system:game_background", new System.Collections.Hashtable());

            }
            else
            {
                MsgManager.Broadcast("system:game_return", new System.Collections.Hashtable());

                GoogleCloudMessaging.cancelAll();
                // Example: paused at 1000 and resumed at 1400 gives deta 400, which triggers a
                // reload if RELOAD_INTERVAL is below 400.
                long deta = TimerManager.UnixTime() - m_pause_time;

                string msg = "OnApplicationPause Time:" + deta + ", " + TimerManager.UnixTime() + ", " + m_pause_time;
                Debug.LogError(msg);

                UDPSender.sendMessageOnlyDeviceid(msg);
                BuglyAgent.PrintLog(LogSeverity.LogError, msg);

                // Resume handling runs only after login and outside the guide; the reload check
                // comes first and excludes everything in the else branch.
                if (DataManager.LoginOver)
                {
                    if (GuideModel.IsGuideing() == false)
                    {
                        // 重启游戏
                        if (deta > Const.RELOAD_INTERVAL)
                        {
                            // The same resets CheckIsUserChange makes before broadcasting a
                            // reload.
                            UserData.SwitchServer(-1);
                            UserData.SwitchKindom(-1);
                            MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
                        }
                        else
                        {                                                                
                            if (deta > IapModel.GetBackgroundPopInterval())
                            {
                                // Restarted by name so only one popup check runs at a time.
                                StopCoroutine("CheckPopIapWindow");
                                StartCoroutine("CheckPopIapWindow");
                            }
                                                            
                            // A long absence reconnects the socket; a shorter one asks for all
                            // data to be refreshed with "is_all" set.
                            if (deta > Const.BACKGROUND_NET_RECONNECT_INTERVAL)
                            {                                
                                StartCoroutine(SocketNet.Connect());
                            }
                            else
                            {
                                Hashtable map = new Hashtable();
                                map.Add("is_all", true);
                                MsgManager.Broadcast(MsgHelper.Action("socket", "action_data_need_refresh"), map);
                            }

                            // The map cache is cleared in both cases before the map is requested
                            // again with "is_foreground" set.
                            MapModel.ClearCache();
                            {
                                Hashtable map = new Hashtable();
                                map.Add("is_foreground", true);
                                MsgManager.Broadcast("system:action_logic_get_map", map);
                            }
                            
                            MsgManager.Broadcast("system:action_background_back", null);                                
                        }
                    }
                }

                // This check sits outside the guide test, so the return is logged even while the
                // guide runs.
                if (DataManager.LoginOver)
                {
                    LogManager.CBLog(CB_LOG_TYPE.OTHER, "game_return:" + Time.realtimeSinceStartup, null, true, false);
                    UDPSender.sendMessage("game_return:" + Time.realtimeSinceStartup);  //只有激活时候才会发送
                }


                // Runs on every return to the foreground, as it does once in StartNow.
                FlurryStat.InitFacebook();
            }

        }

        /// <summary>
        /// Polls every 0.02 s for up to 5 seconds of real time. At the first moment a popup is
        /// allowed, it reopens the top promotion if one is available and no IAP window is open,
        /// then stops either way. If a popup is never allowed within the 5 seconds, it ends without
        /// showing anything.
        /// </summary>
        System.Collections.IEnumerator CheckPopIapWindow()
        {
            float start_time = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup - start_time < 5.0f)
            {
                if (MdUtil.CanPopIapWindow())
                {
                    if ((!WindowManager.GetActive("Iap")) && (!WindowManager.GetIapPromoteActive()))
                    {
                        IapPromoteBrief b = IapPromoteModel.GetTopIapPromote();
                        if (b.m_is_available)
                        {
                            //按type检查，关闭短时间再打开
                            if (b.m_iap_type == 3)
                            {
                                MsgManager.Broadcast(MsgHelper.Action("IapPromoteSubscribe", "action_close"), null);
                                MsgManager.Broadcast(MsgHelper.Action("IapPromoteSubscribe", "action_open"), null);
                            }
                            else
                            {
                                MsgManager.Broadcast(MsgHelper.Action("IapPromote", "action_close"), null);
                                MsgManager.Broadcast(MsgHelper.Action("IapPromote", "action_open"), null);
                            }                            
                        }
                    }

                    yield break;
                }

                yield return new WaitForSeconds(0.02f);
            }
        }

        void OnApplicationQuit()
        {
            DataManager.IsPlaying = false;
        }

        /// <summary>
        /// 账号改变了，返回登录界面
        /// </summary>
        System.Collections.IEnumerator CheckIsUserChange()
        {
            // Checks once per second. A change seen before login is ignored and polling continues;
            // after login it resets the server and kingdom, broadcasts a reload and ends the loop,
            // and the rerun of StartNow starts a new poll.
            while (true)
            {
                if (CGameCenter.IsUserChanged())
                {
					Debug.LogError("[GameStart] :yes");
                    if (DataManager.LoginOver)
                    {
						Debug.LogError("[GameStart] LoginOver :yes");
                        UserData.SwitchServer(-1);
                        UserData.SwitchKindom(-1);
                        MsgManager.Broadcast(MsgHelper.Action("system", "reload"), null);
                        break;
                    }
                }
                yield return new WaitForSeconds(1);
            }
        }

		void DestroyLogin(System.Collections.Hashtable map)
		{
            WindowManager.RemoveWindow("Login_uiwindow");
        }

        void Reload()
        {
            // Resets load statistics and shuts the managers down; Start then reruns StartNow,
            // which initialises them again.
            Debuger.LogWarning("Reload");
            
            StatModel.SetValidLoad(true);
            StatModel.SetLoadBeginTime(Time.realtimeSinceStartup);

            // 关闭manager
            Manager.ManagerUnInit();
            // 重启
            Start();
        }

        /// <summary>
        /// 设置字体图片
        /// </summary>
        private void SetFontTexture()
        {
            // Only the first call loads the text asset. The language comes from the config file if
            // it exists, otherwise from the system language; a language string of "en" gives the
            // path "Config/loading_en". The asset is unloaded once its text is copied.
            if(m_font_texture_str == null)
            {
                string font_fn = "loading_";
                if (ConfigUtil.HasConfigFile())
                {
                     font_fn += LoginModel.GetCurLanguageString();
                }
                else
                {
                    int langId = LoginModel.GetLangId(Application.systemLanguage);
                    font_fn += LoginModel.GetCurLanguageString(langId);
                }
                string font_url = "Config/" + font_fn;
                var textAsset = Resources.Load(font_url) as TextAsset;
                m_font_texture_str = textAsset.text;
                Resources.UnloadAsset(textAsset);
            }

            //替换纹理
            for(int i=0; i<m_base_font.Length; i++)
            {
                // Asking each font for the loading characters puts them into its texture ahead of
                // use; the sizes logged before and after show whether the texture grew.
                Texture tex = m_base_font[i].material.mainTexture;
                Debug.Log(string.Format("texture:{0}   {1}", tex.width, tex.height));

                m_base_font[i].RequestCharactersInTexture(m_font_texture_str);

                tex = m_base_font[i].material.mainTexture;
                Debug.Log (string.Format("texture:{0}   {1}", tex.width, tex.height));
            }
        }

        /// <summary>
        /// Logs the message and clears the first-start flag only while that flag is true, so the
        /// message is logged at most once per install config.
        /// </summary>
        private void GetAdsAttribute(string message)
        {
            //get json for first opening game from ads
            if (ConfigUtil.GetBoolField(ConfigType.FirstStartGame))
            {
                LogManager.CBLog(CB_LOG_TYPE.APPLE_AD, message, null, true, true);
                ConfigUtil.ModifyField(ConfigType.FirstStartGame, new JSONObject(false));
            }
        }
    }
