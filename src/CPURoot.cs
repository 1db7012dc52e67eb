/*
 * Steers a computer-controlled train relative to the player's train each frame. UpdateCPURoot
 * first measures the gap with ChkLength. CPU_Proc then either sets request bits in cnt or writes a
 * speed offset on top of the player's throttle, depending on the CPU mode and where the CPU train
 * sits. CPU_Input turns those bits into acceleration or braking calls, and UpdateCPUSpeed smooths
 * the written values through the CPU_Add and CPU_Per interpolators. The limits min_len, max_len,
 * max_spd and min_spd stay at zero until ChangeCPUMode loads them from the mode's param array.
 */
using UnityEngine;

public class CPURoot : MonoBehaviour
{
	public TrainLength mTrainLength;

	public TrainOrg PlayerTrain;

	public TrainOrg mCPUTrain;

	private Ray mRay = default(Ray);

	private RaycastHit HitPos = default(RaycastHit);

	/// <summary>
	/// Set by ChkLength: eTP_TOP when the forward ray hits, eTP_Btm when the backward ray hits,
	/// eTP_Err when neither does.
	/// </summary>
	public Define.eTrainBtlPos mTrainPos = Define.eTrainBtlPos.eTP_TOP;

	/// <summary>
	/// Gap along the player's heading, from the player's front joint to the collider at the CPU
	/// train's front; in the eTP_Err case UpdateCPURoot replaces it with a straight-line distance.
	/// </summary>
	public float train_len = 0f;

	private float speed = 0f;

	private float max_spd = 0f;

	private float min_spd = 0f;

	/// <summary>
	/// Request bits rebuilt on every CPU_Proc call and read by CPU_Input: 0x10 plain accelerate,
	/// 0x20 brake, 0x100000 CPU accelerate, 0x200000 CPU brake; old_cnt keeps the previous frame's
	/// bits so a dropped 0x20 can be detected.
	/// </summary>
	private ulong cnt = 0uL;

	private ulong old_cnt = 0uL;

	/// <summary>
	/// Offset added to the gap limits; ChangeCPUMode takes it from a train's original length in the
	/// two length modes and sets it to zero otherwise.
	/// </summary>
	private float org_length = 0f;

	private float km = 0f;

	/// <summary>
	/// Kept between frames because the in-range branches decay it (by 0.99 or 0.9 per call) instead
	/// of recomputing it.
	/// </summary>
	private float add_speed = 0f;

	private float min_len = 0f;

	private float max_len = 0f;

	private float player_add = 0f;

	private float player_addper = 0f;

	private cInter SpdMax = new cInter();

	private cInter CPU_Add = new cInter();

	private cInter CPU_Per = new cInter();

	private int change_cpu_rail = -1;

	private Vector3 v = Vector3.zero;

	/// <summary>
	/// The speed is scaled by 0.0185 before it becomes the cap used for add_speed; Init's call
	/// targets 10 × 0.0185 = 0.185 with a duration of 0.
	/// </summary>
	public void SetSpdMax(float spd, float t)
	{
		SpdMax.Set(cInter.eInter.eAddSub, spd * 0.0185f, t);
	}

	public void Init()
	{
		SetSpdMax(10f, 0f);
	}

	/// <summary>
	/// Does nothing unless both trains are set and the player's flag 16384 is clear; in battle mode
	/// it only measures the gap.
	/// </summary>
	public void UpdateCPURoot(float t)
	{
		if (!(PlayerTrain == null) && !(mCPUTrain == null) && !PlayerTrain.mBtlTrain.ChkFlg(16384uL))
		{
			if (SingletonMonoBehaviour<cGameMgr>.Instance.IsBtlMode())
			{
				ChkLength();
				return;
			}
			if (mCPUTrain.mBtlTrain.m_CPUProc.m_CPUBreakeTime > 0f)
			{
				// The brake timer counts down by t, and flag 2 stays set on the CPU train only
				// while the timer remains positive.
				mCPUTrain.mBtlTrain.m_CPUProc.m_CPUBreakeTime -= t;
				mCPUTrain.mBtlTrain.SetFlg(2uL, mCPUTrain.mBtlTrain.m_CPUProc.m_CPUBreakeTime > 0f);
			}
			SpdMax.UpDate(t);
			// Mode logic is skipped while the speed is script-driven or when param[0], the near
			// gap limit, is zero or less.
			if (!mCPUTrain.mBtlTrain.IsScriptSpeed() && !(mCPUTrain.mBtlTrain.m_CPUProc.param[0] <= 0f))
			{
				speed = mCPUTrain.GetSpeed();
				ChkLength();
				// Fallback when neither ray hits: the CPU front counts as ahead when it is closer
				// to the player's front joint FJ than to BJ, and train_len keeps the straight
				// distance to FJ.
				if (mTrainPos == Define.eTrainBtlPos.eTP_Err)
				{
					train_len = 0f;
					train_len = Vector3.Distance(mCPUTrain.GetTopTrainBody().BodyTopPos.position, PlayerTrain.GetTopTrainBody().FJ.transform.position);
					mTrainPos = ((!(train_len < Vector3.Distance(mCPUTrain.GetTopTrainBody().BodyTopPos.position, PlayerTrain.GetTopTrainBody().BJ.transform.position))) ? Define.eTrainBtlPos.eTP_Btm : Define.eTrainBtlPos.eTP_TOP);
				}
				CPU_Proc(speed, t);
				CPU_Wait(t);
				CPU_Input(t);
				speed = mCPUTrain.GetSpeed();
				if (speed > 0f)
				{
					// The smoothing time grows with speed: a speed of 11.5 gives (11.5 − 1.5) ×
					// 0.1 = 1.0, and speeds below 1.5 give 0 after the clamp in UpdateCPUSpeed.
					UpdateCPUSpeed(t, (speed - 1.5f) * 0.1f);
				}
			}
		}
	}

	/// <summary>
	/// Reads back the add and add-per values that CPU_Proc just wrote, moves the interpolators
	/// toward them over math_change_t, and writes the interpolated values back, so those changes
	/// reach the train gradually.
	/// </summary>
	public void UpdateCPUSpeed(float t, float math_change_t)
	{
		if (math_change_t < 0f)
		{
			math_change_t = 0f;
		}
		CPU_Add.MathChangeEnd(cInter.eInter.eAddSub, mCPUTrain.mBtlTrain.GetAdd(), math_change_t);
		CPU_Per.MathChangeEnd(cInter.eInter.eAddSub, mCPUTrain.mBtlTrain.GetAddPer(), math_change_t);
		CPU_Add.UpDate(t);
		CPU_Per.UpDate(t);
		mCPUTrain.mBtlTrain.SetAdd(CPU_Add.Get());
		mCPUTrain.mBtlTrain.SetAddPer(CPU_Per.Get(), 0.1f);
	}

	public void ChangeOrgLength(float len)
	{
		org_length = len;
	}

	/// <summary>
	/// Converts either brake mode into the matching speed mode and, when param has a fifth entry,
	/// starts the brake timer from it; param needs at least four entries for the limit loads at the
	/// end.
	/// </summary>
	public void ChangeCPUMode(int rail_no = -1)
	{
		change_cpu_rail = rail_no;
		if (mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_BREAKE_TOP || mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_BREAKE_BTM)
		{
			if (mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_BREAKE_TOP)
			{
				mCPUTrain.mBtlTrain.m_CPUProc.m_CPU = Define.eCPU.eCPU_TOP_AND_SPEED;
			}
			else
			{
				mCPUTrain.mBtlTrain.m_CPUProc.m_CPU = Define.eCPU.eCPU_BTM_AND_SPEED;
			}
			if (mCPUTrain.mBtlTrain.m_CPUProc.param.Length > 4)
			{
				mCPUTrain.mBtlTrain.m_CPUProc.m_CPUBreakeTime = mCPUTrain.mBtlTrain.m_CPUProc.param[4];
			}
		}
		if (mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_LENGTH_TOP)
		{
			ChangeOrgLength(mCPUTrain.GetOrgLength());
		}
		else if (mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_LENGTH_BTM_SPEED)
		{
			ChangeOrgLength(PlayerTrain.GetOrgLength());
		}
		else
		{
			ChangeOrgLength(0f);
		}
		min_len = mCPUTrain.mBtlTrain.m_CPUProc.param[0];
		max_len = mCPUTrain.mBtlTrain.m_CPUProc.param[1];
		max_spd = mCPUTrain.mBtlTrain.m_CPUProc.param[2];
		min_spd = mCPUTrain.mBtlTrain.m_CPUProc.param[3];
	}

	/// <summary>
	/// Three groups of modes: TOP and LENGTH_TOP only set request bits; TOP_AND_SPEED sets add to
	/// the player's add plus an offset based on the gap; BTM_AND_SPEED and LENGTH_BTM_SPEED do the
	/// same to keep the CPU train behind within the limits. Any other mode leaves only the 0x10 bit
	/// set.
	/// </summary>
	private void CPU_Proc(float speed, float t)
	{
		km = SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(speed);
		cnt = 16uL;
		player_add = PlayerTrain.mBtlTrain.GetAdd();
		// The player's add-per is multiplied by NotchPer, so the CPU copies the player's effective
		// throttle.
		player_addper = PlayerTrain.mBtlTrain.GetAddPer() * PlayerTrain.mBtlTrain.NotchPer;
		// Cleared on each call; only branches that follow the player assign it again.
		mCPUTrain.PlayerOrg = null;
		if (mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_TOP || mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_LENGTH_TOP)
		{
			if (mTrainPos == Define.eTrainBtlPos.eTP_TOP)
			{
				if (train_len > org_length + min_len)
				{
					if (km > max_spd)
					{
						// Clearing 0x10 stops plain acceleration once the CPU train is past the
						// near limit and faster than max_spd in km.
						cnt &= 0xFFFFFFFFFFFFFFEFuL;
					}
					if (train_len > org_length + max_len)
					{
						cnt &= 0xFFFFFFFFFFFFFFEFuL;
						cnt |= 0x200000u;
						// More than 150 past the far limit, the minimum speed comes from param[4]
						// when present, and it is raised to 60 km/h when below that.
						if (train_len - 150f > org_length + max_len)
						{
							if (mCPUTrain.mBtlTrain.m_CPUProc.param.Length > 4)
							{
								min_spd = mCPUTrain.mBtlTrain.m_CPUProc.param[4];
							}
							if (!(min_spd < 60f))
							{
								return;
							}
							min_spd = 60f;
						}
					}
				}
				else
				{
					// A gap exactly equal to the near limit returns with only 0x10 set; a smaller
					// gap adds the CPU accelerate bit.
					if (!(train_len < org_length + min_len))
					{
						return;
					}
					cnt |= 0x100000u;
				}
			}
			else
			{
				if (mTrainPos != Define.eTrainBtlPos.eTP_Btm && mTrainPos != Define.eTrainBtlPos.eTP_Near)
				{
					return;
				}
				cnt |= 0x100000u;
			}
		}
		else
		{
			if (mCPUTrain.mBtlTrain.m_CPUProc.m_CPU == Define.eCPU.eCPU_TOP_AND_SPEED)
			{
				if (mTrainPos == Define.eTrainBtlPos.eTP_TOP)
				{
					if (train_len < min_len)
					{
						// The offset is 1 per 120 units of missing gap: min_len 240 and train_len
						// 120 give 1.0, capped at SpdMax.
						add_speed = (min_len - train_len) / 120f;
						if (add_speed > SpdMax.Get())
						{
							add_speed = SpdMax.Get();
						}
						mCPUTrain.mBtlTrain.SetAdd(player_add + add_speed);
						mCPUTrain.mBtlTrain.SetAddPer(player_addper, 0.1f);
						mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
					}
					else if (train_len < max_len)
					{
						mCPUTrain.PlayerOrg = PlayerTrain;
						add_speed *= 0.99f;
						mCPUTrain.mBtlTrain.SetAdd(player_add + add_speed);
						mCPUTrain.mBtlTrain.SetAddPer(player_addper, 0.1f);
						mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
					}
					else
					{
						mCPUTrain.PlayerOrg = PlayerTrain;
						// Past max_len the same formula turns negative: min_len 100 and train_len
						// 400 give −2.5, floored at −SpdMax.
						add_speed = (min_len - train_len) / 120f;
						if (add_speed < 0f - SpdMax.Get())
						{
							add_speed = 0f - SpdMax.Get();
						}
						mCPUTrain.mBtlTrain.SetAdd(player_add + add_speed);
						mCPUTrain.mBtlTrain.SetAddPer(player_addper, 0.1f);
						mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
					}
				}
				else if (mTrainPos == Define.eTrainBtlPos.eTP_Btm || mTrainPos == Define.eTrainBtlPos.eTP_Near)
				{
					// When behind or near, the offset grows with the gap, never falls below 0.1,
					// and is capped at SpdMax when near or twice SpdMax when behind.
					add_speed = (train_len - min_len) / 120f;
					if (add_speed < 0.1f)
					{
						add_speed = 0.1f;
					}
					if (mTrainPos == Define.eTrainBtlPos.eTP_Near)
					{
						if (add_speed > SpdMax.Get())
						{
							add_speed = SpdMax.Get();
						}
					}
					else if (add_speed > SpdMax.Get() * 2f)
					{
						add_speed = SpdMax.Get() * 2f;
					}
					mCPUTrain.mBtlTrain.SetAdd(player_add + add_speed);
					mCPUTrain.mBtlTrain.SetAddPer(player_addper, 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}
				mCPUTrain.SpeedUpdate(t);
				// After the speed step, a speed below min_spd replaces the offset with
				// DSpeed(min_spd) at full add-per.
				if (SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(mCPUTrain.GetSpeed()) < min_spd)
				{
					mCPUTrain.mBtlTrain.SetAdd(SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(min_spd));
					mCPUTrain.mBtlTrain.SetAddPer(1f, 0.1f);
				}
			}
			else
			{
				if (mCPUTrain.mBtlTrain.m_CPUProc.m_CPU != Define.eCPU.eCPU_BTM_AND_SPEED && mCPUTrain.mBtlTrain.m_CPUProc.m_CPU != Define.eCPU.eCPU_LENGTH_BTM_SPEED)
				{
					return;
				}
				if (mTrainPos == Define.eTrainBtlPos.eTP_TOP)
				{
					mCPUTrain.PlayerOrg = PlayerTrain;
					// Ahead while this mode wants it behind, the offset is at most −0.2: min_len
					// 50, org_length 0 and train_len 10 give 40 / 120 ≈ 0.33, which is clamped to
					// −0.2.
					add_speed = (min_len + (org_length - train_len)) / 120f;
					if (add_speed > -0.2f)
					{
						add_speed = -0.2f;
					}
					else if (add_speed < 0f - SpdMax.Get())
					{
						add_speed = 0f - SpdMax.Get();
					}
					mCPUTrain.mBtlTrain.SetAdd(player_add + add_speed);
					mCPUTrain.mBtlTrain.SetAddPer(player_addper, 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}
				else if (train_len < min_len + org_length)
				{
					mCPUTrain.PlayerOrg = PlayerTrain;
					// Too close behind: min_len 100, org_length 0 and train_len 40 give −60 / 120
					// = −0.5, kept between −SpdMax and −0.1.
					add_speed = (0f - (min_len + (org_length - train_len))) / 120f;
					if (add_speed > -0.1f)
					{
						add_speed = -0.1f;
					}
					else if (add_speed < 0f - SpdMax.Get())
					{
						add_speed = 0f - SpdMax.Get();
					}
					mCPUTrain.mBtlTrain.SetAdd(player_add + add_speed);
					mCPUTrain.mBtlTrain.SetAddPer(player_addper, 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}
				else if (train_len < max_len + org_length)
				{
					mCPUTrain.PlayerOrg = PlayerTrain;
					add_speed *= 0.9f;
					mCPUTrain.mBtlTrain.SetAdd(player_add + add_speed);
					mCPUTrain.mBtlTrain.SetAddPer(player_addper, 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}
				else
				{
					mCPUTrain.PlayerOrg = PlayerTrain;
					// Too far behind, the offset is positive and clamped to ±SpdMax.
					add_speed = (train_len - (min_len + org_length)) / 120f;
					if (add_speed < 0f - SpdMax.Get())
					{
						add_speed = 0f - SpdMax.Get();
					}
					if (add_speed > SpdMax.Get())
					{
						add_speed = SpdMax.Get();
					}
					mCPUTrain.mBtlTrain.SetAdd(player_add + add_speed);
					mCPUTrain.mBtlTrain.SetAddPer(player_addper, 0.1f);
					mCPUTrain.mBtlTrain.m_SpeedUpFrame.MathChangeEnd(cInter.eInter.eAddSub, PlayerTrain.mBtlTrain.m_SpeedUpFrame.Get(), 0.5f);
				}
				mCPUTrain.SpeedUpdate(t);
				if (SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(mCPUTrain.GetSpeed()) < min_spd)
				{
					mCPUTrain.mBtlTrain.SetAdd(SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(min_spd));
					mCPUTrain.mBtlTrain.SetAddPer(1f, 0.1f);
				}
				// The max_spd check runs after the min_spd check, so the max wins when both apply.
				if (SingletonMonoBehaviour<cGameMgr>.Instance.ToKm(mCPUTrain.GetSpeed()) > max_spd)
				{
					mCPUTrain.mBtlTrain.SetAdd(SingletonMonoBehaviour<cGameMgr>.Instance.DSpeed(max_spd));
					mCPUTrain.mBtlTrain.SetAddPer(1f, 0.1f);
				}
			}
		}
	}

	private void CPU_Wait(float t)
	{
		// Counts the wait down by t and resets it to 0.1 once it reaches zero or below.
		mCPUTrain.mBtlTrain.m_CPUProc.m_WaitFrame -= t;
		if (mCPUTrain.mBtlTrain.m_CPUProc.m_WaitFrame <= 0f)
		{
			mCPUTrain.mBtlTrain.m_CPUProc.m_WaitFrame = 0.1f;
		}
	}

	private void CPU_Input(float t)
	{
		// Plain acceleration has priority over braking, and the brake release runs only on the
		// frame the 0x20 bit drops. The CPU bits in the second chain are tested separately.
		if ((cnt & 0x10) > 0)
		{
			mCPUTrain.SpeedAdd(t);
		}
		else if ((cnt & 0x20) > 0)
		{
			mCPUTrain.Breake(t, min_spd);
		}
		else if ((old_cnt & 0x20) > 0 && (cnt & 0x20) <= 0)
		{
			mCPUTrain.BreakeRelease(t, false);
		}
		if ((cnt & 0x100000) > 0)
		{
			mCPUTrain.CPUSpeedAdd(t, max_spd, train_len);
		}
		else if ((cnt & 0x200000) > 0)
		{
			mCPUTrain.CPUBreake(t, min_spd, train_len);
		}
		old_cnt = cnt;
	}

	private void ChkLength()
	{
		// The ray origin is the player's front joint at y = 0, and its direction is the player's
		// yaw taken from the mTrainLength transform before that transform is moved.
		v = PlayerTrain.GetTopTrainBody().FJ.transform.position;
		v.y = 0f;
		mRay.origin = v;
		mTrainLength.transform.position = mRay.origin;
		mTrainLength.transform.rotation = Quaternion.Euler(0f, PlayerTrain.GetTopTrainBody().FJ.transform.rotation.eulerAngles.y, 0f);
		mRay.direction = mTrainLength.transform.forward;
		v = mCPUTrain.GetTopTrainBody().BodyTopPos.position;
		v.y = 0f;
		// The collider is then moved to the CPU train's front at y = 0 with the CPU train's yaw,
		// so the ray measures the gap along the player's heading.
		mTrainLength.transform.position = v;
		mTrainLength.transform.rotation = Quaternion.Euler(0f, mCPUTrain.GetTopTrainBody().BodyTopPos.rotation.eulerAngles.y, 0f);
		// The collider is enabled only for these casts and disabled again on every path.
		mTrainLength.col.enabled = true;
		if (mTrainLength.col.Raycast(mRay, out HitPos, 999999f))
		{
			mTrainPos = Define.eTrainBtlPos.eTP_TOP;
			train_len = Vector3.Distance(mRay.origin, HitPos.point);
			mTrainLength.col.enabled = false;
		}
		else
		{
			mRay.direction = -mRay.direction;
			if (mTrainLength.col.Raycast(mRay, out HitPos, 999999f))
			{
				mTrainPos = Define.eTrainBtlPos.eTP_Btm;
				train_len = Vector3.Distance(mRay.origin, HitPos.point);
				mTrainLength.col.enabled = false;
			}
			else
			{
				mTrainLength.col.enabled = false;
				_ = train_len;
				// When neither ray hits, train_len keeps its previous value and the position
				// becomes eTP_Err for UpdateCPURoot to resolve.
				mTrainPos = Define.eTrainBtlPos.eTP_Err;
			}
		}
	}
}
