using UnityEngine;

/// <summary>
/// A trigger box along the rail. Far from the train it waits, by distance, before checking again.
/// </summary>
public class HitChecker : MonoBehaviour
{
	public BoxCollider mBox;

	//次のチェックまでの時間
	float mWait;

	//このチェックで最初の距離か
	bool mFirst;

	//これ以上速く近づく列車はない (m/s)
	const float MAX_SPEED = 250f;

	void Awake()
	{
		if (mBox == null)
		{
			mBox = GetComponent<BoxCollider>();
		}
	}

	//チェック開始
	public void ChkStart()
	{
		mWait = 0f;
		gameObject.SetActive(true);
	}

	//チェックする時か
	public bool BaseChk(float t)
	{
		mWait -= t;
		mFirst = mWait <= 0f;
		return mFirst;
	}

	//箱までの距離、次のチェックを距離に応じて遅らせる (二本目の列車は近い方に合わせる)
	public float GetDistance(Vector3 pos)
	{
		float dist = Vector3.Distance(mBox.ClosestPointOnBounds(pos), pos);
		float wait = Mathf.Min(dist / MAX_SPEED, 1f) * 0.5f;
		mWait = mFirst ? wait : Mathf.Min(mWait, wait);
		mFirst = false;
		return dist;
	}
}
