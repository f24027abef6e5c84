/*
 * Renders the position picker for one member. The rows offered depend on the viewer's own
 * position, each row's name encodes its position, and the member's current position is marked. The
 * controller echoes a clicked row's position back, so the highlight moves and assigning is enabled
 * only for a different position.
 */
using System.Collections;
using System.Collections.Generic;

public class AllianceManagePositionView : WindowBaseView
{
	private UIPlayTween m_play_tween;
	private PlayerDetail m_player;
	private List<UnityEngine.Transform> m_trans_list;
	private ObjInstantian m_obj = new ObjInstantian();

	public override void view_init(Hashtable map)
	{
		m_play_tween = m_trans.GetComponent<UIPlayTween>();
		m_obj.Init(m_ui_container["pos_list_root"].transform, 90,0,1);
	}

	public override IEnumerator view_open(Hashtable map)
	{
		Util.SetActive(m_trans, true);
		if (m_play_tween != null)
		{
			m_play_tween.Play(true);
		}

		SetContent(map);
		yield return false;
	}

	public override IEnumerator view_close(Hashtable map)
	{
		if (m_play_tween != null)
		{
            m_play_tween.Play(false);
		}
		yield return false;
	}

	
	private void SetContent(Hashtable map)
	{
		m_player = (PlayerDetail)map["player"];
		int alliance_pos = UserData.GetAlliancePos();
		int pos_num;
		m_trans_list = new List<UnityEngine.Transform>();

		// A chancellor viewer gets six positions and anyone else four; the row count is one less
		// because MEMBER is never listed.
		if(alliance_pos == (int)AllianceModel.ALLIANCE_POS.CHANCELLOR)
		{
			pos_num = 6; 
			UnityEngine.Vector3 new_pos = m_ui_container["pos_list_root"].transform.localPosition;
			new_pos.y = m_ui_container["chancellor_pos"].transform.localPosition.y;
			m_ui_container["pos_list_root"].transform.localPosition = new_pos;
		}
		else
		{
			//副天下权限
			pos_num = 4;
			UnityEngine.Vector3 new_pos = m_ui_container["pos_list_root"].transform.localPosition;

			new_pos.y = m_ui_container["chancellor_pos"].transform.localPosition.y;

			m_ui_container["pos_list_root"].transform.localPosition = new_pos;
		}

		int count = pos_num - 1;
		m_obj.Instantiate(count,ref m_trans_list,true);

		// Positions are laid out highest first. With pos_num 6 and count 5, i=6 gives j=4 and row
		// 0, and i=1 gives j=0 and row 4. i=2 and i=3 both give j=1, so one row per position
		// requires MEMBER to be one of those two.
		for(int i = pos_num; i >= 1; i--)
		{
			//会员职位不显示。
			if(i == (int)AllianceModel.ALLIANCE_POS.MEMBER)
				continue;

            int j = i;
			if(j > 2)
				j -= 2;
			else
				j--;

			SetPosInfo(m_trans_list[count - 1 - j], i);
		}

		// Assigning starts disabled, since the marked row is the member's current position.
		m_ui_container["cant_assign_btn"].active = true;
		m_ui_container["assign_btn"].active = false; 
	}

	private void SetPosInfo(UnityEngine.Transform trans, int pos)
	{
		// Encoding pos into the name lets the controller's action__d_pos_item read it back.
		trans.name = Util.AddParam(pos) + "pos_item";
		m_ui_container[trans]["select_sp"].active = (m_player.m_alliance_position_id == pos);
		DocmBaseData.AlliancePosition pos_data = new DocmBaseData.AlliancePosition();
		string pos_name = string.Empty;
		if(DocmData.TryAlliancePositionById(pos, ref pos_data))
		{
			pos_name = pos_data.name;
		}
		m_ui_container[trans]["pos_desc"].text=pos_name;
		m_ui_container[trans]["pos_icon"].icon = DataUtil.GetIconName(ICON_TYPE.ALLIANCE_POSITION, pos);
	}

	private void view__d_pos_item(Hashtable map)
	{
		int pst_type = (int)map["pos"];

		// Each row's position is parsed back from its name and compared with the chosen one.
		foreach(UnityEngine.Transform trans in m_trans_list)
		{
			string string_button = trans.name;
			List<string> param_list=Util.GetParamList(string_button);
			int pos = 0;
			int.TryParse(param_list[0], out pos);
			m_ui_container[trans]["select_sp"].active = (pst_type == pos);	
			
		}

		// Choosing the member's current position shows the disabled button again.
		m_ui_container["cant_assign_btn"].active = (m_player.m_alliance_position_id == pst_type);
		m_ui_container["assign_btn"].active = (m_player.m_alliance_position_id != pst_type);	
	}

}
