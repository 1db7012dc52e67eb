using UnityEngine;

//ロードの進み具合
public class LoadingBar : MonoBehaviour
{
	public UI2DSprite Bar;
	public UILabel Label;
	public GameObject SubTree;
	public UI2DSprite SubBar;
	public UILabel SubLabel;

	cInter Per = new cInter();
	cInter SubPer = new cInter();

	public void Set(float per, float t)
	{
		gameObject.SetActive(true);
		Per.Set(cInter.eInter.eSub, Mathf.Clamp01(per), t);
		// The bar is set at once, so a new value shows this frame.
		Bar.fillAmount = Per.Get();
	}

	public void SetLabel(string str)
	{
		Label.text = str;
	}

	public void SetSub(float per, float t)
	{
		SubTree.SetActive(true);
		SubPer.Set(cInter.eInter.eSub, Mathf.Clamp01(per), t);
		SubBar.fillAmount = SubPer.Get();
	}

	public void SetSubLabel(string str)
	{
		SubTree.SetActive(true);
		SubLabel.text = str;
	}

	public void HideSub()
	{
		SubTree.SetActive(false);
	}

	public void Hide()
	{
		HideSub();
		gameObject.SetActive(false);
	}

	void Update()
	{
		if(!Per.IsStop())
		{
			// Unscaled time keeps the bars moving when timeScale is 0.
			Per.UpDate(Time.unscaledDeltaTime);
			Bar.fillAmount = Per.Get();
		}
		if(!SubPer.IsStop())
		{
			SubPer.UpDate(Time.unscaledDeltaTime);
			SubBar.fillAmount = SubPer.Get();
		}
	}
}
