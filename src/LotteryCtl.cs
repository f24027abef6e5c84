/*
 * Handles the lottery window's button actions. Most network handlers send one request through
 * NetProtocol.SyncRequest and stop when its error code is nonzero. Otherwise they add result
 * parameters to the map and call RenderView. action_open may first refresh data through the login
 * request and the server list, then reads the current LotteryInfo from LotteryModel. Handlers that
 * read m_lottery_info therefore rely on action_open having run. Instance fields remember whether a
 * chest was opened since the last open and which big prize is selected or expanded.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LotteryCtl : WindowBaseCtl
{
    LotteryInfo m_lottery_info;

    int lucky_stone_id;

    /// <summary>
    /// Cleared on each action_open and set after a successful chest open. While it is set,
    /// action__d_chest_item ignores clicks.
    /// </summary>
    bool m_chest_opened = false;        //宝箱是否已打开
    /// <summary>
    /// Cleared only after the request succeeds, so a failed request makes the next open retry even
    /// without the "request" key.
    /// </summary>
    bool m_need_request = false;        //是否打开时要求http详情
    /// <summary>
    /// Together with m_last_sel_idx, decides whether a click on a big prize expands or collapses
    /// it.
    /// </summary>
    bool m_is_open = false;             //大奖详情是否展开
    int m_cur_idx = -1;                 //当前点击的大奖Index
    int m_last_sel_idx = -1;            //上次点击大奖Index

    public override IEnumerator action_init(Hashtable map)
    {
        return base.action_init(map);
    }

    public override IEnumerator action_open(Hashtable map)
    {
        ClearParam(map);

        m_cur_idx = -1;
        m_last_sel_idx = -1;
        
        if (map.ContainsKey("request"))
        {
            m_need_request = true;
        }
        //从其他地方打开抽奖界面，需请求http
        if (m_need_request == true)
        {
            MdNetParam mdnp = LoginModel.RequestLoginGet("lottery", false);
            yield return StartCoroutine(NetProtocol.SyncRequest(mdnp));

            //客户端显示错误信息
            int err_code = NetProtocol.GetErrCode(mdnp);
            // Returning here skips rendering, so the window is not redrawn after a failed request.
            if (err_code != 0)
            {
                yield break;
            }
            m_need_request = false;
        }

        // The server list is fetched only while empty, and that request's error code is not
        // checked.
        List<ServerBrief> server_list = ServerModel.GetServerList();
        if (server_list.Count == 0)
        {
            MdNetParam svr_param = ServerModel.Request();
            yield return StartCoroutine(NetProtocol.SyncRequest(svr_param));
        }

        //重新从model获取最新数据
        m_lottery_info = LotteryModel.GetLotteryInfo();

        //宝箱界面
        m_chest_opened = false;

        AddParam(map, "lottery_info", m_lottery_info);
        // Any "refresh" key in the incoming map is passed on to the view as true.
        if (map.ContainsKey("refresh"))
        {
            AddParam(map, "refresh", true);
        }
        RenderView(map);

        yield return false;
    }

    public override IEnumerator action_close(Hashtable map)
    {
        RenderView(map);

        yield return false;
    }

    public IEnumerator action_close_btn(Hashtable map)
    {
        RenderView(map);

        yield return false;
    }

    public void action_back_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("Lottery", "action_open"), new Hashtable());
    }
    

    public void action_activity_goal_reward_btn(Hashtable map)
    {
        RenderView(map);
    }

    //免费抽一次
    public IEnumerator action_normal_draw_btn(Hashtable map)
    {
        // A result that leaves remainder 2 when divided by 4 skips the request and only
        // re-renders. For example, 6 re-renders directly while 5 sends the spin.
        if (m_lottery_info.m_result % 4 != 2)
        {
            
            int require = LotteryModel.GetNormalRequireCount();
            int stone_id = 252;
            MdNetParam spin_param = LotteryModel.RequestLotterySpin(1, 1, stone_id, require);
            yield return StartCoroutine(NetProtocol.SyncRequest(spin_param));

            //客户端显示错误信息
            int error_code = NetProtocol.GetErrCode(spin_param);
            if (error_code != 0)
            {
                yield break;
            }
        }//if，=2时直接重刷界面

        RenderView(map);

        yield return false;
    }

    public void action_get_stone_btn(Hashtable map)
    {
        MsgManager.Broadcast(MsgHelper.Action("LotteryStone", "action_open"), null);
        RenderView(map);
    }


    //单抽
    public IEnumerator action_activity_draw_btn(Hashtable map)
    {
        // Nothing is rendered after a failed spin.
        MdNetParam once_param = LotteryModel.RequestLotterySpin(2, 1, 252, LotteryModel.GetOnceRequireCount());
        yield return StartCoroutine(NetProtocol.SyncRequest(once_param));
        
        //客户端显示错误信息
        int error_code = NetProtocol.GetErrCode(once_param);
        if (error_code != 0)
        {
            yield break;
        }

        RenderView(map);
    }

    //十连
    public IEnumerator action_activity_crazy_draw_btn(Hashtable map)
    {
        // Uses the same call as the single draw, with 10 as the second argument and the crazy
        // require count.
        MdNetParam crazy_param = LotteryModel.RequestLotterySpin(2, 10, 252, LotteryModel.GetCrazyRequireCount());
        yield return StartCoroutine(NetProtocol.SyncRequest(crazy_param));

        //客户端显示错误信息
        int error_code = NetProtocol.GetErrCode(crazy_param);
        if (error_code != 0)
        {
            yield break;
        }

        RenderView(map);
    }

    //全站抽奖奖励或活动抽奖结算界面点击OK
    public void action_prize_detail_ok_btn(Hashtable map)
    {
        //通知预览界面，点亮新解锁的宝箱
        Hashtable table = new Hashtable();
        // Same sequence as action_prize_claim_btn: it notifies the data plugin with the current
        // lottery type, then reopens this window with refresh set.
        table.Add("type", m_lottery_info.m_type);
        MsgManager.Broadcast(MsgHelper.Action("data", "action_lottery_tips"), table);

        Hashtable table2 = new Hashtable();
        table2.Add("refresh", true);
        MsgManager.Broadcast(MsgHelper.Action("Lottery", "action_open"), table2);
    }

    //点击打开宝箱
    public IEnumerator action__d_chest_item(Hashtable map)
    {
        // Only the first successful chest open counts until action_open resets the flag.
        if (m_chest_opened == true)
        {
            yield break;
        }
        ClearParam(map);

        if (!map.ContainsKey("button"))
        {
            yield break;
        }
        Transform button_trans = (Transform)map["button"];
        // The chest index is the first parameter parsed from the button name. It is only passed to
        // the view; the request itself uses fixed arguments.
        int chest_idx = int.Parse(Util.GetParamList(button_trans.name)[0]);

        //发送开宝箱请求
        NetParam chest_param = LotteryModel.RequestLotteryOpenChest(1, 0, 252, LotteryModel.GetNormalRequireCount());
        yield return StartCoroutine(NetProtocol.SyncRequest(chest_param));

        //客户端显示错误信息
        int error_code = NetProtocol.GetErrCode(chest_param);
        if (error_code != 0)
        {
            yield break;
        }

        m_chest_opened = true;

        AddParam(map, "chest_idx", chest_idx);
        RenderView(map);

        yield return false;
    }

    public IEnumerator action_open_all_btn(Hashtable map)
    {
        // Gems are checked on the client first; when short, the Iap window opens and no request is
        // sent.
        if (LotteryModel.GetOpenallChestCost() > UserData.GetGems())
        {
            MsgManager.Broadcast(MsgHelper.Action("Iap", "action_open"), null);
            yield break;
        }

        NetParam openall_param = LotteryModel.RequestLotteryOpenChest(3, LotteryModel.GetOpenallChestCost(), 252, LotteryModel.GetNormalRequireCount());
        yield return StartCoroutine(NetProtocol.SyncRequest(openall_param));

        //客户端显示错误信息
        int error_code = NetProtocol.GetErrCode(openall_param);
        if (error_code != 0)
        {
            yield break;
        }

        m_chest_opened = true;

        RenderView(map);

        yield return false;
    }

    //点击全站抽奖领奖
    public void action_prize_claim_btn(Hashtable map)
    {
        //通知预览界面，点亮新解锁的宝箱
        Hashtable table = new Hashtable();
        table.Add("type", m_lottery_info.m_type);
        MsgManager.Broadcast(MsgHelper.Action("data", "action_lottery_tips"), table);

        Hashtable table2 = new Hashtable();
        table2.Add("refresh", true);
        MsgManager.Broadcast(MsgHelper.Action("Lottery", "action_open"), table2);
    }


    //点击领取活动幸运值物品
    public IEnumerator action_lucky_point_claim_btn(Hashtable map)
    {
        if (!map.ContainsKey("button"))
        {
            yield break;
        }
        ClearParam(map);
        Transform button_trans = (Transform)map["button"];
        // The goal index comes from the button's grandparent name, so the button must sit two
        // levels under its goal item.
        Transform goal_trans = button_trans.parent.parent;
        int goal_idx = int.Parse(Util.GetParamList(goal_trans.name)[0]);

        MdNetParam claim_param = LotteryModel.RequestLotteryEventClaim(goal_idx);
        yield return StartCoroutine(NetProtocol.SyncRequest(claim_param));

        //客户端显示错误信息
        int error_code = NetProtocol.GetErrCode(claim_param);
        // Only on SUCCESS is the goal item passed on for rendering; any other code leaves the view
        // unchanged.
        if (error_code == (int)ERR_CODE.SUCCESS)
        {
            AddParam(map, "goal_item_trans", goal_trans);
            RenderView(map);
        }

        yield return false;
    }

    //全站抽奖点击帮助按钮
    public void action_normal_help_btn(Hashtable map)
    {
        Hashtable table = new Hashtable();
        table.Add("src_type", 22);
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), table);
    }

    //活动界面点击帮助按钮
    public void action_activity_help_btn(Hashtable map)
    {
        Hashtable table = new Hashtable();
        // Type 2 opens help source 23; any other type opens 22.
        if (m_lottery_info.m_type == 2)
        {
            table.Add("src_type", 23);
        }
        else
        {
            table.Add("src_type", 22);
        }
        MsgManager.Broadcast(MsgHelper.Action("HelpInfo", "action_open"), table);
    }

    //点击选择大奖
    public IEnumerator action__d_best_prize_item(Hashtable map)
    {
        //原有已选中大奖的Index
        if (map.ContainsKey("cur_idx"))
        {
            // A "cur_idx" key comes from action_arrow_bg. Without it, a map lacking "button"
            // throws.
            m_cur_idx = (int)map["cur_idx"];
        }
        else
        {
            Transform button_trans = (Transform)map["button"];
            m_cur_idx = int.Parse(Util.GetParamList(button_trans.name)[0]);           
        }

        List<LotteryNormalBigItem>  big_list = LotteryModel.GetBigItemList();
        // An out-of-range index is only logged, and the big_list lookup just after still throws.
        if (big_list.Count < (m_cur_idx + 1))
        {
            Debug.LogError("error,big_list.Count < m_cur_idx,big_list.Count = " + big_list.Count + ",m_cur_idx = " + m_cur_idx);
        }
        
        AddParam(map, "item_index", m_cur_idx);
        AddParam(map, "big_item", big_list[m_cur_idx]);

        //点击已经点击的Index
        if (m_cur_idx == m_last_sel_idx && !m_is_open)
        {
            // Clicking the same item toggles it open or closed. A new item always opens and
            // becomes the remembered one. Starting with last -1, clicks on 2, 2 and 2 give open,
            // close, open.
            AddParam(map, "to_open", true);
            m_is_open = true;
        }
        else if (m_cur_idx == m_last_sel_idx && m_is_open)
        {
            AddParam(map, "to_open", false);
            m_is_open = false;
        }
        else
        {
            //点击了新的Index
            AddParam(map, "to_open", true);
            m_last_sel_idx = m_cur_idx;
            
            m_is_open = true;
        }
        RenderView(map);

        yield break;
    }

    //点击箭头
    public IEnumerator action_arrow_bg(Hashtable map)
    {
        // Re-sends the current index through the best-prize action of m_cur_plugin, which toggles
        // that same item.
        Hashtable hash_table = new Hashtable();
        hash_table.Add("cur_idx", m_cur_idx);
        MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action__d_best_prize_item"), hash_table);

        yield break;
    }
}
