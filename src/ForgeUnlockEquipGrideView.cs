using System.Collections;
using UnityEngine;

/// <summary>
/// View of the dialog that unlocks equipment grids (ForgeUnlockEquipGrideCtl): the unlock item
/// ("item") with its name, description and the count owned, and the way to pay: the use button
/// while the items a suit forge needs ("need_item_num", else one) are owned, else the buy button
/// with its gem price (the grids' price for status 0, the item's own for the other callers).
/// </summary>
public class ForgeUnlockEquipGrideView : WindowBaseView
{
	private UIPlayTween play_tween;

	public override void view_init(Hashtable map)
	{
		base.view_init(map);
		play_tween = m_trans.GetComponent<UIPlayTween>();
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		play_tween.Play(true);

		Item item = (Item)map["item"];
		int status = (int)map["status"];
		int need_item_num = map.ContainsKey("need_item_num") ? (int)map["need_item_num"] : 1;

		m_ui_container["item_info"]["icon"].icon = item.m_icon_name;
		m_ui_container["item_info"]["name_desc"].text = item.m_name;
		m_ui_container["item_info"]["desc"].text = item.m_desc;
		m_ui_container["item_info"]["own_desc"].text = DocmData.GetEscLabel(38, Util.LongValueToCommaString(item.m_own));

		bool can_use = item.m_own >= need_item_num;
		m_ui_container["use_btn"].active = can_use;
		m_ui_container["buy_btn"].active = !can_use;
		if (!can_use)
		{
			long gem = status == 0 ? EquipmentModel.GetUnlockGridCostGemByItemNum(need_item_num) : ItemModel.GetItemNowPrice(item.m_id);
			m_ui_container["buy_btn"]["gem_num"].text = Util.LongValueToCommaString(gem);
		}
		yield break;
	}

	public override IEnumerator view_close(Hashtable hash_param)
	{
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
}
