/*
 * Shows a small popup describing one reward beside the widget it belongs to. view_open fills the
 * text and icons, then SetPosition measures the widget and the popup. It places the arrow and
 * popup toward the screen centre, away from the nearest edges. While the popup is active, Update
 * closes it on any new touch or mouse press, or once the anchor widget is gone or inactive.
 * Closing only hides the root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RewardDialogView : WindowBaseView {
	const float dialog_bg_x_offset = 90;
	const float dialog_bg_y_offset = 90;
	/// <summary>
	/// dialog_arrow_y_offset separates the popup from the arrow vertically. The popup's horizontal
	/// shift is interpolated between the x min and max by how far the anchor lies from the screen
	/// centre. The two arrow_y offsets nudge the arrow away from the anchor in local units.
	/// </summary>
	const float dialog_arrow_y_offset = 1.5f;
	const float dialog_arrow_x_min_offset = 25f;
	const float dialog_arrow_x_max_offset = 110f;
	const float arrow_y_up_offset = 12f;
	const float arrow_y_down_offset = 13f;

	/// <summary>
	/// Anchor widget from view_open; Update watches it so the popup closes when the anchor is
	/// destroyed or hidden.
	/// </summary>
	private Transform from_trans;

	public override IEnumerator view_open(Hashtable map) {
		m_ui_container[m_trans].active = true;
		Reward reward = (Reward)map["reward"];
		Transform trans = (Transform)map["trans"];
		from_trans = trans;
		this.SetRewardDialog(reward);
		this.SetPosition(trans);
		yield break;
	}

	public override IEnumerator view_close(Hashtable map) {
		m_ui_container[m_trans].active = false;
		yield break;
	}

	/// <summary>
	/// The description line is the reward type's text, looked up by the type number as a string,
	/// followed by the reward's own description. Type-0 equipment chests show the first reward in
	/// the chest with its quality icon and hide normal_bg. Other rewards show their big icon; only
	/// special reward types get a quality icon, and the rest hide sp_reward.
	/// </summary>
	private void SetRewardDialog(Reward reward) {
		string type_desc = string.Empty;
		DocmData.TryGetRewardsById(reward.m_type.ToString(), ref type_desc);
		m_ui_container["item_desc"].text = type_desc + ": " + reward.m_desc;
		m_ui_container["item_name"].text = reward.m_name;
		if (reward.m_type == 0 && ItemModel.IsEquipmentChest(reward.m_id)) {
			// for chest with equipment as reward, use its quality for icon
			var chest = ItemModel.GetChestById((int)reward.m_id);
			m_ui_container["box_icon"].icon = chest.m_reward_list[0].m_icon_name;
			m_ui_container["box_icon"].limit_tex_size = 100;
			m_ui_container["quality_icon"].icon = chest.m_reward_list[0].m_quality_icon;
			m_ui_container["normal_bg"].active = false;
		} else {
			m_ui_container["box_icon"].icon = reward.m_big_icon_name;
			m_ui_container["box_icon"].limit_tex_size = 100;
			if (RewardUtil.IsSpecialRewardType(reward)) {
				m_ui_container["quality_icon"].icon = reward.m_quality_icon;
			} else {
				m_ui_container["sp_reward"].active = false;
			}
		}
	}

	private bool IsCrystalReward(Reward reward) {
		if (reward.m_type == 24 || reward.m_type == 35) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each check broadcasts the close action on its own, so a single frame can send it more than
	/// once.
	/// </summary>
	void Update() {
		// Active if there's touch status
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				MsgManager.Broadcast(MsgHelper.Action("RewardDialog", "action_close"));
			}
		}
		// Active if a mouse button is pressed
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
			MsgManager.Broadcast(MsgHelper.Action("RewardDialog", "action_close"));
		}

		if (from_trans == null || !from_trans.gameObject.activeSelf) {
			MsgManager.Broadcast(MsgHelper.Action("RewardDialog", "action_close"));
		}
	}

	// 避免圖示被遮住,限制Dialog出現的範圍
	private void SetPosition(Transform trans) {
		// Takes the anchor's world bounds and projects their centre through the UI camera. Without
		// a current UI camera the popup cannot be placed, so it closes.
		var camera = m_camera_obj.m_camera.GetComponent<Camera>();
		var ui_camera = UICamera.currentCamera;
		if (ui_camera == null) {
			Debug.LogError("UICamera currentCamera is null");
			MsgManager.Broadcast(MsgHelper.Action("RewardDialog", "action_close"));
			return;
		}
		// half is the screen centre in pixels, the dividing point for the four quadrants.
		Vector3 screenHeight = new Vector3(0f, Screen.height); // 左上角
		Vector3 screenWidth = new Vector3(Screen.width, 0); // 右下角
		Vector3 half = (screenHeight + screenWidth) / 2f;
		Bounds relativeBound = NGUIMath.CalculateAbsoluteWidgetBounds(trans);
		Vector3 pos_in_screen = ui_camera.WorldToScreenPoint(relativeBound.center);

		// Calculate the size of the common_info UI elements
		m_ui_container["common_info"]["bg"].active = false;
		// Measures the popup without its background, centres the background on that content, then
		// measures again so the second bounds include the background.
		Bounds commonInfoBound = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["common_info"].transform);
		m_ui_container["common_info"]["bg"].active = true;

		m_ui_container["common_info"]["bg"].transform.localPosition = new Vector3(commonInfoBound.center.x, commonInfoBound.center.y);
		commonInfoBound = NGUIMath.CalculateRelativeWidgetBounds(m_ui_container["common_info"].transform);

		// 螢幕四個區塊
		int type = 0;
		// Screen y grows upward, so types 1 and 2 are anchors in the upper half and 3 and 4 in the
		// lower half; types 1 and 4 lie in the right half.
		if (pos_in_screen.x > half.x && pos_in_screen.y >= half.y) {
			type = 1;
		} else if (pos_in_screen.x <= half.x && pos_in_screen.y >= half.y) {
			type = 2;
		} else if (pos_in_screen.x <= half.x && pos_in_screen.y < half.y) {
			type = 3;
		} else {
			type = 4;
		}

		// 位置
		Vector3 dialog_v = Vector3.zero;

		// Upper-half anchors get the arrow below them and the popup below the arrow. Lower-half
		// anchors get the arrow above, rotated 180 degrees, with the popup above it. Right-half
		// anchors shift the popup left, and left-half anchors shift it right.
		switch (type) {
			case 1:
				// 左上
				m_ui_container["arrow_bg"].transform.position = camera.ScreenToWorldPoint(pos_in_screen) + (Vector3.down * relativeBound.extents.y);
				m_ui_container["arrow_bg"].transform.localPosition -= Vector3.up * arrow_y_up_offset;
				m_ui_container["arrow_bg"].transform.localEulerAngles = new Vector3(0, 0, 0);

				// percent is 0 at the screen centre and 1 at the right edge. Example: width 1000
				// and anchor x 750 give 0.5, so x_1 = 25 + 0.5 * 85 + 80 = 147.5.
				var percent_1 = Mathf.InverseLerp(half.x, screenWidth.x, pos_in_screen.x);
				var x_1 = dialog_arrow_x_min_offset + percent_1 * (dialog_arrow_x_max_offset - dialog_arrow_x_min_offset) + 80f;
				dialog_v = new Vector3(m_ui_container["arrow_bg"].transform.localPosition.x - x_1, m_ui_container["arrow_bg"].transform.localPosition.y - dialog_arrow_y_offset - commonInfoBound.extents.y - commonInfoBound.center.y + 2, 0f);
				break;
			case 2:
				// 右上
				m_ui_container["arrow_bg"].transform.position = camera.ScreenToWorldPoint(pos_in_screen) + (Vector3.down * relativeBound.extents.y);
				m_ui_container["arrow_bg"].transform.localPosition -= Vector3.up * arrow_y_up_offset;
				m_ui_container["arrow_bg"].transform.localEulerAngles = new Vector3(0, 0, 0);

				// Interpolating toward screenHeight.x, which is 0, measures distance toward the
				// left edge. With width 1000, an anchor x of 250 gives 0.5.
				var percent_2 = Mathf.InverseLerp(half.x, screenHeight.x, pos_in_screen.x);
				var x_2 = dialog_arrow_x_min_offset + percent_2 * (dialog_arrow_x_max_offset - dialog_arrow_x_min_offset) + 70f;
				dialog_v = new Vector3(m_ui_container["arrow_bg"].transform.localPosition.x + x_2, m_ui_container["arrow_bg"].transform.localPosition.y - dialog_arrow_y_offset - commonInfoBound.extents.y - commonInfoBound.center.y + 2, 0f);
				break;
			case 3:
				// 右下
				m_ui_container["arrow_bg"].transform.position = camera.ScreenToWorldPoint(pos_in_screen) - (Vector3.down * relativeBound.extents.y);
				m_ui_container["arrow_bg"].transform.localPosition += Vector3.up * arrow_y_down_offset;
				m_ui_container["arrow_bg"].transform.localEulerAngles = new Vector3(0, 0, 180);
				var percent_3 = Mathf.InverseLerp(half.x, screenHeight.x, pos_in_screen.x);
				var x_3 = dialog_arrow_x_min_offset + percent_3 * (dialog_arrow_x_max_offset - dialog_arrow_x_min_offset) + 80f;
				dialog_v = new Vector3(m_ui_container["arrow_bg"].transform.localPosition.x + x_3, m_ui_container["arrow_bg"].transform.localPosition.y + dialog_arrow_y_offset + commonInfoBound.extents.y - commonInfoBound.center.y - 3f, 0f);
				break;
			case 4:
				// 左下
				m_ui_container["arrow_bg"].transform.position = camera.ScreenToWorldPoint(pos_in_screen) - (Vector3.down * relativeBound.extents.y);
				m_ui_container["arrow_bg"].transform.localPosition += Vector3.up * arrow_y_down_offset;
				m_ui_container["arrow_bg"].transform.localEulerAngles = new Vector3(0, 0, 180);
				var percent_4 = Mathf.InverseLerp(half.x, screenWidth.x, pos_in_screen.x);
				var x_4 = dialog_arrow_x_min_offset + percent_4 * (dialog_arrow_x_max_offset - dialog_arrow_x_min_offset);
				dialog_v = new Vector3(m_ui_container["arrow_bg"].transform.localPosition.x - x_4 - 47f, m_ui_container["arrow_bg"].transform.localPosition.y + dialog_arrow_y_offset + commonInfoBound.extents.y - commonInfoBound.center.y - 3f, 0f);
				break;
			default:
				break;
			}
		m_ui_container["common_info"].transform.localPosition = dialog_v;
	}
}
