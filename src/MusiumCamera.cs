/*
 * Runs a free-moving viewer camera around a train, steered by mouse drag for the first player and
 * the right stick for any human player. Input changes the target values toCamX/Y/Z, which are
 * clamped and then approached smoothly by the CamPosX/Y/Z interpolators. SetCamParam writes the
 * interpolated values to MovePos. CreateMusium must run before any update, because CamUpdate reads
 * mMusiumCamera directly. MoveStartCam separately slides this object along Z and calls a one-shot
 * callback on arrival.
 */
using UnityEngine;
using System;
public class MusiumCamera : MonoBehaviour{

    public TrainCamPos mMusiumCamera;
    public Transform MusiumCamTarget = null;
    public Transform MusiumCamTree = null;
    public Transform MovePos = null;

    /// <summary>
    /// Target position the camera eases toward; input edits these, while the CamPos interpolators
    /// hold the position actually shown.
    /// </summary>
    public float toCamX = 0;
    public float toCamY = 0;
    public float toCamZ = 0;

    /// <summary>
    /// Z travel limits relative to MovePos, used by LimitPosZ only when no ParentOrg is set.
    /// </summary>
    public float top_pos = 0;
    public float btm_pos = 0;

    TrainOrg ParentOrg = null;
    public Vector3 Rot;
    
    /// <summary>
    /// Set again every CamUpdate; true only on frames with input, which is when new targets are
    /// clamped and smoothing restarts.
    /// </summary>
    bool is_cam_move;

    cInter CamPosX = new cInter();
    cInter CamPosY = new cInter();
    cInter CamPosZ = new cInter();
    Vector3 pos_z;

    /// <summary>
    /// Snaps the interpolators to MovePos's current local position so later smoothing starts from
    /// where the camera is.
    /// </summary>
    public void InitToPos()
    {
        CamPosX.Set(MovePos.localPosition.x);
        CamPosY.Set(MovePos.localPosition.y);
        CamPosZ.Set(MovePos.localPosition.z);
    }
    public void SetToPos(Vector3 pos)
    {
        toCamX = pos.x;
        toCamY = pos.y;
        toCamZ = pos.z;
    }

    /// <summary>
    /// Reuses an existing TrainCamPos and only creates one from the prefab when none is assigned,
    /// then resets the camera offset to zero.
    /// </summary>
    public void CreateMusium()
    {
        if (null == mMusiumCamera)
        {
            mMusiumCamera = SingletonMonoBehaviour<cGameMgr>.Instance.CreateObject("Prefab/TrainCamPos", MusiumCamTree).GetComponent<TrainCamPos>();
        }
        mMusiumCamera.CamModeChange(4);
        MovePos.transform.localPosition = Vector3.zero;
        pos_z = Vector3.zero;
    }

    /// <summary>
    /// Sets up the camera for the first train: the Z limits run from 10 units ahead of its first
    /// body's top track to 10 units behind the last track of its last body. For example, a top
    /// track at z 100 with MovePos at 0 gives top_pos 110. The camera starts at top_pos.
    /// </summary>
    public void MusiumCreateComp(int body_color_index )
    {
        if (null != SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg && null != SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0])
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].SetBodyColor(body_color_index);
            var top = SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[0];
            var btm = SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList.Length - 1];
            var btm_track = btm.m_Track[btm.m_Track.Length-1];
            top_pos = top.TopTrack().MdlTree.transform.position.z - MovePos.position.z + 10;
            btm_pos = btm_track.MdlTree.transform.position.z - MovePos.position.z - 10;

            toCamX = 0;
            CamPosX.Set(toCamX);
            toCamY = 0;
            CamPosY.Set(toCamY);
            toCamZ = top_pos;
            CamPosZ.Set(toCamZ);
            SetCamParam();

            // In rain, every body of the first train shows its windows with full rain rate and
            // particles.
            if(SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.IsRain(0))
            {
                SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].SetWindowRain(1);
                for (int i = 0; i < SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList.Length; i++)
                {
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[i].mTrainBodyData.ShowWnd(true);
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[i].mTrainBodyData.SetRainRate(1);
                    SingletonMonoBehaviour<cGameMgr>.Instance.mTrainOrg[0].BodyList[i].mTrainBodyData.RateRainParticle(1, false);
                }
            }
        }
    }

    /// <summary>
    /// Same as the limits in MusiumCreateComp but for a single body, with 20-unit margins.
    /// </summary>
    public void InitSet(TrainBody body)
    {
        top_pos = body.TopTrack().MdlTree.transform.position.z - MovePos.position.z + 20;
        btm_pos = body.MdlTree.transform.position.z - MovePos.position.z - 20;

        InitParam();
    }

    /// <summary>
    /// With an organisation set, CamUpdate hands limiting to ParentOrg.CallCamUpdate and clamps
    /// only X and Y here.
    /// </summary>
    public void InitSet(TrainOrg org)
    {
        ParentOrg = org;
        InitParam();
    }

    /// <summary>
    /// Centres X and Y and places the camera at top_pos; with no body given first, top_pos keeps
    /// its earlier value.
    /// </summary>
    void InitParam()
    {
        toCamX = 0;
        CamPosX.Set(toCamX);
        toCamY = 0;
        CamPosY.Set(toCamY);
        toCamZ = top_pos;
        CamPosZ.Set(toCamZ);
        SetCamParam();
    }

    /// <summary>
    /// Horizontal target is kept within ±5.
    /// </summary>
    void LimitPosX()
    {
        if (toCamX >= 5)
        {
            toCamX = 5;
        }
        if (toCamX <= -5)
        {
            toCamX = -5;
        }
    }
    /// <summary>
    /// Vertical target is kept between -5 and 3; the range is not symmetric.
    /// </summary>
    void LimitPosY()
    {
        if (toCamY >= 3)
        {
            toCamY = 3;
        }
        if (toCamY <= -5)
        {
            toCamY = -5;
        }
    }
    void LimitPosZ()
    {
        if (toCamZ >= top_pos)
        {
            toCamZ = top_pos;
        }
        if (toCamZ <= btm_pos)
        {
            toCamZ = btm_pos;
        }
    }
    
    /// <summary>
    /// Called each frame by the owner: input first, then the free camera follows the scene camera
    /// and target.
    /// </summary>
    public void MusiumUpdate()
    {
        CamUpdate();
        if (null != mMusiumCamera)
        {
            mMusiumCamera.UpdateFreeCam(SingletonMonoBehaviour<cGameMgr>.Instance.mSceneMgr.SceneCam1P.transform, MusiumCamTarget);
        }

        // Moves this object forward 30 units per second of manager time until its local Z passes
        // 1600, then calls the callback once and clears it.
        if (_move_startcam)
        {
            SingletonMonoBehaviour<cGameMgr>.Instance.AddLocalPosZ(transform, 30 * SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);

            // 到達チェック
            if (transform.localPosition.z > 1600)
            {
                _move_startcam = false;
                if (null != EndCB)
                {
                    EndCB();
                }
                EndCB = null;
            }
        }
    }
    /// <summary>
    /// MovePos is zeroed, but the interpolators keep their values, so the next SetCamParam writes
    /// the old position back unless InitToPos or an Init method runs first.
    /// </summary>
    public void CamModeChange(int cam_index)
    {
        mMusiumCamera.CamModeChange(cam_index);

        MovePos.transform.localPosition = Vector3.zero;
    }
    public void BtlSceneUpdate(Camera cam, Vector3 camTarget, TrainBody train_top)
    {
        CamUpdate(train_top.mParentOrg.TrainNo);
        if (null != mMusiumCamera)
        {
            mMusiumCamera.UpdateTrainCam(cam, camTarget, train_top, MusiumCamTarget, train_top.mParentOrg.TrainNo);
        }
    }
    /// <summary>
    /// Only human players (index below HumanCnt) move the camera, and only player 0 can use the
    /// mouse.
    /// </summary>
    void CamUpdate(int index = 0)
    {
        //--------------カメラ処理・プレイヤー時--------------
        Rot = mMusiumCamera.CamRotY.transform.localRotation * Vector3.right;
        is_cam_move = false;
        if (index < SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt)
        {
            if (index == 0)
            {
                if (Input.GetMouseButton(0))
                {
                    is_cam_move = true;
                    toCamZ += Input.GetAxis("MouseX") * 0.1f * Rot.z;
                    toCamX += Input.GetAxis("MouseX") * 0.1f * Rot.x;
                    toCamY -= Input.GetAxis("MouseY") * 0.05f;
                }
            }
            //　右アナログ入力
            if (SingletonMonoBehaviour<cGameMgr>.Instance.IsCamRAxis(index))
            {
                is_cam_move = true;
                // The stick moves 0.5 units per axis step and 0.25 vertically, against the sign of
                // the mouse moves.
                toCamZ -= SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[index].Right.x* 0.5f * Rot.z;
                toCamX -= SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[index].Right.x * 0.5f * Rot.x;
                toCamY -= SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[index].Right.y * 0.25f;
            }
        }

        if (is_cam_move)
        {
            if (null != ParentOrg)
            {
                ParentOrg.CallCamUpdate(this);
                LimitPosX();
                LimitPosY();
            }
            else
            {
                LimitPosX();
                LimitPosZ();
                LimitPosY();
            }
            
            // Smoothing is restarted only on frames with input; otherwise the interpolators keep
            // running toward their last targets.
            CamPosX.Set(cInter.eInter.eSub, toCamX, 0.3f);
            CamPosY.Set(cInter.eInter.eSub, toCamY, 0.3f);
            CamPosZ.Set(cInter.eInter.eSub, toCamZ, 0.3f);
        }


        CamPosX.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
        CamPosY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
        CamPosZ.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);

        //--------------カメラ処理終わり-------------
        SetCamParam();
    }

    void SetCamParam()
    {
        pos_z.x = CamPosX.Get();
        pos_z.y = CamPosY.Get();
        pos_z.z = CamPosZ.Get();

        MovePos.transform.localPosition = pos_z;
    }

    /// <summary>
    /// One-shot callback for the end of MoveStartCam's slide; cleared after it runs.
    /// </summary>
    Action EndCB = null;
    bool _move_startcam;

    /// <summary>
    /// Places the camera offset at (2, 3, -320) at once and starts the slide that MusiumUpdate
    /// advances.
    /// </summary>
    public void MoveStartCam(Action cb)
    {
        EndCB = cb;
        _move_startcam = true;

        CamPosX.Set(2);
        CamPosY.Set(3);
        CamPosZ.Set(-320);
        SetCamParam();

        mMusiumCamera.MoveStartCam();
    }
}
