using UnityEngine;

/// <summary>
/// A trigger box along the rail. Far from the train it waits, by distance, before checking again.
/// </summary>
public class HitChecker : MonoBehaviour
{
	public BoxCollider mBox;

	//次のチェックまでの時間
	float mWait;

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
		return mWait <= 0f;
	}

	//箱までの距離、次のチェックを距離に応じて遅らせる
	public float GetDistance(Vector3 pos)
	{
		float dist = Vector3.Distance(mBox.ClosestPointOnBounds(pos), pos);
		mWait = Mathf.Min(dist / MAX_SPEED, 1f) * 0.5f;
		return dist;
	}
}
