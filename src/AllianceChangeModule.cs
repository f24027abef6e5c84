using System.Collections;

/// <summary>
/// A push that renames the player's alliance ("al_name" or "al_nick_name"): the player's
/// information on the main screen is shown again.
/// </summary>
public class AllianceChangeModule
{
    public void checkAlNameNickName(Hashtable data)
    {
        if (data == null || !(data.ContainsKey("al_name") || data.ContainsKey("al_nick_name")))
        {
            return;
        }
        MsgManager.Broadcast(MsgHelper.Action("Main", "action_update_user_info"), new Hashtable());
    }
}
