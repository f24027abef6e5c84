using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// View for the knight hall (the "KnightHall" plugin; the view reads the knights itself, and
/// KnightHallCtl opens a row's knight): the player's knights in KnightModel's order, each with its
/// icon, name and level, in m_hero_ui_list, the list the quest guide scrolls to a knight.
/// </summary>
public class KnightHallView : BuildingBaseView
{
	private static String[] needAddWidgetObj = new String[]{"hero_list_panel",
"hero_list_root",
"no_hero_lb"
};

	private UIPlayTween play_tween;
	private string hero_item_name = "hero_list_item";

	public InstantianObjList m_hero_ui_list = new InstantianObjList();

	public override void view_init(Hashtable map)
	{
		base.view_init(map);

		play_tween = m_trans.GetComponent<UIPlayTween>();
		m_ui_container.Prepare(needAddWidgetObj);

		// The loaded item becomes the list's template.
		GameObject hero_list_obj = ResourceManager.LoadInstantiate(m_item_path + hero_item_name);
		UiUtil.SetParent(hero_list_obj, m_ui_container["hero_list_panel"]["hero_list_item"].transform);

		m_hero_ui_list.Init(
			m_ui_container["hero_list_panel"].transform,
			m_ui_container["hero_list_root"].transform,
			m_ui_container["hero_list_panel"]["hero_list_item"].gameObject,
			240.0f,
			200.0f,
			3,
			InstantianObjList.ScrollDirection.Vertical,
			false);
	}

	public override IEnumerator view_open(Hashtable map)
	{
		UiUtil.SetClickable(transform, true);
		Util.SetActive(m_trans, true);
		if (play_tween != null)
		{
			play_tween.Play(true);
		}
		SetHeroList();
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
		UnityEngine.BoxCollider collider = UiUtil.SetClickable(transform, false);
		if (collider != null)
		{
			collider.enabled = true;
		}
		if (play_tween != null)
		{
			play_tween.Play(false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		yield break;
	}

	/// <summary>
	/// One item per knight, named after the knight's id; with no knights the no-knight label shows
	/// in the list's place.
	/// </summary>
	private void SetHeroList()
	{
		List<KnightDetail> knight_list = KnightModel.GetKnightList();
		if (knight_list.Count > 0)
		{
			m_ui_container["hero_list_panel"].SetTab();
			List<Transform> objs = new List<Transform>();
			m_hero_ui_list.GopInstantiate(knight_list.Count, ref objs, true, false, null);
			for (int i = 0; i < knight_list.Count && i < objs.Count; i++)
			{
				SetHeroItemValue(objs[i], knight_list[i]);
			}
		}
		else
		{
			m_ui_container["no_hero_lb"].SetTab();
			m_ui_container["no_hero_lb"].text = DocmData.GetLabel(20031);
		}
		m_hero_ui_list.UpdateCamera(true, false);
	}

	private void SetHeroItemValue(Transform trans, KnightDetail knight)
	{
		int split = trans.name.LastIndexOf(Util.PARAM_SPLIT);
		string base_name = split < 0 ? trans.name : trans.name.Substring(split + Util.PARAM_SPLIT.Length);
		trans.name = Util.AddParam(knight.m_id) + base_name;
		m_ui_container[trans]["hero_icon"].icon = knight.m_icon_name;
		// Label 43 is the "level & name" title.
		m_ui_container[trans]["hero_name_desc"].text = DocmData.GetEscLabel(43, knight.m_level + "&" + knight.m_name);
	}
}
