using System.Collections;
using UnityEngine;

/// <summary>
/// A reward the server pushes for the iOS player to collect ("ios_collect_reward"); on an iOS
/// player its reward windows are shown.
/// </summary>
public class IOSCollectRewardModule
{
    private const string KEY_REWARD = "ios_collect_reward";

    public bool canPush(Hashtable data)
    {
        if (data == null || !data.ContainsKey(KEY_REWARD) || Application.platform != RuntimePlatform.IPhonePlayer)
        {
            return false;
        }
        NetControler.getInstance().sendPackReward(data[KEY_REWARD] as Hashtable);
        return true;
    }
}
