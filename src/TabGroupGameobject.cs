using UnityEngine;

/// <summary>
/// Component form of TabGroup: the tabs are the children of the object it is on. SetTab shows the
/// child given (or of that name) and hides the others.
/// </summary>
public class TabGroupGameobject : MonoBehaviour
{
    public void SetTab(string name)
    {
        SetTab(string.IsNullOrEmpty(name) ? null : transform.Find(name));
    }

    /// <summary>
    /// Shows that child and hides the others; null hides them all.
    /// </summary>
    public void SetTab(Transform tab)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child != tab)
            {
                NGUITools.SetActive(child.gameObject, false);
            }
        }
        if (tab != null)
        {
            NGUITools.SetActive(tab.gameObject, true);
        }
    }
}
