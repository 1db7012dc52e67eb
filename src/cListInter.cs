using UnityEngine;

/// <summary>
/// Eased segments played one after another. A segment set without a start value begins at the
/// value the previous one reached.
/// </summary>
public class cListInter
{
	class Seg
	{
		public cInter.eInter	inter;
		public bool				has_from;
		public float			from;
		public float			to;
		public float			time;
	}

	Seg[]	mSeg = new Seg[0];
	int		mCur;
	bool	mStarted;
	float	mNow;
	float	mSegFrom;
	float	mValue;
	bool	mLoop;

	public void Create(int n)
	{
		mSeg = new Seg[n];
		for (int i = 0; i < n; i++)
		{
			mSeg[i] = new Seg();
		}
		mCur = 0;
		mStarted = false;
		mNow = 0f;
	}

	//値 v で止まる区間
	public void Set(int index, float v)
	{
		// A 0-second segment ends within the same UpDate and passes all of the time on.
		Set(index, cInter.eInter.eFlat, v, v, 0f);
	}

	//前の区間の終わりから to まで t 秒
	public void Set(int index, cInter.eInter inter, float to, float t)
	{
		Seg s = mSeg[index];
		s.inter = inter;
		s.has_from = false;
		s.to = to;
		s.time = t;
	}

	public void Set(int index, cInter.eInter inter, float from, float to, float t)
	{
		Seg s = mSeg[index];
		s.inter = inter;
		s.has_from = true;
		s.from = from;
		s.to = to;
		s.time = t;
		// If the segment about to start is edited, Get shows its new start at once.
		if (index == mCur && !mStarted)
		{
			mValue = from;
		}
	}

	public void SetLoop(bool flg)
	{
		mLoop = flg;
	}

	//最初の区間から
	public void ReStart()
	{
		mCur = 0;
		mStarted = false;
		if (mSeg.Length > 0)
		{
			StartSeg();
		}
	}

	//最後の値で終わらせる
	public void SetEnd()
	{
		// Moving mCur past the end makes IsEnd true and UpDate a no-op. With no segments the value
		// is kept.
		mCur = mSeg.Length;
		mStarted = false;
		if (mSeg.Length > 0)
		{
			mValue = mSeg[mSeg.Length - 1].to;
		}
	}

	public bool IsEnd()
	{
		return mCur >= mSeg.Length;
	}

	void StartSeg()
	{
		Seg s = mSeg[mCur];
		// Without its own start value, a segment continues from where the previous one ended.
		mSegFrom = s.has_from ? s.from : mValue;
		mValue = mSegFrom;
		mNow = 0f;
		mStarted = true;
	}

	public void UpDate(float t)
	{
		int guard = 0;
		while (!IsEnd())
		{
			if (!mStarted)
			{
				StartSeg();
			}
			Seg s = mSeg[mCur];
			mNow += t;
			// Time is added only once. What is left past a segment's end carries into the next
			// one. With 1s and 2s segments, UpDate(1.5) finishes the first and puts 0.5 into the
			// second.
			t = 0f;
			if (mNow < s.time)
			{
				// mNow < s.time means s.time > 0, so this division is never by zero.
				mValue = mSegFrom + (s.to - mSegFrom) * cInter.Ease(s.inter, mNow / s.time);
				return;
			}
			t = mNow - s.time;
			mValue = s.to;
			mStarted = false;
			mCur++;
			if (mCur >= mSeg.Length && mLoop)
			{
				mCur = 0;
				//全区間が 0 秒なら 1 周で止める
				float total = 0f;
				for (int i = 0; i < mSeg.Length; i++)
				{
					total += mSeg[i].time;
				}
				// The && binds before ||: loops whose total is 0 stop here, and so does a second
				// wrap with no time left.
				if (total <= 0f || ++guard > 1 && t <= 0f)
				{
					return;
				}
				// Skips whole loops. With a total of 3 and 7.5 seconds left over, 1.5 remains.
				t %= total;
			}
		}
	}

	public float Get()
	{
		return mValue;
	}

	//最後の区間の目標
	public float GetLast()
	{
		if (mSeg.Length == 0)
		{
			return mValue;
		}
		return mSeg[mSeg.Length - 1].to;
	}
}
