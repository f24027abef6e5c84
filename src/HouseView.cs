/*
 * Renders the house panel. Initialisation caches labels, the tween and a vertical scroll camera;
 * opening and closing toggle clickability and play the tween forward or backward. Refreshing fills
 * bonus labels and icons from a HouseBrief passed in the parameter map under "house_brief". The
 * optional troop attack row is shown only when its value is positive, and a shadow transform on
 * the row above is switched with it.
 */
using UnityEngine;
using System.Collections;

public class HouseView : BuildingBaseView
{
	private UIPlayTween play_tween = null;

	private CameraView m_camera_view = null;
	private Vector3 m_house_scroll_view_default_pos = Vector3.zero;
	private Vector3 m_house_scroll_view_bottom_right_default_pos = Vector3.zero;

	public override void view_init(Hashtable map)
	{
		base.view_init(map);

		m_ui_container.Prepare("income_item_lb", "overall_item_lb", "city_item_lb", "population_item_lb",
			"avail_population_lb", "city_population_lb", "house_scroll_view");

		play_tween = m_trans.GetComponent<UIPlayTween>();

		m_camera_view = new CameraView();
		// The camera view scrolls the house list vertically; the list's default position and that
		// of its bottom_right child are recorded here.
		m_camera_view.Init(m_ui_container["house_scroll_view"].transform, CameraView.ScrollDirection.Vertical);
		m_house_scroll_view_default_pos = m_ui_container["house_scroll_view"].transform.localPosition;
		m_house_scroll_view_bottom_right_default_pos = m_ui_container["house_scroll_view"]["bottom_right"].transform.localPosition;
	}

	public override IEnumerator view_open(Hashtable map)
	{
		UiUtil.SetClickable(transform, true);
		Util.SetActive(m_trans, true);
		// A missing UIPlayTween is tolerated here; view_close then hides the container directly
		// instead of tweening.
		if (play_tween != null) play_tween.Play(true);

		m_camera_view.UpdateView(true, false, true);

		yield return false;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		BoxCollider max_box_collider = UiUtil.SetClickable(transform, false);	// 有多个UIPanel时，选择最大UIPanel，关闭其collider的clickable属性
		if (max_box_collider != null) max_box_collider.enabled = true;	// 保证max_box_collider开着

		// Playing with false runs the tween in reverse, the closing counterpart of view_open.
		if (play_tween != null) play_tween.Play(false);
		else m_ui_container[m_trans].active = false;

		yield return false;
	}

	private void view_refresh(Hashtable map)
	{
		// Building info is requested from the current plugin with an empty map before the labels
		// are filled.
		MsgManager.Broadcast(MsgHelper.Action(m_cur_plugin, "action_set_building_info"), new Hashtable());

		// The parameter map is cast without a check, so callers must put a HouseBrief under
		// "house_brief"; HouseCtl.action_refresh does this.
		HouseBrief house_brief = (HouseBrief)map["house_brief"];

		// item_lb
		m_ui_container["income_item_lb"].text = DocmData.GetEscLabel((int)PropertyModification.Type.RESIDENCE_RESOURCE_ADD_ALL, Util.LongValueToCommaString(house_brief.m_self_bouns));	// 自身发放资源奖励
		m_ui_container["overall_item_lb"].text = DocmData.GetEscLabel((int)PropertyModification.Type.RESIDENCE_RESOURCE_ADD_ALL, Util.LongValueToCommaString(house_brief.m_total_bouns));	// 全局发放资源奖励
		m_ui_container["city_item_lb"].text = Util.LongValueToCommaString(house_brief.m_total_capacity);	// 全体容量

		// 训练加速效果
		m_ui_container["self_train_speed_item_lb"].text = DocmData.GetEscLabel((int)PropertyModification.Type.TRAIN_TIME, house_brief.m_self_train_speed.ToString());	// 自身训练加速
		m_ui_container["total_train_speed_item_lb"].text = DocmData.GetEscLabel((int)PropertyModification.Type.TRAIN_TIME, house_brief.m_total_train_speed.ToString());	// 全局训练加速

		// 图标
		m_ui_container["income_item"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, 86);
		m_ui_container["overall_item"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, (int)PropertyModification.ResidenceItem.RESIDENCE_RESOURCE_ADD_ALL);
		m_ui_container["city_item"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, (int)PropertyModification.ResidenceItem.RESIDENCE_CITY_RESOURCE_STORAGE);

		// 训练加速图标
		m_ui_container["self_train_speed_item"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, 39);
		m_ui_container["total_train_speed_item"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.TEXT_BOX_ICON, (int)PropertyModification.ResidenceItem.TRAIN_SPEED);

		// 当前战力加成
		if (house_brief.m_cur_troop_attack > 0)
		{
			// A positive m_cur_troop_attack shows the row; zero or a negative value hides it in
			// the else branch.
			m_ui_container["total_train_speed_item"]["shadow_trans"].active = true;	// 靠后一些
			m_ui_container["troop_attack_item"].active = true;
			DocmBaseData.BuffInfo bi = new DocmBaseData.BuffInfo();
			// The row title comes from the buff table entry for id 41; when the lookup fails, the
			// id itself is shown as text, so both branches set the label.
			if (DocmData.TryBuffInfoById(41, ref bi))
			{
				m_ui_container["troop_attack_item"]["item_lb"].text = bi.name;
			}
			else
			{
				m_ui_container["troop_attack_item"]["item_lb"].text = 41.ToString();
			}

			// The same TRAIN_TIME label format used for the train speed lines is applied to the
			// attack value.
			m_ui_container["troop_attack_item"]["text_box"]["desc"].text = DocmData.GetEscLabel((int)PropertyModification.Type.TRAIN_TIME, house_brief.m_cur_troop_attack.ToString());	// 当前城市房屋全局战力加成
			m_ui_container["troop_attack_item"]["text_box"]["icon"].icon = DataUtil.GetIconName(ICON_TYPE.BUFF_SMALL_ICON, 41);
		}
		else
		{
			m_ui_container["troop_attack_item"].active = false;	// 没有返回数据则隐藏
			m_ui_container["total_train_speed_item"]["shadow_trans"].active = false;	// 靠前一些
		}
	}
}
