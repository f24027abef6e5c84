/*
 * Controls the create-alliance window. It keeps the language chosen for the new alliance, passes
 * it to the language picker, and takes the new choice back through action_change_language. On the
 * create button it checks the typed name and nick name, then sends a create request with the name,
 * nick name, description and language. Check failures are shown through the Error window. A
 * successful create opens the alliance window and closes this window and the recommend window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllianceCreateCtl : WindowBaseCtl
{
    /// <summary>
    /// Language id for the new alliance. It is reset to 0 on every open unless the opener passes
    /// language_id, and is updated when the picker reports a choice.
    /// </summary>
    private int m_select_language;

    public override IEnumerator action_open(Hashtable map)
    {
        yield return StartCoroutine(base.action_open(map));
        m_select_language = 0;
        if (map.ContainsKey("language_id"))
        {
            m_select_language = (int)map["language_id"];
        }
        // The parameters of an earlier render are cleared after reading language_id, before the icon
        // and label text are added for the view.
        ClearParam(map);
        // The icon is looked up with a fixed id; only the description text depends on the selected
        // language.
        AddParam(map, "language_icon", DataUtil.GetIconName(ICON_TYPE.ALLIANCE_ICON, 11));
        AddParam(map, "language_desc", AllianceModel.GetLanguageDesc(m_select_language));
        RenderView(map);
    }

    public override IEnumerator action_close(Hashtable map)
    {
        ClearParam(map);
        RenderView(map);
        yield break;
    }

    public IEnumerator action_language_change_button(Hashtable map)
    {
        Hashtable param = new Hashtable();
        // Opens the language picker with status 1 and the current selection.
        param.Add("status", 1);
        param.Add("select_id", m_select_language);
        MsgManager.Broadcast(MsgHelper.Action("AllianceSelectLanguage", "action_open"), param);
        yield break;
    }

    public IEnumerator action_can_create_btn(Hashtable map)
    {
        string name = (string)map["create_alliance_name_insert"];
        string nickname = (string)map["create_alliance_nickname_insert"];
        string desc = (string)map["create_alliance_desc_insert"];
        // Both fields are checked up front, but only the first failure is reported, name before
        // nick name. An empty field gets a shared message; any other failure gets a field-specific
        // one.
        EnumErrType error_type = Util.CheckInputName(name, 3);
        EnumErrType error_nickname_type = Util.CheckInputNickName(nickname);
        if (error_type != EnumErrType.none)
        {
            Hashtable para = new Hashtable();
            
            string str = string.Empty;
            if (error_type == EnumErrType.name_empty_err)
            {
                str = DocmData.GetErrorDesc(10143);
            }
            else
            {
                str = DocmData.GetErrorDesc(10008);
            }
            para.Add("content", str);
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), para);
        }
        else if (error_nickname_type != EnumErrType.none)
        {
            Hashtable para = new Hashtable();
            string str = string.Empty;
            if (error_nickname_type == EnumErrType.name_empty_err)
            {
                str = DocmData.GetErrorDesc(10143);
            }
            else
            {
                str = DocmData.GetErrorDesc(10148);
            }
            para.Add("content", str);
            MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), para);
        }
        else
        {
            // Reached only when both checks return none. The description is sent as typed, with no
            // local check.
            MdNetParam mdnp = AllianceModel.RequestCreate(name, nickname, desc, m_select_language);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
            int ret = NetProtocol.GetErrCode(mdnp);
            if (ret == 0)
            {
                // On a zero error code the create event is tracked first, then the alliance window
                // opens before this window and the recommend window close. A non-zero code leaves
                // the form open.
                FlurryStat.TrackFacebookEvent(MATEvent.GameGroupCreate.ToString());
                MsgManager.Broadcast(MsgHelper.Action("Alliance", "action_open"));
                MsgManager.Broadcast(MsgHelper.Action("AllianceCreate", "action_close"));
                MsgManager.Broadcast(MsgHelper.Action("AllianceRecommend", "action_close"));
            }
        }
    }

    public IEnumerator action_close_button(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_close"));
        yield break;
    }

    public IEnumerator action_change_language(Hashtable map)
    {
        // m_select_language changes only when language_id is present; otherwise the view is told
        // to show language 0.
        int select_lan_id = 0;
        if (map.ContainsKey("language_id"))
        {
            select_lan_id = (int)map["language_id"];
            m_select_language = select_lan_id;
        }
        ClearParam(map);
        AddParam(map, "language_id", select_lan_id);
        RenderView(map);
        yield break;
    }
}
