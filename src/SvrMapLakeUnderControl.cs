/*
 * The first SetMapBlock call creates the container and gives the root sorting order -2000; later
 * calls do nothing.
 */
using UnityEngine;

public class SvrMapLakeUnderControl : CellControl
{

    private TransContainer m_ui_container;

    public override void SetMapBlock(bool force = false)
    {
        if (this.m_ui_container == null)
        {
            this.m_ui_container = new TransContainer(base.transform);
            this.m_ui_container.root.sortingOrder = -2000;
        }
    }

}
