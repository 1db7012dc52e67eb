using UnityEngine;

//駅名のカットイン
public class StationName : MonoBehaviour
{
	public Transform ImageTree;
	public UILabel NameLabel;
	public UILabel HuriganaLabel;
	public float Pos1PY = 200.0f;
	public float Pos2PY = -70.0f;
	public float ShowTime = 3.0f;
	public float SlideX = 600.0f;

	//最後にカットインした駅(順位判定に使う)
	public int CutInIndex = -1;

	cInter PosX = new cInter();
	float Wait = 0.0f;

	void Awake()
	{
		// Starts slid out to SlideX and hidden.
		PosX.Set(SlideX);
		ImageTree.gameObject.SetActive(false);
	}

	public void SetImagePosY(int screen_index)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPosY(ImageTree, screen_index == 0 ? Pos1PY : Pos2PY);
	}

	public void CutIn(StationData station)
	{
		CutInIndex = station.Index;
		NameLabel.text = station.StationName;
		HuriganaLabel.text = station.GetHurigana();
		ImageTree.gameObject.SetActive(true);
		// Slides in from SlideX to 0, holds for ShowTime, then slides out to -SlideX.
		PosX.Set(cInter.eInter.eSub, SlideX, 0.0f, 0.3f);
		Wait = ShowTime;
		UpdatePos();
	}

	void UpdatePos()
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPosX(ImageTree, PosX.Get());
	}

	void Update()
	{
		// Uses the game manager's step time, not Time.deltaTime.
		float t = SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate;
		if(!PosX.IsStop())
		{
			PosX.UpDate(t);
			UpdatePos();
			// Hidden only at the end of the slide out, which stops below 0. The slide in stops at
			// 0 and stays visible; this needs SlideX above 0.
			if(PosX.IsStop() && PosX.Get() < 0.0f) { ImageTree.gameObject.SetActive(false); }
			return;
		}
		// The hold timer counts only after the slide in has stopped.
		if(Wait > 0.0f)
		{
			Wait -= t;
			if(Wait <= 0.0f) { PosX.Set(cInter.eInter.eAdd, -SlideX, 0.3f); }
		}
	}
}
