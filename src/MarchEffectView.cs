/*
 * Renders the buff item list for MarchEffectCtl. view_open and view_refresh_item_list both pass
 * the controller's table to SetItemListValue, which makes one row per item, fills each row with
 * SetShopItem, stacks the rows and sets the title and description by status. Each row's name is
 * prefixed with its index and item id, which the controller's click handlers and UpdateItemStatus
 * parse back. A repeating one-second timer updates the countdown bars of active buffs. When one
 * runs out, it broadcasts action_refresh_item_list so the controller reloads and the list is
 * rebuilt.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
/// <summary>
/// 效果卡View
/// </summary>
public class MarchEffectView : WindowBaseView 
{
    /// <summary>
    /// Plays on the window's own game object; view_close reverses it when present.
    /// </summary>
    private UIPlayTween m_play_tween;
    private GameObject items_obj;
    //资源item的名称
    private string items_name = "items_list_item";

    //列表类
    private InstantianObjList m_items_list_obj = new InstantianObjList();
    /// <summary>
    /// Kept in step with m_item_trans_list: row i shows item i, and UpdateItemStatus indexes this
    /// list with the index parsed from a row name.
    /// </summary>
    private List<Item> m_item_list = new List<Item>();
    /// <summary>
    /// Row transforms from the list pool, refilled on every SetItemListValue.
    /// </summary>
    private List<Transform> m_item_trans_list = new List<Transform>();

	/// <summary>
	/// Initializes a new instance of the <see cref="MarchEffectView"/> class.
	/// </summary>
	public MarchEffectView()
	{
	}
	
	/// <summary>
	/// 页面ui初始化
	/// </summary>
	public override void view_init(Hashtable map) 
	{
        // The window root must carry a UIPlayTween; the next line uses the result directly.
        m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

        items_obj = (GameObject)ResourceManager.Load(m_item_path + items_name);

        // Sets up the row pool under items_list_root inside items_list_panel from the loaded
        // prefab, scrolling vertically.
        m_items_list_obj.Init(
            m_ui_container["items_list_panel"].transform,
            m_ui_container["items_list_root"].transform,
            items_obj, 150.0f, 0.0f, 1,
            InstantianObjList.ScrollDirection.Vertical
        );

        // Prepare is given needAddWidgetObj, the names this view looks up through m_ui_container.
        m_ui_container.Prepare(needAddWidgetObj);
	}
	
	/// <summary>
	/// 页面打开
	/// </summary>
	/// <returns>The open.</returns>
	public override IEnumerator view_open(Hashtable map)
	{
        // Makes the window clickable before its content is set and the open tween plays.
        UiUtil.SetClickable(m_trans, true);

        m_ui_container[m_trans].active = true;
        m_play_tween.Play(true);

        SetItemListValue(map);
        yield break;
    }

    private void SetItemListValue(Hashtable map)
    {
        // Expects item_list as a List<Item> and status as an int; both are set by the controller's
        // open and refresh.
        m_item_list = (List<Item>)map["item_list"];

        // Defaults to true when the key is missing, as on open; the controller's refresh always
        // sends it.
        bool re_pos = true;
        if(map.ContainsKey("re_pos"))
        {
            re_pos = (bool)map["re_pos"];
        }

        int status = (int)map["status"];

        // A fresh list is passed by ref for GopInstantiate to fill; the loop below indexes it up
        // to the item count, so it must end up with at least that many rows.
        m_item_trans_list = new List<Transform>();
        m_items_list_obj.GopInstantiate(m_item_list.Count, ref m_item_trans_list, re_pos);       
        for (int i = 0; i < m_item_list.Count; i++)
        {
            SetShopItem(m_item_trans_list[i], i);

            // Row 0 keeps its place; each later row is placed below the one before it once both
            // are filled.
            if (i > 0)
            {
                Transform one_trans = m_item_trans_list[i - 1].transform;
                Transform two_trans = m_item_trans_list[i].transform;
                UiUtil.SetWidgetUpDown(one_trans, two_trans, 0.0f, true);
            }
        }

        //标题和描述的设置
        switch (status)
        {
            // Labels 33062/33063 are for status 2, 33064/33065 for 0 and 33060/33061 for 1; other
            // values keep the previous title and description.
            case 2:
                m_ui_container["window_title_desc"].text = DocmData.GetLabel(33062);
                m_ui_container["desc"].text = DocmData.GetLabel(33063);
                break;
            case 0:
                m_ui_container["window_title_desc"].text = DocmData.GetLabel(33064);
                m_ui_container["desc"].text = DocmData.GetLabel(33065);
                break;
            case 1:
                m_ui_container["window_title_desc"].text = DocmData.GetLabel(33060);
                m_ui_container["desc"].text = DocmData.GetLabel(33061);
                break;
            default:
                break;
        }

        // Cancelling first keeps a single timer however often the list is rebuilt; the first tick
        // comes one second later.
        CancelInvoke("UpdateItemStatus");
        InvokeRepeating("UpdateItemStatus", 1.0f, 1.0f);
    }

    void UpdateItemStatus()
    {
        // Stops the timer once the pop-up page is hidden, so a closed window does no more updates.
        if (m_ui_container["pop_window_page"].active == false)
        {
            CancelInvoke("UpdateItemStatus");
            return;
        }

        for (int i = 0, count = m_item_trans_list.Count; i < count; i++)
        {
            Transform one_trans = m_item_trans_list[i];
            if(m_ui_container[one_trans].active == false)
            {
                continue;
            }

            // Row names start with index then item id, as SetShopItem writes them; TryParse leaves
            // 0 when parsing fails.
            List<string> plist = Util.GetParamList(one_trans.name);
            int index = 0;
            int id = 0;
            int.TryParse(plist[0], out index);
            int.TryParse(plist[1], out id);

            // Only rows that SetShopItem switched to the progress layout are updated.
            if (m_item_list[index].m_is_bonus && m_ui_container[one_trans]["have_progress_status"].active)
            {
                ActionDetail action = ActionModel.GetItemActionByItemId(id);
                // Seconds left. For example, end 1000 and game time 700 give 300, and with a cost
                // of 600 the slider shows 1 - 300/600 = 0.5.
                long time_remind = action.m_time_end - TimerManager.GameTime();
                if (time_remind >= 0)
                {
                    m_ui_container[one_trans]["progress_bar"].sliderValue = 1.0f - (float)time_remind / (float)action.m_time_cost;
                    m_ui_container[one_trans]["progress_bar"].text = Util.SecToDHMS(time_remind);
                }
                else
                {
                    // When a buff ends, the timer stops and the row takes the 222-high background.
                    // The controller is then asked to reload, and SetItemListValue restarts the
                    // timer.
                    CancelInvoke("UpdateItemStatus");
                    m_ui_container[one_trans]["item_background"].tex_size = new Vector2(720, 222);
                    MsgManager.Broadcast(MsgHelper.Action("MarchEffect", "action_refresh_item_list"), new Hashtable());
                }
            }
        }
    }

    /// <summary>
    /// 刷新信息
    /// </summary>
    /// <param name="hash_param"></param>
    void view_refresh_item_list(Hashtable hash_param)
    {
        // The controller's refresh supplies status, item_list and re_pos for the rebuild.
        SetItemListValue(hash_param);
    }

    /// <summary>
    /// 设置商店列表中物品的信息
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="idx"></param>
    private void SetShopItem(Transform trans, int idx)
    {
        if (idx >= m_item_list.Count)
        {
            return;
        }

        // The index and id are put in front of the existing name, so Util.GetParamList reads them
        // as the first two entries.
        trans.name = Util.AddParam(idx) + Util.AddParam(m_item_list[idx].m_id) + trans.name;

        m_ui_container[trans]["item_name"].text = m_item_list[idx].m_name;
        m_ui_container[trans]["item_icon"].icon = m_item_list[idx].m_icon_name;
        m_ui_container[trans]["item_desc"].text = m_item_list[idx].m_desc;
        // Owned items show their count; unowned ones show the buy layout with the price and a zero
        // count.
        if (m_item_list[idx].m_own > 0)
        {
            //已拥有
            m_ui_container[trans]["have_item_status"].active = true;
            m_ui_container[trans]["buy_item_status"].active = false;
            m_ui_container[trans]["have_item_status"]["own_lb"].text = DocmData.GetEscLabel(38, Util.LongValueToCommaString(m_item_list[idx].m_own));
        }
        else
        {
            //未拥有
            m_ui_container[trans]["have_item_status"].active = false;
            m_ui_container[trans]["buy_item_status"].active = true;
            // Current price, the same value the controller compares with the consume-remind
            // threshold.
            m_ui_container[trans]["buy_item_status"]["need_lb"].text = Util.LongValueToCommaString(ItemModel.GetItemNowPrice(m_item_list[idx].m_id));
            m_ui_container[trans]["buy_item_status"]["own_lb"].text = DocmData.GetEscLabel(38, Util.LongValueToCommaString(m_item_list[idx].m_own));
        }

        // Both layouts are reset first; only a running buff switches to the progress layout below.
        m_ui_container[trans]["have_no_progress_status"].active = true;
        m_ui_container[trans]["have_progress_status"].active = false;

        //如果是作用Buff的物品
        if (m_item_list[idx].m_is_bonus)
        {
            ActionDetail action = ActionModel.GetItemActionByItemId(m_item_list[idx].m_id);
            long time_remind = action.m_time_end - TimerManager.GameTime();
            // A negative remainder means the buff has ended, and the row keeps the no-progress
            // layout.
            if (time_remind >= 0)
            {
                m_ui_container[trans]["have_no_progress_status"].active = false;
                m_ui_container[trans]["have_progress_status"].active = true;
                m_ui_container[trans]["have_progress_status"]["progress_bar"].sliderValue = 1.0f - (float)time_remind / (float)action.m_time_cost;
                m_ui_container[trans]["have_progress_status"]["progress_bar"].text = Util.SecToDHMS(time_remind);
                // The progress layout uses the taller 270-high background; rows for non-buff items
                // use 222.
                m_ui_container[trans]["item_background"].tex_size = new Vector2(720, 270);
            }
        }
        else
        {
            m_ui_container[trans]["item_background"].tex_size = new Vector2(720, 222);
        }
    }

	/// <summary>
	/// 页面关闭
	/// </summary>
	/// <returns>The close.</returns>
	public override IEnumerator view_close(Hashtable map)
	{
        // Without a tween the window is hidden directly.
        if (m_play_tween != null)
        {
            m_play_tween.Play(false);
        }
        else
        {
            m_ui_container[m_trans].active = false;
        }
        yield break;
    }

	/// <summary>
	/// 关闭页面按钮 临时处理
	/// </summary>
	/// <returns>The close button.</returns>
	IEnumerator view_close_btn(Hashtable map)
	{
		// Hides the window without playing the close tween.
		m_ui_container[m_trans].active = false;
		yield return false;
	}

    //需要自带预设件路径的obj，放这里
    private static string[] needAddWidgetObj = new string[]{
        "pop_window_page","pop_window_center","window_title_desc","center_root","items_list_panel","items_list_root",
        "item_icon", "item_desc","item_name", "progress_bar", "have_item_status", "buy_item_status", "have_progress_status", "have_no_progress_status"
    };
}
