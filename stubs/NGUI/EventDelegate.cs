// Stands in for NGUI's EventDelegate: a callback kept in a widget's event list.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	public Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public bool Execute()
	{
		if (mCallback == null)
		{
			return false;
		}
		mCallback();
		return true;
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null)
		{
			return null;
		}
		foreach (EventDelegate del in list)
		{
			if (del.mCallback == callback)
			{
				return del;
			}
		}
		EventDelegate ed = new EventDelegate(callback);
		list.Add(ed);
		return ed;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
		{
			return;
		}
		for (int i = 0; i < list.Count; i++)
		{
			list[i].Execute();
		}
	}
}
