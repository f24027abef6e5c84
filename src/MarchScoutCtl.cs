/*
 * Controls the scout window for a map tile. action_open clones the tile and builds a scout march
 * parameter with target, travel time and a resource list in which only id 0 carries a cost, taken
 * from the scout list by tile level; then it renders the view. The normal and instant buttons each
 * run a chain of checks in which a failure opens an error or prompt window and stops. After the
 * checks they send the march and, on success, close other map windows and this one. The peace-time
 * confirm reaches action_broke_peace_time, which sends m_march_param as it stands, so the
 * m_is_instant value set before the prompt decides the kind of scout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 侦查页面的Ctl
/// </summary>
public class MarchScoutCtl : WindowBaseCtl
{
    /// <summary>
    /// Built fresh on each open and shared by both buttons and the peace-time confirm.
    /// </summary>
    private MarchSelectParam m_march_param = new MarchSelectParam();

    private MapTileBase m_map_tile_base;

	/// <summary>
	/// 页面打开
	/// </summary>
	/// <param name="map">Map.</param>
    public override IEnumerator action_open(Hashtable map)
    {
        m_march_param = new MarchSelectParam();
        // The open table must carry a MapTileBase under tile; later code works only on its
        // GetClone result.
        m_map_tile_base = (MapTileBase)map["tile"];
        m_map_tile_base = m_map_tile_base.GetClone();
		m_march_param.m_march_type = (int)MARCH_TYPE.SCOUT;
		m_march_param.m_target_coord = m_map_tile_base.m_tile_coord;
		// Computed here for the view's time label; each send path computes it again just before
		// its request.
		m_march_param.m_cost_time = MarchSelectModel.GetMarchTime(ref m_march_param, ref m_march_param.m_buff);
        m_march_param.m_target_wild_type = m_map_tile_base.m_tile_type;

        List<Resource> res = MarchSelectModel.GetResourceList();
        // Each entry is replaced by a new Resource with the same icon, id and name; id 0 gets the
        // scout cost and every other id gets 0.
        for (int i = 0; i < res.Count; i++)
        {
            Resource one_res;
            one_res = new Resource();
            one_res.m_icon_name = res[i].m_icon_name;
            one_res.m_id = res[i].m_id;
            one_res.m_name = res[i].m_name;
            if (res[i].m_id == 0)
            {
                List<int> scout_num = GameData.GetScoutList();
                // Indexed by tile level minus one, so a level 1 tile reads entry 0; the level must
                // lie between 1 and the list's count.
                one_res.m_own = scout_num[m_map_tile_base.m_tile_level - 1];
                // SetScoutPage unboxes this value as long, so the boxed m_own must be a long.
                AddParam(map, "resource_num", one_res.m_own);
            }
            else
            {
                one_res.m_own = 0;
            }
            res[i] = one_res;
        }
        m_march_param.m_resource_list = res;

        AddParam(map, "server_id", m_map_tile_base.m_server_id);
		AddParam(map, "march_param", m_march_param);
        AddParam(map, "map_tile_base", m_map_tile_base);

		RenderView(map);
		yield break;
    }

	/// <summary>
	/// 派遣点击
	/// </summary>
	/// <returns>The scout button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_scout_btn(Hashtable map)
	{
		// Checks run in a fixed order: research, new-player protection, own peace time, target
		// peace time, march limit, then scout cost. The first that fails opens its window and ends
		// the click.
		if(ResearchModel.GetLevel((int)RESEARCH_ID.SCOUT) <= 0)
		{
			DocmBaseData.ErrInfo err_info;
			
			err_info = new DocmBaseData.ErrInfo();
			if(!DocmData.TryErrInfoById(10015, ref err_info))
			{
				err_info.info = "no err_info desc data!";
			}
			
			// Non-release builds append a number to the message text.
			if(!Const.IS_RELEASE)
			{
				err_info.info = err_info.info + " " + 10015;
			}
			
			SetErrorWindow(err_info.info);
			yield break;
		}
		
		if(UserData.IsNewHandProtecting())
		{
			DocmBaseData.ErrInfo err_info;
			
			err_info = new DocmBaseData.ErrInfo();
			if(!DocmData.TryErrInfoById(20016, ref err_info))
			{
				err_info.info = "no err_info desc data!";
			}
			
			if(!Const.IS_RELEASE)
			{
				err_info.info = err_info.info + " " + 10015;
			}
			
			SetErrorWindow(err_info.info);
			yield break;
		}

		// The instant scout sets m_is_instant to true on this shared param, so it is reset to
		// false here before the peace prompt, whose confirm sends the march as it stands.
		m_march_param.m_is_instant = false;
		//保护模式
		if (MarchSelectModel.IsInPeaceTime() && m_map_tile_base.m_server_type != 17)
		{
			// Own peace time asks instead of blocking, unless the tile's server type is 17; the
			// prompt's right button sends the march through action_broke_peace_time.
			DocmBaseData.ErrInfo err_info;
			err_info = new DocmBaseData.ErrInfo();
			if (!DocmData.TryErrInfoById(20025, ref err_info))
			{
				err_info.info = "no err_info desc data!";
			}
			if (!Const.IS_RELEASE)
			{
				err_info.info = err_info.info + " " + 10015;
			}
			SetPromptInfoWindow(err_info.info, MsgHelper.Action("MarchScout","action_broke_peace_time"));
			yield break;
		}

        // A tile in peace time blocks the scout outright.
        if (MapModel.IsPeaceTime(m_map_tile_base))
        {
            DocmBaseData.ErrInfo err_info;
            err_info = new DocmBaseData.ErrInfo();
            if (!DocmData.TryErrInfoById(20007, ref err_info))
            {
                err_info.info = "no err_info desc data!";
            }
            if (!Const.IS_RELEASE)
            {
                err_info.info = err_info.info + " " + 10015;
            }
            SetErrorWindow(err_info.info);
            yield break;
        }
		
		if(MarchSelectModel.HasReachMarchSizeLimit())
		{
			DocmBaseData.ErrInfo err_info;
			
			err_info = new DocmBaseData.ErrInfo();
			if(!DocmData.TryErrInfoById(10004, ref err_info))
			{
				err_info.info = "no err_info desc data!";
			}
			
			if(!Const.IS_RELEASE)
			{
				err_info.info = err_info.info + " " + 10015;
			}
			
			SetErrorWindow(err_info.info);
			yield break;
		}

        // Only the id 0 entry is checked. If its cost is above the player's total, for example 500
        // against 300 owned, a prompt offers action_ok_add_reource; otherwise the loop ends at
        // that entry.
        for (int i = 0; i < m_march_param.m_resource_list.Count;i++ )
        {
            if (m_march_param.m_resource_list[i].m_id == 0)
            {
                if (m_march_param.m_resource_list[i].m_own > ResourceModel.GetTotalResourceById(0))
                {
                    Hashtable map1 = new Hashtable();
                    map1.Add("prompt_type", 1);
                    map1.Add("title", DocmData.GetLabel(33136));
                    map1.Add("content", DocmData.GetLabel(33137));
                    map1.Add("center_btn_lb", DocmData.GetLabel(33138));
                    map1.Add("ok_callback", MsgHelper.Action(m_cur_plugin, "action_ok_add_reource"));
                    MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), map1);
                    yield break;
                }
                break;
            }
        }

		// Recomputed at send time instead of reusing the value from action_open.
		m_march_param.m_cost_time = MarchSelectModel.GetMarchTime(ref m_march_param, ref m_march_param.m_buff);
		MdNetParam mdnp = MarchSelectModel.RequestMarch(m_march_param);
		
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		// On a failed request the window stays open for another try.
		if (NetProtocol.GetErrCode(mdnp) != 0)
		{
			yield break;
		}

        // Other map windows close first, then this window through its own close-button action.
        MdUtil.CloseOtherMapWindow();

		MsgManager.Broadcast(MsgHelper.Action("MarchScout", "action_close_btn"));
	}

    /// <summary>
    /// 跳转资源页面
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    IEnumerator action_ok_add_reource(Hashtable hash_param)
    {
        Hashtable map2 = new Hashtable();
        // resource_id is WOOD and require_dic maps id 0 to the scout cost; the resource window's
        // callback returns to action_add_resource_callback.
        map2.Add("resource_id", (int)RESOURCE_ID.WOOD);

        Dictionary<int, long> require_dic = new Dictionary<int, long>();
        for (int i = 0; i < m_march_param.m_resource_list.Count; i++)
        {
            if (m_march_param.m_resource_list[i].m_id == 0)
            {
                require_dic.Add(0, m_march_param.m_resource_list[i].m_own);
                break;
            }
        }
        map2.Add("require_dic", require_dic);
        map2.Add("resource_callback", MsgHelper.Action(m_cur_plugin, "action_add_resource_callback"));
        MsgManager.Broadcast(MsgHelper.Action("Resource", "action_open"), map2);

        yield break;
    }

    /// <summary>
    /// 资源界面回调
    /// </summary>
    /// <param name="hash_param"></param>
    /// <returns></returns>
    public IEnumerator action_add_resource_callback(Hashtable hash_param)
    {
        // Re-renders with the callback's table, which the view handles in
        // view_add_resource_callback to recolour the cost.
        RenderView(hash_param);
        yield break;
    }

	/// <summary>
	/// 派遣点击
	/// </summary>
	/// <returns>The scout instantly button.</returns>
	/// <param name="param">Parameter.</param>
	IEnumerator action_scout_instantly_btn(Hashtable map)
	{
		// The instant path checks target peace time before protection and skips the research,
		// march-limit and cost checks of the normal path.
		if(MapModel.IsPeaceTime(m_map_tile_base))
		{
			DocmBaseData.ErrInfo err_info;
			
			err_info = new DocmBaseData.ErrInfo();
			if(!DocmData.TryErrInfoById(20007, ref err_info))
			{
				err_info.info = "no err_info desc data!";
			}
			
			if(!Const.IS_RELEASE)
			{
				err_info.info = err_info.info + " " + 10015;
			}
			
			SetErrorWindow(err_info.info);
			yield break;
		}
			
		if(UserData.IsNewHandProtecting())
		{
			DocmBaseData.ErrInfo err_info;
			
			err_info = new DocmBaseData.ErrInfo();
			if(!DocmData.TryErrInfoById(20016, ref err_info))
			{
				err_info.info = "no err_info desc data!";
			}
			
			if(!Const.IS_RELEASE)
			{
				err_info.info = err_info.info + " " + 10015;
			}
			
			SetErrorWindow(err_info.info);
			yield break;
		}

		// Set before the peace check, so a confirm through action_broke_peace_time also sends an
		// instant scout.
		m_march_param.m_is_instant = true;
		//保护模式
		if (MarchSelectModel.IsInPeaceTime())
		{
			// Here own peace time uses the error window with status 1 and an OK callback, and the
			// server type 17 exception does not apply.
			DocmBaseData.ErrInfo err_info;
			err_info = new DocmBaseData.ErrInfo();
			if (!DocmData.TryErrInfoById(20025, ref err_info))
			{
				err_info.info = "no err_info desc data!";
			}
			if (!Const.IS_RELEASE)
			{
				err_info.info = err_info.info + " " + 10015;
			}
			SetErrorWindow(err_info.info, MsgHelper.Action("MarchScout","action_broke_peace_time"), string.Empty, 1);
			yield break;
		}

		m_march_param.m_cost_time = MarchSelectModel.GetMarchTime(ref m_march_param, ref m_march_param.m_buff);
		MdNetParam mdnp = MarchSelectModel.RequestMarch(m_march_param);
		
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		
		if (NetProtocol.GetErrCode(mdnp) != 0)
		{
			yield break;
		}


        MdUtil.CloseOtherMapWindow();

		MsgManager.Broadcast(MsgHelper.Action("MarchScout", "action_close_btn"));
	}

	IEnumerator action_broke_peace_time(Hashtable map)
	{
		// Sends m_march_param with the m_is_instant value set by the button that opened the
		// prompt.
		m_march_param.m_cost_time = MarchSelectModel.GetMarchTime(ref m_march_param, ref m_march_param.m_buff);
		MdNetParam mdnp = MarchSelectModel.RequestMarch(m_march_param);
		
		yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));
		
		if (NetProtocol.GetErrCode(mdnp) != 0)
		{
			yield break;
		}

        MdUtil.CloseOtherMapWindow();
		MsgManager.Broadcast(MsgHelper.Action("MarchScout", "action_close_btn"));
	}

	/// <summary>
	/// 执行普通错误提示窗口.
	/// </summary>
	/// <param name="content">错误提示窗口的内容</param>
	private void SetErrorWindow(string content, int status = 0)
	{
		Hashtable map1 = new Hashtable();
		map1.Add("status",status);
		map1.Add("content",content);
		MsgManager.Broadcast(MsgHelper.Action("Error","action_open"), map1);
	}

	/// <summary>
	/// 执行高级错误提示窗口
	/// </summary>
	/// <param name="content">错误提示窗口的内容</param>
	/// <param name="ok_callback">确认回调的接口</param>
	/// <param name="cancel_callback">取消回调的接口</param>
	/// <param name="status">Status.</param>
	private void SetErrorWindow(string content, string ok_callback, string cancel_callback="", int status = 0)
	{
		Hashtable map1 = new Hashtable();
		map1.Add("status", status);
		map1.Add("content", content);
		map1.Add("ok_callback", ok_callback);
		MsgManager.Broadcast(MsgHelper.Action("Error","action_open"), map1);
	}

	/// <summary>
	/// Prompt type 5 with labels 31 and 30 on the left and right buttons; right_callback is wired
	/// to the right button.
	/// </summary>
	private void SetPromptInfoWindow(string content, string right_callback, string cancel_callback="")
	{
		Hashtable map1 = new Hashtable();
		map1.Add("prompt_type", 5);
		map1.Add("title", DocmData.GetLabel(124));
		map1.Add("content", content);
		map1.Add("left_btn_lb", DocmData.GetLabel(31));
		map1.Add("right_btn_lb", DocmData.GetLabel(30));
		map1.Add("right_callback", right_callback);
		MsgManager.Broadcast(MsgHelper.Action("PromptInfo", "action_open"), map1);
	}

	/// <summary>
	/// 关闭侦查页面
	/// </summary>
	/// <returns>The scout button.</returns>
	/// <param name="param">Parameter.</param>
	public IEnumerator action_close_btn(Hashtable map)
	{
		// Forwards the click table to the close action, which reaches action_close below.
		MsgManager.Broadcast(MsgHelper.Action("MarchScout", "action_close"), map);
		yield break;
	}
	
	/// <summary>
	/// 页面关闭
	/// </summary>
	/// <returns>The close.</returns>
	/// <param name="map">Map.</param>
	public override IEnumerator action_close(Hashtable map)
	{
		RenderView(map);
		yield break;
	}
}
