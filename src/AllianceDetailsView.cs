using UnityEngine;
using System.Collections;

/// <summary>
/// View for another alliance's details: its name, flag, leader, members, power, language and
/// description, with the join button for a player without an alliance and the diplomacy button
/// for one who manages an alliance.
/// </summary>
public class AllianceDetailsView : WindowBaseView
{
	private UIPlayTween m_play_tween;

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		if (m_play_tween != null)
		{
			m_play_tween.Play(true);
		}
		AllianceBrief al_brief = (AllianceBrief)map["alliance_brief"];
		m_ui_container["alliance_name_lb"].text = DataUtil.GetFullUserName(al_brief.m_name, al_brief.m_kid, al_brief.m_nick_name);
		m_ui_container["leader_name_lb"].text = DocmData.GetEscLabel(28088, al_brief.m_owner_name);
		m_ui_container["member_lb"].text = al_brief.m_member_num + "/" + al_brief.m_member_limit;
		m_ui_container["force_lb"].text = Util.LongValueToCommaString(al_brief.m_force);
		m_ui_container["language_lb"].text = DocmData.GetEscLabel(28002, AllianceModel.GetLanguageDesc(al_brief.m_language_id));
		m_ui_container["alliance_desc_lb"].text = al_brief.m_desc;
		m_ui_container["flag_icon"].icon = al_brief.m_flag_big_icon_name;
		AllianceModel.SetAllianceStar(m_ui_container["alliance_level_root"].transform, al_brief.m_al_star);

		// A player without an alliance may ask to join; one who manages another alliance may set
		// the relation to this one.
		bool is_self = AllianceModel.IsSelfAlliance(al_brief.m_id);
		m_ui_container["can_request_to_jion_btn"].active = !AllianceModel.HasJoin();
		m_ui_container["diplomacy_btn"].active = AllianceModel.CanManageAlliance() && !is_self;
		m_ui_container["mail_leader_btn"].active = al_brief.m_owner_id != UserData.GetUserId();
		yield break;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		if (m_play_tween != null)
		{
			m_play_tween.Play(false);
		}
		yield break;
	}
}
