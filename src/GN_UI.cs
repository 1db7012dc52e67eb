using UnityEngine;

//GN/トランザムのゲージ
public class GN_UI : MonoBehaviour
{
	public UI2DSprite Bar;
	public UI2DSprite Light;
	public GameObject ActiveTree;
	public GameObject SetupTree;
	public Color GNColor = new Color(0.2f, 1.0f, 0.5f);
	public Color TransamColor = new Color(1.0f, 0.2f, 0.2f);

	//表示中のゲージ(0～1)
	public float GuagePer = 0.0f;

	bool IsActive = false;
	cInter Per = new cInter();
	cInter Flash = new cInter();

	public void Init(bool is_gn)
	{
		Bar.color = is_gn ? GNColor : TransamColor;
		IsActive = false;
		Per.Set(0.0f);
		GuagePer = 0.0f;
		Bar.fillAmount = 0.0f;
		ActiveTree.SetActive(false);
		SetupTree.SetActive(false);
	}

	public void SetBar(float per)
	{
		// Eases to the clamped value over 0.1. GuagePer follows the shown value, not the target.
		Per.Set(cInter.eInter.eSub, Mathf.Clamp01(per), 0.1f);
	}

	public void Active()
	{
		IsActive = true;
		ActiveTree.SetActive(true);
		SetupTree.SetActive(false);
		// Pulses between 0.3 and 1 and loops until DeActive.
		Flash.Set(cInter.eInter.eAddSub, 0.3f, 1.0f, 0.5f);
		Flash.SetLoop(true);
	}

	public void DeActive()
	{
		IsActive = false;
		ActiveTree.SetActive(false);
		Flash.SetLoop(false);
		Flash.Set(1.0f);
	}

	//使用可能になった
	public void Setup()
	{
		SetupTree.SetActive(true);
		Flash.SetLoop(false);
		// A pop from scale 2 to 1. It drives SetupTree only while not active.
		Flash.Set(cInter.eInter.eSub, 2.0f, 1.0f, 0.5f);
	}

	public void UpdateUI(float t)
	{
		if(!Per.IsStop()) { Per.UpDate(t); }
		GuagePer = Per.Get();
		Bar.fillAmount = GuagePer;
		if(!Flash.IsStop()) { Flash.UpDate(t); }
		// The light shows only while active.
		if(Light != null) { Light.alpha = IsActive ? Flash.Get() : 0.0f; }
		if(SetupTree.activeSelf && !IsActive)
		{
			SingletonMonoBehaviour<cGameMgr>.Instance.SetScale(SetupTree.transform, Flash);
		}
	}
}
