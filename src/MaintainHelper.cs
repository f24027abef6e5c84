/*
 * Two coroutines poll every 0.2 seconds until login is over, no guide runs and their static flag
 * is set. Then each broadcasts the Maintain open action and clears its flag.
 */
using System.Collections;
using UnityEngine;

public class MaintainHelper : MonoBehaviour {

    private IEnumerator CheckOpenToMaintain()
    {
        while (!(DataManager.LoginOver && m_show_to_maintain && !GuideModel.IsGuideing()))
        {
            yield return new WaitForSeconds(0.2f);
        }

        MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_open"), new Hashtable());
        // With the flag cleared, a later run keeps polling without broadcasting.
        m_show_to_maintain = false;
    }

    private IEnumerator CheckOpenAdviceUpdate()
    {
        while (!(DataManager.LoginOver && m_show_advice_update && !GuideModel.IsGuideing()))
        {
            yield return new WaitForSeconds(0.2f);
        }

        MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_open"), new Hashtable());
        m_show_advice_update = false;
    }

    static bool m_show_to_maintain = true;
    static bool m_show_advice_update = true;
}
