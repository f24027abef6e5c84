/*
 * A MonoBehaviour form of the tab group, so it can sit on a GameObject and button_list can be
 * filled in the inspector. It uses the same rule as ButtonGroup: the button whose name equals the
 * clicked transform's name shows "tab_selected_bg" and the rest show "tab_unselect_bg".
 * ResetButton sets every button to unselected and clears the remembered click. There is no
 * label-swapping mode.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonGroupGameobject : MonoBehaviour
{
    /// <summary>
    /// Kept as passed to the last successful ClickOnObject, and null after ResetButton.
    /// </summary>
    private Transform last_click_trans;
    private Color m_select_color = UiUtil.GetEnumColor(UiUtil.RgbColorStr.Yellow);
    private Color m_unselect_color = UiUtil.GetEnumColor(UiUtil.RgbColorStr.Orange);
    public List<Transform> button_list = new List<Transform>();

    public void InitGroup(Color select_color, Color unselect_color)
    {
    }

    public void InitGroup()
    {

    }
    /// <summary>
    /// 点击群组在的某个对象
    /// select 和 unselect 对象名称 必须和group对象名称匹配
    /// </summary>
    /// <returns></returns>
    public bool ClickOnObject(Transform cur_click_tran)
    {
        // Null returns false with no change. Any other transform returns true even when no button
        // matches, and then every button shows unselected.
        if (cur_click_tran == null)
        {
            return false;
        }
        UILabel temp_lb = null;
        last_click_trans = cur_click_tran;
        for (int i = 0; i < button_list.Count; i++)
        {
            temp_lb = Util.GetOneWidget<UILabel>(button_list[i]);
            // Matches by name, so every listed button with the clicked name is selected.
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
            temp_lb = Util.GetOneWidget<UILabel>(button_list[i]);
            Util.SetActive(Util.GetTrans(button_list[i], "tab_selected_bg"), false);
            Util.SetActive(Util.GetTrans(button_list[i], "tab_unselect_bg"), true);
        }
        last_click_trans = null;
    }

    /// <summary>
    /// 点击群组在的某个对象
    /// select 和 unselect 对象名称 必须和group对象名称匹配
    /// </summary>
    /// <returns></returns>
    public bool ClickOnObject(GameObject go)
    {
        return ClickOnObject(go.transform);
    }

    /// <summary>
    /// Clicks the first button with that name, or returns false and changes nothing when none has
    /// it.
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


}
