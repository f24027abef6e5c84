using UnityEngine;

/// <summary>
/// Shows one of the game's texts on the label of its object: the window prefabs put it on labels
/// whose text is a doc_label row (m_label_id). The texts come through the getter that the login
/// hands over once the documents are loaded (LoginCtl: DocmData.GetLabel); before that a label
/// keeps the text it has.
/// </summary>
public class BaseLocalize : MonoBehaviour
{
    /// <summary>
    /// Gives the text of a label id.
    /// </summary>
    public delegate string GetFunc(int id);

    private static GetFunc s_get = null;

    /// <summary>
    /// The doc_label row this object's label shows.
    /// </summary>
    public int m_label_id;

    public static void SetGet(GetFunc get)
    {
        s_get = get;
    }

    void Start()
    {
        if (s_get == null)
        {
            return;
        }
        UILabel label = GetComponent<UILabel>();
        if (label != null)
        {
            label.text = s_get(m_label_id);
        }
    }
}
