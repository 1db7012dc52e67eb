using System;
using UnityEngine;

//はい/いいえ ウィンドウ(ポーズ、終了確認、エラー表示)
public class YNWnd : UIInputTree
{
	public UILabel MsgLabel;
	public UI_OverBtn YesBtn;
	public UI_OverBtn NoBtn;
	public UI_OverBtn OtherBtn;

	//0:はい/いいえ 1:はいのみ
	public int WndFormat = 0;

	Action YesCB;
	Action NoCB;
	Action OtherCB;
	int Cur = 0;
	//開いた時のキーを離すまで受けない
	bool IsArm = false;
	bool OldEnter = false;
	bool OldEscape = false;
	int OldX = 0;

	void Awake()
	{
		YesBtn.HoverChkPressEvent = OnYes;
		NoBtn.HoverChkPressEvent = OnNo;
		if(OtherBtn != null) { OtherBtn.HoverChkPressEvent = OnOther; }
	}

	public void Show(string msg, Action yes, Action no, Action other = null)
	{
		MsgLabel.text = msg;
		YesCB = yes;
		NoCB = no;
		OtherCB = other;
		// Format 1 hides No, which leaves one button, or two with Other.
		NoBtn.gameObject.SetActive(WndFormat != 1);
		if(OtherBtn != null) { OtherBtn.gameObject.SetActive(other != null); }
		gameObject.SetActive(true);
		Cur = 0;
		UpdateCur();
		// Keys held while the window opens are ignored until everything is released.
		IsArm = false;
		StartMode();
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayUIOpen();
	}

	public void Hide()
	{
		DeActiveMode();
		gameObject.SetActive(false);
	}

	public override void Remove()
	{
		base.Remove();
		YesCB = null;
		NoCB = null;
		OtherCB = null;
	}

	public void SetWndFormat(int mode)
	{
		WndFormat = mode;
	}

	public void ChangeBtnText(string yes, string no, string other)
	{
		YesBtn.BtnLabel.text = yes;
		NoBtn.BtnLabel.text = no;
		if(OtherBtn != null) { OtherBtn.BtnLabel.text = other; }
	}

	int BtnCnt()
	{
		// BtnCnt sets the range that Cur wraps over in OnLeft and OnRight.
		if(OtherBtn != null && OtherBtn.gameObject.activeSelf) { return 3; }
		return NoBtn.gameObject.activeSelf ? 2 : 1;
	}

	void UpdateCur()
	{
		YesBtn.ScaleEnd();
		NoBtn.ScaleEnd();
		if(OtherBtn != null) { OtherBtn.ScaleEnd(); }
		if(Cur == 0) { YesBtn.ScaleStart(); }
		else if(Cur == 1) { NoBtn.ScaleStart(); }
		else if(OtherBtn != null) { OtherBtn.ScaleStart(); }
	}

	void OnYes() { Select(YesCB); }
	void OnNo() { Select(NoCB); }
	void OnOther() { Select(OtherCB); }

	void Select(Action cb)
	{
		// The window leaves input mode before the callback runs. A second press in the same frame
		// does nothing, and the callback may call Show again.
		if(!IsActiveMode()) { return; }
		DeActiveMode();
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
		if(cb != null) { cb(); }
	}

	public override bool OnLeft(int pad_index = 0)
	{
		if(!IsActiveMode()) { return false; }
		// Adds BtnCnt()-1 instead of subtracting 1 so the result never goes negative. With 2
		// buttons, 0 goes to 1 and 1 goes to 0.
		Cur = (Cur + BtnCnt() - 1) % BtnCnt();
		UpdateCur();
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		return true;
	}

	public override bool OnRight(int pad_index = 0)
	{
		if(!IsActiveMode()) { return false; }
		Cur = (Cur + 1) % BtnCnt();
		UpdateCur();
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
		return true;
	}

	public override bool OnEnter(int pad_index = 0)
	{
		if(!IsActiveMode()) { return false; }
		if(Cur == 0) { OnYes(); }
		else if(Cur == 1) { OnNo(); }
		else { OnOther(); }
		return true;
	}

	public override bool OnReturn(int pad_index = 0)
	{
		if(!IsActiveMode()) { return false; }
		// Cancel means No, or Yes when only Yes is shown.
		if(NoBtn.gameObject.activeSelf) { OnNo(); } else { OnYes(); }
		return true;
	}

	//キーは離した時に受ける(押したままのキーで閉じた直後に開き直さない)
	void Update()
	{
		Controll ctrl = SingletonMonoBehaviour<cGameMgr>.Instance.mControll;
		if(ctrl == null || !IsActiveMode()) { return; }

		bool enter = ctrl.KeyBord_Enter > 0 || SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(0, KeyData.eKey.Speed);
		bool escape = ctrl.KeyBord_Escape > 0 || SingletonMonoBehaviour<cGameMgr>.Instance.GetKey(0, KeyData.eKey.Breake);
		int x = 0;
		if(ctrl.KeyBordX < 0 || ctrl.mPadAxis[0].Digital.x < 0.0f) { x = -1; }
		else if(ctrl.KeyBordX > 0 || ctrl.mPadAxis[0].Digital.x > 0.0f) { x = 1; }

		// Only one action fires per frame. Left and right act on press, Enter and Escape act on
		// release.
		if(!IsArm)
		{
			// Arms only on a frame with no enter, escape or direction held.
			if(!enter && !escape && x == 0) { IsArm = true; }
		}
		else if(OldX == 0 && x < 0)
		{
			OnLeft();
		}
		else if(OldX == 0 && x > 0)
		{
			OnRight();
		}
		else if(OldEnter && !enter)
		{
			OnEnter();
		}
		else if(OldEscape && !escape)
		{
			OnReturn();
		}
		// Held state is recorded only while armed, so a key held from before arming cannot produce
		// a release edge.
		OldEnter = enter && IsArm;
		OldEscape = escape && IsArm;
		OldX = x;
	}
}
