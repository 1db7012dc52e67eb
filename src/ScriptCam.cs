using UnityEngine;

/// <summary>
/// Scripted camera of one screen. Two points, 0 = camera and 1 = target, each follow a train body (or a
/// bogie) at body + rotation * offset - forward * (length * per). In the fixed mode the camera stands at a
/// point set relative to a rail buffer and looks at its own point, blended toward the train target.
/// </summary>
public class ScriptCam : MonoBehaviour
{
	public enum _eCamType
	{
		eCam_Train,		// カメラと注視点が同じ列車
		eCam_2Train,	// 別々の列車
		eCam_Kotei,		// 固定カメラ
	}

	public _eCamType CamType = _eCamType.eCam_Train;
	public OPCamLight mOPCamLight;

	//0:カメラ 1:注視点
	int[] mTrain = new int[2];
	/// <summary>
	/// Body -1 follows the train's top body. Track -1 follows the body point rather than a bogie.
	/// </summary>
	int[] mBody = new int[] { -1, -1 };
	int[] mTrack = new int[] { -1, -1 };
	/// <summary>
	/// The point lies Length × Per behind along the followed transform's forward. For example,
	/// length 20 and per 0.5 put it 10 units back.
	/// </summary>
	cInter[] mPer = new cInter[] { new cInter(), new cInter() };
	cInter[] mLength = new cInter[] { new cInter(), new cInter() };
	cInter3D[] mOffset = new cInter3D[] { new cInter3D(), new cInter3D() };

	//固定カメラ (親=レール上のバッファ)
	cInter3D[] mKoteiPos = new cInter3D[] { new cInter3D(), new cInter3D() };
	Transform[] mKoteiParent = new Transform[2];
	cInter mKoteiBlend = new cInter();

	public Vector3 CamPos;
	public Vector3 TargetPos;
	Vector3 mUp = Vector3.up;

	/// <summary>
	/// Defaults used after a reset: the camera 3 up and 15 behind, the target 1.5 up.
	/// </summary>
	static readonly Vector3 DEF_CAM_OFS = new Vector3(0f, 3f, -15f);
	static readonly Vector3 DEF_TARGET_OFS = new Vector3(0f, 1.5f, 0f);

	void Awake()
	{
		// Resets here so the arrays hold the defaults before any SetCam call.
		EndScriptCam();
	}

	public void EndScriptCam()
	{
		CamType = _eCamType.eCam_Train;
		for (int i = 0; i < 2; i++)
		{
			mTrain[i] = 0;
			mBody[i] = -1;
			mTrack[i] = -1;
			mPer[i].Set(0f);
			mLength[i].Set(0f);
			mKoteiParent[i] = null;
			mKoteiPos[i].Set(Vector3.zero);
		}
		mOffset[0].Set(DEF_CAM_OFS);
		mOffset[1].Set(DEF_TARGET_OFS);
		mKoteiBlend.Set(0f);
	}

	//列車 train の車両 body を後ろから
	public void SetCam(int train, int body)
	{
		// A full reset first, so earlier lengths, pers and fixed points never carry over. Length
		// stays 0, so only the default offsets apply.
		EndScriptCam();
		mTrain[0] = mTrain[1] = train;
		mBody[0] = mBody[1] = body;
		CamUpdate(0f);
	}

	//カメラ側と注視点側それぞれの列車・距離・オフセット・位置
	public void SetCam(int cam_train, int target_train, float cam_len, float target_len, Vector3 cam_ofs, Vector3 target_ofs, float cam_per, float target_per)
	{
		EndScriptCam();
		mTrain[0] = cam_train;
		mTrain[1] = target_train;
		mLength[0].Set(cam_len);
		mLength[1].Set(target_len);
		mOffset[0].Set(cam_ofs);
		mOffset[1].Set(target_ofs);
		mPer[0].Set(cam_per);
		mPer[1].Set(target_per);
		// The same train for both points gives eCam_Train; different trains give eCam_2Train.
		CamType = cam_train == target_train ? _eCamType.eCam_Train : _eCamType.eCam_2Train;
		CamUpdate(0f);
	}

	//今の位置で固定
	public void SetKoteiCam()
	{
		// Freezes the current world points with no parent. The blend restarts at 0, so the target
		// begins at the fixed point.
		CamType = _eCamType.eCam_Kotei;
		for (int i = 0; i < 2; i++)
		{
			mKoteiParent[i] = null;
			mKoteiPos[i].Set(i == 0 ? CamPos : TargetPos);
		}
		mKoteiBlend.Set(0f);
	}

	//固定カメラの注視点を列車側へ寄せる (0:固定点 1:列車)
	public void SetKoteiBlend(float per, float t, cInter.eInter inter)
	{
		mKoteiBlend.Set(inter, per, t);
	}

	public void SetCamPer(cInter.eInter inter, float per, float t)
	{
		mPer[0].Set(inter, per, t);
	}

	public void SetCamTargetPer(cInter.eInter inter, float per, float t)
	{
		mPer[1].Set(inter, per, t);
	}

	//注視点を台車に
	public void SetTargetTrack(int train, int body, int track)
	{
		mTrain[1] = train;
		mBody[1] = body;
		mTrack[1] = track;
		UpdateType();
	}

	public void ChangeCam(int index, int train)
	{
		// Any index other than 0 or 1 is clamped into that range.
		index = Mathf.Clamp(index, 0, 1);
		mTrain[index] = train;
		UpdateType();
	}

	public void ChangeCamBody(int index, int body, bool is_track_reset)
	{
		index = Mathf.Clamp(index, 0, 1);
		mBody[index] = body;
		if (is_track_reset)
		{
			mTrack[index] = -1;
		}
	}

	public void ChangeLength(int index, cInter.eInter inter, int len, float t)
	{
		index = Mathf.Clamp(index, 0, 1);
		mLength[index].Set(inter, len, t);
	}

	public void SetOffset(int train, cInter.eInter inter, Vector3 ofs, float t)
	{
		mTrain[0] = train;
		mOffset[0].Set(inter, ofs, t);
		UpdateType();
	}

	public void SetTargetOffset(int train, cInter.eInter inter, Vector3 ofs, float t)
	{
		mTrain[1] = train;
		mOffset[1].Set(inter, ofs, t);
		UpdateType();
	}

	public void SetKoteiCamPos(cInter.eInter inter, Vector3 pos, float t, Transform parent)
	{
		SetKotei(0, inter, pos, t, parent);
	}

	public void SetKoteiCamTargetPos(cInter.eInter inter, Vector3 pos, float t, Transform parent)
	{
		SetKotei(1, inter, pos, t, parent);
	}

	void SetKotei(int index, cInter.eInter inter, Vector3 pos, float t, Transform parent)
	{
		// Switching into fixed mode first captures the current points, so the move starts from
		// where the camera is.
		if (CamType != _eCamType.eCam_Kotei)
		{
			SetKoteiCam();
		}
		// 親が変わったら今の点を新しい親から見た位置に直してから動かす
		if (mKoteiParent[index] != parent)
		{
			Vector3 now = KoteiWorld(index);
			mKoteiParent[index] = parent;
			// With no parent the point is kept in world space.
			mKoteiPos[index].Set(parent != null ? parent.InverseTransformPoint(now) : now);
		}
		// It then eases from there to pos, given in the new parent's space, or world space when
		// parent is null.
		mKoteiPos[index].Set(inter, pos, t);
	}

	Vector3 KoteiWorld(int index)
	{
		if (mKoteiParent[index] != null)
		{
			return mKoteiParent[index].TransformPoint(mKoteiPos[index].Get());
		}
		return mKoteiPos[index].Get();
	}

	void UpdateType()
	{
		// Fixed mode is left only through SetCam or EndScriptCam; rail and offset changes do not
		// leave it.
		if (CamType != _eCamType.eCam_Kotei)
		{
			CamType = mTrain[0] == mTrain[1] ? _eCamType.eCam_Train : _eCamType.eCam_2Train;
		}
	}

	//列車上の点 (無ければ前の値)
	bool GetTrainPoint(int index, ref Vector3 pos)
	{
		TrainOrg[] list = SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg;
		// An out-of-range train, or a missing or empty body list, leaves pos unchanged and returns
		// false.
		if (list == null || mTrain[index] < 0 || mTrain[index] >= list.Length)
		{
			return false;
		}
		TrainOrg org = list[mTrain[index]];
		if (org == null || org.BodyList == null || org.BodyList.Length == 0)
		{
			return false;
		}
		// A body index past the end follows the last body.
		TrainBody body = mBody[index] < 0 ? org.GetTopTrainBody() : org.BodyList[Mathf.Min(mBody[index], org.BodyList.Length - 1)];
		Transform t = body.BodyPos != null ? body.BodyPos : body.transform;
		// A bogie is followed only when its index is valid and the bogie exists; otherwise the
		// body point is used.
		if (mTrack[index] >= 0 && body.m_Track != null && mTrack[index] < body.m_Track.Length && body.m_Track[mTrack[index]] != null)
		{
			t = body.m_Track[mTrack[index]].transform;
		}
		pos = t.position + t.rotation * mOffset[index].Get() - t.forward * (mLength[index].Get() * mPer[index].Get());
		if (index == 0)
		{
			// Only the camera point sets the up vector used outside fixed mode.
			mUp = t.up;
		}
		return true;
	}

	public void CamUpdate(float t)
	{
		// All interpolators advance in every mode, so a mode switch picks up their current values.
		for (int i = 0; i < 2; i++)
		{
			mPer[i].UpDate(t);
			mLength[i].UpDate(t);
			mOffset[i].UpDate(t);
			mKoteiPos[i].UpDate(t);
		}
		mKoteiBlend.UpDate(t);

		if (CamType == _eCamType.eCam_Kotei)
		{
			CamPos = KoteiWorld(0);
			Vector3 target = KoteiWorld(1);
			Vector3 train_target = target;
			// The train point is read only while the blend is above 0. If it cannot be found, the
			// fixed target is kept.
			if (mKoteiBlend.Get() > 0f && GetTrainPoint(1, ref train_target))
			{
				// For example, a blend of 0.25 puts the target a quarter of the way from the fixed
				// point to the train.
				target = Vector3.Lerp(target, train_target, mKoteiBlend.Get());
			}
			TargetPos = target;
			// Fixed mode always looks with world up.
			mUp = Vector3.up;
		}
		else
		{
			// The result is ignored: a missing train keeps the last position.
			GetTrainPoint(0, ref CamPos);
			GetTrainPoint(1, ref TargetPos);
		}
	}

	public void UpdateCam(Camera cam)
	{
		Transform t = cam.transform;
		t.position = CamPos;
		// Closer than 0.01 units, the old rotation is kept, since LookRotation needs a non-zero
		// direction.
		if ((TargetPos - CamPos).sqrMagnitude > 0.0001f)
		{
			t.rotation = Quaternion.LookRotation(TargetPos - CamPos, CamType == _eCamType.eCam_Kotei ? Vector3.up : mUp);
		}
		if (mOPCamLight != null && mOPCamLight.gameObject.activeSelf)
		{
			mOPCamLight.CamUpdate(t);
		}
	}
}
