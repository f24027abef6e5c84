/*
 * Manages a list of tab buttons by name. A click shows the "tab_selected_bg" child on every button
 * whose name equals the clicked transform's name, and shows "tab_unselect_bg" on all the others.
 * ClickObjectLabel does the same and also swaps the "select_lb"/"unselect_lb" children. The last
 * clicked transform is kept until ResetButton puts every button back to unselected. Buttons must
 * be registered with AddButtonInGroup, or put into button_list directly, before any click call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonGroup
{
    /// <summary>
    /// Holds the transform exactly as passed in, even when no button in the list has its name.
    /// </summary>
    private Transform last_click_trans;
    private Color m_select_color = UiUtil.GetEnumColor(UiUtil.RgbColorStr.Yellow);
    private Color m_unselect_color = UiUtil.GetEnumColor(UiUtil.RgbColorStr.Orange);
    private LabelStyle m_select_style = LabelStyle.LightYellow26BOutline; 
    private LabelStyle m_unselect_style = LabelStyle.Yellow26BOutline;

    /// <summary>
    /// Public and compared by name only, so two buttons with the same name are selected together.
    /// </summary>
    public List<Transform> button_list = new List<Transform>();

    /// <summary>
    /// Only stores the two colours; no button is touched here.
    /// </summary>
    public void InitGroup(Color select_color, Color unselect_color)
    {
        m_select_color = select_color;
        m_unselect_color = unselect_color;
    }

    public void InitGroup()
    {

    }

    /// <summary>
    /// Null is rejected with a warning so the click loops never see a null entry. Duplicates are
    /// not checked, so a button added twice is processed twice per click.
    /// </summary>
    public void AddButtonInGroup(Transform button)
    {
        if (button == null)
        {
            Debug.LogWarning("Add Button group null.");
            return;
        }
        button_list.Add(button);
    }

    public Transform LastClickObj()
    {
        return last_click_trans;
    }
    /// <summary>
    /// 点击群组在的某个对象
    /// select 和 unselect 对象名称 必须和group对象名称匹配
    /// </summary>
    /// <returns></returns>
    public bool ClickOnObject(Transform cur_click_tran)
    {
        // Null returns false and leaves the state as it was. Any other transform returns true,
        // even one with no matching name, and in that case every button ends up unselected.
        if (cur_click_tran == null)
        {
            return false;
        }
        UILabel temp_lb = null;
        last_click_trans = cur_click_tran;
        for (int i = 0; i < button_list.Count; i++)
        {
            temp_lb = Util.GetOneWidget<UILabel>(button_list[i]);
            // Compares by name, not by reference. Clicking "tab_2" among "tab_1", "tab_2" and
            // "tab_3" selects only the second, and a transform from elsewhere named "tab_2" does
            // the same.
            if (cur_click_tran.name == button_list[i].name)
            {
                Util.SetActive(Util.GetTrans(button_list[i], "tab_selected_bg"), true);
                Util.SetActive(Util.GetTrans(button_list[i], "tab_unselect_bg"), false);
            }
            else
            {
                Util.SetActive(Util.GetTrans(button_list[i], "tab_selected_bg"), false);
                Util.SetActive(Util.GetTrans(button_list[i], "tab_unselect_bg"), true);
            }
        }
        return true;
    }

    public void ResetButton()
    {
        UILabel temp_lb = null;
        for (int i = 0; i < button_list.Count; i++)
        {
            ResetOneButton(button_list[i]);
        }
        last_click_trans = null;
    }

    /// <summary>
    /// Static, so it works on any transform, including ones not in a group. It does not change
    /// last_click_trans.
    /// </summary>
    public static void ResetOneButton(Transform button)
    {
        UILabel temp_lb = Util.GetOneWidget<UILabel>(button);
        Util.SetActive(Util.GetTrans(button, "tab_selected_bg"), false);
        Util.SetActive(Util.GetTrans(button, "tab_unselect_bg"), true);
    }

    /// <summary>
    /// go must not be null, because reading go.transform on null throws.
    /// </summary>
    public bool ClickOnObject(GameObject go)
    {
        return ClickOnObject(go.transform);
    }

    /// <summary>
    /// The first button with that name wins. When no name matches it returns false and changes
    /// nothing, including the last click.
    /// </summary>
    public bool ClickOnObject(string name)
    {
        for (int i = 0; i < button_list.Count; i++)
        {
            if (button_list[i].name == name)
            {
                return ClickOnObject(button_list[i]);
            }
        }
        return false;
    }

    /// <summary>
    /// Same selection rule as ClickOnObject, for tabs that keep a separate label object for each
    /// state.
    /// </summary>
    public bool ClickObjectLabel(Transform cur_click_tran)
    {
        if (cur_click_tran == null)
        {
            return false;
        }
        last_click_trans = cur_click_tran;
        for (int i = 0; i < button_list.Count; i++)
        {
            if (cur_click_tran.name == button_list[i].name)
            {

                Util.SetActive(Util.GetTrans(button_list[i], "tab_selected_bg"), true);
                Util.SetActive(Util.GetTrans(button_list[i], "tab_unselect_bg"), false);
                Util.SetActive(Util.GetTrans(button_list[i], "select_lb"), true);
                Util.SetActive(Util.GetTrans(button_list[i], "unselect_lb"), false);
            }
            else
            {
                Util.SetActive(Util.GetTrans(button_list[i], "tab_selected_bg"), false);
                Util.SetActive(Util.GetTrans(button_list[i], "tab_unselect_bg"), true);
                Util.SetActive(Util.GetTrans(button_list[i], "select_lb"), false);
                Util.SetActive(Util.GetTrans(button_list[i], "unselect_lb"), true);
            }
        }
        return true;
    }
    public bool ClickObjectLabel(GameObject go)
    {
        return ClickObjectLabel(go.transform);
    }

    /// <summary>
    /// Name lookup as in ClickOnObject(string): the first match is clicked, and false is returned
    /// with no change when none matches.
    /// </summary>
    public bool ClickObjectLabel(string name)
    {
        for (int i = 0; i < button_list.Count; i++)
        {
            if (button_list[i].name == name)
            {
                return ClickObjectLabel(button_list[i]);
            }
        }
        return false;
    }
}
