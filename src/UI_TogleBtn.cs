using UnityEngine;

//ON/OFF切り替えボタン
public class UI_TogleBtn : UI_OverBtn
{
	/// <summary>
	/// The label text comes from OnStr or OffStr, picked by ToggleFlg in ChangeLanguage.
	/// </summary>
	public bool ToggleFlg = false;
	public string OnStr = "";
	public string OffStr = "";
	public Transform Knob;
	public float KnobW = 20.0f;
	public UI2DSprite OnSprite;

	cInter Per = new cInter();

	public void Set(bool on, float t, bool se)
	{
		ToggleFlg = on;
		// Per runs toward 1 for on and 0 for off over t seconds, and it drives both the knob and
		// OnSprite.
		Per.Set(cInter.eInter.eSub, on ? 1.0f : 0.0f, t);
		UpdateKnob();
		if(se)
		{
			if(on)
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.PlayUITglOn();
			}
			else
			{
				SingletonMonoBehaviour<cGameMgr>.Instance.PlayUITglOff();
			}
		}
		ChangeLanguage();
	}

	public void ChangeLanguage()
	{
		if(BtnLabel != null)
		{
			BtnLabel.text = ToggleFlg ? OnStr : OffStr;
		}
	}

	void UpdateKnob()
	{
		if(Knob != null)
		{
			// Maps Per 0..1 to -KnobW..+KnobW. With KnobW 20, off sits at -20 and on at +20.
			SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPosX(Knob, (Per.Get() * 2.0f - 1.0f) * KnobW);
		}
		if(OnSprite != null)
		{
			OnSprite.alpha = Per.Get();
		}
	}

	protected override void Update()
	{
		base.Update();
		if(!Per.IsStop())
		{
			// Uses unscaled time so the knob still slides while Time.timeScale is 0.
			Per.UpDate(Time.unscaledDeltaTime);
			UpdateKnob();
		}
	}
}
