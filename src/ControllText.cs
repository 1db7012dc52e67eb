using UnityEngine;

//操作説明1項目(アイコン+文字)
public class ControllText : MonoBehaviour
{
	public UI2DSprite Icon;
	public UILabel Label;
	public int Space = 16;

	//非表示でも幅は持つ
	public int W
	{
		get { return Icon.width + Label.width + Space; }
	}

	public void Set(Sprite sp, string str)
	{
		Icon.sprite2D = sp;
		Label.text = str;
		// The label starts one icon width to the right, so the text sits just past the icon.
		SingletonMonoBehaviour<cGameMgr>.Instance.SetLocalPosX(Label.transform, Icon.width);
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
