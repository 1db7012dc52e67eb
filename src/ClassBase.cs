using UnityEngine;

/// <summary>
/// Base of the scene managers: screen fade-in and BGM loading through cGameMgr.
/// </summary>
public class ClassBase : MonoBehaviour
{
	//フェードイン (is_white で白から)
	public void FadeIn(float t, bool is_white)
	{
		cGameMgr mgr = SingletonMonoBehaviour<cGameMgr>.Instance;
		if (is_white)
		{
			mgr.mFade.SetWhiteSprite();
		}
		else
		{
			mgr.mFade.SetBKSprite();
		}
		mgr.FadeIn(t);
	}

	//BGM読込開始 (終わると LoadEndBGM)
	public void LoadStartBGM(string bgm_name)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp += LoadEndBGM;
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadStartBGM(bgm_name);
	}

	//BGM読込完了
	public virtual void LoadEndBGM(string bgm_name, BGM bgm)
	{
		SingletonMonoBehaviour<cGameMgr>.Instance.LoadBGMComp -= LoadEndBGM;
	}
}
