/*
 * Keeps split flags plus frame and real-time counters for seven slots, with BtlIndex choosing the
 * active slot. Create must run first because every other method indexes mSplitter. Each UpdateTime
 * call adds MgrUpdate to the frame counters and Time.unscaledDeltaTime to the time counters.
 */
using UnityEngine;


[System.Serializable]
public class AutoSplitter
{
	public int StoryStart;
	public int BtlStart;
	public int BtlEnd;
	public int StoryEnd;

	public float GameFrame;
	public float RealTime;
	public float BtlFrame;
	public float BtlTime;

	public AutoSplitter()
	{
		Init();
	}

	public void Init()
	{
		StoryStart = 0;
		BtlStart = 0;
		BtlEnd = 0;
		StoryEnd = 0;

		GameFrame = 0;
		RealTime = 0;
		BtlFrame = 0;
		BtlTime = 0;
	}
}

[System.Serializable]
public class LiveSplit
{
	public long ScanPlz = 0x2000820085003300;

	public int BtlIndex;

	public AutoSplitter[] mSplitter;

	public void Create()
	{
		mSplitter = new AutoSplitter[7];
		for (int i = 0; i < 7; i++)
		{
			mSplitter[i] = new AutoSplitter();
		}
	}

	/// <summary>
	/// Resets the selected slot, then marks the story as started; an out-of-range BtlIndex makes
	/// this and the other methods silently do nothing.
	/// </summary>
	public void StartStory()
	{
		if (BtlIndex < 0 || BtlIndex >= mSplitter.Length) return;

		mSplitter[BtlIndex].Init();

		mSplitter[BtlIndex].StoryStart = 1;
	}

	public void StartBtl()
	{
		if (BtlIndex < 0 || BtlIndex >= mSplitter.Length) return;

		mSplitter[BtlIndex].BtlStart = 1;
	}
	public void StopBtl()
	{
		if (BtlIndex < 0 || BtlIndex >= mSplitter.Length) return;
		mSplitter[BtlIndex].BtlEnd = 1;
	}
	public void StopStory()
	{
		if (BtlIndex < 0 || BtlIndex >= mSplitter.Length) return;
		mSplitter[BtlIndex].StoryEnd = 1;
	}

	public void UpdateTime()
	{
		if (BtlIndex < 0 || BtlIndex >= mSplitter.Length) return;

		// Story counters run only between StoryStart and StoryEnd.
		if (mSplitter[BtlIndex].StoryStart == 0 || mSplitter[BtlIndex].StoryEnd == 1) return;

        mSplitter[BtlIndex].GameFrame += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
        mSplitter[BtlIndex].RealTime += Time.unscaledDeltaTime;

		// Battle counters also need BtlStart set and BtlEnd unset, so a battle marked before
		// StartStory is cleared by its Init.
		if (mSplitter[BtlIndex].BtlStart == 0 || mSplitter[BtlIndex].BtlEnd == 1) return;

        mSplitter[BtlIndex].BtlFrame += SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
        mSplitter[BtlIndex].BtlTime += Time.unscaledDeltaTime;
	}
}
