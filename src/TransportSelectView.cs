/*
 * Runs a window for picking how much of each resource to send on a transport march. On open or
 * refresh, it caches four things from the hashtable: the march parameters, the player's resources,
 * the market's transport limit and tax rate, and the march time. It then builds one slider row per
 * resource and draws a ten-slot queue, the remaining-resource labels and a load bar. Moving a
 * row's slider recomputes that resource's chosen amount, capped by the limit and by what the
 * player can pay including tax. If the total would then exceed the limit, the other choices
 * shrink, and the queue, labels and bar are redrawn. The transport button broadcasts the current
 * selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TransportSelectView : WindowBaseView
{
	/// <summary>
	/// Passed to m_ui_container.Prepare at the start of view_init, before any of these widgets is
	/// looked up by name.
	/// </summary>
	private static string[] needAddWidgetObj = { "select_resources_page",
												"load_progress_bar",
												"item_slider_bar",
												"item_input"};


	private UIPlayTween m_play_tween;

	private TabGroup m_transport_select_window_tab_group = new TabGroup();

	private ObjInstantian m_resource_queue_panel_obj = new ObjInstantian();
	private InstantianObjList m_resource_list_panel_inst = new InstantianObjList();

	/// <summary>
	/// Resources the player owns, in row order; here m_own is the owned amount, whereas in
	/// m_march_param.m_resource_list m_own is the amount chosen for this march.
	/// </summary>
	private List<Resource> m_resource_list = new List<Resource>();

	//这个list存这次行军所有选择的金额 和所有行军携带的金额做区别
	private MarchSelectParam m_march_param = new MarchSelectParam();

	/// <summary>
	/// Transport capacity from the market brief; it caps each row's selection and the sum of all
	/// selections, and is the denominator of the load bar.
	/// </summary>
	private long m_resource_limit;

	/// <summary>
	/// Raw rate as received and shown in the rate label; m_tax_rate_percent holds it as a fraction.
	/// </summary>
	private float m_tax_rate;

	private float m_tax_rate_percent;
	/// <summary>
	/// March duration in seconds, shown through Util.SecToDHMS.
	/// </summary>
	private int m_march_time;

	/// <summary>
	/// Names handed to GopInstantiate each time the rows are built.
	/// </summary>
	private List<string> m_drag_camera_without_list = new List<string>();

	//---------------------------------------
	//initialization
	//---------------------------------------
	public override void view_init(Hashtable hash_param)
	{
		base.view_init(hash_param);

		m_ui_container.Prepare(needAddWidgetObj);

		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_play_tween.tweenTarget = m_trans.gameObject;

		// The window's only tab; SetSelectResourcesPage selects it by name on every open and
		// refresh.
		m_transport_select_window_tab_group.AddTab(m_ui_container["select_resources_page"].transform);

		m_resource_queue_panel_obj.Init(m_ui_container["resource_queue_root"].transform, 0, 0);

		// Rows are produced from this panel by GopInstantiate in SetSelectResourcesPage.
		m_resource_list_panel_inst.Init(m_ui_container["resource_list_panel"].transform,m_ui_container["resource_list_root"].transform, null, 0f, 0f, 1, InstantianObjList.ScrollDirection.Vertical);

		m_drag_camera_without_list.Add("item_slider_bar");
		m_drag_camera_without_list.Add("slider_thumb");
	}

	//---------------------------------------
	// open view
	//---------------------------------------
	public override IEnumerator view_open(Hashtable hash_param)
	{
		UiUtil.SetClickable(m_trans);

		m_ui_container[m_trans].active = true;
		m_play_tween.Play(true);

		// hash_param must carry march_param, resource_list, market_brief and march_time, or the
		// casts in SetSelectResourcesPage fail.
		SetSelectResourcesPage(hash_param);

		yield break;
	}

	public void view_refresh(Hashtable hash_param)
	{
		// Rebuilds the whole page from the new parameters, with the same required keys as
		// view_open.
		SetSelectResourcesPage(hash_param);
	}

	//---------------------------------------
	// close view
	//---------------------------------------
	public override IEnumerator view_close(Hashtable hash_param)
	{
	    BoxCollider boxCollider = UiUtil.SetClickable(transform, false);
	    if (boxCollider != null)
        {
            boxCollider.enabled = true;
        }

	    // Plays the open tween in reverse when one exists; otherwise hides the window at once.
	    if (m_play_tween != null)
	    {
	        m_play_tween.Play(false);
	    }
	    else
	    {
	        m_ui_container[m_trans].active = false;
	    }

	    // Stops the once-a-second UpdateSelectResourcesPage started by SetSelectResourcesPage.
	    CancelInvoke();

	    yield break;
	}
	/////////////////////////////////
	//select_resources_page
	/////////////////////////////
	private void SetSelectResourcesPage(Hashtable hash_param)
	{
		// Cancelling before the InvokeRepeating at the end keeps repeated refreshes from stacking
		// several timers.
		CancelInvoke("UpdateSelectResourcesPage");

	    m_transport_select_window_tab_group.SetTab("select_resources_page");

        m_ui_container["resource_queue_info_root"]["transport_select_resource_icon_bg"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_BG, 14);

		//================ 缓存数据 ================
		m_march_param = (MarchSelectParam)hash_param["march_param"];
		m_resource_list = (List<Resource>)hash_param["resource_list"];
		MarketplaceBrief market_brief = (MarketplaceBrief)hash_param["market_brief"];
		m_resource_limit = market_brief.m_transport_limit;
		m_tax_rate = market_brief.m_cur_tax_rate;
		// Turns a rate such as 5 into 0.05, so choosing 1000 costs 1050.
		m_tax_rate_percent = (float)(m_tax_rate) / 100f;
		// Unboxing cast: march_time must be present and hold an int, or this throws.
		m_march_time = (int)hash_param["march_time"];
		//=================================================
        List<Transform> gop_list = new List<Transform>();
		// One row per owned resource; row i is filled from m_resource_list[i].
		m_resource_list_panel_inst.GopInstantiate(m_resource_list.Count,ref gop_list, true, false, m_drag_camera_without_list);

		for(int i = 0;i < gop_list.Count;i++)
		{
            SetResourceListItem(gop_list[i], i);
		}
        m_ui_container["car_left_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 106);
		m_ui_container["car_right_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_MISSING, 107);
        // The calls below read the fields cached above, so they must follow the caching block.
        SetResourceIcon();
        SetResourceQueueInfoRoot();
		SetResourceInfoRoot(m_march_param.m_resource_list);
		SetLoadInfoRoot();
		SetNextBtnInfoRoot(hash_param);

		// First tick after one second, then every second, until the page is inactive.
		InvokeRepeating("UpdateSelectResourcesPage", 1, 1);
	}
	/// <summary>
	/// Sets the five info-block icons; roal_info shows the COPPER icon and gold_info the SILVER
	/// icon.
	/// </summary>
	private void SetResourceIcon()
	{
		m_ui_container["food_info"]["food_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, (int)RESOURCE.FOOD);
		m_ui_container["wood_info"]["wood_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, (int)RESOURCE.WOOD);
		m_ui_container["rock_info"]["rock_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, (int)RESOURCE.ROCK);
		m_ui_container["roal_info"]["roal_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, (int)RESOURCE.COPPER);
		m_ui_container["gold_info"]["gold_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON, (int)RESOURCE.SILVER);
	}

	/// <summary>
	/// The only per-tick work is to stop the timer once the page is no longer active.
	/// </summary>
	private void UpdateSelectResourcesPage()
	{
		if(!m_ui_container["select_resources_page"].active)
		{
			CancelInvoke("UpdateSelectResourcesPage");
			return;
		}
	}
	//-------------------------
	//queue_info
	//-------------------------
	private void SetResourceQueueInfoRoot()
	{
		// All queue items go back to the panel first, so each redraw starts empty; index runs
		// across every resource so slots are placed 0, 1, 2 and so on in list order.
		m_resource_queue_panel_obj.ReturnAllItem();
		List<ResourceQueueBrief> count_list = GetResourceQueueCountList();

		int index = 0;

		for(int i = 0;i < count_list.Count;i++)
		{
			ResourceQueueBrief queue_brief = count_list[i];
			SetResourceQueueValue(queue_brief, ref index);
		}
	}
	/// <summary>
	/// Deals up to ten queue slots round-robin: each pass gives one slot to every resource whose
	/// remaining amount is above zero and takes one unit off it. With a limit of 1000 (unit 100)
	/// and choices of food 250 and wood 50, pass one gives food and wood a slot each. Passes two
	/// and three give food one more each, ending at food 3 and wood 1.
	/// </summary>
	private List<ResourceQueueBrief> GetResourceQueueCountList()
	{
		List<ResourceQueueBrief> queue_brieflist = InitResourceQueueCountList();

		int total_queue_num = 10;
		// One tenth of the limit, truncated; below a limit of 10 this is 0, so amounts never drop
		// and resources keep taking slots until ten are handed out.
		long queue_unit_value = (long)(m_resource_limit * 1.0 / total_queue_num);

		int queue_count = 0;
		//只取10节资源队列描绘
		for(int i = 0;i < total_queue_num;i++)
		{
			for(int q = 0;q < queue_brieflist.Count;q++)
			{
				ResourceQueueBrief queue_brief = queue_brieflist[q];
				//如果本次选择这种资源数大于零
				if(queue_brief.m_resource_num > 0)
				{
					queue_brief.m_count += 1;
					queue_count += 1;

					queue_brief.m_resource_num -= queue_unit_value;
					//将这个值插回到数组中 想必这个不是引用赋值 所以要赋值回去
					queue_brieflist.RemoveAt(q);
					queue_brieflist.Insert(q,queue_brief);

					// This break only leaves the inner loop; the same check below ends the outer
					// loop.
					if(queue_count >= total_queue_num)
					{
						break;
					}
				}
			}
			if(queue_count >= total_queue_num)
			{
				break;
			}
		}
		return queue_brieflist;
	}
	/// <summary>
	/// Builds one entry per chosen resource, in m_march_param order, with its chosen amount as the
	/// remaining value and a count of 0.
	/// </summary>
	private List<ResourceQueueBrief> InitResourceQueueCountList()
	{
		List<ResourceQueueBrief> list = new List<ResourceQueueBrief>();
		for(int i = 0;i < m_march_param.m_resource_list.Count;i++)
		{
			ResourceQueueBrief queue_brief = new ResourceQueueBrief();
			queue_brief.m_id = m_march_param.m_resource_list[i].m_id;
			queue_brief.m_resource_num = m_march_param.m_resource_list[i].m_own;
			queue_brief.m_count = 0;

			list.Add(queue_brief);
		}
		return list;
	}
	/// <summary>
	/// Adds m_count slots for this resource, each placed and sized by the layout entry for the
	/// running index; index is passed by ref so the next resource continues after this one's slots.
	/// </summary>
	private void SetResourceQueueValue(ResourceQueueBrief queue_brief, ref int index)
	{
		for(int i = 0;i < queue_brief.m_count;i++)
		{
			Transform trans = m_resource_queue_panel_obj.AddItem();
			MarchQueuePosBrief pos_brief = MarchSelectModel.GetTransportQueueBriefByIndex(index);

            trans.localPosition = pos_brief.pos;
			trans.localScale = pos_brief.scale;
            m_ui_container[trans].alpha = pos_brief.alpha;
			m_ui_container[trans]["resource_icon"].depth = pos_brief.order;

            m_ui_container[trans]["resource_icon"].icon = DataUtil.GetIconName(ICON_TYPE.TRASNSPORT_REOSURCE, queue_brief.m_id);
			index++;
		}
	}
	private void SetResourceQueueItem(Transform trans, int index)
	{
		m_ui_container[trans]["resource_icon"].icon = string.Empty;
	}
	//-------------------------------------
	//select btn
	//-------------------------------------
	public void view_back_btn(Hashtable hash_param)
	{

	}
	//-------------------------------------
	//list_panel
	//--------------------------------------
	private void SetResourceListItem(Transform trans, int index)
	{
		Resource brief = m_resource_list[index];
		// The id prefix is how the slider and input callbacks recover the resource id, via
		// Util.GetParamList(name)[0]. SetResourceSliderValue finds the row as AddParam(id) +
		// "resource_list_item", so that lookup relies on this base name.
		trans.name = Util.AddParam(brief.m_id)+trans.name;

		m_ui_container[trans]["item_name_desc"].text = brief.m_name;
		m_ui_container[trans]["item_icon"].icon = brief.m_icon_name;
        // Chosen amount for this id from the march params, 0 when the id has none.
        int select_resource_num = (int)GetSelectResourceNum(brief.m_id);


        // The slider spans 0 to min(owned, limit): owning 5000 with a limit of 2000, a choice of
        // 500 puts the thumb at 0.25.
        long own_num = brief.m_own > m_resource_limit ? m_resource_limit : brief.m_own;

	    // Avoids dividing by zero when the player owns none of this resource.
	    if (brief.m_own > 0)
        {
            m_ui_container[trans]["item_slider_bar"].sliderValue = (float)(select_resource_num * 1.0 / own_num);
        }
	    else
	    {
            m_ui_container[trans]["item_slider_bar"].sliderValue = 0;
	    }
        m_ui_container[trans]["item_input"]["imput_num_desc"].text = Util.LongValueToCommaString(select_resource_num);

        m_ui_container[trans]["item_slider_bar"].sliderCallBack = OnResourceSliderChange;
        m_ui_container[trans]["item_input"].inputCallBack = OnResourceInputChange;
	}

    /// <summary>
    /// Linear search returning the first entry with this id, or 0 when none matches.
    /// </summary>
    private long GetSelectResourceNum(int resource_id)
    {
        if (m_march_param.m_resource_list.Count > 0)
        {
            for (int i = 0; i < m_march_param.m_resource_list.Count; i++)
            {
                if (m_march_param.m_resource_list[i].m_id == resource_id)
                {
                    return m_march_param.m_resource_list[i].m_own;
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// Falls back to a newly constructed Resource when the id is not owned, so callers read its
    /// default fields instead of failing.
    /// </summary>
    private Resource GetOwnResourceBrief(int id)
    {
        for (int i = 0; i < m_resource_list.Count; i++)
        {
            if (m_resource_list[i].m_id == id)
                return m_resource_list[i];
        }
        return new Resource();
    }
    /// <summary>
    /// Sums chosen amounts, skipping entries whose id equals except_id; the default -1 sums every
    /// entry whose id is not -1.
    /// </summary>
    private long GetTotalSelectResourceNum(int except_id = -1)
    {
        long num = 0;
        for(int i = 0;i < m_march_param.m_resource_list.Count;i++)
        {
            if (m_march_param.m_resource_list[i].m_id != except_id)
            {
                num += m_march_param.m_resource_list[i].m_own;
            }
        }
        return num;
    }
    /// <summary>
    /// Replaces the first entry with the same id; if no entry matches, the list is left unchanged
    /// and nothing is added.
    /// </summary>
    private void UpdateMarchParamResource(Resource item)
    {
        for (int i = 0;i < m_march_param.m_resource_list.Count; i++)
        {
            if (item.m_id == m_march_param.m_resource_list[i].m_id)
            {
                m_march_param.m_resource_list.RemoveAt(i);
                m_march_param.m_resource_list.Insert(i, item);
                break;
            } 
        }
    }
    /// <summary>
    /// Takes delta_value from the other chosen resources in proportion to their share of the
    /// others' total, rounding each share up. With an excess of 300 and food 600, wood 400, food
    /// gives 180 and wood 120. Each reduced entry is synced to its row and written back through
    /// SetResourceSliderValue.
    /// </summary>
    private void SetExcessResourceValue(int except_id, long delta_value)
    {
        long select_num = GetTotalSelectResourceNum(except_id);

        long actually_delta = 0;
        for (int i = 0; i < m_march_param.m_resource_list.Count; i++)
        {
            Resource resource = m_march_param.m_resource_list[i];
            if (resource.m_id != except_id)
            {
                int excess_value = (int)Mathf.Ceil(delta_value * (float)(resource.m_own * 1.0 / select_num));
                actually_delta += excess_value;
                resource.m_own -= excess_value;
                SetResourceSliderValue(resource);
            }
        }
        // Logs when the rounded-up shares still sum to less than the excess, printing the
        // shortfall as a negative number.
        if (actually_delta < delta_value)
        {
            Debuger.LogError("!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!" + (actually_delta - delta_value) + "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
        }
    }
    /// <summary>
    /// Finds the row by its id-prefixed name, sets the slider to chosen / min(owned, limit) and the
    /// field to the comma-formatted amount, then stores the entry in the march params.
    /// </summary>
    private void SetResourceSliderValue(Resource brief)
    {
        string name = Util.AddParam(brief.m_id) + "resource_list_item";

        //Sync to slider value
        Resource total_brief = GetOwnResourceBrief(brief.m_id);

        long own_num = total_brief.m_own > m_resource_limit ? m_resource_limit : total_brief.m_own;

        if (total_brief.m_own > 0)
        {
            m_ui_container[name]["item_slider_bar"].sliderValue = (float)(brief.m_own * 1.0 / own_num);
        }
        else
        {
            m_ui_container[name]["item_slider_bar"].sliderValue = 0;
        }
        m_ui_container[name]["item_input"].input.value = Util.LongValueToCommaString(brief.m_own);

        UpdateMarchParamResource(brief);
    }
    private void OnResourceSliderChange()
    {
        // UIProgressBar.current is the slider that fired; its parent is the row whose name carries
        // the id.
        Transform p_trans = UIProgressBar.current.transform.parent;

        List<string> param_list = Util.GetParamList(p_trans.name);
        int id = int.Parse(param_list[0]);

        //Calculate deltaExcess
        //******************************************
        long total_select_sub_self = m_resource_limit - GetTotalSelectResourceNum(id);
        //******************************************


        //Calculate remaining
        //******************************************
        Resource total_brief = GetOwnResourceBrief(id);
        long select_brief_value = 0;
        long total_select_delta_remaining = 0;

        long ownValue = total_brief.m_own > m_resource_limit ? m_resource_limit : total_brief.m_own;
        // Adding 0.5 rounds to nearest: 0.3335 of 1000 gives 334.
        select_brief_value = (long)(ownValue * m_ui_container[p_trans]["item_slider_bar"].sliderValue + 0.5f);

        if (select_brief_value > m_resource_limit)
        {
            select_brief_value = m_resource_limit;
        }

        //up to count_number,= select_value + (select_value * tax_percent)
        total_select_delta_remaining = (long)((1 + m_tax_rate_percent) * select_brief_value);

        // Choosing also pays tax, so the total cost may not exceed what is owned. Owning 1000 at a
        // 10% tax with the slider full gives a cost of 1100, so the choice drops to 1000 / 1.1 =
        // 909.
        if (total_select_delta_remaining > total_brief.m_own)
        {
            //expected to own num
            total_select_delta_remaining = total_brief.m_own;

            //(x + x * n)/(1+n), rounded down
            select_brief_value = (long)(total_select_delta_remaining / (1 + m_tax_rate_percent));
        }
        //******************************************
        if (select_brief_value > total_select_sub_self)
        {
            // With a limit of 2000 and others totalling 1500, room is 500; choosing 800 takes the
            // excess of 300 from the others.
            long deltaExcess = (select_brief_value - total_select_sub_self);
            SetExcessResourceValue(id, deltaExcess);
        }   
        Resource brief = new Resource();
        brief.m_id = id;
        brief.m_own = select_brief_value;
        // This row's new amount replaces its entry in the march params, which the redraws below
        // read.
        UpdateMarchParamResource(brief);


        m_ui_container[p_trans]["item_input"].input.value = Util.LongValueToCommaString(select_brief_value);

        if (total_brief.m_own > 0)
        {
            // The thumb is reset from the rounded, tax-capped amount so it matches the number
            // shown.
            m_ui_container[p_trans]["item_slider_bar"].sliderValue = (float)(select_brief_value * 1.0 / ownValue);
        }
        else
        {
            m_ui_container[p_trans]["item_slider_bar"].sliderValue = 0;
        }

        // Remaining labels, queue and load bar are recomputed from the updated selection.
        SetResourceInfoRoot(m_march_param.m_resource_list);
        SetResourceQueueInfoRoot();
        SetLoadInfoRoot();
    }
	private void OnResourceInputChange()
	{
		// Parses the typed amount and clamps it to 0 to owned, then to the limit. It rewrites the
		// field and moves the slider; this method itself writes nothing to the march params.
		Transform p_trans = UIInput.current.transform.parent;

        List<string> param_list = Util.GetParamList(p_trans.name);
        int id = int.Parse(param_list[0]);

		string value_str = m_ui_container[p_trans]["item_input"].input.value;
        // Strips comma formatting, so "1,500" becomes "1500".
        value_str = Util.CommaStringToLongValue(value_str).ToString();

		long selectValue = 0;

		if(string.IsNullOrEmpty(value_str))
		{
			value_str = "0";
		}

		if(!long.TryParse(value_str,out selectValue))
		{
			selectValue = 0;
		}

        Resource total_brief = GetOwnResourceBrief(id);

		if(selectValue < 0)
		{
			selectValue = 0;
		}
		else if(selectValue > total_brief.m_own)
		{
			selectValue = total_brief.m_own;
		}
        // Owning 5000 with a limit of 2000, typing 3000 gives 2000 and a slider value of 1.0.
        if (selectValue > m_resource_limit)
        {
            selectValue = m_resource_limit;
        }

        long ownValue = total_brief.m_own > m_resource_limit ? m_resource_limit : total_brief.m_own;

        float sliderValue = 0;
        if (total_brief.m_own > 0)
        {
            sliderValue = (float)selectValue / (float)ownValue;
        }

        // UIInput.current is the field that fired, i.e. this row's input.
        UIInput.current.value = Util.LongValueToCommaString(selectValue);

	    m_ui_container[p_trans]["item_slider_bar"].sliderValue = sliderValue;
	}

	//--- resource_info_root ---
	private void SetResourceInfoRoot(List<Resource> select_brief_list)
	{
	    // Remaining = owned − chosen × (1 + tax), rounded; owning 10000 and choosing 2000 at 5%
	    // shows 7900. Both lists are read by position, not by id, so each needs at least five
	    // entries in the same resource order. Index 0 feeds the gold widget, and 1 to 4 feed food,
	    // wood, rock and roal.
	    long resource_num = 0;
		//food
	    resource_num = (long)(m_resource_list[1].m_own - (1 + m_tax_rate_percent) * select_brief_list[1].m_own + 0.5f);
        m_ui_container["food_info"]["food_desc"].text = Util.LongValueToString(resource_num, 1, 0);

		//wood
        resource_num = (long)(m_resource_list[2].m_own - (1 + m_tax_rate_percent) * select_brief_list[2].m_own + 0.5f);
        m_ui_container["wood_info"]["wood_desc"].text = Util.LongValueToString(resource_num, 1, 0);

		//stone
        resource_num = (long)(m_resource_list[3].m_own - (1 + m_tax_rate_percent) * select_brief_list[3].m_own + 0.5f);
        m_ui_container["rock_info"]["rock_desc"].text = Util.LongValueToString(resource_num, 1, 0);

		//iron
        resource_num = (long)(m_resource_list[4].m_own - (1 + m_tax_rate_percent) * select_brief_list[4].m_own + 0.5f);
        m_ui_container["roal_info"]["roal_desc"].text = Util.LongValueToString(resource_num, 1, 0);

		//gold
        resource_num = (long)(m_resource_list[0].m_own - (1 + m_tax_rate_percent) * select_brief_list[0].m_own + 0.5f);
        m_ui_container["gold_info"]["gold_desc"].text = Util.LongValueToString(resource_num, 1, 0);
	}
    //--- load bar info root ---
    private void SetLoadInfoRoot()
    {
        //tax rate
        m_ui_container["rate_lb_root"]["rate_info_desc"].text = DocmData.GetEscLabel(36022, m_tax_rate.ToString());

        // Tax due is the rounded fraction of the total chosen: 3000 at 5% shows 150; zero or less
        // shows "0".
        long total_select_num = GetTotalSelectResourceNum();
        long rate_value = (long)(m_tax_rate_percent * total_select_num + 0.5f);
        if (rate_value > 0)
        {
            m_ui_container["rate_lb_root"]["rate_desc"].text = DocmData.GetEscLabel(115, Util.LongValueToString(rate_value, 1, 0));
        }
        else
        {
            m_ui_container["rate_lb_root"]["rate_desc"].text = "0";
        }


        m_ui_container["load_info_root"]["load_icon"].icon = DataUtil.GetIconName(1000, 32);
        // The load bar fills as total chosen over the limit, left at 0 when the limit is not
        // positive.
        if (m_resource_limit > 0)
        {
            m_ui_container["load_info_root"]["load_progress_bar"].sliderValue = (float)(total_select_num * 1.0 / m_resource_limit);
        }
        else
        {
            m_ui_container["load_info_root"]["load_progress_bar"].sliderValue = 0;
        }
        // Label 8 receives the chosen total and the limit as one argument joined by "&".
        m_ui_container["load_progress_bar"]["desc"].text = DocmData.GetEscLabel(8, Util.LongValueToString(total_select_num, 1, 0) + "&" + Util.LongValueToString(m_resource_limit, 1, 0));
    }

    //--- next btn info root---
	private void SetNextBtnInfoRoot(Hashtable hash_param)
	{
		// March time as days, hours, minutes and seconds, and the march buff to two decimals.
		m_ui_container["time_lb_root"]["desc"].text = Util.SecToDHMS(m_march_time);
	    m_ui_container["buff_lb_root"]["desc"].text = DocmData.GetEscLabel(2,m_march_param.m_buff.ToString("0.00"));
	}

	public void view_transport_btn(Hashtable hash_param)
	{
		Hashtable map = new Hashtable ();
		map.Add("march_param", m_march_param);

        // Sends the same m_march_param object that the sliders have been editing to the
        // TransportSelect controller.
        MsgManager.Broadcast(MsgHelper.Action("TransportSelect", "action_transport_call"), map);
	}
}
