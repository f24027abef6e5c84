/*
 * Fills the report window's pages from Hashtable messages: a single tax report, a single detailed
 * report chosen by its display type, and three scrollable lists for resource, transport and peace
 * time reports. The page methods switch m_page_tab to their page and read status and paging data
 * from the map. They store report data in shared fields such as m_report_detail,
 * m_detail_report_list and m_new_report_num, and then ask a list or scroll view to rebuild. List
 * pages build a layout name list of one header, one row per report and an optional drag_item. The
 * Set*Value methods later fill each entry by its layout index and name. The static AddMore*
 * methods broadcast Report actions to ask for more rows, and the Report*Status methods change the
 * pull-to-refresh hint text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class ReportView : WindowBaseView
{
	/// <summary>
	/// view_tollage_page.
	/// </summary>
	public void view_tollage_page(Hashtable map)
	{
		//1:转换到第一个页面 

		//初始化背景
		m_page_tab.SetTab(m_ui_container["tollage_page"].transform);
		// SetTab is first called on page_status. The branch below then calls it on gem_title_root
		// when the map has a chat key, and on page_status again otherwise.
		m_ui_container["tollage_page"]["page_status"].SetTab();
		
		if(map.ContainsKey("chat")) 
		{
			m_ui_container["tollage_page"]["gem_title_root"].SetTab();
		}
		else
		{
			m_ui_container["tollage_page"]["page_status"].SetTab();
		}

		#region 对状态的初始化
//2:从信息中显示对应的东西(1) 改变进行的状态 并且渲染本帖子的数据
		
		//1:挂菜单 2:看其他人的邮件 
		if(map.Contains("status"))
		{
			// status is a field, so when the map has no status key the value from the previous
			// page call stays in force. A status of 0 shows the delete/share footer and the paging
			// buttons; any other value hides that footer.
			status = (int)map["status"];
		}

		// idx is this report's position in cache_report_list. Both keys are read with direct
		// casts, so the map must contain them even when status is not 0.
		int idx = (int)map["idx"];
		List<ReportBrief> cache_report_list = ( List<ReportBrief>)map["cache_report_list"];
		string LayoutName = "tollage_page";

		if(status == 0)
		{
			m_ui_container[LayoutName]["footer"]["report_delete_share_tab"].active = true;
			// With idx 0 the previous button is hidden. With a cache_report_list of 5 items, idx 4
			// hides the next button and idx 2 shows both.
			if(!IsLastPageBtnShouldShow(idx , cache_report_list))
			{
				SetLastPageBtn(LayoutName , false);
			}
			else
			{
				SetLastPageBtn(LayoutName , true);
			}
			
			if(!IsNextPageBtnShouldShow(idx , cache_report_list))
			{
				SetNextPageBtn(LayoutName , false);
			}
			else
			{
				SetNextPageBtn(LayoutName , true);
			}
		}
		else
		{
			//不显示帖子本身
			m_ui_container[LayoutName]["footer"]["report_delete_share_tab"].active = false;
		}
		#endregion

		// The detail is kept in m_report_detail, and its m_param is cast to ReportParamTax. A
		// detail carrying any other parameter type makes the explicit cast throw here.
		m_report_detail = (ReportDetail)map["ReportDetail"];

		ReportParamTax param_tax = (ReportParamTax)m_report_detail.m_param;

		#region 基础的渲染
		m_ui_container[LayoutName]["mail_page_title"].text = DocmData.GetLabel(38347);	//收税
		m_ui_container[LayoutName]["detail_report_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST,24);

		//转账
		m_ui_container[LayoutName]["collect_tax_desc"].text = DocmData.GetEscLabel(38350, Util.LongValueToString(param_tax.m_resource_list[0], 1));

		//番号
		m_ui_container[LayoutName]["tltle_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(m_report_detail.m_id));
		//时间 
		m_ui_container[LayoutName]["time_desc"].text = Util.GetMonthDayTime(m_report_detail.m_time);

		//玩家头像
		m_ui_container[LayoutName]["king_info_root"]["king_avatar_icon"].icon = DataUtil.GetIconName(ICON_TYPE.PLAYER, param_tax.m_king_avatar);
		m_ui_container[LayoutName]["king_info_root"]["king_name_desc"].text = DataUtil.GetFullUserName(param_tax.m_king_name, param_tax.m_ksid, param_tax.m_king_alnick);

		// At VIP level 0 the VIP icon is hidden and the name label moves 40 units left of the
		// stored tollage_king_name_label position. Otherwise the name is put back at that stored
		// position, so a reused page does not keep the shifted position from an earlier report.
		if(param_tax.m_king_vip_level == 0)
		{
			m_ui_container[LayoutName]["king_info_root"]["king_vip_icon"].active = false;
			m_ui_container[LayoutName]["king_info_root"]["king_name_desc"].transform.localPosition = new Vector3(tollage_king_name_label.x - 40, tollage_king_name_label.y, tollage_king_name_label.z);
		}
		else
		{
			m_ui_container[LayoutName]["king_info_root"]["king_name_desc"].transform.localPosition = tollage_king_name_label;
			UiUtil.SetVipLevelIcon(m_ui_container[LayoutName]["king_info_root"]["king_vip_icon"].transform, param_tax.m_king_vip_level);
		}

		//server world name
		string server_world_name = string.Empty;
		// WorldData is created first because TryGetWorldById takes it by ref. If the lookup fails,
		// server_world_name stays empty and label 38352 is formatted with an empty name.
		DocmBaseData.World WorldData;
		WorldData = new DocmBaseData.World();
		if(DocmData.TryGetWorldById(param_tax.m_throne_sid, ref WorldData))
		{
			server_world_name = WorldData.svr_name;
		}

		//皇座信息
		m_ui_container[LayoutName]["king_info_root"]["king_desc"].text = DocmData.GetEscLabel(38352, server_world_name);

		//玩家的位置
		Coord pos = Util.IntToCoord(param_tax.m_king_pos);
		// GetEscLabel parameters are passed as one '&'-joined string, here sid, x and y. For
		// example, sid 12 at x 300, y 450 gives "12&300&450".
		string t = param_tax.m_sid + "&" + pos.m_x + "&" + pos.m_y;
		m_ui_container[LayoutName]["king_info_root"]["king_pos_desc"].text = DocmData.GetEscLabel(86, t);

		//道具图标
		m_ui_container[LayoutName]["gold_sp"].icon = DataUtil.GetIconName(ICON_TYPE.RESOURCE_MIN_ICON,0);

		//收税的金币
		m_ui_container[LayoutName]["gold_lb"].text = "-" + Util.LongValueToString(param_tax.m_resource_list[0], 1);
		#endregion
		//伸缩
		m_tollage_scroll_view.UpdateView(true,false,true);

	}

	/// <summary>
	/// Returns true unless idx is 0. The list argument is not read, so the first report never
	/// offers a previous button.
	/// </summary>
	bool IsLastPageBtnShouldShow(int idx , List<ReportBrief> cache_report_list)
	{
		if(idx == 0)
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Returns true unless idx is the last position of cache_report_list. For an empty list Count -
	/// 1 is -1, so every idx of 0 or more shows the button.
	/// </summary>
	bool IsNextPageBtnShouldShow(int idx , List<ReportBrief> cache_report_list)
	{
		if(idx == cache_report_list.Count - 1)
		{
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Coroutine that renders one detailed report on report_page. All work runs before the single
	/// yield break, so the whole page is built on the first MoveNext.
	/// </summary>
	public IEnumerator view_report_page(Hashtable map)
	{

		//1:设置page左边的信息
		m_page_tab.SetTab(m_ui_container["report_page"].transform);
		
		#region 对状态的初始化
		//1:挂菜单 2:看其他人的邮件 
		if(map.ContainsKey("status"))
		{
			status = (int)map["status"];
		}
		
		// These inline checks match IsLastPageBtnShouldShow and IsNextPageBtnShouldShow. idx and
		// cache_report_list are read only when status is 0, so other status values do not need
		// them in the map.
		if(status == 0)
		{
			//页面上方右方的装饰
			m_report_top_tab_status.SetTab(m_ui_container["report_page"]["page_status"].transform);

			int idx = (int)map["idx"];
			List<ReportBrief> cache_report_list = ( List<ReportBrief>)map["cache_report_list"];
			string LayoutName = "report_page";
			
			if(idx == 0)
			{
				SetLastPageBtn(LayoutName , false);
			}
			else
			{
				SetLastPageBtn(LayoutName , true);
			}
			
			if(idx == cache_report_list.Count - 1)
			{
				SetNextPageBtn(LayoutName , false);
			}
			else
			{
				SetNextPageBtn(LayoutName , true);
			}
		}
		else
		{
			m_report_top_tab_status.SetTab(m_ui_container["report_page"]["gem_title_root"].transform);
		}
		#endregion

		//2：获取当前展示的友件的所有param数量和内容
		//进行相应的展示
		
		//回收item
		m_item_pool.ReturnItems();
		
		//清空需要转换的类型列表
		m_need_trans_list.Clear();

		//清空所有的具体param
		m_report_param_aggression  = new ReportParamAggression();
		// The item pool and m_need_trans_list are emptied, and every parameter holder is replaced
		// with a fresh instance before SetReportParam runs. This keeps values from the previously
		// shown report out of this one. The tribe battle holder reuses the ReportParamAggression
		// type.
		m_report_param_dispatch    = new ReportParamDispatch();
		m_report_param_scout       = new ReportParamScout();
		m_report_param_hero_attack = new ReportParamDragonAttack();
		m_report_param_tribe_battle = new ReportParamAggression();
		m_report_param_hero_dispose = new ReportParamDragonDispose();
		m_report_param_throne_state = new ReportParamThroneState();

		// ReportDetail is optional here. Without it, the m_report_detail stored by the previous
		// call is rendered again.
		if(map.ContainsKey("ReportDetail"))
		{
			m_report_detail = (ReportDetail)map["ReportDetail"];
		}

		// m_is_active is true only for category 1. It decides below whether a scout report uses
		// SetScoutedDetail or SetScoutOtherDetail.
		if(m_report_detail.m_category == 1)
		{
			m_is_active = true;
		}
		else
		{
			m_is_active = false;
		}

		//设置具体parmas
		SetReportParam();

		//设置邮件内容
		if(ReportModel.IsInvalidReport(m_report_detail.m_result))
		{
			//无效的报告
			SetReportInvaildDetail();
		}
		else
		{
			//被攻击的
			if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.ATTACK 
			   || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.RALLY_WAR
			   || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.THRONE_ATTACK
			   || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.THRONE_RALLY_WAR)
			{
				// Attack, rally war and their throne variants share one renderer. The order of the
				// display type checks matters only where a type appears in a single branch, and
				// each type here does.
				SetAttackSuccessDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.IDOL_ATTACK
			        || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DARK_FORCE_ATTACK
			        || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DARK_FORCE_RALLY)
			{
				SetAttackIdolSuccessDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.BATTLE)
			{
				SetAttackBattleDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.TRIBE)
			{
				SetAttackTribleDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.SCOUT_CITY 
			        || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.SCOUT_WILD 
			        || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.SCOUT_BATTLE_TRIBE
			        || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.SCOUT_THRONE
			        || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.THRONE_SCOUT
			        || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.IDOL_SCOUT)
			{
				if(!m_is_active)	//如果别人对我侦查 
				{
					SetScoutedDetail();
				}
				else	//如果是我对别家侦察
				{
					SetScoutOtherDetail();
				}
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.REINFORCE)
			{
				SetReinforceDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.THRONE_REINFORCE)
			{
				SetThroneReinforceDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.TRANSPORT)
			{
				SetTransportDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.OCCUPY)
			{
				SetOccupyDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.MONSTER_NEST_COLLECT)
			{
				SetHeroCollectDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_FIGHT)
			{
				SetHeroAttackDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.RALLY_REINFORCE)
			{
				SetRallyReinforceDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_ASSIGN)
			{
				SetHeroAssignDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.THRONE_DISPATCH)
			{
				SetThroneDispatch();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_RELEASE
			        || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_KILLED
			        || m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.DRAGON_SUICIDE)
			{
				SetHeroDisposeDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.CAMP)
			{
				SetCampReportDetail();
			}
			else if(m_report_detail.m_display_type == REPORT_DISPLAY_TYPE.THRONE_STATE_REPORT)
			{
				SetThroneStateDetail();
			}
		}

		//最后转为合并方向和不需要转换方向
		SetNeedTransUpDown();

		//计算整体的skrollView
		m_report_page_camera_view.UpdateView(true,false,true);
		// A valid report whose display type matches no branch gets no body sections. It still goes
		// through SetNeedTransUpDown and the scroll view refresh, which then see only the cleared
		// pool.
		yield break;
	}

	/// <summary>
	/// Throne state reports show only the title and the title details, with invalid_report_tab as
	/// the footer.
	/// </summary>
	void SetThroneStateDetail()
	{
		m_ui_container["report_title_name"].text = m_report_detail.m_title;
		
		//设置文章的Title细节
		SetTitleContent();
		
		m_report_footer_tab.SetTab(m_ui_container["invalid_report_tab"].transform);
	}

	/// <summary>
	/// The knight and army sections are added only when m_result is 0, so any other result shows
	/// the title alone. The footer is invalid_report_tab in both cases.
	/// </summary>
	void SetCampReportDetail()
	{
		m_ui_container["report_title_name"].text = m_report_detail.m_title;
		
		//设置文章的Title细节
		SetTitleContent();
		
		//设置具体文章的参数
		if(m_report_detail.m_result == 0)
		{
			//招募龙的kiht资料
			SetCampReinforceKnightInfoItem();

			//部队派遣资料
			SetCampArmyInfoItemContent();
		}
		
		m_report_footer_tab.SetTab(m_ui_container["invalid_report_tab"].transform);
	}

	/// <summary>
	/// Runs the same section sequence as SetHeroAssignDetail, but the footer is invalid_report_tab
	/// whatever m_result is.
	/// </summary>
	void SetThroneDispatch()
	{
		//设置文章的Title细节
		SetTitleContent();

		//英雄派遣
		SetHeroAssignStatus();
		
		//派遣一个武将
		SetReinforceKnightInfoItem();
		
		//部队派遣资料
		SetArmyInfoItemContent();

		//页面底部的信息
		m_report_footer_tab.SetTab(m_ui_container["invalid_report_tab"].transform);
	}

	//英雄派遣
	void SetHeroAssignDetail()
	{
		//设置文章的Title细节
		SetTitleContent();

		//英雄派遣的信息
		SetHeroAssignStatus();
		
		//派遣一个武将
		SetReinforceKnightInfoItem();
		
		//部队派遣资料
		SetArmyInfoItemContent();

		//页面底部的信息
		if(m_report_detail.m_result == 12)
		{
			//出错
			m_report_footer_tab.SetTab(m_ui_container["invalid_report_tab"].transform);
		}
		else
		{
			// Result 12 gets invalid_report_tab; every other result gets other_report_tab.
			m_report_footer_tab.SetTab(m_ui_container["other_report_tab"].transform);
		}
	}
	
	//设置英雄派遣的信息
	void SetHeroAssignStatus()
	{
		//设置内容
		Transform tempTrans = null;
		// The hero_info_item row comes from m_item_pool, which view_report_page emptied with
		// ReturnItems. It is added to m_need_trans_list so SetNeedTransUpDown includes it when it
		// runs at the end of view_report_page.
		tempTrans = m_item_pool.AddItem("hero_info_item");	//图标和描述
		//trans
		m_need_trans_list.Add(tempTrans);

		NGUITools.SetActive(tempTrans.gameObject , true);

		m_ui_container[tempTrans]["army_list_troops_title_lb"].text = DocmData.GetLabel(38371);
		
		//判定是否派遣英雄
		if(m_report_param_dispatch.m_dragon.m_has_dragon)
		{
			//龙
			m_ui_container[tempTrans]["item_icon"].icon = m_report_param_dispatch.m_dragon.m_icon_name;

			//名字 
			m_ui_container[tempTrans]["item_num_desc"].text = m_report_param_dispatch.m_dragon.m_name;

			//等级
			m_ui_container[tempTrans]["dragon_lv_desc"].text = DocmData.GetEscLabel(28139, m_report_param_dispatch.m_dragon.m_level.ToString());

			// no_hero_desc and hero_item are toggled in opposite directions in both branches, so a
			// reused pooled row never shows both at once.
			m_ui_container[tempTrans]["no_hero_desc"].active = false;
			m_ui_container[tempTrans]["hero_item"].active   = true;
		}
		else
		{
			//没有龙
			m_ui_container[tempTrans]["no_hero_desc"].text = DocmData.GetLabel(38301);
			m_ui_container[tempTrans]["no_hero_desc"].active = true;

			m_ui_container[tempTrans]["hero_item"].active   = false;
		}

		//调整布局
		CalChildTransPos(tempTrans);
	}

	/// <summary>
	/// status 1 gives alliance_report_tab. Every other status, including 0, gives report_hero_tab.
	/// </summary>
	void SetHeroDisposeDetail()
	{
		//设置文章的Title细节
		SetTitleContent();

		//人文章的状态
		if(status == 1)
		{
			//这是显示别人的邮件
			m_report_footer_tab.SetTab(m_ui_container["alliance_report_tab"].transform);
		}
		else
		{
			m_report_footer_tab.SetTab(m_ui_container["report_hero_tab"].transform);
		}

	}

	/// <summary>
	/// Coroutine for the resource list page. Every report returned by GetOccupyReportList is marked
	/// read, with 4 as the first argument, before the rows are built. All work finishes before the
	/// yield break.
	/// </summary>
	public IEnumerator view_resource_page(Hashtable map)
	{
		
		m_resource_report_list = new List<ResourceReport>();
		//1:转换到第二个页面 
		m_page_tab.SetTab(m_ui_container["resource_page"].transform);

		m_ui_container["resource_page"]["page_status"].SetTab();
		
		//2：获取当前列表上的所有报告 刷新过后的结果
		//进行刷新
		m_detail_report_list = (DetailReportList)map["m_detail_report_list"];
		
		// new_report is a count. Rows whose index is below it get the new marker in
		// SetResourceValue, which reads this field later.
		m_new_report_num = (int)map["new_report"];

		int idx = (int)map["idx"];
		List<ReportBrief> cache_report_list = ( List<ReportBrief>)map["cache_report_list"];
		string LayoutName = "resource_page";
		
		if(!IsLastPageBtnShouldShow(idx , cache_report_list))
		{
			SetLastPageBtn(LayoutName , false);
		}
		else
		{
			SetLastPageBtn(LayoutName , true);
		}
		
		if(!IsNextPageBtnShouldShow(idx , cache_report_list))
		{
			SetNextPageBtn(LayoutName , false);
		}
		else
		{
			SetNextPageBtn(LayoutName , true);
		}
				
		// The row layout below is sized by the Count of m_resource_report_list, not by
		// m_detail_report_list's own list.
		m_resource_report_list = ReportModel.GetOccupyReportList(m_detail_report_list);
		
		List<long> report_id_list = new List<long>();
		
		//获取到所有的report_id
		for (int i = 0; i < m_resource_report_list.Count; i++)
		{
			report_id_list.Add(m_resource_report_list[i].m_id);
		}
		
		//设置已读
		ReportModel.DetailReportListRead(4, report_id_list , true);

		//通用属性

		m_ui_container["resource_page"]["mail_page_title"].text = DocmData.GetLabel(38144);
		m_ui_container["resource_page"]["drag_item"]["drag_desc"].text = DocmData.GetLabel(38206);

		//生成layout名字
		List<string> layout_name_list = new List<string>();
		
		// Layout order matters: entry 0 is the header image, entries 1 to N are reports, and
		// drag_item is added only while fewer reports are loaded than m_sum. With 3 of 10 reports
		// loaded, the list is the header, 3 rows and drag_item, 5 entries in all.
		layout_name_list.Add("detail_report_bg_icon");		
		
		for(int i =0 ; i < m_resource_report_list.Count ; i++)
		{
			layout_name_list.Add("report_list_item");
		}
		
		if(m_resource_report_list.Count < m_detail_report_list.m_sum)
		{
			layout_name_list.Add("drag_item");
		}
		
		//计算ScrollPanel的skin			
		m_resource_report_item.SetItemListByMaxIdx(layout_name_list , true , false , null , true , false);
		yield break;
	}

	/// <summary>
	/// Fills one entry of the resource list. idx is its position in the layout list from
	/// view_resource_page, so after the decrement 0 is the first report and the header becomes -1.
	/// That is why the header and drag rows are matched by name and return before any list lookup.
	/// </summary>
	private void SetResourceValue(Transform trans, int idx)
	{
		idx--;
		
		if(trans.name.Equals("detail_report_bg_icon"))
		{
			//设置相应的背景图片的样式
			m_ui_container[trans]["detail_report_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 6);
			return ;
		}
		else if(trans.name.Equals("drag_item"))
		{
			//是否是最后一项
			//报告首先是按照时间降序排列的  所以如果数量等于最大数的话就不显示下拉刷新了
			if(m_resource_report_list.Count == m_detail_report_list.m_sum)
			{
				m_ui_container["resource_page"]["drag_item"].active = false;
			}
			return ;
		}
		
		//替换layout的名字	
		ResourceReport resourceData = m_resource_report_list[idx];
		trans.name = Util.AddParam(idx) + Util.AddParam(resourceData.m_id) + trans.name;

		//是否是新的邮件
		if(idx < m_new_report_num)
		{
			// New markers follow list order. With m_new_report_num 2, rows 0 and 1 are flagged and
			// rows from 2 on are not.
			m_ui_container[trans]["report_new_root"].active = true;
		}
		else
		{
			m_ui_container[trans]["report_new_root"].active = false;
		}
		
		//标题的内容
		m_ui_container[trans]["tltle_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(resourceData.m_id));
		//发送 时间
		m_ui_container[trans]["time_desc"].text = Util.GetMonthDayTime(resourceData.m_time);

		//发送相关的文案
		string msg = resourceData.m_source_wild_level.ToString() + "&" + resourceData.m_source_wild_name;
		m_ui_container[trans]["target_desc"].text = DocmData.GetEscLabel(43, msg);

		// For wild type 27 the escaped level-and-name text is replaced by the bare source name.
		if(resourceData.m_target_wild_type == 27)
		{
			m_ui_container[trans]["target_desc"].text = resourceData.m_source_wild_name;
		}

		m_ui_container[trans]["target_pos"].text = DocmData.GetEscLabel(86 , resourceData.m_target_server_id + "&" + resourceData.m_target_coord.m_x + "&" + resourceData.m_target_coord.m_y);
		
		// Result 0 shows the valid block. For wild type 106 that block shows a gem count, and
		// otherwise it shows the resource list when one is present. A null m_resource_list on
		// another wild type leaves the valid block shown with neither tab selected.
		if(resourceData.m_result == 0)
		{
			m_ui_container[trans]["valid_status_root"].active = true;


			if (resourceData.m_target_wild_type == 106) {
				//资源列表
				m_ui_container[trans]["valid_status_root"]["gems_info_item"].SetTab();
				
				//道具图标
				m_ui_container[trans]["gems_sp"].icon = DataUtil.GetIconName(ICON_TYPE.ICON_SMALL_TEXTURE,43);

				// A zero gem count shows "-". Any other count goes through LongValueToString with
				// 1 as its second argument.
				m_ui_container[trans]["gems_lb"].text = resourceData.m_gems_num == 0 ?
						"-" : Util.LongValueToString (resourceData.m_gems_num, 1);
			} else if (resourceData.m_resource_list != null) {
				//资源列表
				m_ui_container[trans]["valid_status_root"]["resource_info_item"].SetTab();
				
				SetResourceList(trans, resourceData.m_resource_list);
			}
			
			m_ui_container[trans]["invalid_status_root"].active = false;
		}
		else
		{
			// Any non-zero result hides the valid block and shows m_result_desc in content_lb
			// instead.
			m_ui_container[trans]["valid_status_root"].active = false;
			m_ui_container[trans]["invalid_status_root"].active = true;
			
			//内容
			m_ui_container[trans]["content_lb"].text = resourceData.m_result_desc;
		}
		
		//判定是否有道具
		if(resourceData.m_has_reward)
		{
			//本身的背景展示
			m_ui_container[trans]["reward_info_root"].active = true;

			//找到需要的label  并赋值
			//给有几件道具 
			
			//1:动态创建几个战斗label
			float item_height = 94;
			// A new ObjInstantian lays out one child per reward under reward_item_list, with an
			// item height of 94. Base rewards come first, then extra rewards, so 2 rewards and 1
			// extra fill three children in that order.
			ObjInstantian instantian = new ObjInstantian();
			List<Transform> list = new List<Transform>();
			
			//item连接
			instantian.Init(m_ui_container[trans]["reward_item_list"].transform , item_height , 1 , 1 , false);
			
			List<Reward> total_list = new List<Reward>();
			
			total_list.AddRange(resourceData.m_reward_list);
			total_list.AddRange(resourceData.m_extra_reward_list);
			
			//生成list的条目
			instantian.Instantiate(total_list.Count , ref list , true);
			
			for(int i = 0 ; i < total_list.Count ; i++)
			{
				// Each instantiated child is wrapped in a UITransform so its named widgets can be
				// looked up.
				UITransform other_ui = new UITransform(list[i]);

				//添加图片
				RewardUtil.SetReward(other_ui["reward_item_icon"].transform , total_list[i] , true ,false , true);

				//数量 和 名称
				other_ui["reward_name_desc"].text = total_list[i].m_name;
				other_ui["reward_num_desc"].text = DocmData.GetEscLabel(48 , total_list[i].m_num.ToString());
			}
			
			
			//设置整个content的布局
			//上下间隔

			Transform up_trans = m_ui_container[trans]["result_status_root"].transform;
			// The reward background is sized to its item list. Then SetWidgetUpDown is applied to
			// result_status_root and reward_info_root with a gap of 5, after the reward list has
			// its final height.
			Transform down_trans = m_ui_container[trans]["reward_info_root"].transform;
			UiUtil.SetBackgroundHeight(m_ui_container[trans]["reward_info_root"]["reward_item_list"].transform , 
			                           m_ui_container[trans]["reward_info_root"]["bg"].transform , 0 ,
			                           0.00f , true , 0 , int.MaxValue);
			UiUtil.SetWidgetUpDown(up_trans , down_trans , 5 , true);
		}
		else
		{
			m_ui_container[trans]["reward_info_root"].active = false;
		}

		// After the optional reward block, the row background is sized from info_root with
		// arguments 40 and 5. It is then moved to (1, 3, 0), and the outer widget is aligned last,
		// after the background's size and position are set.
		Transform top_widget = m_ui_container[trans]["info_root"].transform;
		Transform boot_widget = m_ui_container[trans]["bg"].transform;
		
		UiUtil.SetBackgroundHeight(top_widget , boot_widget , 40 , 5f, true);
		
		//加点偏移
		boot_widget.localPosition = new Vector3(1 , 3, 0);
		UiUtil.SetWidgetUpDown(m_ui_container[trans]["bg"].transform , m_ui_container[trans]["widget"].transform , 0 , true);
	}

	/// <summary>
	/// Broadcasts the Report action_add_more_report message with an empty Hashtable.
	/// view_add_more_report handles refresh results for this same resource page.
	/// </summary>
	static public void AddMoreReport()
	{
		MsgManager.Broadcast(MsgHelper.Action("Report" , "action_add_more_report"), new Hashtable());
	}

	/// <summary>
	/// Sets the hint of the first active drag_item row in the resource list to label 38206, the
	/// text view_resource_page starts with. Inactive rows are skipped, and the loop stops after the
	/// first match.
	/// </summary>
	public void ReportDragStatus()
	{
		List<Transform> list = m_resource_report_item.GetTransfromList();
		
		for(int i =0 ; i < list.Count ; i++)
		{
			Transform temp = list[i];
			
			if(temp.name.Contains("drag_item") && temp.gameObject.activeSelf)
			{
				m_ui_container[temp]["drag_desc"].text = DocmData.GetLabel(38206);
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Same search as ReportDragStatus, but it sets label 38173 on the first active drag_item row.
	/// </summary>
	public void ReportReleaseStatus()
	{
		List<Transform> list = m_resource_report_item.GetTransfromList();
		
		for(int i =0 ; i < list.Count ; i++)
		{
			Transform temp = list[i];
			
			if(temp.name.Contains("drag_item") && temp.gameObject.activeSelf)
			{
				m_ui_container[temp]["drag_desc"].text = DocmData.GetLabel(38173);
				
				break;
			}
		}
		
	}

	/// <summary>
	/// Handles a load-more result, and refresh_flag must be present as a bool. When it is false
	/// nothing changes, not even the hint text.
	/// </summary>
	void view_add_more_report(Hashtable hash_param)
	{
		bool refresh_flag = (bool)hash_param["refresh_flag"];

		//规定时间内操作过refresh  菜需要
		if(refresh_flag)	
		{
			//下拉完成  请求成功
			m_ui_container["resource_page"]["drag_item"]["drag_desc"].text = DocmData.GetLabel(38166);
			
			// Both shared lists are replaced, and the layout is rebuilt with the same header, rows
			// and optional drag_item rule. Here SetItemListByMaxIdx gets false as its second
			// argument, where the first display passes true.
			m_detail_report_list = (DetailReportList)hash_param["detail_report_list"];
			
			m_resource_report_list = ReportModel.GetOccupyReportList(m_detail_report_list);
			
			//重新生成item layout
			List<string> layout_name_list = new List<string>();
			
			layout_name_list.Add("detail_report_bg_icon");
			
			for(int i =0 ; i < m_resource_report_list.Count ; i++)
			{
				layout_name_list.Add("report_list_item");
			}
			
			if(m_resource_report_list.Count < m_detail_report_list.m_sum)
			{
				layout_name_list.Add("drag_item");
			}
			
			//计算ScrollPanel的skin
			m_resource_report_item.SetItemListByMaxIdx(layout_name_list , false , false , null,true , false);
		}
	}

	/// <summary>
	/// Renders the transport report list. Unlike the resource page, rows come straight from
	/// m_detail_report_list.m_report_detail_list, and reads are marked with 2 as the first
	/// argument.
	/// </summary>
	void view_transport_page(Hashtable hash_param)
	{
		m_page_tab.SetTab(m_ui_container["transport_page"].transform);

		//2：获取当前列表上的所有报告 刷新过后的结果
		//进行刷新
		m_detail_report_list = (DetailReportList)hash_param["m_detail_report_list"];
		
		// The list and the new report count are shared fields that SetTransportValue reads later,
		// when the list view asks for each row.
		m_new_report_num = (int)hash_param["new_report"];

		if(hash_param.ContainsKey("status"))
		{
			status = (int)hash_param["status"];
		}

		string LayoutName = "transport_page";

		m_ui_container[LayoutName]["page_status"].SetTab();

		//获取下一页
		//获取下一条
		List<string> layout_name_list = new List<string>();

		int idx = (int)hash_param["idx"];
		List<ReportBrief> cache_report_list = ( List<ReportBrief>)hash_param["cache_report_list"];

		
		if(!IsLastPageBtnShouldShow(idx , cache_report_list))
		{
			SetLastPageBtn(LayoutName , false);
		}
		else
		{
			SetLastPageBtn(LayoutName , true);
		}
		
		if(!IsNextPageBtnShouldShow(idx , cache_report_list))
		{
			SetNextPageBtn(LayoutName , false);
		}
		else
		{
			SetNextPageBtn(LayoutName , true);
		}

		List<long> report_id_list = new List<long>();
		
		//获取到所有的report_id
		for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; i++)
		{
			report_id_list.Add(m_detail_report_list.m_report_detail_list[i].m_id);
		}
		
		//设置已读
		ReportModel.DetailReportListRead(2, report_id_list , true);

		//生成layout名字

		layout_name_list.Add("detail_report_bg_icon");

		for(int i =0 ; i < m_detail_report_list.m_report_detail_list.Count ; i++)
		{
			layout_name_list.Add("report_list_item");
		}

				

		// drag_item is added only while the loaded details are fewer than m_sum. Its hint text is
		// reset to label 38206 before the list is rebuilt, so text left over from an earlier pull
		// does not carry over.
		if(m_detail_report_list.m_report_detail_list.Count < m_detail_report_list.m_sum)
		{
			layout_name_list.Add("drag_item");
		}
		
		//计算ScrollPanel的skin
		m_ui_container[LayoutName]["drag_item"]["drag_desc"].text = DocmData.GetLabel(38206);
		m_transport_list.SetItemListByMaxIdx(layout_name_list , true , false , null,true , false);

		m_ui_container[LayoutName]["mail_page_title"].text = DocmData.GetLabel(23018);
	}

	/// <summary>
	/// Follows the same flow as view_transport_page for peace_time_page. It marks reads with 28 as
	/// the first argument and rebuilds m_peace_time_list.
	/// </summary>
	void view_peace_time_page(Hashtable hash_param)
	{
		m_page_tab.SetTab(m_ui_container["peace_time_page"].transform);

		//进行刷新
		m_detail_report_list = (DetailReportList)hash_param["m_detail_report_list"];
		
		m_new_report_num = (int)hash_param["new_report"];
		

		if(hash_param.ContainsKey("status"))
		{
			status = (int)hash_param["status"];
		}

		string LayoutName = "peace_time_page";

		m_ui_container[LayoutName]["page_status"].SetTab();

		List<string> layout_name_list = new List<string>();
		
		int idx = (int)hash_param["idx"];
		List<ReportBrief> cache_report_list = ( List<ReportBrief>)hash_param["cache_report_list"];
		
		
		if(!IsLastPageBtnShouldShow(idx , cache_report_list))
		{
			SetLastPageBtn(LayoutName , false);
		}
		else
		{
			SetLastPageBtn(LayoutName , true);
		}
		
		if(!IsNextPageBtnShouldShow(idx , cache_report_list))
		{
			SetNextPageBtn(LayoutName , false);
		}
		else
		{
			SetNextPageBtn(LayoutName , true);
		}
		
		List<long> report_id_list = new List<long>();
		
		//获取到所有的report_id
		for (int i = 0; i < m_detail_report_list.m_report_detail_list.Count; i++)
		{
			report_id_list.Add(m_detail_report_list.m_report_detail_list[i].m_id);
		}
		
		//设置已读
		ReportModel.DetailReportListRead(28, report_id_list , true);
		
		//生成layout名字
		
		layout_name_list.Add("detail_report_bg_icon");
		
		for(int i =0 ; i < m_detail_report_list.m_report_detail_list.Count ; i++)
		{
			layout_name_list.Add("report_list_item");
		}
		
		if(m_detail_report_list.m_report_detail_list.Count < m_detail_report_list.m_sum)
		{
			layout_name_list.Add("drag_item");
		}
		
		//计算ScrollPanel的skin
		m_ui_container[LayoutName]["drag_item"]["drag_desc"].text = DocmData.GetLabel(38206);
		m_peace_time_list.SetItemListByMaxIdx(layout_name_list , true , false , null,true , false);
		
		m_ui_container[LayoutName]["mail_page_title"].text = DocmData.GetLabel(38501);
	}
	
	/// <summary>
	/// Fills one transport row. The index is decremented so the header at layout position 0 becomes
	/// -1 and report rows map to m_report_detail_list from 0. Each detail's m_param is cast to
	/// ReportParamDispatch, so every detail in this list must carry that type.
	/// </summary>
	void SetTransportValue(Transform trans, int index)
	{
		index--;

		if(trans.name.Equals("detail_report_bg_icon"))
		{
			//设置相应的背景图片的样式
			m_ui_container[trans]["detail_report_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 6);
			return ;
		}
		else if(trans.name.Equals("drag_item"))
		{
			//是否是最后一项
			//报告首先是按照时间降序排列的  所以如果数量等于最大数的话就不显示下拉刷新了
			if(m_detail_report_list.m_report_detail_list.Count == m_detail_report_list.m_sum)
			{
				m_ui_container["dragon_attack_page"]["drag_item"].active = false;
			}
			
			return ;
		}

		ReportDetail detailData = m_detail_report_list.m_report_detail_list[index];
			
		ReportParamDispatch param = (ReportParamDispatch)detailData.m_param;

		// Result 0 shows the id, date and resource list. Any non-zero result shows the invalid
		// block, with text set only for results 2 and 5, so other results leave describe_desc as
		// it was.
		if(detailData.m_result == 0)
		{
			//正常的
			m_ui_container[trans]["resource_info_item"].active = true;
			m_ui_container[trans]["report_invaild_item"].active = false;

			m_ui_container[trans]["header_info_item"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(detailData.m_id));
			m_ui_container[trans]["header_info_item"]["detail_date_desc"].text = Util.SecToYMDHMS(detailData.m_time);
			SetResourceList(m_ui_container[trans]["resource_info_item"].transform , param.m_resource_list);
		}
		else
		{
			//异常的
			m_ui_container[trans]["resource_info_item"].active = false;
			m_ui_container[trans]["report_invaild_item"].active = true;

			if(detailData.m_result == 2)
			{
				//附近没城堡无人接收
				m_ui_container[trans]["report_invaild_item"]["describe_desc"].text = DocmData.GetLabel(38388);
			}
			else if(detailData.m_result == 5)
			{
				//收信人与自己联盟关系已改变
				m_ui_container[trans]["report_invaild_item"]["describe_desc"].text = DocmData.GetLabel(38389);
			}
		}

		//是否是新的邮件
		if(index < m_new_report_num)
		{
			m_ui_container[trans]["report_new_root"].active = true;
		}
		else
		{
			m_ui_container[trans]["report_new_root"].active = false;
		}
		
		//普通信息
		if(detailData.m_target_user_id == UserData.GetUserId())
		{
			//用户目标是自己
			m_ui_container[trans]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38100 , DataUtil.GetFullUserName(detailData.m_source_user_name , detailData.m_source_kindom_id, detailData.m_source_alliance_name , !detailData.m_source_alliance_name.Equals(string.Empty)));
			// In this branch the current user is the target, so the source user and source
			// coordinates are shown; the else branch shows the target's. The last argument to
			// GetFullUserName is true only for a non-empty alliance name.
			m_ui_container[trans]["common_pos_status"]["common_pos"].text = DocmData.GetEscLabel(86 , detailData.m_source_sever_id + "&" + detailData.m_source_coord.m_x + "&" + detailData.m_source_coord.m_y);		
		}
		else
		{
			//用户目址不是自己
			m_ui_container[trans]["common_pos_status"]["describe_desc1"].text = DocmData.GetEscLabel(38098 , DataUtil.GetFullUserName(detailData.m_target_user_name, detailData.m_target_kindom_id, detailData.m_target_alliance_name , !detailData.m_target_alliance_name.Equals(string.Empty)));
			 m_ui_container[trans]["common_pos_status"]["common_pos"].text = DocmData.GetEscLabel(86 , detailData.m_target_server_id + "&" + detailData.m_target_coord.m_x + "&" + detailData.m_target_coord.m_y);		

		}

		// Wild types 20 and 22 replace describe_desc1 with a fixed label, overwriting the
		// user-based text set above.
		if(detailData.m_target_wild_type == 20 || detailData.m_target_wild_type == 22)
		{
			m_ui_container[trans]["common_pos_status"]["describe_desc1"].text = DocmData.GetLabel(38367);
		}
		
	}

	/// <summary>
	/// Fills one peace time row after the same index shift as SetTransportValue. m_param must be a
	/// ReportParamPeaceTime, and the item named in result 34's text comes from
	/// ItemModel.GetItemById.
	/// </summary>
	void SetPeaceTimeValue(Transform trans, int index)
	{
		index--;
		
		if(trans.name.Equals("detail_report_bg_icon"))
		{
			//设置相应的背景图片的样式
			m_ui_container[trans]["detail_report_bg_icon"].icon = DataUtil.GetIconName(ICON_TYPE.REPORT_ILLUST, 46);
			return ;
		}
		else if(trans.name.Equals("drag_item"))
		{
			if(m_detail_report_list.m_report_detail_list.Count == m_detail_report_list.m_sum)
			{
				m_ui_container["dragon_attack_page"]["drag_item"].active = false;
			}
			
			return ;
		}
		
		ReportDetail detailData = m_detail_report_list.m_report_detail_list[index];
		
		ReportParamPeaceTime param = (ReportParamPeaceTime)detailData.m_param;

		//正常的
		m_ui_container[trans]["header_info_item"]["detail_report_id_lb"].text = DocmData.GetEscLabel(38003, Util.LongValueToCommaString(detailData.m_id));
		m_ui_container[trans]["header_info_item"]["detail_date_desc"].text = Util.SecToYMDHMS(detailData.m_time);

		// word starts empty, so describe_desc is blank for results other than 34, 35 and 36, and
		// for result 36 with a reason type outside 0 to 3.
		string word = string.Empty;
		Item tempItem = ItemModel.GetItemById(param.m_item_id);

		if(detailData.m_result == 34)	//低于24小时保护期已经过
		{
			word = DocmData.GetEscLabel(38495 , tempItem.m_name + "&" + Util.SecToYMDHMS(param.m_expire_time));
		}
		else if(detailData.m_result == 35)	//满足条件保护罩取消
		{
			word = DocmData.GetLabel(38496);
		}
		else if(detailData.m_result == 36)	//主动取消生效的保护盾
		{
			switch(param.m_reason_type)
			{
			case 0:	//你的领土开始被攻击
				word = DocmData.GetLabel(38500);
				break;
			case 1: //Siege胜利后  你的领土被攻占
				word = DocmData.GetLabel(38497);
				break;
			case 2:	//Kingdom Siege赢了  你的领土被攻占
				word = DocmData.GetLabel(38498);
				break;
			case 3:	//突墙的时候 测试等级过低导致保护衰
				word = DocmData.GetLabel(38499);
				break;
			default:
				break;
			}
		}

		//具体展示什么信息
		m_ui_container[trans]["describe_desc"].text = word;

		if(index < m_new_report_num)
		{
			m_ui_container[trans]["report_new_root"].active = true;
		}
		else
		{
			m_ui_container[trans]["report_new_root"].active = false;
		}


	}

	/// <summary>
	/// Broadcasts the transport list's load-more action with an empty Hashtable, the counterpart of
	/// AddMoreReport.
	/// </summary>
	static public void AddMoreTransportReport()
	{
		MsgManager.Broadcast(MsgHelper.Action("Report" , "action_add_more_transport_report"), new Hashtable());
	}

	/// <summary>
	/// Broadcasts the peace time list's load-more action with an empty Hashtable.
	/// </summary>
	static public void AddMorePeaceTimetReport()
	{
		MsgManager.Broadcast (MsgHelper.Action ("Report", "action_add_more_peace_time_report"), new Hashtable ());
	}
	
	/// <summary>
	/// Transport list version of ReportDragStatus: the first active drag_item row in
	/// m_transport_list gets label 38206.
	/// </summary>
	public void ReportDragTransportStatus()
	{
		List<Transform> list = m_transport_list.GetTransfromList();
		
		for(int i =0 ; i < list.Count ; i++)
		{
			Transform temp = list[i];
			
			if(temp.name.Contains("drag_item") && temp.gameObject.activeSelf)
			{
				m_ui_container[temp]["drag_desc"].text = DocmData.GetLabel(38206);
				
				break;
			}
		}
	}
	
	/// <summary>
	/// Transport list version of ReportReleaseStatus: the first active drag_item row in
	/// m_transport_list gets label 38173.
	/// </summary>
	public void ReportReleaseTransportStatus()
	{
		List<Transform> list = m_transport_list.GetTransfromList();
		
		for(int i =0 ; i < list.Count ; i++)
		{
			Transform temp = list[i];
			
			if(temp.name.Contains("drag_item") && temp.gameObject.activeSelf)
			{
				m_ui_container[temp]["drag_desc"].text = DocmData.GetLabel(38173);
				
				break;
			}
		}
	}
}
