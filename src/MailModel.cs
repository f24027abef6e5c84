/*
 * Keeps the client's copy of the player's mail and turns server replies into display data. The
 * main list holds one brief per thread, and three tables hold detail threads: player and support
 * mail (display types 0 and 10) keyed by the other party's id, the grouped system types keyed by
 * display type, and type 4 keyed by mail id. CheckAndUpdateMailTotalList and
 * CheckAndUpdateMailDetailList read fetched pages from DataManager tables, and ParseMailBrief and
 * ParseMailDetail build briefs and details from them. The read, star, unstar and delete methods
 * first change the cached thread and then its brief through OperateMail, assuming the server will
 * succeed, and most of them then send the ids in request batches. Init must run first: it creates
 * the tables and registers the reward callback that the detail window's success reply triggers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

// 一封邮件详细内容
// 不涵盖奖励(时间且可能太多先不做)
public class MailModel
{
	/// <summary>
	/// "type" of the MailWrite window: Mail_Type_Sys is the system mail to customer service, sent to
	/// its fixed address (MailWriteCtl, type 4).
	/// </summary>
	public enum MailType
	{
		/// <summary>
		/// Same number as send type 4, which RequestSendMail(SendMail) addresses to the support
		/// label and which the parsers read, for display type 10, as a mail the player sent to
		/// support.
		/// </summary>
		Mail_Type_Sys = 4,
	}

	/// <summary>
	/// "uid" of the MailWrite window for a mail to one of the game's own desks rather than a player
	/// (a uid above 0 is a player): Customer_Service is the support desk.
	/// </summary>
	public enum RuleType
	{
		/// <summary>
		/// ParseMailBrief and ParseMailDetail set the support side's id to 0 in display type 10
		/// mail, the same value, so support threads are filed under key 0 once the player's own id
		/// is on the other side.
		/// </summary>
		Customer_Service = 0,
	}

	/// <summary>
	/// Display types of the mails that the detail page shows one at a time (MailDetailView), under
	/// the numbers of MAIL_DISPLAY_TYPE that the server sends. Player mail (0) and support mail
	/// (10) have the conversation page instead. Normal, the encourage mail, is a thread of one mail
	/// and has no paging; the event mails carry an event brief.
	/// </summary>
	public enum MAIL_DISPLAY_TYPE
	{
		/// <summary>
		/// Each member takes its number from the global MAIL_DISPLAY_TYPE member named on its
		/// right, so the two enums convert into each other by cast; the names on the two sides
		/// differ and are used as they stand. The raw type numbers 0 to 17 in this class's switches
		/// must stay in step with those values.
		/// </summary>
		AllianceMail = (int)global::MAIL_DISPLAY_TYPE.ALLIANCE,
		Battle = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_NOTICE,
		AIEnemy = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_ACTIVITY,
		Normal = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_ENCOURAGE,
		Exploration = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_EVENT,
		CrowEvent = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_HOLIDAY,
		NormalMail = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_NEW_PLAYER_AL,
		Achieve = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_ALLIANCE_ENCOURAGE,
		AllianceInvite = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_ALLIANCE_INVITE,
		Rebel = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_LEAVE_ALLIANCE,
		ThemeMail = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_ALLIANCE_THEME_EVENT,
		KVKStage = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_KVK_THEME_EVENT,
		ThemeRank = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_SUPER_THRONE_EVENT,
		ProsperityHistory = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_BLACKSTORE,
		BattleReview = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_IRON_THRONE_EVENT,
		AVAMail = (int)global::MAIL_DISPLAY_TYPE.SYSTEM_CAPITAL_EVENT,
	}

	/// <summary>
	/// Where a mail's jump button leads (MailDetail.m_jump_type, "jmp_type" of the mail text; 0 is
	/// no jump), numbered like MAIL_JUMP_TYPE, the targets that MailDetailCtl.action_jump_btn opens.
	/// </summary>
	public enum MAIL_JUMP_TYPE
	{
		/// <summary>
		/// Each member copies the value of the global MAIL_JUMP_TYPE member on its right.
		/// ParseMailDetail stores the raw jmp_type number and sets m_can_jump for any value other
		/// than 0.
		/// </summary>
		ALLIANCE_CENTRE = (int)global::MAIL_JUMP_TYPE.FACE_BOOK,
		ROAM_CENTRE = (int)global::MAIL_JUMP_TYPE.IAP,
		CAMP = (int)global::MAIL_JUMP_TYPE.EVENT,
		SCIENCE_CENTRE = (int)global::MAIL_JUMP_TYPE.ACCOUNT,
		TRAINING_CENTRE = (int)global::MAIL_JUMP_TYPE.NORMAL_URL,
		MARCH_CENTRE = (int)global::MAIL_JUMP_TYPE.HOW_TO_PLAY,
	}

	// 一次请求发送的最多邮件数量
	const int m_max_request_num_once = 40;

    // 未读邮件总数
    public static int m_unread_num;

	// 是否有新邮件
	public static bool m_has_new;

    // 最新邮件的id
    public static long m_newest_id;

	// static data
	private static MainMailList m_main_mail_list;
	/// <summary>
	/// Player and support threads (display types 0 and 10), keyed by the other party's id as
	/// returned by GetOtherPlayerId; the values are DetailMailList objects.
	/// </summary>
	private static Hashtable m_player_mail_hash;
	/// <summary>
	/// Threads of the grouped system types, keyed by the int display type, so each such type has at
	/// most one cached thread at a time.
	/// </summary>
	private static Hashtable m_integrate_mail_hash;
	/// <summary>
	/// Type 4 threads, keyed by the id of the first mail of the page that was stored, which is also
	/// the id that the brief and OperateMail use for lookup.
	/// </summary>
	private static Hashtable m_system_encourage_mail_hash;

	#region public
	// 初始化
	public static void Init()
	{
        // Init resets the counters and creates new containers. References handed out earlier, such
        // as the result of GetMainMailList, keep pointing at the old objects after a second Init.
        m_unread_num = 0;
		m_has_new = false;
		m_newest_id = 0;
		m_main_mail_list = new MainMailList();
		m_main_mail_list.Init();
		m_player_mail_hash = new Hashtable();
		m_integrate_mail_hash = new Hashtable ();
		m_system_encourage_mail_hash = new Hashtable();

		// Registers the handler under the asynchronous request prefix plus the MailDetail window's
		// success action name, so it runs whenever a detail request reports success.
		MsgManager.AddListener(Const.ASY_REQ_PREFIX + MsgHelper.Action("MailDetail", "action_success_callback"), action_mail_detail_suc_callback);
	}

	// mail detail suc callback, 处理领取奖励列表情况
	private static void action_mail_detail_suc_callback(Hashtable hash_param)
	{
        // The message hash must carry mail_detail; when the list window is open it must also carry
        // display_type, mail_brief and open_from_event, and the casts to int and bool throw if
        // those keys are missing.
        MailDetail mail_detail = (MailDetail)hash_param["mail_detail"];
		// The collected reward is marked in the cached thread and in its brief before any window
		// is told to redraw, so the redrawn lists no longer show it as pending.
		CacheCollectMailReward(mail_detail);

		// Nothing is broadcast while the detail window itself is open; only the list windows
		// behind it are refreshed, the second-level list first and the outer tab list only when
		// that one is closed.
		Hashtable hash = new Hashtable ();

		// 1.如果 detail 没打开
		if(WindowManager.GetActive("MailDetail") == false)
		{
			// 2.1 如果次级列表打开着, 发临时协议
			if(WindowManager.GetActive("MailListInfo") == true)
			{
				// Reopens the second-level list for the same brief and type, so it draws again
				// from the cache that was just updated.
				hash.Add ("mail_type", (int)hash_param["display_type"]);
				hash.Add ("re_pos", false);
				hash.Add ("mail_brief", (MailBrief)hash_param["mail_brief"]); 
				hash.Add ("open_from_event", (bool)hash_param["open_from_event"]); 
				MsgManager.Broadcast (MsgHelper.Action("MailListInfo", "action_open"), hash);
			}
			else if(WindowManager.GetActive("Mail") == true)
			{	// 2.2 如果次级列表没打开, 刷新外部tab列表
				// Only when the second-level list is closed does the outer mail window get asked
				// to refresh its tabs.
				MsgManager.Broadcast(MsgHelper.Action("Mail", "action_refresh_mail_tab"), new Hashtable());
			}
		}
	}

	// 清空数据
	public static void Clear()
	{
		// Unlike Init, Clear empties the existing containers instead of replacing them, so
		// references taken earlier stay valid but become empty. It needs Init to have run, since
		// the fields are null before that.
		m_unread_num = 0;
		m_has_new = false;
		m_newest_id = 0;		
		m_main_mail_list.Clear ();
		m_player_mail_hash.Clear ();
		m_integrate_mail_hash.Clear();
		m_system_encourage_mail_hash.Clear ();
	}

	// 获取主列表, 拿数据用的 数据都在这里啊～～肿么可以这么写呢
	public static MainMailList GetMainMailList()
	{
		// Returns the cached object itself, not a copy; a caller that changes it changes what
		// every other caller sees.
		return m_main_mail_list;
	}

	// 获取战报标题
	public static string GetEventTypeTitle(int event_type)
	{
		// Label 14004 is the default. Event type 1 picks 14005, type 2 picks 14004 again, and any
		// other value keeps the default, so for example type 7 gives the same label as type 2.
		int doc_id = 14004;
		switch (event_type)
		{
			case 1:
				doc_id = 14005;
				break;
			case 2:
				doc_id = 14004;
				break;
		}

		return DocmData.GetLabel(doc_id);
	}

	// 获取系统消息第一封邮件id (之后只需要有一个东西检测是否需要刷新)
	// 必须满足两点, 第一type相同, 第二2级列表存在 而且 数目不会为0(不然为0就清空了)
	public static long GetIntegrateMailFirstMailId(int type)
	{
		// Returns the id of the first brief, in main-list order, whose display type matches, or
		// INVALID_MAIL_ID when the list is empty or holds no brief of that type. Example: briefs
		// of types 0, 5, 5 with ids 7, 8, 9 give 8 for type 5 and INVALID_MAIL_ID for type 3.
		long mail_id = MailDetail.INVALID_MAIL_ID;

		// 主列表里必须有这个东西
		if(m_main_mail_list.m_mail_brief_list.Count > 0)
		{
			// Where keeps the list order, so the first element is the earliest loaded brief of
			// that type.
			List<MailBrief>	mail_list = m_main_mail_list.m_mail_brief_list.Where(x => x.m_display_type == type).ToList();
			if(mail_list.Count > 0)
			{
				mail_id = mail_list[0].m_id; 
			}
		}
		
		return mail_id;
	}

	// detail mail list内操作
	// detail mail_id list 分批次打包发过去 也无法立马检查出成功与否 都是假设成功

	// 获取detial list, 不存在返回空列表
    public static DetailMailList GetDetailMailList(int mail_display_type)
    {
        // Callers never get null: a type outside the listed cases, or one without a cached thread,
        // gets a freshly initialized empty list. Types 0, 4 and 10 are keyed differently, so this
        // overload returns the empty list for them. A cached thread is returned as the stored
        // object, so changes to it change the cache.
        DetailMailList dml = new DetailMailList();
        dml.Init();

        switch (mail_display_type)
        {
            case 1:
            case 2:
            case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                {
                    if (m_integrate_mail_hash.ContainsKey(mail_display_type))
                    {
                        dml = (DetailMailList)m_integrate_mail_hash[mail_display_type];
                    }
                }
                break;
        }

        return dml;
    }
    public static DetailMailList GetDetailMailList(MailBrief brief)
    {
        // Picks the table by display type: 0 and 10 look up by the other party's id, the grouped
        // types by the type number, and 4 by the brief's own mail id. A missing key or an unlisted
        // type gives the freshly initialized empty list.
        DetailMailList dml = new DetailMailList();
        dml.Init();
        switch (brief.m_display_type)
        {
            // 获取第二列表！！我去真是合理啊...
            case 0:
            case 10:
                {
                    // The key is whichever side of the brief is not the current user, so sent and
                    // received mail with the same player share one thread.
                    long other_p_id = GetOtherPlayerId(brief.m_player_id);
                    if (m_player_mail_hash.ContainsKey(other_p_id))
                    {
                        dml = (DetailMailList)m_player_mail_hash[other_p_id];
                    }
					
                }
                break;
            case 1:
            case 2:
            case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                {
                    if (m_integrate_mail_hash.ContainsKey(brief.m_display_type))
                    {
                        dml = (DetailMailList)m_integrate_mail_hash[brief.m_display_type];
                    }
                }
                break;
            case 4:
                {
                    // Type 4 threads are stored under the first mail id of their page, so a brief
                    // finds its thread only when its id is that mail's id.
                    if (m_system_encourage_mail_hash.ContainsKey(brief.m_id))
                    {
                        dml = (DetailMailList)m_system_encourage_mail_hash[brief.m_id];
                    }
                }
                break;
        }
        return dml;
    }

    // 获取优先级
    private static int MailPriority(MailDetail md)
    {
        // Scores a mail for ordering: 10000 for a reward not yet collected plus 1000 for being
        // unread. Example: unread with an uncollected reward scores 11000, read with an
        // uncollected reward 10000, unread without 1000, read with a collected reward 0.
        int val = 0;
        if (md.m_has_reward && !md.m_has_collect_reward)
        {
            val += 10000;
        }
        if(!md.m_has_read)
        {
            val += 1000;
        }

        return val;
    }

    // 删除详细列表 单项
    public static bool DetailMailListDelete(int type, List<long> id_list)
    {
        // Deletes each id from the cached thread of the given display type and from the main list,
        // in order. It returns true only if every id succeeded; when one fails, the ids before it
        // stay deleted in the cache and the loop carries on with the rest.
        bool flag = true;
        List<MailParam> param_list = new List<MailParam>();
        MailParam param = new MailParam();
        foreach (var id in id_list)
        {
            long mail_id = id;
            // 如果成功那么加入
            if (OperateMail(mail_id, 0, type, 1))
            {
                // Only ids whose cached delete succeeded are collected here; this delete method
                // passes 1 as the kind of change, the read methods 0, star 2 and unstar 3.
                param.m_mail_id = mail_id;
                param.m_op_type = 0;
                param_list.Add(param);
            }
            else
            {
                flag = false;
            }
        }
        return flag;
    }

    // 标记详细列表已读 多项
    public static void DetailMailListRead(int type, List<long> id_list, bool send_request = true)
    {
        // Marks ids read in the cache and, unless send_request is false, sends mail_read requests.
        // With send_request false the cache still changes but no request is built, however many
        // ids there are.
        List<MailParam> update_list = new List<MailParam>();
        MailParam param = new MailParam();
        foreach (var id in id_list)
        {
            // 删除的时候分批次打包发过去
            if (update_list.Count >= m_max_request_num_once && send_request)
            {
                // The size check runs before each id is added, so a full batch of 40 goes out only
                // when a 41st id arrives, and the remainder goes out after the loop. Example: 95
                // changed ids give requests of 40, 40 and 15.
                var req = RequestMarkAsReadMailList(update_list);
                NetProtocol.AsyncRequest(req);
                update_list.Clear();
            }

            long mail_id = id;
            // 如果成功那么加入
            if (OperateMail(mail_id, 0, type, 0))
            {
                // OperateMail reports true when the thread of this type is not cached at all, so
                // such ids are sent too; a cached mail already in the target state returns false
                // and is left out of the request.
                param.m_mail_id = mail_id;
                param.m_op_type = 0;
                // m_op_type 0 marks an entry as coming from a detail thread; the main-list methods
                // use 1. It becomes the number before the colon in the request string.
                update_list.Add(param);
            }
        }
        // The last partial batch is sent only when it holds at least one id, which the request
        // builders need, since they trim a trailing comma.
        if (update_list.Count > 0 && send_request)
        {
            var req = RequestMarkAsReadMailList(update_list);
            NetProtocol.AsyncRequest(req);
        }
    }
    // 收藏详细列表 单项
    public static void DetailMailListStar(int type, List<long> id_list)
    {
		// Same batching as the read method: a batch of 40 goes out when the next id arrives and
		// the remainder after the loop, but star requests are sent in every case.
		List<MailParam> update_list = new List<MailParam>();
		MailParam param = new MailParam();
        foreach (var id in id_list )
        {
            // 删除的时候分批次打包发过去
            if (update_list.Count >= m_max_request_num_once)
            {
                var req = RequestStarMailList(update_list);
                NetProtocol.AsyncRequest(req);
                update_list.Clear();
            }

            long mail_id = id;
            // 如果成功那么加入
            if (OperateMail(mail_id, 0, type, 2))
            {
				param.m_mail_id = mail_id;
				param.m_op_type = 0;
				update_list.Add(param);
            }
        }
        if (update_list.Count > 0)
        {
            var req = RequestStarMailList(update_list);
            NetProtocol.AsyncRequest(req);
        }
    }
    // 取消收藏详细列表 单项
    public static void DetailMailListUnStar(int type, List<long> id_list)
    {
		// Unstar mirrors star, with unstar requests; only mails that OperateMail reports as
		// changed, or whose thread is not cached, are sent.
		List<MailParam> update_list = new List<MailParam>();
		MailParam param = new MailParam();
        foreach (var id in id_list)
        {
            // 删除的时候分批次打包发过去
            if (update_list.Count >= m_max_request_num_once)
            {
                var req = RequestUnstarMailList(update_list);
                NetProtocol.AsyncRequest(req);
                update_list.Clear();
            }

            long mail_id = id;
            // 如果成功那么加入
            if (OperateMail(mail_id, 0, type, 3))
            {
				param.m_mail_id = mail_id;
				param.m_op_type = 0;
				update_list.Add(param);
            }
        }
        if (update_list.Count > 0)
        {
            var req = RequestUnstarMailList(update_list);
            NetProtocol.AsyncRequest(req);
        }
    }

    // 删除主列表 多项
    public static bool MainMailListDelete(List<long> id_list)
    {
        // Returns true only if every id was deleted in the cache; failed ids are left out of the
        // mail_del requests but do not stop the loop.
        bool flag = true;
        // The entries are marked read locally first, without a request, so the unread counters
        // drop before the briefs are removed; the server receives only the delete.
        MainMailListRead(id_list, false);
        List<MailParam> update_list = new List<MailParam>();
        MailParam param = new MailParam();
        foreach (var id in id_list)
        {
            // 删除的时候分批次打包发过去
            if (update_list.Count >= m_max_request_num_once)
            {
                var req = RequestDeleteMailList(update_list);
                NetProtocol.AsyncRequest(req);
                update_list.Clear();
            }

            // The type comes from the brief in the main list; an id that is not on a loaded page
            // gives -1, which matches no case in OperateMail, so that id fails and is not sent.
            long mail_id = id;
            // 如果成功那么加入
            if (OperateMail(mail_id, 1, GetMailTypeInMailTotalList(id), 1))
            {
                param.m_mail_id = mail_id;
                param.m_op_type = 1;
                update_list.Add(param);
            }
            else
            {
                flag = false;
            }
        }
        if (update_list.Count > 0)
        {
            var req = RequestDeleteMailList(update_list);
            NetProtocol.AsyncRequest(req);
        }
        return flag;
    }

    // 标记主列表已读 多项
    public static void MainMailListRead(List<long> id_list, bool send_request = true)
    {
        // Queues only briefs that still report unread mail in the main list; briefs already read
        // are skipped both locally and in the request.
        List<MailParam> update_list = new List<MailParam>();
        MailParam param = new MailParam();
        foreach (var id in id_list)
        {
            if (update_list.Count >= m_max_request_num_once && send_request)
            {
                var req = RequestMarkAsReadMailList(update_list);
                NetProtocol.AsyncRequest(req);
                update_list.Clear();
            }

            long mail_id = id;
            // 有未读才需要标记
            if (HasUnreadInMainList(mail_id))
            {
                // The brief is queued for the request before its cached state is changed, so it is
                // sent even when the local update below finds nothing to change.
                param.m_mail_id = mail_id;
                param.m_op_type = 1;
                update_list.Add(param);
                // When OperateMail reports no change, for instance because the cached thread is
                // already read or the brief's update failed, the brief's counters are lowered
                // directly through OperateMailInTotalList with the same arguments, and its result
                // flag is ignored.
                if (!OperateMail(mail_id, 1, GetMailTypeInMailTotalList(id), 0))
                {
                    bool flag = true;
                    OperateMailInTotalList(mail_id, 1, 0, ref flag);
                }
            }
        }
        if (update_list.Count > 0 && send_request)
        {
            var req = RequestMarkAsReadMailList(update_list);
            NetProtocol.AsyncRequest(req);
        }
    }

    // 收藏主列表 多项
    public static void MainMailListStar(List<long> id_list)
    {
        // Stars main-list entries in the cache and sends mail_star in batches of at most 40,
        // tagging each entry with op type 1 for the main list.
        List<MailParam> update_list = new List<MailParam>();
        MailParam param = new MailParam();
        foreach (var id in id_list)
        {
            if (update_list.Count >= m_max_request_num_once)
            {
                var req = RequestStarMailList(update_list);
                NetProtocol.AsyncRequest(req);
                update_list.Clear();
            }

            long mail_id = id;
            if (OperateMail(mail_id, 1, GetMailTypeInMailTotalList(id), 2))
            {
                param.m_mail_id = mail_id;
                param.m_op_type = 1;
                update_list.Add(param);
            }
        }
        if (update_list.Count > 0)
        {
            var req = RequestStarMailList(update_list);
            NetProtocol.AsyncRequest(req);
        }
    }

    // 取消收藏主列表 多项
    public static void MainMailListUnStar(List<long> id_list)
    {
        // Unstars main-list entries the same way with mail_unstar; in the brief the star stays
        // while any mail in its cached thread is still starred.
        List<MailParam> update_list = new List<MailParam>();
        MailParam param = new MailParam();
        foreach (var id in id_list)
        {
            if (update_list.Count >= m_max_request_num_once)
            {
                var req = RequestUnstarMailList(update_list);
                NetProtocol.AsyncRequest(req);
                update_list.Clear();
            }

            long mail_id = id;
            if (OperateMail(mail_id, 1, GetMailTypeInMailTotalList(id), 3))
            {
                param.m_mail_id = mail_id;
                param.m_op_type = 1;
                update_list.Add(param);
            }
        }
        if (update_list.Count > 0)
        {
            var req = RequestUnstarMailList(update_list);
            NetProtocol.AsyncRequest(req);
        }
    }

    // 是第一页且如果存在且2级列表没更新过就需要更新 (备注：外部tab列表)
    public static bool MainMailListFirstPageIsNeedUpdate()
    {
        // The outer tab list needs its first page when the main list has never been filled, its
        // update time still 0, or when the last status reading set m_has_new.
        bool is_need_update = false;

        // 如果没数据那么需要更新
        if (m_main_mail_list.m_update_time == 0 || m_has_new)
        {
            is_need_update = true;
        }

        return is_need_update;
    }

    // 是否需要拉取下一页
    public static bool MainMailListNewPageIsNeedUpdate()
    {
        bool is_need_update = false;
        // A further page exists while pages loaded times page size is below the total. Example, if
        // the page size were 20: page 2 loaded with 45 mails in all gives 40 < 45, so page 3 is
        // due; with 40 mails in all it is not.
        if (m_main_mail_list.m_cur_page * Const.MAIL_NUM_PER_PAGE < m_main_mail_list.m_mail_sum)
        {
            is_need_update = true;
        }

        return is_need_update;
    }
	
    // 第二列表有最新的和 外部brief type相同的 那么需要更新
    public static bool DetailMailListIsNeedUpdate(MailBrief brief)
    {
        // Finds the cached thread as GetDetailMailList does and compares its fetch time with the
        // main list's, both stamped with TimerManager.GameTime when a page is applied.
        bool is_need_update = false;
        
        int type = brief.m_display_type;
        long cache_update_time = 0;

        switch (type)
        {
            case 0:
            case 10:
                {
                    long other_p_id = GetOtherPlayerId(brief.m_player_id);
                    if (m_player_mail_hash.ContainsKey(other_p_id))
                    {
                        cache_update_time = ((DetailMailList)m_player_mail_hash[other_p_id]).m_update_time;
                    }
                }
                break;
            case 1:
            case 2:
            case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                {
                    if (m_integrate_mail_hash.ContainsKey(type))
                    {
						cache_update_time = ((DetailMailList)m_integrate_mail_hash[type]).m_update_time;
                    }
                }
                break;
            case 4:
                {
					if (m_system_encourage_mail_hash.ContainsKey(brief.m_id))
                    {
						cache_update_time = ((DetailMailList)m_system_encourage_mail_hash[brief.m_id]).m_update_time;
                    }
                }
                break;
        }

        // A thread never fetched, or not cached, has time 0 and is always due. Example: a thread
        // fetched at 100 after a main-list page at 150 is due again; one fetched at 160 is not.
        if (cache_update_time == 0)
        {
            is_need_update = true;
        }
        else
        {
			// 如果表示两个不同的邮件， 比2级简报距离最新时间还要久远
			if (cache_update_time < m_main_mail_list.m_update_time)
	        {
	            is_need_update = true;
	        }
        }

        return is_need_update;
    }
	
    // 邮件如果当前页是0
    public static bool DetailMailListIsNeedUpdate(MailDetail detail)
    {
        // Asks whether the cached thread of this mail has more pages, using the same arithmetic as
        // the main list. The thread must already be cached under its key, because these lookups
        // have no empty-list fallback as the brief overload has.
        bool is_need_update = false;

        int type = detail.m_display_type;
		int cur_p = 0;
        int nums = 0; 

        switch (type)
        {
            case 0:
            case 10:
                {
                    long other_p_id = GetOtherPlayerId(detail.m_player_id);
					// For player mail the key is the other party's id from the detail's sender and
					// receiver; type 4 uses the detail's own id.
					cur_p = ((DetailMailList)m_player_mail_hash[other_p_id]).m_cur_page;
					nums = ((DetailMailList)m_player_mail_hash[other_p_id]).m_mail_sum;
                }
                break;
            case 1:
            case 2:
            case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                {
                    cur_p = ((DetailMailList)m_integrate_mail_hash[type]).m_cur_page;
                    nums = ((DetailMailList)m_integrate_mail_hash[type]).m_mail_sum;
                }
                break;
            case 4:
                {
                    cur_p = ((DetailMailList)m_system_encourage_mail_hash[detail.m_id]).m_cur_page;
                    nums = ((DetailMailList)m_system_encourage_mail_hash[detail.m_id]).m_mail_sum;
                }
                break;
        }

		// Example, if the page size were 20: page 1 loaded and 25 mails in the thread gives 20 <
		// 25, so more is due; an unlisted type leaves both at 0 and gives false.
		if(cur_p * Const.MAIL_NUM_PER_PAGE < nums)
        {
            is_need_update = true;
        }
        

        return is_need_update;
    }

    // 只要返回最新的 0100
	public static bool UpdateStatus()
	{
        // Reads the server status table; nothing changes and false is returned when the table is
        // missing or invalid.
        bool has_new = false;
		DataTable tbl = DataManager.GetTable ("svr_stat");
		JSONObject obj = tbl != null ? tbl.m_data : null;
		if(tbl != null && JSONObject.IsValid(obj))
		{
            // Signals new mail only when the newest id differs from a value already seen and
            // mail_music is positive. The first reading after Init or Clear, with the stored id
            // still 0, never signals. Example: stored 500, table 501, mail_music 1 gives true;
            // stored 0 gives false. This must read the old value before it is overwritten below.
            if (m_newest_id != obj["mail_newest_id"].l && m_newest_id != 0 && obj["mail_music"].l > 0)
            {
                has_new = true;
            }

			if(obj["has_mail"].l > 0)
			{
				m_has_new = true;
			}else
			{
				m_has_new = false;
			}
            // m_has_new, m_newest_id and m_unread_num are overwritten on every valid reading,
            // which discards any local changes made to the unread count by the read methods.
            m_newest_id = obj["mail_newest_id"].l;
            m_unread_num = (int)obj["unread_mail"].l;
			
		}

        return has_new;
	}
    // 获取未读邮件数量
    public static int GetUnreadMailNum()
    {
        return m_unread_num;
    }
	// 是否有新邮件
	public static bool HasNewMail()
	{
		return m_has_new;
	}

    // 根据邮件id查找所在的总邮件列表, 靠,这个主要的原因是因为没有push数据!!-_-!! 懒得更改啦 不如用着 显示速度更快
    public static int GetMailTypeInMailTotalList(long mail_id)
    {
        // Linear search of the loaded briefs that returns the first match's display type, or -1
        // for an id that is not on a loaded page; the operation methods treat -1 as a failed id.
        int type = -1;
        foreach (var mb in m_main_mail_list.m_mail_brief_list)
        {
            if (mb.m_id == mail_id)
            {
                type = mb.m_display_type;
                break;
            }
        }

        return type;
    }

	// 检测并更新主邮件列表
	public static void CheckAndUpdateMailTotalList()
	{
		// Applies one fetched page of the main list: page 1 replaces the list, later pages append
		// to it, and the sum, unread count, page number and fetch time come from whichever page
		// arrived last. A missing or invalid table leaves everything unchanged.
		JSONObject obj = null;
		DataTable tbl = DataManager.GetTable ("svr_mail_total_list");
		if(tbl != null && JSONObject.IsValid(tbl.m_data))
		{
			obj = tbl.m_data;
			// The page number decides replace or append, so pages must be applied in order;
			// applying page 3 before page 2 appends them in that order.
			int page = (int)obj ["cur_page"].l;
			if(page == 1)
			{
				m_main_mail_list.Clear();
			}
			m_main_mail_list.m_mail_sum = (int)obj ["total_num"].l;
			m_main_mail_list.m_unread_num = (int)obj ["unread_num"].l;
			m_main_mail_list.m_cur_page = (int)obj ["cur_page"].l;
			m_main_mail_list.m_title_name = string.Empty;
			// Stamping the game time here is what DetailMailListIsNeedUpdate compares thread fetch
			// times against, so every applied main-list page makes all earlier cached threads due
			// for reload.
			m_main_mail_list.m_update_time = TimerManager.GameTime ();

			List<MailBrief> mb_list = new List<MailBrief>();
			JSONObject entries = obj ["entries"];
			for (int i = 0; i < entries.list_count; ++i) 
			{
				// Each entry wraps the thread's head mail, whose fields become the brief, plus the
				// thread's own unread and total counts, which the brief carries for the whole
				// thread.
				MailBrief mb = ParseMailBrief(entries[i]["head_mail"]);
				mb.m_unread_num = (int)entries [i] ["unread_num"].l;
				mb.m_total_num = (int)entries [i] ["total_num"].l;
				mb_list.Add (mb);
			}

			if(page == 1)
			{
				m_main_mail_list.m_mail_brief_list = mb_list;
			}
			else
			{
				// Later pages are appended without checking for ids already present, so applying
				// the same page twice lists its briefs twice.
				m_main_mail_list.m_mail_brief_list.AddRange(mb_list);
			}
		} 
	}

	// 检测并更新次级邮件列表
	public static void CheckAndUpdateMailDetailList()
	{
		// Applies one fetched page of a detail thread and files it by the first mail's display
		// type and key. A new DetailMailList object replaces the old table entry each time,
		// carrying the page's counts, page number and fetch time. A page with no entries is logged
		// as an error and changes nothing.
		JSONObject obj = null;
		DataTable tbl = DataManager.GetTable ("svr_mail_detail_list");
		if(tbl != null && JSONObject.IsValid(tbl.m_data))
		{
			obj = tbl.m_data;

			DetailMailList ml = new DetailMailList();
			ml.m_mail_sum = (int)obj ["total_num"].l;
			ml.m_unread_num = (int)obj ["unread_num"].l;
			ml.m_cur_page = (int)obj ["cur_page"].l;
			ml.m_update_time = TimerManager.GameTime ();
			List<MailDetail> ml_list = new List<MailDetail>();
			JSONObject entries = obj ["entries"];
			for (int i = 0; i < entries.list_count; ++i) 
			{
				MailDetail md = ParseMailDetail(entries[i]);
				ml_list.Add (md);
			}

			if(ml_list.Count == 0)
			{
                Debug.LogError("no detail mail info");
                return;
			}

			ml.m_mail_detail_list = ml_list;
			// The key and the heading come from the first mail only, so the page is treated as one
			// thread: the other party's id for types 0 and 10, the display type for grouped types,
			// and the first mail id for type 4.
			long other_p_id = GetOtherPlayerId(ml_list[0].m_player_id);
			long mail_id = ml_list [0].m_id;
			int display_type = ml_list [0].m_display_type;
			ml.m_title_name = GetSecondListTitleName (ml_list [0]);
            switch (display_type)
            {
                case 0:
				case 10:
                    {
                        if (m_player_mail_hash.ContainsKey(other_p_id))
                        {
							// On page 1 the old mails are dropped and the fresh page stands alone.
							// On any later page the old list gets the new mails appended and the
							// new object takes over that combined list, so its counts and page
							// number are the new page's but its mails are all pages so far.
							if(ml.m_cur_page == 1)
							{
								// 第一页替换！
							}else
							{
								((DetailMailList)m_player_mail_hash[other_p_id]).m_mail_detail_list.AddRange(ml.m_mail_detail_list);
								ml.m_mail_detail_list = ((DetailMailList)m_player_mail_hash[other_p_id]).m_mail_detail_list;
							}
                            // Remove and then Add, because Hashtable.Add throws when the key
                            // already exists.
                            m_player_mail_hash.Remove(other_p_id);
                        }
                        m_player_mail_hash.Add(other_p_id, ml);

                    }break;
                case 1:
                case 2:
                case 3:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                    {
						if (m_integrate_mail_hash.ContainsKey(display_type))
                        {
							// Same rule as for player threads: page 1 replaces, later pages append
							// to the stored list.
							if(ml.m_cur_page == 1)
							{
								// 第一页替换！
							}else
							{
								((DetailMailList)m_integrate_mail_hash[display_type]).m_mail_detail_list.AddRange(ml.m_mail_detail_list);
								ml.m_mail_detail_list = ((DetailMailList)m_integrate_mail_hash[display_type]).m_mail_detail_list;
							}
							m_integrate_mail_hash.Remove(display_type);
                        }
						m_integrate_mail_hash.Add(display_type, ml);
                    }
                break;
                case 4:
                    {
                        if (m_system_encourage_mail_hash.ContainsKey(mail_id))
                        {
							// Same rule for type 4, keyed by the first mail's id.
							if(ml.m_cur_page == 1)
							{
								// 第一页替换！
							}else
							{
								((DetailMailList)m_system_encourage_mail_hash[mail_id]).m_mail_detail_list.AddRange(ml.m_mail_detail_list);
								ml.m_mail_detail_list = ((DetailMailList)m_system_encourage_mail_hash[mail_id]).m_mail_detail_list;
							}
                            m_system_encourage_mail_hash.Remove(mail_id);
                        }
                        m_system_encourage_mail_hash.Add(mail_id, ml);
                    }
                    break;
            }
		} 
	}

    // 获取2级列表标题名字
    public static string GetSecondListTitleName(MailDetail md)
    {
        // Builds the heading of a second-level list from one of its mails: the other party's name
        // for player and support mail, a fixed label or a guide character's name for system types,
        // and an empty string for any unlisted type.
        string title_name = string.Empty;
        switch (md.m_display_type)
        {
            case 0:
			case 10:
                // 个人邮件其实是by对象分列表, 处于显示效果考虑 这里不且把自己的id也带进去了!!
                {
                    // If the current user sent this mail the heading names the receiver, otherwise
                    // the sender, so a conversation shows the same name whichever side wrote the
                    // mail used.
                    if (md.m_player_id.m_sender_id == UserData.GetUserId())
                    {
                        // 为自己发送的
						if(md.m_receiver_al_nickname == string.Empty)
						{
							title_name = md.m_to;
						}else
						{
							// Label 76 is filled with two values joined by '&', here the alliance
							// short name and the player name; without a short name the plain name
							// is used.
							title_name = DocmData.GetEscLabel(76, md.m_receiver_al_nickname + "&" + md.m_to);
						}

						// 处理联盟标志头像
						title_name =  DataUtil.GetFullUserName(title_name,md.m_receiver_kid,string.Empty,false);
                    }
                    else
                    {
                        // 自己接受的
						if(md.m_sender_al_nickname == string.Empty)
						{
							title_name = md.m_from;
						}else
						{
							title_name = DocmData.GetEscLabel(76, md.m_sender_al_nickname + "&" + md.m_from);
						}

						// 处理联盟标志头像
						title_name =  DataUtil.GetFullUserName(title_name,md.m_sender_kid,string.Empty,false);
						
                    }
                }
                break;
            case 1:
                {
                    // Alliance mail shows the sender's alliance short name together with the
                    // player's own alliance name.
                    title_name = DocmData.GetEscLabel(76, md.m_sender_al_nickname + "&" + UserData.GetAllianceName());
                }
                break;
            case 3:
            case 4:
                {
                    // Types 3 and 4 parse the mail table entry's character field as a guide id and
                    // use that guide's name. With a table entry but no guide the heading stays
                    // empty; without a table entry it is the doc id as text.
                    int name_id = 0;
                    Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    if(mail_dict.ContainsKey(md.m_doc_id))
                    {
                        int.TryParse(mail_dict[md.m_doc_id].character, out name_id);

						DocmBaseData.Guider g = new DocmBaseData.Guider();
						if (DocmData.TryGuiderById(name_id, ref g))
						{
							title_name = g.name;
						}
                    }
                    else
                    {
                        title_name = md.m_doc_id.ToString();
                    }
                }break;
            case 5:
                {
                    title_name = DocmData.GetLabel(46049);
                }
                break;
            case 2:
            case 6:
                {
                    title_name = DocmData.GetLabel(38168);
                }
                break;
            case 7:
                {
                    title_name = md.m_from;
                }
                break;
            case 9:
                {
                    title_name = DocmData.GetLabel(46066);
                }
                break;
            case 8:
                {
                    title_name = DocmData.GetLabel(46077);
                }
                break;
            case 11:
                {
                    title_name = DocmData.GetLabel(46082);
                }
                break;
            case 12:
                {
                    title_name = DocmData.GetLabel(46084);
                }
                break;
            case 13:
                {
                    title_name = DocmData.GetLabel(46083);
                }
                break;
            case 14:
                {
                    title_name = DocmData.GetLabel(46085);
                }
                break;
            case 15:
                {
                    title_name = DocmData.GetLabel(46086);
                }
                break;
			case 16:
				{
					// Types 16 and 17 use a fixed literal string instead of a label id.
					title_name = "暂无文案";
				}
				break;
			case 17:
				{
					title_name = "暂无文案";
				}
				break;
            default:
                {
                    title_name = string.Empty;
                }
                break;
        }

        return title_name;
    }

    // 获取对方玩家id
    public static long GetOtherPlayerId(PlayerId p_id)
    {
        // Returns the receiver when the current user is the sender and the sender otherwise.
        // Example: sender 10, receiver 20 gives 20 for user 10 and 10 for user 20; when neither
        // side is the current user the sender is returned.
        long other_p_id;
        if (p_id.m_sender_id == UserData.GetUserId())
        {
            other_p_id = p_id.m_receiver_id;
        }
        else
        {
            other_p_id = p_id.m_sender_id;
        }

        return other_p_id;
    }
	#endregion
	#region private
	// parse brief fomr data
	private static MailBrief ParseMailBrief(JSONObject data)
	{
		// Builds a MailBrief from one head_mail entry. Base array positions read here: 0 id, 1
		// time, 2 send type, 3 sender id, 4 sender name, 5 receiver id, 7 doc id, 8 display type,
		// 13 receiver name, 18 and 19 kingdoms, 20 and 21 title codes; others are read per display
		// type. Title, content and icon are then set in the switch at the end.
		MailBrief mb = new MailBrief ();
		PlayerId id = new PlayerId();
		id.Init ();
		mb.m_id = data ["base"][0].l;
		mb.m_time = data ["base"][1].l;
        mb.m_send_type = (int)data["base"][2].l;
		id.m_sender_id = data ["base"][3].l;
		string sender_name = data ["base"][4].str;
		id.m_receiver_id = data ["base"][5].l;
		mb.m_display_type = (int)data ["base"][8].l;
		// A brief counts a reward only while it is uncollected, meaning a non-empty reward list
		// and collect 0; the detail parser keeps these two facts in separate fields.
		mb.m_has_reward = data ["reward"].list_count > 0 && data["collect"].l == 0;
		mb.m_has_read = data ["read"].l == 1;
		mb.m_player_id = id;
		mb.m_star = data ["star"].l == 1;
        string receiver_name = data["base"][13].str;
		// An empty receiver name falls back to the current user's name, which the player-mail
		// title and the doc 84 text below then use.
		if(string.IsNullOrEmpty(receiver_name))
		{
			receiver_name = UserData.GetUserName();
		}

        // 解析奖励icon
        if (mb.m_has_reward)
        {
            // The reward icon comes from the first reward only, read as item type and item id.
            int item_type = (int)data["reward"][0][0].l;
            int item_id = (int)data["reward"][0][1].l;
            mb.m_reward_icon_name = DataUtil.GetIconName(item_type, item_id);
        }
        else
        {
            mb.m_reward_icon_name = string.Empty;
        }

		// 发送者kid
		if(data ["base"][18].n1 != -1)
		{
			// A kingdom of -1 is replaced by the player's own kingdom, for the sender here and the
			// receiver below.
			mb.m_sender_kid = data ["base"][18].n1;
		}
		else
		{
			mb.m_sender_kid = UserData.GetKindomId();
		}
		// 接受者kid
		if(data ["base"][19].n1 != -1)
		{
			mb.m_receiver_kid = data ["base"][19].n1;
		}
		else
		{
			mb.m_receiver_kid = UserData.GetKindomId();
		}

		int doc_id = (int)data ["base"] [7].l;

		// 称号解析
		int title_f_att = 0;
		int title_f_att_index = 0;
		int title_f_att_num = 0;
		int title_d_att = 0;
		int title_d_att_index = 0;
		int title_d_att_num = 0;
		// Title codes are read only when the base array is long enough, more than 20 items for the
		// sender's and more than 21 for the receiver's; a missing code or -1 leaves id, index and
		// number at 0.
		if (data ["base"].list_count > 20)
		{	
			long att_value = data["base"][20].l;
			if(att_value != -1)
			{	// 客户端解析服务器给的称号数值, 如果称号为无效的,就还是神马都是-1
				// The low 16 bits hold the title id. For title types 8 and 9 bits 32 to 39 hold
				// the index and bits 40 and up the number; for other types everything from bit 32
				// up is the index. Example: 0x0000030500000012 gives title 0x12, then index 5 and
				// number 3 for type 8, or index 0x305 otherwise.
				title_f_att = (int)(att_value & 0xFFFF);

				int type = PlayerModel.GetTitleTypeByTitleId(title_f_att);
			
				if(type == 8 || type == 9 )
				{
					title_f_att_num = (int)(att_value >>40);
					title_f_att_index = (int)(att_value >>32 & 0xff);
				}else
				{
					title_f_att_index = (int)(att_value >>32);
				}

			}
		}
		if (data ["base"].list_count > 21)
		{	
			long att_value = data["base"][21].l;
			if(att_value != -1)
			{	// 客户端解析服务器给的称号数值
				title_d_att = (int)(att_value & 0xFFFF);
				
				int type = PlayerModel.GetTitleTypeByTitleId(title_d_att);
				if(type == 8 || type == 9)
				{
					title_d_att_num = (int)(att_value >>40);
					title_d_att_index = (int)(att_value >>32 & 0xff);
				}else
				{
					title_d_att_index = (int)(att_value >>32);
				}
			}
		}
		// First asks ManorModel for the title as this player owns it; a result with title id 0
		// makes the title be rebuilt from the decoded id and index through PlayerModel.ParseTitle.
		mb.m_sender_main_title = ManorModel.GetUserOwnTitleById((int)id.m_sender_id ,title_f_att,title_f_att_index,title_f_att_num);
		// 如果玩家自己本身没有这个称号, 那么这里可能需要把ID和属性解析出来 会需要这么干 因为邮件会发系统称号
		if(mb.m_sender_main_title.m_id == 0)
		{
			mb.m_sender_main_title = PlayerModel.ParseTitle(title_f_att,0,title_f_att_index,1);
		}

		mb.m_receiver_main_title = ManorModel.GetUserOwnTitleById((int)id.m_receiver_id ,title_d_att,title_d_att_index,title_d_att_num);
		// 如果玩家自己本身没有这个称号, 那么这里可能需要把ID和属性解析出来 会需要这么干 因为邮件会发系统称号
		if(mb.m_receiver_main_title.m_id == 0)
		{
			mb.m_receiver_main_title = PlayerModel.ParseTitle(title_d_att,0,title_d_att_index,1);
		}

        // 显示-文题简要
		int item_id_in_mail = -1;

        switch (mb.m_display_type)
        {
            // Player mail: the title is the other party's name, prefixed with that side's alliance
            // short name (base 14 for the receiver, 10 for the sender) through label 76 and passed
            // with that side's kingdom; the icon is that side's avatar from base 12 or 11.
            case 0:
                {
                    if (mb.m_player_id.m_sender_id == UserData.GetUserId())
                    {
                        if(string.IsNullOrEmpty(data["base"][14].str))
						{
							mb.m_mail_title = receiver_name;
						}else
						{
							mb.m_mail_title = DocmData.GetEscLabel(76, data["base"][14].str + "&" + receiver_name);
						}

						// 处理联盟标志头像
						mb.m_mail_title = DataUtil.GetFullUserName(mb.m_mail_title,mb.m_receiver_kid,string.Empty,false);
                    }
                    else
                    {						
						if(string.IsNullOrEmpty(data["base"][10].str))
						{
							mb.m_mail_title = sender_name;
						}else
						{
							mb.m_mail_title = DocmData.GetEscLabel(76, data["base"][10].str + "&" + sender_name);
						}

						// 处理联盟标志头像
						mb.m_mail_title = DataUtil.GetFullUserName(mb.m_mail_title,mb.m_sender_kid,string.Empty,false);
                    }

                    // 私聊或者发送给我发送到电邮里
                    if (mb.m_player_id.m_sender_id == UserData.GetUserId())
                    {
                        mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, (int)data["base"][12].l);
                    }
                    else
                    {
                        mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, (int)data["base"][11].l);
                    }

					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
					// Doc ids 62, 83 and 84 replace the server text: 62 takes content from the
					// client mail table, 83 and 84 build it from the item id in base 9 only when
					// that list has items; any other doc id uses the server text and its
					// translation.
					if(doc_id == 62)
					{
						// 这种情况不取内容 要按照客户端表里读~
						if(mail_dict.ContainsKey(doc_id))
						{
							mb.m_mail_content = mail_dict[doc_id].content;
						}
					}
					else if(doc_id == 83)
					{
						// 顶级玩家发红包消息
						if(data["base"][9].list_count > 0)
						{
							item_id_in_mail = (int)data["base"][9][0].l;
							mb.m_mail_content = Util.AddParam(ItemModel.GetItemById(item_id_in_mail).m_name);
						}
					}
					else if(doc_id == 84)
					{
						// 顶级玩家发点选红包消息
						if(data["base"][9].list_count > 0)
						{
							item_id_in_mail = (int)data["base"][9][0].l;
							if(id.m_sender_id != UserData.GetUserId())
							{
								// For doc 84 the wording depends on direction: a received mail
								// names the sender with label 66011, a sent one names the item and
								// the receiver with label 66010.
								mb.m_mail_content = DocmData.GetEscLabel(66011,sender_name);
							}
							else
							{
								mb.m_mail_content = DocmData.GetEscLabel(66010,ItemModel.GetItemById(item_id_in_mail).m_name + "&" + receiver_name);
							}
						}
					}
					else
					{
	                    mb.m_mail_content = data ["text"] ["content"].str;
						mb.m_translate_content = string.Empty;

						// 显示翻译消息
						if (data ["text"].HasField ("translate"))
						{
							// Translations are looked up only under the player's language id; when
							// none exists for it, translated title and content are empty, while
							// m_raw_language still records the original language.
							mb.m_raw_language = (int)data ["text"] ["translate"] ["raw_lang"].l;
                            int lang_id = UserData.GetLanguageId();
							if (data ["text"] ["translate"].HasField (lang_id.ToString()))
							{
                                mb.m_translate_title = data["text"]["translate"][lang_id.ToString()]["title"].str;
                                mb.m_translate_content = data["text"]["translate"][lang_id.ToString()]["content"].str;
							}
							else
							{
								mb.m_translate_title = string.Empty;
								mb.m_translate_content = string.Empty;
							}
						}
					}
                }
                break;
            case 1:
                {

                    if (mb.m_send_type == 1)
                    {
                        mb.m_mail_content = data["text"]["content"].str;
                    }
                    else
                    {
                        mb.m_mail_content = data["text"]["content"].str;
                    }
                    mb.m_mail_content = data["text"]["content"].str;

					mb.m_translate_content = string.Empty;
					// 显示翻译消息
					if (data ["text"].HasField ("translate"))
					{
						mb.m_raw_language = (int)data ["text"] ["translate"] ["raw_lang"].l;

						int lang_id = UserData.GetLanguageId();
						if (data ["text"] ["translate"].HasField (lang_id.ToString()))
						{
							mb.m_translate_title = data["text"]["translate"][lang_id.ToString()]["title"].str;
							mb.m_translate_content = data["text"]["translate"][lang_id.ToString()]["content"].str;
						}
						else
						{
							mb.m_translate_title = string.Empty;
							mb.m_translate_content = string.Empty;
						}
					}
					
                    // Alliance mail titles show the sender's alliance short name from base 10 with
                    // the player's own alliance name, and the icon is the small flag of the
                    // player's own alliance.
                    mb.m_mail_title = DocmData.GetEscLabel(76, data["base"][10].str + "&" + UserData.GetAllianceName());

                    mb.m_icon_name = AllianceModel.GetSelfAlliance().m_flag_small_icon_name;
                }
                break;
            case 2:
                {
                    mb.m_mail_title = DocmData.GetLabel(38168);
                    mb.m_mail_content = data["text"]["title"].str;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 0);
                }
                break;
            case 5:
                {
                    mb.m_mail_title = DocmData.GetLabel(46049);
                    
                    // 此处应该根据doc_id来判断文案
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    // Type 5 prefers the client table title for a positive doc id that has an
                    // entry and otherwise falls back to the server's text title.
                    if (doc_id > 0 && mail_dict.ContainsKey(doc_id))
                    {
                        mb.m_mail_content = mail_dict[doc_id].title;
                    }
                    else
                    {
                        mb.m_mail_content = data["text"]["title"].str;
                    }
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
                }
                break;
            case 3:
                {
                    int name_id = 0;
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    if (mail_dict.ContainsKey(doc_id))
                    {
                        int.TryParse(mail_dict[doc_id].character, out name_id);
                    }
                    else
                    {
                        mb.m_mail_content = data["text"]["title"].str;
                    }
                    mb.m_mail_title = DocmData.GetLabel(38168);
                    mb.m_mail_content = data["text"]["title"].str;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 1);
                }break;
            case 4:
                {
                    // Encourage mail: the table title, passed through GetTitleStr for doc ids 42
                    // to 44, becomes the content and the guide character's name the title. A doc
                    // id without a table entry shows the id as content and leaves the title unset;
                    // the icon uses the parsed character id, 0 when parsing fails.
                    int name_id = 0;
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    if(mail_dict.ContainsKey(doc_id))
                    {
                        int.TryParse(mail_dict[doc_id].character, out name_id);
                        mb.m_mail_content = GetTitleStr(doc_id, mail_dict[doc_id].title, data["text"]["content"].str);
						DocmBaseData.Guider g = new DocmBaseData.Guider();
						if (DocmData.TryGuiderById(name_id, ref g))
						{
							mb.m_mail_title = g.name;
						}
                    }
                    else
                    {
                        mb.m_mail_content = doc_id.ToString();
                    }

                    if (doc_id == 80)
                    {
                        // Doc ids 80, 82 and 1032 then fill parameters into that content: 80 the
                        // first base 9 string, 82 a title name and a time, 1032 an alliance
                        // building name. The 1032 branch reads the table entry directly, so it
                        // needs that entry to exist.
                        mb.m_mail_content = DocmData.GetEscLabel(mb.m_mail_content, data["base"][9][0].str);
                    }
					// 征税没扣钱告示
                    else if (doc_id == 82)
                    {
                        if (data["base"][9].list_count > 0)
                        {
                            // Base 9 holds a title id at position 0 and a time in seconds at
                            // position 1; the title name stays empty when the lookup fails.
                            string tip_time = Util.SecToString(data["base"][9][1].l);
							DocmBaseData.TitleDesc t = new DocmBaseData.TitleDesc();
							string title_name = string.Empty;
							if (DocmData.TryGetTitleDescById(data["base"][9][0].n1, ref t))
							{
								title_name = t.name;
							}
                            string title = title_name;
                            mb.m_mail_content = DocmData.GetEscLabel(mb.m_mail_content, DocmData.GetEscLabel(76, title + "&" + tip_time));
                        }
                        else
                        {
                            mb.m_mail_content = DocmData.GetEscLabel(mb.m_mail_content, string.Empty);
                        }
                    }
                    else if (doc_id == 1032)
                    {
                        long building_id = data["base"][9][0].l;
                        AllianceBuildingDetail building = AllianceBuildingModel.GetAllianceBuildingDetailById(building_id);
                        mb.m_mail_content = DocmData.GetEscLabel(mail_dict[doc_id].title, building.m_name);
                    }

                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.NEW_HAND_GUIDE_PEOPLE, name_id);
                }
                break;
            case 8:
                {
                    // Type 8 takes its content from the table title, or the doc id as text, and
                    // uses a fixed label for the title.
                    int name_id = 0;
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    if (mail_dict.ContainsKey(doc_id))
                    {
                        int.TryParse(mail_dict[doc_id].character, out name_id);
                        mb.m_mail_content = mail_dict[doc_id].title;
                    }
                    else
                    {
                        mb.m_mail_content = doc_id.ToString();
                    }
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 5);
                    mb.m_mail_title = DocmData.GetLabel(46077);
                }break;
            case 7:
                {
                    mb.m_mail_title = DocmData.GetEscLabel(76, data["base"][10].str + "&" + sender_name);

					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
					if(mail_dict.ContainsKey(doc_id))
					{
						mb.m_mail_content = mail_dict[doc_id].title;
					}
					else
					{
						mb.m_mail_content = doc_id.ToString();
					}

                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON,1);
                }
                break;
            case 9:
                {
                    // Both branches fill label 46067 with a short name and a name joined through
                    // label 76: from al_info when the mail carries it, otherwise from base
                    // positions 10 and 4.
                    mb.m_mail_title = DocmData.GetLabel(46054);

                    if (data.HasField("al_info"))
                    {
                        // 合并申请联盟
                        mb.m_mail_content = DocmData.GetEscLabel(46067, DocmData.GetEscLabel(76,
                            data["al_info"]["al_nick"].str + "&" + data["al_info"]["alname"].str));
                    }
                    else
                    {
                        // 接受被合并联盟
                        mb.m_mail_content = DocmData.GetEscLabel(46067, DocmData.GetEscLabel(76,
                            data["base"][10].str + "&" + data["base"][4].str));
                    }

                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 6);
                }
                break;
            case 6:
                {
                    mb.m_mail_title = DocmData.GetLabel(38168);
                    mb.m_mail_content = data["text"]["title"].str;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 2);
                }
                break;
            case 10:
                {
                    // Support mail: send type 4 is read as sent by the player, so the support
                    // side, the receiver, becomes 0 and the sender id is made positive; any other
                    // send type is read as from support, so the sender becomes 0 and the receiver
                    // positive.
                    mb.m_mail_title = DocmData.GetLabel(63022);
                    if (mb.m_send_type == 4)
                    {
                        mb.m_player_id.m_receiver_id = 0;
                        mb.m_player_id.m_sender_id = Math.Abs(mb.m_player_id.m_sender_id);
                    }
                    else
                    {
                        mb.m_player_id.m_sender_id = 0;
                        mb.m_player_id.m_receiver_id = Math.Abs(mb.m_player_id.m_receiver_id);
                    }

					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    // Doc id 66 takes fixed content from the mail table; other support mail shows
                    // the server text.
                    if (doc_id == 66)
                    {
                        if (mail_dict.ContainsKey(doc_id))
                        {
                            mb.m_mail_content = mail_dict[doc_id].content;
                        }
                    }
                    else
                    {
                        mb.m_mail_content = data["text"]["content"].str;
                    }
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 3);
                }
                break;
            case 11:
                {
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
					if (mail_dict.ContainsKey(doc_id))
                    {
                        // Types 11, 14, 16 and 17 fill the table title with base 9 item 0, as a
                        // string for 11 and in its ToString form for the others; without a table
                        // entry the content stays unset.
                        mb.m_mail_content = DocmData.GetEscLabel(mail_dict[doc_id].title, data["base"][9][0].str);
                    }
                    mb.m_mail_title = DocmData.GetLabel(46082);
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON,7);
                }
                break;
            case 12:
                {
                    mb.m_mail_title = DocmData.GetLabel(46084);
                    mb.m_mail_content = data["text"]["title"].str;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
                }
                break;
            case 13:
                {
                    mb.m_mail_title = DocmData.GetLabel(46083);
                    mb.m_mail_content = data["text"]["title"].str;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
                }
                break;
            case 14:
                {
                    mb.m_mail_title = DocmData.GetLabel(46085);
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
					if (mail_dict.ContainsKey(doc_id))
					{
						mb.m_mail_content = DocmData.GetEscLabel(mail_dict[doc_id].title, data["base"][9][0].ToString());
					}
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
                }
                break;
            case 15:
                {
                    mb.m_mail_title = DocmData.GetLabel(46086);
                    mb.m_mail_content = data["text"]["title"].str;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 8);
                }
                break;
            case 16:
                {
                    mb.m_mail_title = "暂无文案";
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
					if (mail_dict.ContainsKey(doc_id))
					{
						mb.m_mail_content = DocmData.GetEscLabel(mail_dict[doc_id].title, data["base"][9][0].ToString());
					}
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
                }
                break;
            case 17:
                {
                    mb.m_mail_title = "暂无文案";
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
					if (mail_dict.ContainsKey(doc_id))
					{
						mb.m_mail_content = DocmData.GetEscLabel(mail_dict[doc_id].title, data["base"][9][0].ToString());
					}
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
                }
                break;
		}
		
		return mb;
	}

    // 获取联盟标识
    public static int GetAllianceFlag(JSONObject data)
    {

        // Returns the alliance flag from al_info, or 0 when the field is missing or not valid.
        if (data.HasField("al_info"))
        {
            JSONObject al_info = data["al_info"];
            if (JSONObject.IsValid(al_info))
            {
                return (int)al_info["flag"].l;
            }
        }

        return 0;
    }
    
    // 通过detail parse 出brief
    public static MailBrief ParseMailBrief(MailDetail md)
    {
        // Rebuilds a brief from a detail; OperateMailList uses this to make the new head of a
        // thread the brief after its old head was deleted. The reward flag combines both detail
        // flags, and the counts are left for UpdateMailInTotalList to copy from the old brief.
        MailBrief mb = new MailBrief();

        mb.m_id = md.m_id;
        mb.m_time = md.m_time;
        mb.m_display_type = md.m_display_type;
        mb.m_has_reward = md.m_has_reward && !md.m_has_collect_reward;
        mb.m_has_read = md.m_has_read;
        mb.m_player_id.m_sender_id = md.m_player_id.m_sender_id;
        mb.m_player_id.m_receiver_id = md.m_player_id.m_receiver_id;
        mb.m_star = md.m_star;
        mb.m_send_type = md.m_send_type;
        mb.m_icon_name = md.m_icon_name;
        // 显示-文题简要
        switch (md.m_display_type)
        {
            case 0:
				{
					 // Player mail takes the detail's from name as title, which ParseMailDetail
					 // sets to the sender's name, the player's own name for a sent mail.
					 mb.m_mail_title = md.m_from;
                     mb.m_mail_content = md.m_content;
				}break;
			case 10:
				{
					mb.m_mail_title = DocmData.GetLabel (63022);
					mb.m_mail_content = md.m_content;
				}break;
            case 3:
                {
                    mb.m_mail_title = md.m_from;
                    mb.m_mail_content = md.m_title;
                }break;
            case 1:
                {
                    mb.m_mail_title = DocmData.GetEscLabel(76, md.m_sender_al_nickname + "&" + UserData.GetAllianceName());
                    mb.m_mail_content = md.m_content;

                    mb.m_icon_name = AllianceModel.GetSelfAlliance().m_flag_small_icon_name;
                }
                break;
            case 5:
                {
                    mb.m_mail_title = DocmData.GetLabel(46049);
                    mb.m_mail_content = md.m_title;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON,4);
                }
                break;
            case 13:
                {
                    mb.m_mail_title = DocmData.GetLabel(46083);
                    mb.m_mail_content = md.m_title;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
                }
                break;
            case 14:
                {
                    mb.m_mail_title = DocmData.GetLabel(46085);
                    mb.m_mail_content = md.m_title;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
                }
                break;
            case 12:
                {
                    mb.m_mail_title = DocmData.GetLabel(46084);
                    mb.m_mail_content = md.m_title;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
                }
                break;
			case 2:
				{
					mb.m_mail_title = DocmData.GetLabel(38168);
					mb.m_mail_content = md.m_title;
				}break;
			case 4:
				{
					mb.m_mail_title = md.m_from;
					mb.m_mail_content = md.m_title;
				}
				break;
            case 6:
                {
                    mb.m_mail_title = DocmData.GetLabel(38168);
                    mb.m_mail_content = md.m_title;
                } break;
            case 7:
            case 8:
			case 9:
                {
                    mb.m_mail_title = md.m_from;
                    mb.m_mail_content = md.m_title;
                } break;
            case 11:
                {
                    mb.m_mail_title = DocmData.GetLabel(46082);
                    mb.m_mail_content = md.m_title;
                } break;
            case 15:
                {
                    mb.m_mail_title = DocmData.GetLabel(46086);
                    mb.m_mail_content = md.m_title;
                    mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 8);
                }
                break;
			case 16:
				{
					mb.m_mail_title = "暂无文案";
					mb.m_mail_content = md.m_title;
					mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
				}
				break;
			case 17:
				{
					mb.m_mail_title = "暂无文案";
					mb.m_mail_content = md.m_title;
					mb.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 4);
				}
				break;
            default:
                break;
            
        }

        return mb;
    }

    // 解析次级邮件详细列表
    private static MailDetail ParseMailDetail(JSONObject data)
    {
        // Builds a MailDetail from one entry of a detail page: base positions as in the brief
        // parser plus 6 receiver alliance id, 10 and 14 alliance short names, 11 and 12 avatars,
        // 13 receiver name and 15 to 17 event data. Then it sets sender name and icon per type,
        // reward, alliance, availability and jump fields, and finally title and content, from the
        // server text or from the client mail table with base 9 parameters.
        MailDetail md = new MailDetail();
        md.m_id = data["base"][0].l;
        md.m_time = data["base"][1].l;
        md.m_send_type = (int)data["base"][2].l;
        md.m_player_id.m_sender_id = data["base"][3].l;
        md.m_player_id.m_receiver_id = data["base"][5].l;
        md.m_receiver_aid = data["base"][6].l;
        md.m_doc_id = (int)data["base"][7].l;
        md.m_display_type = (int)data["base"][8].l;

        md.m_sender_al_nickname = data["base"][10].str;
        md.m_sender_avatar = (int)data["base"][11].l;
        md.m_receiver_avatar = (int)data["base"][12].l;

        md.m_to = data["base"][13].str;
        md.m_receiver_al_nickname = data["base"][14].str;

		// 发送者kid
		if(data ["base"][18].n1 != -1)
		{
			md.m_sender_kid = data ["base"][18].n1;
		}
		else
		{
			md.m_sender_kid = UserData.GetKindomId();
		}
		// 接受者kid
		if(data ["base"][19].n1 != -1)
		{
			md.m_receiver_kid = data ["base"][19].n1;
		}
		else
		{
			md.m_receiver_kid = UserData.GetKindomId();
		}

        // 这些邮件类型 额外显示事件信息
        if (md.m_display_type == 5 || 
            md.m_display_type == 13 ||
			md.m_display_type == 12 ||
			md.m_display_type == 14 ||
			md.m_display_type == 16 ||
            md.m_display_type == 17)
        {
            // Types 5, 12, 13, 14, 16 and 17 read an event id. A positive id also brings event
            // type and points, and theme events with more than two base 9 items bring a localized
            // title, kingdoms and UI; a non-positive id sets the event type to -1. All other types
            // get event id -1 and 0 points.
            md.m_event_id = data["base"][15].l;
            if (md.m_event_id > 0)
            {
                md.m_event_type = data["base"][16].n1;
                md.m_points = data["base"][17].l;

                if(ThemeEventModel.IsThemeType(md.m_event_type) && data["base"][9].list_count > 2)
                {
                    JSONObject title = data["base"][9][0];
                    int lang = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
                    // The configured language number is incremented before use as a key, so config
                    // value 0 looks up key 1; the doc 1004 and 1005 texts below use the same
                    // offset.
                    lang++;
                    if (title.HasField(lang.ToString()))
                    {
                        md.m_event_title = title[lang.ToString()]["title"].str;
                    }
                    md.m_kindoms = data["base"][9][1].n1;
                    md.m_event_ui = data["base"][9][2].n1;
                }
            }
            else
            {
                md.m_event_type = -1;
            }
        } else
        {
            md.m_event_id = -1;
            md.m_points = 0;
        }

		// 称号解析
		int title_f_att = 0;
		int title_f_att_index = 0;
		int title_f_att_num = 0;
		int title_d_att = 0;
		int title_d_att_index = 0;
		int title_d_att_num = 0;
		if (data ["base"].list_count > 20)
		{	
			long att_value = data["base"][20].l;
			if(att_value != -1)
			{	// 客户端解析服务器给的称号数值, 如果称号为无效的,就还是神马都是-1
				title_f_att = (int)(att_value & 0xFFFF);

				int type = PlayerModel.GetTitleTypeByTitleId(title_f_att);
			
				if(type == 8 || type == 9 )
				{
					title_f_att_num = (int)(att_value >>40);
					title_f_att_index = (int)(att_value >>32 & 0xff);
				}else
				{
					title_f_att_index = (int)(att_value >>32);
				}

			}
		}
		if (data ["base"].list_count > 21)
		{	
			long att_value = data["base"][21].l;
			if(att_value != -1)
			{	// 客户端解析服务器给的称号数值
				title_d_att = (int)(att_value & 0xFFFF);
				
				int type = PlayerModel.GetTitleTypeByTitleId(title_d_att);
				if(type == 8 || type == 9)
				{
					title_d_att_num = (int)(att_value >>40);
					title_d_att_index = (int)(att_value >>32 & 0xff);
				}else
				{
					title_d_att_index = (int)(att_value >>32);
				}
			}
		}

		md.m_sender_main_title = ManorModel.GetUserOwnTitleById((int)md.m_player_id.m_sender_id ,title_f_att,title_f_att_index,title_f_att_num);
		// 如果玩家自己本身没有这个称号, 那么这里可能需要把ID和属性解析出来 会需要这么干 因为邮件会发系统称号
		if(md.m_sender_main_title.m_id == 0)
		{
			md.m_sender_main_title = PlayerModel.ParseTitle(title_f_att, 0,title_f_att_index,1);
		}

		md.m_receiver_main_title = ManorModel.GetUserOwnTitleById((int)md.m_player_id.m_receiver_id , title_d_att, title_d_att_index, title_d_att_num);
		// 如果玩家自己本身没有这个称号, 那么这里可能需要把ID和属性解析出来 会需要这么干 因为邮件会发系统称号
		if(md.m_receiver_main_title.m_id == 0)
		{
			md.m_receiver_main_title = PlayerModel.ParseTitle(title_d_att, 0,title_d_att_index,1);
		}

		switch (md.m_display_type)
		{
		    case 0:
		        {
		            if (md.m_player_id.m_sender_id == UserData.GetUserId())
		            {
		                // 自己发送给别人也放自己的邮件中了
                        md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, (int)data["base"][12].l);
		            }
		            else
		            {
                        md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, (int)data["base"][11].l);
		            }
                    md.m_from = data["base"][4].str;
                }
                break;
            case 10:
                {
                    // Besides the ids, sets from and to by direction: a mail sent by the player
                    // shows its own name to the support label, a reply shows the support label to
                    // the player.
                    if (md.m_send_type == 4)
                    {
                        md.m_player_id.m_sender_id = Math.Abs(md.m_player_id.m_sender_id);
                        md.m_player_id.m_receiver_id = 0;
						md.m_from = UserData.GetUserName();
						md.m_to = DocmData.GetLabel(63022);
                        md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER, (int)data["base"][12].l);
                    }
                    else
                    {
                        md.m_player_id.m_sender_id = 0;
						md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON,3);
                        md.m_player_id.m_receiver_id = Math.Abs(md.m_player_id.m_receiver_id);
						md.m_to = UserData.GetUserName();
						md.m_from = DocmData.GetLabel(63022);
                    }
                }break;
            case 1:
                {
                    md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.PLAYER,(int)data["base"][11].l);
                    md.m_from = data["base"][4].str;
                }
                break;
            case 2:
                {
                    md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 0);
                    md.m_from = DocmData.GetLabel(38168);
                }
                break;
            //子类处理
			case 4:
                {
                    // Type 4 names the sender after the guide character of the table entry, or the
                    // doc id when there is none, and uses that character id for the portrait.
                    int name_id = 0;
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    if (mail_dict.ContainsKey(md.m_doc_id))
                    {
                        int.TryParse(mail_dict[md.m_doc_id].character, out name_id);
						DocmBaseData.Guider g = new DocmBaseData.Guider();
						if (DocmData.TryGuiderById(name_id, ref g))
						{
							md.m_from = g.name;
						}
                    }
                    else
                    {
                        md.m_from = md.m_doc_id.ToString();
                    }
                    md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.NEW_HAND_GUIDE_PEOPLE, name_id);
                }
                break;
            case 5:
			case 8:
            case 11:
            case 12:
			case 13:
			case 14:
			case 16:
			case 17:
                {
                    // These types name the sender after the guide character as type 4 does, but
                    // the portrait is the guide portrait with id 1 whatever the character is.
                    int name_id = 0;
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    if (mail_dict.ContainsKey(md.m_doc_id))
                    {
                        int.TryParse(mail_dict[md.m_doc_id].character, out name_id);
						DocmBaseData.Guider g = new DocmBaseData.Guider();
						if (DocmData.TryGuiderById(name_id, ref g))
						{
							md.m_from = g.name;
						}
                    }
                    else
                    {
                        md.m_from = md.m_doc_id.ToString();
                    }
                    md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.NEW_HAND_GUIDE_PEOPLE, 1);
                }
                break;
            case 3:
                {
                    // The sender name is label 38168 whether or not the table has the doc id; the
                    // parsed character id is not used afterwards.
                    int name_id = 0;
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    if (mail_dict.ContainsKey(md.m_doc_id))
                    {
                        int.TryParse(mail_dict[md.m_doc_id].character, out name_id);
                        md.m_from = DocmData.GetLabel(38168);
                    }
                    else
                    {
                        md.m_from = DocmData.GetLabel(38168);
                    }
                    md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 1);
                }
                break;
            case 6:
                {
                    md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 2);
                    md.m_from = DocmData.GetLabel(38168);
                }
                break;
            case 7:
                {
                    md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 1);
                    md.m_from = DocmData.GetEscLabel(76, data["base"][10].str + "&" + data["base"][4].str);
                }
                break;
            case 9:
                {
                    int name_id = 0;
					Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
                    if (mail_dict.ContainsKey(md.m_doc_id))
                    {
                        int.TryParse(mail_dict[md.m_doc_id].character, out name_id);
                    }
                    md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.NEW_HAND_GUIDE_PEOPLE, name_id);
                    if (data.HasField("al_info"))
                    {
                        // 合并申请联盟
                        md.m_from = DocmData.GetEscLabel(76,
                            data["al_info"]["al_nick"].str + "&" + data["al_info"]["alname"].str);
                    }
                    else
                    {
                        // 接受被合并联盟
                        md.m_from = DocmData.GetEscLabel(76,
                            data["base"][10].str + "&" + data["base"][4].str);
                    }
                }
                break;
            case 15:
                {
                    md.m_icon_name = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 8);
                    md.m_from = DocmData.GetLabel(46086);
                }
                break;
		}

		md.m_star = data ["star"].l == 1;
		// Unlike the brief, m_has_reward is true for any reward list, collected or not;
		// m_has_collect_reward records whether it was taken, and deletion and MailPriority check
		// both.
		md.m_has_reward = data ["reward"].list_count > 0;
		md.m_has_read = data ["read"].l == 1;
		if (md.m_has_reward)
		{
            md.m_reward_list = DataUtil.ParseRewardList(data["reward"]);
		}

		md.m_has_collect_reward = data ["collect"].l == 1;
		// al_info is optional; when valid it sets m_has_al_info and is parsed into an AllianceInfo
		// whose validity depends on the mail's age.
		JSONObject al_info = data ["al_info"];
		if (JSONObject.IsValid (al_info))
		{
			md.m_has_al_info = true;
			md.m_alliance_info = ParseAllianceInfo (al_info, md.m_time);
		}
		else
		{
			md.m_has_al_info = false;
		}

        // Mails without an available field count as available; UpdateInviteMail later clears this
        // flag in the cache.
        if(data.HasField("available"))
            md.m_is_available = data ["available"].l == 1;
        else
            md.m_is_available = true;
		md.m_jump_result = data ["text"]["url"].str;
		md.m_jump_type = data ["text"]["jmp_type"].n1;
		// m_can_jump is false only for jump type 0.
		md.m_can_jump = md.m_jump_type != 0;

        // 设置默认红包为-1
        md.m_gift_id = -1;
		// Gift id -1 and pick type false are the defaults; only player mail with doc id 83 or 84
		// and a non-empty base 9 list changes them below.
		md.m_is_pick_type = false;
        // 和第二列表标题统一的解析格式
        if( md.m_doc_id > 0 && md.m_display_type == 0 )// 邮件doc_id大于0且邮件显示类型为个人邮件, 内容中获取
        {
			// Player mail with a positive doc id keeps the server's title and content; no
			// translation is read in this branch.
			md.m_title = data["text"]["title"].str;
			md.m_content = data ["text"] ["content"].str;
			md.m_translate_content = string.Empty;
			switch(md.m_doc_id)
			{
			case 83:
				// 判断是不是发送礼包
				if(data["base"][9].list_count > 0)
				{
					md.m_gift_id = (int)data["base"][9][0].l;
				}
				break;
			case 84:
				if(data["base"][9].list_count > 0)
				{
					md.m_gift_id = (int)data["base"][9][0].l;
					md.m_is_pick_type = true;
				}
				break;
			}

        }
		else if(md.m_doc_id > 0)
        { // 没内容的邮件类型处理
			// Other positive doc ids take title and content from the client mail table, or the doc
			// id as text when there is no entry, and then fill parameters per doc id, mostly from
			// base 9 in the order the label expects.
			Dictionary<int, DocmBaseData.Mail> mail_dict = DocmData.GetMailDict();
            if (mail_dict.ContainsKey(md.m_doc_id))
            {
                md.m_title = mail_dict[md.m_doc_id].title;
                md.m_content = mail_dict[md.m_doc_id].content;
            }
            else
            {
                md.m_title = md.m_doc_id.ToString();
                md.m_content = md.m_doc_id.ToString();
            }
			
            int lang = ConfigUtil.GetIntField(ConfigType.LANGUAGE);
            lang++;

            switch (md.m_doc_id)
            {
				case 11:
				case 12:
				case 13:
				case 14:
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				case 37:
				case 2:
				case 3:
					{
						// These doc ids fill one parameter, base 9 item 0 as a string.
						md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][0].str);
					}break;
				case 15:
				case 16:
                    {
                        DocmBaseData.AlliancePosition ap;
                        ap = new DocmBaseData.AlliancePosition();
                        string position = string.Empty;
                        // 15 and 16 read an alliance position id and fill in its name, which stays
                        // empty when the id is unknown.
                        if (DocmData.TryAlliancePositionById((int)data["base"][9][0].l, ref ap))
                        {
                            position = ap.name;
                        }
                        md.m_content = DocmData.GetEscLabel(md.m_content, position);
                    } break;
                case 17:
                case 18:
                case 19:
                case 20:
                case 38:
                case 39:
                case 40:
                    {
                        // These fill two parameters, base 9 items 0 and 1 joined by '&'.
                        md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][0].str + "&" + data["base"][9][1].str);
                    } break;
                case 61:
                    {
                        // 61 changes only the title, filling label 46067 with the from name that
                        // the display-type switch above has already set, so that switch must run
                        // first.
                        md.m_title = DocmData.GetEscLabel(46067, md.m_from);
                    } break;
                case 42:
                case 43:
                    {
						int troop_id = 0;
						// 42 and 43 parse a troop id from the text content and fill its name into
						// both content and title; an unknown id shows as the number, and
						// unparsable text gives 0.
						int.TryParse(data["text"]["content"].str, out troop_id);
						DocmBaseData.Troop t = new DocmBaseData.Troop();
						if(!DocmData.TryGetTroopById(troop_id, ref t))
						{
							t.name = troop_id.ToString();
						}
                        md.m_content = DocmData.GetEscLabel(md.m_content, t.name);
                        md.m_title = DocmData.GetEscLabel(md.m_title, t.name);
                    }break;
                case 44:
                    {
						// 44 does the same as 42 and 43 with fort ids.
						int fort_id = 0;
						int.TryParse(data["text"]["content"].str, out fort_id);
						DocmBaseData.Fort f = new DocmBaseData.Fort();
						if(!DocmData.TryFortById(fort_id, ref f))
						{
							f.name = fort_id.ToString();
						}
						md.m_content = DocmData.GetEscLabel(md.m_content, f.name);
						md.m_title = DocmData.GetEscLabel(md.m_title, f.name);
                    }break;
                case 78:
                case 79:
                    {
                        // 78 and 79 use base 9 items 3 and 4 and skip the first three.
                        md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][3].str + "&" + data["base"][9][4].str);
                    } break;
                case 80:
                    {
                        md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][0].str + "&" + data["base"][9][1].str);
						md.m_title = DocmData.GetEscLabel(md.m_title,data["base"][9][0].str);
                    } break;
                case 82:
                    {
                        if (data["base"][9].list_count > 0)
                        {
                            string tip_time = Util.SecToString(data["base"][9][1].l);
							DocmBaseData.TitleDesc t = new DocmBaseData.TitleDesc();
							string title_name = string.Empty; 
							if (DocmData.TryGetTitleDescById(data["base"][9][0].n1, ref t))
							{
								title_name = t.name;
							}
                            string title = title_name;
                            // 82 fills the content with title name and formatted time, and the
                            // title with the title name passed through label 76; with an empty
                            // base 9 list both get an empty parameter.
                            md.m_content = DocmData.GetEscLabel(md.m_content, title + "&" + tip_time);
                            md.m_title = DocmData.GetEscLabel(md.m_title, DocmData.GetEscLabel(76, title));
                        }
                        else
                        {
                            md.m_content = DocmData.GetEscLabel(md.m_content, string.Empty);
                            md.m_title = DocmData.GetEscLabel(md.m_title, string.Empty);
                        }
                    } break;
				case 85:
				{
					// 85 fills a string and, from item 1, a number in its text form; the title
					// gets the string alone.
					md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][0].str + "&" + data["base"][9][1].l.ToString());
					md.m_title = DocmData.GetEscLabel(md.m_title, data["base"][9][0].str);
				} break;
				case 88:
				{
					md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][0].str);
					md.m_title = DocmData.GetEscLabel(md.m_title, data["base"][9][0].str);
				} break;
                case 1002:
                case 1003:
                    {
                        // Three parameters: two numbers and a level turned to text by
                        // ThemeEventModel.GetEventLvString.
                        md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][0].n1 + "&" + data["base"][9][1].n1 + "&" + ThemeEventModel.GetEventLvString(data["base"][9][2].n1));
                    }
                    break;
                case 1004:
                    // 1004 and 1005 read a localized string from base 9 item 0 keyed by the
                    // incremented language number; 1004 adds a number from item 1.
                    md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][0][lang.ToString()].str + "&" + data["base"][9][1].n1);
                    break;
                case 1005:
                    md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][0][lang.ToString()].str);
                    break;
                case 1006:
                    md.m_content = DocmData.GetEscLabel(md.m_content, data["base"][9][0].str);
                    break;
                case 1009:
                    {
                        // 1009 reads each part only when it is valid, otherwise id stays 0 and the
                        // names empty; item 0 is parsed from its ToString form.
                        int id = 0;
						string name = string.Empty;
						string al_name = string.Empty;
						if(JSONObject.IsValid(data["base"][9][0]))
						{
							int.TryParse(data["base"][9][0].ToString(), out id);
						}
						if(JSONObject.IsValid(data["base"][9][1]))
						{
							name = data["base"][9][1].str;
						}
						if(JSONObject.IsValid(data["base"][9][2]))
						{
							al_name = data["base"][9][2].str;
						}
                        md.m_content = DocmData.GetEscLabel(md.m_content, DataUtil.GetFullUserName(al_name, id, name, !string.IsNullOrEmpty(name)));
                    }
                    break;
				case 1010:
				{
					string sender_al = string.Empty;
					string sender_name = string.Empty;
					if(JSONObject.IsValid(data["base"][9][0]))
					{
						sender_al = data["base"][9][0].str;
					}
					if(JSONObject.IsValid(data["base"][9][1]))
					{
						sender_name = data["base"][9][1].str;
					}
					// 1010 shows the sender name alone, or together with the alliance through
					// label 22014 when an alliance is given.
					string al_name = string.IsNullOrEmpty(sender_al) ? sender_name : DocmData.GetEscLabel(22014, sender_al + "&" + sender_name);
					md.m_content = DocmData.GetEscLabel(md.m_content, al_name);
				} break;
				case 1012:
				{
					// 1012 fills the title name and time; the lookup result is not checked, so an
					// unknown title id leaves t with its default name.
					int title_id = data["base"][9][0].n1;
					string tip_time = Util.SecToString(data["base"][9][1].n1);
					DocmBaseData.TitleDesc t = new DocmBaseData.TitleDesc();
					DocmData.TryGetTitleDescById(title_id, ref t);
					md.m_content = DocmData.GetEscLabel(md.m_content, t.name + "&" + tip_time);
				} break;
				case 1013:
				{
					// 1013 turns the list in base 9 item 0 into a reward for its name, then builds
					// the user name from items 1 to 3 and adds the numbers in items 4 and 5.
					List<long> id = new List<long>();
					for (int i = 0; i < data["base"][9][0].list_count; i++)
					{
						id.Add(data["base"][9][0][i].l);
					}
					Reward rw = DataUtil.ParseReward(new GameBaseData.Reward() { list = id });
					string user_name = DataUtil.GetFullUserName(data["base"][9][3].str, data["base"][9][1].n1, data["base"][9][2].str, !string.IsNullOrEmpty(data["base"][9][2].str));
					md.m_content = DocmData.GetEscLabel(md.m_content, rw.m_name + "&" + user_name + "&" + data["base"][9][4].l + "&" + data["base"][9][5].l);
				} break;
				case 1021:
				{
					string time_str = data["text"]["content"].str;
					// 1021 reads the text content as seconds and formats it as a date and time;
					// long.Parse throws if the text is not a number.
					long time = long.Parse(time_str);
					md.m_content = DocmData.GetEscLabel(md.m_content, Util.SecToYMDHMS(time));
				} break;
				case 1025:
				{
					// 1025 needs at least two base 9 items: a reward count and a position id,
					// which CityModel turns into x and y for label 86. With fewer items the
					// content keeps its unfilled form.
					if(data["base"][9].list_count > 1)
					{
						int reward_num = 0;
						int pos_id = 0;
						int.TryParse(data["base"][9][0].str, out reward_num);
						int.TryParse(data["base"][9][1].str, out pos_id);
						Coord coord = CityModel.IdToCoord(pos_id);
						string pos_str = DocmData.GetEscLabel(86, reward_num + "&" + coord.m_x + "&" + coord.m_y);
						md.m_content = DocmData.GetEscLabel(md.m_content, pos_str);
					}
				} break;
				case 1026:
				{
					if(data["base"][9].list_count > 1)
					{
						string name = data["base"][9][0].str;
						int uid = 0;
						int.TryParse(data["base"][9][1].str, out uid);
						int self_id = UserData.GetUserId();
						// 1026 and 1027 show label 28186 instead of the name when the uid in base
						// 9 is the current user; 1027 also adds the name of the capital at the
						// given x and y.
						if(self_id == uid)
						{
							md.m_content = DocmData.GetEscLabel(md.m_content, DocmData.GetLabel(28186));
						}
						else
						{
							md.m_content = DocmData.GetEscLabel(md.m_content, name);
						}
					}
				} break;
				case 1027:
				{
					if(data["base"][9].list_count > 1)
					{
						string name = data["base"][9][0].str;
						int uid = data["base"][9][1].n1;
						int pos_x = data["base"][9][2].n1;
						int pos_y = data["base"][9][3].n1;
						string capital_name = CapitalModel.GetCapitalNameByPosId(pos_x, pos_y);
						int self_id = UserData.GetUserId();
						if(self_id == uid)
						{
							md.m_content = DocmData.GetEscLabel(md.m_content, DocmData.GetLabel(28186) + "&" + capital_name);
						}
						else
						{
							md.m_content = DocmData.GetEscLabel(md.m_content, name + "&" + capital_name);
						}
					}
				} break;
				case 1030:
				{
					// 1030 works like 1012 but reads the title id as a long before casting.
					int title_id = (int)data["base"][9][0].l;
					string tip_time = Util.SecToString(data["base"][9][1].n1);
					DocmBaseData.TitleDesc t = new DocmBaseData.TitleDesc();
					DocmData.TryGetTitleDescById(title_id, ref t);
					md.m_content = DocmData.GetEscLabel(md.m_content, t.name + "&" + tip_time);
				} break;
				case 1031:
				{
					// 1031 reads items 0, 2 and 3 for alliance nick, kingdom and name; item 1 is
					// not read.
					string al_nick = data["base"][9][0].str;
					int kid = (int)data["base"][9][2].l;
					string name = data["base"][9][3].str;
					string user_name = DataUtil.GetFullUserName(al_nick, kid, name, !string.IsNullOrEmpty(name));
					md.m_content = DocmData.GetEscLabel(md.m_content, user_name);
				} break;
				case 1032:
				{
					// 1032 reads level, kingdom and position only when base 9 is long enough,
					// defaulting to 0; the content gets the building name plus label 60048 with
					// kingdom and coordinates, and the title the building name.
					long building_id = data["base"][9][0].l;
					long building_lv = 0;
					long building_kid = 0;
					long building_pos = 0;
					if(data["base"][9].list_count >= 2)
					{
						building_lv = data["base"][9][1].l;
					}
					if(data["base"][9].list_count >= 4)
					{
						building_kid = data["base"][9][3].l;
					}
					if(data["base"][9].list_count >= 5)
					{
						building_pos = data["base"][9][4].l;
					}
					AllianceBuildingDetail building = AllianceBuildingModel.GetAllianceBuildingDetailById(building_id);
					Coord coord = CityModel.IdToCoord(building_pos);
					string building_str = string.Empty;
					building_str = building.m_name + " " + DocmData.GetEscLabel(60048, building_kid + "&" + coord.m_x + "&" + coord.m_y);
					md.m_content = DocmData.GetEscLabel(md.m_content, building_str);
					md.m_title = DocmData.GetEscLabel(md.m_title, building.m_name);
				} break;
            }
		}
		else
		{	// 服务端table id为0时通过这里获取数据
			
            // Doc id 0 or below: title, content and translation come from the server text, the
            // translation only under the player's language id.
            md.m_title = data ["text"]["title"].str;
			md.m_content = data ["text"] ["content"].str;
			md.m_translate_content = string.Empty;

			// 显示翻译消息
			if (data ["text"].HasField ("translate"))
			{
				md.m_raw_language = (int)data ["text"] ["translate"] ["raw_lang"].l;
                int lang_id = UserData.GetLanguageId();
				if (data ["text"] ["translate"].HasField (lang_id.ToString()))
				{
					md.m_translate_title = data["text"]["translate"][lang_id.ToString()]["title"].str;
                    md.m_translate_content = data["text"]["translate"][lang_id.ToString()]["content"].str;
				}
				else
				{
					md.m_translate_title = string.Empty;
					md.m_translate_content = string.Empty;
				}
			}
		}

        if (md.m_display_type == 7)
        {
            // Type 7 replaces the sender id with base 9 item 0 only after all other parsing, so
            // the title lookup above still used the sender id from base 3.
            md.m_player_id.m_sender_id = data["base"][9][0].l;
        }
		
		return md;
	}



	/// <summary>
	/// Fills a label with a troop name for doc ids 42 and 43 or a fort name for 44, parsed from the
	/// given id string, falling back to that string when the id is unknown; any other doc id
	/// returns the label unchanged. Example: doc 44 with "7" looks up fort 7.
	/// </summary>
	private static string GetTitleStr(int doc_id, string content, string troop_id)
	{
		int introop_id =0;
		string str = string.Empty;
        switch(doc_id)
		{
			case 42:
			case 43:
			{
					int.TryParse(troop_id, out introop_id);
					DocmBaseData.Troop t = new DocmBaseData.Troop();
					if(!DocmData.TryGetTroopById(introop_id,ref t))
					{
						t.name = troop_id;
					}
					str = DocmData.GetEscLabel(content, t.name);
			}
                break;
			case 44:
                {
					int.TryParse(troop_id, out introop_id);
					DocmBaseData.Fort f = new DocmBaseData.Fort();
					if(!DocmData.TryFortById(introop_id,ref f))
					{
						f.name = troop_id;
					}
					str = DocmData.GetEscLabel(content, f.name);
                }
                break;
            default:
            {
                str = content;
            } break;
		}
		return str;
	}

	// parse alliance info
	private static AllianceInfo ParseAllianceInfo(JSONObject data, long mail_time)
	{
		// m_valid is true while the mail is no older than Const.MAIL_APPLICATION_VALID_TIME in
		// game time. Example, if that time were 3600: a mail at 1000 read at 4500 is 3500 old and
		// valid, read at 4700 it is not.
		AllianceInfo ai = new AllianceInfo ();
        ai.m_valid = TimerManager.GameTime() - mail_time <= Const.MAIL_APPLICATION_VALID_TIME;
		ai.m_svr_id = (int)data ["sid"].l;
		ai.m_chancellor_id = data ["oid"].l;
		ai.m_chancellor = data ["oname"].str;
		ai.m_al_id = data ["aid"].l;
		ai.m_name = data ["alname"].str;
		ai.m_short_name = data ["al_nick"].str;
		ai.m_force = data ["force"].l;
		ai.m_force_kill = data ["force_kill"].l;
		ai.m_member_num = (int)data ["member"].l;
		ai.m_desc = data ["desc"].str;
		ai.m_language_id = (int)data ["lang"].l;
		ai.m_policy = (int)data ["policy"].l;
		ai.m_gift_point = AllianceModel.GetGiftLevelByPoint((int)data ["gift_point"].l);
		ai.m_flag = (int)data ["flag"].l;

        ai.m_relation = AllianceModel.GetAllianceRelation((int)ai.m_al_id);
        ai.m_icon_name = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_FLAG_BIG, (int)data["flag"].l);
        // The member limit is read from game data, not from the mail.
        ai.m_member_limit = GameData.GetBasicFactor(7);
        ai.m_language = AllianceModel.GetLanguageDesc((int)data["lang"].l);

		// Star rating and the two ranks are optional and keep their defaults when absent.
		if(data.HasField("al_star"))
		{
			ai.m_al_star = (int)data ["al_star"].l;
		}

		if(data.HasField("force_rank"))
		{
			ai.m_force_rank = (int)data ["force_rank"].l;
		}

		if(data.HasField("troop_kill_rank"))
		{
			ai.m_troop_kill_rank = (int)data ["troop_kill_rank"].l;
		}
		
		return ai;
	}

    // 解析对话面板所需信息
    public static PlayerMail ParsePlayerMail(DetailMailList dml)
    {
        // Builds the conversation view of a player or support thread: counts and heading from the
        // list, the other party, star and block state from the first mail, and one MailChat per
        // mail in list order. An empty thread leaves the player id unset, and star and block
        // false.
        PlayerMail p_mail = new PlayerMail();
        p_mail.m_playname = dml.m_title_name;
        p_mail.m_cur_page = dml.m_cur_page;
        p_mail.m_total_num = dml.m_mail_sum;
        p_mail.m_unread_num = dml.m_unread_num;

        p_mail.m_star = false;
        p_mail.m_block = false;
        if (dml.m_mail_detail_list.Count > 0)
        {
            p_mail.m_player_id = dml.m_mail_detail_list[0].m_player_id;
            if (dml.m_mail_detail_list[0].m_player_id.m_sender_id == UserData.GetUserId())
            {
                p_mail.m_receive_id = dml.m_mail_detail_list[0].m_player_id.m_receiver_id;
                // The blacklist is checked with the other party's id cast to int.
                p_mail.m_block = BlackListModel.IsInBlackList((int)dml.m_mail_detail_list[0].m_player_id.m_receiver_id);
            }
            else
            {
                p_mail.m_receive_id = dml.m_mail_detail_list[0].m_player_id.m_sender_id;
                p_mail.m_block = BlackListModel.IsInBlackList((int)dml.m_mail_detail_list[0].m_player_id.m_sender_id);
            }

            p_mail.m_star = dml.m_mail_detail_list[0].m_star;
        }

        List<MailChat> md_list = new List<MailChat>();
        MailChat md = new MailChat();
        foreach (MailDetail m_detial in dml.m_mail_detail_list)
        {
            md = ParseMailChat(m_detial);
            md_list.Add(md);
        }

        p_mail.m_mail_detail_list = md_list;

        return p_mail;
    }

    // 解析chat
    public static MailChat ParseMailChat(MailDetail md)
    {
        MailChat mc = new MailChat();

        mc.m_id = md.m_id;

        mc.m_from = md.m_from;
        // Send type 5 shows the support mail icon instead of the sender's avatar.
        if (md.m_send_type == 5)
        {
            mc.m_from_icon = DataUtil.GetIconName(ICON_TYPE.MAIL_ICON, 3);
        }
        else
        {
            mc.m_from_icon = DataUtil.GetIconName(ICON_TYPE.PLAYER, md.m_sender_avatar);
        }

        mc.m_content = md.m_content;
        mc.m_translate_content = md.m_translate_content;
        mc.m_raw_language = md.m_raw_language;
        mc.m_time = md.m_time;
        // m_sendself compares the sender id with the current user, so support mails sent by the
        // player count as its own once the sender id is made positive.
        mc.m_sendself = md.m_player_id.m_sender_id == UserData.GetUserId();

        // 解析礼包
        mc.m_gift_id = md.m_gift_id;
        mc.m_is_gift_collect = md.m_has_collect_reward;
		mc.m_is_pick_type = md.m_is_pick_type;
        mc.m_gift_icon = DataUtil.GetIconName(ICON_TYPE.GIFT, md.m_gift_id);

        // 解析奖励领取
        mc.m_reward_list = md.m_reward_list;
        
        mc.m_sender_main_title = md.m_sender_main_title;
        mc.m_receiver_main_title = md.m_receiver_main_title;

        return mc;
    }
	#endregion
	
	#region operations
    /// <summary>
    /// Applies one change to the first brief with this id in the main list and to the counters.
    /// flag becomes false when there was nothing to change; an id that is not found leaves
    /// everything, flag included, as it was. Each case copies the brief out, changes it and writes
    /// it back.
    /// </summary>
    private static void OperateMailInTotalList(long mail_id, int op_type, int operate_type, ref bool flag)
    {
        // update total mail list
        MailBrief mb = new MailBrief();
        for (int i = 0; i < m_main_mail_list.m_mail_brief_list.Count; ++i)
        {
            if (mail_id == m_main_mail_list.m_mail_brief_list[i].m_id)
            {
                mb = m_main_mail_list.m_mail_brief_list[i];
                switch (operate_type)
                {
                    case OperateScope.OP_READ:
                        {
                            // For one mail the brief, list and global unread counts each drop by 1
                            // when the brief has unread mail. For a whole thread the brief's count
                            // is subtracted from the list total, which then replaces the global
                            // count. Example: list 12 and brief 5 give list 7 and global 7. In
                            // both cases the brief is marked read.
                            if (op_type == OperatType.OP_ONE)
                            {
                                // 如果时单封那么判读邮件为已读也就是可以
                                if (mb.m_unread_num > 0)
                                {
                                    mb.m_unread_num--;
                                    m_main_mail_list.m_unread_num--;
                                    m_unread_num--;
                                }
                                else
                                {
                                    flag = false;
                                }
                            }
                            else
                            {
                                if (mb.m_unread_num > 0)
                                {
                                    m_main_mail_list.m_unread_num -= mb.m_unread_num;
                                    m_unread_num = m_main_mail_list.m_unread_num;
                                    mb.m_unread_num = 0;
                                }
                                else
                                {
                                    flag = false;
                                }
                            }
                            mb.m_has_read = true;
                            m_main_mail_list.m_mail_brief_list[i] = mb;
                        }
                        break;
                    case OperateScope.OP_DELETE:
                        {
                            // For one mail the brief's total drops by one, and at 0 the brief
                            // leaves the list and the list sum drops. For a whole thread the brief
                            // is removed only if it shows neither a pending reward nor a star.
                            if (op_type == OperatType.OP_ONE)
                            {
                                mb.m_total_num--;
                                m_main_mail_list.m_mail_brief_list[i] = mb;
                                if (m_main_mail_list.m_mail_brief_list[i].m_total_num == 0)
                                {
                                    m_main_mail_list.m_mail_brief_list.Remove(m_main_mail_list.m_mail_brief_list[i]);
                                    m_main_mail_list.m_mail_sum--;
                                }
                            }
                            else
                            {
                                if (!mb.m_has_reward && !mb.m_star)
                                {
                                    m_main_mail_list.m_mail_sum--;
                                    m_main_mail_list.m_mail_brief_list.Remove(m_main_mail_list.m_mail_brief_list[i]);
                                }
                                else
                                {
                                    flag = false;
                                }
                            }
                        }
                        break;
                    case OperateScope.OP_STAR:
                        {
                            if (!mb.m_star)
                            {
                                mb.m_star = true;
                                m_main_mail_list.m_mail_brief_list[i] = mb;
                            }
                        }
                        break;
                    case OperateScope.OP_UNSTAR:
                        {
                            // This counts how many mails in the cached thread are starred. The
                            // brief loses its star only when no starred mail is left. A thread
                            // that is not cached counts 0, so its star is cleared.
                            DetailMailList dml = GetDetailMailList(mb);
                            int count = 0;
                            for (int j = 0; j < dml.m_mail_detail_list.Count; ++j)
                            {
                                MailDetail md = dml.m_mail_detail_list[j];
                                if (md.m_star)
                                {
                                    count++;
                                }
                            }

                            // 如果此时被收藏的数目已经为0 那么找不到收藏记录了 即更新为低级
                            if (mb.m_star && count == 0)
                            {
                                mb.m_star = false;
                                m_main_mail_list.m_mail_brief_list[i] = mb;
                            }
                        }
                        break;
                    case OperateScope.OP_REWARD:
                        {
                            // The reward mark goes only when IntegrateMailHasReward finds no
                            // uncollected reward left in the cached thread of that type; for the
                            // types it does not scan it reports none, so the mark goes at once.
                            if (mb.m_has_reward)
                            {
								if(!IntegrateMailHasReward(mb.m_display_type))
								{
									mb.m_has_reward = false;
									m_main_mail_list.m_mail_brief_list[i] = mb;
								}
                            }else
                            {
                                flag = false;
                            }
                        } break;
                    case OperateScope.OP_AVAILABLE:
                        {
							Debug.Log ("do nothing in main_mail_list");
                        }break;

                }

                // Stops at the first match, so only one brief changes per call.
                break;
            }
        }
		
    }

	/// <summary>
	/// Reports whether the cached thread of a grouped type still holds a reward not yet collected,
	/// stopping at the first one found. Types 0, 4, 10, 11, 15 and any unlisted type report false.
	/// </summary>
	private static bool IntegrateMailHasReward(int type)
	{
		bool has_reward = false;
		switch (type)
		{
			case 0:
            case 10:
				break;
			case 4:
			case 11:
				break;
			case 1:
            case 2:
			case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 12:
            case 13:
            case 14:
            case 16:
            case 17:
                {
                    DetailMailList dml = new DetailMailList();
                    if (m_integrate_mail_hash.ContainsKey(type))
                    {
                        dml = (DetailMailList)m_integrate_mail_hash[type];
                    }
                    for (int j = 0; j < dml.m_mail_detail_list.Count; ++j)
                    {
                        MailDetail md = dml.m_mail_detail_list[j];
                        if (md.m_has_reward && !md.m_has_collect_reward)
                        {
                            has_reward = true;
                            break;
                        }
                    }
                } break;
		}

		return has_reward;
	}

    /// <summary>
    /// Applies a change to the cached thread holding the mail, then to its brief. A thread that is
    /// not cached counts as success and only the brief is updated. A changed thread is stored again
    /// under the same key unless a delete emptied it. Returns false when the cached thread had
    /// nothing to change, when the type matches no table, or when the brief update reports nothing
    /// to change.
    /// </summary>
    private static bool OperateMail(long mail_id, int op_type, int type, int operate_type)
    {
        bool flag = false;

        // 这里的备份好像有点多余
        bool is_need_move = false;
        long refresh_brief_id = mail_id;
        
        switch (type)
        {
			case 0:
            case 10:
                {
                    PlayerId id = new PlayerId();
                    // Player threads are found by scanning every cached thread for the mail id;
                    // when none holds it, the key comes from a fresh PlayerId, and an uncached key
                    // counts as success.
                    foreach (DictionaryEntry hash in m_player_mail_hash)
                    {
                        foreach (MailDetail md in ((DetailMailList)hash.Value).m_mail_detail_list)
                        {
                            if (md.m_id == mail_id)
                            {
                                id = md.m_player_id;
                                break;
                            }
                        }
                    }

                    long other_p_id = GetOtherPlayerId(id);
                    if (m_player_mail_hash.ContainsKey(other_p_id))
                    {
                        DetailMailList dml = (DetailMailList)m_player_mail_hash[other_p_id];
                        if (OperateMailList(mail_id, op_type, operate_type, ref dml, ref is_need_move))
                        {
                            // The entry is removed and added back rather than updated, so a thread
                            // that a delete emptied is simply not added back.
                            m_player_mail_hash.Remove(other_p_id);
                            // The brief is then looked up by the thread's current first mail,
                            // falling back to the given id for an empty thread.
                            long refresh_id = GetFirstMailInDetailList(dml.m_mail_detail_list).m_id;
                            if (refresh_id != MailDetail.INVALID_MAIL_ID)
                            {
                                refresh_brief_id = refresh_id;
                            }
                            if (!is_need_move)
                            {
                                m_player_mail_hash.Add(other_p_id, dml);
                            }

                            flag = true;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                }
                break;
            case 1:
            case 2:
            case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                { // 这里是一样的啦
                    if (m_integrate_mail_hash.ContainsKey(type))
                    {
                        DetailMailList dml = (DetailMailList)m_integrate_mail_hash[type];
                        if (OperateMailList(mail_id, op_type, operate_type, ref dml, ref is_need_move))
                        {
                            m_integrate_mail_hash.Remove(type);
                            long refresh_id = GetFirstMailInDetailList(dml.m_mail_detail_list).m_id;
                            if (refresh_id != MailDetail.INVALID_MAIL_ID)
                            {
                                refresh_brief_id = refresh_id;
                            }
                            if (!is_need_move)
                            {
                                m_integrate_mail_hash.Add(type, dml);
                            }

                            flag = true;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                } break;
            case 4:
                {
                    if (m_system_encourage_mail_hash.ContainsKey(mail_id))
                    {
                        DetailMailList dml = (DetailMailList)m_system_encourage_mail_hash[mail_id];
                        if (OperateMailList(mail_id, op_type, operate_type, ref dml, ref is_need_move))
                        {
                            m_system_encourage_mail_hash.Remove(mail_id); 
                            long refresh_id = GetFirstMailInDetailList(dml.m_mail_detail_list).m_id;
                            if (refresh_id != MailDetail.INVALID_MAIL_ID)
                            {
                                refresh_brief_id = refresh_id;
                            }
                            if (!is_need_move)
                            {
                                m_system_encourage_mail_hash.Add(mail_id, dml);
                            }

                            flag = true;
                        }
                    }
                    else
                    {
                        flag = true;
                    }
                }
                break;
        }

        if (flag)
        {
            OperateMailInTotalList(refresh_brief_id, op_type, operate_type, ref flag);
        }

        return flag;
    }

    /// <summary>
    /// Changes one mail, on the OP_ONE path, or every mail in the thread, and returns true if
    /// anything changed. need_remove is set when a delete leaves the thread empty, which tells
    /// OperateMail not to store it again.
    /// </summary>
    private static bool OperateMailList(long mail_id, int op_type, int operate_type, ref DetailMailList detailml, ref bool need_remove)
    {
        bool flag = false;
        if (op_type == OperatType.OP_ONE)
        {
            for (int i = 0; i < detailml.m_mail_detail_list.Count; ++i)
            {
                if (detailml.m_mail_detail_list[i].m_id == mail_id)
                {
                    switch (operate_type)
                    {
                        case OperateScope.OP_READ:
                            {
                                if (!detailml.m_mail_detail_list[i].m_has_read)
                                {
                                    // The unread count drops only for a mail not yet read, so
                                    // repeating the call on the same mail changes nothing and
                                    // returns false.
                                    detailml.m_unread_num--;
                                    MailDetail md = detailml.m_mail_detail_list[i];
                                    md.m_has_read = true;
                                    detailml.m_mail_detail_list[i] = md;
                                    flag = true;
                                }
                            }
                            break;
                        case OperateScope.OP_DELETE:
                            {
                                if (!detailml.m_mail_detail_list[i].m_star)
                                {
                                    // A mail can be deleted only when it is not starred and has no
                                    // reward or has collected it. Deleting lowers the sum; at 0
                                    // the thread is marked for removal.
                                    if (!detailml.m_mail_detail_list[i].m_has_reward || (detailml.m_mail_detail_list[i].m_has_reward && detailml.m_mail_detail_list[i].m_has_collect_reward))
                                    {
                                        long refresh_mail_id = detailml.m_mail_detail_list[i].m_id;
                                        detailml.m_mail_detail_list.Remove(detailml.m_mail_detail_list[i]);
                                        detailml.m_mail_sum--;
                                        if (detailml.m_mail_sum == 0)
                                        {
                                            need_remove = true;
                                        }
                                        else
                                        {
                                            // Otherwise the brief whose id is the deleted mail's
                                            // id is replaced by one built from the new first mail;
                                            // it is found only when the deleted mail was the
                                            // thread's head.
                                            UpdateMailInTotalList(refresh_mail_id, ParseMailBrief(GetFirstMailInDetailList(detailml.m_mail_detail_list)));
                                        }
                                        flag = true;
                                    }
                                }
                            }
                            break;
                        case OperateScope.OP_STAR:
                            {
                                if (!detailml.m_mail_detail_list[i].m_star)
                                {
                                    MailDetail md = detailml.m_mail_detail_list[i];
                                    md.m_star = true;
                                    detailml.m_mail_detail_list[i] = md;
                                    flag = true;
                                }
                            }
                            break;
                        case OperateScope.OP_UNSTAR:
                            {
                                if (detailml.m_mail_detail_list[i].m_star)
                                {
                                    MailDetail md = detailml.m_mail_detail_list[i];
                                    md.m_star = false;
                                    detailml.m_mail_detail_list[i] = md;
                                    flag = true;
                                }
                            }
                            break;
                        case OperateScope.OP_REWARD:
                            {
                                if (detailml.m_mail_detail_list[i].m_has_reward && !detailml.m_mail_detail_list[i].m_has_collect_reward)
                                {
                                    MailDetail md = detailml.m_mail_detail_list[i];
                                    md.m_has_collect_reward = true;
                                    detailml.m_mail_detail_list[i] = md;
                                    flag = true;
                                }
                            }
                            break;
                        case OperateScope.OP_AVAILABLE:
                            {
                                if (detailml.m_mail_detail_list[i].m_is_available)
                                {
                                    MailDetail md = detailml.m_mail_detail_list[i];
                                    md.m_is_available = false;
                                    detailml.m_mail_detail_list[i] = md;
                                    flag = true;
                                }
                            }
                            break;
                    }

                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < detailml.m_mail_detail_list.Count; ++i)
            {
                switch (operate_type)
                {
                    case OperateScope.OP_READ:
                        {
                            if (!detailml.m_mail_detail_list[i].m_has_read)
                            {
                                // On the whole-thread path the unread count is set to 0 as soon as
                                // any unread mail is found, and every unread mail is marked read.
                                detailml.m_unread_num = 0;
                                MailDetail md = detailml.m_mail_detail_list[i];
                                md.m_has_read = true;
                                detailml.m_mail_detail_list[i] = md;
                                flag = true;
                            }
                        }
                        break;
                    case OperateScope.OP_DELETE:
                        {
                            if (!detailml.m_mail_detail_list[i].m_star)
                            {
                                if (!detailml.m_mail_detail_list[i].m_has_reward || (detailml.m_mail_detail_list[i].m_has_reward && detailml.m_mail_detail_list[i].m_has_collect_reward))
                                {
                                    // On the whole-thread path the first deletable mail found
                                    // clears the thread through DetailMailList.Clear and marks it
                                    // for removal.
                                    detailml.Clear();
                                    need_remove = true;
                                    flag = true;
                                }
                            }
                        }
                        break;
                    case OperateScope.OP_STAR:
                        {
                            if (!detailml.m_mail_detail_list[i].m_star)
                            {
                                MailDetail md = detailml.m_mail_detail_list[i];
                                md.m_star = true;
                                detailml.m_mail_detail_list[i] = md;
                                flag = true;
                            }
                        }
                        break;
                    case OperateScope.OP_UNSTAR:
                        {
                            if (detailml.m_mail_detail_list[i].m_star)
                            {
                                MailDetail md = detailml.m_mail_detail_list[i];
                                md.m_star = false;
                                detailml.m_mail_detail_list[i] = md;
                                flag = true;
                            }
                        }
                        break;
                    case OperateScope.OP_REWARD:
                        {
                            if (detailml.m_mail_detail_list[i].m_has_reward && !detailml.m_mail_detail_list[i].m_has_collect_reward)
                            {
                                MailDetail md = detailml.m_mail_detail_list[i];
                                md.m_has_collect_reward = true;
                                detailml.m_mail_detail_list[i] = md;
                                flag = true;
                            }
                        }
                        break;
                }
            }
        }
        
        return flag;
    }

    /// <summary>
    /// Returns the first mail, or for an empty list a new MailDetail whose id is INVALID_MAIL_ID,
    /// which callers test instead of null.
    /// </summary>
    private static MailDetail GetFirstMailInDetailList(List<MailDetail> md_list)
    {
        MailDetail md = new MailDetail();
        md.m_id = MailDetail.INVALID_MAIL_ID;
		if(md_list.Count > 0)
		{
			md = md_list[0];
		}

        return md;
    }

    /// <summary>
    /// Replaces the brief with the given id by mb at the same position and carries over the old
    /// unread and total counts; nothing happens when no brief has that id.
    /// </summary>
    private static void UpdateMailInTotalList(long mail_id, MailBrief mb)
    {
        for (int i = 0; i < m_main_mail_list.m_mail_brief_list.Count; ++i)
        {
            if (mail_id == m_main_mail_list.m_mail_brief_list[i].m_id)
            {
                mb.m_unread_num = m_main_mail_list.m_mail_brief_list[i].m_unread_num;
                mb.m_total_num = m_main_mail_list.m_mail_brief_list[i].m_total_num;
                m_main_mail_list.m_mail_brief_list.Remove(m_main_mail_list.m_mail_brief_list[i]);
                m_main_mail_list.m_mail_brief_list.Insert(i, mb);
                break;
            }
        }
    }

    /// <summary>
    /// Marks each mail of the cached thread of this type as no longer available, one call at a
    /// time; an uncached type is left alone.
    /// </summary>
    public static void UpdateInviteMail(int type)
    {
        if (m_integrate_mail_hash.ContainsKey(type))
        {
            DetailMailList dml = (DetailMailList)m_integrate_mail_hash[type];
            for (int i = 0; i < dml.m_mail_detail_list.Count; ++ i)
            {
                MailDetail mail_detail = dml.m_mail_detail_list[i];
                OperateMail(mail_detail.m_id, OperatType.OP_ONE, type, OperateScope.OP_AVAILABLE);
            }
        }
    }

    /// <summary>
    /// True only when the id is on a loaded page and its brief still counts unread mail.
    /// </summary>
    public static bool HasUnreadInMainList(long mail_id)
    {
        for (int i = 0; i < m_main_mail_list.m_mail_brief_list.Count; ++i)
        {
            if (mail_id == m_main_mail_list.m_mail_brief_list[i].m_id && m_main_mail_list.m_mail_brief_list[i].m_unread_num > 0)
            {
                return true;
            }
        }

        return false;
    }
    #endregion
	
	#region other operations
    // 这些类型的邮件没有次级列表 整体
    public static bool IsThisTypeHaveSecondList(int type)
    {
        // Returns false for 0, 4 and 10, whose threads are keyed by player or mail id, true for 1
        // to 3, 5 to 9 and 11 to 17, the types keyed by display type, and false for anything else.
        bool flag = false;
        switch (type)
        {
            case 0:
            case 4:
            case 10:
                {
                    flag = false;
                } break;
            case 1:
            case 2:
            case 3:
            case 5:
            case 6:
            case 7:
            case 8:
            case 9:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
                {
                    flag = true;
                }
                break;
        }

        return flag;
    }

	// 拉取主列表数据, 将回调在单独的界面协议中实现
	public static MdNetParam RequestMainMailList(int page = 1)
    {
		// Only builds the mail_get request with the page number; sending it is left to the caller.
		return new MdNetParam (Const.s_server_url, "mail_get", 3, false, false, false, false, false) { m_cur_page = page };
    }

	// 2级拉取, 简要
	public static MdNetParam RequestSecondMailList(MailBrief mb, int page = 1)
    {
		// key0 to key3 carry the display type, sender id, receiver id and mail id of the brief,
		// with the page number set on the request.
		MdNetParam req = new MdNetParam (Const.s_server_url, "mail_detail_get", 3, false, false, false, false, false);
		req.AddParam ("key0", mb.m_display_type);
		req.AddParam ("key1", mb.m_player_id.m_sender_id);
		req.AddParam ("key2", mb.m_player_id.m_receiver_id);
		req.AddParam ("key3", mb.m_id);
		req.m_cur_page = page;

		return req;
    }

	// 2级拉取, 详细
	public static MdNetParam RequestSecondMailList(MailDetail md, int page = 1)
	{
		MdNetParam req = new MdNetParam (Const.s_server_url, "mail_detail_get", 3, false, false, false, false, false);
		req.AddParam ("key0", md.m_display_type);
		req.AddParam ("key1", md.m_player_id.m_sender_id);
		req.AddParam ("key2", md.m_player_id.m_receiver_id);
		req.AddParam ("key3", md.m_id);
		req.m_cur_page = page;
		
		return req;
	}

	/// <summary>
	/// The same request from separate values, with sender and receiver passed as int.
	/// </summary>
	public static MdNetParam RequestSecondMailList(int display_type, int sender_id, int receiver_id, long mail_id, int page = 1)
    {
		MdNetParam req = new MdNetParam (Const.s_server_url, "mail_detail_get", 3, false, false, false, false, false);
		req.AddParam ("key0", display_type);
		req.AddParam ("key1", sender_id);
		req.AddParam ("key2", receiver_id);
		req.AddParam ("key3", mail_id);
		req.m_cur_page = page;
		
		return req;
    }


	// 标记已读 类型由外围判断
	public static MdNetParam RequestMarkAsReadMailList(List<MailParam> mail_list)
    {
		// The list string is op type and mail id per entry, such as "1:501,0:502", and the
		// trailing comma is cut off; an empty list would make Remove throw on length -1, so
		// callers build a request only with at least one entry.
		MdNetParam req = new MdNetParam (Const.s_server_url, "mail_read", 3, false, false, false, false, false);
		string list = string.Empty;
		foreach (MailParam p in mail_list)
		{
			list = list + p.m_op_type + ":" + p.m_mail_id + ",";
		}
		list = list.Remove (list.Length - 1);
		req.AddParam ("key0", list);

        return req;
    }
    // 删除
    public static MdNetParam RequestDeleteMailList(List<MailParam> mail_list)
    {
        // Same list format as the read request, for mail_del.
        MdNetParam req = new MdNetParam(Const.s_server_url, "mail_del", 3, false, false, false, false, false);
        string list = string.Empty;
        foreach (MailParam p in mail_list)
        {
            list = list + p.m_op_type + ":" + p.m_mail_id + ",";
        }
        list = list.Remove(list.Length - 1);
        req.AddParam("key0", list);
        
        return req;
    }
    // 收藏
    public static MdNetParam RequestStarMailList(List<MailParam> mail_list)
    {
        MdNetParam req = new MdNetParam(Const.s_server_url, "mail_star", 3, false, false, false, false, false);
        string list = string.Empty;
        foreach (MailParam p in mail_list)
        {
            list = list + p.m_op_type + ":" + p.m_mail_id + ",";
        }
        list = list.Remove(list.Length - 1);
        req.AddParam("key0", list);
        
        return req;
    }
    // 取消收藏
    public static MdNetParam RequestUnstarMailList(List<MailParam> mail_list)
    {
        MdNetParam req = new MdNetParam(Const.s_server_url, "mail_unstar", 3, false, false, false, false, false);
        string list = string.Empty;
        foreach (MailParam p in mail_list)
        {
            list = list + p.m_op_type + ":" + p.m_mail_id + ",";
        }
        list = list.Remove(list.Length - 1);
        req.AddParam("key0", list);
        
        return req;
    }

	// 领取魔晶等奖励协议
	public static MdNetParam RequestCollectMailReward(long id)
	{
		MdNetParam req = new MdNetParam (Const.s_server_url, "mail_reward_collect", 3, false, false, false, false, false);
		req.AddParam ("key0", id);
		
		return req;
	}

	// 领取奖励后需要缓存内存看起来用户会更舒服点
	public static void CacheCollectMailReward(MailDetail md)
	{
		// Marks this one mail's reward collected in its cached thread and then updates the reward
		// mark of its brief.
		OperateMail (md.m_id, OperatType.OP_ONE, md.m_display_type, OperateScope.OP_REWARD);
	}

    // 同意联盟邮件后需要缓存内存看起来用户会更舒服点
    public static void CacheAcceptAllianceInvite(MailDetail md)
    {
        // Marks all cached mails of display type 5 unavailable.
        UpdateInviteMail(5);
    }

	// 申请加入
	public static MdNetParam RequestAlInvitedJoin(long aid)
	{
		MdNetParam req = new MdNetParam(Const.s_server_url, "al_invited_join", 3, false, false, false, false, false);
		req.AddParam ("key0", aid);
		return req;
	}

	// 发送邮件ByName
    public static MdNetParam RequestSendMail(int send_type, string name, string content)
    {
		// key2 is sent empty in every send request; key1 carries the target, here a name, and key3
		// the text.
		MdNetParam req = new MdNetParam(Const.s_server_url, "mail_send", 3, false, false, false, false, false);
		req.AddParam ("key0", send_type);
		req.AddParam ("key1", name);
		req.AddParam ("key2", string.Empty);
		req.AddParam ("key3", content);
        
		return req;
    }

	// 发送邮件ByID
    public static MdNetParam RequestSendMail(int send_type, int uid, string content)
    {
		MdNetParam req = new MdNetParam(Const.s_server_url, "mail_send_by_id", 3, false, false, false, false, false);
		req.AddParam ("key0", send_type);
		req.AddParam ("key1", uid);
		req.AddParam ("key2", string.Empty);		
		req.AddParam ("key3", content);
        
		return req;
    }

    // 发送邮件
    public static MdNetParam RequestSendMail(SendMail sm)
    {
		// Send type decides key1: 0 joins the user names with ':' after dropping the leading one,
		// 1 sends the alliance name, 4 the support label. Any other type logs an error and the
		// request is returned without key1. Example: users a and b give "a:b"; an empty user list
		// gives an empty key1.
		MdNetParam req = new MdNetParam(Const.s_server_url, "mail_send", 3, false, false, false, false, false);
		req.AddParam ("key0", sm.m_send_type);
		req.AddParam ("key2", string.Empty);

		req.AddParam ("key3", DataUtil.ReFormatString(sm.m_content));
		switch(sm.m_send_type)
		{

		case 0:
		{
			string list = string.Empty;
			foreach(string name in sm.m_user_list)
			{
				list = list + ":" + name;
			}
			if(!string.IsNullOrEmpty(list))
			{	// remove the first ':'
				list = list.Substring(1);
			}
			req.AddParam ("key1", list);
		}break;
		case 1:
			{
				//  备注: 邮件系统把联盟名字押到key1里面往下发
				req.AddParam ("key1", sm.m_alliance_name);
			} break;
		case 4:
			{
				req.AddParam ("key1", DocmData.GetLabel(63022));
			}
			break;
		default:
				Debug.LogError("MAIL_SEND_TYPE Error");
			break;
		}
		return req;
    }
    #endregion
	
	#region data for access
    //客服邮件发送处理
    private static int m_support_id = -1000010;
    /// <summary>
    /// Picks the support entry by server id, using entry 0 for an id out of range, and returns its
    /// a0 field, or the built-in default when that field is empty. The list must hold at least one
    /// entry, since entry 0 is read without a check.
    /// </summary>
    public static string GetSupportMailAddress(int server_id)
    {
        string mail_address = "support@mailhost.example";
        List<DocmBaseData.SupportMail> list = DocmData.GetSupportMailList();
        if (server_id >= list.Count || server_id < 0)
        {
            server_id = 0;
        }

        if (!string.IsNullOrEmpty(list[server_id].a0))
        {
            mail_address = list[server_id].a0;
        }

        return mail_address;
    }

    /// <summary>
    /// Returns the built-in default and reads no table.
    /// </summary>
    public static string GetAccountSupportMailAddress()
    {
        string mail_address = "support@mailhost.example";

        return mail_address;
    }

    //充值邮件发送处理
    public static string GetChargeMailAddress(int server_id)
    {
        // Same lookup as the support address but returns the entry's a1 field.
        string mail_address = "support@mailhost.example";
        List<DocmBaseData.SupportMail> list = DocmData.GetSupportMailList();
        if (server_id >= list.Count || server_id < 0)
        {
            server_id = 0;
        }

        if (!string.IsNullOrEmpty(list[server_id].a1))
        {
            mail_address = list[server_id].a1;
        }

        return mail_address;
    }


    /// <summary>
    /// Reads support mail body 0; when it is missing, the HelpItem keeps its defaults.
    /// </summary>
    public static HelpItem GetSupportMailInfo()
    {
        HelpItem item = new HelpItem();

        DocmBaseData.SupportMailBody mail_body = new DocmBaseData.SupportMailBody();
        if (DocmData.TryGetSupportMailBodyById(0, ref mail_body))
        {
            item.m_title = mail_body.title;
            item.m_content = DataUtil.ReFormatString(mail_body.content);
        }

        return item;
    }

    /// <summary>
    /// Same as the support info but with body 1.
    /// </summary>
    public static HelpItem GetChargeMailInfo()
    {
        HelpItem item = new HelpItem();
        DocmBaseData.SupportMailBody mail_body = new DocmBaseData.SupportMailBody();
        if (DocmData.TryGetSupportMailBodyById(1, ref mail_body))
        {
            item.m_title = mail_body.title;
            item.m_content = DataUtil.ReFormatString(mail_body.content);
        }

        return item;
    }
	#endregion
}
