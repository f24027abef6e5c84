// Stand-in for the AppsFlyer attribution SDK as the game calls it (AppLaunch, and TrackAction
// with the game's MATEvent from src/IConfig.cs): the tracked events are kept in memory, nothing
// is sent.
using System;
using System.Collections.Generic;

public static class AppsFlyer
{
	static int s_launch_count;
	static readonly List<MATEvent> s_events = new List<MATEvent>();

	public static void AppLaunch()
	{
		s_launch_count++;
	}

	public static void TrackAction(MATEvent mat_event)
	{
		s_events.Add(mat_event);
	}
}
