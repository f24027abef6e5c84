/// <summary>
/// Commands of the quest requests that are named rather than written out: get_time_quest asks
/// the server for the player's time quests, whose answer refreshes the daily, alliance and VIP
/// quest tables that QuestModel.GetTimeQuest reads.
/// </summary>
public class proto
{
    public const string get_time_quest = "get_time_quest";
}
