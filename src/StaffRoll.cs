/*
 * Runs the end-credits sequence. Create swaps in a red skybox, sets StopTrainSound, deactivates
 * the mYakei object, hands StaffTree to InitTransform with the comic tree, sets up the staff-roll
 * camera and starts a camera yaw. Show then starts StaffTree scrolling upward. Each frame, Update
 * advances the scroll and the yaw by cGameMgr.DeltaTime, at higher rates while the Speed key is
 * held, and stops the scroll at a fixed height, which IsEnd reports. Remove hands StaffTree back
 * with this object's transform and hides it.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;


public class StaffRoll : MonoBehaviour
{
    public StaffrollCam mStaffrollCam = null;
    public GameObject StaffTree = null;

    public float AddRotY = 0;
    private Vector3 rot;

    public OpLogo mLogo = null;

    public Material RedSkyBoxMat = null;
    /// <summary>
    /// Progress stage: Create runs only from 0 and sets 1, ShowLogo runs from 0 or 1 and sets 1,
    /// and Show runs from any stage up to 2 and sets 2.
    /// </summary>
    public int Prog = 0;

    #region create
    public void Create()
    {
        // 初期化済み
        if( Prog > 0 )
        {
            return;
        }
        Prog = 1;

        if( RedSkyBoxMat == null )
        {
            RedSkyBoxMat = Resources.Load<Material>("Sky/Space_Nebula_Red");
        }
        // 車内音声ストップ
        cGameMgr.Instance.StopTrainSound = true;
        RenderSettings.skybox = RedSkyBoxMat;
        
        // 警報音を停止
        if( cGameMgr.Instance.mYakei != null )
        {
            cGameMgr.Instance.mYakei.gameObject.SetActive(false);
        }


        cGameMgr.Instance.InitTransform(
            cGameMgr.Instance.mComicMgr.ComicKomaTree.transform,
            StaffTree.transform);


        // カメラの向き初期化
        cGameMgr.Instance.mMainCamera.transform.localRotation = Quaternion.identity;

        mStaffrollCam.Create(cGameMgr.Instance.m_LastTex, cGameMgr.Instance.m_DepthTex);

        // Y軸回転の初期化
        AddRotY = 1.0f;
        // Starting yaw is 150 degrees; Update adds to rot.y from this value, so rot must not be
        // reset elsewhere in the class.
        rot.y = 150.0f;
        cGameMgr.Instance.mMainCamera.transform.localRotation =
            Quaternion.Euler(rot);

        InitObject();
    }
    #endregion

    #region remove
    public void Remove()
    {
        cGameMgr.Instance.InitTransform(
            transform,
            StaffTree.transform);


        StaffTree.SetActive(false);

        mStaffrollCam.Remove();
    }
    #endregion

    #region init
    private void InitObject()
    {
        // StaffTree starts 1200 below its parent's origin and stops at 12430, a climb of 13630
        // units.
        staff_tree_pos.y = -1200.0f;
        UpdateStaffTreePos();
    }
    #endregion

    #region show
    public float AddPosY = 0.0f;
    private Vector3 staff_tree_pos;

    // 全体表示
    public void Show()
    {
        // 初期化済みならスルー
        if( Prog > 2 )
        {
            return;
        }
        // 一度だけ初期化
        Prog = 2;

        // Only the nonzero value matters here; Update replaces it with 108 or 540 on every frame.
        AddPosY = 108.0f;


        cGameMgr.Instance.mMainCamera.transform.localPosition = Vector3.zero;
    }
    #endregion

    #region logo
    public void ShowLogo()
    {
        // 初期化済みならスルー
        if (Prog > 1)
        {
            return;
        }
        // 一度だけ初期化
        Prog = 1;

        StartCoroutine(mLogo.Show());
    }
    #endregion

    #region update
    public bool IsEnd()
    {
        // Also true before Show has run, because AddPosY starts at 0.
        return AddPosY <= 0;
    }

    // Update is called once per frame
	void Update()
    {
        // ロゴ表示
        if (mLogo != null)
        {
            mLogo.LogoUpdate();
        }

        // エンドロールスクロール
        if (AddPosY != 0.0f)
        {
            // 早送り
            if( cGameMgr.Instance.GetKey( 0, KeyData.eKey.Speed ) )
            {
                // Holding Speed scrolls five times faster: 13630 units take about 126 DeltaTime
                // units at 108, and about 25 at 540.
                AddPosY = 540.0f;
            }
            else
            {
                AddPosY = 108.0f;
            }

            staff_tree_pos.y += AddPosY * cGameMgr.Instance.DeltaTime;
            UpdateStaffTreePos();
            // 終端でストップ
            if (StaffTree.transform.localPosition.y >= 12430.0f)
            {
                AddPosY = 0.0f;
            }
        }

        // エンドロールカメラ移動
        if (AddRotY != 0.0f)
        {
            // 早送り
            if (cGameMgr.Instance.GetKey(0, KeyData.eKey.Speed))
            {
                // The yaw goes from 0.5 to 2.5 degrees per DeltaTime unit while Speed is held;
                // nothing in this class sets AddRotY back to 0, so the camera keeps turning.
                AddRotY = 2.5f;
            }
            else
            {
                AddRotY = 0.5f;
            }

            rot.y += AddRotY * cGameMgr.Instance.DeltaTime;
            cGameMgr.Instance.mMainCamera.transform.localRotation =
                Quaternion.Euler(rot);
        }
    }

    private void UpdateStaffTreePos()
    {
        StaffTree.transform.localPosition = staff_tree_pos;
    }
    #endregion
}
