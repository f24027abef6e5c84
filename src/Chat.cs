/*
 * ChatDetail keeps one channel's messages in a time-sorted dictionary, fed by SendNewMsg for the
 * player's own sends and by InsertMsgData for server rows. Each insert decides visibility,
 * translation state and whether a timestamp is shown, then queues the message in an increment list
 * or a change list. Callers drain those lists with GetAndClearIncChatList, or with
 * GetChangeChatList followed by CleanChangeList. PeakChat keeps the two newest visible messages in
 * a small ring, and Chat is the message record shared by both.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Chat of alliance/indiv/group/system
/// </summary>
public class ChatDetail
{
	#region DataMember
	public string m_channel_id;						// 频道ID

	/// <summary>
	/// Own sends from SendNewMsg are keyed by m_client_time, while server rows from InsertMsgData
	/// are keyed by m_tick_time, so one message can sit under either kind of key.
	/// </summary>
	public SortedDictionary<long,Chat> m_msg_dict;	// 聊天消息键值对  <key,value> = <time,chat>

	public long m_sync_time;						// 同步时间，获取历史数据之后不会变化
	#endregion

	#region Interface
	private List<Chat> m_change_chat_list;	// 改变的聊天数据，用来通知更新
	private List<Chat> m_inc_chat_list;		// 新增的聊天数据，判断这个来做聊天显示

	public bool m_has_req_data; // 是否已经拉取历史数据

	/// <summary>
	/// Key of the last message that got a timing decision. UpdateNeedShowChatTime looks the
	/// previous message up by this value, so it must match a dictionary key.
	/// </summary>
	private long m_prev_chat_time;
	/// <summary>
	/// Counts messages since the last one that showed a time, and is reset to 0 whenever a time is
	/// shown.
	/// </summary>
	private int m_curr_show_time_seq;
	#endregion

	public ChatDetail(string channel_id)
	{
		Init (channel_id);
	}

	public void Init(string channel_id)
	{
		m_channel_id = channel_id;
		m_msg_dict = new SortedDictionary<long, Chat>();
		m_sync_time = 0;

		m_change_chat_list = new List<Chat>();
		m_inc_chat_list = new List<Chat>();

		m_has_req_data = false;

		m_prev_chat_time = 0;
		m_curr_show_time_seq = 0;
	}

	public void ClearData()
	{
		m_msg_dict.Clear();
		m_sync_time = 0;
		
		// New lists are assigned rather than cleared, so a list already returned to a caller keeps
		// its contents.
		m_change_chat_list = new List<Chat>();
		m_inc_chat_list = new List<Chat>();
		
		m_has_req_data = false;
		
		m_prev_chat_time = 0;
		m_curr_show_time_seq = 0;
	}

	public Chat GetChat(long time)
	{
		Chat chat = null;
		m_msg_dict.TryGetValue(time, out chat);

		return chat;
	}

	/// <summary>
	/// Gets all chat list.
	/// </summary>
	/// <returns>The all chat list.</returns>
	public List<Chat> GetAllChatList()
	{
		// The dictionary iterates in ascending key order, and inserting each item at index 0
		// yields newest-first. Messages with m_is_show false are stored but skipped here.
		List<Chat> list = new List<Chat>();

		// 这里reverse是为了渲染的时候翻过来
		foreach(KeyValuePair<long, Chat> kvp in m_msg_dict)
		{
			if(kvp.Value.m_is_show)
				list.Insert(0, kvp.Value);
		}

		return list;
	}

	/// <summary>
	/// 获取新插入的数据放到队尾，除了自己和提交的服务器不一样的数据
	/// </summary>
	/// <returns>The chat list.</returns>
	public List<Chat> GetAndClearIncChatList()
	{
		// Hands over the current list and starts a fresh one, so each new message is returned by
		// only one call.
		List<Chat> list = m_inc_chat_list;
		m_inc_chat_list = new List<Chat>();

		return list;
	}

	/// <summary>
	/// 发送消息，ChatInput使用
	/// </summary>
	/// <param name="chat">Chat.</param>
	public void SendNewMsg(Chat chat)
	{
		// The sync time is overwritten, not maxed, so a send with a smaller tick time lowers it.
		if(!m_msg_dict.ContainsKey(chat.m_client_time))
		{
			m_sync_time = chat.m_tick_time;
			UpdateNeedShowChatTime(chat);

			m_prev_chat_time = chat.m_client_time;
			m_msg_dict[chat.m_client_time] = chat;
			m_inc_chat_list.Add(chat);
		}	
	}
	
	/// <summary>
	/// Inserts the msg data. 
	/// 设计是一个raw的数据，状态渲染，标记，显示处理之类的扔给parser处理
	/// ChatPopItem， KingdomItem， KingdomSelfItem使用
	/// </summary>
	/// <returns>Chat item.</returns>
	/// <param name="json">Json.</param>
	public Chat InsertMsgData(JSONObject json)
	{
		int user_id = UserData.GetUserId ();
		Chat data = new Chat ();
		data.m_msg_type = (int)Define.eChatMsgType.none;
		// On invalid JSON, the returned Chat has type none and nothing is stored or queued.
		if (JSONObject.IsValid (json)) 
		{
			data.m_channel_id = m_channel_id;

			data.m_tick_time = json[0].l;			
			data.m_msg_seq = json[1].l;
			data.m_client_time = json[2].l;
			data.m_msg_type = json[3].n1;
			data.m_origin_lang_id = json[4].n1;
			data.m_content = json[5].str;
			data.m_target_lang_id = json[6].n1;
			data.m_translate_content = json[7].str;
			data.m_user_info_str = json[8].str;
			data.m_can_translate = (json[9].n1 == 1);
			data.m_is_whisper = (json[10].n1 != 0);
			data.m_whisper_target_name = json [11].str;

			string[] contentList = data.m_user_info_str.Split(',');
			// If the first field does not parse, TryParse leaves m_user_id at 0, which is then
			// treated like a system sender.
			if(contentList == null || contentList.Length < 1 || (int)Define.eChatMsgType.system == data.m_msg_type) // 则是系统消息
				data.m_user_id = 0;
			else
			{
				int.TryParse(contentList[0], out data.m_user_id);				
			}
			
			// Must run after m_user_id is set, because a 0 id selects the system-user branch.
			SetChatUserInfo(data);

			data.m_send_status = (int)Define.eSendMsgStatus.success;				
			data.m_is_self = (data.m_user_id == user_id);

			data.SetContentByMsgType();

			data.m_is_show = true;

			// condition 1 频道外的whisper
			if ((int)Define.eChatMsgType.chat == data.m_msg_type)
			{
				if (data.m_is_whisper /* in whisper*/
				    && !data.m_is_self /* other say to me */
				    && data.m_whisper_target_name != UserData.GetUserName())
				{
					data.m_is_show = false;
				}

				// condition 2 黑名单
				int type = ChatChannelModel.GetTypeByChannelId(m_channel_id);
				if (type == (int)Define.eChatType.group
				    || type == (int)Define.eChatType.indiv
				    || type == (int)Define.eChatType.alliance)  // 黑名单模式在这三个聊天
				{
					if (BlackListModel.IsInBlackList(data.m_user_id))
						data.m_is_show = false;
				}
			}


			data.m_need_show_time = false;
			if(data.m_is_show)
			{
				// 这里的上个聊天时间在没拉之前跟拉完之后都是没有的， 目前在拉取的时候手动插入上一个
				if(!(data.m_is_self && 
				     m_msg_dict.ContainsKey(data.m_client_time)))
				{
					// Only a tick time newer than the last decided one gets a fresh decision. An
					// older or equal one copies the flag from a stored message with the same tick
					// key, if there is one.
					if(m_prev_chat_time < data.m_tick_time)
					{
						UpdateNeedShowChatTime(data);

						m_prev_chat_time = data.m_tick_time;
					}
					else
					{
						if(m_msg_dict.ContainsKey(data.m_tick_time))
							data.m_need_show_time = m_msg_dict[data.m_tick_time].m_need_show_time;
					}
				}
			}

			// cond translate
			data.m_is_translated = false; // 默认为没有翻译的
			// Being self or matching the current language turns off translation even when the
			// server allowed it.
			if (data.m_is_self || (data.m_origin_lang_id == UserData.GetLanguageId()))
			{
				data.m_can_translate = false;	// 自己的或者当前语种的不需要翻译
			}

			// 可以翻译并且target = 自己的target，并且translate string 有内容
			if (data.m_can_translate 
			    && (data.m_target_lang_id == UserData.GetLanguageId())
			    && !String.IsNullOrEmpty(data.m_translate_content)) 
			{
				data.m_is_translated = true;
			}			

			// Only raises the sync time, so out-of-order rows never move it back.
			if(m_sync_time < data.m_tick_time)
				m_sync_time = data.m_tick_time;

			if(data.m_is_self)
			{
				// A self row whose client time is already a key is the echo of a SendNewMsg entry,
				// and it is dropped rather than stored a second time.
				if(!m_msg_dict.ContainsKey(data.m_client_time))
				{					
					if(!m_msg_dict.ContainsKey(data.m_tick_time))
						m_inc_chat_list.Add(data);
					
					m_msg_dict[data.m_tick_time] = data;
				}
			}
			else
			{
				// Compares the stored values' tick times, so an entry keyed by client time also
				// counts. Any match marks the row as a change to an existing message.
				foreach(KeyValuePair<long, Chat> kvp in m_msg_dict)
				{
					if (kvp.Value.m_tick_time == data.m_tick_time) 
					{
						m_change_chat_list.Add (data);
						break;
					}
				}

				// other 
				// user_name 变化，
				// translate,
				// is_show

				// 存储了不去显示的，不然不好做标记
				if(data.m_is_show && 
				   !m_msg_dict.ContainsKey(data.m_tick_time))
					m_inc_chat_list.Add(data);
				
				// Stored even when hidden, and it replaces any earlier entry with the same tick
				// time.
				m_msg_dict[data.m_tick_time] = data;
			}
		}
		return data;
	}

	private static void SetChatUserInfo(Chat chat)
	{
		ChatUser user = new ChatUser ();
		// system，联盟kd心跳
		if (chat.m_user_id == 0)
		{
			user.m_user_id = 0;
			user.m_user_name = DocmData.GetLabel (112);
		} else {
			string[] contentList = chat.m_user_info_str.Split (','); // 0user_id,1user_name,2al_id,3al_name,4al_nick,5kingdom_id,6title_string,7vip_level,8using_icon_id,9is_vip
			// With fewer than 10 fields, the method returns before assigning m_user_info, so the
			// Chat keeps no user info.
			if (contentList == null || contentList.Length < 10) 
				return;

			int.TryParse (contentList [0], out user.m_user_id);
			user.m_user_name = contentList [1];
			int.TryParse (contentList [2], out user.m_user_al_id);
			user.m_alliance_name = contentList [3];
			user.m_al_nick_name = contentList [4];
			int.TryParse (contentList [5], out user.m_kingdom_id);
			user.m_title_string = contentList [6];
			int.TryParse (contentList [7], out user.m_vip_level);
			int.TryParse (contentList [8], out user.m_player_icon_id);
			int is_vip = 0;
			int.TryParse (contentList [9], out is_vip);
			user.m_is_vip_active = (is_vip == 1);
		}

		chat.m_user_info = user;	
	}

	public List<Chat> GetChangeChatList()
	{
		return m_change_chat_list;
	}

	public void CleanChangeList()
	{
		m_change_chat_list = new List<Chat> ();
	}

	// 根据频道返回类型
	// kingdom, alliance, other
	private int GetChatCategoryByChannelId(string channel_id)
	{
		int rslt = -1;
		// The prefix before the first underscore picks the category, for example "alliance_12"
		// gives 1. An unknown prefix logs an error and gives -1.
		string[] names = channel_id.Split ('_');

		if(null != names && names.Length > 0)
		{
			switch(names[0])
			{
			case "kingdom":
				rslt = 0;
				break;
			case "alliance":
				rslt = 1;
				break;
			case "group":
			case "indiv":
			case "system":
				rslt = 2;
				break;
			default:
				Debug.LogError("INVALID CHAT CHANNEL ID: " + channel_id);
				rslt = -1;
				break;
			}
		}

		return rslt;
	}

	/// <summary>
	/// 距上条超过300秒，或者连续12条没有显示时间时，显示时间
	/// </summary>
	/// <param name="chat">Chat.</param>
	private void UpdateNeedShowChatTime(Chat chat)
	{
		// With no stored message under m_prev_chat_time, such as the first message of a channel, a
		// time is always shown.
		Chat prevChat = GetChat(m_prev_chat_time);

		if(null == prevChat)
		{
			chat.m_need_show_time = true;
			m_curr_show_time_seq = 0;
		}
		else
		{
			long durationTime = chat.m_tick_time - m_prev_chat_time;
			// Uses integer division. With microsecond times, a gap of 400,000,000 gives 400 and
			// shows a time, while 300,900,000 gives 300 and does not.
			if (durationTime / 1000000L > 300L)
			{
				chat.m_need_show_time = true;
				m_curr_show_time_seq = 0;
			}
			else if(m_curr_show_time_seq == 12)
			{
				chat.m_need_show_time = true;
				m_curr_show_time_seq = 0;
			}
			else
			{
				m_curr_show_time_seq ++;
			}
		}
	}
}


/// <summary>
/// Main user chat.
/// 这个data基本没用，仅用于显示而已
/// </summary>
public class PeakChat
{
	private const int MAIN_CHAT_SIZE = 2;

	private int m_head;			// 指向最新元素
	private Chat[] m_chat_array;	// 控制消息的容器，可以从上面取

	public long m_newest_time;	// 消息中最新的一个时间

	public PeakChat()
	{
		m_chat_array = new Chat[MAIN_CHAT_SIZE];
		Reset ();
	}

	public void Reset()
	{
		for(int i = 0; i < MAIN_CHAT_SIZE; ++i)
		{
			// Placeholders let GetPeakChat always return two non-null entries: user id -1, empty
			// content, zero times.
			m_chat_array[i] = new Chat();
			m_chat_array[i].m_msg_type = (int)Define.eChatMsgType.chat;
			m_chat_array[i].m_user_id = -1;
			m_chat_array[i].m_content = string.Empty;			
			m_chat_array[i].m_client_time = 0;
			m_chat_array[i].m_channel_id = string.Empty;
			m_chat_array[i].m_tick_time = 0;
		}

		m_head = 0;
		m_newest_time = 0;
	}
	
	// 用 此 方法插入消息
	public void InsertMsg(Chat chat)
	{
		// 只插入新消息，旧消息丢弃
		if (chat.m_client_time <= m_newest_time)
		{
			return;
		}
		
		if(!chat.m_is_show)
			return ;
		
		// Moves the head to the other slot and overwrites the older message there.
		m_head = (m_head+1) % MAIN_CHAT_SIZE;
		m_chat_array[m_head] = chat;
		m_newest_time = chat.m_client_time;
	}

	public List<Chat> GetPeakChat()
	{
		List<Chat> chat_list = new List<Chat> ();

		// 最新的放到前面
		for (int i = MAIN_CHAT_SIZE - 1; i >=0; --i)
		{
			// With m_head = 1, i = 1 reads slot 1 (the newest) and i = 0 reads slot 0, so the list
			// is newest first.
			chat_list.Add(m_chat_array[(i + m_head + 1) % MAIN_CHAT_SIZE]);
		}

		return chat_list;
	}
}

/// <summary>
/// One chat message of a channel, as the chat server sends it (see ChatDetail.InsertMsgData) or as
/// the player sends it (ChatModel.GetDefaultChatForSendMsg). Times are in microseconds.
/// </summary>
public class Chat
{
	public string m_channel_id;			// 频道ID
	public long m_tick_time;			// 服务器时间
	public long m_msg_seq;				// 频道内序列号
	public long m_client_time;			// 客户端发送时间
	public int m_msg_type;				// 消息类型
	public int m_origin_lang_id;		// 原语言
	public string m_content;			// 内容
	public int m_target_lang_id;		// 翻译目标语言
	public string m_translate_content;	// 翻译内容
	public string m_user_info_str;		// 发送者信息，逗号分隔
	public bool m_can_translate;
	public bool m_is_translated;
	public bool m_is_whisper;
	public string m_whisper_target_name;

	public int m_user_id;
	public ChatUser m_user_info;
	public int m_send_status;
	public bool m_is_self;
	public bool m_is_show;
	public bool m_need_show_time;

	/// <summary>
	/// -1 means no report. SetContentByMsgType replaces it only for report-share messages whose
	/// suffix parses.
	/// </summary>
	public long m_report_id;			// 分享战报的ID

	public Chat()
	{
		m_channel_id = string.Empty;
		m_content = string.Empty;
		m_translate_content = string.Empty;
		m_user_info_str = string.Empty;
		m_whisper_target_name = string.Empty;
		// -1 marks that no translation target has been set.
		m_target_lang_id = -1;
		m_report_id = -1;
	}

	/// <summary>
	/// A shared report arrives as "text#report_id": the id is split off into m_report_id and the
	/// text is kept as the content. Other message types keep their content as it is.
	/// </summary>
	public void SetContentByMsgType()
	{
		if (m_msg_type == (int)Const.CHAT_MSG_TYPE.REPORT_SHARE && !string.IsNullOrEmpty(m_content))
		{
			// LastIndexOf splits at the last '#', so "a#b#7" gives content "a#b" and report id 7.
			// If the part after the '#' does not parse, as in "a#b", the content is left
			// unchanged.
			int split_index = m_content.LastIndexOf('#');
			if (split_index >= 0)
			{
				long report_id = 0;
				if (long.TryParse(m_content.Substring(split_index + 1), out report_id))
				{
					m_report_id = report_id;
					m_content = m_content.Substring(0, split_index);
				}
			}
		}
	}
}
