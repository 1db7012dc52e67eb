// Stands in for NGUI's UIProgressBar: a 0-1 value that calls onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public float mValue = 1f;

	// NGUI runs onChange once when the bar starts, so what it is bound to sees the first value.
	protected virtual void Start()
	{
		if (current == null)
		{
			current = this;
			EventDelegate.Execute(onChange);
			current = null;
		}
	}

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val)
			{
				return;
			}
			mValue = val;
			if (current == null)
			{
				current = this;
				EventDelegate.Execute(onChange);
				current = null;
			}
		}
	}
}
