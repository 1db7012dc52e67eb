/*
 * A trigger volume that reacts when a train's front point lies inside its box, with three entry
 * points. Chk starts a script for the player or CPU train depending on event_type. CPUChk hands
 * cpu_data to the CPU train. RainChk applies weather, background and city changes once for each
 * train. Each runs only while BaseChk allows it, and firing activates the Next checker through
 * ChkStart, so checkers form a chain. Chk and CPUChk deactivate the object after firing, while
 * RainChk leaves it active and latches per-train flags instead.
 */
using UnityEngine;

public class EventChecker : HitChecker
{
	public EventCheckerMgr mEventCheckerMgr;

	public EventChecker Next;

	public event_data EventData;

	public ScriptLine mScriptLine;

	public int Index;

	public cpu_data CpuData;

	public Vector3 pos = Vector3.zero;

	private bool player_chk = false;

	private bool cpu_chk = false;

	/// <summary>
	/// Places this checker under the source's parent at the same local position and shares its
	/// event data, script, index and CPU data; Next and the manager are not copied.
	/// </summary>
	public void Copy(EventChecker p)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(p.transform.parent, base.transform);
		base.transform.localPosition = p.transform.localPosition;
		EventData = p.EventData;
		mScriptLine = p.mScriptLine;
		Index = p.Index;
		CpuData = p.CpuData;
	}

	public void Chk(float t)
	{
		if (BaseChk(t))
		{
			// event_type 0, 2 and 3 apply to the player and 1, 2 and 3 to the CPU train; the
			// player is tested first, and a player hit returns before the CPU train is checked.
			if (EventData.event_type == 0 || EventData.event_type == 2 || EventData.event_type == 3)
			{
				pos = mEventCheckerMgr.PlayerTrain.GetTop();
				if (mBox.bounds.Contains(pos))
				{
					StartEvent(mEventCheckerMgr.PlayerTrain);
					return;
				}
				GetDistance(pos);
			}
			if (!(mEventCheckerMgr.CPUTrain != null) || (EventData.event_type != 1 && EventData.event_type != 2 && EventData.event_type != 3))
			{
				return;
			}
			pos = mEventCheckerMgr.CPUTrain.GetTop();
			if (mBox.bounds.Contains(pos))
			{
				StartEvent(mEventCheckerMgr.CPUTrain);
			}
			else
			{
				GetDistance(pos);
			}
		}
	}

	public void CPUChk(float t)
	{
		if (BaseChk(t) && !(mEventCheckerMgr.CPUTrain == null))
		{
			pos = mEventCheckerMgr.CPUTrain.GetTop();
			if (mBox.bounds.Contains(pos))
			{
				SetCPUData();
			}
			else
			{
				GetDistance(pos);
			}
		}
	}

	public void RainChk(int train_index, float t)
	{
		// Stops once both trains have been latched, or while BaseChk fails.
		if ((player_chk && cpu_chk) || !BaseChk(t))
		{
			return;
		}
		// The player is handled only when train_index is 0. Types 1 and 2 start rain (2 also turns
		// wipers on); types 0 and 3 stop it (3 also turns wipers off); 10 and 11 set background
		// box 0 to 1 or 0; 100 to 102 pass EventData to the pYakeiDoom object for this index.
		if (train_index == 0 && !player_chk)
		{
			pos = mEventCheckerMgr.PlayerTrain.GetTop();
			if (mBox.bounds.Contains(pos))
			{
				player_chk = true;
				if (EventData.event_type == 1 || EventData.event_type == 2)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StartRain(train_index);
					mEventCheckerMgr.PlayerTrain.mTrainSound.RainSE(1f, 0.3f);
					mEventCheckerMgr.PlayerTrain.SetWindowRain(1);
					if (EventData.event_type == 2)
					{
						mEventCheckerMgr.PlayerTrain.SetWiper(flg: true);
					}
				}
				else if (EventData.event_type == 0 || EventData.event_type == 3)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain(train_index);
					mEventCheckerMgr.PlayerTrain.mTrainSound.RainSE(0f, 0.3f);
					mEventCheckerMgr.PlayerTrain.SetWindowRain(0);
					if (EventData.event_type == 3)
					{
						mEventCheckerMgr.PlayerTrain.SetWiper(flg: false);
					}
				}
				else if (EventData.event_type == 10)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.ChangeAMBBkBox(0, 1f);
				}
				else if (EventData.event_type == 11)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.ChangeAMBBkBox(0, 0f);
				}
				else if (EventData.event_type == 100)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.pYakeiDoom(train_index).SetCityPos(EventData);
				}
				else if (EventData.event_type == 101)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.pYakeiDoom(train_index).SetCityScale(EventData);
				}
				else if (EventData.event_type == 102)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.pYakeiDoom(train_index).SetMountPos(EventData);
				}
				mEventCheckerMgr.PlayerTrain.SetRainEvent(this);
				StartRainChk();
			}
			// Runs whether or not the player was inside the box.
			GetDistance(pos);
		}
		if (cpu_chk)
		{
			return;
		}
		// A missing CPU train counts as passed, so the early return at the top can take effect.
		if (!(mEventCheckerMgr.CPUTrain != null))
		{
			cpu_chk = true;
			return;
		}
		pos = mEventCheckerMgr.CPUTrain.GetTop();
		if (mBox.bounds.Contains(pos))
		{
			// In battle mode, CPU effects target index 1, and the scene rain, sound and background
			// changes happen only in battle mode; window rain and wipers always apply.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
			{
				train_index = 1;
			}
			cpu_chk = true;
			if (EventData.event_type == 1 || EventData.event_type == 2)
			{
				if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StartRain(train_index);
					mEventCheckerMgr.CPUTrain.mTrainSound.RainSE(1f, 0.3f);
				}
				mEventCheckerMgr.CPUTrain.SetWindowRain(1);
				if (EventData.event_type == 2)
				{
					mEventCheckerMgr.CPUTrain.SetWiper(flg: true);
				}
			}
			else if (EventData.event_type == 0 || EventData.event_type == 3)
			{
				if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.StopRain(train_index);
					mEventCheckerMgr.CPUTrain.mTrainSound.RainSE(0f, 0.3f);
				}
				mEventCheckerMgr.CPUTrain.SetWindowRain(0);
				if (EventData.event_type == 3)
				{
					mEventCheckerMgr.CPUTrain.SetWiper(flg: false);
				}
			}
			else if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
			{
				if (EventData.event_type == 10)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.ChangeAMBBkBox(1, 1f);
				}
				else if (EventData.event_type == 11)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.ChangeAMBBkBox(1, 0f);
				}
				else if (EventData.event_type == 100)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.pYakeiDoom(train_index).SetCityPos(EventData);
				}
				else if (EventData.event_type == 101)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.pYakeiDoom(train_index).SetCityScale(EventData);
				}
				else if (EventData.event_type == 102)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.pYakeiDoom(train_index).SetMountPos(EventData);
				}
			}
			mEventCheckerMgr.CPUTrain.SetRainEvent(this);
			StartRainChk();
		}
		GetDistance(pos);
	}

	public void StartEvent(TrainOrg p)
	{
		// Type 3 acts as a goal: it resets the camera target, records the first arriving train as
		// WinTrain while that is still negative, and notifies the train's UI. With manager flag 8
		// set, it skips the script and only advances the chain.
		if (EventData.event_type == 3)
		{
			p.InitCamTargetBodyIndex();
			if (SingletonMonoBehaviour<cGameMgr>.Instance.WinTrain < 0)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.WinTrain = p.TrainNo;
			}
			if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(p.TrainNo) != null)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(p.TrainNo).Goal(this);
			}
			if (SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(8u))
			{
				SetNext();
				return;
			}
		}
		// A missing script is logged, and the chain still advances.
		if (mScriptLine == null)
		{
			Debug.LogError("Script Null!!");
		}
		else
		{
			mScriptLine.StartScript();
		}
		SetNext();
	}

	/// <summary>
	/// Starts Next even if it is already active, unlike SetCPUData and StartRainChk, then disables
	/// this checker.
	/// </summary>
	private void SetNext()
	{
		if (Next != null)
		{
			Next.ChkStart();
		}
		base.gameObject.SetActive(value: false);
	}

	private void SetCPUData()
	{
		// Switches the CPU train to this checker's cpu_data, starts an inactive Next, and disables
		// this checker.
		mEventCheckerMgr.CPUTrain.mBtlTrain.SetCPUMode(CpuData);
		if (Next != null && !Next.gameObject.activeInHierarchy)
		{
			Next.ChkStart();
		}
		base.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Starts Next only when it is inactive, so the second train's pass does not restart it; this
	/// checker stays active.
	/// </summary>
	private void StartRainChk()
	{
		if (Next != null && !Next.gameObject.activeInHierarchy)
		{
			Next.ChkStart();
		}
	}
}
