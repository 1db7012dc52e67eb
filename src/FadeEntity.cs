using System.Collections;
using UnityEngine;

//画面フェードとロード中表示
public class FadeEntity : MonoBehaviour
{
	public Camera mCamera;
	public UI2DSprite FadeSprite;
	public Sprite BKSprite;
	public Sprite WhiteSprite;
	public GameObject LoadingTree;
	public Transform LoadingRot;
	public float LoadingRotSpeed = 360.0f;

	public cInter FadeAlpha = new cInter();

	public void Init()
	{
		// Starts fully covered with the black sprite until a fade-out of the cover runs.
		FadeAlpha.Set(1.0f);
		SetBKSprite();
		UpdateFadeAlpha();
		HideLoading();
	}

	public void ShowLoading()
	{
		LoadingTree.SetActive(true);
	}

	public void HideLoading()
	{
		LoadingTree.SetActive(false);
	}

	public void UpdateFadeAlpha()
	{
		FadeSprite.alpha = FadeAlpha.Get();
		// At alpha 0 the sprite is switched off so it isn't drawn.
		FadeSprite.gameObject.SetActive(FadeAlpha.Get() > 0.0f);
	}

	//フェード中、または画面が覆われている
	public bool IsFade()
	{
		// IsFadeStop only reports the animation. This also stays true while any cover remains.
		return !FadeAlpha.IsStop() || FadeAlpha.Get() > 0.0f;
	}

	public bool IsFadeStop()
	{
		return FadeAlpha.IsStop();
	}

	public void FadeUpdate(float t)
	{
		if(!FadeAlpha.IsStop())
		{
			FadeAlpha.UpDate(t);
			UpdateFadeAlpha();
		}
		if(LoadingTree.activeSelf && LoadingRot != null)
		{
			// Turns LoadingRotSpeed degrees per second of t, about negative Z.
			LoadingRot.Rotate(0.0f, 0.0f, -LoadingRotSpeed * t);
		}
	}

	//フェード用カメラが要るか
	public bool IsCam()
	{
		// The camera is needed while any cover or the loading display shows.
		return FadeAlpha.Get() > 0.0f || LoadingTree.activeSelf;
	}

	public IEnumerator _ChangeSprite(string ab_name, string sprite_name)
	{
		AssetBundle ab = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.GetAssetBundle(ab_name);
		// Waits one frame after getting the bundle. If there is no bundle, the sprite stays as it
		// was.
		yield return null;
		if(ab == null) { yield break; }
		Sprite sp = SingletonMonoBehaviour<cGameMgr>.Instance.Loader.LoadSprite(ab, sprite_name, FilterMode.Bilinear, Define.PIVOT_CENTER);
		if(sp != null) { FadeSprite.sprite2D = sp; }
	}

	public void ChangeSprite(string sprite_name)
	{
		Sprite sp = SingletonMonoBehaviour<MaterialMgr>.Instance.LoadSprite(sprite_name);
		if(sp != null) { FadeSprite.sprite2D = sp; }
	}

	public void SetBKSprite()
	{
		FadeSprite.sprite2D = BKSprite;
	}

	public void SetWhiteSprite()
	{
		FadeSprite.sprite2D = WhiteSprite;
	}
}
