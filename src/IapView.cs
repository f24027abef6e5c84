using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the in-app purchase window (IapCtl): the promotions of the float boxes that are on
/// ("ipd_dict") and the store's gem packages ("ib_list"), each row with its name or gems and its
/// price on its buy button. Rows are named as IapCtl reads them back from above the button
/// tapped: a package by its product id ("100gems9_d_iap_item", iap_buy_btn), a promotion by its
/// instant and project ids ("1_d_1_d_normal_item", or theme_item, promote_buy_btn).
/// </summary>
public class IapView : WindowBaseView
{
    private ObjInstantian m_promote_list = new ObjInstantian();
    private ObjInstantian m_iap_list = new ObjInstantian();

    public override void view_init(Hashtable map)
    {
        base.view_init(map);
        m_ui_container.Prepare("promote_list_root", "iap_list_root");
        m_promote_list.Init(m_ui_container["promote_list_root"].transform);
        m_iap_list.Init(m_ui_container["iap_list_root"].transform);
    }

    public override IEnumerator view_open(Hashtable map)
    {
        m_ui_container[m_trans].active = true;
        SetList(map);
        yield break;
    }

    private void view_refresh_window(Hashtable map)
    {
        SetList(map);
    }

    private void SetList(Hashtable map)
    {
        Dictionary<int, IapPromoteDetail> ipd_dict = (Dictionary<int, IapPromoteDetail>)map["ipd_dict"];
        List<IapPromoteBrief> promote_list = new List<IapPromoteBrief>();
        List<string> name_list = new List<string>();
        AddPromotes(promote_list, name_list, ipd_dict[(int)IapPromoteModel.FLOAT_BOX_TYPE.THEME], "theme_item");
        AddPromotes(promote_list, name_list, ipd_dict[(int)IapPromoteModel.FLOAT_BOX_TYPE.NORMAL], "normal_item");
        List<Transform> row_list = new List<Transform>();
        m_promote_list.Instantiate(promote_list.Count, ref row_list);
        for (int i = 0; i < promote_list.Count; i++)
        {
            IapPromoteBrief brief = promote_list[i];
            Transform row = row_list[i];
            row.name = Util.AddParam(brief.m_instant_id) + Util.AddParam(brief.m_project_id) + name_list[i];
            m_ui_container[row]["name_lb"].text = brief.m_name;
            m_ui_container[row]["gems_lb"].text = Util.LongValueToCommaString(brief.m_gems);
            m_ui_container[row]["promote_buy_btn"]["price_lb"].text = brief.m_price;
        }

        List<IapBrief> ib_list = (List<IapBrief>)map["ib_list"];
        m_iap_list.Instantiate(ib_list.Count, ref row_list);
        for (int i = 0; i < ib_list.Count; i++)
        {
            Transform row = row_list[i];
            row.name = Util.AddParam(ib_list[i].m_product_id) + "iap_item";
            m_ui_container[row]["gems_lb"].text = Util.LongValueToCommaString(ib_list[i].m_gems);
            m_ui_container[row]["iap_buy_btn"]["price_lb"].text = ib_list[i].m_price;
        }
    }

    /// <summary>
    /// The promotions of a box that are on now, while the box is.
    /// </summary>
    private static void AddPromotes(List<IapPromoteBrief> promote_list, List<string> name_list, IapPromoteDetail detail, string row_name)
    {
        if (!detail.m_is_available)
        {
            return;
        }
        for (int i = 0; i < detail.m_ipb_list.Count; i++)
        {
            if (detail.m_ipb_list[i].m_is_available)
            {
                promote_list.Add(detail.m_ipb_list[i]);
                name_list.Add(row_name);
            }
        }
    }
}
