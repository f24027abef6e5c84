/*
 * Keeps static main-screen state and small rules that the action list UI asks about. A capped,
 * duplicate-free list of action ids is shared by AddHelpAction, RemoveHelpAction and
 * IsActionInHelpList, and stays null until Init runs. The start-button helpers decide for each
 * action category whether a button shows and which window message and building position it opens.
 * Both use the same ordered scan for a built training building. The other predicates sort
 * ActionDetail values by type and status bits for time and load display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups one category's actions with a count and a status value; only the bool constructor gives
/// m_action_list a list, while default leaves it null.
/// </summary>
public struct ActionCateoryStatus
{
    public int m_cateory;
    public int m_action_num;
    public int m_action_status;
    public List<ActionDetail> m_action_list;

    /// <summary>
    /// The bool argument is never read; it only gives the struct a constructor that fills every
    /// field.
    /// </summary>
    public ActionCateoryStatus(bool reset = true)
    {
        m_cateory = 0;
        m_action_num = 0;
        m_action_status = 0;
        m_action_list = new List<ActionDetail>();
    }
}

public class MainModel
{
    /// <summary>
    /// The main screen's action queues as ActionModel walks them: the first category and one past
    /// the last (ACTION_CATEGORY numbers them from 1).
    /// </summary>
    public enum ActionCategory
    {
        TypeBuild = (int)ACTION_CATEGORY.BUILD,
        TypeNum = (int)ACTION_CATEGORY.MARCH + 1,
    }

    public static WIN_TYPE_CATEGORY WIN_TYPE
    {
        get
        {
            return __win_type;
        }
        set
        {
            __win_type = value;
        }
    }

    public static string WIN_EVENT_PUSH
    {
        get
        {
            return __win_event_push;
        }
        set
        {
            __win_event_push = value;
        }
    }

    /// <summary>
    /// Must run before any help-list call. Calling it again discards the list and resets the chat
    /// category, window type and event string.
    /// </summary>
    public static void Init()
    {
        m_has_help_action_list = new List<long>();
        m_is_world_max_status = false;
        m_chat_category = CHAT_CATEGORY.WORLD;
        WIN_TYPE = WIN_TYPE_CATEGORY.NORMAL;
        WIN_EVENT_PUSH = "";
    }

    /// <summary>
    /// Empties only the help list; the world-max flag, chat category and window fields keep their
    /// values.
    /// </summary>
    public static void Clear()
    {
        m_has_help_action_list.Clear();
    }

    public static void AddHelpAction(long action_id)
    {
        if (!m_has_help_action_list.Contains(action_id))
        {
            // Eviction is checked before adding, so the list peaks at 21. At 20 nothing is removed
            // and the add makes 21; at 21 index 0 is dropped and the add brings it back to 21.
            if (m_has_help_action_list.Count > m_max_cache_num)
            {
                m_has_help_action_list.RemoveAt(0);
            }
            m_has_help_action_list.Add(action_id);
        }
    }

    public static void RemoveHelpAction(long action_id)
    {
        // AddHelpAction never stores duplicates, so removing the first match clears the id.
        if (m_has_help_action_list.Contains(action_id))
        {
            m_has_help_action_list.Remove(action_id);
        }
    }

    public static bool IsActionInHelpList(long action_id)
    {
        return m_has_help_action_list.Contains(action_id);
    }

    /// <summary>
    /// TRAIN shows only if GetTrainBuildingFunction finds a building, and FUNCTION never shows.
    /// Every other category, RESEARCH included, shows once the CASTLE function has a level above 0.
    /// </summary>
    public static bool ShowStartBtn(int cateory)
    {
        bool ret = false;
        if (cateory == (int)ACTION_CATEGORY.TRAIN)
        {
            ret = (GetTrainBuildingFunction() != -1);
        }
        else if (cateory == (int)ACTION_CATEGORY.FUNCTION)
        {
            ret = false;
        }
        else
        {
            int center_level_by_function = BuildingModel.GetMaxLevelByFunction((int)BUILDING_FUNCTION_TYPE.CASTLE);
            ret = (center_level_by_function > 0) ? true : false;
        }
        return ret;
    }

    /// <summary>
    /// The name stays empty, and m_action_param is not set here, when the category is neither TRAIN
    /// nor RESEARCH or no training building is found.
    /// </summary>
    public static ActionParam GetStartActionParam(int cateory)
    {
        ActionParam param = new ActionParam();
        param.m_action_name = "";
        if (cateory == (int)ACTION_CATEGORY.TRAIN)
        {
            int train_function = GetTrainBuildingFunction();
            if (train_function != -1)
            {
                // A FORT result opens the Citywall window instead of the Train window.
                if (train_function == (int)BUILDING_FUNCTION_TYPE.FORT)
                {
                    param.m_action_name = MsgHelper.Action("Citywall", "action_open");
                }
                else
                {
                    param.m_action_name = MsgHelper.Action("Train", "action_open");
                }

                param.m_action_param = new Hashtable();
                int pos = BuildingModel.GetMaxLevelLocation(train_function);
                param.m_action_param.Add("building_pos", pos);
            }
        }
        else if (cateory == (int)ACTION_CATEGORY.RESEARCH)
        {
            param.m_action_name = MsgHelper.Action("Research", "action_open");

            param.m_action_param = new Hashtable();
            int pos = BuildingModel.GetMaxLevelLocation((int)BUILDING_FUNCTION_TYPE.RESEARCH);
            param.m_action_param.Add("building_pos", pos);
        }
        return param;
    }

    /// <summary>
    /// Checks CAMP_INF, CAMP_ARC, CAMP_SIE, CAMP_CAV and then FORT, returning the first with a
    /// level above 0, or -1. For example, with CAMP_INF at 0 and CAMP_ARC at 3 it returns CAMP_ARC,
    /// whatever the FORT level.
    /// </summary>
    private static int GetTrainBuildingFunction()
    {
        int ret = -1;

        List<int> function_list = new List<int> { (int)BUILDING_FUNCTION_TYPE.CAMP_INF, (int)BUILDING_FUNCTION_TYPE.CAMP_ARC, 
                                                  (int)BUILDING_FUNCTION_TYPE.CAMP_SIE, (int)BUILDING_FUNCTION_TYPE.CAMP_CAV, 
                                                  (int)BUILDING_FUNCTION_TYPE.FORT};

        for (int index = 0; index < function_list.Count; index++)
        {
            int curLevel = BuildingModel.GetMaxLevelByFunction(function_list[index]);
            if (curLevel > 0)
            {
                ret = function_list[index];
                break;
            }
        }

        return ret;

    }

    public static bool IsTargetCateory(int cateory)
    {
        return cateory == (int)ACTION_CATEGORY.RESEARCH ||
               cateory == (int)ACTION_CATEGORY.TRAIN ||
               cateory == (int)ACTION_CATEGORY.FUNCTION;
    }

    /// <summary>
    /// True when every bit of target_status is set in action_status. With 6 (0110) and target 2 the
    /// mask gives 2, so true; with target 10 (1010) it gives 2, so false. A target of 0 always
    /// matches.
    /// </summary>
    public static bool IsStatusFit(int action_status, int target_status)
    {
        return (action_status & target_status) == target_status;
    }

    /// <summary>
    /// Only march-type actions hide their time left: in BACK, in STAY or in a fake march status.
    /// </summary>
    public static bool IsHideTimeLeft(ActionDetail action)
    {
        if (ActionModel.IsMarchType(action.m_action_type))
        {
            if (action.m_action_status == (int)ACTION_STATUS.BACK ||
                ActionModel.IsMarchFakeStatus(action.m_action_status))
            {
                return true;
            }

            if (action.m_action_status == (int)ACTION_STATUS.STAY)
            {
                return true;
            }
        }

        return false;
    }

    public static bool IsLoadingAction(ActionDetail action)
    {
        return (action.m_action_type == (int)ACTION_TYPE.LOAD_GLORY_RESOURCE ||
            action.m_action_type == (int)ACTION_TYPE.TRANSPORT_RESOURCE ||
            action.m_action_type == (int)ACTION_TYPE.DRAGON_MARCH_RETURN) &&
            action.m_action_status == (int)ACTION_STATUS.LOAD_RESOURCE;
    }

    /// <summary>
    /// Builds "current/total" from ActionModel.GetCurLoadingRes and m_load_total_num, each passed
    /// through Util.LongValueToString with 1.
    /// </summary>
    public static string GetLoadingActionDesc(ActionDetail action)
    {
        string str = Util.LongValueToString(ActionModel.GetCurLoadingRes(action), 1) + "/"
                   + Util.LongValueToString(action.m_load_total_num, 1);

        return str;
    }

    public static bool IsWorldMaxStatus()
    {
        return m_is_world_max_status;
    }

    public static void SetWorldMaxStatus(bool value)
    {
        m_is_world_max_status = value;
    }

    /// <summary>
    /// Eviction threshold for the help list, which can hold one entry more than this.
    /// </summary>
    static int m_max_cache_num = 20;

    public const int DEFAULT_DISPLAY_NUM = 2;

    static List<long> m_has_help_action_list;
    
    static bool m_is_world_max_status;

    public static CHAT_CATEGORY m_chat_category;

    private static WIN_TYPE_CATEGORY __win_type;

    private static string __win_event_push;

}
