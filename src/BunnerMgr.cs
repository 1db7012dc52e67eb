using System.Collections.Generic;
using UnityEngine;

//オプションのバナー(順に切り替え)
public class BunnerMgr : MonoBehaviour
{
	public List<UI2DSprite> BunnerList = new List<UI2DSprite>();
	public UILabel BunnerLabel;
	public float ChangeTime = 5.0f;

	int Cur = 0;
	float Tm = 0.0f;
	cInter Alpha = new cInter();

	public void Init()
	{
		Cur = 0;
		Tm = 0.0f;
		Alpha.Set(1.0f);
		ShowCur();
	}

	public void BunnerUpdate(float t)
	{
		// With one banner or none there is nothing to rotate, and the alpha fade is not advanced
		// either.
		if(BunnerList.Count <= 1) { return; }
		if(!Alpha.IsStop())
		{
			Alpha.UpDate(t);
			BunnerList[Cur].alpha = Alpha.Get();
		}
		Tm += t;
		if(Tm < ChangeTime) { return; }
		Tm = 0.0f;
		Cur = (Cur + 1) % BunnerList.Count;
		// The new banner fades in from 0 to 1 over 0.5 s.
		Alpha.Set(cInter.eInter.eSub, 0.0f, 1.0f, 0.5f);
		ShowCur();
	}

	public void ChangeLanguage()
	{
		if(BunnerLabel != null)
		{
			// Message ids follow the banner index: banner 2 shows message 112 of group 2.
			BunnerLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 110 + Cur);
		}
	}

	void ShowCur()
	{
		for(int i = 0; i < BunnerList.Count; i++)
		{
			BunnerList[i].gameObject.SetActive(i == Cur);
		}
		if(Cur < BunnerList.Count) { BunnerList[Cur].alpha = Alpha.Get(); }
		ChangeLanguage();
	}
}
