// Stand-in for the Kochava attribution SDK (Kochava.Tracker, Kochava.Event, Kochava.EventType):
// events are kept in memory, nothing is sent.
using System;
using System.Collections.Generic;

public static class Kochava
{
	public enum EventType
	{
		Purchase,
	}

	public class Event
	{
		public string name;
		public double price;
		public string currency;
		public string userId;
		public EventType? eventType;
		public readonly Dictionary<string, string> customValues = new Dictionary<string, string>();

		public Event(EventType type)
		{
			eventType = type;
			name = type.ToString();
		}

		public Event(string eventName)
		{
			name = eventName;
		}

		public void SetCustomValue(string key, string value)
		{
			customValues[key] = value;
		}
	}

	public static class Tracker
	{
		static readonly string s_device_id = "KA" + Guid.NewGuid().ToString("N");
		static readonly List<Event> s_events = new List<Event>();

		public static void SendEvent(Event kochavaEvent)
		{
			s_events.Add(kochavaEvent);
		}

		/// <summary>
		/// The device id that Kochava gives this install (made once per run here).
		/// </summary>
		public static string GetDeviceId()
		{
			return s_device_id;
		}
	}
}
