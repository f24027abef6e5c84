/*
 * Drives the castle skin selection window through broadcast actions. Opening and refreshing load
 * every skin from CastleSkinModel, pick the skin to select and hand the list and the selection to
 * RenderView. Pressing an item or swiping the big icon parses the list position and skin idx from
 * the button's name and keeps both as the current selection. Changing a skin is a chain of
 * broadcasts: an optional warning box, a resource download that ends in
 * action_can_change_btn_callback, then the server request, a map redraw and closing the window.
 * Getting an unowned skin first asks the server for a special purchase offer, downloads its
 * resources, then opens the purchase window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CastleChangeSkinCtl : WindowBaseCtl
{
    #region vars

    private List<CastleSkin> m_skin_list = new List<CastleSkin>();
    /// <summary>
    /// Skin idx (m_idx) of the selected skin, sent with the change request. This differs from
    /// m_last_select_index, which is the skin's position in m_skin_list.
    /// </summary>
    private int m_last_select_idx = (int)Constants.CASTLE_SKIN_TYPE.ClASSIC;
    /// <summary>
    /// Position of the selected skin in m_skin_list, used to read its purchase id. Only
    /// AddButtonParam updates it, so it stays 0 until an item is pressed or the icon is swiped.
    /// </summary>
    private int m_last_select_index = 0;
    #endregion

    #region interface

    public CastleChangeSkinCtl()
    {

    }


    /**
     * @brief 初始化监听
     */
    public static void Init()
    {
        // 获得新民居外形
        MsgManager.AddListener(MsgHelper.Action("user", "new_castle_skin"), MsgHelper.Action("CastleChangeSkin", "action_refresh"), false);
    }

    /**
     * @brief view打开，显示主界面
     * @param hash_param 参数Hash
     */
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        if (!this.gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // A freshly acquired skin (m_new_skin_idx not -1) takes precedence over the skin in use.
        // The view resets m_new_skin_idx to -1 when it renders, so this check must run before
        // RenderView.
        m_skin_list = CastleSkinModel.GetAllCastleSkinList();
        CheckRefreshtime(m_skin_list);
        if (CastleSkinModel.m_new_skin_idx != -1)
        {
            m_last_select_idx = CastleSkinModel.m_new_skin_idx;
        }
        else
        {
            int last_select_skin = CastleSkinModel.GetCurCastleSkinIdx();
            m_last_select_idx = last_select_skin;
        }

        // The view's SetContent reads these two keys back.
        AddParam(hash_param, "skin_list", m_skin_list);
        AddParam(hash_param, "select_idx", m_last_select_idx);

        RenderView(hash_param);

    }

    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Same steps as action_open without activating the object. It is reached from the new-skin
    /// listener, from the delayed end-time refresh and from the view's countdown when time runs
    /// out.
    /// </summary>
    private IEnumerator action_refresh(Hashtable hash_param)
    {
        m_skin_list = CastleSkinModel.GetAllCastleSkinList();
        CheckRefreshtime(m_skin_list);
        if (CastleSkinModel.m_new_skin_idx != -1)
        {
            m_last_select_idx = CastleSkinModel.m_new_skin_idx;
        }
        else
        {
            int last_select_skin = CastleSkinModel.GetCurCastleSkinIdx();
            m_last_select_idx = last_select_skin;
        }

        AddParam(hash_param, "skin_list", m_skin_list);
        AddParam(hash_param, "select_idx", m_last_select_idx);

        RenderView(hash_param);
        yield break;
    }

    private IEnumerator action_topright_button(Hashtable hash_param)
    {
        MsgManager.Broadcast(MsgHelper.Action("CastleChangeSkin", "action_close"), null);
        yield break;
    }

    private IEnumerator action_can_change_btn(Hashtable hash_param)
    {
        CastleSkin select_info = CastleSkinModel.GetCastleSkinByIdx(m_last_select_idx);

        // A timed skin whose clock has not started (m_last_time set, m_end_time still 0) gets a
        // two-button warning showing its duration, and only the left button goes on to the
        // download. Any other skin goes straight to the download.
        if (select_info.m_last_time != 0 && select_info.m_end_time == 0)
        {
            string content = DocmData.GetEscLabel(68001, Util.SecToString(select_info.m_last_time));

            Hashtable map = new Hashtable();
            map.Add("status", (int)MessageBox.STATUS.WARNING);
	        map.Add("content", content);
	        map.Add("button_num", 2);
            map.Add("left_btn_lb", DocmData.GetLabel(68002));
            map.Add("right_btn_lb", DocmData.GetLabel(68003));
	        map.Add("left_callback", MsgHelper.Action(m_cur_plugin, "action_download_skin_res"));
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), map);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_download_skin_res"), null);
        }
        yield break;
    }

    private IEnumerator action_download_skin_res(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Last step of a change, broadcast by the view once the skin resources are downloaded. It asks
    /// the server to switch to m_last_select_idx and waits for the reply.
    /// </summary>
    private IEnumerator action_can_change_btn_callback(Hashtable hash_param)
    {

        MdNetParam mdnp = CastleSkinModel.RequestChangeCastleSkin(m_last_select_idx);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp);

        if (err_code == (int)NetProtocol.Err.RT_OK)
        {
            // On success only the current scene's map is told to redraw. The city scene gets the
            // build animation flag, and the world scene force-updates the block of the player's
            // own city.
            int scene_type = SceneManager.GetCurSceneType();
            if (scene_type == (int)SceneManager.SceneType.CITY)
            {
                // 是否播放建造城市的特殊效果
                Hashtable param_t = new Hashtable();
                param_t.Add("build_done_anim", true);

                MsgManager.Broadcast(MsgHelper.Action("FreeMap", "action_svr_city_list_update"), param_t);
            }
            if (scene_type == (int)SceneManager.SceneType.WORLD)
            {
                int cid = UserData.GetCityId();
                List<int> city_list = new List<int>();
                city_list.Add(cid);

                Hashtable param_t = new Hashtable();
                param_t.Add("cid_list", city_list);
                param_t.Add("force_update", true);
                MsgManager.Broadcast(MsgHelper.Action("WorldMap", "action_update_block_list"), param_t);
            }
        }
        // The window closes whether or not the request succeeded.
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
        MdUtil.CloseAllWindow();
        yield break;
    }

    /// <summary>
    /// List item pressed. Rendering happens only when the button name carried both values.
    /// </summary>
    private IEnumerator action__d__d_skin_change_list_item(Hashtable hash_param)
    {
        bool is_valid = AddButtonParam(hash_param);

        if (is_valid)
        {
            RenderView(hash_param);
        }
        yield break;
    }

    /// <summary>
    /// Swipe on the big icon. The view passes the neighbouring item's transform as "button", so it
    /// is parsed like a pressed item.
    /// </summary>
    private IEnumerator action_drag_big_icon(Hashtable hash_param)
    {
        bool is_valid = AddButtonParam(hash_param);

        if (is_valid)
        {
            RenderView(hash_param);
        }
        RenderView(hash_param);
        yield break;
    }

    /// <summary>
    /// Reads the button's name parameters. The first is the item's list position and the second its
    /// skin idx, the order in which the view writes them into each item name. A name with fewer
    /// than two parameters returns false and leaves hash_param and the selection unchanged.
    /// Otherwise the table is cleared down to "curr_index" and "curr_idx".
    /// </summary>
    private bool AddButtonParam(Hashtable hash_param)
    {
        Transform btn = (Transform)hash_param["button"];
        List<string> param_list = Util.GetParamList(btn.name);
        if (param_list.Count <= 1)
        {
            return false;
        }
        int curr_index = int.Parse(param_list[0]);
        int curr_idx = int.Parse(param_list[1]);
        m_last_select_idx = curr_idx;
        m_last_select_index = curr_index;
        ClearParam(hash_param);
        AddParam(hash_param, "curr_index", curr_index);
        AddParam(hash_param, "curr_idx", curr_idx);

        return true;
    }

    /// <summary>
    /// Schedules one refresh at the earliest end time still in the future. Example: end times 500,
    /// 300 and 0 at game time 200 give 300, so the list refreshes 100 seconds later. Skins with end
    /// 0 or a past end are ignored, and if none remain nothing is scheduled.
    /// </summary>
    private void CheckRefreshtime(List<CastleSkin> skin_list)
    {
        long refresh_time = long.MaxValue;
        foreach (CastleSkin skin in skin_list)
        {
            if (skin.m_end_time != 0 && skin.m_end_time > TimerManager.GameTime() && skin.m_end_time < refresh_time)
            {
                refresh_time = skin.m_end_time;
            }
        }
        if (refresh_time != long.MaxValue)
        {
            StartCoroutine("action_delay_refresh", refresh_time);
        }
    }
    private IEnumerator action_delay_refresh(long refresh_time)
    {
        // The wait is the distance from now to the end time, in the same units as GameTime.
        long wait_time = refresh_time - TimerManager.GameTime();
        yield return new WaitForSeconds(wait_time);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_refresh"), null);
    }

    private IEnumerator action_help_btn(Hashtable hash_param)
    {
        Hashtable map = new Hashtable();
        map.Add("src_type", (int)HELP_INFO_SRC_TYPE.CASTLE_SKIN);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), map);
        yield break;
    }

    /// <summary>
    /// Broadcast by the view after the offer's resources are downloaded. It opens the purchase
    /// window for the selected skin's product id.
    /// </summary>
    private IEnumerator action_can_get_btn_callback(Hashtable hash_param)
    {
        RenderView(hash_param);

        CastleSkin skin = this.m_skin_list[m_last_select_index];
        Hashtable map = new Hashtable();
        map.Add("product_id", skin.m_iap_id);
        MsgManager.Broadcast(MsgHelper.Action("IapPromote", "action_open"), map);
        yield break;
    }

    /// <summary>
    /// Requests the special purchase offer for the selected skin. Only on success does it move on
    /// to downloading the offer's resources.
    /// </summary>
    private IEnumerator action_can_get_btn(Hashtable hash_param)
    {
        CastleSkin skin = this.m_skin_list[m_last_select_index];
        MdNetParam mdnp = IapPromoteModel.RequestSpecialIapPromote(skin.m_iap_id);
        yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
        int err_code = NetProtocol.GetErrCode(mdnp);
        if (err_code == (int)NetProtocol.Err.RT_OK)
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_download_iap_res"), null);
        }
        yield break;
    }

    private IEnumerator action_download_iap_res(Hashtable hash_param)
    {
        RenderView(hash_param);
        yield break;
    }
    #endregion

}
