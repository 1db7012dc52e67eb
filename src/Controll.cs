/*
 * Turns each frame's keyboard and pad input into train actions for every human player, and runs
 * the CPU opponent. UpdateAxis fills the PadAxis entries through GetAxis, along with the keyboard
 * summary fields. ControllUpdate reads those axes and the cGameMgr key states to apply speed,
 * braking, rail checks, tilting, camera changes and the SpCmd special command to the matching
 * mTrainOrg entry. Create must run first, because it allocates the per-player slots. SetCPU binds
 * a CPURoot to trains 0 and 1, and Update_Sync advances it under the same flag 2 and TrainUpdate
 * gate that the driving path uses.
 */
using System;
using UnityEngine;

public class Controll : ClassBase
{
	/// <summary>
	/// These are per-player slots, indexed by the same number as mTrainOrg. The loops over HumanCnt
	/// index these two-entry arrays, so HumanCnt must not exceed two.
	/// </summary>
	public PadBtn[] mPadBtn = new PadBtn[2];
	public PadAxis[] mPadAxis = new PadAxis[2];
	/// <summary>
	/// These are edge values from player 0's cross keys: -1, 0 or 1, and nonzero only on the frame
	/// a key goes down. The Y sign is the reverse of Digital.y: Up gives KeyBordY 1 but Digital.y
	/// -1.
	/// </summary>
	public int KeyBordX;
	public int KeyBordY;
	/// <summary>
	/// Each is 1 for as long as the key is held and 0 otherwise, unlike the edge-triggered KeyBordX
	/// and KeyBordY.
	/// </summary>
	public int KeyBord_Enter;
	public int KeyBord_Escape;
	/// <summary>
	/// These are copies of player 0's axes, taken at the end of UpdateAxis. Debug_Trigger is not
	/// written by this class.
	/// </summary>
	public Vector2 Debug_Digital;
	public Vector2 Debug_Left;
	public Vector2 Debug_Right;
	public Vector2 Debug_Trigger;
	public CPURoot mCPURoot;
	/// <summary>
	/// These are scratch results from GetPutY and GetPutX. They are shared by all players and
	/// overwritten on each call within the loop.
	/// </summary>
	private float put_y;
	private float put_x;
	/// <summary>
	/// These hold the current player's Space and Enter press states during one loop iteration.
	/// SpCmd reads push_enter to choose between the door scripts and Play223Hone for Mu2000.
	/// </summary>
	private bool push_space;
	private bool push_enter;
	/// <summary>
	/// This is a per-player latch that turns true once horizontal input reads exactly zero. A tilt
	/// fires only while the latch is set, and firing clears it, so holding a direction tilts once
	/// until the input returns to zero.
	/// </summary>
	private bool[] put_x_none = new bool[2];

	/// <summary>
	/// Allocates the two PadBtn and PadAxis objects; mgr is not used. ControllUpdate and UpdateAxis
	/// dereference mPadAxis entries, so this must run before them.
	/// </summary>
	public void Create(cGameMgr mgr)
	{
		for (int i = 0; i < 2; i++)
		{
			mPadBtn[i] = new PadBtn();
			mPadAxis[i] = new PadAxis();
		}
	}

	/// <summary>
	/// Reuses an existing CPURoot or instantiates the prefab under this transform. It then sets
	/// train 0 as the player train and train 1 as the CPU train, and calls Init. Calling it again
	/// rebinds the trains without creating a second CPURoot.
	/// </summary>
	public void SetCPU()
	{
		if (mCPURoot == null)
		{
			mCPURoot = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/CPURoot", transform).GetComponent<CPURoot>();
		}
		// If no CPURoot component was obtained, nothing is bound, and Update_Sync's null check
		// skips the CPU update.
		if (!(mCPURoot == null))
		{
			mCPURoot.PlayerTrain = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(0);
			mCPURoot.mCPUTrain = SingletonMonoBehaviour<cGameMgr>.Instance.GetTrainOrg(1);
			// Train 1 may be absent. The CPU control mode is set only when it exists, but Init
			// still runs either way.
			if (mCPURoot.mCPUTrain != null)
			{
				mCPURoot.mCPUTrain.mBtlTrain.m_Controll = BtlTrain.eControll.eCONT_CPU;
			}
			mCPURoot.Init();
		}
	}

	/// <summary>
	/// This is the per-frame driving update. update_frame is passed unchanged to the speed and
	/// brake calls as their step.
	/// </summary>
	public void ControllUpdate(float update_frame)
	{
		// XInput is polled for every human before any key state is read later in this method.
		for (int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt; i++)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.UpdateXInput(i);
		}
		if (Input.GetKeyDown(KeyCode.SysReq) || Input.GetKeyDown(KeyCode.Print))
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mScreeenCapture.IsCap = true;
		}
		// The same capture request is also taken from a GUI KeyUp event; Event.current is non-null
		// only while Unity is processing a GUI event.
		if ((object)Event.current != null && Event.current.type == EventType.KeyUp && (Event.current.keyCode == KeyCode.SysReq || Event.current.keyCode == KeyCode.Print))
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mScreeenCapture.IsCap = true;
		}
		// With flag 2 clear, no train input is processed. Only camera keys are handled, and only
		// when flag 32768 is set.
		if (!SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(2u))
		{
			if (SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(32768u))
			{
				for (int j = 0; j < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt; j++)
				{
					ChkCamChange(j);
				}
			}
			return;
		}
		for (int k = 0; k < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt; k++)
		{
			// This break ends the loop for all remaining players, not just this one, when trains
			// are missing or the pause UI is showing.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg == null || SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg.Length <= k || (SingletonMonoBehaviour<cGameMgr>.Instance.mPauseUI != null && SingletonMonoBehaviour<cGameMgr>.Instance.mPauseUI.gameObject.activeInHierarchy))
			{
				break;
			}
			// The press states are stored here, before InitInput and the driving calls, and used
			// by SpCmd at the end of the iteration.
			push_space = SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(k, KeyData.eKey.Space);
			push_enter = SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(k, KeyData.eKey.Enter);
			SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].InitInput();
			SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(k, KeyData.eKey.Breake);
			// Pressing either brake key sets the front suspension and starts an eSub interpolation
			// on BTrack_Suspention from 0 over 0.3.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(k, KeyData.eKey.Breake) || SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(k, KeyData.eKey.EBreake))
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].SetFrontSuspention();
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].BTrack_Suspention.Set(cInter.eInter.eSub, 0f, 0.3f);
			}
			// The release of Breake passes false and the release of EBreake passes true. If both
			// are released on the same frame, only the Breake branch runs.
			if (!SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(k, KeyData.eKey.Breake) && SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyUp(k, KeyData.eKey.Breake))
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].BreakeRelease(update_frame, false);
			}
			else if (!SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(k, KeyData.eKey.EBreake) && SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyUp(k, KeyData.eKey.EBreake))
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].BreakeRelease(update_frame, true);
			}
			// With TrainUpdate false, the loop stops after this player's brake handling. No speed,
			// camera, special or steering input is applied, and later players get nothing at all.
			if (!SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate)
			{
				break;
			}
			// Exactly one speed call is made per frame, in this priority: the Speed key, Breake,
			// EBreake, and otherwise Speed(update_frame). Holding Speed together with a brake key
			// therefore accelerates.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(k, KeyData.eKey.Speed))
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].SpeedAdd(update_frame);
			}
			else if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(k, KeyData.eKey.Breake))
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].Breake(update_frame, 0f);
			}
			else if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(k, KeyData.eKey.EBreake))
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].BreakeSP(update_frame);
			}
			else
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].Speed(update_frame);
			}
			ChkCamChange(k);
			if (push_space || push_enter)
			{
				SpCmd(k, SingletonMonoBehaviour<cGameMgr>.Instance.IsScCam());
			}
			// While RDri or LDri is held, the vertical input goes to the rail check and the rest
			// of the iteration is skipped. GetPutX does not run, so the tilt latch is not updated
			// on those frames.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(k, KeyData.eKey.RDri))
			{
				GetPutY(k);
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].ChkRight_Rail(0, put_y, false, -1);
				continue;
			}
			if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(k, KeyData.eKey.LDri))
			{
				GetPutY(k);
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].ChkLeft_Rail(0, put_y, false, -1);
				continue;
			}
			// A negative put_x calls HurikoR and a positive one calls HurikoL. For example, with
			// the latch set and Left.x at -0.4, HurikoR fires once. The latch then stays false
			// until an input of exactly 0 is read again.
			GetPutX(k);
			if (put_x_none[k])
			{
				if (put_x < 0f)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].HurikoR();
					put_x_none[k] = false;
				}
				else if (put_x > 0f)
				{
					SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[k].HurikoL();
					put_x_none[k] = false;
				}
			}
		}
	}

	/// <summary>
	/// A Cam key press takes priority and returns. Otherwise the first held key among enum values
	/// 10 to 13 selects camera mode i - 10; value 12 gives mode 2. Because this checks held state,
	/// the mode change is sent again on every frame the key stays down.
	/// </summary>
	private void ChkCamChange(int org)
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKeyDown(org, KeyData.eKey.Cam))
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].InqCamPos();
			return;
		}
		for (int i = 10; i <= 13; i++)
		{
			if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(org, (KeyData.eKey)i))
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].CamModeChange(i - 10);
				break;
			}
		}
	}

	/// <summary>
	/// Runs the special command for player org's train type. Most branches look up a ScriptLine by
	/// ID, chosen by game mode, by org 0 or 1 in battle mode, and by is_sc_cam, and then start it.
	/// Some types call a manager or train method instead. Types not listed here return without
	/// doing anything.
	/// </summary>
	private void SpCmd(int org, bool is_sc_cam)
	{
		Define.eOrg org_type = SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].mBtlTrain.OrgInfo.Org;
		if (org_type == Define.eOrg.DD || org_type == Define.eOrg.AE86)
		{
			if (!SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].IsBlind)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].BlindAtk(true, 0.5f);
				SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.StartBlindAtk(0.5f, org);
			}
			else
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].BlindAtk(false, 0.5f);
				SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.mScriptEngine.EndBlindAtk(0.5f, org);
			}
		}
		else if (org_type == Define.eOrg.JR223)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.Play223Hone(org);
		}
		else if (org_type == Define.eOrg.H4050)
		{
			ScriptLine scriptLine = null;
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].mBtlTrain.IsGasTarbin())
			{
				if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
				{
					if (org == 0)
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46012);
					}
					else
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46013);
					}
					// The script is started if it has never started, or restarted once its last
					// run has ended. A script still running is left alone.
					if (scriptLine != null && !scriptLine.IsStart)
					{
						scriptLine.StartScript();
					}
					else if (scriptLine != null && scriptLine.IsStart && scriptLine.IsEnd)
					{
						scriptLine.StartScript();
					}
				}
				else if (is_sc_cam)
				{
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(36996);
					if (scriptLine != null && !scriptLine.IsStart)
					{
						scriptLine.StartScript();
					}
					else if (scriptLine != null && scriptLine.IsStart && scriptLine.IsEnd)
					{
						scriptLine.StartScript();
					}
				}
				else
				{
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(36997);
					if (scriptLine != null && !scriptLine.IsStart)
					{
						scriptLine.StartScript();
					}
					else if (scriptLine != null && scriptLine.IsStart && scriptLine.IsEnd)
					{
						scriptLine.StartScript();
					}
				}
			}
			else if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
			{
				if (org == 0)
				{
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46010);
				}
				else
				{
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46011);
				}
				// Here only a script that has never started is run, so this line does not replay
				// after it ends.
				if (scriptLine != null && !scriptLine.IsStart)
				{
					scriptLine.StartScript();
				}
			}
			else if (is_sc_cam)
			{
				scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(36999);
				// Script 36996 is considered only when 36999 exists and has either not started or
				// has ended. If 36999 is missing, nothing happens.
				if ((scriptLine != null && !scriptLine.IsStart) || (scriptLine != null && scriptLine.IsEnd))
				{
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(36996);
					if (scriptLine != null && !scriptLine.IsStart)
					{
						scriptLine.StartScript();
					}
					else if (scriptLine != null && scriptLine.IsStart && scriptLine.IsEnd)
					{
						scriptLine.StartScript();
					}
				}
			}
			else
			{
				scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(36999);
				if (scriptLine != null && !scriptLine.IsStart)
				{
					scriptLine.StartScript();
				}
			}
		}
		else if (org_type == Define.eOrg.Mu2000)
		{
			// Mu2000 uses Enter for the door scripts. When only Space was pressed, push_enter is
			// false and Play223Hone runs instead.
			if (push_enter)
			{
				// Nothing happens until the top body's door reports IsDoorEnd. The script is then
				// chosen by whether the door is open.
				if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].GetTopTrainBody().mTrainBodyData.IsDoorEnd())
				{
					ScriptLine scriptLine = null;
					if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].GetTopTrainBody().mTrainBodyData.IsDoorOpen())
					{
						// With the door open in battle mode, only player 1 gets a separate ID;
						// player 0 uses the same ID as outside battle.
						if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode() && org == 1)
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46017);
						}
						else
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(36993);
						}
					}
					else if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
					{
						if (org == 0)
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46015);
						}
						else
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46016);
						}
					}
					else if (is_sc_cam)
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(36994);
					}
					else
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(36995);
					}
					if (scriptLine != null && !scriptLine.IsStart)
					{
						scriptLine.StartScript();
					}
					else if (scriptLine != null && scriptLine.IsStart && scriptLine.IsEnd)
					{
						scriptLine.StartScript();
					}
				}
			}
			else
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.Play223Hone(org);
			}
		}
		else if (org_type == Define.eOrg.Pano)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.Play223Hone(org);
		}
		else if (org_type == Define.eOrg.K800 || org_type == Define.eOrg.K80)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.Play223Hone(org);
		}
		else if (org_type == Define.eOrg.H2300)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.Play223Hone(org);
		}
		else if (org_type == Define.eOrg.JR2000)
		{
			ScriptLine scriptLine = null;
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
			{
				if (org == 0)
				{
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46020);
				}
				else
				{
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46021);
				}
			}
			else
			{
				if (is_sc_cam)
				{
					// Outside battle mode, JR2000 does nothing when is_sc_cam is true.
					return;
				}
				scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(3997);
			}
			if (scriptLine != null && !scriptLine.IsStart)
			{
				scriptLine.StartScript();
			}
		}
		else if (org_type == Define.eOrg.Arban21000R)
		{
			// A train in the gas-turbine state ignores the command. Otherwise a script is chosen
			// only when the train UI exists and mUVFire is not cooling, keyed on BombCnt values 0,
			// 1 or 2. Any other count leaves scriptLine null, so nothing starts.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].mBtlTrain.IsGasTarbin())
			{
				return;
			}
			ScriptLine scriptLine = null;
			if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(org) != null && !SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(org).mUVFire.IsCooling)
			{
				if (SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode())
				{
					// In story mode, is_sc_cam returns before any lookup, whatever the BombCnt.
					if (is_sc_cam)
					{
						return;
					}
					if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(org).mUVFire.BombCnt == 0)
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(21006);
					}
					else if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(org).mUVFire.BombCnt == 1)
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(21008);
					}
					else if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(org).mUVFire.BombCnt == 2)
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(21010);
					}
				}
				else if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(org).mUVFire.BombCnt == 0)
				{
					if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
					{
						if (org == 0)
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46030);
						}
						else
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46031);
						}
					}
					else
					{
						if (is_sc_cam)
						{
							return;
						}
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(21000);
					}
				}
				else if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(org).mUVFire.BombCnt == 1)
				{
					if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
					{
						if (org == 0)
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46032);
						}
						else
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46033);
						}
					}
					else
					{
						if (is_sc_cam)
						{
							return;
						}
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(21003);
					}
				}
				else if (SingletonMonoBehaviour<cGameMgr>.Instance.pTrainUI(org).mUVFire.BombCnt == 2)
				{
					if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
					{
						if (org == 0)
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46034);
						}
						else
						{
							scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46035);
						}
					}
					else
					{
						if (is_sc_cam)
						{
							return;
						}
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(21005);
					}
				}
			}
			if (scriptLine != null && !scriptLine.IsStart)
			{
				scriptLine.StartScript();
			}
		}
		else if (org_type == Define.eOrg.KQ21XX || org_type == Define.eOrg.KQ2199)
		{
			ScriptLine scriptLine = null;
			// Story mode returns on is_sc_cam and battle mode picks the ID by player. Any other
			// mode uses 21990 even when is_sc_cam is true.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode())
			{
				if (is_sc_cam)
				{
					return;
				}
				scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(21992);
			}
			else if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
			{
				if (org == 0)
				{
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46050);
				}
				else
				{
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46051);
				}
			}
			else
			{
				scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(21990);
			}
			if (scriptLine != null && !scriptLine.IsStart)
			{
				scriptLine.StartScript();
			}
		}
		else if (org_type == Define.eOrg.H7001)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].UseMaroonStar();
		}
		else
		{
			// Deki is the last type handled; any other type returns here.
			if (org_type != Define.eOrg.Deki)
			{
				return;
			}
			ScriptLine scriptLine = null;
			// The checks run in the order IsFirstGN, IsFirstTransam, IsGNOK, IsTransamOK, and the
			// first true one picks the script. If none is true, scriptLine stays null and nothing
			// starts.
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].IsFirstGN())
			{
				if (SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode())
				{
					if (is_sc_cam)
					{
						return;
					}
					// In story mode a separate ID is used when Is8200Btl is true.
					if (SingletonMonoBehaviour<cGameMgr>.Instance.Is8200Btl())
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(37002);
					}
					else
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(37001);
					}
				}
				else if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
				{
					if (org == 0)
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46060);
					}
					else
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46061);
					}
				}
				else
				{
					if (is_sc_cam)
					{
						return;
					}
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(37000);
				}
			}
			else if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].IsFirstTransam())
			{
				if (SingletonMonoBehaviour<cGameMgr>.Instance.IsStoryMode())
				{
					if (is_sc_cam)
					{
						return;
					}
					if (SingletonMonoBehaviour<cGameMgr>.Instance.Is8200Btl())
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(37007);
					}
					else
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(37006);
					}
				}
				else if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
				{
					if (org == 0)
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46062);
					}
					else
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46063);
					}
				}
				else
				{
					if (is_sc_cam)
					{
						return;
					}
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(37005);
				}
			}
			else if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].IsGNOK())
			{
				if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
				{
					if (org == 0)
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46070);
					}
					else
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46071);
					}
				}
				else
				{
					if (is_sc_cam)
					{
						return;
					}
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(37022);
				}
			}
			else if (SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[org].IsTransamOK())
			{
				if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
				{
					if (org == 0)
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46068);
					}
					else
					{
						scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(46069);
					}
				}
				else
				{
					if (is_sc_cam)
					{
						return;
					}
					scriptLine = SingletonMonoBehaviour<cGameMgr>.Instance.mComicMgr.SearchScriptLine(37020);
				}
			}
			// Unlike the other branches, the Deki script is started regardless of whether it has
			// started or finished before.
			if (scriptLine != null)
			{
				scriptLine.StartScript();
			}
		}
	}

	/// <summary>
	/// Picks one horizontal value in priority order: Digital, then Left, then Right. A nonzero
	/// Left.x on a stick assigned to the camera yields 0 and also keeps Right from being read,
	/// because the else-if chain stops at Left. For example, Left.x 0.7 with IsCamLAxis true and
	/// Right.x -1 gives put_x 0.
	/// </summary>
	private void GetPutX(int axis_no)
	{
		put_x = 0f;
		if (mPadAxis[axis_no].Digital.x != 0f)
		{
			put_x = mPadAxis[axis_no].Digital.x;
		}
		else if (mPadAxis[axis_no].Left.x != 0f)
		{
			if (!SingletonMonoBehaviour<cGameMgr>.Instance.IsCamLAxis(axis_no))
			{
				put_x = mPadAxis[axis_no].Left.x;
			}
		}
		else if (mPadAxis[axis_no].Right.x != 0f && !SingletonMonoBehaviour<cGameMgr>.Instance.IsCamRAxis(axis_no))
		{
			put_x = mPadAxis[axis_no].Right.x;
		}
		// The latch is only ever set here; ControllUpdate clears it when a tilt fires. It turns
		// true on the first frame put_x reads 0.
		if (!put_x_none[axis_no])
		{
			put_x_none[axis_no] = put_x == 0f;
		}
	}

	/// <summary>
	/// Uses the same Digital, Left, Right priority as GetPutX but has no camera-axis checks, so a
	/// stick bound to the camera still feeds the rail checks.
	/// </summary>
	private void GetPutY(int axis_no)
	{
		put_y = 0f;
		if (mPadAxis[axis_no].Digital.y != 0f)
		{
			put_y = mPadAxis[axis_no].Digital.y;
		}
		else if (mPadAxis[axis_no].Left.y != 0f)
		{
			put_y = mPadAxis[axis_no].Left.y;
		}
		else if (mPadAxis[axis_no].Right.y != 0f)
		{
			put_y = mPadAxis[axis_no].Right.y;
		}
	}

	/// <summary>
	/// Advances the CPU only when flag 2 and TrainUpdate are both set and a CPURoot exists;
	/// otherwise the CPU is not stepped.
	/// </summary>
	public void Update_Sync(float update_frame)
	{
		if (SingletonMonoBehaviour<cGameMgr>.Instance.FlgChk(2u) && SingletonMonoBehaviour<cGameMgr>.Instance.TrainUpdate)
		{
			if (mCPURoot != null)
			{
				mCPURoot.UpdateCPURoot(update_frame);
			}
		}
	}

	public void ChkXInput()
	{
	}

	/// <summary>
	/// Returns the lowest held KeyCode in 0 to 999, skipping 330 to 349, or KeyCode.None when
	/// nothing matches. Integers with no named KeyCode are still tried. An exception stops the
	/// scan, is logged, and yields None.
	/// </summary>
	public KeyCode ChkInput()
	{
		if (Input.anyKey)
		{
			try
			{
				for (int i = 0; i <= 999; i++)
				{
					if (i >= 330 && i <= 349)
					{
						continue;
					}
					if (Input.GetKey((KeyCode)i))
					{
						return (KeyCode)i;
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError(ex);
			}
		}
		return KeyCode.None;
	}

	/// <summary>
	/// Refreshes each human's PadAxis first, so the keyboard cross keys below can override its
	/// Digital values. Afterwards it sets the menu fields from player 0's keys only.
	/// </summary>
	public void UpdateAxis()
	{
		for (int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt; i++)
		{
			GetAxis(i, mPadAxis[i]);
			// A held key replaces the pad value only on its own axis. Up wins over Btm and Left
			// wins over Right when both are held, and with no key held the pad value is kept.
			if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[i].ClossKey_Up))
			{
				mPadAxis[i].Digital.y = -1f;
			}
			else if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[i].ClossKey_Btm))
			{
				mPadAxis[i].Digital.y = 1f;
			}
			if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[i].ClossKey_Left))
			{
				mPadAxis[i].Digital.x = -1f;
			}
			else if (Input.GetKey(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[i].ClossKey_Right))
			{
				mPadAxis[i].Digital.x = 1f;
			}
		}
		if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].ClossKey_Left))
		{
			KeyBordX = -1;
		}
		else if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].ClossKey_Right))
		{
			KeyBordX = 1;
		}
		else
		{
			KeyBordX = 0;
		}
		if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].ClossKey_Up))
		{
			KeyBordY = 1;
		}
		else if (Input.GetKeyDown(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[0].ClossKey_Btm))
		{
			KeyBordY = -1;
		}
		else
		{
			KeyBordY = 0;
		}
		if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
		{
			KeyBord_Enter = 1;
		}
		else
		{
			KeyBord_Enter = 0;
		}
		if (Input.GetKey(KeyCode.Escape))
		{
			KeyBord_Escape = 1;
		}
		else
		{
			KeyBord_Escape = 0;
		}
		// Holding LeftShift and pressing RightShift toggles the menu UI and the comic display.
		// Message 230 is shown when comics become visible, and 231 when they are hidden.
		if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.RightShift))
		{
			if (SingletonMonoBehaviour<cGameMgr>.Instance.mMenuSceneMgr != null)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.mMenuSceneMgr.ChangeShowUI();
			}
			SingletonMonoBehaviour<cGameMgr>.Instance.SetShowComic(!SingletonMonoBehaviour<cGameMgr>.Instance.ShowComic);
			if (SingletonMonoBehaviour<cGameMgr>.Instance.ShowComic)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 230);
			}
			else
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 231);
			}
		}
		Debug_Digital = mPadAxis[0].Digital;
		Debug_Left = mPadAxis[0].Left;
		Debug_Right = mPadAxis[0].Right;
	}

	/// <summary>
	/// Fills one PadAxis; pads at or beyond XInputCnt read named Unity input axes instead of
	/// manager data. Each part can be sign-flipped by GetAxisX or GetAxisY with index 0 for
	/// Digital, 1 for Left and 2 for Right, and sticks turned off by GetAxisChk are zeroed. For
	/// example, a left stick reading (0.5, -0.2) with the Y flip set becomes (0.5, 0.2).
	/// </summary>
	public void GetAxis(int pad_index, PadAxis axis)
	{
		if (axis == null)
		{
			return;
		}
		// The manager's D-pad value is read first even for non-XInput pads and is then overwritten
		// below.
		axis.Digital = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[pad_index].GetDPad(pad_index);
		if (pad_index >= SingletonMonoBehaviour<cGameMgr>.Instance.XInputCnt)
		{
			axis.Digital = GetAxis("DPad_XAxis", "DPad_YAxis");
		}
		if (SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisX(pad_index, 0))
		{
			axis.Digital.x *= -1f;
		}
		if (SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisY(pad_index, 0))
		{
			axis.Digital.y *= -1f;
		}
		if (SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisChk(pad_index, 1))
		{
			axis.Left = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[pad_index].GetLStick(pad_index);
			if (pad_index >= SingletonMonoBehaviour<cGameMgr>.Instance.XInputCnt)
			{
				axis.Left = GetAxis("L_XAxis", "L_YAxis");
			}
			if (SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisX(pad_index, 1))
			{
				axis.Left.x *= -1f;
			}
			if (SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisY(pad_index, 1))
			{
				axis.Left.y *= -1f;
			}
		}
		else
		{
			axis.Left = Vector2.zero;
		}
		if (SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisChk(pad_index, 2))
		{
			axis.Right = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[pad_index].GetRStick(pad_index);
			if (pad_index >= SingletonMonoBehaviour<cGameMgr>.Instance.XInputCnt)
			{
				axis.Right = GetAxis("R_XAxis", "R_YAxis");
			}
			if (SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisX(pad_index, 2))
			{
				axis.Right.x *= -1f;
			}
			if (SingletonMonoBehaviour<cGameMgr>.Instance.GetAxisY(pad_index, 2))
			{
				axis.Right.y *= -1f;
			}
		}
		else
		{
			axis.Right = Vector2.zero;
		}
		// OldTri takes the previous trigger value before the new read. The trigger comes from one
		// named axis for every pad index.
		axis.OldTri = axis.Trigger;
		axis.Trigger = Input.GetAxis("L_R_Tri");
	}

	/// <summary>
	/// Reads two named axes. If reading fails, the exception is logged and the vector is returned
	/// as it stands: zero if x failed, or with x kept if only y failed.
	/// </summary>
	private Vector2 GetAxis(string x_name, string y_name)
	{
		Vector2 result = Vector2.zero;
		try
		{
			result.x = Input.GetAxis(x_name);
			result.y = Input.GetAxis(y_name);
		}
		catch (Exception ex)
		{
			Debug.LogError(ex);
			return result;
		}
		return result;
	}
}
