using System;
using System.Collections;
using UnityEngine;

//オープニング(注意画面→タイトル→メニュー)
public class Opening : MonoBehaviour
{
	//OP用のフェード
	[Serializable]
	public class OPFade
	{
		public UI2DSprite FadeSprite;
		cInter Alpha = new cInter();

		public void NormFadeOut(float t)
		{
			// Fades toward fully transparent over t.
			Alpha.Set(cInter.eInter.eFlat, 0.0f, t);
			UpdateAlpha();
		}

		public void NormFadeIn(float t, Color col)
		{
			// Only the colour is replaced and the current alpha is kept, so the fade in starts
			// from where the sprite is now.
			FadeSprite.color = new Color(col.r, col.g, col.b, FadeSprite.alpha);
			Alpha.Set(cInter.eInter.eFlat, 1.0f, t);
			UpdateAlpha();
		}

		public bool IsFade()
		{
			return !Alpha.IsStop();
		}

		public void UpDate(float t)
		{
			if(Alpha.IsStop()) { return; }
			Alpha.UpDate(t);
			UpdateAlpha();
		}

		void UpdateAlpha()
		{
			FadeSprite.alpha = Alpha.Get();
			// The sprite is active only while its alpha is above 0.
			FadeSprite.gameObject.SetActive(Alpha.Get() > 0.0f);
		}
	}

	public OPFade mOPFade = new OPFade();
	public Caution mCaution;
	public AudioClip CautionVo;
	public GameObject TitleTree;
	public UILabel PressKeyLabel;

	bool IsCaution = false;
	bool IsTitle = false;
	/// <summary>
	/// Starts as pressed, so a key still held when the opening begins does not count as a new
	/// press.
	/// </summary>
	bool OldKey = true;

	public void Create()
	{
		mCaution.mOpening = this;
		TitleTree.SetActive(false);
		StartCoroutine(_Create());
	}

	IEnumerator _Create()
	{
		IsCaution = true;
		// Presses skip the caution screen only while IsCaution is set.
		yield return StartCoroutine(mCaution.Show(CautionVo));
		IsCaution = false;
		mCaution.gameObject.SetActive(false);

		//タイトル
		PressKeyLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 96);
		TitleTree.SetActive(true);
		mOPFade.NormFadeOut(1.0f);
		if(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCallVo != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.PlaySysSE(SingletonMonoBehaviour<cGameMgr>.Instance.SoundMgr.TitleCallVo);
		}
		// IsTitle is set only after the title is up, so an earlier press cannot leave the title.
		IsTitle = true;

		//アトラクト走行: 列車0をステージのCPU設定で走らせ、ゴール(9090)が済んだら列車を作り直して繰り返す
		cGameMgr mgr = SingletonMonoBehaviour<cGameMgr>.Instance;
		while(true)
		{
			mgr.mControll.mCPURoot.mCPUTrain = mgr.mTrainOrg[0];
			mgr.mTrainOrg[0].mBtlTrain.SetCPUMode(mgr.mStageTblMgr.CpuDataList[0]);
			mgr.BtlStart();
			// Waits until a winner exists and the first comic has ended. It then rebuilds the
			// trains and waits for WaitOP to clear before the next run.
			while(mgr.WinTrain < 0 || !mgr.mComicMgr.ComicList[0].IsEnd) { yield return null; }
			mgr.ReCreateOPTrain();
			while(mgr.WaitOP) { yield return null; }
		}
	}

	public void Remove()
	{
		StopAllCoroutines();
		// The caution screen runs its coroutines on its own object, so they must be stopped
		// separately.
		mCaution.StopAllCoroutines();
		IsCaution = false;
		IsTitle = false;
	}

	void Update()
	{
		// Unscaled time keeps the fade running even if the time scale changes.
		mOPFade.UpDate(Time.unscaledDeltaTime);

		//押した瞬間だけ受ける
		bool key = Input.anyKey;
		// A press counts only on the frame a key goes from up to down; holding a key does nothing
		// more.
		bool down = key && !OldKey;
		OldKey = key;
		if(!down) { return; }

		if(IsCaution)
		{
			mCaution.OnSkip();
		}
		else if(IsTitle && !SingletonMonoBehaviour<cGameMgr>.Instance.WaitOP)
		{
			// Leaving the title is refused while WaitOP is set. IsTitle is cleared first, so only
			// one press moves to the menu.
			IsTitle = false;
			SingletonMonoBehaviour<cGameMgr>.Instance.PlayEnterSE();
			SingletonMonoBehaviour<cGameMgr>.Instance.toMenu();
		}
	}
}
