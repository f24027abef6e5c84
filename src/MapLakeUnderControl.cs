/*
 * On the first SetMapBlock, wraps the cell in a container and sorts its root at -2000.
 */
using UnityEngine;

public class MapLakeUnderControl : CellControl
{
	TransContainer m_ui_container;
	public override void SetMapBlock(bool force = false)
	{
		if (m_ui_container == null) 
		{
			m_ui_container = new TransContainer (transform);
			m_ui_container.root.sortingOrder = -2000;
		}
	}
}
