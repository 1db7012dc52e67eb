using System;
using System.Collections.Generic;
using UnityEngine;

//タブボタン列と選択中の下線
public class UI_TabBtn : MonoBehaviour
{
	[Serializable]
	public class cOverLine
	{
		public Transform Line;
		public float StartX = 0.0f;
		public float TabW = 120.0f;
		cInter Pos = new cInter();

		public void ToPos(float pos, float t)
		{
			Pos.Set(cInter.eInter.eSub, pos, t);
		}

		public void UpDate(float dt)
		{
			if(Pos.IsStop() || Line == null) { return; }
			Pos.UpDate(dt);
			// For example, StartX 0, position 2 and TabW 120 put the line at x 240.
			SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPosX(Line, StartX + Pos.Get() * TabW);
		}
	}

	public List<UI_OverBtn> TabBtnList = new List<UI_OverBtn>();
	public cOverLine OverLine = new cOverLine();

	public void ChangeLanguage(Define.eSysMsgType type, int first)
	{
		for(int i = 0; i < TabBtnList.Count; i++)
		{
			// Tab i shows message first + i, so the messages must be consecutive. Every button
			// needs a label.
			TabBtnList[i].BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString((int)type, first + i);
		}
	}

	void Update()
	{
		// Unscaled time keeps the line moving while timeScale is 0.
		OverLine.UpDate(Time.unscaledDeltaTime);
	}
}
