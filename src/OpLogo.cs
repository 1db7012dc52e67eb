using System.Collections;
using UnityEngine;

//スタッフロールのロゴ
public class OpLogo : MonoBehaviour
{
	public UI2DSprite Logo;
	public float FadeTime = 2.0f;

	cInter Alpha = new cInter();

	/// <summary>
	/// Show only waits. Alpha moves only when LogoUpdate is called each frame, so Show never
	/// finishes without those calls.
	/// </summary>
	public IEnumerator Show()
	{
		gameObject.SetActive(true);
		Alpha.Set(cInter.eInter.eFlat, 0.0f, 1.0f, FadeTime);
		Logo.alpha = Alpha.Get();
		while(!Alpha.IsStop())
		{
			yield return null;
		}
	}

	public void LogoUpdate()
	{
		if(Alpha.IsStop()) { return; }
		Alpha.UpDate(Time.deltaTime);
		Logo.alpha = Alpha.Get();
	}
}
