using UnityEngine;

/// <summary>
/// A Vector2 eased over a time; one cInter carries the progress.
/// </summary>
public class cInter2D
{
	cInter	mPer = new cInter();
	Vector2	mFrom;
	Vector2	mTo;
	Vector2	mValue;

	public void Set(Vector2 v)
	{
		mFrom = v;
		mTo = v;
		mValue = v;
		mPer.Set(1f);
	}

	public void Set(cInter.eInter inter, Vector2 to, float t)
	{
		// Starts from the current value, so retargeting mid-ease continues without a jump.
		Set(inter, mValue, to, t);
	}

	public void Set(cInter.eInter inter, Vector2 from, Vector2 to, float t)
	{
		mFrom = from;
		mTo = to;
		mPer.Set(inter, 0f, 1f, t);
		// LerpUnclamped lets progress outside 0..1 carry the value past from or to.
		mValue = Vector2.LerpUnclamped(mFrom, mTo, mPer.Get());
	}

	public void UpDate(float t)
	{
		if (mPer.IsStop())
		{
			return;
		}
		mPer.UpDate(t);
		mValue = Vector2.LerpUnclamped(mFrom, mTo, mPer.Get());
	}

	public Vector2 Get()
	{
		return mValue;
	}

	public bool IsStop()
	{
		return mPer.IsStop();
	}
}
