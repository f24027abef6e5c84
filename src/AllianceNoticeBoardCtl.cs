/*
 * Controls a notice board window for three kinds of notice: manor (type 1), super manor (type 2)
 * and the player's own alliance (any other type). Opening loads the current notice from the
 * matching model and passes sid, notice and type to the view. The edit button enters edit mode.
 * The close button warns through the Error window when edited text would be lost. Saving sends a
 * change request and then closes or reopens the window. m_notice_change carries a successful save
 * forward to action_close, which then broadcasts a refresh.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AllianceNoticeBoardCtl : WindowBaseCtl 
{

    /// <summary>
    /// Set only after a save request returns RT_OK; action_close reads it to decide whether to
    /// broadcast a refresh, then clears it.
    /// </summary>
    private bool m_notice_change = false;
    /// <summary>
    /// True from pressing the edit button until a save, cancel or close; action_close_button uses
    /// it to decide whether to warn about unsaved text.
    /// </summary>
    private bool m_is_editing = false;
    /// <summary>
    /// action_open and action_close test the literals 1 and 2, while action_desc_save_button tests
    /// ENNOTICEBOARD_TYPE.MANOR_STORY and SUPER_MANOR_STORY.
    /// </summary>
    private int m_notice_board_type = 0;
    /// <summary>
    /// Server id from the caller, or -1 when the key is absent; it is passed back on every reopen
    /// so the view can check kingship against it.
    /// </summary>
    private int m_sid = 0;
    /// <summary>
    /// Notice text as loaded at open; action_close_button compares the text box against it to
    /// detect unsaved edits.
    /// </summary>
    private string m_original_content = string.Empty;
	
    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));

        // Missing keys fall back to sid -1 and type 0, so an open with an empty table shows the
        // own alliance's notice.
        if (hash_param.ContainsKey("sid"))
        {
            m_sid = (int)hash_param["sid"];
        }
        else
        {
            m_sid = -1;
        }
        if (hash_param.ContainsKey("notice_board_type"))
        {
            m_notice_board_type = (int)hash_param["notice_board_type"];
        }
        else
        {
            m_notice_board_type = 0;
        }

        if (m_notice_board_type == 1)
        {
            // The manor notice is read from the manor tile data looked up with 2500600; the super
            // manor branch uses the same id.
            var manor = ManorModel.GetManorTileNeedData(2500600, 0, ENCAMP_TYPE.THRONE, 1L);
            m_original_content = manor.m_notice;
        }
        else if (m_notice_board_type == 2)
        {
            var manor = SuperManorModel.GetManorTileNeedData(2500600);
            m_original_content = manor.m_notice;
        }
        else
        {
            var alliance_detail = AllianceModel.GetSelfAlliance();
            m_original_content = alliance_detail.m_notice;
        }

        // The resolved values are written back into hash_param, so the view always finds sid,
        // notice and notice_board_type even when the caller omitted them.
        AddParam(hash_param, "sid", m_sid);
        AddParam(hash_param, "notice", m_original_content);
        AddParam(hash_param, "notice_board_type", m_notice_board_type);
        RenderView(hash_param);
    }
    
    public override IEnumerator action_close(Hashtable hash_param)
    {
        // Manor and super manor saves broadcast a manor notice refresh; an alliance save reopens
        // the Alliance window on its hall announcement page.
        if (m_notice_change)
        {
            var table = new Hashtable();
            if (m_notice_board_type == 1 || m_notice_board_type == 2)
            {
                MsgManager.Broadcast(MsgHelper.Action("user", "manor_notice_refresh"), table);
            }
            else
            {
                table.Add("status", (int)DynamicDataStatus.STATUS_ANNOUNCEMENT);
                table.Add("page_status", (int)AllianceStatus.ST_ALLIANCE_HALL);
                MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"), table);
            }
        }
        // Both flags are reset on every close, so the next open starts outside edit mode with no
        // pending refresh.
        m_notice_change = false;
        m_is_editing = false;
        RenderView(hash_param);
        yield break;
    }

    //按下文字方塊
    private IEnumerator action_desc_edit_button(Hashtable param)
    {
        m_is_editing = true;
        RenderView(param);
        yield break;

    }
    //是否確認不存離開
    private IEnumerator action_confirm(Hashtable param)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        yield break;
    }
    private IEnumerator action_close_button(Hashtable param)
    {
        // The text box is searched for under the pressed button's grandparent. If none is found,
        // changeWording stays true and the text is treated as changed.
        var button = ((Transform)param["button"]);//得到按下去這個item資訊
        var parent = button.parent.parent;
        var itmes = new List<Transform>();
        Util.GetContainTrans(parent, "itme_text_box", ref itmes);

        var changeWording = true;
        if (itmes.Count > 0)
        {
            var itme = itmes[0];

            if (itme.GetComponent<UIInput>().value.Equals(m_original_content))
            {
                changeWording = false;
            }
        }
        // The confirm dialog appears only during an edit with changed text; its confirm action
        // calls back into action_confirm, which closes this window.
        if (m_is_editing == true && changeWording)
        {
            var hash_param = new Hashtable();
            hash_param.Add("status", (int)ERROR_STATUS_TYPE.CONFIRM_OK_OR_CANCEL);
            hash_param.Add("content", DocmData.GetLabel(LABEL_ID.T_LETF_WITHOUT_SAVING));
            hash_param.Add("confirm", MsgHelper.Action(m_cur_plugin, "action_confirm"));

            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash_param);
        }
        else
        {
            MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
        }

        yield break;
    }
    public IEnumerator action_desc_cancel_button(Hashtable map)
    {
        // Cancelling reopens the window with the stored type and sid; action_open reloads the
        // notice from the model, so the edited text is discarded.
        m_is_editing = false;
        var param = new Hashtable();
        param.Add("notice_board_type", m_notice_board_type);
        param.Add("sid", m_sid);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), param);
        yield break;
    }
    public IEnumerator action_desc_save_button(Hashtable map)
    {
        m_is_editing = false;
        // The entered text arrives in the map under the text box's widget name.
        var content = (string)map["itme_text_box"];
        if(m_notice_board_type == (int)ENNOTICEBOARD_TYPE.MANOR_STORY)  // 庄園故事
        {
            // A request is sent only when the text differs from the model's current notice and is
            // not blank after trimming. Otherwise the code falls through to the reopen at the end
            // and nothing is sent.
            if (content != ManorModel.GetManorTileNeedData(2500600, 0, ENCAMP_TYPE.THRONE, 1L).m_notice && !string.IsNullOrEmpty(content.Trim()))
            {
                
                // 請求修改
                var param = ManorModel.RequestChangeNotice(content);
                yield return StartCoroutine(NetProtocol.SyncRequest(param));

                // On any error the window just closes; m_notice_change stays false, so no refresh
                // is broadcast.
                var ret = NetProtocol.GetErrCode(param, true);
                if (ret != (int)NetProtocol.Err.RT_OK)
                {
                    MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
                    yield break;
                }
                // A successful manor save closes the window directly, so action_close runs with
                // m_notice_change set and broadcasts the manor refresh.
                m_notice_change = true;
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
                yield break;
            }
        }
        else if (m_notice_board_type == (int)ENNOTICEBOARD_TYPE.SUPER_MANOR_STORY)  // 超級庄園故事
        {
            if (content != SuperManorModel.GetManorTileNeedData(2500600).m_notice && !string.IsNullOrEmpty(content.Trim()))
            {
               
                // 請求修改
                var param = SuperManorModel.RequestChangeNotice(content);
                yield return StartCoroutine(NetProtocol.SyncRequest(param));

                var ret = NetProtocol.GetErrCode(param, true);
                if (ret != (int)NetProtocol.Err.RT_OK)
                {
                    MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
                    yield break;
                }
                m_notice_change = true;
                MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), null);
                yield break;
            }
        }
        else
        {
            if (content != AllianceModel.GetSelfAlliance().m_notice && !string.IsNullOrEmpty(content.Trim()))
            {
                var param = AllianceModel.RequestChangeNotice(content);
                yield return StartCoroutine(NetProtocol.SyncRequest(param));

                var ret = NetProtocol.GetErrCode(param, true);
                if (ret != (int)NetProtocol.Err.RT_OK)
                {
                    MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"), new Hashtable());
                    yield break;
                }
                // The alliance branch does not close here. It falls through to the reopen below
                // with m_notice_change still set, so the refresh happens when the window is later
                // closed.
                m_notice_change = true;
            }
        }
        
        // Reached after an alliance save, or after any attempt with unchanged or blank text;
        // reopening reloads the notice and leaves edit mode.
        var hash_table = new Hashtable();
        hash_table.Add("notice_board_type", m_notice_board_type);
        hash_table.Add("sid", m_sid);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_open"), hash_table);

        yield break;
    }

}
