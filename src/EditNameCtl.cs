/*
 * Opens a rename dialog for either the player name or the city name, as chosen by status, and
 * sends the rename to the server. action_open keeps status and an optional callback in static
 * fields, picks the title, the current name and the rename item, and renders the view. Both rename
 * buttons validate the typed name and route it through action_real_change_name. That action issues
 * the request and, on success, broadcasts the stored callback and closes the window.
 */
using System.Collections.Generic;
using System;
using System.Collections;
using UnityEngine;


public class EditNameCtl : WindowBaseCtl
{
    /// <summary>
    /// 0玩家 1城主
    /// </summary>
    private static int status = 0;
    private Item item = new Item();
    /// <summary>
    /// The callback name and parameters are set anew at each opening and broadcast once the rename
    /// succeeds, with an empty table if no parameters were given.
    /// </summary>
    private static Hashtable action_hash = null;
    private static string action_name = string.Empty;

    public EditNameCtl()
        : base()
    {

    }

    public override IEnumerator action_open(Hashtable hash_param)
    {
        yield return StartCoroutine(base.action_open(hash_param));
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        // Status and callback are cleared before the parameters are read, so values from an
        // earlier opening do not carry over.
        status = 0;
        if (hash_param.Contains("status"))
        {
            status = (int)hash_param["status"];
        }
        action_name = string.Empty;
        action_hash = null;
        if (hash_param.Contains("callback"))
        {
            action_name = (string)hash_param["callback"];
        }
        if (hash_param.Contains("callback_param"))
        {
            action_hash = (Hashtable)hash_param["callback_param"];

        }
        // Any nonzero status takes the city branch.
        if (status == 0)
        {
            string title = DocmData.GetLabel((int)LabelType.PERSON_NAME);
            string name = PlayerModel.GetSelfPlayerDetail().m_user_name;
            AddParam(hash_param, "title", title);
            AddParam(hash_param, "name", name);
            item = ItemModel.GetItemById((int)ItemType.PERSONAL_SPECIAL.USER_NICK_CHANGE);
        }
        else
        {
            string title = DocmData.GetLabel((int)LabelType.CITY_NAME);
            string name = UserData.GetCityName();
            AddParam(hash_param, "title", title);
            AddParam(hash_param, "name", name);
            item = ItemModel.GetItemById((int)ItemType.PERSONAL_SPECIAL.CASTLE_RENAME);
        }
        // first_open tells the view that its input still holds the current name.
        AddParam(hash_param, "first_open", true);
        AddParam(hash_param, "item", item);
        RenderView(hash_param);
    }


    public override IEnumerator action_close(Hashtable hash_param)
    {
        ClearParam(hash_param);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_topright_btn(Hashtable hash_param)
    {
        ClearParam(hash_param);
        RenderView(hash_param);
        yield break;
    }

    IEnumerator action_buy_use_btn(Hashtable hash_param)
    {
        // Both rename buttons read the typed name from the label entry and validate it; neither
        // sends a request itself.
        string new_name = (string)hash_param["label"];
        if (!CheckNameVaild(new_name))
        {
            yield break;
        }
        Hashtable action = new Hashtable();
        action.Add("name", new_name);
        // The rename goes through a broadcast back to this controller's action_real_change_name
        // rather than a direct call.
        MsgManager.Broadcast(MsgHelper.Action("EditName", "action_real_change_name"), action);
        yield break;
    }

    IEnumerator action_use_btn(Hashtable hash_param)
    {
        string new_name = (string)hash_param["label"];
        if (!CheckNameVaild(new_name))
        {
            yield break;
        }
        Hashtable action = new Hashtable();
        action.Add("name", new_name);
        MsgManager.Broadcast(MsgHelper.Action("EditName", "action_real_change_name"), action);
        yield break;
    }
    private bool CheckNameVaild(string new_name)
    {
        // The checks run in order: character rules, then blank, then an unchanged name. The first
        // failure opens the error window and returns false.
        if (Util.CheckInputName(new_name, (int)Define.INPUT_TYPE.PLAYER_NAME_IGNORE) != EnumErrType.none)
        {
            SetErrorWindow(DocmData.GetErrorDesc((int)ERR_CODE.TEXT_INPUT_INVALID));//非法字符
            return false;
        }
        if (string.IsNullOrEmpty(new_name))
        {
            SetErrorWindow(DocmData.GetErrorDesc((int)ERR_CODE.TEXT_INPUT_INVALID));//非法字符
            return false;
        }
        if (status == 0)
        {
            // For a player the new name is compared with the self hero's name; for a city it is
            // compared with the stored city name.
            if (new_name.Equals(HeroModel.GetSelfHeroBrief().m_name))
            {
                SetErrorWindow(DocmData.GetErrorDesc((int)ERR_CODE.SAME_NAME_NOT_CHANGE));//相同名字
                return false;
            }
        }
        else
        {
            if (new_name.Equals(UserData.GetCityName()))
            {
                SetErrorWindow(DocmData.GetErrorDesc((int)ERR_CODE.SAME_NAME_NOT_CHANGE));//相同名字
                return false;
            }
        }
        return true;
    }

    IEnumerator action_real_change_name(Hashtable hash_param)
    {
        string new_name = (string)hash_param["name"];
        MdNetParam net_param = null;
        if (status == 0)
        {
            net_param = UserData.ChangePlayerName(new_name, (int)CertificateUseType.CUT_GAME_PLAYER);
        }
        else
        {
            net_param = UserData.ChangeBaseName(new_name);
        }

        yield return StartCoroutine(NetProtocol.SyncRequest(net_param));

        int err_code = NetProtocol.GetErrCode(net_param);

        // On a nonzero error code nothing is broadcast and the window stays open.
        if (err_code == 0)
        {
            if (action_name != string.Empty)
            {
                // With no callback parameters given, an empty table is broadcast instead.
                if (action_hash != null)
                {
                    MsgManager.Broadcast(action_name, action_hash);
                }
                else
                {
                    MsgManager.Broadcast(action_name, new Hashtable());
                }

            }
            MsgManager.Broadcast(MsgHelper.Action("EditName", "action_close"), new Hashtable());
        }
    }
    /// <summary>
    /// The status parameter hides the static status field inside this method, so it only sets the
    /// error window's status, which defaults to OTHER.
    /// </summary>
    private void SetErrorWindow(string content, int status = (int)ERROR_STATUS_TYPE.OTHER)
    {
        Hashtable hash = new Hashtable();
        hash.Add("status", status);
        hash.Add("content", content);
        MsgManager.Broadcast(MsgHelper.Action("Error", "action_open"), hash);
    }
}
