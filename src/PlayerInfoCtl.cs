using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the player info window (PlayerInfoView): the player's own detail, or another
/// player's ("player_id") asked from the server, opened on the tab that "status" names
/// (PLAYERINFO_TABINDEX, the stats tab by default); the view asks for each tab it shows.
/// </summary>
public class PlayerInfoCtl : WindowBaseCtl
{
	private PlayerDetail m_player_detail;
	private int m_status;

	/// <summary>
	/// The answer of a block or an unblock carries the black list (svr_blacklist): the open
	/// window draws its page again, with the footer's block or unblock button.
	/// </summary>
	public static void Init()
	{
		MsgManager.AddListener(MsgHelper.Action("data", "action_svr_blacklist_update"), MsgHelper.Action("PlayerInfo", "action_refresh_player_info"), false);
	}

	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));

		int user_id = UserData.GetUserId();
		if (hash_param.ContainsKey("player_id"))
		{
			user_id = (int)hash_param["player_id"];
		}

		if (user_id == UserData.GetUserId())
		{
			m_player_detail = PlayerModel.GetSelfPlayerDetail();
		}
		else
		{
			MdNetParam param = PlayerModel.RequestPlayerDetail(user_id);
			yield return StartCoroutine(NetProtocol.SyncRequest(param));
			if (NetProtocol.GetErrCode(param) != 0)
			{
				yield break;
			}
			m_player_detail = PlayerModel.GetOtherPlayerDetail();
		}

		int status = (int)PLAYERINFO_TABINDEX.STATS;
		if (hash_param.ContainsKey("status"))
		{
			status = (int)hash_param["status"];
		}
		m_status = status;
		AddParam(hash_param, "status", status);
		AddParam(hash_param, "player_detail", m_player_detail);
		AddParam(hash_param, "rank_list", RankModel.GetSelfRankList(user_id));
		AddParam(hash_param, "achievement_list", AchievementModel.GetAchievementShowList(user_id));
		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	IEnumerator action_stats_tab_btn(Hashtable hash_param)
	{
		AddRePos(hash_param);
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// The buffs shown in the profile, by their display category (the groups the view titles).
	/// </summary>
	IEnumerator action_buff_detail_tab_btn(Hashtable hash_param)
	{
		Dictionary<int, List<BuffReward>> profile_buff = new Dictionary<int, List<BuffReward>>();
		for (int i = 0; i <= 8; i++)
		{
			profile_buff.Add(i, BuffInfoModel.GetPlayerBuffList(i));
		}
		AddRePos(hash_param);
		AddParam(hash_param, "profile_buff", profile_buff);
		RenderView(hash_param);
		yield break;
	}

	IEnumerator action_dragon_tab_btn(Hashtable hash_param)
	{
		AddRePos(hash_param);
		RenderView(hash_param);
		yield break;
	}

	IEnumerator action_ach_tab_btn(Hashtable hash_param)
	{
		AddRePos(hash_param);
		RenderView(hash_param);
		yield break;
	}

	IEnumerator action_title_tab_btn(Hashtable hash_param)
	{
		AddRePos(hash_param);
		RenderView(hash_param);
		yield break;
	}

	IEnumerator action_refresh_player_info(Hashtable hash_param)
	{
		BlackListModel.UpdateBlackHashSet();
		AddParam(hash_param, "status", m_status);
		AddParam(hash_param, "re_pos", false);
		AddParam(hash_param, "player_detail", m_player_detail);
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// Another player's footer: puts the player on the black list, or takes them off it.
	/// </summary>
	IEnumerator action_block_btn(Hashtable hash_param)
	{
		MdNetParam param = BlackListModel.RequestInsertBlackList(m_player_detail.m_user_id, m_player_detail.m_user_name, m_player_detail.m_player_icon_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(param));
	}

	IEnumerator action_unblock_btn(Hashtable hash_param)
	{
		MdNetParam param = BlackListModel.RequestRemoveBlackList(m_player_detail.m_user_id);
		yield return StartCoroutine(NetProtocol.SyncRequest(param));
	}

	/// <summary>
	/// Another player's footer: asks them to be a friend, with no message (chat_friend_invite),
	/// unless the friends' list is full (the prompt says so).
	/// </summary>
	IEnumerator action_add_friend_btn(Hashtable hash_param)
	{
		if (ContactsModel.CheckFriendFull())
		{
			yield break;
		}
		MdNetParam param = ContactsModel.RequestAddFriend(m_player_detail.m_user_id, string.Empty);
		yield return StartCoroutine(NetProtocol.SyncRequest(param));
	}

	/// <summary>
	/// Another player's footer: their alliance's details, the members of the alliance that the
	/// viewer manages them in, and the private chat with a friend. The invite button sends
	/// nothing: no request invites a player into the alliance.
	/// </summary>
	IEnumerator action_alliance_btn(Hashtable hash_param)
	{
		Hashtable hash = new Hashtable();
		hash.Add("aid", m_player_detail.m_alliance_id);
		MsgManager.Broadcast(MsgHelper.Action("AllianceDetails", "action_open"), hash);
		yield break;
	}

	IEnumerator action_manage_btn(Hashtable hash_param)
	{
		Hashtable param = new Hashtable();
		param.Add("top", true);
		param.Add("aid", m_player_detail.m_alliance_id);
		param.Add("newhand_alliance", AllianceModel.GetSelfAlliance().m_for_newhand);
		MsgManager.Broadcast(MsgHelper.Action("AllianceMember", "action_open"), param);
		yield break;
	}

	IEnumerator action_chat_btn(Hashtable hash_param)
	{
		Hashtable param = new Hashtable();
		param.Add("channel_id", ContactsModel.GetFriendByUID(m_player_detail.m_user_id).m_chanel_id);
		MsgManager.Broadcast(MsgHelper.Action("ChatSingle", "action_open"), param);
		yield break;
	}

	/// <summary>
	/// A tab button tapped in the window brings no "re_pos": its list starts from the top.
	/// </summary>
	void AddRePos(Hashtable hash_param)
	{
		if (!hash_param.ContainsKey("re_pos"))
		{
			AddParam(hash_param, "re_pos", true);
		}
	}
}
