using System.Collections.Generic;
using UnityEngine;

//車両選択のキャラ表示
public class CharaSelChara : MonoBehaviour
{
	public UI2DSprite Main;
	public UI2DSprite Name;
	//重ね絵(目、サブキャラなど)
	public List<UI2DSprite> SubList = new List<UI2DSprite>();
	public GameObject TakumiTree;

	cInter Alpha = new cInter();

	public void SetSprite(Sprite main, Sprite name)
	{
		SetAll(main, name);
	}

	public void SetKoga(Sprite main, Sprite eye, Sprite name)
	{
		SetAll(main, name, eye);
	}

	public void SetMiki(Sprite main, Sprite sub0, Sprite sub1, Sprite name)
	{
		SetAll(main, name, sub0, sub1);
	}

	public void SetTuka(Sprite main, Sprite b, Sprite c, Sprite d, Sprite e, Sprite f, Sprite name)
	{
		SetAll(main, name, b, c, d, e, f);
	}

	public void SetOreimo(Sprite main, Sprite ani, Sprite imo, Sprite name)
	{
		SetAll(main, name, ani, imo);
	}

	public void Takumisan(bool flg)
	{
		if(TakumiTree != null) { TakumiTree.SetActive(flg); }
	}

	public void Hide()
	{
		// Fades to 0 in 0.2 s. Update deactivates the object when the fade ends.
		Alpha.Set(cInter.eInter.eSub, 0.0f, 0.2f);
	}

	/// <summary>
	/// Sub sprites fill SubList in order. Slots beyond the given sprites, or given as null, are
	/// hidden.
	/// </summary>
	void SetAll(Sprite main, Sprite name, params Sprite[] sub)
	{
		gameObject.SetActive(true);
		Main.sprite2D = main;
		// Native size is taken only from a real sprite.
		if(main != null) { Main.MakePixelPerfect(); }
		Name.sprite2D = name;
		if(name != null) { Name.MakePixelPerfect(); }
		for(int i = 0; i < SubList.Count; i++)
		{
			bool use = i < sub.Length && sub[i] != null;
			SubList[i].gameObject.SetActive(use);
			if(use)
			{
				SubList[i].sprite2D = sub[i];
				SubList[i].MakePixelPerfect();
			}
		}
		// Every set fades in from 0 to 1 over 0.2 s, even when the character is already shown.
		Alpha.Set(cInter.eInter.eSub, 0.0f, 1.0f, 0.2f);
		UpdateAlpha();
	}

	void UpdateAlpha()
	{
		Main.alpha = Alpha.Get();
		Name.alpha = Alpha.Get();
		for(int i = 0; i < SubList.Count; i++) { SubList[i].alpha = Alpha.Get(); }
	}

	void Update()
	{
		if(Alpha.IsStop()) { return; }
		Alpha.UpDate(SingletonMonoBehaviour<cGameMgr>.Instance.MgrUpdate);
		UpdateAlpha();
		// Deactivates only after a fade that ends at 0, that is after Hide.
		if(Alpha.IsStop() && Alpha.Get() <= 0.0f) { gameObject.SetActive(false); }
	}
}
