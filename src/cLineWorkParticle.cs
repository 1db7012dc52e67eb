using UnityEngine;

/// <summary>
/// Speed lines drawn by their own camera (m_Cam) into the scene texture. One emitter per screen; the emission
/// rate follows each screen's strength (SetLinePer, 0 = none). Battle shows both emitters, one per half.
/// </summary>
public class cLineWorkParticle : MonoBehaviour
{
	public Camera m_Cam;
	public ParticleSystem[] mLine;
	public float BaseRate = 60f;

	float[] mPer = new float[2];
	bool mIsBtl;

	void Awake()
	{
		if (m_Cam == null)
		{
			m_Cam = GetComponentInChildren<Camera>(true);
		}
		if (mLine == null || mLine.Length == 0)
		{
			mLine = GetComponentsInChildren<ParticleSystem>(true);
		}
	}

	//index -1 で全部
	public void SetLinePer(int index, float per)
	{
		for (int i = 0; i < mPer.Length; i++)
		{
			if (index < 0 || index == i)
			{
				mPer[i] = Mathf.Max(per, 0f);
				UpdateLine(i);
			}
		}
	}

	void UpdateLine(int i)
	{
		if (mLine == null || i >= mLine.Length || mLine[i] == null)
		{
			return;
		}
		bool use = i == 0 || mIsBtl;
		ParticleSystem.EmissionModule em = mLine[i].emission;
		em.rateOverTime = use ? BaseRate * mPer[i] : 0f;
		if (use && mPer[i] > 0f)
		{
			mLine[i].gameObject.SetActive(true);
			if (!mLine[i].isPlaying) { mLine[i].Play(); }
		}
		else
		{
			mLine[i].Stop();
		}
	}

	//対戦: 1P上 / 2P下
	public void ChangeBtlMode(bool flg)
	{
		mIsBtl = flg;
		if (mLine != null && mLine.Length > 1 && mLine[1] != null)
		{
			mLine[0].transform.localPosition = flg ? new Vector3(0f, 270f, 0f) : Vector3.zero;
			mLine[1].transform.localPosition = new Vector3(0f, -270f, 0f);
			mLine[1].gameObject.SetActive(flg);
		}
		for (int i = 0; i < mPer.Length; i++)
		{
			UpdateLine(i);
		}
	}

	public void Hide()
	{
		SetLinePer(-1, 0f);
		if (mLine == null) { return; }
		for (int i = 0; i < mLine.Length; i++)
		{
			if (mLine[i] == null) { continue; }
			mLine[i].Stop();
			mLine[i].Clear();
		}
	}
}
