using UnityEngine;

/// <summary>
/// A value eased from one number to another over a time. UpDate advances it, Get reads it.
/// </summary>
public class cInter
{
	//補間の種類 (scripts pass it as a number)
	public enum eInter
	{
		eFlat,		//等速
		eAdd,		//加速
		eSub,		//減速
		eAddSub,	//加速して減速
		eSub2,		//強い減速
	}

	eInter	mInter = eInter.eFlat;
	float	mFrom;
	float	mTo;
	float	mTime;
	float	mNow;
	float	mValue;
	bool	mStop = true;
	bool	mLoop;

	//0..1 の進み具合を補間の形に変える
	public static float Ease(eInter inter, float per)
	{
		per = Mathf.Clamp01(per);
		switch (inter)
		{
		case eInter.eAdd:
			return per * per;
		case eInter.eSub:
			return 1f - (1f - per) * (1f - per);
		case eInter.eAddSub:
			return per * per * (3f - 2f * per);
		case eInter.eSub2:
			return 1f - (1f - per) * (1f - per) * (1f - per);
		default:
			return per;
		}
	}

	//0 にして止める
	public void Set()
	{
		Set(0f);
	}

	//値をすぐ決めて止める
	public void Set(float v)
	{
		mFrom = v;
		mTo = v;
		mValue = v;
		mTime = 0f;
		mNow = 0f;
		mStop = true;
	}

	//今の値から to まで t 秒
	public void Set(eInter inter, float to, float t)
	{
		Set(inter, mValue, to, t);
	}

	//from から to まで t 秒 (t <= 0 ですぐ to)
	public void Set(eInter inter, float from, float to, float t)
	{
		mInter = inter;
		mFrom = from;
		mTo = to;
		mTime = t;
		mNow = 0f;
		if (t <= 0f)
		{
			mValue = to;
			mStop = true;
			return;
		}
		mValue = from;
		mStop = false;
	}

	//目標が変わった時だけ今の値から補間し直す (is_restart で同じ目標でもやり直す)
	public void MathChangeEnd(eInter inter, float to, float t, bool is_restart = false)
	{
		if (!is_restart && mTo == to)
		{
			return;
		}
		Set(inter, mValue, to, t);
	}

	//目標が変わった時だけ今の値から補間し直す
	public void ChangeEnd(eInter inter, float to, float t)
	{
		MathChangeEnd(inter, to, t, false);
	}

	//終わると最初からやり直す
	public void SetLoop(bool flg)
	{
		mLoop = flg;
	}

	public void UpDate(float t)
	{
		if (mStop)
		{
			return;
		}
		mNow += t;
		if (mNow >= mTime)
		{
			if (mLoop && mTime > 0f)
			{
				mNow %= mTime;
			}
			else
			{
				mNow = mTime;
				mValue = mTo;
				mStop = true;
				return;
			}
		}
		mValue = mFrom + (mTo - mFrom) * Ease(mInter, mNow / mTime);
	}

	public float Get()
	{
		return mValue;
	}

	//目標の値
	public float GetLast()
	{
		return mTo;
	}

	//進み具合 per (0..1) をこの補間の形で返す
	public float GetPer(float per)
	{
		return Ease(mInter, per);
	}

	public bool IsStop()
	{
		return mStop;
	}
}
