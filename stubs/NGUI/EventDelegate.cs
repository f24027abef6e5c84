// Stand-in for NGUI's EventDelegate: a callback kept in a List<EventDelegate> (a widget's onChange,
// onSubmit, a tween's onFinished...), with the static helpers that set, add and execute the callbacks
// of such a list.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback m_callback;

	/// <summary>
	/// A one-shot delegate is taken out of its list once it has run.
	/// </summary>
	public bool oneShot = false;

	public EventDelegate(Callback call)
	{
		m_callback = call;
	}

	public bool isValid
	{
		get { return m_callback != null; }
	}

	/// <summary>
	/// Runs the callback; false when there is none.
	/// </summary>
	public bool Execute()
	{
		if (m_callback == null)
		{
			return false;
		}
		m_callback();
		return true;
	}

	public bool Equals(Callback call)
	{
		return m_callback == call;
	}

	/// <summary>
	/// Runs every delegate of the list in order; one-shot delegates leave the list after running.
	/// The list may change while it runs (a callback may add or remove entries).
	/// </summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count)
				{
					break;
				}
				if (list[i] != del)
				{
					continue;
				}
				if (del.oneShot)
				{
					list.RemoveAt(i);
					continue;
				}
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				EventDelegate del = list[i];
				if (del != null && del.isValid)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Makes the callback the only one of the list.
	/// </summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	/// <summary>
	/// Adds the callback unless the list holds it already.
	/// </summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null)
		{
			return null;
		}
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate existing = list[i];
			if (existing != null && existing.Equals(callback))
			{
				return existing;
			}
		}
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}
}
