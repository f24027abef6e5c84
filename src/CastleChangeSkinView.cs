/*
 * Renders the castle skin window: a horizontal scroll list of skin icons, a large icon of the
 * selected skin, and panels for remaining time, change button state and buffs. SetContent takes
 * the skin list and selected idx from the controller, builds the items and derives
 * m_cur_selected_skin. SetTimeRoot, SetChangeButtonRoot and SetBuffRoot then redraw the panels
 * from that skin. Selections from a pressed item or a swipe come back from the controller as
 * "curr_index" and "curr_idx" and go through SetSelectedIcon. Downloads show a progress bar and,
 * once it reaches 100 percent, broadcast a named controller action to continue the flow.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CastleChangeSkinView : WindowBaseView
{
    #region vars
    private UIPlayTween       play_tween;

    /// <summary>
    /// Widget names registered with the UI container in view_init before any of them is looked up.
    /// </summary>
    private static string[]   needAddWidgetObj = {
        "select_castle_skin_sp","gem_root", "gem_lb", "item_info", "own_num",
        "edit_tab_group", "can_edit_tab_root", "can_not_edit_root", "edit_btn_tab_group", "buy_use_status", "use_status",
        "skin_change_list_panel", "skin_change_list_root" };

    private TabGroupGameobject m_btn_tab_group;
    private TabGroupGameobject m_edit_btn_tab_group;

    private List<CastleSkin> m_skin_list;

    /// <summary>
    /// m_last_select_index is the list position whose highlight is on. m_curr_display_index is the
    /// position the list scrolls to and the swipe handlers step from.
    /// </summary>
    private int m_last_select_index = 0;
    private int m_curr_display_index = 0;

    /// <summary>
    /// Size totals for the progress bar. DownLoadRes adds to both, ShowLoadProgress reads them, and
    /// m_has_finish is set once the bar reaches 100 percent.
    /// </summary>
    private long m_load_total_size = 0;
    private long m_load_cur_size = 0;
    private bool m_has_finish = false;

    private InstantianObjList m_icon_list_obj = new InstantianObjList();
    private string m_skin_item_name = "skin_change_list_item";
    private List<Transform> m_item_trans_list = new List<Transform>();

    /// <summary>
    /// Skin idx of the selection, used to look up which resources to download.
    /// </summary>
    private int m_curr_select_idx = -1;
    private CastleSkin m_cur_selected_skin = new CastleSkin();

    /// <summary>
    /// Name of the controller action that UpdateWarningPage broadcasts after a download finishes.
    /// </summary>
    private string download_call_back = string.Empty;
    #endregion

    #region interface

    public CastleChangeSkinView()
    {

    }

    /**
     * @brief 初始化view，包括初始化容器和初始化FakeObject
     * @param map 参数HashTable
     */
    public override void view_init(Hashtable map)
    {
        play_tween = m_trans.GetComponent<UIPlayTween>();
        m_ui_container.Prepare(needAddWidgetObj);
        m_btn_tab_group = m_ui_container["edit_tab_group"].transform.GetComponent<TabGroupGameobject>();
        m_icon_list_obj.Init(m_ui_container["skin_change_list_panel"].transform,
                             m_ui_container["skin_change_list_root"].transform,
                             null,
                             180, 160, 1000,
                             InstantianObjList.ScrollDirection.Horizontal, true);
    }
    /**
     * @brief view打开，显示主界面
     * @param map 参数HashTable
     */
    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
        play_tween.Play(true);
        SetContent(map);
        yield break;
    }

    private IEnumerator view_refresh(Hashtable map)
    {
        SetContent(map);
        yield break;
    }

    private void SetContent(Hashtable map)
    {
        // Finds the position whose m_idx matches the selected idx. If no skin matches, the
        // previous position is kept.
        m_skin_list = (List<CastleSkin>)map["skin_list"];
        m_curr_select_idx = (int)map["select_idx"];
        for (int i = 0; i < m_skin_list.Count; i++)
        {
            if (m_skin_list[i].m_idx == m_curr_select_idx)
            {
                m_last_select_index = i;
                m_curr_display_index = i;
                break;
            }
        }

        // Creates one transform per skin. SetIconItemValue assigns m_cur_selected_skin when it
        // reaches the selected position, so the panels below depend on this loop having run.
        m_icon_list_obj.GopInstantiate(m_skin_list.Count, ref m_item_trans_list);
        for (int i = 0; i < m_skin_list.Count; i++)
        {
            SetIconItemValue(i);
        }
        SetBigIconDrag();

        // A newly acquired skin is scrolled into view once. m_new_skin_idx is then reset to -1, so
        // later renders scroll to the selection instead.
        if (CastleSkinModel.m_new_skin_idx == -1)
        {
            m_icon_list_obj.PreviewIndex(m_curr_display_index);
        }
        else
        {
            int idx = GetNewSkinIndex(CastleSkinModel.m_new_skin_idx);
            m_icon_list_obj.PreviewIndex(idx);
            CastleSkinModel.m_new_skin_idx = -1;
        }

        m_ui_container["select_castle_skin_sp"].icon = m_cur_selected_skin.m_castle_icon_name;
        m_ui_container["skin_name_desc"].text = m_cur_selected_skin.m_name;

        SetTimeRoot();
        SetChangeButtonRoot();
        SetBuffRoot();
    }

    /// <summary>
    /// Returns the list position of the skin with the given idx, or m_curr_display_index when none
    /// matches.
    /// </summary>
    private int GetNewSkinIndex(int idx)
    {
        int temp = m_curr_display_index;
        for (int i = 0; i < m_skin_list.Count; i++)
        {
            if (m_skin_list[i].m_idx == idx)
            {
                temp = i;
                break;
            }
        }
        return temp;
    }

    private void SetTimeRoot()
    {
        // Any running countdown is stopped first, so switching skins never leaves two timers
        // updating the label.
        CancelInvoke("UpdateTimeRoot");
        // 优先  已获得的时效性皮肤  -- 剩余时间
        if (m_cur_selected_skin.m_is_own && m_cur_selected_skin.m_end_time != 0
            && m_cur_selected_skin.m_last_time > 0)
        {
            // Example: end time 1000 at game time 940 shows 60 seconds left, and UpdateTimeRoot
            // then counts down once a second.
            long left_time = m_cur_selected_skin.m_end_time - TimerManager.GameTime();
            m_ui_container["time_tab_group"]["have_time_status"].SetTab();
            m_ui_container["time_tab_group"]["have_time_status"]["time_desc"].text = DocmData.GetEscLabel(68016, Util.SecToDHMS((int)left_time));
            UiUtil.SetBackgroundWidth(m_ui_container["time_tab_group"]["have_time_status"]["time_desc"].transform, m_ui_container["time_tab_group"]["have_time_status"]["time_bg"].transform, 24, 4);
            InvokeRepeating("UpdateTimeRoot", 1, 1);
        }
        // 已获得但尚未开始计时的时效性皮肤  -- 使用时长
        else if (m_cur_selected_skin.m_is_own && m_cur_selected_skin.m_end_time == 0
            && m_cur_selected_skin.m_last_time > 0)
        {
            m_ui_container["time_tab_group"]["have_time_status"].SetTab();
            m_ui_container["time_tab_group"]["have_time_status"]["time_desc"].text = DocmData.GetEscLabel(68012, Util.SecToString((int)m_cur_selected_skin.m_last_time));
            UiUtil.SetBackgroundWidth(m_ui_container["time_tab_group"]["have_time_status"]["time_desc"].transform, m_ui_container["time_tab_group"]["have_time_status"]["time_bg"].transform, 24, 4);
        }
        // 默认  显示“永久使用”
        else
        {
            m_ui_container["time_tab_group"]["no_time_status"].SetTab();
        }
    }

    /// <summary>
    /// Checks in priority order: in use, then owned, then buyable (positive purchase id), otherwise
    /// locked.
    /// </summary>
    private void SetChangeButtonRoot()
    {
        if (m_cur_selected_skin.m_is_using)
        {
            m_ui_container["edit_tab_group"]["cannot_change_tab_status"].SetTab();
        }
        else if (m_cur_selected_skin.m_is_own)
        {
            m_ui_container["edit_tab_group"]["can_change_tab_status"].SetTab();
        }
        else if (m_cur_selected_skin.m_iap_id > 0)
        {
            m_ui_container["edit_tab_group"]["can_get_tab_status"].SetTab();
        }
        else
        {
            m_ui_container["edit_tab_group"]["locked_tab_status"].SetTab();
        }
    }

    /// <summary>
    /// Called every second by InvokeRepeating. Once the time left reaches zero or below, it stops
    /// itself and asks the controller to refresh, which reloads the list with the expired state.
    /// </summary>
    private void UpdateTimeRoot()
    {
        long left_time = m_cur_selected_skin.m_end_time - TimerManager.GameTime();
        if (left_time > 0)
        {
            m_ui_container["time_tab_group"]["have_time_status"].SetTab();
            m_ui_container["time_tab_group"]["have_time_status"]["time_desc"].text = DocmData.GetEscLabel(68016, Util.SecToDHMS((int)left_time));
            UiUtil.SetBackgroundWidth(m_ui_container["time_tab_group"]["have_time_status"]["time_desc"].transform, m_ui_container["time_tab_group"]["have_time_status"]["time_bg"].transform, 24, 4);
        }
        else
        {
            CancelInvoke("UpdateTimeRoot");
            MsgManager.Broadcast(MsgHelper.Action("CastleChangeSkin", "action_refresh"), null);
            return;
        }
    }
    private void SetBuffRoot()
    {
        // Owned skins show up to three buff slots and hide the unused ones, while unowned skins
        // show a hint label instead. Example: two buffs fill slots 0 and 1 and hide slot 2. Buffs
        // beyond the third are not shown.
        List<BuffReward> list = m_cur_selected_skin.m_buff_list;
        if (m_cur_selected_skin.m_is_own)
        {
            if (list.Count > 0)
            {
                m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"].SetTab();
                for (int i = 0; i < 3; i++)
                {
                    if (i < list.Count)
                    {
                        m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"]["buff_item_" + i].active = true;
                        m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"]["buff_item_" + i]["name_desc"].text = list[i].m_name;
                        m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"]["buff_item_" + i]["num_desc"].text = DataUtil.GetBuffNumDesc(list[i].m_id, list[i].m_type, (int)list[i].m_val);
                    }
                    else
                    {
                        m_ui_container["buff_root"]["buff_tab_group"]["have_buff_status"]["buff_item_" + i].active = false;
                    }
                }
            }
            else
            {
                m_ui_container["buff_root"]["buff_tab_group"]["no_buff_status"].SetTab();
                // 无属性加成
                m_ui_container["buff_root"]["buff_tab_group"]["no_buff_status"]["no_buff_lb"].text = DocmData.GetLabel(68019);
            }
        }
        // 建议获取后可以查看属性
        else
        {
            m_ui_container["buff_root"]["buff_tab_group"]["no_buff_status"].SetTab();
            m_ui_container["buff_root"]["buff_tab_group"]["no_buff_status"]["no_buff_lb"].text = DocmData.GetLabel(68025);
        }
    }


    /**
     * @brief view关闭，关闭主界面
     * @param hash_param 参数Hash
     */
    public override IEnumerator view_close(Hashtable hash_param)
    {
        // Plays the open tween in reverse, or hides the window directly when it has no tween.
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        yield break;
    }

    private IEnumerator view_topright_button(Hashtable hash_param)
    {
        if (play_tween != null)
        {
            play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

    private void SetIconItemValue(int index)
    {
        // Encodes the list position and the skin idx into the item's name, in that order. The
        // controller's AddButtonParam parses them back when the item is pressed or swiped to.
        m_item_trans_list[index].name = Util.AddParam(index)
            + Util.AddParam(m_skin_list[index].m_idx)
            + m_skin_item_name;

        m_ui_container[m_item_trans_list[index]]["skin_icon"].icon = m_skin_list[index].m_city_icon_name;
        m_ui_container[m_item_trans_list[index]]["skin_icon"].limit_tex_size = 140;

        // The item at the selected position is highlighted and becomes m_cur_selected_skin.
        if (index == m_last_select_index)
        {
            m_cur_selected_skin = m_skin_list[index];

            m_curr_display_index = index;
            m_ui_container[m_item_trans_list[index]]["selected_sp"].active = true;
        }
        else
        {
            m_ui_container[m_item_trans_list[index]]["selected_sp"].active = false;
        }
        // Lock and in-use badges come from each skin's own flags, independent of the selection.
        if (m_skin_list[index].m_is_own)
        {
            m_ui_container[m_item_trans_list[index]]["locking_tab_group"]["empty_status"].SetTab();
        }
        else
        {
            m_ui_container[m_item_trans_list[index]]["locking_tab_group"]["lock_status"].SetTab();
        }
        if (m_skin_list[index].m_is_using)
        {
            m_ui_container[m_item_trans_list[index]]["using_tab_group"]["using_status"].SetTab();
        }
        else
        {
            m_ui_container[m_item_trans_list[index]]["using_tab_group"]["empty_status"].SetTab();
        }

    }

    private IEnumerator view__d__d_skin_change_list_item(Hashtable hash_param)
    {
        int curr_index = (int)hash_param["curr_index"];
        int curr_idx = (int)hash_param["curr_idx"];

        SetSelectedIcon(curr_idx, curr_index);

        yield return false;
    }

    private void view_drag_big_icon(Hashtable hash_param)
    {
        int curr_index = (int)hash_param["curr_index"];
        int curr_idx = (int)hash_param["curr_idx"];

        SetSelectedIcon(curr_idx, curr_index);
        // After a swipe the list is scrolled to the new position; a press on an item does not
        // scroll.
        m_icon_list_obj.PreviewIndex(m_curr_display_index);
    }

    private void SetSelectedIcon(int curr_idx, int curr_index)
    {
        m_cur_selected_skin = m_skin_list[curr_index];

        // The old highlight is turned off using m_last_select_index before that field is
        // overwritten.
        m_ui_container[m_item_trans_list[m_last_select_index]]["selected_sp"].active = false;
        m_ui_container[m_item_trans_list[curr_index]]["selected_sp"].active = true;
        m_ui_container["select_castle_skin_sp"].icon = m_cur_selected_skin.m_castle_icon_name;
        m_last_select_index = curr_index;
        m_curr_display_index = curr_index;

        m_curr_select_idx = curr_idx;
        m_ui_container["skin_name_desc"].text = m_cur_selected_skin.m_name;

        SetTimeRoot();
        SetChangeButtonRoot();
        SetBuffRoot();
    }

    private void SetBigIconDrag()
    {
        // Reuses the drag component if it exists, otherwise adds one. The callbacks are reassigned
        // on every SetContent.
        CastleSkinDrag script = m_ui_container["select_castle_skin_sp"].gameObject.GetComponent<CastleSkinDrag>();
        if (script == null)
        {
            script = m_ui_container["select_castle_skin_sp"].gameObject.AddComponent<CastleSkinDrag>();
        }
        script.DragLeftCallback = BigIconDragLeft;
        script.DragRightCallback = BigIconDragRight;
        script.OnDragCallback = IconOnDrag;
    }

    private void IconOnDrag(Vector2 delta)
    {
        Debug.Log("delta.x = " + delta.x + ",delta.y = " + delta.y);
        Transform trans = m_ui_container["select_castle_skin_sp"].transform;
        Vector3 pos = trans.localPosition;
        pos = new Vector3(pos.x + delta.x, pos.y, pos.z);
    }

    /// <summary>
    /// A leftward swipe moves to the next item and does nothing at the last one. The neighbour's
    /// transform is sent as "button", so the controller reads its name like a press.
    /// </summary>
    private void BigIconDragLeft()
    {
        if (m_curr_display_index == m_item_trans_list.Count - 1)
        {
            return;
        }
        Transform temp_btn = m_ui_container[m_item_trans_list[m_curr_display_index + 1]].transform;
        Hashtable hash_data = new Hashtable();
        hash_data.Add("button", temp_btn);
        MsgManager.Broadcast(MsgHelper.Action("CastleChangeSkin", "action_drag_big_icon"), hash_data);
    }

    /// <summary>
    /// A rightward swipe moves to the previous item and does nothing at the first one.
    /// </summary>
    private void BigIconDragRight()
    {
        if (m_curr_display_index == 0)
        {
            return;
        }
        Transform temp_btn = m_ui_container[m_item_trans_list[m_curr_display_index - 1]].transform;
        Hashtable hash_data = new Hashtable();
        hash_data.Add("button", temp_btn);
        MsgManager.Broadcast(MsgHelper.Action("CastleChangeSkin", "action_drag_big_icon"), hash_data);
    }

    private IEnumerator view_download_skin_res(Hashtable hash_param)
    {
        // When this download completes, the controller's action_can_change_btn_callback sends the
        // change request.
        Dictionary<string, List<string>> download_info = CastleSkinModel.GetSkinResource(m_curr_select_idx);
        StartCoroutine(DownLoadRes(download_info, "action_can_change_btn_callback"));
        yield break;
    }

    private IEnumerator view_download_iap_res(Hashtable hash_param)
    {
        // Downloads the resources for the special offer's style and theme, then continues with
        // action_can_get_btn_callback.
        IapPromoteBrief brief = IapPromoteModel.GetSpecialIapPromote();
        Dictionary<string, List<string>> download_info = IapPromoteModel.GetIapPromoteResList(brief.m_ui_style, brief.m_ui_theme);
        StartCoroutine(DownLoadRes(download_info, "action_can_get_btn_callback"));
        yield break;
    }

    private IEnumerator view_can_get_btn_callback(Hashtable hash_param)
    {
        m_ui_container["edit_tab_group"]["can_get_tab_status"].SetTab();
        yield break;
    }

    /// <summary>
    /// Collects every listed asset that is not yet downloaded; an asset without asset info is
    /// logged and skipped. Their sizes are added to m_load_total_size, and each download is started
    /// before the progress coroutine begins.
    /// </summary>
    private IEnumerator DownLoadRes(Dictionary<string, List<string>> res_list, string call_back = "")
    {
        download_call_back = call_back;
        List<AssetInfo> need_download_list = new List<AssetInfo>();
        foreach (KeyValuePair<string, List<string>> kvp in res_list)
        {
            string pkg_name = kvp.Key;
            for (int i = 0, isize = kvp.Value.Count; i < isize; i++)
            {
                if (!AssetUpdateManager.IsAssetDownloaded(pkg_name, kvp.Value[i], false, (int)Constants.RES_POOL_TYPE.WARNING))
                {
                    AssetInfo tmp_asset_info = AssetUpdateManager.GetAssetInfo(pkg_name, kvp.Value[i]);
                    if (tmp_asset_info != null)
                    {
                        need_download_list.Add(tmp_asset_info);
                    }
                    else
                    {
                        Debug.LogError("PreAssetDownload Error:" + pkg_name + ", " + kvp.Value[i]);
                    }
                }
            }
        }

        foreach (var asset_info in need_download_list)
        {
            m_load_total_size += asset_info.m_size;
            AssetUpdateManager.TryDownLoadAsset(asset_info, (int)Constants.RES_POOL_TYPE.LIGHT, true);
        }
        StartCoroutine(ShowLoadProgress());

        // Polls every 0.2 seconds, walking backwards so RemoveAt does not skip the next entry.
        // Each finished asset's size is added to m_load_cur_size for the bar.
        while (need_download_list.Count > 0)
        {
            for (int i = need_download_list.Count - 1; i >= 0; i--)
            {
                AssetInfo asset_info = need_download_list[i];
                if (AssetUpdateManager.IsAssetDownloaded(asset_info.m_pkg_name, asset_info.m_asset_name, false, (int)Constants.RES_POOL_TYPE.WARNING))
                {
                    m_load_cur_size += asset_info.m_size;
                    need_download_list.RemoveAt(i);
                }
            }
            yield return new WaitForSeconds(0.2f);
        }
        // Once all assets are in, UpdateWarningPage checks each second for the bar to finish
        // before broadcasting the callback.
        InvokeRepeating("UpdateWarningPage", 1, 1);
    }

    private void UpdateWarningPage()
    {
        // If the window has been hidden meanwhile, polling stops and the callback is never sent.
        if (!m_ui_container[m_trans].active)
        {
            CancelInvoke("UpdateWarningPage");
            return;
        }
        if (m_has_finish)
        {
            MsgManager.Broadcast(MsgHelper.Action("CastleChangeSkin", download_call_back), new Hashtable());
            CancelInvoke("UpdateWarningPage");
        }
    }

    private IEnumerator ShowLoadProgress()
    {
        m_has_finish = false;
        // When m_load_total_size is 0, the mask and bar are skipped and m_has_finish is set at
        // once, so the callback follows on the next UpdateWarningPage tick.
        if (m_load_total_size > 0)
        {
            Hashtable map = new Hashtable();
            map.Add("status", (int)Mask.STATUS.BLACK);
            MsgManager.Broadcast(MsgHelper.Action("Mask", "action_open"), map);

            m_ui_container["load_progress_status"].SetTab();
            m_ui_container["load_progress_status"].sliderValue = 0;
            m_ui_container["load_progress_status"].text = "0%";
            while (!m_has_finish)
            {
                // Each frame moves the bar 40 percent of the way toward the real ratio, rounded up
                // to a whole percent. Example: bar 0 with half loaded gives Lerp(0, 0.5, 0.4) =
                // 0.2, shown as 20. Rounding up lets the bar reach exactly 100: 0.99 toward 1
                // gives 0.994, shown as 100.
                int sliderValue = Mathf.CeilToInt(100 * Mathf.Lerp(m_ui_container["load_progress_status"].sliderValue,
                                                                  (float)m_load_cur_size / m_load_total_size, 0.4f));
                m_ui_container["load_progress_status"].sliderValue = sliderValue / 100f;
                string extra_info = string.Empty;
                // Non-release builds also show loaded and total megabytes.
                if (!Const.IS_RELEASE)
                {
                    extra_info += "     " + (((float)m_load_cur_size) / 1024f / 1024f).ToString("f2") + "MB/" + (((float)m_load_total_size) / 1024 / 1024).ToString("f2") + "MB";
                }
                m_ui_container["load_progress_status"].text =  DocmData.GetEscLabel(138, sliderValue.ToString()) + extra_info;
                // At 100 the bar stays for 0.1 seconds, then hides, marks completion and closes
                // the black mask opened above.
                if (sliderValue == 100)
                {
                    yield return new WaitForSeconds(0.1f);
                    m_ui_container["load_progress_status"].active = false;
                    m_has_finish = true;
                    MsgManager.Broadcast(MsgHelper.Action("Mask", "action_close"), null);
                }
                else
                {
                    yield return new WaitForEndOfFrame();
                }
            }
        }
        else
        {
            m_has_finish = true;
        }

    }

    #endregion
}
