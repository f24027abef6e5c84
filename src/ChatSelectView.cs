/*
 * Lets the player pick chat targets in one of three modes: friends (single or multi-select),
 * friends plus a chat-group entry, or share destinations (kingdom, alliance and existing
 * channels). SetPrimaryPage fills two parallel lists: m_data_list holds the row data and
 * display_tag_list holds the item template per row. The scroll list creates one item per tag and
 * calls SetItemValue with the row index, which picks a renderer from the item's name. Click
 * handlers then toggle m_cur_select_list and redraw, or broadcast the caller's callback message
 * with the chosen channel, group or friend ids. m_chat_param must be set in view_open before any
 * page is built, because every step reads it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatSelectView : WindowBaseView
{
    private UIPlayTween m_play_tween;
    /// <summary>
    /// Shared by both pages: entry i is the data for row i of whichever page was built last.
    /// SetPrimaryPage and view_enter_secondary_page each replace it with a new list.
    /// </summary>
    private List<object> m_data_list;

    /// <summary>
    /// Both scroll lists are wired to their panels and row callbacks in view_init. Their
    /// SetItemListByMaxIdx calls must come after that.
    /// </summary>
    private DynamicScrollObjList m_member_obj_list = new DynamicScrollObjList();
    private DynamicScrollObjList m_secondary_obj_list = new DynamicScrollObjList();

    /// <summary>
    /// Markup that wraps the selected count in a colour once the minimum is met. COLOR_SUFFIX
    /// closes the colour again.
    /// </summary>
    private const string LABEL_COLOR = "[00FF02]";
    private const string COLOR_SUFFIX = "[-]";

    /// <summary>
    /// Row template names. SetItemValue matches them with Contains against the transform name, so
    /// renamed rows (id prefix + tag) still resolve to the same renderer.
    /// </summary>
    private const string c_desc_item_name = "desc_item";
    private const string c_title_item_name = "member_title_item";
    private const string c_member_item_name = "member_list_item";
    private const string c_single_item_name = "single_list_item";
    private const string c_secondary_item_name = "secondary_list_item";
    private const string c_no_contacts_item_name = "no_contacts_item";

    private int m_chat_group_member_num_limit;

    /// <summary>
    /// Friend ids chosen so far. Cleared only in view_open, so it survives every rebuild of the
    /// primary page and the selected tabs stay lit after a redraw.
    /// </summary>
    private List<long> m_cur_select_list = new List<long>();
    private ChatSelectParams m_chat_param;

    public ChatSelectView() { }

    /// <summary>
    /// Binds each scroll list to its panel, its item root and the callback that fills a row by
    /// index.
    /// </summary>
    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        m_member_obj_list.Init(m_ui_container["primary_page"]["member_list_panel"].transform
            , m_ui_container["primary_page"]["member_list_panel"]["member_list_root"].transform
            , SetItemValue);

        m_secondary_obj_list.Init(m_ui_container["secondary_page"]["secondary_list_panel"].transform
            , m_ui_container["secondary_page"]["secondary_list_panel"]["secondary_list_root"].transform
            , SetSecondaryItemValue);
    }

    /// <summary>
    /// The base open runs as its own coroutine instead of being waited on. The selection is cleared
    /// and the params are read before SetPrimaryPage, which depends on both. The map must hold a
    /// ChatSelectParams under "select_param" and a bool under "re_pos".
    /// </summary>
    public override IEnumerator view_open(Hashtable map)
    {
        StartCoroutine(base.view_open(map));
        Util.SetActive(m_trans, true);
        m_play_tween.Play(true);

        m_cur_select_list.Clear();
        m_chat_param = (ChatSelectParams)map["select_param"];

        SetPrimaryPage(map);

        yield break;
    }

    /// <summary>
    /// Rebuilds the primary rows from m_chat_param. Example for FRIEND with m_need_group_member and
    /// content {"A": [f1, f2]}: data ["A", f1, f2], tags [title, member, member]. A type with no
    /// case here, such as GROUP, produces an empty list. Also called after each selection toggle
    /// and from the back button, so it must stay safe to repeat.
    /// </summary>
    private void SetPrimaryPage(Hashtable map)
    {
        m_ui_container["primary_page"].SetTab();
        m_ui_container["primary_page"]["window_top_root"]["title"].text = m_chat_param.m_primary_title;

        SetCameraView();

        // Unboxed directly, so the map needs a bool under "re_pos". The value is handed to the
        // scroll list as its reset flag.
        bool is_reset_pos = (bool)map["re_pos"];
        List<string> display_tag_list = new List<string>();
        m_data_list = new List<object>();

        switch (m_chat_param.m_type)
        {
            case CHAT_SELECT_TYPE.FRIEND:
                Dictionary<string, List<Friend>> friend_dic = (Dictionary<string, List<Friend>>)m_chat_param.m_primary_content;
                foreach (KeyValuePair<string, List<Friend>> pair in friend_dic)
                {
                    // Without this flag only the friends are listed, with no per-key title rows.
                    if (m_chat_param.m_need_group_member)
                    {
                        m_data_list.Add(pair.Key);
                        display_tag_list.Add(c_title_item_name);
                    }
                    foreach (Friend friend_info in pair.Value)
                    {
                        m_data_list.Add(friend_info);
                        display_tag_list.Add(c_member_item_name);
                    }
                }
                break;
            case CHAT_SELECT_TYPE.FRIEND_AND_GROUP:
                // Fixed header rows. "desc" has no binding in SetItemValue, and "top" makes
                // SetTitleItemValue show its own label instead of the raw string.
                m_data_list.Add("desc");
                display_tag_list.Add(c_desc_item_name);

                m_data_list.Add("top");
                display_tag_list.Add(c_title_item_name);

                // Boxed enum stored as row data. SetSingleItemValue casts it back to CHAT_CHANNEL.
                m_data_list.Add(CHAT_CHANNEL.GROUP);
                display_tag_list.Add(c_single_item_name);

                Dictionary<string, List<Friend>> all_friend_dic = (Dictionary<string, List<Friend>>)m_chat_param.m_primary_content;
                foreach (KeyValuePair<string, List<Friend>> pair in all_friend_dic)
                {
                    m_data_list.Add(pair.Key);
                    display_tag_list.Add(c_title_item_name);

                    foreach (Friend friend_info in pair.Value)
                    {
                        m_data_list.Add(friend_info);
                        display_tag_list.Add(c_member_item_name);
                    }
                }
                break;
            case CHAT_SELECT_TYPE.SHARE:
                m_data_list.Add(CHAT_CHANNEL.KINGDOM);
                display_tag_list.Add(c_single_item_name);

                // The alliance row is only offered to members. SetSingleItemValue reads the
                // player's own alliance brief for it.
                if (AllianceModel.HasJoin())
                {
                    m_data_list.Add(CHAT_CHANNEL.ALLIANCE);
                    display_tag_list.Add(c_single_item_name);
                }

                // A plain string row. Since it is neither "top" nor "*", SetTitleItemValue shows
                // it verbatim.
                m_data_list.Add(DocmData.GetLabel(31186));
                display_tag_list.Add(c_title_item_name);

                List<Channel> chat_channel_list = (List<Channel>)m_chat_param.m_primary_content;

                foreach (Channel ch in chat_channel_list)
                {
                    m_data_list.Add(ch);
                    display_tag_list.Add(c_member_item_name);
                }

                // Adds a placeholder row so an empty channel list still shows a message.
                // SetItemValue returns early for it.
                if (chat_channel_list.Count <= 0)
                {
                    m_data_list.Add("no_contacts");
                    display_tag_list.Add(c_no_contacts_item_name);
                }

                break;

        }

        // Both lists must have the same length and order, because the row callback indexes
        // m_data_list with the tag's position.
        m_member_obj_list.SetItemListByMaxIdx(display_tag_list, is_reset_pos, false);
        SetBtnRoot();
    }

    public override IEnumerator view_close(Hashtable map)
    {
        m_play_tween.Play(false);
        yield break;
    }

    /// <summary>
    /// Dispatches by template name. Member rows are split by mode because m_data_list holds Friend
    /// objects in the friend modes and Channel objects in SHARE. The desc and no_contacts rows have
    /// no fields to bind.
    /// </summary>
    void SetItemValue(Transform go, int index)
    {
        if (go.name.Contains(c_desc_item_name))
        {
            return;
        }

        if (go.name.Contains(c_no_contacts_item_name))
        {
            return;
        }

        if (go.name.Contains(c_title_item_name))
        {
            SetTitleItemValue(go, index);
        }
        else if (go.name.Contains(c_member_item_name))
        {
            switch (m_chat_param.m_type)
            {
                case CHAT_SELECT_TYPE.FRIEND:
                case CHAT_SELECT_TYPE.FRIEND_AND_GROUP:
                    SetFriendItemValue(go, index);
                    break;
                case CHAT_SELECT_TYPE.SHARE:
                    SetShareItemValue(go, index);
                    break;
            }
        }
        else if (go.name.Contains(c_single_item_name))
        {
            SetSingleItemValue(go, index);
        }
    }

    /// <summary>
    /// "top" and "*" map to fixed labels; any other key is shown as is. The background depth is
    /// index - 10000, so index 0 gets -10000 and index 5 gets -9995: later rows draw above earlier
    /// ones and stay negative below 10000 rows.
    /// </summary>
    void SetTitleItemValue(Transform tran, int index)
    {
        string value = (string)m_data_list[index];
        if (value == "top")
        {
            m_ui_container[tran]["type_desc"].text = DocmData.GetLabel(31230);
        }
        else if (value == "*")
        {
            m_ui_container[tran]["type_desc"].text = DocmData.GetLabel(31081);
        }
        else
        {
            m_ui_container[tran]["type_desc"].text = value;
        }
        m_ui_container[tran]["bg"].transform.GetComponent<UISprite>().depth = index - 10000;
    }

    void SetSingleItemValue(Transform tran, int index)
    {
        CHAT_CHANNEL single_type = (CHAT_CHANNEL)m_data_list[index];
        // Prefixes the channel value to the name. The tag suffix is kept so Contains matching
        // still finds this renderer.
        tran.name = Util.AddParam((int)single_type) + c_single_item_name;

        if (single_type == CHAT_CHANNEL.GROUP)
        {
            m_ui_container[tran]["avatar_icon"].icon = DataUtil.GetIconName(ICON_TYPE.CHAT_GROUP, 1);
            m_ui_container[tran]["name_desc"].text = DocmData.GetLabel(31188);
        }
        else if (single_type == CHAT_CHANNEL.ALLIANCE)
        {
            // Only reached in SHARE mode when AllianceModel.HasJoin() held while the rows were
            // built.
            AllianceBrief brief = AllianceModel.GetSelfAllianceBrief();
            m_ui_container[tran]["avatar_icon"].icon = brief.m_flag_small_icon_name;
            m_ui_container[tran]["name_desc"].text = DocmData.GetLabel(31185);
        }
        else if (single_type == CHAT_CHANNEL.KINGDOM)
        {
            m_ui_container[tran]["avatar_icon"].icon = DataUtil.GetIconName(ICON_TYPE.MAP_THRONE_ICON, ServerModel.GetSerManorResId(PlayerModel.GetSelfPlayerDetail().m_svr_id));
            m_ui_container[tran]["name_desc"].text = DocmData.GetLabel(31184);
        }
    }

    /// <summary>
    /// Fills a friend row: the name is cut to 15 via ConstrainStringSafe, and the alliance line
    /// falls back to label 60135 when the friend has no alliance nick. The id goes into the
    /// transform name ahead of the tag.
    /// </summary>
    void SetFriendItemValue(Transform tran, int index)
    {
        Friend friend_info = (Friend)m_data_list[index];
        tran.name = Util.AddParam(friend_info.m_id) + c_member_item_name;

        m_ui_container[tran]["friend_status"].SetTab();
        m_ui_container[tran]["friend_status"]["name_desc"].text = UiUtil.ConstrainStringSafe(friend_info.m_show_name, 15);
        m_ui_container[tran]["head_icon"].icon = DataUtil.GetIconName(ICON_TYPE.PLAYER, friend_info.m_avatar);
        m_ui_container[tran]["head_icon"].limit_tex_size = 78;
        m_ui_container[tran]["friend_status"]["kingdom_desc"].text = DocmData.GetEscLabel(31229, friend_info.m_ksid.ToString());
        m_ui_container[tran]["friend_status"]["alliance_desc"].text = string.IsNullOrEmpty(friend_info.m_alnick) ? DocmData.GetLabel(60135) : DocmData.GetEscLabel(31228, friend_info.m_alnick);
        m_ui_container[tran]["item_bg"].transform.GetComponent<UISprite>().depth = index - 10000;

        // In multi-select the content shifts 70 units right and the multi-status tab is shown;
        // otherwise the content returns to the origin. Both branches set the position because rows
        // are reused.
        if (m_chat_param.m_can_multi_select)
        {
            m_ui_container[tran]["content_root"].transform.localPosition = new Vector3(70f, 0f, 0f);
            m_ui_container[tran]["multi_status"].SetTab();
        }
        else
        {
            m_ui_container[tran]["content_root"].transform.localPosition = new Vector3(0f, 0f, 0f);
            m_ui_container[tran]["single_status"].SetTab();
        }


        // The selection state comes only from m_cur_select_list, so a row redrawn after a toggle
        // shows the current choice.
        if (m_cur_select_list.Contains(friend_info.m_id))
        {
            m_ui_container[tran]["choice_tab_selected_bg"].SetTab();
        }
        else
        {
            m_ui_container[tran]["choice_tab_unselect_bg"].SetTab();
        }
    }

    /// <summary>
    /// Fills a SHARE row from a Channel. Friend channels look up the friend through the id derived
    /// from the channel id; every other channel type is treated as a group and looked up by group
    /// id.
    /// </summary>
    void SetShareItemValue(Transform tran, int index)
    {
        Channel ch = (Channel)m_data_list[index];
        tran.name = Util.AddParam(ch.m_channel_id) + c_member_item_name;

        if (ch.m_channel_type == (uint)CHAT_CHANNEL.FRIEND)
        {
            long friend_id = ChatChannelModel.GetIdByChannelId(ch.m_channel_id);
            Friend friend_info = ContactsModel.GetFriendByUID(friend_id);
            m_ui_container[tran]["friend_status"].SetTab();
            m_ui_container[tran]["friend_status"]["name_desc"].text = UiUtil.ConstrainStringSafe(friend_info.m_show_name, 15);
            m_ui_container[tran]["head_icon"].icon = DataUtil.GetIconName(ICON_TYPE.PLAYER, friend_info.m_avatar);
            m_ui_container[tran]["head_icon"].limit_tex_size = 78;
            m_ui_container[tran]["friend_status"]["kingdom_desc"].text = DocmData.GetEscLabel(31229, friend_info.m_ksid.ToString());
            m_ui_container[tran]["friend_status"]["alliance_desc"].text = string.IsNullOrEmpty(friend_info.m_alnick) ? DocmData.GetLabel(60135) : DocmData.GetEscLabel(31228, friend_info.m_alnick);
            m_ui_container[tran]["item_bg"].transform.GetComponent<UISprite>().depth = index - 10000;

            m_ui_container[tran]["content_root"].transform.localPosition = new Vector3(0f, 0f, 0f);
            m_ui_container[tran]["single_status"].SetTab();

        }
        else
        {
            long group_id = ChatChannelModel.GetIdByChannelId(ch.m_channel_id);
            ChatGroup group_info = ContactsModel.GetGroupByGID(group_id);
            m_ui_container[tran]["group_status"].SetTab();
            m_ui_container[tran]["head_icon"].icon = DataUtil.GetIconName(ICON_TYPE.CHAT_GROUP, 1);
            m_ui_container[tran]["group_status"]["name_desc"].text = UiUtil.ConstrainStringSafe(group_info.m_name, 15);
            m_ui_container[tran]["group_status"]["owner_desc"].text = DocmData.GetEscLabel(22005, group_info.m_owner_name);
            m_ui_container[tran]["item_bg"].transform.GetComponent<UISprite>().depth = index - 10000;

            m_ui_container[tran]["content_root"].transform.localPosition = new Vector3(0f, 0f, 0f);
            m_ui_container[tran]["single_status"].SetTab();

        }
    }

    /// <summary>
    /// Refreshes the confirm area. FRIEND enables confirm once the count reaches m_limit_min, while
    /// FRIEND_AND_GROUP needs at least one pick. The label receives "count&amp;max", e.g. 2 picked
    /// of max 5 gives the coloured 2 followed by "&amp;5". GROUP and SHARE leave the buttons as
    /// they are; SetCameraView hides them anyway unless multi-select is on.
    /// </summary>
    void SetBtnRoot()
    {
        switch (m_chat_param.m_type)
        {
            case CHAT_SELECT_TYPE.FRIEND:
                m_ui_container["btn_root"]["confirm_btn"]["lb"].text = m_chat_param.m_primary_btn_desc;
                m_ui_container["btn_root"]["cannot_confirm_btn"]["lb"].text = m_chat_param.m_primary_btn_desc;

                if (m_cur_select_list.Count >= m_chat_param.m_limit_min)
                {
                    m_ui_container["btn_root"]["num_desc"].text = DocmData.GetEscLabel(m_chat_param.m_limit_desc, LABEL_COLOR + m_cur_select_list.Count + COLOR_SUFFIX + "&" + m_chat_param.m_limit_max);
                    m_ui_container["btn_root"]["confirm_btn"].SetTab();
                }
                else
                {
                    m_ui_container["btn_root"]["num_desc"].text = DocmData.GetEscLabel(m_chat_param.m_limit_desc, m_cur_select_list.Count + "&" + m_chat_param.m_limit_max);
                    m_ui_container["btn_root"]["cannot_confirm_btn"].SetTab();
                }
                break;
            case CHAT_SELECT_TYPE.GROUP:
                break;
            case CHAT_SELECT_TYPE.FRIEND_AND_GROUP:
                m_ui_container["btn_root"]["confirm_btn"]["lb"].text = m_chat_param.m_primary_btn_desc;
                m_ui_container["btn_root"]["cannot_confirm_btn"]["lb"].text = m_chat_param.m_primary_btn_desc;

                if (m_cur_select_list.Count > 0)
                {
                    m_ui_container["btn_root"]["num_desc"].text = DocmData.GetEscLabel(m_chat_param.m_limit_desc, LABEL_COLOR + m_cur_select_list.Count + COLOR_SUFFIX + "&" + m_chat_param.m_limit_max);
                    m_ui_container["btn_root"]["confirm_btn"].SetTab();
                }
                else
                {
                    m_ui_container["btn_root"]["num_desc"].text = DocmData.GetEscLabel(m_chat_param.m_limit_desc, m_cur_select_list.Count + "&" + m_chat_param.m_limit_max);
                    m_ui_container["btn_root"]["cannot_confirm_btn"].SetTab();
                }
                break;
            case CHAT_SELECT_TYPE.SHARE:
                break;
        }

    }

    /// <summary>
    /// Handles a member row click. In the friend modes with multi-select it toggles the id. At the
    /// limit an add returns early: with max 3 and 3 chosen, a fourth tap changes nothing and also
    /// skips SetBtnRoot. Removing always works. Single-select friend modes only refresh the
    /// buttons.
    /// </summary>
    void view__d_member_list_item(Hashtable map)
    {
        switch (m_chat_param.m_type)
        {
            case CHAT_SELECT_TYPE.FRIEND:
            case CHAT_SELECT_TYPE.FRIEND_AND_GROUP:
                if (m_chat_param.m_can_multi_select)
                {
                    // Concatenating with an empty string turns whatever boxed value "id" holds
                    // into text before parsing.
                    long id = long.Parse(map["id"] + string.Empty);

                    if (m_cur_select_list.Contains(id))
                    {
                        m_cur_select_list.Remove(id);
                    }
                    else
                    {
                        if (m_chat_param.m_limit_max <= m_cur_select_list.Count)
                        {
                            return;
                        }

                        m_cur_select_list.Add(id);
                    }

                    // Passes the click map on, so it must carry the "re_pos" bool that
                    // SetPrimaryPage unboxes.
                    SetPrimaryPage(map);
                }
                break;
            case CHAT_SELECT_TYPE.SHARE:
                // In SHARE the id is used as a string channel id. raw_param is added only when the
                // caller supplied one.
                string channel_id = (string)map["id"];

                if (!string.IsNullOrEmpty(m_chat_param.m_call_back))
                {
                    Hashtable new_map = new Hashtable();
                    new_map.Add("channel_id", channel_id);
                    if (m_chat_param.m_call_back_param != null)
                    {
                        new_map.Add("raw_param", m_chat_param.m_call_back_param);
                    }
                    MsgManager.Broadcast(m_chat_param.m_call_back, new_map);
                }
                break;
        }

        SetBtnRoot();
    }

    /// <summary>
    /// Shows the button bar only in multi-select, and moves the list panel's bottom-right anchor to
    /// the matching marker so the list fills the space when the bar is hidden.
    /// </summary>
    private void SetCameraView()
    {
        m_ui_container["btn_root"].active = m_chat_param.m_can_multi_select;
        Transform pos_trans = m_chat_param.m_can_multi_select ? m_ui_container["primary_page"]["tool_bar_pos"].transform : m_ui_container["primary_page"]["no_tool_bar_pos"].transform;
        m_ui_container["primary_page"]["member_list_panel"]["bottom_right"].transform.position = pos_trans.position;
    }

    /// <summary>
    /// Sends the selection list itself, not a copy, tagged as FRIEND. Unlike the other callbacks,
    /// no raw_param is added here.
    /// </summary>
    void view_confirm_btn(Hashtable map)
    {
        if (!string.IsNullOrEmpty(m_chat_param.m_call_back))
        {
            Hashtable new_map = new Hashtable();
            new_map.Add("id_list", m_cur_select_list);
            new_map.Add("type", CHAT_CHANNEL.FRIEND);
            MsgManager.Broadcast(m_chat_param.m_call_back, new_map);
        }
    }

    private void view__d_secondary_list_item(Hashtable map)
    {
        // Unboxed straight to long, unlike the member handler, which parses text.
        long id = (long)map["id"];

        if (!string.IsNullOrEmpty(m_chat_param.m_call_back))
        {
            Hashtable new_map = new Hashtable();
            new_map.Add("type", CHAT_CHANNEL.GROUP);
            new_map.Add("gid", id);
            if (m_chat_param.m_call_back_param != null)
            {
                new_map.Add("raw_param", m_chat_param.m_call_back_param);
            }
            MsgManager.Broadcast(m_chat_param.m_call_back, new_map);
        }
    }

    /// <summary>
    /// Fills the secondary page with the groups from m_secondary_content. This overwrites the
    /// shared m_data_list, so the primary rows stay wrong until SetPrimaryPage rebuilds them; the
    /// back button does that.
    /// </summary>
    private void view_enter_secondary_page(Hashtable map)
    {
        m_ui_container["secondary_page"].SetTab();
        m_ui_container["secondary_page"]["window_top_root"]["title"].text = m_chat_param.m_secondary_title;

        List<string> display_tag_list = new List<string>();
        m_data_list = new List<object>();
        List<ChatGroup> group_list = (List<ChatGroup>)m_chat_param.m_secondary_content;
        foreach (var group in group_list)
        {
            m_data_list.Add(group);
            display_tag_list.Add(c_secondary_item_name);
        }

        // Always passes true as the reset flag, whereas the primary page takes it from the caller.
        m_secondary_obj_list.SetItemListByMaxIdx(display_tag_list, true, false);
    }

    /// <summary>
    /// Fills a group row. The group name is shown in full, without the 15-character cut used on the
    /// primary page.
    /// </summary>
    void SetSecondaryItemValue(Transform tran, int index)
    {
        ChatGroup group_info = (ChatGroup)m_data_list[index];
        tran.name = Util.AddParam(group_info.m_id) + c_secondary_item_name;

        m_ui_container[tran]["group_status"].SetTab();
        m_ui_container[tran]["head_icon"].icon = DataUtil.GetIconName(ICON_TYPE.CHAT_GROUP, 1);
        m_ui_container[tran]["head_icon"].limit_tex_size = 78;
        m_ui_container[tran]["group_status"]["name_desc"].text = group_info.m_name;
        m_ui_container[tran]["item_bg"].transform.GetComponent<UISprite>().depth = index - 10000;
    }

    /// <summary>
    /// Restores the primary page from m_chat_param with the reset flag false. m_cur_select_list is
    /// left untouched, so earlier picks survive the trip.
    /// </summary>
    void view_secondary_back_btn(Hashtable map)
    {
        Hashtable new_map = new Hashtable();
        new_map.Add("re_pos", false);
        SetPrimaryPage(new_map);
    }

    /// <summary>
    /// The type arrives as text and is parsed to compare with CHAT_CHANNEL values. GROUP only
    /// broadcasts the action that opens the secondary page.
    /// </summary>
    void view__d_single_list_item(Hashtable map)
    {
        int type = int.Parse((string)map["type"]);

        if (type == (int)CHAT_CHANNEL.GROUP)
        {
            MsgManager.Broadcast(MsgHelper.Action("ChatSelect", "action_enter_secondary_page"), null);
        }
        else if (type == (int)CHAT_CHANNEL.ALLIANCE)
        {
            // Membership is checked again at click time. Non-members get a prompt whose right
            // button sends action_join_alliance_callback back to this view.
            if (AllianceModel.HasJoin())
            {
                if (!string.IsNullOrEmpty(m_chat_param.m_call_back))
                {
                    string channel_id = ChatModel.GetAllianceChannelId();
                    Hashtable new_map = new Hashtable();
                    new_map.Add("channel_id", channel_id);
                    if (m_chat_param.m_call_back_param != null)
                    {
                        new_map.Add("raw_param", m_chat_param.m_call_back_param);
                    }
                    MsgManager.Broadcast(m_chat_param.m_call_back, new_map);
                }
            }
            else
            {
                Hashtable ui_map = new Hashtable();
                ui_map.Add("prompt_type", (int)PROMPT_INFO_TYPE.BB_SUGGEST_OK);
                ui_map.Add("title", DocmData.GetLabel(31205));
                ui_map.Add("content", DocmData.GetLabel(31235));
                ui_map.Add("left_btn_lb", DocmData.GetLabel(31236));
                ui_map.Add("right_btn_lb", DocmData.GetLabel(31237));
                ui_map.Add("right_callback", MsgHelper.Action("ChatSelect", "action_join_alliance_callback"));
                MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), ui_map);
            }
        }
        else if (type == (int)CHAT_CHANNEL.KINGDOM)
        {
            // Same callback shape as the alliance path, but using the kingdom channel id.
            if (!string.IsNullOrEmpty(m_chat_param.m_call_back))
            {
                string channel_id = ChatModel.GetKingdomChannelId();
                Hashtable new_map = new Hashtable();
                new_map.Add("channel_id", channel_id);
                if (m_chat_param.m_call_back_param != null)
                {
                    new_map.Add("raw_param", m_chat_param.m_call_back_param);
                }
                MsgManager.Broadcast(m_chat_param.m_call_back, new_map);
            }
        }

    }

}
