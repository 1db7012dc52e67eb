/*
 * Drives an orbiting camera rig for a train view: three interpolated values (pitch, yaw and
 * distance) pose the CamRotX, CamRotY and CamPosZ objects, and the camera is then placed at
 * FreeCamPos or at a fixed CamPos anchor. Each toCam field holds the target that mouse, pad and
 * scroll input add into, and the matching interpolator eases toward it by the manager's frame
 * step. CamModeChange picks a preset pose for each mode, and UpdateTrainCam or UpdateFreeCam then
 * has to be called every frame. SetShintetsuCam starts a timed move that UpdateFreeCam plays out
 * before it accepts input again.
 */
using UnityEngine;

public class TrainCamPos : MonoBehaviour {
	
	public Transform[] CamPos;
	public int CamPosIndex;

	public GameObject CamRotX;
	public GameObject CamRotY;
	public GameObject CamPosZ;
	public Transform FreeCamPos;

	/// <summary>
	/// Interpolated distance of CamPosZ along its local z; toCamZ is its target, starting at 20.
	/// </summary>
	cInter FreeCamLength = new cInter();
	float toCamZ = 20;
	cInter FreeCamX = new cInter();
	float toCamX;
	cInter FreeCamY = new cInter();
	float toCamY;
	float change_time;
	Vector3 free_cam_length_v = Vector3.zero;

	float zoomper;
	bool is_update_cam;
	float MoveCamTime;

	// カメラ座標初期化
	void Init(){

		FreeCamLength.Set( toCamZ );
		FreeCamX.Set(toCamX);
		FreeCamY.Set(toCamY);
		SetCamParam();
	}

	// フリーカメラ角度更新
	void FreeCamUpdate(int index = 0)
	{

		// is_update_cam makes sure the pitch and yaw eases are only retargeted on frames that had
		// rotation input.
		is_update_cam = false;
		// Only index 0 reads the mouse, while any index reads that pad's left stick; vertical
		// motion changes pitch (X) and horizontal motion changes yaw (Y).
		if(index == 0){
			if (Input.GetMouseButton(1))
			{
				is_update_cam = true;
				toCamX += Input.GetAxis("MouseY") * 0.3f;
				toCamY += Input.GetAxis("MouseX") * 0.3f;
			}			
		}
		if (SingletonMonoBehaviour<cGameMgr>.Instance.IsCamLAxis(index))
		{
			is_update_cam = true;
			toCamX += SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[index].Left.y;
			toCamY -= SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[index].Left.x;
		}
		if( is_update_cam ) {
			FreeCamX.Set(cInter.eInter.eSub, toCamX, 0.3f);
			FreeCamY.Set(cInter.eInter.eSub, toCamY, 0.3f);
		}



		// The zoom step scales with the current distance and is clamped to 0.1..2 per scroll unit,
		// and the distance stays within 2..100. Example: toCamZ 20 gives a step of 1, so one notch
		// up leaves 19; toCamZ 50 gives 2.5, clamped to 2, leaving 48.
		if ( Input.mouseScrollDelta.y != 0)
		{
			zoomper = toCamZ / 20;
			if( zoomper < 0.1f ) {
				zoomper = 0.1f;
			}
			if( zoomper > 2 ) {
				zoomper = 2f;
			}
			toCamZ -= Input.mouseScrollDelta.y * zoomper;
			if( toCamZ < 2 ) {
				toCamZ = 2;
			}
			if( toCamZ >= 100 ) {
				toCamZ = 100;
			}
			FreeCamLength.Set(cInter.eInter.eSub, toCamZ, 0.3f);
		}

		// The interpolators advance and the rig is re-posed only while at least one of them is
		// still moving, so an idle camera writes no transforms.
		if( !FreeCamX.IsStop() || !FreeCamY.IsStop() || !FreeCamLength.IsStop() ) {
		
			FreeCamX.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			FreeCamY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			FreeCamLength.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);

			SetCamParam();

		}
	}

	/// <summary>
	/// Applies the current interpolated values to the rig: pitch on CamRotX, yaw on CamRotY, and
	/// distance as the z of CamPosZ's local position, with x and y held at zero.
	/// </summary>
	void SetCamParam()
	{
		CamRotX.transform.localRotation = Quaternion.Euler(FreeCamX.Get(), 0, 0);
		CamRotY.transform.localRotation = Quaternion.Euler(0, FreeCamY.Get(), 0);
		free_cam_length_v.z = FreeCamLength.Get();
		CamPosZ.transform.localPosition = free_cam_length_v;
	}


	/////////////////////////////////
	///
	///	カメラモードの切り替わり
	/// 
	/////////////////////////////////
	public void CamModeChange( int cam_index )
	{

		// Entering eFree from another mode snaps pitch and yaw to zero at once instead of easing
		// from the previous pose.
		if( CamPosIndex != cam_index ) {
			if(cam_index == (int)Define.eCamPos.eFree) {
				toCamX = 0;
				toCamY = 0;
				FreeCamX.Set(toCamX);
				FreeCamY.Set(toCamY);
			}
		}

		CamPosIndex = cam_index;

		switch( (Define.eCamPos)CamPosIndex ){
			case Define.eCamPos.eUp:
				FreeCamX.Set(cInter.eInter.eSub, -11, change_time);
				// Yaw heads to +180 when it is positive and to -180 otherwise, so the turn goes
				// the nearer way; for example, yaw 30 turns 150 degrees rather than 210.
				if( FreeCamY.Get() > 0 ) {
					FreeCamY.Set(cInter.eInter.eSub, 180, change_time);
				}
				else {
					FreeCamY.Set(cInter.eInter.eSub, -180, change_time);
				}
				FreeCamLength.Set(cInter.eInter.eSub, 50, change_time);

				// The targets are copied back from the interpolators so that later input adds on
				// from the preset pose, not from the old one.
				toCamX = FreeCamX.GetLast();
				toCamY = FreeCamY.GetLast();
				toCamZ = FreeCamLength.GetLast();

				break;
			case Define.eCamPos.eFront:
				FreeCamX.Set(cInter.eInter.eSub, 0, change_time);
				FreeCamY.Set(cInter.eInter.eSub, 0, change_time);
				FreeCamLength.Set(cInter.eInter.eSub,25 , change_time);
				toCamX = FreeCamX.GetLast();
				toCamY = FreeCamY.GetLast();
				toCamZ = FreeCamLength.GetLast();
				break;
			case Define.eCamPos.eFree:
				FreeCamX.Set(cInter.eInter.eSub, 0, change_time);
				FreeCamY.Set(cInter.eInter.eSub, 0, change_time);
				FreeCamLength.Set(cInter.eInter.eSub, 25, change_time);

				toCamX = FreeCamX.GetLast();
				toCamY = FreeCamY.GetLast();
				toCamZ = FreeCamLength.GetLast();

				break;
		}
		SetCamParam();

	}

	/////////////////////////////////
	///
	///	列車タイプカメラ
	/// 
	/////////////////////////////////
	public void UpdateTrainCam(Camera cam, Vector3 camTarget, TrainBody train_top, Transform free_campos_target, int train_org  )
	{
		if (cam != null)
		{
			// The index is checked against CamPos for every mode, even the modes that place the
			// camera at FreeCamPos.
			if (CamPosIndex < 0 || CamPosIndex >= CamPos.Length)
			{
				return;
			}
			switch ( (Define.eCamPos)CamPosIndex )
			{
				case Define.eCamPos.eTop:
				case Define.eCamPos.eDriver:
					cam.transform.position = CamPos[CamPosIndex].position;
					cam.transform.LookAt(camTarget);
					// The fixed anchors roll the camera by the negated wheel bank after LookAt, so
					// the view tilts with the train body.
					cam.transform.localRotation *= Quaternion.Euler(0, 0, -train_top.m_WheelBank.Get() );
					break;
				case Define.eCamPos.eUp:
					// train_org chooses which pad drives the orbit; only index 0 also takes the
					// mouse.
					FreeCamUpdate(train_org);
					cam.transform.position = FreeCamPos.position;
					cam.transform.LookAt(camTarget);
					break;
				case Define.eCamPos.eFront:
					FreeCamUpdate(train_org);
					cam.transform.position = FreeCamPos.position;
					cam.transform.LookAt(free_campos_target.position);
					break;
				case Define.eCamPos.eFree:
					FreeCamUpdate(train_org);
					cam.transform.position = FreeCamPos.position;
					cam.transform.LookAt(free_campos_target.position );
					break;
			}
		}
	}


	/////////////////////////////////
	///
	///	新幹線カメラ
	/// 
	/////////////////////////////////
	public void SetShintetsuCam()
	{
		// Starts a three-second move. Until MoveCamTime reaches zero, UpdateFreeCam advances these
		// eases and ignores input.
		MoveCamTime = 3;
		FreeCamX.Set(cInter.eInter.eAddSub, 7.5f, -2.1f, MoveCamTime);
		FreeCamY.Set(cInter.eInter.eAddSub, 0, -22, MoveCamTime);
		FreeCamLength.Set(cInter.eInter.eAddSub, 6, 21, MoveCamTime);

		toCamX = FreeCamX.GetLast();
		toCamY = FreeCamY.GetLast();
		toCamZ = FreeCamLength.GetLast();

	}


	public void UpdateFreeCam( Transform cam, Transform target )
	{
		if(MoveCamTime>0) {
			// MoveCamTime counts down by the same frame step that advances the eases. Once it
			// reaches zero, control passes to FreeCamUpdate with index 0, which reads the mouse
			// and the first pad.
			MoveCamTime -= SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
				FreeCamX.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
				FreeCamY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
				FreeCamLength.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);

				SetCamParam();
		}
		else {
			FreeCamUpdate();
		}
		cam.position = FreeCamPos.position;
		cam.LookAt(target.position);
	}

	public void MoveStartCam()
	{
		// Sets the pose at once, with no easing, and applies it to the rig.
		FreeCamY.Set(135);
		FreeCamX.Set(-7.3f);
		FreeCamLength.Set(78);
		SetCamParam();

	}
}
