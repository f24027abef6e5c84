// Stand-in for the game's native export functions (the iOS side of Google conversion tracking):
// the conversions are kept in memory, nothing is sent.
using System;
using System.Collections.Generic;

public static class ExportFunction
{
	static readonly List<string> s_conversions = new List<string>();

	public static void GoogleConversionTracking(string conversion_id, string label, string value, bool is_repeatable)
	{
		s_conversions.Add(conversion_id + "/" + label + "/" + value + "/" + is_repeatable);
	}
}
