using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//メニューのモード選択(ストーリー、バトル、フリー走行、博物館、オプション、終了)
public class MenuModeSelect : UIInputTree
{
	public enum _MenuMode
	{
		eStory = 0,
		eBtl = 1,
		eFreeRun = 2,
		eMusium = 3,
		eOption = 4,
		eEnd = 5,
		eMax
	}

	public MenuSceneMgr mMenuMgr;
	public GameObject Rot;
	//モード毎の表示(輪に並べる)
	public List<Transform> ModeIconList = new List<Transform>();
	public float Radius = 10.0f;
	public UILabel ModeLabel;

	public int ModeSelCur = 0;

	cInter ModeRotY = new cInter();
	float angle;
	float to;

	void Awake()
	{
		ModeRotY.Set(0.0f);
	}

	public IEnumerator CreateIcon()
	{
		DeActiveMode();
		// The step comes from eMax, not from the icon count: 360/6 = 60 degrees per mode.
		angle = 360.0f / (int)_MenuMode.eMax;
		float tm = Time.realtimeSinceStartup;
		for(int i = 0; i < ModeIconList.Count; i++)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.InitTransform(Rot.transform, ModeIconList[i]);
			ModeIconList[i].localRotation = Quaternion.Euler(0.0f, angle * i, 0.0f);
			// Each icon sits on a circle of Radius, facing out from the centre.
			ModeIconList[i].localPosition = ModeIconList[i].localRotation * new Vector3(0.0f, 0.0f, -Radius);
			// Yields after about 16 ms of work so building doesn't stall a frame.
			if(Time.realtimeSinceStartup - tm >= 0.016f)
			{
				yield return null;
				tm = Time.realtimeSinceStartup;
			}
		}
		ModeSelCur = 0;
		to = 0.0f;
		ModeRotY.Set(0.0f);
		UpdateRot();
		ChangeLabel();
	}

	public override void Remove()
	{
		base.Remove();
	}

	//子画面から戻った
	public void PrevMode()
	{
		DelChild();
		StartMode();
		SingletonMonoBehaviour<cGameMgr>.Instance.mMsgWnd.Hide();
		ChangeLabel();
	}

	void ChangeLabel()
	{
		if(ModeLabel == null) { return; }
		ModeLabel.gameObject.SetActive(ChildTree == null);
		// Message id is 700 plus the cursor, one per mode.
		ModeLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 700 + ModeSelCur);
	}

	void AddCur(int add)
	{
		int cnt = (int)_MenuMode.eMax;
		// Adding cnt keeps the result non-negative. From 0, add -1 gives (0-1+6)%6 = 5.
		ModeSelCur = (ModeSelCur + add + cnt) % cnt;
		// The ring turns against the cursor, so the chosen icon comes round to the front.
		to -= angle * add;
		float from = ModeRotY.Get();
		//目標を-360～360に収める
		if(to <= -360.0f) { to += 360.0f; from += 360.0f; }
		else if(to >= 360.0f) { to -= 360.0f; from -= 360.0f; }
		ModeRotY.Set(cInter.eInter.eSub, from, to, 0.5f);
		UpdateRot();
		ChangeLabel();
		SingletonMonoBehaviour<cGameMgr>.Instance.PlaySelectSE();
	}

	void UpdateRot()
	{
		Rot.transform.localRotation = Quaternion.Euler(0.0f, ModeRotY.Get(), 0.0f);
	}

	//終了確認中は受けない
	bool IsInput()
	{
		if(!IsActiveMode()) { return false; }
		return !mMenuMgr.IsEndWnd.gameObject.activeSelf;
	}

	public override bool OnLeft(int pad_index = 0)
	{
		// An open child window takes the input first.
		if(ChildTree != null) { return ChildTree.OnLeft(pad_index); }
		if(!IsInput()) { return false; }
		AddCur(-1);
		return true;
	}

	public override bool OnRight(int pad_index = 0)
	{
		if(ChildTree != null) { return ChildTree.OnRight(pad_index); }
		if(!IsInput()) { return false; }
		AddCur(+1);
		return true;
	}

	//上下も左右と同じく輪を回す
	public override bool OnUp(int pad_index = 0)
	{
		if(ChildTree != null) { return ChildTree.OnUp(pad_index); }
		if(!IsInput()) { return false; }
		AddCur(-1);
		return true;
	}

	public override bool OnDown(int pad_index = 0)
	{
		if(ChildTree != null) { return ChildTree.OnDown(pad_index); }
		if(!IsInput()) { return false; }
		AddCur(+1);
		return true;
	}

	public override bool OnEnter(int pad_index = 0)
	{
		if(ChildTree != null) { return ChildTree.OnEnter(pad_index); }
		if(!IsInput()) { return false; }
		// The mode ends before the switch, so no further input reaches this menu.
		EndMode();
		if(ModeLabel != null) { ModeLabel.gameObject.SetActive(false); }
		mMenuMgr.SelectMode(ModeSelCur);
		return true;
	}

	public override bool OnReturn(int pad_index = 0)
	{
		if(ChildTree != null) { return ChildTree.OnReturn(pad_index); }
		if(!IsInput()) { return false; }
		//終了確認
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayCanselSE();
		mMenuMgr.IsEndWnd.Show(SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 95), OnEndYes, OnEndNo, OnEndTitle);
		return true;
	}

	void OnEndYes()
	{
		mMenuMgr.IsEndWnd.Hide();
		EndMode();
		mMenuMgr.SelectMode((int)_MenuMode.eEnd);
	}

	void OnEndNo()
	{
		mMenuMgr.IsEndWnd.Hide();
		SingletonMonoBehaviour<cGameMgr>.Instance.SetUIBlockTime(0.2f);
	}

	void OnEndTitle()
	{
		mMenuMgr.IsEndWnd.Hide();
		EndMode();
		SingletonMonoBehaviour<cGameMgr>.Instance.MenuToOP();
	}

	void Update()
	{
		if(!ModeRotY.IsStop())
		{
			ModeRotY.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
			UpdateRot();
		}
	}
}
