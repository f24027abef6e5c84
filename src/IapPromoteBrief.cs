using System.Collections.Generic;

/// <summary>
/// One offer of a promotion (op_iap_promote), as IapPromoteModel parses it.
/// </summary>
public class IapPromoteBrief
{
    /// <summary>
    /// The kind of product an offer sells (m_iap_type).
    /// </summary>
    public enum PRODUCT_TYPE
    {
        IAP_PROMOTE = 1,
    }

    public long m_instant_id;
    public long m_project_id;
    public string m_ui_style;
    public string m_ui_theme;
    public int m_gems;
    public int m_flag;
    public string m_name;
    public string m_desc;
    public string m_icon_name;
    public long m_begin_time;
    public long m_end_time;
    public bool m_is_available;
    public List<Reward> m_bonus_list;
    public string m_price;
    public string m_product_id;
    public int m_get_gems;
    public int m_present_gems;
    public int m_present_item_value;
    public int m_iap_type;
}
