/*
 * Every fifth frame, once login is done, only the main scene is open and a startable special guide
 * is pending, pops that guide's reward tips.
 */
using UnityEngine;

public class SpGuideTipsHelper : MonoBehaviour
{
    void Update()
    {
        if (Time.frameCount % 5 != 0)
        {
            return;
        }
        
        if (DataManager.LoginOver && MdUtil.IsOnlyMainSceneOpen() 
            && SpecialGuideModel.HasTaskTips() && CanPopTask())
        {
            SpecialGuideModel.PopTaskRewardTips();
            return;
        }
    }

    private bool CanPopTask()
    {
        return SpecialGuideModel.CanStartGuide();
    }
}
