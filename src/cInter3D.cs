using UnityEngine;

/// <summary>
/// A Vector3 eased over a time; one cInter carries the progress.
/// </summary>
public class cInter3D
{
	cInter	mPer = new cInter();
	Vector3	mFrom;
	Vector3	mTo;
	Vector3	mValue;

	public void Set(Vector3 v)
	{
		mFrom = v;
		mTo = v;
		mValue = v;
		mPer.Set(1f);
	}

	public void Set(cInter.eInter inter, Vector3 to, float t)
	{
		// Starts from the current value, so a new target mid-ease does not snap back to the old
		// start.
		Set(inter, mValue, to, t);
	}

	public void Set(cInter.eInter inter, Vector3 from, Vector3 to, float t)
	{
		mFrom = from;
		mTo = to;
		mPer.Set(inter, 0f, 1f, t);
		// LerpUnclamped lets progress outside 0..1 carry the value past from or to.
		mValue = Vector3.LerpUnclamped(mFrom, mTo, mPer.Get());
	}

	//目標が変わった時だけ今の値から補間し直す
	public void MathChangeEnd(cInter.eInter inter, Vector3 to, float t)
	{
		// Unity's Vector3 == is approximate, so near-identical targets do not restart the ease.
		if (mTo == to)
		{
			return;
		}
		Set(inter, mValue, to, t);
	}

	public void UpDate(float t)
	{
		if (mPer.IsStop())
		{
			return;
		}
		mPer.UpDate(t);
		mValue = Vector3.LerpUnclamped(mFrom, mTo, mPer.Get());
	}

	public Vector3 Get()
	{
		return mValue;
	}

	public float Get_X()
	{
		return mValue.x;
	}

	public float Get_Y()
	{
		return mValue.y;
	}

	public float Get_Z()
	{
		return mValue.z;
	}

	public bool IsStop()
	{
		return mPer.IsStop();
	}
}
