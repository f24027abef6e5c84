/*
 * Init clears the attacking flag and marks the last attack action id invalid.
 */
using UnityEngine;

public static class MainSceneModel
{
    public static void Init()
    {
        m_is_attacking = false;
        m_last_attack_action.m_action_id = ActionDetail.INVALID_ACTION_ID;
    }

    static bool m_is_attacking = false;
    static ActionDetail m_last_attack_action;
}
