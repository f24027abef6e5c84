/*
 * Shows the city-relocation window and fills it from the controller's parameters. view_open plays
 * the optional open tween, shows the current position, seeds the kingdom, x and y inputs, and
 * titles the window from the item name. It also chooses between a fixed and an editable kingdom
 * field by item id, and between the use and buy buttons by owned count. The input callbacks clamp
 * x and y and recheck the server id while the player edits; the controller later reads the same
 * fields on submit.
 */
using UnityEngine;
using System.Collections;

public class ItemlocationshiftView : WindowBaseView
{
    /// <summary>
    /// When the root has a UIPlayTween, open and close animate through it. Otherwise close only
    /// deactivates the root.
    /// </summary>
    private UIPlayTween m_play_tween;
    TabGroupGameobject m_submit_btn_tab_group = null;
    public ItemlocationshiftView()
    {
   
    }

    public override void view_init(Hashtable map)
    {
        m_ui_container.Prepare(
            "cur_pos_content",
            "cordinate",
            "item_desc",
            "title_desc",
            "submit_btn_status_group",
            "submit_use_status",
            "submit_buy_use_status",
            "gems_cost_lb",
            "item_info",
            "own_num_lb",
            "gem_num");

        m_play_tween = m_trans.GetComponent<UIPlayTween>();

        m_submit_btn_tab_group = m_ui_container["submit_btn_status_group"].transform.GetComponent<TabGroupGameobject>();
    }

    public override IEnumerator view_open(Hashtable map)
    {
        Util.SetActive(m_trans, true);
		
        if (m_play_tween != null)
        {
            m_play_tween.Play(true);
        }

        int cur_svr = (int)map["cur_svr"];
        Coord coord = (Coord)map["cur_coord"];
        Coord default_coord = (Coord)map["default_coord"];

        // The current-position label receives "server&x&y"; the server is the player's own, not
        // cur_svr.
        string pos_str = coord.m_x.ToString() + '&' + coord.m_y.ToString();

        m_ui_container["cur_pos_content"]["cur_pos"].text = DocmData.GetEscLabel(60048, PlayerModel.GetSelfPlayerDetail().m_svr_id.ToString() + "&" + pos_str);

        // Each edit runs a check: x is kept in 1 to 500, y in 1 to 1200, and the kingdom is
        // checked against the valid server ids.
        m_ui_container["cordinate"]["k_root"]["k_input"].inputCallBack = InputCheckK;
        m_ui_container["cordinate"]["x_root"]["x_input"].inputCallBack = InputCheckX;
        m_ui_container["cordinate"]["y_root"]["y_input"].inputCallBack = InputCheckY;
        m_ui_container["cordinate"]["k_root"]["k_input"].input.value = cur_svr.ToString();
        m_ui_container["cordinate"]["k_root"]["k_cannot_input"]["input_desc"].text = cur_svr.ToString();
        m_ui_container["cordinate"]["x_root"]["x_input"].input.value = default_coord.m_x.ToString();
        m_ui_container["cordinate"]["y_root"]["y_input"].input.value = default_coord.m_y.ToString();
        m_ui_container["cordinate"]["y_root"]["y_input"].input.SetInputHide(true);
        m_ui_container["cordinate"]["x_root"]["x_input"].input.SetInputHide(true);
        m_ui_container["cordinate"]["k_root"]["k_input"].input.SetInputHide(true);

        int item_id = (int)map["item_id"];
        Item item = ItemModel.GetItemById(item_id);

        // Uses the part after the first '-' as the title. For example, "A-B" and "A-B-C" both give
        // "B", and a name with no dash is used whole.
        string[] split_str = item.m_name.Split(new char[] {'-'});
        if(split_str.Length >= 2)
        {
            m_ui_container["title_desc"].text = split_str[1];
        }
        else
        {
            m_ui_container["title_desc"].text = item.m_name;
        }

        if (item_id == 1 || item_id == 1552 || item_id == 296 || item_id == 1553
            || item_id == 1630 || item_id == 1636 || item_id == 1662)// 无需手动添加K 
        {
            // For these ids a fixed label shows the server. k_input still receives cur_svr above,
            // so the controller reads the same number either way.
            m_ui_container["cordinate"]["k_root"]["k_cannot_input"].active = true;
            m_ui_container["cordinate"]["k_root"]["k_input"].active = false;
        }
        else 
        {
            m_ui_container["cordinate"]["k_root"]["k_cannot_input"].active = false;
            m_ui_container["cordinate"]["k_root"]["k_input"].active = true;
            m_ui_container["cordinate"]["k_root"]["k_input"].clickable = true;
        }

        // An owned item gets the use button with its owned count. Otherwise the buy button shows
        // the item's current price with separators.
        if (item.m_own > 0)
        {
            m_submit_btn_tab_group.SetTab(m_ui_container["submit_use_status"].transform);
            m_ui_container["own_num_lb"].text = DocmData.GetEscLabel(123, item.m_own.ToString());
            DataUtil.SetBtnInnerInfo(m_ui_container["item_info"].transform);
        }
        else
        {
            m_submit_btn_tab_group.SetTab(m_ui_container["submit_buy_use_status"].transform);
            m_ui_container["gems_cost_lb"].text = Util.LongValueToCommaString(ItemModel.GetItemNowPrice(item.m_id));
            DataUtil.SetBtnInnerInfo(m_ui_container["gem_num"].transform);
        }

        yield break;
    }

    public override IEnumerator view_close(Hashtable map)
    {
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }

        // Without a tween, the root is simply deactivated.
        yield return false;
    }

    public void InputCheckK()
    {
        CheckSvr(m_ui_container["cordinate"]["k_root"]["k_input"].text, m_ui_container["cordinate"]["k_root"]["k_input"].input);
    }

    public void InputCheckX()
    {
        CheckPosX(m_ui_container["cordinate"]["x_root"]["x_input"].text, m_ui_container["cordinate"]["x_root"]["x_input"].input);
    }

    public void InputCheckY()
    {
        CheckPosY(m_ui_container["cordinate"]["y_root"]["y_input"].text, m_ui_container["cordinate"]["y_root"]["y_input"].input);
    }

    public void CheckPosX(string str_pos, UIInput input)
    {
        // Text that does not parse counts as 0 and becomes 1. For example, "750" becomes 500. The
        // input is rewritten only when the value was clamped.
        bool is_change = false;
        int pos = 0;
        int.TryParse(str_pos, out pos);

        if (pos < 1)
        {
            pos = 1;
            is_change = true;
        }
        else if (pos > 500)
        {
            pos = 500;
            is_change = true;
        }

        if (is_change)
        {
            input.value = pos.ToString();
        }
    }

    public void CheckPosY(string str_pos, UIInput input)
    {
        // Same clamping as CheckPosX, but with an upper bound of 1200.
        bool is_change = false;
        int pos = 0;
        int.TryParse(str_pos, out pos);

        if (pos < 1)
        {
            pos = 1;
            is_change = true;
        }
        else if (pos > 1200)
        {
            pos = 1200;
            is_change = true;
        }

        if (is_change)
        {
            input.value = pos.ToString();
        }
    }

    
	public void CheckSvr(string str_pos, UIInput input)
	{
        bool is_change = false;
		int outVal = 0;

        int.TryParse(str_pos, out outVal);
        // When the parsed id passes the validity check, its plain number is written back; for
        // example, "007" becomes "7" if 7 is valid. Invalid or unparseable text is left as typed.
        is_change = MdUtil.CheckSvrIdVaild(outVal);

        if (is_change)
        {
			input.value = outVal.ToString();
        }
    }
	
}
