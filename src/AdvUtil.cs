/*
 * Builds and drives advertisement list items. GetAdItemObject loads the prefab for an ad type,
 * places it under a parent and names it. SetAdvItemValue fills that item's background, text,
 * button label and title from an AdvDetail, then broadcasts the filled item. OnClickHandle turns a
 * click into a message, using the ad's own action for some types and a shared "adv"/"clickhandle"
 * action for the rest. The only shared state is the two static strings that form the prefab path.
 */
using System.Collections;
using UnityEngine;

public class AdvUtil : MonoBehaviour
{
    public static string adv_item_name = "adv_item";

    /// <summary>
    /// Prefab path is m_item_path + adv_item_name + "_" + type, so type 3 loads
    /// "prefab/ui/ui_use_item/adv_item_3".
    /// </summary>
    public static string m_item_path = "prefab/ui/ui_use_item/";

    /// <summary>
    /// For ADV_ALLIANCE, m_obj_param must hold an AllianceBrief, or the cast throws
    /// InvalidCastException. The out-land and scan types send their own m_btn_action with no
    /// payload. Any other type sends the whole detail under "adv_detail" to one shared action, and
    /// its listener decides what to do.
    /// </summary>
    public static void OnClickHandle(Transform m_trans, AdvDetail adv_detail)
    {
        Debug.Log(m_trans.name + "---OnClickHandle");
        System.Collections.Hashtable data = new System.Collections.Hashtable();
        switch (adv_detail.m_type)
        {
            case AdvDetail.ADV_TYPE.ADV_ALLIANCE:
                {
                    AllianceBrief cur_brief = (AllianceBrief)adv_detail.m_obj_param;
                    data.Clear();
                    data.Add("alliance_brief", cur_brief);
                    MsgManager.Broadcast(adv_detail.m_btn_action, data);
                    break;
                }
            case AdvDetail.ADV_TYPE.ADV_OUT_LAND:
                {
                    MsgManager.Broadcast(adv_detail.m_btn_action, null);
                    break;
                }
            case AdvDetail.ADV_TYPE.ADV_SCAN_COLLECT_IRGENDWO:
                {
                    MsgManager.Broadcast(adv_detail.m_btn_action, null);
                    break;
                }
            default:
                {
                    data.Clear();
                    data.Add("adv_detail", adv_detail);
                    MsgManager.Broadcast(MsgHelper.Action("adv", "clickhandle"), data);
                    break;
                }
        }
    }

    /// <summary>
    /// Expects the children adv_info_content_root/adv_bg, adv_desc, adv_title, adv_img and
    /// adv_click_btn/btn_lb under m_trans.
    /// </summary>
    public static void SetAdvItemValue(Transform m_trans, AdvDetail adv_detail)
    {
        Debug.Log(m_trans.name + "---SetAdvItemValue");
        TransContainer adv_info_trans = new TransContainer(m_trans);
        adv_info_trans["adv_info_content_root"]["adv_bg"].icon = adv_detail.m_bg_icon;
        adv_info_trans["adv_info_content_root"]["adv_desc"].text  = adv_detail.m_content;
        // The button is shown first so that an item hidden on an earlier call becomes visible
        // again; only the alliance check below can hide it.
        adv_info_trans["adv_info_content_root"]["adv_click_btn"].alpha = 1;
        adv_info_trans["adv_info_content_root"]["adv_click_btn"]["btn_lb"].text = adv_detail.m_btn_doc;

        AllianceBrief brief = AllianceModel.GetSelfAllianceBrief();
        if (adv_detail.m_type == AdvDetail.ADV_TYPE.ADV_ALLIANCE)
        {
            brief = (AllianceBrief)adv_detail.m_obj_param;
            // The button is hidden only when the advertised alliance is the player's own and the
            // player can manage it.
            if (brief.m_id == UserData.GetAllianceId() && AllianceModel.CanManageAlliance())
            {
                adv_info_trans["adv_info_content_root"]["adv_click_btn"].alpha = 0;
            }
        }
        switch (adv_detail.m_type)
        {
            case AdvDetail.ADV_TYPE.ADV_ALLIANCE:
                {
                    AllianceBrief cur_brief = (AllianceBrief)adv_detail.m_obj_param;
                    // The title template is resolved with nick and name joined by "&", so nick
                    // "ABC" and name "Lions" pass "ABC&Lions".
                    adv_info_trans["adv_info_content_root"]["adv_title"].text = DocmData.GetEscLabel(adv_detail.m_title, cur_brief.m_nick_name + "&" + cur_brief.m_name);
                    adv_info_trans["adv_info_content_root"]["adv_img"].icon = cur_brief.m_flag_small_icon_name;
                    break;
                }
            case AdvDetail.ADV_TYPE.ADV_OUT_LAND:
                {
                    adv_info_trans["adv_info_content_root"]["adv_title"].text = adv_detail.m_title;
                    break;
                }
            case AdvDetail.ADV_TYPE.ADV_SCAN_COLLECT_IRGENDWO:
                {
                    adv_info_trans["adv_info_content_root"]["adv_title"].text = adv_detail.m_title;
                    break;
                }
            // Other types set no title, so adv_title keeps whatever text it already had.
            default:
                break;
        }
        // The broadcast comes after every field is filled, and it carries the transform so
        // listeners can change the same item.
        System.Collections.Hashtable data = new System.Collections.Hashtable();
		data.Add("adv_detail", adv_detail);
		data.Add("trans", m_trans);
        MsgManager.Broadcast(MsgHelper.Action("adv", "set_item_value"), data);
    }

    public static GameObject GetAdItemObject(int type, int layer, Transform parent)
    {
        // LoadInstantiate may return null, and that null is returned as is, so callers must check
        // it.
        GameObject item = ResourceManager.LoadInstantiate(m_item_path + adv_item_name + "_" + type);
        if (item != null)
        {
            // The item is reparented first, then its scale and position are reset, so it sits at
            // the parent's origin at unit scale.
            item.transform.parent = parent;
            item.name = Util.AddParam(type) + adv_item_name;
            item.transform.localScale = Vector3.one;
            item.transform.localPosition = Vector3.zero;
            Util.SetLayer(item, layer);
        }
        return item;
    }
}
