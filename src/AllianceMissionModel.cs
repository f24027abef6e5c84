/*
 * Treats the alliance mission as EventModel's ALLIANCE event for details and info requests, and
 * ranks alliance members by contribution.
 */
using System.Collections.Generic;
public class AllianceMissionModel
{
	/// public functions//////
	public AllianceMissionModel()
	{
	}

	public static EventDetail GetMissionDetail()
	{
		return EventModel.GetEventDetail((int)EVENT_TYPE.ALLIANCE);
    }

    public static MdNetParam RequestAllianceMissionInfo()
    {
        return EventModel.RequestAllEventInfo();
    }

    /// <summary>
    /// Orders members by event score descending, then force descending, then name ascending. For
    /// example, two members with 500 points and equal force are ordered alphabetically.
    /// </summary>
    public static List<PlayerBrief> GetAllianceHistoryContributionList()
    {
        List<PlayerBrief> player_brief_list = AllianceModel.GetAllianceMemberList(0, string.Empty);
        player_brief_list.Sort(
                delegate(PlayerBrief x, PlayerBrief y)
                {
                    if (x.m_event_score != y.m_event_score) 
                    {
                        return y.m_event_score.CompareTo(x.m_event_score);
                    }
                    else if(x.m_force != y.m_force)
                    {
                        return y.m_force.CompareTo(x.m_force);
                    }
                    else
                    {
                        return x.m_user_name.CompareTo(y.m_user_name);
                    }
                }
            );
        return player_brief_list;
    }
}
