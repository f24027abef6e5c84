/*
 * Sets the listed widgets' depths to offset plus their array index, so offset 10 gives 10, 11, 12.
 */
using UnityEngine;

public class WidgetOffsetOrder : MonoBehaviour {

    public int offset;

    public UIWidget[] widgets = new UIWidget[0];

    public void UpdateOffset()
    {
        for (int i = 0, max = widgets.Length; i < max; ++i)
        {
            widgets[i].depth = offset + i;
        }
    }
}
