using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controller of the lord screen (LordView): the profile tab (status 0) with the player's detail
/// and the skill tree tab (status 1) with the lord's skills; a tapped skill opens HeroSkillAdd, the
/// reset button HeroResetSkill, the add-exp button PlayerAddExp, the avatar PlayerAvatarChange.
/// </summary>
public class LordCtl : WindowBaseCtl
{
	/// <summary>
	/// The tab shown (the status: 0 the profile, 1 the skills).
	/// </summary>
	private int m_cur_tab = -1;

	/// <summary>
	/// HeroSkillAdd reports each skill whose state an added point changed; a player update (an
	/// exp item's use) draws the open window's profile tab again.
	/// </summary>
	public static void Init()
	{
		MsgManager.AddListener(MsgHelper.Action("refresh", "hero_skill_point"), MsgHelper.Action("Lord", "action_refresh_skill_point"), false);
		MsgManager.AddListener(MsgHelper.Action("data", "action_svr_player_update"), MsgHelper.Action("Lord", "action_refresh_lord_tab"), false);
	}

	/// <summary>
	/// Opens on the profile tab unless "status" names another; the view then asks for that tab.
	/// </summary>
	public override IEnumerator action_open(Hashtable hash_param)
	{
		yield return StartCoroutine(base.action_open(hash_param));

		int status = 0;
		if (hash_param.ContainsKey("status"))
		{
			status = (int)hash_param["status"];
		}
		AddParam(hash_param, "status", status);
		RenderView(hash_param);
	}

	public override IEnumerator action_close(Hashtable hash_param)
	{
		RenderView(hash_param);
		yield break;
	}

	IEnumerator action_profile_tab_btn(Hashtable hash_param)
	{
		m_cur_tab = 0;
		AddParam(hash_param, "pd", PlayerModel.GetSelfPlayerDetail());
		RenderView(hash_param);
		yield break;
	}

	IEnumerator action_skill_tab_btn(Hashtable hash_param)
	{
		m_cur_tab = 1;
		AddParam(hash_param, "skill_brief_list", HeroSkillModel.GetHeroSkillBriefList());
		RenderView(hash_param);
		yield break;
	}

	/// <summary>
	/// The view asks for this when the VIP time it counts down has run out; a player update while
	/// the profile tab shows.
	/// </summary>
	IEnumerator action_refresh_lord_tab(Hashtable hash_param)
	{
		if (m_cur_tab == 0)
		{
			MsgManager.Broadcast(MsgHelper.Action("Lord", "action_profile_tab_btn"), new Hashtable());
		}
		yield break;
	}

	/// <summary>
	/// "id" and "show_id" name the skill, "is_unlock" whether the added point unlocked it.
	/// </summary>
	IEnumerator action_refresh_skill_point(Hashtable hash_param)
	{
		HeroSkillBrief brief = HeroSkillModel.GetHeroSkillBrief((int)hash_param["id"], (int)hash_param["show_id"]);
		AddParam(hash_param, "hero_skill_brief", brief);
		AddParam(hash_param, "is_unlock", (bool)hash_param["is_unlock"]);
		RenderView(hash_param);
		yield break;
	}

	IEnumerator action__d_tech_item(Hashtable hash_param)
	{
		Transform clicked_button = (Transform)hash_param["button"];
		int show_id = int.Parse(Util.GetParamList(clicked_button.name)[0]);

		Hashtable map = new Hashtable();
		map.Add("skill_type", (int)SkillType.LORD);
		map.Add("skill_detail", HeroSkillModel.GetHeroSkillDetail(show_id));
		map.Add("plan_id", 0);
		MsgManager.Broadcast(MsgHelper.Action("HeroSkillAdd", "action_open"), map);
		yield break;
	}

	IEnumerator action_reset_skill_btn(Hashtable hash_param)
	{
		Hashtable map = new Hashtable();
		map.Add("skill_type", (int)SkillType.LORD);
		map.Add("plan_id", 0);
		MsgManager.Broadcast(MsgHelper.Action("HeroResetSkill", "action_open"), map);
		yield break;
	}

	IEnumerator action_add_exp_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("PlayerAddExp", "action_open"), new Hashtable());
		yield break;
	}

	/// <summary>
	/// The avatar opens the avatar picker on the avatar in use.
	/// </summary>
	IEnumerator action_player_icon_btn(Hashtable hash_param)
	{
		MsgManager.Broadcast(MsgHelper.Action("PlayerAvatarChange", "action_open"), new Hashtable());
		yield break;
	}
}
