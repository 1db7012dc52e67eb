using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One chain of EventCheckers (script, rain or CPU events). Each checker arms the next when hit.
/// </summary>
public class EventCheckerMgr : MonoBehaviour
{
	public List<EventChecker> mEventCheckerList = new List<EventChecker>();
	public TrainOrg PlayerTrain;
	public TrainOrg CPUTrain;
	/// <summary>
	/// The player's front point this frame and the frame before (the goal measures the stop).
	/// </summary>
	public Vector3 player_pos;
	public Vector3 old_player_pos;

	/// <summary>
	/// Appends p to the chain; index is its place, so index - 1 is linked to it.
	/// </summary>
	public void Add(int index, EventChecker p)
	{
		p.mEventCheckerMgr = this;
		mEventCheckerList.Add(p);
		if (index > 0 && index - 1 < mEventCheckerList.Count)
		{
			mEventCheckerList[index - 1].Next = p;
		}
	}

	public void Clear()
	{
		for (int i = 0; i < mEventCheckerList.Count; i++)
		{
			if (mEventCheckerList[i] != null) Destroy(mEventCheckerList[i].gameObject);
		}
		mEventCheckerList.Clear();
	}

	/// <summary>
	/// [0] is the player's train, [1] (when there is one) the CPU or 2P train.
	/// </summary>
	public void SetTrain(TrainOrg[] p)
	{
		PlayerTrain = (p != null && p.Length > 0) ? p[0] : null;
		CPUTrain = (p != null && p.Length > 1) ? p[1] : null;
		if (PlayerTrain != null)
		{
			player_pos = PlayerTrain.GetTop();
			old_player_pos = player_pos;
		}
	}

	/// <summary>
	/// Arms only the first checker; the rest are armed in turn.
	/// </summary>
	public void BtlStart()
	{
		if (mEventCheckerList.Count > 0)
		{
			mEventCheckerList[0].ChkStart();
		}
	}

	public void EventChkUpdate(float t)
	{
		if (PlayerTrain == null) return;

		old_player_pos = player_pos;
		player_pos = PlayerTrain.GetTop();
		for (int i = 0; i < mEventCheckerList.Count; i++)
		{
			if (mEventCheckerList[i].gameObject.activeInHierarchy)
			{
				mEventCheckerList[i].Chk(t);
			}
		}
	}

	public void RainChkUpdate(float t)
	{
		if (PlayerTrain == null) return;

		for (int i = 0; i < mEventCheckerList.Count; i++)
		{
			if (mEventCheckerList[i].gameObject.activeInHierarchy)
			{
				mEventCheckerList[i].RainChk(0, t);
			}
		}
	}

	public void CPUChkUpdate(float t)
	{
		if (CPUTrain == null) return;

		for (int i = 0; i < mEventCheckerList.Count; i++)
		{
			if (mEventCheckerList[i].gameObject.activeInHierarchy)
			{
				mEventCheckerList[i].CPUChk(t);
			}
		}
	}
}
