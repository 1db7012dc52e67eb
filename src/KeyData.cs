/*
 * Stores one player's input bindings and answers whether a game action (eKey) is held, pressed or
 * released. Each query tries the XInput binding first when the cached pad state reports a
 * connection, then the keyboard/joystick KeyCode. Only when that KeyCode is None does it fall back
 * to the shared trigger axis in cGameMgr, matched against LTri and RTri. Stick options are kept
 * twice, as bits in cBit32 fields and as mirrored bools; the setters write both, and
 * UpdateAxis_Flg rebuilds the bools from the bits. Create must come before GetPadCnt, and
 * UpdateXInput must run before the queries so they see this frame's pad state.
 */
using UnityEngine;
using XInputDotNetPure;
using UnityEngine.UI;

[System.Serializable]
public class KeyData
{
    /// <summary>
    /// Pad backend; Create below starts it at most once, and it answers pad counts and raw inputs
    /// by pad index.
    /// </summary>
    private xGamePad mXInput = new xGamePad();							//Xinput.
	/// <summary>
	/// Snapshot filled by UpdateXInput; GetKey, GetKeyDown, GetKeyUp and the stick getters all read
	/// this one value, whatever pad_index they receive.
	/// </summary>
	private xGamePadState mXInputState;									//操作状態.

	[System.Serializable]
	public enum eKey
	{
		/// <summary>
		/// None and MAX have no binding: both lookup switches below return their unbound defaults
		/// for them.
		/// </summary>
		None = 0,
		LDri,
		RDri,
		Speed,
		Breake,
		EBreake,
		Skip,
		Cam,
		Enter,
		Space,
        F1,
        F2,
        F3,
        F4,

		/// <summary>
		/// End marker, not an action.
		/// </summary>
		MAX
	}

	//キーボード.
	public KeyCode LDrift = KeyCode.Joystick1Button4;
	public KeyCode RDrift = KeyCode.Joystick1Button5;
	public KeyCode SpeedUp = KeyCode.Joystick1Button0;
	public KeyCode Breake = KeyCode.Joystick1Button1;					
	public KeyCode EBreake = KeyCode.Joystick1Button3;	
	public KeyCode StartKey = KeyCode.Joystick1Button6;

    /// <summary>
    /// These three have no initializer, so they start as KeyCode.None until Set1P or Set2P assigns
    /// them; while None, their queries go to the trigger fallback.
    /// </summary>
    public KeyCode Enter;
    public KeyCode Space;
    public KeyCode Cam;

    public KeyCode F1 = KeyCode.F1;
    public KeyCode F2 = KeyCode.F2;
    public KeyCode F3 = KeyCode.F3;
    public KeyCode F4 = KeyCode.F4;
    //トリガー
    public eKey LTri;
    public eKey RTri;

    //対戦キー切り替え
    public int ClossKeyType = 0;

    //対戦キー
    public KeyCode ClossKey_Up = KeyCode.UpArrow;
    /// <summary>
    /// UpdateClossKey rewrites all four direction keys from ClossKeyType, so a direct edit here
    /// lasts only until its next call.
    /// </summary>
    public KeyCode ClossKey_Btm = KeyCode.DownArrow;
    public KeyCode ClossKey_Left = KeyCode.LeftArrow;
    public KeyCode ClossKey_Right = KeyCode.RightArrow;

	//エックスボックスコントローラー.
	public eKeyList XI_LD = eKeyList.LTri;
	/// <summary>
	/// An XInput binding of MAX means unbound: with a pad connected, the query then falls back to
	/// the KeyCode path, as F1 to F4 do by default.
	/// </summary>
	public eKeyList XI_RD = eKeyList.RTri;
	public eKeyList XI_Speed = eKeyList.A;
	public eKeyList XI_Breake = eKeyList.B;
	public eKeyList XI_EBreake = eKeyList.Y;
	public eKeyList XI_Start = eKeyList.Start;

    public eKeyList XI_Enter = eKeyList.LShoulder;
    public eKeyList XI_Space = eKeyList.RShoulder;
    public eKeyList XI_Cam = eKeyList.X;

    //箱
    public eKeyList XI_F1 = eKeyList.MAX;
    public eKeyList XI_F2 = eKeyList.MAX;
    public eKeyList XI_F3 = eKeyList.MAX;
    public eKeyList XI_F4 = eKeyList.MAX;

    //アナログスティック設定.
    public bool IsDigitalKey = false;
    /// <summary>
    /// Bit 0x01 is the digital pad, 0x02 the left stick and 0x04 the right stick; Axis_ChkFlg also
    /// carries 0x08 and 0x10 for the camera-on-stick options. The bools below mirror the low three
    /// bits.
    /// </summary>
    public cBit32 Axis_ChkFlg = new cBit32();
    public bool DigitalX_Rev = false;
	public cBit32 Axis_XFlg = new cBit32();
	public bool DigitalY_Rev = false;
	public cBit32 Axis_YFlg = new cBit32();
	public bool DigitalXD = false;
	/// <summary>
	/// Only bit 0x01 of Axis_XDFlg is used, mirrored by DigitalXD.
	/// </summary>
	public cBit32 Axis_XDFlg = new cBit32();
	public bool IsLeftKey = false;
	public bool LeftX_Rev = false;
	public bool LeftY_Rev = false;
	public bool IsRightKey = false;
	public bool RightX_Rev = false;
	public bool RightY_Rev = false;

	/// <summary>
	/// Rebuilds every mirrored bool from the bit fields; call it after the cBit32 values change
	/// other than through the setters below, or GetAxisChk and IsCamLAxis report the old values.
	/// </summary>
	public void UpdateAxis_Flg()
	{
		IsDigitalKey = Axis_ChkFlg.ChkFlg(0x01);
		IsLeftKey = Axis_ChkFlg.ChkFlg(0x02);
		IsRightKey = Axis_ChkFlg.ChkFlg(0x04);
		DigitalX_Rev = Axis_XFlg.ChkFlg(0x01);
		LeftX_Rev = Axis_XFlg.ChkFlg(0x02);
		RightX_Rev = Axis_XFlg.ChkFlg(0x04);
		DigitalY_Rev = Axis_YFlg.ChkFlg(0x01);
		LeftY_Rev = Axis_YFlg.ChkFlg(0x02);
		RightY_Rev = Axis_YFlg.ChkFlg(0x04);
		DigitalXD = Axis_XDFlg.ChkFlg(0x01);
	}

    public void UpdateClossKey()
    {
        // Values other than 0, 1 and 2 leave the current four keys untouched.
        switch (ClossKeyType)
        {
            case 0:
                ClossKey_Up = KeyCode.UpArrow;
                ClossKey_Btm = KeyCode.DownArrow;
                ClossKey_Left = KeyCode.LeftArrow;
                ClossKey_Right = KeyCode.RightArrow;
                break;

            case 1:
                ClossKey_Up = KeyCode.Keypad8;
                ClossKey_Btm = KeyCode.Keypad5;
                ClossKey_Left = KeyCode.Keypad4;
                ClossKey_Right = KeyCode.Keypad6;
                break;

            case 2:
                ClossKey_Up = KeyCode.W;
                ClossKey_Btm = KeyCode.S;
                ClossKey_Left = KeyCode.A;
                ClossKey_Right = KeyCode.D;
                break;

            default:
                break;
        }
    }

	//生成.
    bool is_create = false;
	/// <summary>
	/// Repeated calls return at once, so mXInput.Create runs only once.
	/// </summary>
	public void Create()
	{
        if (is_create)
        {
            return;
        }
        is_create = true;

		mXInput.Create();
	}

	//XInputPad数取得.
	public int GetPadCnt()
	{
        // Before Create the backend is not queried and the count is 0.
        if (!is_create)
        {
            return 0;
        }
		return mXInput.GetPadCnt();
	}

	//アナログスティック設定初期化.
	public void InitAxisConfig()
	{
		// Defaults are all three input sources enabled, no axis reversed and XD off; each Init
		// comes before its setters, which then write the bits and the mirrored bools together.
		Axis_ChkFlg.Init();
		SetAxisChk(0, true);
		SetAxisChk(1, true);
		SetAxisChk(2, true);

		Axis_XFlg.Init();
		SetAxisX(0, false);
		SetAxisX(1, false);
		SetAxisX(2, false);

		Axis_YFlg.Init();
		SetAxisY(0, false);
		SetAxisY(1, false);
		SetAxisY(2, false);

		Axis_XDFlg.Init();
		SetAxisXD(0, false);
	}

	//アナログスティック使用状態管理Get/Set.
	public bool GetAxisChk(int axis_index)
	{
		// Indices outside 0 to 2 read as false.
		if (axis_index == 0)
		{
			return IsDigitalKey;
		}
		if (axis_index == 1)
		{
			return IsLeftKey;
		}
		if (axis_index == 2)
		{
			return IsRightKey;
		}
		return false;
	}

    /// <summary>
    /// Camera options have only a bit and no mirrored bool, so UpdateAxis_Flg leaves them alone.
    /// </summary>
    public void SetCamLAxis(bool flg)
    {
        Axis_ChkFlg.SetFlg(0x08, flg);
    }

    public void SetCamRAxis(bool flg)
    {
        Axis_ChkFlg.SetFlg(0x10, flg);
    }

    public bool GetCamLAxis()
    {
        return Axis_ChkFlg.ChkFlg(0x08);
    }

    public bool GetCamRAxis()
    {
        return Axis_ChkFlg.ChkFlg(0x10);
    }

    /// <summary>
    /// True only when the left stick is enabled through its mirrored bool and its camera bit is
    /// set.
    /// </summary>
    public bool IsCamLAxis()
    {
        return IsLeftKey && GetCamLAxis();
    }

    public bool IsCamRAxis()
    {
        return IsRightKey && GetCamRAxis();
    }

	public void SetAxisChk(int axis_index, bool flg)
	{
		// Index 0 is digital, 1 left and 2 right.
		if (axis_index == 0)
		{
			IsDigitalKey = flg;
		}
		if (axis_index == 1)
		{
			IsLeftKey = flg;
		}
		if (axis_index == 2)
		{
			IsRightKey = flg;
		}
		// The bit is 1 << index, so index 2 gives 0x04. The shift runs for any index, so index 3
		// would write 0x08, the bit GetCamLAxis reads, without touching a bool.
		Axis_ChkFlg.SetFlg((uint)(0x01 << axis_index), flg);
	}

	//アナログスティックX軸左右反転Get/Set.
	public bool GetAxisX(int axis_index)
	{
		if (axis_index == 0)
		{
			return DigitalX_Rev;
		}
		if (axis_index == 1)
		{
			return LeftX_Rev;
		}
		if (axis_index == 2)
		{
			return RightX_Rev;
		}
		return false;
	}

	public void SetAxisX(int axis_index, bool flg)
	{
		if (axis_index == 0)
		{
			DigitalX_Rev = flg;
		}
		if (axis_index == 1)
		{
			LeftX_Rev = flg;
		}
		if (axis_index == 2)
		{
			RightX_Rev = flg;
		}
		// Same layout as SetAxisChk: 0x01 digital, 0x02 left, 0x04 right.
		Axis_XFlg.SetFlg((uint)(0x01 << axis_index), flg);
	}

	//アナログスティックY軸上下反転Get/Set.
	public bool GetAxisY(int axis_index)
	{
		if (axis_index == 0)
		{
			return DigitalY_Rev;
		}
		if (axis_index == 1)
		{
			return LeftY_Rev;
		}
		if (axis_index == 2)
		{
			return RightY_Rev;
		}
		return false;
	}

	public void SetAxisY(int axis_index, bool flg)
	{
		if (axis_index == 0)
		{
			DigitalY_Rev = flg;
		}
		if (axis_index == 1)
		{
			LeftY_Rev = flg;
		}
		if (axis_index == 2)
		{
			RightY_Rev = flg;
		}
		Axis_YFlg.SetFlg((uint)(0x01 << axis_index), flg);
	}

	//アナログスティックX軸3倍Get/Set.
	public bool GetAxisXD(int axis_index)
	{
		// Only the digital pad has this option; other indices read false.
		if (axis_index == 0)
		{
			return DigitalXD;
		}
		return false;
	}

	public void SetAxisXD(int axis_index, bool flg)
	{
		if (axis_index == 0)
		{
			DigitalXD = flg;
		}
		Axis_XDFlg.SetFlg((uint)(0x01 << axis_index), flg);
	}

    //XInput
    public void UpdateXInput(int pad_index)
    {
        // Caches one pad's state; all later state reads use this snapshot until the next call.
        mXInputState = mXInput.GetState(pad_index);
    }

    public eKeyList GetXInput(int pad_index)
    {
        // Goes straight to the backend and does not use the cached state.
        return mXInput.GetInput(pad_index);
    }

    //十時キーVector2取得.
    public Vector2 GetDPad(int pad_index)
    {
        // The pad comes from the last UpdateXInput snapshot, not from pad_index.
        return mXInputState.GetPad();
    }

	//左アナログスティックVector2取得.
	public Vector2 GetLStick(int pad_index)
	{
		return mXInputState.GetLStick();
	}

	//右アナログスティックVector2取得.
	public Vector2 GetRStick(int pad_index)
	{
		return mXInputState.GetRStick();
	}

	//入力チェック.
	KeyCode ret_key;
	/// <summary>
	/// Scratch results shared by GetKey, GetKeyDown and GetKeyUp; they hold only the latest lookup.
	/// </summary>
	eKeyList ret_xinput_key;
	public bool GetKey(int pad_index, eKey key)
	{

		// A connected pad with an XInput binding decides alone: its answer is returned even when
		// false, so the keyboard binding for that action is not checked.
		if (mXInputState.IsConnected)
		{
            ret_xinput_key = GetXInputKeyCode(key);
            if (ret_xinput_key != eKeyList.MAX)
            {
                return mXInputState.GetKey(ret_xinput_key);
            }
		}
		//キーボード入力.

		ret_key = GetKeyCode(key);
		// A bound KeyCode also decides alone; only an action whose KeyCode is None reaches the
		// trigger check.
		if (ret_key != KeyCode.None)
		{
			return Input.GetKey(ret_key);
		}else
		//アナログスティック入力.
		{
			//スティック使用設定チェック.
			//左
			if (cGameMgr.Instance.mControll.mPadAxis[pad_index].Trigger <= -1f)
			{
				// Example: with Trigger at -1 and LTri set to Speed, GetKey(pad, Speed) returns
				// true; a Trigger of -0.9 does not reach the threshold.
				if (LTri == key)
				{
					return true;
				}
			}
			if (cGameMgr.Instance.mControll.mPadAxis[pad_index].Trigger >= 1f)
			{
				if (RTri == key)
				{
					return true;
				}
			}
		}
		return false;
	}

    //入力チェック.
    public bool GetKeyUp(int pad_index, eKey key)
    {
        // Uses the same order of sources as GetKey, with release checks.
        if (mXInputState.IsConnected)
        {
            ret_xinput_key = GetXInputKeyCode(key);
            if (ret_xinput_key != eKeyList.MAX)
            {
                return mXInputState.GetKeyUp(ret_xinput_key);
            }
        }
        //キーボード入力.
        ret_key = GetKeyCode(key);
        if (ret_key != KeyCode.None)
        {
            return Input.GetKeyUp(ret_key);
        }
        else
        //アナログスティック入力.
        {
            //スティック使用設定チェック.
            //左
            if (LTri == key)
            {
                // Release edge: OldTri at or past -1 and Trigger short of it. OldTri -1 with
                // Trigger -0.3 gives true; both at -1 gives false.
                if (cGameMgr.Instance.mControll.mPadAxis[pad_index].OldTri <= -1f)
                {
                    if (cGameMgr.Instance.mControll.mPadAxis[pad_index].Trigger > -1f)
                    {
                        return true;
                    }
                }
            }
            //右
            if (RTri == key)
            {
                // Mirror for the right side: OldTri 1 with Trigger 0.4 gives true.
                if (cGameMgr.Instance.mControll.mPadAxis[pad_index].OldTri >= 1f)
                {
                    if (cGameMgr.Instance.mControll.mPadAxis[pad_index].Trigger < 1f)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    //入力チェック.
    public bool GetKeyDown(int pad_index, eKey key)
    {
        if (mXInputState.IsConnected)
        {
            ret_xinput_key = GetXInputKeyCode(key);
            if (ret_xinput_key != eKeyList.MAX)
            {
                return mXInputState.GetKeyDown(ret_xinput_key);
            }
        }
        //キーボード入力.
        ret_key = GetKeyCode(key);
        if (ret_key != KeyCode.None)
        {
            return Input.GetKeyDown(ret_key);
        }
        else
        //アナログスティック入力.
        {
            //スティック使用設定チェック.
            //左
            if (LTri == key)
            {
                // Press edge, the reverse of GetKeyUp: OldTri -0.5 with Trigger -1 gives true;
                // both at -1 gives false.
                if (cGameMgr.Instance.mControll.mPadAxis[pad_index].OldTri > -1f)
                {
                    if (cGameMgr.Instance.mControll.mPadAxis[pad_index].Trigger <= -1f)
                    {
                        return true;
                    }
                }
            }
            //右
            if (RTri == key)
            {
                if (cGameMgr.Instance.mControll.mPadAxis[pad_index].OldTri < 1f)
                {
                    if (cGameMgr.Instance.mControll.mPadAxis[pad_index].Trigger >= 1f)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    //トライガー初期化.
    public void InitTri(eKey key)
    {
        // Both triggers are checked, so an action set on both is cleared from both.
        SetNone_Tri(key);
    }

    //指定箇所を初期化.
    public void TriChk()
    {
        // Clears the KeyCode of each action assigned to a trigger. GetKey reaches the trigger
        // fallback only when the KeyCode is None, so without this a trigger assignment never takes
        // effect.
        SetNone_KeyCode(LTri);
        SetNone_KeyCode(RTri);
    }

    //変数をnoneで初期化.
    void SetNone_KeyCode(eKey key)
    {
        // None and MAX match no case and change nothing.
        switch (key)
        {
            case eKey.LDri: LDrift = KeyCode.None; break;
            case eKey.RDri: RDrift = KeyCode.None; break;
            case eKey.Speed: SpeedUp = KeyCode.None; break;
            case eKey.Breake: Breake = KeyCode.None; break;
            case eKey.EBreake: EBreake = KeyCode.None; break;
            case eKey.Skip: StartKey = KeyCode.None; break;
            case eKey.Cam: Cam = KeyCode.None; break;
            case eKey.Enter: Enter = KeyCode.None; break;
            case eKey.Space: Space = KeyCode.None; break;

            case eKey.F1: F1 = KeyCode.None; break;
            case eKey.F2: F2 = KeyCode.None; break;
            case eKey.F3: F3 = KeyCode.None; break;
            case eKey.F4: F4 = KeyCode.None; break;
        }
    }

    //指定箇所を初期化.
    void SetNone_Tri(eKey key)
    {
        if (LTri == key)
        {
            LTri = eKey.None;
        }
        if (RTri == key)
        {
            RTri = eKey.None;
        }
    }

    /// <summary>
    /// Skip maps to StartKey; unlisted values give KeyCode.None, which the queries treat as
    /// unbound.
    /// </summary>
    KeyCode GetKeyCode(eKey key)
    {
        switch (key)
        {
            case eKey.LDri: return LDrift;
            case eKey.RDri: return RDrift;
            case eKey.Speed: return SpeedUp;
            case eKey.Breake: return Breake;
            case eKey.EBreake: return EBreake;
            case eKey.Skip: return StartKey;
            case eKey.Cam: return Cam;
            case eKey.Enter: return Enter;
            case eKey.Space: return Space;

            case eKey.F1: return F1;
             case eKey.F2: return F2;
            case eKey.F3: return F3;
            case eKey.F4: return F4;
        }
        return KeyCode.None;
    }

    /// <summary>
    /// XInput counterpart of GetKeyCode; MAX means no pad binding.
    /// </summary>
    eKeyList GetXInputKeyCode(eKey key)
    {
        switch (key)
        {
            case eKey.LDri: return XI_LD;
            case eKey.RDri: return XI_RD;
            case eKey.Speed: return XI_Speed;
            case eKey.Breake: return XI_Breake;
            case eKey.EBreake: return XI_EBreake;
            case eKey.Skip: return XI_Start;
            case eKey.Cam: return XI_Cam;
            case eKey.Enter: return XI_Enter;
            case eKey.Space: return XI_Space;

            case eKey.F1: return XI_F1;
            case eKey.F2: return XI_F2;
            case eKey.F3: return XI_F3;
            case eKey.F4: return XI_F4;
        }
        return eKeyList.MAX;
    }


    //Command.
    public void Set1P()
    {
        // Player-one preset: joystick 1 buttons, Return and Space, F1 to F4, and arrow keys.
        // Unlike the field initializers, it puts the drifts on the shoulders and Enter and Space
        // on the triggers. LTri, RTri and the axis flags are left as they are.
        LDrift = KeyCode.Joystick1Button4;
        RDrift = KeyCode.Joystick1Button5;
        SpeedUp = KeyCode.Joystick1Button0;
        Breake = KeyCode.Joystick1Button1;
        EBreake = KeyCode.Joystick1Button3;
        StartKey = KeyCode.Joystick1Button6;
        Cam = KeyCode.Joystick1Button2;

        Enter = KeyCode.Return;
        Space = KeyCode.Space;

        F1 = KeyCode.F1;
        F2 = KeyCode.F2;
        F3 = KeyCode.F3;
        F4 = KeyCode.F4;

          
        XI_LD = eKeyList.LShoulder;
        XI_RD = eKeyList.RShoulder;
        XI_Speed = eKeyList.A;
        XI_Breake = eKeyList.B;
        XI_EBreake = eKeyList.Y;
        XI_Start = eKeyList.Start;

        XI_Enter = eKeyList.LTri;
        XI_Space = eKeyList.RTri;
        XI_Cam = eKeyList.X;

        XI_F1 = eKeyList.MAX;
        XI_F2 = eKeyList.MAX;
        XI_F3 = eKeyList.MAX;
        XI_F4 = eKeyList.MAX;

        // Setting the type and then applying it keeps the direction keys in step at once.
        ClossKeyType = 0;
        UpdateClossKey();
    }

    public void Set2P()
    {
        // Player-two preset: joystick 2 buttons, keypad Enter and Plus, F5 to F8 standing for F1
        // to F4, and cross type 1 (keypad 8/5/4/6); its XInput bindings equal player one's.
        LDrift = KeyCode.Joystick2Button4;
        RDrift = KeyCode.Joystick2Button5;
        SpeedUp = KeyCode.Joystick2Button0;
        Breake = KeyCode.Joystick2Button1;
        EBreake = KeyCode.Joystick2Button3;
        StartKey = KeyCode.Joystick2Button6;
        Cam = KeyCode.Joystick2Button2;

        Enter = KeyCode.KeypadEnter;
        Space = KeyCode.KeypadPlus;

        F1 = KeyCode.F5;
        F2 = KeyCode.F6;
        F3 = KeyCode.F7;
        F4 = KeyCode.F8;

        XI_LD = eKeyList.LShoulder;
        XI_RD = eKeyList.RShoulder;
        XI_Speed = eKeyList.A;
        XI_Breake = eKeyList.B;
        XI_EBreake = eKeyList.Y;
        XI_Start = eKeyList.Start;
        XI_Enter = eKeyList.LTri;
        XI_Space = eKeyList.RTri;
        XI_Cam = eKeyList.X;

        XI_F1 = eKeyList.MAX;
        XI_F2 = eKeyList.MAX;
        XI_F3 = eKeyList.MAX;
        XI_F4 = eKeyList.MAX;

        ClossKeyType = 1;
        UpdateClossKey();
    }
}
