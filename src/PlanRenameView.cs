/*
 * Shows the rename input prefilled with the current name, under a title chosen by rename type. As
 * the text changes, it switches between the confirm and cant-confirm tabs.
 */
using System.Collections;
using UnityEngine;

public class PlanRenameView : WindowBaseView
{
	private UIPlayTween play_tween;

	private string m_name = string.Empty;

	private static string[] needAddWidgetObj = new string[] { "change_name_input" };

	public override void view_init(Hashtable map)
	{
		play_tween = m_trans.GetComponent<UIPlayTween>();
		m_ui_container.Prepare(needAddWidgetObj);
		// The same handler runs on each edit and on submit, so the button state follows every
		// change.
		m_ui_container["change_name_input"].inputChange = OnChangeCallback;
		m_ui_container["change_name_input"].inputCallBack = OnChangeCallback;
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, is_active: true);
		play_tween.Play(is_forward: true);
		m_name = (string)map["name"];
		RENAME_TYPE rENAME_TYPE = (RENAME_TYPE)map["rename_type"];
		// Rename types other than PRESET and TROOP_PLAN leave the title as it was.
		switch (rENAME_TYPE)
		{
		case RENAME_TYPE.PRESET:
			m_ui_container["info_root"]["title_lb"].text = DocmData.GetLabel(49492);
			break;
		case RENAME_TYPE.TROOP_PLAN:
			m_ui_container["info_root"]["title_lb"].text = DocmData.GetLabel(43112);
			break;
		}
		m_ui_container["change_name_input"].text = m_name;
		m_ui_container["change_name_input"].input.value = m_name;
		m_ui_container["change_name_input"].input.defaultText = m_name;
		m_ui_container["change_name_input"].input.OnClick();
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
		if (play_tween != null)
		{
			play_tween.Play(is_forward: false);
		}
		else
		{
			m_ui_container[m_trans].active = false;
		}
		yield break;
	}

	private void OnChangeCallback()
	{
		string value = m_ui_container["change_name_input"].input.value;
		// Text equal to the opened name selects cant_confirm_btn, which matches the controller's
		// rejection of an unchanged name with error 10032.
		if (value == m_name)
		{
			m_ui_container["cant_confirm_btn"].SetTab();
		}
		else
		{
			m_ui_container["confirm_btn"].SetTab();
		}
	}
}
