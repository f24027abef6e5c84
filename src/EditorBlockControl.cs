/*
 * Shows a map cell's grid coordinates on its label by parsing the GameObject's name as a cell id
 * and converting it to x and y.
 */
using UnityEngine;

public class EditorBlockControl : FreeCellControl 
{
	Transform m_trans;

	public override void SetMapBlock()
	{
		if (m_trans == null)
			m_trans = transform;
		if(!m_trans.gameObject.activeSelf)
			Util.SetActive(m_trans, true);

		UILabel label = Util.GetOneWidget<UILabel>(m_trans);
		if(label != null)
		{
			// The object's name must be a plain integer cell id, or int.Parse throws.
			Coord c = FreeMapCreate.IdToCoord(int.Parse(m_trans.name));
			label.text = ""+c.m_x+" , "+c.m_y;
		}
	}
}
