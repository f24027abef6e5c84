using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// On a button (or any widget root): SetGray draws its widgets in gray, as a button that cannot
/// be used now; Reset gives them back the colours they had.
/// </summary>
public class RestoreGrayColor : MonoBehaviour
{
    private Dictionary<UIWidget, Color> m_color_dic = new Dictionary<UIWidget, Color>();

    public void SetGray()
    {
        UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
        for (int i = 0; i < widgets.Length; i++)
        {
            UIWidget widget = widgets[i];
            if (!m_color_dic.ContainsKey(widget))
            {
                m_color_dic.Add(widget, widget.color);
            }
            Color c = m_color_dic[widget];
            float gray = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
            widget.color = new Color(gray, gray, gray, c.a);
        }
    }

    public void Reset()
    {
        foreach (KeyValuePair<UIWidget, Color> pair in m_color_dic)
        {
            if (pair.Key != null)
            {
                pair.Key.color = pair.Value;
            }
        }
        m_color_dic.Clear();
    }
}
