/*
 * Renders a separate camera into a screen-sized RenderTexture and shows it on a canvas through a
 * RawImage, with or without a mask image. The camera's position and its look-at point each move
 * from a start transform to an end transform by a cInter fraction from 0 to 1. The results go into
 * NowCamPos and NowTargetPos and are then applied to the camera. Each frame, Update advances the
 * tint and alpha fades, then the position, then the target, and finally moves and aims the camera
 * so it uses this frame's results. Timers use unscaled delta time, so Time.timeScale does not slow
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneCamera : MonoBehaviour {

    [Header("カメラ座標")]
    public Transform CamPos1;
    public Transform CamPos2;

    [Header("ターゲット座標")]
    public Transform Target1;
    public Transform Target2;

    [Header("現在の座標")]
    public Transform NowCamPos; //フレーム単位での仕上がり
    public Transform NowTargetPos;

    [Header("描画キャンバス")]
    public Canvas mCanbus;

    public Camera RenderCam;
    public RenderTexture RenderTx;

    /// <summary>
    /// Tint and alpha of the shown image; SetImageColor puts their current values on whichever
    /// RawImage is in use.
    /// </summary>
    public cInter3D SceneRGB = new cInter3D();
    public cInter SceneAlpha = new cInter();

    cInter TargetPer = new cInter();
    cInter CamPer = new cInter();
    cInter MaskAlpha = new cInter();


    /// <summary>
    /// Set when tint or alpha changed this frame, so SetImageColor runs once even when both are
    /// fading.
    /// </summary>
    bool IsUpdateScene = false;

    public RawImage NoMaskTx;
    public RawImage UseMaskTx;

    public RawImage MaskImg;
    public Mask MaskScript;


    [Header("デバッグパラメーター")]
    public bool IsDebugView = false;
    public bool TransFormUpdate = false;
    [Range(0f, 1f)]
    public float DebugPosPer = 0;
    [Range(0f, 1f)]
    public float DebugTargetPer = 0;
    public cInter.eInter DebugCamInter;
    public cInter.eInter DebugTargetInter;

    /// <summary>
    /// Scratch vectors shared by UpdateCamPos and UpdateTarget; each method recomputes them before
    /// use.
    /// </summary>
    Vector3 Sub;
    Vector3 MathSub;


    /// <summary>
    /// Starts unmasked with a white tint and zero alpha, so nothing shows until a fade raises
    /// SceneAlpha.
    /// </summary>
    void Awake() {

        NoMaskTx.gameObject.SetActive(true);
        MaskImg.gameObject.SetActive(false);

        CreateRenderTx();
        
        SceneRGB.Set(new Vector3(1f, 1f, 1f));
        SceneAlpha.Set(0f);
        MaskAlpha.Set(1f);

        SetImageColor();
    }

    public void CreateRenderTx()
    {
        // The guard stops a second call from replacing an existing texture; the camera stays
        // disabled until a camera or target call enables it.
        if(RenderTx != null)
            return;

        RenderTx = new RenderTexture(Screen.width, Screen.height, 24);
        RenderCam.targetTexture = RenderTx;
        RenderCam.enabled = false;

        NoMaskTx.texture = RenderTx;
        RectTransform rect = NoMaskTx.GetComponent<RectTransform>();

        NoMaskTx.texture.width = (int)rect.rect.width;
        NoMaskTx.texture.height = (int)rect.rect.height;
    }

    /// <summary>
    /// When a mask texture is in use, the colour goes on UseMaskTx and NoMaskTx is made fully
    /// transparent; otherwise NoMaskTx carries the colour.
    /// </summary>
    public void SetImageColor() {

        
        
        if (UseMaskTx.texture != null) {
            //アルファは上書き
            UseMaskTx.color = new Color(SceneRGB.Get_X(), SceneRGB.Get_Y(), SceneRGB.Get_Z(), SceneAlpha.Get());
            NoMaskTx.color = new Color(0f, 0f, 0f, 0f);
        } else {
            NoMaskTx.color = new Color(SceneRGB.Get_X(), SceneRGB.Get_Y(), SceneRGB.Get_Z(), SceneAlpha.Get());
        }
    }

    /// <summary>
    /// Starts the mask fade and applies its current value at once; UpdateSceneImage carries it on
    /// from there.
    /// </summary>
    public void SetMaskAlpha(cInter.eInter inter, float to, float t) {

        MaskAlpha.Set(inter, to, t);

        MaskImg.color = new Color(1f, 1f, 1f, MaskAlpha.Get());
    }

    /// <summary>
    /// A non-null texture switches to the masked path and feeds the render texture to UseMaskTx;
    /// null restores NoMaskTx and clears UseMaskTx. SetImageColor then moves the current colour
    /// onto the image now in use.
    /// </summary>
    public void SetMaskFlg(Texture ma) {
        
        MaskImg.texture = ma;

        if (MaskImg.texture != null) {//マスクあり
            NoMaskTx.gameObject.SetActive(false);
            MaskImg.gameObject.SetActive(true);
            
            UseMaskTx.texture = RenderTx;

        } else {
            NoMaskTx.gameObject.SetActive(true);
            NoMaskTx.texture = RenderTx;
            UseMaskTx.texture = null;
            MaskImg.gameObject.SetActive(false);
        } 

        SetImageColor();
    }

    public void SetSkyBox(Skybox sky_box) {
        Skybox sb = RenderCam.GetComponent<Skybox>();

        sb.material = sky_box.material;
    }

    public void SetActiveFlg(bool flg) {

        RenderCam.enabled = flg;
    }

    /// <summary>
    /// Puts both ends of each path at the given points. MoveCam and MoveTarget then restart from
    /// the current Now positions toward them with zero duration, and UpDateCam places the camera at
    /// once.
    /// </summary>
    public void CamStart(Vector3 campos, Vector3 target) {

        CamPos1.position = campos;
        Target1.position = target;

        CamPos2.position = campos;
        Target2.position = target;

        CamPer.Set(0);
        TargetPer.Set(0);

        MoveCam(cInter.eInter.eFlat, 0, campos);
        MoveTarget(cInter.eInter.eFlat, 0, target);


        UpDateCam();

        RenderCam.enabled = true;
    }

    public void SetCam(cInter.eInter inter, float time, Transform cam1, Transform cam2) {
        RenderCam.enabled = true;
        CamPos1.position = cam1.position;
        CamPos2.position = cam2.position;
        CamPer.Set(inter, 0, 1, time);

        UpdateCamPos();
    }

    /// <summary>
    /// Starts from wherever the camera currently is, so a move begun partway through another
    /// continues from there instead of jumping back to CamPos1.
    /// </summary>
    public void MoveCam(cInter.eInter inter, float time, Vector3 to_pos) {
        RenderCam.enabled = true;
        CamPos1.position = NowCamPos.position;
        CamPos2.position = to_pos;

        CamPer.Set(inter, 0, 1, time);

        UpdateCamPos();
    }

    public void SetTarget(cInter.eInter inter, float time, Transform target1, Transform target2) {
        RenderCam.enabled = true;

        Target1.position = target1.position;
        Target2.position = target2.position;
        TargetPer.Set(inter, 0, 1, time);

        UpdateTarget();
    }

    public void MoveTarget(cInter.eInter inter, float time, Vector3 to_target) {
        RenderCam.enabled = true;

        Target1.position = NowTargetPos.position;
        Target2.position = to_target;
        TargetPer.Set(inter, 0, 1, time);

        UpdateTarget();
    }

    /// <summary>
    /// Does nothing while the camera is disabled. Once the fraction stops, it snaps to CamPos2;
    /// otherwise the result is CamPos1 + (CamPos2 − CamPos1) × fraction, so going from (0,0,0) to
    /// (10,0,0) at 0.25 gives (2.5,0,0). In debug view the DebugPosPer slider is passed through
    /// GetPer in place of the running value.
    /// </summary>
    private void UpdateCamPos() {

        if (RenderCam.enabled == false)
            return;

        if (IsDebugView == false && CamPer.IsStop()) { //処理負荷軽減
            NowCamPos.position = CamPos2.position;
            return;
        }

        CamPer.UpDate(Time.unscaledDeltaTime);

        Sub = CamPos2.position - CamPos1.position;

        if (IsDebugView) {
            float per = CamPer.GetPer(DebugPosPer);
            MathSub = new Vector3(Sub.x * per, Sub.y * per, Sub.z * per);
        } else {
            MathSub = new Vector3(Sub.x * CamPer.Get(), Sub.y * CamPer.Get(), Sub.z * CamPer.Get());
        }

        NowCamPos.position = CamPos1.position + MathSub;
    }

    /// <summary>
    /// Same steps as UpdateCamPos for the look-at point, using DebugTargetPer in debug view.
    /// </summary>
    private void UpdateTarget() {

        if (RenderCam.enabled == false)
            return;

        if (IsDebugView == false && TargetPer.IsStop()) { //処理負荷軽減
            NowTargetPos.position = Target2.position;
            return;
        }

        TargetPer.UpDate(Time.unscaledDeltaTime);

        Sub = Target2.position - Target1.position;

        if (IsDebugView) {
            float per = TargetPer.GetPer(DebugTargetPer);
            MathSub = new Vector3(Sub.x * per, Sub.y * per, Sub.z * per);
        } else {
            MathSub = new Vector3(Sub.x * TargetPer.Get(), Sub.y * TargetPer.Get(), Sub.z * TargetPer.Get());
        }

        NowTargetPos.position = Target1.position + MathSub;
    }

    /// <summary>
    /// Aims with LookAt, so the camera's roll follows Unity's default up vector.
    /// </summary>
    private void UpDateCam() {
        RenderCam.transform.position = NowCamPos.position;
        RenderCam.transform.LookAt(NowTargetPos.position);
    }

    void Update() {
        // Inspector trigger that restarts both fractions from 0 to 1 over one unit of time with
        // the debug curves, then clears itself.
        if (TransFormUpdate) {
            TransFormUpdate = false;

            CamPer.Set(DebugCamInter, 0, 1, 1);
            TargetPer.Set(DebugTargetInter, 0, 1, 1);
        }

        UpdateSceneImage();


        UpdateCamPos();
        UpdateTarget();
        UpDateCam();
    }

    void UpdateSceneImage() {

        if (SceneAlpha.IsStop() == false) {
            IsUpdateScene = true;
            SceneAlpha.UpDate(Time.unscaledDeltaTime);
        }

        if (SceneRGB.IsStop() == false) {
            IsUpdateScene = true;
            SceneRGB.UpDate(Time.unscaledDeltaTime);
        }

        // The mask fade is applied directly and does not set IsUpdateScene.
        if (MaskAlpha.IsStop() == false) {
            //シーン全体のアップデートフラグは変更せず
            MaskAlpha.UpDate(Time.unscaledDeltaTime);
            MaskImg.color = new Color(1f, 1f, 1f, MaskAlpha.Get());
        }

        if (IsUpdateScene) {
            IsUpdateScene = false;

            SetImageColor();
        }
    }

    /// <summary>
    /// Fades RGB and alpha separately with the same curve and time; the current value is applied at
    /// once.
    /// </summary>
    public void SceneMgrTxColor(Color col, cInter.eInter inter, float t) {
        SceneRGB.Set(inter, new Vector3(col.r, col.g, col.b), t);
        SceneAlpha.Set(inter, col.a, t);

        SetImageColor();
    }

    /// <summary>
    /// Exchanges sortingOrder between the given canvas and this one, so 5 and 10 become 10 and 5.
    /// </summary>
    public void SwapOrder(Canvas canbas) {
        int work = canbas.sortingOrder;
        canbas.sortingOrder = mCanbus.sortingOrder;
        mCanbus.sortingOrder = work;
    }
}
