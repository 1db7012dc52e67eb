using System.Collections;
using UnityEngine;

//博物館の操作ウィンドウ
public class MusiumWnd : MonoBehaviour
{
	public UI_OverBtn BackBtn;
	public UI_OverBtn TarbineBtn;
	public AudioClip TarbineStartSE;
	public float TarbineTime = 3.0f;

	//タービン始動中(戻れない)
	public bool tarbine_start = false;

	MenuSceneMgr mMenuSceneMgr;

	public void Create(MenuSceneMgr mgr)
	{
		mMenuSceneMgr = mgr;
		BackBtn.HoverChkPressEvent = OnBack;
		TarbineBtn.HoverChkPressEvent = OnTarbine;
		gameObject.SetActive(false);
	}

	public void ChangeLanguage()
	{
		BackBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 97);
		TarbineBtn.BtnLabel.text = SingletonMonoBehaviour<cGameMgr>.Instance.SearchSysMsgString(2, 98);
	}

	public void Show()
	{
		tarbine_start = false;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		// Stopping the coroutine skips its own reset, so the lock flag is cleared here as well.
		StopAllCoroutines();
		tarbine_start = false;
		gameObject.SetActive(false);
	}

	void OnBack()
	{
		// Back is ignored while the turbine runs or when the menu is not in museum mode.
		if(tarbine_start || !mMenuSceneMgr.MusiumMode) { return; }
		SingletonMonoBehaviour<cGameMgr>.Instance.PlayCanselSE();
		SingletonMonoBehaviour<cGameMgr>.Instance.EndMusiumMode();
	}

	void OnTarbine()
	{
		// tarbine_start locks both buttons until the wait ends or the window is hidden.
		if(tarbine_start) { return; }
		StartCoroutine(_Tarbine());
	}

	IEnumerator _Tarbine()
	{
		tarbine_start = true;
		float t = TarbineTime;
		if(TarbineStartSE != null)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.PlaySysSE(TarbineStartSE);
			// The lock lasts TarbineTime or the sound's length, whichever is longer. For example,
			// 3 s with a 4.5 s clip waits 4.5 s.
			t = Mathf.Max(t, TarbineStartSE.length);
		}
		yield return new WaitForSeconds(t);
		tarbine_start = false;
	}
}
