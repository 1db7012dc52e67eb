/*
 * Runs the key-configuration window. It shows the keyboard and XInput bindings of one of two pads,
 * lets the player rebind an action by pressing an input, and fades a sprite in for each action
 * while its input is held. Clicking an action button stores a slot number from 1 to 13 in GetKey
 * and opens the input window. While GetKey is positive, Update polls every frame through
 * GetKeyMode, which sends the first XInput button, keyboard key or full trigger pull it finds to
 * SetKey or SetTri. Those write into the cGameMgr KeyData chosen by GetPad, refresh the labels and
 * close the input window. Show opens the window and saves the human count, and OnClose restores it
 * before calling the close callback.
 */
using UnityEngine;

/// <summary>
/// Derives from UIInputTree: OnReturn overrides the base method, and ChildTree is inherited from
/// that base.
/// </summary>
public class KeyConfigUI : UIInputTree {

    public UILabel	WndLabel;
    public UI_OverBtn CloseBtn;
    public UI_OverBtn DefaultBtn;
    public UI_OverBtn SaveBtn;

    /// <summary>
    /// Action buttons. Awake gives each one a press handler that starts capture for one slot
    /// number.
    /// </summary>
    public UI_OverBtn ABtn;
    public UI_OverBtn BBtn;
    public UI_OverBtn CBtn;
    public UI_OverBtn LBtn;
    public UI_OverBtn RBtn;
    public UI_OverBtn SkipBtn;

    public UILabel InputLabel;
    public UI_OverBtn InputCloseBtn;
	/// <summary>
	/// UpdateText fills these labels with each action's current binding. GetLabel maps KeyData.eKey
	/// values onto them, and F1 to F4 use the labels of Cam1 to Cam4 instead of separate fields.
	/// </summary>
	public UILabel ABtnLabel;
	public UILabel BBtnLabel;
	public UILabel CBtnLabel;
	public UILabel LBtnLabel;
	public UILabel RBtnLabel;
	public UILabel SkipBtnLabel;
	public UILabel	EnterBtnLabel;
	public UILabel	SpaceBtnLabel;
	public UILabel	CamBtnLabel;

	/// <summary>
	/// Shown by _OpenInput and hidden by _CloseInputWnd. OnReturn does nothing while it is active
	/// in the hierarchy.
	/// </summary>
	public GameObject	InputTree;
    /// <summary>
    /// Update feeds these the current pad's Digital, Left and Right axes. Show and ChangeLanguage
    /// pass them the indexes 0, 1 and 2.
    /// </summary>
    public CrossKey Cross1;
    public CrossKey Cross2;
    public CrossKey Cross3;
    public UI_TogleBtn LCam;
    public UI_TogleBtn RCam;

    /// <summary>
    /// One fade value per sprite below, paired by name. Each frame, SetAlpha gives each one a
    /// target of 0 or 1, and UpdateAlpha copies its current value into the paired sprite's alpha.
    /// </summary>
    private cInter APush_Alpha = new cInter();
    private cInter BPush_Alpha = new cInter();
    private cInter CPush_Alpha = new cInter();
    private cInter SkipPush_Alpha = new cInter();
    private cInter DriLPush_Alpha = new cInter();
    private cInter DriRPush_Alpha = new cInter();
    private cInter CamPush_Alpha = new cInter();
    private cInter EnterPush_Alpha = new cInter();
    private cInter SpacePush_Alpha = new cInter();
    private cInter F1_Alpha = new cInter();
    private cInter F2_Alpha = new cInter();
    private cInter F3_Alpha = new cInter();
    private cInter F4_Alpha = new cInter();
    public UI2DSprite APush;
    public UI2DSprite BPush;
    public UI2DSprite CPush;
    public UI2DSprite SkipPush;
    public UI2DSprite DriLPush;
    public UI2DSprite DriRPush;
    public UI2DSprite CamPush;
	public UI2DSprite EnterPush;
	public UI2DSprite SpacePush;
    public UI2DSprite F1Push;
    public UI2DSprite F2Push;
    public UI2DSprite F3Push;
    public UI2DSprite F4Push;

    public UI2DSprite Icon2P;

    public UILabel CameraLabel;
    public UI_OverBtn CamBtn;
    public UI_OverBtn CamNextBtn;
    public UI_OverBtn EnterBtn;
    public UI_OverBtn SpaceBtn;
    public UILabel FrontLabel;
    public UILabel UpLabel;
    public UILabel FreeLabel;
    public UILabel DriverLabel;
    public UI_OverBtn Cam1;
    public UI_OverBtn Cam2;
    public UI_OverBtn Cam3;
    public UI_OverBtn Cam4;
    /// <summary>
    /// Chooses which pad is edited: off means pad 0 and on means pad 1. On1P2PToggle changes GetPad
    /// to match.
    /// </summary>
    public UI_TogleBtn Tgl1P2P;
    /// <summary>
    /// Built from KeyList in Awake. Its selected index is saved as the current pad's ClossKeyType
    /// by OnChangeKey.
    /// </summary>
    public UI_TreeSel mKeySel;
    public System.Collections.Generic.List<SelectEntity> KeyList = new System.Collections.Generic.List<SelectEntity>();

    /// <summary>
    /// Index of the pad being edited. It selects both the KeyData in cGameMgr.mKeyData and the axes
    /// in mControll.mPadAxis, and this class only ever sets it to 0 or 1.
    /// </summary>
    public int GetPad = 0;
    /// <summary>
    /// Capture state. It is -1 while no capture is pending and 1 to 13 while waiting for input for
    /// one action; that number picks the case in SetKey and is also cast to KeyData.eKey. It is 0
    /// only briefly inside EndKeyWait, because CloseInputWnd then sets -1.
    /// </summary>
    public int GetKey = -1;
    /// <summary>
    /// Candidates from the last poll. MAX in xinput_keycode means no XInput button was found, so
    /// SetKey uses get_keycode instead.
    /// </summary>
    KeyCode get_keycode;
    XInputDotNetPure.eKeyList xinput_keycode = XInputDotNetPure.eKeyList.MAX;

    /// <summary>
    /// Reloads every visible string from the game manager's message table, always from group 2. For
    /// the LCam and RCam toggles, the on and off strings are replaced first and only then is the
    /// toggle's own ChangeLanguage called. The 1P and 2P captions are fixed text, not table
    /// entries.
    /// </summary>
    public void ChangeLanguage()
    {
        CloseBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 13);
        DefaultBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 18);
        SaveBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 12);

        WndLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 35);
        ABtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 36);
        BBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 37);
        CBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 38);
        LBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 39);
        RBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 40);
        SkipBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 41);

        InputLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 42);
        InputCloseBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 13);

        Cross1.ChangeLanguage(0);
        Cross2.ChangeLanguage(1);
        Cross3.ChangeLanguage(2);
        LCam.OnStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 75);
        LCam.OffStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 76);
        LCam.ChangeLanguage();
        RCam.OnStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 77);
        RCam.OffStr = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 78);
        RCam.ChangeLanguage();

        CameraLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 79);
        CamBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 80);
        EnterBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 81);
        SpaceBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 82);
        FrontLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 83);
        UpLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 84);
        FreeLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 85);
        DriverLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 86);
        Tgl1P2P.OnStr = "2P";
        Tgl1P2P.OffStr = "1P";
        mKeySel.ChangeLangage();
    }

	/// <summary>
	/// Wires every button's press handler, then builds the selector. The three SetSelTree calls add
	/// entries to KeyList before mKeySel.Create is called with it. The stored cross-key type is
	/// read from the KeyData of the current GetPad.
	/// </summary>
	void Awake()
    {
        CloseBtn.HoverChkPressEvent = OnClose;
        DefaultBtn.HoverChkPressEvent = OnDefault;
        SaveBtn.HoverChkPressEvent = OnSave;
        ABtn.HoverChkPressEvent = OnSpeedBtn;
        BBtn.HoverChkPressEvent = OnBrakeBtn;
        CBtn.HoverChkPressEvent = OnEBrakeBtn;
        LBtn.HoverChkPressEvent = OnLDriftBtn;
        RBtn.HoverChkPressEvent = OnRDriftBtn;
        SkipBtn.HoverChkPressEvent = OnSkipBtn;

        InputCloseBtn.HoverChkPressEvent = CloseInputWnd;

        LCam.HoverChkPressEvent = OnLCamToggle;
        RCam.HoverChkPressEvent = OnRCamToggle;

        CamBtn.HoverChkPressEvent = OnCamBtn;
        EnterBtn.HoverChkPressEvent = OnEnterBtn;
        SpaceBtn.HoverChkPressEvent = OnSpaceBtn;
        Cam1.HoverChkPressEvent = OnCam1;
        Cam2.HoverChkPressEvent = OnCam2;
        Cam3.HoverChkPressEvent = OnCam3;
        Cam4.HoverChkPressEvent = OnCam4;
        Tgl1P2P.HoverChkPressEvent = On1P2PToggle;

        KeyData key = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad];
        SingletonMonoBehaviour<cGameMgr>.Instance.SetSelTree(KeyList, 64);
        SingletonMonoBehaviour<cGameMgr>.Instance.SetSelTree(KeyList, 128);
        SingletonMonoBehaviour<cGameMgr>.Instance.SetSelTree(KeyList, 256);
        mKeySel.Create(KeyList);
        // A stored index outside the selector's button list, such as -1 or a value equal to the
        // count, is reset to 0 and passed through UpdateClossKey before Init uses it as the
        // selected entry.
        if (key.ClossKeyType < 0 || key.ClossKeyType >= mKeySel.ClumBtnList.Count)
        {
            key.ClossKeyType = 0;
            key.UpdateClossKey();
        }
        mKeySel.Init(OnChangeKey, key.ClossKeyType, key.ClossKeyType, 730, 92);
    }

    /// <summary>
    /// Rebuilds every binding label for GetPad from its KeyData. It returns with an error log if
    /// GetPad does not index mKeyData.
    /// </summary>
    void UpdateText()
    {
        if (GetPad < 0 || GetPad >= SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData.Length)
        {
            Debug.LogError("UpdateText Err!!");
            return;
        }

        KeyData key = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad];
        UILabel ltri = GetLabel(key.LTri);
        UILabel rtri = GetLabel(key.RTri);

        // A bound XInput button takes precedence over the keyboard key. Any value other than MAX
        // is shown as "Pad", the pad number, a space and the button's ToStringEx text; otherwise
        // the KeyCode name is shown.
        if (key.XI_LD != XInputDotNetPure.eKeyList.MAX)
        {
            LBtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_LD);
        }
        else
        {
            LBtnLabel.text = key.LDrift.ToString();
        }

        if (key.XI_RD != XInputDotNetPure.eKeyList.MAX)
        {
            RBtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_RD);
        }
        else
        {
            RBtnLabel.text = key.RDrift.ToString();
        }

        if (key.XI_Speed != XInputDotNetPure.eKeyList.MAX)
        {
            ABtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_Speed);
        }
        else
        {
            ABtnLabel.text = key.SpeedUp.ToString();
        }

        if (key.XI_Breake != XInputDotNetPure.eKeyList.MAX)
        {
            BBtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_Breake);
        }
        else
        {
            BBtnLabel.text = key.Breake.ToString();
        }

        if (key.XI_EBreake != XInputDotNetPure.eKeyList.MAX)
        {
            CBtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_EBreake);
        }
        else
        {
            CBtnLabel.text = key.EBreake.ToString();
        }

        if (key.XI_Start != XInputDotNetPure.eKeyList.MAX)
        {
            SkipBtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_Start);
        }
        else
        {
            SkipBtnLabel.text = key.StartKey.ToString();
        }

	    if (key.XI_Enter != XInputDotNetPure.eKeyList.MAX)
	    {
		    EnterBtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_Enter);
	    }
	    else
	    {
		    EnterBtnLabel.text = key.Enter.ToString();
	    }
	    if (key.XI_Space != XInputDotNetPure.eKeyList.MAX)
	    {
		    SpaceBtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_Space);
	    }
	    else
	    {
		    SpaceBtnLabel.text = key.Space.ToString();
	    }
	    if (key.XI_Cam != XInputDotNetPure.eKeyList.MAX)
	    {
		    CamBtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_Cam);
	    }
	    else
	    {
		    CamBtnLabel.text = key.Cam.ToString();
	    }
	    if (key.XI_F1 != XInputDotNetPure.eKeyList.MAX)
	    {
		    Cam1.BtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_F1);
	    }
	    else
	    {
		    Cam1.BtnLabel.text = key.F1.ToString();
	    }
	    if (key.XI_F2 != XInputDotNetPure.eKeyList.MAX)
	    {
		    Cam2.BtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_F2);
	    }
	    else
	    {
		    Cam2.BtnLabel.text = key.F2.ToString();
	    }
	    if (key.XI_F3 != XInputDotNetPure.eKeyList.MAX)
	    {
		    Cam3.BtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_F3);
	    }
	    else
	    {
		    Cam3.BtnLabel.text = key.F3.ToString();
	    }
	    if (key.XI_F4 != XInputDotNetPure.eKeyList.MAX)
	    {
		    Cam4.BtnLabel.text = "Pad" + GetPad.ToString() + " " + XInputDotNetPure.eKeyListEx.ToStringEx(key.XI_F4);
	    }
	    else
	    {
		    Cam4.BtnLabel.text = key.F4.ToString();
	    }

        //LeftTrigger,RightTrigger
        if (ltri != null)
        {
            // These run last, so they overwrite what the branches above wrote. For example, with
            // LTri set to Speed, ABtnLabel reads "Left Trigger" even though a key is also stored
            // for that action.
            ltri.text = "Left Trigger";
        }
        if (rtri != null)
        {
            rtri.text = "Right Trigger";
        }
    }

    /// <summary>
    /// Maps an action to the label that shows its binding. None, and any value not listed, gives
    /// null, which callers check before use.
    /// </summary>
    UILabel GetLabel(KeyData.eKey key)
    {
        if (key == KeyData.eKey.None)
            return null;

        switch (key)
        {
        case KeyData.eKey.LDri: return LBtnLabel;
        case KeyData.eKey.RDri: return RBtnLabel;
        case KeyData.eKey.Speed: return ABtnLabel;
        case KeyData.eKey.Breake: return BBtnLabel;
        case KeyData.eKey.EBreake: return CBtnLabel;
        case KeyData.eKey.Skip: return SkipBtnLabel;
        case KeyData.eKey.Enter: return EnterBtnLabel;
        case KeyData.eKey.Space: return SpaceBtnLabel;
        case KeyData.eKey.Cam: return CamBtnLabel;
        case KeyData.eKey.F1: return Cam1.BtnLabel;
        case KeyData.eKey.F2: return Cam2.BtnLabel;
        case KeyData.eKey.F3: return Cam3.BtnLabel;
        case KeyData.eKey.F4: return Cam4.BtnLabel;
        default:
            break;
        }

        return null;
    }

    /// <summary>
    /// Maps an action to its fade value, in the same way GetLabel maps labels. It returns null for
    /// None or unlisted values, so a trigger bound to neither is skipped.
    /// </summary>
    cInter GetBtnAlpha(KeyData.eKey key)
    {
        if (key == KeyData.eKey.None)
            return null;

        switch (key)
        {
        case KeyData.eKey.LDri: return DriLPush_Alpha;
        case KeyData.eKey.RDri: return DriRPush_Alpha;
        case KeyData.eKey.Speed: return APush_Alpha;
        case KeyData.eKey.Breake: return BPush_Alpha;
        case KeyData.eKey.EBreake: return CPush_Alpha;
        case KeyData.eKey.Skip: return SkipPush_Alpha;
        case KeyData.eKey.Enter: return EnterPush_Alpha;
        case KeyData.eKey.Space: return SpacePush_Alpha;
        case KeyData.eKey.Cam: return CamPush_Alpha;
        case KeyData.eKey.F1: return F1_Alpha;
        case KeyData.eKey.F2: return F2_Alpha;
        case KeyData.eKey.F3: return F3_Alpha;
        case KeyData.eKey.F4: return F4_Alpha;
        default:
            break;
        }

        return null;
    }

    /// <summary>
    /// Runs each frame: it polls for a new binding if a capture is pending, refreshes the three
    /// cross-key displays from the current pad's axes, then updates the fade values and sprite
    /// alphas.
    /// </summary>
    void Update()
    {
        // Input is polled only during a capture; GetKey values of -1 and 0 both skip it.
        if (GetKey > 0)
        {
            GetKeyMode();
        }

        Cross1.Chk(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[GetPad].Digital);
        Cross2.Chk(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[GetPad].Left);
        Cross3.Chk(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[GetPad].Right);

        BtnAlpha();
    }

    /// <summary>
    /// Sets a target for every action's fade from whether its input is held on GetPad, then
    /// advances all the fades and applies them to the sprites.
    /// </summary>
    void BtnAlpha()
    {
        SetAlpha(GetPad, KeyData.eKey.Speed);
        SetAlpha(GetPad, KeyData.eKey.Breake);
        SetAlpha(GetPad, KeyData.eKey.EBreake);
        SetAlpha(GetPad, KeyData.eKey.Skip);
        SetAlpha(GetPad, KeyData.eKey.LDri);
        SetAlpha(GetPad, KeyData.eKey.RDri);
        SetAlpha(GetPad, KeyData.eKey.Cam);
        SetAlpha(GetPad, KeyData.eKey.Enter);
        SetAlpha(GetPad, KeyData.eKey.Space);
        SetAlpha(GetPad, KeyData.eKey.F1);
        SetAlpha(GetPad, KeyData.eKey.F2);
        SetAlpha(GetPad, KeyData.eKey.F3);
        SetAlpha(GetPad, KeyData.eKey.F4);

        // A full trigger pull also lights the action bound to that trigger. These calls come after
        // the per-key SetAlpha calls, so their target of 1 is the last one set in that frame. For
        // example, with Trigger at -1.0 and LTri set to Speed, APush_Alpha ends the frame
        // targeting 1.
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[GetPad].Trigger <= -1.0f)
        {
            cInter Alpha = GetBtnAlpha(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad].LTri);
            if(Alpha != null )
            {
                Alpha.MathChangeEnd(cInter.eInter.eSub, 1,0.1f,false);
            }
        }
        if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[GetPad].Trigger >= 1.0f)
        {
            cInter Alpha = GetBtnAlpha(SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad].RTri);
            if (Alpha != null)
            {
                Alpha.MathChangeEnd(cInter.eInter.eSub, 1, 0.1f, false);
            }
        }
        // Every fade is advanced each frame, not only the ones whose target changed, so a fade
        // keeps running after its input is released.
        UpdateAlpha(APush_Alpha, APush);
        UpdateAlpha(BPush_Alpha, BPush);
        UpdateAlpha(CPush_Alpha, CPush);
        UpdateAlpha(SkipPush_Alpha, SkipPush);
        UpdateAlpha(DriLPush_Alpha, DriLPush);
        UpdateAlpha(DriRPush_Alpha, DriRPush);
        UpdateAlpha(CamPush_Alpha, CamPush);
        UpdateAlpha(EnterPush_Alpha, EnterPush);
        UpdateAlpha(SpacePush_Alpha, SpacePush);
        UpdateAlpha(F1_Alpha, F1Push);
        UpdateAlpha(F2_Alpha, F2Push);
        UpdateAlpha(F3_Alpha, F3Push);
        UpdateAlpha(F4_Alpha, F4Push);

        // The 2P icon fade only advances and updates its sprite while it has not stopped.
        if (!IconAlpha.IsStop())
        {
			IconAlpha.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
			Update2PIcon();
        }
    }

    /// <summary>
    /// Advances the fade by the game manager's DeltaTime, then writes its current value as the
    /// sprite's alpha.
    /// </summary>
    void UpdateAlpha(cInter p, UI2DSprite sp)
    {
		p.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.DeltaTime);
		sp.alpha = p.Get();
    }
    /// <summary>
    /// Gives an action's fade a target of 1 while the game manager reports its input held on
    /// pad_index, and 0 otherwise, both with 0.1f. Actions with no fade value are ignored.
    /// </summary>
    void SetAlpha(int pad_index,KeyData.eKey key)
    {
        cInter Alpha = GetBtnAlpha(key);
        if (Alpha != null)
        {
            if (SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(pad_index, key))
            {
                Alpha.MathChangeEnd(cInter.eInter.eSub, 1, 0.1f, false);
            }
            else
            {
                Alpha.MathChangeEnd(cInter.eInter.eSub, 0, 0.1f, false);
            }
        }
    }

    /// <summary>
    /// Looks for one input to bind, in this order: an XInput button, then a keyboard or controller
    /// key, then a full trigger pull. At most one of them is used per frame.
    /// </summary>
    void GetKeyMode()
    {
        //XINputの接続の確認
        for (int i = 0; i < 4; i++)
        {
            // All four XInput pads are checked, not just GetPad. The first button found is bound
            // to the pad being edited and ends the poll, so XInput beats the keyboard in the same
            // frame.
            xinput_keycode = SingletonMonoBehaviour<cGameMgr>.Instance.GetXInput(i);
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)       //XInputのテスト
            {
                SetKey();
                return;
            }
        }
        get_keycode = SingletonMonoBehaviour<cGameMgr>.Instance.mControll.ChkInput();
        if (get_keycode == KeyCode.None)
        {
            if (GetPad < 0 || GetPad >= SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData.Length)
                return;

            // Only a full pull counts: Trigger at -1 or below, or at 1 or above. Anything in
            // between leaves capture waiting for the next frame.
            if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[GetPad].Trigger <= -1.0f)
            {
                SetTri(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[GetPad].Trigger);
                return;
            }
            else if (SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[GetPad].Trigger >= 1.0f)
            {
                SetTri(SingletonMonoBehaviour<cGameMgr>.Instance.mControll.mPadAxis[GetPad].Trigger);
                return;
            }
        }
        else
        {
            // Mouse buttons Mouse0 to Mouse6 are skipped, so a click on the window never becomes a
            // binding; polling continues next frame.
            if (get_keycode >= KeyCode.Mouse0 && get_keycode <= KeyCode.Mouse6)
            {
                return;
            }
        }

        if (get_keycode != KeyCode.None)
        {
            SetKey();
        }
    }

    /// <summary>
    /// Writes the captured input into the slot named by GetKey, then refreshes the labels and
    /// closes the input window.
    /// </summary>
    void SetKey()
    {
        // If GetPad is out of range, GetKey becomes 0, which stops polling, and the function
        // returns without calling CloseInputWnd.
        if (GetPad < 0 || GetPad >= SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData.Length)
        {
            Debug.LogError("UpdateText Err!!");
            GetKey = 0;
            return;
        }

        // Escape cancels the capture and leaves the stored binding as it was.
        if (get_keycode == KeyCode.Escape)
        {
            EndKeyWait();
            return;
        }

        KeyData key = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad];
        // Each case pairs one slot with its XInput field and its KeyCode field. An XInput capture
        // sets only the XI_ field and leaves the KeyCode as it was. A keyboard capture sets the
        // KeyCode and resets the XI_ field to MAX, so UpdateText falls back to showing the key.
        switch (GetKey)
        {
        case 1:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_LD = xinput_keycode;
            }
            else
            {
                key.LDrift = get_keycode;
                key.XI_LD = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 2:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_RD = xinput_keycode;
            }
            else
            {
                key.RDrift = get_keycode;
                key.XI_RD = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 3:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_Speed = xinput_keycode;
            }
            else
            {
                key.SpeedUp = get_keycode;
                key.XI_Speed = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 4:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_Breake = xinput_keycode;
            }
            else
            {
                key.Breake = get_keycode;
                key.XI_Breake = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 5:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_EBreake = xinput_keycode;
            }
            else
            {
                key.EBreake = get_keycode;
                key.XI_EBreake = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 6:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_Start = xinput_keycode;
            }
            else
            {
                key.StartKey = get_keycode;
                key.XI_Start = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 7:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_Cam = xinput_keycode;
            }
            else
            {
                key.Cam = get_keycode;
                key.XI_Cam = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 8:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_Enter = xinput_keycode;
            }
            else
            {
                key.Enter = get_keycode;
                key.XI_Enter = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 9:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_Space = xinput_keycode;
            }
            else
            {
                key.Space = get_keycode;
                key.XI_Space = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 10:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_F1 = xinput_keycode;
            }
            else
            {
                key.F1 = get_keycode;
                key.XI_F1 = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 11:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_F2 = xinput_keycode;
            }
            else
            {
                key.F2 = get_keycode;
                key.XI_F2 = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 12:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_F3 = xinput_keycode;
            }
            else
            {
                key.F3 = get_keycode;
                key.XI_F3 = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        case 13:
            if (xinput_keycode != XInputDotNetPure.eKeyList.MAX)
            {
                key.XI_F4 = xinput_keycode;
            }
            else
            {
                key.F4 = get_keycode;
                key.XI_F4 = XInputDotNetPure.eKeyList.MAX;
            }
            break;
        default:
            break;
        }
        // The slot number is cast directly to KeyData.eKey and passed to InitTri.
        key.InitTri((KeyData.eKey)GetKey);

        UpdateText();
        EndKeyWait();
    }

    /// <summary>
    /// Stores the action being captured as the pad's left trigger action for a negative value, or
    /// as its right trigger action for a positive value, then calls TriChk. GetKeyMode only calls
    /// this with a value of at least 1 in size, so neither branch is skipped from there. Afterwards
    /// it refreshes the labels and ends the capture, as SetKey does.
    /// </summary>
    void SetTri(float tri)
    {
        if (GetPad < 0 || GetPad >= SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData.Length)
            return;

        KeyData key = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad];
        if (tri < 0)
        {
            key.LTri = (KeyData.eKey)GetKey;
            key.TriChk();
        }
        else if (tri > 0)
        {
            key.RTri = (KeyData.eKey)GetKey;
            key.TriChk();
        }

        UpdateText();
        EndKeyWait();
    }

    /// <summary>
    /// Ends a capture. GetKey is first set to 0, then CloseInputWnd moves it to -1.
    /// </summary>
    void EndKeyWait()
    {
        GetKey = 0;
        CloseInputWnd();
    }
    /// <summary>
    /// Plays the select sound now and delays _OpenInput by 0.1f through UIBlockedCall. The caller
    /// has already set GetKey, so polling starts before the window appears.
    /// </summary>
    void OpenInput()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
        SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, _OpenInput);
    }
    void _OpenInput()
    {
        // Clears the last captured values so nothing from the previous capture carries over; 0 is
        // KeyCode.None.
        xinput_keycode = XInputDotNetPure.eKeyList.MAX;
        get_keycode = 0;
        InputTree.SetActive(true);
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();
    }
    /// <summary>
    /// GetKey becomes -1 at once, while hiding InputTree is delayed by 0.1f, so polling stops
    /// before the window disappears.
    /// </summary>
    void CloseInputWnd()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
        SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, _CloseInputWnd);
        GetKey = -1;
    }
    void _CloseInputWnd()
    {
		InputTree.SetActive(false);
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIClose();
    }

    System.Action CloseCallBack = null;
        /// <summary>
        /// Human count saved by Show and restored by OnClose.
        /// </summary>
        int bk_human_cnt = 0;
    /// <summary>
    /// Opens the window for pad 0 and brings every control up to date with that pad's stored
    /// settings. close_cb is kept and called by _OnClose.
    /// </summary>
    public void Show(System.Action close_cb)
    {
		// The human count is saved and set to 2 while the window is open; OnClose puts the saved
		// value back.
		bk_human_cnt = SingletonMonoBehaviour<cGameMgr>.Instance.HumanCnt;
		SingletonMonoBehaviour<cGameMgr>.Instance.SetHumanCnt(2);
        // Each Show starts on pad 0, with the 1P/2P toggle set to 1P, the icon fade reset and no
        // capture pending.
        GetPad = 0;
        IconAlpha.Set();

        Tgl1P2P.Set(false, 0.0f, true);
        Update2PIcon();

        GetKey = -1;
        UpdateText();
        LCam.Set(SingletonMonoBehaviour<cGameMgr>.Instance.GetCamLAxis(GetPad), 0, true);
        RCam.Set(SingletonMonoBehaviour<cGameMgr>.Instance.GetCamRAxis(GetPad), 0, true);
        Cross1.Show(GetPad, 0);
        Cross2.Show(GetPad, 1);
        Cross3.Show(GetPad, 2);

		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();
        CloseCB = close_cb;
        gameObject.SetActive(true);

        // The selector is re-initialised with pad 0's stored cross-key type as the selected entry.
        KeyData key = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad];
        mKeySel.Init(OnChangeKey, key.ClossKeyType, key.ClossKeyType, 730, 92);
    }

    void Update2PIcon()
    {
		Icon2P.alpha = IconAlpha.Get();
    }

    System.Action CloseCB = null;
    /// <summary>
    /// Restores the human count at once. Hiding the window and calling CloseCB wait for the 0.1f
    /// delay in _OnClose.
    /// </summary>
    void OnClose()
    {
		SingletonMonoBehaviour<cGameMgr>.Instance.SetHumanCnt(bk_human_cnt);
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
        SingletonMonoBehaviour<cGameMgr>.Instance.UIBlockedCall(0.1f, _OnClose);
    }
    /// <summary>
    /// Deactivates the window object, then calls the callback that was passed to Show.
    /// </summary>
    void _OnClose()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIClose();
        gameObject.SetActive(false);
        CloseCB();
    }

    /// <summary>
    /// Handles the return input, and every path returns true. While the input window is active it
    /// does nothing, so a capture in progress is not interrupted. An existing child tree receives
    /// the call instead. If the Breake action is held on GetPad, it returns without closing.
    /// Otherwise it closes the window.
    /// </summary>
    public override bool OnReturn(int pad_index = 0)
    {
        if (InputTree.activeInHierarchy)
        {
            return true;//何もしない
        }

        if (ChildTree != null)
        {
            return ChildTree.OnReturn(pad_index);
        }

		if ( SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(GetPad, KeyData.eKey.Breake))
        {
            return true;
        }
        OnClose();
        return true;
    }

    /// <summary>
    /// Each action button ignores the press while a capture is pending (GetKey above 0), then sets
    /// its slot and opens the input window. The slots are: 1 LDrift, 2 RDrift, 3 SpeedUp, 4 Breake,
    /// 5 EBreake, 6 StartKey, 7 Cam, 8 Enter, 9 Space, and 10 to 13 for F1 to F4.
    /// </summary>
    void OnLDriftBtn()
    {
        if (GetKey > 0)
        {
            return;
        }
        GetKey = 1;
        OpenInput();
    }
    void OnRDriftBtn()
    {
        if (GetKey > 0)
        {
            return;
        }
        GetKey = 2;
        OpenInput();
    }

    void OnSpeedBtn()
    {
        if (GetKey > 0)
        {
            return;
        }
        GetKey = 3;
        OpenInput();
    }

    void OnBrakeBtn()
    {
        if (GetKey > 0)
        {
            return;
        }
        GetKey = 4;
        OpenInput();
    }
    void OnEBrakeBtn()
    {
        if (GetKey > 0)
        {
            return;
        }
        GetKey = 5;
        OpenInput();
    }

    void OnSkipBtn()
    {
        if (GetKey > 0)
        {
            return;
        }
        GetKey = 6;
        OpenInput();
    }

    void OnCamBtn()
    {
        if (GetKey > 0)
        {
            return;
        }
        GetKey = 7;
        OpenInput();
    }

	void OnEnterBtn()
	{
		if ( GetKey > 0 )
		{
			return;
		}
		GetKey = 8;
		OpenInput();
	}
	void OnSpaceBtn()
	{
		if ( GetKey > 0 )
		{
			return;
		}
		GetKey = 9;
		OpenInput();
	}
	void OnCam1()
	{
		if (GetKey > 0)
		{
			return;
		}
		GetKey = 10;
		OpenInput();
	}
	void OnCam2()
	{
		if (GetKey > 0)
		{
			return;
		}
		GetKey = 11;
		OpenInput();
	}
	void OnCam3()
	{
		if (GetKey > 0)
		{
			return;
		}
		GetKey = 12;
		OpenInput();
	}
	void OnCam4()
	{
		if (GetKey > 0)
		{
			return;
		}
		GetKey = 13;
		OpenInput();
	}

	/// <summary>
	/// InitKeyData resets the bindings stored in the game manager, and the labels are then rebuilt
	/// from the current pad's data.
	/// </summary>
	void OnDefault()
    {
        SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISelect();
        SingletonMonoBehaviour<cGameMgr>.Instance.InitKeyData();
        UpdateText();
    }

    /// <summary>
    /// SaveKeyconfig reports success or failure. On success it plays the save sound and shows menu
    /// message 206; on failure it plays a beep and shows message 202.
    /// </summary>
    void OnSave()
    {
        if (SingletonMonoBehaviour<cGameMgr>.Instance.SaveKeyconfig())
        {
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayUISave ();
            SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 206);
        }
        else
        {
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIBeep();
            SingletonMonoBehaviour<cGameMgr>.Instance.SetMsg(Define.eSysMsgType.MenuMsg, 202);
        }
    }
    /// <summary>
    /// Flips the toggle with a 0.3f transition, then stores the new ToggleFlg as the current pad's
    /// L camera-axis setting. OnRCamToggle below does the same for the R axis.
    /// </summary>
    void OnLCamToggle()
    {
        if (LCam.ToggleFlg)
        {
            LCam.Set(false, 0.3f, true);
        }
        else
        {
            LCam.Set(true, 0.3f, true);
        }
        SingletonMonoBehaviour<cGameMgr>.Instance.SetCamLAxis(GetPad, LCam.ToggleFlg);
    }
    void OnRCamToggle()
    {
        if (RCam.ToggleFlg)
        {
            RCam.Set(false, 0.3f, true);
        }
        else
        {
            RCam.Set(true, 0.3f, true);
        }
        SingletonMonoBehaviour<cGameMgr>.Instance.SetCamRAxis(GetPad, RCam.ToggleFlg);
    }

    /// <summary>
    /// Fade value for the 2P icon. On1P2PToggle sets its target, and BtnAlpha advances it while it
    /// has not stopped.
    /// </summary>
    cInter IconAlpha = new cInter();
    /// <summary>
    /// Switches the edited pad and fades the 2P icon. For example, from 1P (flag false) it sets the
    /// toggle on, sets GetPad to 1, reloads every control for pad 1 and fades the icon toward 1.0
    /// over 0.3f. Going back to 1P selects pad 0 and fades the icon toward 0.
    /// </summary>
    void On1P2PToggle()
    {
        if (Tgl1P2P.ToggleFlg)
        {
            Tgl1P2P.Set(false, 0.3f, true);
            GetPad = 0;
            ChangePad();
            UpdateText();
            IconAlpha.Set(cInter.eInter.eSub,0.0f, 0.3f);
        }
        else
        {
            Tgl1P2P.Set(true, 0.3f, true);
            GetPad = 1;
            ChangePad();
            UpdateText();
            IconAlpha.Set(cInter.eInter.eSub, 1.0f, 0.3f);
        }
    }

    /// <summary>
    /// Moves the camera toggles and cross-key displays to the new GetPad with a 0.3f transition,
    /// then re-initialises the selector from that pad's stored cross-key type.
    /// </summary>
    void ChangePad()
    {
        LCam.Set(SingletonMonoBehaviour<cGameMgr>.Instance.GetCamLAxis(GetPad), 0.3f, false);
        RCam.Set(SingletonMonoBehaviour<cGameMgr>.Instance.GetCamRAxis(GetPad), 0.3f, false);
        Cross1.ChangePad(GetPad, 0.3f, false);
        Cross2.ChangePad(GetPad, 0.3f, false);
        Cross3.ChangePad(GetPad, 0.3f, false);

        KeyData key = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad];
        // Same range check as in Awake: an out-of-range stored index is reset to 0 and applied
        // with UpdateClossKey before Init.
        if (key.ClossKeyType < 0 || key.ClossKeyType >= mKeySel.ClumBtnList.Count)
        {
            key.ClossKeyType = 0;
            key.UpdateClossKey();
        }
        mKeySel.Init(OnChangeKey, key.ClossKeyType, key.ClossKeyType, 730, 92);
    }

    /// <summary>
    /// Selector callback: saves the chosen index as the current pad's cross-key type and applies it
    /// at once with UpdateClossKey.
    /// </summary>
    void OnChangeKey()
    {
        KeyData key = SingletonMonoBehaviour<cGameMgr>.Instance.mKeyData[GetPad];
        key.ClossKeyType = mKeySel.SelIndex;
        key.UpdateClossKey();
    }
}
